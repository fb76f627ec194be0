namespace MiteVel.SystemTuneupService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SystemTuneupClient : System.ServiceModel.ClientBase<ISystemTuneup>, ISystemTuneup {
        
        public SystemTuneupClient() {
        }
        
        public SystemTuneupClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SystemTuneupClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SystemTuneupClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SystemTuneupClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void CreateAuslogicInstance(string languagePath) {
            base.Channel.CreateAuslogicInstance(languagePath);
        }
        
        public int StartScan(int item) {
            return base.Channel.StartScan(item);
        }
        
        public int StartClean(int item) {
            return base.Channel.StartClean(item);
        }
        
        public void StopScan() {
            base.Channel.StopScan();
        }
        
        public void StopClean() {
            base.Channel.StopClean();
        }
        
        public int GetProgress() {
            return base.Channel.GetProgress();
        }
        
        public string GetItemText() {
            return base.Channel.GetItemText();
        }
        
        public int GetStatus() {
            return base.Channel.GetStatus();
        }
        
        public bool IsDoneScanning() {
            return base.Channel.IsDoneScanning();
        }
        
        public string GetResult() {
            return base.Channel.GetResult();
        }
        
        public string GetCleanResult() {
            return base.Channel.GetCleanResult();
        }
        
        public int GetResultNumber() {
            return base.Channel.GetResultNumber();
        }
        
        public bool IsListChanged() {
            return base.Channel.IsListChanged();
        }
        
        public void RunRescueList() {
            base.Channel.RunRescueList();
        }
        
        public string GetAuslogicXML() {
            return base.Channel.GetAuslogicXML();
        }
        
        public void RescueItem(int index) {
            base.Channel.RescueItem(index);
        }
        
        public void DeleteRescueItem(int index) {
            base.Channel.DeleteRescueItem(index);
        }
        
        public void SetListChanged(bool changed) {
            base.Channel.SetListChanged(changed);
        }
        
        public int GetListValue() {
            return base.Channel.GetListValue();
        }
        
        public string GetAusKey(int item) {
            return base.Channel.GetAusKey(item);
        }
        
        public string GetListName() {
            return base.Channel.GetListName();
        }
        
        public void TryToCommunication() {
            base.Channel.TryToCommunication();
        }
    }
}
