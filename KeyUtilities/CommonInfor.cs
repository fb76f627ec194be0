using System;
using Microsoft.Win32;

namespace KeyUtilities
{
    /// <summary>
    /// Sales regions of the machine; the values are the ones the callers compare with.
    /// </summary>
    public enum RegionID
    {
        Unknown = 0,
        AP = 2031,
        China = 2032,
        Europe = 4309,
        Japan = 4316,
        NA = 5388
    }

    /// <summary>
    /// Machine facts, read from where Windows keeps them in the registry.
    /// </summary>
    public class CommonInfor
    {
        /// <summary>
        /// The product's own key under HKLM; its values are shared by every program of the suite.
        /// </summary>
        public const string ProductRegistryKey = @"SOFTWARE\Sony Corporation\PELVOVAN Care";

        /// <summary>
        /// Where Windows keeps the firmware's system facts.
        /// </summary>
        public const string BiosRegistryKey = @"HARDWARE\DESCRIPTION\System\BIOS";

        /// <summary>
        /// A string value under HKLM, or "" when the key or value is missing.
        /// </summary>
        public static string ReadMachineValue(string key, string name)
        {
            try
            {
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key))
                {
                    object value = rk == null ? null : rk.GetValue(name);
                    return value == null ? string.Empty : value.ToString().Trim();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The region the product was installed for (the product key's "Region" value); Unknown
        /// when it is missing or not a region.
        /// </summary>
        public static RegionID GetRegionEnumValue()
        {
            int region;
            if (int.TryParse(ReadMachineValue(ProductRegistryKey, "Region"), out region) && Enum.IsDefined(typeof(RegionID), region))
            {
                return (RegionID)region;
            }
            return RegionID.Unknown;
        }

        /// <summary>
        /// The model name (SystemProductName); false when Windows holds none.
        /// </summary>
        public bool GetModelName(ref string modelName)
        {
            modelName = ReadMachineValue(BiosRegistryKey, "SystemProductName");
            return modelName.Length > 0;
        }

        /// <summary>
        /// The machine ID (SystemSKU, a decimal number); false when it is missing or no number.
        /// </summary>
        public bool GetMachineID(ref SnyUtilsWrapper.SonyMachineIDEnum machineID)
        {
            uint id;
            if (uint.TryParse(ReadMachineValue(BiosRegistryKey, "SystemSKU"), out id))
            {
                machineID = (SnyUtilsWrapper.SonyMachineIDEnum)id;
                return true;
            }
            return false;
        }
    }

    public class SnyUtilsWrapper
    {
        /// <summary>
        /// Machine IDs, compared by their number.
        /// </summary>
        public enum SonyMachineIDEnum : uint
        {
            Unknown = 0
        }
    }
}
