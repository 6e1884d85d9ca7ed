using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project
{
    partial class ProjectTemplateCheckoutSettingsControl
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
            if(disposing && (this.components != null))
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
            this.tlpJobDistribution = new System.Windows.Forms.TableLayoutPanel();
            this.pnlCheckoutOptions = new System.Windows.Forms.Panel();
            this.cbAllowCheckout = new System.Windows.Forms.CheckBox();
            this.cbCreateOfflineTMTBCopies = new System.Windows.Forms.CheckBox();
            this.pnlResourcesInPackages = new System.Windows.Forms.Panel();
            this.gpPackageResources = new RentaZo.Controls.GradientPanel();
            this.lblPackageResources = new System.Windows.Forms.Label();
            this.pnlDocumentOptions = new System.Windows.Forms.Panel();
            this.cbEnableBilingualExport = new System.Windows.Forms.CheckBox();
            this.cbCanSplitJoin = new System.Windows.Forms.CheckBox();
            this.gpDocumentOptions = new RentaZo.Controls.GradientPanel();
            this.lblDocumentOptions = new System.Windows.Forms.Label();
            this.cbIncludePreview = new System.Windows.Forms.CheckBox();
            this.cbIncludeSkeleton = new System.Windows.Forms.CheckBox();
            this.cbAllowSourceEditing = new System.Windows.Forms.CheckBox();
            this.cbSegmentLockingAllowed = new System.Windows.Forms.CheckBox();
            this.tlpJobDistribution.SuspendLayout();
            this.pnlCheckoutOptions.SuspendLayout();
            this.pnlResourcesInPackages.SuspendLayout();
            this.gpPackageResources.SuspendLayout();
            this.pnlDocumentOptions.SuspendLayout();
            this.gpDocumentOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpJobDistribution
            // 
            this.tlpJobDistribution.ColumnCount = 1;
            this.tlpJobDistribution.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpJobDistribution.Controls.Add(this.pnlCheckoutOptions, 0, 0);
            this.tlpJobDistribution.Controls.Add(this.pnlResourcesInPackages, 0, 1);
            this.tlpJobDistribution.Controls.Add(this.pnlDocumentOptions, 0, 2);
            this.tlpJobDistribution.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpJobDistribution.Location = new System.Drawing.Point(0, 0);
            this.tlpJobDistribution.Name = "tlpJobDistribution";
            this.tlpJobDistribution.RowCount = 3;
            this.tlpJobDistribution.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpJobDistribution.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpJobDistribution.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpJobDistribution.Size = new System.Drawing.Size(550, 330);
            this.tlpJobDistribution.TabIndex = 0;
            // 
            // pnlCheckoutOptions
            // 
            this.pnlCheckoutOptions.Controls.Add(this.cbAllowCheckout);
            this.pnlCheckoutOptions.Controls.Add(this.cbCreateOfflineTMTBCopies);
            this.pnlCheckoutOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCheckoutOptions.Location = new System.Drawing.Point(3, 3);
            this.pnlCheckoutOptions.Name = "pnlCheckoutOptions";
            this.pnlCheckoutOptions.Size = new System.Drawing.Size(544, 50);
            this.pnlCheckoutOptions.TabIndex = 0;
            // 
            // cbAllowCheckout
            // 
            this.cbAllowCheckout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAllowCheckout.Location = new System.Drawing.Point(3, 25);
            this.cbAllowCheckout.Name = "cbAllowCheckout";
            this.cbAllowCheckout.Size = new System.Drawing.Size(538, 18);
            this.cbAllowCheckout.TabIndex = 1;
            this.cbAllowCheckout.Text = "Allow users to check out project";
            this.cbAllowCheckout.UseVisualStyleBackColor = true;
            this.cbAllowCheckout.CheckedChanged += new System.EventHandler(this.cbAllowCheckout_CheckedChanged);
            // 
            // cbCreateOfflineTMTBCopies
            // 
            this.cbCreateOfflineTMTBCopies.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCreateOfflineTMTBCopies.Location = new System.Drawing.Point(3, 3);
            this.cbCreateOfflineTMTBCopies.Name = "cbCreateOfflineTMTBCopies";
            this.cbCreateOfflineTMTBCopies.Size = new System.Drawing.Size(538, 18);
            this.cbCreateOfflineTMTBCopies.TabIndex = 0;
            this.cbCreateOfflineTMTBCopies.Text = "Create &offline copies of TMs and TBs at checkout";
            this.cbCreateOfflineTMTBCopies.UseVisualStyleBackColor = true;
            this.cbCreateOfflineTMTBCopies.CheckedChanged += new System.EventHandler(this.cbCreateOfflineTMTBCopies_CheckedChanged);
            // 
            // pnlResourcesInPackages
            // 
            this.pnlResourcesInPackages.Controls.Add(this.gpPackageResources);
            this.pnlResourcesInPackages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlResourcesInPackages.Location = new System.Drawing.Point(3, 59);
            this.pnlResourcesInPackages.Name = "pnlResourcesInPackages";
            this.pnlResourcesInPackages.Size = new System.Drawing.Size(544, 138);
            this.pnlResourcesInPackages.TabIndex = 1;
            // 
            // gpPackageResources
            // 
            this.gpPackageResources.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpPackageResources.BackStartColor = System.Drawing.Color.White;
            this.gpPackageResources.Controls.Add(this.lblPackageResources);
            this.gpPackageResources.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpPackageResources.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Horizontal;
            this.gpPackageResources.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpPackageResources.Location = new System.Drawing.Point(0, 0);
            this.gpPackageResources.Name = "gpPackageResources";
            this.gpPackageResources.Size = new System.Drawing.Size(544, 24);
            this.gpPackageResources.TabIndex = 0;
            // 
            // lblPackageResources
            // 
            this.lblPackageResources.BackColor = System.Drawing.Color.Transparent;
            this.lblPackageResources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPackageResources.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPackageResources.Location = new System.Drawing.Point(0, 0);
            this.lblPackageResources.Name = "lblPackageResources";
            this.lblPackageResources.Size = new System.Drawing.Size(544, 24);
            this.lblPackageResources.TabIndex = 0;
            this.lblPackageResources.Text = "Resources in packages";
            this.lblPackageResources.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlDocumentOptions
            // 
            this.pnlDocumentOptions.Controls.Add(this.cbEnableBilingualExport);
            this.pnlDocumentOptions.Controls.Add(this.cbCanSplitJoin);
            this.pnlDocumentOptions.Controls.Add(this.gpDocumentOptions);
            this.pnlDocumentOptions.Controls.Add(this.cbIncludePreview);
            this.pnlDocumentOptions.Controls.Add(this.cbIncludeSkeleton);
            this.pnlDocumentOptions.Controls.Add(this.cbAllowSourceEditing);
            this.pnlDocumentOptions.Controls.Add(this.cbSegmentLockingAllowed);
            this.pnlDocumentOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDocumentOptions.Location = new System.Drawing.Point(3, 203);
            this.pnlDocumentOptions.Name = "pnlDocumentOptions";
            this.pnlDocumentOptions.Size = new System.Drawing.Size(544, 172);
            this.pnlDocumentOptions.TabIndex = 2;
            // 
            // cbEnableBilingualExport
            // 
            this.cbEnableBilingualExport.AutoSize = true;
            this.cbEnableBilingualExport.Location = new System.Drawing.Point(8, 100);
            this.cbEnableBilingualExport.Name = "cbEnableBilingualExport";
            this.cbEnableBilingualExport.Size = new System.Drawing.Size(207, 17);
            this.cbEnableBilingualExport.TabIndex = 3;
            this.cbEnableBilingualExport.Text = "Allow bilingual export from a local copy";
            this.cbEnableBilingualExport.UseVisualStyleBackColor = true;
            this.cbEnableBilingualExport.CheckedChanged += new System.EventHandler(this.cbEnableBilingualExport_CheckedChanged);
            // 
            // cbCanSplitJoin
            // 
            this.cbCanSplitJoin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCanSplitJoin.Location = new System.Drawing.Point(8, 28);
            this.cbCanSplitJoin.Name = "cbCanSplitJoin";
            this.cbCanSplitJoin.Size = new System.Drawing.Size(534, 18);
            this.cbCanSplitJoin.TabIndex = 0;
            this.cbCanSplitJoin.Text = "Allow users to join and split segments";
            this.cbCanSplitJoin.UseVisualStyleBackColor = true;
            this.cbCanSplitJoin.CheckedChanged += new System.EventHandler(this.cbCanSplitJoin_CheckedChanged);
            // 
            // gpDocumentOptions
            // 
            this.gpDocumentOptions.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpDocumentOptions.BackStartColor = System.Drawing.Color.White;
            this.gpDocumentOptions.Controls.Add(this.lblDocumentOptions);
            this.gpDocumentOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpDocumentOptions.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Horizontal;
            this.gpDocumentOptions.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpDocumentOptions.Location = new System.Drawing.Point(0, 0);
            this.gpDocumentOptions.Name = "gpDocumentOptions";
            this.gpDocumentOptions.Size = new System.Drawing.Size(544, 24);
            this.gpDocumentOptions.TabIndex = 24;
            // 
            // lblDocumentOptions
            // 
            this.lblDocumentOptions.BackColor = System.Drawing.Color.Transparent;
            this.lblDocumentOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDocumentOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDocumentOptions.Location = new System.Drawing.Point(0, 0);
            this.lblDocumentOptions.Name = "lblDocumentOptions";
            this.lblDocumentOptions.Size = new System.Drawing.Size(544, 24);
            this.lblDocumentOptions.TabIndex = 0;
            this.lblDocumentOptions.Text = "Document options";
            this.lblDocumentOptions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbIncludePreview
            // 
            this.cbIncludePreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbIncludePreview.Location = new System.Drawing.Point(8, 76);
            this.cbIncludePreview.Name = "cbIncludePreview";
            this.cbIncludePreview.Size = new System.Drawing.Size(534, 18);
            this.cbIncludePreview.TabIndex = 2;
            this.cbIncludePreview.Text = "Use data needed for preview in a local copy";
            this.cbIncludePreview.UseVisualStyleBackColor = true;
            this.cbIncludePreview.CheckedChanged += new System.EventHandler(this.cbIncludePreview_CheckedChanged);
            // 
            // cbIncludeSkeleton
            // 
            this.cbIncludeSkeleton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbIncludeSkeleton.Location = new System.Drawing.Point(8, 52);
            this.cbIncludeSkeleton.Name = "cbIncludeSkeleton";
            this.cbIncludeSkeleton.Size = new System.Drawing.Size(534, 18);
            this.cbIncludeSkeleton.TabIndex = 1;
            this.cbIncludeSkeleton.Text = "Allow users to export translated document";
            this.cbIncludeSkeleton.UseVisualStyleBackColor = true;
            this.cbIncludeSkeleton.CheckedChanged += new System.EventHandler(this.cbIncludeSkeleton_CheckedChanged);
            // 
            // cbAllowSourceEditing
            // 
            this.cbAllowSourceEditing.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAllowSourceEditing.Location = new System.Drawing.Point(8, 124);
            this.cbAllowSourceEditing.Name = "cbAllowSourceEditing";
            this.cbAllowSourceEditing.Size = new System.Drawing.Size(534, 18);
            this.cbAllowSourceEditing.TabIndex = 4;
            this.cbAllowSourceEditing.Text = "Users can edit source text";
            this.cbAllowSourceEditing.UseVisualStyleBackColor = true;
            this.cbAllowSourceEditing.CheckedChanged += new System.EventHandler(this.cbAllowSourceEditing_CheckedChanged);
            // 
            // cbSegmentLockingAllowed
            // 
            this.cbSegmentLockingAllowed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSegmentLockingAllowed.Location = new System.Drawing.Point(8, 148);
            this.cbSegmentLockingAllowed.Name = "cbSegmentLockingAllowed";
            this.cbSegmentLockingAllowed.Size = new System.Drawing.Size(534, 18);
            this.cbSegmentLockingAllowed.TabIndex = 4;
            this.cbSegmentLockingAllowed.Text = "Users can lock and unlock segments";
            this.cbSegmentLockingAllowed.UseVisualStyleBackColor = true;
            this.cbSegmentLockingAllowed.CheckedChanged += new System.EventHandler(this.cbSegmentLockingAllowed_CheckedChanged);
            // 
            // ProjectTemplateCheckoutSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpJobDistribution);
            this.Name = "ProjectTemplateCheckoutSettingsControl";
            this.Size = new System.Drawing.Size(550, 330);
            this.tlpJobDistribution.ResumeLayout(false);
            this.pnlCheckoutOptions.ResumeLayout(false);
            this.pnlResourcesInPackages.ResumeLayout(false);
            this.gpPackageResources.ResumeLayout(false);
            this.pnlDocumentOptions.ResumeLayout(false);
            this.pnlDocumentOptions.PerformLayout();
            this.gpDocumentOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private TableLayoutPanel tlpJobDistribution;
        private Panel pnlDocumentOptions;
        private GradientPanel gpDocumentOptions;
        private Label lblDocumentOptions;
        private CheckBox cbIncludePreview;
        private CheckBox cbIncludeSkeleton;
        private CheckBox cbCanSplitJoin;
        private Panel pnlCheckoutOptions;
        private CheckBox cbCreateOfflineTMTBCopies;
        private Panel pnlResourcesInPackages;
        private GradientPanel gpPackageResources;
        private Label lblPackageResources;
        private CheckBox cbEnableBilingualExport;
        private CheckBox cbAllowCheckout;
        private CheckBox cbAllowSourceEditing;
        private CheckBox cbSegmentLockingAllowed;
    }
}
