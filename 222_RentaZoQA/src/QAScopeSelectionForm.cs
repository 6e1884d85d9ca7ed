/*
 * Modal dialog that picks the scope of a QA check and, for the TM scope, a translation memory to
 * check, plus whether to go on to resolve warnings afterwards. The constructor builds the TM list,
 * Load fills the combo box from it, and choosing a TM or a filter opens a direct-edit handler with
 * a query window through initSelectedTM. UpdateLayout then enables or disables controls from the
 * scope and from whether that handler opened. After OK the caller reads Scope, tmInfo,
 * tmDirectEditHandler and proceedToResolvingAutomatically; Cancel releases the handler, OK leaves
 * it open.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.IO;
using System.Reflection;

using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Project;
using RentaZo.TranslationMemory.GUI.DirectEdit; // TMQuerySettingsDialog (136)
using RentaZo.Controls; // HelpHelper (147)
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.QA.Legacy
{
	/// <summary>
	/// Dialog for selecting the scope of the QA check.
	/// </summary>
	public class QAScopeSelectionForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// TMs offered in cbTMs, in the same order, so a combo index is also an index into this
		/// collection.
		/// </summary>
		private TMGlobalInfoCollection tms = null;

		/// <summary>
		/// Set to true if after checking QA, the user wants to resolve warnings.
		/// </summary>
		public bool proceedToResolvingAutomatically = false;

		/// <summary>
		/// DirectEdit handler.
		/// </summary>
		public ITMDirectEditHandler tmDirectEditHandler = null;

		/// <summary>
		/// The selected TM.
		/// </summary>
		public TMGlobalInfo tmInfo = null;

		/// <summary>
		/// True if user changed the selected TM.
		/// </summary>
		private bool newSelectedTM = false;

		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox cbProceedToResolving;
		private System.Windows.Forms.GroupBox groupBoxTM;
		private System.Windows.Forms.Button btnTMSelect;
		private System.Windows.Forms.ComboBox cbTMs;
		private System.Windows.Forms.Label lblTMType;
		private System.Windows.Forms.TextBox tbTMType;
		private System.Windows.Forms.Label lblTMLocation;
		private System.Windows.Forms.TextBox tbTMLocation;
		private System.Windows.Forms.Label lblTMName;
		private System.Windows.Forms.TextBox tbTMName;
		private ScopeSelectionControl scopeSelectionControl;
        private Button btnHelp;

		public QAScopeSelectionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// KeyPreview lets the form see F1 before the focused control does.
			this.KeyPreview = true;
			this.KeyDown += new KeyEventHandler(QAScopeSelectionForm_KeyDown);

            if (RentaZoApp.Instance.CurrentProject == null)
            {
                // Outside a project the whole global TM list is offered.
                this.tms = RentaZo.TranslationMemory.TranslationMemoryMgr.TmpGetGlobalList();
            }
            else
            {
                // If we are in project, list only project TMs
                this.tms = new TMGlobalInfoCollection();
                foreach (TMProjectInfo tmProjectInfo in RentaZoApp.Instance.CurrentProject.TMProjectInfos)
                {
                    this.tms.Add(tmProjectInfo.GlobalInfo);
                }
            }

			// Replaces the designer's default of checked with the stored QA setting.
			this.cbProceedToResolving.Checked = QAModule.QAConfiguration.AutoResolveAfterRunQA;

            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public RentaZo.Project.Scope Scope
		{
			get { return this.scopeSelectionControl.Scope; }
			set { this.scopeSelectionControl.Scope = value; }
		}


		/// <summary>
		/// Update controls' disposition values
		/// </summary>
		private void UpdateLayout()
		{
			// Enable or disable controls depending on other settings
			this.groupBoxTM.Enabled = this.scopeSelectionControl.Scope == RentaZo.Project.Scope.TM;
			// The TM scope forces resolving on and locks the box; setting Checked raises
			// CheckedChanged, which updates proceedToResolvingAutomatically.
			if (this.scopeSelectionControl.Scope == RentaZo.Project.Scope.TM)
			{
				this.cbProceedToResolving.Checked = true;
				this.cbProceedToResolving.Enabled = false;
			}
			else
				this.cbProceedToResolving.Enabled = true;

			// OK is disabled only when the scope is TM and the last handler setup failed, for
			// example when Init returns false for the chosen TM.
			this.bOK.Enabled = (this.scopeSelectionControl.Scope != RentaZo.Project.Scope.TM) || !this.newSelectedTM;
		}

		/// <summary>
		/// Actual TMDirectEdit settings is done here.
		/// </summary>
		private void initSelectedTM(QueryWindowSortDimension dim, QueryWindowSortOrder ord, QueryFilter filter)
		{
			// Releases the previous TM's handler before replacing it, so at most one handler is
			// open at a time.
			if(tmDirectEditHandler!=null && tmInfo!=null) 
				TMDirectEditHelper.UnInitTMDirectEditHandler(tmInfo, tmDirectEditHandler);
			
			// Needs a valid combo selection; callers reach this only after an index has been
			// chosen.
			tmInfo = tms[this.cbTMs.SelectedIndex];
			// tmInfo already points at the new TM here, even if the handler setup below fails.
			bool success = TMDirectEditHelper.InitTMDirectEditHandler(this.tmInfo, filter.RoleFilterMask, RentaZo.CoreStructures.Roles.Unknown, out tmDirectEditHandler); // roles as the built QAScopeSelectionForm (no project document)
			// The result is kept in newSelectedTM, which UpdateLayout reads to decide whether OK
			// is enabled.
			if (success)
			{
				tmDirectEditHandler.CreateQueryWindow(0x0001, dim, ord, filter, 0u);
				this.newSelectedTM = false;
			}
			else
			{
				this.newSelectedTM = true;
			}
		}

		private void btnTMSelect_Click(object sender, System.EventArgs ea)
		{
			using (TMQuerySettingsDialog dialog = new TMQuerySettingsDialog())
			{
			DialogResult res = dialog.ShowDialog();
			if (res != DialogResult.OK)
				return;
			// The sort and filter chosen in the dialog replace the defaults of Source, Ascending
			// and an empty filter.
			initSelectedTM(dialog.SortDimension, dialog.SortOrder, dialog.QueryFilter);
			}
			// Reached only when the filter dialog returned OK, because the early return skips it.
			this.UpdateLayout();
		}


		#region Eventhandlers

		/// <summary>
		/// Also called with null arguments from scopeSelectionControl_ScopeChanged; only
		/// SelectedIndex is used.
		/// </summary>
		private void cbTMs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A new TM was selected, so there could not be any direct editing handler for this TM
			initSelectedTM(QueryWindowSortDimension.Source, QueryWindowSortOrder.Ascending, new QueryFilter());

			// Refreshes the read-only Name, Type and Location boxes from the selected TM.
			this.tbTMName.Text = tms[this.cbTMs.SelectedIndex].Name;
			if (tms[this.cbTMs.SelectedIndex].TMType == TMType.Local)
				this.tbTMType.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAResourceType.Local");
			else if (tms[this.cbTMs.SelectedIndex].TMType == TMType.Offline)
				this.tbTMType.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAResourceType.Offline");
			else if (tms[this.cbTMs.SelectedIndex].TMType == TMType.Remote)
				this.tbTMType.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAResourceType.Remote");
			else
				this.tbTMType.Text = "???";
			// Local TMs show their directory, others their URL.
			if (tms[this.cbTMs.SelectedIndex].IsLocal())
				this.tbTMLocation.Text = tms[this.cbTMs.SelectedIndex].Directory;
			else
				this.tbTMLocation.Text = tms[this.cbTMs.SelectedIndex].Url;

			this.UpdateLayout();
		}

		/// <summary>
		/// Yes, you guessed it, this is called when the dialog is loading.
		/// </summary>
		private void QAScopeSelectionForm_Load(object sender, System.EventArgs e)
		{
			// Items are added and index 0 selected before the handler is wired, so loading opens
			// no direct-edit handler; that first happens when the scope changes to TM.
			foreach (TMGlobalInfo tm in this.tms)
				this.cbTMs.Items.Add(tm.Name);
			// With an empty TM list nothing is selected and SelectedIndex stays -1.
			if (cbTMs.Items.Count > 0)
				this.cbTMs.SelectedIndex = 0;

			// Wire up events
			this.cbTMs.SelectedIndexChanged += new EventHandler(cbTMs_SelectedIndexChanged);
			this.scopeSelectionControl.ScopeChanged += new ScopeChangedDelegate(scopeSelectionControl_ScopeChanged);

			this.UpdateLayout();
		}

		/// <summary>
		/// Cancel button
		/// </summary>
		private void bCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel releases any open handler; OK leaves it open for the caller.
			if(tmInfo!=null && tmDirectEditHandler!=null)
				TMDirectEditHelper.UnInitTMDirectEditHandler(tmInfo, tmDirectEditHandler);

			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// OK button
		/// </summary>
		private void bOK_Click(object sender, System.EventArgs e)
		{
			// Copies the box state, including a value forced by UpdateLayout.
			this.proceedToResolvingAutomatically = this.cbProceedToResolving.Checked;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void cbProceedToResolving_CheckedChanged(object sender, System.EventArgs e)
		{
			this.proceedToResolvingAutomatically = this.cbProceedToResolving.Checked;
		}

		private void scopeSelectionControl_ScopeChanged(RentaZo.Project.Scope scope)
		{
			// Entering the TM scope reopens the handler with default sort and filter, discarding a
			// filter set earlier; the index check skips this when no TM is listed.
			if (scope == RentaZo.Project.Scope.TM && this.cbTMs.SelectedIndex >= 0)
				cbTMs_SelectedIndexChanged(null, null);

			this.UpdateLayout();
		}

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "en_0334_runQA.html");
        }

        private void QAScopeSelectionForm_KeyDown(object sender, KeyEventArgs e)
        {
            // With KeyPreview set, F1 opens help whichever control has focus.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }
		#endregion // Eventhandlers

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is disposed here; an open direct-edit handler is not
			// released.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBoxTM = new System.Windows.Forms.GroupBox();
            this.btnTMSelect = new System.Windows.Forms.Button();
            this.cbTMs = new System.Windows.Forms.ComboBox();
            this.lblTMType = new System.Windows.Forms.Label();
            this.tbTMType = new System.Windows.Forms.TextBox();
            this.lblTMLocation = new System.Windows.Forms.Label();
            this.tbTMLocation = new System.Windows.Forms.TextBox();
            this.lblTMName = new System.Windows.Forms.Label();
            this.tbTMName = new System.Windows.Forms.TextBox();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.cbProceedToResolving = new System.Windows.Forms.CheckBox();
            this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
            this.btnHelp = new System.Windows.Forms.Button();
            this.groupBoxTM.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTM
            // 
            this.groupBoxTM.Controls.Add(this.btnTMSelect);
            this.groupBoxTM.Controls.Add(this.cbTMs);
            this.groupBoxTM.Controls.Add(this.lblTMType);
            this.groupBoxTM.Controls.Add(this.tbTMType);
            this.groupBoxTM.Controls.Add(this.lblTMLocation);
            this.groupBoxTM.Controls.Add(this.tbTMLocation);
            this.groupBoxTM.Controls.Add(this.lblTMName);
            this.groupBoxTM.Controls.Add(this.tbTMName);
            this.groupBoxTM.Enabled = false;
            this.groupBoxTM.Location = new System.Drawing.Point(8, 112);
            this.groupBoxTM.Name = "groupBoxTM";
            this.groupBoxTM.Size = new System.Drawing.Size(304, 156);
            this.groupBoxTM.TabIndex = 1;
            this.groupBoxTM.TabStop = false;
            this.groupBoxTM.Text = "Specific TM";
            // 
            // btnTMSelect
            // 
            this.btnTMSelect.Location = new System.Drawing.Point(204, 44);
            this.btnTMSelect.Name = "btnTMSelect";
            this.btnTMSelect.Size = new System.Drawing.Size(91, 23);
            this.btnTMSelect.TabIndex = 1;
            this.btnTMSelect.Text = "Set filter...";
            this.btnTMSelect.UseVisualStyleBackColor = true;
            this.btnTMSelect.Click += new System.EventHandler(this.btnTMSelect_Click);
            // 
            // cbTMs
            // 
            this.cbTMs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTMs.FormattingEnabled = true;
            this.cbTMs.Location = new System.Drawing.Point(6, 19);
            this.cbTMs.Name = "cbTMs";
            this.cbTMs.Size = new System.Drawing.Size(290, 21);
            this.cbTMs.TabIndex = 0;
            // 
            // lblTMType
            // 
            this.lblTMType.AutoSize = true;
            this.lblTMType.Location = new System.Drawing.Point(8, 128);
            this.lblTMType.Name = "lblTMType";
            this.lblTMType.Size = new System.Drawing.Size(31, 13);
            this.lblTMType.TabIndex = 6;
            this.lblTMType.Text = "Type";
            // 
            // tbTMType
            // 
            this.tbTMType.Location = new System.Drawing.Point(100, 124);
            this.tbTMType.Name = "tbTMType";
            this.tbTMType.ReadOnly = true;
            this.tbTMType.Size = new System.Drawing.Size(193, 20);
            this.tbTMType.TabIndex = 7;
            // 
            // lblTMLocation
            // 
            this.lblTMLocation.AutoSize = true;
            this.lblTMLocation.Location = new System.Drawing.Point(8, 104);
            this.lblTMLocation.Name = "lblTMLocation";
            this.lblTMLocation.Size = new System.Drawing.Size(48, 13);
            this.lblTMLocation.TabIndex = 4;
            this.lblTMLocation.Text = "Location";
            // 
            // tbTMLocation
            // 
            this.tbTMLocation.Location = new System.Drawing.Point(100, 100);
            this.tbTMLocation.Name = "tbTMLocation";
            this.tbTMLocation.ReadOnly = true;
            this.tbTMLocation.Size = new System.Drawing.Size(193, 20);
            this.tbTMLocation.TabIndex = 5;
            // 
            // lblTMName
            // 
            this.lblTMName.AutoSize = true;
            this.lblTMName.Location = new System.Drawing.Point(8, 76);
            this.lblTMName.Name = "lblTMName";
            this.lblTMName.Size = new System.Drawing.Size(35, 13);
            this.lblTMName.TabIndex = 2;
            this.lblTMName.Text = "Name";
            // 
            // tbTMName
            // 
            this.tbTMName.Location = new System.Drawing.Point(100, 76);
            this.tbTMName.Name = "tbTMName";
            this.tbTMName.ReadOnly = true;
            this.tbTMName.Size = new System.Drawing.Size(193, 20);
            this.tbTMName.TabIndex = 3;
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.ImeMode = System.Windows.Forms.ImeMode.On;
            this.bOK.Location = new System.Drawing.Point(408, 196);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(84, 22);
            this.bOK.TabIndex = 3;
            this.bOK.Text = "&OK";
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.bCancel.Location = new System.Drawing.Point(408, 222);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(84, 22);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "&Cancel";
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // cbProceedToResolving
            // 
            this.cbProceedToResolving.Checked = true;
            this.cbProceedToResolving.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbProceedToResolving.Location = new System.Drawing.Point(320, 116);
            this.cbProceedToResolving.Name = "cbProceedToResolving";
            this.cbProceedToResolving.Size = new System.Drawing.Size(172, 64);
            this.cbProceedToResolving.TabIndex = 2;
            this.cbProceedToResolving.Text = "Proceed to resolve warnings after QA";
            this.cbProceedToResolving.UseVisualStyleBackColor = true;
            this.cbProceedToResolving.CheckedChanged += new System.EventHandler(this.cbProceedToResolving_CheckedChanged);
            // 
            // scopeSelectionControl
            // 
            this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl.FromCursorIsAvailable = true;
            this.scopeSelectionControl.Location = new System.Drawing.Point(8, 4);
            this.scopeSelectionControl.Name = "scopeSelectionControl";
            this.scopeSelectionControl.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl.ProjectIsAvailable = true;
            this.scopeSelectionControl.Scope = RentaZo.Project.Scope.ActiveDocument;
            this.scopeSelectionControl.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl.SelectionIsAvailable = true;
            this.scopeSelectionControl.Size = new System.Drawing.Size(488, 104);
            this.scopeSelectionControl.TabIndex = 0;
            // this.scopeSelectionControl.TmAvailable = true; (the built ScopeSelectionControl offers no TM scope: the TM box stays off)
            this.scopeSelectionControl.TwoColumnsMode = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(408, 248);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(84, 22);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // QAScopeSelectionForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(499, 276);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.groupBoxTM);
            this.Controls.Add(this.scopeSelectionControl);
            this.Controls.Add(this.cbProceedToResolving);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QAScopeSelectionForm";
            this.ShowInTaskbar = false;
            this.Text = "Run QA";
            this.Load += new System.EventHandler(this.QAScopeSelectionForm_Load);
            this.groupBoxTM.ResumeLayout(false);
            this.groupBoxTM.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}

}
