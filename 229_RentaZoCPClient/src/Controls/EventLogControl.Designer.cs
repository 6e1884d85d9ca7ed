namespace RentaZo.CP.Client.Controls
{
    partial class EventLogControl {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.gbFilter = new System.Windows.Forms.GroupBox();
            this.lblRows = new System.Windows.Forms.Label();
            this.nudMaxRows = new System.Windows.Forms.NumericUpDown();
            this.chkMaxRows = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbSeverity = new System.Windows.Forms.ComboBox();
            this.chkStart = new System.Windows.Forms.CheckBox();
            this.chkEnd = new System.Windows.Forms.CheckBox();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.dtpStart = new System.Windows.Forms.DateTimePicker();
            this.bRefresh = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.eventLogBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tbEntryDetails = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.eventFilterControl = new RentaZo.CP.Client.Controls.EventFilterControl();
            this.connectionInfoDataGridView = new RentaZo.Controls.DataGridViewEx();
            this.dgcSeverity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgcTimestamp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgcConnection = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgcProject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgcEvent = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgcInfo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tsslRowCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.gbFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxRows)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eventLogBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionInfoDataGridView)).BeginInit();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbFilter
            // 
            this.gbFilter.Controls.Add(this.lblRows);
            this.gbFilter.Controls.Add(this.eventFilterControl);
            this.gbFilter.Controls.Add(this.nudMaxRows);
            this.gbFilter.Controls.Add(this.chkMaxRows);
            this.gbFilter.Controls.Add(this.label2);
            this.gbFilter.Controls.Add(this.label1);
            this.gbFilter.Controls.Add(this.cbSeverity);
            this.gbFilter.Controls.Add(this.chkStart);
            this.gbFilter.Controls.Add(this.chkEnd);
            this.gbFilter.Controls.Add(this.dtpEnd);
            this.gbFilter.Controls.Add(this.dtpStart);
            this.gbFilter.Controls.Add(this.bRefresh);
            this.gbFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbFilter.Location = new System.Drawing.Point(0, 0);
            this.gbFilter.Name = "gbFilter";
            this.gbFilter.Size = new System.Drawing.Size(910, 64);
            this.gbFilter.TabIndex = 0;
            this.gbFilter.TabStop = false;
            // 
            // lblRows
            // 
            this.lblRows.AutoSize = true;
            this.lblRows.Location = new System.Drawing.Point(560, 16);
            this.lblRows.Name = "lblRows";
            this.lblRows.Size = new System.Drawing.Size(29, 13);
            this.lblRows.TabIndex = 6;
            this.lblRows.Text = "rows";
            // 
            // nudMaxRows
            // 
            this.nudMaxRows.Location = new System.Drawing.Point(496, 12);
            this.nudMaxRows.Maximum = new decimal(new int[] {
                1000000,
                0,
                0,
                0});
            this.nudMaxRows.Minimum = new decimal(new int[] {
                10,
                0,
                0,
                0});
            this.nudMaxRows.Name = "nudMaxRows";
            this.nudMaxRows.Size = new System.Drawing.Size(64, 20);
            this.nudMaxRows.TabIndex = 5;
            this.nudMaxRows.Value = new decimal(new int[] {
                1000,
                0,
                0,
                0});
            // 
            // chkMaxRows
            // 
            this.chkMaxRows.AutoSize = true;
            this.chkMaxRows.Location = new System.Drawing.Point(448, 15);
            this.chkMaxRows.Name = "chkMaxRows";
            this.chkMaxRows.Size = new System.Drawing.Size(49, 17);
            this.chkMaxRows.TabIndex = 4;
            this.chkMaxRows.Text = "Max.";
            this.chkMaxRows.UseVisualStyleBackColor = true;
            this.chkMaxRows.CheckedChanged += new System.EventHandler(this.chkStartEndMaxRows_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(776, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "or higher.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(600, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Filter Severity";
            // 
            // cbSeverity
            // 
            this.cbSeverity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSeverity.FormattingEnabled = true;
            this.cbSeverity.Location = new System.Drawing.Point(672, 12);
            this.cbSeverity.Name = "cbSeverity";
            this.cbSeverity.Size = new System.Drawing.Size(101, 21);
            this.cbSeverity.TabIndex = 8;
            // 
            // chkStart
            // 
            this.chkStart.AutoSize = true;
            this.chkStart.Location = new System.Drawing.Point(7, 15);
            this.chkStart.Name = "chkStart";
            this.chkStart.Size = new System.Drawing.Size(77, 17);
            this.chkStart.TabIndex = 0;
            this.chkStart.Text = "Start Date:";
            this.chkStart.UseVisualStyleBackColor = true;
            this.chkStart.CheckedChanged += new System.EventHandler(this.chkStartEndMaxRows_CheckedChanged);
            // 
            // chkEnd
            // 
            this.chkEnd.AutoSize = true;
            this.chkEnd.Location = new System.Drawing.Point(228, 15);
            this.chkEnd.Name = "chkEnd";
            this.chkEnd.Size = new System.Drawing.Size(74, 17);
            this.chkEnd.TabIndex = 2;
            this.chkEnd.Text = "End Date:";
            this.chkEnd.UseVisualStyleBackColor = true;
            this.chkEnd.CheckedChanged += new System.EventHandler(this.chkStartEndMaxRows_CheckedChanged);
            // 
            // dtpEnd
            // 
            this.dtpEnd.Location = new System.Drawing.Point(302, 12);
            this.dtpEnd.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Size = new System.Drawing.Size(136, 20);
            this.dtpEnd.TabIndex = 3;
            // 
            // dtpStart
            // 
            this.dtpStart.Location = new System.Drawing.Point(84, 12);
            this.dtpStart.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Size = new System.Drawing.Size(136, 20);
            this.dtpStart.TabIndex = 1;
            // 
            // bRefresh
            // 
            this.bRefresh.Location = new System.Drawing.Point(832, 12);
            this.bRefresh.Name = "bRefresh";
            this.bRefresh.Size = new System.Drawing.Size(75, 23);
            this.bRefresh.TabIndex = 11;
            this.bRefresh.Text = "Refresh";
            this.bRefresh.UseVisualStyleBackColor = true;
            this.bRefresh.Click += new System.EventHandler(this.bRefresh_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 64);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.connectionInfoDataGridView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tbEntryDetails);
            this.splitContainer1.Panel2.Controls.Add(this.label3);
            this.splitContainer1.Size = new System.Drawing.Size(910, 281);
            this.splitContainer1.SplitterDistance = 160;
            this.splitContainer1.TabIndex = 12;
            // 
            // eventLogBindingSource
            // 
            this.eventLogBindingSource.AllowNew = false;
            this.eventLogBindingSource.Sort = "";
            this.eventLogBindingSource.CurrentChanged += new System.EventHandler(this.eventLogBindingSource_CurrentChanged);
            // 
            // tbEntryDetails
            // 
            this.tbEntryDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEntryDetails.Location = new System.Drawing.Point(0, 20);
            this.tbEntryDetails.Multiline = true;
            this.tbEntryDetails.Name = "tbEntryDetails";
            this.tbEntryDetails.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbEntryDetails.Size = new System.Drawing.Size(910, 72);
            this.tbEntryDetails.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(-3, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(68, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Event details";
            // 
            // eventFilterControl
            // 
            this.eventFilterControl.Location = new System.Drawing.Point(3, 36);
            this.eventFilterControl.Name = "eventFilterControl";
            this.eventFilterControl.Size = new System.Drawing.Size(905, 26);
            this.eventFilterControl.TabIndex = 10;
            // 
            // connectionInfoDataGridView
            // 
            this.connectionInfoDataGridView.AllowUserToAddRows = false;
            this.connectionInfoDataGridView.AllowUserToDeleteRows = false;
            this.connectionInfoDataGridView.AllowUserToResizeRows = false;
            this.connectionInfoDataGridView.AutoGenerateColumns = false;
            this.connectionInfoDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.connectionInfoDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.connectionInfoDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.connectionInfoDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.dgcSeverity,
                this.dgcTimestamp,
                this.dgcConnection,
                this.dgcProject,
                this.dgcEvent,
                this.dgcInfo});
            this.connectionInfoDataGridView.DataSource = this.eventLogBindingSource;
            this.connectionInfoDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.connectionInfoDataGridView.GridColor = System.Drawing.Color.Lavender;
            this.connectionInfoDataGridView.Location = new System.Drawing.Point(0, 0);
            this.connectionInfoDataGridView.MultiSelect = false;
            this.connectionInfoDataGridView.Name = "connectionInfoDataGridView";
            this.connectionInfoDataGridView.ReadOnly = true;
            this.connectionInfoDataGridView.RowHeadersVisible = false;
            this.connectionInfoDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.connectionInfoDataGridView.Size = new System.Drawing.Size(910, 160);
            this.connectionInfoDataGridView.TabIndex = 0;
            // 
            // dgcSeverity
            // 
            this.dgcSeverity.DataPropertyName = "Severity";
            this.dgcSeverity.HeaderText = "Severity";
            this.dgcSeverity.Name = "dgcSeverity";
            this.dgcSeverity.ReadOnly = true;
            // 
            // dgcTimestamp
            // 
            this.dgcTimestamp.DataPropertyName = "TimeStamp";
            this.dgcTimestamp.HeaderText = "Timestamp";
            this.dgcTimestamp.Name = "dgcTimestamp";
            this.dgcTimestamp.ReadOnly = true;
            // 
            // dgcConnection
            // 
            this.dgcConnection.DataPropertyName = "Connection";
            this.dgcConnection.HeaderText = "Connection";
            this.dgcConnection.Name = "dgcConnection";
            this.dgcConnection.ReadOnly = true;
            // 
            // dgcProject
            // 
            this.dgcProject.DataPropertyName = "Project";
            this.dgcProject.HeaderText = "Project";
            this.dgcProject.Name = "dgcProject";
            this.dgcProject.ReadOnly = true;
            // 
            // dgcEvent
            // 
            this.dgcEvent.DataPropertyName = "Event";
            this.dgcEvent.HeaderText = "Event";
            this.dgcEvent.Name = "dgcEvent";
            this.dgcEvent.ReadOnly = true;
            // 
            // dgcInfo
            // 
            this.dgcInfo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgcInfo.DataPropertyName = "Info";
            this.dgcInfo.HeaderText = "Info";
            this.dgcInfo.Name = "dgcInfo";
            this.dgcInfo.ReadOnly = true;
            // 
            // tsslRowCount
            // 
            this.tsslRowCount.Name = "tsslRowCount";
            this.tsslRowCount.Size = new System.Drawing.Size(38, 17);
            this.tsslRowCount.Text = "Rows:";
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.toolStripProgressBar.Visible = false;
            // 
            // statusStrip
            // 
            this.statusStrip.BackColor = System.Drawing.SystemColors.Window;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsslRowCount,
                this.toolStripProgressBar});
            this.statusStrip.Location = new System.Drawing.Point(0, 323);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(910, 22);
            this.statusStrip.SizingGrip = false;
            this.statusStrip.TabIndex = 13;
            this.statusStrip.Text = "statusStrip";
            // 
            // EventLogControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.gbFilter);
            this.Name = "EventLogControl";
            this.Size = new System.Drawing.Size(910, 345);
            this.VisibleChanged += new System.EventHandler(this.EventLogControl_VisibleChanged);
            this.gbFilter.ResumeLayout(false);
            this.gbFilter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxRows)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.eventLogBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionInfoDataGridView)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.BindingSource eventLogBindingSource;
        private System.Windows.Forms.GroupBox gbFilter;
        private System.Windows.Forms.Button bRefresh;
        private RentaZo.Controls.DataGridViewEx connectionInfoDataGridView;
        private System.Windows.Forms.DateTimePicker dtpEnd;
        private System.Windows.Forms.DateTimePicker dtpStart;
        private System.Windows.Forms.CheckBox chkStart;
        private System.Windows.Forms.CheckBox chkEnd;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbSeverity;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox tbEntryDetails;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgcSeverity;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgcTimestamp;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgcConnection;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgcProject;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgcEvent;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgcInfo;
        private EventFilterControl eventFilterControl;
        private System.Windows.Forms.Label lblRows;
        private System.Windows.Forms.NumericUpDown nudMaxRows;
        private System.Windows.Forms.CheckBox chkMaxRows;
        private System.Windows.Forms.ToolStripStatusLabel tsslRowCount;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.StatusStrip statusStrip;
    }
}
