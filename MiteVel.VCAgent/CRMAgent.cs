/*
 * Runs as a per-session WCF service that wraps two library objects, one for recovery discs and one
 * for USB media ("UFD" in the names), and relays their events to the calling client's callback
 * channel. Public operations mostly pass through to those objects, while the private handlers turn
 * library events into callback calls, holding _SyncRoot so client notifications do not interleave.
 * CreateRecoveryDiscsInstance must run first, as a WCF operation: it captures _callBack and builds
 * the disc object, and every handler calls _callBack. CreateRecoverUFDInstance builds the UFD
 * object, and the Subscribe methods then wire handlers to both objects. _bDetectHDD is shared: a
 * failed disc clears it, which turns every later HDD-space check into "not enough space" until
 * InitialCRMAgnet sets it again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using ValreRen;

namespace MiteVel.VCAgent
{
#pragma warning disable 0169
    /// <summary>
    /// PerSession gives each client session its own CRMAgent, so every field below, including
    /// _callBack, belongs to one client. Reentrant lets the instance make outgoing callback calls
    /// and accept a call back from the client during one. IncludeExceptionDetailInFaults sends
    /// exception details to the client in faults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Reentrant, IncludeExceptionDetailInFaults = true)]
    public class CRMAgent : ICRMAPI, INotifyPropertyChanged
    {
        private const string LOGGING_LEVEL = "LoggingLevel";

        /// <summary>
        /// VCIEnableLog compares against these four strings with an exact, case-sensitive switch,
        /// so "debug" or "DEBUG" leaves the logging level unchanged.
        /// </summary>
        private const string LOGGING_DEBUG = "Debug";
        private const string LOGGING_WARNING = "Warning";
        private const string LOGGING_INFO = "Info";
        private const string LOGGING_ERROR = "Error";
        /// <summary>
        /// Decimal gigabytes, not 2^30: a drive of 16,000,000,000 bytes is shown as "16.0 " by
        /// createUFDMedia_UFDListChangedEvent.
        /// </summary>
        private const int GBYTES = 1000000000;
        /// <summary>
        /// While this is false, OnMediaStateChange, OnMediaTypeChange and JundgeIsEnoughHDDSpace
        /// skip the library's space check and report no space. OnDiscFinished clears it on any
        /// unsuccessful disc, and only InitialCRMAgnet sets it back to true.
        /// </summary>
        private bool _bDetectHDD = true;               //为了保持兼容性的一个贬庸设计
        /// <summary>
        /// Index of the UFD ejected after a successful UFD write in
        /// createUFDMedia_UFDFinishedEvent; set only by SetDriveIndex and InitialCRMAgnet, not by
        /// CreateForUFD.
        /// </summary>
        private int _driveIndex;
        /// <summary>
        /// Recorder index whose HDD space decides the bNeedToClear flag sent on media state and
        /// type changes; SetDiscDriverIndex stores it with no range check.
        /// </summary>
        private int _iSelectedIndex;
        /// <summary>
        /// True once the CreateRecoveryDiscs constructor has returned, false if it threw; read by
        /// clients through GetDriverDiscExist.
        /// </summary>
        private bool _bDriverDiscExist;
        /// <summary>
        /// Same meaning as _bDriverDiscExist for the CCreateUFDMedia constructor, reported by
        /// GetDriverUFDExist.
        /// </summary>
        private bool _bDriverUFDExist;
        /// <summary>
        /// Event handlers take this lock before reading library state and calling the client, so
        /// two events cannot send callbacks at once. The lock matters because OnInitializeFinished
        /// and createUFDMedia_UFDFinishedEvent can also run on the background threads started by
        /// InitializeForDVD and CreateForUFD. Among the handlers, only OnShutdownBlockForBurn calls
        /// the client without it.
        /// </summary>
        private object _SyncRoot = new object();

        /// <summary>
        /// Holds USB state for the session; of its members, OnInitializeFinished sets ufdSupported
        /// and sends it to the client.
        /// </summary>
        private struct USBState
        {
            public bool usbInitialized;
            public UFDInitStateEnum usbInitState;
            public bool acPowerOn;
            public bool ufdSupported;

        }

        /// <summary>
        /// usbState is a field, so assigning usbState.ufdSupported changes the stored struct
        /// directly rather than a copy.
        /// </summary>
        USBState usbState = new USBState();

        /// <summary>
        /// Constructor
        /// </summary>
        public CRMAgent()
        {
        }

        /// <summary>
        /// Builds one DriveDataItem per recorder, pairing each name from RecordersList with the
        /// media state and type the library reports at the same index, and sends the array to the
        /// client. With no recorders the client gets an empty array, not null.
        /// </summary>
        private void OnDiscListChangedEvent(object sender)
        {
            ArrayList DriveList;

            DriveDataItem[] driveDataItems = null;

            lock (_SyncRoot)
            {
                try
                {
                    // The list is read once, and the indexes passed to GetMediaState and
                    // GetMediaType are positions in this snapshot, so they line up only if the
                    // library indexes recorders in the same order.
                    DriveList = createRecoveryDiscs.RecordersList;
                    driveDataItems = new DriveDataItem[DriveList.Count];
                    for (int i = 0; i < DriveList.Count; i++)
                    {
                        driveDataItems[i] = new DriveDataItem();
                    }

                    if (driveDataItems != null)
                    {
                        for (int i = 0; i < DriveList.Count; i++)
                        {
                            // Each entry must be a string; any other entry throws
                            // InvalidCastException, which the catch below swallows, so the client
                            // gets no callback for that change.
                            driveDataItems[i].driveName = (string)DriveList[i];
                            driveDataItems[i].mediaStateId = createRecoveryDiscs.GetMediaState(i);
                            driveDataItems[i].mediaType = createRecoveryDiscs.GetMediaType(i);
                        }
                    }

                    // Any exception before or during this call is swallowed, so a failed list
                    // update leaves the client with its previous list and no error.
                    _callBack.OnDiscListChangedEventCallBack(driveDataItems);
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Reports changes on property from Recovery media driver to VC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool bIsACPowerOn;
            lock (_SyncRoot)
            {
                // The AC power flag is read when the event is handled, so the client gets the
                // current value alongside the name of the changed property.
                bIsACPowerOn = createRecoveryDiscs.IsACPowerOn;
                _callBack.OnPropertyChangedCallBack(e.PropertyName, bIsACPowerOn);
            }

        }
        private void OnPropertyChangedForBurn(object sender, PropertyChangedEventArgs e)
        {

            bool bIsACPowerOn;

            lock (_SyncRoot)
            {
                bIsACPowerOn = createRecoveryDiscs.IsACPowerOn;

                // Progress is read here, when the event is handled, not taken from the event
                // arguments, so it is the library's value at the moment of forwarding.
                _callBack.OnPropertyChangedCallBackForBurn(e.PropertyName, createRecoveryDiscs.Progress, bIsACPowerOn);
            }

        }

        /// <summary>
        /// Reports Recovery Disc Write Status Changes to VC
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="wse">Write Status Action</param>
        private void OnWriteStatusChanged(object sender, WriteStatusEventArgs wse)
        {
            lock (_SyncRoot)
            {
                _callBack.OnWriteStatusChangedCallBack(wse.Action);
            }
        }
        /// <summary>
        /// Reports Recovery Disc Finished to VC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="dfe"></param>
        private void OnDiscFinished(object sender, DiscFinishedEventArgs dfe)
        {
            lock (_SyncRoot)
            {
                // Any status other than Succeeded disables HDD-space detection for the rest of the
                // session, until InitialCRMAgnet runs.
                if (dfe.Status != DiscStatus.Succeeded)
                {
                    _bDetectHDD = false;
                }

                if (dfe.Error != null)
                {
                    // With an error object attached, its ErrorCode is sent; otherwise the Default
                    // code goes out with the same status.
                    _callBack.OnDiscFinishedCallBack(dfe.Error.ErrorCode, dfe.Status);
                }
                else
                {
                    //dfe.Error is null,than use default value VRCErrorCodes.Default.
                    _callBack.OnDiscFinishedCallBack(VRCErrorCodes.Default, dfe.Status);
                }

            }
        }
        /// <summary>
        /// Reports Recovery Media Block Shut Down Events
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="bShutdownBlock">Status of shutdown block</param>
        private void OnShutdownBlock(object sender, bool bShutdownBlock)
        {
            lock (_SyncRoot)
            {
                _callBack.OnShutdownBlockCallBack(bShutdownBlock);
            }
        }
        private void OnShutdownBlockForBurn(object sender, bool bShutdownBlock)
        {
            // Unlike the other handlers, this one calls the client without taking _SyncRoot.
            _callBack.OnShutdownBlockCallBackForBurn(bShutdownBlock);

        }
        /// <summary>
        /// Reports MediaState Changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnMediaStateChange(object sender, MediaStateChangeEventArgs args)
        {
            // Sends the new state with two HDD results: bNeedToClear for the selected recorder
            // (_iSelectedIndex) and a 1/0 entry per recorder telling whether it has enough space.
            // The out value of each space check is discarded.
            double needToClear;
            bool bNeedToClear;
            lock (_SyncRoot)
            {
                bNeedToClear = false;
                try
                {
                    //It is to indicate the status of selected drive
                    if (_bDetectHDD && args.NewState != MediaState.Inserted)
                    {
                        // On an Inserted state, or while _bDetectHDD is false, no check runs and
                        // bNeedToClear stays false; a throwing check also leaves it false.
                        bNeedToClear = createRecoveryDiscs.IsEnoughHDDSpace(_iSelectedIndex, out needToClear) == HDDState.NotEnoughSpace;
                    }
                }
                catch
                {

                }

                ArrayList DriveList = createRecoveryDiscs.RecordersList;
                // New int arrays start at 0, so a recorder whose check throws keeps 0, the same
                // value as "not enough space".
                int[] enoughHDDSpace = new int[DriveList.Count];
                double freeSpace;
                for (int i = 0; i < DriveList.Count; i++)
                {
                    try
                    {
                        if (_bDetectHDD)
                        {
                            // Starting from NotEnoughSpace means an Inserted state gives 0 for
                            // every recorder without asking the library. Example with two
                            // recorders: NewState Inserted gives [0, 0]; any other state, with
                            // recorder 0 reporting EnoughSpace and recorder 1 NotEnoughSpace,
                            // gives [1, 0].
                            HDDState needCleared = HDDState.NotEnoughSpace;

                            if (args.NewState != MediaState.Inserted)
                            {
                                needCleared = createRecoveryDiscs.IsEnoughHDDSpace(i, out freeSpace);
                            }

                            if (needCleared == HDDState.EnoughSpace)
                            {
                                enoughHDDSpace[i] = 1;
                            }
                            else
                            {
                                enoughHDDSpace[i] = 0;
                            }
                        }
                        else
                        {
                            enoughHDDSpace[i] = 0;
                        }
                    }
                    catch
                    {
                    }
                }
                // The array length equals RecordersList.Count at the time of this event; an empty
                // list sends an empty array.
                _callBack.OnMediaStateChangeCallBack(args.NewState, args.Recorder, enoughHDDSpace, bNeedToClear);
            }
        }
        private void OnMediaStateChangeForBurn(object sender, MediaStateChangeEventArgs args)
        {

            lock (_SyncRoot)
            {
                // The burn variant forwards only the new state and the recorder, with no HDD
                // checks.
                _callBack.OnMediaStateChangeCallBackForBurn(args.NewState, args.Recorder);

            }

        }
        /// <summary>
        /// Reports MediaType Changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnMediaTypeChange(object sender, MediaTypeChangeEventArgs args)
        {
            // Works like OnMediaStateChange, except that no new media type skips the checks: while
            // _bDetectHDD is true, every type change queries the library for the selected recorder
            // and for each recorder.
            double needToClear;
            bool bNeedToClear;
            lock (_SyncRoot)
            {
                bNeedToClear = false;
                //It is to indicate the status of selected drive
                try
                {
                    if (_bDetectHDD)
                    {
                        bNeedToClear = createRecoveryDiscs.IsEnoughHDDSpace(_iSelectedIndex, out needToClear) == HDDState.NotEnoughSpace;
                    }

                }
                catch
                {

                }
                ArrayList DriveList = createRecoveryDiscs.RecordersList;
                int[] enoughHDDSpace = new int[DriveList.Count];
                double freeSpace;
                for (int i = 0; i < DriveList.Count; i++)
                {
                    try
                    {
                        if (_bDetectHDD)
                        {
                            // For a recorder that throws here, the slot stays 0 and the loop goes
                            // on to the next recorder.
                            HDDState hddState = createRecoveryDiscs.IsEnoughHDDSpace(i, out freeSpace);
                            if (hddState == HDDState.EnoughSpace)
                            {
                                enoughHDDSpace[i] = 1;
                            }
                            else
                            {
                                enoughHDDSpace[i] = 0;
                            }
                        }
                        else
                        {
                            enoughHDDSpace[i] = 0;
                        }
                    }
                    catch
                    {
                    }
                }
                // bNeedToClear is true only when the selected recorder reports NotEnoughSpace; a
                // throwing check leaves it false.
                _callBack.OnMediaTypeChangeCallBack(args.NewType, args.Recorder, enoughHDDSpace, bNeedToClear);
            }

        }
        private void OnMediaTypeChangeForBurn(object sender, MediaTypeChangeEventArgs args)
        {

            lock (_SyncRoot)
            {
                // Forwards only the new type and recorder, with no HDD checks.
                _callBack.OnMediaTypeChangeCallBackForBurn(args.NewType, args.Recorder);

            }

        }

        /// <summary>
        /// Reports Intialized Finished event to VC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnInitializeFinished(object sender, InitEventArgs args)
        {
            // Runs when disc initialization ends, whether the library raised the event or
            // InitializeForDVD reported a failure. If UFD recovery is supported, it wires the UFD
            // create handlers and starts UFD initialization. In that case the client gets null
            // media info and false power flags here, and createUFDMedia_InitializeFinishedEvent
            // collects them when the UFD side reports back. Otherwise it gathers them now.
            bool bIsACPowerOn_UFD = false, bIsACPowerOn_DVD = false;
            MediaDVDInfo[] mediaDVDInfoList = null;

            ArrayList mediaTypeList = null;
            lock (_SyncRoot)
            {
                usbState.ufdSupported = CCreateUFDMedia.IsUFDRecoverySupported();

                // True means the disc media info is gathered here: either UFD recovery is
                // unsupported, or (set below) UFD initialization threw.
                bool bDoUFD = !usbState.ufdSupported;

                if (!bDoUFD)
                {
                    // These are the same four subscriptions SubscribeToUFDMediaEventsForCreate
                    // makes; if that method was also called, each handler is attached twice and
                    // runs twice per event.
                    createUFDMedia.PowerChangedEvent += new CCreateUFDMedia.OnPowerChangedEventHandler(createUFDMedia_PowerChangedEvent);
                    createUFDMedia.UFDListChangedEvent += new CCreateUFDMedia.OnUFDListChangedHandler(createUFDMedia_UFDListChangedEvent);
                    createUFDMedia.UFDStateChangedEvent += new CCreateUFDMedia.OnUFDStateChangedEventHandler(createUFDMedia_UFDStateChangedEvent);
                    createUFDMedia.InitializeFinishedEvent += new CCreateUFDMedia.OnInitializeFinishedEventHandler(createUFDMedia_InitializeFinishedEvent);
                    try
                    {
                        // createUFDMedia is used with no null check, so CreateRecoverUFDInstance
                        // must have run before disc initialization finishes; otherwise the
                        // NullReferenceException leaves this handler with no callback sent.
                        createUFDMedia.Initialize();
                    }
                    catch (Exception exp)
                    {
                        LogException(exp);
                        // A throwing UFD initialization is handled as if UFD were unsupported: the
                        // disc info is collected and the client still gets ufdSupported true.
                        bDoUFD = true;
                    }
                }
                if (bDoUFD)
                {
                    try
                    {
                        bIsACPowerOn_UFD = createUFDMedia.IsACPowerOn;
                        mediaTypeList = createRecoveryDiscs.GetSupportedMediaTypes();
                        bIsACPowerOn_DVD = createRecoveryDiscs.IsACPowerOn;
                        // One MediaDVDInfo per supported type, each holding the number of discs
                        // needed for that type. Example: two supported types needing 3 and 2 discs
                        // give a two-entry array with nCount 3 and 2.
                        mediaDVDInfoList = new MediaDVDInfo[mediaTypeList.Count];
                        for (int i = 0; i < mediaTypeList.Count; i++)
                        {
                            mediaDVDInfoList[i] = new MediaDVDInfo();
                        }
                        int iIndex = 0;
                        foreach (MediaType mediatype in mediaTypeList)
                        {
                            mediaDVDInfoList[iIndex].mediaType = mediatype;
                            mediaDVDInfoList[iIndex].nCount = createRecoveryDiscs.GetRecoveryDiscsCount(mediatype);
                            iIndex++;
                        }
                    }
                    catch
                    {
                        // Any failure while gathering replaces the reported state with
                        // Failed_Partition, even when the library reported Success. The partition
                        // call below is then skipped, and mediaDVDInfoList may be sent partly
                        // filled or null.
                        args = new InitEventArgs(InitState.Failed_Partition);
                    }
                }
                // Only an unchanged Success state reaches the partition-state call; every failure
                // path skips it.
                if (args.State == InitState.Success)
                {
                    CommonAPI commonAPI = new CommonAPI();
                    commonAPI.SetWin7RecoveryPartitionState(2);
                }
                // Sends UFD power before DVD power, which is the reverse of the order
                // createUFDMedia_InitializeFinishedEvent uses for the same kind of callback.
                _callBack.OnInitializeFinishedCallBack(args.State, usbState.ufdSupported, bIsACPowerOn_UFD, bIsACPowerOn_DVD, mediaDVDInfoList);
            }
        }

        private void createUFDMedia_PowerChangedEvent(object sender, PowerChangedEventArgs args)
        {
            lock (_SyncRoot)
            {
                // The power flag comes from the event arguments, not from a fresh read of the
                // library property.
                _callBack.createUFDMedia_PowerChangedEventCallBack(args.bIsACPowerOn);
            }
        }

        private void createUFDMedia_PowerChangedEventForBurn(object sender, PowerChangedEventArgs args)
        {
            lock (_SyncRoot)
            {
                _callBack.createUFDMedia_PowerChangedEventCallBackForBurn(args.bIsACPowerOn);
            }
        }

        /// <summary>
        /// Builds one USBDriveDataItem per USB drive, with device name, a display name "(root)
        /// volume label", a usable flag from comparing capacity with recovery size, and the
        /// capacity in decimal GB as text. Any exception ends the whole update with no callback.
        /// </summary>
        private void createUFDMedia_UFDListChangedEvent(object sender)
        {
            ArrayList UFDList;
            string UFDName;
            USBDriveDataItem[] USBDriveDataItems = null;

            lock (_SyncRoot)
            {
                try
                {
                    UFDList = createUFDMedia.UFDList;
                    UFDName = string.Empty;
                    // The array is sized from UFDList before the null check at 409, so a null list
                    // throws here and is swallowed by the catch.
                    USBDriveDataItems = new USBDriveDataItem[UFDList.Count];

                    for (int i = 0; i < UFDList.Count; i++)
                    {
                        USBDriveDataItems[i] = new USBDriveDataItem();
                    }

                    if (UFDList != null)
                    {
                        for (int i = 0; i < UFDList.Count; i++)
                        {
                            UInt64 ufdSize = 0, recoverySize = 0;
                            // Passing array elements by ref lets the library write into each
                            // item's field in place.
                            createUFDMedia.GetUFDDeviceName(i, ref USBDriveDataItems[i].deviceName);

                            createUFDMedia.GetUFDVolumeName(i, ref USBDriveDataItems[i].driveName);

                            // An entry that is not a string turns into null here, and an empty
                            // string would fail the index below; either exception drops the whole
                            // update.
                            UFDName = UFDList[i] as string;

                            if (UFDName[UFDName.Length - 1] == '\\')
                            {
                                UFDName = UFDName.Remove(UFDName.Length - 1);
                            }

                            USBDriveDataItems[i].driveName = string.Format("({0}) {1}", UFDName, USBDriveDataItems[i].driveName);

                            // Get size of the UFD
                            createUFDMedia.GetUFDCapacity(i, ref ufdSize);

                            // The recovery size is the same for every drive but is asked for again
                            // on each pass; status codes from these calls are ignored.
                            createUFDMedia.GetRecoverySize(ref recoverySize);

                            createUFDMedia.IsUFDUsable(ufdSize, recoverySize, ref USBDriveDataItems[i].usable);

                            // Example: ufdSize 16,008,609,792 divided by GBYTES is 16.0086...,
                            // formatted "16.0 " with the trailing space kept.
                            USBDriveDataItems[i].diskSpace = string.Format("{0:0.0} ", (double)ufdSize / GBYTES);

                        }
                    }
                    _callBack.createUFDMedia_UFDListChangedEventCallBack(USBDriveDataItems);
                }
                catch (Exception exp)
                {
                }
            }
        }

        private void createUFDMedia_UFDStateChangedEvent(object sender, UFDStateChangedEventArgs args)
        {

            lock (_SyncRoot)
            {
                // Index and status go to the client unchanged.
                _callBack.createUFDMedia_UFDStateChangedEventCallBack(args.Index, args.Status);
            }
        }

        /// <summary>
        /// Collects the same DVD media info and power flags as the fallback path of
        /// OnInitializeFinished, and sends them with the UFD initialization status once UFD
        /// initialization finishes.
        /// </summary>
        private void createUFDMedia_InitializeFinishedEvent(object sender, UFDInitFinishedEventArgs args)
        {
            bool bIsACPowerOn_UFD = false, bIsACPowerOn_DVD = false;
            ArrayList mediaTypeList = null;
            MediaDVDInfo[] mediaDVDInfoList = null;

            lock (_SyncRoot)
            {
                bIsACPowerOn_UFD = createUFDMedia.IsACPowerOn;
                bIsACPowerOn_DVD = createRecoveryDiscs.IsACPowerOn;
                mediaTypeList = createRecoveryDiscs.GetSupportedMediaTypes();
                // The power reads and GetSupportedMediaTypes sit outside the try, so if they
                // throw, the exception leaves this handler and no callback is sent.
                mediaDVDInfoList = new MediaDVDInfo[mediaTypeList.Count];
                try
                {
                    for (int i = 0; i < mediaTypeList.Count; i++)
                    {
                        mediaDVDInfoList[i] = new MediaDVDInfo();
                    }
                    int iIndex = 0;
                    foreach (MediaType mediatype in mediaTypeList)
                    {
                        mediaDVDInfoList[iIndex].mediaType = mediatype;
                        mediaDVDInfoList[iIndex].nCount = createRecoveryDiscs.GetRecoveryDiscsCount(mediatype);
                        iIndex++;
                    }
                }
                catch
                {
                    // A failure while counting discs is reported with the FailedByP1 status in
                    // place of the library's status.
                    args = new UFDInitFinishedEventArgs(UFDInitStateEnum.FailedByP1);
                }
                // The argument order here is DVD power, then UFD power.
                _callBack.createUFDMedia_InitializeFinishedEventCallBack(args.Status, bIsACPowerOn_DVD, bIsACPowerOn_UFD, mediaDVDInfoList);
            }
        }

        private void createUFDMedia_UFDWriteStatusEvent(object sender, UFDWriteStatusEventArgs args)
        {
            lock (_SyncRoot)
            {
                // The write action is forwarded unchanged.
                _callBack.createUFDMedia_UFDWriteStatusEventCallBack(args.Action);
            }
        }

        private void createUFDMedia_UpdateProgressEvent(object sender, UpdateProgressEventArgs args)
        {
            lock (_SyncRoot)
            {
                // iProgress comes from the event, unlike the disc progress read from the library
                // in OnPropertyChangedForBurn.
                _callBack.createUFDMedia_UpdateProgressEventCallBack(args.iProgress);
            }
        }

        private void createUFDMedia_UFDFinishedEvent(object sender, UFDFinishedEventArgs args)
        {
            lock (_SyncRoot)
            {
                // Stays 1 unless a successful write leads to an eject whose return code replaces
                // it; a failed write, or an eject that throws, sends 1.
                int errorCode = 1;
                try
                {
                    if (args.Status == UFDFinishedStatus.Succeeded)
                    {
                        // Ejects the drive at _driveIndex, which SetDriveIndex sets separately
                        // from the index given to CreateForUFD.
                        errorCode = createUFDMedia.EjectUFDMedia(_driveIndex);
                    }
                }
                catch
                {
                }

                _callBack.createUFDMedia_UFDFinishedEventCallBack(args.ResultValue, args.Status, errorCode);
            }
        }

        #region public methods

        /// <summary>
        /// Attaches the disc create-phase handlers. There is no null check, so
        /// CreateRecoveryDiscsInstance must have succeeded; calling this twice attaches each
        /// handler twice.
        /// </summary>
        public void SubscribeToVCIEventsForCreate()
        {

            createRecoveryDiscs.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
            createRecoveryDiscs.InitializeFinishedEvent += new CreateRecoveryDiscs.InitializeFinishedEventHandler(OnInitializeFinished);
            createRecoveryDiscs.ShutdownBlockEvent += new CreateRecoveryDiscs.ShutdownBlockEventHandler(OnShutdownBlock);
            createRecoveryDiscs.MediaStateChangeEvent += new CreateRecoveryDiscs.MediaStateChangeEventHandler(OnMediaStateChange);
            createRecoveryDiscs.MediaTypeChangeEvent += new CreateRecoveryDiscs.MediaTypeChangeEventHandler(OnMediaTypeChange);
            createRecoveryDiscs.DiscListChangedEvent += new CreateRecoveryDiscs.DiscListChangedEventHandler(OnDiscListChangedEvent);
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare equal when target and
        /// method match; the null check lets this run safely after CleanUpForVC.
        /// </summary>
        public void UnsubscribeFromVCIEventsForCreate()
        {
            if (createRecoveryDiscs == null)
            {
                return;
            }
            createRecoveryDiscs.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
            createRecoveryDiscs.InitializeFinishedEvent -= new CreateRecoveryDiscs.InitializeFinishedEventHandler(OnInitializeFinished);
            createRecoveryDiscs.ShutdownBlockEvent -= new CreateRecoveryDiscs.ShutdownBlockEventHandler(OnShutdownBlock);
            createRecoveryDiscs.MediaStateChangeEvent -= new CreateRecoveryDiscs.MediaStateChangeEventHandler(OnMediaStateChange);
            createRecoveryDiscs.MediaTypeChangeEvent -= new CreateRecoveryDiscs.MediaTypeChangeEventHandler(OnMediaTypeChange);
            createRecoveryDiscs.DiscListChangedEvent -= new CreateRecoveryDiscs.DiscListChangedEventHandler(OnDiscListChangedEvent);
        }

        /// <summary>
        /// Attaches the UFD create-phase handlers; OnInitializeFinished attaches the same four
        /// itself when UFD recovery is supported.
        /// </summary>
        public void SubscribeToUFDMediaEventsForCreate()
        {
            createUFDMedia.PowerChangedEvent += new CCreateUFDMedia.OnPowerChangedEventHandler(createUFDMedia_PowerChangedEvent);
            createUFDMedia.UFDListChangedEvent += new CCreateUFDMedia.OnUFDListChangedHandler(createUFDMedia_UFDListChangedEvent);
            createUFDMedia.UFDStateChangedEvent += new CCreateUFDMedia.OnUFDStateChangedEventHandler(createUFDMedia_UFDStateChangedEvent);
            createUFDMedia.InitializeFinishedEvent += new CCreateUFDMedia.OnInitializeFinishedEventHandler(createUFDMedia_InitializeFinishedEvent);
        }

        public void UnsubscribeFromUFDMediaEventsForCreate()
        {
            if (createUFDMedia == null)
            {
                return;
            }
            createUFDMedia.PowerChangedEvent -= new CCreateUFDMedia.OnPowerChangedEventHandler(createUFDMedia_PowerChangedEvent);
            createUFDMedia.UFDListChangedEvent -= new CCreateUFDMedia.OnUFDListChangedHandler(createUFDMedia_UFDListChangedEvent);
            createUFDMedia.UFDStateChangedEvent -= new CCreateUFDMedia.OnUFDStateChangedEventHandler(createUFDMedia_UFDStateChangedEvent);
            createUFDMedia.InitializeFinishedEvent -= new CCreateUFDMedia.OnInitializeFinishedEventHandler(createUFDMedia_InitializeFinishedEvent);
        }

        //For burn
        public void SubscribeToVCIEventsForBurn()
        {
            // Burn-phase handlers differ from the create-phase ones; if both sets are attached,
            // the client gets both kinds of callback for property, shutdown-block and media
            // events.
            createRecoveryDiscs.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChangedForBurn);
            createRecoveryDiscs.WriteStatusEvent += new CreateRecoveryDiscs.WriteStatusEventHandler(OnWriteStatusChanged);
            createRecoveryDiscs.DiscFinishedEvent += new CreateRecoveryDiscs.DiscFinishedEventHandler(OnDiscFinished);
            createRecoveryDiscs.ShutdownBlockEvent += new CreateRecoveryDiscs.ShutdownBlockEventHandler(OnShutdownBlockForBurn);
            createRecoveryDiscs.MediaStateChangeEvent += new CreateRecoveryDiscs.MediaStateChangeEventHandler(OnMediaStateChangeForBurn);
            createRecoveryDiscs.MediaTypeChangeEvent += new CreateRecoveryDiscs.MediaTypeChangeEventHandler(OnMediaTypeChangeForBurn);
        }

        /// <summary>
        /// Detaches the burn handlers; returns early if CleanUpForVC has already nulled the disc
        /// object.
        /// </summary>
        public void UnsubscribeFromVCIEventsForBurn()
        {
            if (createRecoveryDiscs == null)
            {
                return;
            }
            createRecoveryDiscs.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChangedForBurn);
            createRecoveryDiscs.WriteStatusEvent -= new CreateRecoveryDiscs.WriteStatusEventHandler(OnWriteStatusChanged);
            createRecoveryDiscs.DiscFinishedEvent -= new CreateRecoveryDiscs.DiscFinishedEventHandler(OnDiscFinished);
            createRecoveryDiscs.ShutdownBlockEvent -= new CreateRecoveryDiscs.ShutdownBlockEventHandler(OnShutdownBlockForBurn);
            createRecoveryDiscs.MediaStateChangeEvent -= new CreateRecoveryDiscs.MediaStateChangeEventHandler(OnMediaStateChangeForBurn);
            createRecoveryDiscs.MediaTypeChangeEvent -= new CreateRecoveryDiscs.MediaTypeChangeEventHandler(OnMediaTypeChangeForBurn);
        }

        /// <summary>
        /// Attaches the UFD burn handlers, including the finish handler that ejects the drive at
        /// _driveIndex on success.
        /// </summary>
        public void SubscribeToUFDMediaEventsForBurn()
        {
            createUFDMedia.PowerChangedEvent += new CCreateUFDMedia.OnPowerChangedEventHandler(createUFDMedia_PowerChangedEventForBurn);
            createUFDMedia.UFDFinishedEvent += new CCreateUFDMedia.OnUFDFinishedEventHandler(createUFDMedia_UFDFinishedEvent);
            createUFDMedia.UFDWriteStatusEvent += new CCreateUFDMedia.OnUFDWriteStatusEventHandler(createUFDMedia_UFDWriteStatusEvent);
            createUFDMedia.UpdateProgressEvent += new CCreateUFDMedia.OnUpdateProgressHandler(createUFDMedia_UpdateProgressEvent);
        }

        /// <summary>
        /// Mirror of SubscribeToUFDMediaEventsForBurn, skipped when the UFD object is null.
        /// </summary>
        public void UnsubscribeFromUFDMediaEventsForBurn()
        {
            if (createUFDMedia == null)
            {
                return;
            }
            createUFDMedia.PowerChangedEvent -= new CCreateUFDMedia.OnPowerChangedEventHandler(createUFDMedia_PowerChangedEventForBurn);
            createUFDMedia.UFDFinishedEvent -= new CCreateUFDMedia.OnUFDFinishedEventHandler(createUFDMedia_UFDFinishedEvent);
            createUFDMedia.UFDWriteStatusEvent -= new CCreateUFDMedia.OnUFDWriteStatusEventHandler(createUFDMedia_UFDWriteStatusEvent);
            createUFDMedia.UpdateProgressEvent -= new CCreateUFDMedia.OnUpdateProgressHandler(createUFDMedia_UpdateProgressEvent);
        }
        #endregion public methods

        #region PropertyChanged INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with this instance as the sender only when at least one handler
        /// is attached.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion // PropertyChanged

        #region ICRMAPI Members

        /// <summary>
        /// Cleans up the UFD object first, then the disc object, and nulls both fields only if both
        /// calls succeed. If the UFD object was never created, the NullReferenceException becomes a
        /// FaultException and the disc object is not cleaned up. After success, every member that
        /// uses these objects without a null check will throw.
        /// </summary>
        public void CleanUpForVC()
        {
            try
            {
                createUFDMedia.CleanupForVC();
                createRecoveryDiscs.CleanupForVC();
                createUFDMedia = null;
                createRecoveryDiscs = null;
            }
            catch (Exception exp)
            {
                // Only the message is wrapped in the fault, so the client does not get the
                // original exception type.
                throw new FaultException(exp.Message);
            }
        }


        /// <summary>
        /// Resets the session flags and indexes to their starting values without touching the
        /// library objects or _callBack; this is the only way to turn HDD detection back on after a
        /// failed disc.
        /// </summary>
        public void InitialCRMAgnet()
        {
            _bDetectHDD = true;
            _bDriverDiscExist = false;
            _bDriverUFDExist = false;
            _driveIndex = 0;
            _iSelectedIndex = 0;
        }

        /// <summary>
        /// Stored with no range check; an out-of-range value shows up only as a throwing space
        /// check inside the media change handlers, where it is swallowed.
        /// </summary>
        public void SetDiscDriverIndex(int index)
        {
            _iSelectedIndex = index;
        }
        /// <summary>
        /// Reflects only the last CreateRecoveryDiscsInstance attempt.
        /// </summary>
        public bool GetDriverDiscExist()
        {
            return _bDriverDiscExist;
        }

        /// <summary>
        /// Sets the library's verification flag; the disc object must exist.
        /// </summary>
        public void SetVerify(bool bVer)
        {
            createRecoveryDiscs.DoDiscVerification = bVer;
        }

        /// <summary>
        /// Must be called as a WCF operation, because OperationContext.Current supplies this
        /// session's callback channel. It must also come before any event can fire, since every
        /// handler calls _callBack.
        /// </summary>
        public void CreateRecoveryDiscsInstance(string strParm)
        {
            // The callback channel is captured before the constructor runs, so it stays set even
            // if construction throws.
            _callBack = OperationContext.Current.GetCallbackChannel<ICRMEventHandlerCallBack>();

            try
            {

                createRecoveryDiscs = new CreateRecoveryDiscs(strParm);
                if (createRecoveryDiscs != null)
                {
                    _bDriverDiscExist = true;
                }
                else
                {
                    _bDriverDiscExist = false;
                }

            }
            catch (Exception exp)
            {
                // Set _bDriverDiscExist to false
                _bDriverDiscExist = false;
                // The constructor's exception reaches the client as a FaultException carrying only
                // its message.
                throw new FaultException(exp.Message);
            }

        }


        /// <summary>
        /// Determines if the machine has enough HDD space
        /// for the recovery discs to be made.
        /// Need to call first before initializing
        /// </summary>
        /// <returns>HDD space state of the given recorder</returns>
        public HDDState JundgeIsEnoughHDDSpace(int nRecorderIndex, out double iNeedToClear)
        {
            // While _bDetectHDD is false, this returns NotEnoughSpace with iNeedToClear 0 and
            // never calls the library; otherwise both come from IsEnoughHDDSpace for the given
            // recorder.
            HDDState hdds = HDDState.NotEnoughSpace;

            if (_bDetectHDD)
            {
                hdds = createRecoveryDiscs.IsEnoughHDDSpace(nRecorderIndex, out iNeedToClear);
            }
            else
            {
                hdds = HDDState.NotEnoughSpace;
                iNeedToClear = 0;
            }

            return hdds;
        }


        public bool JudgeIsACPowerOn()
        {
            // Reads the library property directly; throws if the disc object does not exist.
            return createRecoveryDiscs.IsACPowerOn;
        }

        /// <summary>
        /// Make a copy of the drive list
        /// </summary>
        /// <returns>ArrayList of drives</returns>
        public ArrayList JudgeRecordersList()
        {
            // Returns the library's RecordersList property as it stands, with no copying in this
            // method.
            return createRecoveryDiscs.RecordersList;
        }

        /// <summary>
        /// Get the media state at a given index
        /// </summary>
        /// <param name="nRecorderIndex">Index of the drive</param>
        /// <returns>Media State at this index</returns>
        public MediaState GetMediaStateForDVD(int nRecorderIndex)
        {
            // Indexes follow the order of the list returned by JudgeRecordersList.
            return createRecoveryDiscs.GetMediaState(nRecorderIndex);
        }

        /// <summary>
        /// Get the media type at a given index
        /// </summary>
        /// <param name="nRecorderIndex">Index of the drive</param>
        /// <returns>Media Type at this index</returns>
        public MediaType GetMediaTypeForDVD(int nRecorderIndex)
        {
            return createRecoveryDiscs.GetMediaType(nRecorderIndex);
        }

        /// <summary>
        /// Get a list of types of media (CD/DVD/DL) that can be created.
        /// </summary>
        /// <returns>List of supported types</returns>
        public ArrayList GetSupportedMediaTypesForDVD()
        {
            return createRecoveryDiscs.GetSupportedMediaTypes();
        }

        /// <summary>
        /// Determine how many recovery discs need to be made based on the given type
        /// </summary>
        /// <param name="type">An enum representing a type of media</param>
        /// <returns>Number of discs needed to be made</returns>
        public int GetRecoveryDiscsCountForDVD(MediaType type)
        {
            // The count comes straight from the library for the given type, the same value
            // OnInitializeFinished puts in each MediaDVDInfo.
            return createRecoveryDiscs.GetRecoveryDiscsCount(type);
        }

        /// <summary>
        /// Initializes the recording process
        /// </summary>
        public void InitializeForDVD()
        {
            try
            {
                // This returns before initialization ends. The result arrives through
                // InitializeFinishedEvent. The catch covers only creating and starting the thread;
                // a failed Initialize is reported from the thread as a failed initialization.
                new Thread(delegate()
                {
                    //Initialize on a background thread.
                    try
                    {
                        // Runs on the background thread, so library events raised during
                        // initialization can arrive off the service's call thread, which is why
                        // the handlers lock _SyncRoot.
                        createRecoveryDiscs.Initialize();
                    }
                    catch (Exception)
                    {
                        try
                        {
                            // The failure goes through the full OnInitializeFinished path, so UFD
                            // initialization may still start; since the state is UnknownException,
                            // the partition-state call is skipped.
                            OnInitializeFinished(this, new InitEventArgs(InitState.UnknownException));
                        }
                        catch (Exception)
                        {
                            // The client is gone.
                        }
                    }
                }) { IsBackground = true }.Start();
            }
            catch
            { }


        }

        public void UnInitializeForDVD()
        {
            // Synchronous pass-through; the disc object must exist.
            createRecoveryDiscs.UnInitialize();
        }

        /// <summary>
        /// Select the recorder to be used for burning.
        /// </summary>
        /// <param name="index">Index of drive in drivelist</param>
        /// <returns>The selected index</returns>
        public int SelectedRecorderForDVD(int index)
        {
            // An assignment expression yields the assigned value, so this returns index itself and
            // does not read the property back.
            return createRecoveryDiscs.SelectedRecorder = index;
        }

        /// <summary>
        /// Starts burning the disc at the given index; results arrive through the burn handlers
        /// attached by SubscribeToVCIEventsForBurn.
        /// </summary>
        public void BurnDisc(int index)
        {
            createRecoveryDiscs.BurnDisc(index);
        }

        /// <summary>
        /// Returns the same library Progress value that OnPropertyChangedForBurn sends.
        /// </summary>
        public double GetProgress()
        {
            return createRecoveryDiscs.Progress;
        }

        public bool GetDriverUFDExist()
        {
            return _bDriverUFDExist;
        }

        #region UFD Media API

        /// <summary>
        /// Unlike CreateRecoveryDiscsInstance, this does not capture the callback channel, so the
        /// disc instance must still be created first for UFD events to reach a client.
        /// </summary>
        public void CreateRecoverUFDInstance()
        {
            try
            {
                createUFDMedia = new CCreateUFDMedia();
                if (createUFDMedia != null)
                {
                    _bDriverUFDExist = true;
                }
                else
                {
                    _bDriverUFDExist = false;
                }
            }
            catch (Exception exp)
            {
                // Set _bDriverUFDExist to false
                _bDriverUFDExist = false;
                throw new FaultException(exp.Message);
            }
        }

        /// <summary>
        /// Judge the AC power status
        /// </summary>
        /// <returns>bool is power on</returns>
        public bool JudgeIsACPowerOnOfUFD()
        {
            // Throws if CreateRecoverUFDInstance has not succeeded or CleanUpForVC has run.
            return createUFDMedia.IsACPowerOn;
        }

        /// <summary>
        /// Get UFD drive name for specific index
        /// </summary>
        /// <param name="nIndex">Specified index number</param>
        /// <returns>Success or not</returns>
        public int GetUFDVolumeNameForUFD(int nIndex, ref string strVolumeName)
        {
            // The int result is the library's status code passed through unchanged.
            return createUFDMedia.GetUFDVolumeName(nIndex, ref strVolumeName);
        }

        public int GetUFDDeviceNameForUFD(int nIndex, ref string strDeviceName)
        {
            return createUFDMedia.GetUFDDeviceName(nIndex, ref strDeviceName);
        }

        /// <summary>
        /// Get the capacity of this UFD
        /// </summary>
        /// <param name="nDriveIndex">UFD drive index</param>
        /// <param name="fSize">Output: size of UFD drive</param>
        /// <returns></returns>
        public int GetUFDCapacityForUFD(int nDriveIndex, ref UInt64 fSize)
        {
            // The capacity comes back in bytes through fSize; dividing by GBYTES gives the figure
            // shown in the drive list.
            return createUFDMedia.GetUFDCapacity(nDriveIndex, ref fSize);
        }

        /// <summary>
        /// Check if a UFD is usable to save recovery media
        /// </summary>
        /// <param name="fUFDSize">UFD drive size</param>
        /// <param name="fRecoverySize">Recovery content size</param>
        /// <param name="bIsUsable">Output: Is UFD usable</param>
        /// <returns>Succeed or not</returns>
        public int IsUFDUsableForUFD(UInt64 fUFDSize, UInt64 fRecoverySize, ref Boolean bIsUsable)
        {
            // Whether the drive is usable comes back through bIsUsable; the return value is only
            // the call's status.
            return createUFDMedia.IsUFDUsable(fUFDSize, fRecoverySize, ref bIsUsable);
        }

        /// <summary>
        /// Get the UFD drive list
        /// </summary>
        /// <returns>List of UFD drive name</returns>
        public ArrayList GetUFDList()
        {
            return createUFDMedia.UFDList;
        }

        /// <summary>
        /// Get the total size of recovery content
        /// </summary>
        /// <param name="fSize">Output: Recovery content size</param>
        /// <returns>succeed or not</returns>
        public bool GetRecoverySizeForUFD(ref UInt64 fSize)
        {
            // The recovery content size comes back in bytes through fSize, the value
            // createUFDMedia_UFDListChangedEvent compares against capacity.
            return createUFDMedia.GetRecoverySize(ref fSize);
        }

        public int JudgeIsUFDWriteProtected(int nDriveIndex, ref bool bIsProtected)
        {
            // The write-protect result comes back through bIsProtected; the int is the library's
            // status.
            return createUFDMedia.IsUFDWriteProtected(nDriveIndex, ref bIsProtected);
        }


        /// <summary>
        /// Initialize for UFD creation
        /// </summary>
        /// <returns>If it succeed or not</returns>
        public bool InitializeForUFD()
        {
            // Runs synchronously on the calling thread and returns the library's result, unlike
            // InitializeForDVD, which returns before work is done.
            return createUFDMedia.Initialize();
        }

        public void UnInitializeForUFD()
        {
            createUFDMedia.UnInitialize();
        }

        /// <summary>
        /// Sets the library's verification flag before CreateForUFD runs.
        /// </summary>
        public void JudgeDoUFDVerification(bool verifyDisc)
        {
            createUFDMedia.DoUFDVerification = verifyDisc;
        }

        /// <summary>
        /// Create recover UFD for the UFD specify by index
        /// </summary>
        /// <param name="nDriveIndex">Specify index of UFD to make UFD</param>
        public void CreateForUFD(int nDriveIndex)
        {
            // This returns at once. Completion is reported through UFDFinishedEvent, and progress
            // through UpdateProgressEvent; a write the library could not finish is reported as a
            // failed one.
            new Thread(delegate()
            {
                try
                {
                    // nDriveIndex is captured by the closure for this write; ejection after
                    // success still uses _driveIndex, so the two match only if the client set both
                    // to the same value.
                    createUFDMedia.CreateUFD(nDriveIndex);
                }
                catch (Exception)
                {
                    try
                    {
                        // Sends a Failed status, so the finish handler skips the eject and the
                        // client receives errorCode 1.
                        createUFDMedia_UFDFinishedEvent(this, new UFDFinishedEventArgs(UFDFinishedResultValue.UnKnownException, UFDFinishedStatus.Failed));
                    }
                    catch (Exception)
                    {
                        // The client is gone.
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void SetDriveIndex(int nDriveIndex)
        {
            // Sets the drive that createUFDMedia_UFDFinishedEvent ejects after a successful write.
            _driveIndex = nDriveIndex;
        }

        /// <summary>
        /// Eject the UFD media
        /// </summary>
        /// <param name="nDriveIndex">UFD indev</param>
        /// <returns>If eject succeed or not</returns>
        public int EjectofUFDMedia(int nDriveIndex)
        {
            // Ejects at the index given here, independently of _driveIndex.
            return createUFDMedia.EjectUFDMedia(nDriveIndex);
        }

        #endregion
        /// <summary>
        /// Turns on file logging at the level named by strLogLevel. Null, empty or unknown strings
        /// leave level at None, so EnableLog is not called and the current logging stays as it was.
        /// This method cannot turn logging off.
        /// </summary>
        public void VCIEnableLog(string strLogLevel)
        {
            LoggingLevel level = LoggingLevel.None;

            if (!string.IsNullOrEmpty(strLogLevel))
            {
                switch (strLogLevel)
                {
                    // "Debug" is the only string that maps to verbose file logging.
                    case LOGGING_DEBUG:
                        level = LoggingLevel.VerboseFile;
                        break;

                    case LOGGING_INFO:
                        level = LoggingLevel.InformationFile;
                        break;

                    case LOGGING_WARNING:
                        level = LoggingLevel.WarningFile;
                        break;

                    case LOGGING_ERROR:
                        level = LoggingLevel.ErrorFile;
                        break;

                    default:
                        break;
                }
            }

            if (level != LoggingLevel.None)
            {
                Utility.EnableLog(level);
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Passes false, so the branch at 1066 runs on the first call and disposes
        /// createRecoveryDiscs; createUFDMedia is not disposed here.
        /// </summary>
        public void Dispose()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }
        // To detect redundant calls
        private bool disposed = false;
        /// <summary>
        /// Both library objects are created by the Create*Instance operations and nulled by
        /// CleanUpForVC. Only the four Unsubscribe methods and Dispose check them for null; every
        /// other member assumes they exist.
        /// </summary>
        private ValreRen.CreateRecoveryDiscs createRecoveryDiscs;
        private ValreRen.CCreateUFDMedia createUFDMedia;
        /// <summary>
        /// The callback channel of this session's client, taken by CreateRecoveryDiscsInstance;
        /// each session's events go to its own client.
        /// </summary>
        private volatile ICRMEventHandlerCallBack _callBack = null;

        /// <summary>
        /// Traced cases: a first call with disposing false disposes createRecoveryDiscs; a call
        /// with disposing true disposes nothing. Any call marks the instance disposed, so the
        /// library object is disposed at most once through this method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed && disposing)
            {
                return;
            }
            // Protect from being called multiple times.
            if (!disposed)
            {
                // If this is a call to Dispose,
                // dispose all managed resources.
                if (!disposing)
                {
                    // Dispose other unmanaged and managed resources.
                    if (createRecoveryDiscs != null)
                    {
                        createRecoveryDiscs.Dispose();
                    }
                }
            }
            disposed = true;
        }
        #endregion

        private void LogException(Exception ex)
        {
            if (ex is VRCException)
            {
                var vrc = ex as VRCException;
                string msg = string.Empty;
                switch (vrc.ErrorCode)
                {
                    //these three relative to process emergency drivers
                    case VRCErrorCodes.ErrorConfig:
                        break;
                    case VRCErrorCodes.NoDriveUse:
                        break;
                    case VRCErrorCodes.DecryptFail:
                        break;
                    case VRCErrorCodes.WriteNumTooBig:
                        break;
                    case VRCErrorCodes.NoErrorCode:
                        break;
                    case VRCErrorCodes.LoadIsoFileFailed:
                        break;
                    case VRCErrorCodes.LoadInfFileFailed:
                        break;
                    case VRCErrorCodes.ConfigFileNotExist:
                        break;
                    case VRCErrorCodes.RemoveFileFailed:
                        break;
                    case VRCErrorCodes.WriteIniFileFailed:
                        break;
                    case VRCErrorCodes.GetTempPathFailed:
                        break;
                    case VRCErrorCodes.DecodeFailed:
                        break;
                    case VRCErrorCodes.DecodeTmpFailed:
                        break;
                    case VRCErrorCodes.DelteLangInfo:
                        break;
                    case VRCErrorCodes.DrvtxtError:
                        break;
                    case VRCErrorCodes.SaveDrivesXMLFailed:
                        break;


                    #region UFD create exceptions
                    case VRCErrorCodes.NoSpaceOnHarddisk:
                        break;
                    case VRCErrorCodes.UFDNotEnoughSpace:
                        break;
                    case VRCErrorCodes.UFDNoWritePermission:
                        break;
                    case VRCErrorCodes.UFDGeneralError:
                        break;
                    case VRCErrorCodes.PartitionError:
                        break;


                    case VRCErrorCodes.UFDInitFailed:
                        break;
                    case VRCErrorCodes.UFDScrFailed:
                        break;
                    case VRCErrorCodes.UFDNotEnoughTotalSpace:
                        break;
                    case VRCErrorCodes.UFDWriteProtectOn:
                        break;
                    case VRCErrorCodes.UFDCopyFail:
                        break;
                        #endregion
                }
            }

        }


        public void TryToCommunication()
        {
        }

        /// <summary>
        /// Calls to this method are compiled in only when the DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        private void OutputDebugLine(string msg)
        {

        }

        [Conditional("DEBUG")]
        private void OutputDebugUSBDriveList(ArrayList listDrive)
        {
            foreach (var drive in listDrive)
            {
                // In DEBUG builds every entry must be a string, or this cast throws
                // InvalidCastException.
                string str = (string)drive;
            }
        }
    }
}
#pragma warning restore 0169
