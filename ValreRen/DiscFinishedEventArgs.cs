/*
 * Carries a DiscStatus and a VRCException to handlers when a disc finishes. Both are stored as
 * given and are read-only afterwards.
 */
using System;

namespace ValreRen
{
	public class DiscFinishedEventArgs : EventArgs
	{
		private DiscStatus m_dsStatus;
		private VRCException m_vrcError;

		public DiscStatus Status
		{
			get
			{
				return m_dsStatus;
			}
		}
		
		public VRCException Error
		{
			get
			{
				return m_vrcError;
			}
		}
		
		public DiscFinishedEventArgs(DiscStatus dsStatus, VRCException vrcError)
		{
			m_dsStatus = dsStatus;
			m_vrcError = vrcError;
		}
	}
}
