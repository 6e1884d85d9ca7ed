/*
 * Runs a configured custom command against an optional test file, either on this machine or on a
 * remote server, and stores a RunCustomCodeTestResult in Result. DoJob picks the path from the
 * server URL. The local path writes the code files and a copy of the test file into a fresh
 * temporary folder, fills the input and output placeholders with those copies, runs the process
 * under a timeout and copies any output into the target folder. The server path zips the same
 * layout, uploads it, starts a server job, waits for it and downloads the output. Both paths
 * change the shared placeholderResolver and delete their temporary folder in finally, ignoring
 * errors from that deletion.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Utils;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Zip;
using System;
using System.Diagnostics;
using System.IO;

namespace RentaZo.Project
{
	class RunCustomCodeTestJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private readonly string testFilePath;
		private readonly CustomCodeExecutionSettings executionSettings;
		/// <summary>
		/// When true, a zero exit code alone is not success: the output file must also exist and is
		/// copied into targetFolderForOutputFiles.
		/// </summary>
		private readonly bool shouldHaveOutput;
		private readonly PlaceholderResolver placeholderResolver;
		private readonly string serverUrl;
		private readonly string targetFolderForOutputFiles;

		/// <summary>
		/// Output paths are built from the test file name, so asking for output without a test file
		/// throws; the other arguments are stored unchecked.
		/// </summary>
		public RunCustomCodeTestJob(string testFilePath, CustomCodeExecutionSettings executionSettings, bool shouldHaveOutput, PlaceholderResolver placeholderResolver, string serverUrl, string targetFolderForOutputFiles)
		{
			if (String.IsNullOrEmpty(testFilePath) && shouldHaveOutput)
			{
				throw new ArgumentException("The testFilePath parameter should be specified if the shouldHaveOutput parameter is true.");
			}

			this.testFilePath = testFilePath;
			this.executionSettings = executionSettings;
			this.shouldHaveOutput = shouldHaveOutput;
			this.placeholderResolver = placeholderResolver;
			this.serverUrl = serverUrl;
			this.targetFolderForOutputFiles = targetFolderForOutputFiles;

			JobInfo.Description = RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.Description");
		}

		public override void DoJob()
		{
			// Only a URL that Defines.IsMyComputerUrl accepts runs in-process; any other URL goes
			// to the remote server.
			if (Defines.IsMyComputerUrl(serverUrl))
			{
				runTestLocally();
			}
			else
			{
				runTestOnServer();
			}
		}

		private void runTestLocally()
		{
			// A new GUID folder keeps each run's files apart; the finally block removes it.
			string tempPath = Path.Combine(RentaZo.Common.Application.UserApplicationData.Instance.ProjectsPath, Guid.NewGuid().ToString());
			try
			{
				// Progress runs on a 0 to 10 scale: 2 after preparation and 10 at the end.
				JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = 10;
				JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.Steps.PreparingExecutables"));
				JobInfo.LogInfo(CommonProgressTexts.Begin);

				string codeDirectory = CustomCodeExecutionManager.GetCodePath(tempPath, Guid.NewGuid());
				string dataDirectory = CustomCodeExecutionManager.GetDataPath(tempPath);

				Directory.CreateDirectory(codeDirectory);
				Directory.CreateDirectory(dataDirectory);

				// The handler is disposed as soon as the files are written to the code folder.
				using (var fileContentHandler = new CustomCodeExecutionSettings.FileContentHandler(executionSettings))
				{
					fileContentHandler.SaveFiles(codeDirectory);
				}

				string testFileUsedForScriptingPath = null;
				string outputFilePathUsedForScripting = null;
				if (!string.IsNullOrEmpty(testFilePath))
				{
					// The process works on a copy inside the data folder, so the original is never
					// touched; for example C:\in\a.txt becomes dataDirectory\a.txt, and the output
					// path is derived from that copy.
					testFileUsedForScriptingPath = Path.Combine(dataDirectory, Path.GetFileName(testFilePath));
					outputFilePathUsedForScripting = CustomCodeExecutionFilePathHelper.GetOutputFilePath(testFileUsedForScriptingPath);
					
					placeholderResolver[ProjectTemplatePlaceholderType.DataInput] = String.Format("\"{0}\"", testFileUsedForScriptingPath);
					placeholderResolver[ProjectTemplatePlaceholderType.DataOutput] = String.Format("\"{0}\"", outputFilePathUsedForScripting);

					File.Copy(testFilePath, testFileUsedForScriptingPath);
				}
				else
				{
					// Without a test file both placeholders become n/a, so arguments still
					// resolve.
					placeholderResolver[ProjectTemplatePlaceholderType.DataInput] = "n/a";
					placeholderResolver[ProjectTemplatePlaceholderType.DataOutput] = "n/a";
				}
				JobInfo.LogInfo(CommonProgressTexts.LogProgressText_Done);
				JobInfo.CurrentGlobalProgress = 2;

				// The command is resolved against the code folder, so CommandOrToolId names one of
				// the saved files.
				string currentCommand = Path.Combine(codeDirectory, executionSettings.CommandOrToolId);
				string currentArguments = placeholderResolver.GetReplacedString(executionSettings.CommandLineArguments);

				// currentArguments already holds the temporary paths; the placeholders are now set
				// to the user's own paths so the logged command line shows those. The resolver
				// keeps these values after the job.
				placeholderResolver[ProjectTemplatePlaceholderType.DataInput] = String.Format("\"{0}\"", String.IsNullOrEmpty(testFilePath) ? "n/a" : testFilePath);
				placeholderResolver[ProjectTemplatePlaceholderType.DataOutput] = String.Format("\"{0}\"", String.IsNullOrEmpty(testFilePath) ? "n/a" : CustomCodeExecutionFilePathHelper.GetOutputFilePath(testFilePath));

				JobInfo.LogInfo(String.Format(
					RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.Steps.ExecutingCustomCode"),
					String.Format("{0} {1}", executionSettings.CommandOrToolId, placeholderResolver.GetReplacedString(executionSettings.CommandLineArguments))));
				JobInfo.LogInfo(CommonProgressTexts.Begin);
				// Timeout is in seconds; runCustomCode converts it.
				Result = runCustomCode(currentCommand, currentArguments, testFileUsedForScriptingPath, outputFilePathUsedForScripting, executionSettings.Timeout);
				JobInfo.LogInfo(CommonProgressTexts.LogProgressText_Done);
				JobInfo.CurrentGlobalProgress = JobInfo.CurrentProgress = 10;
			}
			finally
			{
				try
				{
					// Cleanup failures are swallowed so they cannot replace the result or an
					// exception from the try block.
					if (Directory.Exists(tempPath))
					{
						IOHelper.DeleteDirectoryRetry(tempPath, true);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// exitCode starts at -1, so a process that fails to start or throws is reported as a
		/// non-zero result with code -1 after the error is logged.
		/// </summary>
		private RunCustomCodeTestResult runCustomCode(string command, string arguments, string testFilePath, string outputFilePath, int timeout)
		{
			int exitCode = -1;
			try
			{
				// WaitForExit takes milliseconds, so a timeout of 30 waits 30000 ms; on expiry the
				// process is killed and no exit code is read.
				using (Process p = Process.Start(new ProcessStartInfo(command, arguments) { CreateNoWindow = false, WindowStyle = ProcessWindowStyle.Hidden }))
				if (!p.WaitForExit(timeout * 1000))
				{
					p.Kill();
					return RunCustomCodeTestResult.TimedOutResult();
				}
				else
				{
					exitCode = p.ExitCode;
				}
			}
			catch (Exception e)
			{
				Log.WriteError("Custom code execution failed. " + e.Message);
			}

			// Any non-zero exit code returns at once, without looking for output.
			if (exitCode != 0)
			{
				return RunCustomCodeTestResult.GetResult(exitCode, null);
			}

			if (shouldHaveOutput)
			{
				if (!File.Exists(outputFilePath))
				{
					return RunCustomCodeTestResult.MissingOutputResult(exitCode);
				}

				if (!Directory.Exists(targetFolderForOutputFiles))
				{
					Directory.CreateDirectory(targetFolderForOutputFiles);
				}

				// File.Copy without overwrite throws if a file with that name is already in the
				// target folder, and nothing here catches it.
				File.Copy(outputFilePath, Path.Combine(targetFolderForOutputFiles, Path.GetFileName(outputFilePath)));

				return RunCustomCodeTestResult.GetResult(exitCode, targetFolderForOutputFiles);
			}

			return RunCustomCodeTestResult.GetResult(exitCode, null);
		}

		/// <summary>
		/// If the server has custom code execution disabled, the method only logs a warning and
		/// returns without setting Result.
		/// </summary>
		private void runTestOnServer()
		{
			if (!RemotingObjectFactory.GetServerMainConfigManager(serverUrl).GetCustomCodeExecutionEnabled())
			{
				JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.CustomCodeExecutionIsNotAllowed"));
				return;
			}

			// The staging folder sits inside the target folder and is deleted in finally.
			string tempPath = Path.Combine(targetFolderForOutputFiles, "Scripting");
			try
			{
				JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = 10;
				JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.Steps.PreparingExecutables"));
				JobInfo.LogInfo(CommonProgressTexts.Begin);

				using (var fileContentHandler = new CustomCodeExecutionSettings.FileContentHandler(executionSettings))
				{
					// The zip mirrors the local layout: code under Code and the test file under
					// Data.
					fileContentHandler.SaveFiles(Path.Combine(tempPath, "Code"));
				}
				if (!string.IsNullOrEmpty(testFilePath))
				{
					string testFileFolder = Path.Combine(tempPath, "Data");
					if (!Directory.Exists(testFileFolder))
					{
						Directory.CreateDirectory(testFileFolder);
					}
					File.Copy(testFilePath, Path.Combine(testFileFolder, Path.GetFileName(testFilePath)));
				}

				// One GUID names the zip and identifies the upload on the server.
				Guid fileGuid = Guid.NewGuid();
				string zipPath = Path.Combine(tempPath, fileGuid.ToString());
				ZipHelper.ZipFolderContent(tempPath, zipPath, null);

				JobInfo.LogInfo(CommonProgressTexts.LogProgressText_Done);
				JobInfo.CurrentGlobalProgress = 2;

				JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.Steps.UploadingExecutables"));
				JobInfo.LogInfo(CommonProgressTexts.Begin);
				ClientUploaderDownloader.UploadFile(serverUrl, fileGuid, zipPath, JobInfo, false);
				JobInfo.LogInfo(CommonProgressTexts.LogProgressText_Done);
				JobInfo.CurrentGlobalProgress = 4;

				// Arguments are resolved with whatever placeholder values the resolver holds on
				// entry; unlike the local path, nothing sets them first.
				string currentArguments = placeholderResolver.GetReplacedString(executionSettings.CommandLineArguments);

				placeholderResolver[ProjectTemplatePlaceholderType.DataInput] = String.Format("\"{0}\"", String.IsNullOrEmpty(testFilePath) ? "n/a" : testFilePath);
				placeholderResolver[ProjectTemplatePlaceholderType.DataOutput] = String.Format("\"{0}\"", String.IsNullOrEmpty(testFilePath) ? "n/a" : CustomCodeExecutionFilePathHelper.GetOutputFilePath(testFilePath));

				JobInfo.LogInfo(String.Format(
					RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.Steps.ExecutingCustomCode"),
					String.Format("{0} {1}", executionSettings.CommandOrToolId, placeholderResolver.GetReplacedString(executionSettings.CommandLineArguments))));
				JobInfo.LogInfo(CommonProgressTexts.Begin);
				IServerResourceManager serverResourceManager = RemotingObjectFactory.GetServerServerResourceManager(serverUrl, RemotingGuiBehavior.GUI_BEHAVIOR_DEVELOPMENT);
				// The request carries the command id, resolved arguments, timeout, uploaded file
				// GUID and output flag; the returned job GUID is then awaited, blocking until the
				// server job finishes.
				Guid runCustomCodeOnServerJobGuid = serverResourceManager.BeginRunCustomCodeTest(new RunCustomCodeTestOnServerRequest(executionSettings.CommandOrToolId, currentArguments, executionSettings.Timeout, fileGuid, shouldHaveOutput));
				RunCustomCodeTestOnServerResult result = (RunCustomCodeTestOnServerResult)ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, runCustomCodeOnServerJobGuid, false, false, false);
				// The server can still refuse at run time; the job then ends with a warning, no
				// Result and progress left at 4.
				if (result.CustomCodeNotAllowed)
				{
					JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.CustomCodeExecutionIsNotAllowed"));
					return;
				}
				JobInfo.LogInfo(CommonProgressTexts.LogProgressText_Done);
				JobInfo.CurrentGlobalProgress = 8;

				if (result.OutputFileGuid != null)
				{
					JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("RunCustomCodeTestJob.Steps.DownloadingResult"));
					JobInfo.LogInfo(CommonProgressTexts.Begin);
					if (!Directory.Exists(targetFolderForOutputFiles))
					{
						Directory.CreateDirectory(targetFolderForOutputFiles);
					}
					// The downloaded file is named after the test file with _out before its
					// extension, for example a.txt becomes a_out.txt.
					ClientUploaderDownloader.DownloadFile(serverUrl, (Guid)result.OutputFileGuid, Path.Combine(targetFolderForOutputFiles, String.Format("{0}_out{1}", Path.GetFileNameWithoutExtension(testFilePath), Path.GetExtension(testFilePath))), JobInfo, false);
					JobInfo.LogInfo(CommonProgressTexts.LogProgressText_Done);
				}

				JobInfo.CurrentGlobalProgress = JobInfo.CurrentProgress = 10;

				// Flags are checked in order: timeout first, then missing output, then success;
				// anything else becomes exit code -1 with no output folder.
				if (result.TimedOut)
				{
					Result = RunCustomCodeTestResult.TimedOutResult();
				}
				else if (result.MissingOutput)
				{
					Result = RunCustomCodeTestResult.MissingOutputResult((int)result.ExitCode);
				}
				else if (result.Success)
				{
					Result = RunCustomCodeTestResult.GetResult((int)result.ExitCode, targetFolderForOutputFiles);
				}
				else
				{
					Result = RunCustomCodeTestResult.GetResult(-1, null);
				}
			}
			finally
			{
				try
				{
					// As in the local path, deletion errors are ignored so they cannot hide the
					// outcome.
					if (Directory.Exists(tempPath))
					{
						IOHelper.DeleteDirectoryRetry(tempPath, true);
					}
				}
				catch
				{
				}
			}
		}
	}
}
