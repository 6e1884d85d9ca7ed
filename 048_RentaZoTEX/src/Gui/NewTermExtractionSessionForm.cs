/*
 * Collects the settings for a term extraction session and returns them through Config. One
 * constructor fills the dialog for a new session and another for editing an existing one. Each
 * constructor enables the source checkboxes and panels from a
 * NewTermExtractSessionFormGuiDefaults, then ticks them and fills the numeric boxes. The stopword
 * picker is created in OnLoad. Config and OnClosing use that picker, so they need the form to have
 * loaded first. While the dialog is open, the CheckedChanged and TextChanged handlers keep each
 * panel's enabled state and the OK button in step with the inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.TEX.Extraction;
using RentaZo.TEX.Stopwords;
using RentaZo.Common.ResFx;

namespace RentaZo.TEX.Gui
{
    public partial class NewTermExtractionSessionForm : Form
    {
        /// <summary>
        /// Names that the session name must not match, compared case-insensitively in
        /// setOKButtonEnabled. The parameterless constructor leaves this null; each other
        /// constructor sets it.
        /// </summary>
        private IEnumerable<String> existingSessionNames;
        /// <summary>
        /// Created in OnLoad, not in the constructors, so it stays null until the form loads.
        /// </summary>
        private StopwordsSelectEditControl stopwordsSelectEditControl;
        /// <summary>
        /// Set only by the edit constructor, then copied into the stopword picker when it is built
        /// in OnLoad.
        /// </summary>
        private SimpleResourceRef previousStopWordsResource = null;

        public NewTermExtractionSessionForm()
        {
            // Leaves early under the designer so that localisation and the options defaults do not
            // run at design time.
            InitializeComponent();
            if (DesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // A fresh options object supplies the defaults, so the boxes show the same starting
            // values that Config falls back to when a box cannot be parsed.
            var defopts = new TermExtractionOptions();
            tbOptionsMaxExprLength.Text = defopts.MaxExpressionLength.ToString();
            tbOptionsMinFreq.Text = defopts.MinFrequency.ToString();
            cbOptionsIgnoreWordsWithNumbers.Checked = defopts.IgnoreWordsWithNumbers;
            tbOptionsExprDelimiters.Text = defopts.ExpressionDelimiters;
            // "F2" gives two decimals in the current culture, the same culture Double.TryParse
            // reads back in Config and setOKButtonEnabled; for example, 1.5 shows as "1.50" under
            // an English culture.
            txtLengthFactor.Text = defopts.LengthFactor.ToString("F2");
            tbOptionsSingleWordMinLength.Text = defopts.SingleWordMinLength.ToString();
            tbOptionsSingleWordMinFreq.Text = defopts.SingleWordMinFrequency.ToString();
        }

        /// <summary>
        /// Used to prefill the dialog, when creating a new session.
        /// </summary>
        /// <param name="sourceLanguage">Source language, which will be preselected e.g. for stopword dictionary choice.</param>
        /// <param name="selectedServer">Currently selected server</param>
        /// <param name="guiDefaults">Default values related to data sources.</param>
        /// <param name="existingSessionNames">Existing session names (to avoid name conflicts).</param>
        public NewTermExtractionSessionForm(string sourceLanguage, string selectedServer, NewTermExtractSessionFormGuiDefaults guiDefaults, 
            IEnumerable<String> existingSessionNames)
            : this()
        {
            if (String.IsNullOrEmpty(sourceLanguage))
                throw new ArgumentNullException("sourceLanguage");
            if (String.IsNullOrEmpty(selectedServer))
                throw new ArgumentNullException("selectedServer");
            if (guiDefaults == null)
                throw new ArgumentNullException("guiDefaults");
            if (existingSessionNames == null)
                throw new ArgumentNullException("existingSessionNames");

            // existingSessionNames must be set before tbName.Text is assigned below, because that
            // assignment raises tbName_TextChanged, and setOKButtonEnabled loops over this list.
            this.SourceLanguage = sourceLanguage;
            this.SelectedServer = selectedServer;
            this.existingSessionNames = existingSessionNames;

            tbName.Text = GetDefaultName(existingSessionNames);

            // Translation documents are ticked whenever they are available, while LiveDocs and TMs
            // also need their "Selected" flag from guiDefaults.
            cbSourcesTranslationDocs.Enabled = pnlSourcesTranlsDocs.Enabled = guiDefaults.TranslationDocsAvailable;

            cbSourcesTranslationDocs.Checked = guiDefaults.TranslationDocsAvailable;
            // The "Selected documents" choice is greyed out when the caller has no selection to
            // offer, even if the source itself is available.
            rbSourcesTranslDocsSelected.Enabled = guiDefaults.TranslationDocsAvailable && guiDefaults.TranslationDocsSelectionAvailable;

            cbSourcesLiveDocs.Enabled = pnlSourcesLiveDocs.Enabled = guiDefaults.LiveDocsAvailable;
            cbSourcesLiveDocs.Checked = guiDefaults.LiveDocsAvailable && guiDefaults.LiveDocsSelected;
            rbSourcesLiveDocsSelected.Enabled = guiDefaults.LiveDocsAvailable && guiDefaults.LiveDocsSelectionAvailable;

            cbSourcesTMs.Enabled = pnlSourcesTMs.Enabled = guiDefaults.TMsAvailable;
            cbSourcesTMs.Checked = guiDefaults.TMsAvailable && guiDefaults.TMsSelected;
            rbSourcesTMsSelected.Enabled = guiDefaults.TMsAvailable && guiDefaults.TMsSelectionAvailable;

            cbTBLookupPerformTBLookup.Enabled = pnlTBLookupPerform.Enabled = guiDefaults.TBsAvailable;
            cbTBLookupPerformTBLookup.Checked = guiDefaults.TBsAvailable;

            // CheckedChanged fires only when the value actually changes, so a checkbox that stays
            // unticked would leave its panel enabled from the lines above; these lines bring each
            // panel into step with its checkbox whatever happened before.
            pnlSourcesTranlsDocs.Enabled = cbSourcesTranslationDocs.Checked;
            pnlSourcesTMs.Enabled = cbSourcesTMs.Checked;
            pnlSourcesLiveDocs.Enabled = cbSourcesLiveDocs.Checked;
            pnlTBLookupPerform.Enabled = cbTBLookupPerformTBLookup.Checked;
        }

        /// <summary>
        /// Gives a free name for new session using default textual rule.
        /// We use date here. If multiple sessions are created on the same day, we append "(2)" etc.
        /// </summary>
        private string GetDefaultName(IEnumerable<string> existingOnes)
        {
            // The name depends on the current culture and the current date, and it starts from the
            // long date string alone.
            String defaultName = DateTime.Now.ToLongDateString();
            // Only names starting with the date can clash, so the later checks scan this narrowed
            // set. It is a lazy query, so each Any call runs it again over existingOnes.
            IEnumerable<String> onesMatchingPrefix = existingOnes.Where(en => en.StartsWith(defaultName, StringComparison.InvariantCultureIgnoreCase));
            if (!onesMatchingPrefix.Any(en => String.Equals(en, defaultName, StringComparison.InvariantCultureIgnoreCase)))
                return defaultName;

            // Suffixes are tried from 1 upwards. For example, if "D" and "D (1)" already exist,
            // the loop returns "D (2)". Matching ignores case, so "d (1)" also counts as taken.
            int i = 1;
            do
            {
                var tryThis = String.Format("{0} ({1})", defaultName, i);
                if (!onesMatchingPrefix.Any(en => String.Equals(en, tryThis, StringComparison.InvariantCultureIgnoreCase)))
                    return tryThis;
                i++;
            } while (i <= 10000);
            // Reached only after suffixes 1 to 10000 are all taken. In that case the plain date is
            // returned, which is itself taken, and setOKButtonEnabled then keeps OK disabled.
            return defaultName;
        }

        /// <summary>
        /// We open "Edit" dialog if a session is selected in the window.
        /// </summary>
        /// <param name="previousOptions">Previous options defining already existing session</param>
        /// <param name="guiDefaults">Default values related to data sources.</param>
        public NewTermExtractionSessionForm(TermExtractionOptions previousOptions, string selectedServer, NewTermExtractSessionFormGuiDefaults guiDefaults) : this()
        {
            if (previousOptions == null)
                throw new ArgumentNullException("previousOptions");
            if (String.IsNullOrEmpty(selectedServer))
                throw new ArgumentNullException("selectedServer");
            if (guiDefaults == null)
                throw new ArgumentNullException("guiDefaults");

            
            this.SourceLanguage = previousOptions.ExtractionSourceLanguagePair.Source.LangCode;
            this.SelectedServer = selectedServer;
            // An empty list means the name check in setOKButtonEnabled never fails, and the
            // session's own name, which cannot be edited here, never counts as a clash.
            this.existingSessionNames = new List<String>();

            cbSourcesTranslationDocs.Enabled = pnlSourcesTranlsDocs.Enabled = guiDefaults.TranslationDocsAvailable;
            // A source is ticked only when it is available now and was used by the earlier
            // session. The radio buttons below still restore the earlier choice, so it reappears
            // if the box is ticked again.
            cbSourcesTranslationDocs.Checked = guiDefaults.TranslationDocsAvailable && previousOptions.TranslationDocumentSource != TermExtractionOptions.TranslationDocumentSourceOptions.None;
            rbSourcesTranslDocsSelected.Enabled = guiDefaults.TranslationDocsAvailable && guiDefaults.TranslationDocsSelectionAvailable;
            if (previousOptions.TranslationDocumentSource == TermExtractionOptions.TranslationDocumentSourceOptions.All)
                rbSourceTransDocsEvery.Checked = true;
            else if (previousOptions.TranslationDocumentSource == TermExtractionOptions.TranslationDocumentSourceOptions.Selected)
                rbSourcesTranslDocsSelected.Checked = true;

            cbSourcesLiveDocs.Enabled = pnlSourcesLiveDocs.Enabled = guiDefaults.LiveDocsAvailable;
            // Unlike translation documents, LiveDocs also needs guiDefaults.LiveDocsSelected to
            // come back ticked.
            cbSourcesLiveDocs.Checked = guiDefaults.LiveDocsAvailable && guiDefaults.LiveDocsSelected && previousOptions.LiveDocsSource != TermExtractionOptions.LiveDocsSourceOptions.None;
            rbSourcesLiveDocsSelected.Enabled = guiDefaults.LiveDocsAvailable && guiDefaults.LiveDocsSelectionAvailable;
            if (previousOptions.LiveDocsSource == TermExtractionOptions.LiveDocsSourceOptions.AllShown)
                rbSourcesLiveDocsAllShown.Checked = true;
            else if (previousOptions.LiveDocsSource == TermExtractionOptions.LiveDocsSourceOptions.Selected)
                rbSourcesLiveDocsSelected.Checked = true;
            rbSourcesLiveDocsAllShown.Enabled = rbSourcesLiveDocsSelected.Enabled = false; //we don't support this

            cbSourcesTMs.Enabled = pnlSourcesTMs.Enabled = guiDefaults.TMsAvailable;
            cbSourcesTMs.Checked = guiDefaults.TMsAvailable && guiDefaults.TMsSelected && previousOptions.TMSource != TermExtractionOptions.TMSourceOptions.None;
            rbSourcesTMsSelected.Enabled = guiDefaults.TMsAvailable && guiDefaults.TMsSelectionAvailable;
            if (previousOptions.TMSource == TermExtractionOptions.TMSourceOptions.All)
                rbSourcesTMsAll.Checked = true;
            else if (previousOptions.TMSource == TermExtractionOptions.TMSourceOptions.Primary)
                rbSourcesTMsPrimary.Checked = true;
            else if (previousOptions.TMSource == TermExtractionOptions.TMSourceOptions.Selected)
                rbSourcesTMsSelected.Checked = true;

            cbTBLookupPerformTBLookup.Enabled = pnlTBLookupPerform.Enabled = guiDefaults.TBsAvailable;
            // If the earlier session had no lookup, neither radio button is changed, so the
            // designer default "All term bases" remains.
            cbTBLookupPerformTBLookup.Checked = guiDefaults.TBsAvailable && previousOptions.TBSource != TermExtractionOptions.TBLookupSourceOptions.None;
            if (previousOptions.TBSource == TermExtractionOptions.TBLookupSourceOptions.All)
                rbTBLookupAll.Checked = true;
            else if (previousOptions.TBSource == TermExtractionOptions.TBLookupSourceOptions.HighestRankTB)
                rbTBLookupHighestRank.Checked = true;

            tbName.Text = previousOptions.Name;
            // The name cannot be changed while editing, so the options keep the existing session's
            // name.
            tbName.Enabled = false;

            tbOptionsMaxExprLength.Text = previousOptions.MaxExpressionLength.ToString();
            tbOptionsMinFreq.Text = previousOptions.MinFrequency.ToString();
            cbOptionsIgnoreWordsWithNumbers.Checked = previousOptions.IgnoreWordsWithNumbers;
            tbOptionsExprDelimiters.Text = previousOptions.ExpressionDelimiters;
            txtLengthFactor.Text = previousOptions.LengthFactor.ToString("F2");
            tbOptionsSingleWordMinLength.Text = previousOptions.SingleWordMinLength.ToString();
            tbOptionsSingleWordMinFreq.Text = previousOptions.SingleWordMinFrequency.ToString();
            // Applied later in OnLoad, once the stopword picker exists.
            previousStopWordsResource = previousOptions.StopwordsResource;

            // Same reason as in the new-session constructor: Checked assignments that do not
            // change the value raise no event.
            pnlSourcesTranlsDocs.Enabled = cbSourcesTranslationDocs.Checked;
            pnlSourcesTMs.Enabled = cbSourcesTMs.Checked;
            pnlSourcesLiveDocs.Enabled = cbSourcesLiveDocs.Checked;
            pnlTBLookupPerform.Enabled = cbTBLookupPerformTBLookup.Checked;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The picker is created at load time and placed in the stop words group box, filling
            // it.
            stopwordsSelectEditControl = new StopwordsSelectEditControl();
            if (previousStopWordsResource != null)
            {
                // Only the edit constructor provides a resource. For a new session the picker
                // keeps its own initial selection.
                stopwordsSelectEditControl.SelectedResource = previousStopWordsResource;
            }
            stopwordsSelectEditControl.Dock = DockStyle.Fill;
            gbStopwords.Controls.Add(stopwordsSelectEditControl);
            stopwordsSelectEditControl.SelectedServer = SelectedServer;
            // The picker is limited to the session's source language, using the code passed in or
            // taken from the earlier options.
            stopwordsSelectEditControl.SupportedLanguage = new RentaZo.Languages.Language(SourceLanguage);
            stopwordsSelectEditControl.OnActivated();

            // Wired here rather than in the designer, so the constructors' writes to the length
            // factor box do not run the colouring and OK check before the form exists on screen.
            this.txtLengthFactor.TextChanged += txtLengthFactor_TextChanged;
        }

        /// <summary>
        /// Set only by the constructors. OnLoad uses it to pick the stopword language.
        /// </summary>
        public String SourceLanguage { get; private set; }

        /// <summary>
        /// Set only by the constructors and passed to the stopword picker in OnLoad.
        /// </summary>
        public String SelectedServer { get; private set; }

        /// <summary>
        /// Builds a new options object on each get. A numeric box holding text it cannot read
        /// keeps the default value. An unchecked source maps to None whatever its radio shows.
        /// </summary>
        public TermExtractionOptions Config
        {
            get
            {
                // Because opts is brand new, its fields still hold the defaults that
                // parseIntOrDefault receives as fallbacks.
                var opts = new TermExtractionOptions();

                if (cbSourcesTranslationDocs.Checked)
                {
                    if (rbSourceTransDocsEvery.Checked)
                        opts.TranslationDocumentSource = TermExtractionOptions.TranslationDocumentSourceOptions.All;
                    else
                        opts.TranslationDocumentSource = TermExtractionOptions.TranslationDocumentSourceOptions.Selected;
                }
                else
                    opts.TranslationDocumentSource = TermExtractionOptions.TranslationDocumentSourceOptions.None;

                if (cbSourcesTMs.Checked)
                {
                    // If neither "All" nor "Primary" is ticked, Selected is returned, so a
                    // disabled "Selected" button does not stop this mapping.
                    if (rbSourcesTMsAll.Checked)
                        opts.TMSource = TermExtractionOptions.TMSourceOptions.All;
                    else if (rbSourcesTMsPrimary.Checked)
                        opts.TMSource = TermExtractionOptions.TMSourceOptions.Primary;
                    else
                        opts.TMSource = TermExtractionOptions.TMSourceOptions.Selected;
                }
                else
                    opts.TMSource = TermExtractionOptions.TMSourceOptions.None;

                if (cbSourcesLiveDocs.Checked)
                {
                    if (rbSourcesLiveDocsAllShown.Checked)
                        opts.LiveDocsSource = TermExtractionOptions.LiveDocsSourceOptions.AllShown;
                    else
                        opts.LiveDocsSource = TermExtractionOptions.LiveDocsSourceOptions.Selected;
                }
                else
                    opts.LiveDocsSource = TermExtractionOptions.LiveDocsSourceOptions.None;

                if (cbTBLookupPerformTBLookup.Checked)
                {
                    if (rbTBLookupAll.Checked)
                        opts.TBSource = TermExtractionOptions.TBLookupSourceOptions.All;
                    else
                        opts.TBSource = TermExtractionOptions.TBLookupSourceOptions.HighestRankTB;
                }
                else
                    opts.TBSource = TermExtractionOptions.TBLookupSourceOptions.None;

                opts.Name = tbName.Text;
                opts.MaxExpressionLength = parseIntOrDefault(tbOptionsMaxExprLength.Text, opts.MaxExpressionLength);
                opts.MinFrequency = parseIntOrDefault(tbOptionsMinFreq.Text, opts.MinFrequency);
                opts.IgnoreWordsWithNumbers = cbOptionsIgnoreWordsWithNumbers.Checked;
                opts.ExpressionDelimiters = tbOptionsExprDelimiters.Text;
                // TryParse writes 0 to the field when it fails, so the field is set again right
                // after.
                if (!Double.TryParse(txtLengthFactor.Text, out opts.LengthFactor))
                {
                    opts.LengthFactor = 1.5; //revert to default in case of unexpected behaviour
                }
                opts.SingleWordMinLength = parseIntOrDefault(tbOptionsSingleWordMinLength.Text, opts.SingleWordMinLength);
                opts.SingleWordMinFrequency = parseIntOrDefault(tbOptionsSingleWordMinFreq.Text, opts.SingleWordMinFrequency);

                // Needs OnLoad to have run, because the picker is created there.
                opts.StopwordsResource = stopwordsSelectEditControl.SelectedResource;

                return opts;
            }
        }

        private static int parseIntOrDefault(string text, int fallback)
        {
            int value;
            // For example, "12" gives 12, while "" or "99999999999" (too large for int) gives the
            // fallback.
            return int.TryParse(text, out value) ? value : fallback;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The picker may set e.Cancel to keep the dialog open. It is deactivated only when the
            // close is going ahead.
            stopwordsSelectEditControl.OnBeforeClosingParent(e);
            if (!e.Cancel)
                stopwordsSelectEditControl.OnDeactivated();
            base.OnClosing(e);
        }

        /// <summary>
        /// TB lookup is not a source, so its handler below changes only its panel and leaves the OK
        /// button alone.
        /// </summary>
        private void cbSourcesTranslationDocs_CheckedChanged(object sender, EventArgs e)
        {
            pnlSourcesTranlsDocs.Enabled = cbSourcesTranslationDocs.Checked;
            setOKButtonEnabled();
        }

        private void cbSourcesTMs_CheckedChanged(object sender, EventArgs e)
        {
            pnlSourcesTMs.Enabled = cbSourcesTMs.Checked;
            setOKButtonEnabled();
        }

        private void cbSourcesLiveDocs_CheckedChanged(object sender, EventArgs e)
        {
            pnlSourcesLiveDocs.Enabled = cbSourcesLiveDocs.Checked;
            setOKButtonEnabled();
        }

        private void cbTBLookupPerformTBLookup_CheckedChanged(object sender, EventArgs e)
        {
            pnlTBLookupPerform.Enabled = cbTBLookupPerformTBLookup.Checked;
        }

        /// <summary>
        /// Shared by the four integer boxes. Only the last character is checked, which catches a
        /// non-digit just typed at the end: "3a" becomes "3". Setting Text raises this handler
        /// again, so the check repeats on the shortened text.
        /// </summary>
        private void textBoxTextChanged_NumberOnly(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.Text.Length > 0 && !Char.IsDigit(textBox.Text[textBox.Text.Length - 1]))
            {
                textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
            }
            // For example, deleting the only digit "3" leaves "", which becomes "1". As a result
            // these boxes never end up empty.
            if (textBox.Text == "")
            {
                textBox.Text = "1"; //Otherwise it's stuck empty forever after we removed the last digit
            }
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            setOKButtonEnabled();
        }

        /// <summary>
        /// Called from the source checkboxes, the name box and the length factor box. OK needs a
        /// non-empty name that matches no existing name, at least one of the three data sources
        /// ticked, and a length factor between 0 and 3 inclusive. Ticking term base lookup alone
        /// does not enable it.
        /// </summary>
        private void setOKButtonEnabled()
        {
            bool sessionNameOK = true;
            foreach (var en in this.existingSessionNames)
                if (String.Equals(en, tbName.Text, StringComparison.InvariantCultureIgnoreCase))
                {
                    sessionNameOK = false;
                    break;
                }
            double lengthFactor = 0.0;
            // For example, "3" is accepted, while "3.5", "-1" and "abc" each disable OK. The text
            // is read with the current culture's number format.
            bool isLengthFactorValid = Double.TryParse(txtLengthFactor.Text, out lengthFactor) && lengthFactor >= 0.0 && lengthFactor <= 3.0;
            btnOK.Enabled = isLengthFactorValid &&  tbName.Text.Length > 0 && sessionNameOK && (cbSourcesLiveDocs.Checked || cbSourcesTMs.Checked || cbSourcesTranslationDocs.Checked);
        }

        private void txtLengthFactor_TextChanged(object sender, EventArgs e)
        {
            double lengthFactor = 0.0;
            // Uses the same 0 to 3 range as setOKButtonEnabled. A red box therefore always goes
            // with a disabled OK button, while other conditions can disable OK even when the box
            // looks normal.
            if (!Double.TryParse(txtLengthFactor.Text, out lengthFactor) || lengthFactor < 0.0 || lengthFactor > 3.0)
                txtLengthFactor.BackColor = System.Drawing.Color.Tomato;
            else
                txtLengthFactor.BackColor = System.Drawing.SystemColors.Window;

            this.setOKButtonEnabled();
        }
        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Extract-candidates.html");
        }

        /// <summary>
        /// Pressing F1 opens the same help page as the Help button. The null arguments are fine
        /// because btnHelp_Click does not use them.
        /// </summary>
        private void NewTermExtractionSessionForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            this.btnHelp_Click(null, null);
        }
    }
}
