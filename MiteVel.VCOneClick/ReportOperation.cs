/*
 * Builds parts of a one-click report as XML nodes under a VC element, and keeps battery health
 * results for the settings store. CreateXML clears and recreates the VC element with the date,
 * device identity, network and disk entries. ConstructBatteryReport and ConstructBCFReport find
 * that element again, or create it, and append their own nodes. AddBatteryInfoToXml fills a
 * battery node and records the health word in two fields, which ExportBatteryState later writes to
 * settings. Export must therefore follow ConstructBatteryReport on the same instance.
 * AddRecord_Click appends one check entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;

using KeyUtilities;
using VCUtility;

namespace MiteVel.VCOneClick
{
    internal class ReportOperation
    {
        // strings for calculating the battery life
        private const string BATTERY_LIFE_EXCELLENT = "Excellent";
        private const string BATTERY_LIFE_GOOD = "Good";
        private const string BATTERY_LIFE_POOR = "Poor";
        private const string BATTERY_LIFE_CRITICAL = "Critical";
        private const string BATTERY_LIFE_NOT_AVAILABLE = "Not available";
        // report number for registry
        private const string REGISTRYVALUE_REPORTNUMBER = "ReportNumber";
        // whether internal battery exist or not
        private bool _internalBatteryExist = false;
        private bool _externalBatteryExist = false;
        
        // battery health state enum
        private enum BatteryHealthState
        {
            Not_available = 0,
            Excellent = 1,
            Good = 2,
            Poor = 3,
            Critical = 4
        };

        /// <summary>
        /// Selects the resource key prefix and which of the two health fields a battery result is
        /// stored in.
        /// </summary>
        private enum BatteryInfoEnum
        {
            Internal = 0,
            External = 1,
            Single = 2
        };

        AccFunction _acc = new AccFunction();
        VCCommonFunc _VCComm = VCCommonFunc.Instance;

        private string _modelName = string.Empty;
        private string _serialNumber = string.Empty;
        private string _stag = string.Empty;
        private List<string> _IPList = new List<string>();
        /// <summary>
        /// Health words kept between ConstructBatteryReport and ExportBatteryState: the first holds
        /// the internal battery, the second the external or single battery.
        /// </summary>
        private string _internalbatteryHealthStatusforReg = string.Empty;
        private string _batteryHealthStatusforReg = string.Empty;

        private string _OCCRepListFileName = string.Empty;
         
        /// <summary>
        /// Adds battery health nodes under the VC element, chosen by the number of battery drivers.
        /// One driver gives a single BatteryHealth node. Two drivers give an InternalBatteryHealth
        /// node plus a BatteryHealth node for the external battery or a placeholder. Other driver
        /// counts, or an empty health dictionary, add nothing.
        /// </summary>
        public void ConstructBatteryReport(ref XMLWrapper vc, ref XMLWrapper xml)
        {
            //create battery bar
            BatteryStatusFunction batteryStatus = new BatteryStatusFunction();
            // Reset so that a previous call on this instance leaves no flags or health words
            // behind.
            _externalBatteryExist = false;
            _internalBatteryExist = false;
            
            // The vc argument is replaced by the found or new element, so the caller's reference
            // points at it afterwards.
            vc = xml.GetChildWithTag("VC");
            if (vc == null)
                vc = xml.NewChild("VC", string.Empty);
            _batteryHealthStatusforReg = string.Empty;
        	_internalbatteryHealthStatusforReg = string.Empty;

            if (batteryStatus.IsBatteryExist())
            {
                int batteryDriverNum = 0;
                batteryStatus.GetBatteryDriverNum(out batteryDriverNum);

                BatteryStatusFunction BStatus = new BatteryStatusFunction();
                BatteryStatusFunction.BatterHealthStatusEnum intBattStatus = BatteryStatusFunction.BatterHealthStatusEnum.BATTERY_COND_NOT_AVAILABLE;
                BatteryStatusFunction.BatterHealthStatusEnum extBattStatus = BatteryStatusFunction.BatterHealthStatusEnum.BATTERY_COND_NOT_AVAILABLE;
                BatteryStatusFunction.BatterHealthStatusEnum battStatus = BatteryStatusFunction.BatterHealthStatusEnum.BATTERY_COND_NOT_AVAILABLE;

                Dictionary<BatteryStatusFunction.BatteryType, BatteryStatusFunction.BatterHealthStatusEnum> dBattStatus = VCAgentInstance.CommonAPIInstance.GetBatteryHealth();

                int batteryCount = dBattStatus.Count;
                if (batteryCount > 0)
                {
                    if (batteryDriverNum == 1)
                    {
                        // All entries are read and the last one wins; with a single entry that is
                        // its value.
                        foreach (KeyValuePair<BatteryStatusFunction.BatteryType, BatteryStatusFunction.BatterHealthStatusEnum> state in dBattStatus)
                        {
                            battStatus = state.Value;
                        }

                        XMLWrapper item = vc.NewChild("BatteryHealth", string.Empty);
                        AddBatteryInfoToXml(ref item, battStatus, BatteryInfoEnum.Single);
                    }

                    if (batteryDriverNum == 2)
                    {
                        foreach (KeyValuePair<BatteryStatusFunction.BatteryType, BatteryStatusFunction.BatterHealthStatusEnum> state in dBattStatus)
                        {
                            // Only the internal and external keys are recognised; any other key is
                            // ignored.
                            if (state.Key == BatteryStatusFunction.BatteryType.BATT_INTERNAL)
                            {
                                intBattStatus = state.Value;
                                _internalBatteryExist = true;
                            }
                            if (state.Key == BatteryStatusFunction.BatteryType.BATT_EXTERNAL)
                            {
                                extBattStatus = state.Value;
                                _externalBatteryExist = true;
                            }
                        }

                        if (_internalBatteryExist)
                        {
                            //Internal battery health report.
                            XMLWrapper item = vc.NewChild("InternalBatteryHealth", string.Empty);
                            AddBatteryInfoToXml(ref item, intBattStatus, BatteryInfoEnum.Internal);
                        }

                        // When an external battery is present, it is reported as BatteryHealth and
                        // the method returns, so the placeholder below is never added.
                        if (_externalBatteryExist)
                        {
                            //Not internal battery health report.
                            XMLWrapper item = vc.NewChild("BatteryHealth", string.Empty);
                            AddBatteryInfoToXml(ref item, extBattStatus, BatteryInfoEnum.External);
                            return;
                        }

                        // Reached only with an internal battery and no external one. This
                        // BatteryHealth placeholder uses literal text instead of resource lookups,
                        // unlike the no-battery branch below.
                        if(_internalBatteryExist)
                        {
                            XMLWrapper item = vc.NewChild("BatteryHealth", string.Empty);
                            item.AddAttribute("HelpTopic", "BatteryHealth");
                            item.AddAttribute("Task", "BatteryHealth");
                            item.AddAttribute("Description", "");
                            item.AddAttribute("BatteryLife", "No battery");
                        }
                    }
                }
            }
            else
            {
                // With no battery at all, the node is filled from resources and neither health
                // field is set, so a later export stores "Not available".
                XMLWrapper item = vc.NewChild("BatteryHealth", string.Empty);
                item.AddAttribute("HelpTopic", "BatteryHealth");
                item.AddAttribute("Task", _VCComm.ReadResourceValue(VCCommonData.PELVOVANResource, "BatteryHealth"));
                item.AddAttribute("Description", _VCComm.ReadResourceValue(VCCommonData.PELVOVANResource, "BatteryIsNotExisted"));
                item.AddAttribute("BatteryLife", _VCComm.ReadResourceValue(VCCommonData.PELVOVANResource, "NoBattery"));
            }
             
        }
        
        /// <summary>
        /// Turns one health value into resource-based attributes. For example, Internal with GOOD
        /// gives the description key "InternalBatteryIsGood" and the life key "Good", and sets the
        /// internal health field to "Good". External and Single set the other field instead.
        /// </summary>
        private void AddBatteryInfoToXml(ref XMLWrapper item, BatteryStatusFunction.BatterHealthStatusEnum battStatus, BatteryInfoEnum batteryInfoEnum)
        {
            string description = string.Empty;
            string batteryLife = string.Empty;
            string batteryResource = string.Empty;

            switch (batteryInfoEnum)
            {
                case BatteryInfoEnum.Internal:
                    batteryResource = "InternalBatteryIs";
                    break;
                case BatteryInfoEnum.External:
                    batteryResource = "ExternalBatteryIs";
                    break;
                case BatteryInfoEnum.Single:
                    batteryResource = "BatteryIs";
                    break;
                default :
                    batteryResource = string.Empty;
                    break;
            }

            switch(battStatus)
            {
                case BatteryStatusFunction.BatterHealthStatusEnum.BATTERY_COND_EXCELLENT:
                    batteryLife = BATTERY_LIFE_EXCELLENT;
                    description = batteryResource + BATTERY_LIFE_EXCELLENT;

                    if (batteryInfoEnum == BatteryInfoEnum.Internal)
                        _internalbatteryHealthStatusforReg = BATTERY_LIFE_EXCELLENT;

                    if (batteryInfoEnum == BatteryInfoEnum.External || batteryInfoEnum == BatteryInfoEnum.Single)
                        _batteryHealthStatusforReg = BATTERY_LIFE_EXCELLENT;
                    break;
                    
                case BatteryStatusFunction.BatterHealthStatusEnum.BATTERY_COND_GOOD:
                    batteryLife = BATTERY_LIFE_GOOD;
                    description = batteryResource + BATTERY_LIFE_GOOD;

                    if (batteryInfoEnum == BatteryInfoEnum.Internal)
                        _internalbatteryHealthStatusforReg = BATTERY_LIFE_GOOD;

                    if (batteryInfoEnum == BatteryInfoEnum.External || batteryInfoEnum == BatteryInfoEnum.Single)
                        _batteryHealthStatusforReg = BATTERY_LIFE_GOOD;
                    break;
                        
                case BatteryStatusFunction.BatterHealthStatusEnum.BATTERY_COND_POOR:
                    batteryLife = BATTERY_LIFE_POOR;
                    description = batteryResource + BATTERY_LIFE_POOR;

                    if (batteryInfoEnum == BatteryInfoEnum.Internal)
                        _internalbatteryHealthStatusforReg = BATTERY_LIFE_POOR;

                    if (batteryInfoEnum == BatteryInfoEnum.External || batteryInfoEnum == BatteryInfoEnum.Single)
                        _batteryHealthStatusforReg = BATTERY_LIFE_POOR;
                    break;
                        
                case BatteryStatusFunction.BatterHealthStatusEnum.BATTERY_COND_CRITICAL:
                    batteryLife = BATTERY_LIFE_CRITICAL;
                    description = batteryResource + BATTERY_LIFE_CRITICAL;

                    if (batteryInfoEnum == BatteryInfoEnum.Internal)
                        _internalbatteryHealthStatusforReg = BATTERY_LIFE_CRITICAL;

                    if (batteryInfoEnum == BatteryInfoEnum.External || batteryInfoEnum == BatteryInfoEnum.Single)
                        _batteryHealthStatusforReg = BATTERY_LIFE_CRITICAL;
                    break;

                // Any other health value leaves both keys empty and touches neither field, so the
                // fields keep the empty value set by ConstructBatteryReport.
                default:
                    batteryLife = string.Empty;
                    description = string.Empty;
                    break;
            }
            
            item.AddAttribute("HelpTopic", "BatteryHealth");
            item.AddAttribute("Task", _VCComm.ReadResourceValue(VCCommonData.PELVOVANResource, "BatteryHealth"));
            // Both keys go through the resource lookup, so each attribute holds the looked-up text
            // rather than the key itself.
            item.AddAttribute("Description", _VCComm.ReadResourceValue(VCCommonData.PELVOVANResource, description));
            item.AddAttribute("BatteryLife", _VCComm.ReadResourceValue(VCCommonData.PELVOVANResource, batteryLife));
        }
        
        /// <summary>
        /// Adds one BatteryBCF node whose Status is "Enable" or "Disable" according to IsEnableBCF,
        /// with a link and argument from GetVCCInfor, and then a TotalMarker child after it.
        /// </summary>
        public void ConstructBCFReport(ref XMLWrapper vc, ref XMLWrapper xml)
        {
            string setting = string.Empty;
            string description = string.Empty;
            string link = string.Empty;
            string arg = string.Empty;

            BatteryStatusFunction batteryStatus = new BatteryStatusFunction();

            // As in the battery report, the caller's vc is replaced by the found or new VC
            // element.
            vc = xml.GetChildWithTag("VC");
            if (vc == null)
                vc = xml.NewChild("VC", string.Empty);
            
            if (batteryStatus.IsEnableBCF())
            {
                setting = "Enable";
                description = "BatteryCareFunctionEnable";
            }
            else
            {
                setting = "Disable";
                description = "BatteryCareFunctionDisable";
            }

            XMLWrapper item = vc.NewChild("BatteryBCF", string.Empty);
            item.AddAttribute("HelpTopic", "BatteryCareFunction");
            item.AddAttribute("Task", _VCComm.ReadResourceValue(VCCommonData.PELVOVANResource, "BatteryCareFunction"));
            item.AddAttribute("Description", _VCComm.ReadResourceValue(VCCommonData.PELVOVANResource, description));
            item.AddAttribute("Status", setting);
            _VCComm.GetVCCInfor(out link, out arg);
            item.AddAttribute("Link", link);
            item.AddAttribute("Arg", arg);
            // Added last, after the BatteryBCF node, with the text "s".
            vc.NewChild("TotalMarker", "s");
        }

        /// <summary>
        /// Starts a new report: the root is named rootNode with UTF-8 encoding, and a fresh VC
        /// element carries the date, model, serial number, tag, network and disk entries.
        /// </summary>
        public void CreateXML(ref XMLWrapper vc, ref XMLWrapper xml, DateTime rDate)
        {
            CultureInfo ci = new CultureInfo(_VCComm.CurrentCulture);
            // create a new one-click report file
            xml.Encoding = "utf-8";
            xml.Standalone = true;
            xml.Tag = "rootNode";
            // Clearing happens only when vc is non-null; with a null vc, existing content in xml
            // is not cleared before the new VC element is added.
            if (vc != null)
            {
                vc.Clear();
                xml.Clear();
            }

            vc = xml.NewChild("VC", string.Empty);
            // The date uses the full date/time pattern "F" of the VC culture, so its text depends
            // on that culture.
            vc.AddAttribute("Date", rDate.ToString("F", ci));

            XMLWrapper item;
            item = vc.NewChild("ModelName", string.Empty);
            // The model, serial and tag values are also kept in fields of this instance.
            VCAgentInstance.CommonAPIInstance.GetModelName(ref _modelName);
            item.AddAttribute("Name", _modelName);
            item = vc.NewChild("SerialNumber", string.Empty);
            VCAgentInstance.CommonAPIInstance.GetSerialNumber(ref _serialNumber);
            item.AddAttribute("SNumber", _serialNumber);
            item = vc.NewChild("STAG", string.Empty);
            VCAgentInstance.CommonAPIInstance.GetServiceTag(ref _stag);
            item.AddAttribute("Stag", _stag);

            try
            {
                string ip = string.Empty, gateway = string.Empty, ping = string.Empty;
                _acc.GetIPAddress(ref ip, ref gateway, ref ping);
                // If reading the network data throws, the catch below drops the Network node and
                // the report carries on.
                _IPList = new List<string> { ip, gateway, ping };
                item = vc.NewChild("Network", string.Empty);
                item.AddAttribute("HelpTopic", "NetworkInfo");
                item.AddAttribute("IP", _IPList[0]);
                item.AddAttribute("GW", _IPList[1]);
                item.AddAttribute("PING", _IPList[2]);
            }
            catch
            {
            }

            try
            {
                string[] HDDInfoOut = VCAgentInstance.CommonAPIInstance.GetHDDInfoForOCC();
                // The array holds pairs: each even index is a disk ID and the next entry is its
                // usage, so four entries give two HardDisk nodes. An exception, including one from
                // a last ID with no usage, stops the loop but keeps the nodes already added.
                for (int i = 0; i < HDDInfoOut.Length; i += 2)
                {
                    item = vc.NewChild("HardDisk", string.Empty);
                    item.AddAttribute("HelpTopic", "HDDUsage");
                    item.AddAttribute("ID", HDDInfoOut[i]);
                    item.AddAttribute("Usage", HDDInfoOut[i + 1]);
                }
            }
            catch
            {
            }
        }
        

        /// <summary>
        /// Appends one check element with every attribute taken as given; Clicked always starts as
        /// "0".
        /// </summary>
        public void AddRecord_Click(XMLWrapper vc, string name, string task,
            string description, string result, string link, string arg)
        {
            XMLWrapper cCheck = vc.NewChild("check", string.Empty);
            cCheck.AddAttribute("HelpTopic", name);
            cCheck.AddAttribute("Task", task);
            cCheck.AddAttribute("Description", description);
            cCheck.AddAttribute("Result", result);
            cCheck.AddAttribute("Link", link);
            cCheck.AddAttribute("Arg", arg);
            cCheck.AddAttribute("Clicked", "0");
        }

        /// <summary>
        /// Writes the health words kept by the last battery report to settings, only in the Japan
        /// region. One driver stores the main word in slot 1. Two drivers store the internal word
        /// in slot 1 and the other in slot 2. Any other count writes nothing, and exceptions are
        /// swallowed.
        /// </summary>
        public void ExportBatteryState()
        {
            if (CommonInfor.GetRegionEnumValue() != RegionID.Japan)
            {
                return;
            }

            BatteryStatusFunction BStatus = new BatteryStatusFunction();

            int batteryDriverNum = 0;
            // The driver count is read again here rather than taken from the battery report, and
            // it decides which slots are written.
            BStatus.GetBatteryDriverNum(out batteryDriverNum);

            try
            {
                if (string.IsNullOrEmpty(_internalbatteryHealthStatusforReg))
                {
                    // The replacement stays in the field, so a later export without a new battery
                    // report writes the same word.
                    _internalbatteryHealthStatusforReg = BATTERY_LIFE_NOT_AVAILABLE;
                }
                if (string.IsNullOrEmpty(_batteryHealthStatusforReg))
                {
                    _batteryHealthStatusforReg = BATTERY_LIFE_NOT_AVAILABLE;
                }

                if (batteryDriverNum == 1)
                {
                    VCAgentInstance.SettingMgrInstance.SetOCCinfo_1(_batteryHealthStatusforReg);
                }
                else if (batteryDriverNum == 2)
                {
                    VCAgentInstance.SettingMgrInstance.SetOCCinfo_1(_internalbatteryHealthStatusforReg);
                    VCAgentInstance.SettingMgrInstance.SetOCCinfo_2(_batteryHealthStatusforReg);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates an empty reportlist file only when none exists at the path; an existing file is
        /// left unchanged.
        /// </summary>
        private void InitOCCRepListxml()
        {

            if ( !File.Exists(_OCCRepListFileName) )
            {
                XMLWrapper xml = new XMLWrapper();
                xml.Encoding = "UTF-8";
                xml.Tag = "reportlist";
                xml.SaveXml(_OCCRepListFileName);
            }
        }
    }

}
