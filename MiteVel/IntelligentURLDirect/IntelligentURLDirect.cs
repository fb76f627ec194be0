using System.Diagnostics;

namespace MiteVel.IntelligentURLDirect
{
    /// <summary>
    /// Opens web addresses in the browser, after a notice that the settings service's
    /// IntelligentURL value turns off ("0").
    /// </summary>
    public class IntelligentURLDirect
    {
        /// <summary>
        /// Opens the address; noticeShown skips the notice.
        /// </summary>
        public void DirectingURL(string url, bool noticeShown)
        {
            if (!noticeShown && VCAgentInstance.SettingMgrInstance.GetIntelligentURL() != "0")
            {
                VAIOBox notice = new VAIOBox(VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "OpenInBrowser"), VAIOBoxType.YesNoMsgBox);
                notice.ShowDialog();
                if (notice.GetResult() != 1)
                {
                    return;
                }
            }
            Process.Start(url);
        }
    }
}
