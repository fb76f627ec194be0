/*
 * Event data carrying one WriteAction, set by the constructor and read through Action.
 */
using System;

namespace ValreRen
{
	public class WriteStatusEventArgs : EventArgs
	{
		private WriteAction		m_waAction;
		
		public WriteStatusEventArgs(WriteAction waAction)
		{
			m_waAction = waAction;
		}
		
		public WriteAction Action
		{
			get
			{
				return m_waAction;
			}
		}
	}
}
