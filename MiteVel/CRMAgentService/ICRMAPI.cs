namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CRMAgentService.ICRMAPI", CallbackContract=typeof(ICRMAPICallback))]
    public interface ICRMAPI {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/CreateForUFD", ReplyAction="http://tempuri.org/ICRMAPI/CreateForUFDResponse")]
        void CreateForUFD(int nDriveIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/SetDriveIndex", ReplyAction="http://tempuri.org/ICRMAPI/SetDriveIndexResponse")]
        void SetDriveIndex(int nDriveIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/EjectofUFDMedia", ReplyAction="http://tempuri.org/ICRMAPI/EjectofUFDMediaResponse")]
        int EjectofUFDMedia(int nDriveIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/JudgeIsACPowerOnOfUFD", ReplyAction="http://tempuri.org/ICRMAPI/JudgeIsACPowerOnOfUFDResponse")]
        bool JudgeIsACPowerOnOfUFD();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/SubscribeToVCIEventsForCreate", ReplyAction="http://tempuri.org/ICRMAPI/SubscribeToVCIEventsForCreateResponse")]
        void SubscribeToVCIEventsForCreate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/UnsubscribeFromVCIEventsForCreate", ReplyAction="http://tempuri.org/ICRMAPI/UnsubscribeFromVCIEventsForCreateResponse")]
        void UnsubscribeFromVCIEventsForCreate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/SubscribeToUFDMediaEventsForCreate", ReplyAction="http://tempuri.org/ICRMAPI/SubscribeToUFDMediaEventsForCreateResponse")]
        void SubscribeToUFDMediaEventsForCreate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/UnsubscribeFromUFDMediaEventsForCreate", ReplyAction="http://tempuri.org/ICRMAPI/UnsubscribeFromUFDMediaEventsForCreateResponse")]
        void UnsubscribeFromUFDMediaEventsForCreate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/SubscribeToVCIEventsForBurn", ReplyAction="http://tempuri.org/ICRMAPI/SubscribeToVCIEventsForBurnResponse")]
        void SubscribeToVCIEventsForBurn();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/UnsubscribeFromVCIEventsForBurn", ReplyAction="http://tempuri.org/ICRMAPI/UnsubscribeFromVCIEventsForBurnResponse")]
        void UnsubscribeFromVCIEventsForBurn();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/SubscribeToUFDMediaEventsForBurn", ReplyAction="http://tempuri.org/ICRMAPI/SubscribeToUFDMediaEventsForBurnResponse")]
        void SubscribeToUFDMediaEventsForBurn();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/UnsubscribeFromUFDMediaEventsForBurn", ReplyAction="http://tempuri.org/ICRMAPI/UnsubscribeFromUFDMediaEventsForBurnResponse")]
        void UnsubscribeFromUFDMediaEventsForBurn();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/TryToCommunication", ReplyAction="http://tempuri.org/ICRMAPI/TryToCommunicationResponse")]
        void TryToCommunication();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/VCIEnableLog", ReplyAction="http://tempuri.org/ICRMAPI/VCIEnableLogResponse")]
        void VCIEnableLog(string strLogLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/Dispose", ReplyAction="http://tempuri.org/ICRMAPI/DisposeResponse")]
        void Dispose();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/CleanUpForVC", ReplyAction="http://tempuri.org/ICRMAPI/CleanUpForVCResponse")]
        void CleanUpForVC();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/InitialCRMAgnet", ReplyAction="http://tempuri.org/ICRMAPI/InitialCRMAgnetResponse")]
        void InitialCRMAgnet();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/SetDiscDriverIndex", ReplyAction="http://tempuri.org/ICRMAPI/SetDiscDriverIndexResponse")]
        void SetDiscDriverIndex(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetDriverDiscExist", ReplyAction="http://tempuri.org/ICRMAPI/GetDriverDiscExistResponse")]
        bool GetDriverDiscExist();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/SetVerify", ReplyAction="http://tempuri.org/ICRMAPI/SetVerifyResponse")]
        void SetVerify(bool bVer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/CreateRecoveryDiscsInstance", ReplyAction="http://tempuri.org/ICRMAPI/CreateRecoveryDiscsInstanceResponse")]
        void CreateRecoveryDiscsInstance(string strParm);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/JundgeIsEnoughHDDSpace", ReplyAction="http://tempuri.org/ICRMAPI/JundgeIsEnoughHDDSpaceResponse")]
        MiteVel.CRMAgentService.HDDState JundgeIsEnoughHDDSpace(out double iNeedToClear, int nRecorderIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/JudgeIsACPowerOn", ReplyAction="http://tempuri.org/ICRMAPI/JudgeIsACPowerOnResponse")]
        bool JudgeIsACPowerOn();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/JudgeRecordersList", ReplyAction="http://tempuri.org/ICRMAPI/JudgeRecordersListResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaDVDInfo[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaDVDInfo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DriveDataItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DriveDataItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.USBDriveDataItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.USBDriveDataItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.HDDState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.WriteAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.VRCErrorCodes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DiscStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.InitState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDStateEnum))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDInitStateEnum))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDFinishedResultValue))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDFinishedStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDWriteAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object[] JudgeRecordersList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetMediaStateForDVD", ReplyAction="http://tempuri.org/ICRMAPI/GetMediaStateForDVDResponse")]
        MiteVel.CRMAgentService.MediaState GetMediaStateForDVD(int nRecorderIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetMediaTypeForDVD", ReplyAction="http://tempuri.org/ICRMAPI/GetMediaTypeForDVDResponse")]
        MiteVel.CRMAgentService.MediaType GetMediaTypeForDVD(int nRecorderIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetSupportedMediaTypesForDVD", ReplyAction="http://tempuri.org/ICRMAPI/GetSupportedMediaTypesForDVDResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.HDDState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaDVDInfo[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaDVDInfo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DriveDataItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DriveDataItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.USBDriveDataItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.USBDriveDataItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DiscStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.WriteAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.VRCErrorCodes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDInitStateEnum))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDWriteAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDStateEnum))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.InitState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDFinishedResultValue))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDFinishedStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object[] GetSupportedMediaTypesForDVD();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetRecoveryDiscsCountForDVD", ReplyAction="http://tempuri.org/ICRMAPI/GetRecoveryDiscsCountForDVDResponse")]
        int GetRecoveryDiscsCountForDVD(MiteVel.CRMAgentService.MediaType type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/InitializeForDVD", ReplyAction="http://tempuri.org/ICRMAPI/InitializeForDVDResponse")]
        void InitializeForDVD();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/UnInitializeForDVD", ReplyAction="http://tempuri.org/ICRMAPI/UnInitializeForDVDResponse")]
        void UnInitializeForDVD();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/SelectedRecorderForDVD", ReplyAction="http://tempuri.org/ICRMAPI/SelectedRecorderForDVDResponse")]
        int SelectedRecorderForDVD(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/BurnDisc", ReplyAction="http://tempuri.org/ICRMAPI/BurnDiscResponse")]
        void BurnDisc(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetProgress", ReplyAction="http://tempuri.org/ICRMAPI/GetProgressResponse")]
        double GetProgress();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetDriverUFDExist", ReplyAction="http://tempuri.org/ICRMAPI/GetDriverUFDExistResponse")]
        bool GetDriverUFDExist();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/CreateRecoverUFDInstance", ReplyAction="http://tempuri.org/ICRMAPI/CreateRecoverUFDInstanceResponse")]
        void CreateRecoverUFDInstance();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetUFDVolumeNameForUFD", ReplyAction="http://tempuri.org/ICRMAPI/GetUFDVolumeNameForUFDResponse")]
        int GetUFDVolumeNameForUFD(int nIndex, ref string strVolumeName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetUFDDeviceNameForUFD", ReplyAction="http://tempuri.org/ICRMAPI/GetUFDDeviceNameForUFDResponse")]
        int GetUFDDeviceNameForUFD(int nIndex, ref string strDeviceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetUFDCapacityForUFD", ReplyAction="http://tempuri.org/ICRMAPI/GetUFDCapacityForUFDResponse")]
        int GetUFDCapacityForUFD(int nDriveIndex, ref ulong fSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/IsUFDUsableForUFD", ReplyAction="http://tempuri.org/ICRMAPI/IsUFDUsableForUFDResponse")]
        int IsUFDUsableForUFD(ulong fUFDSize, ulong fRecoverySize, ref bool bIsUsable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetUFDList", ReplyAction="http://tempuri.org/ICRMAPI/GetUFDListResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DriveDataItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.USBDriveDataItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.USBDriveDataItem))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.HDDState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDFinishedStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDWriteAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaDVDInfo[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaDVDInfo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DriveDataItem[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.VRCErrorCodes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.MediaType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.WriteAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.DiscStatus))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.InitState))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDStateEnum))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDInitStateEnum))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MiteVel.CRMAgentService.UFDFinishedResultValue))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object[] GetUFDList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/GetRecoverySizeForUFD", ReplyAction="http://tempuri.org/ICRMAPI/GetRecoverySizeForUFDResponse")]
        bool GetRecoverySizeForUFD(ref ulong fSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/JudgeIsUFDWriteProtected", ReplyAction="http://tempuri.org/ICRMAPI/JudgeIsUFDWriteProtectedResponse")]
        int JudgeIsUFDWriteProtected(int nDriveIndex, ref bool bIsProtected);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/InitializeForUFD", ReplyAction="http://tempuri.org/ICRMAPI/InitializeForUFDResponse")]
        bool InitializeForUFD();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/UnInitializeForUFD", ReplyAction="http://tempuri.org/ICRMAPI/UnInitializeForUFDResponse")]
        void UnInitializeForUFD();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICRMAPI/JudgeDoUFDVerification", ReplyAction="http://tempuri.org/ICRMAPI/JudgeDoUFDVerificationResponse")]
        void JudgeDoUFDVerification(bool verifyDisc);
    }
}
