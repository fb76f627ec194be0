/*
 * Starts the tray application. It handles the Uninstall and P1= command-line switches, matches the
 * agent service's audit-mode settings to the machine's current audit state, and opens the main
 * form only if no other copy runs in the same session. VCAgentInstance hands out three cached WCF
 * client proxies to the agent service. Each getter reopens the service, pings an existing proxy,
 * discards it after a communication failure and lazily builds a replacement, while Initialize
 * clears all three so the next access starts fresh.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using MiteVel.Notification;
using VCUtility;
using System.ServiceModel;

namespace VCsystray
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Stays NotQueried when no argument is given; only args[0] is ever examined.
            Form1.P1State SP1Condition = Form1.P1State.NotQueried;
            if (args.Length > 0)
            {
                // Case-sensitive exact match; it removes all notifications and returns before the
                // agent service is opened or any window is shown.
                if (args[0].Equals("Uninstall"))
                {
                    CRDNotification Notification = new CRDNotification();
                    Notification.RemoveAll();
                    return;
                }
                else if (args[0].Contains("P1="))
                {
                    // Takes the text after the last '='. For "P1=Valid" index is 3 and strP1 is
                    // "Valid", which lowercases to the Valid case; "P1=" alone gives an empty
                    // string and falls through to Unknown.
                    int index = args[0].LastIndexOf("=") + 1;
                    string strP1 = args[0].Substring(index, args[0].Length - index);
                    switch (strP1.ToLower())
                    {
                        case "valid":
                            SP1Condition = Form1.P1State.Valid;
                            break;
                        case "invalid":
                            SP1Condition = Form1.P1State.Invalid;
                            break;
                        default:
                            SP1Condition = Form1.P1State.Unknown;
                            break;
                    }
                }
            }

            // Opened before AuditMode and the settings proxy are used; SettingMgrInstance repeats
            // this call on each access.
            VCCommonFunc.Instance.OpenVCAgentService();

            bool bAudit = AuditMode.InAudit();

            try
            {
                if (bAudit)
                {
                    // The stored flag makes the export happen once per entry into audit mode, not
                    // on every launch while the machine stays in it.
                    if (!VCAgentInstance.SettingMgrInstance.IsAuditModeState())
                    {
                        VCAgentInstance.SettingMgrInstance.ExportVCSettingInfo();
                        VCAgentInstance.SettingMgrInstance.SetAuditModeState(true);
                    }
                }
                else
                {
                    if (VCAgentInstance.SettingMgrInstance.IsAuditModeState())
                    {
                        // Mirrors the branch above: on the first normal launch after audit mode,
                        // the exported settings are imported back and the flag is cleared.
                        VCAgentInstance.SettingMgrInstance.ImportVCSettingInfo();
                        VCAgentInstance.SettingMgrInstance.SetAuditModeState(false);
                    }
                }

                // Runs whether or not the audit state changed, after any export or import.
                VCAgentInstance.SettingMgrInstance.VerifyAndRestorePreinstallRegistry();
            }
            catch (CommunicationException)
            {
                // A failed service call drops all three cached proxies so later accesses build new
                // clients; startup then continues to the instance check.
                VCAgentInstance.Initialize();
            }
            catch (Exception ce)
            {
                // Any other error is only shown to the user, and startup still continues.
                MessageBox.Show(ce.Message);
            }

            // The process list includes this process, so the count includes this instance too; a
            // count below 2 means it is the only copy in this user session. Copies in other sessions are
            // ignored, so each session gets its own tray window.
            int copiesInSession = 0;
            int currentProcessSessionId = Process.GetCurrentProcess().SessionId;
            Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);

            foreach (Process process in processes)
            {
                if (process.SessionId.Equals(currentProcessSessionId))
                {
                    copiesInSession++;
                }
            }

            if (copiesInSession < 2)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1(SP1Condition));
            }
            else
            {
                // No message loop has been started here, so this just lets Main return and the
                // duplicate copy ends.
                Application.Exit();
            }
        }
    }

    /// <summary>
    /// Holds one lazily created proxy per agent endpoint in volatile static fields, each with its
    /// own lock object for creation.
    /// </summary>
    public class VCAgentInstance
    {
        private static volatile CommonAPIService.CommonAPIClient _commonAPIInstance = null;
        private static object _commonAPISyncRoot = new Object();

        public static CommonAPIService.CommonAPIClient CommonAPIInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_commonAPIInstance != null)
                {
                    try
                    {
                        // Pings the existing proxy. A CommunicationException makes the recovery
                        // method abort it and null the field, so the null check below creates a
                        // new client; other exception types from the ping reach the caller.
                        _commonAPIInstance.TryToCommunication();
                    }
                    catch (CommunicationException)
                    {
                        TryRecoveryCommonAPICommunication();
                    }
                }

                if (_commonAPIInstance == null)
                {
                    // Double-checked: a second thread that waited on the lock sees the proxy
                    // another thread just created instead of building its own.
                    lock (_commonAPISyncRoot)
                    {
                        if (_commonAPIInstance == null)
                        {
                            _commonAPIInstance = new CommonAPIService.CommonAPIClient();
                        }
                    }
                }
                else if (_commonAPIInstance.State == CommunicationState.Faulted || _commonAPIInstance.State == CommunicationState.Closed) //recreate proxy if connection lost.
                {
                    // Abort rather than Close, since a faulted channel cannot be closed
                    // gracefully; the replacement is assigned under the lock.
                    _commonAPIInstance.Abort();
                    lock (_commonAPISyncRoot)
                    {
                        _commonAPIInstance = new CommonAPIService.CommonAPIClient();
                    }
                }

                return _commonAPIInstance;
            }
        }

        private static volatile GalleRelService.GalleRelAgentClient _galleRelInstance = null;
        private static object _galleRelSyncRoot = new Object();

        public static GalleRelService.GalleRelAgentClient GalleRelInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_galleRelInstance != null)
                {
                    try
                    {
                        // Same ping-and-recover sequence as CommonAPIInstance, against the
                        // GalleRel endpoint.
                        _galleRelInstance.TryToCommunication();
                    }
                    catch (CommunicationException)
                    {
                        TryRecoveryIntelCommunication();
                    }
                }
                
                if (_galleRelInstance == null)
                {
                    lock (_galleRelSyncRoot)
                    {
                        if (_galleRelInstance == null)
                        {
                            _galleRelInstance = new GalleRelService.GalleRelAgentClient();
                        }
                    }
                }
                else if (_galleRelInstance.State == CommunicationState.Faulted || _galleRelInstance.State == CommunicationState.Closed) //recreate proxy if connection lost.
                {
                    _galleRelInstance.Abort();
                    lock (_galleRelSyncRoot)
                    {
                        _galleRelInstance = new GalleRelService.GalleRelAgentClient();
                    }
                }

                return _galleRelInstance;
            }
        }

        private static volatile VCSettingMgrService.VCSettingMgrClient _settingMgrInstance = null;
        private static object _settingMgrSyncRoot = new Object();

        public static VCSettingMgrService.VCSettingMgrClient SettingMgrInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_settingMgrInstance != null)
                {
                    try
                    {
                        // Same sequence again; Main reaches this getter first, so a dead settings
                        // connection is discovered here at startup.
                        _settingMgrInstance.TryToCommunication();
                    }
                    catch (CommunicationException)
                    {
                        TryRecoverySettingMgrCommunication();
                    }
                }
                
                if (_settingMgrInstance == null)
                {
                    lock (_settingMgrSyncRoot)
                    {
                        if (_settingMgrInstance == null)
                        {
                            _settingMgrInstance = new VCSettingMgrService.VCSettingMgrClient();
                        }
                    }
                }
                else if (_settingMgrInstance.State == CommunicationState.Faulted || _settingMgrInstance.State == CommunicationState.Closed) //recreate proxy if connection lost.
                {
                    _settingMgrInstance.Abort();
                    lock (_settingMgrSyncRoot)
                    {
                        _settingMgrInstance = new VCSettingMgrService.VCSettingMgrClient();
                    }
                }

                return _settingMgrInstance;
            }
        }

        public static void TryRecoveryCommonAPICommunication()
        {
            // With a live proxy, only that proxy is aborted and dropped. With none, the service is
            // reopened and Initialize clears all three proxies, not just this one.
            if (_commonAPIInstance != null)
            {
                _commonAPIInstance.Abort();
                _commonAPIInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }

        public static void TryRecoveryIntelCommunication()
        {
            // Same two-way rule as TryRecoveryCommonAPICommunication, for the GalleRel proxy.
            if (_galleRelInstance != null)
            {
                _galleRelInstance.Abort();
                _galleRelInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }

        public static void TryRecoverySettingMgrCommunication()
        {
            if (_settingMgrInstance != null)
            {
                _settingMgrInstance.Abort();
                _settingMgrInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }

        public static void Initialize()
        {
            // Only clears the references, without Abort or Close; each getter then creates a new
            // client on its next access.
            _commonAPIInstance = null;
            _galleRelInstance = null;
            _settingMgrInstance = null;
        }
    }
}
