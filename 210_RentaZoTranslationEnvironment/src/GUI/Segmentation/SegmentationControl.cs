/*
 * A two-tab settings page that edits the sentence-match patterns and regex extension names for one
 * side of a SegmentationHandler, either source or target as set through Source. Assigning
 * SegmentationHandler splits the handler's stored rules into the two SettingsControl lists. Each
 * edit comes back through SubControlChanged, which joins the lists again, writes them into the
 * handler, rebuilds its regex list and records changes or errors. Preview builds a separate
 * handler from the current lists. Import reads an SRX file into the chosen side, and export writes
 * that side out as a single language rule. Source has to be set before the handler, because the
 * handler setter already reads it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RentaZo.TranslationEnvironment.SegmentationRules;
using SegmentationLanguage = RentaZo.Languages.Language;

using RentaZo.Common;
using RentaZo.Controls;
using System.Collections.Specialized;
using RentaZo.TranslationEnvironment.SRX;

namespace RentaZo.TranslationEnvironment.GUI.Segmentation
{
    /// <summary>
    /// This control contains all settings for the segmentation
    /// </summary>
    [RentaZoLocalized]
    public class SegmentationControl : ConfigPageBase2
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SegmentationControl()
        {
            // Localization runs after InitializeComponent because the child controls must exist
            // before their texts can be set.
            InitializeComponent();
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Set the LabelTexts of the SettingsControls
            sentenceMatchPatternControl.ChildLabel.Text = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SegmentationControl.sentenceMatchPatternControl.ChildLabel.Text");
            // The SettingsControl labels are filled from explicit resource keys, separately from
            // the SetAllTexts pass above.
            sentenceMatchPatternControl.MainLabel.Text = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SegmentationControl.sentenceMatchPatternControl.MainLabel.Text");

            regexExtensionControl.ChildLabel.Text = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SegmentationControl.regexExtensionControl.ChildLabel.Text");
            regexExtensionControl.MainLabel.Text = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SegmentationControl.regexExtensionControl.MainLabel.Text");

            //Add Eventhandlers
            sentenceMatchPatternControl.ListChanged += new SettingsControl.ListChangedEventHandler(SubControlChanged);
            // Both lists report to the same handler; the controlNumber argument tells
            // SubControlChanged which list raised the change.
            regexExtensionControl.ListChanged += new SettingsControl.ListChangedEventHandler(SubControlChanged);

            // Either preview button opens the same preview, which is built from both lists
            // together.
            sentenceMatchPatternControl.PreviewRequested += new RentaZo.TranslationEnvironment.GUI.SettingsControl.EventHandler(PreviewRequested);
            regexExtensionControl.PreviewRequested += new RentaZo.TranslationEnvironment.GUI.SettingsControl.EventHandler(PreviewRequested);

            // Import and both export variants are wired only on the pattern control; the extension
            // control has import and export switched off.
            this.sentenceMatchPatternControl.ImportRequested += new RentaZo.TranslationEnvironment.GUI.SettingsControl.EventHandler(sentenceMatchPatternControl_ImportRequested);
            this.sentenceMatchPatternControl.ExportOptimizedRequested += new RentaZo.TranslationEnvironment.GUI.SettingsControl.EventHandler(sentenceMatchPatternControl_ExportOptimizedRequested);
            this.sentenceMatchPatternControl.ExportDetailedRequested += new RentaZo.TranslationEnvironment.GUI.SettingsControl.EventHandler(sentenceMatchPatternControl_ExportDetailedRequested);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.regexExtensionControl.InitNastyLayout();
            // This repeats the designer setting for the extension control, so it still offers no
            // import or export after InitNastyLayout.
            this.regexExtensionControl.ImportExportEnabled = false;
            
            // In the designer tabControl1 has a fixed 616x370 size; docking it at load makes it
            // follow the page's actual size.
            this.tabControl1.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are freed only on an explicit Dispose call, not from the
            // finalizer path.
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.sentenceMatchPatternControl = new RentaZo.TranslationEnvironment.GUI.SettingsControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.regexExtensionControl = new RentaZo.TranslationEnvironment.GUI.SettingsControl();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.ItemSize = new System.Drawing.Size(63, 18);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(616, 370);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.sentenceMatchPatternControl);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(608, 344);
            this.tabPage1.TabIndex = 2;
            this.tabPage1.Text = "Segmentation";
            // 
            // sentenceMatchPatternControl
            // 
            this.sentenceMatchPatternControl.BackColor = System.Drawing.SystemColors.Control;
            this.sentenceMatchPatternControl.BtnPreview = true;
            this.sentenceMatchPatternControl.ControlNumber = 0;
            this.sentenceMatchPatternControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sentenceMatchPatternControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sentenceMatchPatternControl.ImportExportEnabled = true;
            this.sentenceMatchPatternControl.Location = new System.Drawing.Point(0, 0);
            this.sentenceMatchPatternControl.MainList = null;
            this.sentenceMatchPatternControl.Name = "sentenceMatchPatternControl";
            this.sentenceMatchPatternControl.Size = new System.Drawing.Size(608, 344);
            this.sentenceMatchPatternControl.TabIndex = 3;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.regexExtensionControl);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(608, 344);
            this.tabPage2.TabIndex = 4;
            this.tabPage2.Text = "Custom lists";
            // 
            // regexExtensionControl
            // 
            this.regexExtensionControl.BackColor = System.Drawing.SystemColors.Control;
            this.regexExtensionControl.BtnPreview = true;
            this.regexExtensionControl.ControlNumber = 0;
            this.regexExtensionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.regexExtensionControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.regexExtensionControl.ImportExportEnabled = false;
            this.regexExtensionControl.Location = new System.Drawing.Point(0, 0);
            this.regexExtensionControl.MainList = null;
            this.regexExtensionControl.Name = "regexExtensionControl";
            this.regexExtensionControl.Size = new System.Drawing.Size(608, 344);
            this.regexExtensionControl.TabIndex = 5;
            // 
            // SegmentationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tabControl1);
            this.Name = "SegmentationControl";
            this.Size = new System.Drawing.Size(616, 370);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Prepares the SettingsControls, fills them with the loaded SegmentationRulesData.
        /// </summary>
        public void UpdateControl()
        {
            // Without a handler nothing is loaded, and both lists keep whatever they showed
            // before.
            if (segmentationHandler != null)
            {
                // The source flag picks which half of the handler is shown, so it must already be
                // set when this runs.
                if (source)
                {
                    // Patterns are split with flag true and extension names with false;
                    // ConcatTransform uses the same flags later, so the data makes a matching
                    // round trip.
                    sentenceMatchPatternControl.MainList = segmentationHandler.RulePreprocesser.SplitTransform(segmentationHandler.SourceSentenceMatchPatterns, true);
                    regexExtensionControl.MainList = segmentationHandler.RulePreprocesser.SplitTransform(segmentationHandler.SourceRegexExtensionNames, false);
                }
                else
                {
                    sentenceMatchPatternControl.MainList = segmentationHandler.RulePreprocesser.SplitTransform(segmentationHandler.TargetSentenceMatchPatterns, true);
                    regexExtensionControl.MainList = segmentationHandler.RulePreprocesser.SplitTransform(segmentationHandler.TargetRegexExtensionNames, false);
                }

                // These numbers let SubControlChanged tell the two controls apart when choosing
                // which list to mark red; until this runs, both are 0 as set in the designer.
                sentenceMatchPatternControl.ControlNumber = 1;
                regexExtensionControl.ControlNumber = 2;

                // Clearing the colouring drops any red marking left from an earlier failed edit.
                sentenceMatchPatternControl.FillWhite();
                regexExtensionControl.FillWhite();
            }
        }

        /// <summary>
        /// Holds the SegmentationHandler
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        ]
        public SegmentationHandler SegmentationHandler
        {
            get
            {
                return segmentationHandler;
            }
            set
            {
                // Both fields point at the same object, so edits made through
                // localSegmentationHandler change the handler that the caller passed in.
                segmentationHandler = value;
                localSegmentationHandler = value;

                // The value is dereferenced, so it must not be null; if any of the four lists is
                // null the handler is still stored but the controls are not filled.
                if ((segmentationHandler.SourceSentenceMatchPatterns != null)
                    && (segmentationHandler.TargetSentenceMatchPatterns != null)
                    && (segmentationHandler.SourceRegexExtensionNames != null)
                    && (segmentationHandler.TargetRegexExtensionNames != null))
                {
                    UpdateControl();
                }
            }
        }

        /// <summary>
        /// An ordinary SettingsControl has changed, handles it.
        /// </summary>
        public bool SubControlChanged(object sender, bool mainList, int controlNumber)
        {
            // HasErrors is raised first, so the early return for disallowed rules leaves it true;
            // only a successful regex rebuild clears it.
            this.HasErrors = true;

            // Both strings are loaded up front for the disallowed-rule warning; the catch block
            // reassigns them for the invalid-regex message.
            string message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.NotAllowedRegularExpression.Text");
            string title = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.NotAllowedRegularExpression.Caption");

            // Both lists are written back on every change, whichever control raised it.
            if (source)
            {
                //GUI->Logical
                localSegmentationHandler.SourceSentenceMatchPatterns = localSegmentationHandler.RulePreprocesser.ConcatTransform(sentenceMatchPatternControl.MainList, true);
                localSegmentationHandler.SourceRegexExtensionNames = localSegmentationHandler.RulePreprocesser.ConcatTransform(regexExtensionControl.MainList, false);

                //Check if contains not allowed regex
                if (!(localSegmentationHandler.RulePreprocesser.IsEverySegmentationRuleAllowed(localSegmentationHandler.SourceSentenceMatchPatterns)))
                {
                    //Warns the user, that there are not allowed regular expressions
                    MessageBox.Show(ParentForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                    // Disallowed rules are removed from the handler's pattern collection, but the
                    // list control is not refilled and hasChanges is not set; the method returns
                    // false here.
                    localSegmentationHandler.RulePreprocesser.RemoveNotAllowedSegmentationRules(localSegmentationHandler.SourceSentenceMatchPatterns);
                    return false;
                }

                sentenceMatchPatternControl.FillWhite();
            }
            else
            {
                //GUI->Logical
                localSegmentationHandler.TargetSentenceMatchPatterns = localSegmentationHandler.RulePreprocesser.ConcatTransform(sentenceMatchPatternControl.MainList, true);
                localSegmentationHandler.TargetRegexExtensionNames = localSegmentationHandler.RulePreprocesser.ConcatTransform(regexExtensionControl.MainList, false);

                //Check if contains not allowed regex
                if (!(localSegmentationHandler.RulePreprocesser.IsEverySegmentationRuleAllowed(localSegmentationHandler.TargetSentenceMatchPatterns)))
                {
                    //Warns the user, that there are not allowed regular expressions
                    MessageBox.Show(ParentForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                    localSegmentationHandler.RulePreprocesser.RemoveNotAllowedSegmentationRules(localSegmentationHandler.TargetSentenceMatchPatterns);
                    return false;
                }

                sentenceMatchPatternControl.FillWhite();
            }

            // The change is recorded before the rebuild, so an edit that later fails as an invalid
            // regex still counts as a change.
            hasChanges = true;
            setChanged();

            // Logical->Instance
            try
            {
                // An invalid pattern surfaces as an ArgumentException from the rebuild, and the
                // handler's StringBeingValidated then holds the string it was checking.
                if (source)
                {
                    localSegmentationHandler.UpdateSourceRegexList();
                }
                else
                {
                    localSegmentationHandler.UpdateTargetRegexList();
                }
                sentenceMatchPatternControl.FillWhite();
                regexExtensionControl.FillWhite();
                // Preview is enabled again only after a rebuild that succeeds.
                sentenceMatchPatternControl.BtnPreview = true;
                regexExtensionControl.BtnPreview = true;

                this.HasErrors = false;
            }
            catch (ArgumentException)
            {
                // The failing edit's controlNumber decides which list is coloured red, and
                // mainList is passed on unchanged to FillRed.
                if (controlNumber == sentenceMatchPatternControl.ControlNumber)
                {
                    sentenceMatchPatternControl.FillRed(mainList);
                }
                else if (controlNumber == regexExtensionControl.ControlNumber)
                {
                    regexExtensionControl.FillRed(mainList);
                }

                // Preview stays disabled on both controls while the error stands.
                sentenceMatchPatternControl.BtnPreview = false;
                regexExtensionControl.BtnPreview = false;

                // The localized text is a format string whose placeholder receives the string that
                // failed validation.
                message = String.Format(RentaZoResourceManager.Instance.GetString("TranslationEnvironment.InvalidRegularExpression.Text"), localSegmentationHandler.StringBeingValidated);
                title = AppDefines.AppName;
                MessageBox.Show(ParentForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            // An invalid-regex failure still returns true; only the disallowed-rule path returns
            // false.
            return true;
        }

        public void PreviewRequested(object sender)
        {
            // A fresh handler is used, so previewing never touches the handler being edited.
            SegmentationHandler preview = new SegmentationHandler();

            SegmentationRulesData data = new SegmentationRulesData();

            // The lists are joined with the same flags as in SubControlChanged, so the preview
            // sees exactly what an apply would store.
            data.SentenceMatchPatterns = preview.RulePreprocesser.ConcatTransform(sentenceMatchPatternControl.MainList, true);
            data.RegexExtensionNames = preview.RulePreprocesser.ConcatTransform(regexExtensionControl.MainList, false);

            try
            {
                if (source)
                {
                    preview.SourceSegmentationRulesData = data;
                    preview.UpdateSourceRegexList();
                }
                else
                {
                    preview.TargetSegmentationRulesData = data;
                    preview.UpdateTargetRegexList();
                }
            }
            catch (ArgumentException)
            {
                // After a failure the message is shown, but the preview form still opens with
                // whatever the handler managed to build.
                string message = String.Format(RentaZoResourceManager.Instance.GetString("TranslationEnvironment.InvalidRegularExpression.Text"), preview.StringBeingValidated);
                string title = AppDefines.AppName;
                MessageBox.Show(ParentForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            SegmentationPreviewForm previewForm = new SegmentationPreviewForm(preview, source);

            // The dialog copies TopMost from its parent so it does not open hidden behind a
            // topmost form; this requires the control to sit on a form.
            if (ParentForm.TopMost)
                previewForm.TopMost = true;

            previewForm.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // explicitly.
            previewForm.Dispose();
        }


        /// <summary>
        /// Nothing is left to apply, because SubControlChanged and the import already write into
        /// the shared handler.
        /// </summary>
        protected override bool onApply()
        {
            return true;
        }

        protected override bool onInit()
        {
            // Initialization clears the change flag, so only edits made after it count.
            hasChanges = false;
            return true;
        }

        /// <summary>
        /// The property is write-only and defaults to false, which selects the target side.
        /// </summary>
        public bool Source
        {
            set
            {
                source = value;
            }
        }

        protected virtual void sentenceMatchPatternControl_ImportRequested(object sender)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            string TMDesc = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SRX.OfdFilter");
            // The filter pairs the localized description with the *.srx pattern.
            ofd.Filter = TMDesc + "(*.srx)|*.srx";
            ofd.Multiselect = false;

            if (ofd.ShowDialog() != DialogResult.OK)
                return;

            // The file must be opened before Import, and after Import the importer singleton
            // exposes the parsed language rules.
            SRXImporter.Instance.OpenSRXFile(ofd.FileName);

            SRXImporter.Instance.Import();

            string langName;
            // The language's LongName is the key used to find the matching rule in the SRX file.
            if (source)
                langName = segmentationHandler.SourceSegmentationLanguage.LongName;
            else
                langName = segmentationHandler.TargetSegmentationLanguage.LongName;


            StringCollection names = SRXImporter.Instance.LanguageRuleNames;
            // Both a missing name and a failed lookup by name end with the same not-found message,
            // and nothing is changed.
            if (!names.Contains(langName))
            {
                MessageBox.Show(ParentForm, String.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslationEnvironment.SRX.ProjectImportLangNotFound"), langName), AppDefines.AppName);
                return;
            }

            LanguageRule langRule = SRXImporter.Instance.LanguageRules.GetLanguageRuleByName(langName);

            if (langRule == null)
            {
                MessageBox.Show(ParentForm, String.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslationEnvironment.SRX.ProjectImportLangNotFound"), langName), AppDefines.AppName);
                return;
            }

            if (source)
            {
                //don't reset the ts when importing
                DateTime ts = segmentationHandler.SourceSegmentationRulesData.Timestamp;
                // The side's rule data is replaced wholesale, and the previous timestamp is copied
                // onto the new data.
                segmentationHandler.SourceSegmentationRulesData = RentaZo.TranslationEnvironment.SRX.LanguageRule.ToSegmentationRulesData(langRule, !SRXImporter.Instance.DetailedSRX);
                segmentationHandler.SourceSegmentationRulesData.Timestamp = ts; //restore old ts

                // Import sets hasChanges but does not call setChanged, unlike an edit in
                // SubControlChanged.
                hasChanges = true;
            }
            else
            {
                //don't reset the ts when importing
                DateTime ts = segmentationHandler.TargetSegmentationRulesData.Timestamp;
                segmentationHandler.TargetSegmentationRulesData = RentaZo.TranslationEnvironment.SRX.LanguageRule.ToSegmentationRulesData(langRule, !SRXImporter.Instance.DetailedSRX);
                segmentationHandler.TargetSegmentationRulesData.Timestamp = ts;

                hasChanges = true;
            }

            // The lists are reloaded from the replaced data so the controls show the imported
            // rules.
            UpdateControl();

            MessageBox.Show(ParentForm, String.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslationEnvironment.SRX.ProjectImportDone"), langName), AppDefines.AppName);
        }

        /// <summary>
        /// The export writes the handler's current data for one side as a collection holding
        /// exactly one language rule, named by that language's LongName.
        /// </summary>
        protected virtual void export()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            string TMDesc = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SRX.OfdFilter");
            sfd.Filter = TMDesc + "(*.srx)|*.srx";

            if (sfd.ShowDialog() != DialogResult.OK)
                return;

            // The file is created before the rules are assigned and Export is called on the same
            // singleton.
            SRXExporter.Instance.CreateSRXFile(sfd.FileName);

            LanguageRuleCollection rules = new LanguageRuleCollection();
            SegmentationLanguage sl; string langName;

            if (source)
            {
                sl = segmentationHandler.SourceSegmentationLanguage;
                langName = sl.LongName;
                rules.Add(LanguageRule.FromSegmentationRulesData(segmentationHandler.SourceSegmentationRulesData, langName));
            }
            else
            {
                sl = segmentationHandler.TargetSegmentationLanguage;
                langName = sl.LongName;
                rules.Add(LanguageRule.FromSegmentationRulesData(segmentationHandler.TargetSegmentationRulesData, langName));
            }

            SRXExporter.Instance.LanguageRules = rules;
            SRXExporter.Instance.Export();


            MessageBox.Show(ParentForm, String.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslationEnvironment.SRX.ProjectExportDone"), langName), AppDefines.AppName);
        }

        private void sentenceMatchPatternControl_ExportOptimizedRequested(object sender)
        {
            // The detail mode is set on the shared exporter singleton before export runs, and it
            // stays set for later exports.
            SRXExporter.Instance.DetailedExport = false;
            export();
        }

        private void sentenceMatchPatternControl_ExportDetailedRequested(object sender)
        {
            // The detailed variant differs from the optimized one only in this flag.
            SRXExporter.Instance.DetailedExport = true;
            export();
        }

        //Variables
        protected SegmentationHandler segmentationHandler, localSegmentationHandler;

        protected System.Windows.Forms.TabControl tabControl1;
        protected System.Windows.Forms.TabPage tabPage1;
        protected System.Windows.Forms.TabPage tabPage2;
        public SettingsControl sentenceMatchPatternControl;
        public SettingsControl regexExtensionControl;

        /// <summary>
        /// This flag is kept apart from the base class's change tracking and is read through
        /// HasChanges.
        /// </summary>
        private bool hasChanges = false;
        private bool source = false;
        public bool HasChanges
        {
            get { return hasChanges; }
        }
        /// <summary>
        /// This lets the owner clear the flag, for example after it has stored the rules.
        /// </summary>
        public void ResetChanged()
        {
            hasChanges = false;
        }


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The field is true after an edit fails validation and stays true until a later edit
        /// rebuilds the regex list successfully.
        /// </summary>
        public bool HasErrors;
    }
}
