namespace RentaZo.TranslationMemory.GUI
{
    partial class TMRowMetaControl
    {
        private System.ComponentModel.IContainer components = null;
        private bool disposed;

        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            disposed = true;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TMRowMetaControl));
            this.lblDoc = new System.Windows.Forms.Label();
            this.btnDelete = new RentaZo.Controls.FancyControls.ImageButton();
            this.btnRemoveTags = new RentaZo.Controls.FancyControls.ImageButton();
            this.btnFlag = new RentaZo.Controls.FancyControls.ImageButton();
            this.lblMod = new System.Windows.Forms.Label();
            this.lblModVal = new System.Windows.Forms.Label();
            this.lblDocVal = new RentaZo.Controls.PathTrimmingLabel();
            this.lblDocValTooltipWithContext = new RentaZo.Controls.PathContextControl(this.components);
            this.lblContextVal = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDoc
            // 
            this.lblDoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.lblDoc.AutoEllipsis = true;
            this.lblDoc.BackColor = System.Drawing.Color.Transparent;
            this.lblDoc.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDoc.ForeColor = System.Drawing.Color.Gray;
            this.lblDoc.Location = new System.Drawing.Point(4, 1);
            this.lblDoc.Name = "lblDoc";
            this.lblDoc.Size = new System.Drawing.Size(45, 22);
            this.lblDoc.TabIndex = 0;
            this.lblDoc.Text = "label1";
            this.lblDoc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.BackColor = System.Drawing.Color.Transparent;
            this.btnDelete.DisabledTooltipText = "";
            this.btnDelete.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("btnDelete.ImageActiveBase")));
            this.btnDelete.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("btnDelete.ImageActiveHover")));
            this.btnDelete.ImageInactive = ((System.Drawing.Image)(resources.GetObject("btnDelete.ImageInactive")));
            this.btnDelete.ImagePressed = null;
            this.btnDelete.Location = new System.Drawing.Point(812, 12);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.ShowDifferentDisabledTooltip = false;
            this.btnDelete.ShowLinkCursor = true;
            this.btnDelete.Size = new System.Drawing.Size(20, 20);
            this.btnDelete.SmoothEnabled = true;
            this.btnDelete.TabIndex = 2;
            this.btnDelete.TabStop = true;
            this.btnDelete.TooltipText = "";
            // 
            // btnRemoveTags
            // 
            this.btnRemoveTags.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveTags.BackColor = System.Drawing.Color.Transparent;
            this.btnRemoveTags.DisabledTooltipText = "";
            this.btnRemoveTags.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("btnRemoveTags.ImageActiveBase")));
            this.btnRemoveTags.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("btnRemoveTags.ImageActiveHover")));
            this.btnRemoveTags.ImageInactive = ((System.Drawing.Image)(resources.GetObject("btnRemoveTags.ImageInactive")));
            this.btnRemoveTags.ImagePressed = null;
            this.btnRemoveTags.Location = new System.Drawing.Point(786, 12);
            this.btnRemoveTags.Name = "btnRemoveTags";
            this.btnRemoveTags.ShowDifferentDisabledTooltip = false;
            this.btnRemoveTags.ShowLinkCursor = true;
            this.btnRemoveTags.Size = new System.Drawing.Size(20, 20);
            this.btnRemoveTags.SmoothEnabled = true;
            this.btnRemoveTags.TabIndex = 1;
            this.btnRemoveTags.TabStop = true;
            this.btnRemoveTags.TooltipText = "";
            // 
            // btnFlag
            // 
            this.btnFlag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFlag.BackColor = System.Drawing.Color.Transparent;
            this.btnFlag.DisabledTooltipText = "";
            this.btnFlag.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("btnFlag.ImageActiveBase")));
            this.btnFlag.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("btnFlag.ImageActiveHover")));
            this.btnFlag.ImageInactive = ((System.Drawing.Image)(resources.GetObject("btnFlag.ImageInactive")));
            this.btnFlag.ImagePressed = null;
            this.btnFlag.Location = new System.Drawing.Point(836, 12);
            this.btnFlag.Name = "btnFlag";
            this.btnFlag.ShowDifferentDisabledTooltip = false;
            this.btnFlag.ShowLinkCursor = true;
            this.btnFlag.Size = new System.Drawing.Size(20, 20);
            this.btnFlag.SmoothEnabled = true;
            this.btnFlag.TabIndex = 8;
            this.btnFlag.TabStop = true;
            this.btnFlag.TooltipText = "";
            // 
            // lblMod
            // 
            this.lblMod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.lblMod.AutoEllipsis = true;
            this.lblMod.BackColor = System.Drawing.Color.Transparent;
            this.lblMod.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblMod.ForeColor = System.Drawing.Color.Gray;
            this.lblMod.Location = new System.Drawing.Point(99, 0);
            this.lblMod.Name = "lblMod";
            this.lblMod.Size = new System.Drawing.Size(46, 22);
            this.lblMod.TabIndex = 9;
            this.lblMod.Text = "label1";
            this.lblMod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblModVal
            // 
            this.lblModVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.lblModVal.AutoEllipsis = true;
            this.lblModVal.BackColor = System.Drawing.Color.Transparent;
            this.lblModVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblModVal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(52)))), ((int)(((byte)(52)))));
            this.lblModVal.Location = new System.Drawing.Point(187, 1);
            this.lblModVal.Name = "lblModVal";
            this.lblModVal.Size = new System.Drawing.Size(46, 22);
            this.lblModVal.TabIndex = 10;
            this.lblModVal.Text = "label1";
            this.lblModVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDocVal
            // 
            this.lblDocVal.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblDocVal.AutoEllipsis = true;
            this.lblDocVal.BackColor = System.Drawing.Color.Transparent;
            this.lblDocVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDocVal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(52)))), ((int)(((byte)(52)))));
            this.lblDocVal.Location = new System.Drawing.Point(406, 1);
            this.lblDocVal.Name = "lblDocVal";
            this.lblDocVal.Size = new System.Drawing.Size(46, 43);
            this.lblDocVal.TabIndex = 11;
            this.lblDocVal.Text = "label1";
            this.lblDocVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblContextVal
            // 
            this.lblContextVal.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblContextVal.AutoEllipsis = true;
            this.lblContextVal.BackColor = System.Drawing.Color.Transparent;
            this.lblContextVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblContextVal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(52)))), ((int)(((byte)(52)))));
            this.lblContextVal.Location = new System.Drawing.Point(406, 1);
            this.lblContextVal.Name = "lblContextVal";
            this.lblContextVal.Size = new System.Drawing.Size(46, 43);
            this.lblContextVal.TabIndex = 11;
            this.lblContextVal.Text = "label1";
            this.lblContextVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblContextVal.Visible = false;
            // 
            // TMRowMetaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.Controls.Add(this.lblDocVal);
            this.Controls.Add(this.lblContextVal);
            this.Controls.Add(this.lblModVal);
            this.Controls.Add(this.lblMod);
            this.Controls.Add(this.btnFlag);
            this.Controls.Add(this.btnRemoveTags);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.lblDoc);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TMRowMetaControl";
            this.Size = new System.Drawing.Size(859, 25);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblDoc;
        private RentaZo.Controls.FancyControls.ImageButton btnDelete;
        private RentaZo.Controls.FancyControls.ImageButton btnRemoveTags;
        private RentaZo.Controls.FancyControls.ImageButton btnFlag;
        private System.Windows.Forms.Label lblMod;
        private System.Windows.Forms.Label lblModVal;
        private RentaZo.Controls.PathTrimmingLabel lblDocVal;
        private RentaZo.Controls.PathContextControl lblDocValTooltipWithContext;
        private System.Windows.Forms.Label lblContextVal;
    }
}
