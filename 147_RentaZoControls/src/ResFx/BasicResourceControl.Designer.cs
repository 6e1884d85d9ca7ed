using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.GUI;
using RentaZo.Controls.CommonControls;
using RentaZo.Controls.Grids;

namespace RentaZo.Controls.ResFx
{
	partial class BasicResourceControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected System.Windows.Forms.BindingSource resourceInfoBindingSource;
		protected ContextMenuStripEx gridContextMenuStrip;
		protected System.Windows.Forms.DataGridViewTextBoxColumn pathURLDataGridViewTextBoxColumn;
		protected NameLangFilterControl nameLangFilterControl;
		protected LinkCommandControl commandControl;
		protected ResourceDetailsBox rtbDescription;
		protected RentaZo.Controls.Grids.DataGridViewEx dataGridView1;
		private DataGridViewDisableCheckBoxColumn dataGridViewDisableCheckBoxColumn1;
		private DataGridViewDisableCheckBoxColumn selectionStateDataGridViewCheckBoxColumn;
		private System.Windows.Forms.DataGridViewImageColumn pinStateImageDataGridViewImageColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn isPrimaryDefaultDataGridViewTextBoxColumn;
		private RentaZo.Common.GUI.DataGridViewAnimatedImageColumn operationStateImageDataGridViewImageColumn;
		private System.Windows.Forms.DataGridViewImageColumn publishStateImageDataGridViewImageColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewImageColumn locationImageDataGridViewImageColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn pahUrlColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn sourceLanguageDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn targetLanguageDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn languageDataGridViewTextBoxColumn;
		private System.Windows.Forms.TableLayoutPanel tlpDescpritionPropListStatus;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				OnDeactivated();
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
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.commandControl = new LinkCommandControl(true);
			this.nameLangFilterControl = new NameLangFilterControl();
			this.dataGridView1 = new RentaZo.Controls.Grids.DataGridViewEx();
			this.selectionStateDataGridViewCheckBoxColumn = new DataGridViewDisableCheckBoxColumn();
			this.pinStateImageDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.isPrimaryDefaultDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.operationStateImageDataGridViewImageColumn = new RentaZo.Common.GUI.DataGridViewAnimatedImageColumn();
			this.publishStateImageDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.locationImageDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.pahUrlColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sourceLanguageDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.targetLanguageDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.languageDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gridContextMenuStrip = new ContextMenuStripEx(this.components);
			this.resourceInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.tlpDescpritionPropListStatus = new System.Windows.Forms.TableLayoutPanel();
			this.rtbDescription = new ResourceDetailsBox();
			this.dataGridViewDisableCheckBoxColumn1 = new DataGridViewDisableCheckBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).BeginInit();
			this.tlpDescpritionPropListStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// commandControl
			// 
			this.commandControl.CommandHandler = this;
			this.commandControl.Location = new System.Drawing.Point(0, 0);
			this.commandControl.Margin = new System.Windows.Forms.Padding(0);
			this.commandControl.Name = "commandControl";
			this.commandControl.Size = new System.Drawing.Size(725, 0);
			this.commandControl.TabIndex = 45;
			// 
			// nameLangFilterControl
			// 
			this.nameLangFilterControl.AutoSize = true;
			this.nameLangFilterControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.nameLangFilterControl.Location = new System.Drawing.Point(0, 0);
			this.nameLangFilterControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.nameLangFilterControl.Name = "nameLangFilterControl";
			this.nameLangFilterControl.Size = new System.Drawing.Size(586, 68);
			this.nameLangFilterControl.TabIndex = 1;
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowHomeEndInFullRowSelect = true;
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.AutoGenerateColumns = false;
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
			this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
			this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.selectionStateDataGridViewCheckBoxColumn,
			this.pinStateImageDataGridViewImageColumn,
			this.isPrimaryDefaultDataGridViewTextBoxColumn,
			this.operationStateImageDataGridViewImageColumn,
			this.publishStateImageDataGridViewImageColumn,
			this.nameDataGridViewTextBoxColumn,
			this.locationImageDataGridViewImageColumn,
			this.pahUrlColumn,
			this.descriptionDataGridViewTextBoxColumn,
			this.sourceLanguageDataGridViewTextBoxColumn,
			this.targetLanguageDataGridViewTextBoxColumn,
			this.languageDataGridViewTextBoxColumn});
			this.dataGridView1.ContextMenuStrip = this.gridContextMenuStrip;
			this.dataGridView1.DataSource = this.resourceInfoBindingSource;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridView1.GridColor = System.Drawing.Color.Lavender;
			this.dataGridView1.Location = new System.Drawing.Point(0, 0);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Size = new System.Drawing.Size(725, 403);
			this.dataGridView1.TabIndex = 43;
			this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellClick);
			this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellDoubleClick);
			this.dataGridView1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DataGridView1_CellMouseDown);
			this.dataGridView1.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellMouseEnter);
			this.dataGridView1.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellMouseLeave);
			this.dataGridView1.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.DataGridView1_CellToolTipTextNeeded);
			this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellValueChanged);
			this.dataGridView1.RowContextMenuStripNeeded += new System.Windows.Forms.DataGridViewRowContextMenuStripNeededEventHandler(this.DataGridView1_RowContextMenuStripNeeded);
			this.dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView1_CellFormatting);
			this.dataGridView1.SelectionChanged += new System.EventHandler(this.DataGridView1_SelectionChanged);
			// 
			// selectionStateDataGridViewCheckBoxColumn
			// 
			this.selectionStateDataGridViewCheckBoxColumn.DataPropertyName = "SelectionState";
			this.selectionStateDataGridViewCheckBoxColumn.FalseValue = SelectionState.Unselected;
			this.selectionStateDataGridViewCheckBoxColumn.HeaderText = "";
			this.selectionStateDataGridViewCheckBoxColumn.IndeterminateValue = SelectionState.Indeterminate;
			this.selectionStateDataGridViewCheckBoxColumn.Name = "selectionStateDataGridViewCheckBoxColumn";
			this.selectionStateDataGridViewCheckBoxColumn.ReadOnly = true;
			this.selectionStateDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.selectionStateDataGridViewCheckBoxColumn.ThreeState = true;
			this.selectionStateDataGridViewCheckBoxColumn.TrueValue = SelectionState.Selected;
			this.selectionStateDataGridViewCheckBoxColumn.Width = 5;
			// 
			// pinStateImageDataGridViewImageColumn
			// 
			this.pinStateImageDataGridViewImageColumn.DataPropertyName = "PinStateImage";
			this.pinStateImageDataGridViewImageColumn.HeaderText = "";
			this.pinStateImageDataGridViewImageColumn.Name = "pinStateImageDataGridViewImageColumn";
			this.pinStateImageDataGridViewImageColumn.ReadOnly = true;
			this.pinStateImageDataGridViewImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.pinStateImageDataGridViewImageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.pinStateImageDataGridViewImageColumn.Width = 5;
			// 
			// isPrimaryDefaultDataGridViewTextBoxColumn
			// 
			this.isPrimaryDefaultDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.isPrimaryDefaultDataGridViewTextBoxColumn.DataPropertyName = "IsPrimary";
			this.isPrimaryDefaultDataGridViewTextBoxColumn.HeaderText = "Primary";
			this.isPrimaryDefaultDataGridViewTextBoxColumn.Name = "isPrimaryDefaultDataGridViewTextBoxColumn";
			this.isPrimaryDefaultDataGridViewTextBoxColumn.ReadOnly = true;
			this.isPrimaryDefaultDataGridViewTextBoxColumn.Width = 66;
			// 
			// operationStateImageDataGridViewImageColumn
			// 
			this.operationStateImageDataGridViewImageColumn.DataPropertyName = "OperationStateImage";
			this.operationStateImageDataGridViewImageColumn.HeaderText = "";
			this.operationStateImageDataGridViewImageColumn.Name = "operationStateImageDataGridViewImageColumn";
			this.operationStateImageDataGridViewImageColumn.ReadOnly = true;
			this.operationStateImageDataGridViewImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.operationStateImageDataGridViewImageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.operationStateImageDataGridViewImageColumn.Width = 5;
			// 
			// publishStateImageDataGridViewImageColumn
			// 
			this.publishStateImageDataGridViewImageColumn.DataPropertyName = "PublishStateImage";
			this.publishStateImageDataGridViewImageColumn.HeaderText = "";
			this.publishStateImageDataGridViewImageColumn.Name = "publishStateImageDataGridViewImageColumn";
			this.publishStateImageDataGridViewImageColumn.ReadOnly = true;
			this.publishStateImageDataGridViewImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.publishStateImageDataGridViewImageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.publishStateImageDataGridViewImageColumn.Width = 5;
			// 
			// nameDataGridViewTextBoxColumn
			// 
			this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			this.nameDataGridViewTextBoxColumn.FillWeight = 50F;
			this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
			this.nameDataGridViewTextBoxColumn.MinimumWidth = 20;
			this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			this.nameDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// locationImageDataGridViewImageColumn
			// 
			this.locationImageDataGridViewImageColumn.DataPropertyName = "LocationImage";
			this.locationImageDataGridViewImageColumn.HeaderText = "";
			this.locationImageDataGridViewImageColumn.Name = "locationImageDataGridViewImageColumn";
			this.locationImageDataGridViewImageColumn.ReadOnly = true;
			this.locationImageDataGridViewImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.locationImageDataGridViewImageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.locationImageDataGridViewImageColumn.Width = 19;
			// 
			// pahUrlColumn
			// 
			this.pahUrlColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.pahUrlColumn.DataPropertyName = "PathURL";
			this.pahUrlColumn.HeaderText = "Path / URL";
			this.pahUrlColumn.Name = "pahUrlColumn";
			this.pahUrlColumn.ReadOnly = true;
			// 
			// descriptionDataGridViewTextBoxColumn
			// 
			this.descriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
			this.descriptionDataGridViewTextBoxColumn.HeaderText = "Description";
			this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
			this.descriptionDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// sourceLanguageDataGridViewTextBoxColumn
			// 
			this.sourceLanguageDataGridViewTextBoxColumn.DataPropertyName = "SourceLanguage";
			this.sourceLanguageDataGridViewTextBoxColumn.HeaderText = "Source language";
			this.sourceLanguageDataGridViewTextBoxColumn.Name = "sourceLanguageDataGridViewTextBoxColumn";
			this.sourceLanguageDataGridViewTextBoxColumn.ReadOnly = true;
			this.sourceLanguageDataGridViewTextBoxColumn.Width = 104;
			// 
			// targetLanguageDataGridViewTextBoxColumn
			// 
			this.targetLanguageDataGridViewTextBoxColumn.DataPropertyName = "TargetLanguage";
			this.targetLanguageDataGridViewTextBoxColumn.HeaderText = "Target language";
			this.targetLanguageDataGridViewTextBoxColumn.Name = "targetLanguageDataGridViewTextBoxColumn";
			this.targetLanguageDataGridViewTextBoxColumn.ReadOnly = true;
			this.targetLanguageDataGridViewTextBoxColumn.Width = 101;
			// 
			// languageDataGridViewTextBoxColumn
			// 
			this.languageDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.languageDataGridViewTextBoxColumn.DataPropertyName = "Language";
			this.languageDataGridViewTextBoxColumn.HeaderText = "Language";
			this.languageDataGridViewTextBoxColumn.Name = "languageDataGridViewTextBoxColumn";
			this.languageDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// gridContextMenuStrip
			// 
			this.gridContextMenuStrip.Name = "contextMenuStrip1";
			this.gridContextMenuStrip.Size = new System.Drawing.Size(61, 4);
			// 
			// resourceInfoBindingSource
			// 
			this.resourceInfoBindingSource.DataSource = typeof(ResourceInfoWithLangPairGui);
			this.resourceInfoBindingSource.CurrentChanged += new System.EventHandler(this.ResourceInfoBindingSource_CurrentChanged);
			// 
			// tlpDescpritionPropListStatus
			// 
			this.tlpDescpritionPropListStatus.ColumnCount = 2;
			this.tlpDescpritionPropListStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpDescpritionPropListStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpDescpritionPropListStatus.Controls.Add(this.rtbDescription, 0, 0);
			this.tlpDescpritionPropListStatus.Location = new System.Drawing.Point(0, 369);
			this.tlpDescpritionPropListStatus.Margin = new System.Windows.Forms.Padding(0);
			this.tlpDescpritionPropListStatus.Name = "tlpDescpritionPropListStatus";
			this.tlpDescpritionPropListStatus.RowCount = 1;
			this.tlpDescpritionPropListStatus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpDescpritionPropListStatus.Size = new System.Drawing.Size(725, 34);
			this.tlpDescpritionPropListStatus.TabIndex = 47;
			// 
			// rtbDescription
			// 
			this.rtbDescription.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rtbDescription.Location = new System.Drawing.Point(3, 3);
			this.rtbDescription.Name = "rtbDescription";
			this.rtbDescription.ReadOnly = true;
			this.rtbDescription.Size = new System.Drawing.Size(719, 28);
			this.rtbDescription.TabIndex = 45;
			this.rtbDescription.Text = "These are the details for the selected resource.";
			// 
			// dataGridViewDisableCheckBoxColumn1
			// 
			this.dataGridViewDisableCheckBoxColumn1.DataPropertyName = "SelectionState";
			this.dataGridViewDisableCheckBoxColumn1.FalseValue = SelectionState.Unselected;
			this.dataGridViewDisableCheckBoxColumn1.HeaderText = "";
			this.dataGridViewDisableCheckBoxColumn1.IndeterminateValue = SelectionState.Indeterminate;
			this.dataGridViewDisableCheckBoxColumn1.Name = "dataGridViewDisableCheckBoxColumn1";
			this.dataGridViewDisableCheckBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewDisableCheckBoxColumn1.ThreeState = true;
			this.dataGridViewDisableCheckBoxColumn1.TrueValue = SelectionState.Selected;
			this.dataGridViewDisableCheckBoxColumn1.Width = 26;
			// 
			// BasicResourceControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.commandControl);
			this.Controls.Add(this.nameLangFilterControl);
			this.Controls.Add(this.tlpDescpritionPropListStatus);
			this.Controls.Add(this.dataGridView1);
			this.Name = "BasicResourceControl";
			this.Size = new System.Drawing.Size(725, 403);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).EndInit();
			this.tlpDescpritionPropListStatus.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
