using System;
using System.IO;
using System.Runtime.InteropServices;

namespace RentaZo.Application
{
	/// <summary>
	/// Loads and unloads a system DLL from the system folder that matches the process (32 or 64 bit).
	/// Where the system has no such loader (no Windows), nothing is loaded and the handle is zero.
	/// </summary>
	internal static class NativeDLLHelper
	{
		[DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr LoadLibrary(string fileName);

		[DllImport("kernel32", SetLastError = true)]
		private static extern bool FreeLibrary(IntPtr module);

		public static IntPtr LoadLibraryOSArchitectureIndependent(string name)
		{
			try
			{
				return LoadLibrary(Path.Combine(Environment.SystemDirectory, name + ".dll"));
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				return IntPtr.Zero;
			}
		}

		public static void UnloadLibrary(IntPtr handle)
		{
			FreeLibrary(handle);
		}
	}
}
