/*
 * Runs one maintenance command from the command line inside a hidden WPF window, then ends the
 * process. The constructor prepares metrics and parses an argument of the form name+value. That
 * argument selects a scan-and-repair checkup, a single clean step, an undo of a rescue item, a
 * full run of security checks plus repair steps, or a rescue-list refresh. Each long task runs on
 * a worker thread while the UI thread blocks in the progress window's ShowDialog. The worker
 * writes progress text and percent with SetRegistryValue, shows dialogs on the UI thread through
 * Dispatcher.Invoke, and finishes in exit_application, which refreshes the rescue list when
 * _refreshList is set, flushes metrics and calls Environment.Exit.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using AuslogicAgent.bin;
using AuslogicOpt;
using KeyUtilities;
using Metrics;

namespace AuslogicAgent
{
    public partial class Window1 : System.Windows.Window
    {
        #region Declare constants

        private const string REGISTRYVALUE_DEFRAGSTATUS = @"defragStatus";
        #endregion

        /// <summary>
        /// Metrics are logged only while both this flag and _metricsRegion are true;
        /// IsUpdateMetrics can clear either of them at startup.
        /// </summary>
        private static bool _sendSonyInfo = true;
        private static bool _metricsRegion = true;
        /// <summary>
        /// Set by each task that can change the rescue list, so that exit_application fetches a
        /// fresh list before the process ends.
        /// </summary>
        private static bool _refreshList = false;
        /// <summary>
        /// Report file name stored by FixAll and read by the static UpdateRecord_Click, which edits
        /// that file in the report folder.
        /// </summary>
        private static string _reportName = string.Empty;
        /// <summary>
        /// Number of repair steps FixAll runs, used by RunAuslogic to split the last 60 percent of
        /// the bar: 4 normally, 3 when the disk defrag step is skipped.
        /// </summary>
        private int _total = 4;
        /// <summary>
        /// Count of repair steps started in the current FixAll run; FixAll resets it to 0 and
        /// RunAuslogic adds one for each known step code.
        /// </summary>
        private int _num = 0;
        private string _command = string.Empty;
        private AccFunctions _acc = new AccFunctions();
        /// <summary>
        /// One metrics object shared by the whole process: IsUpdateMetrics initializes it, LogItem
        /// writes to it and exit_application sends it with UpdateMetrics.
        /// </summary>
        private static Metrics.Metrics _metrics = new Metrics.Metrics();

        /// <summary>
        /// Sets an explicit AppUserModelID for the process, which Windows uses to group the
        /// process's windows on the taskbar; the constructor calls it before any window is built.
        /// </summary>
        [DllImport("Shell32.dll", EntryPoint = "SetCurrentProcessExplicitAppUserModelID")]
        static extern IntPtr SetCurrentProcessExplicitAppUserModelID(
                        [MarshalAs(UnmanagedType.LPWStr)] string AppID);

        public Window1()
        {
            // Any exception thrown during setup or by the command parsing, such as a non-numeric
            // command value, is absorbed here.
            try
            {
                SetCurrentProcessExplicitAppUserModelID("Sony.MiteVel");
                this.InitializeComponent();
                // The main window stays hidden; the user only sees the progress window and message
                // boxes opened by the chosen task.
                this.Visibility = Visibility.Hidden;

                // Metrics flags and the metrics object are set up first, because the task started
                // by GetCommandLine can log items and ends in exit_application, which calls
                // UpdateMetrics.
                IsUpdateMetrics();
                GetCommandLine();
            }
            catch
            {
            }
        }

        public void GetRescueList()
        {
            string strResult = string.Empty;
            string strRescueItems = @"Refresh*";
            AuslogicOpt.AuslogicOpt auslogicOpt = new AuslogicOpt.AuslogicOpt(VCUtility.VCCommonFunc.Instance.LanguagePath);
            // Work is done only when the scanner is idle and the static IsListChanged flag reports
            // a change; otherwise nothing is sent.
            if (auslogicOpt.IsDoneScanning() && AuslogicOpt.AuslogicOpt.IsListChanged)
            {
                auslogicOpt.runRescueList();
                // The pause comes before the first IsDoneScanning poll; the loop then checks every
                // five seconds with no time limit.
                Thread.Sleep(1000);

                while (!auslogicOpt.IsDoneScanning())
                {
                    Thread.Sleep(5000);
                }

                // The XML is passed on after the Refresh* prefix, e.g. a result of <list/> is sent
                // as Refresh*<list/>.
                strResult = strRescueItems + auslogicOpt.getAuslogicXML();
                if (!string.IsNullOrEmpty(strResult))
                {
                    VCUtility.VCCommonFunc.SetCommand(strResult);
                }
            }
        }

        /// <summary>
        /// Scans the steps selected by the bit mask item, reports what was found and, if the user
        /// agrees twice, repairs them. Bit 1 is treated as the disk defrag step, as in RunClean;
        /// the mask otherwise passes unchanged to RunScan and RunClean.
        /// </summary>
        private void CheckupClick(int item)
        {
            _refreshList = true;
            VAIOPB pb = new
            VAIOPB(VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "InitializingScanner"));

            // The worker thread owns the whole scan and repair flow; the UI thread stays in
            // pb.ShowDialog at the end of this method until the process exits.
            Thread t = new Thread(new ThreadStart(delegate()
            {
                AuslogicOpt.AuslogicOpt auslogicOpt = new AuslogicOpt.AuslogicOpt(VCUtility.VCCommonFunc.Instance.
                LanguagePath);
                auslogicOpt.RunScan(item);

                // A cancel pressed before RunScan returns is handled here: scanning stops, the
                // worker waits for IsDoneCleaning to report true, and the process exits.
                if (pb.CancelTrigger)
                {
                    auslogicOpt.StopScanning();
                    VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Canceling"));
                    while (!auslogicOpt.IsDoneCleaning())
                    {
                        Thread.Sleep(5000);
                    }
                    exit_application();
                }

                // Polls every 100 ms and forwards the scan percent through the PBPercent value,
                // checking for a cancel on each pass.
                while (!auslogicOpt.IsDoneScanning())
                {
                    int scanPercent = auslogicOpt.GetScanPercent();
                    VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", scanPercent.ToString());
                    Thread.Sleep(100);
                    if (pb.CancelTrigger)
                    {
                        auslogicOpt.StopScanning();
                        VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "CancelingCleaning"));
                        while (!auslogicOpt.IsDoneCleaning())
                        {
                            Thread.Sleep(5000);
                        }
                        exit_application();
                    }
                }

                VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", "100");
                Thread.Sleep(1000);
                int iForFixCount = 0;
                string scanResult = auslogicOpt.GetResult();
                // An empty scan result is replaced by the TestNA resource text so the result box
                // always has something to show.
                if (string.IsNullOrEmpty(scanResult))
                {
                    scanResult = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "TestNA");
                }
                iForFixCount = auslogicOpt.GetResultNumber();

                // Only a non-zero count of items to fix adds the WantFix question and, below,
                // makes the result box a type 2 box.
                if (iForFixCount != 0)
                {
                    scanResult += VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "WantFix");
                }

                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", "0");
                    pb.Visibility = Visibility.Hidden;
                }
                ));

                int boxType = 0;
                if (iForFixCount != 0)
                {
                    boxType = 2;
                }
                else
                {
                    boxType = 1;
                }

                int iResult = 0;

                // Dispatcher.Invoke blocks until the modal box closes, so iResult already holds
                // the user's choice when the worker reads it next.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    VAIOBox vb = new VAIOBox(scanResult, boxType);
                    vb.ShowDialog();
                    iResult = vb.GetResult();
                }
                ));

                // Begin fixes.
                if (boxType == 2 && iResult == 1)
                {
                    // Screensaver and standby/hibernate stay off during the repair; each later
                    // path that ends the run turns them back on first.
                    _acc.disableScreensaver(true);
                    _acc.disableStandbyHibernate(true);
                    // Read before any change, so the branch below knows whether the Windows
                    // scheduled defrag was enabled.
                    bool winDefragOn = _acc.getWinDefragStatus();
                    if ((item & 1) == 1)
                    {
                        bool isDfgRunning = _acc.IsWindowDfgRunning();
                        if (isDfgRunning)
                        {
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                            {
                                string defrag = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "WinDefragIsRunning");
                                VAIOBox defragBox = new VAIOBox(defrag, 1);
                                defragBox.ShowDialog();

                            }));
                            // If defrag was the only step, e.g. item 1, nothing is left to repair,
                            // so power settings are restored and the process exits.
                            if (item == 1)
                            {
                                _acc.disableStandbyHibernate(false);
                                _acc.disableScreensaver(false);
                                exit_application();
                            }
                            // Otherwise only the defrag bit is cleared, e.g. item 5 becomes 4, and
                            // the remaining steps are still repaired.
                            item &= ~1;
                        }
                        else if (winDefragOn)
                        {
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                            {
                                string defrag = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "sddComment");
                                MessageBox.Show(defrag, "VAIO Care");
                            }));

                            // The Windows scheduled defrag is switched off after the user has seen
                            // the notice.
                            _acc.toggleWinDefrag(false);
                        }
                    }

                    // A second confirmation is asked before any repair starts; its answer
                    // overwrites iResult.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                    {
                        VAIOBox vb = new VAIOBox(VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "HardwareCleanup"), 2);
                        vb.ShowDialog();
                        iResult = vb.GetResult();

                    }));
                    // Or repair if user wants.
                    if (iResult == 1)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                        {
                            pb.Visibility = Visibility.Visible;

                        }));

                        VCUtility.VCCommonFunc.SetRegistryValue("PBText",
                        VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "InitializingCleaner"));
                        Thread.Sleep(1000);
                        // item may have lost bit 1 above, so RunClean works only on the steps
                        // still set in the mask.
                        auslogicOpt.RunClean(item);
                        Thread.Sleep(1000);

                        while (!auslogicOpt.IsDoneCleaning())
                        {
                            int cleanPercent = auslogicOpt.GetCleanPercent();
                            VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", cleanPercent.ToString());
                            Thread.Sleep(100);
                            // On cancel the worker waits for cleaning to stop; a mask with the
                            // defrag bit also deletes the LastDiskScan value before settings are
                            // restored.
                            if (pb.CancelTrigger)
                            {
                                auslogicOpt.StopCleaning();
                                VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "CancelingCleaning"));
                                while (!auslogicOpt.IsDoneCleaning())
                                {
                                    Thread.Sleep(5000);
                                }
                                if ((item & 1) == 1)
                                {
                                    VCUtility.VCCommonFunc.DeleteRegistryValue("LastDiskScan");
                                }
                                _acc.disableStandbyHibernate(false);
                                _acc.disableScreensaver(false);
                                exit_application();
                            }
                        }

                        VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", "100");
                        Thread.Sleep(1000);

                        // A cancel pressed after the progress loop has finished skips the result
                        // box.
                        if (!pb.CancelTrigger)
                        {
                            string resClean = auslogicOpt.GetCleanResult();
                            if (string.IsNullOrEmpty(resClean))
                            {
                                resClean = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "TestNA");
                            }

                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                            {
                                pb.Visibility = Visibility.Collapsed;
                                VAIOBox vc = new VAIOBox(resClean, 5);
                                vc.ShowDialog();
                            }
                            ));
                        }

                    }
                    _acc.disableStandbyHibernate(false);
                    _acc.disableScreensaver(false);
                }
                // Reached after the repair, after a declined repair or when no items were found;
                // each of these ends the process.
                exit_application();
            }));

            // As a background thread it does not by itself keep the process alive; pb.ShowDialog
            // then blocks this thread.
            t.IsBackground = true;
            t.Start();
            pb.ShowDialog();
        }


        /// <summary>
        /// Runs one clean step chosen by a (1 disk defrag, 2 disk cleaner, 4 registry defrag, 8
        /// registry cleaner), shows its result and logs it. Any other value, including 3, leaves
        /// the step name null and the logged action empty, but a is still passed to RunClean.
        /// </summary>
        private void RunClean(int a)
        {
            _refreshList = true;
            // Written by the worker thread in the switch below and read there again when the
            // result is logged.
            string action = string.Empty;
            VAIOPB pb = new VAIOPB();
            Thread t = new Thread(new ThreadStart(() =>
                {
                    string stepName = null;

                    switch (a)
                    {
                        case 1:
                            stepName = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "DiskDefragment");
                            action = "DiskDefrag";
                            break;

                        case 2:
                            stepName = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "DiskCleaner");
                            action = "DiskClean";
                            break;

                        case 4:
                            stepName = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "RegistryDefragment");
                            action = "RegistryDefrag";
                            break;

                        case 8:
                            stepName = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "RegistryCleaner");
                            action = "RegistryClean";
                            break;

                        case 3:
                            break;
                    }

                    VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Initializing") + " " + stepName);
                    Thread.Sleep(1000);

                    AuslogicOpt.AuslogicOpt auslogicOpt = new AuslogicOpt.AuslogicOpt(VCUtility.VCCommonFunc.Instance.LanguagePath);
                    auslogicOpt.RunClean(a);
                    Thread.Sleep(2000);

                    // Polls once a second, forwarding the clean percent and checking for a cancel
                    // on each pass.
                    while (!auslogicOpt.IsDoneCleaning())
                    {
                        int cleanPercent = auslogicOpt.GetCleanPercent();
                        VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", cleanPercent.ToString());

                        Thread.Sleep(1000);

                        if (pb.CancelTrigger)
                        {
                            auslogicOpt.StopCleaning();
                            while (!auslogicOpt.IsDoneCleaning())
                            {
                                Thread.Sleep(5000);
                            }
                            // Only the disk defrag step removes the LastDiskScan value when
                            // cancelled.
                            if (a == 1)
                            {
                                VCUtility.VCCommonFunc.DeleteRegistryValue("LastDiskScan");
                            }

                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                            {
                                pb.Visibility = Visibility.Hidden;
                                VAIOBox vb = new VAIOBox(stepName + " " + VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "wascanceled"), 1);
                                vb.ShowDialog();
                            }
                            ));
                            exit_application();
                        }
                    }

                    // A cancel pressed after the loop has finished skips the result box, but the
                    // step is still logged.
                    if (!pb.CancelTrigger)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                        {
                            pb.Visibility = Visibility.Hidden;

                            VAIOBox vb = new VAIOBox(auslogicOpt.GetCleanResult(), 1);
                            vb.ShowDialog();
                        }
                        ));
                    }
                    VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", "100");
                    // Defrag steps log True; other steps log the clean result with each CRLF
                    // turned into a comma, e.g. "2 files\r\n3 keys" becomes "2 files,3 keys".
                    LogItem("SystemTuneUp", action, action.Contains("Defrag") ? "True" : auslogicOpt.GetCleanResult().Replace("\r\n", ","));
                    exit_application();
                }));
            // Unlike the other task threads, this one is not marked as a background thread.
            t.Start();
            pb.ShowDialog();
        }

        /// <summary>
        /// Restores the rescue item at selectedIndex and, if that succeeds, deletes the item from
        /// the rescue list. The cancel button of the progress window is disabled for the whole run,
        /// so the restore cannot be interrupted from the window.
        /// </summary>
        private void UndoPrevious(int selectedIndex)
        {
            // This catch covers only the setup on the UI thread; exceptions inside the worker
            // thread are not caught here.
            try
            {
                _refreshList = true;
                VAIOPB pb = new VAIOPB();
                pb.disableCancelButton(true);

                Thread t = new Thread(new ThreadStart(delegate()
                {
                    AuslogicOpt.AuslogicOpt auslogicOpt = new AuslogicOpt.AuslogicOpt(VCUtility.VCCommonFunc.Instance.LanguagePath);
                    auslogicOpt.rescueItem(selectedIndex);
                    Thread.Sleep(1000);

                    // The restore is polled with IsDoneScanning every five seconds, with no time
                    // limit.
                    while (!auslogicOpt.IsDoneScanning())
                    {
                        Thread.Sleep(5000);
                    }

                    // If auslogic utility is finished and it returns 1. perform other action.
                    if (auslogicOpt.GetResult() == "1")
                    {
                        VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Restoring"));
                        VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", "100");
                        // The item is deleted only after a result of "1" and is polled with the
                        // same IsDoneScanning check before success is shown.
                        auslogicOpt.deleteRescueItem(selectedIndex);

                        Thread.Sleep(1000);
                        while (!auslogicOpt.IsDoneScanning())
                        {
                            Thread.Sleep(5000);
                        }

                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                        {
                            pb.Visibility = Visibility.Collapsed;
                            VAIOBox vb = new VAIOBox(VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Successfullyrestored"),1);
                            vb.ShowDialog();

                        }
                        ));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                        {
                            pb.Visibility = Visibility.Collapsed;
                            VAIOBox vb = new VAIOBox(VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Restoreunsucessfully"), 1);
                            vb.ShowDialog();
                        }
                        ));
                    }

                    // The cancel button is enabled again just before the process exits.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                    {
                        pb.disableCancelButton(false);
                    }));
                    exit_application();
                }));

                t.Start();
                pb.ShowDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the 14 security checks in order, offering a connect or fix prompt for each failing
        /// one, then the repair steps through RunAuslogic and finally a rescue-list refresh. The
        /// checks fill the bar to 40 percent and the repair steps fill 40 to 100; each finished
        /// check or step is recorded in the report named reportName.
        /// </summary>
        private void FixAll(string reportName)
        {
            string title = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "InitializingTest");

            VAIOPB pb;
            _refreshList = true;
            // _num must start at 0, because RunAuslogic adds one per step and uses it to place the
            // bar.
            this._num = 0;
            // Stored so that UpdateRecord_Click can find this report later.
            _reportName = reportName;
            pb = new VAIOPB(title);
            Thread t = new Thread(delegate()
            {
                // Exceptions from any part of the run are absorbed; the process still exits after
                // a two-second pause.
                try
                {
                    // Start scanning by WSC.
                    WindowsSecurityCenter.WindowsSecurityCenter wsc = new WindowsSecurityCenter.WindowsSecurityCenter();
                    wsc.SetLanguage(VCUtility.VCCommonFunc.Instance.LanguagePath, VCUtility.VCCommonFunc.Instance.CultureFolder);
                    Thread scanT;
                    // testItem is a single bit passed to the WSC calls; it doubles after each
                    // finished check, from 1 up to 8192 for the 14th.
                    int testItem = 1;
                    String testName = String.Empty;
                    String testDescription = String.Empty;
                    String testCommand = String.Empty;
                    String testArg = String.Empty;
                    int res = 0;
                    bool retry = false;

                    // i counts checks; a retry lowers i by one inside the dialog callback, so the
                    // loop's i++ runs the same check again.
                    for (int i = 1; i <= 14; i++)
                    {
                        res = 0;
                        retry = false;
                        if (pb.CancelTrigger)
                        {
                            exit_application();
                        }
                        // The check runs on its own thread so the loop below can watch
                        // CancelTrigger every 100 ms; res, testName, testDescription, testCommand
                        // and testArg are captured locals written by that thread.
                        ThreadStart tStart = delegate()
                        {
                            if (!WindowsSecurityCenter.WindowsSecurityCenter.TestItemEnum.SecurityAppliance.Equals((WindowsSecurityCenter.WindowsSecurityCenter.TestItemEnum)testItem) && !WindowsSecurityCenter.WindowsSecurityCenter.TestItemEnum.Firewall.Equals((WindowsSecurityCenter.WindowsSecurityCenter.TestItemEnum)testItem))
                            {

                                testName = wsc.GetWSCName(testItem);
                                if (!string.IsNullOrEmpty(testName))
                                {
                                    VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Checking") + " " + testName);
                                    res = wsc.GetWSCFor(testItem, ref testName, ref testDescription, ref testCommand, ref testArg);

                                    // Prolong the testing process.
                                    VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Checking") + " " + testName);
                                    Thread.Sleep(2000);
                                }
                            }
                        };
                        scanT = new Thread(tStart);

                        scanT.IsBackground = true;


                        // SecurityAppliance and Firewall are never started, so IsAlive is false,
                        // the wait below ends at once and res stays 0.
                        if (WindowsSecurityCenter.WindowsSecurityCenter.TestItemEnum.SecurityAppliance.Equals((WindowsSecurityCenter.WindowsSecurityCenter.TestItemEnum)testItem) || WindowsSecurityCenter.WindowsSecurityCenter.TestItemEnum.Firewall.Equals((WindowsSecurityCenter.WindowsSecurityCenter.TestItemEnum)testItem))
                        {
                            // Skip these test items.
                        }
                        else
                        {
                            // Check each test item.
                            scanT.Start();
                        }

                        while (scanT.IsAlive)
                        {
                            if (pb.CancelTrigger)
                            {
                                // On cancel the running check is allowed to finish through Join
                                // before the process exits.
                                scanT.Join();
                                break;
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }

                        if (pb.CancelTrigger)
                        {
                            exit_application();
                        }

                        if (res != 0)
                        {
                            int iResult = 0;
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                            {
                                // When pb.msgShow is set no box is shown, so iResult stays 0 and
                                // the check is neither retried nor treated as a cancel.
                                if (!pb.msgShow)
                                {
                                    pb.Visibility = Visibility.Hidden;
                                    VAIOBox vb = null;
                                    // A not-connected result gets a "connect" prompt. Every other
                                    // non-zero result gets a "fix" prompt naming the check.
                                    if (res == WindowsSecurityCenter.WindowsSecurityCenter.RESULT_NOT_CONNECTED)
                                    {
                                        vb = new VAIOBox(testDescription, VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "ClickConnect"), testCommand, testArg);
                                    }
                                    else
                                    {
                                        vb = new VAIOBox(testDescription, VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "ClickFix") + " " + testName, testCommand, testArg);
                                    }

                                    vb.TestItemName = testName;

                                    vb.ShowDialog();

                                    iResult = vb.GetResult();
                                    // If yes then run command.
                                    if (iResult == 1)
                                    {
                                        // A retry keeps testItem unchanged and lowers the captured
                                        // loop variable i, so the same check runs again.
                                        retry = true;
                                        i = i - 1;
                                    }
                                }
                                pb.Visibility = Visibility.Visible;
                            }));
                            // A result of 2 stops all work: CancelTrigger is set, and the check
                            // after the loop ends the process.
                            if (iResult == 2)
                            {
                                //If it is cancel, all processes will be stop.
                                VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Canceling"));
                                pb.CancelTrigger = true;
                                scanT.Join();
                                Thread.Sleep(1000);
                                break;
                            }
                        }

                        if (!string.IsNullOrEmpty(testName))
                        {
                            VCUtility.VCCommonFunc.Instance.Check_Report(testName, reportName);
                        }

                        // Set Percentage.
                        int scanPercent = System.Convert.ToInt32((decimal.Divide(2 * i, 70)) * 100);
                        // The formula 2*i/70*100 spreads the 14 checks over 0 to 40 percent: i = 1
                        // gives 2.857, rounded to 3, and i = 14 gives exactly 40.
                        VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", scanPercent.ToString());

                        // In case we asked a user to retry a particular check.
                        if (!retry)
                        {
                            testItem = testItem * 2;
                        }

                        Thread.Sleep(1000);
                    }
                    if (pb.CancelTrigger)
                    {
                        exit_application();
                    }

                    int index = 1;
                    // Check if windows defragment is running.
                    bool isDfgRunning = _acc.IsWindowDfgRunning();
                    // If Windows defrag is already running, step 1 is skipped: the loop starts at
                    // 2 and _total drops to 3, so the three remaining steps still fill 40 to 100
                    // percent.
                    if (isDfgRunning)
                    {
                        string defrag = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "WinDefragIsRunning");
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                        {
                            if (!pb.msgShow)
                            {
                                pb.Visibility = Visibility.Hidden;
                                VAIOBox vb = new VAIOBox(defrag, 1);
                                vb.ShowDialog();
                            }
                            pb.Visibility = Visibility.Visible;
                        }
                        ));
                        index = 2;
                        _total = 3;
                    }

                    // i doubles through the step codes 1, 2, 4, 8 and the loop stops at 16.
                    for (int i = index; i < 16; i *= 2)
                    {
                        string ausName = string.Empty;
                        // The lambda reads the shared loop variable i and writes ausName through
                        // ref; both hold the right values because the wait below lasts until
                        // cleanT ends, before i changes or ausName is read.
                        Thread cleanT = new Thread(new ThreadStart(() => RunAuslogic(i, ref ausName)));
                        cleanT.IsBackground = true;
                        cleanT.Start();

                        while (cleanT.IsAlive)
                        {
                            // Cancel asks a new AuslogicOpt instance to stop cleaning and repeats
                            // StopCleaning every two seconds until IsDoneCleaning reports true,
                            // then joins the step thread.
                            if (pb.CancelTrigger)
                            {
                                AuslogicOpt.AuslogicOpt auslogicOpt = new AuslogicOpt.AuslogicOpt(VCUtility.VCCommonFunc.Instance.LanguagePath);
                                auslogicOpt.StopCleaning();

                                while (!auslogicOpt.IsDoneCleaning())
                                {
                                    Thread.Sleep(2000);
                                    auslogicOpt.StopCleaning();

                                }
                                cleanT.Join();
                                break;
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }

                        if (pb.CancelTrigger)
                        {
                            break;
                        }

                        // ausName now holds the step name that RunAuslogic wrote through its ref
                        // parameter.
                        VCUtility.VCCommonFunc.Instance.Check_Report(ausName, reportName);
                    }

                    if (!pb.CancelTrigger)
                    {
                        // Skipped after a cancel; exit_application can still refresh the list
                        // because _refreshList is set.
                        GetRescueList();
                    }
                }
                catch
                {
                }
                Thread.Sleep(2000);
                exit_application();
            }
            );

            t.IsBackground = true;
            t.Start();
            pb.ShowDialog();
        }

        /// <summary>
        /// Runs one repair step for FixAll and maps its clean percent into that step's share of the
        /// 40 to 100 range of the bar. Step 1 also switches off the Windows scheduled defrag first.
        /// The step name is returned through returnString before cleaning starts, and no cancel is
        /// checked here; FixAll stops the cleaning from outside.
        /// </summary>
        private void RunAuslogic(int a, ref string returnString)
        {
            string stepName = null;
            switch (a)
            {
                case 1:
                    stepName = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "DiskDefragment");
                    _acc.toggleWinDefrag(false);
                    _num++;
                    break;
                case 2:
                    stepName = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "DiskCleaner");
                    _num++;
                    break;
                case 4:
                    stepName = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "RegistryDefragment");
                    _num++;
                    break;
                case 8:
                    stepName = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "RegistryCleaner");
                    _num++;
                    break;
                case 3:
                    break;
            }

            returnString = stepName;
            VCUtility.VCCommonFunc.SetRegistryValue("PBText", VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Initializing") + " " + stepName);
            Thread.Sleep(1000);

            AuslogicOpt.AuslogicOpt auslogicOpt = new AuslogicOpt.AuslogicOpt(VCUtility.VCCommonFunc.Instance.LanguagePath);
            auslogicOpt.RunClean(a);
            Thread.Sleep(2000);

            while (!auslogicOpt.IsDoneCleaning())
            {
                int cleanPercent = auslogicOpt.GetCleanPercent();
                // Each step gets 60 / _total percent after the 40 used by the checks, in integer
                // division: with _total 4 that is 15, so step 2 (_num 2) at 50 percent gives 40 +
                // 15 + 7 = 62; with _total 3 each step gets 20.
                int setPercent = 40 + (_num - 1) * (60 / _total) + (int)(cleanPercent / 100.0 * (60 / _total));
                VCUtility.VCCommonFunc.SetRegistryValue("PBPercent", setPercent.ToString());

                Thread.Sleep(1000);
            }
        }

        #region LogItem
        /// <summary>
        /// Forwards one entry to the shared metrics object, but only when both flags set by
        /// IsUpdateMetrics allow it; otherwise the entry is dropped.
        /// </summary>
        public static void LogItem(string area, string action, string result)
        {
            if (_sendSonyInfo && _metricsRegion)
            {
                _metrics.LogItem(area, action, result);
            }
        }
        #endregion

        #region Exit Application
        /// <summary>
        /// Refreshes the rescue list if a task changed it and sends the collected metrics; failures
        /// in these steps are absorbed so the exit is still reached.
        /// </summary>
        private void exit_application()
        {
            try
            {
                if (_refreshList)
                {
                    GetRescueList();
                }
                _metrics.UpdateMetrics();
            }
            catch
            {
            }
            // Environment.Exit ends the whole process, also when the steps above failed. Calls to
            // exit_application from worker threads therefore never return, and the code after
            // them does not run.
            System.Environment.Exit(0);
        }
        #endregion

        /// <summary>
        /// Decides whether metrics may be sent and prepares the shared metrics object. Outside the
        /// Europe region, sending stays on only when the upload-result setting equals YES; in the
        /// Europe region that setting is not read and the flag keeps its default of true.
        /// </summary>
        private void IsUpdateMetrics()
        {
            if (KeyUtilities.CommonInfor.GetRegionEnumValue() != KeyUtilities.RegionID.Europe)
            {
                VCUtility.VCOptionsSetting vc = new VCUtility.VCOptionsSetting();
                uint uploadResult;
                vc.GetSettingValue(VCUtility.VCOptionsSetting.SettingEnum.UPLOAD_RESULT, out uploadResult);
                if (uploadResult != (uint)VCUtility.VCOptionsSetting.Upload_Result_Type.YES)
                {
                    _sendSonyInfo = false;
                }
            }

            string cultureFolder = VCUtility.VCCommonFunc.Instance.CultureFolder;

            // Get attributes.
            _metricsRegion = VCUtility.VCCommonFunc.IsFeatureAvailable("Metric");
            // Initialize receives the version read from the registry, the region name and the
            // culture folder; it runs before any task can call LogItem or UpdateMetrics.
            _metrics.Initialize("VAIO Care", VCUtility.VCCommonFunc.GetRegistryValue("Version"), KeyUtilities.CommonInfor.GetRegionEnumValue().ToString(), cultureFolder);
        }

        /// <summary>
        /// Takes the first user argument, or the program path when there is none, and splits it on
        /// '+'. The part before the first '+' names the task and the next part is its value: a
        /// number for manual, clickOCC and undo, or a report name for fixAll; e.g. clickOCC+2 runs
        /// RunClean(2), the disk cleaner step.
        /// </summary>
        private void GetCommandLine()
        {
            string[] arguments = System.Environment.GetCommandLineArgs();

            string command = string.Empty;
            if (arguments.Length == 1)
            {
                // arguments[0] is the program path; it is split the same way below, and without a
                // '+' it leads straight to exit.
                command = arguments[0];
            }
            else if (arguments.Length > 1)
            {
                command = arguments[1];
            }

            if (!string.IsNullOrEmpty(command))
            {
                int commandValue = 0;

                string[] commandParts = command.Split('+');


                if (commandParts.Length > 1)
                {
                    // fixAll keeps its value as text, so it is not parsed; an empty value leaves
                    // commandValue at 0, and non-numeric text makes Convert.ToInt32 throw to the
                    // constructor's catch.
                    if (!string.IsNullOrEmpty(commandParts[1]) && !commandParts[0].Equals("fixAll"))
                    {
                        commandValue = Convert.ToInt32(commandParts[1]);
                    }

                    if (commandParts[0].Equals("manual"))
                    {
                        CheckupClick(commandValue);
                    }
                    else if (commandParts[0].Equals("clickOCC"))
                    {
                        RunClean(commandValue);
                    }
                    else if (commandParts[0].Equals("undo"))
                    {
                        UndoPrevious(commandValue);
                    }
                    else if (commandParts[0].Equals("fixAll"))
                    {
                        FixAll(commandParts[1]);
                    }
                    else if (commandParts[0].Equals("getList"))
                    {
                        GetRescueList();
                        // _refreshList is still false here, so exit_application does not fetch the
                        // list a second time.
                        exit_application();
                    }
                    else
                    {
                        // An unknown task name, a missing '+' or an empty command ends the process
                        // without running any task.
                        exit_application();
                    }
                }
                else
                {
                    exit_application();
                }
            }
            else
            {
                exit_application();
            }
        }

        /// <summary>
        /// Marks the check named title as clicked in the FixAll report: it loads the file from the
        /// report folder, looks for a check element whose Task attribute equals title, sets Clicked
        /// to 1 and saves to the same path. Nothing happens when the report file does not exist,
        /// e.g. while _reportName is still empty.
        /// </summary>
        public static void UpdateRecord_Click(string title)
        {
            string reportPath = VCUtility.VCPathManager.ReportFolderPath + _reportName;

            if (!File.Exists(reportPath))
            {   
                return;
            }

            XMLWrapper xml = new XMLWrapper();
            xml.LoadXmlFile(reportPath);

            // Backslashes are removed before the search, e.g. a title Disk\Check is searched as
            // DiskCheck.
            title = title.Replace("\\", "");
            bool bRes = xml.SearchForAttribute2((XMLWrapper)null, "check", "Task", title);
            if (bRes)
            {
                xml.UpdateAttribute("Clicked", "1");
            }
            xml.GetRoot2();
            // The file is saved whether or not a matching check was found.
            xml.SaveXml(VCUtility.VCPathManager.ReportFolderPath + _reportName);
        }
    }
}
