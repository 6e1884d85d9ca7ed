using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Bridarix.Utils
{
	/// <summary>
	/// Opens a file with the application the system has registered for it.
	/// </summary>
	public static class ShellHelper
	{
		public class FileOpenParams
		{
			/// <summary>A folder whose programs must not be started for the file (the program's own installation).</summary>
			public string ExeFolderNotToStart;
			/// <summary>Open the file only if an application is registered for its type.</summary>
			public bool OnlyStartIfThereIsRegisteredApplication;
		}

		[DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
		private static extern uint AssocQueryString(int flags, int str, string pszAssoc, string pszExtra, StringBuilder pszOut, ref uint pcchOut);

		/// <summary>The program registered for the file's extension, or null when none is (or it cannot be asked).</summary>
		private static string registeredApplication(string path)
		{
			try
			{
				uint length = 1024;
				var exe = new StringBuilder((int)length);
				// ASSOCSTR_EXECUTABLE = 2
				return AssocQueryString(0, 2, Path.GetExtension(path), null, exe, ref length) == 0 ? exe.ToString() : null;
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				return null;
			}
		}

		/// <summary>Opens the file through the shell, unless the parameters rule it out.</summary>
		public static void OpenFileThroughShell(string path, FileOpenParams parameters)
		{
			string exe = registeredApplication(path);
			if (exe == null && parameters.OnlyStartIfThereIsRegisteredApplication)
				return;
			if (exe != null && !string.IsNullOrEmpty(parameters.ExeFolderNotToStart)
				&& Path.GetFullPath(exe).StartsWith(Path.GetFullPath(parameters.ExeFolderNotToStart), StringComparison.OrdinalIgnoreCase))
				return;
			Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
		}
	}
}
