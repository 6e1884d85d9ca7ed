/*
 * Modal dialog that shows the export report in an HTML panel and lets the user save it as an HTML
 * file. The constructor localizes the texts and attaches an ExportReportPage built from the data.
 * The window size is restored from user application data on load and stored there on close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.TranslationDocImportExport
{
    public class ExportReportForm : Form
    {
        private ExportReportPage page;

        private System.ComponentModel.IContainer components;
        private HtmlPanel htmlPanel;
        private Button btnOk;
        private Button btnSaveReport;

        public ExportReportForm(ExportReportData data)
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.page = new ExportReportPage(this.ParentForm, data);
            this.htmlPanel.HtmlPage = this.page;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            UserApplicationData.Instance.ExportReportFormSize = this.Size;
            // Persists the updated settings so the next report opens at this size.
            UserApplicationData.Instance.saveUserAppData();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Size size = UserApplicationData.Instance.ExportReportFormSize;
            // A stored size is applied only when both dimensions are positive, so without one the
            // designer size stays.
            if (size.Width > 0 && size.Height > 0)
            {
                this.Size = size;
            }
        }

        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = ".html";
                saveFileDialog.OverwritePrompt = true;
                string str1 = RentaZoResourceManager.Instance.GetString("ExportReportPage.HTMLFiles");
                // The filter string pairs an HTML files entry with an all files entry, both with
                // localized labels.
                string str2 = str1 + " (*.html)|*.html|" + RentaZoResourceManager.Instance.GetString("ExportReportPage.AllFiles") + " (*.*)|*.*";
                saveFileDialog.Filter = str2;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    htmlPanel.SaveContentAsHtmlFile(saveFileDialog.FileName);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Close button is both AcceptButton and CancelButton, so Enter and Esc both close the
        /// dialog with DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            htmlPanel = new HtmlPanel();
            btnOk = new Button();
            btnSaveReport = new Button();
            SuspendLayout();
            htmlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            htmlPanel.BorderStyle = BorderStyle.Fixed3D;
            htmlPanel.BrowserScrollbarsEnabled = true;
            htmlPanel.Location = new Point(8, 8);
            htmlPanel.Name = "htmlPanel";
            htmlPanel.Size = new Size(1066, 466);
            htmlPanel.TabIndex = 0;
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(971, 480);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(101, 23);
            btnOk.TabIndex = 2;
            btnOk.Text = "&Close";
            btnOk.UseVisualStyleBackColor = true;
            btnSaveReport.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSaveReport.Location = new Point(843, 480);
            btnSaveReport.Name = "btnSaveReport";
            btnSaveReport.Size = new Size(122, 23);
            btnSaveReport.TabIndex = 1;
            btnSaveReport.Text = "&Save report";
            btnSaveReport.UseVisualStyleBackColor = true;
            btnSaveReport.Click += btnSaveReport_Click;
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnOk;
            ClientSize = new Size(1084, 511);
            Controls.Add(btnSaveReport);
            Controls.Add(btnOk);
            Controls.Add(htmlPanel);
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(500, 300);
            Name = "ExportReportForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Document export report";
            ResumeLayout(false);
        }
    }
}
