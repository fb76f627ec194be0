/*
 * Shows a report as an HTML page in a WinForms window hosted by a WPF application, and turns
 * clicks on its javascript links into actions. The constructor builds the controls, fits the
 * window to the work area and, by its flag, wires one of two navigation handlers and loads either
 * a generated report page or a bundled page. The handlers split each clicked URL into
 * '*'-separated tokens, send commands through SendData, launch programs and mark the matching
 * check in the report XML as clicked. Fix All locks the main window while an elevated helper runs,
 * waiting for it on a background thread. Closing the form deletes the generated HTML file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices;
using KeyUtilities;
using VCUtility;
using MiteVel.IntelligentURLDirect;
using MiteVel.WindowsSecurityService;
using System.Threading;

namespace MiteVel {
    /// <summary>
    /// This form is the HTML display window of PELVOVAN Care(Basic)
    /// </summary>
    public class HTMLPage : Form {

        #region private variables
        private int _total = 4;
        /// <summary>
        /// Name of the generated page inside the HTML report folder, possibly with a "(n)" suffix;
        /// Load sets it, Fix All reuses it to rebuild the report, and FormClosed deletes the file
        /// by it.
        /// </summary>
        private string _htmlName = string.Empty;

        private WebBrowser _webBrowser1;
        private Label _modelInfo;
        private Panel _footer;
        private Button _btnExport;
        private Button _btnFixAll;
        /// <summary>
        /// Supplies the region folder passed in the bundled page's query string.
        /// </summary>
        private AccFunctions _acc = new AccFunctions();
        /// <summary>
        /// Set by Load so that FormClosed deletes the generated page exactly once; the bundled-page
        /// path never calls Load, so it stays false there.
        /// </summary>
        private bool _bDeleteFlag;

        private CommonInfor _comInfor = new CommonInfor();
        /// <summary>
        /// Report builder; replaced on load, after Fix All and on export, and its ShowColor result
        /// decides whether Fix All is shown.
        /// </summary>
        private HTMLReport _export;
        private VCCommonFunc _VCComm = VCCommonFunc.Instance;
        private string _appStartPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

        private Panel _webBrowserPanel;
        #endregion

        #region private components
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// The constructor of HTMLPage.
        /// </summary>
        /// <param name="reportName">the file name of report file</param>
        /// <param name="isSeagate">whether the page is Seagate HTML</param>
        public HTMLPage(string reportName, bool isSeagate) {
            // Controls must exist before the label, buttons and browser below are touched.
            InitializeComponent();

            string model = string.Empty;
            string sno = string.Empty;
            string svn = string.Empty;
            VCAgentInstance.CommonAPIInstance.GetModelName(ref model);
            VCAgentInstance.CommonAPIInstance.GetSerialNumber(ref sno);
            VCAgentInstance.CommonAPIInstance.GetServiceTag(ref svn);
            // The resource string is a format with three placeholders, filled by model, serial
            // number and service tag; the leading spaces indent the text from the footer's left
            // edge.
            _modelInfo.Text = "    " + string.Format(_VCComm.ReadResourceValue("PELVOVANResource", "ComputerInfoFormat"), model, sno, svn);
            _btnExport.Visible = false;
            _btnFixAll.Visible = false;
           
            // The form is clamped to the WPF work area, and scroll bars, off by default, are
            // enabled only when a side had to shrink; e.g. a 700-high work area and an 800-high
            // form give a 700-high form with scroll bars.
            double scrWidth = System.Windows.SystemParameters.WorkArea.Width;
            double scrHeight = System.Windows.SystemParameters.WorkArea.Height;
            if (scrHeight < this.Height) {
                this.Height = (int)scrHeight;
                _webBrowser1.ScrollBarsEnabled = true;
            }

            if (scrWidth < this.Width) {
                this.Width = (int)scrWidth;
                _webBrowser1.ScrollBarsEnabled = true;
            }

            _webBrowser1.ScriptErrorsSuppressed = true;
            _webBrowser1.AllowWebBrowserDrop = false;
            // _report must be set before either loader runs, since both build paths from it.
            _report = reportName;
            this.TopMost = true;

            // Only one Navigating handler is attached, so the flag fixes which link vocabulary the
            // page understands; the loaders are called directly, not through the Load event. The
            // page-mode flag is set after loading, which still comes before DocumentCompleted,
            // because that event arrives later through the message loop.
            if (isSeagate) {
                _webBrowser1.Navigating += new WebBrowserNavigatingEventHandler(webBrowser1_NavigatingSeagate);
                HTMLPage_LoadSeagate(null, null);
                _SeagateHTML = true;
            } else {
                _webBrowser1.Navigating += new WebBrowserNavigatingEventHandler(webBrowser1_Navigating);
                HTMLPage_Load(null, null);
            }
            // Mirrors the main WPF window's hit-test state onto this form, so it is disabled while
            // the main window is blocked; FormClosed removes the handler.
            System.Windows.Application.Current.Windows[0].IsHitTestVisibleChanged += HTMLPage_IsHitTestVisibleChanged;
        }

        private void HTMLPage_IsHitTestVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            this.Enabled = (bool)e.NewValue;
        }

        /// <summary>
        /// Handles links of the form javascript:LaunchApp('...'); every other URL goes on to the
        /// LaunchBrowser check further down.
        /// </summary>
        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
            if (e.Url.ToString().Contains("javascript:LaunchApp("))
            {
                string url = e.Url.ToString();
                // The text between the first and last single quote is kept: for
                // javascript:LaunchApp('Help*topic*Title') the two Remove calls leave
                // Help*topic*Title, which splits into three tokens. The URL needs at least two
                // quotes, and branches that read token [2] need three tokens.
                int start = url.IndexOf("'");
                int end = url.LastIndexOf("'");
                url = url.Remove(0, start + 1);
                url = url.Remove(end - start - 1);
                String[] launch_url = url.Split(new char[] { '*' });

                // A first token like "healthClick, 'Help'" is cut to the text after its first
                // comma, with quotes and spaces removed, here Help, so it then matches the
                // branches below.
                if (launch_url[0].IndexOf("healthClick") >= 0)
                {
                    int i = launch_url[0].IndexOf(",");
                    launch_url[0] = launch_url[0].Remove(0, i + 1);
                    launch_url[0] = launch_url[0].Replace("'", "");
                    launch_url[0] = launch_url[0].Trim();
                }

                // Maps the test argument to a command: 1, 2, 4 and 8 send 8, 9, 10 and 11. Any
                // other argument sends nothing, yet the click is still recorded under token [2]
                // and the form is sent back. A guest user with UAC disabled gets a notice instead.
                if (launch_url[0] == "Auslogics")
                {
                    AccFunctions acc = new AccFunctions();
                    const string Test_Surface = "1";
                    const string Test_Quick = "2";
                    const string Test_Extend = "4";
                    const string Test_Erase = "8";
                    if (!acc.IsUACDisableUnderGuestUser())
                    {
                        switch (launch_url[1])
                        {
                            case Test_Surface:
                                SendData("8");
                                break;
                            case Test_Quick:
                                SendData("9");
                                break;
                            case Test_Extend:
                                SendData("10");
                                break;
                            case Test_Erase:
                                SendData("11");
                                break;
                        }
                        UpdateRecord_Click(launch_url[2]);
                        SendToBack();
                    }
                    else
                    {
                        string message = VCCommonFunc.Instance.ReadResourceValue("PELVOVANResource", "NoticeForUACSetting");
                        VAIOBox box = new VAIOBox(message, 1);
                        box.ShowDialog();
                    }
                }
                else if (launch_url[0] == "MITEVELCODE")
                {
                    // The second token is passed through unchanged as the command.
                    SendData(launch_url[1]);
                    UpdateRecord_Click(launch_url[2]);
                    SendToBack();
                }
                else if (launch_url[0] == "Help")
                {
                    Window1.LogItem("Help", "HelpClick", launch_url[0] + " " + launch_url[1]);
                    _VCComm.LaunchHelp(launch_url[1]);
                }
                else if (launch_url[0] == "RemoveBackup")
                {
                    // The backup bit is flipped through a confirmation box: when it is set, OK
                    // clears it; when it is clear, Yes sets it. Subtracting or adding the bit
                    // equals clearing or setting it only because the test just before proves its
                    // current state. The registry value must parse as an int or int.Parse throws.
                    string mitevelvalue = VCCommonFunc.GetRegistryValue("MiteVel");
                    int value = int.Parse(mitevelvalue);
                    if ((value & (int)TestItemEnum.BACKUP) == (int)TestItemEnum.BACKUP)
                    {
                        string msg = _VCComm.ReadResourceValue("PELVOVANResource", "HTMLBackupOn");
                        string caption = "PELVOVAN Care";
                        MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
                        DialogResult result = MessageBox.Show(msg, caption, buttons);
                        if (result == DialogResult.OK)
                        {
                            value = value - (int)TestItemEnum.BACKUP;
                            VCAgentInstance.SettingMgrInstance.SetMiteVelValue(value.ToString());
                        }
                        VCAgentInstance.SettingMgrInstance.SetMiteVelValue(value.ToString());
                    }
                    else
                    {
                        string msg = _VCComm.ReadResourceValue("PELVOVANResource", "HTMLBackupOff");
                        string caption = "PELVOVAN Care";
                        MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                        DialogResult result = MessageBox.Show(msg, caption, buttons);
                        if (result == DialogResult.Yes)
                        {
                            value = value + (int)TestItemEnum.BACKUP;
                            VCAgentInstance.SettingMgrInstance.SetMiteVelValue(value.ToString());
                        }
                    }

                    // Logged and recorded whatever the user answered.
                    Window1.LogItem("HTMLReport", "ToggleBackup", "Click");
                    UpdateRecord_Click(launch_url[2]);
                }
                else if (launch_url[0] == "RecoverPerformance")
                {
                    SendData("2");
                    SendToBack();
                }
                else if (launch_url[0] == "URL")
                {
                    // The second token is the address handed to the URL director.
                    IntelligentURLDirect.IntelligentURLDirect urlDirect = new IntelligentURLDirect.IntelligentURLDirect();
                    urlDirect.DirectingURL(launch_url[1], false);
                }
                else if (launch_url[0].Contains("ChangeSettings"))
                {
                    // What is left after removing the keyword, quotes and commas is the program to
                    // launch, with the second token as its arguments.
                    launch_url[0] = launch_url[0].Replace("ChangeSettings", "");
                    launch_url[0] = launch_url[0].Replace("'", "");
                    launch_url[0] = launch_url[0].Replace(",", "");
                    launch_url[0] = launch_url[0].Trim();
                    Window1.LogItem("HTMLReport", url, "ChangeSettings");
                    _VCComm.LaunchProgram(launch_url[0], launch_url[1], "", false);
                }
                else
                {
                    // Default case: the first token is a program and the second its arguments.
                    // With only two tokens it is launched directly. With three, the title in token
                    // [2] is compared with the localized Device Manager and restore point names,
                    // which are started through LaunchProgramBySessionID with the launch batch
                    // file and the system32 folder as working directory; the click is then
                    // recorded under that title.
                    Window1.LogItem("HTMLReport", url, "Click");
                    string home_dir = @"C:\windows\system32";


                    string dvc_mgr = _VCComm.ReadResourceValue("PELVOVANResource", "DeviceManager");
                    string sys_restore = _VCComm.ReadResourceValue("PELVOVANResource", "WindowsRestorePoint");

                    if(launch_url.Length < 3)
                    {
                        _VCComm.LaunchProgram(launch_url[0], launch_url[1], "", false);
                    }
                    else
                    {
                        string launch_param = string.Empty;
                        if (launch_url[2].Equals(dvc_mgr))
                        {
                            string mmc = @"C:\Windows\System32\mmc.exe";
                            // Device Manager runs as mmc.exe with token [1] appended as its
                            // argument.
                            launch_param = mmc + " " + launch_url[1];

                            VCAgentInstance.CommonAPIInstance.LaunchProgramBySessionID(VCPathManager.LaunchProcessBatPath, launch_param, home_dir, false);  
                        }
                        else if (launch_url[2].Equals(sys_restore))
                        {
                            launch_param = launch_url[0] + @" " + launch_url[1];

                            VCAgentInstance.CommonAPIInstance.LaunchProgramBySessionID(VCPathManager.LaunchProcessBatPath, launch_param, home_dir, false);
                        }
                        else
                        {
                            _VCComm.LaunchProgram(launch_url[0], launch_url[1], "", false);
                        }
                        UpdateRecord_Click(launch_url[2]);
                    }
                }
            }

            // Checked on its own, not as an alternative to the block above. A link containing
            // xdrive clears the backup bit in the settings manager's value when it is set; every
            // LaunchBrowser link marks the "Backup Files" check as clicked.
            if (e.Url.ToString().Contains("javascript:LaunchBrowser("))
            {
                string url = e.Url.ToString();
                if (url.Contains("xdrive"))
                {
                    url = VCAgentInstance.SettingMgrInstance.GetMiteVelValue();
                    int value = int.Parse(url);
                    if ((value & (int)TestItemEnum.BACKUP) == (int)TestItemEnum.BACKUP)
                    {
                        value = value - (int)TestItemEnum.BACKUP;
                        VCAgentInstance.SettingMgrInstance.SetMiteVelValue(value.ToString());
                    }
                }

                UpdateRecord_Click("Backup Files");
            }
        }

        /// <summary>
        /// Uses the same quote-and-split parsing as webBrowser1_Navigating and also accepts the
        /// second LaunchApp prefix. Clicks are recorded through UpdateRecord_ClickSeagate, so each
        /// recording branch needs three tokens.
        /// </summary>
        private void webBrowser1_NavigatingSeagate(object sender, WebBrowserNavigatingEventArgs e) {
            if (e.Url.ToString().Contains("javascript:LaunchApp(") || e.Url.ToString().Contains("javascript:LaunchAppSeagate(")) {
                string url = e.Url.ToString();
                int start = url.IndexOf("'");
                int end = url.LastIndexOf("'");
                url = url.Remove(0, start + 1);
                url = url.Remove(end - start - 1);
                String[] launch_url = url.Split(new char[] { '*' });

                if (launch_url[0] == "Auslogics") {
                    AccFunctions acc = new AccFunctions();
                    if (!acc.IsUACDisableUnderGuestUser()) {
                        // Only arguments 1 and 2 map to commands here, sending 8 and 9.
                        switch (launch_url[1]) {
                            case "1":
                                SendData("8");
                                break;
                            case "2":
                                SendData("9");
                                break;
                        }
                        UpdateRecord_ClickSeagate(launch_url[0], launch_url[1], launch_url[2]);
                        SendToBack();
                    } else {
                        string message = VCCommonFunc.Instance.ReadResourceValue("PELVOVANResource", "NoticeForUACSetting");
                        VAIOBox box = new VAIOBox(message, 1);
                        box.ShowDialog();
                    }
                } else if (launch_url[0] == "LongTest") {
                    // LongTest and DiskCleanup forward name*argument as one command string, e.g.
                    // LongTest*1; Support forwards only its name.
                    SendData(launch_url[0] + "*" + launch_url[1]);
                    UpdateRecord_ClickSeagate(launch_url[0], launch_url[1], launch_url[2]);
                    SendToBack();

                } else if (launch_url[0] == "DiskCleanup") {
                    SendData(launch_url[0] + "*" + launch_url[1]);
                    UpdateRecord_ClickSeagate(launch_url[0], launch_url[1], launch_url[2]);
                    SendToBack();

                } else if (launch_url[0] == "Support") {
                    SendData(launch_url[0]);
                    UpdateRecord_ClickSeagate(launch_url[0], launch_url[1], launch_url[2]);
                    SendToBack();

                } else if (launch_url[0] == "URL") {
                    IntelligentURLDirect.IntelligentURLDirect urlDirect = new IntelligentURLDirect.IntelligentURLDirect();
                    urlDirect.DirectingURL(launch_url[1], false);
                } else {
                    Window1.LogItem("HTMLReport", url, "Click");
                }
            }
        }

        /// <summary>
        /// Report-page mode: marks Fix All with the UAC shield when a non-admin user with UAC on
        /// has no Admload process in the active session, then picks an unused file name for the
        /// page, builds the page and navigates to it.
        /// </summary>
        private void HTMLPage_Load(object sender, EventArgs e) {
            if (!VCCommonFunc.Instance.IsUserInAdminGroup() && VCCommonFunc.Instance.IsUACEnabled() &&
                 VCAgentInstance.CommonAPIInstance.IsProcessExistsInActiveSession("Admload")!=1) {
                _btnFixAll.BackgroundImageLayout = ImageLayout.None;
                // BCM_SETSHIELD with a nonzero lParam asks the button to draw the shield icon.
                SendMessage(_btnFixAll.Handle, BCM_SETSHIELD, 0, 0xFFFFFFFF);
                _btnFixAll.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            }

            int copyIndex = 0;
            string biggerNum = string.Empty;
            string reportFolderPath = VCPathManager.HtmlReportFolderPath;
            // The page name is the report name up to its first dot plus .html, e.g. scan.xml gives
            // scan.html.
            string filePath = reportFolderPath + _report.Split('.')[0] + ".html";
            _htmlName = _report.Split('.')[0] + ".html";

            DirectoryInfo aDir = new DirectoryInfo(reportFolderPath);
            _bDeleteFlag = true; 
            if (aDir.Exists) {
                FileInfo[] aFile = aDir.GetFiles();
                if (File.Exists(filePath)) {
                    // When the plain name is taken, copyIndex ends one above the largest n among
                    // files named base(n)...; e.g. with scan.html, scan(1).html and scan(3).html
                    // it goes 1, 2, then 4, giving scan(4).html. Text between '(' and ')' that is
                    // not a number makes int.Parse throw.
                    copyIndex = 1; 

                    foreach (FileInfo one in aFile) {
                        string[] subPath = one.Name.Split('(');
                        if (subPath.Length > 1) {
                            if (subPath[0].Equals(_report.Split('.')[0])) {
                                biggerNum = subPath[1].Split(')')[0];
                                copyIndex = copyIndex > int.Parse(biggerNum) ? copyIndex : int.Parse(biggerNum) + 1;
                            }
                        }
                    }
                    _htmlName = _report.Split('.')[0] + "(" + copyIndex + ").html";
                    filePath = reportFolderPath + _htmlName;
                }
            }

            // The page is built under the same _htmlName that filePath points to, so the browser
            // opens this report's page and FormClosed later deletes that file.
            _export = new HTMLReport(_report, _htmlName);

            _btnExport.Visible = true;
            // Fix All is shown unless ShowColor returns 4, the same test used after Fix All to
            // hide it.
            if (4 != _export.ShowColor()) {
                _btnFixAll.Visible = true;
            }

            _export.GenerateHtml(true);
            _btnExport.Visible = true;

            _webBrowser1.Navigate(filePath);
        }

        private void HTMLPage_LoadSeagate(object sender, EventArgs e) {
            // Loads the bundled page from the application's html folder, passing the report name
            // and region folder as the query values VC and langRegion; no file is generated or
            // deleted in this mode.
            string path = "file:///" + Application.StartupPath + @"\html\seagate.html?VC=" + _report + "&langRegion=" + _acc.regionFolder;  
            _webBrowser1.Navigate(path);
        }

        private void SendData(string data) {
            // Every command string from the link handlers goes out through this one call.
            VCCommonFunc.SetCommand(data);
        }

        #region override
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Reads the localized Export and Fix All captions and the font family from
        /// startup_content.xml in the region folder, keeping the English defaults when a key is
        /// absent. It then builds the layout: the browser fills a panel, and a footer docked at the
        /// bottom holds the machine label and two right-anchored buttons, both hidden until a
        /// report is loaded. Scroll bars start off, and DocumentCompleted is wired here.
        /// </summary>
        public void InitializeComponent() {
            String startup_path = VCPathManager.LangRegionFolderPath + "\\" + _VCComm.RegionFolder + "\\" + "startup_content.xml";
            XMLWrapper startup_xml = new XMLWrapper();
            startup_xml.LoadXmlFile(startup_path);
            XMLWrapper html_main = startup_xml.GetChildWithTag("indexHTML");
            String export = "Export";
            String fixAll = "Fix All";
            String fontFamily = startup_xml.GetChildContent("FontFamily");

            for (int i = 0; i < html_main.NumChildren; i++) {
                if (html_main.GetChild(i).GetAttrValue("key").Equals("FixAll")) {
                    fixAll = html_main.GetChild(i).GetAttrValue("value");
                }
                if (html_main.GetChild(i).GetAttrValue("key").Equals("Export")) {
                    export = html_main.GetChild(i).GetAttrValue("value");
                }
            }
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HTMLPage));

            this._webBrowser1 = new System.Windows.Forms.WebBrowser();

            this._footer = new System.Windows.Forms.Panel();
            this._modelInfo = new System.Windows.Forms.Label();
            this._btnExport = new System.Windows.Forms.Button();
            this._btnFixAll = new System.Windows.Forms.Button();
            _webBrowserPanel = new System.Windows.Forms.Panel();

            this._footer.SuspendLayout();
            _webBrowserPanel.SuspendLayout();

            this.SuspendLayout();
            this._webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webBrowser1.Location = new System.Drawing.Point(0, 0);
            this._webBrowser1.Name = "webBrowser1";
            this._webBrowser1.Size = new System.Drawing.Size(794, 410);
            this._webBrowser1.ScrollBarsEnabled = false;
            this._webBrowser1.TabIndex = 0;
            this._webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);

            this._footer.BackgroundImage = System.Drawing.Image.FromFile(@"Assets\gradient-status-footer.png");
            this._footer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._footer.Controls.Add(this._modelInfo);
            this._footer.Controls.Add(this._btnExport);
            this._footer.Controls.Add(this._btnFixAll);
            this._footer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._footer.Location = new System.Drawing.Point(0, 410);
            this._footer.Name = "footer";
            this._footer.Size = new System.Drawing.Size(794, 35);
            this._footer.TabIndex = 1;
            this._footer.SizeChanged += new System.EventHandler(this.footer_SizeChanged);
            this._footer.Font = new System.Drawing.Font(fontFamily, (float)9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

            this._modelInfo.AutoEllipsis = true;
            this._modelInfo.AutoSize = false;
            this._modelInfo.BackColor = System.Drawing.Color.Transparent;
            this._modelInfo.Location = new System.Drawing.Point(0, 12);
            this._modelInfo.Name = "modelInfo";
            this._modelInfo.Width = _btnFixAll.Location.X;
            this._modelInfo.TabIndex = 3;
            this._modelInfo.Font = new System.Drawing.Font(fontFamily, (float)9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

            this._btnExport.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this._btnExport.Location = new System.Drawing.Point(708, 5);
            this._btnExport.Name = "btnExport";
            this._btnExport.Size = new System.Drawing.Size(80, 26);
            this._btnExport.TabIndex = 1;
            this._btnExport.Text = export;
            this._btnExport.UseVisualStyleBackColor = true;
            this._btnExport.Visible = false;
            this._btnExport.Click += new System.EventHandler(this.btnExport_Click);
            this._btnExport.FlatStyle = FlatStyle.System;
            this._btnExport.BringToFront();
            this._btnExport.Font = new System.Drawing.Font(fontFamily, (float)9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

            this._btnFixAll.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this._btnFixAll.Location = new System.Drawing.Point(571, 5);
            this._btnFixAll.Name = "btnFixAll";
            this._btnFixAll.Size = new System.Drawing.Size(130, 26);
            this._btnFixAll.TabIndex = 0;
            this._btnFixAll.Text = fixAll;
            this._btnFixAll.UseVisualStyleBackColor = true;
            this._btnFixAll.Visible = false;
            this._btnFixAll.Click += new System.EventHandler(this.btnFixAll_Click);
            this._btnFixAll.FlatStyle = FlatStyle.System;
            this._btnFixAll.BringToFront();
            this._btnFixAll.Font = new System.Drawing.Font(fontFamily, (float)9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

            _webBrowserPanel.Controls.Add(_webBrowser1);
            _webBrowserPanel.Dock = DockStyle.Fill;
            _webBrowserPanel.Location = new System.Drawing.Point(0, 0);
            _webBrowserPanel.Name = "webBrowserPanel";
            _webBrowserPanel.Size = new System.Drawing.Size(794, 395);
            _webBrowserPanel.TabIndex = 3;
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(788, 430);
            this.Controls.Add(_webBrowserPanel);
            this.Controls.Add(this._footer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(804, 390);
            this.Name = "HTMLPage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PELVOVAN Care";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.HTMLPage_FormClosed);
            
            this._footer.ResumeLayout(false);
            _webBrowserPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private const int DEFAULT_DPI = 96;

        
        private int _num;
        /// <summary>
        /// Report file name; callers look it up under the HTML report, report or HDD diagnostics
        /// folder.
        /// </summary>
        private string _report;
        /// <summary>
        /// True in the bundled-page mode; only DocumentCompleted reads it.
        /// </summary>
        private bool _SeagateHTML = false; 
        private IntPtr _SenderHandle;

        internal const int BCM_FIRST = 0x1600;
        /// <summary>
        /// 0x1600 + 0x000C = 0x160C, the Win32 button message sent to show the shield icon on Fix
        /// All.
        /// </summary>
        internal const int BCM_SETSHIELD = (BCM_FIRST + 0x000C); 

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATA
        {
            private uint dwData;
            private uint cbData;
            private IntPtr lpData;
        }

        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int Index);

        /// <summary>
        /// Used to send BCM_SETSHIELD to the Fix All button's handle.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, int wParam, uint lParam);
        

        public delegate void MasterListEventHandle(Boolean select);
        MasterListEventHandle _setMasterList;
        /// <summary>
        /// Listeners are told false when Fix All starts and true when it ends. The backing delegate
        /// is invoked without a null check, so a handler must be subscribed before Fix All runs.
        /// The Synchronized accessors lock the instance while adding or removing.
        /// </summary>
        public event MasterListEventHandle SetMasterList
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _setMasterList += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _setMasterList -= value;
            }
        }

        /// <summary>
        /// TopMost, set in the constructor, is dropped once a page finishes loading. In the
        /// bundled-page mode, a document taller than 420 widens the client area to 820 by 430 and
        /// turns on scroll bars.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.TopMost = false;
            if (_SeagateHTML)
            {
                if (_webBrowser1.Document.Window.Size.Height > 420)
                {
                    this.ClientSize = new System.Drawing.Size(820, 430);
                    _webBrowser1.ScrollBarsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Loads the diagnostics report XML, moves to the first check element and walks its
        /// siblings until one matches, sets that element's Clicked attribute to 1, returns to the
        /// root and saves. It stops at the first match; when none matches, the file is saved
        /// without a change.
        /// </summary>
        private void UpdateRecord_ClickSeagate(string link, string arg, string disk)
        {
            XMLWrapper report_xml = new XMLWrapper();
            report_xml.LoadXmlFile(VCPathManager.HddDiagnosticsReportFolderPath + _report);
            report_xml.FirstChild2();
            report_xml.FindChild2("check");
            bool found = false;
            // A disk token that starts below 'A', such as a digit, is matched by Link and Hdd; any
            // other is matched by Link, Arg and Disk. The token must not be empty, since its first
            // character is read.
            if (disk[0] < 'A')
            {
                do
                {
                    if (link == report_xml.GetAttrValue("Link") && disk == report_xml.GetAttrValue("Hdd"))
                    {
                        report_xml.UpdateAttribute("Clicked", "1");
                        found = true;
                    }
                } while (!found && report_xml.NextSibling2());
            }
            else
            {
                do
                {
                    if (link == report_xml.GetAttrValue("Link") && arg == report_xml.GetAttrValue("Arg") && disk == report_xml.GetAttrValue("Disk"))
                    {
                        report_xml.UpdateAttribute("Clicked", "1");
                        found = true;
                    }
                } while (!found && report_xml.NextSibling2());
            }
            report_xml.GetRoot2();
            report_xml.SaveXml(VCPathManager.HddDiagnosticsReportFolderPath + _report);
        }

        /// <summary>
        /// Marks the check whose Task attribute equals the title as clicked. A missing report file
        /// is skipped without notice, and the file is saved even when no check matches.
        /// </summary>
        private void UpdateRecord_Click(string title)
        {
            string reportPath = VCPathManager.ReportFolderPath + _report;
            if (!File.Exists(reportPath))
            {
                return;
            }
            XMLWrapper report_xml = new XMLWrapper();
            report_xml.LoadXmlFile(reportPath);
            // Backslashes in the title are dropped before it is matched against Task.
            title = title.Replace("\\", "");
            bool found = report_xml.SearchForAttribute2(null, "check", "Task", title);
            if (found)
            {
                report_xml.UpdateAttribute("Clicked", "1");
            }
            report_xml.GetRoot2();
            report_xml.SaveXml(VCPathManager.ReportFolderPath + _report);
        }

        /// <summary>
        /// Enables or disables the scheduled Windows defrag task.
        /// </summary>
        private void toggleWinDefrag(bool turnOn)
        {
            if (turnOn)
            {
                VCAgentInstance.SettingMgrInstance.ExecuteWinSchtasksExe(@"/change /TN ""Microsoft\Windows\Defrag\ScheduledDefrag"" /enable");
                return;
            }
            VCAgentInstance.SettingMgrInstance.ExecuteWinSchtasksExe(@"/change /TN ""Microsoft\Windows\Defrag\ScheduledDefrag"" /disable");
            return;
        }

        /// <summary>
        /// True when either dfrgui or defrag is running as a process.
        /// </summary>
        private Boolean IsWindowDfgRunning()
        {
            Boolean bDfgRunning = false;
            string sDfgAppWin7 = "dfrgui";
            string sDfgAppWin8 = "defrag";
            if (VCAgentInstance.CommonAPIInstance.IsProcessExist(sDfgAppWin7) || VCAgentInstance.CommonAPIInstance.IsProcessExist(sDfgAppWin8))
            {
                bDfgRunning = true;
            }

            return bDfgRunning;
        }

        private void FixAllClick()
        {
            // The WPF main window holds the flag that blocks tray actions and provides the
            // dispatcher that later brings the unlock back to the UI thread.
            Window1 parentWindow = System.Windows.Application.Current.MainWindow as Window1;
            AccFunctions acc = new AccFunctions();
            
            if (!acc.IsUACDisableUnderGuestUser())
            {
                // MyBlockSysTrayAction works as a busy flag: a second Fix All while it is set only
                // shows the already-running notice.
                if (!parentWindow.MyBlockSysTrayAction)
                {
                    try
                    {
                        parentWindow.MyBlockSysTrayAction = true;
                        Enabled = false;
                        // Turning off the main window's hit testing also disables this form
                        // through HTMLPage_IsHitTestVisibleChanged.
                        System.Windows.Application.Current.Windows[0].IsHitTestVisible = false;
                        _setMasterList(false);
                        acc.SleepMilliseconds(100);

                        // Opens or creates the named manual-reset event and resets it, so a signal
                        // left from an earlier run cannot end the wait at once.
                        EventWaitHandle eventHandleNet = new EventWaitHandle(false, EventResetMode.ManualReset, "AdmLoadEvent");

                        eventHandleNet.Reset();
                        
                        // The helper receives a '*'-separated string whose middle part joins
                        // fixAll, the report name and the region folder with '+', and which ends
                        // in wait.
                        string admload = "fixAll" + "+" + _report + "+" + acc.regionFolder;
                        string dataVal = "Auslogic*" + admload + "*wait";
                        bool bAccept = acc.LaunchAdminLoad("Admload.exe", dataVal, true);
                        // The wait runs on a background thread so the UI keeps pumping messages.
                        // If the launch was not accepted, the thread skips the wait and unlocks at
                        // once. As a background thread, it does not keep the process alive.
                        Thread th = new Thread(delegate()
                        {
                          
                            if (bAccept)
                            {
                                acc.WaitForAdmLoad(eventHandleNet);
                            }
                        
                            // Invoke at Send priority runs the unlock on the UI thread, where
                            // controls and the main window may be touched. It then rebuilds the
                            // report, hides Fix All when ShowColor returns 4 and reloads the
                            // browser.
                            parentWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, (Action)(() =>
                            {
                                System.Windows.Application.Current.Windows[0].IsHitTestVisible = true;
                                Enabled = true;
                                _setMasterList(true);
                                parentWindow.MyBlockSysTrayAction = false;

                                _export = new HTMLReport(_report, _htmlName);
                                if (4 == _export.ShowColor())
                                {
                                    _btnFixAll.Visible = false;
                                }

                                _webBrowser1.Refresh();
                            }));
                        
                        });
                        th.IsBackground = true;
                        th.Start();
                        Window1.LogItem("HTMLReport", "FixAll", "Click");
                    }
                    catch
                    {
                        // What was locked above for the fix is unlocked again.
                        System.Windows.Application.Current.Windows[0].IsHitTestVisible = true;
                        Enabled = true;
                        parentWindow.MyBlockSysTrayAction = false;
                    }

                }
                else
                {
                    VAIOBox box = new VAIOBox(_VCComm.ReadResourceValue("PELVOVANResource", "AlreadyRunning"), 1);
                    box.ShowDialog();
                    return;
                }
            }
            else
            {
                string message = _VCComm.ReadResourceValue("PELVOVANResource", "NoticeForUACSetting");
                VAIOBox box = new VAIOBox(message, 1);
                box.ShowDialog();
            }
        }
        #region event handles
        private void HTMLPage_FormClosed(object sender, FormClosedEventArgs e) {
            // Detaching here stops the main window from calling into this form after it closes.
            System.Windows.Application.Current.Windows[0].IsHitTestVisibleChanged -= HTMLPage_IsHitTestVisibleChanged;
            // Only the page generated in report mode is deleted, and only once.
            if(_bDeleteFlag) {
                File.Delete(VCPathManager.HtmlReportFolderPath + _htmlName);
                _bDeleteFlag = false;
            }
            
        }

        private void btnExport_Click(object sender, EventArgs e) {
            Window1.LogItem("HTMLReport", "ExportButton", "Click");
            
            string exportPath = string.Empty;
            // The save dialog suggests the report name with .html. The three-argument HTMLReport
            // is given the chosen path, and a false result from GenerateHtml shows the export
            // error.
            string exportName = _report.Split('.')[0] + ".html";
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = "Export File";
            dlg.Filter = "html files (*.html)|*.html";
            dlg.FileName = exportName;
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;

            if (dlg.ShowDialog() == DialogResult.OK) {
                exportPath = dlg.FileName;
                _export = new HTMLReport(exportPath, _report, "");
                if (!_export.GenerateHtml(true)) {
                    String strMsg = _VCComm.ReadResourceValue("PELVOVANResource", "ExportOCCReportError");
                    System.Windows.MessageBox.Show(strMsg, "PELVOVAN Care", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
        }

        private void btnFixAll_Click(object sender, EventArgs e) {
            Window1.LogItem("HTMLReport", "FixAllButton", "Click");
            FixAllClick();
        }

        private void setting_Click(object sender, EventArgs e) {
            Window1.LogItem("HTMLReport", "Settings", "Click");
            System.Windows.Application.Current.Properties["helpMap"] = "Options";
            PELVOVANOptions options = new PELVOVANOptions();
            options.ShowDialog();
        }


        private void footer_SizeChanged(object sender, EventArgs e) {
            // The label ends where the right-anchored Fix All button starts, so on resize its
            // ellipsis cuts the text before the buttons.
            _modelInfo.Width = _btnFixAll.Location.X;
        }
        #endregion

        private int GetDPI()
        {
            Panel p = new Panel();
            Graphics g = Graphics.FromHwnd(p.Handle);
            IntPtr desktop = g.GetHdc();

            return GetDeviceCaps(desktop, 88);
        }
    }
}
