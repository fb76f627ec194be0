/*
 * Event data pairing an InstallStatus with a VRCException when an install finishes. The
 * constructor stores both without checks, and neither has a setter.
 */
using System;

namespace ValreRen
{
	public class InstallFinishedEventArgs : EventArgs
	{
		private InstallStatus m_isStatus;
		private VRCException	m_vrcError;
		
		public InstallStatus Status
		{
			get
			{
				return m_isStatus;
			}
		}
		
		public VRCException Error
		{
			get
			{
				return m_vrcError;
			}
		}

		public InstallFinishedEventArgs(InstallStatus isStatus, VRCException vrcError)
		{
			m_isStatus = isStatus;
			m_vrcError = vrcError;
		}
	}
}
