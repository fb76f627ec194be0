/*
 * Holds the argument objects that CCreateUFDMedia's EventsHandler builds for each engine callback.
 * The constructor sets every value once, and the setters are private, so subscribers can read the
 * values but not change them.
 */
using System;

namespace ValreRen
{
	public class PowerChangedEventArgs : EventArgs
	{
		public bool bIsACPowerOn { get; private set; }

		public PowerChangedEventArgs(bool isACPowerOn)
		{
			bIsACPowerOn = isACPowerOn;
		}
	}

	public class UFDStateChangedEventArgs : EventArgs
	{
		public int Index { get; private set; }
		/// <summary>
		/// The drive's position, in the same order as UFDList and the index getters.
		/// </summary>
		public UFDStateEnum Status { get; private set; }

		public UFDStateChangedEventArgs(int index, UFDStateEnum status)
		{
			Index = index;
			Status = status;
		}
	}

	public class UFDInitFinishedEventArgs : EventArgs
	{
		public UFDInitStateEnum Status { get; private set; }

		public UFDInitFinishedEventArgs(UFDInitStateEnum status)
		{
			Status = status;
		}
	}

	public class UFDWriteStatusEventArgs : EventArgs
	{
		public UFDWriteAction Action { get; private set; }

		public UFDWriteStatusEventArgs(UFDWriteAction action)
		{
			Action = action;
		}
	}

	public class UpdateProgressEventArgs : EventArgs
	{
		/// <summary>
		/// The percent passed to RaiseProgress, unchanged.
		/// </summary>
		public int iProgress { get; private set; }

		public UpdateProgressEventArgs(int progress)
		{
			iProgress = progress;
		}
	}

	public class UFDFinishedEventArgs : EventArgs
	{
		public UFDFinishedResultValue ResultValue { get; private set; }
		/// <summary>
		/// The finish status, carried apart from the result value.
		/// </summary>
		public UFDFinishedStatus Status { get; private set; }

		public UFDFinishedEventArgs(UFDFinishedResultValue resultValue, UFDFinishedStatus status)
		{
			ResultValue = resultValue;
			Status = status;
		}
	}
}
