using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project {
    public partial class ProjectTemplateMuseEditorControl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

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
            this.cbMusesSubject = new System.Windows.Forms.CheckBox();
            this.cbMusesDomain = new System.Windows.Forms.CheckBox();
            this.cbMusesClient = new System.Windows.Forms.CheckBox();
            this.cbMusesProject = new System.Windows.Forms.CheckBox();
            this.lblAutoAddMusesWithMetaMatch = new System.Windows.Forms.Label();
            this.lblUseMuses = new System.Windows.Forms.Label();
            this.ehMuses = new System.Windows.Forms.Integration.ElementHost();
            this.tlpMuse = new System.Windows.Forms.TableLayoutPanel();
            this.phcMusesNamingRule = new RentaZo.Controls.PlaceholderControl();
            this.gpAddMusesIndividually = new RentaZo.Controls.GradientPanel();
            this.lblAddMusesIndividually = new System.Windows.Forms.Label();
            this.gpAddMusesAutomatically = new RentaZo.Controls.GradientPanel();
            this.lblAddMusesAutomatically = new System.Windows.Forms.Label();
            this.tlpMuse.SuspendLayout();
            this.gpAddMusesIndividually.SuspendLayout();
            this.gpAddMusesAutomatically.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbMusesSubject
            // 
            this.cbMusesSubject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbMusesSubject.Location = new System.Drawing.Point(484, 61);
            this.cbMusesSubject.Name = "cbMusesSubject";
            this.cbMusesSubject.Size = new System.Drawing.Size(145, 20);
            this.cbMusesSubject.TabIndex = 15;
            this.cbMusesSubject.Text = "Subject";
            this.cbMusesSubject.UseVisualStyleBackColor = true;
            this.cbMusesSubject.CheckedChanged += new System.EventHandler(this.cbMusesMeta_CheckedChanged);
            // 
            // cbMusesDomain
            // 
            this.cbMusesDomain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbMusesDomain.Location = new System.Drawing.Point(334, 61);
            this.cbMusesDomain.Name = "cbMusesDomain";
            this.cbMusesDomain.Size = new System.Drawing.Size(144, 20);
            this.cbMusesDomain.TabIndex = 14;
            this.cbMusesDomain.Text = "Domain";
            this.cbMusesDomain.UseVisualStyleBackColor = true;
            this.cbMusesDomain.CheckedChanged += new System.EventHandler(this.cbMusesMeta_CheckedChanged);
            // 
            // cbMusesClient
            // 
            this.cbMusesClient.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbMusesClient.Location = new System.Drawing.Point(484, 35);
            this.cbMusesClient.Name = "cbMusesClient";
            this.cbMusesClient.Size = new System.Drawing.Size(145, 20);
            this.cbMusesClient.TabIndex = 13;
            this.cbMusesClient.Text = "Client";
            this.cbMusesClient.UseVisualStyleBackColor = true;
            this.cbMusesClient.CheckedChanged += new System.EventHandler(this.cbMusesMeta_CheckedChanged);
            // 
            // cbMusesProject
            // 
            this.cbMusesProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbMusesProject.Location = new System.Drawing.Point(334, 35);
            this.cbMusesProject.Name = "cbMusesProject";
            this.cbMusesProject.Size = new System.Drawing.Size(144, 20);
            this.cbMusesProject.TabIndex = 12;
            this.cbMusesProject.Text = "Project";
            this.cbMusesProject.UseVisualStyleBackColor = true;
            this.cbMusesProject.CheckedChanged += new System.EventHandler(this.cbMusesMeta_CheckedChanged);
            // 
            // lblAutoAddMusesWithMetaMatch
            // 
            this.tlpMuse.SetColumnSpan(this.lblAutoAddMusesWithMetaMatch, 2);
            this.lblAutoAddMusesWithMetaMatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAutoAddMusesWithMetaMatch.Location = new System.Drawing.Point(331, 0);
            this.lblAutoAddMusesWithMetaMatch.Margin = new System.Windows.Forms.Padding(0);
            this.lblAutoAddMusesWithMetaMatch.Name = "lblAutoAddMusesWithMetaMatch";
            this.lblAutoAddMusesWithMetaMatch.Size = new System.Drawing.Size(301, 32);
            this.lblAutoAddMusesWithMetaMatch.TabIndex = 11;
            this.lblAutoAddMusesWithMetaMatch.Text = "Automatically add Muses that match the metadata of the project";
            // 
            // lblUseMuses
            // 
            this.lblUseMuses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUseMuses.Location = new System.Drawing.Point(0, 0);
            this.lblUseMuses.Margin = new System.Windows.Forms.Padding(0);
            this.lblUseMuses.Name = "lblUseMuses";
            this.lblUseMuses.Size = new System.Drawing.Size(301, 32);
            this.lblUseMuses.TabIndex = 9;
            this.lblUseMuses.Text = "Use Muses that match the following naming rule";
            // 
            // ehMuses
            // 
            this.ehMuses.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.ehMuses.BackColor = System.Drawing.SystemColors.Window;
            this.ehMuses.Location = new System.Drawing.Point(4, 140);
            this.ehMuses.Name = "ehMuses";
            this.ehMuses.Size = new System.Drawing.Size(632, 328);
            this.ehMuses.TabIndex = 22;
            this.ehMuses.Text = "elementHost";
            this.ehMuses.Child = null;
            // 
            // tlpMuse
            // 
            this.tlpMuse.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right);
            this.tlpMuse.ColumnCount = 4;
            this.tlpMuse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 50F));
            this.tlpMuse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Absolute, 30F));
            this.tlpMuse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 25F));
            this.tlpMuse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 25F));
            this.tlpMuse.Controls.Add(this.lblUseMuses, 0, 0);
            this.tlpMuse.Controls.Add(this.phcMusesNamingRule, 0, 1);
            this.tlpMuse.Controls.Add(this.lblAutoAddMusesWithMetaMatch, 2, 0);
            this.tlpMuse.Controls.Add(this.cbMusesProject, 2, 1);
            this.tlpMuse.Controls.Add(this.cbMusesDomain, 2, 2);
            this.tlpMuse.Controls.Add(this.cbMusesSubject, 3, 2);
            this.tlpMuse.Controls.Add(this.cbMusesClient, 3, 1);
            this.tlpMuse.Location = new System.Drawing.Point(4, 28);
            this.tlpMuse.Name = "tlpMuse";
            this.tlpMuse.RowCount = 3;
            this.tlpMuse.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMuse.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMuse.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMuse.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Absolute, 20F));
            this.tlpMuse.Size = new System.Drawing.Size(632, 80);
            this.tlpMuse.TabIndex = 23;
            // 
            // phcMusesNamingRule
            // 
            this.phcMusesNamingRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.phcMusesNamingRule.Location = new System.Drawing.Point(3, 35);
            this.phcMusesNamingRule.Name = "phcMusesNamingRule";
            this.tlpMuse.SetRowSpan(this.phcMusesNamingRule, 2);
            this.phcMusesNamingRule.Size = new System.Drawing.Size(295, 46);
            this.phcMusesNamingRule.TabIndex = 10;
            this.phcMusesNamingRule.NamingRuleChanged += new System.EventHandler(this.phcMusesNamingRule_NamingRuleChanged);
            // 
            // gpAddMusesIndividually
            // 
            this.gpAddMusesIndividually.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                                                | AnchorStyles.Right) );
            this.gpAddMusesIndividually.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpAddMusesIndividually.BackStartColor = System.Drawing.Color.White;
            this.gpAddMusesIndividually.Controls.Add(this.lblAddMusesIndividually);
            this.gpAddMusesIndividually.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.CenterRight;
            this.gpAddMusesIndividually.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpAddMusesIndividually.Location = new System.Drawing.Point(0, 112);
            this.gpAddMusesIndividually.Name = "gpAddMusesIndividually";
            this.gpAddMusesIndividually.Size = new System.Drawing.Size(640, 22);
            this.gpAddMusesIndividually.TabIndex = 19;
            // 
            // lblAddMusesIndividually
            // 
            this.lblAddMusesIndividually.BackColor = System.Drawing.Color.Transparent;
            this.lblAddMusesIndividually.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAddMusesIndividually.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAddMusesIndividually.Location = new System.Drawing.Point(0, 0);
            this.lblAddMusesIndividually.Name = "lblAddMusesIndividually";
            this.lblAddMusesIndividually.Size = new System.Drawing.Size(640, 22);
            this.lblAddMusesIndividually.TabIndex = 0;
            this.lblAddMusesIndividually.Text = "Add Muses individually";
            this.lblAddMusesIndividually.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gpAddMusesAutomatically
            // 
            this.gpAddMusesAutomatically.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                                                | AnchorStyles.Right));
            this.gpAddMusesAutomatically.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpAddMusesAutomatically.BackStartColor = System.Drawing.Color.White;
            this.gpAddMusesAutomatically.Controls.Add(this.lblAddMusesAutomatically);
            this.gpAddMusesAutomatically.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.CenterRight;
            this.gpAddMusesAutomatically.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpAddMusesAutomatically.Location = new System.Drawing.Point(0, 0);
            this.gpAddMusesAutomatically.Name = "gpAddMusesAutomatically";
            this.gpAddMusesAutomatically.Size = new System.Drawing.Size(640, 22);
            this.gpAddMusesAutomatically.TabIndex = 18;
            // 
            // lblAddMusesAutomatically
            // 
            this.lblAddMusesAutomatically.BackColor = System.Drawing.Color.Transparent;
            this.lblAddMusesAutomatically.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAddMusesAutomatically.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAddMusesAutomatically.Location = new System.Drawing.Point(0, 0);
            this.lblAddMusesAutomatically.Name = "lblAddMusesAutomatically";
            this.lblAddMusesAutomatically.Size = new System.Drawing.Size(640, 22);
            this.lblAddMusesAutomatically.TabIndex = 0;
            this.lblAddMusesAutomatically.Text = "Add Muses automatically";
            this.lblAddMusesAutomatically.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProjectTemplateMuseEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpMuse);
            this.Controls.Add(this.ehMuses);
            this.Controls.Add(this.gpAddMusesIndividually);
            this.Controls.Add(this.gpAddMusesAutomatically);
            this.Name = "ProjectTemplateMuseEditorControl";
            this.Size = new System.Drawing.Size(640, 480);
            this.tlpMuse.ResumeLayout(false);
            this.gpAddMusesIndividually.ResumeLayout(false);
            this.gpAddMusesAutomatically.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private RentaZo.Controls.GradientPanel gpAddMusesAutomatically;
        private System.Windows.Forms.CheckBox cbMusesSubject;
        private System.Windows.Forms.CheckBox cbMusesDomain;
        private System.Windows.Forms.CheckBox cbMusesClient;
        private System.Windows.Forms.CheckBox cbMusesProject;
        private System.Windows.Forms.Label lblAutoAddMusesWithMetaMatch;
        private System.Windows.Forms.Label lblAddMusesAutomatically;
        private System.Windows.Forms.Label lblUseMuses;
        private RentaZo.Controls.GradientPanel gpAddMusesIndividually;
        private System.Windows.Forms.Label lblAddMusesIndividually;
        private System.Windows.Forms.Integration.ElementHost ehMuses;
        private PlaceholderControl phcMusesNamingRule;
        private TableLayoutPanel tlpMuse;
    }
}
