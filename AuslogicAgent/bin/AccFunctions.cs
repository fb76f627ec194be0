using Microsoft.Win32;
using VCUtility;

namespace AuslogicAgent.bin
{
    /// <summary>
    /// What the check-up holds off while it fixes (the screensaver, standby and the Windows defrag
    /// schedule).
    /// </summary>
    internal class AccFunctions
    {
        private const string DESKTOP_KEY = @"Control Panel\Desktop";
        private const string DEFRAG_TASK = @"""Microsoft\Windows\Defrag\ScheduledDefrag""";

        /// <summary>
        /// Turns the screensaver off (true) or back on (false).
        /// </summary>
        public void disableScreensaver(bool disable)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DESKTOP_KEY))
            {
                key.SetValue("ScreenSaveActive", disable ? "0" : "1");
            }
        }

        /// <summary>
        /// Holds off standby and hibernation on mains power (true) or gives them back their
        /// default time-outs (false).
        /// </summary>
        public void disableStandbyHibernate(bool disable)
        {
            VCCommonFunc.Instance.LaunchProgramForBackup("powercfg", "-change -standby-timeout-ac " + (disable ? "0" : "30"), "", true);
            VCCommonFunc.Instance.LaunchProgramForBackup("powercfg", "-change -hibernate-timeout-ac " + (disable ? "0" : "180"), "", true);
        }

        /// <summary>
        /// Whether Windows' scheduled defrag is enabled.
        /// </summary>
        public bool getWinDefragStatus()
        {
            string state = VCCommonFunc.Instance.LaunchProgramForBackup("schtasks.exe", "/query /TN " + DEFRAG_TASK, "", true);
            return state.Contains("Ready") || state.Contains("Running");
        }

        public void toggleWinDefrag(bool turnOn)
        {
            VCCommonFunc.Instance.LaunchProgramForBackup("schtasks.exe", "/change /TN " + DEFRAG_TASK + (turnOn ? " /enable" : " /disable"), "", true);
        }

        /// <summary>
        /// Whether Windows' defragmenter runs (dfrgui, or defrag on newer Windows).
        /// </summary>
        public bool IsWindowDfgRunning()
        {
            return VCCommonFunc.Instance.IsProcessRunning("dfrgui") || VCCommonFunc.Instance.IsProcessRunning("defrag");
        }
    }
}
