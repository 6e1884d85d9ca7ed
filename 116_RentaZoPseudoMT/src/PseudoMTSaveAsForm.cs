/*
 * Dialog that asks for a configuration name and decides how it closes. The Save button carries
 * DialogResult.OK, so a name with no stored configuration closes the dialog with OK. btnSave_Click
 * changes that outcome only when the trimmed name matches a stored configuration: Yes means
 * overwrite, Cancel abandons, and None keeps the dialog open. The name is left in ConfigName for
 * the caller to read.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using Bridarix.Utils;
using RentaZo.Common;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.PseudoMT
{
    public class PseudoMTSaveAsForm : Form
    {
        /// <summary>
        /// Set on every Save click before the existence check, so it also holds the tried name when
        /// the overwrite prompt ends in Cancel; the Cancel button alone does not set it.
        /// </summary>
        public string ConfigName;

        private readonly PseudoMTSettings settings;

        private System.ComponentModel.IContainer components;
        private Label lblText;
        private TextBox txtConfigurationName;
        private Button btnSave;
        private Button btnCancel;

        public PseudoMTSaveAsForm(PseudoMTSettings settings, string suggestedConfigName)
        {
            this.settings = settings;
            InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // SetAllTexts runs before this check, so when the designer hosts the form, only the
            // suggested name is skipped.
            if (DesignHelper.IsDesigning()) return;
            this.txtConfigurationName.Text = suggestedConfigName;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            PseudoMTOptionsForm optionsForm = this.Owner as PseudoMTOptionsForm;
            ConfigName = txtConfigurationName.Text.Trim();
            var storedConfigList = settings.ConfigManager.GetConfigurationsList();
            // A name with no stored configuration falls through and keeps the OK result the Save
            // button assigns. An empty or whitespace entry reaches this check as an empty string.
            if (settings.ConfigManager.ExistsConfiguration(this.ConfigName)) {
                var storedConfig = settings.ConfigManager.GetConfigurationByName(this.ConfigName);
                if (!storedConfig.ReadOnly) {
                    DialogResult tmresult = MessageBox.Show(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.OverwriteConfigurationText"), RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.OverwriteConfigurationCaption"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (tmresult == DialogResult.Yes) {
                        this.DialogResult = DialogResult.Yes;
                    } else if (tmresult == DialogResult.Cancel) {
                        this.DialogResult = DialogResult.Cancel;
                    } else if (tmresult == DialogResult.No) {
                        // None cancels the close that the button's OK result would cause, so the
                        // user can edit the name.
                        this.DialogResult = DialogResult.None;
                    }
                } else {
                    // Read-only configurations are refused: the error box is shown and None keeps
                    // the dialog open.
                    MessageBox.Show(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.OverwriteDefault"), RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.OverwriteConfigurationCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.DialogResult = DialogResult.None;
                }
            }
        }

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing ) {
			// InitializeComponent never creates components, so this null check keeps Dispose from
			// throwing.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		private void InitializeComponent() {
            this.lblText = new System.Windows.Forms.Label();
            this.txtConfigurationName = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(8, 5);
            this.lblText.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(232, 42);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "Please choose a name for the new configuration:";
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtConfigurationName
            // 
            this.txtConfigurationName.Location = new System.Drawing.Point(8, 48);
            this.txtConfigurationName.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txtConfigurationName.Name = "txtConfigurationName";
            this.txtConfigurationName.Size = new System.Drawing.Size(234, 20);
            this.txtConfigurationName.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(8, 75);
            this.btnSave.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(114, 27);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(126, 75);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(114, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // PseudoMTSaveAsForm
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(246, 108);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtConfigurationName);
            this.Controls.Add(this.lblText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PseudoMTSaveAsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Save as...";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

    }
}
