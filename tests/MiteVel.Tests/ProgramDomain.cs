using System;
using VCUtility;

namespace MiteVel.Tests
{
    /// <summary>
    /// Runs a static method of the tests in an application domain of its own with a program's
    /// configuration file, so that the program's clients find their endpoints as in the program
    /// itself. The method reads "args" and leaves what it found under "result".
    /// </summary>
    public static class ProgramDomain
    {
        public static object Run(string configFile, CrossAppDomainDelegate job, object args)
        {
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = VCPathManager.InstallFolderPath, ConfigurationFile = VCPathManager.InstallFolderPath + configFile };
            AppDomain domain = AppDomain.CreateDomain(configFile, null, setup);
            try
            {
                domain.SetData("args", args);
                domain.DoCallBack(job);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
