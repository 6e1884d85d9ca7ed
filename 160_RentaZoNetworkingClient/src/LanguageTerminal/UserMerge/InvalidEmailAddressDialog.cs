/*
 * Asks for a replacement e-mail address for a user whose address is missing or invalid. Each
 * public constructor picks a warning template, formats it with its arguments and shows it as RTF.
 * Both first run the private constructor for designer setup and localization. The text box's
 * Validating handler lets ConflictDialogHelper set or clear an error on errorProvider. The accept
 * button closes with OK and stores EmailAddress only when that error is empty.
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
    public class InvalidEmailAddressDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared setup chained by both public constructors, so the controls exist and are
        /// localized before the warning is set.
        /// </summary>
        private InvalidEmailAddressDialog() : base()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public InvalidEmailAddressDialog(string mqUsername) : this()
        {
            var warningText = ConflictDialogHelper.FormatWarningText(
                RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.InvalidEmailAddressDialog.Missing"),
                new string[] { mqUsername });
            this.setWarning(warningText);
        }

        /// <summary>
        /// The template receives the address first and the user name second, so its placeholders
        /// must follow that order.
        /// </summary>
        public InvalidEmailAddressDialog(string mqUsername, string invalidEmailAddress) : this()
        {
            var warningText = ConflictDialogHelper.FormatWarningText(
                RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.InvalidEmailAddressDialog.Invalid"),
                new string[] { invalidEmailAddress, mqUsername });
            this.setWarning(warningText);
        }

        /// <summary>
        /// Stays null unless the dialog closes through the accept button.
        /// </summary>
        public string EmailAddress { get; private set; }

        private void setWarning(string message)
        {
            this.rtbWarningText.Rtf = message;
            // Recoloring the full selection gives every part of the warning the system text color,
            // overriding colors in the RTF.
            this.rtbWarningText.SelectAll();
            this.rtbWarningText.SelectionColor = SystemColors.ControlText;
        }

        private void btnUseThis_Click(object sender, EventArgs e)
        {
            if (!this.isFormValid())
            {
                return;
            }

            this.EmailAddress = this.tbEmailAddress.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Checks if all required values are filled and are valid.
        /// </summary>
        /// <returns><c>true</c> if valid; <c>false</c> otherwise.</returns>
        private bool isFormValid()
        {
            // Needed when Enter triggers the accept button: focus stays in the text box, so its
            // Validating event would otherwise not have run.
            this.Validate();
            return string.IsNullOrEmpty(this.errorProvider.GetError(this.tbEmailAddress));
        }

        private void tbEmailAddress_Validating(object sender, CancelEventArgs e)
        {
            ConflictDialogHelper.ValidateEmailAddress(this.tbEmailAddress.Text, this.tbEmailAddress, this.errorProvider);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; <c>false</c> otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                // Also disposes errorProvider, because it was created with components as its
                // container.
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnUseThis = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.rtbWarningText = new System.Windows.Forms.RichTextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tbEmailAddress = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // btnUseThis
            // 
            this.btnUseThis.Location = new System.Drawing.Point(200, 56);
            this.btnUseThis.Name = "btnUseThis";
            this.btnUseThis.Size = new System.Drawing.Size(132, 24);
            this.btnUseThis.TabIndex = 3;
            this.btnUseThis.Text = "Use this address";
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
            // tbEmailAddress
            // 
            this.tbEmailAddress.Location = new System.Drawing.Point(8, 58);
            this.tbEmailAddress.Name = "tbEmailAddress";
            this.tbEmailAddress.Size = new System.Drawing.Size(168, 20);
            this.tbEmailAddress.TabIndex = 0;
            this.tbEmailAddress.Validating += new System.ComponentModel.CancelEventHandler(this.tbEmailAddress_Validating);
            // 
            // InvalidEmailAddressDialog
            // 
            this.AcceptButton = this.btnUseThis;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnSkip;
            this.ClientSize = new System.Drawing.Size(337, 113);
            this.Controls.Add(this.tbEmailAddress);
            this.Controls.Add(this.rtbWarningText);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.btnUseThis);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InvalidEmailAddressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Warning";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnUseThis;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.RichTextBox rtbWarningText;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TextBox tbEmailAddress;
    }
}
