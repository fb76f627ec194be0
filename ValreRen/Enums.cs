/*
 * Defines the integer codes that the recovery code passes around for disc and USB flash drive
 * writing, installation, logging and startup results. Several enums set explicit values, so their
 * numbers carry meaning and not just their order.
 */
namespace ValreRen
{
	/// <summary>
	/// Disc-writing steps; the first seven count up from 0, so Completed is 6.
	/// </summary>
	public enum WriteAction
	{
		ValidatingMedia,
		FormattingMedia,
		InitializingHardware,
		CalibratingPower,
		WrittingData,
		Finalization,
		Completed,
		/// <summary>
		/// The explicit 7 follows Completed, and the image steps then jump to 256, so
		/// WritingImageToDisk is 257 and VerifyData is 258.
		/// </summary>
		VerifyingFinalization = 7,
		CreatingImage = 256,
		WritingImageToDisk,
		VerifyData
	}

	/// <summary>
	/// Succeeded is 0 and every failure or cancel state is nonzero, so a test against zero tells
	/// success apart.
	/// </summary>
	public enum DiscStatus
	{
		MediaSpeedUnsupported = 6,
		CriticalFailed = 5,
		VerificationFailed = 4,
		CancelInProgress = 3,
		CanceledByUser = 2,
		Failed = 1,
		Succeeded = 0
	}

	public enum VRCErrorCodes
	{
		/// <summary>
		/// The codes run without gaps from 128001 to 128049; a new code has to keep that range
		/// unique. Default stands for no error.
		/// </summary>
		UFDCopyFail = 128049,
		UFDWriteProtectOn = 128048,
		UFDNotEnoughTotalSpace = 128047,
		UFDScrFailed = 128046,
		UFDInitFailed = 128045,
		PartitionError = 128044,
		UFDGeneralError = 128043,
		UFDNoWritePermission = 128042,
		UFDNotEnoughSpace = 128041,
		NoSpaceOnHarddisk = 128040,
		SaveDrivesXMLFailed = 128039,
		DrvtxtError = 128038,
		DelteLangInfo = 128037,
		DecodeTmpFailed = 128036,
		DecodeFailed = 128035,
		GetTempPathFailed = 128034,
		WriteIniFileFailed = 128033,
		RemoveFileFailed = 128032,
		ConfigFileNotExist = 128031,
		LoadInfFileFailed = 128030,
		LoadIsoFileFailed = 128029,
		NoErrorCode = 128028,
		WriteNumTooBig = 128027,
		DecryptFail = 128026,
		NoDriveUse = 128025,
		ErrorConfig = 128024,
		RecorderIndexIncorrect = 128023,
		NoRecordersInList = 128022,
		MediaBurnerFailure = 128021,
		RecoveryPartitionFailure = 128020,
		NotValidRDVD = 128019,
		BootPERecoveryFailed = 128018,
		InstallationFailed = 128017,
		CopyFailed = 128016,
		ProcessingIDFError = 128015,
		IdfNotFound = 128014,
		FailedToCreateFolder = 128013,
		NoOpticalDrive = 128012,
		NoACPower = 128011,
		MissingOrCorruptedFiles = 128010,
		NoRecoveryPartition = 128009,
		SubsystemError = 128008,
		DiscCurrentlyBurning = 128007,
		MediaTypeDiffFromDisc1 = 128006,
		NoSupportedMediaType = 128005,
		NoBlankMedia = 128004,
		AccessDenied = 128003,
		OutOfMemory = 128002,
		InvalidArg = 128001,
		Default = 0
	}

	/// <summary>
	/// Each level's value holds every lower level's bits: Warning 3 is 1|2, Info 7 adds 4, and
	/// Debug 15 adds 8.
	/// </summary>
	public enum LoggingLevel
	{
		None,
		Error,
		Warning = 3,
		Info = 7,
		Debug = 15,
		/// <summary>
		/// The same levels, written to the log file (bit 16).
		/// </summary>
		ErrorFile = 17,
		/// <summary>
		/// Each file level is its plain level plus 16, for example WarningFile 19 = 16 + 3 and
		/// VerboseFile 31 = 16 + 15.
		/// </summary>
		WarningFile = 19,
		InformationFile = 23,
		VerboseFile = 31
	}

	/// <summary>
	/// Success is 0, and the failure reasons use 1 through 7 and 9.
	/// </summary>
	public enum InitState
	{
		Failed_Partition = 9,
		UnknownException = 7,
		VRCException = 6,
		NotEnoughSSDSpace = 5,
		NotEnoughHDDSpace = 4,
		BravafenHDRcvCorrupted = 3,
		NoRecorders = 2,
		NoP1 = 1,
		Success = 0
	}

	public enum HDDState
	{
		UnknownState = 2,
		NotEnoughSpace = 1,
		EnoughSpace = 0
	}

	/// <summary>
	/// Both is 0, which is the value of an unset field.
	/// </summary>
	public enum InstallFilter
	{
		Both,
		Applications,
		Drivers = 2
	}

	public enum InstallAction
	{
		CopyingFiles,
		CopyingFilesFinished,
		InstallingModule,
		Completed
	}

	public enum InstallStatus
	{
		Succeeded,
		Failed,
		CanceledByUser
	}

	/// <summary>
	/// MT_Unknown is 0, so a default-initialized value reads as unknown media.
	/// </summary>
	public enum MediaType
	{
		MT_Unknown,
		CDRom,
		DVDRom,
		DVDRomDualLayer,
		BDRom
	}

	public enum MediaStatus
	{
		Created,
		NotCreated
	}

	public enum GotAppDriverList
	{
		Yes,
		No,
		Delayed
	}

	public enum MediaState
	{
		Blank,
		Invalid,
		NotPresent,
		DetectingMedia,
		Inserted
	}

	public enum MismatchType
	{
		Match,
		Bitness,
		OS,
		OSandBitness
	}

	public enum ListStatus
	{
		elsReady,
		elsNoOpticalDrive,
		elsUserCancelled,
		elsCannotGetList
	}

	/// <summary>
	/// The values start at 1, so a zero-initialized value matches none of the named members.
	/// </summary>
	public enum UFDInitStateEnum
	{
		Succeeded = 1,
		Failed = 2,
		FailedByP1 = 3
	}

	public enum UFDStateEnum
	{
		Usable,
		Unusable
	}

	public enum UFDWriteAction
	{
		NoWriteMessage,
		BootConfiguring,
		Formatting,
		Copyingfiles,
		WritingBootFiles,
		Verifying,
		Completed
	}

	/// <summary>
	/// NoError is 0 and the values run 1 to 9, then VerifyError and UnKnownException continue at 16
	/// and 17.
	/// </summary>
	public enum UFDFinishedResultValue
	{
		NoError = 0,
		NoP1 = 1,
		SnyHDRcvError = 2,
		CopyError = 3,
		NotAdmin = 4,
		NotConnected = 5,
		NotWritable = 6,
		NotEnoughSize = 7,
		FormatError = 8,
		WriteBootError = 9,
		VerifyError = 16,
		UnKnownException = 17
	}

	public enum UFDFinishedStatus
	{
		Succeeded,
		Failed,
		Canceled
	}
}
