using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject
{
    partial class TurnOffAutopilotAndAutomationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private TableLayoutPanel tableLayoutPanel;
        private Label lblInfo1;
        private Label lblInfo2;
        private CheckBox cbTurnOffAutomation;
        private Button btnNo;
        private Button btnYes;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TurnOffAutopilotAndAutomationForm));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblInfo1 = new System.Windows.Forms.Label();
            this.lblInfo2 = new System.Windows.Forms.Label();
            this.cbTurnOffAutomation = new System.Windows.Forms.CheckBox();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.lblInfo1, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblInfo2, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.cbTurnOffAutomation, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.btnNo, 2, 3);
            this.tableLayoutPanel.Controls.Add(this.btnYes, 1, 3);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(488, 159);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // lblInfo1
            // 
            this.lblInfo1.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.lblInfo1, 3);
            this.lblInfo1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfo1.Location = new System.Drawing.Point(3, 0);
            this.lblInfo1.Name = "lblInfo1";
            this.lblInfo1.Size = new System.Drawing.Size(482, 26);
            this.lblInfo1.TabIndex = 0;
            this.lblInfo1.Text = "Are you sure you want to turn off the autopilot? After you turn off the autopilot," +
    " you will have more options for customizing your project. This action cannot be " +
    "undone.";
            // 
            // lblInfo2
            // 
            this.lblInfo2.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.lblInfo2, 3);
            this.lblInfo2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfo2.Location = new System.Drawing.Point(3, 66);
            this.lblInfo2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 20);
            this.lblInfo2.Name = "lblInfo2";
            this.lblInfo2.Size = new System.Drawing.Size(482, 44);
            this.lblInfo2.TabIndex = 1;
            this.lblInfo2.Text = resources.GetString("lblInfo2.Text");
            // 
            // cbTurnOffAutomation
            // 
            this.cbTurnOffAutomation.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.cbTurnOffAutomation, 3);
            this.cbTurnOffAutomation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbTurnOffAutomation.Location = new System.Drawing.Point(5, 46);
            this.cbTurnOffAutomation.Margin = new System.Windows.Forms.Padding(5, 20, 3, 3);
            this.cbTurnOffAutomation.Name = "cbTurnOffAutomation";
            this.cbTurnOffAutomation.Size = new System.Drawing.Size(480, 17);
            this.cbTurnOffAutomation.TabIndex = 2;
            this.cbTurnOffAutomation.Text = "Turn off automated actions as well";
            this.cbTurnOffAutomation.UseVisualStyleBackColor = true;
            this.cbTurnOffAutomation.CheckedChanged += new System.EventHandler(this.cbTurnOffAutomation_CheckedChanged);
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Location = new System.Drawing.Point(410, 133);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(75, 23);
            this.btnNo.TabIndex = 3;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Location = new System.Drawing.Point(329, 133);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(75, 23);
            this.btnYes.TabIndex = 4;
            this.btnYes.Text = "Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            // 
            // TurnOffAutopilotAndAutomationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(512, 183);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TurnOffAutopilotAndAutomationForm";
            this.Padding = new System.Windows.Forms.Padding(12);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Turn off autopilot";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
