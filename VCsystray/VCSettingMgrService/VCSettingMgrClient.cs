namespace VCsystray.VCSettingMgrService
{
    /// <summary>
    /// The settings client of the main program (002), under the tray's name for it.
    /// </summary>
    public class VCSettingMgrClient : MiteVel.VCSettingMgrService.VCSettingMgrClient
    {
    }
}
