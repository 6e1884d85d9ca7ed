namespace RentaZo.Project
{
	partial class ProjectTemplateCustomCodeExecutionSettingsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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
			this.tlpCustomCodeExecutionSettingsControl = new System.Windows.Forms.TableLayoutPanel();
			this.dgvScripts = new RentaZo.Controls.Grids.DataGridViewEx();
			this.scriptNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.fileNameFilterDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.customScriptInfoGuiBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.btnAddAsNewItem = new System.Windows.Forms.Button();
			this.tbScriptName = new System.Windows.Forms.TextBox();
			this.lblScriptName = new System.Windows.Forms.Label();
			this.lblWildcardExpression = new System.Windows.Forms.Label();
			this.gpScriptAndFileTypes = new RentaZo.Controls.GradientPanel();
			this.lblScriptAndFileTypes = new System.Windows.Forms.Label();
			this.gpSettingsForSelectedScript = new RentaZo.Controls.GradientPanel();
			this.lblSettingsForSelectedScript = new System.Windows.Forms.Label();
			this.lblScriptAndInputFiles = new System.Windows.Forms.Label();
			this.tbFileNameFilter = new System.Windows.Forms.TextBox();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.fileSelectorControl = new RentaZo.Project.ProjectTemplateCustomCodeFileSelectorControl();
			this.tlpGridButtons = new System.Windows.Forms.TableLayoutPanel();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.cbScriptSelector = new RentaZo.Controls.ResFx.Light.CustomCodeSelectorControl();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tlpCustomCodeExecutionSettingsControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvScripts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.customScriptInfoGuiBindingSource)).BeginInit();
			this.gpScriptAndFileTypes.SuspendLayout();
			this.gpSettingsForSelectedScript.SuspendLayout();
			this.tlpGridButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpCustomCodeExecutionSettingsControl
			// 
			this.tlpCustomCodeExecutionSettingsControl.ColumnCount = 4;
			this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.dgvScripts, 0, 2);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.btnAddAsNewItem, 3, 6);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.tbScriptName, 2, 4);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lblScriptName, 2, 3);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lblWildcardExpression, 2, 1);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.gpScriptAndFileTypes, 0, 0);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.gpSettingsForSelectedScript, 0, 7);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lblScriptAndInputFiles, 0, 1);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.tbFileNameFilter, 2, 2);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.btnUpdate, 2, 6);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.fileSelectorControl, 0, 8);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.tlpGridButtons, 0, 6);
			this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.cbScriptSelector, 2, 5);
			this.tlpCustomCodeExecutionSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpCustomCodeExecutionSettingsControl.Location = new System.Drawing.Point(0, 0);
			this.tlpCustomCodeExecutionSettingsControl.Name = "tlpCustomCodeExecutionSettingsControl";
			this.tlpCustomCodeExecutionSettingsControl.Padding = new System.Windows.Forms.Padding(4);
			this.tlpCustomCodeExecutionSettingsControl.RowCount = 9;
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpCustomCodeExecutionSettingsControl.Size = new System.Drawing.Size(640, 514);
			this.tlpCustomCodeExecutionSettingsControl.TabIndex = 0;
			// 
			// dgvScripts
			// 
			this.dgvScripts.AllowDrop = true;
			this.dgvScripts.AllowHomeEndInFullRowSelect = false;
			this.dgvScripts.AllowUserToAddRows = false;
			this.dgvScripts.AllowUserToDeleteRows = false;
			this.dgvScripts.AllowUserToResizeRows = false;
			this.dgvScripts.AutoGenerateColumns = false;
			this.dgvScripts.BackgroundColor = System.Drawing.Color.White;
			this.dgvScripts.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvScripts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvScripts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvScripts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.scriptNameDataGridViewTextBoxColumn,
            this.fileNameFilterDataGridViewTextBoxColumn});
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.dgvScripts, 2);
			this.dgvScripts.DataSource = this.customScriptInfoGuiBindingSource;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvScripts.DefaultCellStyle = dataGridViewCellStyle2;
			this.dgvScripts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvScripts.GridColor = System.Drawing.Color.Lavender;
			this.dgvScripts.Location = new System.Drawing.Point(7, 52);
			this.dgvScripts.MultiSelect = false;
			this.dgvScripts.Name = "dgvScripts";
			this.dgvScripts.ReadOnly = true;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvScripts.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dgvScripts.RowHeadersVisible = false;
			this.tlpCustomCodeExecutionSettingsControl.SetRowSpan(this.dgvScripts, 4);
			this.dgvScripts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvScripts.Size = new System.Drawing.Size(310, 97);
			this.dgvScripts.TabIndex = 56;
			this.dgvScripts.SelectionChanged += new System.EventHandler(this.dgvScripts_SelectionChanged);
			// 
			// scriptNameDataGridViewTextBoxColumn
			// 
			this.scriptNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.scriptNameDataGridViewTextBoxColumn.DataPropertyName = "ScriptName";
			this.scriptNameDataGridViewTextBoxColumn.HeaderText = "Script name";
			this.scriptNameDataGridViewTextBoxColumn.Name = "scriptNameDataGridViewTextBoxColumn";
			this.scriptNameDataGridViewTextBoxColumn.ReadOnly = true;
			this.scriptNameDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// fileNameFilterDataGridViewTextBoxColumn
			// 
			this.fileNameFilterDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.fileNameFilterDataGridViewTextBoxColumn.DataPropertyName = "FileNameFilter";
			this.fileNameFilterDataGridViewTextBoxColumn.HeaderText = "File name wildcard expression";
			this.fileNameFilterDataGridViewTextBoxColumn.Name = "fileNameFilterDataGridViewTextBoxColumn";
			this.fileNameFilterDataGridViewTextBoxColumn.ReadOnly = true;
			this.fileNameFilterDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.fileNameFilterDataGridViewTextBoxColumn.Width = 153;
			// 
			// customScriptInfoGuiBindingSource
			// 
			this.customScriptInfoGuiBindingSource.DataSource = typeof(RentaZo.Project.ProjectTemplate.ResourceEditor.Models.CustomScriptInfoGui);
			// 
			// btnAddAsNewItem
			// 
			this.btnAddAsNewItem.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnAddAsNewItem.Location = new System.Drawing.Point(481, 155);
			this.btnAddAsNewItem.Name = "btnAddAsNewItem";
			this.btnAddAsNewItem.Size = new System.Drawing.Size(152, 23);
			this.btnAddAsNewItem.TabIndex = 33;
			this.btnAddAsNewItem.Text = "Add as new item";
			this.btnAddAsNewItem.UseVisualStyleBackColor = true;
			this.btnAddAsNewItem.Click += new System.EventHandler(this.btnAddAsNewItem_Click);
			// 
			// tbScriptName
			// 
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.tbScriptName, 2);
			this.tbScriptName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbScriptName.Location = new System.Drawing.Point(323, 103);
			this.tbScriptName.Name = "tbScriptName";
			this.tbScriptName.Size = new System.Drawing.Size(310, 20);
			this.tbScriptName.TabIndex = 31;
			this.tbScriptName.TextChanged += new System.EventHandler(this.tbScriptName_TextChanged);
			// 
			// lblScriptName
			// 
			this.lblScriptName.AutoSize = true;
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lblScriptName, 2);
			this.lblScriptName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblScriptName.Location = new System.Drawing.Point(323, 78);
			this.lblScriptName.Margin = new System.Windows.Forms.Padding(3);
			this.lblScriptName.Name = "lblScriptName";
			this.lblScriptName.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.lblScriptName.Size = new System.Drawing.Size(310, 19);
			this.lblScriptName.TabIndex = 30;
			this.lblScriptName.Text = "Script name";
			this.lblScriptName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblWildcardExpression
			// 
			this.lblWildcardExpression.AutoSize = true;
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lblWildcardExpression, 2);
			this.lblWildcardExpression.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblWildcardExpression.Location = new System.Drawing.Point(323, 29);
			this.lblWildcardExpression.Margin = new System.Windows.Forms.Padding(3);
			this.lblWildcardExpression.Name = "lblWildcardExpression";
			this.lblWildcardExpression.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.lblWildcardExpression.Size = new System.Drawing.Size(310, 17);
			this.lblWildcardExpression.TabIndex = 28;
			this.lblWildcardExpression.Text = "Wildcard expression matching the full path";
			this.lblWildcardExpression.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gpScriptAndFileTypes
			// 
			this.gpScriptAndFileTypes.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
			this.gpScriptAndFileTypes.BackStartColor = System.Drawing.Color.White;
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.gpScriptAndFileTypes, 4);
			this.gpScriptAndFileTypes.Controls.Add(this.lblScriptAndFileTypes);
			this.gpScriptAndFileTypes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gpScriptAndFileTypes.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Solid;
			this.gpScriptAndFileTypes.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gpScriptAndFileTypes.Location = new System.Drawing.Point(4, 4);
			this.gpScriptAndFileTypes.Margin = new System.Windows.Forms.Padding(0);
			this.gpScriptAndFileTypes.Name = "gpScriptAndFileTypes";
			this.gpScriptAndFileTypes.Size = new System.Drawing.Size(632, 22);
			this.gpScriptAndFileTypes.TabIndex = 25;
			// 
			// lblScriptAndFileTypes
			// 
			this.lblScriptAndFileTypes.BackColor = System.Drawing.Color.Transparent;
			this.lblScriptAndFileTypes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblScriptAndFileTypes.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblScriptAndFileTypes.Location = new System.Drawing.Point(0, 0);
			this.lblScriptAndFileTypes.Name = "lblScriptAndFileTypes";
			this.lblScriptAndFileTypes.Size = new System.Drawing.Size(632, 22);
			this.lblScriptAndFileTypes.TabIndex = 1;
			this.lblScriptAndFileTypes.Text = "Script and file types";
			this.lblScriptAndFileTypes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gpSettingsForSelectedScript
			// 
			this.gpSettingsForSelectedScript.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
			this.gpSettingsForSelectedScript.BackStartColor = System.Drawing.Color.White;
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.gpSettingsForSelectedScript, 4);
			this.gpSettingsForSelectedScript.Controls.Add(this.lblSettingsForSelectedScript);
			this.gpSettingsForSelectedScript.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gpSettingsForSelectedScript.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Solid;
			this.gpSettingsForSelectedScript.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gpSettingsForSelectedScript.Location = new System.Drawing.Point(4, 186);
			this.gpSettingsForSelectedScript.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.gpSettingsForSelectedScript.Name = "gpSettingsForSelectedScript";
			this.gpSettingsForSelectedScript.Size = new System.Drawing.Size(632, 22);
			this.gpSettingsForSelectedScript.TabIndex = 26;
			// 
			// lblSettingsForSelectedScript
			// 
			this.lblSettingsForSelectedScript.BackColor = System.Drawing.Color.Transparent;
			this.lblSettingsForSelectedScript.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblSettingsForSelectedScript.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSettingsForSelectedScript.Location = new System.Drawing.Point(0, 0);
			this.lblSettingsForSelectedScript.Name = "lblSettingsForSelectedScript";
			this.lblSettingsForSelectedScript.Size = new System.Drawing.Size(632, 22);
			this.lblSettingsForSelectedScript.TabIndex = 2;
			this.lblSettingsForSelectedScript.Text = "Settings for selected script";
			this.lblSettingsForSelectedScript.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblScriptAndInputFiles
			// 
			this.lblScriptAndInputFiles.AutoSize = true;
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lblScriptAndInputFiles, 2);
			this.lblScriptAndInputFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblScriptAndInputFiles.Location = new System.Drawing.Point(7, 29);
			this.lblScriptAndInputFiles.Margin = new System.Windows.Forms.Padding(3);
			this.lblScriptAndInputFiles.Name = "lblScriptAndInputFiles";
			this.lblScriptAndInputFiles.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.lblScriptAndInputFiles.Size = new System.Drawing.Size(310, 17);
			this.lblScriptAndInputFiles.TabIndex = 27;
			this.lblScriptAndInputFiles.Text = "Script and input files";
			this.lblScriptAndInputFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbFileNameFilter
			// 
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.tbFileNameFilter, 2);
			this.tbFileNameFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbFileNameFilter.Location = new System.Drawing.Point(323, 52);
			this.tbFileNameFilter.Name = "tbFileNameFilter";
			this.tbFileNameFilter.Size = new System.Drawing.Size(310, 20);
			this.tbFileNameFilter.TabIndex = 29;
			this.tbFileNameFilter.TextChanged += new System.EventHandler(this.tbFileNameFilter_TextChanged);
			// 
			// btnUpdate
			// 
			this.btnUpdate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnUpdate.Location = new System.Drawing.Point(323, 155);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(152, 23);
			this.btnUpdate.TabIndex = 32;
			this.btnUpdate.Text = "Update";
			this.btnUpdate.UseVisualStyleBackColor = true;
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// fileSelectorControl
			// 
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.fileSelectorControl, 4);
			this.fileSelectorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileSelectorControl.Location = new System.Drawing.Point(4, 208);
			this.fileSelectorControl.Margin = new System.Windows.Forms.Padding(0);
			this.fileSelectorControl.Name = "fileSelectorControl";
			this.fileSelectorControl.Size = new System.Drawing.Size(632, 302);
			this.fileSelectorControl.TabIndex = 57;
			this.fileSelectorControl.CommandNameChanged += new System.EventHandler(this.fileSelectorControl_CommandNameChanged);
			// 
			// tlpGridButtons
			// 
			this.tlpGridButtons.AutoSize = true;
			this.tlpGridButtons.ColumnCount = 3;
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.tlpGridButtons, 2);
			this.tlpGridButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
			this.tlpGridButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
			this.tlpGridButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
			this.tlpGridButtons.Controls.Add(this.btnMoveDown, 2, 0);
			this.tlpGridButtons.Controls.Add(this.btnMoveUp, 1, 0);
			this.tlpGridButtons.Controls.Add(this.btnRemove, 0, 0);
			this.tlpGridButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpGridButtons.Location = new System.Drawing.Point(4, 152);
			this.tlpGridButtons.Margin = new System.Windows.Forms.Padding(0);
			this.tlpGridButtons.Name = "tlpGridButtons";
			this.tlpGridButtons.RowCount = 1;
			this.tlpGridButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpGridButtons.Size = new System.Drawing.Size(316, 29);
			this.tlpGridButtons.TabIndex = 58;
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnMoveDown.Location = new System.Drawing.Point(214, 3);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(99, 23);
			this.btnMoveDown.TabIndex = 2;
			this.btnMoveDown.Text = "Move down";
			this.btnMoveDown.UseVisualStyleBackColor = true;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnMoveUp.Location = new System.Drawing.Point(107, 3);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(101, 23);
			this.btnMoveUp.TabIndex = 1;
			this.btnMoveUp.Text = "Move up";
			this.btnMoveUp.UseVisualStyleBackColor = true;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnRemove.Location = new System.Drawing.Point(3, 3);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(98, 23);
			this.btnRemove.TabIndex = 0;
			this.btnRemove.Text = "Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// cbScriptSelector
			// 
			this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.cbScriptSelector, 2);
			this.cbScriptSelector.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbScriptSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbScriptSelector.FormattingEnabled = true;
			this.cbScriptSelector.Location = new System.Drawing.Point(323, 128);
			this.cbScriptSelector.Name = "cbScriptSelector";
			this.cbScriptSelector.Size = new System.Drawing.Size(310, 21);
			this.cbScriptSelector.TabIndex = 59;
			this.cbScriptSelector.SelectedIndexChanged += new System.EventHandler(this.cbScriptSelector_SelectedIndexChanged);
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn1.DataPropertyName = "ScriptName";
			this.dataGridViewTextBoxColumn1.HeaderText = "Script name";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewTextBoxColumn2.DataPropertyName = "FileNameFilter";
			this.dataGridViewTextBoxColumn2.HeaderText = "File name wildcard expression";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			// 
			// ProjectTemplateCustomCodeExecutionSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpCustomCodeExecutionSettingsControl);
			this.Name = "ProjectTemplateCustomCodeExecutionSettingsControl";
			this.Size = new System.Drawing.Size(640, 514);
			this.tlpCustomCodeExecutionSettingsControl.ResumeLayout(false);
			this.tlpCustomCodeExecutionSettingsControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvScripts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.customScriptInfoGuiBindingSource)).EndInit();
			this.gpScriptAndFileTypes.ResumeLayout(false);
			this.gpSettingsForSelectedScript.ResumeLayout(false);
			this.tlpGridButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
