/*
 * A wizard page that gathers a new project's workflow, quality assurance, plugin and
 * change-tracking choices, and exposes each choice as a read-only property that reads the live
 * control state. The constructor builds the controls and, at run time only, applies localized
 * texts. Two CheckedChanged handlers tie boxes together: allowing package creation forces
 * overlapping workflow off and locks it, and disabling machine translation plugins locks the
 * local-copy MT box. Change-tracking settings arrive from outside through
 * InitializeChangeTrackingSettings and are shown read-only. Validation always passes, and the page
 * lifecycle hooks do nothing except focusing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using Bridarix.Utils;
namespace RentaZo.Project
{
    public class NspProjectTypeAndWorkflowControl : RentaZo.Controls.Wizard.WizardPageControl
    {
        private System.ComponentModel.IContainer components;
        private GradientPanel gpQAMeasures;
        private Label lblQAMeasures;
        private CheckBox cbPreventDeliveryOnQAError;
        private GradientPanel gradientPanel1;
        private Label label1;
        private CheckBox cbAllowOverlappingWorkflow;
        private CheckBox cbAllowPackageCreation;
        private GradientPanel gradientPanel4;
        private Label label4;
        private CheckBox cbDisableRemoteTMPlugins;
        private CheckBox cbDisableTerminologyPlugins;
        private CheckBox cbDisableMachineTranslationPlugins;
        private ChangeTrackingSettingsControl tcSettingsControl;
        private CheckBox cbDisableLocalCopyMTChange;
        /// <summary>
        /// Called whenever the user chooses a different projec type
        /// </summary>
        public event System.EventHandler OptionsChanged;

        public NspProjectTypeAndWorkflowControl()
        {
            this.InitializeComponent();
            // In the designer the method returns early, so localization only runs in the live
            // application.
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            // Must follow InitializeComponent, because the localized texts overwrite the literal
            // Text values assigned there.
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        private void onProjectTypeChanged(object sender, System.EventArgs e)
        {
            // The event is raised with null event arguments, and the null check skips raising it
            // when there are no subscribers.
            if (OptionsChanged != null)
                OptionsChanged(this, null);
        }
        private void cbAllowPackageCreation_CheckedChanged(object sender, System.EventArgs e)
        {
            // Checking package creation unchecks and locks overlapping workflow, while unchecking
            // it re-checks and unlocks that box. A manual choice is therefore lost: if the user
            // unticks overlapping workflow and then ticks and unticks package creation,
            // overlapping workflow ends up checked again.
            cbAllowOverlappingWorkflow.Checked = !cbAllowPackageCreation.Checked;
            cbAllowOverlappingWorkflow.Enabled = !cbAllowPackageCreation.Checked;
        }
        public void InitializeControl()
        {
        }
        public void SetPackageCreationAllowed(bool allowPackageCreation)
        {
            // Only toggles whether the user may change the box; its checked state, and therefore
            // the overlapping-workflow state, is left as it is.
            cbAllowPackageCreation.Enabled = allowPackageCreation;
        }


        /// <summary>
        /// Always true, so this page never blocks applying.
        /// </summary>
        public bool CanApply
        {
            get {
                return true;
            }
        }

        public bool AllowPackageCreation
        {
            get {
                return cbAllowPackageCreation.Checked;
            }
        }

        /// <summary>
        /// Reads false whenever package creation is checked, because the handler forces this box
        /// off.
        /// </summary>
        public bool AllowOverlappingWorkflow
        {
            get {
                return cbAllowOverlappingWorkflow.Checked;
            }
        }

        public bool PreventDeliveryOnQAError
        {
            get {
                return cbPreventDeliveryOnQAError.Checked;
            }
        }

        public bool MTPluginsDisabled
        {
            get {
                return cbDisableMachineTranslationPlugins.Checked;
            }
        }

        /// <summary>
        /// Returns the checked state even while the box is disabled, so it can be true at the same
        /// time as MTPluginsDisabled.
        /// </summary>
        public bool DisableLocalCopyMTChange
        {
            get {
                return cbDisableLocalCopyMTChange.Checked;
            }
        }

        public bool TBPluginsDisabled
        {
            get {
                return cbDisableTerminologyPlugins.Checked;
            }
        }

        public bool TMPluginsDisabled
        {
            get {
                return cbDisableRemoteTMPlugins.Checked;
            }
        }

        public ChangeTrackingDocumentSettings ChangeTrackingSettings
        {
            get {
                return this.tcSettingsControl.Settings;
            }
        }

        /// <summary>
        /// Loads the inherited settings into the child control and then disables it, so the
        /// settings are shown but cannot be edited here. ChangeTrackingSettings then returns
        /// whatever the child control holds.
        /// </summary>
        public void InitializeChangeTrackingSettings(ChangeTrackingDocumentSettings inheritedCTSettings)
        {
            tcSettingsControl.Initialize(inheritedCTSettings);
            tcSettingsControl.Enabled = false;
        }

        public override string DescriptionLine1
        {
            get {
                return RentaZo.Common.RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.CI1");
            }
        }
        public override string DescriptionLine2
        {
            get {
                return RentaZo.Common.RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.CI2");
            }
        }
        public override string Title
        {
            get {
                return RentaZo.Common.RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.Connectivity");
            }
        }
        public override bool IsVisible
        {
            get {
                return base.Visible;
            }

            // Maps the wizard's visibility straight onto the control's own Visible property.
            set {
                base.Visible = value;
            }
        }

        public override void CleanupPage()
        {
        }
        public override void FocusPage()
        {
            base.Focus();
        }
        public override void InitializePage()
        {
        }
        public override bool ValidatePage()
        {
            // Every state of the controls is accepted.
            return true;
        }

        private void cbDisableMachineTranslationPlugins_CheckedChanged(object sender, System.EventArgs e)
        {
            // The local-copy box is only greyed out here; it keeps its checked value, which is
            // still reported through DisableLocalCopyMTChange.
            if (cbDisableMachineTranslationPlugins.Checked)
            {
                cbDisableLocalCopyMTChange.Enabled = false;
            }
            else
            {
                cbDisableLocalCopyMTChange.Enabled = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose call, not when the
            // object is finalized.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.cbPreventDeliveryOnQAError = new System.Windows.Forms.CheckBox();
            this.cbAllowOverlappingWorkflow = new System.Windows.Forms.CheckBox();
            this.cbAllowPackageCreation = new System.Windows.Forms.CheckBox();
            this.cbDisableRemoteTMPlugins = new System.Windows.Forms.CheckBox();
            this.cbDisableTerminologyPlugins = new System.Windows.Forms.CheckBox();
            this.cbDisableMachineTranslationPlugins = new System.Windows.Forms.CheckBox();
            this.gradientPanel4 = new RentaZo.Controls.GradientPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.gradientPanel1 = new RentaZo.Controls.GradientPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.gpQAMeasures = new RentaZo.Controls.GradientPanel();
            this.lblQAMeasures = new System.Windows.Forms.Label();
            this.tcSettingsControl = new RentaZo.Project.Dialogs.ProjectCreateForms.ChangeTrackingSettingsControl();
            this.cbDisableLocalCopyMTChange = new System.Windows.Forms.CheckBox();
            this.gradientPanel4.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this.gpQAMeasures.SuspendLayout();
            this.SuspendLayout();
            // cbPreventDeliveryOnQAError
            this.cbPreventDeliveryOnQAError.Checked = true;
            this.cbPreventDeliveryOnQAError.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPreventDeliveryOnQAError.Location = new System.Drawing.Point(12, 197);
            this.cbPreventDeliveryOnQAError.Name = "cbPreventDeliveryOnQAError";
            this.cbPreventDeliveryOnQAError.Size = new System.Drawing.Size(647, 18);
            this.cbPreventDeliveryOnQAError.TabIndex = 11;
            this.cbPreventDeliveryOnQAError.Text = "Users cannot deliver documents with QA errors";
            this.cbPreventDeliveryOnQAError.UseVisualStyleBackColor = true;
            // cbAllowOverlappingWorkflow
            this.cbAllowOverlappingWorkflow.Checked = true;
            this.cbAllowOverlappingWorkflow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAllowOverlappingWorkflow.Location = new System.Drawing.Point(12, 141);
            this.cbAllowOverlappingWorkflow.Name = "cbAllowOverlappingWorkflow";
            this.cbAllowOverlappingWorkflow.Size = new System.Drawing.Size(647, 18);
            this.cbAllowOverlappingWorkflow.TabIndex = 17;
            this.cbAllowOverlappingWorkflow.Text = "Workflow phases can overlap for simultaneous translation and review";
            this.cbAllowOverlappingWorkflow.UseVisualStyleBackColor = true;
            // cbAllowPackageCreation
            this.cbAllowPackageCreation.Location = new System.Drawing.Point(12, 117);
            this.cbAllowPackageCreation.Name = "cbAllowPackageCreation";
            this.cbAllowPackageCreation.Size = new System.Drawing.Size(647, 18);
            this.cbAllowPackageCreation.TabIndex = 16;
            this.cbAllowPackageCreation.Text = "Allow package creation";
            this.cbAllowPackageCreation.UseVisualStyleBackColor = true;
            this.cbAllowPackageCreation.CheckedChanged += new System.EventHandler(this.cbAllowPackageCreation_CheckedChanged);
            // cbDisableRemoteTMPlugins
            this.cbDisableRemoteTMPlugins.Location = new System.Drawing.Point(12, 318);
            this.cbDisableRemoteTMPlugins.Name = "cbDisableRemoteTMPlugins";
            this.cbDisableRemoteTMPlugins.Size = new System.Drawing.Size(647, 18);
            this.cbDisableRemoteTMPlugins.TabIndex = 22;
            this.cbDisableRemoteTMPlugins.Text = "Disable online translation memory plugins";
            this.cbDisableRemoteTMPlugins.UseVisualStyleBackColor = true;
            // cbDisableTerminologyPlugins
            this.cbDisableTerminologyPlugins.Location = new System.Drawing.Point(12, 296);
            this.cbDisableTerminologyPlugins.Name = "cbDisableTerminologyPlugins";
            this.cbDisableTerminologyPlugins.Size = new System.Drawing.Size(647, 18);
            this.cbDisableTerminologyPlugins.TabIndex = 21;
            this.cbDisableTerminologyPlugins.Text = "Disable terminology plugins";
            this.cbDisableTerminologyPlugins.UseVisualStyleBackColor = true;
            // cbDisableMachineTranslationPlugins
            this.cbDisableMachineTranslationPlugins.Location = new System.Drawing.Point(12, 252);
            this.cbDisableMachineTranslationPlugins.Name = "cbDisableMachineTranslationPlugins";
            this.cbDisableMachineTranslationPlugins.Size = new System.Drawing.Size(647, 18);
            this.cbDisableMachineTranslationPlugins.TabIndex = 19;
            this.cbDisableMachineTranslationPlugins.Text = "Disable machine translation plugins";
            this.cbDisableMachineTranslationPlugins.UseVisualStyleBackColor = true;
            this.cbDisableMachineTranslationPlugins.CheckedChanged += new System.EventHandler(this.cbDisableMachineTranslationPlugins_CheckedChanged);
            // gradientPanel4
            this.gradientPanel4.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gradientPanel4.BackStartColor = System.Drawing.Color.White;
            this.gradientPanel4.Controls.Add(this.label4);
            this.gradientPanel4.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
            this.gradientPanel4.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gradientPanel4.Location = new System.Drawing.Point(0, 219);
            this.gradientPanel4.Name = "gradientPanel4";
            this.gradientPanel4.Size = new System.Drawing.Size(673, 24);
            this.gradientPanel4.TabIndex = 22;
            // label4
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Dock = System.Windows.Forms.DockStyle.Top;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(673, 24);
            this.label4.TabIndex = 11;
            this.label4.Text = "Confidentiality measures";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // gradientPanel1
            this.gradientPanel1.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gradientPanel1.BackStartColor = System.Drawing.Color.White;
            this.gradientPanel1.Controls.Add(this.label1);
            this.gradientPanel1.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
            this.gradientPanel1.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gradientPanel1.Location = new System.Drawing.Point(1, 1);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(672, 24);
            this.gradientPanel1.TabIndex = 12;
            // label1
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(672, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Workflow options";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // gpQAMeasures
            this.gpQAMeasures.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpQAMeasures.BackStartColor = System.Drawing.Color.White;
            this.gpQAMeasures.Controls.Add(this.lblQAMeasures);
            this.gpQAMeasures.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
            this.gpQAMeasures.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpQAMeasures.Location = new System.Drawing.Point(0, 163);
            this.gpQAMeasures.Name = "gpQAMeasures";
            this.gpQAMeasures.Size = new System.Drawing.Size(673, 24);
            this.gpQAMeasures.TabIndex = 10;
            // lblQAMeasures
            this.lblQAMeasures.BackColor = System.Drawing.Color.Transparent;
            this.lblQAMeasures.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblQAMeasures.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQAMeasures.Location = new System.Drawing.Point(0, 0);
            this.lblQAMeasures.Name = "lblQAMeasures";
            this.lblQAMeasures.Size = new System.Drawing.Size(673, 24);
            this.lblQAMeasures.TabIndex = 0;
            this.lblQAMeasures.Text = "Quality assurance measures";
            this.lblQAMeasures.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // tcSettingsControl
            this.tcSettingsControl.Location = new System.Drawing.Point(6, 32);
            this.tcSettingsControl.Name = "tcSettingsControl";
            this.tcSettingsControl.Size = new System.Drawing.Size(395, 84);
            this.tcSettingsControl.TabIndex = 23;
            // cbDisableLocalCopyMTChange
            this.cbDisableLocalCopyMTChange.Location = new System.Drawing.Point(12, 274);
            this.cbDisableLocalCopyMTChange.Name = "cbDisableLocalCopyMTChange";
            this.cbDisableLocalCopyMTChange.Size = new System.Drawing.Size(647, 18);
            this.cbDisableLocalCopyMTChange.TabIndex = 20;
            this.cbDisableLocalCopyMTChange.Text = "Do not allow users to change MT settings in their local copies";
            this.cbDisableLocalCopyMTChange.UseVisualStyleBackColor = true;
            // NspProjectTypeAndWorkflowControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbDisableLocalCopyMTChange);
            this.Controls.Add(this.tcSettingsControl);
            this.Controls.Add(this.gradientPanel4);
            this.Controls.Add(this.cbDisableRemoteTMPlugins);
            this.Controls.Add(this.cbDisableTerminologyPlugins);
            this.Controls.Add(this.cbDisableMachineTranslationPlugins);
            this.Controls.Add(this.cbAllowOverlappingWorkflow);
            this.Controls.Add(this.cbAllowPackageCreation);
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(this.cbPreventDeliveryOnQAError);
            this.Controls.Add(this.gpQAMeasures);
            this.Name = "NspProjectTypeAndWorkflowControl";
            this.Size = new System.Drawing.Size(676, 341);
            this.gradientPanel4.ResumeLayout(false);
            this.gradientPanel1.ResumeLayout(false);
            this.gpQAMeasures.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
