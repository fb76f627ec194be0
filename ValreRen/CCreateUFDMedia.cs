/*
 * Wraps the native CCreateUFDMediaBase engine, which the constructor creates together with a
 * private EventsHandler; that handler turns each engine callback into one of this object's public
 * events, with this object as sender. Queries by drive index go straight to the engine, and most
 * int-returning ones set their ref argument and return a fixed 0 themselves. A caller runs
 * Initialize, reads the drives through UFDList or the index getters, then calls CreateUFD and
 * EjectUFDMedia. CleanupForVC drops the engine reference.
 */
using System;
using System.Collections;
using RecoveryEngine;

namespace ValreRen
{
	/// <summary>
	/// A recovery USB drive on the native engine: lists the removable drives, writes the recovery
	/// content to one and ejects it, reporting through the events. Methods returning int answer 0
	/// on success.
	/// </summary>
	public class CCreateUFDMedia
	{
		public delegate void OnPowerChangedEventHandler(Object sender, PowerChangedEventArgs args);
		public event OnPowerChangedEventHandler PowerChangedEvent;

		public delegate void OnUFDListChangedHandler(Object sender);
		public event OnUFDListChangedHandler UFDListChangedEvent;

		public delegate void OnUFDStateChangedEventHandler(Object sender, UFDStateChangedEventArgs args);
		public event OnUFDStateChangedEventHandler UFDStateChangedEvent;

		public delegate void OnInitializeFinishedEventHandler(Object sender, UFDInitFinishedEventArgs args);
		public event OnInitializeFinishedEventHandler InitializeFinishedEvent;

		public delegate void OnUFDWriteStatusEventHandler(Object sender, UFDWriteStatusEventArgs args);
		public event OnUFDWriteStatusEventHandler UFDWriteStatusEvent;

		public delegate void OnUpdateProgressHandler(Object sender, UpdateProgressEventArgs args);
		public event OnUpdateProgressHandler UpdateProgressEvent;

		public delegate void OnUFDFinishedEventHandler(Object sender, UFDFinishedEventArgs args);
		public event OnUFDFinishedEventHandler UFDFinishedEvent;

		/// <summary>
		/// The engine object. Every engine-backed member reads it; the constructor sets it and
		/// CleanupForVC sets it to null.
		/// </summary>
		private CCreateUFDMediaBase m_pUFDMedia;

		public CCreateUFDMedia()
		{
			// The handler keeps a reference back to this object, so each engine callback raises
			// this instance's events rather than another's.
			m_pUFDMedia = new CCreateUFDMediaBase(new EventsHandler(this));
		}

		/// <summary>
		/// Static, so callers can ask whether the engine supports this before constructing an
		/// instance.
		/// </summary>
		public static bool IsUFDRecoverySupported()
		{
			return CCreateUFDMediaBase.IsSupported();
		}

		public bool IsACPowerOn
		{
			get
			{
				return m_pUFDMedia.IsACPowerOn;
			}
		}

		public bool DoUFDVerification
		{
			get
			{
				return m_pUFDMedia.VerifyWrite;
			}
			set
			{
				m_pUFDMedia.VerifyWrite = value;
			}
		}

		/// <summary>
		/// The drives' roots, in the engine's order.
		/// </summary>
		public ArrayList UFDList
		{
			get
			{
				// Copies the engine's drives into a new ArrayList on every read, so the caller
				// gets a snapshot and changing it leaves the engine's list untouched.
				return new ArrayList(m_pUFDMedia.Drives);
			}
		}

		/// <summary>
		/// Reports the drives and the result through the events.
		/// </summary>
		public bool Initialize()
		{
			return m_pUFDMedia.Initialize();
		}

		public void UnInitialize()
		{
		}

		public void CleanupForVC()
		{
			m_pUFDMedia = null;
		}

		public int GetUFDDeviceName(int nIndex, ref string strDeviceName)
		{
			// Indexes the engine's Drives directly, so nIndex is a position in the same order
			// UFDList returns.
			strDeviceName = m_pUFDMedia.Drives[nIndex];
			return 0;
		}

		public int GetUFDVolumeName(int nIndex, ref string strVolumeName)
		{
			strVolumeName = m_pUFDMedia.VolumeName(nIndex);
			return 0;
		}

		public int GetUFDCapacity(int nIndex, ref UInt64 fSize)
		{
			fSize = m_pUFDMedia.Capacity(nIndex);
			return 0;
		}

		public bool GetRecoverySize(ref UInt64 fSize)
		{
			// The result is always true; only the size comes from the engine.
			fSize = m_pUFDMedia.RecoverySize;
			return true;
		}

		public int IsUFDUsable(UInt64 fUFDSize, UInt64 fRecoverySize, ref bool bIsUsable)
		{
			// A plain comparison with no engine call. A drive exactly as large as the recovery
			// content counts as usable: 16000000000 >= 16000000000 is true, while one byte less
			// gives false.
			bIsUsable = fUFDSize >= fRecoverySize;
			return 0;
		}

		public int IsUFDWriteProtected(int nIndex, ref bool bIsProtected)
		{
			bIsProtected = m_pUFDMedia.IsWriteProtected(nIndex);
			return 0;
		}

		/// <summary>
		/// Writes the drive on this thread; the end arrives through UFDFinishedEvent.
		/// </summary>
		public void CreateUFD(int nIndex)
		{
			m_pUFDMedia.Create(nIndex);
		}

		public int EjectUFDMedia(int nIndex)
		{
			// Unlike the other index methods, this returns the engine's own result rather than a
			// fixed 0.
			return m_pUFDMedia.Eject(nIndex);
		}

		/// <summary>
		/// Hands the engine's calls on to the object's events.
		/// </summary>
		private class EventsHandler : CCreateUFDMediaEvents
		{
			/// <summary>
			/// The object whose events are raised, fixed at construction.
			/// </summary>
			private readonly CCreateUFDMedia _owner;

			public EventsHandler(CCreateUFDMedia owner)
			{
				_owner = owner;
			}

			public override void RaisePowerChanged(bool isAcPowerOn)
			{
				// The null-conditional Invoke drops a callback that has no subscriber instead of
				// throwing.
				_owner.PowerChangedEvent?.Invoke(_owner, new PowerChangedEventArgs(isAcPowerOn));
			}

			public override void RaiseUFDListChanged()
			{
				_owner.UFDListChangedEvent?.Invoke(_owner);
			}

			public override void RaiseUFDStateChanged(int index, int status)
			{
				// The engine's int codes are cast to the managed enums without a range check, so a
				// code with no named member arrives as its bare number.
				_owner.UFDStateChangedEvent?.Invoke(_owner, new UFDStateChangedEventArgs(index, (UFDStateEnum)status));
			}

			public override void RaiseInitializeFinished(int status)
			{
				_owner.InitializeFinishedEvent?.Invoke(_owner, new UFDInitFinishedEventArgs((UFDInitStateEnum)status));
			}

			public override void RaiseWriteStatus(int action)
			{
				_owner.UFDWriteStatusEvent?.Invoke(_owner, new UFDWriteStatusEventArgs((UFDWriteAction)action));
			}

			public override void RaiseProgress(int percent)
			{
				_owner.UpdateProgressEvent?.Invoke(_owner, new UpdateProgressEventArgs(percent));
			}

			public override void RaiseFinished(int result, int status)
			{
				// The result and the status are cast to two separate enums and reach the
				// subscriber together in one argument object.
				_owner.UFDFinishedEvent?.Invoke(_owner, new UFDFinishedEventArgs((UFDFinishedResultValue)result, (UFDFinishedStatus)status));
			}
		}
	}
}
