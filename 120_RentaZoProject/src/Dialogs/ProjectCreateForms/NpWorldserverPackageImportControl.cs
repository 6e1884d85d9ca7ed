/*
 * Wizard page for a WorldServer package: it lets the user choose whether to import the package's
 * TM and term base, and lets them adjust the WorldServer filter configuration. Initialize must run
 * first. It stores the controller, mirrors the package contents into both check boxes and the
 * controller flags, and disables a box whose content the package lacks. It then hands the
 * controller the WorldServer filter's default configuration. After that, the check-box handlers
 * keep the controller flags in step with the UI, and the TM handler also raises ImportTMChanged.
 * The link opens a configuration dialog whose accepted result replaces the controller's
 * configuration and import metadata.
 */
namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
    using System;
    using System.Windows.Forms;

    using RentaZo.Common.Project;
    using RentaZo.Controls;
    using RentaZo.DocConverterConfiguration;
    using RentaZo.DocConverterFramework;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.Networking.Client;
    using RentaZo.Project.LogicAndData;
    using RentaZo.Project.LogicAndData.WorldserverPackage;
    using RentaZo.TranslationMemory;
    using RentaZo.Utils.Gui.CommonControls;

    /// <summary>
    /// Control for self-describing WorldServer package
    /// </summary>
    public class NpWorldserverPackageImportControl : UserControl
    {
        /// <summary>
        /// Set by Initialize. Every handler writes through it.
        /// </summary>
        private WorldserverPackageImportControllerBase ctrlr;

        /// <summary>
        /// Fires when the user changes the import TM checkbox.
        /// </summary>
        public event EventHandler ImportTMChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="NpWorldserverPackageImportControl"/> class.
        /// </summary>
        public NpWorldserverPackageImportControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Initializes the specified controller.
        /// </summary>
        /// <param name="ctrlr">The controller.</param>
        public void Initialize(WorldserverPackageImportControllerBase ctrlr)
        {
            // Assigned before the check boxes change, because unchecking a box below fires its
            // CheckedChanged handler, which uses this field.
            this.ctrlr = ctrlr;

            // TM import
            ctrlr.ImportTM = this.cbImportTM.Checked = ctrlr.PackageInfo.ContainsTM;
            // The box was just unchecked above, which already raised ImportTMChanged. It is also
            // locked so the user cannot request a TM the package does not contain.
            if (!ctrlr.PackageInfo.ContainsTM)
            {
                this.cbImportTM.Enabled = false;
            }

            // TB import
            ctrlr.ImportTB = this.cbImportTB.Checked = ctrlr.PackageInfo.ContainsTB;
            // Same rule as for the TM: without a term base in the package, the box stays unchecked
            // and disabled.
            if (!ctrlr.PackageInfo.ContainsTB)
            {
                this.cbImportTB.Enabled = false;
            }

            // The WorldServer filter is looked up by its name. If it is missing, Initialize fails
            // here, after the import flags have already been set.
            var converter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.WorldServer.WorldServerConverter", null);
            if (converter == null)
            {
                throw new ApplicationException("Cannot find the WorldServer filter.");
            }

            // set the converter config for the controller
            ctrlr.SetConfigAndImportMetaData(
                converter.GetDefaultConfiguration(ctrlr.PackagePath, null),
                    new ImportMetaData(MetaDataType.Default, null));
        }

        private void llConverterConfig_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The dialog edits the controller's current filter configuration against the
            // repository for its server or the local computer. Cancelling leaves the configuration
            // unchanged.
            using (var dlg = new DocConverterConfigForm(
                null, null, new ImportConfigRepository(this.ctrlr.ServerUrlOrMyComputer, this.ctrlr.FilterConfig), null, true))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Default or custom configurations record only the metadata type. A named
                    // stored configuration records its GUID, name, description and URL instead.
                    if (dlg.Config.IsCustom || dlg.Config.IsDefault)
                    {
                        ctrlr.SetConfigAndImportMetaData(
                            dlg.Config.Config,
                                new ImportMetaData(dlg.Config.IsDefault ? MetaDataType.Default : MetaDataType.Custom, null));
                    }
                    else
                    {
                        ctrlr.SetConfigAndImportMetaData(
                            dlg.Config.Config,
                                new ImportMetaData(
                                    dlg.Config.ResourceInfo.Guid,
                                    dlg.Config.Name,
                                    dlg.Config.ResourceInfo.Description,
                                    dlg.Config.ResourceInfo.Url));
                    }
                }
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbImportTM control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cbImportTM_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the controller flag equal to the box before listeners are told about the
            // change.
            this.ctrlr.ImportTM = this.cbImportTM.Checked;

            this.onImportTMChanged();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbImportTB control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cbImportTB_CheckedChanged(object sender, EventArgs e)
        {
            this.ctrlr.ImportTB = this.cbImportTB.Checked;
        }

        /// <summary>
        /// Raises the <see cref="E:ImportTMChanged" /> event.
        /// </summary>
        private void onImportTMChanged()
        {
            // The handler is copied to a local first, so it cannot be unsubscribed between the
            // null check and the call. Handlers receive null as the event data.
            EventHandler eh = this.ImportTMChanged;
            if (eh != null)
            {
                eh(this, null);
            }
        }

        #region Designer junk
        private System.Windows.Forms.CheckBox cbImportTM;
        private LinkLabelEx llConverterConfig;
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Releases the unmanaged resources used by the Control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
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
            this.cbImportTM = new System.Windows.Forms.CheckBox();
            this.llConverterConfig = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblImportTB = new System.Windows.Forms.Label();
            this.cbImportTB = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cbImportTM
            // 
            this.cbImportTM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportTM.Checked = true;
            this.cbImportTM.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbImportTM.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbImportTM.Location = new System.Drawing.Point(8, 135);
            this.cbImportTM.Name = "cbImportTM";
            this.cbImportTM.Size = new System.Drawing.Size(512, 20);
            this.cbImportTM.TabIndex = 5;
            this.cbImportTM.Text = "Import translation memory";
            this.cbImportTM.UseVisualStyleBackColor = true;
            this.cbImportTM.CheckedChanged += new System.EventHandler(this.cbImportTM_CheckedChanged);
            // 
            // llConverterConfig
            // 
            this.llConverterConfig.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llConverterConfig.Location = new System.Drawing.Point(8, 8);
            this.llConverterConfig.Name = "llConverterConfig";
            this.llConverterConfig.Size = new System.Drawing.Size(255, 20);
            this.llConverterConfig.TabIndex = 1;
            this.llConverterConfig.TabStop = true;
            this.llConverterConfig.Text = "Configure the WorldServer filter";
            this.llConverterConfig.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llConverterConfig_LinkClicked);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(28, 155);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(492, 32);
            this.label1.TabIndex = 6;
            this.label1.Text = "This will create a new translation memory";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(527, 32);
            this.label2.TabIndex = 2;
            this.label2.Text = "Click this link to configure how the filter should import the documents in the f" 
                + "ile. Normally, the default settings are fine.";
            // 
            // lblImportTB
            // 
            this.lblImportTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblImportTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblImportTB.Location = new System.Drawing.Point(28, 104);
            this.lblImportTB.Name = "lblImportTB";
            this.lblImportTB.Size = new System.Drawing.Size(492, 32);
            this.lblImportTB.TabIndex = 4;
            this.lblImportTB.Text = "This will create a new term base";
            // 
            // cbImportTB
            // 
            this.cbImportTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportTB.Checked = true;
            this.cbImportTB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbImportTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbImportTB.Location = new System.Drawing.Point(8, 84);
            this.cbImportTB.Name = "cbImportTB";
            this.cbImportTB.Size = new System.Drawing.Size(512, 20);
            this.cbImportTB.TabIndex = 3;
            this.cbImportTB.Text = "Import terminology";
            this.cbImportTB.UseVisualStyleBackColor = true;
            this.cbImportTB.CheckedChanged += new System.EventHandler(this.cbImportTB_CheckedChanged);
            // 
            // NpWorldserverPackageImportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.llConverterConfig);
            this.Controls.Add(this.lblImportTB);
            this.Controls.Add(this.cbImportTB);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbImportTM);
            this.Name = "NpWorldserverPackageImportControl";
            this.Size = new System.Drawing.Size(542, 207);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label lblImportTB;
        private System.Windows.Forms.CheckBox cbImportTB;
    }
}
