/*
 * Starts TMX exports from the user interface. A single memory goes through a save dialog and a
 * local or remote exporter, and several memories go through a folder dialog and a batch job. The
 * two shorter ExportTMX overloads fill in defaults or wrap a Form, so every single export ends in
 * the IParentForm overload. Each job runs with a hideable progress form through ClientJobExecuter.
 * Exclusion errors appear to the user as a warning box instead of propagating.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Utils.Gui.CommonControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.TranslationMemory.GUI.Export
{
	public static class TMXExportExecuter
	{
		public static void ExportTMX(Form ownerForm, Common.TMGlobalInfo info, Common.IQueryWindow queryWindow, bool insideDirectEdit)
		{
			// Defaults are window size 0, source-ascending sort and no filter.
			ExportTMX(ownerForm, info, queryWindow, insideDirectEdit, 0, Common.QueryWindowSortDimension.Source, Common.QueryWindowSortOrder.Ascending, null);
		}

		public static void ExportTMX(Form ownerForm, Common.TMGlobalInfo info, Common.IQueryWindow queryWindow, bool insideDirectEdit, int preferredWindowSize, Common.QueryWindowSortDimension sortDimension, Common.QueryWindowSortOrder sortOrder, Common.QueryFilter queryFilter)
		{
			// Wraps the Form so the job and message boxes get an IParentForm owner.
			ExportTMX(ParentForm.CreateParentForm(ownerForm), info, queryWindow, insideDirectEdit, preferredWindowSize, sortDimension, sortOrder, queryFilter);
		}

		public static void ExportTMX(IParentForm ownerForm, Common.TMGlobalInfo info, Common.IQueryWindow queryWindow, bool insideDirectEdit, int preferredWindowSize, Common.QueryWindowSortDimension sortDimension, Common.QueryWindowSortOrder sortOrder, Common.QueryFilter queryFilter)
		{
			if (info == null)
			{
				throw new ArgumentNullException();
			}
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				string extension = ".tmx";
				// Opens in the folder remembered from the last export; that folder is updated only
				// after the dialog returns OK.
				saveFileDialog.InitialDirectory = UserApplicationData.Instance.TMExportFilePath;
				// Proposes the memory name plus the extension, e.g. a memory named Legal gives
				// Legal.tmx.
				saveFileDialog.FileName = info.Name + extension;
				saveFileDialog.Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.TMXFiles") + "(*.tmx)|*.tmx|" + RentaZoResourceManager.Instance.GetString("FileNameFilters.All") + "(*.*)|*.*";
				saveFileDialog.DefaultExt = extension;
				try
				{
					if (saveFileDialog.ShowDialog() == DialogResult.OK)
					{
						UserApplicationData.Instance.TMExportFilePath = Path.GetDirectoryName(saveFileDialog.FileName);
						if (ownerForm == null)
						{
							ownerForm = ThreadParentFormHelper.CurrentThreadsParentForm;
						}
						// Local memories use LocalTMXExporter with the caller's query window. Any
						// other memory, except a Language Terminal, which throws, uses
						// RemoteTMXExporter with the given window size, sort and filter.
						TranslationMemory.Export.TMXExporterBase<IGuiContextProgressForm> exporter;
						if (info.IsLocal())
						{
							exporter = new LocalTMXExporter(info, saveFileDialog.FileName, queryWindow);
						}
						else
						{
							if (info.TMType == Common.TMType.LanguageTerminal)
							{
								throw new NotSupportedException("This operation is not supported for Language Terminal resources.");
							}
							exporter = new RemoteTMXExporter(info, saveFileDialog.FileName, preferredWindowSize, sortDimension, sortOrder, queryFilter);
						}
						// Without direct edit and without a query window, the exporter is cast
						// back to its concrete type before it runs; otherwise it runs typed as the
						// shared base exporter.
						if (!insideDirectEdit && queryWindow == null)
						{
							if (info.IsLocal())
							{
								ClientJobExecuter.ExecuteWithHideableProgress((LocalTMXExporter)exporter, ownerForm, true, true, null);
							}
							else
							{
								if (info.TMType == Common.TMType.LanguageTerminal)
								{
									throw new NotSupportedException("This operation is not supported for Language Terminal resources.");
								}
								ClientJobExecuter.ExecuteWithHideableProgress((RemoteTMXExporter)exporter, ownerForm, true, true, null);
							}
						}
						else
						{
							ClientJobExecuter.ExecuteWithHideableProgress(exporter, ownerForm, true, true, null);
						}
					}
				}
				catch (Bridarix.Utils.Threading.ExclusionException)
				{
					// Both exclusion exception types get the same warning; the
					// NotSupportedException for Language Terminal memories is not caught here and
					// reaches the caller.
					string message = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMExportTMXFailedExclusion.Text");
					string caption = AppDefines.AppName;
					MessageBox.Show((IWin32Window)ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				catch (Common.TMExclusionException)
				{
					string message = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMExportTMXFailedExclusion.Text");
					string caption = AppDefines.AppName;
					MessageBox.Show((IWin32Window)ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		public static bool ExportTMXInBatch(Form ownerForm, IEnumerable<Common.TMGlobalInfo> tmInfos, out Controls.ResFx.BatchExportJobBaseResult result, bool deleteAfterExport = false)
		{
			result = null;
			string destinationFolder = string.Empty;
			// An empty list returns false with result null before any dialog is shown.
			if (!tmInfos.Any())
			{
				return false;
			}
			using (OpenFolderDialog openFolderDialog = new OpenFolderDialog())
			{
				if (openFolderDialog.ShowDialog(ownerForm) == DialogResult.OK)
				{
					destinationFolder = openFolderDialog.SelectedPath;
				}
				else
				{
					// Cancelling the folder dialog also returns false and leaves result null.
					return false;
				}
			}
			TMXBatchExportJob<IGuiContextProgressForm> batchJob = new TMXBatchExportJob<IGuiContextProgressForm>(destinationFolder, tmInfos, deleteAfterExport);
			bool succeeded = ClientJobExecuter.ExecuteWithHideableProgress(batchJob, ownerForm, true, true, null);
			if (succeeded)
			{
				// result is set only on success, and if the job's Result is not a
				// BatchExportJobBaseResult it stays null even though true is returned.
				result = (batchJob.Result as Controls.ResFx.BatchExportJobBaseResult);
			}
			return succeeded;
		}
	}
}
