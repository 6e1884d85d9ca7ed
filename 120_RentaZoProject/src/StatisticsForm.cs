/*
 * Dialog that collects statistics and analysis options, runs the calculation for a local or a
 * server project, and shows the resulting HTML report in an embedded browser control. The
 * constructor fills the controls from saved StatisticsPreferences. The caller then picks a mode
 * with SetLocalProjectMode or SetServerProjectMode before showing the form; that call sets
 * projectInfo, the project document and the map of documents grouped by language-independent group
 * id. Calculate writes the controls back to preferences, runs the matching controller, and wraps
 * its StatInfo in a StatisticsResultHandler whose files drive the browser, Export and Project TM
 * buttons. The handler's files are cleaned up when a new calculation starts and when the form
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ServerProject;
using RentaZo.Security;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project
{
	/// <summary>
	/// Form for calculating statistics and analysis of project documents.
	/// </summary>
	public partial class StatisticsForm : Form
	{
		/// <summary>
		/// True after SetLocalProjectMode and false after SetServerProjectMode; bAnalyze_Click uses
		/// it to choose which controller runs.
		/// </summary>
		private bool localProject;
		/// <summary>
		/// Set only in local mode and null in server mode, which chkProjectTM_CheckedChanged and
		/// saveOptions test to skip local-only work.
		/// </summary>
		private ProjectDocument projectDoc;
		/// <summary>
		/// Set by either mode method; its Name is passed to the export form.
		/// </summary>
		private IProjectInfo projectInfo;
		/// <summary>
		/// Options in effect; saveOptions reloads them from preferences and overwrites them from
		/// the controls before each run.
		/// </summary>
		private StatisticsOptions options;
		/// <summary>
		/// Non-null only while a calculated result exists; its presence enables Export and Project
		/// TM, and its files are removed through CleanupFiles.
		/// </summary>
		private StatisticsResultHandler resultHandler;
		/// <summary>
		/// Last StatInfo, kept so chkShowWeightedCounts_CheckedChanged can render it again without
		/// recalculating.
		/// </summary>
		private StatisticsResult.StatInfo result;
		/// <summary>
		/// Maps each language-independent group id to the guids of the documents sharing it, e.g.
		/// one source file in two target languages gives one key with two guids; passed to every
		/// StatisticsResultHandler.
		/// </summary>
		private Dictionary<Guid, List<Guid>> sameDocsDifferenLangs;
		/// <summary>
		/// Set only in server mode; null in local mode.
		/// </summary>
		private ServerProjectDocument serverProjectDoc;
		private System.Windows.Forms.CheckBox chkShowResultsForEachFile;
		private System.Windows.Forms.GroupBox groupBoxCounts;
		private System.Windows.Forms.CheckBox chkStatus;
		private System.Windows.Forms.CheckBox chkTarget;
		private System.Windows.Forms.GroupBox groupBoxAnalysis;
		private System.Windows.Forms.CheckBox chkTMCorpusDetails;
		private System.Windows.Forms.CheckBox chkHomogenity;
		private System.Windows.Forms.CheckBox chkProjectTMsAndCorpora;
		private System.Windows.Forms.Button bAnalyze;
		private System.Windows.Forms.Button bClose;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Hosts the result control; F12 toggles its visibility.
		/// </summary>
		private System.Windows.Forms.Panel panelBrowser;
		private System.Windows.Forms.GroupBox groupBoxWordCounts;
		private System.Windows.Forms.RadioButton rbRentaZo;
		private System.Windows.Forms.RadioButton rbTrados;
		private ScopeSelectionControl scopeSelectionControl1;
		private System.Windows.Forms.CheckBox chkShowCounts;
		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.CheckBox chkIncludeLockedRows;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.GroupBox gbScope;
		private System.Windows.Forms.CheckBox cbIncludeSpaces;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine2;
		private System.Windows.Forms.CheckBox chkCreateProjectTM;
		private System.Windows.Forms.Button btnProjectTM;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTagWordWeight;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox gbTagMashup;
		private System.Windows.Forms.TextBox txtTagCharWeight;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox cbCrossFileRepetition;
		private System.Windows.Forms.CheckBox cbRepetitionPreferenceOver100;
		private System.Windows.Forms.CheckBox chkShowWeightedCounts;
		private StatisticsResultControl statisticsResultControl;


		/// <summary>
		/// Creates the statistics form.
		/// </summary>
		public StatisticsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, since the controls whose texts it sets are created
			// there.
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// Starts the browser on an empty page before any calculation has run.
			this.statisticsResultControl.Navigate("about:blank");

			// In the designer, the rest of the constructor, which reads preferences and the
			// running application, is skipped.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			// Saved preferences override designer defaults, such as the initially checked
			// chkStatus.
			this.options = StatisticsPreferences.Load();
			this.chkShowResultsForEachFile.Checked = options.ResultsPerDocument;
			this.chkShowCounts.Checked = options.ShowCounts;
			// Target and status options depend on Show counts; chkShowCounts_CheckedChanged keeps
			// this in step afterwards.
			this.chkTarget.Enabled = this.chkShowCounts.Checked;
			this.chkStatus.Enabled = this.chkShowCounts.Checked;
			this.chkTarget.Checked = options.CountTarget;
			this.chkStatus.Checked = options.StatusReport;
			this.chkProjectTMsAndCorpora.Checked = options.Analysis;
			this.chkHomogenity.Checked = options.Homogeneity;
			this.chkShowWeightedCounts.Checked = options.ShowWeightedCounts;
			this.chkTMCorpusDetails.Checked = options.AnalysisBySource;
			this.chkIncludeLockedRows.Checked = options.IncludeLockedRows;
			this.cbIncludeSpaces.Checked = options.IncludeWhitespaceCharCounts;

			// At the moment, cross-file repetition can't be presented in the GUI if there's an active
			// single-file project in rentaZo. But we can have a project option for this setting for
			// preselection.
			if (ClientApplication.Instance.CurrentProjectDocument != null)
			{
				// The checkbox means enabled while the stored setting means disabled, hence the
				// negation; the open project's setting wins over the saved preference.
				this.cbCrossFileRepetition.Checked = !ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.DisableCrossFileRepetition;
			}
			else
			{
				this.cbCrossFileRepetition.Checked = !options.DisableCrossFileRepetition;
			}
			this.cbRepetitionPreferenceOver100.Checked = options.RepetitionPreferenceOver100;

			// Only 2 selects rbTrados; any other stored value falls back to rbRentaZo.
			if (options.WordCountMode == 2)
				this.rbTrados.Checked = true;
			else
				this.rbRentaZo.Checked = true;

			// F2 writes two decimals, e.g. 0.5 becomes 0.50 in the current culture's format.
			this.txtTagCharWeight.Text = options.TagCharWeight.ToString("F2");
			this.txtTagWordWeight.Text = options.TagWordWeight.ToString("F2");

			// No result exists yet, so Export and Project TM start disabled.
			updateButtonStates();
		}

		/// <summary>
		/// Switch the form to server project mode.
		/// Must be called after form construction, but before showing.
		/// </summary>
		/// <param name="spd"></param>
		public void SetServerProjectMode(ServerProjectDocument spd)
		{
			// Picks the scope selector depending on whether the server project has selected
			// document or division names.
			this.setScope(spd);
			this.btnProjectTM.Visible = false;
			this.chkCreateProjectTM.Visible = false;
			// Project TM creation is not offered for server projects, so the weighted-counts box
			// moves up into the freed slot.
			this.chkShowWeightedCounts.Top = this.chkCreateProjectTM.Top;
			this.projectInfo = spd.ServerProjectDetailedInfo.ServerProjectInfo;
			this.serverProjectDoc = spd;
			this.localProject = false;
			this.sameDocsDifferenLangs = new Dictionary<Guid, List<Guid>>();
			// Groups documents by language-independent group id: a known id gets the guid
			// appended, a new id gets a fresh one-item list.
			foreach (ServerProjectTranslationDocInfo2 doc in this.serverProjectDoc.ServerProjectDetailedInfo.Documents)
			{
				if (sameDocsDifferenLangs.ContainsKey(doc.DocumentInfo.StaticInfo.LangIndependentGroupId))
				{
					sameDocsDifferenLangs[doc.DocumentInfo.StaticInfo.LangIndependentGroupId].Add(doc.DocumentGuid);
				}
				else
				{
					List<Guid> docGuidList = new List<Guid>();
					docGuidList.Add(doc.DocumentGuid);
					sameDocsDifferenLangs.Add(doc.DocumentInfo.StaticInfo.LangIndependentGroupId, docGuidList);
				}
			}

			// Server version older than AnalysisRepetitionPrefCrossFileRep
			if (!ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AnalysisRepetitionPrefCrossFileRep, spd.ServerURLForServerProject))
			{
				// These should not be available for the end user to change.
				this.cbCrossFileRepetition.Checked = true;
				// Forced on and locked for older servers, so saveOptions stores cross-file
				// repetition as enabled and repetition precedence as true.
				this.cbCrossFileRepetition.Enabled = false;
				this.cbRepetitionPreferenceOver100.Checked = true;
				this.cbRepetitionPreferenceOver100.Enabled = false;
			}

		}

		/// <summary>
		/// Switch form to local project mode. Must be called after form construction, but before showing.
		/// </summary>
		/// <param name="pd"></param>
		public void SetLocalProjectMode(ProjectDocument pd)
		{
			// The project document itself serves as the IProjectInfo.
			this.projectInfo = pd;
			this.projectDoc = pd;
			this.localProject = true;
			this.sameDocsDifferenLangs = new Dictionary<Guid, List<Guid>>();

			// If we don't have a target language set, we disable creating project TM.
			if (this.projectDoc.CurrentTargetLang == null)
				this.chkCreateProjectTM.Enabled = false;

			// Only selected translation documents are grouped; with no selection the map stays
			// empty.
			if (projectDoc.SelectedTranslationDocuments != null)
			{
				foreach (ProjectTranslationDocumentInfo transDoc in projectDoc.SelectedTranslationDocuments)
				{
					if (sameDocsDifferenLangs.ContainsKey(transDoc.DocumentInfo.StaticInfo.LangIndependentGroupId))
					{
						sameDocsDifferenLangs[transDoc.DocumentInfo.StaticInfo.LangIndependentGroupId].Add(transDoc.DocumentGuid);
					}
					else
					{
						List<Guid> docGuidList = new List<Guid>();
						docGuidList.Add(transDoc.DocumentGuid);
						sameDocsDifferenLangs.Add(transDoc.DocumentInfo.StaticInfo.LangIndependentGroupId, docGuidList);
					}
				}
			}
		}

		/// <summary>
		/// Fixes the minimum size and fits the scope control into gbScope once the layout is known.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			// The form cannot be shrunk below its size at first load.
			this.MinimumSize = this.Size;
			// Here we adjust the minimum size of the scope selection control.
			int gbScopierWidth = this.gbScope.DisplayRectangle.Width - (this.scopeSelectionControl1.Left - this.gbScope.DisplayRectangle.Left);
			// Each size is gbScope's client area minus the control's offset inside it. The height
			// also loses the strip from chkShowResultsForEachFile's top to the box bottom, so the
			// control ends above that checkbox. E.g. a client area from top 16 and height 248,
			// control top 16 and checkbox top 164 in a 268-high box give 248 - 0 - (268 - 164) =
			// 144.
			int gbScopierHeight = this.gbScope.DisplayRectangle.Height - (this.scopeSelectionControl1.Top - this.gbScope.DisplayRectangle.Top);
			gbScopierHeight -= this.gbScope.Height - this.chkShowResultsForEachFile.Top;
			this.scopeSelectionControl1.Size = new Size(gbScopierWidth, gbScopierHeight);
		}


		/// <summary>
		/// Clears any previous result, saves options, runs the local or server calculation and
		/// shows the new report.
		/// </summary>
		private void bAnalyze_Click(object sender, System.EventArgs e)
		{
			// The old handler is set aside and the browser moved to a blank page before its files
			// are cleaned up, so the page still shown is not one being deleted.
			StatisticsResultHandler previousHandler = this.resultHandler;
			this.resultHandler = null;
			this.setUrl("about:blank");
			// saveOptions reloads options from preferences, so the run uses exactly what was just
			// stored.
			this.saveOptions();

			if (previousHandler != null)
				previousHandler.CleanupFiles();
			this.resultHandler = null;

			try
			{
				//we set the statistics GUI options diagnostic boolean based on the console argumment. MQ-25860
				bool diagnosticPermitted = StatisticsDiagnosticCreator.DiagnosticPermitted();
				// Diagnostics follow StatisticsDiagnosticCreator's check, not any control on the
				// form.
				this.options.CreateDiagnostics = diagnosticPermitted;

				if (localProject)
				{
					// Local path: the controller runs under a progress form, and a null result
					// leaves resultHandler null.
					PreTranslateAndStatisticsController calcTask = new PreTranslateAndStatisticsController(projectDoc, this.Scope, options, true);
					calcTask.CreateProjectTM = this.chkCreateProjectTM.Checked;
					calcTask.SetGuiContext(new GuiContextOwnerForm(this));

					if (calcTask.RunChecks())
					{
						object res = ClientJobExecuter.ExecuteWithProgressForm(calcTask, this, false, false);
						if (res != null)
						{
							this.result = (StatisticsResult.StatInfo)res;
							// The second argument is true when the project has no current target
							// language code.
							resultHandler = new StatisticsResultHandler(sameDocsDifferenLangs, projectDoc.CurrentTargetLangCode == null, projectDoc.ProjectWeightConfig, true);
							resultHandler.SetStatInfoAndSaveXMLAndHTML(result);
						}
					}
				}
				else
				{
					// Server path: if ExecuteStatistics returns false the form closes and returns
					// at once, skipping the browser update.
					SPStatisticsController calcTask = new SPStatisticsController(serverProjectDoc, this.Scope, options);

					if (calcTask.RunChecks(this))
					{
						bool result = calcTask.ExecuteStatistics(this);
						if (result)
						{
							this.result = calcTask.StatisticsResult;
							resultHandler = new StatisticsResultHandler(sameDocsDifferenLangs, serverProjectDoc.CurrentTargetLangCode == null, serverProjectDoc.ProjectWeightConfig, true);
							resultHandler.SetStatInfoAndSaveXMLAndHTML(this.result);
						}
						else
						{
							this.Close();
							return;
						}
					}
				}
			}

			catch (NotAuthenticatedSecurityException)
			{
				// A not-authenticated error shows a warning and falls through with resultHandler
				// still null, so the browser stays blank and the result buttons are disabled;
				// other exceptions propagate.
				MessageBox.Show(RentaZoResourceManager.Instance.GetString("StatisticsForm.CannotCreateStatistics.NotAuthenticated.Message"),
					RentaZoResourceManager.Instance.GetString("StatisticsForm.CannotCreateStatistics.NotAuthenticated.Caption"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// Only a successful run reaches this point with a handler, whose HTML file is then
			// shown.
			if (resultHandler != null)
				this.setUrl(resultHandler.ResultHTMLFilePath);

			this.updateUi();
		}

		/// <summary>
		/// Reloads stored preferences, overwrites the fields the form controls, then saves; stored
		/// fields not set here keep their saved values.
		/// </summary>
		private void saveOptions()
		{
			this.options = StatisticsPreferences.Load();

			// Per-document results are forced on for these scopes, whatever the checkbox says.
			bool isMultiDocScope = Scope == Scope.OpennedDocuments ||
				Scope == Scope.ActiveDocument ||
				Scope == Scope.SelectedDocuments;

			this.options.ShowCounts = this.chkShowCounts.Checked;
			this.options.CountTarget = this.chkTarget.Checked;
			this.options.StatusReport = this.chkStatus.Checked;
			this.options.ResultsPerDocument = this.chkShowResultsForEachFile.Checked || isMultiDocScope;

			this.options.Analysis = this.chkProjectTMsAndCorpora.Checked;
			this.options.Homogeneity = this.chkHomogenity.Checked;
			this.options.ShowWeightedCounts = this.chkShowWeightedCounts.Checked;
			this.options.AnalysisBySource = this.chkTMCorpusDetails.Checked;

			this.options.IncludeLockedRows = this.chkIncludeLockedRows.Checked;
			this.options.IncludeWhitespaceCharCounts = this.cbIncludeSpaces.Checked;

			// inverted
			this.options.DisableCrossFileRepetition = !this.cbCrossFileRepetition.Checked;

			this.options.RepetitionPreferenceOver100 = this.cbRepetitionPreferenceOver100.Checked;

			// Unparsable tag weights leave the stored values unchanged; txtTagWeight_Leave
			// normally has already normalized the text.
			double tagCharWeight;
			if (double.TryParse(this.txtTagCharWeight.Text, out tagCharWeight))
				this.options.TagCharWeight = tagCharWeight;
			double tagWordWeight;
			if (double.TryParse(this.txtTagWordWeight.Text, out tagWordWeight))
				this.options.TagWordWeight = tagWordWeight;

			// If neither radio button is checked, the stored mode is kept.
			if (this.rbRentaZo.Checked)
				this.options.WordCountMode = 1;
			else if (this.rbTrados.Checked)
				this.options.WordCountMode = 2;

			// Seth the stuff in the currently open project, so that the next statistics screen will have it.
			if (this.projectDoc != null)
				this.projectDoc.ProjectInfo.CoreInfo.DisableCrossFileRepetition = !this.cbCrossFileRepetition.Checked;

			StatisticsPreferences.Save(this.options);
		}

		private void updateUi()
		{
			this.updateButtonStates();
		}


		/// <summary>
		/// Delegates to the scope control; bAnalyze_Click passes it to both controllers.
		/// </summary>
		public Scope Scope
		{
			get { return this.scopeSelectionControl1.Scope; }
			set { this.scopeSelectionControl1.Scope = value; }
		}

		/// <summary>
		/// Details by source and Create project TM are enabled only while analysis is on. Create
		/// project TM also needs a local project with a target language code, so in server mode,
		/// where projectDoc is null, it stays disabled.
		/// </summary>
		private void chkProjectTM_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.chkProjectTMsAndCorpora.Checked)
			{
				this.chkTMCorpusDetails.Enabled = true;

				// We only let to make the project TM if we have a selected target language code, otherwise the Analysis Result Window needs to handle write-protections.
				bool projDocOk = true;
				if (this.projectDoc == null)
					projDocOk = false;
				else if (this.projectDoc.CurrentTargetLangCode == null)
					projDocOk = false;

				this.chkCreateProjectTM.Enabled = projDocOk;
			}
			else
			{
				this.chkTMCorpusDetails.Enabled = false;
				this.chkCreateProjectTM.Enabled = false;
			}
		}

		private void bClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		#region For export
		/// <summary>
		/// Removes the last result's files when the form closes.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);

			if (this.resultHandler != null)
				this.resultHandler.CleanupFiles();
		}
		#endregion

		/// <summary>
		/// F12 hides or shows the result panel; KeyPreview lets the form see the key before the
		/// focused control.
		/// </summary>
		private void StatisticsForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F12)
				this.panelBrowser.Visible = !this.panelBrowser.Visible;
		}

		/// <summary>
		/// Sets the URL to which the browser should navigate.
		/// </summary>
		/// <param name="urlOrPath"></param>
		private void setUrl(string urlOrPath)
		{
			this.statisticsResultControl.Navigate(urlOrPath);
		}



		/// <summary>
		/// Export needs a result; Project TM also needs the create box checked.
		/// </summary>
		private void updateButtonStates()
		{
			bool hasStatistics = this.resultHandler != null;

			this.btnExport.Enabled = hasStatistics;
			this.btnProjectTM.Enabled = hasStatistics && this.chkCreateProjectTM.Checked;
		}

		/// <summary>
		/// Per-file results are offered for the listed project and view scopes; saveOptions forces
		/// them on for opened, active and selected document scopes.
		/// </summary>
		private void scopeSelectionControl1_ScopeChanged(Scope scope)
		{
			// Per-file option should be available only when we have more than one options.
			this.chkShowResultsForEachFile.Enabled = scope == Scope.Project ||
				scope == Scope.ProjectSelectedDocuments
				|| scope == Scope.SelectedNamedViews
				|| scope == Scope.OpennedViews
				|| scope == Scope.SpecifiedViews
				|| scope == Scope.ProjectViews;
		}

		private void chkShowCounts_CheckedChanged(object sender, System.EventArgs e)
		{
			this.chkTarget.Enabled = this.chkShowCounts.Checked;
			this.chkStatus.Enabled = this.chkShowCounts.Checked;
		}

		/// <summary>
		/// Opens the export form for the current handler and options, named after the project.
		/// </summary>
		private void btnExport_Click(object sender, System.EventArgs e)
		{
			if (this.resultHandler == null)
				return;

			StatisticsExportHelper.ShowExportForm(this, this.resultHandler, this.options, this.projectInfo.Name);
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			HelpHelper.ShowHelp("Statistics.html");
		}

		/// <summary>
		/// Returns without a dialog when the result produced no project TM data file.
		/// </summary>
		private void btnProjectTM_Click(object sender, System.EventArgs e)
		{
			if (this.resultHandler == null || this.resultHandler.StatisticsResult.ProjectTMDataFile == null)
				return;

			using (var dialog = new ExportProjectTMForm()) {
				dialog.ProjectTMDataPath = this.resultHandler.StatisticsResult.ProjectTMDataFile;
				dialog.ShowDialog(this);
			}
		}

		/// <summary>
		/// F1 runs the Help button handler.
		/// </summary>
		private void StatisticsForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
				btnHelp_Click(null, null);
		}

		/// <summary>
		/// Shared by both tag weight boxes. A number is clamped to 0 through 9.99, written back
		/// with two decimals and stored in options, e.g. 12.5 becomes 9.99 and -1 becomes 0.00; any
		/// other text is replaced by the current option value.
		/// </summary>
		private void txtTagWeight_Leave(object sender, System.EventArgs e)
		{
			double d = 0;
			TextBox t = sender as TextBox;
			if (sender == null)
				return;

			if (double.TryParse(t.Text, out d))
			{
				// OK, it's a number. Keep it in the 0.00 - 9.99 range.
				if (d < 0)
					d = 0;
				else if (d > 9.99)
					d = 9.99;
				t.Text = d.ToString("F2");
				if (t == this.txtTagCharWeight)
					this.options.TagCharWeight = d;
				else if (t == this.txtTagWordWeight)
					this.options.TagWordWeight = d;
			}
			else
			{
				// This is not a number, set the default from the options.
				if (t == this.txtTagCharWeight)
					t.Text = this.options.TagCharWeight.ToString("F2");
				else if (t == this.txtTagWordWeight)
					t.Text = this.options.TagWordWeight.ToString("F2");
			}
		}

		/// <summary>
		/// With a result shown, renders the same StatInfo again under the new setting instead of
		/// recalculating; without a result only the checkbox changes, and saveOptions picks it up
		/// later.
		/// </summary>
		private void chkShowWeightedCounts_CheckedChanged(object sender, EventArgs e)
		{
			if (this.resultHandler != null)
			{
				// recreate the HTML output with (or without) weighted counts
				this.saveOptions();
				// The flag is set on the stored result's header because the handler renders from
				// that StatInfo.
				this.result.HeaderInfo.CountOptions.ShowWeightedCounts = this.chkShowWeightedCounts.Checked;
				this.resultHandler.SetStatInfoAndSaveXMLAndHTML(this.result);
				this.setUrl(this.resultHandler.ResultHTMLFilePath);
            }
		}

        #region Scope setting methods
        /// <summary>
        /// A server project without selected document or division names gets the no-selection
        /// selector.
        /// </summary>
        private void setScope(ServerProjectDocument spd)
		{
			var selectedXmlIdDocsNames = spd.GetSelectedDocOrDivisionNames();

			this.scopeSelectionControl1.SetScopeSelector(
				(selectedXmlIdDocsNames == null || selectedXmlIdDocsNames.Count <= 0) ?
					ScopeSelectorNoSelectedDocsForServerProject.Instance :
					(ScopeSelector)ScopeSelectorForServerProject.Instance);
		}
        #endregion


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.chkShowResultsForEachFile = new System.Windows.Forms.CheckBox();
			this.groupBoxCounts = new System.Windows.Forms.GroupBox();
			this.chkShowCounts = new System.Windows.Forms.CheckBox();
			this.chkStatus = new System.Windows.Forms.CheckBox();
			this.chkTarget = new System.Windows.Forms.CheckBox();
			this.groupBoxAnalysis = new System.Windows.Forms.GroupBox();
			this.cbCrossFileRepetition = new System.Windows.Forms.CheckBox();
			this.cbRepetitionPreferenceOver100 = new System.Windows.Forms.CheckBox();
			this.chkCreateProjectTM = new System.Windows.Forms.CheckBox();
			this.cbIncludeSpaces = new System.Windows.Forms.CheckBox();
			this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.chkIncludeLockedRows = new System.Windows.Forms.CheckBox();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.chkTMCorpusDetails = new System.Windows.Forms.CheckBox();
			this.chkHomogenity = new System.Windows.Forms.CheckBox();
			this.chkProjectTMsAndCorpora = new System.Windows.Forms.CheckBox();
			this.bAnalyze = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.panelBrowser = new System.Windows.Forms.Panel();
			this.groupBoxWordCounts = new System.Windows.Forms.GroupBox();
			this.rbTrados = new System.Windows.Forms.RadioButton();
			this.rbRentaZo = new System.Windows.Forms.RadioButton();
			this.btnExport = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.gbScope = new System.Windows.Forms.GroupBox();
			this.btnProjectTM = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtTagWordWeight = new System.Windows.Forms.TextBox();
			this.gbTagMashup = new System.Windows.Forms.GroupBox();
			this.txtTagCharWeight = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.chkShowWeightedCounts = new System.Windows.Forms.CheckBox();
			this.scopeSelectionControl1 = new ScopeSelectionControl();
			this.statisticsResultControl = new StatisticsResultControl();
			this.groupBoxCounts.SuspendLayout();
			this.groupBoxAnalysis.SuspendLayout();
			this.panelBrowser.SuspendLayout();
			this.groupBoxWordCounts.SuspendLayout();
			this.gbScope.SuspendLayout();
			this.gbTagMashup.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkShowResultsForEachFile
			// 
			this.chkShowResultsForEachFile.Checked = true;
			this.chkShowResultsForEachFile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkShowResultsForEachFile.Location = new System.Drawing.Point(8, 164);
			this.chkShowResultsForEachFile.Name = "chkShowResultsForEachFile";
			this.chkShowResultsForEachFile.Size = new System.Drawing.Size(208, 20);
			this.chkShowResultsForEachFile.TabIndex = 1;
			this.chkShowResultsForEachFile.Text = "Show results for &each file";
			// 
			// groupBoxCounts
			// 
			this.groupBoxCounts.Controls.Add(this.chkShowCounts);
			this.groupBoxCounts.Controls.Add(this.chkStatus);
			this.groupBoxCounts.Controls.Add(this.chkTarget);
			this.groupBoxCounts.Location = new System.Drawing.Point(228, 4);
			this.groupBoxCounts.Name = "groupBoxCounts";
			this.groupBoxCounts.Size = new System.Drawing.Size(236, 96);
			this.groupBoxCounts.TabIndex = 1;
			this.groupBoxCounts.TabStop = false;
			this.groupBoxCounts.Text = "Counts";
			// 
			// chkShowCounts
			// 
			this.chkShowCounts.Location = new System.Drawing.Point(8, 20);
			this.chkShowCounts.Name = "chkShowCounts";
			this.chkShowCounts.Size = new System.Drawing.Size(204, 20);
			this.chkShowCounts.TabIndex = 0;
			this.chkShowCounts.Text = "Sh&ow counts";
			this.chkShowCounts.UseVisualStyleBackColor = true;
			this.chkShowCounts.CheckedChanged += new System.EventHandler(this.chkShowCounts_CheckedChanged);
			// 
			// chkStatus
			// 
			this.chkStatus.Checked = true;
			this.chkStatus.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkStatus.Location = new System.Drawing.Point(8, 40);
			this.chkStatus.Name = "chkStatus";
			this.chkStatus.Size = new System.Drawing.Size(204, 20);
			this.chkStatus.TabIndex = 1;
			this.chkStatus.Text = "Status &report";
			// 
			// chkTarget
			// 
			this.chkTarget.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkTarget.Location = new System.Drawing.Point(8, 60);
			this.chkTarget.Name = "chkTarget";
			this.chkTarget.Size = new System.Drawing.Size(204, 32);
			this.chkTarget.TabIndex = 2;
			this.chkTarget.Text = "&Include target counts";
			this.chkTarget.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// groupBoxAnalysis
			// 
			this.groupBoxAnalysis.Controls.Add(this.chkShowWeightedCounts);
			this.groupBoxAnalysis.Controls.Add(this.cbCrossFileRepetition);
			this.groupBoxAnalysis.Controls.Add(this.cbRepetitionPreferenceOver100);
			this.groupBoxAnalysis.Controls.Add(this.chkCreateProjectTM);
			this.groupBoxAnalysis.Controls.Add(this.cbIncludeSpaces);
			this.groupBoxAnalysis.Controls.Add(this.horizontalLine2);
			this.groupBoxAnalysis.Controls.Add(this.chkIncludeLockedRows);
			this.groupBoxAnalysis.Controls.Add(this.horizontalLine1);
			this.groupBoxAnalysis.Controls.Add(this.chkTMCorpusDetails);
			this.groupBoxAnalysis.Controls.Add(this.chkHomogenity);
			this.groupBoxAnalysis.Controls.Add(this.chkProjectTMsAndCorpora);
			this.groupBoxAnalysis.Location = new System.Drawing.Point(468, 4);
			this.groupBoxAnalysis.Name = "groupBoxAnalysis";
			this.groupBoxAnalysis.Size = new System.Drawing.Size(236, 224);
			this.groupBoxAnalysis.TabIndex = 3;
			this.groupBoxAnalysis.TabStop = false;
			this.groupBoxAnalysis.Text = "Analysis";
			// 
			// cbCrossFileRepetition
			// 
			this.cbCrossFileRepetition.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbCrossFileRepetition.Location = new System.Drawing.Point(8, 204);
			this.cbCrossFileRepetition.Name = "cbCrossFileRepetition";
			this.cbCrossFileRepetition.Size = new System.Drawing.Size(226, 20);
			this.cbCrossFileRepetition.TabIndex = 10;
			this.cbCrossFileRepetition.Text = "Cross-file repetitions";
			this.cbCrossFileRepetition.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbCrossFileRepetition.UseVisualStyleBackColor = true;
			// 
			// cbRepetitionPreferenceOver100
			// 
			this.cbRepetitionPreferenceOver100.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbRepetitionPreferenceOver100.Checked = true;
			this.cbRepetitionPreferenceOver100.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbRepetitionPreferenceOver100.Location = new System.Drawing.Point(8, 184);
			this.cbRepetitionPreferenceOver100.Name = "cbRepetitionPreferenceOver100";
			this.cbRepetitionPreferenceOver100.Size = new System.Drawing.Size(226, 20);
			this.cbRepetitionPreferenceOver100.TabIndex = 9;
			this.cbRepetitionPreferenceOver100.Text = "Repetitions take precedence over 100%";
			this.cbRepetitionPreferenceOver100.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbRepetitionPreferenceOver100.UseVisualStyleBackColor = true;
			// 
			// chkCreateProjectTM
			// 
			this.chkCreateProjectTM.Location = new System.Drawing.Point(8, 80);
			this.chkCreateProjectTM.Name = "chkCreateProjectTM";
			this.chkCreateProjectTM.Size = new System.Drawing.Size(226, 20);
			this.chkCreateProjectTM.TabIndex = 3;
			this.chkCreateProjectTM.Text = "Create project T&M";
			this.chkCreateProjectTM.UseVisualStyleBackColor = true;
			// 
			// cbIncludeSpaces
			// 
			this.cbIncludeSpaces.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbIncludeSpaces.Location = new System.Drawing.Point(8, 152);
			this.cbIncludeSpaces.Name = "cbIncludeSpaces";
			this.cbIncludeSpaces.Size = new System.Drawing.Size(226, 20);
			this.cbIncludeSpaces.TabIndex = 7;
			this.cbIncludeSpaces.Text = "Inc&lude spaces in character count";
			this.cbIncludeSpaces.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// horizontalLine2
			// 
			this.horizontalLine2.Location = new System.Drawing.Point(8, 176);
			this.horizontalLine2.Name = "horizontalLine2";
			this.horizontalLine2.Size = new System.Drawing.Size(225, 2);
			this.horizontalLine2.TabIndex = 8;
			this.horizontalLine2.TabStop = false;
			// 
			// chkIncludeLockedRows
			// 
			this.chkIncludeLockedRows.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkIncludeLockedRows.Checked = true;
			this.chkIncludeLockedRows.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkIncludeLockedRows.Location = new System.Drawing.Point(8, 129);
			this.chkIncludeLockedRows.Name = "chkIncludeLockedRows";
			this.chkIncludeLockedRows.Size = new System.Drawing.Size(226, 20);
			this.chkIncludeLockedRows.TabIndex = 6;
			this.chkIncludeLockedRows.Text = "Include locked rows";
			this.chkIncludeLockedRows.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkIncludeLockedRows.UseVisualStyleBackColor = true;
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Location = new System.Drawing.Point(8, 124);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(225, 2);
			this.horizontalLine1.TabIndex = 5;
			this.horizontalLine1.TabStop = false;
			// 
			// chkTMCorpusDetails
			// 
			this.chkTMCorpusDetails.Checked = true;
			this.chkTMCorpusDetails.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkTMCorpusDetails.Location = new System.Drawing.Point(8, 40);
			this.chkTMCorpusDetails.Name = "chkTMCorpusDetails";
			this.chkTMCorpusDetails.Size = new System.Drawing.Size(226, 20);
			this.chkTMCorpusDetails.TabIndex = 1;
			this.chkTMCorpusDetails.Text = "Details &by source";
			// 
			// chkHomogenity
			// 
			this.chkHomogenity.Location = new System.Drawing.Point(8, 60);
			this.chkHomogenity.Name = "chkHomogenity";
			this.chkHomogenity.Size = new System.Drawing.Size(226, 20);
			this.chkHomogenity.TabIndex = 2;
			this.chkHomogenity.Text = "Homogeneit&y";
			// 
			// chkProjectTMsAndCorpora
			// 
			this.chkProjectTMsAndCorpora.Checked = true;
			this.chkProjectTMsAndCorpora.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkProjectTMsAndCorpora.Location = new System.Drawing.Point(8, 20);
			this.chkProjectTMsAndCorpora.Name = "chkProjectTMsAndCorpora";
			this.chkProjectTMsAndCorpora.Size = new System.Drawing.Size(226, 20);
			this.chkProjectTMsAndCorpora.TabIndex = 0;
			this.chkProjectTMsAndCorpora.Text = "Project &TMs and corpora";
			this.chkProjectTMsAndCorpora.CheckedChanged += new System.EventHandler(this.chkProjectTM_CheckedChanged);
			// 
			// bAnalyze
			// 
			this.bAnalyze.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bAnalyze.Location = new System.Drawing.Point(714, 9);
			this.bAnalyze.Name = "bAnalyze";
			this.bAnalyze.Size = new System.Drawing.Size(148, 22);
			this.bAnalyze.TabIndex = 5;
			this.bAnalyze.Text = "Calc&ulate";
			this.bAnalyze.Click += new System.EventHandler(this.bAnalyze_Click);
			// 
			// bClose
			// 
			this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.Location = new System.Drawing.Point(714, 220);
			this.bClose.Name = "bClose";
			this.bClose.Size = new System.Drawing.Size(148, 22);
			this.bClose.TabIndex = 9;
			this.bClose.Text = "&Close";
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// panelBrowser
			// 
			this.panelBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelBrowser.Controls.Add(this.statisticsResultControl);
			this.panelBrowser.Location = new System.Drawing.Point(4, 276);
			this.panelBrowser.Name = "panelBrowser";
			this.panelBrowser.Size = new System.Drawing.Size(857, 383);
			this.panelBrowser.TabIndex = 11;
			// 
			// groupBoxWordCounts
			// 
			this.groupBoxWordCounts.Controls.Add(this.rbTrados);
			this.groupBoxWordCounts.Controls.Add(this.rbRentaZo);
			this.groupBoxWordCounts.Location = new System.Drawing.Point(228, 108);
			this.groupBoxWordCounts.Name = "groupBoxWordCounts";
			this.groupBoxWordCounts.Size = new System.Drawing.Size(236, 120);
			this.groupBoxWordCounts.TabIndex = 2;
			this.groupBoxWordCounts.TabStop = false;
			this.groupBoxWordCounts.Text = "Word counts";
			// 
			// rbTrados
			// 
			this.rbTrados.Location = new System.Drawing.Point(8, 44);
			this.rbTrados.Name = "rbTrados";
			this.rbTrados.Size = new System.Drawing.Size(204, 20);
			this.rbTrados.TabIndex = 1;
			this.rbTrados.Text = "TRADOS 2007-li&ke";
			// 
			// rbRentaZo
			// 
			this.rbRentaZo.Checked = true;
			this.rbRentaZo.Location = new System.Drawing.Point(8, 20);
			this.rbRentaZo.Name = "rbRentaZo";
			this.rbRentaZo.Size = new System.Drawing.Size(204, 24);
			this.rbRentaZo.TabIndex = 0;
			this.rbRentaZo.TabStop = true;
			this.rbRentaZo.Text = "memo&Q";
			// 
			// btnExport
			// 
			this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExport.Location = new System.Drawing.Point(714, 37);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(148, 22);
			this.btnExport.TabIndex = 6;
			this.btnExport.Text = "E&xport";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(714, 248);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(148, 22);
			this.btnHelp.TabIndex = 10;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// gbScope
			// 
			this.gbScope.Controls.Add(this.scopeSelectionControl1);
			this.gbScope.Controls.Add(this.chkShowResultsForEachFile);
			this.gbScope.Location = new System.Drawing.Point(4, 4);
			this.gbScope.Name = "gbScope";
			this.gbScope.Size = new System.Drawing.Size(220, 268);
			this.gbScope.TabIndex = 0;
			this.gbScope.TabStop = false;
			this.gbScope.Text = "Scope";
			// 
			// btnProjectTM
			// 
			this.btnProjectTM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnProjectTM.Location = new System.Drawing.Point(714, 93);
			this.btnProjectTM.Name = "btnProjectTM";
			this.btnProjectTM.Size = new System.Drawing.Size(148, 22);
			this.btnProjectTM.TabIndex = 7;
			this.btnProjectTM.Text = "Project TM...";
			this.btnProjectTM.UseVisualStyleBackColor = true;
			this.btnProjectTM.Click += new System.EventHandler(this.btnProjectTM_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(124, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Tag &weight";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(176, 18);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(60, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "word";
			// 
			// txtTagWordWeight
			// 
			this.txtTagWordWeight.Location = new System.Drawing.Point(136, 18);
			this.txtTagWordWeight.Name = "txtTagWordWeight";
			this.txtTagWordWeight.Size = new System.Drawing.Size(36, 20);
			this.txtTagWordWeight.TabIndex = 1;
			this.txtTagWordWeight.Text = "0.00";
			this.txtTagWordWeight.Leave += new System.EventHandler(this.txtTagWeight_Leave);
			// 
			// gbTagMashup
			// 
			this.gbTagMashup.Controls.Add(this.txtTagCharWeight);
			this.gbTagMashup.Controls.Add(this.label3);
			this.gbTagMashup.Controls.Add(this.label1);
			this.gbTagMashup.Controls.Add(this.txtTagWordWeight);
			this.gbTagMashup.Controls.Add(this.label2);
			this.gbTagMashup.Location = new System.Drawing.Point(228, 228);
			this.gbTagMashup.Name = "gbTagMashup";
			this.gbTagMashup.Size = new System.Drawing.Size(476, 44);
			this.gbTagMashup.TabIndex = 4;
			this.gbTagMashup.TabStop = false;
			this.gbTagMashup.Text = "Tags in word and character counts";
			// 
			// txtTagCharWeight
			// 
			this.txtTagCharWeight.Location = new System.Drawing.Point(240, 18);
			this.txtTagCharWeight.Name = "txtTagCharWeight";
			this.txtTagCharWeight.Size = new System.Drawing.Size(36, 20);
			this.txtTagCharWeight.TabIndex = 3;
			this.txtTagCharWeight.Text = "0.00";
			this.txtTagCharWeight.Leave += new System.EventHandler(this.txtTagWeight_Leave);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(280, 20);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "character(s)";
			// 
			// chkShowWeightedCounts
			// 
			this.chkShowWeightedCounts.Location = new System.Drawing.Point(8, 100);
			this.chkShowWeightedCounts.Name = "chkShowWeightedCounts";
			this.chkShowWeightedCounts.Size = new System.Drawing.Size(226, 20);
			this.chkShowWeightedCounts.TabIndex = 4;
			this.chkShowWeightedCounts.Text = "Show weighted counts";
			this.chkShowWeightedCounts.UseVisualStyleBackColor = true;
			this.chkShowWeightedCounts.CheckedChanged += new System.EventHandler(this.chkShowWeightedCounts_CheckedChanged);
			// 
			// scopeSelectionControl1
			// 
			this.scopeSelectionControl1.ActiveDocumentIsAvailable = true;
			this.scopeSelectionControl1.FromCursorIsAvailable = true;
			this.scopeSelectionControl1.IncludeViewsIsAvailable = true;
			this.scopeSelectionControl1.Location = new System.Drawing.Point(8, 16);
			this.scopeSelectionControl1.Name = "scopeSelectionControl1";
			this.scopeSelectionControl1.OpennedDocsIsAvailable = true;
			this.scopeSelectionControl1.ProjectIsAvailable = true;
			this.scopeSelectionControl1.SelectedDocsIsAvailable = true;
			this.scopeSelectionControl1.SelectionIsAvailable = true;
			this.scopeSelectionControl1.Size = new System.Drawing.Size(208, 144);
			this.scopeSelectionControl1.TabIndex = 0;
			this.scopeSelectionControl1.TwoColumnsMode = false;
			this.scopeSelectionControl1.ScopeChanged += new ScopeChangedDelegate(this.scopeSelectionControl1_ScopeChanged);
			// 
			// statisticsResultControl
			// 
			this.statisticsResultControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statisticsResultControl.Location = new System.Drawing.Point(0, 0);
			this.statisticsResultControl.Name = "statisticsResultControl";
			this.statisticsResultControl.Size = new System.Drawing.Size(853, 379);
			this.statisticsResultControl.TabIndex = 0;
			// 
			// StatisticsForm
			// 
			this.AcceptButton = this.bAnalyze;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(864, 662);
			this.Controls.Add(this.gbTagMashup);
			this.Controls.Add(this.btnProjectTM);
			this.Controls.Add(this.gbScope);
			this.Controls.Add(this.panelBrowser);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.groupBoxWordCounts);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.bAnalyze);
			this.Controls.Add(this.groupBoxAnalysis);
			this.Controls.Add(this.groupBoxCounts);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(880, 700);
			this.Name = "StatisticsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Statistics";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StatisticsForm_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.StatisticsForm_KeyUp);
			this.groupBoxCounts.ResumeLayout(false);
			this.groupBoxAnalysis.ResumeLayout(false);
			this.panelBrowser.ResumeLayout(false);
			this.groupBoxWordCounts.ResumeLayout(false);
			this.gbScope.ResumeLayout(false);
			this.gbTagMashup.ResumeLayout(false);
			this.gbTagMashup.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases designer components, then the base form's resources.
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}
	}
}
