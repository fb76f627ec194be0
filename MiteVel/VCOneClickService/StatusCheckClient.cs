namespace MiteVel.VCOneClickService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class StatusCheckClient : System.ServiceModel.ClientBase<MiteVel.VCOneClickService.IStatusCheck>, MiteVel.VCOneClickService.IStatusCheck {
        
        public StatusCheckClient() {
        }
        
        public StatusCheckClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public StatusCheckClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StatusCheckClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StatusCheckClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public bool StartCheck() {
            return base.Channel.StartCheck();
        }
        
        public void CancelCheck() {
            base.Channel.CancelCheck();
        }
        
        public bool GetProgress(ref int progress, ref string checkItemName) {
            return base.Channel.GetProgress(ref progress, ref checkItemName);
        }
        
        public bool IsRunning() {
            return base.Channel.IsRunning();
        }
        
        public int GetCheckResult() {
            return base.Channel.GetCheckResult();
        }
        
        public ulong GetRequiredSpace() {
            return base.Channel.GetRequiredSpace();
        }
        
        public bool IsCheckDone() {
            return base.Channel.IsCheckDone();
        }
        
        public void TryToCommunication() {
            base.Channel.TryToCommunication();
        }
    }
}
