/*
 * Wizard page that chooses the target translation memories for a Transit package's reference
 * material and machine translations, and the penalty applied to machine translations. The
 * constructor seeds both combo boxes with a localized "none" entry. Initialize stores the import
 * controller and the project document, enables each combo only when the package has that kind of
 * file, lists the project TMs with the primary one preselected, and loads the saved penalty.
 * CheckInfoBeforeDone runs when the wizard finishes: it resolves the chosen TMs, asks for
 * confirmation when a kind of file has no target, and saves the penalty. If anything needs
 * importing, it then runs a reference-import job behind a progress form. Initialize must run
 * first, because CheckInfoBeforeDone reads the stored controller.
 */
namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
    using RentaZo.Common;
    using RentaZo.Common.Job;
    using RentaZo.Common.Project;
    using RentaZo.Common.ResFx;
    using RentaZo.Controls;
    using RentaZo.Controls.Application.UserSettings;
    using RentaZo.Controls.Job;
    using RentaZo.DocConverterFramework;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.DocConverterConfiguration;
    using RentaZo.Networking.Client;
    using RentaZo.Project.LogicAndData;
    using RentaZo.Project.LogicAndData.WorldserverPackage;
    using RentaZo.TranslationMemory;
    using RentaZo.TranslationMemory.Common;
    using RentaZo.Utils.Gui.CommonControls;

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Wizard page control for importing resources from a local Transit package.
    /// </summary>
    public class NpTransitResourcesControl : UserControl
    {
        private System.Windows.Forms.Label lblTM;
        private System.Windows.Forms.ComboBox cbImportRefExtractTMSelect;
        private System.Windows.Forms.Label lblMT;
        private System.Windows.Forms.ComboBox cbImportMT;
        private System.Windows.Forms.Label lblMTPenalty;
        private System.Windows.Forms.NumericUpDown nupPenalty;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set by Initialize; CheckInfoBeforeDone reads HasMachineTranslatedFiles,
        /// HasReferenceFiles and TermBaseList from it.
        /// </summary>
        private LocalTransitPackageImportController impCrtl;
        private ProjectDocument projectDoc;

        /// <summary>
        /// Initializes a new instance of the <see cref="NpTransitResourcesControl"/> class.
        /// </summary>
        public NpTransitResourcesControl()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // Index 0 is always the "none" entry in both combos, so every check in this class
            // treats SelectedIndex 0 as "no TM chosen".
            var noneString = RentaZoResourceManager.Instance.GetString("Transit.PXFImport.WizardImportIntoTM.None");
            this.cbImportRefExtractTMSelect.Items.Add(noneString);
            this.cbImportRefExtractTMSelect.SelectedIndex = 0;
            this.cbImportMT.Items.Add(noneString);
            this.cbImportMT.SelectedIndex = 0;
        }

        /// <summary>
        /// Initializes the specified import control.
        /// </summary>
        /// <param name="impCtrl">The import control.</param>
        public void Initialize(LocalTransitPackageImportController impCtrl)
        {
            this.impCrtl = impCtrl;
            this.projectDoc = impCtrl.ProjectDocument;
            // Enabled must be set before the combos are filled, because initializeTMCombobox lists
            // TMs only for an enabled combo.
            this.cbImportRefExtractTMSelect.Enabled = impCtrl.HasReferenceFiles;
            this.cbImportMT.Enabled = impCtrl.HasMachineTranslatedFiles;
            this.initializeTMCombobox(this.cbImportRefExtractTMSelect);
            this.initializeTMCombobox(this.cbImportMT);
            // Replaces the designer default of 10 with the value the user saved last time.
            this.nupPenalty.Value = UserApplicationData.Instance.TransitMTTMPenalty;
        }

        /// <summary>
        /// Rebuilds the list as "none" followed by one name per project TM, and lists TMs only when
        /// the combo is enabled. The selection follows the primary TM by name. Example: with TMs A
        /// and B, where B is primary, the items are [none, A, B] and B is selected. A disabled
        /// combo holds only [none].
        /// </summary>
        private void initializeTMCombobox(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.WizardImportIntoTM.None"));
            if (comboBox.Enabled)
            {
                foreach (TMProjectInfo projectInfo in RentaZo.TranslationMemory.ProjectTMManager.Instance.GetProjectInfos())
                {
                    comboBox.Items.Add(projectInfo.GlobalInfo.Name);
                    if (projectInfo.IsPrimary)
                    {
                        comboBox.SelectedItem = projectInfo.GlobalInfo.Name;
                    }
                }
            }

            // Clearing the items drops the selection, so with no primary TM, or for a disabled
            // combo, the selection falls back to "none".
            if (comboBox.SelectedItem == null)
            {
                comboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Checks if the TM selected and the wizard can be closed.
        /// </summary>
        /// <returns>
        /// True if the resource import is successful, false if the user does not want to continue.
        /// </returns>
        public bool CheckInfoBeforeDone(LocalTransitPackageImportController importCtrl)
        {
            bool importMTSegments = false;
            TMProjectInfo mtTMProjInfo = null;

            if (this.cbImportMT.SelectedIndex > 0)
            {
                // If the chosen TM is read-only, the user is warned and the MT segments are not
                // imported, but finishing still continues.
                importMTSegments = this.getSelectedTM(this.cbImportMT, ref mtTMProjInfo);
            }
            else
            {
                if (this.impCrtl.HasMachineTranslatedFiles)
                {
                    // Answering No returns false so the wizard stays open. Yes continues without
                    // importing the machine translations.
                    var result = System.Windows.Forms.MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Transit.PXFImport.NoTMSpecifiedForMTRefImport"), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                    {
                        return false;
                    }
                }
            }

            bool importRefDocSegments = false;
            TMProjectInfo refTMProjInfo = null;

            if (this.cbImportRefExtractTMSelect.SelectedIndex > 0)
            {
                importRefDocSegments = this.getSelectedTM(this.cbImportRefExtractTMSelect, ref refTMProjInfo);
            }
            else
            {
                if (this.impCrtl.HasReferenceFiles)
                {
                    var result = System.Windows.Forms.MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Transit.PXFImport.NoTMSpecifiedForRefImport"), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                    {
                        return false;
                    }

                    // Both branches leave reference segments unimported when no TM is chosen. The
                    // difference is that only a package with reference files asks first.
                    importRefDocSegments = false;
                }
                else
                {
                    importRefDocSegments = false;
                }
            }

            // The penalty is stored for next time even when no machine translations are imported.
            int penalty = (int)this.nupPenalty.Value;
            UserApplicationData.Instance.TransitMTTMPenalty = penalty;
            UserApplicationData.Instance.saveUserAppData();

            // The job runs only if reference segments, MT segments, or requested and present term
            // bases need importing. Otherwise finishing succeeds at once.
            if ((importRefDocSegments || importMTSegments || (importCtrl.ImportTBs && this.impCrtl.TermBaseList.Any())))
            {
                // Reference files and documents are merged with LINQ Union, which drops
                // duplicates. refTMProjInfo or mtTMProjInfo stays null when no TM was chosen for
                // that kind.
                var refImportCtrl = new LocalTransitReferenceDocsImportController(importCtrl.Config, refTMProjInfo, importCtrl.PxfPath, importCtrl.RefenceFilesList.Union(importCtrl.DocumentList), importCtrl.MachineTranslatedFilesList, importCtrl.TermBaseList, this.projectDoc, importRefDocSegments, importCtrl.ImportTBs, mtTMProjInfo, importMTSegments, penalty);
                // Blocks until the progress form closes, so JobInfo is final when it is read
                // below.
                ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(refImportCtrl, this.ParentForm);
                if (refImportCtrl.JobInfo.HadException || refImportCtrl.JobInfo.IsCancelled)
                {
                    // Cleanup runs only for a job that threw or was cancelled. A finished job
                    // keeps its results.
                    refImportCtrl.CleanUp();
                }

                // A failed or cancelled job gives false, so the caller does not treat the wizard
                // as done.
                return refImportCtrl.JobInfo.IsFinishedsuccessfully;
            }

            return true;
        }

        /// <summary>
        /// Gets the selected TM from the combobox, returns false for invalid or readonly resources, true otherwise.
        /// </summary>
        /// <param name="comboBox">The combobox having the TM name.</param>
        /// <param name="selectedTM">The selected TM reference.</param>
        /// <returns>True if selectedTM is valid, false otherwise.</returns>
        private bool getSelectedTM(ComboBox comboBox, ref TMProjectInfo selectedTM)
        {
            // Matches by display name. If several TMs share the chosen name, the last one listed
            // wins. Callers pass null in, so no match leaves selectedTM null and returns false.
            foreach (TMProjectInfo item in RentaZo.TranslationMemory.ProjectTMManager.Instance.GetProjectInfos())
            {
                if (comboBox.SelectedItem as string == item.GlobalInfo.Name)
                {
                    selectedTM = item;
                }
            }

            if (selectedTM != null)
            {
                if (selectedTM.GlobalInfo.ReadOnly)
                {
                    MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TM.ImportToReadOnly"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                return true;
            }

            return false;
        }

        private void cbImportMT_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The penalty is editable only while a real TM, not "none", is the MT target.
            this.nupPenalty.Enabled = this.cbImportMT.SelectedIndex != 0;
        }

            protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTM = new System.Windows.Forms.Label();
            this.cbImportRefExtractTMSelect = new System.Windows.Forms.ComboBox();
            this.lblMT = new System.Windows.Forms.Label();
            this.cbImportMT = new System.Windows.Forms.ComboBox();
            this.lblMTPenalty = new System.Windows.Forms.Label();
            this.nupPenalty = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nupPenalty)).BeginInit();
            this.SuspendLayout();
            //
            // lblTM
            //
            this.lblTM.Location = new System.Drawing.Point(0, 0);
            this.lblTM.Name = "lblTM";
            this.lblTM.Size = new System.Drawing.Size(348, 24);
            this.lblTM.TabIndex = 1;
            this.lblTM.Text = "Import reference material into this translation &memory";
            //
            // cbImportRefExtractTMSelect
            //
            this.cbImportRefExtractTMSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportRefExtractTMSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImportRefExtractTMSelect.FormattingEnabled = true;
            this.cbImportRefExtractTMSelect.Location = new System.Drawing.Point(348, 0);
            this.cbImportRefExtractTMSelect.Name = "cbImportRefExtractTMSelect";
            this.cbImportRefExtractTMSelect.Size = new System.Drawing.Size(248, 21);
            this.cbImportRefExtractTMSelect.TabIndex = 2;
            //
            // lblMT
            //
            this.lblMT.Location = new System.Drawing.Point(0, 28);
            this.lblMT.Name = "lblMT";
            this.lblMT.Size = new System.Drawing.Size(348, 24);
            this.lblMT.TabIndex = 3;
            this.lblMT.Text = "&Import machine translations into this translation memory";
            //
            // cbImportMT
            //
            this.cbImportMT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportMT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImportMT.FormattingEnabled = true;
            this.cbImportMT.Location = new System.Drawing.Point(348, 28);
            this.cbImportMT.Name = "cbImportMT";
            this.cbImportMT.Size = new System.Drawing.Size(248, 21);
            this.cbImportMT.TabIndex = 4;
            this.cbImportMT.SelectedIndexChanged += new System.EventHandler(this.cbImportMT_SelectedIndexChanged);
            //
            // lblMTPenalty
            //
            this.lblMTPenalty.Location = new System.Drawing.Point(0, 56);
            this.lblMTPenalty.Name = "lblMTPenalty";
            this.lblMTPenalty.Size = new System.Drawing.Size(348, 23);
            this.lblMTPenalty.TabIndex = 5;
            this.lblMTPenalty.Text = "&Penalty for machine translations (%)";
            //
            // nupPenalty
            //
            this.nupPenalty.Location = new System.Drawing.Point(348, 56);
            this.nupPenalty.Name = "nupPenalty";
            this.nupPenalty.Size = new System.Drawing.Size(56, 20);
            this.nupPenalty.TabIndex = 6;
            this.nupPenalty.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // NpTransitResourcesControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nupPenalty);
            this.Controls.Add(this.lblMTPenalty);
            this.Controls.Add(this.lblMT);
            this.Controls.Add(this.cbImportMT);
            this.Controls.Add(this.lblTM);
            this.Controls.Add(this.cbImportRefExtractTMSelect);
            this.Name = "NpTransitResourcesControl";
            this.Size = new System.Drawing.Size(596, 311);
            ((System.ComponentModel.ISupportInitialize)(this.nupPenalty)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
