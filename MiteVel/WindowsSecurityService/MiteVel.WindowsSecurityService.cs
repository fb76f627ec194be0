namespace MiteVel.WindowsSecurityService
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WindowsSecurityClient : System.ServiceModel.ClientBase<MiteVel.WindowsSecurityService.IWindowsSecurity>, MiteVel.WindowsSecurityService.IWindowsSecurity {
        
        public WindowsSecurityClient() {
        }
        
        public WindowsSecurityClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WindowsSecurityClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WindowsSecurityClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WindowsSecurityClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void SetLanguage(string languagePath, string currentCulture) {
            base.Channel.SetLanguage(languagePath, currentCulture);
        }
        
        public string GetWSCName(MiteVel.WindowsSecurityService.TestItemEnum testItem) {
            return base.Channel.GetWSCName(testItem);
        }
        
        public int GetWSCFor(MiteVel.WindowsSecurityService.TestItemEnum testItem, ref string testName, ref string testDescription, ref string testCommand, ref string testArg) {
            return base.Channel.GetWSCFor(testItem, ref testName, ref testDescription, ref testCommand, ref testArg);
        }
        
        public void CreateRestorePoint() {
            base.Channel.CreateRestorePoint();
        }
        
        public string GetWSCKey(MiteVel.WindowsSecurityService.TestItemEnum testItem) {
            return base.Channel.GetWSCKey(testItem);
        }
        
        public int IsConnectedToInternet() {
            return base.Channel.IsConnectedToInternet();
        }
        
        public void TryToCommunication() {
            base.Channel.TryToCommunication();
        }
    }
}
