using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Microsoft.Win32;
using VCsystray.VCSettingMgrService;

namespace MiteVel.VCSettingMgrService
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    public class VCSettingMgrClient : System.ServiceModel.ClientBase<IVCSettingMgr>, IVCSettingMgr
    {        
        public VCSettingMgrClient()
        {
        }
        
        public VCSettingMgrClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public VCSettingMgrClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public VCSettingMgrClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public VCSettingMgrClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        public string GetPopUpDate()
        {
            return base.Channel.GetPopUpDate();
        }
        
        public void SetPopUpStatus(string strValue)
        {
            base.Channel.SetPopUpStatus(strValue);
        }

        public string GetPopUpStatus()
        {
            return base.Channel.GetPopUpStatus();
        }
           
        public void SetDisableMetrics(string strValue)
        {
            base.Channel.SetDisableMetrics(strValue);
        }
        
        public string GetDisableMetrics()
        {
            return base.Channel.GetDisableMetrics();
        }

        public void SetIntelPerfLastCollected(string strValue)
        {
            base.Channel.SetIntelPerfLastCollected(strValue);
        }

        public string GetIntelPerfLastCollected()
        {
            return base.Channel.GetIntelPerfLastCollected();
        }

        public void SetIntelDataLastCollected(string strValue)
        {
            base.Channel.SetIntelDataLastCollected(strValue);
        }

        public string GetIntelDataLastCollected()
        {
            return base.Channel.GetIntelDataLastCollected();
        }

        public void SetRetryMetrics(string strValue)
        {
            base.Channel.SetRetryMetrics(strValue);
        }
        
        public string GetRetryMetrics()
        {
            return base.Channel.GetRetryMetrics();
        }

        public void SetBootNum(string strValue)
        {
            base.Channel.SetBootNum(strValue);
        }
        public string GetBootNum()
        {
            return base.Channel.GetBootNum();
        }

        public void SetLastRunSelfheal(string strValue)
        {
            base.Channel.SetLastRunSelfheal(strValue);
        }

        public string GetLastRunSelfheal()
        {
            return base.Channel.GetLastRunSelfheal();
        }

        public void SetLastGetTopicXml(string strValue)
        {
            base.Channel.SetLastGetTopicXml(strValue);
        }

        public string GetLastGetTopicXml()
        {
            return base.Channel.GetLastGetTopicXml();
        }

        public void DeleteRegistryValue(string strValue)
        {
            base.Channel.DeleteRegistryValue(strValue);
        }

        public void SetLastOneClickRun(string strValue)
        {
            base.Channel.SetLastOneClickRun(strValue); 
        }

        public void SetOCCinfo_1(string strValue)
        {
            base.Channel.SetOCCinfo_1(strValue);
        }


        public void SetOCCinfo_2(string strValue)
        {
            base.Channel.SetOCCinfo_2(strValue);
        }

        public void SetAutoRunOCC(string strValue) 
        {
            base.Channel.SetAutoRunOCC(strValue);
        }

        public uint GetUserSettingValue(out uint outValue, SettingEnum eValue)
        {
            return base.Channel.GetUserSettingValue(out outValue, eValue);
        }

        public uint GetDefaultSettingValue(out uint outValue, SettingEnum eValue, bool bDefault)
        {
            return base.Channel.GetDefaultSettingValue(out outValue, eValue, bDefault);
        }

        public uint SetUserSettingValue(SettingEnum eValue, uint uSetValue)
        {
            return base.Channel.SetUserSettingValue(eValue, uSetValue);
        }

        public void ExecuteWinSchtasksExe(string arguments)
        {
            base.Channel.ExecuteWinSchtasksExe(arguments);
        }

        public string NextOCCSilentRunTime()
        {
            return base.Channel.NextOCCSilentRunTime();
        }

        public void VerifyAndRestorePreinstallRegistry()
        {
            base.Channel.VerifyAndRestorePreinstallRegistry();
        }

        public void ImportVCSettingInfo()
        {
            base.Channel.ImportVCSettingInfo();
        }

        public void ExportVCSettingInfo()
        {
            base.Channel.ExportVCSettingInfo();
        }

        public bool GetGUID(ref string strGUID)
        {
            return base.Channel.GetGUID(ref strGUID);
        }

        public void TryToCommunication()
        {
            base.Channel.TryToCommunication();
        }

        public bool vcSetRegistryValue(string strItem, string strValue)
        {
            return base.Channel.vcSetRegistryValue(strItem, strValue);
        }

        public bool SetRegistryValue(string path, string item, string val)
        {
            return base.Channel.SetRegistryValue(path, item, val);
        }

        public void SetAuditModeState(bool bIsAudit)
        {
            base.Channel.SetAuditModeState(bIsAudit);
        }

        public bool IsAuditModeState()
        {
            return base.Channel.IsAuditModeState();
        }

        public void SetEulaAcceptedState(bool bIsAccepted)
        {
            base.Channel.SetEulaAcceptedState(bIsAccepted);
        }

        public bool IsEulaAccepted()
        {
            return base.Channel.IsEulaAccepted();
        }

        public void SetLastAdvisorsCheckTime(DateTime dateTime)
        {
            base.Channel.SetLastAdvisorsCheckTime(dateTime);
	    }

	    public bool GetLastAdvisorsCheckTime(out DateTime dateTime)
	    {
	    	return base.Channel.GetLastAdvisorsCheckTime(out dateTime);
	    }

	    public void SetFirstBootTime(DateTime dateTime)
	    {
	    	base.Channel.SetFirstBootTime(dateTime);
	    }

	    public bool GetFirstBootTime(out DateTime dateTime)
	    {
	    	return base.Channel.GetFirstBootTime(out dateTime);
	    }

	    public bool GetMiteVelVersion(out string version)
	    {
	    	return base.Channel.GetMiteVelVersion(out version);
	    }

	    public bool IsFirstCallMe()
		{
			return base.Channel.IsFirstCallMe();
		}

		public string GetReportIndexNumber()
		{
		    return base.Channel.GetReportIndexNumber();
		}

		public void SetReportIndexNumber(string indexNumber)
		{
		    base.Channel.SetReportIndexNumber(indexNumber);
		}
        
        public string GetLoggingLevel()
        {
           return base.Channel.GetLoggingLevel();
        }
        
        public void SetProgressBarText(string text)
		{
		    base.Channel.SetProgressBarText(text);
		}
        
        public void SetProgressBarPercent(string percent)
        {
             base.Channel.SetProgressBarPercent(percent);
        }
        
         public string GetProgressBarText()
		{
		    return base.Channel.GetProgressBarText();
		}
        
        public string GetProgressBarPercent()
        {
            return base.Channel.GetProgressBarPercent();
        }
        
        public void SetMiteVelValue(string value)
        {
            base.Channel.SetMiteVelValue(value);
           
        }
        
        public string GetMiteVelValue()
        {
            return base.Channel.GetMiteVelValue();
        }

        public void SetIntelligentURL(string strValue)
        {
            base.Channel.SetIntelligentURL(strValue);
        }

        public string GetIntelligentURL()
        {
            return base.Channel.GetIntelligentURL();
        }

        public void SetHDDReportNum(string strValue)
        {
            base.Channel.SetHDDReportNum(strValue);
        }

        public string GetHDDReportNum()
        {
            return base.Channel.GetHDDReportNum();
        }

        public void SetSeagateEulaAcceptedState(bool bIsAccepted)
        {
            base.Channel.SetSeagateEulaAcceptedState(bIsAccepted);
        }

        public bool IsSeagateEulaAccepted()
        {
            return base.Channel.IsSeagateEulaAccepted();
        }

        public void SetDefragStatus(string strValue)
        {
            base.Channel.SetDefragStatus(strValue);
        }
        
        public string GetDefragStatus()
        {
            return base.Channel.GetDefragStatus();
        }

        public void SetUploadNowValue(string strValue)
        {
            base.Channel.SetUploadNowValue(strValue);
        }

        public string GetUploadNowValue()
        {
            return base.Channel.GetUploadNowValue();
        }

        public void SetPopUpDate(string strValue)
        {
            base.Channel.SetPopUpDate(strValue);
        }
    }
}
