/*
 * Settings dialog for an edit-distance statistics report. The user picks the text versions to
 * compare, the word-count mode, the distance measure and an optional comment, and, when the dialog
 * is given a settings object, whether and where to export. Both public constructors run the
 * private one, which enables or disables the custom version pairs, restores the last choices from
 * UserApplicationData and hides the per-file option unless the server is local or meets a minimum
 * version. The settings-object constructor then applies that object's values over the restored
 * ones and shows the export controls. The top-level version radios and the four version pairs sit
 * in different containers, so the CheckedChanged handlers keep them consistent by hand; callers
 * read the result through the properties, and closing with OK copies it into the settings object.
 */
namespace RentaZo.Project.Dialogs.Reports
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;
    using Controls;
    using Controls.Application.UserSettings;
    using Bridarix.Utils;
    using RentaZo.Common;
    using RentaZo.Controls;
    using RentaZo.Security;
    using RentaZo.TranslationEnvironment.ProjectTemplate;
    using Utils.Gui;
    using DesignHelper = RentaZo.Common.DesignHelper;

    public partial class CreateNewEditDistanceStatisticsForm : Form
    {
        /// <summary>
        /// Null when the two-argument public constructor is used; OnClosing checks for that before
        /// writing back.
        /// </summary>
        private CalculateEditDistanceSettings automatedActionSettings;
        /// <summary>
        /// Placeholder types offered in the export path rule editor, turned into descriptors in
        /// initializePlaceholderControl.
        /// </summary>
        private static readonly List<ProjectTemplatePlaceholderType> DefaultPlaceholderTypes
                    = new List<ProjectTemplatePlaceholderType>
                    {
                        ProjectTemplatePlaceholderType.SourceLanguage,
                        ProjectTemplatePlaceholderType.DocumentFolders,
                        ProjectTemplatePlaceholderType.DocumentFolder,
                        ProjectTemplatePlaceholderType.DocumentFilename,
                        ProjectTemplatePlaceholderType.DirectProjectSourceLanguage,
                        ProjectTemplatePlaceholderType.Year,
                        ProjectTemplatePlaceholderType.Month,
                        ProjectTemplatePlaceholderType.ProjectName,
                        ProjectTemplatePlaceholderType.SubProjectName,
                        ProjectTemplatePlaceholderType.RentaZoStatisticsFilenamePart,
                        ProjectTemplatePlaceholderType.UnknownName,
                        ProjectTemplatePlaceholderType.TargetLanguage,
                        ProjectTemplatePlaceholderType.DirectProjectTargetLanguage,
                        ProjectTemplatePlaceholderType.UnknownFileNameRelativeToDocFolder,
                        ProjectTemplatePlaceholderType.FileNameRelativeToTheBatchTaskFolder
                    };

        /// <summary>
        /// Source for the placeholder resolver; it must be assigned before initializeExportControls
        /// runs.
        /// </summary>
        private readonly ProjectTemplateData templateData;
        
        /// <summary>
        /// setCustomMinorOption must run before loadPreviousSettings, which reads
        /// rBCalcDistance.Enabled to decide whether a stored version pair can be restored.
        /// HideNotSupportedOptions runs last so it can uncheck the per-file option after loading.
        /// In design mode, localization, stored settings and the server check are skipped.
        /// </summary>
        private CreateNewEditDistanceStatisticsForm(string serverUrl, bool enableOnlineOptions)
        {
            InitializeComponent();

            if (DesignHelper.IsDesigning())
                return;
            
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            setCustomMinorOption(enableOnlineOptions);
            loadPreviousSettings();
            HideNotSupportedOptions(serverUrl);
        }
        
        /// <summary>
        /// Without a settings object, nothing is written back on close and the export controls keep
        /// their designer state (hidden); the caller reads the choices through the properties.
        /// </summary>
        public CreateNewEditDistanceStatisticsForm(bool enableOnlineOptions, string serverUrl)
            : this(serverUrl, enableOnlineOptions)
        {
        }

        /// <summary>
        /// reviewerEditDist is passed on as enableOnlineOptions. For a reviewer report the version
        /// pairs are enabled and the inserted-matches option is disabled; otherwise the pairs are
        /// disabled and inserted matches stays available.
        /// </summary>
        public CreateNewEditDistanceStatisticsForm(CalculateEditDistanceSettings automatedActionSettings, bool reviewerEditDist, ProjectTemplateData templateData, string serverUrl)
            : this(serverUrl, reviewerEditDist)
        {
            this.automatedActionSettings = automatedActionSettings;
            
            // This runs after loadPreviousSettings in the chained constructor, so the user's
            // stored choice was applied with this option still enabled; a selection of it moves to
            // the distance comparison here.
            this.rBInsertedMatchesVsCurrent.Enabled = !reviewerEditDist;
            if (!this.rBInsertedMatchesVsCurrent.Enabled && this.rBInsertedMatchesVsCurrent.Checked)
                this.rBCalcDistance.Checked = true;
            
            // HideNotSupportedOptions or a version pair restored from user data may already have
            // disabled the checkbox, so the previous Enabled state is kept in the condition.
            this.cbShowResultsForEachFile.Enabled = !reviewerEditDist && this.cbShowResultsForEachFile.Enabled;
            this.cbShowResultsForEachFile.Checked = this.cbShowResultsForEachFile.Enabled && automatedActionSettings.ShowResultsForEachFile;

            // Runs after the per-file checkbox is set. If this selects a version pair while
            // inserted matches was checked, rBCalcDistance_CheckedChanged clears and disables that
            // checkbox again.
            updateControls(automatedActionSettings.WordCountMode,
                automatedActionSettings.VerionsToCompare,
                automatedActionSettings.DistanceMeasurement,
                automatedActionSettings.Comment);

            // Changes the caller's settings object before initializeExportControls reads it, so a
            // reviewer report that still has the inserted-match default path rule starts from the
            // reviewer default.
            if (reviewerEditDist && automatedActionSettings.ExportPathRule == CalculateEditDistanceSettings.DefaultInsertedMatchExportPathRule)
            {
                automatedActionSettings.ExportPathRule = CalculateEditDistanceSettings.DefaultReviewerExportPathRule;
            }

            this.templateData = templateData;

            // Needs automatedActionSettings and templateData to be set already; only this
            // constructor makes the export controls visible.
            initializeExportControls();   
        }

        /// <summary>
        /// Checks the radios in a fixed order and returns R1T if none is checked. Inserted matches
        /// is checked first, so it wins over any version pair that is still checked.
        /// </summary>
        public short Versions
        {
            get 
            {
                if (rBInsertedMatchesVsCurrent.Checked)
                    return (short)RentaZo.StatisticsHelperEx.VMType.R1T;
                if (rBTR1.Checked)
                    return (short)RentaZo.StatisticsHelperEx.VMType.TR1;
                if (rBTR2.Checked)
                    return (short)RentaZo.StatisticsHelperEx.VMType.TR2;
                if (rBR1R2.Checked)
                    return (short)RentaZo.StatisticsHelperEx.VMType.R1R2;
                if (rBLastDeliveryCurrentText.Checked)
                    return (short)RentaZo.StatisticsHelperEx.VMType.LastDeliveryCurrentText;
                return (short)RentaZo.StatisticsHelperEx.VMType.R1T;
            }
        }

        /// <summary>
        /// Any state other than rbmemoQ checked, including rbTradosLike, reads as the Trados mode.
        /// </summary>
        public short WordCountMode
        {
            get
            {
                // rbmemoQ maps to the RentaZo word-count mode.
                if (rbmemoQ.Checked)
                    return (short)RentaZo.StatisticsHelperEx.WordCountMode.RentaZo;
                return (short)RentaZo.StatisticsHelperEx.WordCountMode.Trados;
            }
        }

        /// <summary>
        /// Returns the StatisticsHelperEx short constants directly; there is no enum cast as in the
        /// other properties.
        /// </summary>
        public short DistanceMeasurement
        {
            get
            {
                if (rBLevenshtein.Checked)
                    return RentaZo.StatisticsHelperEx.DistanceMeasurment_levenshtein;
                else
                    return RentaZo.StatisticsHelperEx.DistanceMeasurment_fuzzy;
            }
        }

        public string Comment
        {
            get { return txtNote.Text; }
        }

        /// <summary>
        /// Still read when the checkbox is hidden; HideNotSupportedOptions unchecks it in that
        /// case, so it then reads false.
        /// </summary>
        public bool ShowResultsForEachFile
        {
            get { return cbShowResultsForEachFile.Checked; }
        }

        /// <summary>
        /// Copies the dialog state into the settings object only when the dialog closes with OK
        /// (the OK button or Enter through AcceptButton) and a settings object was given. Cancel
        /// leaves the object's report options unchanged.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (DialogResult == DialogResult.OK && automatedActionSettings != null)
            {
                automatedActionSettings.WordCountMode = WordCountMode;
                automatedActionSettings.DistanceMeasurement = DistanceMeasurement;
                automatedActionSettings.VerionsToCompare = Versions;
                automatedActionSettings.Comment = Comment;

                automatedActionSettings.ExportToFile = chxExportToFile.Checked;
                // The path rule is taken from the placeholder control as edited, whatever the
                // state of the export checkbox.
                automatedActionSettings.ExportPathRule = tcpExportPathRule.NamingRule;

                automatedActionSettings.ShowResultsForEachFile = ShowResultsForEachFile;
            }
        }

        /// <summary>
        /// rBCalcDistance and rBInsertedMatchesVsCurrent share gBVersions, so WinForms keeps them
        /// mutually exclusive. The four version pairs live in panel1 and are not covered by that,
        /// so this handler keeps them in step.
        /// </summary>
        private void rBCalcDistance_CheckedChanged(object sender, EventArgs e)
        {
            if (rBCalcDistance.Checked)
            {
                // Ensures a pair is selected when the parent is chosen directly: with none
                // checked, TR1 is the default.
                if (!areSubCheckBoxesChecked())
                {
                    rBTR1.Checked = true;
                    rBTR2.Checked = false;
                    rBR1R2.Checked = false;
                    rBLastDeliveryCurrentText.Checked = false;
                }

                // Checked is set to false before Enabled, so the per-file option is both cleared
                // and locked while a version pair is compared.
                cbShowResultsForEachFile.Enabled = cbShowResultsForEachFile.Checked = false;
            }
            else
            {
                // Clears the pairs so that areSubCheckBoxesChecked is false the next time
                // rBCalcDistance is chosen, and TR1 becomes the default again.
                rBTR1.Checked = false;
                rBTR2.Checked = false;
                rBR1R2.Checked = false;
                rBLastDeliveryCurrentText.Checked = false;

                cbShowResultsForEachFile.Enabled = true;
            }
        }

        /// <summary>
        /// Each pair handler only acts when its radio turns on; unchecks raised by
        /// rBCalcDistance_CheckedChanged fall through parentCheckboxCheck without effect.
        /// </summary>
        private void rBTR1_CheckedChanged(object sender, EventArgs e)
        {
            parentCheckboxCheck(rBTR1, rBCalcDistance);
        }

        private void rBTR2_CheckedChanged(object sender, EventArgs e)
        {
            parentCheckboxCheck(rBTR2, rBCalcDistance);
        }

        private void rBR1R2_CheckedChanged(object sender, EventArgs e)
        {
            parentCheckboxCheck(rBR1R2, rBCalcDistance);
        }

        private void rBLastDeliveryCurrentText_CheckedChanged(object sender, EventArgs e)
        {
            parentCheckboxCheck(rBLastDeliveryCurrentText, rBCalcDistance);
        }

        /// <summary>
        /// Saves the word count, distance and version choices that loadPreviousSettings restores
        /// next time. The comment, the per-file flag and the export settings are not stored here.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            UserApplicationData.Instance.DistanceMeasurement = DistanceMeasurement;
            UserApplicationData.Instance.WordCountMode = WordCountMode;
            UserApplicationData.Instance.MinorsToCompare = Versions;
            UserApplicationData.Instance.saveUserAppData();
        }
       
        private void chxExportToFile_CheckedChanged(object sender, EventArgs e)
        {
            updateExportControlsEnabledStates();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Create-edit-distance-report.html");
        }

        /// <summary>
        /// The designer sets KeyPreview, so F1 pressed in any child control reaches here and opens
        /// the same topic as the Help button.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if(e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

        /// <summary>
        /// Returns early, leaving every option in place, when the URL is the local computer or the
        /// server meets the DetailedEditDistanceReports minimum. Otherwise it hides the per-file
        /// checkbox, which sits at the bottom of gBVersions.
        /// </summary>
        private void HideNotSupportedOptions(string serverUrl)
        {
            var isOldServer = Defines.IsMyComputerUrl(serverUrl) ||
                              ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.DetailedEditDistanceReports, serverUrl);
            if (isOldServer)
                return;

            // Roughly the checkbox height (17 in the designer) plus spacing. It is scaled for DPI,
            // and the group and everything below it move up by the same amount.
            const int CONTROLS_HEIGHT_DIFF = 18;
            this.cbShowResultsForEachFile.Enabled = this.cbShowResultsForEachFile.Visible = false;
            this.cbShowResultsForEachFile.Checked = false;
            var heightDiff = DPIHelper.ScaleToHDPI(CONTROLS_HEIGHT_DIFF);
            this.gbComment.Top -= heightDiff;
            this.gBVersions.Height -= heightDiff;
            this.chxExportToFile.Top -= heightDiff;
            this.gbExportPathRule.Top -= heightDiff;
            this.tableLayoutPanel.Height -= heightDiff;
            this.buttonLayoutPanel.Top -= heightDiff;
            this.Height -= heightDiff;
        }

        private bool areSubCheckBoxesChecked()
        {
            return rBTR1.Checked || rBTR2.Checked || rBR1R2.Checked || rBLastDeliveryCurrentText.Checked;
        }

        /// <summary>
        /// Checking the parent unchecks inserted matches through the shared container. For example,
        /// restoring TR2 checks rBTR2, which checks rBCalcDistance; that handler finds a pair
        /// already checked, keeps TR2 and disables the per-file option.
        /// </summary>
        private void parentCheckboxCheck(RadioButton thisRadioButton, RadioButton parentRadioButton)
        {
            if (!parentRadioButton.Checked && thisRadioButton.Checked)
            {
                parentRadioButton.Checked = true;
            }
        }

        /// <summary>
        /// Enables or disables the parent and its four pairs together; rBInsertedMatchesVsCurrent
        /// is not touched here.
        /// </summary>
        private void setCustomMinorOption(bool enableOnlineOptions)
        {
            rBCalcDistance.Enabled = enableOnlineOptions;
            rBLastDeliveryCurrentText.Enabled = enableOnlineOptions;
            rBR1R2.Enabled = enableOnlineOptions;
            rBTR1.Enabled = enableOnlineOptions;
            rBTR2.Enabled = enableOnlineOptions;
        }

        private void loadPreviousSettings()
        {
            //word counts
            if(UserApplicationData.Instance.WordCountMode == (short)StatisticsHelperEx.WordCountMode.Trados)
                rbTradosLike.Checked = true;
            else
                rbmemoQ.Checked = true;

            //distance
            if(UserApplicationData.Instance.DistanceMeasurement == StatisticsHelperEx.DistanceMeasurment_fuzzy)
                rBFuzzy.Checked = true;
            else
                rBLevenshtein.Checked = true;

            //versions
            switch(UserApplicationData.Instance.MinorsToCompare)
            {
                // If inserted matches is disabled, the designer default selection is left as it
                // is.
                case (short)StatisticsHelperEx.VMType.R1T:
                    if(rBInsertedMatchesVsCurrent.Enabled)
                        rBInsertedMatchesVsCurrent.Checked = true;
                    break;
                // A stored pair can only be restored when the pairs are enabled; otherwise the
                // selection falls back to inserted matches.
                case (short)StatisticsHelperEx.VMType.LastDeliveryCurrentText:
                    if(rBCalcDistance.Enabled)
                        rBLastDeliveryCurrentText.Checked = true;
                    else
                        rBInsertedMatchesVsCurrent.Checked = true;
                    break;
                case (short)StatisticsHelperEx.VMType.R1R2:
                    if(rBCalcDistance.Enabled)
                        rBR1R2.Checked = true;
                    else
                        rBInsertedMatchesVsCurrent.Checked = true;
                    break;
                case (short)StatisticsHelperEx.VMType.TR1:
                    if(rBCalcDistance.Enabled)
                        rBTR1.Checked = true;
                    else
                        rBInsertedMatchesVsCurrent.Checked = true;
                    break;
                case (short)StatisticsHelperEx.VMType.TR2:
                    if(rBCalcDistance.Enabled)
                        rBTR2.Checked = true;
                    else
                        rBInsertedMatchesVsCurrent.Checked = true;
                    break;
                // An unknown stored value selects inserted matches, or TR1 when that option is
                // disabled.
                default:
                    if(rBInsertedMatchesVsCurrent.Enabled)
                        rBInsertedMatchesVsCurrent.Checked = true;
                    else
                        rBTR1.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Like loadPreviousSettings, the custom-version cases check Enabled, but keep the loaded
        /// selection when it is off. An unrecognised word-count mode selects the Trados-like option
        /// here, whereas loadPreviousSettings would select the other option.
        /// </summary>
        private void updateControls(short wordCountMode, short customVersions, short distMeasurement, string comment)
        {
            if (wordCountMode == (short)StatisticsHelperEx.WordCountMode.RentaZo)
                rbmemoQ.Checked = true;
            else
                rbTradosLike.Checked = true;

            if (distMeasurement == StatisticsHelperEx.DistanceMeasurment_fuzzy)
                rBFuzzy.Checked = true;
            else
                rBLevenshtein.Checked = true;

            switch (customVersions)
            {
                case (short)StatisticsHelperEx.VMType.R1T:
                    if (rBInsertedMatchesVsCurrent.Enabled)
                        rBInsertedMatchesVsCurrent.Checked = true;
                    break;
                case (short)StatisticsHelperEx.VMType.LastDeliveryCurrentText:
                    if (rBCalcDistance.Enabled)
                        rBLastDeliveryCurrentText.Checked = true;
                    break;
                case (short)StatisticsHelperEx.VMType.R1R2:
                    if (rBCalcDistance.Enabled)
                        rBR1R2.Checked = true;
                    break;
                case (short)StatisticsHelperEx.VMType.TR1:
                    if (rBCalcDistance.Enabled)
                        rBTR1.Checked = true;
                    break;
                case (short)StatisticsHelperEx.VMType.TR2:
                    if (rBCalcDistance.Enabled)
                        rBTR2.Checked = true;
                    break;
                // Checking inserted matches unchecks rBCalcDistance, whose handler clears any pair
                // and re-enables the per-file checkbox.
                default:
                    rBInsertedMatchesVsCurrent.Checked = true;
                    break;
            }

            txtNote.Text = comment;
        }

        /// <summary>
        /// updateExportControlsEnabledStates is called explicitly because CheckedChanged only fires
        /// on a change. If ExportToFile is false and the box is already unchecked, the handler
        /// would never disable the path-rule group.
        /// </summary>
        private void initializeExportControls()
        {
            chxExportToFile.Visible = true;
            gbExportPathRule.Visible = true;

            chxExportToFile.Checked = automatedActionSettings.ExportToFile;
            updateExportControlsEnabledStates();
            initializePlaceholderControl();
        }

        /// <summary>
        /// The path-rule group can only be edited while export is checked.
        /// </summary>
        private void updateExportControlsEnabledStates()
        {
            gbExportPathRule.Enabled = chxExportToFile.Checked;
        }

        /// <summary>
        /// Builds descriptors for DefaultPlaceholderTypes using a resolver made from templateData,
        /// then loads the current path rule into the editor. The file extension is shown as a
        /// postfix after the rule.
        /// </summary>
        private void initializePlaceholderControl()
        {
            var placeholderResolver = PlaceholderResolverFactory.Create(templateData);
            var placeholderDescriptors = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(
                DefaultPlaceholderTypes, 
                placeholderResolver);
            
            tcpExportPathRule.Initialize(automatedActionSettings.ExportPathRule, placeholderDescriptors);
            tcpExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
            tcpExportPathRule.Postfix = ReportExportFormats.GetExtension(0);
        }

        private void CreateNewEditDistanceStatisticsForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
                showHelp();
        }

        /// <summary>
        /// Picks the help topic from the top-level version choice: inserted matches gets the
        /// translation topic, and any version pair gets the other one.
        /// </summary>
        private void showHelp()
        {
            if (rBInsertedMatchesVsCurrent.Checked)
                RentaZo.Controls.HelpHelper.ShowHelp("Edit-distance-statistics-trans.html");
            else
                RentaZo.Controls.HelpHelper.ShowHelp("Edit-distance-statistics-edito.html");
        }
    }
}
