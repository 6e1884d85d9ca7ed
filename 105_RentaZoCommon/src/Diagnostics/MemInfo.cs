using System;
using System.IO;
using System.Runtime.InteropServices;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// The machine's physical memory load.
	/// </summary>
	public static class MemInfo
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct MEMORYSTATUSEX
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public ulong ullTotalPhys, ullAvailPhys, ullTotalPageFile, ullAvailPageFile, ullTotalVirtual, ullAvailVirtual, ullAvailExtendedVirtual;
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX buffer);

		/// <summary>
		/// The percent (0-100) of physical memory in use.
		/// </summary>
		public static uint GetMemoryLoad()
		{
			try
			{
				MEMORYSTATUSEX status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX)) };
				if (GlobalMemoryStatusEx(ref status))
					return status.dwMemoryLoad;
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
			{
			}
			// No kernel32 (Mono on Linux): from /proc/meminfo.
			ulong total = 0, available = 0;
			foreach (string line in File.ReadAllLines("/proc/meminfo"))
			{
				string[] parts = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts[0] == "MemTotal") total = ulong.Parse(parts[1]);
				else if (parts[0] == "MemAvailable") available = ulong.Parse(parts[1]);
			}
			return total == 0 ? 0 : (uint)((total - available) * 100 / total);
		}
	}
}
