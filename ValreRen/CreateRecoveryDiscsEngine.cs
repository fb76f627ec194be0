/*
 * This part of the partial class puts CreateRecoveryDiscs on the native CCreateRecoveryDiscsBase
 * engine. InitObject creates the engine with a private EventsHandler and records this object in
 * m_instance; UninitObject cleans the engine up and clears all three fields. The public members
 * forward to the engine, casting its int codes to MediaState, MediaType, HDDState and the other
 * enums. Engine callbacks return through EventsHandler, which either sets IsACPowerOn and Progress
 * or calls the class's Fire methods, while DiscListChangedEvent is raised directly here.
 */
using System.Collections;
using System.IO;
using RecoveryEngine;

namespace ValreRen
{
    /// <summary>
    /// The members of a disc set that the recovery service calls, on the native engine.
    /// </summary>
    public partial class CreateRecoveryDiscs
    {
        public delegate void DiscListChangedEventHandler(object sender);
        /// <summary>
        /// Raised from EventsHandler.RaiseDiscListChanged, with this object as sender.
        /// </summary>
        public event DiscListChangedEventHandler DiscListChangedEvent;

        /// <summary>
        /// The recorders' names, in the engine's order.
        /// </summary>
        public ArrayList RecordersList
        {
            get
            {
                // Builds a new list on each read and replaces the field, so a list a caller kept
                // from an earlier read does not change.
                m_arrRecordersList = new ArrayList();
                foreach (string recorder in m_pRecoveryDiscs.Recorders)
                {
                    // Path.GetFileName keeps only the part after the last separator, so an entry
                    // "a\b" becomes "b", and an entry with no separator stays whole.
                    m_arrRecordersList.Add(Path.GetFileName(recorder));
                }
                return m_arrRecordersList;
            }
        }

        /// <summary>
        /// The recorder index that BurnDisc uses, held by the engine rather than by this object.
        /// </summary>
        public int SelectedRecorder
        {
            get
            {
                return m_pRecoveryDiscs.SelectedRecorder;
            }
            set
            {
                m_pRecoveryDiscs.SelectedRecorder = value;
            }
        }

        public MediaState GetMediaState(int nRecorderIndex)
        {
            return (MediaState)m_pRecoveryDiscs.GetMediaState(nRecorderIndex);
        }

        public MediaType GetMediaType(int nRecorderIndex)
        {
            return (MediaType)m_pRecoveryDiscs.GetMediaType(nRecorderIndex);
        }

        public HDDState IsEnoughHDDSpace(int nRecorderIndex, out double dNeedToClear)
        {
            // The engine fills dNeedToClear directly; only the returned code is cast, to HDDState.
            return (HDDState)m_pRecoveryDiscs.IsEnoughHDDSpace(nRecorderIndex, out dNeedToClear);
        }

        public ArrayList GetSupportedMediaTypes()
        {
            ArrayList types = new ArrayList();
            foreach (int type in m_pRecoveryDiscs.GetSupportedMediaTypes())
            {
                // Each engine int becomes a boxed MediaType, so callers cast the list items back
                // to MediaType.
                types.Add((MediaType)type);
            }
            return types;
        }

        public int GetRecoveryDiscsCount(MediaType mtType)
        {
            // Casts the enum back to the engine's int, the reverse of the cast in
            // GetSupportedMediaTypes.
            return m_pRecoveryDiscs.GetDiscCount((int)mtType);
        }

        /// <summary>
        /// Checks the partition and the recorders; the result arrives through
        /// InitializeFinishedEvent.
        /// </summary>
        public void Initialize()
        {
            m_pRecoveryDiscs.Initialize();
        }

        public void UnInitialize()
        {
            m_pRecoveryDiscs.UnInitialize();
        }

        public void CleanupForVC()
        {
            // Cleans the engine up but keeps the field set, unlike UninitObject, which also sets
            // it to null.
            m_pRecoveryDiscs.Cleanup();
        }

        /// <summary>
        /// Burns disc number nDiscIndex of the set on the selected recorder; progress and the end
        /// arrive through the events.
        /// </summary>
        public void BurnDisc(int nDiscIndex)
        {
            m_pRecoveryDiscs.BurnDisc(nDiscIndex);
        }

        /// <summary>
        /// Has to run before any forwarding member, since each of them dereferences
        /// m_pRecoveryDiscs.
        /// </summary>
        internal void InitObject(string sBlockShutdownReason)
        {
            m_pEventsHandler = new EventsHandler(this);
            m_pRecoveryDiscs = new CCreateRecoveryDiscsBase(m_pEventsHandler);
            m_instance = this;
        }

        internal void UninitObject()
        {
            // The null check lets UninitObject run twice, or before InitObject, without calling
            // Cleanup through a null reference.
            if (m_pRecoveryDiscs != null)
            {
                m_pRecoveryDiscs.Cleanup();
            }
            m_pRecoveryDiscs = null;
            m_pEventsHandler = null;
            m_instance = null;
        }

        internal void SetVerifyWriteFlag(bool bVerify)
        {
            m_pRecoveryDiscs.VerifyWrite = bVerify;
        }

        /// <summary>
        /// Hands the engine's calls on to the object's events.
        /// </summary>
        private class EventsHandler : CCreateRecoveryDiscsEvents
        {
            private readonly CreateRecoveryDiscs _owner;

            public EventsHandler(CreateRecoveryDiscs owner)
            {
                _owner = owner;
            }

            public override void SetAcPowerOn(bool isAcPowerOn)
            {
                // The power and progress callbacks set properties on the owner instead of raising
                // an event here.
                _owner.IsACPowerOn = isAcPowerOn;
            }

            public override void SetProgress(double progress)
            {
                _owner.Progress = progress;
            }

            public override void RaiseShutdownBlock(bool shutdownBlock)
            {
                _owner.FireShutdownBlockEvent(shutdownBlock);
            }

            public override void RaiseWriteStatus(int action)
            {
                _owner.FireWriteStatusEvent((WriteAction)action);
            }

            public override void RaiseDiscFinished(int status, int errorCode)
            {
                // An error code of 0 passes null as the exception. Any other code is cast to
                // VRCErrorCodes and wrapped in a VRCException.
                _owner.FireDiscFinishedEvent((DiscStatus)status, errorCode == 0 ? null : new VRCException((VRCErrorCodes)errorCode));
            }

            public override void RaiseInitializeFinished(int state)
            {
                _owner.FireInitializeFinishedEvent((InitState)state);
            }

            public override void RaiseMediaStateChange(int state, int recorder)
            {
                // The state comes first and the recorder second, the order the Fire method takes.
                _owner.FireMediaStateChangeEvent((MediaState)state, recorder);
            }

            public override void RaiseMediaTypeChange(int type, int recorder)
            {
                _owner.FireMediaTypeChangeEvent((MediaType)type, recorder);
            }

            public override void RaiseDiscListChanged()
            {
                _owner.DiscListChangedEvent?.Invoke(_owner);
            }
        }
    }
}
