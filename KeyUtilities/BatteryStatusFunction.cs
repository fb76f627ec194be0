using System;
using System.Collections.Generic;

namespace KeyUtilities
{
    /// <summary>
    /// Battery facts as the battery driver records them under the product's "Battery" key:
    /// DriverNum (number of battery drivers), Internal and External (health of each battery,
    /// a BatterHealthStatusEnum name; a missing value means no such battery) and BCF (1 when the
    /// battery care function is on).
    /// </summary>
    public class BatteryStatusFunction
    {
        public const string BatteryRegistryKey = CommonInfor.ProductRegistryKey + @"\Battery";

        public enum BatteryType
        {
            BATT_INTERNAL = 0,
            BATT_EXTERNAL = 1
        }

        public enum BatterHealthStatusEnum
        {
            BATTERY_COND_NOT_AVAILABLE = 0,
            BATTERY_COND_EXCELLENT = 1,
            BATTERY_COND_GOOD = 2,
            BATTERY_COND_POOR = 3,
            BATTERY_COND_CRITICAL = 4
        }

        private static string Read(string name)
        {
            return CommonInfor.ReadMachineValue(BatteryRegistryKey, name);
        }

        /// <summary>
        /// Health of each battery present.
        /// </summary>
        public Dictionary<BatteryType, BatterHealthStatusEnum> GetBatteryHealth()
        {
            Dictionary<BatteryType, BatterHealthStatusEnum> health = new Dictionary<BatteryType, BatterHealthStatusEnum>();
            foreach (BatteryType type in new BatteryType[] { BatteryType.BATT_INTERNAL, BatteryType.BATT_EXTERNAL })
            {
                string value = Read(type == BatteryType.BATT_INTERNAL ? "Internal" : "External");
                if (value.Length > 0)
                {
                    BatterHealthStatusEnum state;
                    if (!Enum.TryParse(value, out state))
                    {
                        state = BatterHealthStatusEnum.BATTERY_COND_NOT_AVAILABLE;
                    }
                    health[type] = state;
                }
            }
            return health;
        }

        public bool IsBatteryExist()
        {
            return GetBatteryHealth().Count > 0;
        }

        public void GetBatteryDriverNum(out int num)
        {
            if (!int.TryParse(Read("DriverNum"), out num))
            {
                num = 0;
            }
        }

        /// <summary>
        /// Whether the battery care function is on.
        /// </summary>
        public bool IsEnableBCF()
        {
            return Read("BCF") == "1";
        }
    }
}
