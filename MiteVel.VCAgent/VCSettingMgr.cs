/*
 * Stores and reads the agent's settings in the local machine registry for clients of a per-session
 * WCF service, so each client session gets its own instance. Most members are thin string getters
 * and setters that pass a named value to VCUtility.VCCommonFunc.GetRegistryValue or
 * SetRegistryValue; flags are stored as "Audit"/"Normal" or "1"/"0", and times as "year/MM/dd
 * HH:mm:ss" strings. Numeric options take a separate path: the constructor fills m_ValueList,
 * which maps each SettingEnum to a value name and a default, and GetDefaultSettingValue reads it
 * with raw advapi32 calls while SetUserSettingValue writes DWORDs. ExportVCSettingInfo saves the
 * product key to a .reg file with Regedit, and ImportVCSettingInfo clears the key, re-imports that
 * file and then calls VerifyAndRestorePreinstallRegistry to refill missing base values. Other
 * members run schtasks.exe, ask a native library for the next task run time, and find or create a
 * machine GUID.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using VCUtility;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using VCsystray.VCSettingMgrService;

namespace MiteVel.VCAgent
{
    /// <summary>
    /// Service Interface ( class )
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    internal class VCSettingMgr : IVCSettingMgr
    {
        /// <summary>
        /// External API Declaration
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, out uint lpData, ref uint lpcbData);
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegSetValueEx(IntPtr keyBase,string valueName, int reserved, int type, out uint data, int rawDataLength);
        /// <summary>
        /// RegOpenKeyEx takes the predefined root as a UIntPtr, so the HKEY_LOCAL_MACHINE field can
        /// be passed directly; the handle it returns must later be released with RegCloseKey.
        /// </summary>
        [DllImport("Advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegOpenKeyEx(UIntPtr hKey,string lpSubKey,uint ulOptions,int samDesired,out IntPtr phkResult);
        [DllImport("Advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegCloseKey (IntPtr hKey);
        [DllImport("Advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int  RegCreateKeyEx(UIntPtr hKey, string lpSubKey, int Reserved, string lpClass,int dwOptions,int samDesired, ref SECURITY_ATTRIBUTES lpSecurityAttributes,out IntPtr phkResult,ref IntPtr lpdwDisposition);
        /// <summary>
        /// Returns an OLE Automation date as a double; NextOCCSilentRunTime treats -1 as "no next
        /// run time".
        /// </summary>
        [DllImport("TaskScheduler.dll")]
        private static extern double GetTaskNextRunTime();
   
        /// <summary>
        /// Value names used under the product key by the VCCommonFunc helpers; SysMode holds one of
        /// the two strings below.
        /// </summary>
        const string REGISTRYVALUE_SYSMODE = "SysMode";
        const string SYSMODE_AUDIT = "Audit";
        const string SYSMODE_NORMAL = "Normal";
        /// <summary>
        /// Eula holds "1" or "0"; the same two strings are reused for the second EULA flag.
        /// </summary>
        const string REGISTRYVALUE_EULA = "Eula";
        const string EULA_ACCEPTED = "1";
        const string EULA_UNACCEPTED = "0";
        /// <summary>
        /// Holds a timestamp written by SetLastAdvisorsCheckTime and parsed back by
        /// GetLastAdvisorsCheckTime.
        /// </summary>
        const string REGISTRYVALUE_LASTADVISORSCHECK = "LastCheckForSonyAdvisorsUpdate";

        /// <summary>
        /// Holds a timestamp in the same text format, written by SetFirstBootTime.
        /// </summary>
        const string REGISTRYVALUE_FIRSTBOOTTIME = "FirstBoot";
        /// <summary>
        /// Read by GetMiteVelVersion; VerifyAndRestorePreinstallRegistry fills it from a text file
        /// when it is missing.
        /// </summary>
        const string REGISTRYVALUE_VERSION = "Version";

        // First launch VC
        const string REGISTRYVALUE_FIRSTLAUNCHVC = "FirstLaunchVC";
        //Log Folder Name
        const string REGISTRYVALUE_REPORTNUMBER = "ReportNumber";
        //logging level value
        const string REGISTRYVALUE_LOGGINGLEVEL = "LoggingLevel";
        /// <summary>
        /// The next names back plain string setters and getters; the setters skip null but store
        /// empty strings as they are.
        /// </summary>
        const string REGISTRYVALUE_PROGRESSBAR_TEXT = "PBText";
        const string REGISTRYVALUE_PROGRESSBAR_PERCENT = "PBPercent";
        /// <summary>
        /// ClearVCSettingInfo keeps this value, and VerifyAndRestorePreinstallRegistry writes a
        /// fixed default when it is absent.
        /// </summary>
        const string REGISTRYVALUE_MITEVEL = "MiteVel";
        const string REGISTRYVALUE_CHECKBOX_KEY = "IntelligentURL";
        const string REGISTRYVALUE_HDDREPORT_NUM = "HDDReportNumber";
        const string REGISTRYVALUE_SEAGATE_EULA = "EulaSeagate";
        const string REGISTRYVALUE_DEFRAGSTATUS = "defragStatus";
        const string REGISTRYVALUE_UPDATENOW = "UploadNow";
        const string REGISTRYVALUE_POPUPDATE = "PopupDate";
        const string REGISTRYVALUE_POPUPSTATUS = "PopupStatus";
        const string REGISTRYVALUE_DISABLEMETRICS = "DisableMetrics";
        const string REGISTRYVALUE_INTELPERFLASTCOLLECTED = "IntelPerfLastCollected";
        const string REGISTRYVALUE_INTELDATALASTCOLLECTED = "IntelDataLastCollected";
        const string REGISTRYVALUE_RETRYMETRICS = "RetryMetrics";
        const string REGISTRYVALUE_BOOTNUM = "BOOTNUM";
        const string REGISTRYVALUE_LASTRUNSELFHEAL = "LastRunSelfheal";
        const string REGISTRYVALUE_LASTGETTOPICXML = "LastGetTopicXml";
        const string REGISTRYVALUE_LASTONECLICKRUN = "LastOneClickRun";
        const string REGISTRYVALUE_OCCINFO_1 = "OCCinfo_1";
        const string REGISTRYVALUE_OCCINFO_2 = "OCCinfo_2";
        const string REGISTRYVALUE_AUTORUN_OCC = "AutoRunOCC";
        /// <summary>
        /// Second place GetGUID looks for a GUID, and the key it creates when none is found
        /// anywhere.
        /// </summary>
        const string REGISTRY_METRICS   = @"SOFTWARE\Sony Corporation\Metrics";
        /// <summary>
        /// Key under HKLM that holds the numeric option values listed in m_ValueList.
        /// </summary>
        const string OPTION_REG_PATH    = VCUtility.VCOptionsSetting.OptionsRegistryKey;

        /// <summary>
        /// Access masks for RegOpenKeyEx: query-value rights combined with the flag that opens the
        /// 64-bit registry view even from a 32-bit process.
        /// </summary>
        const int KEY_QUERY = 0x0001;
        const int KEY_WOW64_64KEY = 0x0100;
        const int KEY_SET_VALUE = 0x0002;
        const int REG_OPTION_BACKUP_RESTORE = 0;
        /// <summary>
        /// Compared against both the uint and int results of the native registry calls; zero means
        /// success.
        /// </summary>
        const long ERROR_SUCCESS = 0;


        /// <summary>
        /// Pairs a registry value name with the default GetDefaultSettingValue returns when the
        /// stored value can't be read.
        /// </summary>
        struct tagDefaultValue
        {
            private string m_strName;
            private uint m_DefaultValue;

            public string strRegName
            {
                get { return m_strName;}
                set { m_strName = value;}
            }
            public uint uiRegValue
            {
                get { return m_DefaultValue; }
                set { m_DefaultValue = value; }
            }
            public tagDefaultValue(string strValue, uint uValue)
            {
                m_strName = strValue;
                m_DefaultValue = uValue;
            }
        };

        /// <summary>
        /// Layout needed only by the RegCreateKeyEx declaration.
        /// </summary>
        private struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public int lpSecurityDescriptor;
            public int bInheritHandle;
        }


        //EXPORT ALL REG FILE NAME(OCC BACK UP FILE NAME)
        private const string EXPORT_REGDATA_FILENAME    = "RegData.reg";

        /// <summary>
        /// Built once per instance by the constructor; an index with a SettingEnum that isn't in
        /// the table throws, which the two setting methods catch.
        /// </summary>
        Dictionary<SettingEnum, tagDefaultValue> m_ValueList = new Dictionary<SettingEnum, tagDefaultValue>();
        /// <summary>
        /// Predefined HKEY_LOCAL_MACHINE handle value, passed to RegOpenKeyEx.
        /// </summary>
        UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);

        /// <summary>
        /// Fills the option table before any call can use it, so each session has a complete table.
        /// </summary>
        public VCSettingMgr()
        {
            InitSettingListValue();
        }

        /// <summary>
        /// SetAuditModeState
        /// </summary>
        public void SetAuditModeState(bool bIsAudit)
        {
            // true stores "Audit", false stores "Normal"; IsAuditModeState reads it back.
            string sysMode = (bIsAudit) ? SYSMODE_AUDIT : SYSMODE_NORMAL;

            VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_SYSMODE, sysMode);
        }



        /// <summary>
        /// IsAuditModeState
        /// </summary>
        public bool IsAuditModeState()
        {
            bool retValue = false;

            try
            {
                // A missing or empty value counts as normal mode.
                string val = VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_SYSMODE);

                // The comparison ignores case, so "audit" or "AUDIT" also returns true; any other
                // text returns false.
                if (!string.IsNullOrEmpty(val) && val.Equals(SYSMODE_AUDIT, StringComparison.CurrentCultureIgnoreCase))
                {
                    retValue = true;
                }
            }
            catch (NullReferenceException)
            {
                retValue = false;
            }
            catch (ArgumentException)
            {
                retValue = false;
            }

            return retValue;

        }



        /// <summary>
        /// SetEulaAcceptedState
        /// </summary>
        public void SetEulaAcceptedState(bool bIsAccepted)
        {
            // Stores "1" for accepted and "0" otherwise.
            string eula = (bIsAccepted) ? EULA_ACCEPTED : EULA_UNACCEPTED;

            VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_EULA, eula);
        }



        /// <summary>
        /// IsEulaAccepted
        /// </summary>
        public bool IsEulaAccepted()
        {
            bool retValue = false;

            try
            {
                string val = VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_EULA);

                // Only a value equal to "1" counts as accepted; "0", empty, missing or any other
                // text gives false, and the listed exceptions also give false.
                if (!string.IsNullOrEmpty(val) && val.Equals(EULA_ACCEPTED, StringComparison.CurrentCultureIgnoreCase))
                {
                    retValue = true;
                }
            }
            catch (NullReferenceException)
            {
                retValue = false;
            }
            catch (ArgumentException)
            {
                retValue = false;
            }

            return retValue;
        }



        /// <summary>
        /// SetLastAdvisorsCheckTime
        /// </summary>
        public void SetLastAdvisorsCheckTime(DateTime dateTime)
        {
            try
            {

                // Builds year/MM/dd HH:mm:ss with a 24-hour clock and zero-padded fields, e.g.
                // month 3, hour 7 and minute 5 become "03", "07" and "05"; the getter parses this
                // layout.
                string dateString = string.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", dateTime.Year, dateTime.Month
                                                , dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);

                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_LASTADVISORSCHECK, dateString);
            }
            catch (ArgumentException)
            {
            }
            catch (FormatException)
            {
            } 
        }



        /// <summary>
        /// GetLastAdvisorsCheckTime
        /// </summary>
        public bool GetLastAdvisorsCheckTime(out DateTime dateTime)
        {
            bool retValue = true;

            // Default handed back when nothing is stored: seven days before now. A missing or
            // empty value keeps this default and still returns true; only a string that fails to
            // parse returns false.
            dateTime = DateTime.Now.AddDays(-7);

            string val = VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_LASTADVISORSCHECK);

            if (!string.IsNullOrEmpty(val))
            {
                try
                {
                    // Parsing with the en-US culture makes the result independent of the machine's
                    // culture settings for the year/month/day layout written above.
                    dateTime = DateTime.Parse(val, new CultureInfo("en-US"));
                }
                catch (ArgumentNullException)
                {
                    retValue = false;
                }
                catch (FormatException)
                {
                    retValue = false;
                }
            }

            return retValue;
        }



        /// <summary>
        /// SetFirstBootTime
        /// </summary>
        public void SetFirstBootTime(DateTime dateTime)
        {
            try
            {
                // Same layout as SetLastAdvisorsCheckTime, so GetFirstBootTime can parse it back
                // with the same culture.
                string dateString = string.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", dateTime.Year, dateTime.Month
                                                , dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);

                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_FIRSTBOOTTIME, dateString);
            }
            catch
            { 
            }
        }



        /// <summary>
        /// GetFirstBootTime
        /// </summary>
        public bool GetFirstBootTime(out DateTime dateTime)
        {
            bool retValue = false;

            // Unlike GetLastAdvisorsCheckTime, this returns true only when a stored string parses;
            // otherwise the caller gets the current time and false.
            dateTime = DateTime.Now;

            string val = VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_FIRSTBOOTTIME);

            if (!string.IsNullOrEmpty(val))
            {
                try
                {
                    dateTime = DateTime.Parse(val, new CultureInfo("en-US"));
                    retValue = true;
                }
                catch (ArgumentNullException)
                {
                    retValue = false;
                }
                catch (FormatException)
                {
                    retValue = false;
                }
            }

            return retValue;
        }

        /// <summary>
        /// get the VAIO Care version
        /// </summary>
        public bool GetMiteVelVersion(out string version)
        {
            bool retValue = false;

            // The stored string is handed back even when empty; the bool only tells whether it had
            // content.
            version = VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_VERSION);
            if (!string.IsNullOrEmpty(version))
            {
                retValue = true;
            }

            return retValue;
        }

        public bool IsFirstCallMe()
        {
            bool retValue = false;

            // Test-and-set: the first call that finds the value missing or empty returns true and
            // writes "1", so later calls return false.
            if ( string.IsNullOrEmpty(VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_FIRSTLAUNCHVC)) )
            {
                retValue = true;
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_FIRSTLAUNCHVC, "1");
            }

            return retValue;
        }

        /// <summary>
        /// get the Report Number
        /// </summary>
        public string GetReportIndexNumber()
        {
            // A missing or empty report number is reported as "1".
            string retValue = VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_REPORTNUMBER);
            if (string.IsNullOrEmpty(retValue))
            {
                retValue = "1";
            }
            return retValue;
        }

        /// <summary>
        /// Set the Report Number
        /// </summary>
        public void SetReportIndexNumber(string indexNumber)
        {
            // null or empty input is stored as "1", matching the getter's default.
            if (string.IsNullOrEmpty(indexNumber))
            {
                indexNumber = "1";
            }
            VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_REPORTNUMBER, indexNumber);
            return;
        }
        /// <summary>
        /// Get the Logging Level
        /// </summary>
        public string GetLoggingLevel()
        {
            // Returns the raw stored string, which may be null or empty when nothing is set.
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_LOGGINGLEVEL);
        }

        /// <summary>
        /// Set the Progress Bar Text
        /// </summary>
        public void SetProgressBarText(string text)
        {
            // null is ignored, while an empty string is written and clears the stored text.
            if (text != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_PROGRESSBAR_TEXT, text);
            }
        }

        /// <summary>
        /// Set the Progress Bar Percent
        /// </summary>
        public void SetProgressBarPercent(string percent)
        {
            // Stored as text; no check is made that the string is a number.
            if (percent != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_PROGRESSBAR_PERCENT, percent);
            }
        }

        /// <summary>
        /// get the Progress Bar Text
        /// </summary>
        public string GetProgressBarText()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_PROGRESSBAR_TEXT);
        }

        /// <summary>
        /// get the Progress Bar Percent
        /// </summary>
        public string GetProgressBarPercent()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_PROGRESSBAR_PERCENT);
        }

        /// <summary>
        /// Set the VAIO Care value
        /// </summary>
        public void SetMiteVelValue(string strValue)
        {
            // null is ignored; any other string, empty included, replaces the stored value.
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_MITEVEL, strValue);
            }
        }

        /// <summary>
        /// get the VAIO Care value
        /// </summary>
        public string GetMiteVelValue()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_MITEVEL);
        }

        /// <summary>
        /// Set the URL value
        /// </summary>
        public void SetIntelligentURL(string strValue)
        {
            // Same null rule as the other string setters.
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_CHECKBOX_KEY, strValue);
            }
        }

        /// <summary>
        /// get the URL value
        /// </summary>
        public string GetIntelligentURL()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_CHECKBOX_KEY);
        }

        /// <summary>
        /// Set the HDDReport Number
        /// </summary>
        public void SetHDDReportNum(string strValue)
        {
            // Stored as text; the getter returns whatever string is there.
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_HDDREPORT_NUM, strValue);
            }
        }

        /// <summary>
        /// get the HDD Report Number
        /// </summary>
        public string GetHDDReportNum()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_HDDREPORT_NUM);
        }

        /// <summary>
        ///  Set Seagate EULA AcceptedState
        /// </summary>
        public void SetSeagateEulaAcceptedState(bool bIsAccepted)
        {
            // Same "1"/"0" encoding as the main EULA flag, under its own value name.
            string eula = (bIsAccepted) ? EULA_ACCEPTED : EULA_UNACCEPTED;

            VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_SEAGATE_EULA, eula);
        }
        /// <summary>
        /// Set the PopUp Date
        /// </summary>
        public void SetPopUpDate(string strValue)
        {
            // The date text is stored as given; no format is checked here.
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_POPUPDATE, strValue);
            }
        }

        /// <summary>
        /// get the PopUp Date
        /// </summary>
        public string GetPopUpDate()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_POPUPDATE);
        }

        /// <summary>
        /// Set the PopUp Status
        /// </summary>
        public void SetPopUpStatus(string strValue)
        {
            // Stored as given, with null skipped.
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_POPUPSTATUS, strValue);
            }
        }

        /// <summary>
        /// get the PopUp Status
        /// </summary>
        public string GetPopUpStatus()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_POPUPSTATUS);
        }

        /// <summary>
        /// Delete Registry Value
        /// </summary>
        public void DeleteRegistryValue(string strValue)
        {
            // Passes any value name straight through, including the names ClearVCSettingInfo keeps
            // and VerifyAndRestorePreinstallRegistry restores.
            VCUtility.VCCommonFunc.DeleteRegistryValue(strValue);
        }

        /// <summary>
        /// Metrics-related values follow the same pattern: setters ignore null, getters return the
        /// raw string.
        /// </summary>
        public void SetDisableMetrics(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_DISABLEMETRICS, strValue);
            }
        }

        public string GetDisableMetrics()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_DISABLEMETRICS);
        }

        /// <summary>
        /// Text is stored as given; no time format is enforced.
        /// </summary>
        public void SetIntelPerfLastCollected(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_INTELPERFLASTCOLLECTED, strValue);
            }
        }

        public string GetIntelPerfLastCollected()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_INTELPERFLASTCOLLECTED);
        }

        /// <summary>
        /// Same rule: null skipped, anything else written unchanged.
        /// </summary>
        public void SetIntelDataLastCollected(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_INTELDATALASTCOLLECTED, strValue);
            }
        }

        public string GetIntelDataLastCollected()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_INTELDATALASTCOLLECTED);
        }

        /// <summary>
        /// Stored as text alongside the other metrics values.
        /// </summary>
        public void SetRetryMetrics(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_RETRYMETRICS, strValue);
            }
        }

        public string GetRetryMetrics()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_RETRYMETRICS);
        }

        /// <summary>
        /// Boot count kept as text; no numeric check or increment happens here.
        /// </summary>
        public void SetBootNum(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_BOOTNUM, strValue);
            }
        }
        public string GetBootNum()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_BOOTNUM);
        }
 
 
        /// <summary>
        /// Timestamps and flags below are plain strings; the callers decide their format.
        /// </summary>
        public void SetLastRunSelfheal(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_LASTRUNSELFHEAL, strValue);
            }
        }

        /// <summary>
        /// Stored as given, with null skipped.
        /// </summary>
        public void SetAutoRunOCC(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_AUTORUN_OCC, strValue);
            }
        }
        
        /// <summary>
        /// Returns whatever string SetLastRunSelfheal last stored, or null/empty when unset.
        /// </summary>
        public string GetLastRunSelfheal()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_LASTRUNSELFHEAL);
        }

        /// <summary>
        /// Same null rule as the other string setters.
        /// </summary>
        public void SetLastGetTopicXml(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_LASTGETTOPICXML, strValue);
            }
        }
        /// <summary>
        /// Returns the raw stored string.
        /// </summary>
        public string GetLastGetTopicXml()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_LASTGETTOPICXML);
        }


        /// <summary>
        /// Only a setter exists for this value in this class.
        /// </summary>
        public void SetLastOneClickRun(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_LASTONECLICKRUN, strValue);
            }
        }
        /// <summary>
        /// The two info values are written separately; neither setter touches the other.
        /// </summary>
        public void SetOCCinfo_1(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_OCCINFO_1, strValue);
            }
        }
        public void SetOCCinfo_2(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_OCCINFO_2, strValue);
            }
        }

        /// <summary>
        /// IsSeagateEulaAccepted
        /// </summary>
        public bool IsSeagateEulaAccepted()
        {
            // Reads the second EULA flag; as with IsEulaAccepted, only "1" gives true and failures
            // give false.
            bool retValue = false;

            try
            {
                string val = VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_SEAGATE_EULA);

                if (!string.IsNullOrEmpty(val) && val.Equals(EULA_ACCEPTED, StringComparison.CurrentCultureIgnoreCase))
                {
                    retValue = true;
                }
            }
            catch (NullReferenceException)
            {
                retValue = false;
            }
            catch (ArgumentException)
            {
                retValue = false;
            }

            return retValue;
        }

        //defrag status
        public void SetDefragStatus(string strValue)
        {
            // The defrag status text is stored without interpretation.
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_DEFRAGSTATUS, strValue);
            }
        }
        public string GetDefragStatus()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_DEFRAGSTATUS);
        }

        /// <summary>
        /// Stored under the "UploadNow" value name.
        /// </summary>
        public void SetUploadNowValue(string strValue)
        {
            if (strValue != null)
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_UPDATENOW, strValue);
            }
        }
        public string GetUploadNowValue()
        {
            return VCUtility.VCCommonFunc.GetRegistryValue(REGISTRYVALUE_UPDATENOW);
        }
        /// <summary>
        /// Get Windows Registry Value
        /// </summary>
        /// <param name="eValue"></param>
        /// <param name="outValue"></param>
        /// <returns></returns>
        public uint GetUserSettingValue(out uint outValue, SettingEnum eValue)
        {
            // The callee assigns outValue again; this call always asks for the stored value rather
            // than the default.
            outValue = 0;

            return GetDefaultSettingValue(out outValue, eValue, false);
        }


        /// <summary>
        /// Get Windows Registry Value
        /// </summary>
        /// <param name="eValue"></param>
        /// <param name="outValue"></param>
        /// <param name="bDefault"></param>
        /// <returns></returns>
        public uint GetDefaultSettingValue(out uint outValue, SettingEnum eValue, bool bDefault)
        {
            // Return value 1 means outValue came from the default table (bDefault set, key missing
            // or value unreadable); 0 means the stored DWORD was read or an exception was caught,
            // with outValue left at its last value.
            outValue = 0;
            uint bRetValue = 0;
            IntPtr hKey = IntPtr.Zero;

            try
            {
                // Opens the 64-bit view of the options key for query only; when this fails the
                // table default is used.
                uint nResult = RegOpenKeyEx(HKEY_LOCAL_MACHINE, OPTION_REG_PATH, 0, KEY_QUERY | KEY_WOW64_64KEY, out hKey);
                if (bDefault || (nResult != ERROR_SUCCESS))
                {
                    // For example, with the key absent OptionPerfCare yields outValue 1 and a
                    // return of 1.
                    outValue  = m_ValueList[eValue].uiRegValue;
                    bRetValue = 1;
                }
                else
                {
                    // The data buffer is a 4-byte uint, so the size passed in is 4; retData
                    // receives the value type, and its starting 4 is overwritten.
                    uint pcbData  = 4;
                    uint retData  = 4;

                    outValue = 0;
                    // If the value is missing or the call fails, the table default replaces
                    // whatever was written into outValue.
                    if (RegQueryValueEx(hKey, m_ValueList[eValue].strRegName, 0, out retData, out outValue, ref pcbData) != ERROR_SUCCESS )
                    {
                        outValue = m_ValueList[eValue].uiRegValue;
                        bRetValue = 1;
                    }
                }

                // The handle is closed on both the normal and the exception path.
                RegCloseKey(hKey);
            }
            catch
            {
                RegCloseKey(hKey);
            }

            return bRetValue;
        }


        /// <summary>
        /// Set Windows Registry Value
        /// </summary>
        /// <param name="eValue"></param>
        /// <param name="uSetValue"></param>
        /// <returns></returns>
        public uint SetUserSettingValue(SettingEnum eValue, uint uSetValue)
        {
            uint bRetValue = 0;

            try
            {
                // Opens the options key writable; when it doesn't exist the key is created with
                // read/write rights before the DWORD is written.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(OPTION_REG_PATH, true);
                if (rk != null)
                {
                    // The value name comes from m_ValueList; a SettingEnum not in the table throws
                    // and the catch returns 0.
                    rk.SetValue(m_ValueList[eValue].strRegName, uSetValue, RegistryValueKind.DWord);
                    bRetValue = 1;
                    rk.Close();
                }
                else 
                {
                    rk = Registry.LocalMachine.CreateSubKey(OPTION_REG_PATH, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    rk.SetValue(m_ValueList[eValue].strRegName, uSetValue, RegistryValueKind.DWord);
                    bRetValue = 1;
                    rk.Close();
                }
            }
            catch
            {
                // Any failure, including missing rights to HKLM, is reported only as 0.
                bRetValue = 0;
            }
            
            return bRetValue;
        }

        // Initial Default Value
        private void InitSettingListValue()
        {
            // Dictionary.Add throws on a duplicate key, so each SettingEnum may appear only once
            // or the constructor fails; the second argument is the default used when the registry
            // holds nothing.
            m_ValueList.Add(SettingEnum.OptionOneClick  , new tagDefaultValue("OptionOneClick", 1u));
            m_ValueList.Add(SettingEnum.OptionOneRun    , new tagDefaultValue("OptionOneRun", 2u));
            m_ValueList.Add(SettingEnum.OptionOneRunDay , new tagDefaultValue("OptionOneRunDay", 0u));
            m_ValueList.Add(SettingEnum.OptionOneRunTime, new tagDefaultValue("OptionOneRunTime", 0u));
            m_ValueList.Add(SettingEnum.OptionPerfCare  , new tagDefaultValue("OptionPerfCare", 1u));
            m_ValueList.Add(SettingEnum.OptionSystemCare, new tagDefaultValue("OptionSystemCare", 15u));
            m_ValueList.Add(SettingEnum.DCList          , new tagDefaultValue("DCList", 4969982u));
            m_ValueList.Add(SettingEnum.RCList          , new tagDefaultValue("RCList", 57342u));
            m_ValueList.Add(SettingEnum.DLCritical      , new tagDefaultValue("DLCritical", 1u));
            m_ValueList.Add(SettingEnum.DLRecommend     , new tagDefaultValue("DLRecommend", 0u));
            m_ValueList.Add(SettingEnum.ShowAdvance     , new tagDefaultValue("ShowAdvance", 0u));
            m_ValueList.Add(SettingEnum.OptionMetric    , new tagDefaultValue("OptionMetric", 1u));
            m_ValueList.Add(SettingEnum.OptionCheckForUpdates, new tagDefaultValue("OptionCheckForUpdates", 1u));
        }

        /// <summary>
        /// Runs schtasks.exe hidden with the caller's arguments and blocks until it exits; its
        /// output is read and discarded, and no exit code is returned.
        /// </summary>
        public void ExecuteWinSchtasksExe(string arguments)
        {
            Process process = new Process();
            process.StartInfo.FileName = "schtasks.exe";
            process.StartInfo.UseShellExecute = false;
            // Input is redirected but nothing is written to it, so the tool sees no interactive
            // input.
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.Arguments = arguments;
            process.Start();
            // Both redirected outputs are drained, so a long answer cannot fill a pipe and stall.
            process.BeginErrorReadLine();
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            process.Close();
            return;
        }
        public string NextOCCSilentRunTime()
        {
            string retVal = string.Empty;

            try
            {
                // The fallback time is the minimum supported date of the current UI culture's
                // calendar, used when no next run time exists.
                CultureInfo culture = new CultureInfo(CultureInfo.CurrentUICulture.ToString());


                DateTime nextRunTime = culture.Calendar.MinSupportedDateTime;

                // -1 from the native call means no scheduled run; any other value is an OLE
                // Automation date.
                double currentTime = GetTaskNextRunTime();
                if (currentTime != -1)
                {
                    // FromOADate counts days from the OLE Automation epoch, with the fraction
                    // giving the time of day.
                    nextRunTime = DateTime.FromOADate(currentTime);
                }

                // Uses the same year/MM/dd HH:mm:ss layout as the stored timestamps.
                retVal = string.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", nextRunTime.Year, nextRunTime.Month
                                                , nextRunTime.Day, nextRunTime.Hour, nextRunTime.Minute, nextRunTime.Second);
            }
            catch
            {
                // Any failure, such as the native library not loading, yields an empty string.
                retVal = string.Empty;
            }

            return retVal;
        }

        /// <summary>
        /// Writes the product key and its subtree to a .reg backup file under the Program Files
        /// folder, deleting any old file first so Regedit produces a fresh one.
        /// </summary>
        public void ExportVCSettingInfo()
        {
            string strProgramFile   = string.Empty;
            string strPath          = string.Empty;
            string strRegBackupFile = string.Empty;

            try
            {
                System.Collections.IDictionary idRetEnvVar = System.Environment.GetEnvironmentVariables();
                // If ProgramFiles is not set, ToString on null throws and the catch leaves the
                // path strings empty; the export block below still runs.
                strProgramFile      = idRetEnvVar["ProgramFiles"].ToString();
                strPath             = strProgramFile + "\\Sony\\VAIO Care\\";
                strRegBackupFile    = strPath + EXPORT_REGDATA_FILENAME;

                if (File.Exists(strRegBackupFile))
                {
                    File.Delete(strRegBackupFile);
                }
            }
            catch
            { 
            }

            try
            {
                // HKLM\SOFTWARE\Sony Corporation
                RegistryKey RegSonyOriginal = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Sony Corporation", true);

                // Both the parent vendor key and the product key must exist before exporting; they
                // are opened only to test for existence and are then closed.
                if (RegSonyOriginal != null)
                {
                    // HKLM\SOFTWARE\Sony Corporation\VAIO Care
                    RegistryKey RegMiteVel = Registry.LocalMachine.OpenSubKey(KeyUtilities.CommonInfor.ProductRegistryKey, true);

                    if (RegMiteVel != null)
                    {
                        string strPathRegistryFile  = "\"" + strRegBackupFile + "\"";
                        // "/E file key" tells Regedit to export that key and everything below it
                        // into the quoted file.
                        string strArg               = "/E " + strPathRegistryFile + " \"HKEY_LOCAL_MACHINE\\" + KeyUtilities.CommonInfor.ProductRegistryKey + "\"";

                        // Waiting for Regedit to exit means the file is complete when this method
                        // returns.
                        Process ps = Process.Start("Regedit.exe", strArg);

                        if (ps != null)
                        {
                            ps.WaitForExit();
                        }

                        RegMiteVel.Close();
                    }

                    RegSonyOriginal.Close();
                }
            }
            catch 
            { 
            }
        }

        /// <summary>
        /// Restores settings from the backup file written by ExportVCSettingInfo, then makes sure
        /// base values exist and empties the report folder.
        /// </summary>
        public void ImportVCSettingInfo()
        {
            string strProgramFile   = string.Empty;
            string strPath          = string.Empty;
            string strRegBackupFile = string.Empty;

            try
            {
                try
                {
                    System.Collections.IDictionary idRetEnvVar = System.Environment.GetEnvironmentVariables();
                    strProgramFile      = idRetEnvVar["ProgramFiles"].ToString();
                    strPath             = strProgramFile + "\\Sony\\VAIO Care\\";
                    strRegBackupFile    = strPath + EXPORT_REGDATA_FILENAME;

                    // File check
                    if (File.Exists(strRegBackupFile))
                    {
                        // clear current RegData
                        ClearVCSettingInfo();
                        // "/s" runs the import silently; ClearVCSettingInfo runs first, so values
                        // absent from the backup don't survive except the ones it keeps.
                        string strArg = "/s \"" + strRegBackupFile + "\"";
                        Process ps = Process.Start("Regedit.exe", strArg);
                        if (ps != null)
                        {
                            // Waits for the import to finish before the finally block checks and
                            // refills values.
                            ps.WaitForExit();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors from the import path are shown in a message box with the full
                    // exception text.
                    MessageBox.Show(e.ToString());
                }
            }
            finally
            {
                // Runs whether or not a backup existed or the import failed, so the base values
                // are present afterward.
                VerifyAndRestorePreinstallRegistry();
                // Files in the report folder are deleted after every import attempt, if the folder
                // exists.
                string targetDirectory = VCUtility.VCPathManager.ReportFolderPath;
                if (Directory.Exists(targetDirectory))
                {
                    VCUtility.VCCommonFunc.DeleteFiles(targetDirectory);
                }
            }
        }

        /// <summary>
        /// Empties the product key except for six base values, and deletes every subkey tree below
        /// it; any failure is swallowed.
        /// </summary>
        private void ClearVCSettingInfo()
        {
            try
            {
                RegistryKey RegSonyOriginal = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Sony Corporation", true);
                if (RegSonyOriginal != null)
                {
                    // HKLM\SOFTWARE\Sony Corporation\VAIO Care
                    RegistryKey RegMiteVel = Registry.LocalMachine.OpenSubKey(KeyUtilities.CommonInfor.ProductRegistryKey, true);

                    if (RegMiteVel != null)
                    {
                        string[] valueList = RegMiteVel.GetValueNames();
                        string[] subKey = RegMiteVel.GetSubKeyNames();

                        foreach (var value in valueList)
                        {
                            // Kept values: the MiteVel value, InstallPath, UpdateAppId, Eula,
                            // SysMode and Version; these are the same values
                            // VerifyAndRestorePreinstallRegistry refills.
                            if ((value != REGISTRYVALUE_MITEVEL)
                                && (value != "InstallPath")
                                && (value != "UpdateAppId")
                                && (value != REGISTRYVALUE_EULA)
                                && (value != REGISTRYVALUE_SYSMODE)
                                && (value != REGISTRYVALUE_VERSION)
                                )
                            {
                                RegMiteVel.DeleteValue(value);
                            }
                        }
                        foreach (var key in subKey)
                        {
                            // DeleteSubKeyTree removes each subkey with all its children.
                            RegMiteVel.DeleteSubKeyTree(key);
                        }

                        RegMiteVel.Close();
                    }

                    RegSonyOriginal.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ensures the product subkey exists, then writes a default for each base value that is
        /// missing; values already present are left untouched.
        /// </summary>
        public void VerifyAndRestorePreinstallRegistry()
        {
            string strProgramFile = string.Empty;
            string strPath = string.Empty;

            // Get Environment Variables
            try
            {
                System.Collections.IDictionary idRetEnvVar = System.Environment.GetEnvironmentVariables();
                // A missing ProgramFiles variable throws here, and the catch leaves strPath empty
                // for the defaults below.
                strProgramFile = idRetEnvVar["ProgramFiles"].ToString();
                strPath = strProgramFile + "\\Sony\\VAIO Care\\";

                // HKLM\SOFTWARE\Sony Corporation
                RegistryKey RegSonyOriginal = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Sony Corporation", true);

                if (RegSonyOriginal != null)
                {
                    // HKLM\SOFTWARE\Sony Corporation\VAIO Care
                    RegistryKey RegMiteVel = RegSonyOriginal.OpenSubKey("VAIO Care");

                    if (RegMiteVel != null)
                    {
                        RegMiteVel.Close();
                    }
                    else
                    {
                        // The product subkey is created only when the vendor key exists; without
                        // it nothing is created here.
                        RegSonyOriginal.CreateSubKey("VAIO Care");
                    }

                    RegSonyOriginal.Close();
                }
            }
            catch
            {
            }

            // Launch Condition 1 (Check Registry Value)
            if (!VCUtility.VCCommonFunc.IsRegistryValueExistent(REGISTRYVALUE_MITEVEL))
            {
                // The default string is written only when the value doesn't exist at all.
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_MITEVEL, "16383");
            }

            // Launch Condition 2 (Check InstallPath)
            if (!VCUtility.VCCommonFunc.IsRegistryValueExistent("InstallPath"))
            {
                // Built from the Program Files path; if that lookup failed, the stored path is
                // just "MiteVel.exe".
                string strInstallPath = strPath + "MiteVel.exe";
                VCUtility.VCCommonFunc.SetRegistryValue("InstallPath", strInstallPath);
            }

            // UpdateAppId
            if (!VCUtility.VCCommonFunc.IsRegistryValueExistent("UpdateAppId"))
            {
                VCUtility.VCCommonFunc.SetRegistryValue("UpdateAppId", "MiteVel");
            }

            if (!VCUtility.VCCommonFunc.IsRegistryValueExistent(REGISTRYVALUE_EULA))
            {
                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_EULA, EULA_UNACCEPTED);
            }

            if (!VCUtility.VCCommonFunc.IsRegistryValueExistent(REGISTRYVALUE_SYSMODE))
            {
                string strAudit = string.Empty;
                // The restored mode follows the machine's current audit state rather than a fixed
                // string.
                if (VCUtility.AuditMode.InAudit())
                {
                    strAudit = SYSMODE_AUDIT;
                }
                else
                {
                    strAudit = SYSMODE_NORMAL;
                }

                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_SYSMODE, strAudit);
            }

            if (!VCUtility.VCCommonFunc.IsRegistryValueExistent(REGISTRYVALUE_VERSION))
            {
                string strVersion = string.Empty;
                // The version is the first line of Version.txt in the install folder; if the file
                // is missing or unreadable, an empty string is stored.
                string verFilePath = strPath + "Version.txt";
                try
                {
                    if (File.Exists(verFilePath))
                    {
                        StreamReader sr = new StreamReader(verFilePath);
                        strVersion = sr.ReadLine();
                        sr.Close();
                    }
                }
                catch { }

                VCUtility.VCCommonFunc.SetRegistryValue(REGISTRYVALUE_VERSION, strVersion);
            }
        }
        /// <summary>
        /// Set the Registry Value, If the Path is not powerful
        /// create new RegPath
        /// </summary>
        /// <param name="path">[in] Reg path</param>
        /// <param name="item">[in] Item name</param>
        /// <param name="val">[in] set val</param>
        public bool SetRegistryValue(string path, string item, string val)
        {
            // Writes a string value under the product key, or under a subkey of it when path is
            // given; for example path "Sub" targets ProductRegistryKey\Sub, and null or empty path
            // targets the product key itself.
            bool brtn = false;
            string strRegPath = KeyUtilities.CommonInfor.ProductRegistryKey;
            if (!string.IsNullOrEmpty(path))
            {
                strRegPath += "\\" + path;
            }

            try
            {
                RegistryKey reg = Registry.LocalMachine.OpenSubKey(strRegPath, true);
                if (reg != null)
                {
                    reg.SetValue(item, val);
                    brtn = true;
                }
                else
                {
                    // The key is created when it doesn't exist, so the write doesn't depend on
                    // earlier setup.
                    reg = Registry.LocalMachine.CreateSubKey(strRegPath);
                    reg.SetValue(item, val);
                    brtn = true;
                }
                // Returns true after a write; any exception gives false.
                reg.Close();
            }
            catch
            {
            }
            return brtn;
        }

        /// <summary>
        /// Set the Registry Value, If the Path is not powerful
        /// create new RegPath
        /// </summary>
        /// <param name="strItem">[in] Item name</param>
        /// <param name="strValue">[in] set val</param>
        public bool vcSetRegistryValue(string strItem, string strValue)
        {
            // Writes directly under the product key through the shared helper and returns its
            // result.
            return VCUtility.VCCommonFunc.SetRegistryValue(strItem, strValue);
        }

        /// <summary>
        /// Finds the machine GUID in the first metrics key, then in REGISTRY_METRICS, and creates
        /// and stores a new one there when both lack it; returns true when a GUID is found or
        /// stored.
        /// </summary>
        public bool GetGUID(ref string strGUID)
        {
            bool retVal = false;
            try
            {
                RegistryKey objRk = null;

                try
                {
                    // Failures reading this first location are swallowed so the second location is
                    // still tried.
                    objRk = Registry.LocalMachine.OpenSubKey(@"Software\Sony\Metrics");

                    if (objRk != null)
                    {
                        // "as string" gives null for a value of another type, which sends the
                        // lookup on to the next location.
                        strGUID = objRk.GetValue("GUID") as string;
                        objRk.Close();
                    }
                }
                catch
                {
                }

                // Because strGUID is passed by ref, a non-empty string passed in and not replaced
                // by the first lookup skips the remaining checks and is returned as is with true.
                if (string.IsNullOrEmpty(strGUID))
                {
                    objRk = Registry.LocalMachine.OpenSubKey(REGISTRY_METRICS);

                    if (objRk != null)
                    {
                        strGUID = objRk.GetValue("GUID") as string;
                        objRk.Close();
                    }

                    if (string.IsNullOrEmpty(strGUID))
                    {
                        // A new GUID in hyphenated form, upper-cased, is stored as a string value
                        // so later calls find it.
                        strGUID = Guid.NewGuid().ToString().ToUpper();

                        objRk = Registry.LocalMachine.CreateSubKey(REGISTRY_METRICS);
                        if (objRk != null)
                        {
                            objRk.SetValue("GUID", strGUID, RegistryValueKind.String);
                            objRk.Close();
                            retVal = true;
                        }
                    }
                    else
                    {
                        retVal = true;
                    }
                }
                else
                {
                    retVal = true;
                }                
            }
            catch
            {
            }
            return retVal;
        }    

        // Try to Connection
        public void TryToCommunication()
        {
            return;
        }
    }
}
