/*
 * Event data naming the MediaType being asked for. The value is fixed when the object is
 * constructed.
 */
using System;

namespace ValreRen
{
	public class MediaRequiredEventArgs : EventArgs
	{
		private MediaType	m_mtType;

		public MediaRequiredEventArgs(MediaType mtType)
		{
			m_mtType = mtType;
		}
		
		public MediaType Type
		{
			get
			{
				return m_mtType;
			}
		}
	}
}
