namespace RentaZo.Networking.Client.BroadcastMessages
{
    partial class BroadcastMessageConfigPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                formClosing.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle headerCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle onExitCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            tabControl = new System.Windows.Forms.TabControl();
            tpBroadcast = new System.Windows.Forms.TabPage();
            pbSendBroadcast = new System.Windows.Forms.PictureBox();
            lnkDeleteAll = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            lnkDelete = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            lnkEdit = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            dgvHistory = new System.Windows.Forms.DataGridView();
            colCreated = new RentaZo.Controls.DateTimeColumn();
            colMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colScheduledPeriod = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colOnExit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colUntil = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colIsInstant = new System.Windows.Forms.DataGridViewTextBoxColumn();
            btnBroadcast = new System.Windows.Forms.Button();
            cbOnExit = new System.Windows.Forms.CheckBox();
            lblHistory = new System.Windows.Forms.Label();
            lblUntil = new System.Windows.Forms.Label();
            lblFrom = new System.Windows.Forms.Label();
            dtpUntil = new System.Windows.Forms.DateTimePicker();
            dtpFrom = new System.Windows.Forms.DateTimePicker();
            rbScheduled = new System.Windows.Forms.RadioButton();
            rbInstant = new System.Windows.Forms.RadioButton();
            txtMessage = new System.Windows.Forms.TextBox();
            lblMessage = new System.Windows.Forms.Label();
            tpCleanup = new System.Windows.Forms.TabPage();
            pbSave = new System.Windows.Forms.PictureBox();
            horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            btnSave = new System.Windows.Forms.Button();
            gbDeleteOptions = new System.Windows.Forms.GroupBox();
            noPicker = new System.Windows.Forms.NumericUpDown();
            rbNever = new System.Windows.Forms.RadioButton();
            rbAuto = new System.Windows.Forms.RadioButton();
            rbAtOnce = new System.Windows.Forms.RadioButton();
            tabControl.SuspendLayout();
            tpBroadcast.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbSendBroadcast).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvHistory).BeginInit();
            tpCleanup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbSave).BeginInit();
            gbDeleteOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)noPicker).BeginInit();
            SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(tpBroadcast);
            tabControl.Controls.Add(tpCleanup);
            tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl.Location = new System.Drawing.Point(0, 0);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(650, 427);
            tabControl.TabIndex = 12;
            // 
            // tpBroadcast
            // 
            tpBroadcast.Controls.Add(pbSendBroadcast);
            tpBroadcast.Controls.Add(lnkDeleteAll);
            tpBroadcast.Controls.Add(lnkDelete);
            tpBroadcast.Controls.Add(lnkEdit);
            tpBroadcast.Controls.Add(dgvHistory);
            tpBroadcast.Controls.Add(btnBroadcast);
            tpBroadcast.Controls.Add(cbOnExit);
            tpBroadcast.Controls.Add(lblHistory);
            tpBroadcast.Controls.Add(lblUntil);
            tpBroadcast.Controls.Add(lblFrom);
            tpBroadcast.Controls.Add(dtpUntil);
            tpBroadcast.Controls.Add(dtpFrom);
            tpBroadcast.Controls.Add(rbScheduled);
            tpBroadcast.Controls.Add(rbInstant);
            tpBroadcast.Controls.Add(txtMessage);
            tpBroadcast.Controls.Add(lblMessage);
            tpBroadcast.Location = new System.Drawing.Point(4, 22);
            tpBroadcast.Name = "tpBroadcast";
            tpBroadcast.Padding = new System.Windows.Forms.Padding(3);
            tpBroadcast.Size = new System.Drawing.Size(642, 401);
            tpBroadcast.TabIndex = 0;
            tpBroadcast.Text = "Broadcast";
            tpBroadcast.UseVisualStyleBackColor = true;
            // 
            // pbSendBroadcast
            // 
            pbSendBroadcast.Location = new System.Drawing.Point(300, 264);
            pbSendBroadcast.Name = "pbSendBroadcast";
            pbSendBroadcast.Size = new System.Drawing.Size(32, 32);
            pbSendBroadcast.TabIndex = 13;
            pbSendBroadcast.TabStop = false;
            pbSendBroadcast.Visible = false;
            // 
            // lnkDeleteAll
            // 
            lnkDeleteAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lnkDeleteAll.Font = new System.Drawing.Font("Verdana", 8.25F);
            lnkDeleteAll.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkDeleteAll.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            lnkDeleteAll.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkDeleteAll.Location = new System.Drawing.Point(182, 376);
            lnkDeleteAll.Name = "lnkDeleteAll";
            lnkDeleteAll.Size = new System.Drawing.Size(122, 13);
            lnkDeleteAll.TabIndex = 11;
            lnkDeleteAll.TabStop = true;
            lnkDeleteAll.Text = "Delete &all";
            lnkDeleteAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(lnkDeleteAll_LinkClicked);
            // 
            // lnkDelete
            // 
            lnkDelete.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lnkDelete.Enabled = false;
            lnkDelete.Font = new System.Drawing.Font("Verdana", 8.25F);
            lnkDelete.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkDelete.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            lnkDelete.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkDelete.Location = new System.Drawing.Point(83, 376);
            lnkDelete.Name = "lnkDelete";
            lnkDelete.Size = new System.Drawing.Size(93, 13);
            lnkDelete.TabIndex = 10;
            lnkDelete.TabStop = true;
            lnkDelete.Text = "&Delete";
            lnkDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(lnkDelete_LinkClicked);
            // 
            // lnkEdit
            // 
            lnkEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lnkEdit.Enabled = false;
            lnkEdit.Font = new System.Drawing.Font("Verdana", 8.25F);
            lnkEdit.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkEdit.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            lnkEdit.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkEdit.Location = new System.Drawing.Point(9, 376);
            lnkEdit.Name = "lnkEdit";
            lnkEdit.Size = new System.Drawing.Size(68, 13);
            lnkEdit.TabIndex = 9;
            lnkEdit.TabStop = true;
            lnkEdit.Text = "&Edit";
            lnkEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(lnkEdit_LinkClicked);
            // 
            // dgvHistory
            // 
            dgvHistory.AllowUserToAddRows = false;
            dgvHistory.AllowUserToDeleteRows = false;
            dgvHistory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dgvHistory.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dgvHistory.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            headerCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = System.Drawing.SystemColors.Control;
            headerCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            headerCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            headerCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvHistory.ColumnHeadersDefaultCellStyle = headerCellStyle;
            dgvHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            colCreated,
            colMessage,
            colScheduledPeriod,
            colOnExit,
            colFrom,
            colUntil,
            colIsInstant});
            dgvHistory.Location = new System.Drawing.Point(12, 180);
            dgvHistory.MultiSelect = false;
            dgvHistory.Name = "dgvHistory";
            dgvHistory.ReadOnly = true;
            dgvHistory.RowHeadersVisible = false;
            dgvHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvHistory.Size = new System.Drawing.Size(617, 193);
            dgvHistory.TabIndex = 8;
            dgvHistory.VirtualMode = true;
            dgvHistory.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(dgvHistory_CellDoubleClick);
            dgvHistory.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(dgvHistory_CellFormatting);
            dgvHistory.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(dgvHistory_CellToolTipTextNeeded);
            dgvHistory.SelectionChanged += new System.EventHandler(dgvHistory_SelectionChanged);
            // 
            // colCreated
            // 
            colCreated.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            colCreated.DataPropertyName = "Created";
            colCreated.FillWeight = 123.4326F;
            colCreated.HeaderText = "Created";
            colCreated.MinimumWidth = 100;
            colCreated.Name = "Created";
            colCreated.ReadOnly = true;
            colCreated.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colMessage
            // 
            colMessage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            colMessage.DataPropertyName = "Message";
            colMessage.HeaderText = "Message";
            colMessage.Name = "Message";
            colMessage.ReadOnly = true;
            // 
            // colScheduledPeriod
            // 
            colScheduledPeriod.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            colScheduledPeriod.DataPropertyName = "ScheduledPeriod";
            colScheduledPeriod.HeaderText = "Scheduled from/to";
            colScheduledPeriod.MinimumWidth = 150;
            colScheduledPeriod.Name = "ScheduledPeriod";
            colScheduledPeriod.ReadOnly = true;
            colScheduledPeriod.Width = 150;
            // 
            // colOnExit
            // 
            colOnExit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            colOnExit.DataPropertyName = "DisplayOnClosing";
            onExitCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            colOnExit.DefaultCellStyle = onExitCellStyle;
            colOnExit.HeaderText = "On exit";
            colOnExit.MinimumWidth = 50;
            colOnExit.Name = "OnExit";
            colOnExit.ReadOnly = true;
            colOnExit.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            colOnExit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            colOnExit.Width = 50;
            // 
            // colFrom
            // 
            colFrom.DataPropertyName = "From";
            colFrom.HeaderText = "Column1";
            colFrom.Name = "From";
            colFrom.ReadOnly = true;
            colFrom.Visible = false;
            // 
            // colUntil
            // 
            colUntil.DataPropertyName = "Until";
            colUntil.HeaderText = "Column1";
            colUntil.Name = "Until";
            colUntil.ReadOnly = true;
            colUntil.Visible = false;
            // 
            // colIsInstant
            // 
            colIsInstant.DataPropertyName = "IsInstant";
            colIsInstant.HeaderText = "Broadcast instantly";
            colIsInstant.Name = "IsInstant";
            colIsInstant.ReadOnly = true;
            colIsInstant.Visible = false;
            // 
            // btnBroadcast
            // 
            btnBroadcast.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnBroadcast.Location = new System.Drawing.Point(552, 140);
            btnBroadcast.Name = "btnBroadcast";
            btnBroadcast.Size = new System.Drawing.Size(75, 23);
            btnBroadcast.TabIndex = 7;
            btnBroadcast.Text = "&Broadcast";
            btnBroadcast.UseVisualStyleBackColor = true;
            btnBroadcast.Click += new System.EventHandler(btnBroadcast_Click);
            // 
            // cbOnExit
            // 
            cbOnExit.Enabled = false;
            cbOnExit.Location = new System.Drawing.Point(384, 100);
            cbOnExit.Name = "cbOnExit";
            cbOnExit.Size = new System.Drawing.Size(247, 17);
            cbOnExit.TabIndex = 6;
            cbOnExit.Text = "Display on exiting rentaZo";
            cbOnExit.UseVisualStyleBackColor = true;
            // 
            // lblHistory
            // 
            lblHistory.AutoSize = true;
            lblHistory.Location = new System.Drawing.Point(12, 156);
            lblHistory.Name = "lblHistory";
            lblHistory.Size = new System.Drawing.Size(39, 13);
            lblHistory.TabIndex = 8;
            lblHistory.Text = "History";
            // 
            // lblUntil
            // 
            lblUntil.Location = new System.Drawing.Point(153, 127);
            lblUntil.Name = "lblUntil";
            lblUntil.Size = new System.Drawing.Size(58, 13);
            lblUntil.TabIndex = 7;
            lblUntil.Text = "Until";
            // 
            // lblFrom
            // 
            lblFrom.Location = new System.Drawing.Point(152, 102);
            lblFrom.Name = "lblFrom";
            lblFrom.Size = new System.Drawing.Size(58, 15);
            lblFrom.TabIndex = 6;
            lblFrom.Text = "From";
            // 
            // dtpUntil
            // 
            dtpUntil.Enabled = false;
            dtpUntil.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            dtpUntil.Location = new System.Drawing.Point(216, 124);
            dtpUntil.Name = "dtpUntil";
            dtpUntil.Size = new System.Drawing.Size(148, 20);
            dtpUntil.TabIndex = 5;
            // 
            // dtpFrom
            // 
            dtpFrom.Enabled = false;
            dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            dtpFrom.Location = new System.Drawing.Point(216, 98);
            dtpFrom.Name = "dtpFrom";
            dtpFrom.Size = new System.Drawing.Size(148, 20);
            dtpFrom.TabIndex = 4;
            // 
            // rbScheduled
            // 
            rbScheduled.Location = new System.Drawing.Point(12, 100);
            rbScheduled.Name = "rbScheduled";
            rbScheduled.Size = new System.Drawing.Size(121, 17);
            rbScheduled.TabIndex = 3;
            rbScheduled.Text = "Scheduled";
            rbScheduled.UseVisualStyleBackColor = true;
            rbScheduled.CheckedChanged += new System.EventHandler(rbScheduled_CheckedChanged);
            // 
            // rbInstant
            // 
            rbInstant.Checked = true;
            rbInstant.Location = new System.Drawing.Point(12, 80);
            rbInstant.Name = "rbInstant";
            rbInstant.Size = new System.Drawing.Size(121, 17);
            rbInstant.TabIndex = 2;
            rbInstant.TabStop = true;
            rbInstant.Text = "Instant";
            rbInstant.UseVisualStyleBackColor = true;
            // 
            // txtMessage
            // 
            txtMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtMessage.Location = new System.Drawing.Point(12, 28);
            txtMessage.MaxLength = 1000;
            txtMessage.Multiline = true;
            txtMessage.Name = "txtMessage";
            txtMessage.Size = new System.Drawing.Size(621, 40);
            txtMessage.TabIndex = 1;
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = true;
            lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            lblMessage.Location = new System.Drawing.Point(8, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(57, 13);
            lblMessage.TabIndex = 0;
            lblMessage.Text = "Message";
            // 
            // tpCleanup
            // 
            tpCleanup.Controls.Add(pbSave);
            tpCleanup.Controls.Add(horizontalLine1);
            tpCleanup.Controls.Add(btnSave);
            tpCleanup.Controls.Add(gbDeleteOptions);
            tpCleanup.Location = new System.Drawing.Point(4, 22);
            tpCleanup.Name = "tpCleanup";
            tpCleanup.Padding = new System.Windows.Forms.Padding(3);
            tpCleanup.Size = new System.Drawing.Size(642, 401);
            tpCleanup.TabIndex = 1;
            tpCleanup.Text = "Cleanup";
            tpCleanup.UseVisualStyleBackColor = true;
            // 
            // pbSave
            // 
            pbSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            pbSave.BackColor = System.Drawing.Color.Transparent;
            pbSave.Enabled = false;
            pbSave.Location = new System.Drawing.Point(518, 363);
            pbSave.Name = "pbSave";
            pbSave.Size = new System.Drawing.Size(32, 32);
            pbSave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pbSave.TabIndex = 14;
            pbSave.TabStop = false;
            pbSave.Visible = false;
            // 
            // horizontalLine1
            // 
            horizontalLine1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            horizontalLine1.Location = new System.Drawing.Point(8, 356);
            horizontalLine1.Name = "horizontalLine1";
            horizontalLine1.Size = new System.Drawing.Size(628, 10);
            horizontalLine1.TabIndex = 10;
            horizontalLine1.TabStop = false;
            // 
            // btnSave
            // 
            btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(556, 368);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 4;
            btnSave.Text = "&Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new System.EventHandler(btnSave_Click);
            // 
            // gbDeleteOptions
            // 
            gbDeleteOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gbDeleteOptions.Controls.Add(noPicker);
            gbDeleteOptions.Controls.Add(rbNever);
            gbDeleteOptions.Controls.Add(rbAuto);
            gbDeleteOptions.Controls.Add(rbAtOnce);
            gbDeleteOptions.Location = new System.Drawing.Point(8, 8);
            gbDeleteOptions.Name = "gbDeleteOptions";
            gbDeleteOptions.Size = new System.Drawing.Size(628, 120);
            gbDeleteOptions.TabIndex = 0;
            gbDeleteOptions.TabStop = false;
            gbDeleteOptions.Text = "Delete broadcast messages";
            // 
            // noPicker
            // 
            noPicker.Location = new System.Drawing.Point(285, 52);
            noPicker.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            noPicker.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            noPicker.Name = "noPicker";
            noPicker.Size = new System.Drawing.Size(48, 20);
            noPicker.TabIndex = 3;
            noPicker.ThousandsSeparator = true;
            noPicker.Value = new decimal(new int[] { 28, 0, 0, 0 });
            // 
            // rbNever
            // 
            rbNever.Location = new System.Drawing.Point(28, 76);
            rbNever.Name = "rbNever";
            rbNever.Size = new System.Drawing.Size(251, 17);
            rbNever.TabIndex = 1;
            rbNever.TabStop = true;
            rbNever.Text = "Never";
            rbNever.UseVisualStyleBackColor = true;
            // 
            // rbAuto
            // 
            rbAuto.Checked = true;
            rbAuto.Location = new System.Drawing.Point(28, 52);
            rbAuto.Name = "rbAuto";
            rbAuto.Size = new System.Drawing.Size(251, 17);
            rbAuto.TabIndex = 1;
            rbAuto.TabStop = true;
            rbAuto.Text = "Automatically after N days (1-1000)";
            rbAuto.UseVisualStyleBackColor = true;
            rbAuto.CheckedChanged += new System.EventHandler(rbAuto_CheckedChanged);
            // 
            // rbAtOnce
            // 
            rbAtOnce.Location = new System.Drawing.Point(28, 28);
            rbAtOnce.Name = "rbAtOnce";
            rbAtOnce.Size = new System.Drawing.Size(251, 17);
            rbAtOnce.TabIndex = 0;
            rbAtOnce.TabStop = true;
            rbAtOnce.Text = "Immediately";
            rbAtOnce.UseVisualStyleBackColor = true;
            // 
            // BroadcastMessageConfigPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tabControl);
            Name = "BroadcastMessageConfigPage";
            Size = new System.Drawing.Size(650, 427);
            tabControl.ResumeLayout(false);
            tpBroadcast.ResumeLayout(false);
            tpBroadcast.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pbSendBroadcast).EndInit();
            ((System.ComponentModel.ISupportInitialize)dgvHistory).EndInit();
            tpCleanup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pbSave).EndInit();
            gbDeleteOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)noPicker).EndInit();
            ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpBroadcast;
        private System.Windows.Forms.DataGridView dgvHistory;
        private System.Windows.Forms.Button btnBroadcast;
        private System.Windows.Forms.CheckBox cbOnExit;
        private System.Windows.Forms.Label lblHistory;
        private System.Windows.Forms.Label lblUntil;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.DateTimePicker dtpUntil;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.RadioButton rbScheduled;
        private System.Windows.Forms.RadioButton rbInstant;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.TabPage tpCleanup;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkDeleteAll;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkDelete;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkEdit;
        private System.Windows.Forms.GroupBox gbDeleteOptions;
        private System.Windows.Forms.RadioButton rbNever;
        private System.Windows.Forms.RadioButton rbAuto;
        private System.Windows.Forms.RadioButton rbAtOnce;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.NumericUpDown noPicker;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
        private System.Windows.Forms.PictureBox pbSendBroadcast;
        private System.Windows.Forms.PictureBox pbSave;
        private RentaZo.Controls.DateTimeColumn colCreated;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMessage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colScheduledPeriod;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOnExit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFrom;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUntil;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIsInstant;
    }
}
