namespace MiteVel.CRMAgentService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WriteAction", Namespace="http://schemas.datacontract.org/2004/07/PELVOVANRecoveryMedia")]
    public enum WriteAction : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VerifyData = 258,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WritingImageToDisk = 257,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreatingImage = 256,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VerifyingFinalization = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finalization = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrittingData = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CalibratingPower = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InitializingHardware = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FormattingMedia = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ValidatingMedia = 0,
    }
}

namespace MiteVel.CommonAPIService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CommonAPIService.ICommonAPI")]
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

namespace MiteVel.ContactSony {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// 表现方式
    /// </summary>
    public enum ContactSectionStyle : int {
        
        UnKnown = 0,
        
        InPerson = 1,
        
        ByPhone = 2,
        
        OnTheWeb = 3,
        
        OtherLink = 4,
        
        CallCenter = 5,
    }
    
    /// <summary>
    /// 限定条件运算符
    /// </summary>
    internal enum DateTypeRuleOpetator : int {
        
        UNKNOWN = 0,
        
        LESS_THAN = 1,
        
        LESS_THAN_OR_EQUAL = 2,
        
        MORE_THAN = 3,
        
        MORE_THAN_OR_EQUAL = 4,
    }
    
    /// <summary>
    /// 时间单位
    /// </summary>
    internal enum IntervalUnit : int {
        
        UNKNOWN = 0,
        
        DATE = 1,
        
        YEAR = 2,
        
        MONTH = 3,
        
        DAY = 4,
    }
    
    /// <summary>
    /// 限定条件运算符
    /// </summary>
    public enum MachineIDRuleOperator : int {
        
        UNKNOWN = 0,
        
        EXCLUDE = 1,
        
        INCLUDE = 2,
    }
    
    /// <summary>
    /// 限定条件分类
    /// </summary>
    public enum RuleAnalyzerCategory : uint {
        
        UNKOWN = 0,
        
        DATE_CHECK = 1,
        
        MACHINEID_CHECK = 2,
    }
}

namespace MiteVel.GalleRelService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="GalleRelService.IGalleRelAgent")]
    public interface IGalleRelAgent {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/CreateIntelInstance", ReplyAction="http://tempuri.org/IGalleRelAgent/CreateIntelInstanceResponse")]
        void CreateIntelInstance(string languagePath, string cultureFolder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/SetIntelData", ReplyAction="http://tempuri.org/IGalleRelAgent/SetIntelDataResponse")]
        bool SetIntelData(System.DateTime start, System.DateTime stop);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/IsCollectorRunning", ReplyAction="http://tempuri.org/IGalleRelAgent/IsCollectorRunningResponse")]
        bool IsCollectorRunning();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/ToggleCollector", ReplyAction="http://tempuri.org/IGalleRelAgent/ToggleCollectorResponse")]
        bool ToggleCollector(bool OnOrOff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/ConstructReport", ReplyAction="http://tempuri.org/IGalleRelAgent/ConstructReportResponse")]
        string ConstructReport(bool constructForMetrics);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/HtmlEncode", ReplyAction="http://tempuri.org/IGalleRelAgent/HtmlEncodeResponse")]
        string HtmlEncode(string text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/GetWindowsCrashList", ReplyAction="http://tempuri.org/IGalleRelAgent/GetWindowsCrashListResponse")]
        void GetWindowsCrashList(System.DateTime start, System.DateTime end, string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/GetPELVOVANInfo", ReplyAction="http://tempuri.org/IGalleRelAgent/GetPELVOVANInfoResponse")]
        void GetPELVOVANInfo(ref string strModName, ref string GUID, ref string cpu, ref string speed);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/TmrMetrics_Procedure", ReplyAction="http://tempuri.org/IGalleRelAgent/TmrMetrics_ProcedureResponse")]
        void TmrMetrics_Procedure(int period);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/AddUnResolvedBIdsToMetrics", ReplyAction="http://tempuri.org/IGalleRelAgent/AddUnResolvedBIdsToMetricsResponse")]
        void AddUnResolvedBIdsToMetrics();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/Summarize", ReplyAction="http://tempuri.org/IGalleRelAgent/SummarizeResponse")]
        void Summarize();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalleRelAgent/TryToCommunication", ReplyAction="http://tempuri.org/IGalleRelAgent/TryToCommunicationResponse")]
        void TryToCommunication();
    }
}

namespace MiteVel.SeagateToolService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SeagateToolService.ISeagateToolAgent")]
    public interface ISeagateToolAgent {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/CreateToolsInstance", ReplyAction="http://tempuri.org/ISeagateToolAgent/CreateToolsInstanceResponse")]
        void CreateToolsInstance();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/GetSubTest", ReplyAction="http://tempuri.org/ISeagateToolAgent/GetSubTestResponse")]
        string GetSubTest(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/GetDeviceCount", ReplyAction="http://tempuri.org/ISeagateToolAgent/GetDeviceCountResponse")]
        int GetDeviceCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/SelectDeviceForTesting", ReplyAction="http://tempuri.org/ISeagateToolAgent/SelectDeviceForTestingResponse")]
        void SelectDeviceForTesting(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/RunScript", ReplyAction="http://tempuri.org/ISeagateToolAgent/RunScriptResponse")]
        int RunScript(int testFunction);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/AbortTests", ReplyAction="http://tempuri.org/ISeagateToolAgent/AbortTestsResponse")]
        void AbortTests();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/InitializeSTXConn", ReplyAction="http://tempuri.org/ISeagateToolAgent/InitializeSTXConnResponse")]
        int InitializeSTXConn(string[] commandLineArgs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/GetDevicesModels", ReplyAction="http://tempuri.org/ISeagateToolAgent/GetDevicesModelsResponse")]
        string[] GetDevicesModels();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/GetDevicesSerialNumbers", ReplyAction="http://tempuri.org/ISeagateToolAgent/GetDevicesSerialNumbersResponse")]
        string[] GetDevicesSerialNumbers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/ProcessRunningTests", ReplyAction="http://tempuri.org/ISeagateToolAgent/ProcessRunningTestsResponse")]
        void ProcessRunningTests();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/GetTestResult", ReplyAction="http://tempuri.org/ISeagateToolAgent/GetTestResultResponse")]
        int GetTestResult(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/GetTestPercentage", ReplyAction="http://tempuri.org/ISeagateToolAgent/GetTestPercentageResponse")]
        int GetTestPercentage(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/SetRepairEvent", ReplyAction="http://tempuri.org/ISeagateToolAgent/SetRepairEventResponse")]
        void SetRepairEvent();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeagateToolAgent/TryToCommunication", ReplyAction="http://tempuri.org/ISeagateToolAgent/TryToCommunicationResponse")]
        void TryToCommunication();
    }
}

namespace MiteVel.SystemTuneupService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SystemTuneupService.ISystemTuneup")]
    public interface ISystemTuneup {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/CreateAuslogicInstance", ReplyAction="http://tempuri.org/ISystemTuneup/CreateAuslogicInstanceResponse")]
        void CreateAuslogicInstance(string languagePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/StartScan", ReplyAction="http://tempuri.org/ISystemTuneup/StartScanResponse")]
        int StartScan(int item);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/StartClean", ReplyAction="http://tempuri.org/ISystemTuneup/StartCleanResponse")]
        int StartClean(int item);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/StopScan", ReplyAction="http://tempuri.org/ISystemTuneup/StopScanResponse")]
        void StopScan();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/StopClean", ReplyAction="http://tempuri.org/ISystemTuneup/StopCleanResponse")]
        void StopClean();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetProgress", ReplyAction="http://tempuri.org/ISystemTuneup/GetProgressResponse")]
        int GetProgress();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetItemText", ReplyAction="http://tempuri.org/ISystemTuneup/GetItemTextResponse")]
        string GetItemText();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetStatus", ReplyAction="http://tempuri.org/ISystemTuneup/GetStatusResponse")]
        int GetStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/IsDoneScanning", ReplyAction="http://tempuri.org/ISystemTuneup/IsDoneScanningResponse")]
        bool IsDoneScanning();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetResult", ReplyAction="http://tempuri.org/ISystemTuneup/GetResultResponse")]
        string GetResult();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetCleanResult", ReplyAction="http://tempuri.org/ISystemTuneup/GetCleanResultResponse")]
        string GetCleanResult();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetResultNumber", ReplyAction="http://tempuri.org/ISystemTuneup/GetResultNumberResponse")]
        int GetResultNumber();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/IsListChanged", ReplyAction="http://tempuri.org/ISystemTuneup/IsListChangedResponse")]
        bool IsListChanged();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/RunRescueList", ReplyAction="http://tempuri.org/ISystemTuneup/RunRescueListResponse")]
        void RunRescueList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetAuslogicXML", ReplyAction="http://tempuri.org/ISystemTuneup/GetAuslogicXMLResponse")]
        string GetAuslogicXML();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/RescueItem", ReplyAction="http://tempuri.org/ISystemTuneup/RescueItemResponse")]
        void RescueItem(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/DeleteRescueItem", ReplyAction="http://tempuri.org/ISystemTuneup/DeleteRescueItemResponse")]
        void DeleteRescueItem(int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/SetListChanged", ReplyAction="http://tempuri.org/ISystemTuneup/SetListChangedResponse")]
        void SetListChanged(bool changed);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetListValue", ReplyAction="http://tempuri.org/ISystemTuneup/GetListValueResponse")]
        int GetListValue();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetAusKey", ReplyAction="http://tempuri.org/ISystemTuneup/GetAusKeyResponse")]
        string GetAusKey(int item);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/GetListName", ReplyAction="http://tempuri.org/ISystemTuneup/GetListNameResponse")]
        string GetListName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemTuneup/TryToCommunication", ReplyAction="http://tempuri.org/ISystemTuneup/TryToCommunicationResponse")]
        void TryToCommunication();
    }
}

namespace MiteVel.VCOneClickService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="VCOneClickService.IStatusCheck")]
    public interface IStatusCheck {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusCheck/StartCheck", ReplyAction="http://tempuri.org/IStatusCheck/StartCheckResponse")]
        bool StartCheck();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusCheck/CancelCheck", ReplyAction="http://tempuri.org/IStatusCheck/CancelCheckResponse")]
        void CancelCheck();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusCheck/GetProgress", ReplyAction="http://tempuri.org/IStatusCheck/GetProgressResponse")]
        bool GetProgress(ref int progress, ref string checkItemName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusCheck/IsRunning", ReplyAction="http://tempuri.org/IStatusCheck/IsRunningResponse")]
        bool IsRunning();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusCheck/GetCheckResult", ReplyAction="http://tempuri.org/IStatusCheck/GetCheckResultResponse")]
        int GetCheckResult();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusCheck/GetRequiredSpace", ReplyAction="http://tempuri.org/IStatusCheck/GetRequiredSpaceResponse")]
        ulong GetRequiredSpace();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusCheck/IsCheckDone", ReplyAction="http://tempuri.org/IStatusCheck/IsCheckDoneResponse")]
        bool IsCheckDone();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusCheck/TryToCommunication", ReplyAction="http://tempuri.org/IStatusCheck/TryToCommunicationResponse")]
        void TryToCommunication();
    }
}
