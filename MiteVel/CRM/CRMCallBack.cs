using System;
using System.Linq;
using System.Windows;

namespace MiteVel.CRM
{
    /// <summary>
    /// Receives callbacks from the recovery-media service and hands each one to whichever screen is
    /// current. Calls ending in ForBurn, and the UFD finished, write-status and progress calls, go
    /// to the writing screen; the rest go to the creation screen.
    /// </summary>
    public class CRMCallBack : MiteVel.CRMAgentService.ICRMAPICallback
    {
        /// <summary>
        /// Both fields are static, so every instance of this class forwards to the same two
        /// screens. A screen has to be assigned here before the service raises any event meant for
        /// it, or the call that forwards it throws a NullReferenceException.
        /// </summary>
        public static CreateRecoveryMedia _currentCreateRecoveryMedia;
        public static BurningRecoveryDisc _currentBurningRecoveryDisc;

        /// <summary>
        /// This object is created but nothing in this class reads it.
        /// </summary>
        private object sender = new object();

        /// <summary>
        /// Event to receive the event DiscListChanged from the com server
        /// </summary>
        public void OnDiscListChangedEventCallBack(MiteVel.CRMAgentService.DriveDataItem[] discDriveInfo)
        {
            // The drive array is passed on unchanged, including when it is null or empty.
            _currentCreateRecoveryMedia.OnDiscListChangeEventCallBack(discDriveInfo);
        }

        /// <summary>
        /// Event to receive the event PropertyChanged from the com server
        /// </summary>
        public void OnPropertyChangedCallBack(string propertyname, bool bIsACpowerOn)
        {
            _currentCreateRecoveryMedia.OnPropertyChangedCallBack(propertyname, bIsACpowerOn);
        }

        /// <summary>
        /// The burn-screen counterpart of OnPropertyChangedCallBack. It also carries the progress
        /// percentage through unchanged, with no range check.
        /// </summary>
        public void OnPropertyChangedCallBackForBurn(string propertyname, double percent, bool bIsACPowerOn)
        {
            _currentBurningRecoveryDisc.OnPropertyChangedCallBack(propertyname, percent, bIsACPowerOn);
        }

        /// <summary>
        /// Event to receive the event WriteStatusChangedEvent from the com server
        /// </summary>
        public void OnWriteStatusChangedCallBack(MiteVel.CRMAgentService.WriteAction wa)
        {
            _currentBurningRecoveryDisc.OnWriteStatusChangedCallBack(wa);
        }

        /// <summary>
        /// Event to receive the event DiscFinishedEvent from the com server
        /// </summary>
        public void OnDiscFinishedCallBack(MiteVel.CRMAgentService.VRCErrorCodes errorCode, MiteVel.CRMAgentService.DiscStatus status)
        {
            _currentBurningRecoveryDisc.OnDiscFinishedCallBack(errorCode, status);
        }

        /// <summary>
        /// Shutdown-block notices come in two variants: this one goes to the creation screen and
        /// the ForBurn one goes to the writing screen.
        /// </summary>
        public void OnShutdownBlockCallBack(bool bShutdownBlock)
        {
            _currentCreateRecoveryMedia.OnShutdownBlockCallBack(bShutdownBlock);
        }

        public void OnShutdownBlockCallBackForBurn(bool bShutdownBlock)
        {
            _currentBurningRecoveryDisc.OnShutdownBlockCallBack(bShutdownBlock);
        }
        /// <summary>
        /// Event to receive the event OnMediaStateChange from the com server
        /// </summary>
        public void OnMediaStateChangeCallBack(MiteVel.CRMAgentService.MediaState newstate, int recorder, int[] showResult, bool bCompareResult)
        {
            // showResult and bCompareResult are forwarded only to the creation screen. The ForBurn
            // variant receives just the state and the recorder index.
            _currentCreateRecoveryMedia.OnMediaStateChangeCallBack(newstate, recorder, showResult, bCompareResult);
        }

        /// <summary>
        /// Event to receive the event OnMediaStateChange from the com server
        /// </summary>
        public void OnMediaStateChangeCallBackForBurn(MiteVel.CRMAgentService.MediaState newstate, int recorder)
        {
            _currentBurningRecoveryDisc.OnMediaStateChangeCallBack(newstate, recorder);
        }
        /// <summary>
        /// Event to receive the event OnMediaTypeChange from the com server
        /// </summary>
        public void OnMediaTypeChangeCallBack(MiteVel.CRMAgentService.MediaType newtype, int Recorder, int[] ShowResult, bool bCompareResult)
        {
            _currentCreateRecoveryMedia.OnMediaTypeChangeCallBack(newtype, Recorder, ShowResult, bCompareResult);
        }

        /// <summary>
        /// Event to receive the event OnMediaTypeChange from the com server
        /// </summary>
        public void OnMediaTypeChangeCallBackForBurn(MiteVel.CRMAgentService.MediaType newtype, int Recorder)
        {
            _currentBurningRecoveryDisc.OnMediaTypeChangeCallBack(newtype, Recorder);
        }
        /// <summary>
        /// Event to receive the event OnInitializeFinished from the com server
        /// </summary>
        public void OnInitializeFinishedCallBack(MiteVel.CRMAgentService.InitState state, bool usbIsSupported, bool bACPowerForUFD, bool bACPowerForDVD, MiteVel.CRMAgentService.MediaDVDInfo[] mediaType)
        {
            // The creation screen receives USB support, the AC-power requirements for USB and for
            // DVD, and the DVD media list in a single call.
            _currentCreateRecoveryMedia.OnInitializeFinishedCallBack(state, usbIsSupported, bACPowerForUFD, bACPowerForDVD, mediaType);
        }

        /// <summary>
        /// For UFD
        /// </summary>
        public void createUFDMedia_PowerChangedEventCallBack(bool bIsACPowerOn)
        {
            _currentCreateRecoveryMedia.createUFDMedia_PowerChangedEvent(bIsACPowerOn);
        }

        /// <summary>
        /// For UFD
        /// </summary>
        public void createUFDMedia_PowerChangedEventCallBackForBurn(bool bIsACPowerOn)
        {
            _currentBurningRecoveryDisc.createUFDMedia_PowerChangedEvent(bIsACPowerOn);
        }

        /// <summary>
        /// FOR UFD
        /// </summary>
        public void createUFDMedia_UFDListChangedEventCallBack(MiteVel.CRMAgentService.USBDriveDataItem[] usbDriveInfo)
        {
            _currentCreateRecoveryMedia.createUFDMedia_UFDListChangedEvent(usbDriveInfo);
        }

        /// <summary>
        /// this event just for when one UFD is remove the application must known the same UFD is not null FOR UFD
        /// </summary>
        public void createUFDMedia_UFDStateChangedEventCallBack(int index, MiteVel.CRMAgentService.UFDStateEnum status)
        {
            _currentCreateRecoveryMedia.createUFDMedia_UFDStateChangedEvent(index, status);
        }

        /// <summary>
        /// FOR UFD
        /// </summary>
        public void createUFDMedia_InitializeFinishedEventCallBack(MiteVel.CRMAgentService.UFDInitStateEnum status, bool bACPowerForDVD, bool bACPowerForUFD, MiteVel.CRMAgentService.MediaDVDInfo[] mdInfo)
        {
            // The service sends the DVD flag before the UFD flag here, the reverse of
            // OnInitializeFinishedCallBack, and the call keeps that order.
            _currentCreateRecoveryMedia.createUFDMedia_InitializeFinishedEvent(status, bACPowerForDVD, bACPowerForUFD, mdInfo);
        }
        /// <summary>
        /// FOR UFD
        /// </summary>
        public void createUFDMedia_UFDFinishedEventCallBack(MiteVel.CRMAgentService.UFDFinishedResultValue resultValue, MiteVel.CRMAgentService.UFDFinishedStatus status, int success)
        {
            // UFD completion goes to the writing screen even though the other UFD setup events go
            // to the creation screen.
            _currentBurningRecoveryDisc.createUFDMedia_UFDFinishedEvent(resultValue, status, success);
        }

        /// <summary>
        /// FOR UFD
        /// </summary>
        public void createUFDMedia_UFDWriteStatusEventCallBack(MiteVel.CRMAgentService.UFDWriteAction action)
        {
            _currentBurningRecoveryDisc.createUFDMedia_UFDWriteStatusEvent(action);
        }

        /// <summary>
        /// FOR UFD
        /// </summary>
        public void createUFDMedia_UpdateProgressEventCallBack(int iprogress)
        {
            // The progress value is passed through as received, with no clamping.
            _currentBurningRecoveryDisc.createUFDMedia_UpdateProgressEvent(iprogress);
        }
    }

    /// <summary>
    /// Interopration class for dll, shouldn't be modified unless the method argument of dll is changed
    /// </summary>
    public class MediaDVDInfo
    {
        /// <summary>
        /// The field order and types of this class must match the arguments the DLL expects.
        /// </summary>
        public ValreRen.MediaType mediaType;	// Media Type
        public int nCount;			// Number of Media(one or more)
    }
}
