using System;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using KeyUtilities;
using MiteVel.VCOneClick.WindowsSecurityService;
using MiteVel.VCOneClickService;
using VCUtility;

namespace MiteVel.VCOneClick
{
    /// <summary>
    /// The status check: writes the one-click report (header, battery, battery care and one check
    /// row per Windows-security test item) to the report folder, as Report<index>.xml with the
    /// settings service's report index. Hosted as one instance for the main program.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class SystemStatusCollection : IStatusCheck
    {
        /// <summary>
        /// Results of GetCheckResult: the check wrote its report, did not end (or was cancelled),
        /// or failed.
        /// </summary>
        private const int RESULT_DONE = 1;
        private const int RESULT_NONE = 0;
        private const int RESULT_FAILED = -1;
        internal const int ISSUES_UNKNOWN = 1000;

        private static readonly TestItemEnum[] _testItems =
        {
            TestItemEnum.WINDOWS_UPDATE, TestItemEnum.RESTORE_POINT, TestItemEnum.BACKUP, TestItemEnum.PELVOVAN_UPDATE,
            TestItemEnum.DEVICE_MANAGER, TestItemEnum.INTERNET_CONNECTION, TestItemEnum.SELF_HEAL, TestItemEnum.CREATE_RDVD
        };

        /// <summary>
        /// The time of the last check.
        /// </summary>
        public static DateTime _rDate;

        public event EventHandler _SystemStatusCheckStart;
        public event EventHandler _SystemStatusCheckEnd;

        private volatile bool _running;
        private volatile bool _done;
        private volatile bool _cancel;
        private volatile int _progress;
        private volatile string _checkItem = string.Empty;
        private volatile int _result = RESULT_NONE;
        private volatile int _issues = ISSUES_UNKNOWN;

        /// <summary>
        /// Whether the main program started the check (rather than the silent run).
        /// </summary>
        public bool VCCallFlag { get; private set; }

        /// <summary>
        /// Starts the check for the main program on a worker; false when one runs.
        /// </summary>
        public bool StartCheck()
        {
            if (_running)
            {
                return false;
            }
            VCCallFlag = true;
            _running = true;
            new Thread(StartCheckInternal) { IsBackground = true }.Start();
            return true;
        }

        /// <summary>
        /// Runs the check on this thread; a silent run's message loop ends with it.
        /// </summary>
        public void StartCheckInternal()
        {
            _running = true;
            _done = _cancel = false;
            _result = RESULT_NONE;
            _issues = ISSUES_UNKNOWN;
            _SystemStatusCheckStart?.Invoke(this, EventArgs.Empty);
            try
            {
                _result = Check() ? RESULT_DONE : RESULT_NONE;
            }
            catch (Exception)
            {
                _result = RESULT_FAILED;
            }
            _running = false;
            _done = true;
            _SystemStatusCheckEnd?.Invoke(this, EventArgs.Empty);
            if (!VCCallFlag)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Writes the report; false when cancelled before the end.
        /// </summary>
        private bool Check()
        {
            _rDate = DateTime.Now;
            ReportOperation report = new ReportOperation();
            XMLWrapper xml = new XMLWrapper();
            XMLWrapper vc = null;
            report.CreateXML(ref vc, ref xml, _rDate);
            report.ConstructBatteryReport(ref vc, ref xml);
            report.ConstructBCFReport(ref vc, ref xml);
            report.ExportBatteryState();

            WindowsSecurityClient wsc = VCAgentInstance.WindowsSecurityInstance;
            wsc.SetLanguage(VCCommonFunc.Instance.LanguagePath, VCCommonFunc.Instance.CultureFolder);
            int issues = 0;
            for (int i = 0; i < _testItems.Length; i++)
            {
                if (_cancel)
                {
                    return false;
                }
                string name = string.Empty, description = string.Empty, command = string.Empty, arg = string.Empty;
                _checkItem = wsc.GetWSCName(_testItems[i]);
                int result = wsc.GetWSCFor(_testItems[i], ref name, ref description, ref command, ref arg);
                report.AddRecord_Click(vc, _testItems[i].ToString(), name, description, result.ToString(), command, arg);
                if (result != 0)
                {
                    issues++;
                }
                _progress = (i + 1) * 100 / _testItems.Length;
            }
            xml.GetRoot2();
            xml.SaveXml(VCPathManager.ReportFolderPath + "Report" + VCAgentInstance.SettingMgrInstance.GetReportIndexNumber() + ".xml");
            _issues = issues;
            return true;
        }

        public void CancelCheck()
        {
            _cancel = true;
        }

        public bool GetProgress(ref int progress, ref string checkItemName)
        {
            progress = _progress;
            checkItemName = _checkItem;
            return _running;
        }

        public bool IsRunning()
        {
            return _running;
        }

        public bool IsCheckDone()
        {
            return _done;
        }

        public int GetCheckResult()
        {
            return _result;
        }

        /// <summary>
        /// The number of Windows-security items that need attention, 1000 before a check ended.
        /// </summary>
        public int GetIssueNum()
        {
            return _issues;
        }

        public ulong GetRequiredSpace()
        {
            throw new NotSupportedException();
        }

        public void TryToCommunication()
        {
        }
    }
}
