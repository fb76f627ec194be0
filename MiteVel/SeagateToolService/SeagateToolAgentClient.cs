namespace MiteVel.SeagateToolService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SeagateToolAgentClient : System.ServiceModel.ClientBase<ISeagateToolAgent>, ISeagateToolAgent {
        
        public SeagateToolAgentClient() {
        }
        
        public SeagateToolAgentClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SeagateToolAgentClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void CreateToolsInstance() {
            base.Channel.CreateToolsInstance();
        }
        
        public string GetSubTest(int index) {
            return base.Channel.GetSubTest(index);
        }
        
        public int GetDeviceCount() {
            return base.Channel.GetDeviceCount();
        }
        
        public void SelectDeviceForTesting(int index) {
            base.Channel.SelectDeviceForTesting(index);
        }
        
        public int RunScript(int testFunction) {
            return base.Channel.RunScript(testFunction);
        }
        
        public void AbortTests() {
            base.Channel.AbortTests();
        }
        
        public int InitializeSTXConn(string[] commandLineArgs) {
            return base.Channel.InitializeSTXConn(commandLineArgs);
        }
        
        public string[] GetDevicesModels() {
            return base.Channel.GetDevicesModels();
        }
        
        public string[] GetDevicesSerialNumbers() {
            return base.Channel.GetDevicesSerialNumbers();
        }
        
        public void ProcessRunningTests() {
            base.Channel.ProcessRunningTests();
        }
        
        public int GetTestResult(int index) {
            return base.Channel.GetTestResult(index);
        }
        
        public int GetTestPercentage(int index) {
            return base.Channel.GetTestPercentage(index);
        }
        
        public void SetRepairEvent() {
            base.Channel.SetRepairEvent();
        }
        
        public void TryToCommunication() {
            base.Channel.TryToCommunication();
        }
    }
}
