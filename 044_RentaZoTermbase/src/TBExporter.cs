/*
 * Shows the export settings dialog for a term base, then runs either a CSV export or a MultiTerm
 * export as a client job. With no handler the job runs in the background, and the user sees the
 * jobs list or a hideable progress window; with a handler the export runs behind a progress form.
 * Exclusion errors become a warning box, and other errors go to the central exception handler. A
 * serializable job state rebuilds the matching exporter from the one configuration it holds.
 */
using System;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Application;
using RentaZo.TBEngineWrapper;
using RentaZo.Common.Localizer;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Job;
using TBExclusionException = RentaZo.Termbase.Common.TBExclusionException;
using TBCompositException = RentaZo.Common.Application.TBIdentifiedException;
using MultiTermExporter = RentaZo.Termbase.GUI.Export.MultiTermExporter;
using TBExportSettingsForm = RentaZo.Termbase.TBExportSettingsForm;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Exports a term base into CSV or MultiTerm format.
	/// </summary>
	public class TBExporter
	{
		public static void ExportTB(Form owner, TBGlobalInfo globalInfo, ITBExportHandler handler)
		{
			CSVExporter exporter = null;

			try
			{
				// Created before the dialog is shown, so a failure here is also reported through
				// the catch below; the MultiTerm branch never uses it.
				exporter = new CSVExporter(owner, globalInfo, handler);

				TBExportSettingsForm dlg = new TBExportSettingsForm();
				dlg.Init(globalInfo, handler);
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					if (dlg.ExportFormat != TermbaseExportFormat.MultiTerm)
					{
						exporter.SetExportConfig(dlg.Configuration);
						// A null handler, as passed by ForceExportAsRemote, starts the export as a
						// background job, and the jobs list opens on that job's id.
						if (handler == null)
						{
							exporter.BeginExecute();
							JobsListForm.ShowJobsListForm(exporter.JobInfo.JobId);
						}
						else
							exporter.ExecuteWithProgressForm();
					}
					else
					{

						MultiTermExporter exp = new MultiTermExporter(globalInfo, new MultiTermExportConfig(dlg.Configuration.File, RentaZoResourceManager.Instance.ResLanguage, true), handler);
						if (handler == null)
						{
							ClientJobExecuter.ExecuteWithHideableProgress<IGuiContextProgressForm>(exp, owner, true, true, null);
						}
						else
							ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(exp, owner, false, false);
					}
				}
			}
			catch (Exception exc)
			{
				// An exclusion error, whether thrown directly or wrapped as the inner exception of
				// the identified exception, yields only the localized warning; everything else is
				// wrapped with the init-failed message.
				if (exc is ExclusionException || exc is TBExclusionException || 
					(exc is TBCompositException && exc.InnerException is TBExclusionException))
				{
					MessageBox.Show(owner, RentaZoResourceManager.Instance.GetString("TermBase.TBGlobalSettingsControl.CSVExportExclusion.Text"),
						AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
					ExceptionHandler.Instance.WrapAndProcess(exc, RentaZoResourceManager.Instance.GetString("Common.InitFailed"), false);
			}
		}

		/// <summary>
		/// Forces to export term base as remote, in spite of its originally local registration.
		/// </summary>
		/// <param name="tbGlobalInfo">The local term base global info.</param>
		/// <param name="forcedUrl">The URL under which it will be exported in the CSV file.</param>
		public static void ForceExportAsRemote(Form owner, TBGlobalInfo tbGlobalInfo, string forcedUrl)
		{
			// update location info
			TBGlobalInfo clonedTbInfo = tbGlobalInfo.Clone();
			// Works on a clone, so the caller's info keeps its local location while the export
			// writes the forced URL.
			TermbaseManager.UpdateRemoteGlobalInfoForLocalRegistration(clonedTbInfo, forcedUrl);
			ExportTB(owner, clonedTbInfo, null);
		}
	}

	[Serializable]
	public class TBExporterJobState : ResumableJobStateBase
	{
		public TBGlobalInfo TBInfo;
		public CSVExportConfiguration CSVExportConfiguration;
		public MultiTermExportConfig? MultiTermExportConfig;

		protected override IResumableJob createJobPrototypeWithThisState()
		{
			// Exactly one configuration must be set: CSV alone builds a CSV exporter, MultiTerm
			// alone builds a MultiTerm exporter, and both or neither throws.
			if(CSVExportConfiguration == null && MultiTermExportConfig.HasValue)
				return new MultiTermExporter(TBInfo, MultiTermExportConfig.Value);
			else if(CSVExportConfiguration != null && !MultiTermExportConfig.HasValue)
			{
				CSVExporter ret = new CSVExporter(null, TBInfo, null);
				ret.SetExportConfig(CSVExportConfiguration);
				return ret;
			}
			else
				throw new ApplicationException("Cannot deterine exporter type.");
		}
	}
}
