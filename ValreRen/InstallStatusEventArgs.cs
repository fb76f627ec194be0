/*
 * Reports one install step as an InstallAction plus the name of the module it applies to. Both are
 * set once by the constructor.
 */
using System;

namespace ValreRen
{
	public class InstallStatusEventArgs : EventArgs
	{
		private InstallAction	m_iaAction;
		private string			m_sModuleName;

		public InstallAction Action
		{
			get
			{
				return m_iaAction;
			}
		}
		
		public string ModuleName
		{
			get
			{
				return m_sModuleName;
			}
		}
		
		public InstallStatusEventArgs(InstallAction iaAction, string sModuleName)
		{
			m_iaAction		= iaAction;
			m_sModuleName	= sModuleName;
		}
	}
}
