/*
 * Shows a modal dialog that mirrors the user's auto-propagation preferences held in the
 * UserApplicationData singleton and writes them back only when OK is pressed. The constructor
 * localizes the control texts, then loads the stored values into the check boxes and radio
 * buttons. bOK_Click runs SaveConfig, which copies the controls back and persists them, while
 * Cancel leaves the stored values untouched. Turning off the allow box disables both option
 * groups, and F1 opens the same help page as the Help button.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Application;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;

namespace RentaZo.Translation {
    /// <summary>
    /// Settings for autopropagate
    /// </summary>
	public class AutoPropagationSettingsForm : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Stored values for AutoPropagationChangeRowStatus; LoadConfig and SaveConfig map the
        /// three status radio buttons to and from these numbers.
        /// </summary>
        private const ushort RowStatusPreTranslated = 1000;
        private const ushort RowStatusEdited = 2000;
        private const ushort RowStatusConfirmed = 3000;

		public AutoPropagationSettingsForm() {
			InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
            // Loading after InitializeComponent matters because setting
            // cbAllowAutoPropagate.Checked to false fires its CheckedChanged handler and disables
            // the groups. A stored true matches the designer default, so no event fires and the
            // groups stay enabled.
            LoadConfig();
		}

        /// <summary>
        /// loads the configuration data and displays it
        /// </summary>
        private void LoadConfig() {
            cbAllowAutoPropagate.Checked = UserApplicationData.Instance.AutoPropagationAllow;
            cbOverwriteConfirmed.Checked = UserApplicationData.Instance.AutoPropagationOverwriteConfirmed;
            if (UserApplicationData.Instance.AutoPropagationOnlyForward)
                rbForwardOnly.Checked = true;
            else rbBackFore.Checked = true;
            if (!UserApplicationData.Instance.AutoPropagationChangeStatus)
                rbUnchanged.Checked = true;
            else {
                // Only RowStatusEdited or RowStatusConfirmed select their own buttons; any other
                // stored value, RowStatusPreTranslated or not, checks rbPreTrans.
                switch (UserApplicationData.Instance.AutoPropagationChangeRowStatus) {
                    case RowStatusEdited:
                        rbEdited.Checked = true;
                        break;
                    case RowStatusConfirmed:
                        rbConfirmed.Checked = true;
                        break;
                    default:
                        rbPreTrans.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Sabes the current dialog state to the configdata
        /// </summary>
        private void SaveConfig() {
            UserApplicationData.Instance.AutoPropagationAllow = cbAllowAutoPropagate.Checked;
            UserApplicationData.Instance.AutoPropagationOverwriteConfirmed = cbOverwriteConfirmed.Checked;
            UserApplicationData.Instance.AutoPropagationOnlyForward = rbForwardOnly.Checked;
            // When Unchanged is chosen none of the branches below match, so the previously stored
            // row status stays as it was and only ChangeStatus is cleared.
            UserApplicationData.Instance.AutoPropagationChangeStatus = !rbUnchanged.Checked;
            if (rbConfirmed.Checked)
                UserApplicationData.Instance.AutoPropagationChangeRowStatus = RowStatusConfirmed;
            else if (rbEdited.Checked)
                UserApplicationData.Instance.AutoPropagationChangeRowStatus = RowStatusEdited;
            else if (rbPreTrans.Checked)
                UserApplicationData.Instance.AutoPropagationChangeRowStatus = RowStatusPreTranslated;

            UserApplicationData.Instance.saveUserAppData();
        }
 
		private void bCancel_Click(object sender, System.EventArgs e) {
			// bCancel also has DialogResult.Cancel from the designer, and Escape reaches it
			// through CancelButton, so both paths end here.
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
		}

		private void bOK_Click(object sender, System.EventArgs e) {
            // If SaveConfig throws, DialogResult and Close are not reached and the dialog stays
            // open.
            SaveConfig();
			DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
		}

        private void cbAllowAutoPropagate_CheckedChanged(object sender, EventArgs e) {
            // Both groups follow the allow box; their child controls keep their values while
            // disabled, so SaveConfig still stores them.
            groupBehavior.Enabled = groupDirection.Enabled = cbAllowAutoPropagate.Checked;
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            HelpHelper.ShowHelp("Auto-propagation-settings.html");
        }

        private void AutoPropagationSettingsForm_KeyDown(object sender, KeyEventArgs e) {
            // KeyPreview is set in the designer, so F1 is seen here even when a child control has
            // focus; the help handler ignores its null arguments.
            if ( e.KeyData == Keys.F1 )
                btnHelp_Click( null, null );
        }

        #region Windows Form Designer generated code
        protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.cbAllowAutoPropagate = new System.Windows.Forms.CheckBox();
            this.rbBackFore = new System.Windows.Forms.RadioButton();
            this.rbForwardOnly = new System.Windows.Forms.RadioButton();
            this.groupDirection = new System.Windows.Forms.GroupBox();
            this.groupBehavior = new System.Windows.Forms.GroupBox();
            this.rbUnchanged = new System.Windows.Forms.RadioButton();
            this.rbPreTrans = new System.Windows.Forms.RadioButton();
            this.rbEdited = new System.Windows.Forms.RadioButton();
            this.rbConfirmed = new System.Windows.Forms.RadioButton();
            this.lblStatusAfter = new System.Windows.Forms.Label();
            this.cbOverwriteConfirmed = new System.Windows.Forms.CheckBox();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.groupDirection.SuspendLayout();
            this.groupBehavior.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbAllowAutoPropagate
            // 
            this.cbAllowAutoPropagate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAllowAutoPropagate.Checked = true;
            this.cbAllowAutoPropagate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAllowAutoPropagate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAllowAutoPropagate.Location = new System.Drawing.Point(8, 8);
            this.cbAllowAutoPropagate.Name = "cbAllowAutoPropagate";
            this.cbAllowAutoPropagate.Size = new System.Drawing.Size(389, 20);
            this.cbAllowAutoPropagate.TabIndex = 0;
            this.cbAllowAutoPropagate.Text = "&Allow auto-propagation";
            this.cbAllowAutoPropagate.UseVisualStyleBackColor = true;
            this.cbAllowAutoPropagate.CheckedChanged += new System.EventHandler(this.cbAllowAutoPropagate_CheckedChanged);
            // 
            // rbBackFore
            // 
            this.rbBackFore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbBackFore.Location = new System.Drawing.Point(8, 16);
            this.rbBackFore.Name = "rbBackFore";
            this.rbBackFore.Size = new System.Drawing.Size(373, 20);
            this.rbBackFore.TabIndex = 0;
            this.rbBackFore.Text = "Propagate &backward and forward";
            this.rbBackFore.UseVisualStyleBackColor = true;
            // 
            // rbForwardOnly
            // 
            this.rbForwardOnly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbForwardOnly.Checked = true;
            this.rbForwardOnly.Location = new System.Drawing.Point(8, 36);
            this.rbForwardOnly.Name = "rbForwardOnly";
            this.rbForwardOnly.Size = new System.Drawing.Size(373, 20);
            this.rbForwardOnly.TabIndex = 1;
            this.rbForwardOnly.TabStop = true;
            this.rbForwardOnly.Text = "Propagate only &forward";
            this.rbForwardOnly.UseVisualStyleBackColor = true;
            // 
            // groupDirection
            // 
            this.groupDirection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDirection.Controls.Add(this.rbBackFore);
            this.groupDirection.Controls.Add(this.rbForwardOnly);
            this.groupDirection.Location = new System.Drawing.Point(8, 32);
            this.groupDirection.Name = "groupDirection";
            this.groupDirection.Size = new System.Drawing.Size(386, 60);
            this.groupDirection.TabIndex = 1;
            this.groupDirection.TabStop = false;
            this.groupDirection.Text = "Direction";
            // 
            // groupBehavior
            // 
            this.groupBehavior.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBehavior.Controls.Add(this.rbUnchanged);
            this.groupBehavior.Controls.Add(this.rbPreTrans);
            this.groupBehavior.Controls.Add(this.rbEdited);
            this.groupBehavior.Controls.Add(this.rbConfirmed);
            this.groupBehavior.Controls.Add(this.lblStatusAfter);
            this.groupBehavior.Controls.Add(this.cbOverwriteConfirmed);
            this.groupBehavior.Location = new System.Drawing.Point(8, 96);
            this.groupBehavior.Name = "groupBehavior";
            this.groupBehavior.Size = new System.Drawing.Size(386, 144);
            this.groupBehavior.TabIndex = 2;
            this.groupBehavior.TabStop = false;
            this.groupBehavior.Text = "Behavior";
            // 
            // rbUnchanged
            // 
            this.rbUnchanged.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbUnchanged.Location = new System.Drawing.Point(28, 120);
            this.rbUnchanged.Name = "rbUnchanged";
            this.rbUnchanged.Size = new System.Drawing.Size(353, 20);
            this.rbUnchanged.TabIndex = 5;
            this.rbUnchanged.Text = "&Unchanged";
            this.rbUnchanged.UseVisualStyleBackColor = true;
            // 
            // rbPreTrans
            // 
            this.rbPreTrans.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbPreTrans.Location = new System.Drawing.Point(28, 100);
            this.rbPreTrans.Name = "rbPreTrans";
            this.rbPreTrans.Size = new System.Drawing.Size(353, 20);
            this.rbPreTrans.TabIndex = 4;
            this.rbPreTrans.Text = "&Pre-translated";
            this.rbPreTrans.UseVisualStyleBackColor = true;
            // 
            // rbEdited
            // 
            this.rbEdited.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbEdited.Location = new System.Drawing.Point(28, 80);
            this.rbEdited.Name = "rbEdited";
            this.rbEdited.Size = new System.Drawing.Size(353, 20);
            this.rbEdited.TabIndex = 3;
            this.rbEdited.Text = "&Edited";
            this.rbEdited.UseVisualStyleBackColor = true;
            // 
            // rbConfirmed
            // 
            this.rbConfirmed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbConfirmed.Checked = true;
            this.rbConfirmed.Location = new System.Drawing.Point(28, 60);
            this.rbConfirmed.Name = "rbConfirmed";
            this.rbConfirmed.Size = new System.Drawing.Size(353, 20);
            this.rbConfirmed.TabIndex = 2;
            this.rbConfirmed.TabStop = true;
            this.rbConfirmed.Text = "Translator or either reviewer co&nfirmed";
            this.rbConfirmed.UseVisualStyleBackColor = true;
            // 
            // lblStatusAfter
            // 
            this.lblStatusAfter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatusAfter.Location = new System.Drawing.Point(8, 40);
            this.lblStatusAfter.Name = "lblStatusAfter";
            this.lblStatusAfter.Size = new System.Drawing.Size(373, 20);
            this.lblStatusAfter.TabIndex = 1;
            this.lblStatusAfter.Text = "After propagation, segment status is set to...";
            // 
            // cbOverwriteConfirmed
            // 
            this.cbOverwriteConfirmed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOverwriteConfirmed.Checked = true;
            this.cbOverwriteConfirmed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOverwriteConfirmed.Location = new System.Drawing.Point(8, 16);
            this.cbOverwriteConfirmed.Name = "cbOverwriteConfirmed";
            this.cbOverwriteConfirmed.Size = new System.Drawing.Size(373, 20);
            this.cbOverwriteConfirmed.TabIndex = 0;
            this.cbOverwriteConfirmed.Text = "O&verwrite confirmed segments";
            this.cbOverwriteConfirmed.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(204, 250);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(92, 22);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.Location = new System.Drawing.Point(106, 250);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(92, 22);
            this.bOK.TabIndex = 3;
            this.bOK.Text = "&OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(302, 250);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(92, 22);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // AutoPropagationSettingsForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(399, 278);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.groupBehavior);
            this.Controls.Add(this.groupDirection);
            this.Controls.Add(this.cbAllowAutoPropagate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoPropagationSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Auto-propagation settings";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AutoPropagationSettingsForm_KeyDown);
            this.groupDirection.ResumeLayout(false);
            this.groupBehavior.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        private CheckBox cbAllowAutoPropagate;
        private RadioButton rbBackFore;
        private RadioButton rbForwardOnly;
        private GroupBox groupDirection;
        private GroupBox groupBehavior;
        private CheckBox cbOverwriteConfirmed;
        private Button bCancel;
        private Button bOK;
        private RadioButton rbConfirmed;
        private Label lblStatusAfter;
        private RadioButton rbUnchanged;
        private RadioButton rbPreTrans;
        private RadioButton rbEdited;
        private Button btnHelp;
	}
}
