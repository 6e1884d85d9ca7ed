/*
 * Collects one semicolon-separated row for each analysed segment in memory, then writes them as a
 * CSV file, together with a text file that describes the environment, the resources used and the
 * statistics options. Collection runs only if another process has already created a named global
 * mutex (local runs) or if a job storage path is given (server runs). Callers are expected to call
 * StartIfPermitted, then AddRow for each segment, then CreateDiagnostics once. Local runs write
 * into a folder taken from a settings file in the user's application data. Server runs write into
 * a temporary folder and zip it into the job storage path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Utils.Zip;

namespace RentaZo.Project
{
	public class StatisticsDiagnosticCreator
	{
		/// <summary>
		/// Gates AddRow and CreateDiagnostics; it stays false until StartIfPermitted enables it and
		/// is cleared again after a successful write.
		/// </summary>
		private bool permitted = false;
		/// <summary>
		/// Stays null until StartIfPermitted runs, which is why AddRow uses a null-conditional
		/// append.
		/// </summary>
		private StringBuilder builder = null;
		private string jobStoragePath = null;
		/// <summary>
		/// Column order and separator match the rows that AddRow formats.
		/// </summary>
		private string header = "Document Name;Segment;Final Rate;Rate;Source of Match";

		#region Statistics methods

		/// <summary>
		/// Returns true only when the constructor reports that a mutex with this name already
		/// existed, meaning something else created it; the handle is disposed at once, so this
		/// check itself keeps nothing open.
		/// </summary>
		public static bool DiagnosticPermitted()
		{
			bool createdNew;
			using (NamedMutex mutex = new NamedMutex(false, "Global\\StatisticsDiagnosticTool", out createdNew))
			{
				return !createdNew;
			}
		}

		/// <summary>
		/// Each call starts a fresh builder, so rows added before a repeated call are discarded.
		/// </summary>
		public void StartIfPermitted(string jobStoragePath = "")
		{
			if (string.IsNullOrEmpty(jobStoragePath))
			{
				this.permitted = DiagnosticPermitted();
				this.builder = new StringBuilder();
				return;
			}

			// if the diagnostic tool isn't permitted and there is a job storage path then the statistics is running that is created
			// from scratch containing analysis which would have happened as well otherwise, so we permit it
			this.jobStoragePath = jobStoragePath;
			this.permitted = true;
			this.builder = new StringBuilder();
		}

		/// <summary>
		/// The whole file content is used as the folder path, with no trimming; both the
		/// missing-permission case and the missing-file case give an empty string.
		/// </summary>
		public static string GetUserSetFolderPath()
		{
			if (!DiagnosticPermitted())
			{
				return string.Empty;
			}

			string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo_DiagnosticTool", "settings.txt");
			if (!System.IO.File.Exists(folderPath))
			{
				return string.Empty;
			}

			return System.IO.File.ReadAllText(folderPath);
		}

		/// <summary>
		/// Example: project "Demo" gives "Demo_" followed by the year, month, day, hour, minute and
		/// second, joined by dashes, with no extension; CreateDiagnostics appends ".csv" and
		/// ".txt".
		/// </summary>
		public static string GetDiagnosticFilePath(string projectName)
		{
			string folder = GetUserSetFolderPath();
			if (folder == string.Empty)
			{
				return folder;
			}
			return Path.Combine(folder, string.Format("{0}_{1:yyyy-MM-dd-HH-mm-ss}", projectName, DateTime.Now));
		}

		/// <summary>
		/// Example: AddRow("a;b.docx", 7, Hit100, 100, s, "MyTM") appends
		/// "\"a;b.docx\";7;100%;100;MyTM". With no tmName the name of the SourceType value is used
		/// instead, and a NoHit row always has an empty last column.
		/// </summary>
		public void AddRow(string documentName, int segmentID, AnalysisInfoEntryType entryType, int rate, SourceType sourceType, string tmName = "")
		{
			if (!this.permitted)
			{
				return;
			}

			string match = getMatchRate(entryType);

			string source = tmName == string.Empty ? sourceType.ToString() : tmName;
			if (entryType == AnalysisInfoEntryType.NoHit)
			{
				source = string.Empty;
			}

			string row = string.Format("{0};{1};{2};{3};{4}", escapeStringToCSVFormat(documentName), segmentID, match, rate, source);

			this.builder?.AppendLine(row);
		}

		/// <summary>
		/// Any exception is logged as a warning and not rethrown, so a failed diagnostic write does
		/// not stop the statistics run.
		/// </summary>
		public void CreateDiagnostics(string projectName, bool isLocal, bool isPretransRunning, StatisticsOptions options, Dictionary<Guid, string> resources)
		{
			if (!this.permitted)
			{
				return;
			}

			try
			{
				// In case this is a local project, save files with their generated names
				if (string.IsNullOrEmpty(this.jobStoragePath))
				{
					string path = GetDiagnosticFilePath(projectName);
					this.createDiagnosticsCSV(path + ".csv");
					this.createDiagnosticsEnvironmentFile(path + ".txt", isLocal, isPretransRunning, options, resources);
				}
				else // in case of server projects, take the job folder and name the files according to the project name instead of needing to specify an output folder
				{
					string folder;
					// The temp folder only lives for the using block, so the zip has to be made
					// before the block ends.
					using (TempPathHelper.GetTempFolderForScope(out folder))
					{
						// The timestamp is computed once, so the CSV and the text file get the
						// same base name.
						var fileName = $"{projectName}_{DateTime.Now:yyyy-MM-dd-HH-mm-ss}";
						string csvPath = Path.Combine(folder, fileName + ".csv");
						string txtPath = Path.Combine(folder, fileName + ".txt");
						this.createDiagnosticsCSV(csvPath);
						this.createDiagnosticsEnvironmentFile(txtPath, isLocal, isPretransRunning, options, resources);
						ZipHelper.ZipFolderContent(folder, this.jobStoragePath);
					}
				}

				// Clearing the flag makes later AddRow and CreateDiagnostics calls do nothing.
				this.permitted = false;
			}
			catch (Exception ex)
			{
				Log.WriteWarning("An error occured when creating the diagnostic files for the statistics", ex);
			}
		}

		private void createDiagnosticsCSV(string path)
		{
			// The header is put in front of the collected rows only at write time, so AddRow can
			// append rows without knowing about it.
			this.builder.Insert(0, this.header + Environment.NewLine);
			string diagnostic = this.builder.ToString();

			System.IO.File.WriteAllText(path, diagnostic);
		}

		private void createDiagnosticsEnvironmentFile(string path, bool isLocal, bool isPretransRunning, StatisticsOptions options, Dictionary<Guid, string> resources)
		{
			var wordCount = string.Empty;

			// Only modes 1 and 2 have a name; any other value prints an empty WordCountMode line.
			if (options.WordCountMode == 1)
			{
				wordCount = "RentaZo";
			}

			if (options.WordCountMode == 2)
			{
				wordCount = "Trados";
			}

			var text = new StringBuilder();
			text.AppendLine("========= Environment settings =========");
			text.AppendLine(isLocal ? "Local" : "Server");
			text.AppendLine(isPretransRunning ? "Pretranslate + Statistics" : "Statistics");
			text.AppendLine("============ Resources used ============");
			foreach (KeyValuePair<Guid, string> resource in resources)
			{
				text.AppendLine($"{resource.Value} (GUID: {resource.Key})");
			}
			text.AppendLine("========= Statistics settings ==========");
			text.AppendLine($"{nameof(options.Analysis)}: {options.Analysis}");
			text.AppendLine($"{nameof(options.AnalysisBySource)}: {options.AnalysisBySource}");
			text.AppendLine($"{nameof(options.CalculatePerUserProgress)}: {options.CalculatePerUserProgress}");
			text.AppendLine($"{nameof(options.CalculatePostTranslation)}: {options.CalculatePostTranslation}");
			text.AppendLine($"{nameof(options.Comma)}: {options.Comma}");
			text.AppendLine($"{nameof(options.CountTarget)}: {options.CountTarget}");
			text.AppendLine($"{nameof(options.DisableCrossFileRepetition)}: {options.DisableCrossFileRepetition}");
			text.AppendLine($"{nameof(options.Format)}: {options.Format}");
			text.AppendLine($"{nameof(options.Homogeneity)}: {options.Homogeneity}");
			text.AppendLine($"{nameof(options.IncludeLockedRows)}: {options.IncludeLockedRows}");
			text.AppendLine($"{nameof(options.IncludeWhitespaceCharCounts)}: {options.IncludeWhitespaceCharCounts}");
			text.AppendLine($"{nameof(options.RepetitionPreferenceOver100)}: {options.RepetitionPreferenceOver100}");
			text.AppendLine($"{nameof(options.ResultsPerDocument)}: {options.ResultsPerDocument}");
			text.AppendLine($"{nameof(options.ShowCounts)}: {options.ShowCounts}");
			text.AppendLine($"{nameof(options.ShowWeightedCounts)}: {options.ShowWeightedCounts}");
			text.AppendLine($"{nameof(options.StatusReport)}: {options.StatusReport}");
			// The tag weights appear as invariant two-decimal strings, the same form used in the
			// XML.
			text.AppendLine($"{nameof(options.TagCharWeightString)}: " + options.TagCharWeightString);
			text.AppendLine($"{nameof(options.TagWordWeightString)}: " + options.TagWordWeightString);
			text.AppendLine($"{nameof(options.WordCountMode)}: " + wordCount);

			System.IO.File.WriteAllText(path, text.ToString());
		}

		/// <summary>
		/// Entry types not listed here give an empty Final Rate column.
		/// </summary>
		private string getMatchRate(AnalysisInfoEntryType entryType)
		{
			if (entryType == AnalysisInfoEntryType.XTranslated)
			{
				return "X-translated / double context";
			}
			else if (entryType == AnalysisInfoEntryType.Repetition)
			{
				return "Repetition";
			}
			else if (entryType == AnalysisInfoEntryType.Hit101)
			{
				return "101%";
			}
			else if (entryType == AnalysisInfoEntryType.Hit100)
			{
				return "100%";
			}
			else if (entryType == AnalysisInfoEntryType.Hit95_99)
			{
				return "95%-99%";
			}
			else if (entryType == AnalysisInfoEntryType.Hit85_94)
			{
				return "85%-94%";
			}
			else if (entryType == AnalysisInfoEntryType.Hit75_84)
			{
				return "75%-84%";
			}
			else if (entryType == AnalysisInfoEntryType.Hit50_74)
			{
				return "50%-74%";
			}
			else if (entryType == AnalysisInfoEntryType.NoHit)
			{
				return "No match";
			}

			return string.Empty;
		}

		/// <summary>
		/// Example: ab"c becomes "ab""c" and a;b becomes "a;b". Only the document name goes through
		/// this method, so the header and the tmName column are written as they are.
		/// </summary>
		private string escapeStringToCSVFormat(string value)
		{
			// Fields with commas, quotes (replace each with two quotes in this case) or semi-colon (in case they are multi-level documents)
			if (value.Contains(",") || value.Contains("\"") || value.Contains(";"))
			{
				return "\"" + value.Replace("\"", "\"\"") + "\"";
			}

			return value;
		}

		#endregion
	}
}
