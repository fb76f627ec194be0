/*
 * Runs one automatic system status check in the background, shows tray notifications around it,
 * and hosts the status collector as a service until the main application has exited. Main lets
 * only one copy continue, opens the agent service and the service host, then sets a named event.
 * Initialize and the collector's IsRunning decide the shared _isAutoState flag. Only when that
 * flag stays true is the check started on a background thread while the message loop runs. The two
 * event handlers read the same flag and the collector's VCCallFlag to choose between notifying the
 * user and leaving the message loop.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.ServiceModel;
using KeyUtilities;
using System.Windows.Forms;
using VCUtility;
using System.Security.Principal;

namespace MiteVel.VCOneClick
{
	/// <summary>
	/// this module is the main entry point of the one-click program
	/// </summary>
	internal class Program
    {
        private static AccFunction _accFunction = new AccFunction();
        private const string VCMAIN_NAME = "MiteVelMain";
        private const string REGISTRYVALUE_OCCAUTORUN = "AutoRunOCC";
        private const string REGISTRYVALUE_EULA = "Eula";
        /// <summary>
        /// Shared by Main, Initialize and both event handlers; it starts true and is only ever
        /// cleared, by the manual switch or a failed precondition.
        /// </summary>
        private static bool _isAutoState = true;

        private static NotifyIconMgr notifyIconMgr = new NotifyIconMgr();
        /// <summary>
        /// The same instance is hosted as the service object and raises the check start and end
        /// events handled here.
        /// </summary>
        private static SystemStatusCollection statusCollect = new SystemStatusCollection();

        [STAThread]
        static void Main(string[] args)
        {
            // The count includes this process, so a value of 2 or more means another copy with the
            // same process name is already running.
            int processnum = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length;
            if (processnum > 1)
            {
                // The event is set on this path too, so it is signalled whether this copy exits
                // here or continues below.
                SetServiceStartSignal();
                Environment.Exit(0);
            }

            VCCommonFunc.Instance.OpenVCAgentService();

            // Passing an instance makes the host serve that single object, so calls through the
            // service reach the collector whose events are subscribed below.
            ServiceHost host = new ServiceHost(statusCollect);
            host.Open();

            // Set only after host.Open returns, so the event is not signalled before the host is
            // listening.
            SetServiceStartSignal();

            if (!Initialize())
            {
                _isAutoState = false;
            }

            // A check already in progress also suppresses the automatic run, even when Initialize
            // succeeded.
            if (statusCollect.IsRunning())
            {
                _isAutoState = false;
            }

            // Handlers are attached regardless of the flag; each one checks _isAutoState itself
            // before acting.
            statusCollect._SystemStatusCheckEnd += new EventHandler(statusCollect_SystemStatusCheckEnd);

            statusCollect._SystemStatusCheckStart += new EventHandler(statusCollect_SystemStatusCheckStart);

            bool isAutoStateIn = _isAutoState;
            if (_isAutoState)
            {
                // A background thread does not keep the process alive, and running the check off
                // this thread leaves it free to pump messages for the notifications.
                Thread thread = new Thread(new ThreadStart(()=>{ statusCollect.StartCheckInternal(); }));
                thread.IsBackground = true;
                thread.Start();
                // Runs without a form until Application.Exit is called; in this file that happens
                // only in the check-end handler when VCCallFlag is set.
                Application.Run();
                if (isAutoStateIn)
                {
                    // Formats the collector's static run time as year/month/day
                    // hour:minute:second, padding each part after the year to two digits on a
                    // 24-hour clock.
                    string rDateS = string.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}",
                        SystemStatusCollection._rDate.Year,
                        SystemStatusCollection._rDate.Month,
                        SystemStatusCollection._rDate.Day,
                        SystemStatusCollection._rDate.Hour,
                        SystemStatusCollection._rDate.Minute,
                        SystemStatusCollection._rDate.Second);
                    VCAgentInstance.SettingMgrInstance.SetLastOneClickRun(rDateS);
                    _accFunction.LogItem("VCOneClick", "Silent", "Run");
                }
            }
            // The host stays open until every main-application process has exited. Each is polled:
            // under Mono, WaitForExit on a process this one did not start returns at once.
            Process[] mainProcesses = Process.GetProcessesByName(VCMAIN_NAME);
            foreach (Process p in mainProcesses)
            {
                while (!p.HasExited)
                {
                    Thread.Sleep(500);
                }
            }
            host.Close();
        }

        private static void statusCollect_SystemStatusCheckStart(object sender, EventArgs e)
        {
            if (_isAutoState && !statusCollect.VCCallFlag)
            {
                notifyIconMgr.OCCStartNotify();
            }
        }

        private static void statusCollect_SystemStatusCheckEnd(object sender, EventArgs e)
        {
            if (_isAutoState && !statusCollect.VCCallFlag)
            {                
                int issueNum = statusCollect.GetIssueNum();
                int checkResult = statusCollect.GetCheckResult();
                // A notification appears only for a positive check result and a known issue count.
                if (checkResult > 0 && issueNum != SystemStatusCollection.ISSUES_UNKNOWN)
                {
                    notifyIconMgr.OCCEndNotify(issueNum, checkResult);
                }
            } else if (_isAutoState && statusCollect.VCCallFlag) {
                // For a VC-flagged automatic run nothing is shown; the message loop is ended
                // instead, so Main can record the run and wait for the main application.
                Application.Exit();
            }
        }
 
        private static void SetServiceStartSignal()
        {
            SimpleEventSync.SetEvent(@"Global\VCOneClickStateEvent");
        }

        /// <summary>
        /// VC・eカウンタの初期処理
        /// </summary>
        /// <returns></returns>
        private static bool Initialize()
        {
			bool ret = true;

            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1 && args[1] == "/manual")
            {
                //Confirmが出ない場合 強制手動
                _isAutoState = false;
            }

            // A missing value is treated as "0", which fails the EULA check below.
            string eulaValue = VCCommonFunc.GetRegistryValue(REGISTRYVALUE_EULA) ?? "0";
            bool isRunAudit = AuditMode.InAudit();

            if (VCCommonFunc.IsFeatureAvailable(VCCommonData.SonyEULA))
            {
                //The EULA state has to be checked here, because no logo is shown during the initial run through the EULA
                if (!isRunAudit && eulaValue.Equals("0"))
                {
                    ret = false;
                }
                
            }

            if (_isAutoState)
            {
                // Audit mode stops an automatic run here, before the process and battery checks.
                if (isRunAudit)
                {
                    ret = false;
                    return ret;
                }

                if (VCAgentInstance.CommonAPIInstance.IsProcessExist("mitevelmain"))
                {
                    ret = false;
                }
                // Any failure so far returns before the battery is read or the dialog is shown.
                if (!ret)
                    return ret;

                //Check Battery Health
                AccFunction.SYSTEM_POWER_STATUS sps = new AccFunction.SYSTEM_POWER_STATUS();
                AccFunction.GetSystemPowerStatus(ref sps);
                //Battery exist
                if (sps.BatteryFlag != 128 && sps.BatteryFlag != 255)
                {
                    // A charge below 50 percent fails, as does the value 255; for example, 49
                    // fails and 50 passes.
                    if (sps.BatteryLifePercent < 50  || sps.BatteryLifePercent == 255)
                    {
                        ret = false;
                        return ret;
                    }
                }
            }

            //Check Registry
            if (_isAutoState)
            {
                // Reached only when every earlier check passed. The dialog appears when the
                // auto-run value is not "1", and any dialog result other than 1 fails.
                if (VCCommonFunc.GetRegistryValue(REGISTRYVALUE_OCCAUTORUN) != "1")
                {
                    FormReminder mform = new FormReminder();
                    mform.ShowDialog();
                    
                    if (mform.result != 1)
                    {
                        ret = false;
                    }
                }
            }

			return ret;
        }
	}
}
