using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.Management
{

    /// <summary>
    /// Represents result of confirmatino of adding terboase to the project
    /// </summary>
    /// <example>
    /// confirmed false and addMissingLanguages false in the case of nonMatching main langauge and QTerm
    /// </example>
    public class TBLangsMismatchConfirmResult
    {
        /// <summary>
        /// Option that can be checked
        /// true in the case of lazyMathes or missing languages
        /// </summary>
        public bool AddMissingLanguages;

        /// <summary>
        /// User confirmed
        /// </summary>
        public bool Confirmed;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="confirmed">Confirmed</param>
        /// <param name="addMissingLanguages">Add missing languages</param>
        public TBLangsMismatchConfirmResult(bool confirmed, bool addMissingLanguages)
        {
            AddMissingLanguages = addMissingLanguages;
            Confirmed = confirmed;
        }
    }

    /// <summary>
    /// Dialog that confirms adding termbase to the project or languages to TB - main common logic and old universal WinForm dialog window
    /// </summary>
    public partial class TBLangsMismatchConfirmForm : Form
    {
        /// <summary>
        /// When true, OK stays enabled even if the add-missing-languages box is unticked.
        /// </summary>
        private bool tbCanAlreadyBeAdded;
        /// <summary>
        /// When true, the add-missing-languages box is forced on and cannot be unticked.
        /// </summary>
        private bool mustAddLanguages;

        /// <summary>
        /// Constructor for TBLangsMismatchConfirmForm.
        /// </summary>
        private TBLangsMismatchConfirmForm()
        {
            InitializeComponent();
            // localize
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            pbWarning.Image = SystemIcons.Warning.ToBitmap();
            // specific texts are set by the factory methods
        }

        /// <summary>
        /// Constructor for TBLangsMismatchConfirmForm that informs the user about adding termbase to the project
        /// </summary>
        /// <param name="tbCanAlreadyBeAdded">Can the TB be added even without changing the term base</param>
        /// <param name="lazyMatchedLangs">TB matching collated but not identically languages in the project</param>
        /// <param name="notMatchedLangs">Project languages not at all matched by any TB</param>
        /// <param name="isQTerm">Is the TB a QTerm TB?</param>
        /// <param name="allLanguageMode">Is it "All languages" mode?</param>
        /// <param name="alreadyAddedForSomeLanguages">"Add languages" must be checked if we do not want partially vald TBs added</param>
        private TBLangsMismatchConfirmForm(bool tbCanAlreadyBeAdded,
            IEnumerable<string> lazyMatchedLangs,
            IEnumerable<string> notMatchedLangs,
            bool allLanguageMode,
            bool alreadyAddedForSomeLanguages,
            bool isQTerm
            ) : this()
        {
            lblNotExactLangMatch.Visible = lazyMatchedLangs.Any();
            // QTerm term bases never show the missing-languages panel, so the user cannot tick the
            // box for them.
            pnMissingLanguages.Visible = !isQTerm && notMatchedLangs.Any();

            this.tbCanAlreadyBeAdded = tbCanAlreadyBeAdded;
            // Only in "All languages" mode, once the term base is already added for some
            // languages, must the missing languages be added.
            this.mustAddLanguages = allLanguageMode && alreadyAddedForSomeLanguages;

            Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTermbase.Caption");
            if (allLanguageMode)
            {
                // the not exact matching is the lazy string matching; not being able to exactly match the languages of the term base
                lblNotExactLangMatch.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTermbase.LazyMatching");
                lblMissingLanguages.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTermbase.Missing");
            }
            else
            {
                lblNotExactLangMatch.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTermbase.LazyMatching.TargetLanguageChosen");
                lblMissingLanguages.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTermbase.Missing.TargetLanguageChosen");
            }
            cbAddMissingLanguages.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTermbase.AddMissing");
            lblQuestion.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTermbase.Question");

            // Must run after both fields above are set, because it reads them to decide whether OK
            // starts enabled.
            updateEnabledStates();
        }

        /// <summary>
        /// Constructor for TBLangsMismatchConfirmForm that informs the user about adding target language to the termbase
        /// </summary>
        /// <param name="lazyMatch">TB matching collated but not identically languages in the project</param>
        /// <param name="missingLangsOfTBs">All TBs in the project and their missing languages</param>
        private TBLangsMismatchConfirmForm(
            bool lazyMatch,
            List<Tuple<TBGlobalInfo, List<string>>> missingLangsOfTBs
        ) : this()
        {
            lblNotExactLangMatch.Visible = lazyMatch;
            pnMissingLanguages.Visible = missingLangsOfTBs.Any();

            // When adding a target language, OK is always allowed. The checkbox only decides
            // whether languages get added.
            tbCanAlreadyBeAdded = true;

            Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTargetLanguage.Caption");
            lblNotExactLangMatch.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTargetLanguage.LazyMatching");
            lblMissingLanguages.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTargetLanguage.Missing");
            cbAddMissingLanguages.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTargetLanguage.AddMissing");
            lblQuestion.Text = RentaZoResourceManager.Instance.GetString("TBLanguageMismatchConfirm.AddTargetLanguage.Question");

            updateEnabledStates();
        }

        /// <summary>
        /// Asks the user to confirm adding a TB to a project where the languages do not match 100%.
        /// </summary>
        /// <param name="tbCanAlreadyBeAdded">Can the TB be added even without changing the term base</param>
        /// <param name="lazyMatchedLangs">TB matching collated but not identically languages in the project</param>
        /// <param name="notMatchedLangs">Project languages not at all matched by any TB</param>
        /// <param name="qTermTB">Is the TB a QTerm TB?</param>
        /// <param name="allLanguageMode">Is it "All languages" mode?</param>
        /// <param name="alreadyAddedForSomeLanguages">"Add languages" must be checked if we do not want partially vald TBs added</param>
        /// <returns>If db wants this TB to be added, and what to do with the missing languages.</returns>
        public static TBLangsMismatchConfirmResult ConfirmAddTBToProject(bool tbCanAlreadyBeAdded,
            IEnumerable<string> lazyMatchedLangs, IEnumerable<string> notMatchedLangs,
            bool qTermTB, bool allLanguageMode, bool alreadyAddedForSomeLanguages)
        {
            // A QTerm term base with missing languages gets an error box and no dialog, and is
            // reported as not confirmed, unless a lazy match exists and the term base can be added
            // as it is without adding languages; then the normal dialog is shown instead.
            if (qTermTB && notMatchedLangs.Any()
                && (!lazyMatchedLangs.Any() || !tbCanAlreadyBeAdded || (allLanguageMode && alreadyAddedForSomeLanguages)))
            {
                string  messageKey = allLanguageMode ? "TB.QTerm.MissingProjectLanguage" : "TB.QTerm.MissingProjectLanguage.TargetLanguageChosen";
                MessageBox.Show(
                    RentaZoResourceManager.Instance.GetString(messageKey),
                    AppDefines.AppName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return new TBLangsMismatchConfirmResult(false, false);
            }

            // AddMissingLanguages is read inside the using block, before the form and its checkbox
            // are disposed.
            using (TBLangsMismatchConfirmForm form = new TBLangsMismatchConfirmForm(tbCanAlreadyBeAdded, lazyMatchedLangs, notMatchedLangs, allLanguageMode, alreadyAddedForSomeLanguages, qTermTB))
            {
                bool confirmed = (form.ShowDialog() == DialogResult.OK);
                return new TBLangsMismatchConfirmResult(confirmed, form.AddMissingLanguages);
            }
        }

        /// <summary>
        /// Asks the user to confirm adding languages to all term bases after project start
        /// </summary>
        /// <param name="lazyMatch">TB matching collated but not identically languages in the project</param>
        /// <param name="missingLangsOfTBs">All TBs in the project and their missing languages</param>
        /// <returns>If db wants this TB to be added, and what to do with the missing languages.</returns>
        public static TBLangsMismatchConfirmResult ConfirmAddLanguagesToProject(
            bool lazyMatch, 
            List<Tuple<TBGlobalInfo, List<string>>> missingLangsOfTBs
        ) {
            // With nothing to report, no dialog is shown. The call counts as confirmed, and no
            // languages are added.
            if (!lazyMatch && !missingLangsOfTBs.Any())
            {
                return new TBLangsMismatchConfirmResult(true, false);
            }

            using (TBLangsMismatchConfirmForm form = new TBLangsMismatchConfirmForm(
                lazyMatch,
                missingLangsOfTBs))
            {
                bool confirmed = (form.ShowDialog() == DialogResult.OK);
                return new TBLangsMismatchConfirmResult(confirmed, form.AddMissingLanguages);
            }
        }

        /// <summary>
        /// If the user wants missing languages to be added to TBs.
        /// </summary>
        public bool AddMissingLanguages
        {
            get
            {
                return this.cbAddMissingLanguages.Checked;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only Cancel has a DialogResult set in the designer, so OK closes the modal form
            // through this assignment.
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void cbAddMissingLanguages_CheckedChanged(object sender, EventArgs e)
        {
            updateEnabledStates();
        }

        /// <summary>
        /// Called from the constructors and on every checkbox change. Setting Checked to true here
        /// raises CheckedChanged and re-enters this method once. The second pass finds the box
        /// already checked, so it does not recurse again.
        /// </summary>
        private void updateEnabledStates()
        {
            if (mustAddLanguages)
            {
                cbAddMissingLanguages.Checked = true;
                cbAddMissingLanguages.Enabled = false;
            }
            // OK is disabled only when the term base cannot be added as it is and adding the
            // missing languages is not chosen.
            btnOK.Enabled = this.tbCanAlreadyBeAdded || this.cbAddMissingLanguages.Checked;
        }
    }
}
