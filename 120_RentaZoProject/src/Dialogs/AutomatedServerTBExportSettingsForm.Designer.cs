using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Termbase.GUI.Export;

namespace RentaZo.Project.Dialogs;

partial class AutomatedServerTBExportSettingsForm
{
    /// <summary>
    ///  Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    ///  Clean up any resources being used.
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
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
		this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
		this.bntOK = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnHelp = new System.Windows.Forms.Button();
		this.gbExportScope = new System.Windows.Forms.GroupBox();
		this.tlpExportScope = new System.Windows.Forms.TableLayoutPanel();
		this.rbAllTermBases = new System.Windows.Forms.RadioButton();
		this.rbPrimaryTermBase = new System.Windows.Forms.RadioButton();
		this.gbExportPathRules = new System.Windows.Forms.GroupBox();
		this.tlpExportPathRules = new System.Windows.Forms.TableLayoutPanel();
		this.rbExportAsXLSX = new System.Windows.Forms.RadioButton();
		this.rbExportAsMultiTermXML = new System.Windows.Forms.RadioButton();
		this.rbExportAsCSV = new System.Windows.Forms.RadioButton();
		this.phcExportPathRule = new TwoColumnPlaceholderControl();
		this.exportSettingsPanel = new System.Windows.Forms.Panel();
		this.csvExportSettingsControl = new RentaZo.Termbase.GUI.Export.CSVExportSettingsControl();
		this.xlsxExportSettingsControl = new RentaZo.Termbase.GUI.Export.XLSXExportSettingsControl();
		this.tableLayoutPanel.SuspendLayout();
		this.gbExportScope.SuspendLayout();
		this.tlpExportScope.SuspendLayout();
		this.gbExportPathRules.SuspendLayout();
		this.tlpExportPathRules.SuspendLayout();
		this.exportSettingsPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanel
		// 
		this.tableLayoutPanel.AutoSize = true;
		this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel.ColumnCount = 4;
		this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel.Controls.Add(this.bntOK, 1, 3);
		this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 3);
		this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 3);
		this.tableLayoutPanel.Controls.Add(this.gbExportScope, 0, 0);
		this.tableLayoutPanel.Controls.Add(this.gbExportPathRules, 0, 1);
		this.tableLayoutPanel.Controls.Add(this.exportSettingsPanel, 0, 2);
		this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanel.Name = "tableLayoutPanel";
		this.tableLayoutPanel.RowCount = 4;
		this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel.Size = new System.Drawing.Size(623, 679);
		this.tableLayoutPanel.TabIndex = 0;
		// 
		// bntOK
		// 
		this.bntOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.bntOK.Dock = System.Windows.Forms.DockStyle.Fill;
		this.bntOK.Location = new System.Drawing.Point(383, 653);
		this.bntOK.Name = "bntOK";
		this.bntOK.Size = new System.Drawing.Size(75, 23);
		this.bntOK.TabIndex = 3;
		this.bntOK.Text = "&OK";
		this.bntOK.UseVisualStyleBackColor = true;
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.btnCancel.Location = new System.Drawing.Point(464, 653);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 4;
		this.btnCancel.Text = "&Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		// 
		// btnHelp
		// 
		this.btnHelp.Dock = System.Windows.Forms.DockStyle.Fill;
		this.btnHelp.Location = new System.Drawing.Point(545, 653);
		this.btnHelp.Name = "btnHelp";
		this.btnHelp.Size = new System.Drawing.Size(75, 23);
		this.btnHelp.TabIndex = 5;
		this.btnHelp.Text = "&Help";
		this.btnHelp.UseVisualStyleBackColor = true;
		this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
		// 
		// gbExportScope
		// 
		this.gbExportScope.AutoSize = true;
		this.gbExportScope.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel.SetColumnSpan(this.gbExportScope, 4);
		this.gbExportScope.Controls.Add(this.tlpExportScope);
		this.gbExportScope.Dock = System.Windows.Forms.DockStyle.Fill;
		this.gbExportScope.Location = new System.Drawing.Point(3, 3);
		this.gbExportScope.Name = "gbExportScope";
		this.gbExportScope.Size = new System.Drawing.Size(617, 65);
		this.gbExportScope.TabIndex = 6;
		this.gbExportScope.TabStop = false;
		this.gbExportScope.Text = "Export scope";
		// 
		// tlpExportScope
		// 
		this.tlpExportScope.AutoSize = true;
		this.tlpExportScope.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tlpExportScope.ColumnCount = 1;
		this.tlpExportScope.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tlpExportScope.Controls.Add(this.rbAllTermBases, 0, 1);
		this.tlpExportScope.Controls.Add(this.rbPrimaryTermBase, 0, 0);
		this.tlpExportScope.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tlpExportScope.Location = new System.Drawing.Point(3, 16);
		this.tlpExportScope.Name = "tlpExportScope";
		this.tlpExportScope.RowCount = 2;
		this.tlpExportScope.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tlpExportScope.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tlpExportScope.Size = new System.Drawing.Size(611, 46);
		this.tlpExportScope.TabIndex = 0;
		// 
		// rbAllTermBases
		// 
		this.rbAllTermBases.AutoSize = true;
		this.rbAllTermBases.Dock = System.Windows.Forms.DockStyle.Fill;
		this.rbAllTermBases.Location = new System.Drawing.Point(3, 26);
		this.rbAllTermBases.Name = "rbAllTermBases";
		this.rbAllTermBases.Size = new System.Drawing.Size(605, 17);
		this.rbAllTermBases.TabIndex = 1;
		this.rbAllTermBases.TabStop = true;
		this.rbAllTermBases.Text = "All term bases";
		this.rbAllTermBases.UseVisualStyleBackColor = true;
		// 
		// rbPrimaryTermBase
		// 
		this.rbPrimaryTermBase.AutoSize = true;
		this.rbPrimaryTermBase.Dock = System.Windows.Forms.DockStyle.Fill;
		this.rbPrimaryTermBase.Location = new System.Drawing.Point(3, 3);
		this.rbPrimaryTermBase.Name = "rbPrimaryTermBase";
		this.rbPrimaryTermBase.Size = new System.Drawing.Size(605, 17);
		this.rbPrimaryTermBase.TabIndex = 0;
		this.rbPrimaryTermBase.TabStop = true;
		this.rbPrimaryTermBase.Text = "Primary term base";
		this.rbPrimaryTermBase.UseVisualStyleBackColor = true;
		// 
		// gbExportPathRules
		// 
		this.tableLayoutPanel.SetColumnSpan(this.gbExportPathRules, 4);
		this.gbExportPathRules.Controls.Add(this.tlpExportPathRules);
		this.gbExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
		this.gbExportPathRules.Location = new System.Drawing.Point(3, 74);
		this.gbExportPathRules.Name = "gbExportPathRules";
		this.gbExportPathRules.Size = new System.Drawing.Size(617, 246);
		this.gbExportPathRules.TabIndex = 7;
		this.gbExportPathRules.TabStop = false;
		this.gbExportPathRules.Text = "Export path rules";
		// 
		// tlpExportPathRules
		// 
		this.tlpExportPathRules.ColumnCount = 3;
		this.tlpExportPathRules.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
		this.tlpExportPathRules.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
		this.tlpExportPathRules.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
		this.tlpExportPathRules.Controls.Add(this.rbExportAsXLSX, 1, 1);
		this.tlpExportPathRules.Controls.Add(this.rbExportAsMultiTermXML, 2, 1);
		this.tlpExportPathRules.Controls.Add(this.rbExportAsCSV, 0, 1);
		this.tlpExportPathRules.Controls.Add(this.phcExportPathRule, 0, 0);
		this.tlpExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tlpExportPathRules.Location = new System.Drawing.Point(3, 16);
		this.tlpExportPathRules.Name = "tlpExportPathRules";
		this.tlpExportPathRules.RowCount = 2;
		this.tlpExportPathRules.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tlpExportPathRules.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tlpExportPathRules.Size = new System.Drawing.Size(611, 227);
		this.tlpExportPathRules.TabIndex = 1;
		// 
		// rbExportAsXLSX
		// 
		this.rbExportAsXLSX.AutoSize = true;
		this.rbExportAsXLSX.Dock = System.Windows.Forms.DockStyle.Fill;
		this.rbExportAsXLSX.Location = new System.Drawing.Point(206, 207);
		this.rbExportAsXLSX.Name = "rbExportAsXLSX";
		this.rbExportAsXLSX.Size = new System.Drawing.Size(197, 17);
		this.rbExportAsXLSX.TabIndex = 2;
		this.rbExportAsXLSX.TabStop = true;
		this.rbExportAsXLSX.Text = "Export as XLSX";
		this.rbExportAsXLSX.UseVisualStyleBackColor = true;
		this.rbExportAsXLSX.CheckedChanged += new System.EventHandler(this.rbExportMode_CheckedChanged);
		// 
		// rbExportAsMultiTermXML
		// 
		this.rbExportAsMultiTermXML.AutoSize = true;
		this.rbExportAsMultiTermXML.Dock = System.Windows.Forms.DockStyle.Fill;
		this.rbExportAsMultiTermXML.Location = new System.Drawing.Point(409, 207);
		this.rbExportAsMultiTermXML.Name = "rbExportAsMultiTermXML";
		this.rbExportAsMultiTermXML.Size = new System.Drawing.Size(199, 17);
		this.rbExportAsMultiTermXML.TabIndex = 3;
		this.rbExportAsMultiTermXML.TabStop = true;
		this.rbExportAsMultiTermXML.Text = "Export as MultiTerm XML";
		this.rbExportAsMultiTermXML.UseVisualStyleBackColor = true;
		this.rbExportAsMultiTermXML.CheckedChanged += new System.EventHandler(this.rbExportMode_CheckedChanged);
		// 
		// rbExportAsCSV
		// 
		this.rbExportAsCSV.AutoSize = true;
		this.rbExportAsCSV.Dock = System.Windows.Forms.DockStyle.Fill;
		this.rbExportAsCSV.Location = new System.Drawing.Point(3, 207);
		this.rbExportAsCSV.Name = "rbExportAsCSV";
		this.rbExportAsCSV.Size = new System.Drawing.Size(197, 17);
		this.rbExportAsCSV.TabIndex = 1;
		this.rbExportAsCSV.Text = "Export as CSV";
		this.rbExportAsCSV.UseVisualStyleBackColor = true;
		this.rbExportAsCSV.CheckedChanged += new System.EventHandler(this.rbExportMode_CheckedChanged);
		// 
		// phcExportPathRule
		// 
		this.phcExportPathRule.AllowDirectorySeparatorCharacter = true;
		this.tlpExportPathRules.SetColumnSpan(this.phcExportPathRule, 3);
		this.phcExportPathRule.Dock = System.Windows.Forms.DockStyle.Fill;
		this.phcExportPathRule.Location = new System.Drawing.Point(3, 3);
		this.phcExportPathRule.Name = "phcExportPathRule";
		this.phcExportPathRule.Size = new System.Drawing.Size(605, 198);
		this.phcExportPathRule.TabIndex = 0;
		// 
		// exportSettingsPanel
		// 
		this.tableLayoutPanel.SetColumnSpan(this.exportSettingsPanel, 4);
		this.exportSettingsPanel.Controls.Add(this.csvExportSettingsControl);
		this.exportSettingsPanel.Controls.Add(this.xlsxExportSettingsControl);
		this.exportSettingsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.exportSettingsPanel.Location = new System.Drawing.Point(3, 326);
		this.exportSettingsPanel.Name = "exportSettingsPanel";
		this.exportSettingsPanel.Size = new System.Drawing.Size(617, 321);
		this.exportSettingsPanel.TabIndex = 8;
		// 
		// csvExportSettingsControl
		// 
		this.csvExportSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this.csvExportSettingsControl.EntryOptions = null;
		this.csvExportSettingsControl.IncludeImages = false;
		this.csvExportSettingsControl.Location = new System.Drawing.Point(0, 0);
		this.csvExportSettingsControl.Name = "csvExportSettingsControl";
		this.csvExportSettingsControl.Size = new System.Drawing.Size(617, 321);
		this.csvExportSettingsControl.TabIndex = 9;
		// 
		// xlsxExportSettingsControl
		// 
		this.xlsxExportSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this.xlsxExportSettingsControl.EntryOptions = null;
		this.xlsxExportSettingsControl.Location = new System.Drawing.Point(0, 0);
		this.xlsxExportSettingsControl.Name = "xlsxExportSettingsControl";
		this.xlsxExportSettingsControl.Size = new System.Drawing.Size(617, 321);
		this.xlsxExportSettingsControl.TabIndex = 10;
		this.xlsxExportSettingsControl.Visible = false;
		// 
		// AutomatedServerTBExportSettingsForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.AutoSize = true;
		this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.ClientSize = new System.Drawing.Size(623, 679);
		this.Controls.Add(this.tableLayoutPanel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "AutomatedServerTBExportSettingsForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.Text = "Term base export - settings";
		this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Form_HelpRequested);
		this.tableLayoutPanel.ResumeLayout(false);
		this.tableLayoutPanel.PerformLayout();
		this.gbExportScope.ResumeLayout(false);
		this.gbExportScope.PerformLayout();
		this.tlpExportScope.ResumeLayout(false);
		this.tlpExportScope.PerformLayout();
		this.gbExportPathRules.ResumeLayout(false);
		this.tlpExportPathRules.ResumeLayout(false);
		this.tlpExportPathRules.PerformLayout();
		this.exportSettingsPanel.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion
    private TableLayoutPanel tableLayoutPanel;
    private System.Windows.Forms.Button bntOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnHelp;
    private System.Windows.Forms.GroupBox gbExportScope;
    private TableLayoutPanel tlpExportScope;
    private System.Windows.Forms.RadioButton rbAllTermBases;
    private System.Windows.Forms.RadioButton rbPrimaryTermBase;
    private System.Windows.Forms.GroupBox gbExportPathRules;
    private TableLayoutPanel tlpExportPathRules;
    private System.Windows.Forms.RadioButton rbExportAsMultiTermXML;
    private System.Windows.Forms.RadioButton rbExportAsCSV;
    private TwoColumnPlaceholderControl phcExportPathRule;
    private System.Windows.Forms.Panel exportSettingsPanel;
    private CSVExportSettingsControl csvExportSettingsControl;
    private System.Windows.Forms.RadioButton rbExportAsXLSX;
    private XLSXExportSettingsControl xlsxExportSettingsControl;
}
