/*
 * Prepares and runs the export of project documents in normal, bilingual and plain-text modes,
 * working out a target path for every export unit before anything is written. Each Prepare method
 * first runs the matching base preparation, then sets exportMode and fills in paths, either by
 * checking stored paths through the relative-path and file-exists forms or by asking the user
 * through save, folder or batch dialogs. Units whose path ends up empty are dropped before export.
 * The static PrepareTargetFilePaths takes its dialog-showing calls as delegates, so callers decide
 * how forms are shown. After export, AutoOpenDocumentAfterExport opens the files of fully exported
 * units through the shell, following the user's settings.
 */
namespace RentaZo.Project.TranslationDocImportExport
{
	using Bridarix.Utils;
	using RentaZo.Common;
	using RentaZo.Controls;
	using RentaZo.Controls.Application.UserSettings;
	using RentaZo.Controls.Job;
	using RentaZo.CoreStructures;
	using RentaZo.CoreStructures.Versioning;
	using RentaZo.DocConverterConfiguration;
	using RentaZo.DocConverterFramework;
	using RentaZo.DocConverterFramework.Sdk;
	using RentaZo.DocConverterFramework.Sdk.Export;
	using RentaZo.Translation;
	using RentaZo.TranslationEnvironment;
	using RentaZo.Utils.Gui.CommonControls;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using System.Windows.Forms;

	#region class ProjectExportController ------------------------------------

	/// <summary>
	/// Export the given documents of a project, using the export settings in the project document.
	/// </summary>
	internal abstract class ProjectExportControllerBase : ExportControllerBase<IGuiContextProgressForm>
	{
		/// <summary> Prepare the export to happen in different ways.
		/// In the stored path mode the previously stored information decides,
		/// in the dialog mode the user sees a dialog. </summary>
		public enum ExportPathModes
		{
			StoredPath,
			Dialog,
		}

		/// <summary>
		/// Set once in the constructor; supplies the source language, project directory, target
		/// language list, creator and version controller used throughout.
		/// </summary>
		private ProjectDocumentBase projectDoc;

		/// <summary>
		/// Syncronization objects for creating minor versions
		/// </summary>
		private readonly object syncRoot = new object();

		/// <summary>
		/// Supplied by subclasses to turn document ids into read-only documents; only the combined
		/// Table DOCX export below uses it.
		/// </summary>
		protected abstract IReadOnlyCollection<ReadOnlyDocumentCore> GetDocumentsToExport(IReadOnlyCollection<Guid> documentIds);

		/// <summary>
		/// The project directory and source language of projectDoc are handed to the base, so
		/// projectDoc must not be null here; auto-opening after export starts enabled.
		/// </summary>
		public ProjectExportControllerBase(
			DocumentInfo[] documents, ProjectDocumentBase projectDoc, ExportControllerOptions exportOptions, List<RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings> automatedActionsPostExport)
			: base(projectDoc.ProjectDirectory, projectDoc.SourceLangCode, exportOptions, documents, automatedActionsPostExport)
		{
			this.projectDoc = projectDoc;

			this.EnableAutoOpenDocAfterExport = true;
		}

		/// <summary>
		/// The option dialog picks the bilingual format, which is mapped one to one onto
		/// ExportModes; a format outside the four handled ones throws NotSupportedException.
		/// exportMode is set before the target paths are built because the file extension is
		/// derived from it.
		/// </summary>
		public virtual bool PrepareBilingualExport()
		{
			using (BilingualExportOptionForm dlg = new BilingualExportOptionForm(
				projectDoc.SourceLangCode, projectDirectory, _documents, projectDoc.IsLocalCopyProject))
			{
				// Cancelling leaves options and exportMode untouched and stops the preparation.
				if (dlg.ShowDialog() != DialogResult.OK)
				{
					return false;
				}

				this.options.BilingOptions = dlg.Options;
				ExportModes exportMode;
				switch (this.options.BilingOptions.ExportMode)
				{
					case BilingualExportModes.BilingualRTF:
						exportMode = ExportModes.BilingualRTF;
						break;
					case BilingualExportModes.TwoColumnRTF:
						exportMode = ExportModes.TwoColumnRTF;
						break;
					case BilingualExportModes.XLIFF:
						exportMode = ExportModes.XLIFF;
						break;
					case BilingualExportModes.TableDocx:
						exportMode = ExportModes.TableDocx;
						break;
					default:
						throw new NotSupportedException();
				}

				base.exportMode = exportMode;
			}

			if (!base.prepareBilingualExport())
			{
				return false;
			}

			if (!this.prepareTargetFilePathsBilingual())
			{
				return false;
			}

			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Exporting.Caption.Bilingual");

			return true;
		}

		public virtual bool PrepareNormalExport(ExportPathModes exportPathMode)
		{
			if (!base.prepareNormalExport())
			{
				return false;
			}

			// document export disabled
			if (exportUnits.Any(doc => !doc.CanBeExported))
			{
				return false;
			}

			if (!this.prepareTargetFilePaths(exportPathMode))
			{
				return false;
			}

			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Exporting.Caption.Normal");
			base.exportMode = ExportModes.Normal;
			this.options.BilingOptions = null;
			return true;
		}
		/// <summary>
		/// Same flow as the other overload, except the caller's callback is run on every unit to
		/// set its path, after which those paths are checked as stored paths.
		/// </summary>
		public virtual bool PrepareNormalExport(Action<IExportPathProvider> exportPathProvider)
		{
			if (!base.prepareNormalExport())
			{
				return false;
			}

			// document export disabled
			if (exportUnits.Any(doc => !doc.CanBeExported))
			{
				return false;
			}

			foreach (var doc in exportUnits)
			{
				exportPathProvider(doc);
			}

			if (!this.prepareTargetFilePaths(ExportPathModes.StoredPath))
			{
				return false;
			}

			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Exporting.Caption.Normal");
			base.exportMode = ExportModes.Normal;
			this.options.BilingOptions = null;
			return true;
		}

		/// <summary>
		/// Plain text always goes through dialogs: a single unit gets a save dialog, several get
		/// the batch window.
		/// </summary>
		public virtual bool PreparePlainText()
		{
			if (!base.preparePlainText())
			{
				return false;
			}

			base.exportMode = ExportModes.PlainText;

			if (!this.prepareTargetFilePaths(ExportPathModes.Dialog))
			{
				return false;
			}

			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Exporting.Caption.PlainText");
			this.options.BilingOptions = null;
			return true;
		}

		/// <summary>
		/// When false, AutoOpenDocumentAfterExport returns without opening anything.
		/// </summary>
		public bool EnableAutoOpenDocAfterExport { get; set; }

		/// <summary>
		/// Builds bilingual target paths. With one unit and one distinct target language the user
		/// picks a single file name, defaulting to name, underscore, language and extension, e.g.
		/// "Manual" and "de" with extension "rtf" give "Manual_de.rtf". Otherwise the user picks a
		/// folder and names are generated per unit. The chosen directory is remembered in
		/// DocumentPath either way.
		/// </summary>
		private bool prepareTargetFilePathsBilingual()
		{
			// special case when only one file is exported and no language actually changes
			if (this.exportUnits.Count == 1 && this.exportUnits[0].TargetLangs.Distinct().Count() == 1)
			{
				DocumentInfo doc = ((IExportPathProvider)this.exportUnits[0]).DocumentInfo;
				string targetFileExtension = getTargetFileExtension(this.exportMode, doc);
				string dir = UserApplicationData.Instance.DocumentPath;
				string targetFileName;
				targetFileName = doc.Name + "_" + doc.TargetLangCode + "." + targetFileExtension;

				string selectedPath = getFileNameFromUser(dir, targetFileName);
				if (selectedPath != null)
				{
					this.exportUnits[0].TargetFilePath = selectedPath;
					UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(selectedPath);
					return true;
				}

				return false;
			}

			using (OpenFolderDialog dlg = new OpenFolderDialog())
			{
				dlg.InitialFolder = UserApplicationData.Instance.DocumentPath;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					UserApplicationData.Instance.DocumentPath = dlg.SelectedPath;

					// Paths that differ only in letter case count as the same, so two units cannot
					// be given one file.
					HashSet<string> allPaths = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
					foreach (IExportPathProvider epp in this.exportUnits)
					{
						string dir = dlg.SelectedPath;
						// CreateSubfolder puts each unit in a subfolder named after its target
						// language.
						if (options.BilingOptions.FileNaming == BilingualExportOption.FileNamingPolicies.CreateSubfolder)
						{
							dir = Path.Combine(dir, epp.DocumentInfo.TargetLangCode);
						}

						string baseName = epp.DocumentInfo.Name;
						// AppendTargetLang keeps everything in the chosen folder but appends the
						// language to the name.
						if (options.BilingOptions.FileNaming == BilingualExportOption.FileNamingPolicies.AppendTargetLang)
						{
							baseName = baseName + "_" + epp.DocumentInfo.TargetLangCode;
						}

						string ext = "." + getTargetFileExtension(this.exportMode, epp.DocumentInfo);
						// The first try has no suffix, then 1, 2 and so on until the path is new
						// in this batch: two units named "Guide" for the same language in one
						// folder become "Guide.rtf" and "Guide1.rtf". Files already on disk are
						// handled by FileAlreadyExistsForm below.
						int counter = 0;
						do
						{
							epp.ExportPath = Path.Combine(dir, baseName + (counter == 0 ? "" : counter.ToString()) + ext);
							// The path used by the checking forms starts out equal to the export
							// path.
							epp.ExportPathForChecks = Path.Combine(dir, baseName + (counter == 0 ? "" : counter.ToString()) + ext);
							counter++;
						}
						while (!allPaths.Add(epp.ExportPath));
					}

					//relative path checking if destination is Projects directory collection
					using (RelativeExportPathProblemForm relForm = new RelativeExportPathProblemForm(this.exportUnits.ToArray(), projectDoc != null ? projectDoc.ProjectDirectory : null, true))
					{
						// The relative-path form is only shown when it finds problems; cancelling
						// it, an unresolvable problem or a failed fix each abort the preparation.
						if (relForm.HasRelativePathProblems)
						{
							if (relForm.ShowDialog() != DialogResult.OK)
							{
								return false;
							}
							else
							{
								if (relForm.HasUnresolvableProblems)
								{
									return false;
								}
								else
								{
									if (!relForm.TryFixProblems())
									{
										return false;
									}
								}
							}
						}

						//existing files checking when they would be overwritten
						using (FileAlreadyExistsForm existForm = new FileAlreadyExistsForm(this.exportUnits.ToArray(), projectDoc.ProjectDirectory, true))
						{
							// Same pattern for target files that already exist, except that after
							// a successful fix units left without a path are removed.
							if (existForm.HasAlreadyExistsProblems)
							{
								if (existForm.ShowDialog() != DialogResult.OK)
								{
									return false;
								}
								else
								{
									if (existForm.HasUnresolvableProblems)
									{
										return false;
									}
									else
									{
										if (!existForm.TryFixProblems())
										{
											return false;
										}
										else
										{
											//form.ExportPath may be empty due to ExportPaths resolving -> recalculate ExportUnits
											this.exportUnits.RemoveAll(eu => String.IsNullOrEmpty(((IExportPathProvider)eu).ExportPath));
										}
									}
								}
							}

							// Reached both when no existing files were found and when they were
							// resolved.
							return true;
						}
					}
				}
			}

			// Reached only when the folder dialog was cancelled.
			return false;
		}

		/// <summary>
		/// Several units go through the batch export window over the parent form. In methods of their own (not lambdas)
		/// so that no signature or cached delegate on the export's path names a WPF type (nor the view model, whose
		/// commands are WPF's): where WPF is not installed (Mono) those fail to load.
		/// </summary>
		private static bool exportWithBatchWindow(ProjectDocumentBase projectDoc, IExportPathProvider[] epp, ExportModes exportMode)
		{
			BatchExportDocViewModel vm = new BatchExportDocViewModel(epp, projectDoc, exportMode);
			// When the window's dialog result is false, the view model's Result decides:
			// Successful gives true, Canceled gives true only when CanceledAt is not zero, and any
			// other result gives false. A true dialog result counts as success.
			if (!showBatchExportWindow(vm))
			{
				if (vm.Result == BatchExportResult.Successful)
				{
					return true;
				}
				else if (vm.Result == BatchExportResult.Canceled)
				{
					return vm.CanceledAt != 0;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		private static bool showBatchExportWindow(BatchExportDocViewModel vm)
		{
			Window w = null;
			// The window is created on the parent form's thread through SyncInvoke and then shown
			// modally with that form as owner.
			ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() => { w = new BatchExportDocWindow(vm); });
			return Controls.WPF.WpfWindowHelper.ShowDialog(w, ThreadParentFormHelper.CurrentThreadsParentForm.AsForm());
		}

		/// <summary>
		/// Passes the real ShowDialog calls and the batch window method to the static version; on
		/// success, units whose ExportPath was left empty are removed so they are not exported.
		/// </summary>
		private bool prepareTargetFilePaths(ExportPathModes exportPathMode)
		{
			var result =
			ProjectExportControllerBase.PrepareTargetFilePaths (
				this.projectDoc,
				this.exportUnits.ToArray(),
				this.exportMode,
				exportPathMode,
				(Form d) => (d.ShowDialog()),
				(SaveFileDialog d) => (d.ShowDialog()),
				exportWithBatchWindow);

			if (result)
			{
				this.exportUnits.RemoveAll(eu => String.IsNullOrEmpty(((IExportPathProvider)eu).ExportPath));
			}
			return result;
		}

		/// <summary>
		/// Returns the full path the user chose, or null on cancel. The filter pattern comes from
		/// the extension of targetFileName without its dot, e.g. "Manual_de.xlf" gives "xlf"; a
		/// name of one character or less keeps "*". Only the filter's label depends on the
		/// bilingual mode.
		/// </summary>
		private string getFileNameFromUser(string defTargetDir, string targetFileName)
		{
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.InitialDirectory = defTargetDir;
				dlg.DefaultExt = Path.GetExtension(targetFileName);
				dlg.FileName = Path.GetFileName(targetFileName);
				// Neither the file nor the folder has to exist yet; OverwritePrompt makes the
				// dialog itself ask before an existing file is chosen.
				dlg.CheckFileExists = false;
				dlg.CheckPathExists = false;
				dlg.RestoreDirectory = true;
				dlg.ShowHelp = false;
				dlg.DereferenceLinks = true;
				dlg.OverwritePrompt = true;

				string ext = "*";
				if (targetFileName.Length > 1)
				{
					ext = Path.GetExtension(targetFileName);
					if (ext.Length > 1)
					{
						ext = ext.Substring(1);
					}
				}

				string filter;
				if (options.BilingOptions.ExportMode == BilingualExportModes.BilingualRTF)
				{
					filter = RentaZoResourceManager.Instance.GetString("Project.BilingualRTFDocuments.FilterText") + " (*.doc)";
				}
				else if (options.BilingOptions.ExportMode == BilingualExportModes.XLIFF)
				{
					filter = RentaZoResourceManager.Instance.GetString("Project.BilingualXLIFFDocuments.FilterText") + " (*." + ext + ")";
				}
				else if (options.BilingOptions.ExportMode == BilingualExportModes.TwoColumnRTF)
				{
					filter = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.FileType") + " (*.rtf)";
				}
				else if (options.BilingOptions.ExportMode == BilingualExportModes.TableDocx)
				{
					filter = RentaZoResourceManager.Instance.GetString("Project.TableDocx.FileType") + " (*.docx)";
				}
				else
				{
					filter = ext.ToUpper(CultureInfo.InvariantCulture) + " Files (*." + ext + ")";
				}
				dlg.Filter = filter + "|*." + ext;

				if (dlg.ShowDialog() != DialogResult.OK)
				{
					return null;
				}

				return dlg.FileName;
			}
		}

		/// <summary>
		/// The encoding is asked for first; if none is returned the method stops before exporting
		/// and before telemetry is sent. The export info uses empty font substitution data and the
		/// default comment behaviour, while track-changes and unfinished-segment handling come from
		/// the options.
		/// </summary>
		protected void exportPlainText(ReadOnlyDocumentCore doc, string targetPath, IProgressContext progress)
		{
			Encoding encoding = GetEncodingToUseAtPlainTextExport(targetPath);
			if (encoding == null)
			{
				return;
			}
			var dei = new DocumentExportInfo(doc.DocumentInfo.Name, doc.DocumentInfo.DocumentGuid, doc.DocumentInfo.StaticInfo.BirthId,
				new LanguagePair(this.projectDoc.SourceLangCode, doc.DocumentInfo.TargetLangCode),
				new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
					DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, doc.DocumentInfo.DocumentComments, this.options.TrackChangesExport));
			var et = new ExportTask(doc.Rows, doc.DocumentInfo.StaticInfo.FilterName, targetPath, null, dei,
				doc.TagDefinition, this.options.UnfinishedOptions);
			ExportWorker ew = new ExportWorker(et, progress, null);
			ew.ExportPlainText(encoding);


			SendTelemetry(ExportModes.PlainText, doc, this.options.UnfinishedOptions, Path.GetExtension(targetPath));
		}

		/// <summary>
		/// Lists the code pages with UTF-8 preselected and returns the encoding the user picks.
		/// pages and cps are read as parallel lists, with the display name at index i belonging to
		/// code page cps[i]; the UTF-8 code page must be among cps, or the preselection index is -1
		/// and the indexing throws.
		/// </summary>
		protected static Encoding GetEncodingToUseAtPlainTextExport(string targetPath)
		{
			using (EncodingSelectionForm dlgEnc = new EncodingSelectionForm())
			{
				List<string> pages;
				List<string> cps;
				EncodingHelper.GenerateCodePages(out pages, out cps);

				dlgEnc.EncodingList.Items.AddRange(pages.Select(s => (object)s).ToArray());
				dlgEnc.EncodingList.SelectedItem = pages[cps.IndexOf(Encoding.UTF8.CodePage.ToString())];
				if (dlgEnc.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
				{
					// On cancel, a file already at the target path is deleted before returning
					// null.
					if (System.IO.File.Exists(targetPath))
					{
						System.IO.File.Delete(targetPath);
					}
					return null;
				}

				// With no selection, or a name not found in pages, the method returns null just as
				// it does on cancel.
				if (dlgEnc.EncodingList.SelectedIndex != -1)
				{
					string codePage = (string)dlgEnc.EncodingList.SelectedItem;
					for (int i = 0; i < pages.Count; i++)
					{
						if (pages[i] == codePage)
						{
							return Encoding.GetEncoding(int.Parse(cps[i]));
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Doc must be in nonsplitted form!
		/// </summary>
		protected override void createMinorVersion(DocumentInfo doc, MinorVersionCreateParams createInfo, IProgressContext progress)
		{
			createInfo.CreatorUser = projectDoc.CreatedBy;

			try
			{
				lock (syncRoot)
				{
					projectDoc.VersionController.CreateMinor(doc, createInfo);
				}
			}
			catch (Exception e)
			{
				Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.PreserveStackTrace(e);
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e, true);
				progress.LogWarningLocalized(ExceptionMessageSources.Strings, "Project.Export.MinorVersionCreateFailed.Message");
			}
		}
		/// <summary>
		/// A unit counts as exported only if every document in it has an OK or Incomplete result,
		/// matched either by its own id or by the pseudo id used for combined exports, so one
		/// combined result covers every document. Each qualifying unit is passed on with its target
		/// path and filter name.
		/// </summary>
		public void AutoOpenDocumentAfterExport()
		{
			if (!EnableAutoOpenDocAfterExport)
				return;

			var exportedFiles = exportUnits.Where(eun => eun.Content.All(c => exportResults.Any(r => (r.DocumentGuid == c.DocumentInfo.DocumentGuid || r.DocumentGuid == ExportControllerBase<IGuiContextProgressForm>.PseudoDocumentIdForUnitedExport) && (r.Outcome == ExportResult.ExportOutcomes.OK || r.Outcome == ExportResult.ExportOutcomes.Incomplete)))).Select(eun => new DocExportUnitOptions(eun.TargetFilePath, ((IExportPathProvider)eun).DocumentInfo.FilterName)).ToList();

			ProjectExportControllerBase.AutoOpenDocumentAfterExport(this.exportMode, this.options.BilingOptions, exportedFiles);
		}

		/// <summary>
		/// In StoredPath mode the existing paths are only checked: an unresolvable problem aborts
		/// even before a form is shown, a form is only shown when it has problems, and after the
		/// dialog the problems are checked and fixed again. In Dialog mode, or for plain text when
		/// not in StoredPath mode, the user chooses the paths. The final else is only hit by an
		/// ExportPathModes value other than the two named ones.
		/// </summary>
		public static bool
		PrepareTargetFilePaths(
			ProjectDocumentBase projectDoc,
			IExportPathProvider[] epp,
			ExportModes exportMode,
			ExportPathModes exportPathMode,
			Func<System.Windows.Forms.Form, DialogResult> showDialog,
			Func<System.Windows.Forms.SaveFileDialog, DialogResult> showSaveFileDialog,
			Func<ProjectDocumentBase, IExportPathProvider[], ExportModes, bool> exportWithBatchWindow)
		{
			if(exportPathMode == ExportPathModes.StoredPath)
			{
				using (RelativeExportPathProblemForm relForm = new RelativeExportPathProblemForm(epp, projectDoc?.ProjectDirectory, false))
				{
					if (relForm.HasUnresolvableProblems)
					{
						return false;
					}
					if (relForm.HasRelativePathProblems)
					{
						if (showDialog(relForm) != DialogResult.OK)
						{
							return false;
						}
						if (relForm.HasUnresolvableProblems)
						{
							return false;
						}
						if(!relForm.TryFixProblems())
						{
							return false;
						}
					}
					//existing files checking when they would be overwritten
					using (FileAlreadyExistsForm existsForm = new FileAlreadyExistsForm(epp, projectDoc.ProjectDirectory, false))
					{
						if (existsForm.HasUnresolvableProblems)
						{
							return false;
						}
						if (existsForm.HasAlreadyExistsProblems)
						{
							if ((showDialog(existsForm) != DialogResult.OK))
							{
								return false;
							}
							if (existsForm.HasUnresolvableProblems)
							{
								return false;
							}
							else if (!existsForm.TryFixProblems())
							{
								return false;
							}
						}
					}
				}

			}
			else if (exportPathMode == ExportPathModes.Dialog || exportMode == ExportModes.PlainText)
			{
				// More than one unit goes to the batch window; one unit, or none, goes to the save
				// dialog path.
				if (epp.Length > 1)
				{
					return exportWithBatchWindow(projectDoc, epp, exportMode);
				}
				else
				{
					return exportOneWithDialog(projectDoc, epp, exportMode, showSaveFileDialog);
				}
			}
			else return false;

			return true;
		}

		/// <summary>
		/// Shows a save dialog for each unit and asks again while the chosen name was already
		/// picked in this call, warning with a message box each time. Names are compared
		/// case-sensitively here. Cancelling returns false, and paths already set on earlier units
		/// stay set. The chosen folder is remembered in DocumentPath after each unit.
		/// </summary>
		private static bool
		exportOneWithDialog(
			ProjectDocumentBase projectDoc,
			IExportPathProvider[] epp,
			ExportModes exportMode,
			Func<SaveFileDialog, DialogResult> showSaveFileDialog)
		{
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				var used = new HashSet<string>();
				foreach (IExportPathProvider eup in epp)
				{
					dlg.InitialDirectory = UserApplicationData.Instance.DocumentPath;
					while (true)
					{
						string docName = ExportDocumentHelper.GetDocumentName(eup, projectDoc);
						string ext = ExportDocumentHelper.GetExtension(eup, exportMode);
						// For this converter the dialog starts at the unit's existing export path,
						// creating its folder first, so ExportPath must already be set.
						if (eup.DocumentInfo.FilterName == "RentaZo.DocConverters.BinaryResourceConverter.BinaryResourceConverter")
						{
							string dir = Path.GetDirectoryName(eup.ExportPath);
							IOHelper.EnsureDirExists(dir);
							dlg.InitialDirectory = dir;
							dlg.FileName = Path.GetFileName(eup.ExportPath);
						}
						else if (eup is MultilingualExportUnit)
						{
							dlg.FileName = docName + ext;
						}
						else if (projectDoc.TargetLangCodes.Count > 1)
						{
							dlg.FileName = docName + "-" + eup.DocumentInfo.TargetLangCode + ext;
						}
						else
						{
							dlg.FileName = docName + ext;
						}
						dlg.DefaultExt = ext;
						dlg.Filter = "*" + ext + "|*" + ext;
						dlg.RestoreDirectory = true;
						if (showSaveFileDialog(dlg) != DialogResult.OK)
						{
							return false;
						}
						if (used.Add(dlg.FileName))
						{
							break;
						}

						var capt = RentaZoResourceManager.Instance.GetString("ProjectExportController.ExportDialog.FileAlreadyExists.Caption");
						var text = RentaZoResourceManager.Instance.GetString("ProjectExportController.ExportDialog.FileAlreadyExists.Text");
						System.Windows.Forms.MessageBox.Show(text, capt, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					eup.ExportPath = dlg.FileName;
					UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(dlg.FileName);
				}
			}
			return true;
		}

		/// <summary>
		/// More than five files are never opened, unless all documents went into one TwoColumn RTF
		/// or Table DOCX file. bilingOptions is only read for those two modes, so it may be null
		/// for normal and plain-text exports. XLIFF and plain text are never opened; normal and the
		/// other bilingual modes follow their own user settings.
		/// </summary>
		public static void AutoOpenDocumentAfterExport(ExportModes exportMode, BilingualExportOption bilingOptions, List<DocExportUnitOptions> exportedFiles)
		{
			if (exportedFiles.Count > 5 && ! ((exportMode == ExportModes.TwoColumnRTF && bilingOptions.TwoColumnRtf.ExportAllDocToSingleRTF)
				|| (exportMode == ExportModes.TableDocx && bilingOptions.TableDocx.ExportAllDocToSingleDocx)))
				return;

			bool isAutoOpenEnabled = false;

			switch (exportMode)
			{
				case ExportModes.XLIFF:
				case ExportModes.PlainText:
					isAutoOpenEnabled = false;
					break;
				case ExportModes.Normal:
					isAutoOpenEnabled = UserApplicationData.Instance.AutoOpenDocAfterExport;
					break;
				default:
					isAutoOpenEnabled = UserApplicationData.Instance.AutoOpenBilingualDocAfterExport;
					break;
			}

			if (isAutoOpenEnabled)
			{
				if ((exportMode == ExportModes.TwoColumnRTF && bilingOptions.TwoColumnRtf.ExportAllDocToSingleRTF)
					|| (exportMode == ExportModes.TableDocx && bilingOptions.TableDocx.ExportAllDocToSingleDocx))
				{
					// A combined export opens only the first file, and only if it exists on disk.
					if (exportedFiles.Count > 0 && System.IO.File.Exists(exportedFiles[0].Path))
					{
						Bridarix.Utils.ShellHelper.OpenFileThroughShell(exportedFiles[0].Path, new Bridarix.Utils.ShellHelper.FileOpenParams()
						{
							ExeFolderNotToStart = Common.Application.InstallationDirectory.Get(),
							OnlyStartIfThereIsRegisteredApplication = true
						});
					}
				}
				else
				{
					foreach (DocExportUnitOptions eu in exportedFiles)
					{
						// Otherwise each file is opened if DocExportHelper says so and the file
						// exists.
						if (DocExportHelper.HasToOpenAfterExport(eu) && File.Exists(eu.Path))
						{
							Bridarix.Utils.ShellHelper.OpenFileThroughShell(eu.Path, new Bridarix.Utils.ShellHelper.FileOpenParams()
							{
								ExeFolderNotToStart = Common.Application.InstallationDirectory.Get(),
								OnlyStartIfThereIsRegisteredApplication = true
							});
						}
					}
				}
			}
		}

		/// <summary>
		/// Exactly one export unit is expected: Single throws otherwise, and that exception, like
		/// any export error, is recorded as a failed result. The unit's document ids are resolved,
		/// all documents are written into the one target file, and a single result is stored under
		/// the pseudo id, which AutoOpenDocumentAfterExport treats as covering every document.
		/// </summary>
		protected void ExportMultipleDocsToSingleTableDocx()
		{
			try
			{
				ExportUnitBase exportUnit = this.exportUnits.Single();
				var guids = exportUnit.Content.Select(doc => doc.DocumentInfo.DocumentGuid).ToArray();
				ReadOnlyDocumentCore[] documentsToExport = GetDocumentsToExport(guids).ToArray();
				base.ExportTableDocx(documentsToExport, exportUnit.TargetFilePath,JobInfo);
				this.exportResults.Add(ExportResult.Success(PseudoDocumentIdForUnitedExport, RentaZoResourceManager.Instance.GetString("Project.TableDocx.ExportAllDocToSingleDocx.ExportReport.DocumentName"), exportUnit.TargetFilePath));
			}
			catch (Exception exc)
			{
				this.exportResults.Add(ExportResult.Failed(PseudoDocumentIdForUnitedExport, RentaZoResourceManager.Instance.GetString("Project.TableDocx.ExportAllDocToSingleDocx.ExportReport.DocumentName"), exc));
			}
		}
	}

	#endregion
}
