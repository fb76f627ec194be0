using System;
using System.ServiceModel;
using MiteVel.VCOneClick.WindowsSecurityService;

namespace MiteVel.VCAgent
{
    /// <summary>
    /// The Windows-security service: the checks of the WindowsSecurityCenter library for the
    /// one-click check and the main program.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    internal class WindowsSecurity : IWindowsSecurity
    {
        /// <summary>
        /// PerSession gives each client session its own instance, so SetLanguage here affects only
        /// the caller's session.
        /// </summary>
        private readonly WindowsSecurityCenter.WindowsSecurityCenter _wsc = new WindowsSecurityCenter.WindowsSecurityCenter();

        public void SetLanguage(string languagePath, string currentCulture)
        {
            _wsc.SetLanguage(languagePath, currentCulture);
        }

        public string GetWSCName(TestItemEnum testItem)
        {
            // The library takes an int, so TestItemEnum values must keep the numbering it expects.
            return _wsc.GetWSCName((int)testItem);
        }

        public int GetWSCFor(TestItemEnum testItem, ref string testName, ref string testDescription, ref string testCommand, ref string testArg)
        {
            return _wsc.GetWSCFor((int)testItem, ref testName, ref testDescription, ref testCommand, ref testArg);
        }

        public void CreateRestorePoint()
        {
            throw new NotSupportedException();
        }

        public string GetWSCKey(TestItemEnum testItem)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 0 when connected.
        /// </summary>
        public int IsConnectedToInternet()
        {
            // Static, so it does not use this session's language or state.
            return WindowsSecurityCenter.WindowsSecurityCenter.IsConnectedToInternet();
        }

        /// <summary>
        /// Does nothing, but a reply still proves the session channel reaches the service.
        /// </summary>
        public void TryToCommunication()
        {
        }
    }
}
