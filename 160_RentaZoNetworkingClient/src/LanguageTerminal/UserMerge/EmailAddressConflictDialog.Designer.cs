namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    partial class EmailAddressConflictDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnSkip = new System.Windows.Forms.Button();
            this.btnUseThis = new System.Windows.Forms.Button();
            this.btnMerge = new System.Windows.Forms.Button();
            this.rtbWarningText = new RentaZo.Controls.DisabledRichTextBox();
            this.ttMerge = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tbEmailAddress = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSkip
            // 
            this.btnSkip.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSkip.Location = new System.Drawing.Point(200, 148);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(132, 24);
            this.btnSkip.TabIndex = 5;
            this.btnSkip.Text = "Skip this user";
            this.btnSkip.UseVisualStyleBackColor = true;
            // 
            // btnUseThis
            // 
            this.btnUseThis.Location = new System.Drawing.Point(200, 120);
            this.btnUseThis.Name = "btnUseThis";
            this.btnUseThis.Size = new System.Drawing.Size(132, 24);
            this.btnUseThis.TabIndex = 4;
            this.btnUseThis.Text = "Use this instead";
            this.btnUseThis.UseVisualStyleBackColor = true;
            this.btnUseThis.Click += new System.EventHandler(this.btnUseThis_Click);
            // 
            // btnMerge
            // 
            this.btnMerge.Location = new System.Drawing.Point(200, 92);
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Size = new System.Drawing.Size(132, 24);
            this.btnMerge.TabIndex = 2;
            this.btnMerge.Text = "Merge them";
            this.btnMerge.UseVisualStyleBackColor = true;
            this.btnMerge.Click += new System.EventHandler(this.btnMerge_Click);
            // 
            // rtbWarningText
            // 
            this.rtbWarningText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbWarningText.Enabled = false;
            this.rtbWarningText.Location = new System.Drawing.Point(8, 8);
            this.rtbWarningText.Name = "rtbWarningText";
            this.rtbWarningText.ReadOnly = true;
            this.rtbWarningText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rtbWarningText.Size = new System.Drawing.Size(324, 80);
            this.rtbWarningText.TabIndex = 1;
            this.rtbWarningText.TabStop = false;
            this.rtbWarningText.Text = "";
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // tbEmailAddress
            // 
            this.tbEmailAddress.Location = new System.Drawing.Point(8, 122);
            this.tbEmailAddress.Name = "tbEmailAddress";
            this.tbEmailAddress.Size = new System.Drawing.Size(168, 20);
            this.tbEmailAddress.TabIndex = 0;
            this.tbEmailAddress.Validating += new System.ComponentModel.CancelEventHandler(this.tbEmailAddress_Validating);
            // 
            // EmailAddressConflictDialog
            // 
            this.AcceptButton = this.btnUseThis;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnSkip;
            this.ClientSize = new System.Drawing.Size(337, 177);
            this.Controls.Add(this.tbEmailAddress);
            this.Controls.Add(this.rtbWarningText);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.btnUseThis);
            this.Controls.Add(this.btnMerge);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailAddressConflictDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Warning";
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.EmailAddressConflictDialog_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.Button btnUseThis;
        private System.Windows.Forms.Button btnMerge;
        private RentaZo.Controls.DisabledRichTextBox rtbWarningText;
        private System.Windows.Forms.ToolTip ttMerge;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TextBox tbEmailAddress;
    }
}
