/*
 * Hands out one shared WCF client per agent service through static properties, creating each on
 * first use and replacing it when it stops working. Each getter first makes sure the hosting
 * process is up: the agent service for most clients, and the VCOneClick program for the
 * status-check client. It then probes any cached client with TryToCommunication; on a
 * CommunicationException it calls that client's TryRecovery method, which aborts the client and
 * clears its field. A cleared field is rebuilt under that client's lock, and a client found
 * Faulted or Closed is aborted and replaced. The CRM client is built on an InstanceContext that
 * wraps a callback object, so the service can call back into this process.
 */
using VCUtility;
using Acc = MiteVel.AccFunctions;
using MiteVel.CommonAPIService;
using MiteVel.GalleRelService;
using MiteVel.VCOneClickService;
using MiteVel.VCSettingMgrService;
using MiteVel.WindowsSecurityService;
using MiteVel.SeagateToolService;
using MiteVel.SystemTuneupService;
using System.ServiceModel;
using MiteVel.CRMAgentService;
using KeyUtilities;


namespace MiteVel
{
    /// <summary>
    /// Agent Service 單例模式類別
    /// </summary>
    public class VCAgentInstance
    {
        /// <summary>
        /// The same constant is both the process name checked by OneClickInstance and the program
        /// name passed to LaunchProgram.
        /// </summary>
        private const string VCONECLICK_NAME = "VCOneClick";

        /// <summary>
        /// Each client field is volatile so that the unlocked null and state checks in the getters
        /// see the latest reference written by another thread. Each client has its own lock object,
        /// so rebuilding one client does not block the getters of the others.
        /// </summary>
        private static volatile CommonAPIClient _commonAPIInstance = null;
        private static object _commonAPISyncRoot = new object();

        private static volatile GalleRelAgentClient _galleRelInstance = null;
        private static object _galleRelSyncRoot = new object();

        private static volatile SeagateToolAgentClient _seagateToolInstance = null;
        private static object _seagateToolSyncRoot = new object();

        private static volatile SystemTuneupClient _systemTuneupInstance = null;
        private static object _systemTuneupSyncRoot = new object();

        private static volatile StatusCheckClient _oneClickInstance = null;
        private static object _oneClickSyncRoot = new object();

        private static volatile VCSettingMgrClient _settingMgrInstance = null;
        private static object _settingMgrSyncRoot = new object();

        private static volatile WindowsSecurityClient _windowsSecurityInstance = null;
        private static object _windowsSecuritySyncRoot = new object();

        /// <summary>
        /// The CRM client has no sync root of its own; its creation and replacement lock on
        /// _crmObject.
        /// </summary>
        private static volatile CRMAPIClient _crmAPIInstance = null;

        #region CRM需要callback
        private static object _crmObject = new object();
        /// <summary>
        /// Used only by OpenVCOneClickService to start the VCOneClick program.
        /// </summary>
        private static AccFunctions acc = new AccFunctions();
        /// <summary>
        /// Callback object wrapped by the CRM client's InstanceContext. A new one is made whenever
        /// the client is built from a null field. The faulted/closed rebuild reuses it. Initialize
        /// does not clear it.
        /// </summary>
        private static MiteVel.CRMAgentService.ICRMAPICallback _callbackCRM= null;
        /// <summary>
        /// The context the current CRM client was built on. It is replaced on every CRM rebuild,
        /// whether from null or from a faulted/closed client.
        /// </summary>
        private static InstanceContext _instanceCRMContext = null;
        #endregion
        
        /// <summary>
        /// 取得 CommonAPIClient 類別實力
        /// </summary>
        public static CommonAPIClient CommonAPIInstance
        {
            get
            {
                // The agent service is opened on every read, before the cached client is probed or
                // a new one is built, so a client is never created while the service is down.
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_commonAPIInstance != null)
                {
                    try
                    {
                        // Probe call on the cached client. If the channel is broken, it throws
                        // CommunicationException, and recovery aborts the client and sets the
                        // field to null so that the branch below builds a fresh one. Exceptions of
                        // other types are not caught and reach the caller.
                        _commonAPIInstance.TryToCommunication();
                    }
                    catch (CommunicationException ex)
                    {
                        TryRecoveryCommonAPICommunication();
                    }
                }

                // Double-checked creation: the unlocked test skips the lock in the usual case, and
                // the test inside the lock stops two threads that both saw null from each building
                // and storing a client.
                if (_commonAPIInstance == null)
                {
                    lock (_commonAPISyncRoot)
                    {
                        if(_commonAPIInstance == null)
                        {
                           _commonAPIInstance = new CommonAPIClient(); 
                        }
                    }
                }
                else if (_commonAPIInstance.State == CommunicationState.Faulted ||
                         _commonAPIInstance.State == CommunicationState.Closed)
                {
                    // WCF cannot reuse a Faulted or Closed client, so it is aborted, which tears
                    // it down without the graceful close that can throw on a faulted channel, and
                    // then replaced. Example: a probe that returned normally but left the state
                    // Faulted leads here, and the caller gets a new client that has not yet been
                    // opened.
                    _commonAPIInstance.Abort();
                    lock (_commonAPISyncRoot)
                    {
                        _commonAPIInstance = new CommonAPIClient();
                    }
                }

                return _commonAPIInstance;
            }

        }//end CommonAPIInstance

        /// <summary>
        /// 取得 CRMAGENTClient 類別實力
        /// </summary>
        public static CRMAPIClient CRMAPIInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_crmAPIInstance != null)
                {
                    try
                    {
                        // Recovery clears the CRM field, so the null branch below then builds a
                        // new callback object and context as well as a new client.
                        _crmAPIInstance.TryToCommunication();
                    }
                    catch (CommunicationException ex)
                    { 
                        TryRecoveryCrmAPICommunication();
                    }
                }

                if (_crmAPIInstance == null)
                {
                    lock (_crmObject)
                    {
                        if (_crmAPIInstance == null)
                        {
                            // The callback and its context must exist before the client, because
                            // the CRMAPIClient constructor takes the context that routes service
                            // callbacks to _callbackCRM.
                            _callbackCRM = new CRM.CRMCallBack();
                            _instanceCRMContext = new InstanceContext(_callbackCRM);
                            _crmAPIInstance = new CRMAPIClient(_instanceCRMContext);
                        }
                    }
                }
                else if (_crmAPIInstance.State == CommunicationState.Faulted ||
                         _crmAPIInstance.State == CommunicationState.Closed)
                {
                    // Same faulted/closed replacement as the other getters, except that the new
                    // client also needs a new context.
                    _crmAPIInstance.Abort();
                    lock (_crmObject)
                    {
                        // A faulted CRM client is rebuilt on a new InstanceContext over the same
                        // callback object, since the old context closed with the aborted channel;
                        // the callback object keeps receiving calls after the channel is replaced.
                        _instanceCRMContext = new InstanceContext(_callbackCRM);
                        _crmAPIInstance = new CRMAPIClient(_instanceCRMContext);
                    }
                }

                return _crmAPIInstance;
            }

        }//end CRMAPIInstance

        /// <summary>
        /// 取得 GalleRelClient 類別實力
        /// </summary>
        public static GalleRelAgentClient GalleRelInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_galleRelInstance != null)
                {
                    try
                    {
                        // Probe of the cached client. On a CommunicationException, recovery aborts
                        // and clears _galleRelInstance, so the null branch below rebuilds it.
                        _galleRelInstance.TryToCommunication();
                    }
                    catch (CommunicationException ex)
                    {
                        TryRecoveryIntelCommunication();
                    }
                }

                if (_galleRelInstance == null)
                {
                    lock(_galleRelSyncRoot)
                    {
                        if (_galleRelInstance == null)
                        {
                            _galleRelInstance = new GalleRelAgentClient();
                        }
                    }
                }
                else if (_galleRelInstance.State == CommunicationState.Faulted ||
                         _galleRelInstance.State == CommunicationState.Closed)
                {
                    // Aborted and replaced like the other clients when WCF reports it Faulted or
                    // Closed.
                    _galleRelInstance.Abort();
                    lock (_galleRelSyncRoot)
                    {
                        _galleRelInstance = new GalleRelAgentClient();
                    }
                }

                return _galleRelInstance;
            }
        }//end GalleRelInstance


        /// <summary>
        /// 取得 SeagateToolClient 類別實力
        /// </summary>
        public static SeagateToolAgentClient SeagateToolInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_seagateToolInstance != null)
                {
                    try
                    {
                        // Same probe step. Recovery clears only _seagateToolInstance when it is
                        // set; the other cached clients are left alone.
                        _seagateToolInstance.TryToCommunication();
                    }
                    catch (CommunicationException ex)
                    {
                        TryRecoverySeagateCommunication();
                    }
                }

                if (_seagateToolInstance == null)
                {
                    lock (_seagateToolSyncRoot)
                    {
                        if (_seagateToolInstance == null)
                        {
                            _seagateToolInstance = new SeagateToolAgentClient();
                        }
                    }
                }
                else if (_seagateToolInstance.State == CommunicationState.Faulted ||
                         _seagateToolInstance.State == CommunicationState.Closed)
                {
                    // Aborted and replaced when Faulted or Closed, under this client's own lock.
                    _seagateToolInstance.Abort();
                    lock (_seagateToolSyncRoot)
                    {
                        _seagateToolInstance = new SeagateToolAgentClient();
                    }
                }

                return _seagateToolInstance;
            }
        }//end SeagateToolInstance

        /// <summary>
        /// 取得 SystemTuneupClient 類別實力
        /// </summary>
        public static SystemTuneupClient SystemTuneupInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_systemTuneupInstance != null)
                {
                    try
                    {
                        // Same probe step. A CommunicationException here leads to
                        // _systemTuneupInstance being aborted and cleared, and then rebuilt below.
                        _systemTuneupInstance.TryToCommunication();
                    }
                    catch (CommunicationException ex)
                    {
                        TryRecoverySystemTuneupCommunication();
                    }
                }

                if (_systemTuneupInstance == null)
                {
                    lock (_systemTuneupSyncRoot)
                    {
                        if (_systemTuneupInstance == null)
                        {
                            _systemTuneupInstance = new SystemTuneupClient();
                        }
                    }
                }
                else if (_systemTuneupInstance.State == CommunicationState.Faulted ||
                         _systemTuneupInstance.State == CommunicationState.Closed)
                {
                    // Aborted and replaced when Faulted or Closed.
                    _systemTuneupInstance.Abort();
                    lock (_systemTuneupSyncRoot)
                    {
                        _systemTuneupInstance = new SystemTuneupClient();
                    }
                }

                return _systemTuneupInstance;
            }
        }//end SystemTuneupInstance

        /// <summary>
        /// Launch Status Check Instance
        /// </summary>
        public static StatusCheckClient OneClickInstance
        {
            get
            {
                // Unlike the other getters, this one does not open the agent service. It checks
                // whether the VCOneClick process is running. If it is not, it launches the program
                // and blocks for up to 15 seconds waiting for its ready event before probing the
                // client. The result of that wait is not checked, so the client is still built
                // after a timeout.
                if (!IsProcessExist(VCONECLICK_NAME))
                {
                    OpenVCOneClickService();
                }

                if (_oneClickInstance != null)
                {
                    try
                    {
                        // Same probe step. Recovery with a cached client aborts and clears it, so
                        // the null branch builds a new StatusCheckClient.
                        _oneClickInstance.TryToCommunication();
                    }
                    catch (CommunicationException ex)
                    {
                        TryRecoveryOCCCommunication();
                    }
                }

                if (_oneClickInstance == null)
                {
                    lock (_oneClickSyncRoot)
                    {
                        if (_oneClickInstance == null)
                        {
                            _oneClickInstance = new StatusCheckClient();
                        }
                    }
                }
                else if (_oneClickInstance.State == CommunicationState.Faulted ||
                         _oneClickInstance.State == CommunicationState.Closed)
                {
                    // Aborted and replaced when Faulted or Closed, as in the other getters.
                    _oneClickInstance.Abort();
                    lock (_oneClickSyncRoot)
                    {
                        _oneClickInstance = new StatusCheckClient();
                    }
                }
                return _oneClickInstance;
            }
            // The setter stores the given client as it is, without starting VCOneClick or checking
            // its state; the next read still probes it and replaces it if it is faulted or closed.
            // Assigning null makes the next read build a new client.
            set { _oneClickInstance = value; }
        }//end OneClick

        /// <summary>
        /// Launch VCSettingMgrInstance Instance
        /// </summary>
        public static VCSettingMgrClient SettingMgrInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_settingMgrInstance != null)
                {
                    try
                    {
                        // Same probe step. On a CommunicationException, recovery aborts and clears
                        // _settingMgrInstance, and the branch below builds a new one.
                        _settingMgrInstance.TryToCommunication();
                    }
                    catch (CommunicationException ex)
                    {
                        TryRecoverySettingMgrCommunication();
                    }
                }

                if (_settingMgrInstance == null)
                {
                    lock (_settingMgrSyncRoot)
                    {
                        if (_settingMgrInstance == null)
                        {
                            _settingMgrInstance = new VCSettingMgrClient();
                        }
                    }
                }
                else if (_settingMgrInstance.State == CommunicationState.Faulted ||
                         _settingMgrInstance.State == CommunicationState.Closed)
                {
                    // Aborted and replaced when Faulted or Closed.
                    _settingMgrInstance.Abort();
                    lock (_settingMgrSyncRoot)
                    {
                        _settingMgrInstance = new VCSettingMgrClient();
                    }
                }

                return _settingMgrInstance;
            }
        }        

        /// <summary>
        /// Launch Windows Security Instance
        /// </summary>
        public static WindowsSecurityClient WindowsSecurityInstance
        {
            get
            {
                VCCommonFunc.Instance.OpenVCAgentService();

                if (_windowsSecurityInstance != null)
                {
                    try
                    {
                        // Same probe step. Recovery aborts and clears _windowsSecurityInstance,
                        // and the null branch below rebuilds it.
                        _windowsSecurityInstance.TryToCommunication();
                    }
                    catch (CommunicationException ex)
                    {

                        TryRecoveryWSCCommunication();
                    }
                }
                if (_windowsSecurityInstance == null)
                {
                    lock (_windowsSecuritySyncRoot)
                    {
                        if (_windowsSecurityInstance == null)
                        {
                            _windowsSecurityInstance = new WindowsSecurityClient();
                        }
                    }
                }
                else if (_windowsSecurityInstance.State == CommunicationState.Faulted ||
                         _windowsSecurityInstance.State == CommunicationState.Closed)
                {
                    // Aborted and replaced when Faulted or Closed.
                    _windowsSecurityInstance.Abort();
                    lock (_windowsSecuritySyncRoot)
                    {
                        _windowsSecurityInstance = new WindowsSecurityClient();
                    }
                }

                return _windowsSecurityInstance; 
            }
            set 
            {                
                // Unlike the OneClick setter, this one opens the agent service before storing the
                // client. The value itself is not checked, and null makes the next read build a
                // fresh client.
                VCCommonFunc.Instance.OpenVCAgentService();
                _windowsSecurityInstance = value; 
            }
        }

        /// <summary>
        /// Get ProcessName is Exist.
        /// </summary>
        /// <param name="processName"> Small case</param>
        /// <returns></returns>
        public static bool IsProcessExist(string processName)
        {
            // Delegates to the helper's running check. OneClickInstance calls this with the
            // VCOneClick name to decide whether it must launch the program first.
            return VCCommonFunc.Instance.IsProcessRunning(processName);
        }

        /// <summary>
        /// Launch OneClick Instance.
        /// </summary>
        /// <returns> True: process exist </returns>
        public static bool OpenVCOneClickService()
        {
            bool isExist = false;

            // Starts VCOneClick with the /manual argument, an empty third argument and false as
            // the last one. Readiness is then taken from the event wait rather than from this
            // call.
            acc.LaunchProgram(VCONECLICK_NAME, "/manual", "",false);
 
            //Wait for VCOncClickService is exist
            isExist = SimpleEventSync.WaitEvent("Global\\VCOneClickStateEvent", 15000);

            // Holds the result of waiting up to 15000 ms (15 seconds) on the named global event.
            // Callers in this class do not use the returned value.
            return isExist;
        }


        /// <summary>
        /// 初始化 VCAgentInstance
        /// </summary>
        private static void Initialize()
        {
            // Clears every cached client reference, including the CRM one, without aborting any of
            // them, so the next read of each property builds a new client. _callbackCRM and
            // _instanceCRMContext keep their values until the CRM getter replaces them.
            _commonAPIInstance = null;
            _galleRelInstance = null;
            _seagateToolInstance = null;
            _systemTuneupInstance = null;
            _oneClickInstance = null;
            _settingMgrInstance = null;
            _windowsSecurityInstance = null;
            _crmAPIInstance = null;
        }//end Initialize()


        #region 重建 WCF 溝通管道功能
        /// <summary>
        /// Called from CommonAPIInstance when the probe throws, and callable from outside. With a
        /// cached client, it aborts the client and clears the field, so the getter rebuilds only
        /// that client. With no cached client, it opens the agent service and resets all eight
        /// cached clients through Initialize.
        /// </summary>
        public static void TryRecoveryCommonAPICommunication()
        {
            if (_commonAPIInstance != null)
            {
                _commonAPIInstance.Abort();
                _commonAPIInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }//end TryRecoveryCommonAPICommunication()

        /// <summary>
        /// Same two-way logic as TryRecoveryCommonAPICommunication, applied to _galleRelInstance.
        /// </summary>
        public static void TryRecoveryIntelCommunication()
        {
            if (_galleRelInstance != null)
            {
                _galleRelInstance.Abort();
                _galleRelInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }//end TryRecoveryIntelCommunication()

        /// <summary>
        /// Same two-way logic, applied to _seagateToolInstance. When the field is already null,
        /// every cached client is reset.
        /// </summary>
        public static void TryRecoverySeagateCommunication()
        {
            if (_seagateToolInstance != null)
            {
                _seagateToolInstance.Abort();
                _seagateToolInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }//end TryRecoverySeagateCommunication()

        /// <summary>
        /// Same two-way logic, applied to _systemTuneupInstance.
        /// </summary>
        public static void TryRecoverySystemTuneupCommunication()
        {
            if (_systemTuneupInstance != null)
            {
                _systemTuneupInstance.Abort();
                _systemTuneupInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }//end TryRecoverySystemTuneupCommunication()
   
        /// <summary>
        /// With no cached client, this method relaunches VCOneClick and waits for its event,
        /// instead of opening the agent service and resetting every client. The other cached
        /// clients are left untouched in both branches.
        /// </summary>
        public static void TryRecoveryOCCCommunication()
        {
            if (_oneClickInstance != null)
            {
                _oneClickInstance.Abort();
                _oneClickInstance = null;
            }
            else
            {
                OpenVCOneClickService();
            }
        }//end TryRecoveryOCCCommunication()

        /// <summary>
        /// Same two-way logic, applied to _settingMgrInstance.
        /// </summary>
        public static void TryRecoverySettingMgrCommunication()
        {
            if (_settingMgrInstance != null)
            {
                _settingMgrInstance.Abort();
                _settingMgrInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }//end TryRecoverySettingMgrCommunication()

        /// <summary>
        /// Same two-way logic, applied to _windowsSecurityInstance.
        /// </summary>
        public static void TryRecoveryWSCCommunication()
        {
            if (_windowsSecurityInstance != null)
            {
                _windowsSecurityInstance.Abort();
                _windowsSecurityInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }// end TryRecoveryWSCCommunication()

        /// <summary>
        /// With a cached client, it aborts the client and clears the field. The next CRMAPIInstance
        /// read then takes the null branch and builds a new callback object and context along with
        /// the client. With no cached client, it opens the agent service and resets all eight
        /// clients.
        /// </summary>
        public static void TryRecoveryCrmAPICommunication()
        {
            if (_crmAPIInstance != null)
            {
                _crmAPIInstance.Abort();
                _crmAPIInstance = null;
            }
            else
            {
                VCCommonFunc.Instance.OpenVCAgentService();
                Initialize();
            }
        }// end TryRecoveryCrmAPICommunication()
        #endregion
    }//end class VCAgentInstance

}//end namespace
