/*
 * Asks the user for an .xlsx path when the job is built, then in DoJob writes the accepted term
 * candidates as a spreadsheet through a cell-based exporter looked up by name. The header row
 * holds the source language name and an example column, then one target-language/example pair for
 * each slot up to the largest target term count of any candidate. Each candidate becomes one row,
 * padded with empty cells to that width. Ready reports whether a path was chosen, and DoJob throws
 * without one.
 */
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.TEX.Data;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using System;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.TEX.Export
{
	public class TEXCandidateExportJob : SimpleClientJobBase
	{
		private readonly TEXCandidateExportSettings settings;
		private readonly string filePath;
		private readonly ICellBasedTBExportProvider exporter;

		/// <summary>
		/// Shows a modal save dialog during construction; if the user cancels, filePath stays null
		/// and Ready is false.
		/// </summary>
		public TEXCandidateExportJob(TEXCandidateExportSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			this.settings = settings;
			this.exporter = DependencyCollector.GetDependency<ICellBasedTBExportProvider>("XLSXTBExportProvider");
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("TEXCandidateExportJob.Description");
			SaveFileDialog dialog = new SaveFileDialog
			{
				Filter = RentaZoResourceManager.Instance.GetString("TEXCandidateExportJob.Filter") + " (*.xlsx)|*.xlsx",
				RestoreDirectory = true,
				Title = RentaZoResourceManager.Instance.GetString("TEXCandidateExportJob.Title"),
				DefaultExt = "xlsx",
				FileName = settings.SessionName,
				OverwritePrompt = true
			};
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				this.filePath = dialog.FileName;
			}
		}

		public bool Ready => !string.IsNullOrEmpty(filePath);

		public override void DoJob()
		{
			if (string.IsNullOrEmpty(this.filePath))
			{
				throw new ArgumentNullException("filePath");
			}
			// The lifted comparison is true only for a non-null empty array; an empty array
			// reaching Max below would have no element to return.
			if (this.settings.AcceptedCandidates?.Any<Candidate>() == false)
			{
				throw new ArgumentNullException("AcceptedCandidates");
			}
			this.JobInfo.LogInfoLocalized(default(ExceptionMessageSources), "TEXCandidateExportJob.Exporting");
			System.IO.StreamWriter streamWriter = null;
			try
			{
				streamWriter = new System.IO.StreamWriter(filePath, false);
				this.exporter.Configure(new CellBasedTBProviderSettings(streamWriter));
				// For candidates with 1, 3 and 2 target terms this gives 3, so the header has 2 +
				// 2 × 3 = 8 cells.
				int maxTermsInTarget = this.settings.AcceptedCandidates.Max(c => c.GetTarget(this.settings.LanguagePair.Target.LangCode).Count<Term>());
				this.exporter.WriteHeaderCell(langCodeToEnglishLangName(this.settings.LanguagePair.Source.LangCode));
				this.exporter.WriteHeaderCell("Term_Example");
				for (int j = 0; j < maxTermsInTarget; j++)
				{
					this.exporter.WriteHeaderCell(langCodeToEnglishLangName(this.settings.LanguagePair.Target.LangCode));
					this.exporter.WriteHeaderCell("Term_Example");
				}
				this.exporter.EndHeaderRow();
				this.JobInfo.MaxProgress = this.settings.AcceptedCandidates.Count<Candidate>();
				foreach (Candidate candidate in this.settings.AcceptedCandidates)
				{
					string sourceString = candidate.GetSourceString(this.settings.LanguagePair.Source.LangCode);
					string sourceExampleString = candidate.GetSourceExampleString();
					var targets = candidate.GetTarget(this.settings.LanguagePair.Target.LangCode);
					string targetExampleString = candidate.GetTargetExampleString(this.settings.LanguagePair.Target.LangCode);
					this.exporter.WriteContentCell(sourceString);
					this.exporter.WriteContentCell(sourceExampleString);
					int t;
					for (t = 0; t < maxTermsInTarget; t++)
					{
						bool hasTerm = targets.Count<Term>() > t;
						if (hasTerm)
						{
							this.exporter.WriteContentCell(targets.ElementAt(t).AsString(this.settings.LanguagePair.Target.LangCode));
							// The target example appears only beside the first target term of a
							// row.
							this.exporter.WriteContentCell((t == 0) ? targetExampleString : "");
						}
						else
						{
							// Empty pairs pad shorter rows so every row has as many cells as the
							// header.
							this.exporter.WriteContentCell("");
							this.exporter.WriteContentCell("");
						}
					}
					this.exporter.EndContentRow();
					this.JobInfo.CurrentProgress++;
				}
				this.exporter.EndFile();
			}
			catch (System.IO.IOException)
			{
				this.JobInfo.LogErrorLocalized(default(ExceptionMessageSources), "TEXCandidateExportJob.IOException");
			}
			finally
			{
				// Disposal happens only when the file was opened, and the exporter is disposed
				// before the writer it was configured with.
				if (streamWriter != null)
				{
					((IDisposable)this.exporter).Dispose();
					streamWriter.Dispose();
				}
				// Marked finished whether the export succeeded or failed.
				this.JobInfo.IsExecutionFinished = true;
			}
		}

		private string langCodeToEnglishLangName(string langCode)
		{
			// Language names come from the English culture, so headers do not depend on the UI
			// language.
			return RentaZoResourceManager.Instance.GetLanguageString(langCode, System.Globalization.CultureInfo.GetCultureInfo("en"));
		}
	}
}
