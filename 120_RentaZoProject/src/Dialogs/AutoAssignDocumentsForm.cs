/*
 * Lets the user tune an automatic document assignment and previews it. Each option, radio or date
 * change copies the control state into AssignmentParams, reruns AutoAssign.Assign and refills the
 * warnings grid. Deadlines come either from three date pickers or from a calculation dialog. That
 * dialog's remembered settings are read from the server when the form is shown and written back
 * after it is confirmed. On OK, assignments of in-country review users get a review configuration
 * per role, and cancelling that choice cancels the form.
 */
using RentaZo.Controls;
using RentaZo.Controls.Remoting;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.Project.ServerProject.InCountryReview;
using RentaZo.Project.ServerProject.InCountryReview.IcrSelectWindow;
using RentaZo.TranslationEnvironment.ProjectTemplate.Online;
using RentaZo.Utils.Gui.CommonControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using static RentaZo.Project.LogicAndData.AutoAssignExtensions;

namespace RentaZo.Project.Dialogs
{
	public class AutoAssignDocumentsForm : Form
	{
		/// <summary>
		/// Null until the server load finishes or the calculation dialog returns; used only to seed
		/// that dialog when it next opens.
		/// </summary>
		private volatile ProjectDocumentAssignmentRememberedSettings rememberedCalculateDeadlineSettings = null;
		/// <summary>
		/// Set only after the calculation dialog is confirmed and never reset; while false,
		/// choosing Calculate keeps OK disabled and reopens the dialog.
		/// </summary>
		private bool hasCustomCalculateDeadliesSettings = false;
		/// <summary>
		/// Per-role deadlines copied into each run; null until the pickers or the calculation
		/// dialog fill it, and runAutoAssign needs it non-null.
		/// </summary>
		private IReadOnlyDictionary<AutoAssignRoleType, AutoAssignDeadline> deadlines;

		/// <summary>
		/// When null, remembered settings are neither loaded nor saved and the review configuration
		/// step on OK is skipped.
		/// </summary>
		public string ServerUrl { get; set; }
		public Guid ServerProjectGuid { get; set; }
		public TemplateOnlineProjectIcrSettings IcrWorkflowTemplateSettings { get; set; }
		public HashSet<Guid> IcrUserIds { get; set; }

		private readonly List<AssignmentWarningDisplay> warnings = new List<AssignmentWarningDisplay>();

		public AutoAssignDocumentsForm()
		{
			InitializeComponent();

			// In the designer only the layout is built; binding, localization and the OK state are
			// skipped.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			bsWarnings.DataSource = this.warnings;

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			validateAndUpdateControlStates();
		}

		/// <summary>
		/// Must be set before the form is shown, since every run writes options into it;
		/// Assignments holds the latest run's result.
		/// </summary>
		public AutoAssignmentParams AssignmentParams { get; set; }
		public AutoAssignmentResult Assignments { get; private set; }

		private void runAutoAssign()
		{
			this.AssignmentParams.UseWeightedWordCount = cbUseWeightedWordCounts.Checked;

			foreach (AutoAssignRoleType r in Enum.GetValues(typeof(AutoAssignRoleType)))
			{
				this.AssignmentParams.ChangeAlreadyAssigned[r] = cbChangeAlreadyAssigned.Checked;
			}

			this.AssignmentParams.Deadlines = this.deadlines.ToDictionary(a => a.Key, a => a.Value);

			this.Assignments = AutoAssign.Assign(this.AssignmentParams);

			// The list is refilled while binding is suspended, then ResetBindings(false) makes the
			// grid reload all rows without rereading the item schema.
			this.bsWarnings.SuspendBinding();
			this.warnings.Clear();
			this.warnings.AddRange(this.Assignments.GetWarningsToDisplay());
			this.bsWarnings.ResumeBinding();
			this.bsWarnings.ResetBindings(false);
		}

		/// <summary>
		/// The dialog runs modally before any await; only the final server save is awaited, after
		/// the preview is already updated.
		/// </summary>
		private async void llDeadlineCalculationOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			bool doUpdateDeadlines = false;

			using (var dlg = new DeadlineCalculationForm())
			{
				if (this.rememberedCalculateDeadlineSettings != null)
					dlg.RememberedSettings = this.rememberedCalculateDeadlineSettings;

				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					this.deadlines = dlg.Deadlines;
					doUpdateDeadlines = true;
					this.hasCustomCalculateDeadliesSettings = true;
					this.rememberedCalculateDeadlineSettings = dlg.RememberedSettings;

					// The flag is set first because checking this radio unchecks Simple, whose
					// handler would otherwise reopen this dialog; with the flag set it only reruns
					// the assignment.
					this.rbDeadlineCalculate.Checked = true;
				}
			}

			// Also runs after Cancel, when deadlines keep their previous values.
			validateAndUpdateControlStates();
			runAutoAssign();

			if (doUpdateDeadlines && ServerUrl != null)
			{
				await ServerRememberedSettingsHelper.SetAsync(
					ServerUrl,
					"RentaZo.Project.AutoAssign.DeadlineRememberedSettings",
					this.rememberedCalculateDeadlineSettings,
					this.ServerProjectGuid);
			}
		}

		/// <summary>
		/// Wired only to the Simple radio, so it fires both when Simple is checked and when
		/// choosing Calculate unchecks it. On a first switch to Calculate the dialog opens; on
		/// Cancel the old fixed deadlines are reused.
		/// </summary>
		private void rbDeadlineSimple_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbDeadlineCalculate.Checked && !this.hasCustomCalculateDeadliesSettings)
				llDeadlineCalculationOptions_LinkClicked(this, null);

			if (this.rbDeadlineSimple.Checked)
				fixedDeadlinesChanged(sender, e);
			else
				runAutoAssign();
		}

		/// <summary>
		/// Invalid only while Calculate is chosen without confirmed settings; the result drives
		/// btnOk.Enabled and guards the OK click.
		/// </summary>
		private bool validateAndUpdateControlStates()
		{
			var isValid = true;

			if (this.rbDeadlineCalculate.Checked && !this.hasCustomCalculateDeadliesSettings)
			{
				isValid = false;
			}

			this.btnOk.Enabled = isValid;

			return isValid;
		}

		private void cbChangeAlreadyAssigned_CheckedChanged(object sender, EventArgs e)
		{
			runAutoAssign();
		}

		private void cbUseWeightedWordCounts_CheckedChanged(object sender, EventArgs e)
		{
			runAutoAssign();
		}

		/// <summary>
		/// With Simple checked, each picker change that alters the value fills deadlines through
		/// fixedDeadlinesChanged before the run below. Shown at 09:00 on the 10th, the deadlines
		/// become 09:00 on the 11th, 12th and 13th.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			dtpTranslatorDeadline.Value = DateTime.Now.AddDays(1);
			dtpReviewer1Deadline.Value = DateTime.Now.AddDays(2);
			dtpReviewer2Deadline.Value = DateTime.Now.AddDays(3);

			this.runAutoAssign();

			// Not awaited; the result only changes the calculation dialog's seed.
			getProjectRememberedSettingsAsync();
		}

		private async void getProjectRememberedSettingsAsync()
		{
			if (ServerUrl == null)
				return;

			var result = await ServerRememberedSettingsHelper.GetAsync<ProjectDocumentAssignmentRememberedSettings>(
				ServerUrl,
				"RentaZo.Project.AutoAssign.DeadlineRememberedSettings",
				this.ServerProjectGuid);

			this.rememberedCalculateDeadlineSettings = result;
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Auto-assign-documents-online.html");
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if (validateAndUpdateControlStates())
			{
				DialogResult dr = DialogResult.OK;

				// The review step runs only with review users, a server, and assignments found by
				// TryGetIcrAssignments; the user set is passed as a copy.
				if (IcrUserIds != null && ServerUrl != null &&
					IcrUserAssignmentClientAssistant.TryGetIcrAssignments(IcrUserIds.ToHashSet(), this.Assignments, out AssignmentItem[] icrAssignments))
				{
					var icrProvider = RemotingObjectFactory.GetIcrConfigProvider(ServerUrl);
					// Distinct roles, e.g. roles 1, 1, 2 give 1 and 2.
					var roleIds = icrAssignments.Select(x => x.Role).GroupBy(x => x).Select(a => a.Key).ToArray();
					var icrSelector = new IcrConfigSelectViewModel(icrProvider, roleIds, ServerUrl, this.IcrWorkflowTemplateSettings);
					var icrSelectDialog = new IcrConfigSelectWindow(icrSelector);

					// A null dialog result counts as cancel.
					if (icrSelectDialog.ShowDialog() ?? false)
					{
						// roleIds are distinct, so Add meets no duplicate; 2 is only the initial
						// capacity.
						var icrRoleLookup = new Dictionary<ushort, Guid?>(2);
						foreach (var roleId in roleIds)
						{
							icrRoleLookup.Add(roleId, icrSelector.GetSelectedConfigByRole(roleId).Id);
						}

						// The roles came from these same assignments, so every lookup finds its
						// role.
						foreach(var icrAssignment in icrAssignments)
						{
							if (icrRoleLookup.TryGetValue(icrAssignment.Role, out var icrConfigId))
								icrAssignment.IcrConfigId = icrConfigId;
						}

					}
					else
					{
						dr = DialogResult.Cancel;
					}
				}

				this.DialogResult = dr;

				Close();
			}
		}

		/// <summary>
		/// Replaces all three deadlines with the picker values when simple deadlines are chosen.
		/// </summary>
		private void fixedDeadlinesChanged(object sender, EventArgs e)
		{
			// While Calculate is chosen, picker edits keep the calculated deadlines but still
			// rerun the assignment.
			if (this.rbDeadlineSimple.Checked)
				this.deadlines = new Dictionary<AutoAssignRoleType, AutoAssignDeadline>()
				{
					{ AutoAssignRoleType.Translator, AutoAssignDeadline.CreateFixed(dtpTranslatorDeadline.Value) },
					{ AutoAssignRoleType.Reviewer1, AutoAssignDeadline.CreateFixed(dtpReviewer1Deadline.Value) },
					{ AutoAssignRoleType.Reviewer2, AutoAssignDeadline.CreateFixed(dtpReviewer2Deadline.Value) }
				};

			this.runAutoAssign();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// rbDeadlineSimple is checked before its handler is attached, so construction raises none
		/// of these handlers. Changes to rbDeadlineCalculate reach the code only through Simple's
		/// event. The warnings grid binds DocumentName, TargetLang and Event with generated columns
		/// off.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.cbUseWeightedWordCounts = new System.Windows.Forms.CheckBox();
			this.cbChangeAlreadyAssigned = new System.Windows.Forms.CheckBox();
			this.lblR2Deadline = new System.Windows.Forms.Label();
			this.lblR1Deadline = new System.Windows.Forms.Label();
			this.lblTrDeadline = new System.Windows.Forms.Label();
			this.dtpReviewer2Deadline = new System.Windows.Forms.DateTimePicker();
			this.dtpReviewer1Deadline = new System.Windows.Forms.DateTimePicker();
			this.dtpTranslatorDeadline = new System.Windows.Forms.DateTimePicker();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.dgvUnchangedAssignments = new System.Windows.Forms.DataGridView();
			this.colDocument = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLanguage = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colReason = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.bsWarnings = new System.Windows.Forms.BindingSource(this.components);
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gbDeadlines = new System.Windows.Forms.GroupBox();
			this.llDeadlineCalculationOptions = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.rbDeadlineCalculate = new System.Windows.Forms.RadioButton();
			this.rbDeadlineSimple = new System.Windows.Forms.RadioButton();
			this.gbOptions.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvUnchangedAssignments)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsWarnings)).BeginInit();
			this.gbDeadlines.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbOptions
			// 
			this.gbOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.gbOptions.Controls.Add(this.cbUseWeightedWordCounts);
			this.gbOptions.Controls.Add(this.cbChangeAlreadyAssigned);
			this.gbOptions.Location = new System.Drawing.Point(8, 8);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(646, 67);
			this.gbOptions.TabIndex = 0;
			this.gbOptions.TabStop = false;
			this.gbOptions.Text = "Options";
			// 
			// cbUseWeightedWordCounts
			// 
			this.cbUseWeightedWordCounts.Location = new System.Drawing.Point(8, 42);
			this.cbUseWeightedWordCounts.Name = "cbUseWeightedWordCounts";
			this.cbUseWeightedWordCounts.Size = new System.Drawing.Size(516, 17);
			this.cbUseWeightedWordCounts.TabIndex = 1;
			this.cbUseWeightedWordCounts.Text = "Use weighted word counts to distribute documents, if available";
			this.cbUseWeightedWordCounts.UseVisualStyleBackColor = true;
			this.cbUseWeightedWordCounts.CheckedChanged += new System.EventHandler(this.cbUseWeightedWordCounts_CheckedChanged);
			// 
			// cbChangeAlreadyAssigned
			// 
			this.cbChangeAlreadyAssigned.Location = new System.Drawing.Point(8, 19);
			this.cbChangeAlreadyAssigned.Name = "cbChangeAlreadyAssigned";
			this.cbChangeAlreadyAssigned.Size = new System.Drawing.Size(516, 17);
			this.cbChangeAlreadyAssigned.TabIndex = 0;
			this.cbChangeAlreadyAssigned.Text = "Reassign already assigned documents";
			this.cbChangeAlreadyAssigned.UseVisualStyleBackColor = true;
			this.cbChangeAlreadyAssigned.CheckedChanged += new System.EventHandler(this.cbChangeAlreadyAssigned_CheckedChanged);
			// 
			// lblR2Deadline
			// 
			this.lblR2Deadline.Location = new System.Drawing.Point(20, 97);
			this.lblR2Deadline.Name = "lblR2Deadline";
			this.lblR2Deadline.Size = new System.Drawing.Size(116, 20);
			this.lblR2Deadline.TabIndex = 5;
			this.lblR2Deadline.Text = "Reviewer 2";
			// 
			// lblR1Deadline
			// 
			this.lblR1Deadline.Location = new System.Drawing.Point(20, 73);
			this.lblR1Deadline.Name = "lblR1Deadline";
			this.lblR1Deadline.Size = new System.Drawing.Size(116, 20);
			this.lblR1Deadline.TabIndex = 3;
			this.lblR1Deadline.Text = "Reviewer 1";
			// 
			// lblTrDeadline
			// 
			this.lblTrDeadline.Location = new System.Drawing.Point(20, 49);
			this.lblTrDeadline.Name = "lblTrDeadline";
			this.lblTrDeadline.Size = new System.Drawing.Size(116, 20);
			this.lblTrDeadline.TabIndex = 1;
			this.lblTrDeadline.Text = "Translator";
			// 
			// dtpReviewer2Deadline
			// 
			this.dtpReviewer2Deadline.Location = new System.Drawing.Point(142, 97);
			this.dtpReviewer2Deadline.MinDate = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
			this.dtpReviewer2Deadline.Name = "dtpReviewer2Deadline";
			this.dtpReviewer2Deadline.Size = new System.Drawing.Size(204, 20);
			this.dtpReviewer2Deadline.TabIndex = 6;
			this.dtpReviewer2Deadline.ValueChanged += new System.EventHandler(this.fixedDeadlinesChanged);
			// 
			// dtpReviewer1Deadline
			// 
			this.dtpReviewer1Deadline.Location = new System.Drawing.Point(142, 73);
			this.dtpReviewer1Deadline.MinDate = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
			this.dtpReviewer1Deadline.Name = "dtpReviewer1Deadline";
			this.dtpReviewer1Deadline.Size = new System.Drawing.Size(204, 20);
			this.dtpReviewer1Deadline.TabIndex = 4;
			this.dtpReviewer1Deadline.ValueChanged += new System.EventHandler(this.fixedDeadlinesChanged);
			// 
			// dtpTranslatorDeadline
			// 
			this.dtpTranslatorDeadline.Location = new System.Drawing.Point(142, 49);
			this.dtpTranslatorDeadline.MinDate = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
			this.dtpTranslatorDeadline.Name = "dtpTranslatorDeadline";
			this.dtpTranslatorDeadline.Size = new System.Drawing.Size(204, 20);
			this.dtpTranslatorDeadline.TabIndex = 2;
			this.dtpTranslatorDeadline.ValueChanged += new System.EventHandler(this.fixedDeadlinesChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.dgvUnchangedAssignments);
			this.groupBox2.Location = new System.Drawing.Point(8, 217);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(646, 173);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Warnings";
			// 
			// dgvUnchangedAssignments
			// 
			this.dgvUnchangedAssignments.AllowUserToAddRows = false;
			this.dgvUnchangedAssignments.AllowUserToDeleteRows = false;
			this.dgvUnchangedAssignments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvUnchangedAssignments.AutoGenerateColumns = false;
			this.dgvUnchangedAssignments.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dgvUnchangedAssignments.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvUnchangedAssignments.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvUnchangedAssignments.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dgvUnchangedAssignments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvUnchangedAssignments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colDocument,
			this.colLanguage,
			this.colReason});
			this.dgvUnchangedAssignments.DataSource = this.bsWarnings;
			this.dgvUnchangedAssignments.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
			this.dgvUnchangedAssignments.GridColor = System.Drawing.Color.Lavender;
			this.dgvUnchangedAssignments.Location = new System.Drawing.Point(8, 20);
			this.dgvUnchangedAssignments.MultiSelect = false;
			this.dgvUnchangedAssignments.Name = "dgvUnchangedAssignments";
			this.dgvUnchangedAssignments.ReadOnly = true;
			this.dgvUnchangedAssignments.RowHeadersVisible = false;
			this.dgvUnchangedAssignments.RowHeadersWidth = 4;
			this.dgvUnchangedAssignments.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvUnchangedAssignments.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvUnchangedAssignments.Size = new System.Drawing.Size(630, 145);
			this.dgvUnchangedAssignments.TabIndex = 0;
			// 
			// colDocument
			// 
			this.colDocument.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.colDocument.DataPropertyName = "DocumentName";
			this.colDocument.HeaderText = "Document";
			this.colDocument.MinimumWidth = 75;
			this.colDocument.Name = "colDocument";
			this.colDocument.ReadOnly = true;
			this.colDocument.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colDocument.Width = 81;
			// 
			// colLanguage
			// 
			this.colLanguage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.colLanguage.DataPropertyName = "TargetLang";
			this.colLanguage.FillWeight = 174.4186F;
			this.colLanguage.HeaderText = "Language";
			this.colLanguage.MinimumWidth = 75;
			this.colLanguage.Name = "colLanguage";
			this.colLanguage.ReadOnly = true;
			this.colLanguage.Width = 80;
			// 
			// colReason
			// 
			this.colReason.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colReason.DataPropertyName = "Event";
			this.colReason.FillWeight = 25.58139F;
			this.colReason.HeaderText = "Event";
			this.colReason.MinimumWidth = 200;
			this.colReason.Name = "colReason";
			this.colReason.ReadOnly = true;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnHelp.Location = new System.Drawing.Point(566, 396);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(474, 396);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Location = new System.Drawing.Point(382, 396);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(88, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewTextBoxColumn1.DataPropertyName = "Title";
			this.dataGridViewTextBoxColumn1.HeaderText = "Document";
			this.dataGridViewTextBoxColumn1.MinimumWidth = 75;
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewTextBoxColumn2.DataPropertyName = "ColumnHeader";
			this.dataGridViewTextBoxColumn2.FillWeight = 174.4186F;
			this.dataGridViewTextBoxColumn2.HeaderText = "Language";
			this.dataGridViewTextBoxColumn2.MinimumWidth = 75;
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn3.DataPropertyName = "Reason";
			this.dataGridViewTextBoxColumn3.FillWeight = 25.58139F;
			this.dataGridViewTextBoxColumn3.HeaderText = "Reason";
			this.dataGridViewTextBoxColumn3.MinimumWidth = 200;
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn4
			// 
			this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn4.DataPropertyName = "Reason";
			this.dataGridViewTextBoxColumn4.FillWeight = 25.58139F;
			this.dataGridViewTextBoxColumn4.HeaderText = "Reason";
			this.dataGridViewTextBoxColumn4.MinimumWidth = 200;
			this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
			this.dataGridViewTextBoxColumn4.ReadOnly = true;
			// 
			// gbDeadlines
			// 
			this.gbDeadlines.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.gbDeadlines.Controls.Add(this.llDeadlineCalculationOptions);
			this.gbDeadlines.Controls.Add(this.rbDeadlineCalculate);
			this.gbDeadlines.Controls.Add(this.rbDeadlineSimple);
			this.gbDeadlines.Controls.Add(this.lblTrDeadline);
			this.gbDeadlines.Controls.Add(this.dtpTranslatorDeadline);
			this.gbDeadlines.Controls.Add(this.lblR2Deadline);
			this.gbDeadlines.Controls.Add(this.dtpReviewer1Deadline);
			this.gbDeadlines.Controls.Add(this.lblR1Deadline);
			this.gbDeadlines.Controls.Add(this.dtpReviewer2Deadline);
			this.gbDeadlines.Location = new System.Drawing.Point(8, 81);
			this.gbDeadlines.Name = "gbDeadlines";
			this.gbDeadlines.Size = new System.Drawing.Size(646, 130);
			this.gbDeadlines.TabIndex = 1;
			this.gbDeadlines.TabStop = false;
			this.gbDeadlines.Text = "Deadlines";
			// 
			// llDeadlineCalculationOptions
			// 
			this.llDeadlineCalculationOptions.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.llDeadlineCalculationOptions.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llDeadlineCalculationOptions.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llDeadlineCalculationOptions.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llDeadlineCalculationOptions.Location = new System.Drawing.Point(421, 44);
			this.llDeadlineCalculationOptions.Name = "llDeadlineCalculationOptions";
			this.llDeadlineCalculationOptions.Size = new System.Drawing.Size(170, 20);
			this.llDeadlineCalculationOptions.TabIndex = 8;
			this.llDeadlineCalculationOptions.TabStop = true;
			this.llDeadlineCalculationOptions.Text = "Calculation method";
			this.llDeadlineCalculationOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llDeadlineCalculationOptions_LinkClicked);
			// 
			// rbDeadlineCalculate
			// 
			this.rbDeadlineCalculate.Location = new System.Drawing.Point(405, 19);
			this.rbDeadlineCalculate.Name = "rbDeadlineCalculate";
			this.rbDeadlineCalculate.Size = new System.Drawing.Size(186, 17);
			this.rbDeadlineCalculate.TabIndex = 7;
			this.rbDeadlineCalculate.Text = "Calculate deadlines";
			this.rbDeadlineCalculate.UseVisualStyleBackColor = true;
			// 
			// rbDeadlineSimple
			// 
			this.rbDeadlineSimple.Checked = true;
			this.rbDeadlineSimple.Location = new System.Drawing.Point(8, 19);
			this.rbDeadlineSimple.Name = "rbDeadlineSimple";
			this.rbDeadlineSimple.Size = new System.Drawing.Size(278, 17);
			this.rbDeadlineSimple.TabIndex = 0;
			this.rbDeadlineSimple.TabStop = true;
			this.rbDeadlineSimple.Text = "Simple deadlines";
			this.rbDeadlineSimple.UseVisualStyleBackColor = true;
			this.rbDeadlineSimple.CheckedChanged += new System.EventHandler(this.rbDeadlineSimple_CheckedChanged);
			// 
			// AutoAssignDocumentsForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(662, 429);
			this.Controls.Add(this.gbDeadlines);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.gbOptions);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutoAssignDocumentsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Auto-assign documents";
			this.gbOptions.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvUnchangedAssignments)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bsWarnings)).EndInit();
			this.gbDeadlines.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox gbOptions;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.DateTimePicker dtpTranslatorDeadline;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.DataGridView dgvUnchangedAssignments;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		/// <summary>
		/// Wraps the warnings list shown in dgvUnchangedAssignments.
		/// </summary>
		private System.Windows.Forms.BindingSource bsWarnings;
		private System.Windows.Forms.DateTimePicker dtpReviewer2Deadline;
		private System.Windows.Forms.DateTimePicker dtpReviewer1Deadline;
		private System.Windows.Forms.Label lblR2Deadline;
		private System.Windows.Forms.Label lblR1Deadline;
		private System.Windows.Forms.Label lblTrDeadline;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private System.Windows.Forms.CheckBox cbUseWeightedWordCounts;
		private System.Windows.Forms.CheckBox cbChangeAlreadyAssigned;
		private System.Windows.Forms.GroupBox gbDeadlines;
		private LinkLabelEx llDeadlineCalculationOptions;
		private System.Windows.Forms.RadioButton rbDeadlineCalculate;
		private System.Windows.Forms.RadioButton rbDeadlineSimple;
		private System.Windows.Forms.DataGridViewTextBoxColumn colDocument;
		private System.Windows.Forms.DataGridViewTextBoxColumn colLanguage;
		private System.Windows.Forms.DataGridViewTextBoxColumn colReason;
	}
}
