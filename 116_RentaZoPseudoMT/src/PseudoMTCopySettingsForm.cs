/*
 * A modal dialog lists the configurations from the settings' config manager, sorted and without
 * the current one, and lets the user pick one to copy settings from. Clicking Copy or
 * double-clicking an item records the chosen configuration's name. The caller reads that name
 * through CopiedConfigName after the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.PseudoMT
{
    public class PseudoMTCopySettingsForm : Form
    {
        /// <summary>
        /// Stays null until a selection is confirmed. It is also still null if Copy is pressed with
        /// nothing selected, even though the dialog closes with OK.
        /// </summary>
        private string copiedConfigName;

        private System.ComponentModel.IContainer components = null;
        private ListBox lbConfigurations;
        private Button btnCancel;
        private Button btnCopy;

        /// <summary>
        /// Creates a form used for copying the configuration from one config to another
        /// </summary>
        /// <param name="settings">The overall settings manager</param>
        /// <param name="currentConfig">The current configuration</param>
        public PseudoMTCopySettingsForm(PseudoMTSettings settings, PseudoMTConfiguration currentConfig)
        {
            InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Skipping the list fill at design time keeps the designer from reading the settings.
            if (DesignHelper.IsDesigning())
                return;

            // BeginUpdate defers redrawing until all items are added and the current one is
            // removed.
            lbConfigurations.BeginUpdate();
            lbConfigurations.Items.AddRange(settings.ConfigManager.GetConfigurationsList().ToArray());

            // remove the current configuration from the list
            lbConfigurations.Items.Remove(currentConfig);

            lbConfigurations.EndUpdate();
        }

        /// <summary>
        /// The name of the configuration that was imported
        /// </summary>
        public string CopiedConfigName
        {
            get
            {
                return copiedConfigName;
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            if (lbConfigurations.SelectedIndex != -1)
                copiedConfigName = (lbConfigurations.SelectedItem as PseudoMTConfiguration).Name;
        }

        private void lbConfigurations_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint gives -1 when the click lands on empty space below the items, so such
            // double-clicks are ignored.
            var itemIdx = lbConfigurations.IndexFromPoint(e.Location);
            if (itemIdx != -1)
            {
                // Reuses the Copy handler to record the name. Setting DialogResult then closes the
                // modal dialog as if Copy had been pressed.
                btnImport_Click(this, EventArgs.Empty);
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lbConfigurations = new ListBox();
            this.btnCancel = new Button();
            this.btnCopy = new Button();
            this.SuspendLayout();
            // 
            // lbConfigurations
            // 
            this.lbConfigurations.FormattingEnabled = true;
            this.lbConfigurations.Location = new Point(6, 7);
            this.lbConfigurations.Margin = new Padding(2, 2, 2, 2);
            this.lbConfigurations.Name = "lbConfigurations";
            this.lbConfigurations.Size = new Size(266, 121);
            this.lbConfigurations.Sorted = true;
            this.lbConfigurations.TabIndex = 0;
            this.lbConfigurations.MouseDoubleClick += new MouseEventHandler(this.lbConfigurations_MouseDoubleClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(156, 129);
            this.btnCancel.Margin = new Padding(2, 2, 2, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(114, 27);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnCopy
            // 
            this.btnCopy.DialogResult = DialogResult.OK;
            this.btnCopy.Location = new Point(6, 129);
            this.btnCopy.Margin = new Padding(2, 2, 2, 2);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new Size(114, 27);
            this.btnCopy.TabIndex = 1;
            this.btnCopy.Text = "Copy settings";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new EventHandler(this.btnImport_Click);
            // 
            // PseudoMTCopySettingsForm
            // 
            this.AcceptButton = this.btnCopy;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(276, 164);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lbConfigurations);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Margin = new Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PseudoMTCopySettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Copy settings from...";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
