using KeyUtilities;

namespace VCUtility
{
    /// <summary>
    /// The user's option values that the agent's settings service keeps under the product's
    /// Options key, with their defaults where a value was never set.
    /// </summary>
    public class VCOptionsSetting
    {
        public const string OptionsRegistryKey = CommonInfor.ProductRegistryKey + @"\Options";

        public enum SettingEnum
        {
            DCList,
            RCList,
            ENUM_STANDBYSTATUS,
            UPLOAD_RESULT
        }

        public enum Upload_Result_Type : uint
        {
            NO = 0,
            YES = 1
        }

        private static readonly string[] _names = { "DCList", "RCList", "StandbyStatus", "UploadResult" };
        private static readonly uint[] _defaults = { 4969982u, 57342u, 0u, (uint)Upload_Result_Type.YES };

        /// <summary>
        /// Returns 1 when the default was used, else 0.
        /// </summary>
        public uint GetSettingValue(SettingEnum setting, out uint value)
        {
            if (uint.TryParse(CommonInfor.ReadMachineValue(OptionsRegistryKey, _names[(int)setting]), out value))
            {
                return 0;
            }
            value = _defaults[(int)setting];
            return 1;
        }
    }

    /// <summary>
    /// Whether Windows runs in audit mode (AuditInProgress in its setup key); the agent keeps
    /// the state it last saw in its SysMode value.
    /// </summary>
    public static class AuditMode
    {
        public static bool InAudit()
        {
            return CommonInfor.ReadMachineValue(@"SYSTEM\Setup", "AuditInProgress") == "1";
        }
    }

    public static class VCCommonData
    {
        /// <summary>
        /// The report texts' resource dictionary.
        /// </summary>
        public const string PELVOVANResource = "PELVOVANResource";

        /// <summary>
        /// The feature that shows the maker's EULA.
        /// </summary>
        public const string SonyEULA = "SonyEULA";
    }
}
