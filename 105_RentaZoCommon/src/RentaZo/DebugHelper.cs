/*
 * Creates a memory dump of the running process by starting a batch script in the application
 * directory, then logs the script's combined output. The script receives the debugger tools
 * directory, the executable name and a dump folder under common application data. The static
 * constructor resolves all three paths once. The debugger directory comes from the 'Debug.CdbDir'
 * setting or from a single matching folder under Program Files, and when none is found, dump
 * requests are skipped with a warning. The 'Debug.DumpMode' setting is read again on every query
 * and decides whether a reader-writer lock timeout should dump, or dump and exit.
 */
using System;
using Bridarix.Utils;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Configuration;

namespace RentaZo
{
	namespace Common
	{
		public static class DebugHelper
		{
			private static readonly string dumpPath;
			private static readonly string cdbExecDirectory;
			private static readonly string dumpBatchPath;
			
			private static readonly string cdbTopDirPrefix;
			/// <summary>
			/// This lock serializes dump runs, since each run replaces the shared processStdOutput
			/// buffer.
			/// </summary>
			private static Object classSyncObject;
			static StringBuilder processStdOutput;

			public enum DumpMode
			{
				Off,
				DumpOnly,
				DumpAndExit
			}

            static DebugHelper()
			{
				classSyncObject = new Object();
				processStdOutput = null;

				cdbTopDirPrefix = "Debugging Tools for Windows";

				dumpPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDefines.ServerAppDirName), "Dump");
				dumpBatchPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cdmp.bat");
				// The directory is resolved once at type initialization, so later changes to the
				// configuration are not picked up by this value.
				cdbExecDirectory = getCdbDir();
			}

            public static void CreateDump()
            {
                string procName = Process.GetCurrentProcess().ProcessName + ".exe";
                createDump(procName);
            }

            private static void createDump(string exeName)
			{
				lock(classSyncObject)
				{
					if(string.IsNullOrEmpty(cdbExecDirectory))
					{
						Log.WriteWarning("No dump is performed as no valid '" + cdbTopDirPrefix + "' directory has been found.");
						return;
					}

                    if (!Directory.Exists(dumpPath))
                    {
                        Directory.CreateDirectory(dumpPath);
                    }

					string quotedCdbExecDir = '"' + cdbExecDirectory + '"';
					string quotedExeName = '"' + exeName + '"';
					string quotedDumpPath = '"' + dumpPath + '"';
			
					ProcessStartInfo startInfo = new ProcessStartInfo(dumpBatchPath);
					
					// Each argument is wrapped in double quotes so that paths containing spaces
					// stay single arguments to the batch script.
					startInfo.Arguments = string.Join(" ", new string[] {quotedCdbExecDir, quotedExeName, quotedDumpPath});
					startInfo.UseShellExecute = false;
					startInfo.RedirectStandardOutput = true;
					startInfo.RedirectStandardError = true;
					startInfo.CreateNoWindow = true;

					processStdOutput = new StringBuilder();
					Log.WriteVerbose(string.Format("Starting dump batch:\r\n DumpBatchPath: {0}\r\n CdbExecDirectory: {1}\r\n ExeName: {2}\r\n DumpPath: {3}", dumpBatchPath, quotedCdbExecDir, quotedExeName, quotedDumpPath));
					Process myProc = Process.Start(startInfo);

                    // The handlers are attached before BeginOutputReadLine and BeginErrorReadLine
                    // start the asynchronous reads, so no line is missed, and both streams feed
                    // the same buffer.
                    myProc.OutputDataReceived += new DataReceivedEventHandler(proc_OutputDataReceived);
                    myProc.ErrorDataReceived += new DataReceivedEventHandler(proc_OutputDataReceived);

                    myProc.BeginOutputReadLine();
                    myProc.BeginErrorReadLine();
					Log.WriteVerbose("Waiting on dump batch.");

					// The parameterless WaitForExit also waits for the redirected asynchronous
					// streams to finish, so the buffer is complete before it is logged.
					myProc.WaitForExit();

					string resultStr = myProc.ExitCode == 0 ? "success" : "error";
					Log.WriteVerbose("Dump batch has finished with " + resultStr + ":");
					Log.WriteVerbose("------------------------------------------");
					Log.WriteVerbose(processStdOutput.ToString());
					Log.WriteVerbose("------------------------------------------");
					myProc.Dispose();
				}
			}

			static void proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
			{
				if(!string.IsNullOrEmpty(e.Data))
				{
					// The stdout and stderr callbacks can arrive on different threads, so appends
					// are locked, and empty lines and the null that ends each stream are dropped.
					lock(processStdOutput)
					{
						processStdOutput.AppendLine(e.Data);
					}
				}
			}

			private static string getCdbDir()
			{
				string path = ConfigurationSettings.AppSettings["Debug.CdbDir"];
				if(path != null && path != string.Empty)
				{
					if(Directory.Exists(path))
					{
						return path;
					}
					else
					{
						Log.WriteWarning("The 'Debug.CdbDir' setting does not point to a valid 'Debugging Tools for Windows' directory. Set this to an empty string if no dump support is required, or you want its default installation directory to be used.");
					}
				}

				string defaultCdbDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), cdbTopDirPrefix);

				// The wildcard matches any folder name that begins with the prefix. Exactly one
				// match is used; zero or several matches return the empty string, which disables
				// dumping.
				string[] dirs = Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), cdbTopDirPrefix + "*", SearchOption.TopDirectoryOnly);

				
				if(dirs.Length == 0)
				{
					Log.WriteInfo("Debugging Tools for Windows is not installed, or its directory is not configured in the application configuration file.");
				}
				else if(dirs.Length > 1)
				{
					Log.WriteInfo("More than one Debugging Tools for Windows directory found, can not decide which one to use.");
				}
				else
				{
					return dirs[0]; 
				}

				return string.Empty;
			}

			private static DumpMode getDumpModeFromConfig()
			{
				string dumpModeString = ConfigurationSettings.AppSettings["Debug.DumpMode"];
				if(dumpModeString == null || dumpModeString == string.Empty)
				{
					return DumpMode.Off;
				}

				try
				{
					// Parsing ignores case, so "dumpandexit" yields DumpAndExit, while an
					// unrecognized value is logged and the exception propagates to the caller.
					return (DumpMode)Enum.Parse(typeof(DumpMode), dumpModeString, true);
				}
				catch(Exception)
				{
					Log.WriteError("Invalid 'Debug.DumpMode' setting has been found in the application configuration file. The valid values are the following: " + string.Join(", ", Enum.GetNames(typeof(DumpMode))));
					throw;
				}


			}

			public static bool ExitOnReaderWriterLockTimeout()
			{
				DumpMode dumpMode = getDumpModeFromConfig();
				return dumpMode == DumpMode.DumpAndExit;
			}

			public static bool DumpOnReaderWriterLockTimeout()
			{
				DumpMode dumpMode = getDumpModeFromConfig();
				return dumpMode == DumpMode.DumpOnly || dumpMode == DumpMode.DumpAndExit;
			}
		}
	}
}
