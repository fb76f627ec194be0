using System;
using System.Net.Sockets;
using KeyUtilities;
using Microsoft.Win32;
using VCUtility;

namespace WindowsSecurityCenter
{
    /// <summary>
    /// The Windows-security checks of the check-up. Each test item is one bit; its name,
    /// description, and the command and argument that open the place to fix it come from the
    /// WSCResource dictionary (keys Name_, Description_, Command_ and Arg_ followed by the item's
    /// name). Each check reads the state where Windows keeps it in the registry.
    /// </summary>
    public class WindowsSecurityCenter
    {
        public enum TestItemEnum
        {
            Firewall = 1,
            SecurityAppliance = 2,
            WINDOWS_UPDATE = 64,
            RESTORE_POINT = 128,
            BACKUP = 256,
            PELVOVAN_UPDATE = 512,
            DEVICE_MANAGER = 1024,
            INTERNET_CONNECTION = 2048,
            SELF_HEAL = 4096,
            CREATE_RDVD = 8192
        }

        /// <summary>
        /// Results other than OK: a recommendation, a problem, and no connection.
        /// </summary>
        public const int RESULT_OK = 0;
        public const int RESULT_WARNING = 101;
        public const int RESULT_ERROR = 102;
        public const int RESULT_NOT_CONNECTED = 103;

        private const string RESOURCE = "WSCResource";
        private const int DAYS_OUT_OF_DATE = 30;

        private VCCommonFunc _vcCommon = VCCommonFunc.Instance;

        public void SetLanguage(string languagePath, string cultureFolder)
        {
            _vcCommon = new VCCommonFunc(languagePath, false);
            _vcCommon.CultureFolder = cultureFolder;
        }

        /// <summary>
        /// The item's name; "" for a bit that is no test item.
        /// </summary>
        public string GetWSCName(int testItem)
        {
            return Enum.IsDefined(typeof(TestItemEnum), testItem) ? Text("Name_", testItem) : string.Empty;
        }

        private string Text(string prefix, int testItem)
        {
            return _vcCommon.ReadResourceValue(RESOURCE, prefix + (TestItemEnum)testItem);
        }

        /// <summary>
        /// Checks the item: 0 when it is fine, else the result code, with the texts and the fix
        /// command of the item.
        /// </summary>
        public int GetWSCFor(int testItem, ref string testName, ref string testDescription, ref string testCommand, ref string testArg)
        {
            testName = GetWSCName(testItem);
            testDescription = Text("Description_", testItem);
            testCommand = Text("Command_", testItem);
            testArg = Text("Arg_", testItem);
            switch ((TestItemEnum)testItem)
            {
                // Automatic updates install by themselves (AUOptions 4).
                case TestItemEnum.WINDOWS_UPDATE:
                    return Machine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update", "AUOptions") == "4" ? RESULT_OK : RESULT_ERROR;
                // System restore is not switched off.
                case TestItemEnum.RESTORE_POINT:
                    return Machine(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\SystemRestore", "DisableSR") == "1" ? RESULT_ERROR : RESULT_OK;
                // A backup ran in the last 30 days.
                case TestItemEnum.BACKUP:
                    return IsRecent(Machine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsBackup", "LastBackupTime")) ? RESULT_OK : RESULT_WARNING;
                // The updater found no update that waits to be installed.
                case TestItemEnum.PELVOVAN_UPDATE:
                    return VCCommonFunc.GetRegistryValue("UpdatesAvailable") == "1" ? RESULT_WARNING : RESULT_OK;
                // No device is listed with a problem.
                case TestItemEnum.DEVICE_MANAGER:
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\ProblemDevices"))
                    {
                        return key == null || key.ValueCount == 0 ? RESULT_OK : RESULT_ERROR;
                    }
                case TestItemEnum.INTERNET_CONNECTION:
                    return IsConnectedToInternet() == 0 ? RESULT_OK : RESULT_NOT_CONNECTED;
                // Self-heal ran in the last 30 days; the fix runs it for the machine's region.
                case TestItemEnum.SELF_HEAL:
                    testArg += "+" + _vcCommon.RegionFolder;
                    return IsRecent(VCCommonFunc.GetRegistryValue("LastRunSelfheal")) ? RESULT_OK : RESULT_WARNING;
                // A recovery media set was created (the wizard records it under the product key).
                case TestItemEnum.CREATE_RDVD:
                    foreach (string set in new string[] { "DVDSet", "DVDDLSet", "BDSet", "CDSet", "USBSet" })
                    {
                        if (Machine(CommonInfor.ProductRegistryKey + "\\" + set, "1").Length > 0)
                        {
                            return RESULT_OK;
                        }
                    }
                    return RESULT_WARNING;
                default:
                    return RESULT_OK;
            }
        }

        private static string Machine(string key, string name)
        {
            return CommonInfor.ReadMachineValue(key, name);
        }

        private static bool IsRecent(string date)
        {
            DateTime when;
            return DateTime.TryParse(date, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out when)
                && (DateTime.Now - when).TotalDays <= DAYS_OUT_OF_DATE;
        }

        /// <summary>
        /// 0 when a connection opens to the address of the product value InternetCheckAddress
        /// (host:port, this machine's port 80 when not set), else 1.
        /// </summary>
        public static int IsConnectedToInternet()
        {
            string address = VCCommonFunc.GetRegistryValue("InternetCheckAddress");
            if (string.IsNullOrEmpty(address))
            {
                address = "127.0.0.1:80";
            }
            int colon = address.LastIndexOf(':');
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    IAsyncResult result = client.BeginConnect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)), null, null);
                    if (result.AsyncWaitHandle.WaitOne(3000))
                    {
                        client.EndConnect(result);
                        return 0;
                    }
                }
            }
            catch (Exception)
            {
            }
            return 1;
        }
    }
}
