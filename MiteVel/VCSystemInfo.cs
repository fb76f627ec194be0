/*
 * Gathers CPU, memory, product, BIOS and operating system details from
 * VCAgentInstance.CommonAPIInstance and stores them in the public system and product dictionaries.
 * Keys are display names. LoadXML first reads, from a region-specific XML file, maps from internal
 * keys such as "cpu" to those names. AddSystemValue and AddProductValue then store a value only
 * when its internal key has a mapping. GetSystemInfo does the whole collection once per instance,
 * under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VCUtility;

namespace MiteVel
{
    /// <summary>
    /// Collect and display information of PC.
    /// </summary>
    public class VCSystemInfo
    {
        #region Member Variable

        /// <summary>
        /// A plain name/value pair, with read-write access to both parts.
        /// </summary>
        public class AdItem
        {
            public AdItem(string name, String value)
            {
                strName = name;
                strValue = value;
            }
            public string ItemName
            {
                get { return strName; }
                set { strName = value; }
            }
            public string ItemValue
            {
                get { return strValue; }
                set { strValue = value; }
            }
            private string strName;
            private string strValue;
        };

        /// <summary>
        /// Set only at the end of GetSystemInfo, after every value has been added, so that later
        /// calls skip collection.
        /// </summary>
        private bool _isSysInfoChecked = false;
        /// <summary>
        /// Filled by GetSystemInfo and keyed by the display names from the XML file, not by the
        /// internal keys.
        /// </summary>
        public Dictionary<string, string> system = new Dictionary<string, string>();
        public Dictionary<string, string> product = new Dictionary<string, string>();
        /// <summary>
        /// Maps each internal key to its display name; LoadXML fills it from the name and value
        /// attributes of each child element.
        /// </summary>
        private Dictionary<string, string> systemName = new Dictionary<string, string>();
        private Dictionary<string, string> productName = new Dictionary<string, string>();

        #endregion

        #region Private Method
        
        /// <summary>
        /// Load name from XML configuration file.
        /// </summary>
        private void LoadXML()
        {
            VCCommonFunc commFun = VCCommonFunc.Instance;
            // The path is the application base directory, then langregion, the current region
            // folder and startup_content.xml.
            string strConfigFile = AppDomain.CurrentDomain.BaseDirectory + "langregion\\"
                + commFun.RegionFolder + "\\startup_content.xml";

            KeyUtilities.XMLWrapper xmlConfig = new KeyUtilities.XMLWrapper();
            KeyUtilities.XMLWrapper sysInfoNode = new KeyUtilities.XMLWrapper();
            KeyUtilities.XMLWrapper proInfoNode = new KeyUtilities.XMLWrapper();
            KeyUtilities.XMLWrapper nameNode = new KeyUtilities.XMLWrapper();
            int i = 0;

            // Any exception here is swallowed, such as a missing file or a name repeated in the
            // XML (Dictionary.Add throws on duplicate keys). Entries already added stay, Clear is
            // skipped, and keys without a mapping are later dropped by the Add helpers.
            try
            {
                xmlConfig.LoadXmlFile(strConfigFile);
                sysInfoNode = xmlConfig.FindChild("SystemInfor");

                nameNode = sysInfoNode.FindChild("System");
                for (i = 0; i < nameNode.NumChildren; i++)
                {
                    systemName.Add(nameNode.GetChild(i).GetAttrValue("name"), nameNode.GetChild(i).GetAttrValue("value"));
                }

                nameNode = sysInfoNode.FindChild("Product");
                for (i = 0; i < nameNode.NumChildren; i++)
                {
                    productName.Add(nameNode.GetChild(i).GetAttrValue("name"), nameNode.GetChild(i).GetAttrValue("value"));
                }

                xmlConfig.Clear();
            }
            catch
            {
                // Ignore parsing XML error
            }
        }

        /// <summary>
        /// Add the string value for current PC of key to system information dictionary.
        /// </summary>
        /// <param name="key">Name of system information.</param>
        /// <param name="value">Value of system info.</param>
        private void AddSystemValue(string key, string value)
        {
            // Keys with no display name are silently dropped. Add throws if the display name is
            // already present, so two internal keys mapped to the same name cannot both be stored.
            if (systemName.ContainsKey(key))
            {
                system.Add(systemName[key], value);
            }
        }

        /// <summary>
        /// Add the string value for current PC of key to product information dictionary.
        /// </summary>
        /// <param name="key">Name of system information.</param>
        /// <param name="value">Value of system info.</param>
        private void AddProductValue(string key, string value)
        {
            // Same rule as AddSystemValue, but using the product name map.
            if (productName.ContainsKey(key))
            {
                product.Add(productName[key], value);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// System information of current PC.
        /// </summary>
        public void GetSystemInfo()
        {
            // The lock makes concurrent callers wait, so only one of them collects; the others
            // then see the flag set and return.
            lock (this)
            {
                if (!_isSysInfoChecked)
                {
                    string strCPU = string.Empty;
                    string strClock = string.Empty;
                    string strMemory = string.Empty;
                    string strCacheMemory = string.Empty;
                    string strSysMan = string.Empty;
                    string strModel = string.Empty;
                    string strService = string.Empty;
                    string strBIOSSerial = string.Empty;
                    string strBIOSVersion = string.Empty;
                    string strOSVersion = string.Empty;
                    string strOSCaption = string.Empty;
                    string strOSArch = string.Empty;
                    string strMeVersion = string.Empty;

                    // Must run before the Add calls, which look up display names in the maps it
                    // fills.
                    LoadXML();

                    VCAgentInstance.CommonAPIInstance.GetProcessorInfo(ref strCPU, ref strClock);
                    // CPU name, clock and service tag are stored as returned, even when empty. The
                    // other values become "n/a" when null or empty.
                    AddSystemValue("cpu", strCPU);
                    AddSystemValue("cpuClock", strClock);

                    VCAgentInstance.CommonAPIInstance.GetSystemMemory(ref strMemory);
                    if (string.IsNullOrEmpty(strMemory))
                    {
                        strMemory = "n/a";
                    }
                    AddSystemValue("systemMemory", strMemory);

                    VCAgentInstance.CommonAPIInstance.GetCachMemory(ref strCacheMemory);
                    if (string.IsNullOrEmpty(strCacheMemory))
                    {
                        strCacheMemory = "n/a";
                    }
                    AddSystemValue("cacheMemory", strCacheMemory);
               
                    VCAgentInstance.CommonAPIInstance.GetComputerSystemInfo(ref strSysMan, ref strModel);
                    if (string.IsNullOrEmpty(strSysMan))
                    {
                        strSysMan = "n/a";
                    }
                    if (string.IsNullOrEmpty(strModel))
                    {
                        strModel = "n/a";
                    }
                    AddProductValue("manufacturer", strSysMan);
                    AddProductValue("modelName", strModel);

                    //Get Service Tag
                    VCAgentInstance.CommonAPIInstance.GetServiceTag(ref strService);
                    AddProductValue("serviceTag", strService);
                
                    VCAgentInstance.CommonAPIInstance.GetBIOSInfo(ref strBIOSSerial, ref strBIOSVersion);
                    if (string.IsNullOrEmpty(strBIOSSerial))
                    {
                        strBIOSSerial = "n/a";
                    }
                    if (string.IsNullOrEmpty(strBIOSVersion))
                    {
                        strBIOSVersion = "n/a";
                    }
                    AddProductValue("serialNum", strBIOSSerial);
                    AddProductValue("biosVer", strBIOSVersion);

                    VCAgentInstance.CommonAPIInstance.GetOperatingSystemInfo(ref strOSVersion, ref strOSCaption, ref strOSArch);
                    if (string.IsNullOrEmpty(strOSVersion))
                    {
                        strOSVersion = "n/a";
                    }
                    if (string.IsNullOrEmpty(strOSArch))
                    {
                        strOSArch = "n/a";
                    }
                    else
                    {
                        // A non-empty architecture A is stored as A, a space, then the localized
                        // OperatingSystem resource text.
                        strOSArch = strOSArch + " " + VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "OperatingSystem");
                    }
                    AddProductValue("osVer", strOSVersion);
                    // Adds a placeholder so the entry exists. The ME version fetched below then
                    // replaces it through the indexer, because a second Add with the same key
                    // would throw.
                    AddProductValue("meVer", "n/a");
                    AddProductValue("systemType", strOSArch);
                
                    //Get ME version
                    VCAgentInstance.CommonAPIInstance.GetMeVerInfo(ref strMeVersion);
                    if (string.IsNullOrEmpty(strMeVersion))
                    {
                        strMeVersion = "n/a";
                    }
                    // Skipped when no meVer mapping was loaded; in that case the placeholder was
                    // never added either.
                    if (productName.ContainsKey("meVer"))
                    {
                        product[productName["meVer"]] = strMeVersion;
                    }

                    // Reached only if no call above threw, so after an exception the flag stays
                    // false.
                    _isSysInfoChecked = true;
                }
            }
        }
        #endregion
    }
}
