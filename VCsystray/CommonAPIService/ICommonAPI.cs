namespace VCsystray.CommonAPIService {
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CommonAPIService.ICommonAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface ICommonAPI {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/LaunchProgram", ReplyAction="http://tempuri.org/ICommonAPI/LaunchProgramResponse")]
        string LaunchProgram(string command, string arguments, string workingDirectory, bool bWaitProcess);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/LaunchProgramBySessionID", ReplyAction="http://tempuri.org/ICommonAPI/LaunchProgramBySessionIDResponse")]
        string LaunchProgramBySessionID(string fileName, string argumets, string workingDirectory, bool bWaitProcess);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetModelName", ReplyAction="http://tempuri.org/ICommonAPI/GetModelNameResponse")]
        bool GetModelName(ref string strModelName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetSerialNumber", ReplyAction="http://tempuri.org/ICommonAPI/GetSerialNumberResponse")]
        bool GetSerialNumber(ref string strSerialNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetServiceTag", ReplyAction="http://tempuri.org/ICommonAPI/GetServiceTagResponse")]
        bool GetServiceTag(ref string strServiceTag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetOSCaption", ReplyAction="http://tempuri.org/ICommonAPI/GetOSCaptionResponse")]
        bool GetOSCaption(ref string strOSCaption);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetProcessorManufacturer", ReplyAction="http://tempuri.org/ICommonAPI/GetProcessorManufacturerResponse")]
        bool GetProcessorManufacturer(ref string strManufacturer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/Is32OSPlatform", ReplyAction="http://tempuri.org/ICommonAPI/Is32OSPlatformResponse")]
        bool Is32OSPlatform();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetBatteryHealth", ReplyAction="http://tempuri.org/ICommonAPI/GetBatteryHealthResponse")]
        System.Collections.Generic.Dictionary<KeyUtilities.BatteryStatusFunction.BatteryType, KeyUtilities.BatteryStatusFunction.BatterHealthStatusEnum> GetBatteryHealth();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetProcessorInfo", ReplyAction="http://tempuri.org/ICommonAPI/GetProcessorInfoResponse")]
        void GetProcessorInfo(ref string cpuInfo, ref string clockSpeed);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetSystemMemory", ReplyAction="http://tempuri.org/ICommonAPI/GetSystemMemoryResponse")]
        void GetSystemMemory(ref string strInstalledMemory);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetCachMemory", ReplyAction="http://tempuri.org/ICommonAPI/GetCachMemoryResponse")]
        void GetCachMemory(ref string strCacheMemory);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetComputerSystemInfo", ReplyAction="http://tempuri.org/ICommonAPI/GetComputerSystemInfoResponse")]
        void GetComputerSystemInfo(ref string strManufacturer, ref string strModel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetBIOSInfo", ReplyAction="http://tempuri.org/ICommonAPI/GetBIOSInfoResponse")]
        void GetBIOSInfo(ref string strSerialNumber, ref string strBIOSVer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetOperatingSystemInfo", ReplyAction="http://tempuri.org/ICommonAPI/GetOperatingSystemInfoResponse")]
        void GetOperatingSystemInfo(ref string strOS, ref string meVer, ref string strSystemType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetMeVerInfo", ReplyAction="http://tempuri.org/ICommonAPI/GetMeVerInfoResponse")]
        void GetMeVerInfo(ref string strOemInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/CheckWin7RecoveryPartition", ReplyAction="http://tempuri.org/ICommonAPI/CheckWin7RecoveryPartitionResponse")]
        int CheckWin7RecoveryPartition();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/UpdateWin7RecoveryPartitionState", ReplyAction="http://tempuri.org/ICommonAPI/UpdateWin7RecoveryPartitionStateResponse")]
        int UpdateWin7RecoveryPartitionState();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/IsRecoveryPartitionExist", ReplyAction="http://tempuri.org/ICommonAPI/IsRecoveryPartitionExistResponse")]
        bool IsRecoveryPartitionExist();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetHDDInfo", ReplyAction="http://tempuri.org/ICommonAPI/GetHDDInfoResponse")]
        string[] GetHDDInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/IS_SSD", ReplyAction="http://tempuri.org/ICommonAPI/IS_SSDResponse")]
        bool IS_SSD(uint index, ref bool bIsSSD);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/IsProcessExist", ReplyAction="http://tempuri.org/ICommonAPI/IsProcessExistResponse")]
        bool IsProcessExist(string processName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/RunBootPERecovery", ReplyAction="http://tempuri.org/ICommonAPI/RunBootPERecoveryResponse")]
        void RunBootPERecovery();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetIPAddress", ReplyAction="http://tempuri.org/ICommonAPI/GetIPAddressResponse")]
        bool GetIPAddress(ref string strIP, ref string strGateway, ref string strPing);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetHDDInfoForOCC", ReplyAction="http://tempuri.org/ICommonAPI/GetHDDInfoForOCCResponse")]
        string[] GetHDDInfoForOCC();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/ShutDown", ReplyAction="http://tempuri.org/ICommonAPI/ShutDownResponse")]
        void ShutDown();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/GetScheduledDefragStatus", ReplyAction="http://tempuri.org/ICommonAPI/GetScheduledDefragStatusResponse")]
        int GetScheduledDefragStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/IsUserHasAdminPrivilege", ReplyAction="http://tempuri.org/ICommonAPI/IsUserHasAdminPrivilegeResponse")]
        bool IsUserHasAdminPrivilege();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/TryToCommunication", ReplyAction="http://tempuri.org/ICommonAPI/TryToCommunicationResponse")]
        void TryToCommunication();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommonAPI/IsProcessExistsInActiveSession", ReplyAction="http://tempuri.org/ICommonAPI/IsProcessExistsInActiveSessionResponse")]
        int IsProcessExistsInActiveSession(string processName);
    }
}
