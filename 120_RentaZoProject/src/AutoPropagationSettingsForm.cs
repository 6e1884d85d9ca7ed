/*
 * Shows a modal dialog that edits the user's auto-propagation settings held on
 * UserApplicationData.Instance. The constructor builds the controls, applies localized texts and
 * then loads the stored values, so LoadConfig replaces the designer defaults. OK writes the
 * controls back through SaveConfig before closing with DialogResult.OK, while Cancel closes
 * without writing anything. The master check box enables or disables both option groups, and F1
 * opens the same help page as the Help button.
 */
namespace RentaZo.Project
{
    using RentaZo.Common;
    using RentaZo.Common.Application;
    using RentaZo.Common.Localizer;
    using HelpHelper = RentaZo.Controls.HelpHelper;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    public class AutoPropagationSettingsForm : Form
    {
        private IContainer components;
        private RadioButton rbForwardOnly;
        private RadioButton rbBackFore;
        private GroupBox groupDirection;
        private GroupBox groupBehavior;
        private RadioButton rbUnchanged;
        private RadioButton rbPreTrans;
        private RadioButton rbEdited;
        private RadioButton rbConfirmed;
        private Label lblStatusAfter;
        private CheckBox cbOverwriteConfirmed;
        private Button bCancel;
        private Button bOK;
        private Button btnHelp;
        private CheckBox cbAllowAutoPropagate;

        public AutoPropagationSettingsForm()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // LoadConfig must come after InitializeComponent because it writes to the controls
            // created there.
            this.LoadConfig();
        }

        private void AutoPropagationSettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is turned on in InitializeComponent, so the form sees F1 even when a
            // child control has focus. Null sender and arguments are passed because the help
            // handler does not read them.
            if (e.KeyData == Keys.F1)
            {
                this.btnHelp_Click(null, null);
            }
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            // Settings are saved before closing, so the caller finds them already updated once
            // ShowDialog returns OK.
            this.SaveConfig();
            this.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "en_9999_autopropagation.html");
        }

        private void cbAllowAutoPropagate_CheckedChanged(object sender, EventArgs e)
        {
            // Both groups follow the check box. SaveConfig still writes the values of disabled
            // options.
            this.groupBehavior.Enabled = this.groupDirection.Enabled = this.cbAllowAutoPropagate.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbAllowAutoPropagate = new CheckBox();
            this.rbBackFore = new RadioButton();
            this.rbForwardOnly = new RadioButton();
            this.groupDirection = new GroupBox();
            this.groupBehavior = new GroupBox();
            this.rbUnchanged = new RadioButton();
            this.rbPreTrans = new RadioButton();
            this.rbEdited = new RadioButton();
            this.rbConfirmed = new RadioButton();
            this.lblStatusAfter = new Label();
            this.cbOverwriteConfirmed = new CheckBox();
            this.bCancel = new Button();
            this.bOK = new Button();
            this.btnHelp = new Button();
            this.groupDirection.SuspendLayout();
            this.groupBehavior.SuspendLayout();
            base.SuspendLayout();
            this.cbAllowAutoPropagate.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.cbAllowAutoPropagate.Checked = true;
            this.cbAllowAutoPropagate.CheckState = CheckState.Checked;
            this.cbAllowAutoPropagate.Location = new Point(8, 8);
            this.cbAllowAutoPropagate.Name = "cbAllowAutoPropagate";
            this.cbAllowAutoPropagate.Size = new Size(0x185, 20);
            this.cbAllowAutoPropagate.TabIndex = 0;
            this.cbAllowAutoPropagate.Text = "&Allow auto-propagation";
            this.cbAllowAutoPropagate.UseVisualStyleBackColor = true;
            this.cbAllowAutoPropagate.CheckedChanged += new EventHandler(this.cbAllowAutoPropagate_CheckedChanged);
            this.rbBackFore.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.rbBackFore.Checked = true;
            this.rbBackFore.Location = new Point(8, 0x10);
            this.rbBackFore.Name = "rbBackFore";
            this.rbBackFore.Size = new Size(0x175, 20);
            this.rbBackFore.TabIndex = 0;
            this.rbBackFore.TabStop = true;
            this.rbBackFore.Text = "Propagate &backward and forward";
            this.rbBackFore.UseVisualStyleBackColor = true;
            this.rbForwardOnly.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.rbForwardOnly.Location = new Point(8, 0x24);
            this.rbForwardOnly.Name = "rbForwardOnly";
            this.rbForwardOnly.Size = new Size(0x175, 20);
            this.rbForwardOnly.TabIndex = 1;
            this.rbForwardOnly.Text = "Propagate only &forward";
            this.rbForwardOnly.UseVisualStyleBackColor = true;
            this.groupDirection.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.groupDirection.Controls.Add(this.rbBackFore);
            this.groupDirection.Controls.Add(this.rbForwardOnly);
            this.groupDirection.Location = new Point(8, 0x20);
            this.groupDirection.Name = "groupDirection";
            this.groupDirection.Size = new Size(0x182, 60);
            this.groupDirection.TabIndex = 1;
            this.groupDirection.TabStop = false;
            this.groupDirection.Text = "Direction";
            this.groupBehavior.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.groupBehavior.Controls.Add(this.rbUnchanged);
            this.groupBehavior.Controls.Add(this.rbPreTrans);
            this.groupBehavior.Controls.Add(this.rbEdited);
            this.groupBehavior.Controls.Add(this.rbConfirmed);
            this.groupBehavior.Controls.Add(this.lblStatusAfter);
            this.groupBehavior.Controls.Add(this.cbOverwriteConfirmed);
            this.groupBehavior.Location = new Point(8, 0x60);
            this.groupBehavior.Name = "groupBehavior";
            this.groupBehavior.Size = new Size(0x182, 0x90);
            this.groupBehavior.TabIndex = 2;
            this.groupBehavior.TabStop = false;
            this.groupBehavior.Text = "Behavior";
            this.rbUnchanged.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.rbUnchanged.Location = new Point(0x1c, 120);
            this.rbUnchanged.Name = "rbUnchanged";
            this.rbUnchanged.Size = new Size(0x161, 20);
            this.rbUnchanged.TabIndex = 5;
            this.rbUnchanged.Text = "&Unchanged";
            this.rbUnchanged.UseVisualStyleBackColor = true;
            this.rbPreTrans.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.rbPreTrans.Location = new Point(0x1c, 100);
            this.rbPreTrans.Name = "rbPreTrans";
            this.rbPreTrans.Size = new Size(0x161, 20);
            this.rbPreTrans.TabIndex = 4;
            this.rbPreTrans.Text = "&Pre-translated";
            this.rbPreTrans.UseVisualStyleBackColor = true;
            this.rbEdited.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.rbEdited.Location = new Point(0x1c, 80);
            this.rbEdited.Name = "rbEdited";
            this.rbEdited.Size = new Size(0x161, 20);
            this.rbEdited.TabIndex = 3;
            this.rbEdited.Text = "&Edited";
            this.rbEdited.UseVisualStyleBackColor = true;
            this.rbConfirmed.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.rbConfirmed.Checked = true;
            this.rbConfirmed.Location = new Point(0x1c, 60);
            this.rbConfirmed.Name = "rbConfirmed";
            this.rbConfirmed.Size = new Size(0x161, 20);
            this.rbConfirmed.TabIndex = 2;
            this.rbConfirmed.TabStop = true;
            this.rbConfirmed.Text = "Co&nfirmed/proofread";
            this.rbConfirmed.UseVisualStyleBackColor = true;
            this.lblStatusAfter.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.lblStatusAfter.Location = new Point(8, 40);
            this.lblStatusAfter.Name = "lblStatusAfter";
            this.lblStatusAfter.Size = new Size(0x175, 20);
            this.lblStatusAfter.TabIndex = 1;
            this.lblStatusAfter.Text = "After propagation, segment status is set to...";
            this.cbOverwriteConfirmed.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.cbOverwriteConfirmed.Checked = true;
            this.cbOverwriteConfirmed.CheckState = CheckState.Checked;
            this.cbOverwriteConfirmed.Location = new Point(8, 0x10);
            this.cbOverwriteConfirmed.Name = "cbOverwriteConfirmed";
            this.cbOverwriteConfirmed.Size = new Size(0x175, 20);
            this.cbOverwriteConfirmed.TabIndex = 0;
            this.cbOverwriteConfirmed.Text = "O&verwrite confirmed segments";
            this.cbOverwriteConfirmed.UseVisualStyleBackColor = true;
            this.bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Location = new Point(0xcc, 250);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(0x5c, 0x16);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new EventHandler(this.bCancel_Click);
            this.bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bOK.Location = new Point(0x6a, 250);
            this.bOK.Name = "bOK";
            this.bOK.Size = new Size(0x5c, 0x16);
            this.bOK.TabIndex = 3;
            this.bOK.Text = "&OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnHelp.Location = new Point(0x12e, 250);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(0x5c, 0x16);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            base.AcceptButton = this.bOK;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.bCancel;
            base.ClientSize = new Size(0x18f, 0x116);
            base.Controls.Add(this.btnHelp);
            base.Controls.Add(this.bOK);
            base.Controls.Add(this.bCancel);
            base.Controls.Add(this.groupBehavior);
            base.Controls.Add(this.groupDirection);
            base.Controls.Add(this.cbAllowAutoPropagate);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.KeyPreview = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AutoPropagationSettingsForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            this.Text = "Auto-propagation settings";
            base.KeyDown += new KeyEventHandler(this.AutoPropagationSettingsForm_KeyDown);
            this.groupDirection.ResumeLayout(false);
            this.groupBehavior.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private void LoadConfig()
        {
            // Setting Checked raises CheckedChanged only when the stored value differs from the
            // designer default of checked. That is the only case in which the option groups get
            // disabled here.
            this.cbAllowAutoPropagate.Checked = UserApplicationData.Instance.AutoPropagationAllow;
            this.cbOverwriteConfirmed.Checked = UserApplicationData.Instance.AutoPropagationOverwriteConfirmed;
            if (UserApplicationData.Instance.AutoPropagationOnlyForward)
            {
                this.rbForwardOnly.Checked = true;
            }
            else
            {
                this.rbBackFore.Checked = true;
            }
            // When status change is off, Unchanged is selected whatever target state is stored.
            // Otherwise any target other than Confirmed or Edited is shown as Pre-translated.
            if (!UserApplicationData.Instance.AutoPropagationChangeStatus)
            {
                this.rbUnchanged.Checked = true;
            }
            else
            {
                switch (UserApplicationData.Instance.AutoPropagationChangeStatusTo)
                {
                    case TranslationState.Confirmed:
                        this.rbConfirmed.Checked = true;
                        break;

                    case TranslationState.Edited:
                        this.rbEdited.Checked = true;
                        break;

                    default:
                        this.rbPreTrans.Checked = true;
                        break;
                }
            }
        }

        private void SaveConfig()
        {
            UserApplicationData.Instance.AutoPropagationAllow = this.cbAllowAutoPropagate.Checked;
            UserApplicationData.Instance.AutoPropagationOverwriteConfirmed = this.cbOverwriteConfirmed.Checked;
            UserApplicationData.Instance.AutoPropagationOnlyForward = this.rbForwardOnly.Checked;
            // Status change counts as on whenever any radio button other than Unchanged is
            // selected.
            UserApplicationData.Instance.AutoPropagationChangeStatus = !this.rbUnchanged.Checked;
            // If Unchanged is selected, none of these branches run, so the previously stored
            // target state is kept.
            if (this.rbConfirmed.Checked)
            {
                UserApplicationData.Instance.AutoPropagationChangeStatusTo = TranslationState.Confirmed;
            }
            else if (this.rbEdited.Checked)
            {
                UserApplicationData.Instance.AutoPropagationChangeStatusTo = TranslationState.Edited;
            }
            else if (this.rbPreTrans.Checked)
            {
                UserApplicationData.Instance.AutoPropagationChangeStatusTo = TranslationState.PreTranslated;
            }
        }
    }
}
