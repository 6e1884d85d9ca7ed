using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Bridarix.Utils.Utils
{
	/// <summary>
	/// Finds the process that holds a file open, through the Windows Restart Manager. Where it cannot be
	/// asked (no Restart Manager, as under Mono on Linux) or nothing holds the file, the answer is null.
	/// </summary>
	public static class FileBeingLocked
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct RM_UNIQUE_PROCESS
		{
			public int dwProcessId;
			public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct RM_PROCESS_INFO
		{
			public RM_UNIQUE_PROCESS Process;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string strAppName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strServiceShortName;
			public int ApplicationType;
			public uint AppStatus;
			public uint TSSessionId;
			[MarshalAs(UnmanagedType.Bool)] public bool bRestartable;
		}

		[DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
		private static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

		[DllImport("rstrtmgr.dll")]
		private static extern int RmEndSession(uint pSessionHandle);

		[DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
		private static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

		[DllImport("rstrtmgr.dll")]
		private static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);

		/// <summary>The first process that holds the file open, or null.</summary>
		public static Process WhoIsLocking(string path)
		{
			try
			{
				if (RmStartSession(out uint session, 0, Guid.NewGuid().ToString()) != 0)
					return null;
				try
				{
					uint needed, count = 0, reasons = 0;
					if (RmRegisterResources(session, 1, new[] { path }, 0, null, 0, null) != 0)
						return null;
					// The first call only tells how many processes there are (ERROR_MORE_DATA = 234).
					if (RmGetList(session, out needed, ref count, null, ref reasons) != 234 || needed == 0)
						return null;
					var infos = new RM_PROCESS_INFO[needed];
					count = needed;
					if (RmGetList(session, out needed, ref count, infos, ref reasons) != 0 || count == 0)
						return null;
					return Process.GetProcessById(infos[0].Process.dwProcessId);
				}
				finally
				{
					RmEndSession(session);
				}
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is ArgumentException)
			{
				return null;
			}
		}
	}
}
