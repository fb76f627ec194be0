using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using VCUtility;

namespace MiteVel
{
    /// <summary>
    /// The main window: the menu of the program's screens (software diagnostics, contact, the
    /// report, the status of the last check, recovery media, options).
    /// </summary>
    public partial class Window1 : Window
    {
        private static readonly Metrics.Metrics _metrics = new Metrics.Metrics();

        /// <summary>
        /// Set while an action of the report window runs, so that the tray's actions wait.
        /// </summary>
        public bool MyBlockSysTrayAction { get; set; }

        public Window1()
        {
            InitializeComponent();
            _metrics.Initialize("PELVOVAN Care", VCCommonFunc.GetRegistryValue("Version"), KeyUtilities.CommonInfor.GetRegionEnumValue().ToString(), VCCommonFunc.Instance.CultureFolder);
            XmlDocument content = new XmlDocument();
            content.Load(App.StartupContentUri.LocalPath);
            MenuList.ItemsSource = content.SelectNodes("/StartupContent/Menu/Item");
        }

        /// <summary>
        /// Logs a usage item when the region has the Metric feature and the user allows uploads.
        /// </summary>
        public static void LogItem(string area, string action, string result)
        {
            LogItem(area, action, result, false);
        }

        /// <summary>
        /// As LogItem; update writes the log file at once.
        /// </summary>
        public static void LogItem(string area, string action, string result, bool update)
        {
            uint upload;
            new VCOptionsSetting().GetSettingValue(VCOptionsSetting.SettingEnum.UPLOAD_RESULT, out upload);
            if (VCCommonFunc.IsFeatureAvailable("Metric") && upload == (uint)VCOptionsSetting.Upload_Result_Type.YES)
            {
                _metrics.LogItem(area, action, result);
                if (update)
                {
                    _metrics.UpdateMetrics();
                }
            }
        }

        /// <summary>
        /// Searches for the text where the software page's choice points: the help (Windows
        /// support), or the support web site (e-support) where the region offers it. A target that
        /// cannot be opened is told in a message box.
        /// </summary>
        public void DoSearch(string text)
        {
            SoftwareDiag page = PageFrame.Content as SoftwareDiag;
            SupportType type = page != null && page.WebRadio.IsSelected ? SupportType.ESupport : SupportType.WindowsSupport;
            LogItem("Search", type.ToString(), text);
            try
            {
                if (type == SupportType.ESupport)
                {
                    new IntelligentURLDirect.IntelligentURLDirect().DirectingURL(VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "ESupportSearchURL") + Uri.EscapeDataString(text), false);
                }
                else
                {
                    VCCommonFunc.Instance.LaunchHelp("search");
                }
            }
            catch (Exception e)
            {
                new VAIOBox(e.Message, VAIOBoxType.OkMsgBox) { Owner = this }.ShowDialog();
            }
        }

        /// <summary>
        /// The last report of the one-click check, "" when there is none.
        /// </summary>
        private static string LastReport()
        {
            string name = "Report" + VCAgentInstance.SettingMgrInstance.GetReportIndexNumber() + ".xml";
            return File.Exists(VCPathManager.ReportFolderPath + name) ? name : string.Empty;
        }

        /// <summary>
        /// Opens the report window; its Fix All switches the screen list off while the fix runs.
        /// </summary>
        private void OpenReport(string report)
        {
            HTMLPage page = new HTMLPage(report, false);
            page.SetMasterList += delegate(bool select) { MenuList.IsEnabled = select; };
            page.Show();
        }

        /// <summary>
        /// Runs the one-click check in its status-check service, with its progress in the wait
        /// window; true when it wrote its report.
        /// </summary>
        private bool RunCheck()
        {
            VCOneClickService.StatusCheckClient check = VCAgentInstance.OneClickInstance;
            if (!check.StartCheck())
            {
                return false;
            }
            CRM.WaitWindow wait = new CRM.WaitWindow { Owner = this };
            wait.Show();
            while (!check.IsCheckDone())
            {
                int progress = 0;
                string item = string.Empty;
                check.GetProgress(ref progress, ref item);
                ((TextBlock)wait.Content).Text = item + " " + progress + "%";
                new CRM.Sleep().Sleeper(300);
            }
            wait.Close();
            return check.GetCheckResult() == 1;
        }

        /// <summary>
        /// Fixes all of the report's items through the clean-up agent, as the report window's Fix
        /// All does, then shows the report with what is left.
        /// </summary>
        private void FixAll(string report)
        {
            AccFunctions acc = new AccFunctions();
            if (acc.IsUACDisableUnderGuestUser())
            {
                new VAIOBox(VCCommonFunc.Instance.ReadResourceValue("PELVOVANResource", "NoticeForUACSetting"), VAIOBoxType.OkMsgBox) { Owner = this }.ShowDialog();
                return;
            }
            LogItem("Status", "FixAll", "Click");
            EventWaitHandle done = new EventWaitHandle(false, EventResetMode.ManualReset, "AdmLoadEvent");
            done.Reset();
            IsHitTestVisible = false;
            bool wait = acc.LaunchFixAll(report);
            new Thread(delegate()
            {
                if (wait)
                {
                    acc.WaitForAdmLoad(done);
                }
                Dispatcher.Invoke((Action)delegate
                {
                    IsHitTestVisible = true;
                    OpenReport(report);
                });
            }) { IsBackground = true }.Start();
        }

        private void MenuList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlElement item = MenuList.SelectedItem as XmlElement;
            if (item == null)
            {
                return;
            }
            Application.Current.Properties["helpMap"] = item.GetAttribute("help");
            string report = LastReport();
            switch (item.GetAttribute("tag"))
            {
                case "software":
                    PageFrame.Navigate(new SoftwareDiag());
                    break;
                case "contact":
                    PageFrame.Navigate(new ContactSony.ContactSonyView());
                    break;
                case "report":
                    if (report.Length > 0)
                    {
                        OpenReport(report);
                    }
                    break;
                case "status":
                    // The check runs first, so that the page shows this machine's state now.
                    if (RunCheck())
                    {
                        report = LastReport();
                        KeyUtilities.XMLWrapper xml = new KeyUtilities.XMLWrapper();
                        xml.LoadXmlFile(VCPathManager.ReportFolderPath + report);
                        xml.FindChild2("VC");
                        PELVOVANStatusPage page = new PELVOVANStatusPage(xml, report) { Owner = this };
                        page.ShowDialog();
                        if (page.FixAllClick)
                        {
                            FixAll(report);
                        }
                    }
                    break;
                case "recovery":
                    new CRM.CreateRecoveryMedia { Owner = this }.ShowDialog();
                    break;
                case "options":
                    new PELVOVANOptions { Owner = this }.ShowDialog();
                    break;
            }
            MenuList.SelectedItem = null;
        }
    }
}
