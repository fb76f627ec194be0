/*
 * Forwards each call straight to a Module1 export with no checks or state of its own. The bool
 * results are marshaled as one byte (U1).
 */
using System.Runtime.InteropServices;
using RecoveryEngine;

namespace ValreRen
{
	public class Utility
	{
		public static void EnableLog(LoggingLevel level)
		{
			// The enum is cast to uint unchanged, so VerboseFile arrives as 31.
			Module1.VRC_EnableLog((uint)level);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsRightRecoveryPartition()
		{
			return Module1.VRC_IsRightRecoveryPartition();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool DoesDriveExist()
		{
			return Module1.VRC_DoesDriveExist();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool DoesRecoveryPartitionExist()
		{
			return Module1.VRC_DoesRecoveryPartitionExist();
		}

		public static void Cleanup()
		{
			Module1.VRC_Cleanup();
		}
	}
}
