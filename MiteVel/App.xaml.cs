using System;
using System.IO;
using System.Windows;
using VCUtility;

namespace MiteVel
{
    /// <summary>
    /// The main program: the EULA first while it is not accepted, then the main window.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The region's start-up content: the menu, the font, the PC information labels and the
        /// report texts.
        /// </summary>
        public static Uri StartupContentUri
        {
            get { return new Uri(Path.Combine(VCPathManager.LangRegionFolderPath, VCCommonFunc.Instance.RegionFolder, "startup_content.xml")); }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            if (!VCAgentInstance.SettingMgrInstance.IsEulaAccepted())
            {
                VAIOEULA eula = new VAIOEULA(VCCommonFunc.IsFeatureAvailable(VCCommonData.SonyEULA));
                eula.ShowDialog();
                if (eula.GetResult() != 1)
                {
                    Shutdown();
                    return;
                }
                VCAgentInstance.SettingMgrInstance.SetEulaAcceptedState(true);
            }
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow = new Window1();
            MainWindow.Show();
        }
    }
}
