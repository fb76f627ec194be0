namespace VCsystray.VCSettingMgrService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="VCSettingMgrService.IVCSettingMgr")]
    public interface IVCSettingMgr {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetPopUpDate", ReplyAction="http://tempuri.org/IVCSettingMgr/GetPopUpDateResponse")]
        string GetPopUpDate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetPopUpStatus", ReplyAction="http://tempuri.org/IVCSettingMgr/SetPopUpStatusResponse")]
        void SetPopUpStatus(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetPopUpStatus", ReplyAction="http://tempuri.org/IVCSettingMgr/GetPopUpStatusResponse")]
        string GetPopUpStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetDisableMetrics", ReplyAction="http://tempuri.org/IVCSettingMgr/SetDisableMetricsResponse")]
        void SetDisableMetrics(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetDisableMetrics", ReplyAction="http://tempuri.org/IVCSettingMgr/GetDisableMetricsResponse")]
        string GetDisableMetrics();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetIntelPerfLastCollected", ReplyAction="http://tempuri.org/IVCSettingMgr/SetIntelPerfLastCollectedResponse")]
        void SetIntelPerfLastCollected(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetIntelPerfLastCollected", ReplyAction="http://tempuri.org/IVCSettingMgr/GetIntelPerfLastCollectedResponse")]
        string GetIntelPerfLastCollected();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetIntelDataLastCollected", ReplyAction="http://tempuri.org/IVCSettingMgr/SetIntelDataLastCollectedResponse")]
        void SetIntelDataLastCollected(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetIntelDataLastCollected", ReplyAction="http://tempuri.org/IVCSettingMgr/GetIntelDataLastCollectedResponse")]
        string GetIntelDataLastCollected();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetRetryMetrics", ReplyAction="http://tempuri.org/IVCSettingMgr/SetRetryMetricsResponse")]
        void SetRetryMetrics(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetRetryMetrics", ReplyAction="http://tempuri.org/IVCSettingMgr/GetRetryMetricsResponse")]
        string GetRetryMetrics();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetBootNum", ReplyAction="http://tempuri.org/IVCSettingMgr/SetBootNumResponse")]
        void SetBootNum(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetBootNum", ReplyAction="http://tempuri.org/IVCSettingMgr/GetBootNumResponse")]
        string GetBootNum();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetLastRunSelfheal", ReplyAction="http://tempuri.org/IVCSettingMgr/SetLastRunSelfhealResponse")]
        void SetLastRunSelfheal(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetLastRunSelfheal", ReplyAction="http://tempuri.org/IVCSettingMgr/GetLastRunSelfhealResponse")]
        string GetLastRunSelfheal();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetLastGetTopicXml", ReplyAction="http://tempuri.org/IVCSettingMgr/SetLastGetTopicXmlResponse")]
        void SetLastGetTopicXml(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetLastGetTopicXml", ReplyAction="http://tempuri.org/IVCSettingMgr/GetLastGetTopicXmlResponse")]
        string GetLastGetTopicXml();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/DeleteRegistryValue", ReplyAction="http://tempuri.org/IVCSettingMgr/DeleteRegistryValueResponse")]
        void DeleteRegistryValue(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetLastOneClickRun", ReplyAction="http://tempuri.org/IVCSettingMgr/SetLastOneClickRunResponse")]
        void SetLastOneClickRun(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetOCCinfo_1", ReplyAction="http://tempuri.org/IVCSettingMgr/SetOCCinfo_1Response")]
        void SetOCCinfo_1(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetOCCinfo_2", ReplyAction="http://tempuri.org/IVCSettingMgr/SetOCCinfo_2Response")]
        void SetOCCinfo_2(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetAutoRunOCC", ReplyAction="http://tempuri.org/IVCSettingMgr/SetAutoRunOCCResponse")]
        void SetAutoRunOCC(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetUserSettingValue", ReplyAction="http://tempuri.org/IVCSettingMgr/GetUserSettingValueResponse")]
        uint GetUserSettingValue(out uint outValue, SettingEnum eValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetDefaultSettingValue", ReplyAction="http://tempuri.org/IVCSettingMgr/GetDefaultSettingValueResponse")]
        uint GetDefaultSettingValue(out uint outValue, SettingEnum eValue, bool bDefault);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetUserSettingValue", ReplyAction="http://tempuri.org/IVCSettingMgr/SetUserSettingValueResponse")]
        uint SetUserSettingValue(SettingEnum eValue, uint uSetValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/ExecuteWinSchtasksExe", ReplyAction="http://tempuri.org/IVCSettingMgr/ExecuteWinSchtasksExeResponse")]
        void ExecuteWinSchtasksExe(string arguments);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/NextOCCSilentRunTime", ReplyAction="http://tempuri.org/IVCSettingMgr/NextOCCSilentRunTimeResponse")]
        string NextOCCSilentRunTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/VerifyAndRestorePreinstallRegistry", ReplyAction="http://tempuri.org/IVCSettingMgr/VerifyAndRestorePreinstallRegistryResponse")]
        void VerifyAndRestorePreinstallRegistry();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/ImportVCSettingInfo", ReplyAction="http://tempuri.org/IVCSettingMgr/ImportVCSettingInfoResponse")]
        void ImportVCSettingInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/ExportVCSettingInfo", ReplyAction="http://tempuri.org/IVCSettingMgr/ExportVCSettingInfoResponse")]
        void ExportVCSettingInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetGUID", ReplyAction="http://tempuri.org/IVCSettingMgr/GetGUIDResponse")]
        bool GetGUID(ref string strGUID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/TryToCommunication", ReplyAction="http://tempuri.org/IVCSettingMgr/TryToCommunicationResponse")]
        void TryToCommunication();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/vcSetRegistryValue", ReplyAction="http://tempuri.org/IVCSettingMgr/vcSetRegistryValueResponse")]
        bool vcSetRegistryValue(string strItem, string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetRegistryValue", ReplyAction="http://tempuri.org/IVCSettingMgr/SetRegistryValueResponse")]
        bool SetRegistryValue(string path, string item, string val);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetAuditModeState", ReplyAction="http://tempuri.org/IVCSettingMgr/SetAuditModeStateResponse")]
        void SetAuditModeState(bool bIsAudit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/IsAuditModeState", ReplyAction="http://tempuri.org/IVCSettingMgr/IsAuditModeStateResponse")]
        bool IsAuditModeState();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetEulaAcceptedState", ReplyAction="http://tempuri.org/IVCSettingMgr/SetEulaAcceptedStateResponse")]
        void SetEulaAcceptedState(bool bIsAccepted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/IsEulaAccepted", ReplyAction="http://tempuri.org/IVCSettingMgr/IsEulaAcceptedResponse")]
        bool IsEulaAccepted();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetLastAdvisorsCheckTime", ReplyAction="http://tempuri.org/IVCSettingMgr/SetLastAdvisorsCheckTimeResponse")]
        void SetLastAdvisorsCheckTime(System.DateTime dateTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetLastAdvisorsCheckTime", ReplyAction="http://tempuri.org/IVCSettingMgr/GetLastAdvisorsCheckTimeResponse")]
        bool GetLastAdvisorsCheckTime(out System.DateTime dateTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetFirstBootTime", ReplyAction="http://tempuri.org/IVCSettingMgr/SetFirstBootTimeResponse")]
        void SetFirstBootTime(System.DateTime dateTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetFirstBootTime", ReplyAction="http://tempuri.org/IVCSettingMgr/GetFirstBootTimeResponse")]
        bool GetFirstBootTime(out System.DateTime dateTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetMiteVelVersion", ReplyAction="http://tempuri.org/IVCSettingMgr/GetMiteVelVersionResponse")]
        bool GetMiteVelVersion(out string version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/IsFirstCallMe", ReplyAction="http://tempuri.org/IVCSettingMgr/IsFirstCallMeResponse")]
        bool IsFirstCallMe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetReportIndexNumber", ReplyAction="http://tempuri.org/IVCSettingMgr/GetReportIndexNumberResponse")]
        string GetReportIndexNumber();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetReportIndexNumber", ReplyAction="http://tempuri.org/IVCSettingMgr/SetReportIndexNumberResponse")]
        void SetReportIndexNumber(string indexNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetLoggingLevel", ReplyAction="http://tempuri.org/IVCSettingMgr/GetLoggingLevelResponse")]
        string GetLoggingLevel();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetProgressBarText", ReplyAction="http://tempuri.org/IVCSettingMgr/SetProgressBarTextResponse")]
        void SetProgressBarText(string text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetProgressBarPercent", ReplyAction="http://tempuri.org/IVCSettingMgr/SetProgressBarPercentResponse")]
        void SetProgressBarPercent(string percent);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetProgressBarText", ReplyAction="http://tempuri.org/IVCSettingMgr/GetProgressBarTextResponse")]
        string GetProgressBarText();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetProgressBarPercent", ReplyAction="http://tempuri.org/IVCSettingMgr/GetProgressBarPercentResponse")]
        string GetProgressBarPercent();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetMiteVelValue", ReplyAction="http://tempuri.org/IVCSettingMgr/SetMiteVelValueResponse")]
        void SetMiteVelValue(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetMiteVelValue", ReplyAction="http://tempuri.org/IVCSettingMgr/GetMiteVelValueResponse")]
        string GetMiteVelValue();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetIntelligentURL", ReplyAction="http://tempuri.org/IVCSettingMgr/SetIntelligentURLResponse")]
        void SetIntelligentURL(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetIntelligentURL", ReplyAction="http://tempuri.org/IVCSettingMgr/GetIntelligentURLResponse")]
        string GetIntelligentURL();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetHDDReportNum", ReplyAction="http://tempuri.org/IVCSettingMgr/SetHDDReportNumResponse")]
        void SetHDDReportNum(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetHDDReportNum", ReplyAction="http://tempuri.org/IVCSettingMgr/GetHDDReportNumResponse")]
        string GetHDDReportNum();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetSeagateEulaAcceptedState", ReplyAction="http://tempuri.org/IVCSettingMgr/SetSeagateEulaAcceptedStateResponse")]
        void SetSeagateEulaAcceptedState(bool bIsAccepted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/IsSeagateEulaAccepted", ReplyAction="http://tempuri.org/IVCSettingMgr/IsSeagateEulaAcceptedResponse")]
        bool IsSeagateEulaAccepted();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetDefragStatus", ReplyAction="http://tempuri.org/IVCSettingMgr/SetDefragStatusResponse")]
        void SetDefragStatus(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetDefragStatus", ReplyAction="http://tempuri.org/IVCSettingMgr/GetDefragStatusResponse")]
        string GetDefragStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetUploadNowValue", ReplyAction="http://tempuri.org/IVCSettingMgr/SetUploadNowValueResponse")]
        void SetUploadNowValue(string strValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/GetUploadNowValue", ReplyAction="http://tempuri.org/IVCSettingMgr/GetUploadNowValueResponse")]
        string GetUploadNowValue();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVCSettingMgr/SetPopUpDate", ReplyAction="http://tempuri.org/IVCSettingMgr/SetPopUpDateResponse")]
        void SetPopUpDate(string strValue);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SettingEnum", Namespace="http://schemas.datacontract.org/2004/07/MiteVel.VCAgent")]
    public enum SettingEnum : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionOneClick = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionOneRun = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionOneRunDay = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionOneRunTime = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionPerfCare = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionSystemCare = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DCList = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RCList = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DLCritical = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DLRecommend = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ShowAdvance = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionMetric = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptionCheckForUpdates = 12,
    }
}
