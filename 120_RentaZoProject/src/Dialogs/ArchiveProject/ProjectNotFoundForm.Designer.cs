using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.Dialogs.ArchiveProject
{
    public partial class ProjectNotFoundForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button btnCancel;
        private CheckBox cbDoForAll;
        private LinkLabelEx lnkChoose;
        private LinkLabelEx lnkSkip;
        private LinkLabelEx lnkRemove;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblMessage;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbDoForAll = new System.Windows.Forms.CheckBox();
            this.lnkChoose = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkSkip = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkRemove = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(299, 77);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cbDoForAll
            // 
            this.cbDoForAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbDoForAll.AutoSize = true;
            this.cbDoForAll.Location = new System.Drawing.Point(3, 83);
            this.cbDoForAll.Name = "cbDoForAll";
            this.cbDoForAll.Size = new System.Drawing.Size(160, 17);
            this.cbDoForAll.TabIndex = 8;
            this.cbDoForAll.Text = "&Do this for all further projects";
            this.cbDoForAll.UseVisualStyleBackColor = true;
            this.cbDoForAll.CheckedChanged += new System.EventHandler(this.cbDoForAll_CheckedChanged);
            // 
            // lnkChoose
            // 
            this.lnkChoose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkChoose.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lnkChoose, 2);
            this.lnkChoose.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkChoose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkChoose.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkChoose.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkChoose.Location = new System.Drawing.Point(3, 20);
            this.lnkChoose.Name = "lnkChoose";
            this.lnkChoose.Size = new System.Drawing.Size(227, 13);
            this.lnkChoose.TabIndex = 9;
            this.lnkChoose.TabStop = true;
            this.lnkChoose.Text = "C&hoose different folder for this project";
            this.lnkChoose.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkChoose_LinkClicked);
            // 
            // lnkSkip
            // 
            this.lnkSkip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkSkip.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lnkSkip, 2);
            this.lnkSkip.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkSkip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkSkip.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkSkip.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkSkip.Location = new System.Drawing.Point(3, 40);
            this.lnkSkip.Name = "lnkSkip";
            this.lnkSkip.Size = new System.Drawing.Size(32, 13);
            this.lnkSkip.TabIndex = 10;
            this.lnkSkip.TabStop = true;
            this.lnkSkip.Text = "&Skip";
            this.lnkSkip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSkip_LinkClicked);
            // 
            // lnkRemove
            // 
            this.lnkRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkRemove.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lnkRemove, 2);
            this.lnkRemove.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkRemove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkRemove.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkRemove.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkRemove.Location = new System.Drawing.Point(3, 60);
            this.lnkRemove.Name = "lnkRemove";
            this.lnkRemove.Size = new System.Drawing.Size(105, 13);
            this.lnkRemove.TabIndex = 11;
            this.lnkRemove.TabStop = true;
            this.lnkRemove.Text = "&Remove from list";
            this.lnkRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemove_LinkClicked);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblMessage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.cbDoForAll, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.lnkRemove, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lnkChoose, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lnkSkip, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(377, 103);
            this.tableLayoutPanel1.TabIndex = 12;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lblMessage, 2);
            this.lblMessage.Location = new System.Drawing.Point(3, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(0, 13);
            this.lblMessage.TabIndex = 13;
            // 
            // ProjectNotFoundForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 112);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 150);
            this.Name = "ProjectNotFoundForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Archived project not found";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
