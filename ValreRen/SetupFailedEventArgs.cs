/*
 * Describes a failed module setup by its module name, its integer return code and a VRCException.
 * The constructor stores all three as given, and they are exposed read-only.
 */
using System;

namespace ValreRen
{
	public class SetupFailedEventArgs : EventArgs
	{
		private string		m_sModuleName;
		private	int		m_nReturnCode;
		private VRCException m_vrcError;

		public string ModuleName
		{
			get
			{
				return m_sModuleName;
			}
		}
		
		public int ReturnCode
		{
			get
			{
				return m_nReturnCode;
			}
		}
		
		public VRCException Error
		{
			get
			{
				return m_vrcError;
			}
		}
		
		public SetupFailedEventArgs(string sModuleName, int nReturnCode, VRCException vrcError)
		{
			m_sModuleName = sModuleName;
			m_nReturnCode = nReturnCode;
			m_vrcError	  = vrcError;
		}

	}
}
