using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MiteVel.CRMAgentService
{
	[DebuggerStepThrough]
	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	public class CRMAPIClient : DuplexClientBase<ICRMAPI>, ICRMAPI
	{
		public CRMAPIClient(InstanceContext callbackInstance)
			: base(callbackInstance)
		{
		}

		public CRMAPIClient(InstanceContext callbackInstance, string endpointConfigurationName)
			: base(
				callbackInstance,
				endpointConfigurationName)
		{
		}

		public CRMAPIClient(InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress)
			: base(
				callbackInstance,
				endpointConfigurationName,
				remoteAddress)
		{
		}

		public CRMAPIClient(
			InstanceContext callbackInstance, 
			string endpointConfigurationName, 
			EndpointAddress remoteAddress)
			: base(
				callbackInstance,
				endpointConfigurationName,
				remoteAddress)
		{
		}

		public CRMAPIClient(
			InstanceContext callbackInstance,
			Binding binding,
			EndpointAddress remoteAddress)
			: base(
				callbackInstance,
				binding,
				remoteAddress)
		{
		}

		public void CreateForUFD(int nDriveIndex)
		{
			Channel.CreateForUFD(nDriveIndex);
		}

		public void SetDriveIndex(int nDriveIndex)
		{
			Channel.SetDriveIndex(nDriveIndex);
		}

		public int EjectofUFDMedia(int nDriveIndex)
		{
			return Channel.EjectofUFDMedia(nDriveIndex);
		}

		public bool JudgeIsACPowerOnOfUFD()
		{
			return Channel.JudgeIsACPowerOnOfUFD();
		}

		public void SubscribeToVCIEventsForCreate()
		{
			Channel.SubscribeToVCIEventsForCreate();
		}

		public void UnsubscribeFromVCIEventsForCreate()
		{
			Channel.UnsubscribeFromVCIEventsForCreate();
		}

		public void SubscribeToUFDMediaEventsForCreate()
		{
			Channel.SubscribeToUFDMediaEventsForCreate();
		}

		public void UnsubscribeFromUFDMediaEventsForCreate()
		{
			Channel.UnsubscribeFromUFDMediaEventsForCreate();
		}

		public void SubscribeToVCIEventsForBurn()
		{
			Channel.SubscribeToVCIEventsForBurn();
		}

		public void UnsubscribeFromVCIEventsForBurn()
		{
			Channel.UnsubscribeFromVCIEventsForBurn();
		}

		public void SubscribeToUFDMediaEventsForBurn()
		{
			Channel.SubscribeToUFDMediaEventsForBurn();
		}

		public void UnsubscribeFromUFDMediaEventsForBurn()
		{
			Channel.UnsubscribeFromUFDMediaEventsForBurn();
		}

		public void TryToCommunication()
		{
			Channel.TryToCommunication();
		}

		public void VCIEnableLog(string strLogLevel)
		{
			Channel.VCIEnableLog(strLogLevel);
		}

		public void Dispose()
		{
			Channel.Dispose();
		}

		public void CleanUpForVC()
		{
			Channel.CleanUpForVC();
		}

		public void InitialCRMAgnet()
		{
			Channel.InitialCRMAgnet();
		}

		public void SetDiscDriverIndex(int index)
		{
			Channel.SetDiscDriverIndex(index);
		}

		public bool GetDriverDiscExist()
		{
			return Channel.GetDriverDiscExist();
		}

		public void SetVerify(bool bVer)
		{
			Channel.SetVerify(bVer);
		}

		public void CreateRecoveryDiscsInstance(string strParm)
		{
			Channel.CreateRecoveryDiscsInstance(strParm);
		}

		/// <summary>
		/// Judge is enough HDD space
		/// </summary>
		/// <param name="iNeedToClear">Need to clear size</param>
		/// <returns>HDD state</returns>
		public HDDState JundgeIsEnoughHDDSpace(out double iNeedToClear, int nRecorderIndex)
		{
			var val = Channel.JundgeIsEnoughHDDSpace(out iNeedToClear, nRecorderIndex);
			return val;
		}

		public bool JudgeIsACPowerOn()
		{
			return Channel.JudgeIsACPowerOn();
		}

		public object[] JudgeRecordersList()
		{
			return Channel.JudgeRecordersList();
		}

		public MediaState GetMediaStateForDVD(int nRecorderIndex)
		{
			return Channel.GetMediaStateForDVD(nRecorderIndex);
		}

		public MediaType GetMediaTypeForDVD(int nRecorderIndex)
		{
			return Channel.GetMediaTypeForDVD(nRecorderIndex);
		}

		public object[] GetSupportedMediaTypesForDVD()
		{
			return Channel.GetSupportedMediaTypesForDVD();
		}

		/// <summary>
		/// Get recovery disks count in the driver by media type.
		/// </summary>
		/// <param name="type">Media type</param>
		/// <returns>Disks count</returns>
		public int GetRecoveryDiscsCountForDVD(MediaType type)
		{
			var val = Channel.GetRecoveryDiscsCountForDVD(type);
			return val;
		}

		public void InitializeForDVD()
		{
			Channel.InitializeForDVD();
		}

		public void UnInitializeForDVD()
		{
			Channel.UnInitializeForDVD();
		}

		public int SelectedRecorderForDVD(int index)
		{
			return Channel.SelectedRecorderForDVD(index);
		}

		public void BurnDisc(int index)
		{
			Channel.BurnDisc(index);
		}

		public double GetProgress()
		{
			return Channel.GetProgress();
		}

		public bool GetDriverUFDExist()
		{
			return Channel.GetDriverUFDExist();
		}

		public void CreateRecoverUFDInstance()
		{
			Channel.CreateRecoverUFDInstance();
		}

		public int GetUFDVolumeNameForUFD(int nIndex, ref string strVolumeName)
		{
			return Channel.GetUFDVolumeNameForUFD(nIndex, ref strVolumeName);
		}

		public int GetUFDDeviceNameForUFD(int nIndex, ref string strDeviceName)
		{
			return Channel.GetUFDDeviceNameForUFD(nIndex, ref strDeviceName);
		}

		public int GetUFDCapacityForUFD(int nDriveIndex, ref ulong fSize)
		{
			return Channel.GetUFDCapacityForUFD(nDriveIndex, ref fSize);
		}

		public int IsUFDUsableForUFD(ulong fUFDSize, ulong fRecoverySize, ref bool bIsUsable)
		{
			return Channel.IsUFDUsableForUFD(fUFDSize, fRecoverySize, ref bIsUsable);
		}

		public object[] GetUFDList()
		{
			return Channel.GetUFDList();
		}

		public bool GetRecoverySizeForUFD(ref ulong fSize)
		{
			return Channel.GetRecoverySizeForUFD(ref fSize);
		}


		public int JudgeIsUFDWriteProtected(int nDriveIndex, ref bool bIsProtected)
		{
			return Channel.JudgeIsUFDWriteProtected(nDriveIndex, ref bIsProtected);
		}

		public bool InitializeForUFD()
		{
			return Channel.InitializeForUFD();
		}

		public void UnInitializeForUFD()
		{
			Channel.UnInitializeForUFD();
		}

		public void JudgeDoUFDVerification(bool verifyDisc)
		{
			Channel.JudgeDoUFDVerification(verifyDisc);
		}
	}
}
