namespace MiteVel.GalleRelService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GalleRelAgentClient : System.ServiceModel.ClientBase<IGalleRelAgent>, IGalleRelAgent {
        
        public GalleRelAgentClient() {
        }
        
        public GalleRelAgentClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GalleRelAgentClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void CreateIntelInstance(string languagePath, string cultureFolder) {
            base.Channel.CreateIntelInstance(languagePath, cultureFolder);
        }
        
        public bool SetIntelData(System.DateTime start, System.DateTime stop) {
            return base.Channel.SetIntelData(start, stop);
        }
        
        public bool IsCollectorRunning() {
            return base.Channel.IsCollectorRunning();
        }
        
        public bool ToggleCollector(bool OnOrOff) {
            return base.Channel.ToggleCollector(OnOrOff);
        }
        
        public string ConstructReport(bool constructForMetrics) {
            return base.Channel.ConstructReport(constructForMetrics);
        }
        
        public string HtmlEncode(string text) {
            return base.Channel.HtmlEncode(text);
        }
        
        public void GetWindowsCrashList(System.DateTime start, System.DateTime end, string ID) {
            base.Channel.GetWindowsCrashList(start, end, ID);
        }
        
        public void GetPELVOVANInfo(ref string strModName, ref string GUID, ref string cpu, ref string speed) {
            base.Channel.GetPELVOVANInfo(ref strModName, ref GUID, ref cpu, ref speed);
        }
        
        public void TmrMetrics_Procedure(int period) {
            base.Channel.TmrMetrics_Procedure(period);
        }
        
        public void AddUnResolvedBIdsToMetrics() {
            base.Channel.AddUnResolvedBIdsToMetrics();
        }
        
        public void Summarize() {
            base.Channel.Summarize();
        }
        
        public void TryToCommunication() {
            base.Channel.TryToCommunication();
        }
    }
}
