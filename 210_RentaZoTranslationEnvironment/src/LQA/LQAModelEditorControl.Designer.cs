namespace RentaZo.TranslationEnvironment.LQA.Legacy
{
    partial class LQAModelEditorControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.dgvCategories = new System.Windows.Forms.DataGridView();
            this.cBoxUSeSeverityLevels = new System.Windows.Forms.CheckBox();
            this.cBoxRequireCommentingOnErrors = new System.Windows.Forms.CheckBox();
            this.cBoxUsePenaltyPoints = new System.Windows.Forms.CheckBox();
            this.grBoxSettings = new System.Windows.Forms.GroupBox();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.lstBoxSeverities = new System.Windows.Forms.ListBox();
            this.txtBNewSeverity = new System.Windows.Forms.TextBox();
            this.btnAddSeverity = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.lblEnterSeverities = new System.Windows.Forms.Label();
            this.grBoxErrorSeverity = new System.Windows.Forms.GroupBox();
            this.btnUpdateSeverity = new System.Windows.Forms.Button();
            this.txtBComment = new System.Windows.Forms.TextBox();
            this.linkLblRemoveCat = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.linkLblAddNewCat = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCategories)).BeginInit();
            this.grBoxSettings.SuspendLayout();
            this.grBoxErrorSeverity.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvCategories
            // 
            this.dgvCategories.AllowUserToDeleteRows = false;
            this.dgvCategories.AllowUserToResizeRows = false;
            this.dgvCategories.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvCategories.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvCategories.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvCategories.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCategories.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvCategories.Location = new System.Drawing.Point(0, 201);
            this.dgvCategories.Margin = new System.Windows.Forms.Padding(0);
            this.dgvCategories.Name = "dgvCategories";
            this.dgvCategories.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvCategories.ShowEditingIcon = false;
            this.dgvCategories.Size = new System.Drawing.Size(610, 154);
            this.dgvCategories.TabIndex = 11;
            this.dgvCategories.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCategories_CellClick);
            this.dgvCategories.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCategories_CellContentClick);
            this.dgvCategories.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvCategories_CellFormatting);
            this.dgvCategories.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCategories_CellLeave);
            this.dgvCategories.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvCategories_CellValidating);
            this.dgvCategories.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgvCategories_DataBindingComplete);
            this.dgvCategories.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvCategories_DataError);
            this.dgvCategories.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvCategories_EditingControlShowing);
            this.dgvCategories.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCategories_RowEnter);
            this.dgvCategories.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvCategories_RowsAdded);
            this.dgvCategories.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCategories_RowValidated);
            this.dgvCategories.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvCategories_RowValidating);
            this.dgvCategories.SelectionChanged += new System.EventHandler(this.dgvCategories_SelectionChanged);
            this.dgvCategories.Click += new System.EventHandler(this.dgvCategories_Click);
            // 
            // cBoxUSeSeverityLevels
            // 
            this.cBoxUSeSeverityLevels.AutoCheck = false;
            this.cBoxUSeSeverityLevels.AutoSize = true;
            this.cBoxUSeSeverityLevels.Location = new System.Drawing.Point(8, 130);
            this.cBoxUSeSeverityLevels.Name = "cBoxUSeSeverityLevels";
            this.cBoxUSeSeverityLevels.Size = new System.Drawing.Size(188, 17);
            this.cBoxUSeSeverityLevels.TabIndex = 3;
            this.cBoxUSeSeverityLevels.Text = "The QA model uses severity levels";
            this.cBoxUSeSeverityLevels.UseVisualStyleBackColor = true;
            this.cBoxUSeSeverityLevels.CheckedChanged += new System.EventHandler(this.cBoxUSeSeverityLevels_CheckedChanged);
            this.cBoxUSeSeverityLevels.Click += new System.EventHandler(this.cBoxUSeSeverityLevels_Click);
            // 
            // cBoxRequireCommentingOnErrors
            // 
            this.cBoxRequireCommentingOnErrors.AutoSize = true;
            this.cBoxRequireCommentingOnErrors.Location = new System.Drawing.Point(8, 86);
            this.cBoxRequireCommentingOnErrors.Name = "cBoxRequireCommentingOnErrors";
            this.cBoxRequireCommentingOnErrors.Size = new System.Drawing.Size(167, 17);
            this.cBoxRequireCommentingOnErrors.TabIndex = 2;
            this.cBoxRequireCommentingOnErrors.Text = "Require commenting on errors";
            this.cBoxRequireCommentingOnErrors.UseVisualStyleBackColor = true;
            this.cBoxRequireCommentingOnErrors.CheckedChanged += new System.EventHandler(this.cBoxRequireCommentingOnErrors_CheckedChanged);
            // 
            // cBoxUsePenaltyPoints
            // 
            this.cBoxUsePenaltyPoints.AutoCheck = false;
            this.cBoxUsePenaltyPoints.AutoSize = true;
            this.cBoxUsePenaltyPoints.Location = new System.Drawing.Point(8, 46);
            this.cBoxUsePenaltyPoints.Name = "cBoxUsePenaltyPoints";
            this.cBoxUsePenaltyPoints.Size = new System.Drawing.Size(187, 17);
            this.cBoxUsePenaltyPoints.TabIndex = 1;
            this.cBoxUsePenaltyPoints.Text = "The QA model uses penalty points";
            this.cBoxUsePenaltyPoints.UseVisualStyleBackColor = true;
            this.cBoxUsePenaltyPoints.CheckedChanged += new System.EventHandler(this.cBoxUsePenaltyPoints_CheckedChanged);
            this.cBoxUsePenaltyPoints.Click += new System.EventHandler(this.cBoxUsePenaltyPoints_Click);
            // 
            // grBoxSettings
            // 
            this.grBoxSettings.Controls.Add(this.cBoxUsePenaltyPoints);
            this.grBoxSettings.Controls.Add(this.cBoxRequireCommentingOnErrors);
            this.grBoxSettings.Controls.Add(this.cBoxUSeSeverityLevels);
            this.grBoxSettings.Location = new System.Drawing.Point(0, 6);
            this.grBoxSettings.Margin = new System.Windows.Forms.Padding(0);
            this.grBoxSettings.Name = "grBoxSettings";
            this.grBoxSettings.Padding = new System.Windows.Forms.Padding(0);
            this.grBoxSettings.Size = new System.Drawing.Size(262, 195);
            this.grBoxSettings.TabIndex = 0;
            this.grBoxSettings.TabStop = false;
            this.grBoxSettings.Text = "Settings";
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveUp.Location = new System.Drawing.Point(220, 40);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(104, 23);
            this.btnMoveUp.TabIndex = 9;
            this.btnMoveUp.Text = "Move up";
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveDown.Location = new System.Drawing.Point(220, 69);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(104, 23);
            this.btnMoveDown.TabIndex = 8;
            this.btnMoveDown.Text = "Move down";
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // lstBoxSeverities
            // 
            this.lstBoxSeverities.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstBoxSeverities.FormattingEnabled = true;
            this.lstBoxSeverities.Location = new System.Drawing.Point(9, 40);
            this.lstBoxSeverities.Name = "lstBoxSeverities";
            this.lstBoxSeverities.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstBoxSeverities.Size = new System.Drawing.Size(202, 108);
            this.lstBoxSeverities.TabIndex = 10;
            this.lstBoxSeverities.SelectedIndexChanged += new System.EventHandler(this.lstBoxSeverities_SelectedIndexChanged);
            this.lstBoxSeverities.DataSourceChanged += new System.EventHandler(this.lstBoxSeverities_DataSourceChanged);
            this.lstBoxSeverities.EnabledChanged += new System.EventHandler(this.lstBoxSeverities_EnabledChanged);
            // 
            // txtBNewSeverity
            // 
            this.txtBNewSeverity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBNewSeverity.Location = new System.Drawing.Point(9, 158);
            this.txtBNewSeverity.Name = "txtBNewSeverity";
            this.txtBNewSeverity.Size = new System.Drawing.Size(202, 20);
            this.txtBNewSeverity.TabIndex = 4;
            this.txtBNewSeverity.TextChanged += new System.EventHandler(this.txtBNewSeverity_TextChanged);
            // 
            // btnAddSeverity
            // 
            this.btnAddSeverity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddSeverity.Location = new System.Drawing.Point(220, 155);
            this.btnAddSeverity.Name = "btnAddSeverity";
            this.btnAddSeverity.Size = new System.Drawing.Size(104, 23);
            this.btnAddSeverity.TabIndex = 5;
            this.btnAddSeverity.Text = "Add";
            this.btnAddSeverity.UseVisualStyleBackColor = true;
            this.btnAddSeverity.Click += new System.EventHandler(this.btnAddSeverity_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.Location = new System.Drawing.Point(220, 98);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(104, 23);
            this.btnRemove.TabIndex = 7;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // lblEnterSeverities
            // 
            this.lblEnterSeverities.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblEnterSeverities.AutoSize = true;
            this.lblEnterSeverities.Location = new System.Drawing.Point(3, 20);
            this.lblEnterSeverities.Name = "lblEnterSeverities";
            this.lblEnterSeverities.Size = new System.Drawing.Size(163, 13);
            this.lblEnterSeverities.TabIndex = 11;
            this.lblEnterSeverities.Text = "Enter the levels in the box below:";
            // 
            // grBoxErrorSeverity
            // 
            this.grBoxErrorSeverity.Controls.Add(this.btnUpdateSeverity);
            this.grBoxErrorSeverity.Controls.Add(this.lblEnterSeverities);
            this.grBoxErrorSeverity.Controls.Add(this.btnRemove);
            this.grBoxErrorSeverity.Controls.Add(this.btnAddSeverity);
            this.grBoxErrorSeverity.Controls.Add(this.txtBNewSeverity);
            this.grBoxErrorSeverity.Controls.Add(this.lstBoxSeverities);
            this.grBoxErrorSeverity.Controls.Add(this.btnMoveDown);
            this.grBoxErrorSeverity.Controls.Add(this.btnMoveUp);
            this.grBoxErrorSeverity.Location = new System.Drawing.Point(278, 6);
            this.grBoxErrorSeverity.Margin = new System.Windows.Forms.Padding(0);
            this.grBoxErrorSeverity.Name = "grBoxErrorSeverity";
            this.grBoxErrorSeverity.Padding = new System.Windows.Forms.Padding(0);
            this.grBoxErrorSeverity.Size = new System.Drawing.Size(332, 195);
            this.grBoxErrorSeverity.TabIndex = 15;
            this.grBoxErrorSeverity.TabStop = false;
            this.grBoxErrorSeverity.Text = "Error severity";
            // 
            // btnUpdateSeverity
            // 
            this.btnUpdateSeverity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdateSeverity.Location = new System.Drawing.Point(220, 127);
            this.btnUpdateSeverity.Name = "btnUpdateSeverity";
            this.btnUpdateSeverity.Size = new System.Drawing.Size(104, 23);
            this.btnUpdateSeverity.TabIndex = 6;
            this.btnUpdateSeverity.Text = "Update";
            this.btnUpdateSeverity.UseVisualStyleBackColor = true;
            this.btnUpdateSeverity.Click += new System.EventHandler(this.btnUpdateSeverity_Click);
            // 
            // txtBComment
            // 
            this.txtBComment.Location = new System.Drawing.Point(0, 361);
            this.txtBComment.Margin = new System.Windows.Forms.Padding(0);
            this.txtBComment.Multiline = true;
            this.txtBComment.Name = "txtBComment";
            this.txtBComment.Size = new System.Drawing.Size(610, 38);
            this.txtBComment.TabIndex = 12;
            // 
            // linkLblRemoveCat
            // 
            this.linkLblRemoveCat.AutoSize = true;
            this.linkLblRemoveCat.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkLblRemoveCat.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linkLblRemoveCat.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLblRemoveCat.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linkLblRemoveCat.Location = new System.Drawing.Point(553, 408);
            this.linkLblRemoveCat.Name = "linkLblRemoveCat";
            this.linkLblRemoveCat.Size = new System.Drawing.Size(54, 13);
            this.linkLblRemoveCat.TabIndex = 14;
            this.linkLblRemoveCat.TabStop = true;
            this.linkLblRemoveCat.Text = "Remove";
            this.linkLblRemoveCat.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLblRemoveCat_LinkClicked);
            // 
            // linkLblAddNewCat
            // 
            this.linkLblAddNewCat.AutoSize = true;
            this.linkLblAddNewCat.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkLblAddNewCat.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linkLblAddNewCat.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLblAddNewCat.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linkLblAddNewCat.Location = new System.Drawing.Point(4, 408);
            this.linkLblAddNewCat.Name = "linkLblAddNewCat";
            this.linkLblAddNewCat.Size = new System.Drawing.Size(29, 13);
            this.linkLblAddNewCat.TabIndex = 13;
            this.linkLblAddNewCat.TabStop = true;
            this.linkLblAddNewCat.Text = "Add";
            this.linkLblAddNewCat.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLblAddNewCat_LinkClicked);
            // 
            // LQAModelEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtBComment);
            this.Controls.Add(this.grBoxErrorSeverity);
            this.Controls.Add(this.grBoxSettings);
            this.Controls.Add(this.linkLblRemoveCat);
            this.Controls.Add(this.linkLblAddNewCat);
            this.Controls.Add(this.dgvCategories);
            this.Name = "LQAModelEditorControl";
            this.Size = new System.Drawing.Size(610, 427);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCategories)).EndInit();
            this.grBoxSettings.ResumeLayout(false);
            this.grBoxSettings.PerformLayout();
            this.grBoxErrorSeverity.ResumeLayout(false);
            this.grBoxErrorSeverity.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx linkLblRemoveCat;
        private System.Windows.Forms.DataGridView dgvCategories;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx linkLblAddNewCat;
        private System.Windows.Forms.CheckBox cBoxUSeSeverityLevels;
        private System.Windows.Forms.CheckBox cBoxRequireCommentingOnErrors;
        private System.Windows.Forms.CheckBox cBoxUsePenaltyPoints;
        private System.Windows.Forms.GroupBox grBoxSettings;
        private System.Windows.Forms.Button btnMoveUp;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.ListBox lstBoxSeverities;
        private System.Windows.Forms.TextBox txtBNewSeverity;
        private System.Windows.Forms.Button btnAddSeverity;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Label lblEnterSeverities;
        private System.Windows.Forms.GroupBox grBoxErrorSeverity;
        private System.Windows.Forms.Button btnUpdateSeverity;
        private System.Windows.Forms.TextBox txtBComment;
    }
}
