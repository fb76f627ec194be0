namespace VCsystray.GalleRelService {
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="GalleRelService.IGalleRelAgent")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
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
