namespace RentaZo.Project
{
    partial class AssignMultiUserControl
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
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            cbAssingThisRole = new System.Windows.Forms.CheckBox();
            gbAssignmentMode = new System.Windows.Forms.GroupBox();
            lnkCalculationMethod = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            cbUseWeigtedWordCount = new System.Windows.Forms.CheckBox();
            cbUseCalculatedDeadlines = new System.Windows.Forms.CheckBox();
            rbDistribute = new System.Windows.Forms.RadioButton();
            horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            llChaotsourcingUsers = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            rbChaotsourcing = new System.Windows.Forms.RadioButton();
            lblDeadline = new System.Windows.Forms.Label();
            dtpDeadline = new System.Windows.Forms.DateTimePicker();
            dtpBiddingDeadline = new System.Windows.Forms.DateTimePicker();
            llBiddingStatus = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            lblBidUntil = new System.Windows.Forms.Label();
            rbBidding = new System.Windows.Forms.RadioButton();
            rbSingleUser = new System.Windows.Forms.RadioButton();
            lblFixedSVDeadlines = new System.Windows.Forms.Label();
            lblFixedDeadline = new System.Windows.Forms.Label();
            gbUsersAndGroups = new System.Windows.Forms.GroupBox();
            cbUserGroups = new System.Windows.Forms.ComboBox();
            cbRentazoServer = new System.Windows.Forms.CheckBox();
            cbFilterByText = new System.Windows.Forms.CheckBox();
            cbFilterByLanguage = new System.Windows.Forms.CheckBox();
            lbFilterUsers = new System.Windows.Forms.Label();
            rbAllUsersFrom = new System.Windows.Forms.RadioButton();
            rbProjectUsers = new System.Windows.Forms.RadioButton();
            lbShowTheseUsers = new System.Windows.Forms.Label();
            userAndGroupBaseInfoDataGridView = new RentaZo.Controls.Grids.DataGridViewEx();
            Selected = new RentaZo.Controls.DataGridViewDisableCheckBoxColumn();
            Status = new System.Windows.Forms.DataGridViewImageColumn();
            nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            LanguagePairs = new System.Windows.Forms.DataGridViewTextBoxColumn();
            userAndGroupBaseInfoGuiBindingSource = new System.Windows.Forms.BindingSource(components);
            llResetSelection = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            llSelectAll = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            llSort = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            tbFilter = new System.Windows.Forms.TextBox();
            dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            splitContainer = new System.Windows.Forms.SplitContainer();
            lblMixedValues = new System.Windows.Forms.Label();
            tlpMain = new System.Windows.Forms.TableLayoutPanel();
            assignSubVendorGroupControl = new AssignSubVendorGroupControl();
            gbSubvendorMode = new System.Windows.Forms.GroupBox();
            rbAssignSubVendor = new System.Windows.Forms.RadioButton();
            rbAssignLocal = new System.Windows.Forms.RadioButton();
            toolTip = new System.Windows.Forms.ToolTip(components);
            dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            gbAssignmentMode.SuspendLayout();
            gbUsersAndGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)userAndGroupBaseInfoDataGridView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)userAndGroupBaseInfoGuiBindingSource).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            tlpMain.SuspendLayout();
            gbSubvendorMode.SuspendLayout();
            SuspendLayout();
            // 
            // cbAssingThisRole
            // 
            cbAssingThisRole.Checked = true;
            cbAssingThisRole.CheckState = System.Windows.Forms.CheckState.Checked;
            cbAssingThisRole.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            cbAssingThisRole.Location = new System.Drawing.Point(0, 0);
            cbAssingThisRole.Name = "cbAssingThisRole";
            cbAssingThisRole.Size = new System.Drawing.Size(484, 24);
            cbAssingThisRole.TabIndex = 0;
            cbAssingThisRole.Text = "Change assigned translator";
            cbAssingThisRole.UseVisualStyleBackColor = true;
            cbAssingThisRole.CheckedChanged += cbAssingThisRole_CheckedChanged;
            // 
            // gbAssignmentMode
            // 
            gbAssignmentMode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gbAssignmentMode.Controls.Add(lnkCalculationMethod);
            gbAssignmentMode.Controls.Add(cbUseWeigtedWordCount);
            gbAssignmentMode.Controls.Add(cbUseCalculatedDeadlines);
            gbAssignmentMode.Controls.Add(rbDistribute);
            gbAssignmentMode.Controls.Add(horizontalLine1);
            gbAssignmentMode.Controls.Add(llChaotsourcingUsers);
            gbAssignmentMode.Controls.Add(rbChaotsourcing);
            gbAssignmentMode.Controls.Add(lblDeadline);
            gbAssignmentMode.Controls.Add(dtpDeadline);
            gbAssignmentMode.Controls.Add(dtpBiddingDeadline);
            gbAssignmentMode.Controls.Add(llBiddingStatus);
            gbAssignmentMode.Controls.Add(lblBidUntil);
            gbAssignmentMode.Controls.Add(rbBidding);
            gbAssignmentMode.Controls.Add(rbSingleUser);
            gbAssignmentMode.Controls.Add(lblFixedSVDeadlines);
            gbAssignmentMode.Controls.Add(lblFixedDeadline);
            gbAssignmentMode.Location = new System.Drawing.Point(0, 146);
            gbAssignmentMode.Margin = new System.Windows.Forms.Padding(0);
            gbAssignmentMode.Name = "gbAssignmentMode";
            gbAssignmentMode.Size = new System.Drawing.Size(680, 128);
            gbAssignmentMode.TabIndex = 1;
            gbAssignmentMode.TabStop = false;
            gbAssignmentMode.Text = "Deadline and workflow type";
            // 
            // lnkCalculationMethod
            // 
            lnkCalculationMethod.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkCalculationMethod.Font = new System.Drawing.Font("Verdana", 8.25F);
            lnkCalculationMethod.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkCalculationMethod.LinkArea = new System.Windows.Forms.LinkArea(0, 22);
            lnkCalculationMethod.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            lnkCalculationMethod.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkCalculationMethod.Location = new System.Drawing.Point(524, 24);
            lnkCalculationMethod.Name = "lnkCalculationMethod";
            lnkCalculationMethod.Size = new System.Drawing.Size(152, 20);
            lnkCalculationMethod.TabIndex = 8;
            lnkCalculationMethod.TabStop = true;
            lnkCalculationMethod.Text = "Calculation method...";
            lnkCalculationMethod.UseCompatibleTextRendering = true;
            lnkCalculationMethod.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lnkCalculationMethod.LinkClicked += lnkCalculationMethod_LinkClicked;
            // 
            // cbUseWeigtedWordCount
            // 
            cbUseWeigtedWordCount.Checked = true;
            cbUseWeigtedWordCount.CheckState = System.Windows.Forms.CheckState.Checked;
            cbUseWeigtedWordCount.Location = new System.Drawing.Point(24, 104);
            cbUseWeigtedWordCount.Name = "cbUseWeigtedWordCount";
            cbUseWeigtedWordCount.Size = new System.Drawing.Size(340, 20);
            cbUseWeigtedWordCount.TabIndex = 19;
            cbUseWeigtedWordCount.Text = "Use weighted word counts, if available";
            cbUseWeigtedWordCount.UseVisualStyleBackColor = true;
            // 
            // cbUseCalculatedDeadlines
            // 
            cbUseCalculatedDeadlines.Location = new System.Drawing.Point(312, 19);
            cbUseCalculatedDeadlines.Name = "cbUseCalculatedDeadlines";
            cbUseCalculatedDeadlines.Size = new System.Drawing.Size(212, 24);
            cbUseCalculatedDeadlines.TabIndex = 7;
            cbUseCalculatedDeadlines.Text = "Use calculated deadlines";
            cbUseCalculatedDeadlines.UseVisualStyleBackColor = true;
            cbUseCalculatedDeadlines.CheckedChanged += cbUseCalculatedDeadlines_CheckedChanged;
            // 
            // rbDistribute
            // 
            rbDistribute.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            rbDistribute.Location = new System.Drawing.Point(8, 80);
            rbDistribute.Name = "rbDistribute";
            rbDistribute.Size = new System.Drawing.Size(344, 24);
            rbDistribute.TabIndex = 18;
            rbDistribute.Text = "Distribute documents";
            rbDistribute.UseVisualStyleBackColor = true;
            rbDistribute.CheckedChanged += rbDistribute_CheckedChanged;
            // 
            // horizontalLine1
            // 
            horizontalLine1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            horizontalLine1.Location = new System.Drawing.Point(8, 44);
            horizontalLine1.Name = "horizontalLine1";
            horizontalLine1.Size = new System.Drawing.Size(665, 8);
            horizontalLine1.TabIndex = 17;
            // 
            // llChaotsourcingUsers
            // 
            llChaotsourcingUsers.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llChaotsourcingUsers.Font = new System.Drawing.Font("Verdana", 8.25F);
            llChaotsourcingUsers.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llChaotsourcingUsers.LinkArea = new System.Windows.Forms.LinkArea(0, 9);
            llChaotsourcingUsers.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            llChaotsourcingUsers.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llChaotsourcingUsers.Location = new System.Drawing.Point(564, 56);
            llChaotsourcingUsers.Name = "llChaotsourcingUsers";
            llChaotsourcingUsers.Size = new System.Drawing.Size(108, 20);
            llChaotsourcingUsers.TabIndex = 16;
            llChaotsourcingUsers.TabStop = true;
            llChaotsourcingUsers.Text = "Users...";
            llChaotsourcingUsers.TextAlign = System.Drawing.ContentAlignment.TopRight;
            llChaotsourcingUsers.UseCompatibleTextRendering = true;
            llChaotsourcingUsers.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llChaotsourcingUsers.LinkClicked += llChaotsourcingUsers_LinkClicked;
            // 
            // rbChaotsourcing
            // 
            rbChaotsourcing.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            rbChaotsourcing.Location = new System.Drawing.Point(368, 52);
            rbChaotsourcing.Name = "rbChaotsourcing";
            rbChaotsourcing.Size = new System.Drawing.Size(192, 24);
            rbChaotsourcing.TabIndex = 2;
            rbChaotsourcing.Text = "GroupSourcing";
            rbChaotsourcing.UseVisualStyleBackColor = true;
            rbChaotsourcing.CheckedChanged += rbChaotsourcing_CheckedChanged;
            // 
            // lblDeadline
            // 
            lblDeadline.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblDeadline.Location = new System.Drawing.Point(8, 20);
            lblDeadline.Name = "lblDeadline";
            lblDeadline.Size = new System.Drawing.Size(152, 20);
            lblDeadline.TabIndex = 5;
            lblDeadline.Text = "Deadline";
            lblDeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dtpDeadline
            // 
            dtpDeadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            dtpDeadline.Location = new System.Drawing.Point(160, 20);
            dtpDeadline.MinDate = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
            dtpDeadline.Name = "dtpDeadline";
            dtpDeadline.Size = new System.Drawing.Size(148, 20);
            dtpDeadline.TabIndex = 6;
            // 
            // dtpBiddingDeadline
            // 
            dtpBiddingDeadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            dtpBiddingDeadline.Location = new System.Drawing.Point(524, 104);
            dtpBiddingDeadline.MinDate = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
            dtpBiddingDeadline.Name = "dtpBiddingDeadline";
            dtpBiddingDeadline.Size = new System.Drawing.Size(148, 20);
            dtpBiddingDeadline.TabIndex = 7;
            // 
            // llBiddingStatus
            // 
            llBiddingStatus.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llBiddingStatus.Font = new System.Drawing.Font("Verdana", 8.25F);
            llBiddingStatus.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llBiddingStatus.LinkArea = new System.Windows.Forms.LinkArea(0, 12);
            llBiddingStatus.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            llBiddingStatus.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llBiddingStatus.Location = new System.Drawing.Point(520, 84);
            llBiddingStatus.Name = "llBiddingStatus";
            llBiddingStatus.Size = new System.Drawing.Size(156, 20);
            llBiddingStatus.TabIndex = 15;
            llBiddingStatus.TabStop = true;
            llBiddingStatus.Text = "View status";
            llBiddingStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
            llBiddingStatus.UseCompatibleTextRendering = true;
            llBiddingStatus.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llBiddingStatus.LinkClicked += llBiddingStatus_LinkClicked;
            // 
            // lblBidUntil
            // 
            lblBidUntil.Location = new System.Drawing.Point(388, 104);
            lblBidUntil.Name = "lblBidUntil";
            lblBidUntil.Size = new System.Drawing.Size(136, 20);
            lblBidUntil.TabIndex = 4;
            lblBidUntil.Text = "Respond until";
            lblBidUntil.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbBidding
            // 
            rbBidding.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            rbBidding.Location = new System.Drawing.Point(368, 80);
            rbBidding.Name = "rbBidding";
            rbBidding.Size = new System.Drawing.Size(148, 24);
            rbBidding.TabIndex = 1;
            rbBidding.Text = "FirstAccept";
            rbBidding.UseVisualStyleBackColor = true;
            rbBidding.CheckedChanged += rbBidding_CheckedChanged;
            // 
            // rbSingleUser
            // 
            rbSingleUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            rbSingleUser.Location = new System.Drawing.Point(8, 52);
            rbSingleUser.Name = "rbSingleUser";
            rbSingleUser.Size = new System.Drawing.Size(344, 24);
            rbSingleUser.TabIndex = 0;
            rbSingleUser.Text = "Single user";
            rbSingleUser.UseVisualStyleBackColor = true;
            rbSingleUser.CheckedChanged += rbSingleUser_CheckedChanged;
            // 
            // lblFixedSVDeadlines
            // 
            lblFixedSVDeadlines.ForeColor = System.Drawing.Color.DarkRed;
            lblFixedSVDeadlines.Location = new System.Drawing.Point(160, 20);
            lblFixedSVDeadlines.Name = "lblFixedSVDeadlines";
            lblFixedSVDeadlines.Size = new System.Drawing.Size(516, 20);
            lblFixedSVDeadlines.TabIndex = 20;
            lblFixedSVDeadlines.Text = "Some of the deadlines cannot be changed, or there are mixed deadlines for various documents.";
            lblFixedSVDeadlines.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblFixedSVDeadlines.Visible = false;
            // 
            // lblFixedDeadline
            // 
            lblFixedDeadline.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblFixedDeadline.Location = new System.Drawing.Point(160, 20);
            lblFixedDeadline.Name = "lblFixedDeadline";
            lblFixedDeadline.Size = new System.Drawing.Size(148, 20);
            lblFixedDeadline.TabIndex = 21;
            lblFixedDeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblFixedDeadline.Visible = false;
            // 
            // gbUsersAndGroups
            // 
            gbUsersAndGroups.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gbUsersAndGroups.Controls.Add(cbUserGroups);
            gbUsersAndGroups.Controls.Add(cbRentazoServer);
            gbUsersAndGroups.Controls.Add(cbFilterByText);
            gbUsersAndGroups.Controls.Add(cbFilterByLanguage);
            gbUsersAndGroups.Controls.Add(lbFilterUsers);
            gbUsersAndGroups.Controls.Add(rbAllUsersFrom);
            gbUsersAndGroups.Controls.Add(rbProjectUsers);
            gbUsersAndGroups.Controls.Add(lbShowTheseUsers);
            gbUsersAndGroups.Controls.Add(userAndGroupBaseInfoDataGridView);
            gbUsersAndGroups.Controls.Add(llResetSelection);
            gbUsersAndGroups.Controls.Add(llSelectAll);
            gbUsersAndGroups.Controls.Add(llSort);
            gbUsersAndGroups.Controls.Add(tbFilter);
            gbUsersAndGroups.Location = new System.Drawing.Point(0, 274);
            gbUsersAndGroups.Margin = new System.Windows.Forms.Padding(0);
            gbUsersAndGroups.Name = "gbUsersAndGroups";
            gbUsersAndGroups.Size = new System.Drawing.Size(680, 282);
            gbUsersAndGroups.TabIndex = 2;
            gbUsersAndGroups.TabStop = false;
            gbUsersAndGroups.Text = "Users";
            // 
            // cbUserGroups
            // 
            cbUserGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbUserGroups.FormattingEnabled = true;
            cbUserGroups.Location = new System.Drawing.Point(367, 39);
            cbUserGroups.Name = "cbUserGroups";
            cbUserGroups.Size = new System.Drawing.Size(188, 21);
            cbUserGroups.TabIndex = 27;
            cbUserGroups.SelectedIndexChanged += CbUserGroups_SelectedIndexChanged;
            // 
            // cbRentazoServer
            // 
            cbRentazoServer.Checked = true;
            cbRentazoServer.CheckState = System.Windows.Forms.CheckState.Checked;
            cbRentazoServer.Location = new System.Drawing.Point(28, 96);
            cbRentazoServer.Name = "cbRentazoServer";
            cbRentazoServer.Size = new System.Drawing.Size(296, 20);
            cbRentazoServer.TabIndex = 24;
            cbRentazoServer.Text = "rentaZo TMS";
            cbRentazoServer.UseVisualStyleBackColor = true;
            cbRentazoServer.CheckedChanged += cbRentazoServer_CheckedChanged;
            // 
            // cbFilterByText
            // 
            cbFilterByText.Location = new System.Drawing.Point(367, 97);
            cbFilterByText.Name = "cbFilterByText";
            cbFilterByText.Size = new System.Drawing.Size(296, 20);
            cbFilterByText.TabIndex = 23;
            cbFilterByText.Text = "by text";
            cbFilterByText.UseVisualStyleBackColor = true;
            cbFilterByText.CheckedChanged += cbFilterByText_CheckedChanged;
            // 
            // cbFilterByLanguage
            // 
            cbFilterByLanguage.Location = new System.Drawing.Point(367, 69);
            cbFilterByLanguage.Name = "cbFilterByLanguage";
            cbFilterByLanguage.Size = new System.Drawing.Size(296, 20);
            cbFilterByLanguage.TabIndex = 22;
            cbFilterByLanguage.Text = "by language pair";
            cbFilterByLanguage.UseVisualStyleBackColor = true;
            cbFilterByLanguage.CheckedChanged += cbFilterByLanguage_CheckedChanged;
            // 
            // lbFilterUsers
            // 
            lbFilterUsers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lbFilterUsers.Location = new System.Drawing.Point(364, 16);
            lbFilterUsers.Name = "lbFilterUsers";
            lbFilterUsers.Size = new System.Drawing.Size(296, 20);
            lbFilterUsers.TabIndex = 21;
            lbFilterUsers.Text = "Filter users";
            lbFilterUsers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbAllUsersFrom
            // 
            rbAllUsersFrom.Location = new System.Drawing.Point(16, 68);
            rbAllUsersFrom.Name = "rbAllUsersFrom";
            rbAllUsersFrom.Size = new System.Drawing.Size(328, 24);
            rbAllUsersFrom.TabIndex = 20;
            rbAllUsersFrom.Text = "All users from...";
            rbAllUsersFrom.UseVisualStyleBackColor = true;
            rbAllUsersFrom.CheckedChanged += rbAllUsersFrom_CheckedChanged;
            // 
            // rbProjectUsers
            // 
            rbProjectUsers.Checked = true;
            rbProjectUsers.Location = new System.Drawing.Point(16, 40);
            rbProjectUsers.Name = "rbProjectUsers";
            rbProjectUsers.Size = new System.Drawing.Size(328, 24);
            rbProjectUsers.TabIndex = 19;
            rbProjectUsers.TabStop = true;
            rbProjectUsers.Text = "Project users";
            rbProjectUsers.UseVisualStyleBackColor = true;
            rbProjectUsers.CheckedChanged += rbProjectUsers_CheckedChanged;
            // 
            // lbShowTheseUsers
            // 
            lbShowTheseUsers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lbShowTheseUsers.Location = new System.Drawing.Point(12, 16);
            lbShowTheseUsers.Name = "lbShowTheseUsers";
            lbShowTheseUsers.Size = new System.Drawing.Size(340, 20);
            lbShowTheseUsers.TabIndex = 18;
            lbShowTheseUsers.Text = "Show these users";
            lbShowTheseUsers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // userAndGroupBaseInfoDataGridView
            // 
            userAndGroupBaseInfoDataGridView.AllowHomeEndInFullRowSelect = false;
            userAndGroupBaseInfoDataGridView.AllowUserToAddRows = false;
            userAndGroupBaseInfoDataGridView.AllowUserToDeleteRows = false;
            userAndGroupBaseInfoDataGridView.AllowUserToResizeColumns = false;
            userAndGroupBaseInfoDataGridView.AllowUserToResizeRows = false;
            userAndGroupBaseInfoDataGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            userAndGroupBaseInfoDataGridView.AutoGenerateColumns = false;
            userAndGroupBaseInfoDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            userAndGroupBaseInfoDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            userAndGroupBaseInfoDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            userAndGroupBaseInfoDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            userAndGroupBaseInfoDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Selected, Status, nameDataGridViewTextBoxColumn, descriptionDataGridViewTextBoxColumn, LanguagePairs });
            userAndGroupBaseInfoDataGridView.DataSource = userAndGroupBaseInfoGuiBindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            userAndGroupBaseInfoDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            userAndGroupBaseInfoDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            userAndGroupBaseInfoDataGridView.GridColor = System.Drawing.Color.Lavender;
            userAndGroupBaseInfoDataGridView.Location = new System.Drawing.Point(6, 171);
            userAndGroupBaseInfoDataGridView.MultiSelect = false;
            userAndGroupBaseInfoDataGridView.Name = "userAndGroupBaseInfoDataGridView";
            userAndGroupBaseInfoDataGridView.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            userAndGroupBaseInfoDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            userAndGroupBaseInfoDataGridView.RowHeadersVisible = false;
            userAndGroupBaseInfoDataGridView.RowHeadersWidth = 20;
            userAndGroupBaseInfoDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            userAndGroupBaseInfoDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            userAndGroupBaseInfoDataGridView.Size = new System.Drawing.Size(664, 83);
            userAndGroupBaseInfoDataGridView.StandardTab = true;
            userAndGroupBaseInfoDataGridView.TabIndex = 15;
            userAndGroupBaseInfoDataGridView.CellClick += userAndGroupBaseInfoDataGridView_CellClick;
            userAndGroupBaseInfoDataGridView.ColumnHeaderMouseClick += userAndGroupBaseInfoDataGridView_ColumnHeaderMouseClick;
            userAndGroupBaseInfoDataGridView.DataBindingComplete += DataGridView_DataBindingComplete;
            userAndGroupBaseInfoDataGridView.EnabledChanged += DataGridView_EnabledChanged;
            // 
            // Selected
            // 
            Selected.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            Selected.DataPropertyName = "Selected";
            Selected.HeaderText = "";
            Selected.Name = "Selected";
            Selected.ReadOnly = true;
            Selected.Width = 24;
            // 
            // Status
            // 
            Status.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            Status.DataPropertyName = "Status";
            Status.HeaderText = "";
            Status.Name = "Status";
            Status.ReadOnly = true;
            Status.Width = 5;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            nameDataGridViewTextBoxColumn.HeaderText = "Name";
            nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            nameDataGridViewTextBoxColumn.ReadOnly = true;
            nameDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            nameDataGridViewTextBoxColumn.Width = 60;
            // 
            // descriptionDataGridViewTextBoxColumn
            // 
            descriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            descriptionDataGridViewTextBoxColumn.FillWeight = 306F;
            descriptionDataGridViewTextBoxColumn.HeaderText = "Full name";
            descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            descriptionDataGridViewTextBoxColumn.ReadOnly = true;
            descriptionDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // LanguagePairs
            // 
            LanguagePairs.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            LanguagePairs.DataPropertyName = "LanguagePairs";
            LanguagePairs.FillWeight = 236F;
            LanguagePairs.HeaderText = "Languages";
            LanguagePairs.Name = "LanguagePairs";
            LanguagePairs.ReadOnly = true;
            LanguagePairs.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // userAndGroupBaseInfoGuiBindingSource
            // 
            userAndGroupBaseInfoGuiBindingSource.DataSource = typeof(Controls.Security.SelectableUserAndGroupBaseInfoGui);
            userAndGroupBaseInfoGuiBindingSource.Sort = "";
            // 
            // llResetSelection
            // 
            llResetSelection.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llResetSelection.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            llResetSelection.Font = new System.Drawing.Font("Verdana", 8.25F);
            llResetSelection.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llResetSelection.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            llResetSelection.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            llResetSelection.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llResetSelection.Location = new System.Drawing.Point(320, 257);
            llResetSelection.Name = "llResetSelection";
            llResetSelection.Size = new System.Drawing.Size(235, 20);
            llResetSelection.TabIndex = 14;
            llResetSelection.TabStop = true;
            llResetSelection.Text = "Clear selection";
            llResetSelection.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            llResetSelection.UseCompatibleTextRendering = true;
            llResetSelection.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llResetSelection.LinkClicked += llResetSelection_LinkClicked;
            // 
            // llSelectAll
            // 
            llSelectAll.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llSelectAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            llSelectAll.Font = new System.Drawing.Font("Verdana", 8.25F);
            llSelectAll.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llSelectAll.LinkArea = new System.Windows.Forms.LinkArea(0, 12);
            llSelectAll.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            llSelectAll.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llSelectAll.Location = new System.Drawing.Point(470, 257);
            llSelectAll.Name = "llSelectAll";
            llSelectAll.Size = new System.Drawing.Size(200, 20);
            llSelectAll.TabIndex = 15;
            llSelectAll.TabStop = true;
            llSelectAll.Text = "Select &all";
            llSelectAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            llSelectAll.UseCompatibleTextRendering = true;
            llSelectAll.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llSelectAll.LinkClicked += llSelectAll_LinkClicked;
            // 
            // llSort
            // 
            llSort.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llSort.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            llSort.Font = new System.Drawing.Font("Verdana", 8.25F);
            llSort.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llSort.LinkArea = new System.Windows.Forms.LinkArea(0, 27);
            llSort.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            llSort.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llSort.Location = new System.Drawing.Point(8, 257);
            llSort.Name = "llSort";
            llSort.Size = new System.Drawing.Size(308, 20);
            llSort.TabIndex = 13;
            llSort.TabStop = true;
            llSort.Text = "Sort selected items to top";
            llSort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            llSort.UseCompatibleTextRendering = true;
            llSort.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            llSort.LinkClicked += llSort_LinkClicked;
            // 
            // tbFilter
            // 
            tbFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbFilter.Location = new System.Drawing.Point(383, 121);
            tbFilter.Name = "tbFilter";
            tbFilter.Size = new System.Drawing.Size(145, 20);
            tbFilter.TabIndex = 11;
            tbFilter.TextChanged += tbFilter_TextChanged;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            dataGridViewCheckBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCheckBoxColumn1.HeaderText = "";
            dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            // 
            // splitContainer
            // 
            splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainer.IsSplitterFixed = true;
            splitContainer.Location = new System.Drawing.Point(0, 24);
            splitContainer.Margin = new System.Windows.Forms.Padding(0);
            splitContainer.Name = "splitContainer";
            splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.Controls.Add(lblMixedValues);
            splitContainer.Panel1MinSize = 0;
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.Controls.Add(tlpMain);
            splitContainer.Size = new System.Drawing.Size(680, 583);
            splitContainer.SplitterDistance = 26;
            splitContainer.SplitterWidth = 1;
            splitContainer.TabIndex = 7;
            // 
            // lblMixedValues
            // 
            lblMixedValues.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMixedValues.ForeColor = System.Drawing.Color.DarkRed;
            lblMixedValues.Location = new System.Drawing.Point(0, 0);
            lblMixedValues.Name = "lblMixedValues";
            lblMixedValues.Size = new System.Drawing.Size(680, 26);
            lblMixedValues.TabIndex = 7;
            lblMixedValues.Text = "Cannot display multiple workflow types";
            lblMixedValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpMain.Controls.Add(assignSubVendorGroupControl, 0, 1);
            tlpMain.Controls.Add(gbSubvendorMode, 0, 0);
            tlpMain.Controls.Add(gbAssignmentMode, 0, 2);
            tlpMain.Controls.Add(gbUsersAndGroups, 0, 3);
            tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpMain.Location = new System.Drawing.Point(0, 0);
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 4;
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tlpMain.Size = new System.Drawing.Size(680, 556);
            tlpMain.TabIndex = 20;
            // 
            // assignSubVendorGroupControl
            // 
            assignSubVendorGroupControl.Location = new System.Drawing.Point(0, 69);
            assignSubVendorGroupControl.Margin = new System.Windows.Forms.Padding(0);
            assignSubVendorGroupControl.Name = "assignSubVendorGroupControl";
            assignSubVendorGroupControl.Size = new System.Drawing.Size(680, 77);
            assignSubVendorGroupControl.TabIndex = 8;
            assignSubVendorGroupControl.Visible = false;
            // 
            // gbSubvendorMode
            // 
            gbSubvendorMode.Controls.Add(rbAssignSubVendor);
            gbSubvendorMode.Controls.Add(rbAssignLocal);
            gbSubvendorMode.Location = new System.Drawing.Point(0, 0);
            gbSubvendorMode.Margin = new System.Windows.Forms.Padding(0);
            gbSubvendorMode.Name = "gbSubvendorMode";
            gbSubvendorMode.Size = new System.Drawing.Size(680, 69);
            gbSubvendorMode.TabIndex = 8;
            gbSubvendorMode.TabStop = false;
            // 
            // rbAssignSubVendor
            // 
            rbAssignSubVendor.Location = new System.Drawing.Point(8, 40);
            rbAssignSubVendor.Name = "rbAssignSubVendor";
            rbAssignSubVendor.Size = new System.Drawing.Size(664, 24);
            rbAssignSubVendor.TabIndex = 1;
            rbAssignSubVendor.Text = "Assign to a subvendor";
            rbAssignSubVendor.UseVisualStyleBackColor = true;
            rbAssignSubVendor.CheckedChanged += rbAssignSubvendor_CheckedChanged;
            // 
            // rbAssignLocal
            // 
            rbAssignLocal.Checked = true;
            rbAssignLocal.Location = new System.Drawing.Point(8, 16);
            rbAssignLocal.Name = "rbAssignLocal";
            rbAssignLocal.Size = new System.Drawing.Size(664, 24);
            rbAssignLocal.TabIndex = 0;
            rbAssignLocal.TabStop = true;
            rbAssignLocal.Text = "Assign to a user of this organization";
            rbAssignLocal.UseVisualStyleBackColor = true;
            rbAssignLocal.CheckedChanged += rbAssignLocal_CheckedChanged;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            dataGridViewTextBoxColumn1.HeaderText = "Name";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn2.DataPropertyName = "Description";
            dataGridViewTextBoxColumn2.FillWeight = 130F;
            dataGridViewTextBoxColumn2.HeaderText = "Description";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn3.DataPropertyName = "LanguagePairs";
            dataGridViewTextBoxColumn3.HeaderText = "Languages";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // AssignMultiUserControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(splitContainer);
            Controls.Add(cbAssingThisRole);
            Name = "AssignMultiUserControl";
            Size = new System.Drawing.Size(682, 607);
            gbAssignmentMode.ResumeLayout(false);
            gbUsersAndGroups.ResumeLayout(false);
            gbUsersAndGroups.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)userAndGroupBaseInfoDataGridView).EndInit();
            ((System.ComponentModel.ISupportInitialize)userAndGroupBaseInfoGuiBindingSource).EndInit();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            tlpMain.ResumeLayout(false);
            gbSubvendorMode.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox cbAssingThisRole;
        private System.Windows.Forms.GroupBox gbAssignmentMode;
        private System.Windows.Forms.GroupBox gbUsersAndGroups;        
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llResetSelection;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llSelectAll;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llSort;
        private System.Windows.Forms.TextBox tbFilter;
        private System.Windows.Forms.RadioButton rbSingleUser;
        private System.Windows.Forms.DateTimePicker dtpDeadline;
        private System.Windows.Forms.Label lblDeadline;
        private System.Windows.Forms.RadioButton rbChaotsourcing;
        private System.Windows.Forms.RadioButton rbBidding;
        private System.Windows.Forms.DateTimePicker dtpBiddingDeadline;
        private System.Windows.Forms.Label lblBidUntil;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llBiddingStatus;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llChaotsourcingUsers;
        private Controls.Grids.DataGridViewEx userAndGroupBaseInfoDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.BindingSource userAndGroupBaseInfoGuiBindingSource;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Label lblMixedValues;
        private Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
        private System.Windows.Forms.CheckBox cbUseWeigtedWordCount;
        private System.Windows.Forms.RadioButton rbDistribute;
        private System.Windows.Forms.CheckBox cbFilterByText;
        private System.Windows.Forms.CheckBox cbFilterByLanguage;
        private System.Windows.Forms.Label lbFilterUsers;
        private System.Windows.Forms.RadioButton rbAllUsersFrom;
        private System.Windows.Forms.RadioButton rbProjectUsers;
        private System.Windows.Forms.Label lbShowTheseUsers;
        private System.Windows.Forms.CheckBox cbRentazoServer;
        private System.Windows.Forms.ToolTip toolTip;
        public delegate void DeadlineModeChangedHandler(bool useCalculatedDeadline);
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.GroupBox gbSubvendorMode;
        private System.Windows.Forms.RadioButton rbAssignSubVendor;
        private System.Windows.Forms.RadioButton rbAssignLocal;
        private AssignSubVendorGroupControl assignSubVendorGroupControl;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkCalculationMethod;
        private System.Windows.Forms.CheckBox cbUseCalculatedDeadlines;
        private System.Windows.Forms.Label lblFixedSVDeadlines;
        private System.Windows.Forms.Label lblFixedDeadline;
        private System.Windows.Forms.DataGridViewImageColumn Status;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn LanguagePairs;
        private Controls.DataGridViewDisableCheckBoxColumn Selected;
        private System.Windows.Forms.ComboBox cbUserGroups;
    }
}
