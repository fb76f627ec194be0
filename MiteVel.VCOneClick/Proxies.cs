namespace MiteVel.VCOneClick.CommonAPIService
{
    /// <summary>
    /// The common API client of the tray (011).
    /// </summary>
    public class CommonAPIClient : VCsystray.CommonAPIService.CommonAPIClient
    {
    }
}

namespace MiteVel.VCOneClick.GalleRelService
{
    /// <summary>
    /// The performance report client of the tray (011).
    /// </summary>
    public class GalleRelAgentClient : VCsystray.GalleRelService.GalleRelAgentClient
    {
    }
}

namespace MiteVel.VCOneClick.VCSettingMgrService
{
    /// <summary>
    /// The settings client of the main program (002), as the tray holds it.
    /// </summary>
    public class VCSettingMgrClient : MiteVel.VCSettingMgrService.VCSettingMgrClient
    {
    }
}

namespace MiteVel.VCOneClick.SystemTuneupService
{
    /// <summary>
    /// The tune-up client of the main program (002).
    /// </summary>
    public class SystemTuneupClient : MiteVel.SystemTuneupService.SystemTuneupClient
    {
    }
}

namespace MiteVel.VCOneClick.WindowsSecurityService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WindowsSecurityClient : System.ServiceModel.ClientBase<IWindowsSecurity>, IWindowsSecurity {
        
        public WindowsSecurityClient() {
        }
        
        public WindowsSecurityClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WindowsSecurityClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void SetLanguage(string languagePath, string currentCulture) {
            base.Channel.SetLanguage(languagePath, currentCulture);
        }
        
        public string GetWSCName(TestItemEnum testItem) {
            return base.Channel.GetWSCName(testItem);
        }
        
        public int GetWSCFor(TestItemEnum testItem, ref string testName, ref string testDescription, ref string testCommand, ref string testArg) {
            return base.Channel.GetWSCFor(testItem, ref testName, ref testDescription, ref testCommand, ref testArg);
        }
        
        public void CreateRestorePoint() {
            base.Channel.CreateRestorePoint();
        }
        
        public string GetWSCKey(TestItemEnum testItem) {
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
