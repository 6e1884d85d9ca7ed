using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Activator;
using RentaZo.Activator.Common;
using Microsoft.Win32;


namespace RentaZo.LicenseChecker
{
    public partial class MainForm : Form
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pnlHorizontalLine22 = new System.Windows.Forms.Panel();
            this.headerControl = new RentaZo.LicenseChecker.HeaderControl();
            this.pnlHorizontalLine11 = new System.Windows.Forms.Panel();
            this.pnlHorizontalLine21 = new System.Windows.Forms.Panel();
            this.pnlHorizontalLine12 = new System.Windows.Forms.Panel();
            this.tlpNavigationBar = new System.Windows.Forms.TableLayoutPanel();
            this.btnRefreshLicenseInformation = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.tlpNavigationBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.pnlHorizontalLine22, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.headerControl, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.pnlHorizontalLine11, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.pnlHorizontalLine21, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.pnlHorizontalLine12, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.tlpNavigationBar, 0, 6);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 7;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(684, 461);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // pnlHorizontalLine22
            // 
            this.pnlHorizontalLine22.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlHorizontalLine22.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHorizontalLine22.Location = new System.Drawing.Point(0, 425);
            this.pnlHorizontalLine22.Margin = new System.Windows.Forms.Padding(0);
            this.pnlHorizontalLine22.Name = "pnlHorizontalLine22";
            this.pnlHorizontalLine22.Size = new System.Drawing.Size(684, 1);
            this.pnlHorizontalLine22.TabIndex = 4;
            // 
            // headerControl
            // 
            this.headerControl.BackColor = System.Drawing.SystemColors.Window;
            this.headerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerControl.Location = new System.Drawing.Point(0, 0);
            this.headerControl.Margin = new System.Windows.Forms.Padding(0);
            this.headerControl.Name = "headerControl";
            this.headerControl.ShowWarningIcon = true;
            this.headerControl.Size = new System.Drawing.Size(684, 80);
            this.headerControl.TabIndex = 0;
            this.headerControl.Title = "Title";
            // 
            // pnlHorizontalLine11
            // 
            this.pnlHorizontalLine11.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlHorizontalLine11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHorizontalLine11.Location = new System.Drawing.Point(0, 80);
            this.pnlHorizontalLine11.Margin = new System.Windows.Forms.Padding(0);
            this.pnlHorizontalLine11.Name = "pnlHorizontalLine11";
            this.pnlHorizontalLine11.Size = new System.Drawing.Size(684, 1);
            this.pnlHorizontalLine11.TabIndex = 1;
            // 
            // pnlHorizontalLine21
            // 
            this.pnlHorizontalLine21.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlHorizontalLine21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHorizontalLine21.Location = new System.Drawing.Point(0, 424);
            this.pnlHorizontalLine21.Margin = new System.Windows.Forms.Padding(0);
            this.pnlHorizontalLine21.Name = "pnlHorizontalLine21";
            this.pnlHorizontalLine21.Size = new System.Drawing.Size(684, 1);
            this.pnlHorizontalLine21.TabIndex = 3;
            // 
            // pnlHorizontalLine12
            // 
            this.pnlHorizontalLine12.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlHorizontalLine12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHorizontalLine12.Location = new System.Drawing.Point(0, 81);
            this.pnlHorizontalLine12.Margin = new System.Windows.Forms.Padding(0);
            this.pnlHorizontalLine12.Name = "pnlHorizontalLine12";
            this.pnlHorizontalLine12.Size = new System.Drawing.Size(684, 1);
            this.pnlHorizontalLine12.TabIndex = 2;
            // 
            // tlpNavigationBar
            // 
            this.tlpNavigationBar.AutoSize = true;
            this.tlpNavigationBar.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpNavigationBar.ColumnCount = 5;
            this.tlpNavigationBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpNavigationBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpNavigationBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpNavigationBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpNavigationBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpNavigationBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpNavigationBar.Controls.Add(this.btnRefreshLicenseInformation, 0, 0);
            this.tlpNavigationBar.Controls.Add(this.btnBack, 2, 0);
            this.tlpNavigationBar.Controls.Add(this.btnNext, 3, 0);
            this.tlpNavigationBar.Controls.Add(this.btnCancel, 4, 0);
            this.tlpNavigationBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpNavigationBar.Location = new System.Drawing.Point(3, 429);
            this.tlpNavigationBar.Name = "tlpNavigationBar";
            this.tlpNavigationBar.RowCount = 1;
            this.tlpNavigationBar.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpNavigationBar.Size = new System.Drawing.Size(678, 29);
            this.tlpNavigationBar.TabIndex = 5;
            // 
            // btnRefreshLicenseInformation
            // 
            this.btnRefreshLicenseInformation.AutoSize = true;
            this.btnRefreshLicenseInformation.Location = new System.Drawing.Point(3, 3);
            this.btnRefreshLicenseInformation.Name = "btnRefreshLicenseInformation";
            this.btnRefreshLicenseInformation.Size = new System.Drawing.Size(144, 23);
            this.btnRefreshLicenseInformation.TabIndex = 0;
            this.btnRefreshLicenseInformation.Text = "Refresh license information";
            this.btnRefreshLicenseInformation.UseVisualStyleBackColor = true;
            this.btnRefreshLicenseInformation.Click += new System.EventHandler(this.btnRefreshLicenseInformation_Click);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(423, 3);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(80, 23);
            this.btnBack.TabIndex = 1;
            this.btnBack.Text = "< Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(509, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(80, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(595, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 461);
            this.Controls.Add(this.tableLayoutPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 500);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Setup - rentaZo";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.tlpNavigationBar.ResumeLayout(false);
            this.tlpNavigationBar.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel tableLayoutPanel;
        private HeaderControl headerControl;
        private Panel pnlHorizontalLine11;
        private Panel pnlHorizontalLine21;
        private Panel pnlHorizontalLine22;
        private Panel pnlHorizontalLine12;
        private TableLayoutPanel tlpNavigationBar;
        private Button btnRefreshLicenseInformation;
        private Button btnBack;
        private Button btnNext;
        private Button btnCancel;
    }
}
