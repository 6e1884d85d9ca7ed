/*
 * Asks the user for a missing full name in a modal warning dialog. The constructor renders a
 * localized RTF warning that names the user. The text box's Validating handler passes the typed
 * text to ConflictDialogHelper, which reports problems through errorProvider. The accept button
 * closes with OK and fills FullName only when no error is set on the box; the skip button closes
 * with Cancel.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Controls;
using RentaZo.Common;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    public class FullNameMissingDialog : System.Windows.Forms.Form
    {

        public FullNameMissingDialog(string mqUsername) : base()
        {

            this.InitializeComponent();
            // Localizes the controls that InitializeComponent creates, so it must run after that
            // call.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.rtbWarningText.Rtf = ConflictDialogHelper.FormatWarningText(
                RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.FullNameMissingDialog.WarningText"),
                new string[] { mqUsername });

            // Selecting everything and setting SelectionColor gives the whole warning the system
            // text color, overriding any colors the RTF carries.
            this.rtbWarningText.SelectAll();
            this.rtbWarningText.SelectionColor = SystemColors.ControlText;
        }

        public string FullName { get; set; }

        private void btnUseThis_Click(object sender, EventArgs e)
        {
            if (!this.isFormValid())
            {
                return;
            }

            this.FullName = this.tbFullName.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Checks if all required values are filled and are valid.
        /// </summary>
        /// <returns><c>true</c> if valid; <c>false</c> otherwise.</returns>
        private bool isFormValid()
        {
            // When Enter fires the accept button, focus never leaves the text box, so without this
            // call its Validating event would not run before the error is read.
            this.Validate();

            return string.IsNullOrEmpty(this.errorProvider.GetError(this.tbFullName));
        }

        private void tbFullName_Validating(object sender, CancelEventArgs e)
        {
            // e.Cancel is never set, so focus may leave an invalid box; the error icon and
            // isFormValid carry the result instead.
            ConflictDialogHelper.ValidateFullName(this.tbFullName.Text, this.tbFullName, this.errorProvider);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; <c>false</c> otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnUseThis = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.rtbWarningText = new RentaZo.Controls.DisabledRichTextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tbFullName = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // btnUseThis
            // 
            this.btnUseThis.Location = new System.Drawing.Point(200, 56);
            this.btnUseThis.Name = "btnUseThis";
            this.btnUseThis.Size = new System.Drawing.Size(132, 24);
            this.btnUseThis.TabIndex = 3;
            this.btnUseThis.Text = "Use this name";
            this.btnUseThis.UseVisualStyleBackColor = true;
            this.btnUseThis.Click += new System.EventHandler(this.btnUseThis_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSkip.Location = new System.Drawing.Point(200, 84);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(132, 24);
            this.btnSkip.TabIndex = 4;
            this.btnSkip.Text = "Skip this user";
            this.btnSkip.UseVisualStyleBackColor = true;
            // 
            // rtbWarningText
            // 
            this.rtbWarningText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbWarningText.Enabled = false;
            this.rtbWarningText.Location = new System.Drawing.Point(8, 8);
            this.rtbWarningText.Name = "rtbWarningText";
            this.rtbWarningText.ReadOnly = true;
            this.rtbWarningText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rtbWarningText.Size = new System.Drawing.Size(324, 44);
            this.rtbWarningText.TabIndex = 1;
            this.rtbWarningText.TabStop = false;
            this.rtbWarningText.Text = "";
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // tbFullName
            // 
            this.tbFullName.Location = new System.Drawing.Point(8, 58);
            this.tbFullName.Name = "tbFullName";
            this.tbFullName.Size = new System.Drawing.Size(168, 20);
            this.tbFullName.TabIndex = 0;
            this.tbFullName.Validating += new System.ComponentModel.CancelEventHandler(this.tbFullName_Validating);
            // 
            // FullNameMissingDialog
            // 
            this.AcceptButton = this.btnUseThis;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnSkip;
            this.ClientSize = new System.Drawing.Size(337, 113);
            this.Controls.Add(this.tbFullName);
            this.Controls.Add(this.rtbWarningText);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.btnUseThis);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FullNameMissingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Warning";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnUseThis;
        private System.Windows.Forms.Button btnSkip;
        private RentaZo.Controls.DisabledRichTextBox rtbWarningText;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TextBox tbFullName;
    }
}
