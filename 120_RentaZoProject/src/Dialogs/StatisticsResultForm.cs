/*
 * Shows a finished statistics result as an HTML page inside an embedded result control, with
 * Export and Close buttons. HandleResult walks the result's documents to find out whether their
 * target language codes differ and to group document GUIDs by their language-independent group id.
 * It passes both to a new result handler, which writes the XML and HTML files, and then points the
 * control at that HTML file. Export uses the same handler, so it does nothing until HandleResult
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs
{
    public class StatisticsResultForm : Form
    {
        public StatisticsResultForm()
        {
            this.InitializeComponent();
            // Localized texts are applied after InitializeComponent because the controls must
            // exist before their texts can be set.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Stays null until HandleResult runs; the Export handler checks for this.
        /// </summary>
        private StatisticsResultHandler resultHandler;
        private StatisticsOptions options;
        private string projectName;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private StatisticsResultControl statisticsResultControl;
        private Panel panel1;
        private Button btnClose;
        private Button btnExport;

        public void HandleResult(StatisticsResult.StatInfo result, WeightConfig weightConfig)
        {
            projectName = result.HeaderInfo.Title;

            // The flag becomes true once any document's code differs from the one before it, and
            // it never goes back to false. For example, codes "de", "de", "fr" set it on the third
            // document; the first document is never compared because langCode is still null.
            bool langCodesMixed = false;
            string langCode = null;
            Dictionary<Guid, List<Guid>> langIndependentGroups = new Dictionary<Guid, List<Guid>>();
            foreach (StatisticsResult.DocumentInfo doc in result.DocumentInfos)
            {
                if (langCode != null && langCode != doc.DocInfo.TargetLangCode)
                    langCodesMixed = true;
                langCode = doc.DocInfo.TargetLangCode;

                // Documents with the same group id are collected into one list, in the order they
                // appear in DocumentInfos.
                if (langIndependentGroups.ContainsKey(doc.DocInfo.LangIndependentGroupId))
                    langIndependentGroups[doc.DocInfo.LangIndependentGroupId].Add(doc.DocGuid);
                else
                {
                    List<Guid> docGuids = new List<Guid>();
                    docGuids.Add(doc.DocGuid);
                    langIndependentGroups.Add(doc.DocInfo.LangIndependentGroupId, docGuids);
                }
            }

            resultHandler = new StatisticsResultHandler(langIndependentGroups, langCodesMixed, weightConfig, true);

            // This must run before Navigate, because it produces the HTML file that
            // ResultHTMLFilePath points to.
            resultHandler.SetStatInfoAndSaveXMLAndHTML(result);

            if (resultHandler != null)
            {
                statisticsResultControl.Navigate(resultHandler.ResultHTMLFilePath);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (resultHandler == null)
                return;

            // Preferences are reloaded on every click, so changes saved elsewhere since the form
            // opened are picked up.
            options = StatisticsPreferences.Load();

            StatisticsExportHelper.ShowExportForm(this, this.resultHandler, options, projectName);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.btnClose = new Button();
            this.btnExport = new Button();
            this.statisticsResultControl = new StatisticsResultControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.statisticsResultControl, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 41F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(864, 461);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 423);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(858, 35);
            this.panel1.TabIndex = 6;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(701, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(150, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = AnchorStyles.Right;
            this.btnExport.Location = new System.Drawing.Point(547, 5);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(150, 23);
            this.btnExport.TabIndex = 4;
            this.btnExport.Text = "&Export";
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // statisticsResultControl
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.statisticsResultControl, 2);
            this.statisticsResultControl.Dock = DockStyle.Fill;
            this.statisticsResultControl.Location = new System.Drawing.Point(3, 3);
            this.statisticsResultControl.Name = "statisticsResultControl";
            this.statisticsResultControl.Size = new System.Drawing.Size(858, 414);
            this.statisticsResultControl.TabIndex = 1;
            // 
            // StatisticsResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(864, 461);
            this.Controls.Add(this.tableLayoutPanel1);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "StatisticsResultForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Statistics";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
