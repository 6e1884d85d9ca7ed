using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using LQARejectedSegmentExport = RentaZo.Project.ProjectOperations.LQARejectedSegmentExport;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectOperations;
using RentaZo.Project.ServerProject;
using RentaZo.Translation;
using RentaZo.Utils.Gui.CommonControls;

/**
 * @file
 * @brief LQA statistics and LQA reports GUI
 *
 * @details This GUI class handles 2 tab pages:
 *  LQA statistics and LQA exports. The first one contains an HTML report
 *  preview, and a set of options:
 *  1) a result can be grouped by category and/or severities with simple counting statistics
 *  2) can show each and every error it finds
 *  In both cases it will generate result for only selected documents or
 *  for the whole project/server project. Depending on the scope
 *  task can be huge.
 * @see LQAStatisticsForm.Designer.cs
 * @ingroup ProjectNetClient
 */
namespace RentaZo.Project.Dialogs {
	public partial class LQAStatisticsForm: Form {
		private LQAStatisticsOptions statOptions;
		private LQAExportRejectedSegmentsOptions expRejOptions;
		private ProjectDocument projectDoc;
		private ServerProjectDocument serverProjectDoc;
		private LQAStatisticsResultHandler statResultHandler;
		private LQAExportRejectedSegmentsResultHandler exportResultHandler;
		private LQAExportMode exportMode;
		private IProjectInfo projectInfo;
		private bool localProject;
		private static string previousFolderPath;
        
		public LQAStatisticsForm() {
			// At design time the constructor returns before InitializeComponent, so the designer
			// host creates the controls and no localized texts are applied.
			if (RentaZo.Common.DesignHelper.IsDesigning()) {
				return;
			}
			InitializeComponent();
			// Localization runs after InitializeComponent because it rewrites the texts of
			// controls that must already exist.
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/**
		 * @brief Loads preferences saved
		 */
		private void LQAStatisticsForm_Load(object sender, EventArgs e) {
			// options for LQA Statistics
			statOptions = LQAStatisticsPreferences.Load();
			previousSettingsForStat(statOptions);

			// options for LQA Exporst for rejected segments

			expRejOptions = LQAExportRejectedSegmentsPreferences.Load();
			previousSettingsForExp(expRejOptions);
			grBxReportFormat.Enabled = false;
            
		}


		/** =================================================
		 *  1 A GUI itesm on the 1st tab, LQA statistics
		 * ================================================= */

		/** @brief See scope changes to set grouping relevant settings */
		private void scopeSelectionControl1_ScopeChanged( Scope scope ) {
			// With the active document as scope there is only one document, so grouping and
			// per-file results are disabled.
			if (scope == Scope.ActiveDocument) {
				grBErrorGrouping.Enabled = false;
				ckBResultForEachFile.Enabled = false;
			} else {
				grBErrorGrouping.Enabled = true;
				ckBResultForEachFile.Enabled = true;
			}
		}

		/** @brief Calculate button is pressed.*/
		private void btnCalculate_Click( object sender, EventArgs e ) {
			if (rbRentaZo.Checked) {
				statOptions.WordCountMode = (short)StatisticsHelperEx.WordCountMode.RentaZo;
			} else if (rbTrados.Checked) {
				statOptions.WordCountMode = (short)StatisticsHelperEx.WordCountMode.Trados;
			}

			// SET what would you want to see?
			if (rdBtnCategories.Checked) {
				statOptions.GroupingSelection = GroupingSelection.CategoriesAndSeverities;
			} else if (rdBtnSeverities.Checked) {
				statOptions.GroupingSelection = GroupingSelection.SeveritiesOnly;
			} else {
				// When neither categories nor severities is checked, full details are used.
				statOptions.GroupingSelection = GroupingSelection.FullDetails;
			}

			statOptions.ResultsPerDocument = ckBResultForEachFile.Checked;
			statOptions.ActualScope = scopeSelectionControl1.Scope;
            
			// Options are saved before the job runs, so the choices persist even when the
			// calculation fails or is cancelled.
			LQAStatisticsPreferences.Save(statOptions);

			if (localProject) {
				LQAStatisticsJobClient job = new LQAStatisticsJobClient(scopeSelectionControl1.Scope, projectDoc, statOptions);
				job.SetGuiContext(new GuiContextOwnerForm(this));
				statResultHandler = new LQAStatisticsResultHandler(statOptions, AppDefines.TempDirForUser);
				object res = ClientJobExecuter.ExecuteWithProgressForm(job, this, false, false);
				statResultHandler.SetLQAStatisticsResultAndSave(job.LQACountInfos);
				// Export stays disabled from the designer until a calculation has produced a
				// result handler.
				btnExport.Enabled = true;
				// Navigation follows the save so the preview shows the files written for this run,
				// not an earlier one.
				webBrowser1.Navigate(Path.Combine(AppDefines.TempDirForUser, "LQAStatRes.html"));
			} else {
				ServerLQAStatisticsController job = new ServerLQAStatisticsController(scopeSelectionControl1.Scope, serverProjectDoc, statOptions);
				object output = ClientJobExecuter.ExecuteWithProgressForm(job, this, false, false);
				object resStatByte = job.Result;
				// The server returns the counts serialized as a byte array, which is read from
				// position 0 into LQACountInfos; the local job exposes them directly.
				byte[] lqaCountInfo = (byte[])job.Result;
				ByteBuffer bf = new ByteBuffer(lqaCountInfo);
				bf.Position = 0;
				LQACountInfos lqaCountInfos = new LQACountInfos(bf);
				statResultHandler = new LQAStatisticsResultHandler(statOptions, AppDefines.TempDirForUser);
				statResultHandler.SetLQAStatisticsResultAndSave(lqaCountInfos);
				btnExport.Enabled = true;
				webBrowser1.Navigate(Path.Combine(AppDefines.TempDirForUser, "LQAStatRes.html"));
			}
		}

		/** @brief Gives options to save result in HTML or CSV format with the appropriate CSV delimiter */
		private void btnExport_Click( object sender, EventArgs e ) {
			using(LQAStatisticsExportForm stateexportForm = new LQAStatisticsExportForm()) {
				if (stateexportForm.ShowDialog() == DialogResult.OK) {
					string tempFile = Path.Combine(AppDefines.TempDirForUser, "LQAstatres.xml");
					string exportPath = stateexportForm.FilePath;
					exportMode = stateexportForm.ExportMode;
					if (statResultHandler != null) {
						if (exportMode == LQAExportMode.HTML) {
							statResultHandler.SaveAsHTML(exportPath);
						} else if (exportMode == LQAExportMode.XML || exportMode == LQAExportMode.TXTTSV || exportMode == LQAExportMode.CSV) {
							// Semicolon is the delimiter unless a mode overrides it, so XML mode
							// gets ";", TXTTSV gets a tab and CSV gets ",".
							string del = ";";
							if (exportMode == LQAExportMode.TXTTSV) {
								del = "\t";
							}
							if (exportMode == LQAExportMode.CSV) {
								del = ",";
							}
							statResultHandler.SaveAsCSV(exportPath, del);
						}
					}
				}
			}
		}

		private void btnClose_Click( object sender, EventArgs e ) {
			// The designer also makes this the CancelButton with DialogResult.Cancel, so Escape
			// closes the form too.
			this.Close();
		}

		/** @brief Clean up temp .xml and .html files */
		protected override void OnClosed( EventArgs e ) {
			// Temporary report files exist only after a calculation, so cleanup runs only when a
			// handler was created.
			base.OnClosed(e);
			if (statResultHandler != null) {
				statResultHandler.CleanupFiles();
			}
		}

		/** @brief Enable HELP on F1 key click */
		protected override void OnKeyDown(KeyEventArgs e) {
			// F1 reaches this override while a child control has focus because the designer sets
			// KeyPreview to true.
			base.OnKeyDown(e);
			if (e.KeyData == Keys.F1) {
				btnHelp_Click(null, null);
			}
		}

		/** @brief Shows LQA reports help page */
		private void btnHelp_Click( object sender, EventArgs e ) {
			HelpHelper.ShowHelp("LQA-reports.html");
		}



		/** =================================================
		 *  2 A GUI itesm on the 2nd tab, LQA export of rejected errors
		 * ================================================= */

		/** @brief Update HTML preview */
		private void btnUpdatePreview_Click( object sender, EventArgs e ) {
			expRejOptions = collectGUIPreferencesFroExportRejectedSegments();
			LQAExportRejectedSegmentsPreferences.Save(expRejOptions);
			LQARejectedSegmentExport.GlobalLQADocInfo result = null;
			bool exportEnable = true;
			if (localProject) {
				// The local job returns its result object directly, so no serialization is
				// requested; the server path receives bytes instead.
				expRejOptions.SerializeResult = false;
				LQAExportRejectedSegmentClientJob job = new LQAExportRejectedSegmentClientJob(scopeSelectionControl2.Scope, projectDoc, expRejOptions);
				job.SetGuiContext(new GuiContextOwnerForm(this));
				exportResultHandler = new LQAExportRejectedSegmentsResultHandler(expRejOptions, AppDefines.TempDirForUser);
				object res = ClientJobExecuter.ExecuteWithProgressForm(job, this, false, false);
				result = (LQARejectedSegmentExport.GlobalLQADocInfo)job.Result;
				// SeparateFiles has to be set before the save so the stored result matches the
				// chosen export mode.
				result.SeparateFiles = expRejOptions.ActualExportMode == ExportReportMode.SeparateFiles;
				exportResultHandler.SetLQAStatisticsResultAndSave(result);
			} else {
				ServerLQAExportRejectedSegmentsController job = new ServerLQAExportRejectedSegmentsController(scopeSelectionControl2.Scope, serverProjectDoc, expRejOptions);
				object res = ClientJobExecuter.ExecuteWithProgressForm(job, this, false, false);
				byte[] data = (byte[])job.Result;
				ByteBuffer bf = new ByteBuffer(data);
				bf.Position = 0;
				result = new LQARejectedSegmentExport.GlobalLQADocInfo(bf);
				exportResultHandler = new LQAExportRejectedSegmentsResultHandler(expRejOptions, AppDefines.TempDirForUser);
				result.SeparateFiles = expRejOptions.ActualExportMode == ExportReportMode.SeparateFiles;
				exportResultHandler.SetLQAStatisticsResultAndSave(result);
			}
			// Export is allowed only when at least one document has rejected segments; only empty
			// or only error-free documents leave it off.
			if (result.OnlyEmptDocuments() || result.OnlyErrorFreeDocuments()) {
				exportEnable = false;
			}
			// The export button and the format selector are always switched together.
			setExportEnabled(exportEnable);
			webBrowser2.Navigate(Path.Combine(AppDefines.TempDirForUser, "LQAExportRejected.html"));
		}

		private void btnExportToFile_Click( object sender, EventArgs e ) {
			// collect the GUI settings
			expRejOptions = collectGUIPreferencesFroExportRejectedSegments();

			// Excel export asks for a folder, not a file name.
			if (expRejOptions.ActualExportFormat == ExportReportFormat.XLSX) {
				// Generate Excel format
				using(OpenFolderDialog dlg = new OpenFolderDialog()) {
					if (previousFolderPath != null) {
						dlg.InitialFolder = previousFolderPath;
					}
					if (dlg.ShowDialog(this) == DialogResult.OK) {
						// The folder is kept in a static field, so later instances of this dialog
						// start from it for the rest of the process.
						previousFolderPath = dlg.SelectedPath;
						Cursor oldCursor = Cursor.Current;
						try {
							Cursor.Current = Cursors.WaitCursor;
							string exportPath = dlg.SelectedPath;
							exportResultHandler.SaveExcelReport(exportPath, expRejOptions);
						} catch( Exception ) {
							throw;
						} finally {
							// The previous cursor is restored even when the save throws; the
							// confirmation below is shown only after a successful save.
							Cursor.Current = oldCursor;
						}

						MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExportText"), RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExportCaption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}

			} else {
				exportAsHTML();
			}
		}

		/** @brief Save HTML report with correct title and filename pattern once with separate files for individual documents */
		private void exportAsHTML() {
			// Generate long date string for the file name
			string todayDate = LQAExportRejectedSegmentsResultHandler.GetCurrentExtendedDate();

			// collect selected document names
			List<string> selectedDocNames = localProject ? (from d in projectDoc.SelectedTranslationDocuments select d.Name).ToList() : (from d in serverProjectDoc.GetSelectedDocOrDivisionNames() select d.Value).ToList();

			// group title
			string projectOrDocName = localProject ? projectDoc.ProjectName : serverProjectDoc.ServerProjectInfo.Name;
			string groupName = "";
			if (scopeSelectionControl2.Scope == Scope.Project || selectedDocNames.Count > 1) {
				groupName = projectOrDocName;
			} else if (selectedDocNames.Count == 1) {
				groupName = selectedDocNames[0];
			}

			// filename caption
			string reportNameCaption = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LQAErrors.FilenameCaption");

			// Save html files
			if (rBtnSeparateFilesForIndivid.Checked) {
				// The per-document files are generated in a temporary location before the folder
				// dialog opens, so they exist even if the user cancels.
				Dictionary<Guid, string> generatedHTMLPath = exportResultHandler.SaveLQARejectedSegmentsToSeparateFiles(false);
				using( OpenFolderDialog dlg = new OpenFolderDialog() ) {
					if (previousFolderPath != null) {
						dlg.InitialFolder = previousFolderPath;
					}
					if (dlg.ShowDialog(this) == DialogResult.OK) {
						previousFolderPath = dlg.SelectedPath;
						foreach (KeyValuePair<Guid, string> curResult in generatedHTMLPath) {
							FileInfo reportFileInfo = new FileInfo(curResult.Value);
							// Existing files with the same name in the target folder are
							// overwritten.
							File.Copy(curResult.Value, Path.Combine(dlg.SelectedPath, reportFileInfo.Name), true);
						}

						string caption = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExportCaption");
						string message = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExportText");
						MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}

				// The temporary files are removed whether or not the user picked a folder; all of
				// them are taken to share the first file's directory, which is deleted
				// recursively.
				if (generatedHTMLPath.Count() > 0) {
					FileInfo sTempdir = new FileInfo(generatedHTMLPath.First().Value);
					IOHelper.DeleteDirectoryRetry(sTempdir.DirectoryName, true);
				}


			} else if (rBtnAllReportsToOneFile.Checked) {
				using( OpenFolderDialog dlg = new OpenFolderDialog() ) {
					if (previousFolderPath != null) {
						dlg.InitialFolder = previousFolderPath;
					}
					if (dlg.ShowDialog(this) == DialogResult.OK) {
						// The name is date, project or document name, and caption joined by
						// hyphens, e.g. D, Alpha and C give "D-Alpha-C.html".
						string saveFileName = todayDate + "-" + groupName + "-" + reportNameCaption + ".html";
						// The copied file is the last preview, so it reflects the settings of the
						// last Update preview, not the current controls.
						File.Copy(Path.Combine(AppDefines.TempDirForUser, "LQAExportRejected.html"), Path.Combine(dlg.SelectedPath, saveFileName), true);
						string caption = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExportCaption");
						string message = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExportText");
						MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}

			}
		}

		/** @brief Close form */
		private void btnCloseErrorList_Click( object sender, EventArgs e ) {
			this.Close();
		}

		/** @brief Show help form */
		private void btnHelpErrorList_Click( object sender, EventArgs e ) {
			HelpHelper.ShowHelp("LQA-reports.html");
		}

		/** @brief Set/report format according to scope changed task */
		private void scopeSelectionControl2_ScopeChanged( Scope scope ) {
			// Changing the scope disables export, so a new preview must be built before exporting
			// and the export always matches the previewed scope.
			setExportEnabled(false);
		}

		/** @brief Enable or Disable export to file button including report format selector */
		private void setExportEnabled( bool enabled ) {
			btnExportToFile.Enabled = enabled;
			grBxReportFormat.Enabled = enabled;
		}



		/** =================================================
		 *  2 Common ttings to both tags
		 * ================================================= */

		/**
		 * @brief set document name for a local project connection
		 */
		public void SetLocalProjectDocument( ProjectDocument pd ) {
			// A local ProjectDocument also serves as the project info.
			projectInfo = pd;
			projectDoc = pd;
			localProject = true;
		}

		/**
		 * @brief set document name for a server connection
		 */
		public void SetServerProjectDocument( ServerProjectDocument spd ) {
			serverProjectDoc = spd;
			// The scope selector depends on the current document selection, so it is chosen when
			// the server document is set.
			setScope(spd);
			projectInfo = spd.ServerProjectDetailedInfo.ServerProjectInfo;
			localProject = false;
		}

		/**
		 * @brief load preferences at opening a preview form
		 */
		private void previousSettingsForStat( LQAStatisticsOptions myStatOptions ) {
			// WordCount standard
			if (myStatOptions.WordCountMode == (short)StatisticsHelperEx.WordCountMode.Trados) {
				// Any stored mode other than Trados shows the RentaZo option.
				rbTrados.Checked = true;
			} else {
				rbRentaZo.Checked = true;
			}

			// details per document
			ckBResultForEachFile.Checked = myStatOptions.ResultsPerDocument;


			// error grouping
			switch (myStatOptions.GroupingSelection) {
				// An unknown stored grouping checks no radio button, and Calculate then falls back
				// to full details.
				case GroupingSelection.FullDetails:
					rdBtnIncludeAll.Checked = true;
					break;
				case GroupingSelection.CategoriesAndSeverities:
					rdBtnCategories.Checked = true;
					break;
				case GroupingSelection.SeveritiesOnly:
					rdBtnSeverities.Checked = true;
					break;
			}
		}

		/**
		 * @brief load preferences at opening a preview form
		 */
		private void previousSettingsForExp( LQAExportRejectedSegmentsOptions myLQAoptions ) {
			// If the stored mode or format matches neither button, both stay unchecked and the
			// collected options keep their defaults.
			rBtnAllReportsToOneFile.Checked = (myLQAoptions.ActualExportMode == ExportReportMode.AllToOneFile);
			rBtnSeparateFilesForIndivid.Checked = (myLQAoptions.ActualExportMode == ExportReportMode.SeparateFiles);
			rBtnExcel.Checked = (myLQAoptions.ActualExportFormat == ExportReportFormat.XLSX);
			rBtnHTML.Checked = (myLQAoptions.ActualExportFormat == ExportReportFormat.HTML);
		}

		/**
		 * @brief select scope according to the selected docs (server connection) for this window on its opening */
		private void setScope( ServerProjectDocument spd ) {
			Dictionary<Guid, string> selection = spd.GetSelectedDocOrDivisionNames();
			// A null or empty selection counts as no selected documents and gets the selector
			// without that option.
			bool projectIsAvailable = (selection != null && selection.Count > 0);
			scopeSelectionControl1.SetScopeSelector(projectIsAvailable ? (ScopeSelector)ScopeSelectorForServerProject.Instance : ScopeSelectorNoSelectedDocsForServerProject.Instance);
		}

		/**
		 * @brief Jump to 2nd tab
		 */
		public void SetLQAExportRejectedSegmentsTabActive() {
			// Lets a caller open the dialog directly on the rejected-segments tab.
			tabCntrl.SelectedTab = tabPgErrorLists;
		}

		/**
		 * @brief Collect all user setting if the second tab
		 */
		private LQAExportRejectedSegmentsOptions collectGUIPreferencesFroExportRejectedSegments() {
			// A new options object is built on every call, so values not set from this tab take
			// the defaults of a fresh object.
			LQAExportRejectedSegmentsOptions myOptions = new LQAExportRejectedSegmentsOptions();
			if (rBtnAllReportsToOneFile.Checked) {
				myOptions.ActualExportMode = ExportReportMode.AllToOneFile;
			}
			if (rBtnSeparateFilesForIndivid.Checked) {
				myOptions.ActualExportMode = ExportReportMode.SeparateFiles;
			}
			if (rBtnExcel.Checked) {
				myOptions.ActualExportFormat = ExportReportFormat.XLSX;
			}
			if (rBtnHTML.Checked) {
				myOptions.ActualExportFormat = ExportReportFormat.HTML;
			}
			myOptions.ActualScope = scopeSelectionControl2.Scope;
			return myOptions;
		}

		private void rBtnAllReportsToOneFile_CheckedChanged( object sender, EventArgs e ) {
			// CheckedChanged fires when this button is checked and when it is unchecked, so
			// switching the mode either way disables export until the next preview.
			setExportEnabled(false);
		}
	}
}
