using RentaZo.Addins.Common.Utils;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.MosesMT
{
    partial class MosesMTOptionsForm
    {
        private IContainer components = null;
        private TextBox tbServerUrl;
        private Label lblServerUrl;
        private Button btnCancel;
        private Button btnOK;
        private ComboBox cbSourceLanguage;
        private ComboBox cbTargetLanguage;
        private Label lblSourceLanguage;
        private TableLayoutPanel tlpMain;
        private Label lblTargetLanguage;
        private FlowLayoutPanel flpButtons;

        /// <summary>
        /// Initializes designer-generated part of this form.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbServerUrl = new TextBox();
            this.lblServerUrl = new Label();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.cbSourceLanguage = new ComboBox();
            this.cbTargetLanguage = new ComboBox();
            this.lblSourceLanguage = new Label();
            this.tlpMain = new TableLayoutPanel();
            this.lblTargetLanguage = new Label();
            this.flpButtons = new FlowLayoutPanel();
            this.tlpMain.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();

            // tbServerUrl
            //
            this.tbServerUrl.Dock = DockStyle.Fill;
            this.tbServerUrl.Location = new System.Drawing.Point(158, 13);
            this.tbServerUrl.Name = "tbServerUrl";
            this.tbServerUrl.Size = new System.Drawing.Size(273, 20);
            this.tbServerUrl.TabIndex = 1;
            this.tbServerUrl.TextChanged += new EventHandler(this.tbServerUrl_TextChanged);

            // lblServerUrl
            //
            this.lblServerUrl.AutoSize = true;
            this.lblServerUrl.Dock = DockStyle.Fill;
            this.lblServerUrl.Location = new System.Drawing.Point(13, 10);
            this.lblServerUrl.Name = "lblServerUrl";
            this.lblServerUrl.Size = new System.Drawing.Size(139, 26);
            this.lblServerUrl.TabIndex = 0;
            this.lblServerUrl.Text = "Moses server URL";
            this.lblServerUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(346, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;

            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(265, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;

            // cbSourceLanguage
            //
            this.cbSourceLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSourceLanguage.FormattingEnabled = true;
            this.cbSourceLanguage.Location = new System.Drawing.Point(158, 39);
            this.cbSourceLanguage.Name = "cbSourceLanguage";
            this.cbSourceLanguage.Size = new System.Drawing.Size(194, 21);
            this.cbSourceLanguage.TabIndex = 3;
            this.cbSourceLanguage.SelectedIndexChanged += new System.EventHandler(this.cbLanguage_SelectedIndexChanged);

            // cbTargetLanguage
            //
            this.cbTargetLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbTargetLanguage.FormattingEnabled = true;
            this.cbTargetLanguage.Location = new System.Drawing.Point(158, 66);
            this.cbTargetLanguage.Name = "cbTargetLanguage";
            this.cbTargetLanguage.Size = new System.Drawing.Size(194, 21);
            this.cbTargetLanguage.TabIndex = 5;
            this.cbTargetLanguage.SelectedIndexChanged += new System.EventHandler(this.cbLanguage_SelectedIndexChanged);

            // lblSourceLanguage
            //
            this.lblSourceLanguage.AutoSize = true;
            this.lblSourceLanguage.Dock = DockStyle.Fill;
            this.lblSourceLanguage.Location = new System.Drawing.Point(13, 36);
            this.lblSourceLanguage.Name = "lblSourceLanguage";
            this.lblSourceLanguage.Size = new System.Drawing.Size(139, 27);
            this.lblSourceLanguage.TabIndex = 2;
            this.lblSourceLanguage.Text = "Moses MT source language";
            this.lblSourceLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // tlpMain
            //
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.cbTargetLanguage, 1, 2);
            this.tlpMain.Controls.Add(this.lblTargetLanguage, 0, 2);
            this.tlpMain.Controls.Add(this.cbSourceLanguage, 1, 1);
            this.tlpMain.Controls.Add(this.tbServerUrl, 1, 0);
            this.tlpMain.Controls.Add(this.lblSourceLanguage, 0, 1);
            this.tlpMain.Controls.Add(this.lblServerUrl, 0, 0);
            this.tlpMain.Controls.Add(this.flpButtons, 0, 3);
            this.tlpMain.Dock = DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.Padding = new Padding(10);
            this.tlpMain.RowCount = 4;
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.Size = new System.Drawing.Size(444, 131);
            this.tlpMain.TabIndex = 0;

            // lblTargetLanguage
            //
            this.lblTargetLanguage.AutoSize = true;
            this.lblTargetLanguage.Dock = DockStyle.Fill;
            this.lblTargetLanguage.Location = new System.Drawing.Point(13, 63);
            this.lblTargetLanguage.Name = "lblTargetLanguage";
            this.lblTargetLanguage.Size = new System.Drawing.Size(139, 27);
            this.lblTargetLanguage.TabIndex = 4;
            this.lblTargetLanguage.Text = "Moses MT target language";
            this.lblTargetLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // flpButtons
            //
            this.flpButtons.AutoSize = true;
            this.flpButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpMain.SetColumnSpan(this.flpButtons, 2);
            this.flpButtons.Controls.Add(this.btnCancel);
            this.flpButtons.Controls.Add(this.btnOK);
            this.flpButtons.Dock = DockStyle.Top;
            this.flpButtons.FlowDirection = FlowDirection.RightToLeft;
            this.flpButtons.Location = new System.Drawing.Point(10, 95);
            this.flpButtons.Margin = new Padding(0, 5, 0, 0);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.Size = new System.Drawing.Size(424, 29);
            this.flpButtons.TabIndex = 6;

            // MosesMTOptionsForm
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(444, 131);
            this.Controls.Add(this.tlpMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MosesMTOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Moses MT plugin settings";
            this.FormClosing += new FormClosingEventHandler(this.MosesMTOptionsForm_FormClosing);
            this.Load += new EventHandler(this.MosesMTOptionsForm_Load);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
