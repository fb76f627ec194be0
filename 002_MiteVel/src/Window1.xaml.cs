using System;
using System.IO;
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
        /// Searches the help for the text.
        /// </summary>
        public void DoSearch(string text)
        {
            LogItem("Search", "Help", text);
            VCCommonFunc.Instance.LaunchHelp("search?" + Uri.EscapeDataString(text));
        }

        /// <summary>
        /// The last report of the one-click check, "" when there is none.
        /// </summary>
        private static string LastReport()
        {
            string name = "Report" + VCAgentInstance.SettingMgrInstance.GetReportIndexNumber() + ".xml";
            return File.Exists(VCPathManager.ReportFolderPath + name) ? name : string.Empty;
        }

        private void MenuList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlElement item = MenuList.SelectedItem as XmlElement;
            if (item == null)
            {
                return;
            }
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
                        new HTMLPage(report, false).Show();
                    }
                    break;
                case "status":
                    if (report.Length > 0)
                    {
                        KeyUtilities.XMLWrapper xml = new KeyUtilities.XMLWrapper();
                        xml.LoadXmlFile(VCPathManager.ReportFolderPath + report);
                        xml.FindChild2("VC");
                        new PELVOVANStatusPage(xml, report) { Owner = this }.ShowDialog();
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
