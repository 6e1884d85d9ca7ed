using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using RentaZo.Controls;
using RentaZo.Project.ProjectTemplate.ResourceEditor;

namespace RentaZo.Project
{
	partial class ProjectTemplateTMEditorControl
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
			if (disposing && components != null)
			{
				 components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblWorkingTMNamingRule = new System.Windows.Forms.Label();
            this.lblAutoAddTMWithMetaMatch = new System.Windows.Forms.Label();
            this.cbIncludeReverseLookupTMs = new System.Windows.Forms.CheckBox();
            this.cbTMProject = new System.Windows.Forms.CheckBox();
            this.cbTMClient = new System.Windows.Forms.CheckBox();
            this.cbTMSubject = new System.Windows.Forms.CheckBox();
            this.cbTMDomain = new System.Windows.Forms.CheckBox();
            this.ehTranslationMemorySelector = new System.Windows.Forms.Integration.ElementHost();
            this.lblAdditionalTMs = new System.Windows.Forms.Label();
            this.lblMasterTMNamingRule = new System.Windows.Forms.Label();
            this.tlpWorkingTM = new System.Windows.Forms.TableLayoutPanel();
            this.tlpMasterTM = new System.Windows.Forms.TableLayoutPanel();
            this.tlpReferenceTMs = new System.Windows.Forms.TableLayoutPanel();
            this.gpReferenceTMs = new RentaZo.Controls.GradientPanel();
            this.lblReferenceTMs = new System.Windows.Forms.Label();
            this.gpMasterTMs = new RentaZo.Controls.GradientPanel();
            this.lblMasterTMs = new System.Windows.Forms.Label();
            this.gpWorkingTMs = new RentaZo.Controls.GradientPanel();
            this.lblWorkingTMs = new System.Windows.Forms.Label();
            this.phcMasterTMNamingRule = new RentaZo.Controls.PlaceholderControl();
            this.masterTMOptions = new RentaZo.Project.ProjectTemplate.ResourceEditor.ProjectTemplateTMOptionsControl();
            this.phcWorkingTMNamingRule = new RentaZo.Controls.PlaceholderControl();
            this.workingTMOptions = new RentaZo.Project.ProjectTemplate.ResourceEditor.ProjectTemplateTMOptionsControl();
            this.tlpWorkingTM.SuspendLayout();
            this.tlpMasterTM.SuspendLayout();
            this.tlpReferenceTMs.SuspendLayout();
            this.gpReferenceTMs.SuspendLayout();
            this.gpMasterTMs.SuspendLayout();
            this.gpWorkingTMs.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblWorkingTMNamingRule
            // 
            this.tlpWorkingTM.SetColumnSpan(this.lblWorkingTMNamingRule, 2);
            this.lblWorkingTMNamingRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWorkingTMNamingRule.Location = new System.Drawing.Point(0, 0);
            this.lblWorkingTMNamingRule.Margin = new System.Windows.Forms.Padding(0);
            this.lblWorkingTMNamingRule.Name = "lblWorkingTMNamingRule";
            this.lblWorkingTMNamingRule.Size = new System.Drawing.Size(632, 20);
            this.lblWorkingTMNamingRule.TabIndex = 0;
            this.lblWorkingTMNamingRule.Text = "Naming rule to create working translation memories (rentaZo will store new translat" +
    "ions in them)";
            // 
            // lblAutoAddTMWithMetaMatch
            // 
            this.tlpReferenceTMs.SetColumnSpan(this.lblAutoAddTMWithMetaMatch, 3);
            this.lblAutoAddTMWithMetaMatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAutoAddTMWithMetaMatch.Location = new System.Drawing.Point(0, 0);
            this.lblAutoAddTMWithMetaMatch.Margin = new System.Windows.Forms.Padding(0);
            this.lblAutoAddTMWithMetaMatch.Name = "lblAutoAddTMWithMetaMatch";
            this.lblAutoAddTMWithMetaMatch.Size = new System.Drawing.Size(632, 20);
            this.lblAutoAddTMWithMetaMatch.TabIndex = 4;
            this.lblAutoAddTMWithMetaMatch.Text = "Automatically add translation memories that match the metadata of the project";
            this.lblAutoAddTMWithMetaMatch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbIncludeReverseLookupTMs
            // 
            this.cbIncludeReverseLookupTMs.Location = new System.Drawing.Point(3, 23);
            this.cbIncludeReverseLookupTMs.Name = "cbIncludeReverseLookupTMs";
            this.cbIncludeReverseLookupTMs.Size = new System.Drawing.Size(148, 20);
            this.cbIncludeReverseLookupTMs.TabIndex = 3;
            this.cbIncludeReverseLookupTMs.Text = "Include reverse TMs";
            this.cbIncludeReverseLookupTMs.UseVisualStyleBackColor = true;
            this.cbIncludeReverseLookupTMs.CheckedChanged += new System.EventHandler(this.cbIncludeReverseLookupTMs_CheckedChanged);
            // 
            // toolTipCbIncludeReverseLookupTMs
            // 
            this.components = new System.ComponentModel.Container();
            this.toolTipCbIncludeReverseLookupTMs = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipCbIncludeReverseLookupTMs.SetToolTip(this.cbIncludeReverseLookupTMs, "Add all TMs with the reversed language pair (for example, English-German instead of" +
        Environment.NewLine + "German-English) which have the “Allow reverse lookup” setting enabled.");
            // 
            // cbTMProject
            // 
            this.cbTMProject.Location = new System.Drawing.Point(3, 23);
            this.cbTMProject.Name = "cbTMProject";
            this.cbTMProject.Size = new System.Drawing.Size(148, 20);
            this.cbTMProject.TabIndex = 5;
            this.cbTMProject.Text = "Project";
            this.cbTMProject.UseVisualStyleBackColor = true;
            this.cbTMProject.CheckedChanged += new System.EventHandler(this.cbTMMeta_CheckedChanged);
            // 
            // cbTMClient
            // 
            this.cbTMClient.Location = new System.Drawing.Point(161, 23);
            this.cbTMClient.Name = "cbTMClient";
            this.cbTMClient.Size = new System.Drawing.Size(148, 20);
            this.cbTMClient.TabIndex = 6;
            this.cbTMClient.Text = "Client";
            this.cbTMClient.UseVisualStyleBackColor = true;
            this.cbTMClient.CheckedChanged += new System.EventHandler(this.cbTMMeta_CheckedChanged);
            // 
            // cbTMSubject
            // 
            this.cbTMSubject.Location = new System.Drawing.Point(477, 23);
            this.cbTMSubject.Name = "cbTMSubject";
            this.cbTMSubject.Size = new System.Drawing.Size(148, 20);
            this.cbTMSubject.TabIndex = 8;
            this.cbTMSubject.Text = "Subject";
            this.cbTMSubject.UseVisualStyleBackColor = true;
            this.cbTMSubject.CheckedChanged += new System.EventHandler(this.cbTMMeta_CheckedChanged);
            // 
            // cbTMDomain
            // 
            this.cbTMDomain.Location = new System.Drawing.Point(319, 23);
            this.cbTMDomain.Name = "cbTMDomain";
            this.cbTMDomain.Size = new System.Drawing.Size(148, 20);
            this.cbTMDomain.TabIndex = 7;
            this.cbTMDomain.Text = "Domain";
            this.cbTMDomain.UseVisualStyleBackColor = true;
            this.cbTMDomain.CheckedChanged += new System.EventHandler(this.cbTMMeta_CheckedChanged);
            // 
            // ehTranslationMemorySelector
            // 
            this.ehTranslationMemorySelector.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ehTranslationMemorySelector.BackColor = System.Drawing.SystemColors.Window;
            this.tlpReferenceTMs.SetColumnSpan(this.ehTranslationMemorySelector, 4);
            this.ehTranslationMemorySelector.Location = new System.Drawing.Point(3, 69);
            this.ehTranslationMemorySelector.Name = "ehTranslationMemorySelector";
            this.ehTranslationMemorySelector.Size = new System.Drawing.Size(626, 176);
            this.ehTranslationMemorySelector.TabIndex = 10;
            this.ehTranslationMemorySelector.Text = "ehTranslationMemorySelector";
            this.ehTranslationMemorySelector.Child = null;
            // 
            // lblAdditionalTMs
            // 
            this.tlpReferenceTMs.SetColumnSpan(this.lblAdditionalTMs, 4);
            this.lblAdditionalTMs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAdditionalTMs.Location = new System.Drawing.Point(0, 46);
            this.lblAdditionalTMs.Margin = new System.Windows.Forms.Padding(0);
            this.lblAdditionalTMs.Name = "lblAdditionalTMs";
            this.lblAdditionalTMs.Size = new System.Drawing.Size(632, 20);
            this.lblAdditionalTMs.TabIndex = 9;
            this.lblAdditionalTMs.Text = "Additional translation memories";
            this.lblAdditionalTMs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMasterTMNamingRule
            // 
            this.tlpMasterTM.SetColumnSpan(this.lblMasterTMNamingRule, 2);
            this.lblMasterTMNamingRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMasterTMNamingRule.Location = new System.Drawing.Point(0, 0);
            this.lblMasterTMNamingRule.Margin = new System.Windows.Forms.Padding(0);
            this.lblMasterTMNamingRule.Name = "lblMasterTMNamingRule";
            this.lblMasterTMNamingRule.Size = new System.Drawing.Size(632, 20);
            this.lblMasterTMNamingRule.TabIndex = 2;
            this.lblMasterTMNamingRule.Text = "Create or use existing translation memories (used for pre-translation and final c" +
    "onfirm && update)";
            // 
            // tlpWorkingTM
            // 
            this.tlpWorkingTM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpWorkingTM.ColumnCount = 2;
            this.tlpWorkingTM.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpWorkingTM.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpWorkingTM.Controls.Add(this.lblWorkingTMNamingRule, 0, 0);
            this.tlpWorkingTM.Controls.Add(this.phcWorkingTMNamingRule, 0, 1);
            this.tlpWorkingTM.Controls.Add(this.workingTMOptions, 1, 1);
            this.tlpWorkingTM.Location = new System.Drawing.Point(4, 28);
            this.tlpWorkingTM.Name = "tlpWorkingTM";
            this.tlpWorkingTM.RowCount = 2;
            this.tlpWorkingTM.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpWorkingTM.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpWorkingTM.Size = new System.Drawing.Size(632, 68);
            this.tlpWorkingTM.TabIndex = 13;
            // 
            // tlpMasterTM
            // 
            this.tlpMasterTM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpMasterTM.ColumnCount = 2;
            this.tlpMasterTM.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMasterTM.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMasterTM.Controls.Add(this.lblMasterTMNamingRule, 0, 0);
            this.tlpMasterTM.Controls.Add(this.phcMasterTMNamingRule, 0, 1);
            this.tlpMasterTM.Controls.Add(this.masterTMOptions, 1, 1);
            this.tlpMasterTM.Location = new System.Drawing.Point(4, 128);
            this.tlpMasterTM.Name = "tlpMasterTM";
            this.tlpMasterTM.RowCount = 2;
            this.tlpMasterTM.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMasterTM.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMasterTM.Size = new System.Drawing.Size(632, 68);
            this.tlpMasterTM.TabIndex = 14;
            // 
            // tlpReferenceTMs
            // 
            this.tlpReferenceTMs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpReferenceTMs.ColumnCount = 4;
            this.tlpReferenceTMs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpReferenceTMs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpReferenceTMs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpReferenceTMs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpReferenceTMs.Controls.Add(this.cbIncludeReverseLookupTMs, 0, 0);
            this.tlpReferenceTMs.Controls.Add(this.lblAutoAddTMWithMetaMatch, 1, 0);
            this.tlpReferenceTMs.Controls.Add(this.cbTMProject, 0, 1);
            this.tlpReferenceTMs.Controls.Add(this.cbTMClient, 1, 1);
            this.tlpReferenceTMs.Controls.Add(this.cbTMDomain, 2, 1);
            this.tlpReferenceTMs.Controls.Add(this.lblAdditionalTMs, 0, 2);
            this.tlpReferenceTMs.Controls.Add(this.cbTMSubject, 3, 1);
            this.tlpReferenceTMs.Controls.Add(this.ehTranslationMemorySelector, 0, 3);
            this.tlpReferenceTMs.Location = new System.Drawing.Point(4, 228);
            this.tlpReferenceTMs.Name = "tlpReferenceTMs";
            this.tlpReferenceTMs.RowCount = 4;
            this.tlpReferenceTMs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpReferenceTMs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpReferenceTMs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpReferenceTMs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpReferenceTMs.Size = new System.Drawing.Size(632, 248);
            this.tlpReferenceTMs.TabIndex = 15;
            // 
            // gpReferenceTMs
            // 
            this.gpReferenceTMs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpReferenceTMs.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpReferenceTMs.BackStartColor = System.Drawing.Color.White;
            this.gpReferenceTMs.Controls.Add(this.lblReferenceTMs);
            this.gpReferenceTMs.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Diagonal;
            this.gpReferenceTMs.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpReferenceTMs.Location = new System.Drawing.Point(0, 200);
            this.gpReferenceTMs.Name = "gpReferenceTMs";
            this.gpReferenceTMs.Size = new System.Drawing.Size(640, 22);
            this.gpReferenceTMs.TabIndex = 12;
            // 
            // lblReferenceTMs
            // 
            this.lblReferenceTMs.BackColor = System.Drawing.Color.Transparent;
            this.lblReferenceTMs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblReferenceTMs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReferenceTMs.Location = new System.Drawing.Point(0, 0);
            this.lblReferenceTMs.Name = "lblReferenceTMs";
            this.lblReferenceTMs.Size = new System.Drawing.Size(640, 22);
            this.lblReferenceTMs.TabIndex = 0;
            this.lblReferenceTMs.Text = "Reference translation memories";
            this.lblReferenceTMs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gpMasterTMs
            // 
            this.gpMasterTMs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpMasterTMs.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpMasterTMs.BackStartColor = System.Drawing.Color.White;
            this.gpMasterTMs.Controls.Add(this.lblMasterTMs);
            this.gpMasterTMs.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Diagonal;
            this.gpMasterTMs.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpMasterTMs.Location = new System.Drawing.Point(0, 100);
            this.gpMasterTMs.Name = "gpMasterTMs";
            this.gpMasterTMs.Size = new System.Drawing.Size(640, 22);
            this.gpMasterTMs.TabIndex = 10;
            // 
            // lblMasterTMs
            // 
            this.lblMasterTMs.BackColor = System.Drawing.Color.Transparent;
            this.lblMasterTMs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMasterTMs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMasterTMs.Location = new System.Drawing.Point(0, 0);
            this.lblMasterTMs.Name = "lblMasterTMs";
            this.lblMasterTMs.Size = new System.Drawing.Size(640, 22);
            this.lblMasterTMs.TabIndex = 0;
            this.lblMasterTMs.Text = "Master translation memories";
            this.lblMasterTMs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gpWorkingTMs
            // 
            this.gpWorkingTMs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpWorkingTMs.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpWorkingTMs.BackStartColor = System.Drawing.Color.White;
            this.gpWorkingTMs.Controls.Add(this.lblWorkingTMs);
            this.gpWorkingTMs.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Diagonal;
            this.gpWorkingTMs.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpWorkingTMs.Location = new System.Drawing.Point(0, 0);
            this.gpWorkingTMs.Name = "gpWorkingTMs";
            this.gpWorkingTMs.Size = new System.Drawing.Size(640, 22);
            this.gpWorkingTMs.TabIndex = 9;
            // 
            // lblWorkingTMs
            // 
            this.lblWorkingTMs.BackColor = System.Drawing.Color.Transparent;
            this.lblWorkingTMs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWorkingTMs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWorkingTMs.Location = new System.Drawing.Point(0, 0);
            this.lblWorkingTMs.Name = "lblWorkingTMs";
            this.lblWorkingTMs.Size = new System.Drawing.Size(640, 22);
            this.lblWorkingTMs.TabIndex = 0;
            this.lblWorkingTMs.Text = "Working (primary) translation memories";
            this.lblWorkingTMs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // phcMasterTMNamingRule
            // 
            this.phcMasterTMNamingRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.phcMasterTMNamingRule.Location = new System.Drawing.Point(3, 23);
            this.phcMasterTMNamingRule.Name = "phcMasterTMNamingRule";
            this.phcMasterTMNamingRule.Size = new System.Drawing.Size(310, 44);
            this.phcMasterTMNamingRule.TabIndex = 3;
            this.phcMasterTMNamingRule.NamingRuleChanged += new System.EventHandler(this.phcMasterTMNamingRule_NamingRuleChanged);
            // 
            // masterTMOptions
            // 
            this.masterTMOptions.AllowMultipleTranslations = false;
            this.masterTMOptions.ContextType = RentaZo.TranslationEnvironment.ProjectTemplate.TMContextType.DoubleContext;
            this.masterTMOptions.Location = new System.Drawing.Point(319, 23);
            this.masterTMOptions.Name = "masterTMOptions";
            this.masterTMOptions.Size = new System.Drawing.Size(310, 44);
            this.masterTMOptions.TabIndex = 4;
            this.masterTMOptions.ContextChanged += new System.EventHandler(this.masterTMOptions_ContextChanged);
            this.masterTMOptions.AllowMultipleTranslationsChanged += new System.EventHandler(this.masterTMOptions_AllowMultipleTranslationsChanged);
            // 
            // phcWorkingTMNamingRule
            // 
            this.phcWorkingTMNamingRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.phcWorkingTMNamingRule.Location = new System.Drawing.Point(3, 23);
            this.phcWorkingTMNamingRule.Name = "phcWorkingTMNamingRule";
            this.phcWorkingTMNamingRule.Size = new System.Drawing.Size(310, 44);
            this.phcWorkingTMNamingRule.TabIndex = 1;
            this.phcWorkingTMNamingRule.NamingRuleChanged += new System.EventHandler(this.phcWorkingTMNamingRule_NamingRuleChanged);
            // 
            // workingTMOptions
            // 
            this.workingTMOptions.AllowMultipleTranslations = false;
            this.workingTMOptions.ContextType = RentaZo.TranslationEnvironment.ProjectTemplate.TMContextType.DoubleContext;
            this.workingTMOptions.Location = new System.Drawing.Point(319, 23);
            this.workingTMOptions.Name = "workingTMOptions";
            this.workingTMOptions.Size = new System.Drawing.Size(310, 44);
            this.workingTMOptions.TabIndex = 2;
            this.workingTMOptions.ContextChanged += new System.EventHandler(this.workingTMOptions_ContextChanged);
            this.workingTMOptions.AllowMultipleTranslationsChanged += new System.EventHandler(this.workingTMOptions_AllowMultipleTranslationsChanged);
            // 
            // ProjectTemplateTMEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpReferenceTMs);
            this.Controls.Add(this.tlpMasterTM);
            this.Controls.Add(this.tlpWorkingTM);
            this.Controls.Add(this.gpReferenceTMs);
            this.Controls.Add(this.gpMasterTMs);
            this.Controls.Add(this.gpWorkingTMs);
            this.Name = "ProjectTemplateTMEditorControl";
            this.Size = new System.Drawing.Size(640, 480);
            this.tlpWorkingTM.ResumeLayout(false);
            this.tlpMasterTM.ResumeLayout(false);
            this.tlpReferenceTMs.ResumeLayout(false);
            this.gpReferenceTMs.ResumeLayout(false);
            this.gpMasterTMs.ResumeLayout(false);
            this.gpWorkingTMs.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        private Label lblWorkingTMNamingRule;
        private Label lblAutoAddTMWithMetaMatch;
        private PlaceholderControl phcWorkingTMNamingRule;
        private CheckBox cbTMProject;
        private CheckBox cbTMClient;
        private CheckBox cbTMSubject;
        private CheckBox cbTMDomain;
        private CheckBox cbIncludeReverseLookupTMs;
        private ToolTip toolTipCbIncludeReverseLookupTMs;
        private ElementHost ehTranslationMemorySelector;
        private GradientPanel gpWorkingTMs;
        private Label lblWorkingTMs;
        private GradientPanel gpMasterTMs;
        private Label lblMasterTMs;
        private Label lblAdditionalTMs;
        private GradientPanel gpReferenceTMs;
        private Label lblReferenceTMs;
        private PlaceholderControl phcMasterTMNamingRule;
        private Label lblMasterTMNamingRule;
        private TableLayoutPanel tlpWorkingTM;
        private TableLayoutPanel tlpMasterTM;
        private TableLayoutPanel tlpReferenceTMs;
        private ProjectTemplateTMOptionsControl workingTMOptions;
        private ProjectTemplateTMOptionsControl masterTMOptions;
	}
}
