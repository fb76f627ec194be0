/*
 * Runs one Auslogics optimizer job chosen on the command line and reports its outcome as a small
 * XML document written to AuslogicResult.xml. Load starts the job: a scan, a scan followed by
 * cleaning, or a rescue-center list, restore or delete. Scans are polled once a second by timers,
 * with timer3 waiting for the scan before a clean and timer1 waiting for the final result, while
 * the rescue-center modes finish inside Load. A cancelAuslogics.dat file, checked on each polling
 * tick, stops the work, and the file access runs with WOW64 file-system redirection turned off.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System;
using System.IO;
namespace RunAuslogics {
    public partial class Form1 : Form {
        /// <summary>
        /// OldValue receives the prior redirection state, and that same value must be handed back
        /// to the revert call below, so the two calls are paired around each file access.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Winapi)]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        [DllImport("Kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Winapi)]
        public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);



        /// <summary>
        /// acc is used here only to ask IsWow64, which decides whether the redirection calls are
        /// made.
        /// </summary>
        AccFunctions acc = new AccFunctions();
        public Form1() {
            InitializeComponent();
            // Together with the designer's minimized window state and hidden taskbar button, this
            // keeps the tool running without any visible window.
            this.Visible = false;
        }

        private void timer1_Tick(object sender, EventArgs e) {
            // A cancel request stops both phases but does not exit here; the tick still goes on to
            // the done check, so a result is written once the SDK reports it is done.
            if (CancelTask()) {
                aSDK.StopScanning();
                aSDK.StopCleaning();
            }

            // ScanClean is set only by mode 1, where timer3 enables timer1 after the scan, so in
            // that case this waits for cleaning rather than scanning.
            if (ScanClean) {                
                if (aSDK.IsDoneCleaning()) {
                    string result = "";
                    int resultnum = 0;
                    // Stopped before the result is written so that no later tick builds and writes
                    // it again.
                    timer1.Enabled = false;
                    result += "<auslogics>";
                    result += "<getresult>" + aSDK.GetResult(ref resultnum) + "</getresult>";
                    // The clean result carries no count, list name or value, unlike the scan-only
                    // result below.
                    result += "<cleanresult>" + aSDK.cleanResult + "</cleanresult>";

                    result += "</auslogics>";
                    // SendData returns false only when the old result file cannot be deleted, so
                    // this loops until that delete succeeds.
                    while (!SendData(result)) 
                        ;
                    Application.Exit();
                }
            }
            else {
                if (aSDK.IsDoneScanning()) {
                    string result = "";
                    int resultnum = 0;
                    timer1.Enabled = false;
                    result += "<auslogics>";
                    result += "<getresult>" + aSDK.GetResult(ref resultnum) + "</getresult>";
                    result += "<getresultnum>" + resultnum.ToString() + "</getresultnum>";
                    // If the SDK throws for the list name or value, an empty name or 0 is written
                    // instead, so the XML still holds all four elements.
                    try { result += "<getlistname>" + aSDK.GetListName() + "</getlistname>"; } catch { result += "<getlistname></getlistname>"; };
                    try { result += "<getlistvalue>" + aSDK.GetListValue().ToString() + "</getlistvalue>"; } catch { result += "<getlistvalue>0</getlistvalue>"; };
                    result += "</auslogics>";
                            
                    while (!SendData(result)) 
                        ;
                    Application.Exit();
                }
            }
        }
        /// <summary>
        /// Win7の64bit対応
        /// </summary>
        private bool CancelTask() {
            // Returns true only when the cancel file existed and was deleted; a failed delete
            // counts as no cancel, and since the file remains, the request is seen again on the
            // next tick.
            bool ret = false;
            IntPtr OldValue = new IntPtr(0);
            if (acc.IsWow64()) {
                Wow64DisableWow64FsRedirection(ref OldValue);
            }
            // A relative path, resolved against the process's current directory.
            string filename = "cancelAuslogics.dat";
            try {
                if (File.Exists(filename)) {
                    File.Delete(filename);
                    ret = true;
                }
            } catch (Exception) {
                ret = false;
            }
            if (acc.IsWow64()) {
                Wow64RevertWow64FsRedirection(OldValue);
            }
            return ret;
        }
        /// <summary>
        /// Win7の64bit対応
        /// </summary>
        private bool SendData(string data) {
            IntPtr OldValue = new IntPtr(0);
            if (acc.IsWow64()) {
                Wow64DisableWow64FsRedirection(ref OldValue);
            }
            const string resultPath = "AuslogicResult.xml";
            try {
                if (File.Exists(resultPath))
                    File.Delete(resultPath);
            } catch (Exception) {
                // Returning false makes the caller try again, with redirection restored first.
                if (acc.IsWow64()) {
                    Wow64RevertWow64FsRedirection(OldValue);
                }
                return false;
            }
            // false means overwrite, so each call leaves only the newest result in the file.
            StreamWriter file = new StreamWriter(resultPath, false);
            file.Write(data);
            file.Close();
            if (acc.IsWow64()) {
                Wow64RevertWow64FsRedirection(OldValue);
            }
            return true;
        }

        private void timer2_Tick(object sender, EventArgs e) {
            timer2.Enabled = false;
        }

        private void timer3_Tick(object sender, EventArgs e) {
            // Unlike timer1, a cancel during the scan phase of mode 1 exits at once and writes no
            // result file.
            if (CancelTask()) {
                aSDK.StopScanning();
                aSDK.StopCleaning();
                Application.Exit();
                return;
            }

            if (aSDK.IsDoneScanning()) {
                // timer3 is stopped before RunClean so cleaning is started only once; timer1 then
                // polls IsDoneCleaning because ScanClean is true.
                timer3.Enabled = false;
                aSDK.RunClean();
                timer1.Enabled = true;

            }
        }
        bool ScanClean = false;
        AuslogicsOpt aSDK;
        private void Form1_Load(object sender, EventArgs e) {
            // Element 0 is the executable path, so a length of 3 means exactly two arguments: a
            // mode and a value.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length != 3) {
                // Deferred until Load has returned: a form closed inside Load cannot be shown.
                BeginInvoke(new MethodInvoker(Application.Exit));
                return;
            }
            aSDK = new AuslogicsOpt();
            // For example, arguments 1 2 scan with mode 2 and then clean, 2 with an empty value
            // lists rescue-center items, and 3 5 deletes item 5.
            switch (args[1]) {
                case "0":
                    int scanMode0 = Convert.ToInt32(args[2]);
                    timer1.Enabled = true;
                    aSDK.RunScan(scanMode0);
                    break;
                case "1":
                    ScanClean = true;
                    int scanMode1 = Convert.ToInt32(args[2]);
                    aSDK.RunScan(scanMode1);
                    timer3.Enabled = true;
                    break;
                case "2":
                    if (args[2] == "") {
                        // Populate refreshes the rescue-center items before the list is read.
                        Auslogics.SDK.Instance.RescueCenter.Items.Populate();
                        string result = "";
                        result += "<auslogics>";
                        Auslogics.RescueCenterItems items = aSDK.getRestoreList();
                        for (int i = 0; i < items.Count; i++) {
                            result += "<list>";
                            result += "<date>" + items.Get(i).Created.ToString() + "</date>";
                            // Only the description is free text, so only it is XML-escaped; the
                            // other fields are a date and numbers.
                            result += "<desc>" + System.Security.SecurityElement.Escape(items.Get(i).Description.ToString()) + "</desc>";
                            result += "<size>" + items.Get(i).FileSize.ToString() + "</size>";
                            result += "<changes>" + items.Get(i).Changes.ToString() + "</changes>";
                            result += "</list>";
                        }
                        result += "</auslogics>";
                        while (!SendData(result)) ;
                    } else {
                        Auslogics.SDK.Instance.RescueCenter.Items.Populate();
                        Auslogics.RescueCenterItems items = aSDK.getRestoreList();
                        string result = "";
                        result += "<auslogics>";
                        // args[2] is taken as the index of the item to restore, and Restore's
                        // result is written as 1 or 0.
                        if (items.Restore(Convert.ToInt32(args[2]))) {
                            result += "<getresult>1</getresult>";
                        }
                        else {
                            result += "<getresult>0</getresult>";
                        }
                        result += "</auslogics>";
                        while (!SendData(result)) ;
                    }
                    // Modes 2 and 3 finish inside Load and close the form as soon as Load returns.
                    BeginInvoke(new MethodInvoker(Close));
                    break;
                case "3":
                    Auslogics.SDK.Instance.RescueCenter.Items.Populate();
                    Auslogics.RescueCenterItems itemsd = aSDK.getRestoreList();
                    string result2 = "";
                    result2 += "<auslogics>";
                    // Same shape as the restore case, but the item at that index is deleted.
                    if (itemsd.Delete(Convert.ToInt32(args[2]))) {
                        result2 += "<getresult>1</getresult>";
                    } else {
                        result2 += "<getresult>0</getresult>";
                    }                    
                    result2 += "</auslogics>";
                    while (!SendData(result2)) ;
                    BeginInvoke(new MethodInvoker(Close));
                    break;
            }
        }
    }
}
