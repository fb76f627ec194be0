/*
 * Checks for, downloads and installs software updates through PELVOVANUpdate, showing progress in
 * a small form. Loading the form calls Checkupdate, which may stop the PELVOVAN_CARE process and
 * then starts ThreadFunc on a background thread to download. After a good download the thread
 * looks up a window by title and posts WM_DOWNLOAD to it. DefWndProc handles that message on the
 * window's thread by installing and then exiting the application. The flags CheckingUpdate and
 * CancelUpgrade are shared by the UI thread, the worker, and the closing and cancel handlers.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Management;

using VCUtility;
using VU5Update;
using VCsystray;

namespace TordeZa
{
    public partial class UpdateApp : Form
    {
        private const int USER = 1024;
        /// <summary>
        /// WM_USER is 1024, so this private message is 1125. ThreadFunc posts it and DefWndProc
        /// handles it.
        /// </summary>
        private const int WM_DOWNLOAD = USER + 101;
        private const int WM_QUERYENDSESSION = 0x11;
        private const String PELVOVAN_CARE = "MiteVelMain";
        private const String PELVOVAN_CARE_TITLE = "PELVOVAN Care";
        private const String TORDEZA = "TordeZa";
        private const String TORDEZA_TITLE = "TordeZa";
        private const String VERSION = "Version";
        private const String PELVOVAN_CARE_SYSTRAY = "VCsystray";
        private const String VC_AUSLOGICPROCESS = "AuslogicExeCOMServer";

        private PELVOVANUpdate m_VCUpdate = new PELVOVANUpdate();
        AccFunctions acc = new AccFunctions();
        VCCommonFunc vccf = new VCCommonFunc();
        private bool CheckingUpdate = false;
        private bool NothingToUpdate = false;
        private bool CancelUpgrade = false;
        private bool silent = false;
        String processName = String.Empty;
        String processTitle = String.Empty;

        protected delegate void DisplayLabel(String strText);
        protected delegate void Procedure();
        private Thread UpdateThread;

        [DllImport("User32.dll")]
        private static extern int PostMessage(int hWnd, int Msg, int wParam, int lParam);
        [DllImport("User32.dll")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Catches WM_QUERYENDSESSION and WM_DOWNLOAD, passes every other message to the base
        /// handler, and the outer catch swallows any exception.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            String install_path = String.Empty;
            String sourcePath = String.Empty;
            int exists;

            try
            {
                switch (m.Msg)
                {
                    // This case does nothing, so the message never reaches the base default
                    // handler.
                    case WM_QUERYENDSESSION:
                        break;

                    case WM_DOWNLOAD:
                        // If the user cancelled after the message was posted, the install is
                        // skipped and only the in-progress flag is cleared.
                        if (CancelUpgrade)
                        {
                            CheckingUpdate = false;
                            break;
                        }
                        try
                        {
                            this.Visible = false;
                            exists = acc.CheckProgramExists(PELVOVAN_CARE);
                            // The install runs only if PELVOVAN_CARE is not running. After a
                            // successful install the systray process is killed.
                            if (exists == 0)
                            {
                                // Both paths are passed as the empty strings declared at the top
                                // of this method.
                                if (m_VCUpdate.InstallSoftwares(install_path, sourcePath) == (int)PELVOVANUpdate.Result.OK)
                                    acc.KillProcess(PELVOVAN_CARE_SYSTRAY);
                                else
                                    DisplayMessageAlways(vccf.ReadResourceValue("PELVOVANResource", "UnableInstallUpdatesTryLater"));
                            }
                            else
                                DisplayMessageAlways(vccf.ReadResourceValue("PELVOVANResource", "UnableInstallUpdatesTryLater"));
                        }
                        catch (Exception)
                        {
                            DisplayMessageAlways(vccf.ReadResourceValue("PELVOVANResource", "UnableInstallUpdatesTryLater"));
                        }
                        // Every outcome of the install ends the whole application, not just this
                        // form.
                        CheckingUpdate = false;
                        Application.Exit();
                        break;

                    default:
                        base.DefWndProc(ref m);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// s selects silent mode. In that mode Checkupdate closes quietly when no update is
        /// reported, and DisplayMessage shows nothing.
        /// </summary>
        public UpdateApp(bool s)
        {
            InitializeComponent();
            this.Visible = false;
            CancelTask.Text = vccf.ReadResourceValue("PELVOVANResource", "CancelButton");
            silent = s;
            // Passing false makes the message boxes use the TORDEZA title.
            SetUpdateStrings(false);
        }

        private void UpdateApp_Load(object sender, EventArgs e)
        {
            Checkupdate();
        }

        private void UpdateLabelText(String strText)
        {
            label1.Text = strText;
        }

        /// <summary>
        /// Runs on UpdateThread, so each control access is marshalled to the UI thread with Invoke.
        /// </summary>
        private void ThreadFunc()
        {
            if (!CancelUpgrade)
            {
                try
                {
                    DisplayLabel m_display = new DisplayLabel(UpdateLabelText);
                    // Called from the worker, InvokeRequired is true, so the label is set on the
                    // UI thread.
                    if (label1.InvokeRequired)
                        this.Invoke(m_display, new object[] { vccf.ReadResourceValue("PELVOVANResource", "Downloadingfile") });

                    int ret_code = m_VCUpdate.DownloadSoftwares();

                    if (ret_code == (int)VU5Update.PELVOVANUpdate.Result.OK)
                    {
                        // Install the Update
                        try
                        {
                            // Activates the form on the UI thread before the install message is
                            // posted.
                            this.Invoke(new Procedure(Activate));
                            // FindWindow matches the title without regard to case, so this finds a
                            // window titled PELVOVAN_CARE_TITLE. If no window is found, nothing is
                            // posted and the form just closes.
                            int phwnd = FindWindow(null, "pelvovan care");
                            // InitializeComponent sets this form's Text to PELVOVAN_CARE_TITLE, so
                            // the window found may be this form itself. PostMessage does not wait,
                            // so the worker goes on without waiting for the install.
                            if (phwnd != 0)
                                PostMessage(phwnd, UpdateApp.WM_DOWNLOAD, 0, 0);
                        }
                        catch (Exception)
                        {
                            if (!CancelUpgrade)
                                DisplayMessageAlways(vccf.ReadResourceValue("PELVOVANResource", "UnableInstallUpdatesTryLater"));
                        }
                    }
                    else if (!CancelUpgrade)
                            DisplayMessageAlways(vccf.ReadResourceValue("PELVOVANResource", "UnableDownloadUpdatesTryLater"));
                }
                catch (Exception)
                {
                    // A failure after the user cancelled is expected and shown to no one.
                    if (!CancelUpgrade)
                        DisplayMessageAlways(vccf.ReadResourceValue("PELVOVANResource", "UnableDownloadUpdatesTryLater"));
                }
                // Cleared before closing so that FormClosing does not ask the user to confirm a
                // cancel.
                CheckingUpdate = false;
                // The install, run on the window's thread, may already have closed the form and
                // exited.
                try
                {
                    this.Invoke(new Procedure(Close));
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread from Load. The CheckingUpdate flag keeps a second call from
        /// starting another check while one is running.
        /// </summary>
        public void Checkupdate()
        {
            progressBar1.Value = 0;
            CancelUpgrade = false;
            if (silent && NothingToUpdate)
                return;

            if (!CheckingUpdate)
            {
                CheckingUpdate = true;
                int exists = acc.CheckProgramExists(PELVOVAN_CARE);
                // A result of 2 ends the check with a message, which is shown only outside silent
                // mode.
                if (exists == 2)
                {
                    DisplayMessage(vccf.ReadResourceValue("PELVOVANResource", "AnotherUserStarted"));
                    CheckingUpdate = false;
                    Close();
                    return;
                }
                try
                {
                    bool soft_updates;
                    int ret_code = m_VCUpdate.GetSoftwareUpdateAvailableStatus(out soft_updates);


                    // Only silent mode stops here. Otherwise the form shows and the download goes
                    // ahead even when no update was reported or the check failed.
                    if ((ret_code != (int)VU5Update.PELVOVANUpdate.Result.OK) || !soft_updates)
                    {
                        if (silent)
                        {
                            CheckingUpdate = false;
                            Close();
                            return;
                        }
                    }

                    this.Visible = true;
                    label1.Text = vccf.ReadResourceValue("PELVOVANResource", "Downloadingfile");
                    exists = acc.CheckProgramExists(PELVOVAN_CARE);
                    // A result of 1 stops the running process. The loop then polls up to five
                    // times, about one second apart, and leaves early once the check reports 0.
                    if (exists == 1)
                    {
                        label1.Text = vccf.ReadResourceValue("PELVOVANResource", "ClosingMiteVel");
                        acc.KillProcess(PELVOVAN_CARE);

                        for (int i = 0; i < 5; i++)
                        {
                            Sleep(1000);
                            exists = acc.CheckProgramExists(PELVOVAN_CARE);
                            if (exists == 0)
                                break;
                        }
                    }

                    // The download starts only if the check now reports 0. Otherwise the form
                    // closes with no message.
                    exists = acc.CheckProgramExists(PELVOVAN_CARE);
                    if (exists == 0)
                    {
                        progressBar1.Style = ProgressBarStyle.Marquee;
                        UpdateThread = new Thread(ThreadFunc);

                        // A background thread ends with the process, so it cannot keep the
                        // application alive once the UI exits.
                        UpdateThread.IsBackground = true;

                        UpdateThread.Start();
                    }
                    else
                    {
                        CheckingUpdate = false;
                        Close();
                    }

                }
                catch
                {
                    // Any failure during the check closes the form without a message.
                    CheckingUpdate = false;
                    Close();
                }
            }
        }

        /// <summary>
        /// This one respects silent mode, while DisplayMessageAlways shows the message in any mode.
        /// </summary>
        private void DisplayMessage(String txt)
        {
            if (!silent)
                MessageBox.Show(txt, processTitle, MessageBoxButtons.OK);
        }

        private void DisplayMessageAlways(String txt)
        {
            MessageBox.Show(txt, processTitle, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Disabling the timer on its first tick is what ends the wait loop in Sleep.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
        }
        /// <summary>
        /// Waits without freezing the UI by polling every 100 ms and pumping messages with DoEvents
        /// until the tick. A 1000 ms wait lasts about 1000 to 1100 ms, and events such as a cancel
        /// click can run in the meantime.
        /// </summary>
        public void Sleep(int milliseconds)
        {
            timer1.Interval = milliseconds;
            timer1.Enabled = true;
            while (timer1.Enabled)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }

        }

        /// <summary>
        /// While an update is running and not yet cancelled, closing asks for confirmation. On Yes
        /// the update action is cancelled and CancelUpgrade is set first, so the nested Close
        /// passes this check. The current close is cancelled whichever answer is given.
        /// </summary>
        private void UpdateApp_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!CancelUpgrade && CheckingUpdate)
            {
                DialogResult re = MessageBox.Show(vccf.ReadResourceValue("PELVOVANResource", "WantCancel"), processTitle, MessageBoxButtons.YesNo);

                if (re == DialogResult.Yes)
                {
                    m_VCUpdate.CancelVUAction();
                    CancelUpgrade = true;
                    this.Visible = false;
                    Close();
                }
                e.Cancel = true;
            }
        }

        private void CancelTask_Click(object sender, EventArgs e)
        {
            DialogResult re = MessageBox.Show(vccf.ReadResourceValue("PELVOVANResource", "WantCancel"), processTitle, MessageBoxButtons.YesNo);

            if (re == DialogResult.Yes)
            {
                // Setting CancelUpgrade before Close stops FormClosing from asking a second time.
                // It also makes ThreadFunc skip its error messages and DefWndProc skip the
                // install.
                CancelUpgrade = true;
                m_VCUpdate.CancelVUAction();
                this.Visible = false;
                Close();
            }
        }

        /// <summary>
        /// Sets the process name and the title that the message boxes use. The constructor passes
        /// false.
        /// </summary>
        private void SetUpdateStrings(bool mitevel)
        {
            if (mitevel)
            {
                processName = PELVOVAN_CARE;
                processTitle = PELVOVAN_CARE_TITLE;
            }
            else
            {
                processName = TORDEZA;
                processTitle = TORDEZA_TITLE;
            }
        } 
    }
}
