using System;
using System.ServiceModel;
using System.Diagnostics;

using MiteVel.VCOneClick.GalleRelService;
using MiteVel.VCOneClick.SystemTuneupService;
using MiteVel.VCOneClick.WindowsSecurityService;
using MiteVel.VCOneClick.VCSettingMgrService;
using MiteVel.VCOneClick.CommonAPIService;
using VCUtility;

namespace MiteVel.VCOneClick
{
	public class VCAgentInstance
	{
		/// <summary>
		/// This holds one client per process, shared through GalleRelInstance. It is null until
		/// first use and after recovery or Initialize.
		/// </summary>
		private static volatile GalleRelAgentClient _galleRelInstance = null;
		private static Object _galleRelSyncRoot = new Object();
		/// <summary>
		/// Get GalleRel Instance
		/// </summary>
		public static GalleRelAgentClient GalleRelInstance
		{
			get
			{
				// Every access first asks for the agent service to be opened, so the probe below
				// runs against a started service.
				VCCommonFunc.Instance.OpenVCAgentService();

				// The whole check and rebuild runs under the lock, so no other thread's
				// recovery can clear or replace the client between a test and its use.
				lock (_galleRelSyncRoot)
				{
					// If _galleRelInstance has been created
					if (_galleRelInstance != null)
					{
						// Check the agentProcess is still alive or not first
						// Try to ACK the process and service become ok or not
						try
						{
							// The probe throws CommunicationException if the agent behind this client
							// can no longer be reached. Recovery then aborts and clears the field, so
							// the null branch below builds a new client in the same call.
							_galleRelInstance.TryToCommunication();
						}
						catch (CommunicationException)
						{ // Meaning, process has been killed or unexpected error occurs
							TryRecoveryIntelCommunication();
						}
					}

					// If it is the very first time, _galleRelInstance will be null
					// We can create it and do other initialization there
					if (_galleRelInstance == null)
					{
						_galleRelInstance = new GalleRelAgentClient();
					}
					// Monitor Instance was created
					// Check further to see if this instance was created lasted
					// Meaning GalleRelProcess was restarted
					else if (_galleRelInstance.State == CommunicationState.Faulted ||
											_galleRelInstance.State == CommunicationState.Closed)
					{
						// A WCF client that is Faulted or Closed cannot be reopened. Abort tears it
						// down without the exception that Close can throw on a faulted channel, so a
						// fresh client takes its place.
						_galleRelInstance.Abort();

						_galleRelInstance = new GalleRelAgentClient();
					}

					// The returned reference can be replaced on a later access. Callers that hold it
					// across calls may keep a client that has since been aborted.
					return _galleRelInstance;
				}
			}
		}

		private static volatile SystemTuneupClient _systemTuneupInstance = null;
		private static Object _systemTuneupSyncRoot = new Object();
		/// <summary>
		/// Get System Tuneup Agent Instance
		/// </summary>
		public static SystemTuneupClient SystemTuneupInstance
		{
			get
			{
				VCCommonFunc.Instance.OpenVCAgentService();

				// The whole check and rebuild runs under the lock, so no other thread's
				// recovery can clear or replace the client between a test and its use.
				lock (_systemTuneupSyncRoot)
				{
					// If _systemTuneupInstance has been created
					if (_systemTuneupInstance != null)
					{
						// Check the agentProcess is still alive or not first
						// Try to ACK the process and service become ok or not
						try
						{
							// This does the same probe and recovery as GalleRelInstance. A failed
							// probe nulls the field, so a new SystemTuneupClient is built below.
							_systemTuneupInstance.TryToCommunication();
						}
						catch (CommunicationException)
						{ // Meaning, process has been killed or unexpected error occurs
							TryRecoverySystemTuneupCommunication();
						}
					}

					// If it is the very first time, _systemTuneupInstance will be null
					// We can create it and do other initialization there
					if (_systemTuneupInstance == null)
					{
						_systemTuneupInstance = new SystemTuneupClient();
					}
					// System Tuneup Instance was created
					// Check further to see if this instance was created lasted
					// Meaning the agent was restarted
					else if (_systemTuneupInstance.State == CommunicationState.Faulted ||
											_systemTuneupInstance.State == CommunicationState.Closed)
					{
						// Abort before replacing, because a Faulted or Closed client cannot be reused.
						_systemTuneupInstance.Abort();

						_systemTuneupInstance = new SystemTuneupClient();
					}

					return _systemTuneupInstance;
				}
			}
		}

		private static volatile WindowsSecurityClient _windowsSecurityInstance = null;
		private static Object _windowsSecuritySyncRoot = new Object();
		/// <summary>
		/// Get Windows Security Instance
		/// </summary>
		public static WindowsSecurityClient WindowsSecurityInstance
		{
			get
			{
				VCCommonFunc.Instance.OpenVCAgentService();

				// The whole check and rebuild runs under the lock, so no other thread's
				// recovery can clear or replace the client between a test and its use.
				lock (_windowsSecuritySyncRoot)
				{
					// If _windowsSecurityInstance has been created
					if (_windowsSecurityInstance != null)
					{
						try
						{
							// A failed probe clears the field through TryRecoveryWSCCommunication, so
							// the null branch recreates the client.
							_windowsSecurityInstance.TryToCommunication();
						}
						catch (CommunicationException)
						{
							TryRecoveryWSCCommunication();
						}
					}

					// If it is the very first time, _windowsSecurityInstance will be null
					// We can create it and do other initialization there
					if (_windowsSecurityInstance == null)
					{
						_windowsSecurityInstance = new WindowsSecurityClient();
					}
					// Windows Security Instance was created
					// Check further to see if this instance was created lasted
					// Meaning the agent was restarted
					else if (_windowsSecurityInstance.State == CommunicationState.Faulted ||
											_windowsSecurityInstance.State == CommunicationState.Closed)
					{
						_windowsSecurityInstance.Abort();

						_windowsSecurityInstance = new WindowsSecurityClient();
					}

					return _windowsSecurityInstance;
				}
			}
		}

		private static volatile VCSettingMgrClient _settingMgrInstance = null;
		private static Object _settingMgrSyncRoot = new Object();
		/// <summary>
		/// Get Setting Manager Instance
		/// </summary>
		public static VCSettingMgrClient SettingMgrInstance
		{
			get
			{
				VCCommonFunc.Instance.OpenVCAgentService();

				// The whole check and rebuild runs under the lock, so no other thread's
				// recovery can clear or replace the client between a test and its use.
				lock (_settingMgrSyncRoot)
				{
					// If _settingMgrInstance has been created
					if (_settingMgrInstance != null)
					{
						try
						{
							// A failed probe clears the field through
							// TryRecoverySettingMgrCommunication, so the null branch recreates the
							// client.
							_settingMgrInstance.TryToCommunication();
						}
						catch (CommunicationException)
						{
							TryRecoverySettingMgrCommunication();
						}
					}

					// If it is the very first time, _settingMgrInstance will be null
					// We can create it and do other initialization there
					if (_settingMgrInstance == null)
					{
						_settingMgrInstance = new VCSettingMgrClient();
					}
					// Setting Manager Instance was created
					// Check further to see if this instance was created lasted
					// Meaning the agent was restarted
					else if (_settingMgrInstance.State == CommunicationState.Faulted ||
											_settingMgrInstance.State == CommunicationState.Closed)
					{
						_settingMgrInstance.Abort();

						_settingMgrInstance = new VCSettingMgrClient();
					}

					return _settingMgrInstance;
				}
			}
		}

		private static volatile CommonAPIClient _commonAPIInstance = null;
		private static Object _commonAPISyncRoot = new Object();

		/// <summary>
		/// Get Common API Instance
		/// </summary>
		public static CommonAPIClient CommonAPIInstance
		{
			get
			{
				VCCommonFunc.Instance.OpenVCAgentService();

				// The whole check and rebuild runs under the lock, so no other thread's
				// recovery can clear or replace the client between a test and its use.
				lock (_commonAPISyncRoot)
				{
					// If _commonAPIInstance has been created
					if (_commonAPIInstance != null)
					{
						try
						{
							// A failed probe clears the field through
							// TryRecoveryCommonAPICommunication, so the null branch recreates the
							// client.
							_commonAPIInstance.TryToCommunication();
						}
						catch (CommunicationException)
						{
							// Process was existed -> service cannot communication
							// Running service anyway
							TryRecoveryCommonAPICommunication();
						}
					}

					// If it is the very first time, _commonAPIInstance will be null
					// We can create it and do other initialization there
					if (_commonAPIInstance == null)
					{
						_commonAPIInstance = new CommonAPIClient();
					}
					// Common API Instance was created
					// Check further to see if this instance was created lasted
					// Meaning Common API Agent was restarted
					else if (_commonAPIInstance.State == CommunicationState.Faulted ||
											_commonAPIInstance.State == CommunicationState.Closed)
					{
						_commonAPIInstance.Abort();

						_commonAPIInstance = new CommonAPIClient();
					}

					return _commonAPIInstance;
				}
			}
		}

		/// <summary>
		/// This function will determined is VCAgent process existing
		/// </summary>
		/// <param name="processName">Process name</param>
		/// <returns></returns>
		static bool IsVCAgentExist( string processName)
		{
			// This returns whether a process with the given name is running, as reported by
			// VCCommonFunc.
			return VCCommonFunc.Instance.IsProcessRunning(processName);
		}

		public static void Initialize()
		{
			// Every client is dropped at once. The next access to each property creates a new
			// client through its null branch. Existing clients are not aborted here, only
			// unreferenced.
			_commonAPIInstance = null;
			_galleRelInstance = null;
			_systemTuneupInstance = null;
			_settingMgrInstance = null;
			_windowsSecurityInstance = null;
		}

		/// <summary>
		/// Recovery CommonApiService instance communication
		/// Trying restart service only
		/// </summary>
		public static void TryRecoveryCommonAPICommunication()
		{
			// In case of client agent was die. we cannot do nothing so we close _commonAPIInstance
			if (_commonAPIInstance != null)
			{
				// Aborting and nulling here leaves the other four clients untouched. Only this
				// connection is rebuilt on its next access.
				_commonAPIInstance.Abort();
				_commonAPIInstance = null;
				return;
			}
			
			// Restart Service
			VCCommonFunc.Instance.OpenVCAgentService();

			// Initialize instance
			Initialize();
		}

		/// <summary>
		/// Recovery Intel Monitor Service instance communication
		/// Trying restart service only
		/// </summary>
		public static void TryRecoveryIntelCommunication()
		{
			// In case of client agent was die
			if (_galleRelInstance != null)
			{
				// When a client exists, recovery only aborts and clears this one field and
				// returns. The getter then recreates the client on its next null check. The
				// service restart and full reset below run only when the field was already null.
				_galleRelInstance.Abort();
				_galleRelInstance = null;

				return;
			}

			// In case of service was die
			// Restart Windows Service
			VCCommonFunc.Instance.OpenVCAgentService();

			// Initialize instance
			Initialize();
		}

		/// <summary>
		/// Recovery System Tuneup instance communication
		/// Trying restart service only
		/// </summary>
		public static void TryRecoverySystemTuneupCommunication()
		{
			// In case of client agent was die
			if (_systemTuneupInstance != null)
			{
				// Only the tune-up client is dropped here. The getter rebuilds it on its next null
				// check.
				_systemTuneupInstance.Abort();
				_systemTuneupInstance = null;
				return;
			}

			// In case of service was die
			// Restart Service
			VCCommonFunc.Instance.OpenVCAgentService();
			// This is reached only when the field was already null. It clears all five clients, so
			// each getter creates a new client against the restarted service.
			Initialize();
		}

		/// <summary>
		/// Recovery Setting Monitor instance communication
		/// Trying restart service only
		/// </summary>
		public static void TryRecoverySettingMgrCommunication()
		{
			// In case of client agent was die
			if (_settingMgrInstance != null)
			{
				// Only the setting manager client is dropped here. The getter rebuilds it on its
				// next null check.
				_settingMgrInstance.Abort();
				_settingMgrInstance = null;
				return;
			}

			// In case of service was die
			// Restart Service
			VCCommonFunc.Instance.OpenVCAgentService();
			Initialize();
		}

		/// <summary>
		/// Recovery Windows Security Center instance communication
		/// Trying restart service only
		/// </summary>
		public static void TryRecoveryWSCCommunication()
		{
			// In case of client agent was die
			if (_windowsSecurityInstance != null)
			{
				// Only the security client is dropped here. The getter rebuilds it on its next
				// null check.
				_windowsSecurityInstance.Abort();
				_windowsSecurityInstance = null;
				return;
			}

			// In case of service was die
			// Restart Service
			VCCommonFunc.Instance.OpenVCAgentService();
			Initialize();
		}
	}
}
