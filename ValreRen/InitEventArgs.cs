/*
 * Event data holding one InitState, fixed at construction and exposed read-only through State.
 */
using System;

namespace ValreRen
{
	public class InitEventArgs : EventArgs
	{
		private InitState	m_initState;

		public InitEventArgs(InitState initState)
		{
			m_initState = initState;
		}

		public InitState State
		{
			get
			{
				return m_initState;
			}
		}
	}
}
