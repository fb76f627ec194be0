/*
 * Exception that carries a VRCErrorCodes value alongside the usual message.
 */
using System;

namespace ValreRen
{
	public class VRCException : Exception
	{
		private VRCErrorCodes	m_unErrorCode;

		public VRCErrorCodes ErrorCode
		{
			get
			{
				return m_unErrorCode;
			}
		}

		public VRCException(VRCErrorCodes unErrorCode, string sMessage) : base(sMessage)
		{
			m_unErrorCode = unErrorCode;
		}
		/// <summary>
		/// With no message given, the base Exception supplies its default message text.
		/// </summary>
		public VRCException(VRCErrorCodes unErrorCode)
		{
			m_unErrorCode = unErrorCode;
		}
	}
}
