namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VRCErrorCodes", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum VRCErrorCodes {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidArg = 128001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfMemory = 128002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccessDenied = 128003,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoBlankMedia = 128004,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoSupportedMediaType = 128005,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MediaTypeDiffFromDisc1 = 128006,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiscCurrentlyBurning = 128007,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SubsystemError = 128008,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoRecoveryPartition = 128009,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MissingOrCorruptedFiles = 128010,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoACPower = 128011,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoOpticalDrive = 128012,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToCreateFolder = 128013,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IdfNotFound = 128014,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProcessingIDFError = 128015,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CopyFailed = 128016,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InstallationFailed = 128017,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BootPERecoveryFailed = 128018,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotValidRDVD = 128019,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoveryPartitionFailure = 128020,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MediaBurnerFailure = 128021,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoRecordersInList = 128022,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecorderIndexIncorrect = 128023,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
    }
}
