/*
 * Holds the recovery-media wizard's state, its step logic and the callbacks the recovery service
 * calls. The constructor creates the disc and flash-drive service instances through
 * VCAgentInstance.CRMAPIInstance. Initialization results come back through
 * OnInitializeFinishedCallBack and createUFDMedia_InitializeFinishedEvent, which, under _SyncRoot,
 * fill discState, usbState and listMedia, close the wait window and set _bInitialFinish.
 * VCIEnabled, UFDEnabled and RecoveryEnabled derive availability from those states, and
 * enableButtons combines them with the current selection to set Back and Next for each StepId.
 * Drive-list and media changes arrive as callbacks that use the Dispatcher to update the bound
 * ObservableCollections and restore the user's selection, and burn history per media type is read
 * from registry date values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using ValreRen;
using VCUtility;
using KeyUtilities;
using MediaState = ValreRen.MediaState;

namespace MiteVel.CRM
{
    public partial class CreateRecoveryMedia : Window, System.IDisposable
    {
        /// <summary>
        /// Used as the dialog caption and also as the window title AppDriver_ShutdownBlock passes
        /// to FindWindow, so changing it affects both uses.
        /// </summary>
        private const string CAPTION = "VAIO Care";
        /// <summary>
        /// Name of the registry value holding the log level. The next four strings are the levels
        /// VCIEnableLog recognises, matched case-sensitively.
        /// </summary>
        private const string LOGGING_LEVEL = "LoggingLevel";
        private const string LOGGING_DEBUG = "Debug";
        private const string LOGGING_WARNING = "Warning";
        private const string LOGGING_INFO = "Info";
        private const string LOGGING_ERROR = "Error";
        /// <summary>
        /// Registry names for burn history per media type. GetRegistryValue uses them as subkeys
        /// whose values "1", "2", ... hold burn dates, and GetVC50RegistryMediaSet passes them to
        /// VCCommonFunc.GetRegistryValue to read a disc bit mask.
        /// </summary>
        internal const string DVD_SET = "DVDSet";
        internal const string DVDDL_SET = "DVDDLSet";
        private const string BD_SET = "BDSet";
        private const string CD_SET = "CDSet";
        internal const string USB_SET = "USBSet";
        /// <summary>
        /// Compared case-insensitively with the property name in OnPropertyChangedCallBack.
        /// </summary>
        private const string IS_AC_POWER_ON = "IsACPowerOn";
        private const string STATE_OF_MEDIA_IN_DRIVE = "StateOfMediaInDrive";
        /// <summary>
        /// Drive letter followed by volume label, e.g. "(E:) BACKUP".
        /// </summary>
        private const string DRIVE_NAME_FORMAT = "({0}) {1}";

        /// <summary>
        /// Decimal gigabyte, 10^9 bytes, used to show flash-drive capacity and the rounded-up
        /// recovery size.
        /// </summary>
        private const int GBYTES = 1000000000;

        /// <summary>
        /// Set in the constructor from GetDriverDiscExist and GetDriverUFDExist; false forces
        /// VCIEnabled or UFDEnabled to false whatever the init callbacks report.
        /// </summary>
        private bool _bIsExistforDVDinstance = false;
        private bool _bIsExistforUFDinstance = false;
        /// <summary>
        /// _bInitialFinish is set once initialization reports back. Until then OnClosing cancels
        /// every close and records it in _bClosePending for the callback to replay.
        /// </summary>
        private bool _bInitialFinish = false;
        private bool _bClosePending = false;
        /// <summary>
        /// Set just before the code reselects an item itself. The SelectionChanged handler that
        /// follows sees the flag, clears it and does not treat the change as a user choice.
        /// </summary>
        private bool _bDiscListUpdated = false;
        private bool _bUSBListUpdated = false;

        private MediaId currentMediaId;
        private bool disposed = false;
        /// <summary>
        /// The drive the user last picked; DiscListChanged reselects it by DriveName after the
        /// service rebuilds the drive list.
        /// </summary>
        private DriveDataItem discSelectedItem;
        private int _preValue;
        /// <summary>
        /// DisableAutoplay registry value captured in the constructor, -1 when it did not exist;
        /// DisableAutoplayRevert(false, ...) restores it.
        /// </summary>
        private int _autoplaySetting;
        /// <summary>
        /// One DiscDataItem per disc of the chosen set, rebuilt by CreateFullCRDSet or
        /// SetPreviousOpticalCRD and handed to BurningRecoveryDisc.
        /// </summary>
        private ObservableCollection<DiscDataItem> collectionDisc;
        /// <summary>
        /// true for the disc path, false for the flash-drive path. It selects the burn routine, the
        /// StartCreateCRD texts and which list enableButtons checks on the last step.
        /// </summary>
        private bool opticalMedia;
        private StepId stepId;
        /// <summary>
        /// Recovery image size in bytes from GetRecoverySizeForUFD; the service compares it with
        /// each drive's capacity.
        /// </summary>
        private ulong recoverySize;
        /// <summary>
        /// Drive found write-protected during VerifyUSBSelectedItem; non-null switches that method
        /// into its retry branch. usbSelectedItem is the user's choice, kept across list refreshes.
        /// </summary>
        private USBDriveDataItem usbLockedItem;
        private USBDriveDataItem usbSelectedItem;
        private WaitWindow waitWindow;

        /// <summary>
        /// One bit per init callback received: VCI is 1 and UFD is 2, so both together give 3.
        /// </summary>
        private enum RecoveryFinished
	    {
		    None	= 0,
		    VCI		= 0x1 << 0,
   		    UFD		= 0x1 << 1,
	    };

        /// <summary>
        /// Wizard pages in display order; DisplayWizardStep shows one panel per value.
        /// </summary>
        private enum StepId
        {
            Intro,
            SelectMedia,      
            SelectOpticalDrive,
            PreviousOpticalCRD,
            SelectUSBDrive,
            StartCreateCRD
        }

        /// <summary>
        /// Disc-side state. default(DiscState) starts with everything false and selectedMedia 0,
        /// the first listMedia entry; GetMediaAndDriveSelection sets selectedMedia.
        /// </summary>
        private struct DiscState
        {
            public bool vciInitialized { get; set; }
            public InitState vciInitState { get; set; }
            public bool acPowerOn { get; set; }
            public bool mediaSupported { get; set; }
            public int selectedMedia { get; set; }
        }

        /// <summary>
        /// Flash-drive-side state. acPowerOn is updated by the UFD init callback on success and by
        /// createUFDMedia_PowerChangedEvent.
        /// </summary>
        private struct USBState
        {
            public bool usbInitialized { get; set; }
	        public UFDInitStateEnum usbInitState { get; set; }
	        public bool acPowerOn { get; set; }
            public bool ufdSupported { get; set; }
        }

    /// <summary>
    /// A media type the service can write, its display text, and how many discs a full set takes.
    /// </summary>
    private class MediaId
    {
        public MediaType id { get; set; }

        public string media { get; set; }

        public int discCount { get; set; }
    }


    /// <summary>
    /// Results of the two init callbacks. createUFDMedia_InitializeFinishedEvent copies vciStatus
    /// into discState, so that copy holds what OnInitializeFinishedCallBack stored, or the enum
    /// default if that callback has not run yet.
    /// </summary>
    private class RecoveryFinishedState
    {	
	    public RecoveryFinished flag { get; set; }

        public UFDInitStateEnum ufdStatus { get; set; }

        public InitState vciStatus { get; set; }
    }

    /// <summary>
    /// One optical recorder shown in lbOpticalDrive; property changes are raised so the bound row
    /// refreshes.
    /// </summary>
    public class DriveDataItem : INotifyPropertyChanged
    {
        private string driveName;

        public string DriveName
        {
            get { return driveName; }
            set
            {
                driveName = value;
                NotifyPropertyChanged("DriveName");
            }
        }

        private MediaType mediaType;

        public MediaType MediaType
        {
	        get { return mediaType; }
	        // Notifies MediaStateDescr rather than MediaType because a blank disc's description
	        // depends on its type.
	        set 
            {
                mediaType = value;
                NotifyPropertyChanged("MediaStateDescr");
            }
        }

        private MediaState mediaStateId;

        public MediaState MediaStateId
        {
            get { return mediaStateId; }
            // For a non-blank state the description is refreshed here. For Blank the text depends
            // on the type, so callers set MediaStateId before MediaType and let the MediaType
            // setter raise the change.
            set
            {
                mediaStateId = value;
                if (mediaStateId != MediaState.Blank)
                {
                    NotifyPropertyChanged("MediaStateDescr");
                }
            }
        }

        /// <summary>
        /// Text for the media in the drive. Blank DVD or dual-layer media gives the blank format
        /// filled with the type name, and blank media of any other type shows as invalid. States
        /// outside the four cases give an empty string.
        /// </summary>
        public string MediaStateDescr
        {
            get
            {
                string description = string.Empty;

                switch (mediaStateId)
                {
                    case MediaState.Blank:
                        string mediaDescr = GetMediaType();
                        description = string.IsNullOrEmpty(mediaDescr) ? invalid : string.Format(blank, mediaDescr);
                        break;

                    case MediaState.DetectingMedia:
                        description = detectingMedia;
                        break;

                    case MediaState.Invalid:
                        description = invalid;
                        break;

                    case MediaState.NotPresent:
                        description = notPresent;
                        break;
                }

                return description;
            }
        }

        /// <summary>
        /// Only the two DVD types have names. Any other type yields an empty string, which
        /// MediaStateDescr treats as invalid, matching IsMediaTypeAllowed.
        /// </summary>
        private string GetMediaType()
        {
            string description = string.Empty;

            switch (mediaType)
            {
                case MediaType.DVDRom:
                    description = dvdRom;
                    break;

                case MediaType.DVDRomDualLayer:
                    description = dvdDualRom;
                    break;
            }

            return description;
        }

        /// <summary>
        /// Shared by all items and filled once by InitDataItemStateStrings from the static
        /// constructor; blank is a format string with one placeholder.
        /// </summary>
        public static string blank;
        public static string detectingMedia;
        public static string invalid;
        public static string notPresent;
        public static string dvdRom;
        public static string dvdDualRom;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no binding has subscribed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                this.PropertyChanged(this, args);
            }
        }
    }

        /// <summary>
        /// One disc of the set in lbDiscs. Only IsSelected raises a change; Description and
        /// IsEnabled are set before the item is added to the list.
        /// </summary>
        public class DiscDataItem : INotifyPropertyChanged
        {
            private bool selected;

            public bool IsSelected
            {
                get { return selected; }
                set
                {
                    selected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }

            public string	Description { get; set; }

            public bool		IsEnabled { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;

            private void NotifyPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                {
                    PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                    this.PropertyChanged(this, args);
                }
            }
        }

    /// <summary>
    /// One flash drive shown in lbUSBDrive. Items are rebuilt on every list refresh, so CompareTo,
    /// by DriveName then DeviceName, is how a previous selection is found again.
    /// </summary>
    public class USBDriveDataItem : INotifyPropertyChanged, IComparable
    {
        private string driveName;

        public string DriveName
        {
            get { return driveName; }
            set
            {
                driveName = value;
                NotifyPropertyChanged("DriveName");
            }
        }

        private string deviceName;

        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                deviceName = value;
                NotifyPropertyChanged("DeviceName");
            }
        }

        private bool usable;

        public bool Usable
        {
            get { return usable; }
            set
            {
                // DiskSpaceDescr is computed from Usable, so its change is announced here too.
                usable = value;
                NotifyPropertyChanged("Usable");
                NotifyPropertyChanged("DiskSpaceDescr");
            }
        }

        public string DiskSpaceDescr
        {
            get
            {
                if (!Usable)
                {
                    return insufficientDiskSpace;
                }
                else
                {
                    return readyToUse;
                }
            }
        }

        private string diskSpace;

        public string DiskSpace
        {
            get { return diskSpace; }
            set
            {
                diskSpace = value;
                NotifyPropertyChanged("DiskSpace");
            }
        }

        public static string readyToUse;
        public static string insufficientDiskSpace;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Orders by DriveName, then by DeviceName on a tie; 0 means the same drive. obj must be a
        /// USBDriveDataItem and both names must be non-null, otherwise a NullReferenceException is
        /// thrown.
        /// </summary>
        public int CompareTo(object obj)
        {
            USBDriveDataItem other = obj as USBDriveDataItem;
            int result = this.DriveName.CompareTo(other.DriveName);

            if (result == 0)
                result = this.DeviceName.CompareTo(other.DeviceName);

            return result;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                this.PropertyChanged(this, args);
            }
        }
    }

        /// <summary>
        /// Delegate types used to run methods through Dispatcher.Invoke and BeginInvoke.
        /// </summary>
        public delegate void ShutdownDelegate(bool shutdown);

        private delegate void BurnInitializationDelegate();

        /// <summary>
        /// Win32 imports used by AppDriver_ShutdownBlock to find this window by its caption and to
        /// give Windows the text shown when the window blocks shutdown.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern bool ShutdownBlockReasonCreate(int hWnd, [MarshalAs(UnmanagedType.LPWStr)] string pwszReason);

        /// <summary>
        /// Exposed for binding and for BurnOpticalDisc, which indexes CollectionDrive with
        /// lbOpticalDrive.SelectedIndex.
        /// </summary>
        public ObservableCollection<DriveDataItem> CollectionDrive
        {
            get { return collectionDrive; }
        }

        public ObservableCollection<DiscDataItem> CollectionDisc
        {
            get { return collectionDisc; }
        }

        public ObservableCollection<USBDriveDataItem> USBCollectionDrive
        {
            get { return usbCollectionDrive; }
        }

        /// <summary>
        /// The state usable for disc recording; the recovery service reports no other (sets
        /// already or partly created are found from the recorded dates).
        /// </summary>
        private bool VCIValidInitState
        {
            get
            {
                return discState.vciInitState == InitState.Success;
            }
        }

        /// <summary>
        /// Disc burning needs all three: the driver reported present, the init result recorded, and
        /// that result Success. Before the init callback this is false, so Intro's Next stays
        /// disabled.
        /// </summary>
        private bool VCIEnabled
        {
            get
            {
                if (!_bIsExistforDVDinstance)
                {
                    return false;
                }
                return discState.vciInitialized && VCIValidInitState;
            }
        }

        /// <summary>
        /// Flash-drive creation needs the driver present, the UFD init Succeeded, and USB support
        /// reported by OnInitializeFinishedCallBack.
        /// </summary>
        private bool UFDEnabled
        {
            get
            {
                if (!_bIsExistforUFDinstance)
                {
                    return false;
                }
                return usbState.usbInitialized && usbState.usbInitState == UFDInitStateEnum.Succeeded && usbState.ufdSupported;
            }
        }

        /// <summary>
        /// Either path is enough to leave Intro.
        /// </summary>
        private bool RecoveryEnabled
        {
            get { return VCIEnabled || UFDEnabled; }
        }

    #region Constructors and Destructors
        /// <summary>
        /// Sets the disposed flag only; the service instances are torn down in
        /// ucCreateRecovery_Unloaded.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed && disposing)
            {
                return;
            }

            disposed = true;
        }

        ~CreateRecoveryMedia()
        {
            Dispose(false);
        }

        /// <summary>
        /// Loads the shared resource strings before any instance or static member is used, so
        /// DriveDataItem and USBDriveDataItem texts are ready for the first binding.
        /// </summary>
        static CreateRecoveryMedia()
        {
            InitDataItemStateStrings();
        }

        object _crmClientobj = new object();
        private HDDState hdState = HDDState.UnknownState;
        private string diskType = string.Empty;
        /// <summary>
        /// Media the service can write, appended by the init callbacks. CurrentMedia and
        /// GetMediaAndDriveSelection use SingleOrDefault, which throws if one type is listed twice.
        /// </summary>
        private List<MediaId> listMedia = new List<MediaId>();
        private AccFunctions acc = new AccFunctions();
        /// <summary>
        /// Shared VCCommonFunc instance used for resource text, help and autoplay.
        /// </summary>
        private VCUtility.VCCommonFunc VCComm = VCUtility.VCCommonFunc.Instance;
        /// <summary>
        /// Serialises the two init callbacks, which both write recoveryFinished, discState,
        /// usbState and listMedia.
        /// </summary>
        private object _SyncRoot = new object();
        private DiscState discState = default(DiscState);
        private USBState usbState = default(USBState);
        private ObservableCollection<DriveDataItem> collectionDrive = new ObservableCollection<DriveDataItem>();
        private ObservableCollection<USBDriveDataItem> usbCollectionDrive = new ObservableCollection<USBDriveDataItem>();
        /// <summary>
        /// One entry per disc already burned for the selected media type; only the count is read.
        /// </summary>
        private List<string> listBurnDates = new List<string>();
        private RecoveryFinishedState recoveryFinished = new RecoveryFinishedState();

    /// <summary>
    /// Sets up the window and creates the service instances in this order: controls, callback
    /// registration, autoplay capture, logging level, agent start, disc instance with the
    /// shutdown-reason text, disc driver check, flash-drive instance, flash-drive driver check. Any
    /// failure is logged and rethrown, so construction fails rather than leaving a half-built
    /// window. Initialization itself starts later in ucCreateRecovery_ContentRendered.
    /// </summary>
    public CreateRecoveryMedia()
    {
        try
            {
            InitializeComponent();

            CRMCallBack._currentCreateRecoveryMedia = this;
            // Captures the current DisableAutoplay value before anything in the wizard can change
            // it.
            this.DisableAutoplayRevert(true, ref this._autoplaySetting);

	  	    string strLogLevel = VCUtility.VCCommonFunc.GetRegistryValue(CreateRecoveryMedia.LOGGING_LEVEL);
		    VCAgentInstance.CRMAPIInstance.VCIEnableLog( strLogLevel );

            VCAgentInstance.CRMAPIInstance.InitialCRMAgnet();

		    try {
			    VCAgentInstance.CRMAPIInstance.CreateRecoveryDiscsInstance( VCComm.ReadResourceValue( "VAIOResource", "RecoveryWindowsShutdown" ));
		    } catch ( FaultException FEx ) {
			    throw FEx;
		    }

		    this._bIsExistforDVDinstance = VCAgentInstance.CRMAPIInstance.GetDriverDiscExist();

            try
            {
			    VCAgentInstance.CRMAPIInstance.CreateRecoverUFDInstance();
		    } catch ( FaultException FEx ) {
			    throw FEx;
		    }

		    this._bIsExistforUFDinstance = VCAgentInstance.CRMAPIInstance.GetDriverUFDExist();

            // Verification after burning defaults to on, except in the NA region.
            this.cbVerify.IsChecked = KeyUtilities.CommonInfor.GetRegionEnumValue() != KeyUtilities.RegionID.NA;
		    this.tbACStatus.Text = VCComm.ReadResourceValue( "VAIOResource", "ACPowerInfo" );
		    this.tbIntroHeader.Text = VCComm.ReadResourceValue("VAIOTextResource", "CRDIntroHeader") + " " + VCComm.ReadResourceValue("VAIOTextResource", "CRDIntroHeader2");

		    try {
			    // Turns the not-enough-space text into text with an inline link wired to
			    // Hyperlink_Click; if that fails, the plain text is shown.
			    TextBlockHelper.CreateInlineLink(this.tbNotEnoughFreeSpace, VCComm.ReadResourceValue( "VAIOTextResource", "NotEnoughFreeSpace" ), VCComm.ReadResourceValue( "VAIOTextResource", "MoreInformation" ), new RoutedEventHandler( Hyperlink_Click ) );
			
		    } catch ( Exception ) {
			    this.tbNotEnoughFreeSpace.Text = VCComm.ReadResourceValue( "VAIOTextResource", "NotEnoughFreeSpace" );
		    }

            // Starts on Intro; Next's enabled state is set by enableButtons once an init callback
            // arrives.
            this.DisplayWizardStep(StepId.Intro);
        }
        catch (Exception ex)
        {
            this.LogException(ex);
            throw ex;
        }
    }
    #endregion Constructors and Destructors

    /// <summary>
    /// Conditional("DEBUG") removes calls to these methods from builds without the DEBUG symbol.
    /// </summary>
    [Conditional("DEBUG")]
    private void OutputDebugLine(string msg)
    {
    }

    [Conditional("DEBUG")]
    private void OutputDebugUSBDriveList(ArrayList listDrive)
    {
        foreach (object listItem in listDrive)
        {
            string listDriveLetter = (string)listItem;
        }
    }

    /// <summary>
    /// The window cannot close until an init-finished callback has set _bInitialFinish. Until then
    /// the close is cancelled and remembered in _bClosePending, and the callback performs it.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        if (!this._bInitialFinish)
        {
            // Mouse.OverrideCursor applies to the whole application; the init callback resets it
            // to null when it replays the close.
            Mouse.OverrideCursor = Cursors.Wait;
            this._bClosePending = true;
            e.Cancel = true;
        }

        // Called even when the close is cancelled, so other Closing handlers still run and see
        // e.Cancel.
        base.OnClosing(e);
    }

    /// <summary>
    /// With getInitialSet true, it reads DisableAutoplay from the current user's AutoplayHandlers
    /// key into AutoplayToReset, or -1 when the value is missing. With false, it writes that number
    /// back as a DWORD, or deletes the value when it was -1. A missing key does nothing and any
    /// error is ignored.
    /// </summary>
    void DisableAutoplayRevert(bool getInitialSet, ref int AutoplayToReset)
    {
        try
        {
            // Opened writable because the revert branch writes or deletes the value.
            RegistryKey autoplayKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers", true);

            if (autoplayKey != null)
            {
                if (getInitialSet)
                {
                    // we are setting.
                    AutoplayToReset = (int)autoplayKey.GetValue("DisableAutoplay", -1);
                }
                else
                {
                    // we are reverting
                    if (AutoplayToReset != -1)
                        autoplayKey.SetValue("DisableAutoplay", AutoplayToReset, RegistryValueKind.DWord);
                    else
                        autoplayKey.DeleteValue("DisableAutoplay");
                }

                autoplayKey.Close();
            }
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Maps the registry log-level text to LoggingLevel; empty or unrecognised text leaves None,
    /// and logging is not enabled.
    /// </summary>
    private void VCIEnableLog()
    {
        LoggingLevel level = LoggingLevel.None;
        string loggingLevel = VCUtility.VCCommonFunc.GetRegistryValue(CreateRecoveryMedia.LOGGING_LEVEL);
        
        if (!string.IsNullOrEmpty(loggingLevel))
        {
	        switch (loggingLevel)
	        {
	        case CreateRecoveryMedia.LOGGING_DEBUG:		
		        level = LoggingLevel.Debug; break;

	        case CreateRecoveryMedia.LOGGING_INFO:		
		        level = LoggingLevel.Info; break;

	        case CreateRecoveryMedia.LOGGING_WARNING:	
		        level = LoggingLevel.Warning;break;

	        case CreateRecoveryMedia.LOGGING_ERROR:    	
		        level = LoggingLevel.Error; break;

	        default: break;
	        }
        }

        if (level != LoggingLevel.None)
        {
            Utility.EnableLog(level);
        }
    }

    /// <summary>
    /// Only VRCException is examined: its error code picks a descriptive message, while other
    /// exceptions and unlisted codes give none.
    /// </summary>
    private void LogException(Exception ex)
    {
	    if (ex is VRCException)
	    {
		    VRCException localEx = ex as VRCException;          
		    
            string localMsg = string.Empty;

		    switch (localEx.ErrorCode)
		    {
		    case VRCErrorCodes.NoOpticalDrive    : localMsg = "CreateRecoveryMedia::DEV_NOT_FOUND    : A drive required to burn the selected recovery media could not be detected";	break;
		    case VRCErrorCodes.DiscCurrentlyBurning    : localMsg = "CreateRecoveryMedia::OP_IN_PROGRESS   : Another operation already in progress";  break;
		    case VRCErrorCodes.InvalidArg     : localMsg = "CreateRecoveryMedia::INVALID_PARAM    : Invalid Parameter";	break;
		    case VRCErrorCodes.NoSpaceOnHarddisk    : localMsg = "CreateRecoveryMedia::INSUFF_STORAGE   : Insufficient Free space in Temp folder";	break;
		    case VRCErrorCodes.NoSupportedMediaType     : localMsg = "CreateRecoveryMedia::INVALID_MEDIA    : Media is Invalid";	break;
			case VRCErrorCodes.NoACPower    : localMsg = "CreateRecoveryMedia::AC_CABLE_REMOVED   : <Please note that AC cable wasn't disconnected>";	break;
			case VRCErrorCodes.MissingOrCorruptedFiles : localMsg = "CreateRecoveryMedia::TARGET_FILE_NOT_FOUND : Necessary file is not found";	break;
			case VRCErrorCodes.Default              :
			default: break;
		    }
        }
    }

    /// <summary>
    /// Records the UFD init status kept in recoveryFinished as the flash-drive state.
    /// </summary>
    private void CompleteUFDInitialization()
    {
        usbState.usbInitialized = true;
        usbState.usbInitState = recoveryFinished.ufdStatus;
    }

        /// <summary>
        /// Completes initialization after the flash-drive side reports. Under _SyncRoot it records
        /// the UFD result and AC power (taken only on success), then copies the disc status stored
        /// by OnInitializeFinishedCallBack and, if that is Success, fills listMedia from mdInfo. It
        /// then closes the wait window, sets _bInitialFinish, replays a close requested meanwhile,
        /// shows an error when neither path can work, and queues enableButtons.
        /// </summary>
        public void createUFDMedia_InitializeFinishedEvent(MiteVel.CRMAgentService.UFDInitStateEnum status, bool bACPowerForDVD, bool bACPowerForUFD, MiteVel.CRMAgentService.MediaDVDInfo[] mdInfo)
        {
            lock (_SyncRoot)
            {
                // |= keeps a VCI bit already set by the disc callback.
                recoveryFinished.flag |= RecoveryFinished.UFD;
                recoveryFinished.ufdStatus = (UFDInitStateEnum)status;

                usbState.usbInitialized = true;
                usbState.usbInitState = recoveryFinished.ufdStatus;

                if (usbState.usbInitState == UFDInitStateEnum.Succeeded)
                {
                    usbState.acPowerOn = bACPowerForUFD;
                }

                discState.vciInitialized = true;
                discState.vciInitState = recoveryFinished.vciStatus;

                if (this.VCIValidInitState)
                {
                    MediaId media;
                    // Each entry becomes one MediaId; for example, DVDRom with nCount 2 becomes a
                    // DVD set of two discs.
                    foreach (MiteVel.CRMAgentService.MediaDVDInfo mD in mdInfo)
                    {
                        media = new MediaId();
                        media.id = (MediaType)mD.mediaType;
                        media.media = GetMediaTypeDescr((MediaType)mD.mediaType);
                        media.discCount = mD.nCount;

                        this.listMedia.Add(media);
                    }
                    discState.acPowerOn = bACPowerForDVD;
                }

                this.CloseWaitWindow();
                this._bInitialFinish = true;
                // A close requested while waiting is carried out now, and nothing else runs.
                if (this._bClosePending)
                {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                    this._bClosePending = false;
                    this.Close();
                    return;
                }
                // The error dialog only appears when USB is unsupported and the disc side failed.
                // With USB supported, a disc failure just leaves the optical button disabled.
                if (!usbState.ufdSupported)
                {
                    // only show error if vciInitState not ready.
                    if (!this.VCIValidInitState)
                    {
                        this.DisplayInitializedFinishedError(discState.vciInitState);
                    }
                }

                // BeginInvoke queues enableButtons at Send priority instead of running it inside
                // the lock.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                           new BurnInitializationDelegate(this.CompleteRecoveryInitialization));
            }
        }

        /// Makes sure the status in the UI matches the UFD status
        private void UFDStateChanged(object arg)
        {
            UFDStateChangedEventArgs usbArgs = arg as UFDStateChangedEventArgs;
            // Indexes outside the current list are ignored.
            if (usbArgs.Index < 0 || usbArgs.Index >= this.lbUSBDrive.Items.Count)
            {
                return;
            }

            USBDriveDataItem usbItem = this.lbUSBDrive.Items[usbArgs.Index] as USBDriveDataItem;
            if (usbItem != null)
            {
                // Setting Usable also refreshes DiskSpaceDescr, and enableButtons reads Usable the
                // next time it runs.
                usbItem.Usable = usbArgs.Status == UFDStateEnum.Usable;
            }
        }

        public void createUFDMedia_UFDStateChangedEvent(int index, MiteVel.CRMAgentService.UFDStateEnum status)
        {
            // Invoke waits until UFDStateChanged has run on the UI thread.
            UFDStateChangedEventArgs usbArgs = new UFDStateChangedEventArgs(index, (UFDStateEnum)status);

            this.Dispatcher.Invoke(DispatcherPriority.Send, new BurnDiscDelegate(this.UFDStateChanged), usbArgs);
        }

        private delegate void BurnDiscDelegate(object arg);

        private void UFDListChanged(object sender)
        {
            this.UpdateUSBDriveList();
        }

        /// <summary>
        /// Rebuilds the flash-drive list from the service's snapshot, then restores the user's
        /// selection through UFDListChanged. Clearing the list raises SelectionChanged with no
        /// item, which lbUSBDrive_SelectionChanged ignores, so usbSelectedItem survives for the
        /// reselection.
        /// </summary>
        public void createUFDMedia_UFDListChangedEvent(MiteVel.CRMAgentService.USBDriveDataItem[] usbDriveInfo)
        {
            this.USBCollectionDrive.Clear();

            if (usbDriveInfo != null)
            {
                for (int i = 0; i < usbDriveInfo.Length; i++)
                {
                    USBDriveDataItem item = new USBDriveDataItem();
                    item.DeviceName = usbDriveInfo[i].deviceName;
                    item.DriveName = usbDriveInfo[i].driveName;
                    item.Usable = usbDriveInfo[i].usable;
                    // diskSpace arrives as text and gets the gigabyte suffix appended.
                    item.DiskSpace = usbDriveInfo[i].diskSpace + this.VCComm.ReadResourceValue("VAIOResource", "GigaByte");

                    USBCollectionDrive.Add(item);
                }
            }

            this.Dispatcher.Invoke(DispatcherPriority.Send, new BurnDiscDelegate(this.UFDListChanged), null);
        }

        /// <summary>
        /// Read by StartBurningProcess on the USB path.
        /// </summary>
        public void createUFDMedia_PowerChangedEvent(bool bIsPowerOn)
        {
            usbState.acPowerOn = bIsPowerOn;
        }

        /// <summary>
        /// Reads the display strings shared by every DriveDataItem and USBDriveDataItem from
        /// resources.
        /// </summary>
        private static void InitDataItemStateStrings()
        {
            VCUtility.VCCommonFunc vcCommon = VCUtility.VCCommonFunc.Instance;

            DriveDataItem.blank = vcCommon.ReadResourceValue("VAIOResource", "InsertedBlankDisc");
            DriveDataItem.detectingMedia = vcCommon.ReadResourceValue("VAIOResource", "DetectingMediaChange");
            DriveDataItem.invalid = vcCommon.ReadResourceValue("VAIOResource", "InvalidDiscInserted");
            DriveDataItem.notPresent = vcCommon.ReadResourceValue("VAIOResource", "NoDiscInserted");
            DriveDataItem.dvdRom = vcCommon.ReadResourceValue("VAIOResource", "DVDRom");
            DriveDataItem.dvdDualRom = vcCommon.ReadResourceValue("VAIOResource", "DVDRomDualLayer");

            USBDriveDataItem.insufficientDiskSpace = vcCommon.ReadResourceValue("VAIOResource", "InsufficientDiskSpace");
            USBDriveDataItem.readyToUse = vcCommon.ReadResourceValue("VAIOResource", "ReadyToUse");
        }

        /// <summary>
        /// Only DVD and dual-layer DVD can be burned; other types keep Next disabled and make
        /// BurnOpticalDisc do nothing.
        /// </summary>
        private bool IsMediaTypeAllowed(MediaType type)
        {
            return (type == MediaType.DVDRom) || (type == MediaType.DVDRomDualLayer);
        }

        /// <summary>
        /// Applies a media-type change reported for recorder args.Recorder. objArray holds one flag
        /// per recorder, indexed by the selected recorder: 0 hides grdHDSpace and anything else
        /// shows it, so {1, 0} with the second drive selected hides it. bCompareResult is the
        /// service's disk-space verdict and replaces the live query in enableButtons(bool).
        /// </summary>
        private void UpdateDriveItemMediaType(object obj, int[] objArray, bool bCompareResult)
        {
            MediaTypeChangeEventArgs args = (MediaTypeChangeEventArgs)obj;
            int driveIndex = args.Recorder;

            if (driveIndex >= 0 && driveIndex < this.CollectionDrive.Count)
            {
                DriveDataItem item = this.CollectionDrive[driveIndex];
                item.MediaType = args.NewType;
            }

            if (lbOpticalDrive.SelectedIndex != -1)
            {
                DriveDataItem localItem = this.CollectionDrive[lbOpticalDrive.SelectedIndex];

                // objArray must have an entry for every index lbOpticalDrive can select.
                if (objArray[lbOpticalDrive.SelectedIndex] == 0)
                {
                    this.grdHDSpace.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.grdHDSpace.Visibility = Visibility.Visible;
                }
            }

            this.enableButtons(bCompareResult);
        }

        /// <summary>
        /// Same as UpdateDriveItemMediaType but for a media-state change, except that the grid is
        /// only updated when the recorder index is valid.
        /// </summary>
        private void UpdateDriveItemMediaState(object obj, int[] showResult, bool bCompareResult)
        {
            MediaStateChangeEventArgs args = (MediaStateChangeEventArgs)obj;
            int driveIndex = args.Recorder;

            if (driveIndex >= 0 && driveIndex < this.CollectionDrive.Count)
            {
                DriveDataItem item = this.CollectionDrive[driveIndex];
                item.MediaStateId = args.NewState;

                if (lbOpticalDrive.SelectedIndex != -1)
                {
                    DriveDataItem localItem = this.CollectionDrive[lbOpticalDrive.SelectedIndex];

                    if (showResult[lbOpticalDrive.SelectedIndex] == 0)
                    {
                        this.grdHDSpace.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.grdHDSpace.Visibility = Visibility.Visible;
                    }
                }

            }

            this.enableButtons(bCompareResult);
        }

    #region Methods
        /// <summary>
        /// Switches the visible panel: it collapses all six, shows Next, then reveals the panel for
        /// id and sets Next's caption. It does not enable or disable buttons; callers follow with
        /// enableButtons.
        /// </summary>
        private void DisplayWizardStep(StepId id)
        {
            this.stepId = id;

            this.spIntro.Visibility = Visibility.Collapsed;
            this.spPreviousOptical.Visibility = Visibility.Collapsed;
            this.spSelectOpticalDrive.Visibility = Visibility.Collapsed;
            this.spStartCRD.Visibility = Visibility.Collapsed;
            this.spMedia.Visibility = Visibility.Collapsed;
            this.spSelectUSBDrive.Visibility = Visibility.Collapsed;
            this.btnNext.Visibility = Visibility.Visible;

            switch (this.stepId)
            {
                case StepId.Intro:

                    this.spIntro.Visibility = Visibility.Visible;
                    this.btnNext.Content = this.VCComm.ReadResourceValue("VAIOButtonResource", "nextButton");
                    break;

                case StepId.SelectMedia:
                    spMedia.Visibility = Visibility.Visible;
                    // Media is chosen with btnOptical or btnUSB, so Next is hidden on this step.
                    this.btnNext.Visibility = Visibility.Collapsed;

                    break;

                case StepId.SelectOpticalDrive:

                    this.spSelectOpticalDrive.Visibility = Visibility.Visible;
                    this.btnNext.Content = this.VCComm.ReadResourceValue("VAIOButtonResource", "nextButton");
                    if (btnNext.Visibility == Visibility.Collapsed)
                    {
                        btnNext.Visibility = Visibility.Visible;
                    }
                    break;

                case StepId.PreviousOpticalCRD:

                    this.spPreviousOptical.Visibility = Visibility.Visible;
                    this.btnNext.Content = this.VCComm.ReadResourceValue("VAIOButtonResource", "nextButton");
                    break;

                case StepId.SelectUSBDrive:

                    this.spSelectUSBDrive.Visibility = Visibility.Visible;
                    this.btnNext.Content = this.VCComm.ReadResourceValue("VAIOButtonResource", "nextButton");
                    if (btnNext.Visibility == Visibility.Collapsed)
                    {
                        btnNext.Visibility = Visibility.Visible;
                    }
                    break;

                case StepId.StartCreateCRD:

                    this.spStartCRD.Visibility = Visibility.Visible;
                    // On the last step Next becomes the create button; pressing it here makes
                    // btnNext_Click burn.
                    this.btnNext.Content = this.VCComm.ReadResourceValue("VAIOButtonResource", "CreateDVDBtn");
                    this.SetStartCreateUI();
                    break;
            }
        }

        #region Different CRDs
        /// <summary>
        /// Sets the two explanatory texts on StartCreateCRD for the disc path or the flash-drive
        /// path.
        /// </summary>
        private void SetStartCreateUI()
        {
            if (this.opticalMedia)
            {
                this.tbStartCRD1.Text = this.VCComm.ReadResourceValue("VAIOResource", "OpticalDriveCreateMsg1");
                this.tbStartCRD2.Text = this.VCComm.ReadResourceValue("VAIOTextResource", "PrepareMediaWarning");
            }
            else
            {
                this.tbStartCRD1.Text = this.VCComm.ReadResourceValue("VAIOResource", "USBDriveCreateMsg1");
                this.tbStartCRD2.Text = this.VCComm.ReadResourceValue("VAIOResource", "USBDriveCreateMsg2");
            }
        }
        #endregion Different CRDs

        /// <summary>
        /// Sets Back and Next for the current step. Optical steps ask the service live whether the
        /// hard disk has room for the selected recorder, and the &amp;&amp; chain stops before that
        /// query when an earlier condition fails. Back is enabled on every step except Intro.
        /// </summary>
        private void enableButtons()
        {
            switch (this.stepId)
            {
                case StepId.Intro:

                    this.btnNext.IsEnabled = this.RecoveryEnabled;
                    break;

                case StepId.SelectMedia:

                    this.btnOptical.IsEnabled = this.VCIEnabled;
                    this.btnUSB.IsEnabled = this.UFDEnabled;
                    break;

                case StepId.SelectOpticalDrive:

                    DriveDataItem item = this.lbOpticalDrive.SelectedItem as DriveDataItem;

                    double freeSpace;
                    // listMedia stays empty until disc init succeeds, so Next stays disabled
                    // before that.
                    this.btnNext.IsEnabled = this.listMedia.Count > 0 &&
                        lbOpticalDrive.SelectedItem != null &&
                        item != null &&
                        item.MediaStateId == MediaState.Blank &&
                        this.IsMediaTypeAllowed(item.MediaType) &&
                        VCAgentInstance.CRMAPIInstance.JundgeIsEnoughHDDSpace( out freeSpace, lbOpticalDrive.SelectedIndex ) == MiteVel.CRMAgentService.HDDState.EnoughSpace;
                    break;

                case StepId.SelectUSBDrive:

                    USBDriveDataItem itemUSB = this.lbUSBDrive.SelectedItem as USBDriveDataItem;
                    this.btnNext.IsEnabled = itemUSB != null && itemUSB.Usable;
                    break;

                case StepId.PreviousOpticalCRD:

                    double freeSpace2;

                    DriveDataItem item1 = this.lbOpticalDrive.SelectedItem as DriveDataItem;
                    if (item1 != null &&
                        item1.MediaStateId == MediaState.Blank &&
                        this.IsMediaTypeAllowed(item1.MediaType) &&
                        VCAgentInstance.CRMAPIInstance.JundgeIsEnoughHDDSpace( out freeSpace2, lbOpticalDrive.SelectedIndex ) == MiteVel.CRMAgentService.HDDState.EnoughSpace )
                    {
                        if (this.rbCreateAll.IsChecked == true)
                        {
                            this.btnNext.IsEnabled = true;
                        }
                        else
                        {
                            // Selective creation needs at least one disc checked.
                            this.btnNext.IsEnabled = this.CollectionDisc.Count(d => d.IsSelected) > 0;
                        }
                    }
                    else
                    {
                        this.btnNext.IsEnabled = false;
                    }
                    break;

                case StepId.StartCreateCRD:
                    
                    if (this.opticalMedia)
                    {
                        double freeSpace3;
                        DriveDataItem dataItem = this.lbOpticalDrive.SelectedItem as DriveDataItem;

                        this.btnNext.IsEnabled = 
                            dataItem != null &&
                            dataItem.MediaStateId == MediaState.Blank &&
                            this.IsMediaTypeAllowed(dataItem.MediaType) &&
                            VCAgentInstance.CRMAPIInstance.JundgeIsEnoughHDDSpace(out freeSpace3, lbOpticalDrive.SelectedIndex) == MiteVel.CRMAgentService.HDDState.EnoughSpace;
                    }
                    else
                    {
                        USBDriveDataItem dataItem = this.lbUSBDrive.SelectedItem as USBDriveDataItem;
                        this.btnNext.IsEnabled = dataItem != null && dataItem.Usable;
                    }
                    break;
            }

            this.btnBack.IsEnabled = (this.stepId != StepId.Intro);
        }

        /// <summary>
        /// Same rules as enableButtons(), but bCompareResult replaces the service's disk-space
        /// query. Selection changes pass true, and media callbacks pass the service's own result.
        /// </summary>
        private void enableButtons(bool bCompareResult)
        {
            switch (this.stepId)
            {
                case StepId.Intro:
                    this.btnNext.IsEnabled = this.RecoveryEnabled;

                    break;

                case StepId.SelectMedia:

                    this.btnOptical.IsEnabled = this.VCIEnabled;
                    this.btnUSB.IsEnabled = this.UFDEnabled;
                    break;

                case StepId.SelectOpticalDrive:
                    

                    DriveDataItem item = this.lbOpticalDrive.SelectedItem as DriveDataItem;

                    this.btnNext.IsEnabled = this.listMedia.Count > 0 &&
                        lbOpticalDrive.SelectedItem != null &&
                        item != null &&
                        item.MediaStateId == MediaState.Blank &&
                        this.IsMediaTypeAllowed(item.MediaType) &&
                        bCompareResult;

                    break;

                case StepId.SelectUSBDrive:

                    USBDriveDataItem itemUSB = this.lbUSBDrive.SelectedItem as USBDriveDataItem;
                    this.btnNext.IsEnabled = itemUSB != null && itemUSB.Usable;
                    break;

                case StepId.PreviousOpticalCRD:

                    DriveDataItem item1 = this.lbOpticalDrive.SelectedItem as DriveDataItem;
                    if (item1 != null &&
                        item1.MediaStateId == MediaState.Blank &&
                        this.IsMediaTypeAllowed(item1.MediaType) && 
                        bCompareResult)
                    {
                        if (this.rbCreateAll.IsChecked == true)
                        {
                            this.btnNext.IsEnabled = true;
                        }
                        else
                        {
                            this.btnNext.IsEnabled = this.CollectionDisc.Count(d => d.IsSelected) > 0;
                        }
                    }
                    else
                    {
                        this.btnNext.IsEnabled = false;
                    }
                    break;

                case StepId.StartCreateCRD:

                    if (this.opticalMedia)
                    {
                        DriveDataItem dataItem = this.lbOpticalDrive.SelectedItem as DriveDataItem;

                        this.btnNext.IsEnabled = 
                            dataItem != null &&
                            dataItem.MediaStateId == MediaState.Blank &&
                            this.IsMediaTypeAllowed(dataItem.MediaType) &&
                            bCompareResult;
                    }
                    else
                    {
                        USBDriveDataItem dataItem = this.lbUSBDrive.SelectedItem as USBDriveDataItem;
                        this.btnNext.IsEnabled = dataItem != null && dataItem.Usable;
                    }
                    break;
            }

            this.btnBack.IsEnabled = (this.stepId != StepId.Intro);
        }

        /// <summary>
        /// With Create All, every disc, burned or not, is marked selected.
        /// </summary>
        private void VerifyCRDUserSelection()
        {
            if (this.rbCreateAll.IsChecked == true)
            {
                foreach (DiscDataItem item in this.collectionDisc)
                {
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Marks a full set for burning. It reuses collectionDisc, so anything bound to it keeps
        /// the same instance, or creates it, then adds one selected item per disc of
        /// listMedia[discState.selectedMedia], e.g. three for a three-disc set.
        /// GetMediaAndDriveSelection must run first so that selectedMedia points at the selected
        /// drive's type.
        /// </summary>
        private void CreateFullCRDSet()
        {
            if (this.collectionDisc == null)
            {
                this.collectionDisc = new ObservableCollection<DiscDataItem>();
            }
            else
            {
                this.collectionDisc.Clear();
            }

            currentMediaId = listMedia[discState.selectedMedia];
            for (int i = 0; i < this.currentMediaId.discCount; i++)
            {
                DiscDataItem item = new DiscDataItem();
                item.IsSelected = true;
                this.collectionDisc.Add(item);
            }
        }

        /// <summary>
        /// The listMedia entry for the selected drive's media type. It may be null only on
        /// StartCreateCRD, which btnBack_Click handles; on any other step a missing entry throws
        /// InvalidOperationException.
        /// </summary>
        private MediaId CurrentMedia
        {
            get
            {
                DriveDataItem selectedItem = (DriveDataItem)this.lbOpticalDrive.SelectedItem;
                MediaId media = selectedItem == null ? null : listMedia.SingleOrDefault(m => m.id == selectedItem.MediaType);
                if (media == null)
                {
                    if (this.stepId == StepId.StartCreateCRD)
                    {
                        return null;
                    }
                    else
                    {
                        throw new InvalidOperationException("CurrentMedia should never be null");
                    }
                }
                
                return media;
            }
        }

        /// <summary>
        /// Builds the disc list for a partly or fully burned set: one unchecked, enabled row per
        /// recorded burn, then one checked, disabled row for each disc still missing. A three-disc
        /// set with one date gives disc 1 optional and discs 2 and 3 required, with the partial-set
        /// header. The list is rebound to lbDiscs and Create Selected is preselected.
        /// </summary>
        private void SetPreviousOpticalCRD()
        {
            this.collectionDisc = new ObservableCollection<DiscDataItem>();
            int count = 0;
            foreach (string burnDate in this.listBurnDates)
            {
                DiscDataItem item = new DiscDataItem();
                item.IsSelected = false;
                item.Description = string.Format(this.VCComm.ReadResourceValue("VAIOResource", "AlreadyCreatedDiscNum"), count + 1);
                item.IsEnabled = true;
                this.collectionDisc.Add(item);
                count++;
            }

            MediaId currentMedia = this.CurrentMedia;
            // Starts after the burned discs; when the dates equal or exceed the disc count,
            // nothing is added.
            for (int i = this.listBurnDates.Count; i < currentMedia.discCount; i++)
            {
                DiscDataItem item = new DiscDataItem();
                item.IsSelected = true;
                item.Description = string.Format(this.VCComm.ReadResourceValue("VAIOResource", "NotCreatedDiscNum"), i + 1);
                item.IsEnabled = false;
                this.collectionDisc.Add(item);
            }

            this.tbPreviousHeader.Text = this.VCComm.ReadResourceValue("VAIOResource", (count >= currentMedia.discCount) ? "RecoveryMediaSetCreated" : "PartialRecoveryMediaSetCreated");

            this.lbDiscs.ItemsSource = this.collectionDisc;

            this.rbCreateSelect.IsChecked = true;
        }
        #endregion Methods

        #region Select Optical Drive
        /// <summary>
        /// Fills the media panel first and then the drive list; the || stops at the first failure,
        /// and one warning covers both. Returns false when nothing can be burned.
        /// </summary>
        private bool SetSelectOpticalDrive()
        {
            bool enableNext = true;

            if (!SetDVDPresentation() || !SetOpticalDriveList())
            {
                TaskDialogWrapper.Show(this, CAPTION, this.VCComm.ReadResourceValue("VAIOResource", "NoRecordersPresentMsg"),
                    this.VCComm.ReadResourceValue("VAIOResource", "NoOpticalDriveFound"), TaskDialogStandardButtons.Ok, TaskDialogStandardIcon.Warning);
                enableNext = false;
            }

            return enableNext;
        }

        /// <summary>
        /// Shows a panel for each DVD type the service supports, with its disc count and an image.
        /// Image names cap at 10, so 3 discs use "imgDisc3" and 12 use "imgDisc10", and
        /// FindResource throws if the named resource is missing. Returns whether any media type was
        /// listed.
        /// </summary>
        private bool SetDVDPresentation()
        {
            this.grdDVD.Visibility = Visibility.Hidden;
            this.grdDVDDL.Visibility = Visibility.Hidden;

            foreach (MediaId media in this.listMedia)
            {
                string imgResName = "imgDisc" + (media.discCount < 10 ? media.discCount.ToString() : "10");

                switch (media.id)
                {
                    case MediaType.DVDRom:

                        this.grdDVD.Visibility = Visibility.Visible;
                        this.tbDVDReq.Text = media.discCount > 1 ? string.Format(this.VCComm.ReadResourceValue("VAIOResource", "DiscsNumRequired"), media.discCount.ToString()) :
                            this.VCComm.ReadResourceValue("VAIOResource", "SingleDiscRequired");
                        this.imgDVD.Source = this.FindResource(imgResName) as ImageSource;
                        break;

                    case MediaType.DVDRomDualLayer:

                        this.grdDVDDL.Visibility = Visibility.Visible;
                        this.tbDVDDLReq.Text = media.discCount > 1 ? string.Format(this.VCComm.ReadResourceValue("VAIOResource", "DiscsNumRequired"), media.discCount.ToString()) :
                            this.VCComm.ReadResourceValue("VAIOResource", "SingleDiscRequired");
                        this.imgDVDDL.Source = this.FindResource(imgResName) as ImageSource;
                        break;
                }
            }

            return this.listMedia.Count > 0;
        }

        /// <summary>
        /// Rebuilds collectionDrive from the service's recorder list, reading state and then type
        /// for each index so the blank-disc text refreshes. The earlier selection index is
        /// restored, or the first drive is selected when there was none. Returns false, with an
        /// empty list, when no recorder exists.
        /// </summary>
        private bool SetOpticalDriveList()
        {
            bool bDriveExist = false;

            // Read before Clear, since clearing the bound collection drops the selection.
            int tempIndex = lbOpticalDrive.SelectedIndex;
            collectionDrive.Clear();

            ArrayList recorders = new ArrayList();

            object[] agentRecorders = VCAgentInstance.CRMAPIInstance.JudgeRecordersList();

            foreach (object obj in agentRecorders)
            {
                recorders.Add(obj);
            }

            if (recorders != null)
            {
                if (recorders.Count > 0)
                {
                    for (int index = 0; index < recorders.Count; index++)
                    {
                        DriveDataItem item = new DriveDataItem();
                        item.DriveName = (string)recorders[index];
                        item.MediaStateId = (MediaState)VCAgentInstance.CRMAPIInstance.GetMediaStateForDVD(index);
                        item.MediaType = (MediaType)VCAgentInstance.CRMAPIInstance.GetMediaTypeForDVD(index);
                        collectionDrive.Add(item);
                    }



                    lbOpticalDrive.ItemsSource = this.collectionDrive;

                    if (lbOpticalDrive.Items.Count > 0 && tempIndex == -1)
                    {
                        lbOpticalDrive.SelectedIndex = 0;
                    }
                    else if (lbOpticalDrive.Items.Count > 0)
                    {
                        lbOpticalDrive.SelectedIndex = tempIndex;
                    }
                    else
                    {
                        lbOpticalDrive.SelectedIndex = -1;
                    }

                    bDriveExist = true;
                }
            }

            return bDriveExist;
        }
        #endregion Select Optical Drive

        #region Select USB Flash Drive

        private void SetUSBItemContent(ref USBDriveDataItem item, int usbIndex, string driveLetter, UInt64 recovery)
        {
	        string volumeName = string.Empty;
	        VCAgentInstance.CRMAPIInstance.GetUFDVolumeNameForUFD( usbIndex, ref volumeName );

            // Drops a trailing backslash so "E:\" becomes "E:" and the name reads "(E:) LABEL";
            // driveLetter must not be empty.
            if (driveLetter[driveLetter.Length - 1] == '\\')
            {
                driveLetter = driveLetter.Remove(driveLetter.Length - 1);
            }

            item.DriveName = string.Format(DRIVE_NAME_FORMAT, driveLetter, volumeName);

            string deviceName = string.Empty;
	        VCAgentInstance.CRMAPIInstance.GetUFDDeviceNameForUFD( usbIndex, ref deviceName );

            item.DeviceName = deviceName;

            // get disk size
            UInt64 size = 0;
	        VCAgentInstance.CRMAPIInstance.GetUFDCapacityForUFD( usbIndex, ref size );

            bool usable = false;
	        // The service decides usability from the drive's capacity and the recovery size.
	        VCAgentInstance.CRMAPIInstance.IsUFDUsableForUFD( size, recovery, ref usable );

            item.Usable = usable;
            // Capacity in decimal gigabytes with one decimal place; 16,008,000,000 bytes shows as
            // 16.0 followed by the unit text.
            item.DiskSpace = string.Format("{0:0.0} ", (double)size / GBYTES) + this.VCComm.ReadResourceValue("VAIOResource", "GigaByte");
        }

        /// <summary>
        /// Finds the item matching usbSelectedItem by CompareTo, since every refresh creates new
        /// items, and selects it. _bUSBListUpdated is set first so the SelectionChanged that
        /// follows does not clear usbLockedItem or replace usbSelectedItem.
        /// </summary>
        private bool SetUSBListSelectedItem()
        {
            bool foundSelectedItem = false;
            foreach (USBDriveDataItem item in lbUSBDrive.Items)
            {
                if (item.CompareTo(this.usbSelectedItem) == 0)
                {
                    this._bUSBListUpdated = true;

                    lbUSBDrive.SelectedItem = item;
                    foundSelectedItem = true;

                    break;
                }
            }

            return foundSelectedItem;
        }

        /// <summary>
        /// Rebuilds the flash-drive list and the required-space text. Drives are listed only when
        /// the service reports the recovery size; otherwise the list stays empty. The selection is
        /// reset to -1, so Next stays disabled until the user picks a drive.
        /// </summary>
        private void SetUSBDriveList()
        {
            this.USBCollectionDrive.Clear();

	        object[] agentUsbDriveInfo = VCAgentInstance.CRMAPIInstance.GetUFDList();

            ArrayList usbDriveInfo = new ArrayList();

            foreach (object obj in agentUsbDriveInfo)
            {
                usbDriveInfo.Add(obj);
            }

            recoverySize = 0;
	        // bSizeFound decides below whether drives are listed; the size text is shown either
	        // way.
	        bool bSizeFound = VCAgentInstance.CRMAPIInstance.GetRecoverySizeForUFD( ref this.recoverySize );

            // Rounds up to whole gigabytes: 4,200,000,000 bytes gives 4 with a remainder, so 5 is
            // shown.
            int sizeInGB = (int)(recoverySize / ((ulong)GBYTES));
            if (recoverySize % ((ulong)GBYTES) > 0)
            {
                sizeInGB++;
            }
            this.tbDiskSpace.Text = string.Format(this.VCComm.ReadResourceValue("VAIOResource", "NecessaryDiskSpace"), sizeInGB);

            if (bSizeFound)
            {
                if (usbDriveInfo != null)
                {
                    if (usbDriveInfo.Count > 0)
                    {
                        for (int index = 0; index < usbDriveInfo.Count; index++)
                        {
                            USBDriveDataItem item = new USBDriveDataItem();
                            this.SetUSBItemContent(ref item, index, usbDriveInfo[index] as string, this.recoverySize);
                            this.USBCollectionDrive.Add(item);
                        }

                    }
                }

                lbUSBDrive.ItemsSource = this.USBCollectionDrive;

                lbUSBDrive.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Runs on the UI thread through UFDListChanged after the service reports a new list.
        /// </summary>
        private void UpdateUSBDriveList()
        {
            // try to restore the selected item in the UI when the UFD list changes
            if (this.usbSelectedItem != null)
            {
                this.SetUSBListSelectedItem();
            }
        }
        #endregion Select USB Flash Drive

        #region VCI,UFD Media, Recorders Related
        /// <summary>
        /// Reads a string value under HKLM at the product key plus an optional subpath. A missing
        /// key or an error gives an empty string; a missing or non-string value gives null, which
        /// callers test with IsNullOrEmpty.
        /// </summary>
        public string GetRegistryValue(string path, string value)
        {
            string strValue = string.Empty;
            string strSubkey = KeyUtilities.CommonInfor.ProductRegistryKey;

            if (!string.IsNullOrEmpty(path))
            {
                strSubkey += @"\" + path;
            }

            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(strSubkey, false);
                if (key != null)
                {
                    strValue = key.GetValue(value) as string;
                }
            }
            catch (Exception)
            { }

            return strValue;
        }

        /// <summary>
        /// Reads a bit mask of burned discs for the media type, where bit i set means disc i+1 was
        /// burned. Types without a set name, missing values and unparsable text give 0; parse
        /// errors are logged.
        /// </summary>
        private ushort GetVC50RegistryMediaSet(MediaType type)
        {
            ushort set = 0;
            string path = string.Empty;

            switch (type)
            {
                case MediaType.BDRom:
                    path = BD_SET;
                    break;

                case MediaType.CDRom:
                    path = CD_SET;
                    break;

                case MediaType.DVDRom:
                    path = DVD_SET;
                    break;

                case MediaType.DVDRomDualLayer:
                    path = DVDDL_SET;
                    break;
            }

            if (string.IsNullOrEmpty(path))
            {
                return set;
            }

            string setStr = VCUtility.VCCommonFunc.GetRegistryValue(path);
            if (!string.IsNullOrEmpty(setStr))
            {
                try
                {
                    set = UInt16.Parse(setStr);
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                }
            }

            return set;
        }


        /// <summary>
        /// A flash drive counts as created when value "1" under the USB set parses as a date in the
        /// current culture.
        /// </summary>
        private bool IsUSBFlashCreated()
        {
            bool created = false;
            string createDate = GetRegistryValue(CreateRecoveryMedia.USB_SET, "1");

            try
            {
                DateTime.Parse(createDate, System.Globalization.CultureInfo.CurrentCulture);
                created = true;
            }
            catch (Exception)
            { }

            return created;
        }

        /// <summary>
        /// Prepares Next from SelectOpticalDrive. It records which listMedia entry matches the
        /// selected drive's type, then collects burn dates for that type. If no entry matches,
        /// discCount stays 0 and selectedMedia keeps its previous value.
        /// </summary>
        private void GetMediaAndDriveSelection()
        {
            if (lbOpticalDrive.SelectedIndex >= 0)
            {
                DriveDataItem item = (DriveDataItem)lbOpticalDrive.SelectedItem;

                int discCount = 0;
                MediaId media = listMedia.SingleOrDefault(m => m.id == item.MediaType);
                if (media != null)
                {
                    discState.selectedMedia = listMedia.IndexOf(media);
                    discState.mediaSupported = true;
                    discCount = media.discCount;
                }

                string setString = string.Empty;
                switch (item.MediaType)
                {
                    case MediaType.DVDRom:
                        setString = CreateRecoveryMedia.DVD_SET;
                        break;

                    case MediaType.DVDRomDualLayer:
                        setString = CreateRecoveryMedia.DVDDL_SET;
                        break;

                    default:
                        setString = string.Empty;
                        break;
                }

                this.listBurnDates.Clear();

                if (setString != string.Empty)
                {
	                    string date = string.Empty;
	                    int i = 1;
	                    // Reads values "1", "2", ... until one is missing or empty. Non-empty text
	                    // that is not a date is skipped without ending the loop, so dates in 1 and
	                    // 2 and nothing in 3 give two entries.
	                    do
	                    {
		                    date = GetRegistryValue(setString, i.ToString());

		                    try {
			                    DateTime.Parse(date, CultureInfo.CurrentCulture);
			                    listBurnDates.Add(date);
		                    }catch (Exception) {}

		                    i++;
	                    } while (!string.IsNullOrEmpty(date));
                }

                // Without dates, the bit mask is used instead. With set 5 (binary 101) and three
                // discs, discs 1 and 3 count, adding two entries stamped with the current time,
                // since only the count is read.
                if (this.listBurnDates.Count == 0)
                {
                    ushort set = this.GetVC50RegistryMediaSet(item.MediaType);
                    for (int i = 0; i < discCount; i++)
                    {
                        if (((1 << i) & set) != 0)
                        {
                            this.listBurnDates.Add(DateTime.Now.ToString(new CultureInfo(this.acc.currentCulture)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Display text for a media type; unlisted types give an empty string.
        /// </summary>
        private string GetMediaTypeDescr(MediaType id)
        {
            string media = string.Empty;
            switch (id)
            {
                case MediaType.BDRom:
                    media = VCComm.ReadResourceValue("VAIOResource", "BDRom");
                    break;

                case MediaType.CDRom:
                    media = VCComm.ReadResourceValue("VAIOResource", "CDRom");
                    break;

                case MediaType.MT_Unknown:
                    media = VCComm.ReadResourceValue("VAIOResource", "Unknown");
                    break;

                case MediaType.DVDRom:
                    media = VCComm.ReadResourceValue("VAIOResource", "DVDRom");
                    break;

                case MediaType.DVDRomDualLayer:
                    media = VCComm.ReadResourceValue("VAIOResource", "DVDRomDualLayer");
                    break;
            }
            return media;
        }

        /// <summary>
        /// Shows the error text for a failed disc initialization. Success shows nothing, unlisted
        /// states use the generic message, and the detail line is empty.
        /// </summary>
        private void DisplayInitializedFinishedError(InitState state)
        {
            if (state == InitState.Success)
            {
                return;
            }

            string msgResource = string.Empty;
            string msgSpecificCause = string.Empty;

            switch (state)
            {
                case InitState.NoP1:
                    msgResource = "NoP1Error";
                break;

                case InitState.BravafenHDRcvCorrupted:
                    msgResource = "SnyHDRcvCorrupted";
                    break;

                case InitState.UnknownException:
                    msgResource = "UnknownException";
                    break;

                default:
                    msgResource = "UnspecifiedError";
                break;
            }

            TaskDialogWrapper.Show(this, CAPTION, this.VCComm.ReadResourceValue("VAIOResource", msgResource),
                    msgSpecificCause, TaskDialogStandardButtons.Ok, TaskDialogStandardIcon.Error);
        }

        /// <summary>
        /// The wait window is owned by the wizard, so it stays above it;
        /// ucCreateRecovery_ContentRendered calls this once the wizard has been shown.
        /// </summary>
        private void ShowWaitWindow()
        {
            this.waitWindow = new WaitWindow();
            this.waitWindow.Owner = this;
            this.waitWindow.Show();

            Sleep sleep = new Sleep();
            sleep.Sleeper(10);
        }

        private void CloseWaitWindow()
        {
            if (this.waitWindow != null)
            {
                this.waitWindow.Close();
                this.waitWindow = null;
            }
        }

        /// <summary>
        /// Queued by createUFDMedia_InitializeFinishedEvent to refresh the buttons once the states
        /// are filled.
        /// </summary>
        private void CompleteRecoveryInitialization()
        {
            this.enableButtons();
        }

        /// <summary>
        /// Fills discState and listMedia by querying the service for supported types, disc counts
        /// and AC power, rather than taking them from an init callback's arguments.
        /// </summary>
        private void CompleteVCIInitialization()
        {
            discState.vciInitialized = true;
            discState.vciInitState = recoveryFinished.vciStatus;

            if (this.VCIValidInitState)
            {
                System.Collections.ArrayList mediaList = new System.Collections.ArrayList();
                
                object[] mediaTypes = VCAgentInstance.CRMAPIInstance.GetSupportedMediaTypesForDVD();

                foreach (object item in mediaTypes)
                {
                    mediaList.Add((MediaType)item);
                }

                MediaId media;
                foreach (MediaType type in mediaList)
                {
                    media = new MediaId();
                    media.id = type;
                    media.media = GetMediaTypeDescr(type);
                    media.discCount = VCAgentInstance.CRMAPIInstance.GetRecoveryDiscsCountForDVD((MiteVel.CRMAgentService.MediaType)type);

                    this.listMedia.Add(media);
                }

                discState.acPowerOn = VCAgentInstance.CRMAPIInstance.JudgeIsACPowerOn();
            }
        }

        /// <summary>
        /// Decides whether the selected flash drive can be written, looping through dialogs. On the
        /// first call, no selection gives false, an unprotected drive gives true, and a
        /// write-protected one is remembered in usbLockedItem while the user is asked to unlock it;
        /// OK calls again and Cancel forgets it. On later calls the same selected drive is
        /// rechecked, while another or no selection asks for an unlocked drive; OK retries and
        /// Cancel returns false.
        /// </summary>
        private bool VerifyUSBSelectedItem()
        {
            bool bResult = false;

            if (usbLockedItem == null)
            {

                if (lbUSBDrive.SelectedIndex != -1)
                {
                    bool isLocked = false;
                    VCAgentInstance.CRMAPIInstance.JudgeIsUFDWriteProtected( lbUSBDrive.SelectedIndex, ref isLocked );

                    if (isLocked)
                    {
                        this.usbLockedItem = this.lbUSBDrive.SelectedItem as USBDriveDataItem;

                        try
                        {
                            TaskDialogResult result = TaskDialogWrapper.Show(this,
                                CAPTION,
                                VCComm.ReadResourceValue("VAIOResource", "UnlockWriteProtectionMessage"),
                                VCComm.ReadResourceValue("VAIOResource", "UnlockWriteProtection"),
                                TaskDialogStandardButtons.Ok | TaskDialogStandardButtons.Cancel, TaskDialogStandardIcon.Warning);

                            if (result == TaskDialogResult.Ok)
                            {

                                bResult = this.VerifyUSBSelectedItem();
                            }
                            else
                            {
                                this.usbLockedItem = null;
                            }

                        }
                        catch (Exception)
                        {
                            // A failing dialog or retry forgets the locked drive and returns
                            // false.
                            this.usbLockedItem = null;
                        }
                    }
                    else
                    {
                        bResult = true;
                    }

                }
            }
            else
            {
                bool mediaIsNull = false;

                if (lbUSBDrive.SelectedIndex != -1)
                {

                    // Same drive means the same drive and device name, not the same object.
                    if (this.usbLockedItem.CompareTo(lbUSBDrive.SelectedItem) == 0)
                    {
                        bool isLocked = false;
                        VCAgentInstance.CRMAPIInstance.JudgeIsUFDWriteProtected( lbUSBDrive.SelectedIndex, ref isLocked );

                        if (isLocked)
                        {
                            TaskDialogResult result = TaskDialogWrapper.Show(this,
                                CAPTION,
                                VCComm.ReadResourceValue("VAIOResource", "UnlockWriteProtectionMessage"),
                                VCComm.ReadResourceValue("VAIOResource", "UnlockWriteProtection"),
                                TaskDialogStandardButtons.Ok | TaskDialogStandardButtons.Cancel, TaskDialogStandardIcon.Warning);

                            if (result == TaskDialogResult.Ok)
                            {

                                bResult = this.VerifyUSBSelectedItem();
                            }
                            else
                            {
                                this.usbLockedItem = null;
                            }

                        }
                        else
                        {
                            // The drive is now writable; usbLockedItem stays set until the user
                            // picks another item.
                            bResult = true;
                        }
                    }
                    else
                    {
                        mediaIsNull = true;
                    }
                }
                else
                {
                    mediaIsNull = true;
                }

                if (mediaIsNull)
                {
                    // OK retries from the top of this branch, so the dialog repeats until an
                    // unlocked drive is selected or the user cancels.
                    TaskDialogResult result = TaskDialogWrapper.Show(this,
                                CAPTION,
                                this.VCComm.ReadResourceValue("VAIOResource", "InsertUnlockedUSBFlashDriveMessage"),
                                this.VCComm.ReadResourceValue("VAIOResource", "InsertUnlockedUSBFlashDrive"),
                                TaskDialogStandardButtons.Ok | TaskDialogStandardButtons.Cancel, TaskDialogStandardIcon.Warning);                

                    if (result == TaskDialogResult.Ok)
                    {

                        bResult = this.VerifyUSBSelectedItem();
                    }
                    else
                    {
                        this.usbLockedItem = null;
                    }
                }
            }

            return bResult;
        }
        #endregion  VCI,UFD Media, Recorders Related

        #region Events Publish Callbacks
        /// <summary>
        /// Stores the flag in Application.Current.Properties and registers the shutdown-block
        /// reason text for the window found by CAPTION.
        /// </summary>
        private void AppDriver_ShutdownBlock( bool bShutdownBlock )
        {
            Application.Current.Properties["ShutdownBlock"] = bShutdownBlock;

            int wHnd = FindWindow( null,CreateRecoveryMedia.CAPTION );

            if ( wHnd != -1 )
            {
                ShutdownBlockReasonCreate( wHnd, this.VCComm.ReadResourceValue( "VAIOResource", "RecoveryWindowsShutdown" ) );
            }
        }

        /// <summary>
        /// Runs AppDriver_ShutdownBlock on the UI thread and waits for it.
        /// </summary>
        public void OnShutdownBlockCallBack(bool bShutdownBlock)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Send, new ShutdownDelegate(AppDriver_ShutdownBlock), bShutdownBlock);
        }

        /// <summary>
        /// Converts the service enum and runs UpdateDriveItemMediaType on the UI thread, waiting
        /// for it to finish.
        /// </summary>
        public void OnMediaTypeChangeCallBack(MiteVel.CRMAgentService.MediaType newtype, int Recorder, int[] ShowResult, bool bCompareResult)
        {
            MediaTypeChangeEventArgs args = new MediaTypeChangeEventArgs((MediaType)newtype, Recorder);
            this.Dispatcher.Invoke(DispatcherPriority.Send, new BurnDiscDelegateForType(this.UpdateDriveItemMediaType), args, ShowResult, bCompareResult);
        }
        private delegate void BurnDiscDelegateForType(object arg, int[] showArray, bool bCompareResult);

        public void OnMediaStateChangeCallBack(MiteVel.CRMAgentService.MediaState newstate, int recorder, int[] showResult, bool bCompareResult)
        {
            MediaStateChangeEventArgs args = new MediaStateChangeEventArgs((MediaState)newstate, recorder);
            this.Dispatcher.Invoke(DispatcherPriority.Send, new BurnDiscDelegateForState(this.UpdateDriveItemMediaState), args, showResult, bCompareResult);
        }
        private delegate void BurnDiscDelegateForState(object arg, int[] showResult, bool bCompareResult);

        /// <summary>
        /// An empty name or IsACPowerOn, in any letter case, updates the disc-side AC flag read by
        /// StartBurningProcess; other property names change nothing.
        /// </summary>
        public void OnPropertyChangedCallBack(string propertyname, bool bIsACpowerOn)
        {
            if (string.IsNullOrEmpty(propertyname) ||
                (string.Compare(propertyname, IS_AC_POWER_ON, true) == 0))
            {
                this.discState.acPowerOn = bIsACpowerOn;
            }

            PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyname);
        }

        // Disc List Changed
        public void OnDiscListChangeEventCallBack(MiteVel.CRMAgentService.DriveDataItem[] discDriveInfo)
        {
            try
            {
                this.collectionDrive.Clear();
                if (discDriveInfo != null)
                {
                    for (int i = 0; i < discDriveInfo.Length; i++)
                    {
                        DriveDataItem driveData = new DriveDataItem();
                        driveData.DriveName = discDriveInfo[i].driveName;
                        // State is set before type, as in SetOpticalDriveList, so the MediaType
                        // setter refreshes a blank disc's description.
                        driveData.MediaStateId = (MediaState)discDriveInfo[i].mediaStateId;
                        driveData.MediaType = (MediaType)discDriveInfo[i].mediaType;

                        this.collectionDrive.Add(driveData);
                    }
                }

                this.lbOpticalDrive.ItemsSource = this.collectionDrive;

                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new BurnDiscDelegate(this.DiscListChanged), null);
            }
            catch
            { }
        }

        /// <summary>
        /// Reselects the previously chosen drive by name. _bDiscListUpdated makes the resulting
        /// SelectionChanged skip storing it again and skip the disk-space query.
        /// </summary>
        private void DiscListChanged(object sender)
        {
            try
            {
                if (this.discSelectedItem != null)
                {
                    foreach (DriveDataItem item in lbOpticalDrive.Items)
                    {
                        if (item.DriveName == this.discSelectedItem.DriveName)
                        {
                            this._bDiscListUpdated = true;
                            lbOpticalDrive.SelectedItem = item;
                            break;
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Records the disc-side init result and whether USB is supported. When USB is unsupported,
        /// this callback finishes initialization itself, doing what
        /// createUFDMedia_InitializeFinishedEvent would do. Otherwise it only stores the result for
        /// that callback to copy.
        /// </summary>
        public void OnInitializeFinishedCallBack(MiteVel.CRMAgentService.InitState state, bool usbIsSupported, bool bACPowerForUFD, bool bACPowerForDVD, MiteVel.CRMAgentService.MediaDVDInfo[] mediaInfo)
        {
            lock (_SyncRoot)
            {
                ValreRen.InitEventArgs e = new ValreRen.InitEventArgs((InitState)state);
                // |= keeps a UFD bit already set by the flash-drive callback.
                this.recoveryFinished.flag |= RecoveryFinished.VCI;
                this.recoveryFinished.vciStatus = e.State;
                this.usbState.ufdSupported = usbIsSupported;
                if (!usbIsSupported)
                {
                    // Without USB support the flash-drive side is marked Failed, so UFDEnabled is
                    // false.
                    this.recoveryFinished.ufdStatus = ValreRen.UFDInitStateEnum.Failed;
                    this.usbState.usbInitialized = true;
                    this.usbState.usbInitState = this.recoveryFinished.ufdStatus;

                    this.discState.vciInitialized = true;
                    this.discState.vciInitState = this.recoveryFinished.vciStatus;

                    if (this.VCIValidInitState)
                    {
                        MediaId media;
                        foreach (MiteVel.CRMAgentService.MediaDVDInfo mD in mediaInfo)
                        {
                            media = new MediaId();
                            media.id = (MediaType)mD.mediaType;
                            media.media = GetMediaTypeDescr((MediaType)mD.mediaType);
                            media.discCount = mD.nCount;

                            this.listMedia.Add(media);
                        }
                        discState.acPowerOn = bACPowerForDVD;
                    }

                    this.CloseWaitWindow();
                    this._bInitialFinish = true;
                    if (this._bClosePending)
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;
                        this._bClosePending = false;
                        this.Close();
                        return;
                    }
                    if (!this.usbState.ufdSupported)
                    {
                        // only show error if vciInitState not ready.
                        if (!this.VCIValidInitState)
                        {
                            this.DisplayInitializedFinishedError(this.discState.vciInitState);
                        }
                    }

                    // Refreshes the buttons now that VCIEnabled can be true.
                    this.Dispatcher.Invoke(DispatcherPriority.Send, new BurnInitializationDelegate(this.CompleteRecoveryInitializationForCallBack));
                }

            }
        }

        private void CompleteRecoveryInitializationForCallBack()
        {
            this.enableButtons();
        }
        #endregion Events Publish Callbacks

    }
}
