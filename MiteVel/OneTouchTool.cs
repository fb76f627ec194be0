using System.IO;
using VCUtility;

namespace MiteVel
{
    /// <summary>
    /// The start-up settings tool of the machine, installed where the product value
    /// OneTouchToolPath names; OneTouchToolVersion 2 or above is the new one.
    /// </summary>
    public class OneTouchTool
    {
        private static string ToolPath
        {
            get { return VCCommonFunc.GetRegistryValue("OneTouchToolPath"); }
        }

        public bool IsOneTouchToolVisible()
        {
            return ToolPath.Length > 0 && File.Exists(ToolPath);
        }

        public bool IsNewOne()
        {
            int version;
            return int.TryParse(VCCommonFunc.GetRegistryValue("OneTouchToolVersion"), out version) && version >= 2;
        }

        public void StartOneTouchTool()
        {
            VCCommonFunc.Instance.LaunchProgramForBackup(ToolPath, string.Empty, Path.GetDirectoryName(ToolPath), false);
        }
    }
}
