/*
 * Edits the signup settings on the shared view model: whether new contacts may register themselves
 * and, if so, whether they are activated instantly or must be approved manually. setConfig fills
 * the radio buttons from the view model. The CheckedChanged handlers write user changes back and
 * notify the parent page.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Networking.Client.CustomerPortal
{
    public class CustomerPortalSignupTab : CustomerPortalTabBase
    {
        private System.ComponentModel.IContainer components;
        private RadioButton rbCustomerRegistrationEnabled;
        private RadioButton rbCustomerRegistrationDisabled;
        private RadioButton rbAutomaticSignupApproval;
        private RadioButton rbManualSignupApproval;
        private Panel pnlContent;
        private Label lbCustomerRegistrationEnabledTooltip;
        private Label lbCustomerRegistrationDisabledSuggestion;
        private Label lbCustomerRegistrationEnabledSuggestion;

        public CustomerPortalSignupTab()
        {
            InitializeComponent();
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        protected override void setConfig()
        {
            // Servers older than AfterCustomerPortalRegistrationToggling cannot switch
            // registration. For them, both registration buttons are locked with the enabled one
            // checked.
            if (IsServerSupported(ServerMinVersions.AfterCustomerPortalRegistrationToggling)) setUseCases();
            else setOnlyEnterpriseUseCaseEnabled();
            
            rbAutomaticSignupApproval.Checked = config.AutomaticSignupApproval;
            rbManualSignupApproval.Checked = !config.AutomaticSignupApproval;
        }

        /// <summary>
        /// Wired to both registration buttons, so one switch fires it twice, once for the button
        /// being unchecked and once for the one being checked. Both calls read
        /// rbCustomerRegistrationEnabled and store the same value.
        /// </summary>
        private void registrationStatusChanged(object sender, EventArgs e)
        {
            // Setting Checked in setConfig raises CheckedChanged. This guard keeps loading from
            // writing the view model or marking the page changed.
            if (initializing) return;

            config.CustomerRegistrationEnabled = rbCustomerRegistrationEnabled.Checked;
            updateApprovalButtons();

            parent.ConfigChanged();
        }

        private void automaticSignupApprovalChanged(object sender, EventArgs e)
        {
            if (initializing) return;

            config.AutomaticSignupApproval = rbAutomaticSignupApproval.Checked;
            parent.ConfigChanged();
        }

        private void setOnlyEnterpriseUseCaseEnabled()
        {
            rbCustomerRegistrationDisabled.Enabled = false;
            // These Checked changes happen while initializing is still true, so the view model's
            // CustomerRegistrationEnabled keeps its loaded value.
            rbCustomerRegistrationDisabled.Checked = false;
            rbCustomerRegistrationEnabled.Enabled = false;
            rbCustomerRegistrationEnabled.Checked = true;
        }

        private void setUseCases()
        {
            rbCustomerRegistrationDisabled.Enabled = true;
            rbCustomerRegistrationDisabled.Checked = !config.CustomerRegistrationEnabled;
            rbCustomerRegistrationEnabled.Enabled = true;
            rbCustomerRegistrationEnabled.Checked = config.CustomerRegistrationEnabled;
            updateApprovalButtons();
        }

        /// <summary>
        /// The approval choice only applies when registration is enabled. Disabling the buttons
        /// keeps the stored AutomaticSignupApproval value unchanged.
        /// </summary>
        private void updateApprovalButtons()
        {
            if (config.CustomerRegistrationEnabled)
            {
                rbAutomaticSignupApproval.Enabled = true;
                rbManualSignupApproval.Enabled = true;
            }
            else
            {
                rbAutomaticSignupApproval.Enabled = false;
                rbManualSignupApproval.Enabled = false;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
        /// The approval buttons sit in this separate panel so WinForms treats them as a radio group
        /// apart from the registration buttons in pnlContent.
        /// </summary>
        private Panel panel1;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbCustomerRegistrationEnabled = new System.Windows.Forms.RadioButton();
            this.rbCustomerRegistrationDisabled = new System.Windows.Forms.RadioButton();
            this.rbAutomaticSignupApproval = new System.Windows.Forms.RadioButton();
            this.rbManualSignupApproval = new System.Windows.Forms.RadioButton();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbCustomerRegistrationEnabledSuggestion = new System.Windows.Forms.Label();
            this.lbCustomerRegistrationEnabledTooltip = new System.Windows.Forms.Label();
            this.lbCustomerRegistrationDisabledSuggestion = new System.Windows.Forms.Label();
            this.pnlContent.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbCustomerRegistrationEnabled
            // 
            this.rbCustomerRegistrationEnabled.AutoSize = true;
            this.rbCustomerRegistrationEnabled.Location = new System.Drawing.Point(3, 39);
            this.rbCustomerRegistrationEnabled.Name = "rbCustomerRegistrationEnabled";
            this.rbCustomerRegistrationEnabled.Size = new System.Drawing.Size(205, 17);
            this.rbCustomerRegistrationEnabled.TabIndex = 1;
            this.rbCustomerRegistrationEnabled.TabStop = true;
            this.rbCustomerRegistrationEnabled.Text = "New contacts can sign up themselves";
            this.rbCustomerRegistrationEnabled.UseVisualStyleBackColor = true;
            this.rbCustomerRegistrationEnabled.CheckedChanged += new System.EventHandler(this.registrationStatusChanged);
            // 
            // rbCustomerRegistrationDisabled
            // 
            this.rbCustomerRegistrationDisabled.AutoSize = true;
            this.rbCustomerRegistrationDisabled.Location = new System.Drawing.Point(3, 3);
            this.rbCustomerRegistrationDisabled.Name = "rbCustomerRegistrationDisabled";
            this.rbCustomerRegistrationDisabled.Size = new System.Drawing.Size(406, 17);
            this.rbCustomerRegistrationDisabled.TabIndex = 0;
            this.rbCustomerRegistrationDisabled.TabStop = true;
            this.rbCustomerRegistrationDisabled.Text = "New contacts cannot sign up themselves (they need to be added in miroNex)";
            this.rbCustomerRegistrationDisabled.UseVisualStyleBackColor = true;
            this.rbCustomerRegistrationDisabled.CheckedChanged += new System.EventHandler(this.registrationStatusChanged);
            // 
            // rbAutomaticSignupApproval
            // 
            this.rbAutomaticSignupApproval.AutoSize = true;
            this.rbAutomaticSignupApproval.Location = new System.Drawing.Point(3, 26);
            this.rbAutomaticSignupApproval.Name = "rbAutomaticSignupApproval";
            this.rbAutomaticSignupApproval.Size = new System.Drawing.Size(197, 17);
            this.rbAutomaticSignupApproval.TabIndex = 1;
            this.rbAutomaticSignupApproval.TabStop = true;
            this.rbAutomaticSignupApproval.Text = "New contacts are activated instantly";
            this.rbAutomaticSignupApproval.UseVisualStyleBackColor = true;
            this.rbAutomaticSignupApproval.CheckedChanged += new System.EventHandler(this.automaticSignupApprovalChanged);
            // 
            // rbManualSignupApproval
            // 
            this.rbManualSignupApproval.AutoSize = true;
            this.rbManualSignupApproval.Location = new System.Drawing.Point(3, 3);
            this.rbManualSignupApproval.Name = "rbManualSignupApproval";
            this.rbManualSignupApproval.Size = new System.Drawing.Size(249, 17);
            this.rbManualSignupApproval.TabIndex = 0;
            this.rbManualSignupApproval.TabStop = true;
            this.rbManualSignupApproval.Text = "New contacts must be approved in miroNex";
            this.rbManualSignupApproval.UseVisualStyleBackColor = true;
            this.rbManualSignupApproval.CheckedChanged += new System.EventHandler(this.automaticSignupApprovalChanged);
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.panel1);
            this.pnlContent.Controls.Add(this.lbCustomerRegistrationEnabledSuggestion);
            this.pnlContent.Controls.Add(this.lbCustomerRegistrationEnabledTooltip);
            this.pnlContent.Controls.Add(this.lbCustomerRegistrationDisabledSuggestion);
            this.pnlContent.Controls.Add(this.rbCustomerRegistrationEnabled);
            this.pnlContent.Controls.Add(this.rbCustomerRegistrationDisabled);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(492, 280);
            this.pnlContent.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.rbAutomaticSignupApproval);
            this.panel1.Controls.Add(this.rbManualSignupApproval);
            this.panel1.Location = new System.Drawing.Point(24, 88);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(255, 46);
            this.panel1.TabIndex = 6;
            // 
            // lbCustomerRegistrationEnabledSuggestion
            // 
            this.lbCustomerRegistrationEnabledSuggestion.AutoSize = true;
            this.lbCustomerRegistrationEnabledSuggestion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbCustomerRegistrationEnabledSuggestion.Location = new System.Drawing.Point(21, 72);
            this.lbCustomerRegistrationEnabledSuggestion.Name = "lbCustomerRegistrationEnabledSuggestion";
            this.lbCustomerRegistrationEnabledSuggestion.Size = new System.Drawing.Size(136, 13);
            this.lbCustomerRegistrationEnabledSuggestion.TabIndex = 5;
            this.lbCustomerRegistrationEnabledSuggestion.Text = "Suggested for in-house use";
            // 
            // lbCustomerRegistrationEnabledTooltip
            // 
            this.lbCustomerRegistrationEnabledTooltip.AutoSize = true;
            this.lbCustomerRegistrationEnabledTooltip.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbCustomerRegistrationEnabledTooltip.Location = new System.Drawing.Point(21, 59);
            this.lbCustomerRegistrationEnabledTooltip.Name = "lbCustomerRegistrationEnabledTooltip";
            this.lbCustomerRegistrationEnabledTooltip.Size = new System.Drawing.Size(372, 13);
            this.lbCustomerRegistrationEnabledTooltip.TabIndex = 4;
            this.lbCustomerRegistrationEnabledTooltip.Text = "Important: the list of \"customers\" (departments) will be displayed during signup";
            // 
            // lbCustomerRegistrationDisabledSuggestion
            // 
            this.lbCustomerRegistrationDisabledSuggestion.AutoSize = true;
            this.lbCustomerRegistrationDisabledSuggestion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbCustomerRegistrationDisabledSuggestion.Location = new System.Drawing.Point(21, 23);
            this.lbCustomerRegistrationDisabledSuggestion.Name = "lbCustomerRegistrationDisabledSuggestion";
            this.lbCustomerRegistrationDisabledSuggestion.Size = new System.Drawing.Size(150, 13);
            this.lbCustomerRegistrationDisabledSuggestion.TabIndex = 3;
            this.lbCustomerRegistrationDisabledSuggestion.Text = "Suggested for agencies, LSPs";
            // 
            // CustomerPortalSignupTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlContent);
            this.Name = "CustomerPortalSignupTab";
            this.Size = new System.Drawing.Size(492, 280);
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
