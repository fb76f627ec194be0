/*
 * Wraps a CCreateRecoveryDiscsBase object and its CCreateRecoveryDiscsEvents handler in a class
 * that UI code can bind to and dispose. Both constructors reset the fields and then call
 * InitObject, and Dispose(true) calls UninitObject. Other code in the assembly reports activity
 * through the internal Fire* methods. Each one wraps its arguments in an event-args object and
 * hands it to the matching protected raise_* method, which invokes the public event with this
 * instance as sender. Progress and IsACPowerOn raise PropertyChanged through NotifyPropertyChanged
 * so bound views refresh, while DoDiscVerification stores its value and forwards it to
 * SetVerifyWriteFlag.
 */
using System;
using System.Collections;
using System.ComponentModel;
using RecoveryEngine;

namespace ValreRen
{
    public partial class CreateRecoveryDiscs : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Both constructors clear these fields before calling InitObject, so it starts from null
        /// references and zero progress.
        /// </summary>
        private CCreateRecoveryDiscsBase m_pRecoveryDiscs;
        private CCreateRecoveryDiscsEvents m_pEventsHandler;
        private ArrayList m_arrRecordersList;
        private double m_dDiscProgress;
        private bool m_fCancel;
        private bool m_bDoDiscVerification;
        private bool m_bIsACPowerOn;

        /// <summary>
        /// Setting this raises PropertyChanged every time, even when the value is unchanged.
        /// </summary>
        public bool IsACPowerOn
        {
            get
            {
                return m_bIsACPowerOn;
            }
            set
            {
                m_bIsACPowerOn = value;
                NotifyPropertyChanged("IsACPowerOn");
            }
        }


        /// <summary>
        /// Every set raises PropertyChanged for "Progress", even when the value repeats. No range
        /// check is made, so the setter accepts any double the caller supplies.
        /// </summary>
        public double Progress
        {
            get
            {
                return m_dDiscProgress;
            }
            
            set
            {
                m_dDiscProgress = value;
                NotifyPropertyChanged("Progress");
            }
        }

        public bool DoDiscVerification
        {
            get
            {
                return m_bDoDiscVerification;
            }

            // The field is updated before SetVerifyWriteFlag runs, so the getter already reports
            // the new value during that call. No PropertyChanged notification is raised for this
            // property.
            set
            {
                m_bDoDiscVerification = value;
                SetVerifyWriteFlag(value);
            }
        }

        /// <summary>
        /// sBlockShutdownReason goes unchanged to InitObject; the parameterless constructor passes
        /// null instead.
        /// </summary>
        public CreateRecoveryDiscs(string sBlockShutdownReason)
        {
            m_pRecoveryDiscs = null;
            m_pEventsHandler = null;
            m_arrRecordersList = null;
            m_dDiscProgress = 0;
            m_bDoDiscVerification = false;
            InitObject(sBlockShutdownReason);
        }

        public CreateRecoveryDiscs()
        {
            m_pRecoveryDiscs = null;
            m_pEventsHandler = null;
            m_arrRecordersList = null;
            m_dDiscProgress = 0;
            m_bDoDiscVerification = false;
            InitObject(null);
        }

        /// <summary>
        /// Each event below has its own delegate type. It is raised only through its raise_*
        /// method, which receives this as sender when called from a Fire* method.
        /// </summary>
        public delegate void WriteStatusEventHandler(Object sender, WriteStatusEventArgs args);
        public event WriteStatusEventHandler WriteStatusEvent;

        public delegate void DiscFinishedEventHandler(Object sender, DiscFinishedEventArgs args);
        public event DiscFinishedEventHandler DiscFinishedEvent;

        /// <summary>
        /// Unlike the other events, this one carries a bare bool instead of an EventArgs object.
        /// </summary>
        public delegate void ShutdownBlockEventHandler(Object sender, bool bShutdownBlock);
        public event ShutdownBlockEventHandler ShutdownBlockEvent;
        
        public delegate void MediaRequiredEventHandler(Object sender, MediaRequiredEventArgs args);
        public event MediaRequiredEventHandler MediaRequiredEvent;

        public delegate void InitializeFinishedEventHandler(Object sender, InitEventArgs args);
        public event InitializeFinishedEventHandler InitializeFinishedEvent;

        public delegate void MediaStateChangeEventHandler(Object sender, MediaStateChangeEventArgs args);
        public event MediaStateChangeEventHandler MediaStateChangeEvent;

        public delegate void MediaTypeChangeEventHandler(Object sender, MediaTypeChangeEventArgs args);
        public event MediaTypeChangeEventHandler MediaTypeChangeEvent;

        static CreateRecoveryDiscs m_instance = null;

        protected void raise_WriteStatusEvent(Object sender, WriteStatusEventArgs args)
        {
            // Copying the event into a local before the null test means a handler removed on
            // another thread between the check and the call cannot cause a NullReferenceException.
            // Every raise_* method uses the same pattern.
            WriteStatusEventHandler handler = WriteStatusEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected void raise_DiscFinishedEvent(Object sender, DiscFinishedEventArgs args)
        {
            DiscFinishedEventHandler handler = DiscFinishedEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected void raise_ShutdownBlockEvent(Object sender, bool bShutdownBlock)
        {
            ShutdownBlockEventHandler handler = ShutdownBlockEvent;
            if (handler != null)
            {
                handler(sender, bShutdownBlock);
            }
        }

        protected void raise_MediaRequiredEvent(Object sender, MediaRequiredEventArgs args)
        {
            MediaRequiredEventHandler handler = MediaRequiredEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected void raise_InitializeFinishedEvent(Object sender, InitEventArgs args)
        {
            InitializeFinishedEventHandler handler = InitializeFinishedEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected void raise_MediaStateChangeEvent(Object sender, MediaStateChangeEventArgs args)
        {
            MediaStateChangeEventHandler handler = MediaStateChangeEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected void raise_MediaTypeChangeEvent(Object sender, MediaTypeChangeEventArgs args)
        {
            MediaTypeChangeEventHandler handler = MediaTypeChangeEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Virtual so a derived class can change how PropertyChanged is delivered;
        /// NotifyPropertyChanged always routes through it.
        /// </summary>
        protected virtual void raise_PropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        internal void FireWriteStatusEvent(WriteAction waAction)
        {
            WriteStatusEventArgs e = new WriteStatusEventArgs(waAction);
            raise_WriteStatusEvent(this, e);
        }

        /// <summary>
        /// The status and error are wrapped together so a single DiscFinishedEvent handler receives
        /// both.
        /// </summary>
        internal void FireDiscFinishedEvent(DiscStatus dsStatus, VRCException vrcError)
        {
            DiscFinishedEventArgs e = new DiscFinishedEventArgs(dsStatus, vrcError);
            raise_DiscFinishedEvent(this, e);
        }

        internal void FireMediaRequiredEvent(MediaType mtType)
        {
            MediaRequiredEventArgs e = new MediaRequiredEventArgs(mtType);
            raise_MediaRequiredEvent(this, e);
        }

        internal void FireInitializeFinishedEvent(InitState initState)
        {
            InitEventArgs e = new InitEventArgs(initState);
            raise_InitializeFinishedEvent(this, e);
        }

        /// <summary>
        /// The recorder index travels with the state, so handlers watching several recorders can
        /// tell which one changed.
        /// </summary>
        internal void FireMediaStateChangeEvent(MediaState mediaState, int recorderIndex)
        {
            MediaStateChangeEventArgs e = new MediaStateChangeEventArgs(mediaState, recorderIndex);
            raise_MediaStateChangeEvent(this, e);
        }

        internal void FireMediaTypeChangeEvent(MediaType mediaType, int recorderIndex)
        {
            MediaTypeChangeEventArgs e = new MediaTypeChangeEventArgs(mediaType, recorderIndex); 
            raise_MediaTypeChangeEvent(this, e);
        }

        /// <summary>
        /// No args object is built here; the bool goes straight to ShutdownBlockEvent handlers.
        /// </summary>
        internal void FireShutdownBlockEvent(bool bShutdownBlock)
        {
            raise_ShutdownBlockEvent(this, bShutdownBlock);
        }

        private void NotifyPropertyChanged(string sName)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(sName));
        }
        
        /// <summary>
        /// With no subscribers, setting Progress or IsACPowerOn only updates the backing field.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Only the disposing path calls UninitObject; when called with false this method does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                UninitObject();
            }
        }

        /// <summary>
        /// SuppressFinalize runs after the cleanup, so the runtime skips finalization once
        /// UninitObject has completed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
