/*
 * Code-behind for a software diagnostics page that sets which tool sections appear and starts
 * those tools. On load, sections are shown or hidden from feature flags, the user's advanced-view
 * setting, the region and the installed one-touch tool variant. The self-heal button calls
 * doSelfHeal, which blocks input to the main window and starts an elevated helper. A background
 * thread waits for the helper's named event, then re-enables the window on the UI thread. Search
 * text is handed to the main window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using KeyUtilities;

namespace MiteVel
{
    public partial class SoftwareDiag : Page
    {
        private int currentPrs;
        private bool BlockOtherAction;
        /// <summary>
        /// Supplies the region folder for self-heal arguments, the elevated launch and wait
        /// helpers, and the shield icon image.
        /// </summary>
        private AccFunctions acc = new AccFunctions();
        /// <summary>
        /// Shared singleton used here only to read localized strings from the "VAIOResource" set.
        /// </summary>
        private VCUtility.VCCommonFunc VCComm = VCUtility.VCCommonFunc.Instance;
        private string currentText = string.Empty;

        public SoftwareDiag()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(SoftwareDiag_Loaded);
            // The web search option is shown only when the "ESupportSearch" feature is available.
            WebRadio.Visibility = VCUtility.VCCommonFunc.IsFeatureAvailable("ESupportSearch") ?
                Visibility.Visible : Visibility.Collapsed;
        }

        private void SoftwareDiag_Loaded(object sender, RoutedEventArgs e)
        {
            if (VCUtility.VCCommonFunc.IsFeatureAvailable("SelfHeal"))
            {
                SelfHealSection.Visibility = Visibility.Visible;
            }

            // Both tool sections are collapsed first, so at most one is shown and both stay hidden
            // unless the checks below pass.
            OneTouchToolSection.Visibility = Visibility.Collapsed;
            StartupSettingToolSection.Visibility = Visibility.Collapsed;

            OneTouchTool tmpOneTouchTool = new OneTouchTool();
            if (tmpOneTouchTool.IsOneTouchToolVisible())
            {
                uint advancedState;
                VCAgentInstance.SettingMgrInstance.GetUserSettingValue(out advancedState,VCsystray.VCSettingMgrService.SettingEnum.ShowAdvance);

                // The tool sections appear only when the advanced-view setting reads exactly 1.
                if (1 == advancedState)
                {
                    // The older tool in the Japan region gets the one-touch section; a newer tool
                    // or any other region gets the startup-setting section. OneTouchTool_Click
                    // picks its dialog title with the same test.
                    if (!tmpOneTouchTool.IsNewOne() && KeyUtilities.CommonInfor.GetRegionEnumValue() == KeyUtilities.RegionID.Japan)
                    {
                        OneTouchToolSection.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        StartupSettingToolSection.Visibility = Visibility.Visible;
                    }
                    
                }
                else
                {
                    OneTouchToolSection.Visibility = Visibility.Collapsed;
                    StartupSettingToolSection.Visibility = Visibility.Collapsed;
                }
            }

            ShieldIcon.Source = this.acc.IsShieldIconShow();
        }

        private void SelfHealButton_Click(object sender, RoutedEventArgs e)
        {
            Window1.LogItem("SoftwareTab", "SelfHeal", "Click");
            // When BlockOtherAction is set, the user only gets an "already running" message.
            // Otherwise any exception from doSelfHeal is swallowed and the flag is cleared
            // afterwards.
            if (!this.BlockOtherAction)
            {
                try
                {
                    this.doSelfHeal(false);
                }
                catch
                {
                }
                this.BlockOtherAction = false;
                return;
            }
            else
            {
                VAIOBox box = new VAIOBox(VCComm.ReadResourceValue("VAIOResource", "AlreadyRunning"), 1);
                box.ShowDialog();
                return;
            }
        }

        private void OneTouchTool_Click(object sender,RoutedEventArgs e)
        {
            Window1.LogItem("SoftwareTab", "OneTouchTool", "Click"); 
            string strDesp = string.Empty;
            string strTitle = string.Empty;


            OneTouchTool tmpOneTouchTool = new OneTouchTool();
            if (tmpOneTouchTool.IsOneTouchToolVisible())
            {
                strDesp = VCComm.ReadResourceValue("VAIOResource", "AdvancedDiagInstructions");
                if (!tmpOneTouchTool.IsNewOne() && KeyUtilities.CommonInfor.GetRegionEnumValue() == KeyUtilities.RegionID.Japan)
                {
                    strTitle = VCComm.ReadResourceValue("VAIOResource", "OneTouchStartupTool");
                }
                else
                {
                    strTitle = VCComm.ReadResourceValue("VAIOResource", "StartupSettingTool");
                }
                VAIOBox getResult = new VAIOBox(strTitle, strDesp);

                getResult.ShowDialog();

                // A dialog result of 1 means the user confirmed, so the tool is started; any other
                // result does nothing.
                if (1 == getResult.GetResult())
                {
                    tmpOneTouchTool.StartOneTouchTool();
                }
            }
        }

        public void doSelfHeal(bool silence)
        {
            // The main window stops taking input until self-heal is done. Each branch below sets
            // IsHitTestVisible back to true, either directly, in the catch, or from the background
            // thread after the helper is waited on.
            System.Windows.Application.Current.MainWindow.IsHitTestVisible = false;
            if (!this.acc.IsUACDisableUnderGuestUser())
            {
                bool isSelfHealUpdateRunning = false;
                // Any running process named "SelfHealUpdate" counts as an update in progress.
                // Self-heal is then refused and a notice is shown.
                Process[] p = Process.GetProcessesByName("SelfHealUpdate");
                foreach (Process pp in p)
                {
                    isSelfHealUpdateRunning = true;
                }
                if (!isSelfHealUpdateRunning)
                {
                    // A nonzero result from IsConnectedToInternet is treated as no connection.
                    if (VCAgentInstance.WindowsSecurityInstance.IsConnectedToInternet() != 0)
                    {
                        VAIOBox boxNoNet = new VAIOBox(VCComm.ReadResourceValue("VAIOResource", "UnableCheckUpdatesNoInternet"), 1);
                        boxNoNet.ShowDialog();
                        System.Windows.Application.Current.MainWindow.IsHitTestVisible = true;
                    }
                    else
                    {
                        String selfhealArg = String.Empty;
                        // silence picks the launch mode. With a region folder R, a manual click
                        // builds "manual+R", so the helper receives "SelfHeal*manual+R*wait".
                        if (!silence)
                        {
                            selfhealArg = "manual+" + acc.regionFolder;
                        }
                        else
                        {
                            selfhealArg = "clickOCC+" + acc.regionFolder;
                        }

                        try
                        {
                            System.Windows.Application.Current.MainWindow.IsHitTestVisible = false;
                            EventWaitHandle eth = new EventWaitHandle(false, EventResetMode.ManualReset, "AdmLoadEvent"); //EventWaitHandle(Boolean, EventResetMode, String)
                            // The manual-reset event is cleared before launching, so a signal left
                            // over from an earlier run can't release the wait at once.
                            eth.Reset(); 

                            string arg = "SelfHeal*" + selfhealArg + "*wait";
                            bool ret = acc.LaunchAdminLoad("Admload.exe", arg, true);

                            // The wait runs on a background thread, so the UI thread and
                            // doSelfHeal return right away. The wait is skipped if the launch
                            // returned false, but the window is re-enabled either way.
                            new Thread(() =>
                            {
                                if (ret)
                                {
                                    acc.WaitForAdmLoad(eth);
                                }
                                // IsHitTestVisible must be set on the UI thread, so the change is
                                // marshalled through the page's Dispatcher at Send priority.
                                this.Dispatcher.Invoke(DispatcherPriority.Send,
                                new Procedure(() =>
                                {
                                    System.Windows.Application.Current.MainWindow.IsHitTestVisible = true; 
                                }
                                    )
                                );
                            }
                            ) { IsBackground = true }.Start();
                        }
                        catch
                        {
                            System.Windows.Application.Current.MainWindow.IsHitTestVisible = true;
                        }

                    }
                }
                else
                {
                    string noticeSelfHeal = VCComm.ReadResourceValue("VAIOResource", "InstallingUpdates");
                    VAIOBox boxHealing = new VAIOBox(noticeSelfHeal, 1);
                    boxHealing.ShowDialog();
                    System.Windows.Application.Current.MainWindow.IsHitTestVisible = true;
                }
            }
            else
            {
                string noticeUAC = VCComm.ReadResourceValue("VAIOResource", "NoticeForUACSetting");
                VAIOBox boxUAC = new VAIOBox(noticeUAC, 1);
                boxUAC.ShowDialog();
                System.Windows.Application.Current.MainWindow.IsHitTestVisible = true;
            }
        }     

        /// <summary>
        /// Gives the lambda passed to Dispatcher.Invoke a concrete delegate type.
        /// </summary>
        protected delegate void Procedure();

        private void SearchBar_DoSearch(object sender, RoutedEventArgs e)
        {
            // The search is forwarded only when the main window is a Window1; otherwise the event
            // does nothing.
            Window1 mainWindow = System.Windows.Application.Current.MainWindow as Window1;
            if (mainWindow != null)
            {
                mainWindow.DoSearch(SearchBar.Text);
            }
        }
    }

    /// <summary>
    /// The explicit values keep the numeric meaning of each member fixed even if members are
    /// reordered.
    /// </summary>
    public enum SupportType
    {
        ESupport = 0,
        WindowsSupport = 1
    }
}
