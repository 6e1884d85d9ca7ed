namespace RentaZo.Translation
{
    partial class LQAErrorDescriptionControl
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
            this.lblHighlightedText = new System.Windows.Forms.Label();
            this.lblCorretText = new System.Windows.Forms.Label();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtBComment = new System.Windows.Forms.TextBox();
            this.lblEnterNewComm = new System.Windows.Forms.Label();
            this.btnAddComment = new System.Windows.Forms.Button();
            this.cBoxDuplicate = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlNewComment = new System.Windows.Forms.Panel();
            this.txtBNewComment = new System.Windows.Forms.TextBox();
            this.pnlHighlightedEditbox = new System.Windows.Forms.Panel();
            this.pnlCorrectedEditBox = new System.Windows.Forms.Panel();
            this.pnlComments = new System.Windows.Forms.Panel();
            this.errorDescrGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlNewComment.SuspendLayout();
            this.pnlComments.SuspendLayout();
            this.errorDescrGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHighlightedText
            // 
            this.lblHighlightedText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHighlightedText.AutoSize = true;
            this.lblHighlightedText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHighlightedText.Location = new System.Drawing.Point(0, 0);
            this.lblHighlightedText.Margin = new System.Windows.Forms.Padding(0);
            this.lblHighlightedText.Name = "lblHighlightedText";
            this.lblHighlightedText.Size = new System.Drawing.Size(233, 20);
            this.lblHighlightedText.TabIndex = 0;
            this.lblHighlightedText.Text = "Original text";
            // 
            // lblCorretText
            // 
            this.lblCorretText.AutoSize = true;
            this.lblCorretText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCorretText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCorretText.Location = new System.Drawing.Point(233, 0);
            this.lblCorretText.Margin = new System.Windows.Forms.Padding(0);
            this.lblCorretText.Name = "lblCorretText";
            this.lblCorretText.Size = new System.Drawing.Size(234, 20);
            this.lblCorretText.TabIndex = 2;
            this.lblCorretText.Text = "Suggested correction";
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblComment.Location = new System.Drawing.Point(0, 168);
            this.lblComment.Margin = new System.Windows.Forms.Padding(0);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(233, 20);
            this.lblComment.TabIndex = 4;
            this.lblComment.Text = "Comment";
            // 
            // txtBComment
            // 
            this.txtBComment.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBComment.Location = new System.Drawing.Point(3, 1);
            this.txtBComment.Multiline = true;
            this.txtBComment.Name = "txtBComment";
            this.txtBComment.ReadOnly = true;
            this.txtBComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBComment.Size = new System.Drawing.Size(219, 136);
            this.txtBComment.TabIndex = 5;
            // 
            // lblEnterNewComm
            // 
            this.lblEnterNewComm.AutoSize = true;
            this.lblEnterNewComm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEnterNewComm.Location = new System.Drawing.Point(233, 168);
            this.lblEnterNewComm.Margin = new System.Windows.Forms.Padding(0);
            this.lblEnterNewComm.Name = "lblEnterNewComm";
            this.lblEnterNewComm.Size = new System.Drawing.Size(234, 20);
            this.lblEnterNewComm.TabIndex = 6;
            this.lblEnterNewComm.Text = "Enter new comment";
            // 
            // btnAddComment
            // 
            this.btnAddComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddComment.Enabled = false;
            this.btnAddComment.Location = new System.Drawing.Point(236, 281);
            this.btnAddComment.Name = "btnAddComment";
            this.btnAddComment.Size = new System.Drawing.Size(228, 52);
            this.btnAddComment.TabIndex = 8;
            this.btnAddComment.Text = "Add comment";
            this.btnAddComment.UseVisualStyleBackColor = true;
            this.btnAddComment.Click += new System.EventHandler(this.btnAddComment_Click);
            // 
            // cBoxDuplicate
            // 
            this.cBoxDuplicate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cBoxDuplicate.AutoSize = true;
            this.cBoxDuplicate.Location = new System.Drawing.Point(3, 342);
            this.cBoxDuplicate.Name = "cBoxDuplicate";
            this.cBoxDuplicate.Size = new System.Drawing.Size(227, 17);
            this.cBoxDuplicate.TabIndex = 9;
            this.cBoxDuplicate.Text = "This is a duplicate (repeated) error";
            this.cBoxDuplicate.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.btnAddComment, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblHighlightedText, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cBoxDuplicate, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblCorretText, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblComment, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblEnterNewComm, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.pnlNewComment, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.pnlHighlightedEditbox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlCorrectedEditBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlComments, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30.33F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19.67F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(467, 362);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // pnlNewComment
            // 
            this.pnlNewComment.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlNewComment.Controls.Add(this.txtBNewComment);
            this.pnlNewComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNewComment.Location = new System.Drawing.Point(236, 191);
            this.pnlNewComment.Name = "pnlNewComment";
            this.pnlNewComment.Padding = new System.Windows.Forms.Padding(3, 1, 1, 1);
            this.pnlNewComment.Size = new System.Drawing.Size(228, 84);
            this.pnlNewComment.TabIndex = 9;
            // 
            // txtBNewComment
            // 
            this.txtBNewComment.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBNewComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBNewComment.Location = new System.Drawing.Point(3, 1);
            this.txtBNewComment.Multiline = true;
            this.txtBNewComment.Name = "txtBNewComment";
            this.txtBNewComment.Size = new System.Drawing.Size(220, 78);
            this.txtBNewComment.TabIndex = 7;
            this.txtBNewComment.TextChanged += new System.EventHandler(this.txtBNewComment_TextChanged);
            // 
            // pnlHighlightedEditbox
            // 
            this.pnlHighlightedEditbox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlHighlightedEditbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHighlightedEditbox.Location = new System.Drawing.Point(3, 23);
            this.pnlHighlightedEditbox.Name = "pnlHighlightedEditbox";
            this.pnlHighlightedEditbox.Size = new System.Drawing.Size(227, 142);
            this.pnlHighlightedEditbox.TabIndex = 13;
            // 
            // pnlCorrectedEditBox
            // 
            this.pnlCorrectedEditBox.BackColor = System.Drawing.Color.Transparent;
            this.pnlCorrectedEditBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlCorrectedEditBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCorrectedEditBox.Location = new System.Drawing.Point(236, 23);
            this.pnlCorrectedEditBox.Name = "pnlCorrectedEditBox";
            this.pnlCorrectedEditBox.Size = new System.Drawing.Size(228, 142);
            this.pnlCorrectedEditBox.TabIndex = 14;
            // 
            // pnlComments
            // 
            this.pnlComments.BackColor = System.Drawing.Color.Transparent;
            this.pnlComments.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlComments.Controls.Add(this.txtBComment);
            this.pnlComments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlComments.Location = new System.Drawing.Point(3, 191);
            this.pnlComments.Name = "pnlComments";
            this.pnlComments.Padding = new System.Windows.Forms.Padding(3, 1, 1, 1);
            this.tableLayoutPanel1.SetRowSpan(this.pnlComments, 2);
            this.pnlComments.Size = new System.Drawing.Size(227, 142);
            this.pnlComments.TabIndex = 15;
            // 
            // errorDescrGroupBox
            // 
            this.errorDescrGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.errorDescrGroupBox.Controls.Add(this.tableLayoutPanel1);
            this.errorDescrGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorDescrGroupBox.Location = new System.Drawing.Point(0, 0);
            this.errorDescrGroupBox.Name = "errorDescrGroupBox";
            this.errorDescrGroupBox.Size = new System.Drawing.Size(473, 381);
            this.errorDescrGroupBox.TabIndex = 11;
            this.errorDescrGroupBox.TabStop = false;
            this.errorDescrGroupBox.Text = "Error description";
            // 
            // LQAErrorDescriptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.errorDescrGroupBox);
            this.Name = "LQAErrorDescriptionControl";
            this.Size = new System.Drawing.Size(473, 381);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlNewComment.ResumeLayout(false);
            this.pnlNewComment.PerformLayout();
            this.pnlComments.ResumeLayout(false);
            this.pnlComments.PerformLayout();
            this.errorDescrGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblHighlightedText;
        private System.Windows.Forms.Label lblCorretText;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.TextBox txtBComment;
        private System.Windows.Forms.Label lblEnterNewComm;
        private System.Windows.Forms.Button btnAddComment;
        private System.Windows.Forms.CheckBox cBoxDuplicate;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox errorDescrGroupBox;
        private System.Windows.Forms.Panel pnlHighlightedEditbox;
        private System.Windows.Forms.Panel pnlNewComment;
        private System.Windows.Forms.Panel pnlCorrectedEditBox;
        private System.Windows.Forms.Panel pnlComments;
        internal System.Windows.Forms.TextBox txtBNewComment;
    }
}
