/*
 * A Windows Forms control that edits a POConfig for the PO converter on three tabs: general
 * checkboxes, status-mapping grids for import and export, and plural-form settings. A private
 * POConfig, internalViewState, is the working copy. The checkbox and combo handlers write into it
 * and raise OnChanged, while the four grids are bound through BindingSources directly to its
 * lists. The ViewState property copies data in and out, so callers never hold the working copy.
 * Setting ViewState rebinds the grids, pushes the values into the controls and then calls
 * ResetChanged. The constructor must run InitializeComponent before it localizes the texts and
 * fills the combo items and grid data sources.
 */
using System;
using Bridarix.Utils.GUI;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using Bridarix.Utils;

namespace RentaZo.DocConverters.POFilter.UI
{
	/// <summary>
	/// Config control for the PO file document converter.
	/// </summary>
	[Control(typeof(POConfig))]
	public class POConfigControl : ParagraphBasedConfigControlBase
	{
		#region Designer stuff

		/// <summary>
		/// Owns the four BindingSources, which are created with this container, and is disposed in
		/// Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.CheckBox cbImportExportTranslatorComments;
		private System.Windows.Forms.CheckBox cbNormalizeWhitespace;
		private System.Windows.Forms.CheckBox cbSegmentUntranslatedContent;
		private System.Windows.Forms.CheckBox cbMapStatusesOnImport;
		private System.Windows.Forms.CheckBox cbMapStatusesOnExport;
		private System.Windows.Forms.CheckBox cbAssignIndividualIDs;
		/// <summary>
		/// Holds three localized items, and its SelectedIndex (0 to 2, or -1 for none) is stored
		/// directly as PluralityCount.
		/// </summary>
		private System.Windows.Forms.ComboBox cmbPluralityCount;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbGeneratePluralEntries;
		private System.Windows.Forms.CheckBox cbImportMsgctxtAsContextID;
		/// <summary>
		/// Edits PORentaZoStateMapping. It starts disabled in the designer and is enabled only
		/// while cbMapStatusesOnImport is checked.
		/// </summary>
		private System.Windows.Forms.DataGridView dgvImportMapping;
		private System.Windows.Forms.BindingSource bsPORentaZoState;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn pOStateDataGridViewTextBoxColumn;
		/// <summary>
		/// A combo column whose items are built by reflection in the constructor, so each row's
		/// RentaZoState holds a TranslationStates field name.
		/// </summary>
		private System.Windows.Forms.DataGridViewComboBoxColumn columnRentaZoState;
		/// <summary>
		/// Edits memoQPOStateMapping with a fixed set of rows (no adding or deleting) and is
		/// enabled only while cbMapStatusesOnExport is checked.
		/// </summary>
		private System.Windows.Forms.DataGridView dgvExportMapping;
		private System.Windows.Forms.BindingSource bsMemoQPOState;
		private System.Windows.Forms.CheckBox cbImportObsoleteEntries;
		private System.Windows.Forms.GroupBox gbPluralForms;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox Segmentation;
		private System.Windows.Forms.CheckBox cbChangeObsolete;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.GroupBox groupBox5;
		/// <summary>
		/// Shows PluralFormulas. Changing the plurality combo moves the current cell into this
		/// grid's Expression column.
		/// </summary>
		private System.Windows.Forms.DataGridView dgvExpressions;
		private System.Windows.Forms.BindingSource bsFormulas;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.BindingSource bsPluralityComment;
		/// <summary>
		/// The one grid here that lets users add rows. Each new row gets its plurality index from
		/// DefaultValuesNeeded.
		/// </summary>
		private System.Windows.Forms.DataGridView dgvPluralityComments;
		private System.Windows.Forms.DataGridViewTextBoxColumn pluralFormDataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn pluralFormDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn rentaZoStateDataGridViewTextBoxColumn;
		/// <summary>
		/// Its only items, fuzzy and non-fuzzy, are added in the constructor, so these are the only
		/// PO states the export grid offers.
		/// </summary>
		private System.Windows.Forms.DataGridViewComboBoxColumn columnPOState;

		#endregion

		/// <summary>
		/// The working copy that every handler edits. The grids bind to its lists, so grid edits
		/// change those lists in place rather than through a property setter.
		/// </summary>
		POConfig internalViewState = new POConfig();

		/// <summary>
		/// Initializes a new instance of the <see cref="POConfigControl"/> class.
		/// </summary>
		public POConfigControl()
		{
			InitializeComponent();

			//localizer needs to run AFTER initializeComponent, because InitializeComponent loads the 
			//default resources, so if this is called before,
			//they end up overriding the localized resources.
			if (RentaZo.Common.DesignHelper.IsDesigning()) return;
			// At design time the method has already returned above, so in the designer the combo
			// stays empty and the grids keep their type-only data sources.
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Item order defines the stored value: items 0, 1 and 2 become PluralityCount 0, 1 and
			// 2, so these three Add calls must stay in this order.
			cmbPluralityCount.Items.Add(RentaZoResourceManager.Instance.GetString("POFilter.POConfigControl.PluralityCount.Zero"));
			cmbPluralityCount.Items.Add(RentaZoResourceManager.Instance.GetString("POFilter.POConfigControl.PluralityCount.One"));
			cmbPluralityCount.Items.Add(RentaZoResourceManager.Instance.GetString("POFilter.POConfigControl.PluralityCount.Two"));

			// Collects every public static ushort field of TranslationStates as a combo item.
			// GetFields without flags returns public fields only, constants included. A field
			// named X is labelled from resource key "POFilter.TranslationStates.X".
			List<RentaZoStates> rentaZoStates = new List<RentaZoStates>();
			foreach (FieldInfo curField in typeof(TranslationStates).GetFields())
			{
				if (curField.IsStatic && curField.FieldType == typeof(ushort))
				{
					rentaZoStates.Add(new RentaZoStates()
					{
						UglyName = curField.Name,
						PrettyName = RentaZoResourceManager.Instance.GetString("POFilter.TranslationStates." + curField.Name)
					});
				}
			}
			// With UglyName as ValueMember, the grid cell stores the field name string, and
			// PrettyName is only what the user sees.
			columnRentaZoState.DataSource = rentaZoStates;
			columnRentaZoState.DisplayMember = "PrettyName";
			columnRentaZoState.ValueMember = "UglyName";

			(dgvImportMapping.DataSource as BindingSource).DataSource = internalViewState.PORentaZoStateMapping;
			columnPOState.Items.Add("fuzzy");
			columnPOState.Items.Add("non-fuzzy");
			(dgvExportMapping.DataSource as BindingSource).DataSource = internalViewState.memoQPOStateMapping;

			(dgvExpressions.DataSource as BindingSource).DataSource = internalViewState.PluralFormulas;

			(dgvPluralityComments.DataSource as BindingSource).DataSource = internalViewState.PluralityComments;

			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Clears any change flag raised while the controls and data sources were being set up,
			// so a new control starts unchanged.
			ResetChanged();
		}

		/// <summary>
		/// Item type for columnRentaZoState that pairs a TranslationStates field name with its
		/// localized label.
		/// </summary>
		internal class RentaZoStates
		{
			public string UglyName { get; set; }
			public string PrettyName { get; set; }
		}

		/// <summary>
		/// Gets or sets the state of the view as an object. Each control must be associated
		/// with a converter, and when the settings change in the control's UI, the control
		/// must create an immutable object that contains the converter configuration data.
		/// </summary>
		public override ParagraphBasedConverterConfigBase ViewState
		{
			get
			{
				// Returns a new POConfig filled by CopyData, so the object handed out is a
				// different instance from internalViewState.
				var toSave = new POConfig();
				toSave.CopyData(internalViewState);
				return toSave;
			}
			set
			{
				if (internalViewState == null) throw new ArgumentException();

				// Replaces the working copy with a new instance, so the grids must be rebound
				// next, because their BindingSources still point at the previous object's lists.
				internalViewState = new POConfig();
				internalViewState.CopyData(value as POConfig);

				// Order matters here. UpdateUIState triggers the CheckedChanged and
				// SelectedIndexChanged handlers, some of which raise OnChanged. ResetChanged runs
				// last to clear those flags, so a freshly loaded config reads as unchanged.
				UpdateDataSources();
				UpdateUIState();
				ResetChanged();
			}
		}
		private void UpdateDataSources()
		{
			(dgvImportMapping.DataSource as BindingSource).DataSource = internalViewState.PORentaZoStateMapping;
			(dgvExportMapping.DataSource as BindingSource).DataSource = internalViewState.memoQPOStateMapping;
			(dgvExpressions.DataSource as BindingSource).DataSource = internalViewState.PluralFormulas;
			(dgvPluralityComments.DataSource as BindingSource).DataSource = internalViewState.PluralityComments;
		}

		/// <summary>
		/// Pushes each working-copy value into its control. The handlers that fire as a result find
		/// equal values and mostly skip OnChanged, while the two status handlers still update the
		/// grids' Enabled state.
		/// </summary>
		private void UpdateUIState()
		{
			cbSegmentUntranslatedContent.Checked = internalViewState.SegmentUntraslatedContent;
			cbNormalizeWhitespace.Checked = internalViewState.NormalizeWhitespace;
			cbImportMsgctxtAsContextID.Checked = internalViewState.UseMsgctxtAsContextID;
			cbImportExportTranslatorComments.Checked = internalViewState.ImportExportTraslatorComments;

			cbImportObsoleteEntries.Checked = internalViewState.ImportObsoleteEntries;
			cbChangeObsolete.Checked = internalViewState.ChangeObsolete;

			cbMapStatusesOnImport.Checked = internalViewState.MapGettextStatusesOnImport;
			cbMapStatusesOnExport.Checked = internalViewState.MapRentaZoStatusesOnExport;
			cbGeneratePluralEntries.Checked = internalViewState.GeneratePluralEntries;
			cbAssignIndividualIDs.Checked = internalViewState.AssignIndividualIDsToPluralForms;
			// Must be between -1 and 2 to match the three items, because ComboBox throws
			// ArgumentOutOfRangeException for any other index.
			cmbPluralityCount.SelectedIndex = internalViewState.PluralityCount;
		}

		/// <summary>
		/// Forwards the event to OnChanged without touching internalViewState.
		/// </summary>
		private void ConfigurationChanged(object sender, EventArgs e)
		{
			OnChanged(sender, e);
		}

		/// <summary>
		/// Handles the CheckedChanged event of the cbSegmentUntranslatedContent control.
		/// </summary>
		private void cbSegmentUntranslatedContent_CheckedChanged(object sender, EventArgs e)
		{
			// This handler and the similar ones below compare first, so that a programmatic
			// Checked assignment from UpdateUIState is not reported as a user change.
			if (internalViewState.SegmentUntraslatedContent != cbSegmentUntranslatedContent.Checked)
			{
				internalViewState.SegmentUntraslatedContent = cbSegmentUntranslatedContent.Checked;
				OnChanged(sender, e);
			}
		}

		/// <summary>
		/// Handles the CheckedChanged event of the cbNormalizeWhitespace control.
		/// </summary>
		private void cbNormalizeWhitespace_CheckedChanged(object sender, EventArgs e)
		{
			if (internalViewState.NormalizeWhitespace != cbNormalizeWhitespace.Checked)
			{
				internalViewState.NormalizeWhitespace = cbNormalizeWhitespace.Checked;
				OnChanged(sender, e);
			}
		}

		/// <summary>
		/// Handles the CheckedChanged event of the cbImportExportTranslatorComments control.
		/// </summary>
		private void cbImportExportTranslatorComments_CheckedChanged(object sender, EventArgs e)
		{
			if (internalViewState.ImportExportTraslatorComments != cbImportExportTranslatorComments.Checked)
			{
				internalViewState.ImportExportTraslatorComments = cbImportExportTranslatorComments.Checked;
				OnChanged(sender, e);
			}
		}

		/// <summary>
		/// Handles the CheckedChanged event of the cbMapStatusesOnImport control.
		/// </summary>
		private void cbMapStatusesOnImport_CheckedChanged(object sender, EventArgs e)
		{
			if (internalViewState.MapGettextStatusesOnImport != cbMapStatusesOnImport.Checked)
			{
				internalViewState.MapGettextStatusesOnImport = cbMapStatusesOnImport.Checked;
				OnChanged(sender, e);
			}
			// Runs whether or not the value changed, so loading a config through UpdateUIState
			// also enables or disables the import grid.
			dgvImportMapping.Enabled = internalViewState.MapGettextStatusesOnImport;
		}

		/// <summary>
		/// Handles the CheckedChanged event of the cbMapStatusesOnExport control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cbMapStatusesOnExport_CheckedChanged(object sender, EventArgs e)
		{
			if (internalViewState.MapRentaZoStatusesOnExport != cbMapStatusesOnExport.Checked)
			{
				internalViewState.MapRentaZoStatusesOnExport = cbMapStatusesOnExport.Checked;
				OnChanged(sender, e);
			}
			// Same as on import: the export grid's Enabled state follows the flag even when no
			// change is reported.
			dgvExportMapping.Enabled = internalViewState.MapRentaZoStatusesOnExport;
		}

		private void cbGeneratePluralEntries_CheckedChanged(object sender, EventArgs e)
		{
			if (internalViewState.GeneratePluralEntries != cbGeneratePluralEntries.Checked)
			{
				internalViewState.GeneratePluralEntries = cbGeneratePluralEntries.Checked;
				OnChanged(sender, e);
			}
		}

		private void cbAssignIndividualIDs_CheckedChanged(object sender, EventArgs e)
		{
			if (internalViewState.AssignIndividualIDsToPluralForms != cbAssignIndividualIDs.Checked)
			{
				internalViewState.AssignIndividualIDsToPluralForms = cbAssignIndividualIDs.Checked;
				OnChanged(sender, e);
			}
		}

		private void cbImportMsgctxtAsContextID_CheckedChanged(object sender, EventArgs e)
		{
			if (internalViewState.UseMsgctxtAsContextID != cbImportMsgctxtAsContextID.Checked)
			{
				internalViewState.UseMsgctxtAsContextID = cbImportMsgctxtAsContextID.Checked;
				OnChanged(sender, e);
			}
		}

		private void cmbPluralityCount_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedIndex is stored as is, so -1 (no selection) becomes PluralityCount -1.
			if (internalViewState.PluralityCount != cmbPluralityCount.SelectedIndex)
			{
				internalViewState.PluralityCount = cmbPluralityCount.SelectedIndex;
				OnChanged(sender, e);
			}

			// Focus shifts if content set to empty while there are relevant values for other pluals
			if (cmbPluralityCount.SelectedIndex >= 0 && dgvExpressions.Rows.Count > cmbPluralityCount.SelectedIndex)
			{
				// Column 1 is the Expression column. For example, choosing index 2 with at least
				// three formula rows makes the third row's expression current. The guard above
				// skips -1 and any index past the last row.
				this.dgvExpressions.CurrentCell = dgvExpressions[1, cmbPluralityCount.SelectedIndex];
				dgvExpressions.CurrentCell.Selected = true;
			}
		}

		private void cbImportObsoleteEntries_CheckedChanged(object sender, EventArgs e)
		{
			// Unlike the other checkboxes, this handler and the next assign and raise OnChanged
			// without comparing. Loading a config therefore raises OnChanged here whenever the box
			// flips, and the ViewState setter's ResetChanged then clears it.
			internalViewState.ImportObsoleteEntries = cbImportObsoleteEntries.Checked;
			OnChanged(sender, e);
		}

		private void cbChangeObsolete_CheckedChanged(object sender, EventArgs e)
		{
			internalViewState.ChangeObsolete = cbChangeObsolete.Checked;
			OnChanged(sender, e);
		}

		private void dgvImportMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			(dgvImportMapping.DataSource as BindingSource).DataSource = internalViewState.PORentaZoStateMapping;
			// A RowIndex of -1 means a header cell, so only changes in data rows are reported.
			if (e.RowIndex > -1)
			{
				OnChanged(sender, e);
			}
		}

		private void dgvExportMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			(dgvExportMapping.DataSource as BindingSource).DataSource = internalViewState.memoQPOStateMapping;
			if (e.RowIndex > -1)
			{
				OnChanged(sender, e);
			}
		}

		private void dgvExpressions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			(dgvExpressions.DataSource as BindingSource).DataSource = internalViewState.PluralFormulas;
			if (e.RowIndex > -1)
			{
				OnChanged(sender, e);
			}
		}

		/// <summary>
		/// All four grid handlers follow the same pattern: re-point the BindingSource at the
		/// working copy's list, then report row-level edits.
		/// </summary>
		private void dgvPluralityComments_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			(dgvPluralityComments.DataSource as BindingSource).DataSource = internalViewState.PluralityComments;
			if (e.RowIndex > -1)
			{
				OnChanged(sender, e);
			}
		}

		private void dgvPluralityComments_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
		{
			// Fills the read-only plurality index cell with the new row's position. For example,
			// with rows 0 to 2 present, the added row gets 3.
			e.Row.Cells[0].Value = e.Row.Index;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit Dispose, not during
			// finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.cbChangeObsolete = new System.Windows.Forms.CheckBox();
			this.cbImportObsoleteEntries = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbImportExportTranslatorComments = new System.Windows.Forms.CheckBox();
			this.cbImportMsgctxtAsContextID = new System.Windows.Forms.CheckBox();
			this.Segmentation = new System.Windows.Forms.GroupBox();
			this.cbNormalizeWhitespace = new System.Windows.Forms.CheckBox();
			this.cbSegmentUntranslatedContent = new System.Windows.Forms.CheckBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.cbMapStatusesOnExport = new System.Windows.Forms.CheckBox();
			this.dgvExportMapping = new System.Windows.Forms.DataGridView();
			this.rentaZoStateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnPOState = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.bsMemoQPOState = new System.Windows.Forms.BindingSource(this.components);
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.cbMapStatusesOnImport = new System.Windows.Forms.CheckBox();
			this.dgvImportMapping = new System.Windows.Forms.DataGridView();
			this.pOStateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnRentaZoState = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.bsPORentaZoState = new System.Windows.Forms.BindingSource(this.components);
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.dgvPluralityComments = new System.Windows.Forms.DataGridView();
			this.pluralFormDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.descriptionDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.bsPluralityComment = new System.Windows.Forms.BindingSource(this.components);
			this.cbAssignIndividualIDs = new System.Windows.Forms.CheckBox();
			this.gbPluralForms = new System.Windows.Forms.GroupBox();
			this.dgvExpressions = new System.Windows.Forms.DataGridView();
			this.pluralFormDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.bsFormulas = new System.Windows.Forms.BindingSource(this.components);
			this.cbGeneratePluralEntries = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.cmbPluralityCount = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.Segmentation.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvExportMapping)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsMemoQPOState)).BeginInit();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvImportMapping)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsPORentaZoState)).BeginInit();
			this.tabPage3.SuspendLayout();
			this.groupBox7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvPluralityComments)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsPluralityComment)).BeginInit();
			this.gbPluralForms.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvExpressions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsFormulas)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(504, 548);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox4);
			this.tabPage1.Controls.Add(this.groupBox2);
			this.tabPage1.Controls.Add(this.Segmentation);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(496, 522);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "General";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox4.Controls.Add(this.cbChangeObsolete);
			this.groupBox4.Controls.Add(this.cbImportObsoleteEntries);
			this.groupBox4.Location = new System.Drawing.Point(4, 156);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(488, 68);
			this.groupBox4.TabIndex = 2;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Obsolete entries";
			// 
			// cbChangeObsolete
			// 
			this.cbChangeObsolete.Location = new System.Drawing.Point(8, 44);
			this.cbChangeObsolete.Name = "cbChangeObsolete";
			this.cbChangeObsolete.Size = new System.Drawing.Size(472, 20);
			this.cbChangeObsolete.TabIndex = 1;
			this.cbChangeObsolete.Text = "Export change&d obsolete entries as non-obsolete";
			this.cbChangeObsolete.UseVisualStyleBackColor = true;
			this.cbChangeObsolete.CheckedChanged += new System.EventHandler(this.cbChangeObsolete_CheckedChanged);
			// 
			// cbImportObsoleteEntries
			// 
			this.cbImportObsoleteEntries.Location = new System.Drawing.Point(8, 20);
			this.cbImportObsoleteEntries.Name = "cbImportObsoleteEntries";
			this.cbImportObsoleteEntries.Size = new System.Drawing.Size(472, 20);
			this.cbImportObsoleteEntries.TabIndex = 0;
			this.cbImportObsoleteEntries.Text = "Import o&bsolete entries";
			this.cbImportObsoleteEntries.UseVisualStyleBackColor = true;
			this.cbImportObsoleteEntries.CheckedChanged += new System.EventHandler(this.cbImportObsoleteEntries_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.cbImportExportTranslatorComments);
			this.groupBox2.Controls.Add(this.cbImportMsgctxtAsContextID);
			this.groupBox2.Location = new System.Drawing.Point(4, 80);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(488, 68);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Comment and context";
			// 
			// cbImportExportTranslatorComments
			// 
			this.cbImportExportTranslatorComments.Location = new System.Drawing.Point(8, 44);
			this.cbImportExportTranslatorComments.Name = "cbImportExportTranslatorComments";
			this.cbImportExportTranslatorComments.Size = new System.Drawing.Size(472, 20);
			this.cbImportExportTranslatorComments.TabIndex = 1;
			this.cbImportExportTranslatorComments.Text = "Import/&export translator comments";
			this.cbImportExportTranslatorComments.UseVisualStyleBackColor = true;
			this.cbImportExportTranslatorComments.CheckedChanged += new System.EventHandler(this.cbImportExportTranslatorComments_CheckedChanged);
			// 
			// cbImportMsgctxtAsContextID
			// 
			this.cbImportMsgctxtAsContextID.Checked = true;
			this.cbImportMsgctxtAsContextID.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbImportMsgctxtAsContextID.Location = new System.Drawing.Point(8, 20);
			this.cbImportMsgctxtAsContextID.Name = "cbImportMsgctxtAsContextID";
			this.cbImportMsgctxtAsContextID.Size = new System.Drawing.Size(472, 20);
			this.cbImportMsgctxtAsContextID.TabIndex = 0;
			this.cbImportMsgctxtAsContextID.Text = "I&mport \"msgctxt\" as context ID";
			this.cbImportMsgctxtAsContextID.UseVisualStyleBackColor = true;
			this.cbImportMsgctxtAsContextID.CheckedChanged += new System.EventHandler(this.cbImportMsgctxtAsContextID_CheckedChanged);
			// 
			// Segmentation
			// 
			this.Segmentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Segmentation.Controls.Add(this.cbNormalizeWhitespace);
			this.Segmentation.Controls.Add(this.cbSegmentUntranslatedContent);
			this.Segmentation.Location = new System.Drawing.Point(4, 4);
			this.Segmentation.Name = "Segmentation";
			this.Segmentation.Size = new System.Drawing.Size(488, 68);
			this.Segmentation.TabIndex = 0;
			this.Segmentation.TabStop = false;
			this.Segmentation.Text = "Segmentation and whitespace";
			// 
			// cbNormalizeWhitespace
			// 
			this.cbNormalizeWhitespace.Location = new System.Drawing.Point(8, 44);
			this.cbNormalizeWhitespace.Name = "cbNormalizeWhitespace";
			this.cbNormalizeWhitespace.Size = new System.Drawing.Size(472, 20);
			this.cbNormalizeWhitespace.TabIndex = 1;
			this.cbNormalizeWhitespace.Text = "Normalize &whitespace by default";
			this.cbNormalizeWhitespace.UseVisualStyleBackColor = true;
			this.cbNormalizeWhitespace.CheckedChanged += new System.EventHandler(this.cbNormalizeWhitespace_CheckedChanged);
			// 
			// cbSegmentUntranslatedContent
			// 
			this.cbSegmentUntranslatedContent.Location = new System.Drawing.Point(8, 20);
			this.cbSegmentUntranslatedContent.Name = "cbSegmentUntranslatedContent";
			this.cbSegmentUntranslatedContent.Size = new System.Drawing.Size(472, 20);
			this.cbSegmentUntranslatedContent.TabIndex = 0;
			this.cbSegmentUntranslatedContent.Text = "&Segment untranslated content";
			this.cbSegmentUntranslatedContent.UseVisualStyleBackColor = true;
			this.cbSegmentUntranslatedContent.CheckedChanged += new System.EventHandler(this.cbSegmentUntranslatedContent_CheckedChanged);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.groupBox6);
			this.tabPage2.Controls.Add(this.groupBox5);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(496, 522);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Status mapping";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// groupBox6
			// 
			this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox6.Controls.Add(this.cbMapStatusesOnExport);
			this.groupBox6.Controls.Add(this.dgvExportMapping);
			this.groupBox6.Location = new System.Drawing.Point(4, 192);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(488, 324);
			this.groupBox6.TabIndex = 1;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Status mapping on export";
			// 
			// cbMapStatusesOnExport
			// 
			this.cbMapStatusesOnExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbMapStatusesOnExport.Location = new System.Drawing.Point(8, 20);
			this.cbMapStatusesOnExport.Name = "cbMapStatusesOnExport";
			this.cbMapStatusesOnExport.Size = new System.Drawing.Size(472, 22);
			this.cbMapStatusesOnExport.TabIndex = 0;
			this.cbMapStatusesOnExport.Text = "Map m&emoQ statuses on export";
			this.cbMapStatusesOnExport.UseVisualStyleBackColor = true;
			this.cbMapStatusesOnExport.CheckedChanged += new System.EventHandler(this.cbMapStatusesOnExport_CheckedChanged);
			// 
			// dgvExportMapping
			// 
			this.dgvExportMapping.AllowUserToAddRows = false;
			this.dgvExportMapping.AllowUserToDeleteRows = false;
			this.dgvExportMapping.AllowUserToResizeColumns = false;
			this.dgvExportMapping.AllowUserToResizeRows = false;
			this.dgvExportMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvExportMapping.AutoGenerateColumns = false;
			this.dgvExportMapping.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvExportMapping.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvExportMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvExportMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.rentaZoStateDataGridViewTextBoxColumn,
            this.columnPOState});
			this.dgvExportMapping.DataSource = this.bsMemoQPOState;
			this.dgvExportMapping.Enabled = false;
			this.dgvExportMapping.GridColor = System.Drawing.Color.Lavender;
			this.dgvExportMapping.Location = new System.Drawing.Point(8, 44);
			this.dgvExportMapping.Name = "dgvExportMapping";
			this.dgvExportMapping.RowHeadersVisible = false;
			this.dgvExportMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvExportMapping.Size = new System.Drawing.Size(472, 272);
			this.dgvExportMapping.TabIndex = 1;
			this.dgvExportMapping.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExportMapping_CellValueChanged);
			// 
			// rentaZoStateDataGridViewTextBoxColumn
			// 
			this.rentaZoStateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.rentaZoStateDataGridViewTextBoxColumn.DataPropertyName = "RentaZoStatePrettyName";
			this.rentaZoStateDataGridViewTextBoxColumn.HeaderText = "rentaZo segment status";
			this.rentaZoStateDataGridViewTextBoxColumn.Name = "rentaZoStateDataGridViewTextBoxColumn";
			this.rentaZoStateDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// columnPOState
			// 
			this.columnPOState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.columnPOState.DataPropertyName = "POState";
			this.columnPOState.HeaderText = "PO state";
			this.columnPOState.Name = "columnPOState";
			this.columnPOState.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.columnPOState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// bsMemoQPOState
			// 
			this.bsMemoQPOState.DataSource = typeof(RentaZo.DocConverters.POFilter.POStateRentaZoStateMapping);
			// 
			// groupBox5
			// 
			this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox5.Controls.Add(this.cbMapStatusesOnImport);
			this.groupBox5.Controls.Add(this.dgvImportMapping);
			this.groupBox5.Location = new System.Drawing.Point(4, 4);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(488, 180);
			this.groupBox5.TabIndex = 0;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Status mapping on import";
			// 
			// cbMapStatusesOnImport
			// 
			this.cbMapStatusesOnImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbMapStatusesOnImport.Location = new System.Drawing.Point(8, 20);
			this.cbMapStatusesOnImport.Name = "cbMapStatusesOnImport";
			this.cbMapStatusesOnImport.Size = new System.Drawing.Size(472, 22);
			this.cbMapStatusesOnImport.TabIndex = 0;
			this.cbMapStatusesOnImport.Text = "&Map gettext statuses on import";
			this.cbMapStatusesOnImport.UseVisualStyleBackColor = true;
			this.cbMapStatusesOnImport.CheckedChanged += new System.EventHandler(this.cbMapStatusesOnImport_CheckedChanged);
			// 
			// dgvImportMapping
			// 
			this.dgvImportMapping.AllowUserToAddRows = false;
			this.dgvImportMapping.AllowUserToDeleteRows = false;
			this.dgvImportMapping.AllowUserToResizeColumns = false;
			this.dgvImportMapping.AllowUserToResizeRows = false;
			this.dgvImportMapping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvImportMapping.AutoGenerateColumns = false;
			this.dgvImportMapping.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvImportMapping.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvImportMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvImportMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.pOStateDataGridViewTextBoxColumn,
            this.columnRentaZoState});
			this.dgvImportMapping.DataSource = this.bsPORentaZoState;
			this.dgvImportMapping.Enabled = false;
			this.dgvImportMapping.GridColor = System.Drawing.Color.Lavender;
			this.dgvImportMapping.Location = new System.Drawing.Point(8, 44);
			this.dgvImportMapping.Name = "dgvImportMapping";
			this.dgvImportMapping.RowHeadersVisible = false;
			this.dgvImportMapping.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvImportMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvImportMapping.Size = new System.Drawing.Size(472, 128);
			this.dgvImportMapping.TabIndex = 1;
			this.dgvImportMapping.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvImportMapping_CellValueChanged);
			// 
			// pOStateDataGridViewTextBoxColumn
			// 
			this.pOStateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.pOStateDataGridViewTextBoxColumn.DataPropertyName = "POState";
			this.pOStateDataGridViewTextBoxColumn.HeaderText = "PO state";
			this.pOStateDataGridViewTextBoxColumn.Name = "pOStateDataGridViewTextBoxColumn";
			// 
			// columnRentaZoState
			// 
			this.columnRentaZoState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.columnRentaZoState.DataPropertyName = "RentaZoState";
			this.columnRentaZoState.HeaderText = "rentaZo segment status";
			this.columnRentaZoState.Name = "columnRentaZoState";
			// 
			// bsPORentaZoState
			// 
			this.bsPORentaZoState.DataSource = typeof(RentaZo.DocConverters.POFilter.POStateRentaZoStateMapping);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.groupBox7);
			this.tabPage3.Controls.Add(this.gbPluralForms);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(496, 522);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Plural forms";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// groupBox7
			// 
			this.groupBox7.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox7.Controls.Add(this.dgvPluralityComments);
			this.groupBox7.Controls.Add(this.cbAssignIndividualIDs);
			this.groupBox7.Location = new System.Drawing.Point(4, 276);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(488, 240);
			this.groupBox7.TabIndex = 1;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Comments for plural forms";
			// 
			// dgvPluralityComments
			// 
			this.dgvPluralityComments.AllowUserToDeleteRows = false;
			this.dgvPluralityComments.AllowUserToResizeColumns = false;
			this.dgvPluralityComments.AllowUserToResizeRows = false;
			this.dgvPluralityComments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvPluralityComments.AutoGenerateColumns = false;
			this.dgvPluralityComments.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvPluralityComments.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvPluralityComments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvPluralityComments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.pluralFormDataGridViewTextBoxColumn1,
            this.descriptionDataGridViewTextBoxColumn1});
			this.dgvPluralityComments.DataSource = this.bsPluralityComment;
			this.dgvPluralityComments.GridColor = System.Drawing.Color.Lavender;
			this.dgvPluralityComments.Location = new System.Drawing.Point(8, 48);
			this.dgvPluralityComments.Name = "dgvPluralityComments";
			this.dgvPluralityComments.RowHeadersVisible = false;
			this.dgvPluralityComments.Size = new System.Drawing.Size(472, 184);
			this.dgvPluralityComments.TabIndex = 1;
			this.dgvPluralityComments.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPluralityComments_CellValueChanged);
			this.dgvPluralityComments.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgvPluralityComments_DefaultValuesNeeded);
			// 
			// pluralFormDataGridViewTextBoxColumn1
			// 
			this.pluralFormDataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.pluralFormDataGridViewTextBoxColumn1.DataPropertyName = "PluralForm";
			this.pluralFormDataGridViewTextBoxColumn1.HeaderText = "Plurality index";
			this.pluralFormDataGridViewTextBoxColumn1.Name = "pluralFormDataGridViewTextBoxColumn1";
			this.pluralFormDataGridViewTextBoxColumn1.ReadOnly = true;
			this.pluralFormDataGridViewTextBoxColumn1.Width = 96;
			// 
			// descriptionDataGridViewTextBoxColumn1
			// 
			this.descriptionDataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.descriptionDataGridViewTextBoxColumn1.DataPropertyName = "Description";
			this.descriptionDataGridViewTextBoxColumn1.HeaderText = "Comment";
			this.descriptionDataGridViewTextBoxColumn1.Name = "descriptionDataGridViewTextBoxColumn1";
			// 
			// bsPluralityComment
			// 
			this.bsPluralityComment.DataSource = typeof(RentaZo.DocConverters.POFilter.PluralFormDescription);
			// 
			// cbAssignIndividualIDs
			// 
			this.cbAssignIndividualIDs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbAssignIndividualIDs.Location = new System.Drawing.Point(8, 20);
			this.cbAssignIndividualIDs.Name = "cbAssignIndividualIDs";
			this.cbAssignIndividualIDs.Size = new System.Drawing.Size(472, 24);
			this.cbAssignIndividualIDs.TabIndex = 0;
			this.cbAssignIndividualIDs.Text = "A&ssign individual IDs to plural forms";
			this.cbAssignIndividualIDs.UseVisualStyleBackColor = true;
			this.cbAssignIndividualIDs.CheckedChanged += new System.EventHandler(this.cbAssignIndividualIDs_CheckedChanged);
			// 
			// gbPluralForms
			// 
			this.gbPluralForms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbPluralForms.Controls.Add(this.dgvExpressions);
			this.gbPluralForms.Controls.Add(this.cbGeneratePluralEntries);
			this.gbPluralForms.Controls.Add(this.label8);
			this.gbPluralForms.Controls.Add(this.cmbPluralityCount);
			this.gbPluralForms.Controls.Add(this.label1);
			this.gbPluralForms.Location = new System.Drawing.Point(4, 4);
			this.gbPluralForms.Name = "gbPluralForms";
			this.gbPluralForms.Size = new System.Drawing.Size(488, 264);
			this.gbPluralForms.TabIndex = 0;
			this.gbPluralForms.TabStop = false;
			this.gbPluralForms.Text = "Plural forms";
			// 
			// dgvExpressions
			// 
			this.dgvExpressions.AllowUserToAddRows = false;
			this.dgvExpressions.AllowUserToDeleteRows = false;
			this.dgvExpressions.AllowUserToResizeColumns = false;
			this.dgvExpressions.AllowUserToResizeRows = false;
			this.dgvExpressions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvExpressions.AutoGenerateColumns = false;
			this.dgvExpressions.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvExpressions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvExpressions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvExpressions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.pluralFormDataGridViewTextBoxColumn,
            this.descriptionDataGridViewTextBoxColumn});
			this.dgvExpressions.DataSource = this.bsFormulas;
			this.dgvExpressions.GridColor = System.Drawing.Color.Lavender;
			this.dgvExpressions.Location = new System.Drawing.Point(8, 112);
			this.dgvExpressions.Name = "dgvExpressions";
			this.dgvExpressions.RowHeadersVisible = false;
			this.dgvExpressions.Size = new System.Drawing.Size(472, 144);
			this.dgvExpressions.TabIndex = 4;
			this.dgvExpressions.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExpressions_CellValueChanged);
			// 
			// pluralFormDataGridViewTextBoxColumn
			// 
			this.pluralFormDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.pluralFormDataGridViewTextBoxColumn.DataPropertyName = "PluralForm";
			this.pluralFormDataGridViewTextBoxColumn.HeaderText = "Number of target plural forms";
			this.pluralFormDataGridViewTextBoxColumn.Name = "pluralFormDataGridViewTextBoxColumn";
			this.pluralFormDataGridViewTextBoxColumn.Width = 130;
			// 
			// descriptionDataGridViewTextBoxColumn
			// 
			this.descriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
			this.descriptionDataGridViewTextBoxColumn.HeaderText = "Expression";
			this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
			// 
			// bsFormulas
			// 
			this.bsFormulas.DataSource = typeof(RentaZo.DocConverters.POFilter.PluralFormDescription);
			// 
			// cbGeneratePluralEntries
			// 
			this.cbGeneratePluralEntries.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbGeneratePluralEntries.Location = new System.Drawing.Point(8, 20);
			this.cbGeneratePluralEntries.Name = "cbGeneratePluralEntries";
			this.cbGeneratePluralEntries.Size = new System.Drawing.Size(472, 22);
			this.cbGeneratePluralEntries.TabIndex = 0;
			this.cbGeneratePluralEntries.Text = "A&djust plural entries";
			this.cbGeneratePluralEntries.UseVisualStyleBackColor = true;
			this.cbGeneratePluralEntries.CheckedChanged += new System.EventHandler(this.cbGeneratePluralEntries_CheckedChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 92);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(468, 18);
			this.label8.TabIndex = 3;
			this.label8.Text = "C-&expression to select plural form:";
			// 
			// cmbPluralityCount
			// 
			this.cmbPluralityCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbPluralityCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPluralityCount.FormattingEnabled = true;
			this.cmbPluralityCount.Location = new System.Drawing.Point(8, 64);
			this.cmbPluralityCount.Name = "cmbPluralityCount";
			this.cmbPluralityCount.Size = new System.Drawing.Size(472, 21);
			this.cmbPluralityCount.TabIndex = 2;
			this.cmbPluralityCount.SelectedIndexChanged += new System.EventHandler(this.cmbPluralityCount_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 44);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(472, 18);
			this.label1.TabIndex = 1;
			this.label1.Text = "&Number of target plural forms if source has plurality:";
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.DataPropertyName = "POState";
			this.dataGridViewTextBoxColumn1.HeaderText = "POState";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.DataPropertyName = "RentaZoState";
			this.dataGridViewTextBoxColumn2.HeaderText = "RentaZoState";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			// 
			// POConfigControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.MinimumSize = new System.Drawing.Size(504, 548);
			this.Name = "POConfigControl";
			this.Size = new System.Drawing.Size(504, 548);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.Segmentation.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvExportMapping)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bsMemoQPOState)).EndInit();
			this.groupBox5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvImportMapping)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bsPORentaZoState)).EndInit();
			this.tabPage3.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvPluralityComments)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bsPluralityComment)).EndInit();
			this.gbPluralForms.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvExpressions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bsFormulas)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
