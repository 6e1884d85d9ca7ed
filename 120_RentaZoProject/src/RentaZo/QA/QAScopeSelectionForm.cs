/*
 * A modal dialog where the user picks what QA should check: a document scope from the embedded
 * scope control, or one translation memory chosen in a grid. The constructor fills the TM list and
 * works out whether a view of inconsistent translations may be created. It also proposes a default
 * HTML report path. Selecting a TM opens a direct-edit handler with a query window, and the
 * handler stays open while TM mode is active. It is released on Cancel, on a non-OK close, or when
 * documents mode is chosen again; after OK it is left open and exposed through TMDirectEditHandler
 * and TMInfo. Change handlers call updateUI to recompute enabled states and copy the report
 * controls into ReportConfig.
 */
using System;
using System.Windows.Forms;

using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;

using RentaZo.Project;
using RentaZo.TranslationMemory.Common;

using RentaZo.Translation;

using RentaZo.TranslationMemory;
using RentaZo.Application;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using System.Collections.Generic;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using RentaZo.Project.LogicAndData;

namespace RentaZo.QA
{
	public class QAScopeSelectionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.CheckBox cbProceedToResolving;
		private ScopeSelectionControl scopeSelectionControl;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.RadioButton rbDocuments;
		private System.Windows.Forms.Panel pnlScope;
		private System.Windows.Forms.RadioButton rbCheckTM;
		private System.Windows.Forms.DataGridView dgvTMs;
		private LinkLabelEx lnkSetFilter;
		private System.Windows.Forms.BindingSource tmBindingSource;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Handler opened on the selected TM, or null when no TM is open or its initialization
        /// returned false. It is set together with tmInfo in initSelectedTM and cleared together in
        /// uninitTMHandler.
        /// </summary>
        private ITMDirectEditHandler tmDirectEditHandler = null;
        private TMGlobalInfo tmInfo = null;

		/// <summary>
		/// Grid rows, built once in the constructor and bound to the grid in OnLoad.
		/// </summary>
		private List<TMBinderItem> tms = new List<TMBinderItem>();
		private bool activeTransDocIsView;
		/// <summary>
		/// True for a project whose server connect info marks it as a server document project; in
		/// that case getIsCreateViewEnabled always returns false.
		/// </summary>
		private bool isLiveDocsProject;
		private DataGridViewTextBoxColumn colTMName;
		private DataGridViewImageColumn colTMLocationIcon;
		private DataGridViewTextBoxColumn colTMLocation;
		private System.Windows.Forms.CheckBox cbIncludeLockedRows;
		private System.Windows.Forms.CheckBox cbCreateView;
        private CheckBox cbExportQAToLocation;
        private TextBox tbSaveLocation;
        private Button btnBrowse;
        private CheckBox cbSeparatePerTranslator;
        /// <summary>
        /// Kept in step with the export checkbox, the per-translator checkbox and the path text box
        /// through their change handlers.
        /// </summary>
        private QAReportConfig reportConfig = new QAReportConfig();

		public QAScopeSelectionForm()
		{
            InitializeComponent();

			// With no project open, every registered TM except TMX ones is offered; otherwise only
			// the project's own non-TMX TMs are listed.
			if (ClientApplication.Instance.CurrentProjectDocument == null)
			{
				foreach (TMGlobalInfo tmInfo in TMFunctions.Registry.GetAllInfos())
				{
					if (tmInfo.TMType == TMType.Tmx) continue; // quick fix: dont QA TMX files

					tms.Add(new TMBinderItem(tmInfo));
				}
			}
			else
			{
				foreach (TMProjectInfo info in ClientApplication.Instance.CurrentProjectDocument.TMProjectInfos)
				{
					if (info.GlobalInfo.TMType == TMType.Tmx) continue; // quick fix: dont QA TMX files

					tms.Add(new TMBinderItem(info.GlobalInfo));
				}

                //The QAConfigInfos need to be refreshed to contain the modified TM/TB info first
				ClientApplication.Instance.CurrentProjectDocument.RefreshQAConfigs(false);

            }

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			ProjectDocument ppdoc = ClientApplication.Instance.CurrentProjectDocument;
			isLiveDocsProject = ppdoc != null && ppdoc.ProjectInfo.ServerProjectConnectInfo != null && ppdoc.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject;

			TranslationDocument tdoc = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
			activeTransDocIsView = tdoc != null && tdoc.DocumentInfo.IsView;

			// This must run after both flags above are set, because getIsCreateViewEnabled
			// receives them as arguments.
			updateCreateViewUIState();			
			// Built from LastUsedQAReportFolder, the project name and the current minute, e.g.
			// "Demo" at 14:05 on a given day gives "<folder>\Demo_QA_yyyy-MM-dd_14-05.html". With
			// no project open the name part is left empty.
			tbSaveLocation.Text = UserApplicationData.Instance.LastUsedQAReportFolder + @"\" + (ppdoc != null ? ppdoc.Name : "") + "_QA_" +
				DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + ".html";

            // Subscribed last, so setting up the initial state does not trigger
            // scopeSelectionControl_ScopeChanged and reset the radio buttons.
            scopeSelectionControl.ScopeChanged += new ScopeChangedDelegate(scopeSelectionControl_ScopeChanged);
        }

		public Scope Scope
		{
			get 
			{
                // In TM mode the value is always Scope.TM, whatever the scope control currently
                // shows.
                if (rbDocuments.Checked)
                    return scopeSelectionControl.Scope;
                else
                    return Scope.TM; 
			}
			set
			{
                // A non-TM value is pushed into the scope control and selects documents mode. Once
                // OnLoad has attached the radio handlers, choosing TM with no grid row selected
                // falls back to documents mode in rb_CheckedChanged.
                if (value != Scope.TM)
                {
                    scopeSelectionControl.Scope = value;
                    rbDocuments.Checked = true;
                }
                else
					rbCheckTM.Checked = true;
				
                updateUI();
			}
		}

        /// <summary>
        /// Should a automatic document consistency resolving happen after QA watnds to resolve its results
        /// </summary>
		public bool ProceedToResolving
		{
			get { return this.cbProceedToResolving.Checked; }
        }

        public QAReportConfig ReportConfig
        {
            get { return reportConfig; }
        }

        //Only for project documents view of inconsistent translations, not for QA on a TM since view should be always created then
        public bool CreateView
		{
			// Reads Enabled as well as Checked. updateCreateViewUIState also clears the box
			// whenever it disables it.
			get { return cbCreateView.Enabled && cbCreateView.Checked; }
		}

		public bool IncludeLockedRows
		{
			get { return cbIncludeLockedRows.Checked; }
        }

        public ITMDirectEditHandler TMDirectEditHandler
        {
            get { return tmDirectEditHandler; }
        }

        public TMGlobalInfo TMInfo
        {
            get { return tmInfo; }
        }

        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// The grid handlers are attached after the data source is set, so selection changes
			// raised while binding do not reach dgvTMs_SelectionChanged.
			tmBindingSource.DataSource = tms;

			this.cbProceedToResolving.Checked = UserApplicationData.Instance.AutoResolveAfterRunQA;

			this.dgvTMs.SelectionChanged += new EventHandler(dgvTMs_SelectionChanged);			
			this.rbCheckTM.CheckedChanged += new EventHandler(rb_CheckedChanged);
			this.rbDocuments.CheckedChanged += new EventHandler(rb_CheckedChanged);

            this.cbIncludeLockedRows.Checked = UserApplicationData.Instance.IncludeLockedRowsinQA;
		}

		private void updateUI()
		{
            this.tbSaveLocation.Enabled = this.cbExportQAToLocation.Checked;
            this.btnBrowse.Enabled = this.cbExportQAToLocation.Checked;

			// TM mode with no open handler disables OK, for example when InitTMDirectEditHandler
			// returned false.
			if (rbCheckTM.Checked  && tmDirectEditHandler == null)
			{
				this.bOK.Enabled = false;
			}
			else
			{
				this.bOK.Enabled = true;
            }

            if(this.cbExportQAToLocation.Checked) //Only when exporting everything will be exported
            {
                // Separate reports per translator are offered only for document QA while
                // exporting; outside export mode the box is disabled but keeps its checked state.
                this.cbSeparatePerTranslator.Enabled = !rbCheckTM.Checked;

                if (rbCheckTM.Checked)
                {
                    this.cbSeparatePerTranslator.Checked = false; //Separating per translator wouldnt make sense since we check TM
                }
            }
            else
            {
                this.cbSeparatePerTranslator.Enabled = false;
            }

			// The filter link needs TM mode and a selected row; lnkSetFilter_LinkClicked relies on
			// this when it reads SelectedRows[0].
			this.lnkSetFilter.Enabled = rbCheckTM.Checked && dgvTMs.SelectedRows.Count > 0;

			updateCreateViewUIState();
		}

        private void updateReportConfig()
        {
            // bOK_Click may rewrite the path text. That raises TextChanged, which runs this method
            // again, so ReportConfig ends up with the final path including the ".html" suffix.
            this.reportConfig.GenerateReport = this.cbExportQAToLocation.Checked;
            this.reportConfig.SeparateReportsPerTranslator = this.cbSeparatePerTranslator.Checked;
            this.reportConfig.ReportPath = tbSaveLocation.Text;
        }

        /// <summary>
        /// create view consistency is disabled when the scope has only one doc or TM, and in some other cases
        /// </summary>
        private void updateCreateViewUIState()
        {
			cbCreateView.Enabled = getIsCreateViewEnabled(this.Scope, this.isLiveDocsProject, this.activeTransDocIsView);

            if (!this.cbCreateView.Enabled)
                this.cbCreateView.Checked = false;
        }

        private void uninitTMHandler()
		{
			// Releases only when both fields are set and then nulls them, so repeated calls do
			// nothing.
			if (tmDirectEditHandler != null && tmInfo != null)
			{
				TMDirectEditHelper.UnInitTMDirectEditHandler(tmInfo, tmDirectEditHandler);

				tmInfo = null;
				tmDirectEditHandler = null;
			}
		}

        private void initSelectedTM(QueryWindowSortDimension dim, QueryWindowSortOrder ord, QueryFilter filter)
		{
			// Any previously opened TM is released first, so at most one handler is open at a
			// time.
			uninitTMHandler();

			// MultiSelect is off, so the first selected row is the only one. Callers make sure a
			// row is selected.
			TMGlobalInfo tmInfo = (dgvTMs.SelectedRows[0].DataBoundItem as TMBinderItem).Info;

			ITMDirectEditHandler dHandler = null;

			try
			{
				// direct edit
                Roles invalidationRoleMask = Roles.Unknown;
				if (ClientApplication.Instance.CurrentProjectDocument != null)
				{
					ProjectDocument document = ClientApplication.Instance.CurrentProjectDocument;
					
					invalidationRoleMask = document.RoleForConfirm;
				}

                // If this returns false, both fields stay null after the release above, and
                // updateUI then disables OK.
                if (TMDirectEditHelper.InitTMDirectEditHandler(tmInfo, filter.RoleFilterMask, invalidationRoleMask, out dHandler))
                {
                    dHandler.CreateQueryWindow(1, dim, ord, filter, 0u);

                    this.tmInfo = tmInfo;
                    this.tmDirectEditHandler = dHandler;
                }
            }
			catch (Exception)
			{
                // On an exception the partly set-up handler is released and the exception is
                // rethrown; dHandler may still be null if the init call itself threw.
                TMDirectEditHelper.UnInitTMDirectEditHandler(tmInfo, dHandler);

				throw;
			}
		}

		private void bCancel_Click(object sender, System.EventArgs e)
		{
			// release the resources
			uninitTMHandler();

			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// This also covers closing through Escape (CancelButton) or the window's close box.
			// After OK, the open handler is left for the caller to use and release.
			base.OnFormClosed(e);

			// release the resources when the dialog is left without OK
			if (this.DialogResult != DialogResult.OK)
				uninitTMHandler();
		}

		private void bOK_Click(object sender, System.EventArgs e)
		{
            if(this.tbSaveLocation.Text.Equals(""))
            {
                // Rebuilds the default name pattern used in the constructor. With no project, the
                // null-conditional yields null and the name part becomes empty.
                this.tbSaveLocation.Text = UserApplicationData.Instance.LastUsedQAReportFolder + @"\" + ClientApplication.Instance.CurrentProjectDocument?.Name + "_QA_" +
                DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + ".html";
            }

            // The check is case-sensitive, so "C:\Reports\run" becomes "C:\Reports\run.html" and
            // "run.HTML" becomes "run.HTML.html".
            if(!this.tbSaveLocation.Text.EndsWith(".html"))
            {
                this.tbSaveLocation.Text = this.tbSaveLocation.Text + ".html"; //add extenstion
            }
            UserApplicationData.Instance.AutoResolveAfterRunQA = this.cbProceedToResolving.Checked;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

		/// <summary>
		/// Attached to both radio buttons, so it runs on each check change. Falling back to
		/// documents mode unchecks rbCheckTM, which raises this handler again and takes the release
		/// branch.
		/// </summary>
		private void rb_CheckedChanged(object sender, EventArgs e)
		{
			if (rbCheckTM.Checked)
			{	
				if (dgvTMs.SelectedRows.Count == 0)
					rbDocuments.Checked = true;
				else
					initSelectedTM(QueryWindowSortDimension.EntryId, QueryWindowSortOrder.Ascending, new QueryFilter());
			}
			else
			{
				uninitTMHandler(); // the other radio button is checked now...
			}

			updateUI();
		}

		private void dgvTMs_SelectionChanged(object sender, EventArgs e)
		{
			if (dgvTMs.SelectedRows.Count > 0)
			{
				// If TM mode was not already active, this raises rb_CheckedChanged, which opens
				// the TM; the call below then releases that handler and opens a fresh one with
				// default sorting and an empty filter.
				rbCheckTM.Checked = true;

				initSelectedTM(QueryWindowSortDimension.EntryId, QueryWindowSortOrder.Ascending, new QueryFilter());

				updateUI();
			}
		}

		/// <summary>
		/// The checks run in order. A live-docs project disables the option, and so does the
		/// FromCursor scope. OpennedDocuments, Selection and Project enable it unless the active
		/// document is a view. Any other scope enables it only outside TM mode; for example,
		/// Scope.TM coming from the Scope getter ends up returning false.
		/// </summary>
		public bool getIsCreateViewEnabled(Scope selectedScope, bool isLiveDocsProject, bool activeTransDocIsView)
		{
			if (isLiveDocsProject) return false;

			if (selectedScope == Scope.FromCursor) return false;

			switch (selectedScope)
			{
				case Scope.OpennedDocuments:
				case Scope.Selection:
				case Scope.Project:
					return !activeTransDocIsView;
			}

			return !rbCheckTM.Checked;
		}

		private void scopeSelectionControl_ScopeChanged(Scope scope)
		{
			// Any change made in the scope control switches back to documents mode and releases an
			// open TM.
			this.rbDocuments.Checked = true;
			uninitTMHandler();

			updateUI();
		}

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            HelpHelper.ShowHelp("Run-QA.html");
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // KeyPreview is set in InitializeComponent, so F1 reaches the form even when a child
            // control has focus.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

		private void lnkSetFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ProjectDocument doc = ClientApplication.Instance.CurrentProjectDocument;
			// Without a project, the metadata defaults are null and the scheme array is empty.
			TMEntryMetadata metaDefaultProps = doc != null ? doc.TMMetaDefaultProps : null;
			GeneralMetaValues generalMetaDefaults = doc != null ? new GeneralMetaValues(doc.ProjectInfo.CoreInfo.ProjectID, doc.ProjectInfo.CoreInfo.ClientID, doc.ProjectInfo.CoreInfo.Subject, doc.ProjectInfo.CoreInfo.Domain) : null;
			// The array is sized by the project's TM count, so every project TM gets one slot,
			// filled in the loop below.
			TMMetaScheme[] tmMetaSchemes = new TMMetaScheme[doc != null ? doc.TMProjectInfos.Count : 0];

			int i = 0;
			if (doc != null)
			{
				foreach (TMProjectInfo tm in doc.TMProjectInfos)
				{
					TMMetaScheme scheme = TMFunctions.GetMetaScheme(tm.GlobalInfo);
					tmMetaSchemes[i] = scheme;

					i++;
				}
			}

            using (TMQuerySettingsDialog dlg = new TMQuerySettingsDialog(metaDefaultProps, generalMetaDefaults, tmMetaSchemes))
			{
                TMGlobalInfo tmInfo = (dgvTMs.SelectedRows[0].DataBoundItem as TMBinderItem).Info;
                dlg.ShowCustomFilterLink = true;

				DialogResult dr = dlg.ShowDialog();
				// On cancel, the currently open handler and its query window stay as they are.
				if (dr != DialogResult.OK)
					return;

				// Reopens the selected TM with the sort order and filter chosen in the dialog,
				// replacing the previous query window.
				initSelectedTM(dlg.SortDimension, dlg.SortOrder, dlg.QueryFilter);
            }

			updateUI();
        }

        /// <summary>
        /// Wired in the designer, so it runs in addition to rb_CheckedChanged, which is attached in
        /// OnLoad.
        /// </summary>
        private void rbDocuments_CheckedChanged(object sender, EventArgs e)
        {
            updateCreateViewUIState();
        }

        private void cbExportQAToLocation_CheckedChanged(object sender, EventArgs e)
        {
            updateUI();
            updateReportConfig();
        }

        private void cbSeparatePerTranslator_CheckedChanged(object sender, EventArgs e)
        {
            updateReportConfig();
        }

        private void tbSaveLocation_TextChanged(object sender, EventArgs e)
        {
            updateReportConfig();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                // Splits the path at backslashes: the last piece becomes the file name and the
                // rest is rejoined with a trailing backslash. For example,
                // "C:\Reports\Demo_QA.html" gives the folder "C:\Reports\" and the name
                // "Demo_QA.html"; a path without a backslash gives an empty folder.
                string[] path = this.tbSaveLocation.Text.Split('\\');
                string text = path.GetValue(path.Length - 1).ToString();
                string filePath = "";

                for (int i = 0; i < path.Length - 1; i++)
                {
                    filePath = filePath + path.GetValue(i).ToString() + "\\";
                }

                dlg.InitialDirectory = filePath;
                dlg.FileName = text;
                dlg.AddExtension = true;
                dlg.DefaultExt = ".html";
                dlg.OverwritePrompt = true;
                // The filter string comes from a localized format string filled with the two
                // pattern fragments.
                dlg.Filter = string.Format(Common.RentaZoResourceManager.Instance.GetString("Common.HTMLFileType"), " (*.html)|*.html|", "|*.*");

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    this.tbSaveLocation.Text = dlg.FileName;
                    // Remembers the folder part before the last backslash, for example
                    // "C:\Reports", which the constructor uses for the next default path.
                    UserApplicationData.Instance.LastUsedQAReportFolder = this.tbSaveLocation.Text.Substring(0, this.tbSaveLocation.Text.LastIndexOf('\\')); //save user's previous choice
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this sets OK and Cancel as the accept and cancel buttons with preset
        /// DialogResult values, and turns on KeyPreview for the F1 handling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.cbProceedToResolving = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.rbDocuments = new System.Windows.Forms.RadioButton();
            this.pnlScope = new System.Windows.Forms.Panel();
            this.cbIncludeLockedRows = new System.Windows.Forms.CheckBox();
            this.rbCheckTM = new System.Windows.Forms.RadioButton();
            this.dgvTMs = new System.Windows.Forms.DataGridView();
            this.colTMName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTMLocationIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.colTMLocation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tmBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.lnkSetFilter = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.cbCreateView = new System.Windows.Forms.CheckBox();
            this.cbExportQAToLocation = new System.Windows.Forms.CheckBox();
            this.tbSaveLocation = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.cbSeparatePerTranslator = new System.Windows.Forms.CheckBox();
            this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
            this.pnlScope.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTMs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tmBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(245, 424);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(88, 23);
            this.bOK.TabIndex = 11;
            this.bOK.Text = "&OK";
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(339, 424);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(88, 23);
            this.bCancel.TabIndex = 12;
            this.bCancel.Text = "&Cancel";
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // cbProceedToResolving
            // 
            this.cbProceedToResolving.Checked = true;
            this.cbProceedToResolving.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbProceedToResolving.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbProceedToResolving.Location = new System.Drawing.Point(12, 296);
            this.cbProceedToResolving.Name = "cbProceedToResolving";
            this.cbProceedToResolving.Size = new System.Drawing.Size(512, 20);
            this.cbProceedToResolving.TabIndex = 5;
            this.cbProceedToResolving.Text = "Proceed to &resolve warnings after QA";
            this.cbProceedToResolving.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(433, 424);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 13;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // rbDocuments
            // 
            this.rbDocuments.Checked = true;
            this.rbDocuments.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbDocuments.Location = new System.Drawing.Point(12, 8);
            this.rbDocuments.Name = "rbDocuments";
            this.rbDocuments.Size = new System.Drawing.Size(512, 24);
            this.rbDocuments.TabIndex = 0;
            this.rbDocuments.TabStop = true;
            this.rbDocuments.Text = "Check &documents";
            this.rbDocuments.UseVisualStyleBackColor = true;
            this.rbDocuments.CheckedChanged += new System.EventHandler(this.rbDocuments_CheckedChanged);
            // 
            // pnlScope
            // 
            this.pnlScope.BackColor = System.Drawing.Color.White;
            this.pnlScope.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlScope.Controls.Add(this.cbIncludeLockedRows);
            this.pnlScope.Controls.Add(this.scopeSelectionControl);
            this.pnlScope.Location = new System.Drawing.Point(28, 36);
            this.pnlScope.Name = "pnlScope";
            this.pnlScope.Padding = new System.Windows.Forms.Padding(6, 4, 4, 4);
            this.pnlScope.Size = new System.Drawing.Size(496, 92);
            this.pnlScope.TabIndex = 1;
            // 
            // cbIncludeLockedRows
            // 
            this.cbIncludeLockedRows.AutoSize = true;
            this.cbIncludeLockedRows.Location = new System.Drawing.Point(246, 66);
            this.cbIncludeLockedRows.Name = "cbIncludeLockedRows";
            this.cbIncludeLockedRows.Size = new System.Drawing.Size(144, 17);
            this.cbIncludeLockedRows.TabIndex = 54;
            this.cbIncludeLockedRows.Text = "Include locked segments";
            this.cbIncludeLockedRows.UseVisualStyleBackColor = true;
            // 
            // rbCheckTM
            // 
            this.rbCheckTM.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbCheckTM.Location = new System.Drawing.Point(12, 136);
            this.rbCheckTM.Name = "rbCheckTM";
            this.rbCheckTM.Size = new System.Drawing.Size(512, 24);
            this.rbCheckTM.TabIndex = 2;
            this.rbCheckTM.Text = "Check &translation memory";
            this.rbCheckTM.UseVisualStyleBackColor = true;
            // 
            // dgvTMs
            // 
            this.dgvTMs.AllowUserToAddRows = false;
            this.dgvTMs.AllowUserToDeleteRows = false;
            this.dgvTMs.AllowUserToResizeRows = false;
            this.dgvTMs.AutoGenerateColumns = false;
            this.dgvTMs.BackgroundColor = System.Drawing.Color.White;
            this.dgvTMs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvTMs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvTMs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTMName,
            this.colTMLocationIcon,
            this.colTMLocation});
            this.dgvTMs.DataSource = this.tmBindingSource;
            this.dgvTMs.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvTMs.GridColor = System.Drawing.Color.Lavender;
            this.dgvTMs.Location = new System.Drawing.Point(28, 164);
            this.dgvTMs.MultiSelect = false;
            this.dgvTMs.Name = "dgvTMs";
            this.dgvTMs.ReadOnly = true;
            this.dgvTMs.RowHeadersVisible = false;
            this.dgvTMs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTMs.ShowCellErrors = false;
            this.dgvTMs.ShowEditingIcon = false;
            this.dgvTMs.ShowRowErrors = false;
            this.dgvTMs.Size = new System.Drawing.Size(496, 100);
            this.dgvTMs.TabIndex = 3;
            // 
            // colTMName
            // 
            this.colTMName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colTMName.DataPropertyName = "TMName";
            this.colTMName.FillWeight = 130.6358F;
            this.colTMName.HeaderText = "Name";
            this.colTMName.Name = "colTMName";
            this.colTMName.ReadOnly = true;
            // 
            // colTMLocationIcon
            // 
            this.colTMLocationIcon.DataPropertyName = "TMLocationIcon";
            this.colTMLocationIcon.HeaderText = "";
            this.colTMLocationIcon.Name = "colTMLocationIcon";
            this.colTMLocationIcon.ReadOnly = true;
            this.colTMLocationIcon.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colTMLocationIcon.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colTMLocationIcon.Width = 24;
            // 
            // colTMLocation
            // 
            this.colTMLocation.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colTMLocation.DataPropertyName = "TMLocation";
            this.colTMLocation.FillWeight = 69.36416F;
            this.colTMLocation.HeaderText = "Location";
            this.colTMLocation.Name = "colTMLocation";
            this.colTMLocation.ReadOnly = true;
            // 
            // tmBindingSource
            // 
            this.tmBindingSource.DataMember = "RentaZo.QA.TMBinderItem";

            // 
            // lnkSetFilter
            // 
            this.lnkSetFilter.BackColor = System.Drawing.Color.Transparent;
            this.lnkSetFilter.Enabled = false;
            this.lnkSetFilter.Location = new System.Drawing.Point(28, 268);
            this.lnkSetFilter.Name = "lnkSetFilter";
            this.lnkSetFilter.Size = new System.Drawing.Size(252, 18);
            this.lnkSetFilter.TabIndex = 4;
            this.lnkSetFilter.TabStop = true;
            this.lnkSetFilter.Text = "Set filter...";
            this.lnkSetFilter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSetFilter_LinkClicked);
            // 
            // cbCreateView
            // 
            this.cbCreateView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbCreateView.Location = new System.Drawing.Point(12, 322);
            this.cbCreateView.Name = "cbCreateView";
            this.cbCreateView.Size = new System.Drawing.Size(512, 20);
            this.cbCreateView.TabIndex = 6;
            this.cbCreateView.Text = "Create view of inconsistent translations";
            this.cbCreateView.UseVisualStyleBackColor = true;
            // 
            // cbExportQAToLocation
            // 
            this.cbExportQAToLocation.AutoSize = true;
            this.cbExportQAToLocation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.cbExportQAToLocation.Location = new System.Drawing.Point(12, 349);
            this.cbExportQAToLocation.Name = "cbExportQAToLocation";
            this.cbExportQAToLocation.Size = new System.Drawing.Size(208, 17);
            this.cbExportQAToLocation.TabIndex = 7;
            this.cbExportQAToLocation.Text = "Export QA report to this location";
            this.cbExportQAToLocation.UseVisualStyleBackColor = true;
            this.cbExportQAToLocation.CheckedChanged += new System.EventHandler(this.cbExportQAToLocation_CheckedChanged);
            // 
            // tbSaveLocation
            // 
            this.tbSaveLocation.Location = new System.Drawing.Point(28, 372);
            this.tbSaveLocation.Name = "tbSaveLocation";
            this.tbSaveLocation.Size = new System.Drawing.Size(305, 20);
            this.tbSaveLocation.TabIndex = 8;
            this.tbSaveLocation.TextChanged += new System.EventHandler(this.tbSaveLocation_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(339, 370);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(88, 23);
            this.btnBrowse.TabIndex = 9;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // cbSeparatePerTranslator
            // 
            this.cbSeparatePerTranslator.AutoSize = true;
            this.cbSeparatePerTranslator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.cbSeparatePerTranslator.Location = new System.Drawing.Point(28, 399);
            this.cbSeparatePerTranslator.Name = "cbSeparatePerTranslator";
            this.cbSeparatePerTranslator.Size = new System.Drawing.Size(199, 17);
            this.cbSeparatePerTranslator.TabIndex = 10;
            this.cbSeparatePerTranslator.Text = "Separate reports per translator";
            this.cbSeparatePerTranslator.UseVisualStyleBackColor = true;
            this.cbSeparatePerTranslator.CheckedChanged += new System.EventHandler(this.cbSeparatePerTranslator_CheckedChanged);
            // 
            // scopeSelectionControl
            // 
            this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scopeSelectionControl.FromCursorIsAvailable = true;
            this.scopeSelectionControl.IncludeViewsIsAvailable = true;
            this.scopeSelectionControl.Location = new System.Drawing.Point(6, 4);
            this.scopeSelectionControl.Name = "scopeSelectionControl";
            this.scopeSelectionControl.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl.ProjectIsAvailable = true;
            this.scopeSelectionControl.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl.SelectionIsAvailable = true;
            this.scopeSelectionControl.Size = new System.Drawing.Size(482, 80);
            this.scopeSelectionControl.TabIndex = 0;
            this.scopeSelectionControl.TwoColumnsMode = true;
            // 
            // QAScopeSelectionForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(531, 459);
            this.Controls.Add(this.cbSeparatePerTranslator);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.tbSaveLocation);
            this.Controls.Add(this.cbExportQAToLocation);
            this.Controls.Add(this.cbCreateView);
            this.Controls.Add(this.lnkSetFilter);
            this.Controls.Add(this.dgvTMs);
            this.Controls.Add(this.rbCheckTM);
            this.Controls.Add(this.pnlScope);
            this.Controls.Add(this.rbDocuments);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cbProceedToResolving);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QAScopeSelectionForm";
            this.ShowInTaskbar = false;
            this.Text = "Run QA";
            this.pnlScope.ResumeLayout(false);
            this.pnlScope.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTMs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tmBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
            this.KeyPreview = true;

        }
	}
}
