/*
 * Collects pre-translation and statistics settings for a server project, applied either to all
 * documents or only to the selected documents and divisions. Callers hand in option objects
 * through OptionsForPreTranslation and OptionsForStatistics. Each setter copies the values into
 * the controls, and each getter first writes the control state back into the stored object and
 * then returns it, so reading after the dialog closes captures the user's choices.
 * ServerProjectDocument must be assigned before the pre-translation options, because loading them
 * reads the project's source language. SelectedDocOrDivisionGuids decides whether the
 * selected-documents scope is offered. The MT overrides supply the base class with language pairs,
 * a source character total and plugin data fetched through SPPreTranslateRemoteHelper, while event
 * handlers keep dependent controls enabled in step with the buttons they depend on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Activator.Common;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Activation;
using PreTranslateAcceptance = RentaZo.Common.PreTranslateAcceptance;
using RentaZo.Controls;
using RentaZo.Controls.WPF.CategorySelector;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs;
using RentaZo.Project.ServerProject;
using RentaZo.TranslationEnvironment.MT.GUI.MultiLanguageMTSelector;
using RentaZo.TranslationEnvironment.MT.GUI;
using RentaZo.TranslationEnvironment.MT.DTO;

using Bridarix.Utils;

// ReSharper disable once CheckNamespace
namespace RentaZo.Project
{
    /// <summary>
    /// This form contains controls to set up lookup and statistics before pre-translation of a server project
    /// or individual documents.
    /// </summary>
    public class SPPreTranslateForm
        : PreTranslateFormBase
    {
        /// <summary>
        /// Allow pretranslation of all server project documents or pretranslation of the selected documents only.
        /// </summary>
        public enum Scopes
        {
            /// <summary>
            /// Pretranslate all the documents in the current server project.
            /// </summary>
            AllDocuments,
            /// <summary>
            /// Pretranslate the selected documents only.
            /// </summary>
            SelectedDocuments,
        }

        #region Members
        /// <summary>
        /// The pretranslation options.
        /// </summary>
        private PreTranslateOptions pretransOptions;

        /// <summary>
        /// The statistics options.
        /// </summary>
        private StatisticsOptions statisticsOptions;

        /// <summary>
        /// The selected document or division GUIDs
        /// </summary>
        private Guid[] selectedDocOrDivisionGuids;
        #endregion



        #region Initialization
        /// <summary>
        /// Initialize a <see cref="SPPreTranslateForm"/> object.
        /// </summary>
        public SPPreTranslateForm()
        {
            // The localizer can only set texts once the controls exist, so it must run after
            // InitializeComponent.
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(
                System.Reflection.Assembly.GetExecutingAssembly(),
                this);
        }
        #endregion

        #region Obsolete

        /// <summary>
        /// Shows whether to create a project-split TM.
        /// </summary>
        public bool CreateProjectTM
        {
            get
            {
                // The value lives only in the check box; neither options object is written from
                // it.
                return cbCreateProjectTM.Checked;
            }
            private set
            {
                cbCreateProjectTM.Checked = value;
            }
        }

        /// <summary>
        /// Shows whether to calculate a statistics on the project-split project too.
        /// </summary>
        public bool PerformStatistics
        {
            get
            {
                // This is the same box whose state storeGuiInPretransOptions copies into
                // PreTranslateOptions.PerformStatistics.
                return cbPerformStatistics.Checked;
            }
            private set
            {
                cbPerformStatistics.Checked = value;
            }
        }
        #endregion 
        #region Property

        /// <summary>
        /// Control settings for document pretranslation.
        /// Server project variant.
        /// </summary>
        public PreTranslateOptions OptionsForPreTranslation
        {
            get
            {
                // The control state is written into the stored object before it is returned, so
                // each read reflects the current choices. The setter must run before the first
                // read, because storing writes into that field.
                this.storeGuiInPretransOptions();
                return this.pretransOptions;
            }
            set
            {
                this.pretransOptions = value;
                // Loading reads ServerProjectDocument, so that property has to be assigned before
                // this setter runs.
                this.initGuiFromPretransOptions();
            }
        }

        /// <summary>
        /// Control settings for statistics. Server project variant.
        /// </summary>
        public StatisticsOptions OptionsForStatistics
        {
            get
            {
                // Same pattern as the pre-translation options: controls are stored first, and the
                // setter must have run before the first read.
                this.storeGuiInStatisticsOptions();
                return this.statisticsOptions;
            }
            set
            {
                this.statisticsOptions = value;
                // The controls take the new values at once, and values from a previous call are
                // overwritten.
                this.initGuiFromStatisticsOptions();
            }
        }

        /// <summary>
        /// Tells whether only the selected documents or every document should be processed.
        /// </summary>
        public Scopes Scope
        {
            get
            {
                // Only the selected-documents button decides the scope. When it is unchecked, the
                // result is AllDocuments even if rbAllDocuments is unchecked too.
                if (this.rbSelectedDocs.Checked)
                {
                    return Scopes.SelectedDocuments;
                }

                return Scopes.AllDocuments;
            }
        }


        /// <summary>
        /// Gets or sets the selected document guids.
        /// </summary>
        /// <value>
        /// The selected document guids.
        /// </value>
        public Guid[] SelectedDocOrDivisionGuids
        {
            get => this.selectedDocOrDivisionGuids;
            set
            {
                this.selectedDocOrDivisionGuids = value;
                // A null or empty array forces the all-documents scope and disables the
                // selected-documents choice.
                disableSelectedDocumentsIfNecessary();
            }
        }

        /// <summary>
        /// Gets or sets the server project document.
        /// </summary>
        /// <value>
        /// The server project document.
        /// </value>
        public ServerProjectDocument ServerProjectDocument { get; set; }
        #endregion

        #region GUI Handling

        /// <summary>
        /// Initialize the GUI controls according to the pretranslation / export options.
        /// </summary>
        private void initGuiFromPretransOptions()
        {
            // One radio button is picked per acceptance value. A value outside these four leaves
            // whichever button was already checked, which is exact match with context by designer
            // default.
            if (this.pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch)
            {
                this.rbExactMatch.Checked = true;
            }
            else if (this.pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch)
            {
                this.rbGoodMatch.Checked = true;
            }
            else if (this.pretransOptions.Acceptance == PreTranslateAcceptance.AnyMatch)
            {
                this.rbAnyMatch.Checked = true;
            }
            else if (this.pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext)
            {
                // Context matching is shown only when ActivationHandler.GetAuthCode(109) returns
                // 1. Otherwise plain exact match is checked, so the next store writes ExactMatch
                // instead of ExactMatchWithContext.
                if (ActivationHandler.GetAuthCode(109) != 1)
                {
                    this.rbExactMatch.Checked = true;
                }
                else
                {
                    this.rbExactMatchWithContext.Checked = true;
                }
            }

            // The check state is set even if the box is already disabled; storing later combines
            // it with Enabled.
            this.cbUseMT.Checked = this.pretransOptions.UseMT;
            this.cbOnlyUnambiguousMatches.Checked = this.pretransOptions.OnlyUnambiguousMatches;

            // Each confirm/lock button gets its own comparison, so only the matching one is set
            // true. If the value matches none of the four, all of them end up unchecked.
            this.rbNoStatusChange.Checked = (this.pretransOptions.ConfirmLockPretranslated == StateToConfirmAndLock.Noting);
            this.rbChangeContext.Checked =
                (this.pretransOptions.ConfirmLockPretranslated == StateToConfirmAndLock.Context);
            this.rbChangeExact.Checked = (this.pretransOptions.ConfirmLockPretranslated == StateToConfirmAndLock.Exact);
            this.rbChangeIceSpiceContext.Checked =
                (this.pretransOptions.ConfirmLockPretranslated == StateToConfirmAndLock.ExactWithIceSpice);

            this.cbChangeOnlyUnambiguous.Checked = this.pretransOptions.ConfirmLockUnambiguousMatchesOnly;

            // Enabled is reset first so a disabled state from an earlier load does not linger. The
            // local-copy test below and OnStatusSelectionChanged can disable the box again.
            this.cbStatusLocked.Enabled = true;
            this.cbStatusLocked.Checked = this.pretransOptions.LockPretranslated;

            // In a local copy of a server project without admin rights on that server project,
            // locking is forced off and cannot be chosen, whatever LockPretranslated says.
            if (RentaZoApp.Instance.CurrentProject != null &&
                RentaZoApp.Instance.CurrentProject.IsLocalCopyProject &&
                !RentaZoApp.Instance.CurrentProject.ProjectInfo.ServerProjectConnectInfo.HasAdminRightOnServerProject)
            {
                this.cbStatusLocked.Checked = false;
                this.cbStatusLocked.Enabled = false;
            }

            // ExpectedFinalTranslationState.Nothing matches none of these four comparisons, so a
            // stored Nothing leaves all four final-state buttons unchecked.
            this.rbStatusPretrans.Checked = (this.pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.TechnicalNotFinalState);
            this.rbStatusConfirmed.Checked = (this.pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.Confirmed);
            this.rbStatusProofread.Checked = (this.pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.ProofRead);
            this.rbStatusRev1Confirmed.Checked = (this.pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.Confirmed1);

            this.cbMinorVersionBefore.Checked = this.pretransOptions.CreateSnapShotBeforePretranslate;
            this.cbMinorVersionAfter.Checked = this.pretransOptions.CreateSnapShotAfterPretranslate;

            // Setting Checked to its current value raises no CheckedChanged event, so the note
            // boxes are synced here directly rather than through the handlers.
            this.txtNoteBefore.Enabled = this.cbMinorVersionBefore.Checked;
            this.txtNoteAfter.Enabled = this.cbMinorVersionAfter.Checked;

            this.cbPerformStatistics.Checked = pretransOptions.PerformStatistics;

            // The handler is called directly, with a null argument it never reads, to bring the
            // status controls' enabled states in line with the buttons just set.
            OnStatusSelectionChanged(this, null);

            handleMTSelectorCombos();

            // This dereferences ServerProjectDocument, so it throws NullReferenceException if the
            // document has not been assigned before the options.
            multiLanguageMTSelectorControl.SetSourceLanguageCode(ServerProjectDocument.SourceLangCode);
        }

        /// <summary>
        /// Initialize the GUI controls according to the statistics options.
        /// </summary>
        private void initGuiFromStatisticsOptions()
        {
            // Each statistics flag maps one-to-one onto a check box. storeGuiInStatisticsOptions
            // reads the same boxes back.
            this.cbProjectTMsAndCorpora.Checked = this.statisticsOptions.Analysis;
            this.cbHomogenity.Checked = this.statisticsOptions.Homogeneity;
            this.cbTMCorpusDetails.Checked = this.statisticsOptions.AnalysisBySource;
            this.cbIncludeLockedRows.Checked = this.statisticsOptions.IncludeLockedRows;
            this.cbIncludeSpaces.Checked = this.statisticsOptions.IncludeWhitespaceCharCounts;
            this.cbShowWeightedCounts.Checked = this.statisticsOptions.ShowWeightedCounts;
            // Disable cross-file repetitions
            this.cbDisableCrossFileRepetition.Checked = this.statisticsOptions.DisableCrossFileRepetition;

            // Repetitions take precedence over 100
            this.cbRepetitionPreferenceOver100.Checked = this.statisticsOptions.RepetitionPreferenceOver100;

            // Only 2 selects rbTrados; 1 and any other value select rbRentaZo. The store side
            // writes only 1 or 2.
            if (this.statisticsOptions.WordCountMode == 2)
            {
                this.rbTrados.Checked = true;
            }
            else
            {
                this.rbRentaZo.Checked = true;
            }

            // F2 always shows two decimals, so 0.5 becomes "0.50". Both ToString and
            // double.TryParse use the current culture, so the text round-trips.
            this.tbTagCharWeight.Text = this.statisticsOptions.TagCharWeight.ToString("F2");
            this.tbTagWordWeight.Text = this.statisticsOptions.TagWordWeight.ToString("F2");
        }

        /// <summary>
        /// Store the GUI controls' setting for pretranslation in <see cref="PreTranslateOptions"/> object.
        /// </summary>
        private void storeGuiInPretransOptions()
        {
            // The acceptance buttons are tested in turn; they share groupBoxMode, so at most one
            // is checked. If none is checked, Acceptance keeps its earlier value.
            if (this.rbExactMatch.Checked)
            {
                this.pretransOptions.Acceptance = PreTranslateAcceptance.ExactMatch;
            }

            if (this.rbGoodMatch.Checked)
            {
                this.pretransOptions.Acceptance = PreTranslateAcceptance.GoodMatch;
            }

            if (this.rbAnyMatch.Checked)
            {
                this.pretransOptions.Acceptance = PreTranslateAcceptance.AnyMatch;
            }

            if (this.rbExactMatchWithContext.Checked)
            {
                this.pretransOptions.Acceptance = PreTranslateAcceptance.ExactMatchWithContext;
            }
            
            // MT is stored as on only when the box is both checked and enabled. A checked but
            // disabled box gives false.
            this.pretransOptions.UseMT = this.cbUseMT.Checked && cbUseMT.Enabled;

            // Unambiguous-only lookup applies only to the two exact-match modes, so with GoodMatch
            // or AnyMatch it is stored false even while the box stays checked. The test reads the
            // Acceptance just stored, so it must follow the acceptance block.
            this.pretransOptions.OnlyUnambiguousMatches = 
                this.cbOnlyUnambiguousMatches.Checked && 
                (this.pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch || 
                    this.pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext);

            if (this.rbNoStatusChange.Checked)
            {
                this.pretransOptions.ConfirmLockPretranslated = StateToConfirmAndLock.Noting;
                this.pretransOptions.FinalTranslationState = ExpectedFinalTranslationState.Nothing;
            }

            if (this.rbChangeContext.Checked)
            {
                this.pretransOptions.ConfirmLockPretranslated = StateToConfirmAndLock.Context;
            }

            if (this.rbChangeExact.Checked)
            {
                this.pretransOptions.ConfirmLockPretranslated = StateToConfirmAndLock.Exact;
            }

            if (this.rbChangeIceSpiceContext.Checked)
            {
                this.pretransOptions.ConfirmLockPretranslated = StateToConfirmAndLock.ExactWithIceSpice;
            }

            this.pretransOptions.ConfirmLockUnambiguousMatchesOnly = this.cbChangeOnlyUnambiguous.Checked;

            // The value is taken straight from the box, which initGuiFromPretransOptions unchecks
            // for local copies without admin rights.
            this.pretransOptions.LockPretranslated = this.cbStatusLocked.Checked;

            if (this.rbStatusPretrans.Checked)
            {
                this.pretransOptions.FinalTranslationState = ExpectedFinalTranslationState.TechnicalNotFinalState;
            }

            if (this.rbStatusConfirmed.Checked)
            {
                this.pretransOptions.FinalTranslationState = ExpectedFinalTranslationState.Confirmed;
            }

            if (this.rbStatusProofread.Checked)
            {
                this.pretransOptions.FinalTranslationState = ExpectedFinalTranslationState.ProofRead;
            }

            if (this.rbStatusRev1Confirmed.Checked)
            {
                this.pretransOptions.FinalTranslationState = ExpectedFinalTranslationState.Confirmed1;
            }

            // This reset is needed after the final-state block. The final-state buttons keep their
            // check while disabled, and rbStatusConfirmed is checked by default, so without it a
            // no-change choice would still carry Confirmed.
            if (this.rbNoStatusChange.Checked)
            {
                this.pretransOptions.FinalTranslationState = ExpectedFinalTranslationState.Nothing;
            }

            this.pretransOptions.CreateSnapShotBeforePretranslate = this.cbMinorVersionBefore.Checked;
            // The note text is stored even when its snapshot box is off and the text box is
            // disabled.
            this.pretransOptions.NoteToSnapShotBeforePretranslate = this.txtNoteBefore.Text;

            this.pretransOptions.CreateSnapShotAfterPretranslate = this.cbMinorVersionAfter.Checked;
            this.pretransOptions.NoteToSnapShotAfterPretranslate = this.txtNoteAfter.Text;

            this.pretransOptions.PerformStatistics = this.cbPerformStatistics.Checked;

            //Selected plugins
            if (canUseSelectedMTPlugins)
            {
                // Plugins are copied only while the selector is in use, as set by
                // showPluginSelectorControls; otherwise SelectedMTPlugins keeps its previous
                // value.
                this.pretransOptions.SelectedMTPlugins = multiLanguageMTSelectorControl.SelectedMTPlugins();
            }
        }

        /// <summary>
        /// Store the GUI controls' setting for statistics in <see cref="StatisticsOptions"/> object.
        /// </summary>
        private void storeGuiInStatisticsOptions()
        {
            // Each flag is copied straight from its check box, mirroring
            // initGuiFromStatisticsOptions.
            this.statisticsOptions.Analysis = this.cbProjectTMsAndCorpora.Checked;
            this.statisticsOptions.Homogeneity = this.cbHomogenity.Checked;
            this.statisticsOptions.AnalysisBySource = this.cbTMCorpusDetails.Checked;
            this.statisticsOptions.IncludeLockedRows = this.cbIncludeLockedRows.Checked;
            this.statisticsOptions.IncludeWhitespaceCharCounts = this.cbIncludeSpaces.Checked;
            this.statisticsOptions.ShowWeightedCounts = this.cbShowWeightedCounts.Checked;

            // Cross-file repetitions
            this.statisticsOptions.DisableCrossFileRepetition = this.cbDisableCrossFileRepetition.Checked;

            // Repetitions take precedence over 100% matches
            this.statisticsOptions.RepetitionPreferenceOver100 = this.cbRepetitionPreferenceOver100.Checked;

            // Only 1 or 2 is ever written. If neither word-count button is checked, WordCountMode
            // keeps its previous value.
            if (this.rbRentaZo.Checked)
            {
                this.statisticsOptions.WordCountMode = 1;
            }
            else if (this.rbTrados.Checked)
            {
                this.statisticsOptions.WordCountMode = 2;
            }

            // Unparsable text such as "abc" or an empty box leaves the previous weight unchanged
            // instead of throwing. Under a culture that uses a comma as decimal separator, "0,50"
            // reads as 0.5.
            if (double.TryParse(this.tbTagCharWeight.Text, out double tagCharWeight))
            {
                this.statisticsOptions.TagCharWeight = tagCharWeight;
            }

            if (double.TryParse(this.tbTagWordWeight.Text, out double tagWordWeight))
            {
                this.statisticsOptions.TagWordWeight = tagWordWeight;
            }
        }

        /// <summary>
        /// Handles the state of the <see cref="MultiLanguageMTSelector"/> control when <see cref="cbUseMT"/> checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void cbUseMT_CheckedChanged(object sender, EventArgs e)
        {
            // The selector follows the box. The MT report is requested only when MT is switched
            // on, not when it is switched off.
            multiLanguageMTSelectorControl.Enabled = cbUseMT.Checked;
            if (cbUseMT.Checked)
            {
                calculateMTReportIfNeeded();
            }

            // This changes only Enabled; the panel's visibility is set separately by
            // showPluginSelectorControls and hidePluginSelectorControls.
            plMTAnal.Enabled = cbUseMT.Checked;
        }

        /// <summary>
        /// Handles the state of the <see cref="MultiLanguageMTSelector"/> control when <see cref="rbSelectedDocs"/> checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void rbSelectedDocs_CheckedChanged(object sender, EventArgs e)
        {
            // Scope feeds parseLangCodePairsAccordingToScope and processCurrentScope, so the MT
            // combos are refreshed. The event fires on both check and uncheck, which covers a
            // switch in either direction even though rbAllDocuments has no handler.
            handleMTSelectorCombos();

            if (cbUseMT.Checked)
            {
                calculateMTReportIfNeeded();
            }
        }

        /// <summary>
        /// Handles the LinkClicked event of the llConfigMT control. Switch to mt settings page.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void llConfigMT_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Abort is distinct from the OK and Cancel results set by the buttons. The settings
            // page is selected on the document control before the dialog closes.
            DialogResult = DialogResult.Abort;
            ServerProjectDocument.DocumentControl.SelectCategory(MainCatSelectorCategories.Settings);
            ServerProjectDocument.DocumentControl.SelectSettingsSubCategory("MTSettings");

            Close();
        }

        /// <summary>
        /// Processes the control states depending on the selection above.
        /// </summary>
        private void SetLookupEnabledStates()
        {
            // This is the same rule as updateControlStates and the store test: unambiguous-only
            // applies just to the two exact modes.
            cbOnlyUnambiguousMatches.Enabled = rbExactMatch.Checked || rbExactMatchWithContext.Checked;
        }

        /// <summary>
        /// Handles the cbMinorVersionAfter_CheckedChanged event of the control.
        /// </summary>
        /// <param name="sender">The <see cref="object" /> instance containing the event data.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void cbMinorVersionAfter_CheckedChanged(object sender, EventArgs e)
        {
            this.txtNoteAfter.Enabled = this.cbMinorVersionAfter.Checked;
        }

        /// <summary>
        /// Handles the cbMinorVersionBefore_CheckedChanged event of the control.
        /// </summary>
        /// <param name="sender">The <see cref="object" /> instance containing the event data.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void cbMinorVersionBefore_CheckedChanged(object sender, EventArgs e)
        {
            this.txtNoteBefore.Enabled = this.cbMinorVersionBefore.Checked;
        }

        /// <summary>
        /// Handles the cbOnlyUnambiguousMatches_CheckedChanged event of the control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void cbOnlyUnambiguousMatches_CheckedChanged(object sender, EventArgs e)
        {
            SetLookupEnabledStates();
        }

        /// <summary>
        /// Handles the cbPerformStatistics_CheckedChanged event of the control.
        /// </summary>
        /// <param name="sender">The <see cref="object" /> instance containing the event data.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void cbPerformStatistics_CheckedChanged(object sender, EventArgs e)
        {
            // The chained assignment gives all three group boxes the same value. The check box
            // itself stays enabled so statistics can be turned back on.
            this.gbAnalysis.Enabled =
                this.gbTagMashup.Enabled =
                    this.gbWordCounts.Enabled = this.cbPerformStatistics.Checked;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the controls concerned with confirmation and locking.
        /// </summary>
        /// <param name="sender">The <see cref="object" /> instance containing the event data.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnStatusSelectionChanged(object sender, EventArgs e)
        {
            // While no status change is chosen, every dependent control is disabled but keeps its
            // check state, which is why storing resets FinalTranslationState afterwards.
            // rbChangeIceSpiceContext has no handler of its own, but checking it unchecks one of
            // the three wired buttons, whose event runs this method.
            this.cbChangeOnlyUnambiguous.Enabled = !this.rbNoStatusChange.Checked;
            this.rbStatusConfirmed.Enabled = !this.rbNoStatusChange.Checked;
            this.rbStatusPretrans.Enabled = !this.rbNoStatusChange.Checked;
            this.rbStatusProofread.Enabled = !this.rbNoStatusChange.Checked;
            this.rbStatusRev1Confirmed.Enabled = !this.rbNoStatusChange.Checked;
            // The lock box needs both a status change and, in a local copy, admin rights on the
            // server project. This is the same condition as in initGuiFromPretransOptions.
            this.cbStatusLocked.Enabled = !this.rbNoStatusChange.Checked &&
                !(RentaZoApp.Instance.CurrentProject != null &&
                  RentaZoApp.Instance.CurrentProject.IsLocalCopyProject &&
                  !RentaZoApp.Instance.CurrentProject.ProjectInfo.ServerProjectConnectInfo.HasAdminRightOnServerProject);
        }

        /// <summary>
        /// Handles the CheckedChanged event of the rbExactMatch control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void rbExactMatch_CheckedChanged(object sender, EventArgs e)
        {
            // Only the two exact buttons are wired. Moving from one of them to good or any match
            // unchecks it and fires its event, and switching between good and any match does not
            // change the result.
            updateControlStates();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the rbExactMatchWithContext control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void rbExactMatchWithContext_CheckedChanged(object sender, EventArgs e)
        {
            updateControlStates();
        }

        /// <summary>
        /// Updates the control states.
        /// </summary>
        private void updateControlStates()
        {
            this.cbOnlyUnambiguousMatches.Enabled = this.rbExactMatch.Checked ||
                                                    this.rbExactMatchWithContext.Checked;
        }
        #endregion

        #region Help

        /// <summary>
        /// Handles the HelpRequested event of the <see cref="SPPreTranslateForm"/>.
        /// </summary>
        /// <param name="sender">The <see cref="SPPreTranslateForm"/>.</param>
        /// <param name="hlpevent">The <see cref="HelpEventArgs"/>.</param>
        private void SPPreTranslateForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The help topic is fixed for this dialog.
            HelpHelper.ShowHelp("Pre-translate-and-statistics.html");
        }
        #endregion
        #region Override HelperBase

        /// <summary>
        /// Gets the multi language MT selector.
        /// </summary>
        /// <value>
        /// The multi language MT selector.
        /// </value>
        protected override MultiLanguageMTSelector multiLanguageMTSelector =>
            this.multiLanguageMTSelectorControl;

        /// <summary>
        /// Hides the plugin selector controls.
        /// </summary>
        protected override void hidePluginSelectorControls()
        {
            // canUseSelectedMTPlugins controls whether storing copies the selected plugins. The
            // configure link sits at the same location as plMTAnal and takes its place.
            canUseSelectedMTPlugins = false;
            this.multiLanguageMTSelectorControl.Visible = false;
            this.plMTAnal.Visible = false;
            llConfigMT.Visible = true;
        }

        /// <summary>
        /// Shows the plugin selector controls.
        /// </summary>
        protected override void showPluginSelectorControls()
        {
            // This is the reverse of hidePluginSelectorControls: plugin choices are stored again
            // and the link is hidden.
            canUseSelectedMTPlugins = true;
            multiLanguageMTSelectorControl.Visible = true;
            plMTAnal.Visible = true;
            llConfigMT.Visible = false;
        }

        /// <summary>
        /// Parses the lang code pairs according to scope.
        /// </summary>
        /// <returns></returns>
        protected override LangCodePair[] parseLangCodePairsAccordingToScope()
        {
            // Produces one pair per target language, each with the project's source language;
            // source S with targets A and B gives S→A and S→B.
            var res = new List<LangCodePair>();
            var targetLangCodes = new List<string>();

            // Scope has only two values, so exactly one of these two branches runs.
            if (Scope == Scopes.AllDocuments)
            {
                targetLangCodes = ServerProjectDocument.TargetLangCodes;
            }

            if (Scope == Scopes.SelectedDocuments)
            {
                targetLangCodes = getTargetLangCodesForCurrentScope();
            }

            foreach (var tlCode in targetLangCodes)
            {
                // The source language is always the project's, regardless of scope.
                res.Add(new LangCodePair(ServerProjectDocument.SourceLangCode, tlCode));
            }

            return res.ToArray();
        }

        /// <summary>
        /// Handles the current scope info for MT and statistics purposes.
        /// </summary>
        /// <returns></returns>
        protected override IMTDocumentInfo processCurrentScope()
        {
            // Totals source characters and collects distinct target languages. A document counts
            // whole when the scope is all documents or its own GUID is selected; otherwise only
            // its selected divisions count. For example, a selected division of X with 300 chars
            // plus a selected whole document Y with 1000 chars gives the targets of X and Y and
            // 1300 chars.
            var targetLangCodes = new List<string>();
            int totalSourceChars = 0;
            foreach (ServerProjectTranslationDocInfo2 doc in ServerProjectDocument.ServerProjectDetailedInfo.Documents)
            {
                // Only divisions
                if (Scope == Scopes.SelectedDocuments && 
                    selectedDocOrDivisionGuids.All(g => !g.Equals(doc.DocumentGuid)))
                {

                    // A document that is not itself selected and has no divisions contributes
                    // nothing.
                    if (doc.Divisions != null && doc.Divisions.Length > 0)
                    {
                        foreach (DocDivisionInfo2 div in doc.Divisions)
                        {
                            if (selectedDocOrDivisionGuids.Contains(div.DivisionGuid))
                            {
                                // Documents sharing a target language add it only once.
                                if (!targetLangCodes.Contains(doc.TargetLangCode))
                                {
                                    targetLangCodes.Add(doc.TargetLangCode);
                                }

                                // Division totals come from SegmentStatistics, while
                                // whole-document totals come from ProgressInfo.
                                totalSourceChars += div.SegmentStatistics.CharsAll;
                            }
                        }
                    }
                }
                else
                {
                    if (!targetLangCodes.Contains(doc.TargetLangCode))
                    {
                        targetLangCodes.Add(doc.TargetLangCode);
                    }

                    // The whole document's character count is added even if some of its divisions
                    // are also in the selection.
                    totalSourceChars += doc.ProgressInfo.CharsAll;
                }
            }

            return new MTDocumentInfo(targetLangCodes, totalSourceChars);
        }

        /// <summary>
        /// Gets the name of the pre translation plugin.
        /// </summary>
        /// <param name="languagePair">The language pair.</param>
        /// <returns></returns>
        protected override string getPreTranslationPluginName(LanguagePair languagePair)
        {
            // Each of these three lookups builds its own helper for the pair and the server
            // project.
            var helper = new SPPreTranslateRemoteHelper(languagePair, ServerProjectDocument);
            return helper.GetPreTranslationPluginName();
        }

        /// <summary>
        /// Gets the every pre translation plugin data.
        /// </summary>
        /// <param name="languagePair">The language pair.</param>
        /// <returns></returns>
        protected override SimplePluginData[] getEveryMTPluginData(LanguagePair languagePair)
        {
            var helper = new SPPreTranslateRemoteHelper(languagePair, ServerProjectDocument);
            return helper.GetEveryMTPluginData();
        }

        /// <summary>
        /// Gets the name of the pre translation plugin.
        /// </summary>
        /// <param name="languagePair">The language pair.</param>
        /// <returns></returns>
        protected override string getPreTranslationPluginId(LanguagePair languagePair)
        {
            var helper = new SPPreTranslateRemoteHelper(languagePair, ServerProjectDocument);
            // Only the first plugin id is used. A null result from the helper, or an empty list,
            // yields null through ?. and FirstOrDefault.
            return helper.GetPreTranslationPluginIds()?.FirstOrDefault();
        }

        /// <summary>
        /// Applies the MT analysis result and update the corresponding stuffs.
        /// </summary>
        /// <param name="result">The MT analysis result.</param>
        protected override void applyMTAnalysisResult(MTReportResult result)
        {
            // The character count fills the {0} placeholder of the localized format string.
            lbMTMaxWords.Text = string.Format(
                RentaZoResourceManager.Instance.GetString("Project.PreTranslateAndStatisticsForm.MTAnal"),
                result.NumberOfCharacters);
        }

        /// <summary>
        /// Offers the machine translation option only where the server supports it (written from the older
        /// SPPretranslateController's call): off, it is unchecked and disabled.
        /// </summary>
        public void EnableMashineTranslationOption(bool enable)
        {
            // Disabling also unchecks the box, so storing reports UseMT false. Enabling leaves the
            // check state as it was.
            cbUseMT.Enabled = enable;
            if (!enable)
            {
                cbUseMT.Checked = false;
            }
        }

        /// <summary>
        /// Handles the state of the MT controls.
        /// </summary>
        protected override void handleMTControls()
        {
            // With no MT services, MT is disabled and unchecked and the plugin selector is
            // replaced by the configure link.
            var mtSelectionAllowed = areThereMTServices;

            cbUseMT.Enabled = mtSelectionAllowed;

            if (!cbUseMT.Enabled)
            {
                // Unchecking raises cbUseMT_CheckedChanged, which also disables the selector and
                // plMTAnal.
                cbUseMT.Checked = false;
            }

            // The selector is usable only when MT is both enabled and checked.
            multiLanguageMTSelectorControl.Enabled = cbUseMT.Enabled && cbUseMT.Checked;

            if (areThereMTServices)
            {
                showPluginSelectorControls();
            }
            else
            {
                hidePluginSelectorControls();
            }
        }

        /// <summary>
        /// Handles the state of the <see cref="rbAllDocuments"/> and <see cref="rbSelectedDocs"/>.
        /// </summary>
        private void disableSelectedDocumentsIfNecessary()
        {
            // No selection means only the all-documents scope makes sense.
            if (this.selectedDocOrDivisionGuids == null || this.selectedDocOrDivisionGuids.Length == 0)
            {
                this.rbAllDocuments.Checked = true;
                this.rbSelectedDocs.Enabled = false;
            }
            else
            {
                // Unchecking rbAllDocuments does not check rbSelectedDocs. If it was
                // rbAllDocuments that was checked, no button remains checked and Scope still
                // returns AllDocuments.
                this.rbAllDocuments.Checked = false;
                this.rbSelectedDocs.Enabled = true;
            }
        }
        #endregion

        #region Designer

        /// <summary>
        /// Owns the two tooltips created in InitializeComponent, and Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.GroupBox groupBoxMode;
        private System.Windows.Forms.RadioButton rbExactMatchWithContext;
        private System.Windows.Forms.RadioButton rbExactMatch;
        private System.Windows.Forms.GroupBox groupBoxScope;
        private System.Windows.Forms.RadioButton rbSelectedDocs;
        private System.Windows.Forms.RadioButton rbAllDocuments;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpScopeLookup;
        private System.Windows.Forms.TabPage tpConfirmLock;
        private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox cbStatusLocked;
        private System.Windows.Forms.RadioButton rbStatusProofread;
        private System.Windows.Forms.RadioButton rbStatusConfirmed;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox cbChangeOnlyUnambiguous;
        private System.Windows.Forms.RadioButton rbChangeExact;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbNoStatusChange;
        private System.Windows.Forms.RadioButton rbChangeContext;
        private System.Windows.Forms.TabPage tpVersioning;
        private System.Windows.Forms.TextBox txtNoteAfter;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox cbMinorVersionAfter;
        private System.Windows.Forms.TextBox txtNoteBefore;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cbMinorVersionBefore;
        private System.Windows.Forms.Panel pnlStatusOptions;
        private System.Windows.Forms.RadioButton rbStatusPretrans;
        private System.Windows.Forms.RadioButton rbChangeIceSpiceContext;
        private System.Windows.Forms.RadioButton rbStatusRev1Confirmed;
        private System.Windows.Forms.TabPage tpStatistics;
        private System.Windows.Forms.GroupBox gbWordCounts;
        private System.Windows.Forms.RadioButton rbTrados;
        private System.Windows.Forms.RadioButton rbRentaZo;
        private System.Windows.Forms.GroupBox gbTagMashup;
        private System.Windows.Forms.TextBox tbTagCharWeight;
        private System.Windows.Forms.Label lblCharacters;
        private System.Windows.Forms.Label lblTagWeight;
        private System.Windows.Forms.TextBox tbTagWordWeight;
        private System.Windows.Forms.Label lblWord;
        private System.Windows.Forms.GroupBox gbAnalysis;
        private System.Windows.Forms.CheckBox cbCreateProjectTM;
        private System.Windows.Forms.CheckBox cbIncludeSpaces;
        private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine2;
        private System.Windows.Forms.CheckBox cbIncludeLockedRows;
        private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine3;
        private System.Windows.Forms.CheckBox cbTMCorpusDetails;
        private System.Windows.Forms.CheckBox cbHomogenity;
        private System.Windows.Forms.CheckBox cbProjectTMsAndCorpora;
        private System.Windows.Forms.CheckBox cbPerformStatistics;
        private System.Windows.Forms.CheckBox cbDisableCrossFileRepetition;
        private System.Windows.Forms.CheckBox cbRepetitionPreferenceOver100;
        private System.Windows.Forms.CheckBox cbShowWeightedCounts;
        private System.Windows.Forms.ToolTip ttMTInfo;
        /// <summary>
        /// The only public control field, so code outside the form can reach the MT check box
        /// directly.
        /// </summary>
        public System.Windows.Forms.CheckBox cbUseMT;
        private System.Windows.Forms.CheckBox cbOnlyUnambiguousMatches;
        private System.Windows.Forms.RadioButton rbAnyMatch;
        private System.Windows.Forms.RadioButton rbGoodMatch;
        /// <summary>
        /// Holds the MT character count label and the info icon, and sits at the same spot as
        /// llConfigMT.
        /// </summary>
        private System.Windows.Forms.Panel plMTAnal;
        private System.Windows.Forms.Label lbMTMaxWords;
        private System.Windows.Forms.ToolTip ttMTAnalInfo;
        private MultiLanguageMTSelector multiLanguageMTSelectorControl;
        private MTAnalysisInfoControl mtAnalysisInfoControl1;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llConfigMT;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only components, which holds the tooltips, is disposed here; base.Dispose disposes
            // the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, lays out and wires all controls while layout is suspended, then resumes it. Its
        /// defaults stay in force until options are assigned: selected-documents scope, exact match
        /// with context, no status change with translator-confirmed preselected, locking disabled
        /// and statistics on. Only some buttons are wired: rbSelectedDocs, the two exact-match
        /// buttons and three of the four confirm/lock buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.groupBoxMode = new System.Windows.Forms.GroupBox();
            this.llConfigMT = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.multiLanguageMTSelectorControl = new MultiLanguageMTSelector();
            this.plMTAnal = new System.Windows.Forms.Panel();
            this.mtAnalysisInfoControl1 = new MTAnalysisInfoControl();
            this.lbMTMaxWords = new System.Windows.Forms.Label();
            this.cbUseMT = new System.Windows.Forms.CheckBox();
            this.cbOnlyUnambiguousMatches = new System.Windows.Forms.CheckBox();
            this.rbExactMatchWithContext = new System.Windows.Forms.RadioButton();
            this.rbAnyMatch = new System.Windows.Forms.RadioButton();
            this.rbGoodMatch = new System.Windows.Forms.RadioButton();
            this.rbExactMatch = new System.Windows.Forms.RadioButton();
            this.groupBoxScope = new System.Windows.Forms.GroupBox();
            this.rbSelectedDocs = new System.Windows.Forms.RadioButton();
            this.rbAllDocuments = new System.Windows.Forms.RadioButton();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpScopeLookup = new System.Windows.Forms.TabPage();
            this.tpConfirmLock = new System.Windows.Forms.TabPage();
            this.rbChangeIceSpiceContext = new System.Windows.Forms.RadioButton();
            this.pnlStatusOptions = new System.Windows.Forms.Panel();
            this.rbStatusRev1Confirmed = new System.Windows.Forms.RadioButton();
            this.rbStatusPretrans = new System.Windows.Forms.RadioButton();
            this.rbStatusConfirmed = new System.Windows.Forms.RadioButton();
            this.rbStatusProofread = new System.Windows.Forms.RadioButton();
            this.horizontalLine1 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.label6 = new System.Windows.Forms.Label();
            this.cbStatusLocked = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbChangeOnlyUnambiguous = new System.Windows.Forms.CheckBox();
            this.rbChangeExact = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.rbNoStatusChange = new System.Windows.Forms.RadioButton();
            this.rbChangeContext = new System.Windows.Forms.RadioButton();
            this.tpVersioning = new System.Windows.Forms.TabPage();
            this.txtNoteAfter = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbMinorVersionAfter = new System.Windows.Forms.CheckBox();
            this.txtNoteBefore = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbMinorVersionBefore = new System.Windows.Forms.CheckBox();
            this.tpStatistics = new System.Windows.Forms.TabPage();
            this.gbWordCounts = new System.Windows.Forms.GroupBox();
            this.rbTrados = new System.Windows.Forms.RadioButton();
            this.rbRentaZo = new System.Windows.Forms.RadioButton();
            this.gbTagMashup = new System.Windows.Forms.GroupBox();
            this.tbTagCharWeight = new System.Windows.Forms.TextBox();
            this.lblCharacters = new System.Windows.Forms.Label();
            this.lblTagWeight = new System.Windows.Forms.Label();
            this.tbTagWordWeight = new System.Windows.Forms.TextBox();
            this.lblWord = new System.Windows.Forms.Label();
            this.gbAnalysis = new System.Windows.Forms.GroupBox();
            this.cbShowWeightedCounts = new System.Windows.Forms.CheckBox();
            this.cbDisableCrossFileRepetition = new System.Windows.Forms.CheckBox();
            this.cbRepetitionPreferenceOver100 = new System.Windows.Forms.CheckBox();
            this.cbCreateProjectTM = new System.Windows.Forms.CheckBox();
            this.cbIncludeSpaces = new System.Windows.Forms.CheckBox();
            this.horizontalLine2 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.cbIncludeLockedRows = new System.Windows.Forms.CheckBox();
            this.horizontalLine3 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.cbTMCorpusDetails = new System.Windows.Forms.CheckBox();
            this.cbHomogenity = new System.Windows.Forms.CheckBox();
            this.cbProjectTMsAndCorpora = new System.Windows.Forms.CheckBox();
            this.cbPerformStatistics = new System.Windows.Forms.CheckBox();
            this.ttMTInfo = new System.Windows.Forms.ToolTip(this.components);
            this.ttMTAnalInfo = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxMode.SuspendLayout();
            this.plMTAnal.SuspendLayout();
            this.groupBoxScope.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpScopeLookup.SuspendLayout();
            this.tpConfirmLock.SuspendLayout();
            this.pnlStatusOptions.SuspendLayout();
            this.tpVersioning.SuspendLayout();
            this.tpStatistics.SuspendLayout();
            this.gbWordCounts.SuspendLayout();
            this.gbTagMashup.SuspendLayout();
            this.gbAnalysis.SuspendLayout();
            this.SuspendLayout();
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.bCancel.Location = new System.Drawing.Point(395, 491);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(84, 22);
            this.bCancel.TabIndex = 2;
            this.bCancel.Text = "&Cancel";
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.ImeMode = System.Windows.Forms.ImeMode.On;
            this.bOK.Location = new System.Drawing.Point(307, 491);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(84, 22);
            this.bOK.TabIndex = 1;
            this.bOK.Text = "&OK";
            // 
            // groupBoxMode
            // 
            this.groupBoxMode.Controls.Add(this.llConfigMT);
            this.groupBoxMode.Controls.Add(this.multiLanguageMTSelectorControl);
            this.groupBoxMode.Controls.Add(this.plMTAnal);
            this.groupBoxMode.Controls.Add(this.cbUseMT);
            this.groupBoxMode.Controls.Add(this.cbOnlyUnambiguousMatches);
            this.groupBoxMode.Controls.Add(this.rbExactMatchWithContext);
            this.groupBoxMode.Controls.Add(this.rbAnyMatch);
            this.groupBoxMode.Controls.Add(this.rbGoodMatch);
            this.groupBoxMode.Controls.Add(this.rbExactMatch);
            this.groupBoxMode.Location = new System.Drawing.Point(4, 72);
            this.groupBoxMode.Name = "groupBoxMode";
            this.groupBoxMode.Size = new System.Drawing.Size(456, 370);
            this.groupBoxMode.TabIndex = 1;
            this.groupBoxMode.TabStop = false;
            this.groupBoxMode.Text = "Lookup";
            // 
            // llConfigMT
            // 
            this.llConfigMT.ActiveLinkColor = System.Drawing.Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (0)))),
                ((int) (((byte) (192)))));
            this.llConfigMT.AutoSize = true;
            this.llConfigMT.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llConfigMT.ForeColor = System.Drawing.Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (0)))),
                ((int) (((byte) (192)))));
            this.llConfigMT.LinkArea = new System.Windows.Forms.LinkArea(0, 24);
            this.llConfigMT.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llConfigMT.LinkColor = System.Drawing.Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (0)))),
                ((int) (((byte) (192)))));
            this.llConfigMT.Location = new System.Drawing.Point(24, 154);
            this.llConfigMT.Name = "llConfigMT";
            this.llConfigMT.Size = new System.Drawing.Size(136, 18);
            this.llConfigMT.TabIndex = 16;
            this.llConfigMT.TabStop = true;
            this.llConfigMT.Text = "Configure MT plugins...";
            this.llConfigMT.UseCompatibleTextRendering = true;
            this.llConfigMT.Visible = false;
            this.llConfigMT.VisitedLinkColor = System.Drawing.Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (0)))),
                ((int) (((byte) (192)))));
            this.llConfigMT.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llConfigMT_LinkClicked);
            // 
            // multiLanguageMTSelectorControl
            // 
            this.multiLanguageMTSelectorControl.Location = new System.Drawing.Point(24, 176);
            this.multiLanguageMTSelectorControl.MaximumSize = new System.Drawing.Size(416, 181);
            this.multiLanguageMTSelectorControl.MinimumSize = new System.Drawing.Size(416, 181);
            this.multiLanguageMTSelectorControl.Name = "multiLanguageMTSelectorControl";
            this.multiLanguageMTSelectorControl.Size = new System.Drawing.Size(416, 181);
            this.multiLanguageMTSelectorControl.TabIndex = 12;
            // 
            // plMTAnal
            // 
            this.plMTAnal.Controls.Add(this.mtAnalysisInfoControl1);
            this.plMTAnal.Controls.Add(this.lbMTMaxWords);
            this.plMTAnal.Location = new System.Drawing.Point(24, 154);
            this.plMTAnal.Name = "plMTAnal";
            this.plMTAnal.Size = new System.Drawing.Size(416, 16);
            this.plMTAnal.TabIndex = 11;
            // 
            // mtAnalysisInfoControl1
            // 
            this.mtAnalysisInfoControl1.Dock = System.Windows.Forms.DockStyle.Right;
            this.mtAnalysisInfoControl1.Location = new System.Drawing.Point(400, 0);
            this.mtAnalysisInfoControl1.Name = "mtAnalysisInfoControl1";
            this.mtAnalysisInfoControl1.Size = new System.Drawing.Size(16, 16);
            this.mtAnalysisInfoControl1.TabIndex = 14;
            // 
            // lbMTMaxWords
            // 
            this.lbMTMaxWords.AutoSize = true;
            this.lbMTMaxWords.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbMTMaxWords.Location = new System.Drawing.Point(0, 0);
            this.lbMTMaxWords.Margin = new System.Windows.Forms.Padding(0);
            this.lbMTMaxWords.Name = "lbMTMaxWords";
            this.lbMTMaxWords.Size = new System.Drawing.Size(10, 13);
            this.lbMTMaxWords.TabIndex = 12;
            this.lbMTMaxWords.Text = "-";
            // 
            // cbUseMT
            // 
            this.cbUseMT.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbUseMT.Location = new System.Drawing.Point(8, 128);
            this.cbUseMT.Name = "cbUseMT";
            this.cbUseMT.Size = new System.Drawing.Size(364, 20);
            this.cbUseMT.TabIndex = 5;
            this.cbUseMT.Text = "Use &machine translation if there is no TM match";
            this.cbUseMT.CheckedChanged += new System.EventHandler(this.cbUseMT_CheckedChanged);
            // 
            // cbOnlyUnambiguousMatches
            // 
            this.cbOnlyUnambiguousMatches.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbOnlyUnambiguousMatches.Location = new System.Drawing.Point(8, 106);
            this.cbOnlyUnambiguousMatches.Name = "cbOnlyUnambiguousMatches";
            this.cbOnlyUnambiguousMatches.Size = new System.Drawing.Size(364, 20);
            this.cbOnlyUnambiguousMatches.TabIndex = 4;
            this.cbOnlyUnambiguousMatches.Text = "Only &unambiguous TM matches";
            this.cbOnlyUnambiguousMatches.CheckedChanged += new System.EventHandler( this.cbOnlyUnambiguousMatches_CheckedChanged );
            // 
            // rbExactMatchWithContext
            // 
            this.rbExactMatchWithContext.Checked = true;
            this.rbExactMatchWithContext.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbExactMatchWithContext.Location = new System.Drawing.Point(8, 19);
            this.rbExactMatchWithContext.Name = "rbExactMatchWithContext";
            this.rbExactMatchWithContext.Size = new System.Drawing.Size(364, 20);
            this.rbExactMatchWithContext.TabIndex = 0;
            this.rbExactMatchWithContext.TabStop = true;
            this.rbExactMatchWithContext.Text = "E&xact TM match with context";
            this.rbExactMatchWithContext.CheckedChanged += new System.EventHandler(this.rbExactMatchWithContext_CheckedChanged);
            // 
            // rbAnyMatch
            // 
            this.rbAnyMatch.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbAnyMatch.Location = new System.Drawing.Point(8, 80);
            this.rbAnyMatch.Name = "rbAnyMatch";
            this.rbAnyMatch.Size = new System.Drawing.Size(364, 20);
            this.rbAnyMatch.TabIndex = 3;
            this.rbAnyMatch.Text = "&Any TM match";
            // 
            // rbGoodMatch
            // 
            this.rbGoodMatch.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbGoodMatch.Location = new System.Drawing.Point(8, 60);
            this.rbGoodMatch.Name = "rbGoodMatch";
            this.rbGoodMatch.Size = new System.Drawing.Size(364, 20);
            this.rbGoodMatch.TabIndex = 2;
            this.rbGoodMatch.TabStop = true;
            this.rbGoodMatch.Text = "&Good TM match";
            // 
            // rbExactMatch
            // 
            this.rbExactMatch.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbExactMatch.Location = new System.Drawing.Point(8, 40);
            this.rbExactMatch.Name = "rbExactMatch";
            this.rbExactMatch.Size = new System.Drawing.Size(364, 20);
            this.rbExactMatch.TabIndex = 1;
            this.rbExactMatch.Text = "&Exact TM match";
            this.rbExactMatch.CheckedChanged += new System.EventHandler(this.rbExactMatch_CheckedChanged);
            // 
            // groupBoxScope
            // 
            this.groupBoxScope.Controls.Add(this.rbSelectedDocs);
            this.groupBoxScope.Controls.Add(this.rbAllDocuments);
            this.groupBoxScope.Location = new System.Drawing.Point(4, 4);
            this.groupBoxScope.Name = "groupBoxScope";
            this.groupBoxScope.Size = new System.Drawing.Size(456, 64);
            this.groupBoxScope.TabIndex = 0;
            this.groupBoxScope.TabStop = false;
            this.groupBoxScope.Text = "Scope";
            // 
            // rbSelectedDocs
            // 
            this.rbSelectedDocs.Checked = true;
            this.rbSelectedDocs.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbSelectedDocs.Location = new System.Drawing.Point(8, 20);
            this.rbSelectedDocs.Name = "rbSelectedDocs";
            this.rbSelectedDocs.Size = new System.Drawing.Size(364, 20);
            this.rbSelectedDocs.TabIndex = 0;
            this.rbSelectedDocs.TabStop = true;
            this.rbSelectedDocs.Text = "&Selected documents";
            this.rbSelectedDocs.CheckedChanged += new System.EventHandler(this.rbSelectedDocs_CheckedChanged);
            // 
            // rbAllDocuments
            // 
            this.rbAllDocuments.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbAllDocuments.Location = new System.Drawing.Point(8, 40);
            this.rbAllDocuments.Name = "rbAllDocuments";
            this.rbAllDocuments.Size = new System.Drawing.Size(364, 20);
            this.rbAllDocuments.TabIndex = 1;
            this.rbAllDocuments.Text = "All docu&ments";
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles) (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right))));
            this.tabControl.Controls.Add(this.tpScopeLookup);
            this.tabControl.Controls.Add(this.tpConfirmLock);
            this.tabControl.Controls.Add(this.tpVersioning);
            this.tabControl.Controls.Add(this.tpStatistics);
            this.tabControl.Location = new System.Drawing.Point(8, 8);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(474, 479);
            this.tabControl.TabIndex = 0;
            // 
            // tpScopeLookup
            // 
            this.tpScopeLookup.Controls.Add(this.groupBoxScope);
            this.tpScopeLookup.Controls.Add(this.groupBoxMode);
            this.tpScopeLookup.Location = new System.Drawing.Point(4, 22);
            this.tpScopeLookup.Name = "tpScopeLookup";
            this.tpScopeLookup.Padding = new System.Windows.Forms.Padding(3);
            this.tpScopeLookup.Size = new System.Drawing.Size(466, 453);
            this.tpScopeLookup.TabIndex = 0;
            this.tpScopeLookup.Text = "Scope and lookup";
            this.tpScopeLookup.UseVisualStyleBackColor = true;
            // 
            // tpConfirmLock
            // 
            this.tpConfirmLock.Controls.Add(this.rbChangeIceSpiceContext);
            this.tpConfirmLock.Controls.Add(this.pnlStatusOptions);
            this.tpConfirmLock.Controls.Add(this.horizontalLine1);
            this.tpConfirmLock.Controls.Add(this.label6);
            this.tpConfirmLock.Controls.Add(this.cbStatusLocked);
            this.tpConfirmLock.Controls.Add(this.label5);
            this.tpConfirmLock.Controls.Add(this.cbChangeOnlyUnambiguous);
            this.tpConfirmLock.Controls.Add(this.rbChangeExact);
            this.tpConfirmLock.Controls.Add(this.label4);
            this.tpConfirmLock.Controls.Add(this.rbNoStatusChange);
            this.tpConfirmLock.Controls.Add(this.rbChangeContext);
            this.tpConfirmLock.Location = new System.Drawing.Point(4, 22);
            this.tpConfirmLock.Name = "tpConfirmLock";
            this.tpConfirmLock.Padding = new System.Windows.Forms.Padding(3);
            this.tpConfirmLock.Size = new System.Drawing.Size(466, 453);
            this.tpConfirmLock.TabIndex = 1;
            this.tpConfirmLock.Text = "Confirm/lock";
            this.tpConfirmLock.UseVisualStyleBackColor = true;
            // 
            // rbChangeIceSpiceContext
            // 
            this.rbChangeIceSpiceContext.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbChangeIceSpiceContext.Location = new System.Drawing.Point(16, 114);
            this.rbChangeIceSpiceContext.Name = "rbChangeIceSpiceContext";
            this.rbChangeIceSpiceContext.Size = new System.Drawing.Size(340, 20);
            this.rbChangeIceSpiceContext.TabIndex = 4;
            this.rbChangeIceSpiceContext.Text = "Exact match with double context";
            // 
            // pnlStatusOptions
            // 
            this.pnlStatusOptions.Controls.Add(this.rbStatusRev1Confirmed);
            this.pnlStatusOptions.Controls.Add(this.rbStatusPretrans);
            this.pnlStatusOptions.Controls.Add(this.rbStatusConfirmed);
            this.pnlStatusOptions.Controls.Add(this.rbStatusProofread);
            this.pnlStatusOptions.Location = new System.Drawing.Point(0, 222);
            this.pnlStatusOptions.Name = "pnlStatusOptions";
            this.pnlStatusOptions.Size = new System.Drawing.Size(460, 84);
            this.pnlStatusOptions.TabIndex = 9;
            // 
            // rbStatusRev1Confirmed
            // 
            this.rbStatusRev1Confirmed.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbStatusRev1Confirmed.Location = new System.Drawing.Point(16, 40);
            this.rbStatusRev1Confirmed.Name = "rbStatusRev1Confirmed";
            this.rbStatusRev1Confirmed.Size = new System.Drawing.Size(340, 20);
            this.rbStatusRev1Confirmed.TabIndex = 2;
            this.rbStatusRev1Confirmed.Text = "New status: reviewer &1 confirmed";
            // 
            // rbStatusPretrans
            // 
            this.rbStatusPretrans.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbStatusPretrans.Location = new System.Drawing.Point(16, 0);
            this.rbStatusPretrans.Name = "rbStatusPretrans";
            this.rbStatusPretrans.Size = new System.Drawing.Size(340, 20);
            this.rbStatusPretrans.TabIndex = 0;
            this.rbStatusPretrans.Text = "New status: pre-&translated";
            // 
            // rbStatusConfirmed
            // 
            this.rbStatusConfirmed.Checked = true;
            this.rbStatusConfirmed.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbStatusConfirmed.Location = new System.Drawing.Point(16, 20);
            this.rbStatusConfirmed.Name = "rbStatusConfirmed";
            this.rbStatusConfirmed.Size = new System.Drawing.Size(340, 20);
            this.rbStatusConfirmed.TabIndex = 1;
            this.rbStatusConfirmed.TabStop = true;
            this.rbStatusConfirmed.Text = "New status: translator co&nfirmed";
            // 
            // rbStatusProofread
            // 
            this.rbStatusProofread.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbStatusProofread.Location = new System.Drawing.Point(16, 60);
            this.rbStatusProofread.Name = "rbStatusProofread";
            this.rbStatusProofread.Size = new System.Drawing.Size(340, 20);
            this.rbStatusProofread.TabIndex = 3;
            this.rbStatusProofread.Text = "New status: reviewer &2 confirmed";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Location = new System.Drawing.Point(4, 64);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(452, 10);
            this.horizontalLine1.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle) (System.Drawing.FontStyle.Italic)),
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.label6.Location = new System.Drawing.Point(4, 4);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(456, 45);
            this.label6.TabIndex = 0;
            this.label6.Text = "The options on this page allow you to change the status of pre-translated rows to confirmed by the Translator, Reviewer 1 or Reviewer 2, and/or to lock pre-translated rows.";
            // 
            // cbStatusLocked
            // 
            this.cbStatusLocked.Enabled = false;
            this.cbStatusLocked.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbStatusLocked.Location = new System.Drawing.Point(16, 304);
            this.cbStatusLocked.Name = "cbStatusLocked";
            this.cbStatusLocked.Size = new System.Drawing.Size(340, 20);
            this.cbStatusLocked.TabIndex = 10;
            this.cbStatusLocked.Text = "Make rows &locked";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle) (System.Drawing.FontStyle.Bold)),
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.label5.Location = new System.Drawing.Point(4, 202);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(356, 20);
            this.label5.TabIndex = 8;
            this.label5.Text = "Status change...";
            // 
            // cbChangeOnlyUnambiguous
            // 
            this.cbChangeOnlyUnambiguous.Enabled = false;
            this.cbChangeOnlyUnambiguous.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbChangeOnlyUnambiguous.Location = new System.Drawing.Point(16, 174);
            this.cbChangeOnlyUnambiguous.Name = "cbChangeOnlyUnambiguous";
            this.cbChangeOnlyUnambiguous.Size = new System.Drawing.Size(340, 20);
            this.cbChangeOnlyUnambiguous.TabIndex = 7;
            this.cbChangeOnlyUnambiguous.Text = "Only if match is &unambiguous";
            // 
            // rbChangeExact
            // 
            this.rbChangeExact.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbChangeExact.Location = new System.Drawing.Point(16, 154);
            this.rbChangeExact.Name = "rbChangeExact";
            this.rbChangeExact.Size = new System.Drawing.Size(340, 20);
            this.rbChangeExact.TabIndex = 6;
            this.rbChangeExact.Text = "&Exact match";
            this.rbChangeExact.CheckedChanged += new System.EventHandler( this.OnStatusSelectionChanged );
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle) (System.Drawing.FontStyle.Bold)),
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.label4.Location = new System.Drawing.Point(4, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(356, 21);
            this.label4.TabIndex = 2;
            this.label4.Text = "Rows to confirm/lock based on match rate...";
            // 
            // rbNoStatusChange
            // 
            this.rbNoStatusChange.Checked = true;
            this.rbNoStatusChange.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbNoStatusChange.Location = new System.Drawing.Point(16, 94);
            this.rbNoStatusChange.Name = "rbNoStatusChange";
            this.rbNoStatusChange.Size = new System.Drawing.Size(340, 20);
            this.rbNoStatusChange.TabIndex = 3;
            this.rbNoStatusChange.TabStop = true;
            this.rbNoStatusChange.Text = "&Do not confirm or lock segments";
            this.rbNoStatusChange.CheckedChanged += new System.EventHandler( this.OnStatusSelectionChanged );
            // 
            // rbChangeContext
            // 
            this.rbChangeContext.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbChangeContext.Location = new System.Drawing.Point(16, 134);
            this.rbChangeContext.Name = "rbChangeContext";
            this.rbChangeContext.Size = new System.Drawing.Size(340, 20);
            this.rbChangeContext.TabIndex = 5;
            this.rbChangeContext.Text = "E&xact match with context";
            this.rbChangeContext.CheckedChanged += new System.EventHandler( this.OnStatusSelectionChanged );
            // 
            // tpVersioning
            // 
            this.tpVersioning.Controls.Add(this.txtNoteAfter);
            this.tpVersioning.Controls.Add(this.label7);
            this.tpVersioning.Controls.Add(this.cbMinorVersionAfter);
            this.tpVersioning.Controls.Add(this.txtNoteBefore);
            this.tpVersioning.Controls.Add(this.label3);
            this.tpVersioning.Controls.Add(this.cbMinorVersionBefore);
            this.tpVersioning.Location = new System.Drawing.Point(4, 22);
            this.tpVersioning.Name = "tpVersioning";
            this.tpVersioning.Padding = new System.Windows.Forms.Padding(3);
            this.tpVersioning.Size = new System.Drawing.Size(466, 453);
            this.tpVersioning.TabIndex = 2;
            this.tpVersioning.Text = "Versioning";
            this.tpVersioning.UseVisualStyleBackColor = true;
            // 
            // txtNoteAfter
            // 
            this.txtNoteAfter.Enabled = false;
            this.txtNoteAfter.Location = new System.Drawing.Point(104, 100);
            this.txtNoteAfter.Name = "txtNoteAfter";
            this.txtNoteAfter.Size = new System.Drawing.Size(252, 20);
            this.txtNoteAfter.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.Enabled = false;
            this.label7.Location = new System.Drawing.Point(24, 100);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 20);
            this.label7.TabIndex = 4;
            this.label7.Text = "Not&e";
            // 
            // cbMinorVersionAfter
            // 
            this.cbMinorVersionAfter.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMinorVersionAfter.Location = new System.Drawing.Point(8, 68);
            this.cbMinorVersionAfter.Name = "cbMinorVersionAfter";
            this.cbMinorVersionAfter.Size = new System.Drawing.Size(372, 32);
            this.cbMinorVersionAfter.TabIndex = 3;
            this.cbMinorVersionAfter.Text = "Create minor version snapshot &after pre-translation";
            this.cbMinorVersionAfter.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMinorVersionAfter.UseVisualStyleBackColor = true;
            this.cbMinorVersionAfter.CheckedChanged += new System.EventHandler(this.cbMinorVersionAfter_CheckedChanged);
            // 
            // txtNoteBefore
            // 
            this.txtNoteBefore.Enabled = false;
            this.txtNoteBefore.Location = new System.Drawing.Point(104, 40);
            this.txtNoteBefore.Name = "txtNoteBefore";
            this.txtNoteBefore.Size = new System.Drawing.Size(252, 20);
            this.txtNoteBefore.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Enabled = false;
            this.label3.Location = new System.Drawing.Point(24, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 20);
            this.label3.TabIndex = 1;
            this.label3.Text = "&Note";
            // 
            // cbMinorVersionBefore
            // 
            this.cbMinorVersionBefore.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMinorVersionBefore.Location = new System.Drawing.Point(8, 8);
            this.cbMinorVersionBefore.Name = "cbMinorVersionBefore";
            this.cbMinorVersionBefore.Size = new System.Drawing.Size(372, 32);
            this.cbMinorVersionBefore.TabIndex = 0;
            this.cbMinorVersionBefore.Text = "Create minor version snapshot &before pre-translation";
            this.cbMinorVersionBefore.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMinorVersionBefore.UseVisualStyleBackColor = true;
            this.cbMinorVersionBefore.CheckedChanged += new System.EventHandler(this.cbMinorVersionBefore_CheckedChanged);
            // 
            // tpStatistics
            // 
            this.tpStatistics.Controls.Add(this.gbWordCounts);
            this.tpStatistics.Controls.Add(this.gbTagMashup);
            this.tpStatistics.Controls.Add(this.gbAnalysis);
            this.tpStatistics.Controls.Add(this.cbPerformStatistics);
            this.tpStatistics.Location = new System.Drawing.Point(4, 22);
            this.tpStatistics.Name = "tpStatistics";
            this.tpStatistics.Padding = new System.Windows.Forms.Padding(3);
            this.tpStatistics.Size = new System.Drawing.Size(466, 453);
            this.tpStatistics.TabIndex = 3;
            this.tpStatistics.Text = "Statistics";
            this.tpStatistics.UseVisualStyleBackColor = true;
            // 
            // gbWordCounts
            // 
            this.gbWordCounts.Controls.Add(this.rbTrados);
            this.gbWordCounts.Controls.Add(this.rbRentaZo);
            this.gbWordCounts.Location = new System.Drawing.Point(4, 260);
            this.gbWordCounts.Name = "gbWordCounts";
            this.gbWordCounts.Size = new System.Drawing.Size(456, 72);
            this.gbWordCounts.TabIndex = 2;
            this.gbWordCounts.TabStop = false;
            this.gbWordCounts.Text = "Word counts";
            // 
            // rbTrados
            // 
            this.rbTrados.Location = new System.Drawing.Point(8, 44);
            this.rbTrados.Name = "rbTrados";
            this.rbTrados.Size = new System.Drawing.Size(330, 20);
            this.rbTrados.TabIndex = 1;
            this.rbTrados.Text = "TRADOS 2007-li&ke";
            // 
            // rbRentaZo
            // 
            this.rbRentaZo.Checked = true;
            this.rbRentaZo.Location = new System.Drawing.Point(8, 20);
            this.rbRentaZo.Name = "rbRentaZo";
            this.rbRentaZo.Size = new System.Drawing.Size(330, 20);
            this.rbRentaZo.TabIndex = 0;
            this.rbRentaZo.TabStop = true;
            this.rbRentaZo.Text = "memo&Q";
            // 
            // gbTagMashup
            // 
            this.gbTagMashup.Controls.Add(this.tbTagCharWeight);
            this.gbTagMashup.Controls.Add(this.lblCharacters);
            this.gbTagMashup.Controls.Add(this.lblTagWeight);
            this.gbTagMashup.Controls.Add(this.tbTagWordWeight);
            this.gbTagMashup.Controls.Add(this.lblWord);
            this.gbTagMashup.Location = new System.Drawing.Point(4, 336);
            this.gbTagMashup.Name = "gbTagMashup";
            this.gbTagMashup.Size = new System.Drawing.Size(456, 44);
            this.gbTagMashup.TabIndex = 3;
            this.gbTagMashup.TabStop = false;
            this.gbTagMashup.Text = "Tags in word and character counts";
            // 
            // tbTagCharWeight
            // 
            this.tbTagCharWeight.Location = new System.Drawing.Point(240, 18);
            this.tbTagCharWeight.Name = "tbTagCharWeight";
            this.tbTagCharWeight.Size = new System.Drawing.Size(36, 20);
            this.tbTagCharWeight.TabIndex = 3;
            this.tbTagCharWeight.Text = "0.00";
            // 
            // lblCharacters
            // 
            this.lblCharacters.Location = new System.Drawing.Point(280, 20);
            this.lblCharacters.Name = "lblCharacters";
            this.lblCharacters.Size = new System.Drawing.Size(88, 20);
            this.lblCharacters.TabIndex = 4;
            this.lblCharacters.Text = "character(s)";
            // 
            // lblTagWeight
            // 
            this.lblTagWeight.Location = new System.Drawing.Point(8, 20);
            this.lblTagWeight.Name = "lblTagWeight";
            this.lblTagWeight.Size = new System.Drawing.Size(124, 20);
            this.lblTagWeight.TabIndex = 0;
            this.lblTagWeight.Text = "Tag &weight";
            // 
            // tbTagWordWeight
            // 
            this.tbTagWordWeight.Location = new System.Drawing.Point(136, 18);
            this.tbTagWordWeight.Name = "tbTagWordWeight";
            this.tbTagWordWeight.Size = new System.Drawing.Size(36, 20);
            this.tbTagWordWeight.TabIndex = 1;
            this.tbTagWordWeight.Text = "0.00";
            // 
            // lblWord
            // 
            this.lblWord.Location = new System.Drawing.Point(176, 18);
            this.lblWord.Name = "lblWord";
            this.lblWord.Size = new System.Drawing.Size(60, 20);
            this.lblWord.TabIndex = 2;
            this.lblWord.Text = "word";
            // 
            // gbAnalysis
            // 
            this.gbAnalysis.Controls.Add(this.cbShowWeightedCounts);
            this.gbAnalysis.Controls.Add(this.cbDisableCrossFileRepetition);
            this.gbAnalysis.Controls.Add(this.cbRepetitionPreferenceOver100);
            this.gbAnalysis.Controls.Add(this.cbCreateProjectTM);
            this.gbAnalysis.Controls.Add(this.cbIncludeSpaces);
            this.gbAnalysis.Controls.Add(this.horizontalLine2);
            this.gbAnalysis.Controls.Add(this.cbIncludeLockedRows);
            this.gbAnalysis.Controls.Add(this.horizontalLine3);
            this.gbAnalysis.Controls.Add(this.cbTMCorpusDetails);
            this.gbAnalysis.Controls.Add(this.cbHomogenity);
            this.gbAnalysis.Controls.Add(this.cbProjectTMsAndCorpora);
            this.gbAnalysis.Location = new System.Drawing.Point(4, 32);
            this.gbAnalysis.Name = "gbAnalysis";
            this.gbAnalysis.Size = new System.Drawing.Size(456, 224);
            this.gbAnalysis.TabIndex = 1;
            this.gbAnalysis.TabStop = false;
            this.gbAnalysis.Text = "Analysis";
            // 
            // cbShowWeightedCounts
            // 
            this.cbShowWeightedCounts.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbShowWeightedCounts.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbShowWeightedCounts.Location = new System.Drawing.Point(8, 148);
            this.cbShowWeightedCounts.Name = "cbShowWeightedCounts";
            this.cbShowWeightedCounts.Size = new System.Drawing.Size(330, 20);
            this.cbShowWeightedCounts.TabIndex = 7;
            this.cbShowWeightedCounts.Text = "Show weighted counts";
            this.cbShowWeightedCounts.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // cbDisableCrossFileRepetition
            // 
            this.cbDisableCrossFileRepetition.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDisableCrossFileRepetition.Location = new System.Drawing.Point(8, 196);
            this.cbDisableCrossFileRepetition.Name = "cbDisableCrossFileRepetition";
            this.cbDisableCrossFileRepetition.Size = new System.Drawing.Size(330, 20);
            this.cbDisableCrossFileRepetition.TabIndex = 10;
            this.cbDisableCrossFileRepetition.Text = "Disable cross-file repetitions";
            this.cbDisableCrossFileRepetition.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDisableCrossFileRepetition.UseVisualStyleBackColor = true;
            // 
            // cbRepetitionPreferenceOver100
            // 
            this.cbRepetitionPreferenceOver100.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbRepetitionPreferenceOver100.Checked = true;
            this.cbRepetitionPreferenceOver100.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRepetitionPreferenceOver100.Location = new System.Drawing.Point(8, 176);
            this.cbRepetitionPreferenceOver100.Name = "cbRepetitionPreferenceOver100";
            this.cbRepetitionPreferenceOver100.Size = new System.Drawing.Size(330, 20);
            this.cbRepetitionPreferenceOver100.TabIndex = 9;
            this.cbRepetitionPreferenceOver100.Text = "Repetitions take precedence over 100%";
            this.cbRepetitionPreferenceOver100.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbRepetitionPreferenceOver100.UseVisualStyleBackColor = true;
            // 
            // cbCreateProjectTM
            // 
            this.cbCreateProjectTM.Location = new System.Drawing.Point(8, 80);
            this.cbCreateProjectTM.Name = "cbCreateProjectTM";
            this.cbCreateProjectTM.Size = new System.Drawing.Size(330, 20);
            this.cbCreateProjectTM.TabIndex = 3;
            this.cbCreateProjectTM.Text = "Create project T&M";
            this.cbCreateProjectTM.UseVisualStyleBackColor = true;
            // 
            // cbIncludeSpaces
            // 
            this.cbIncludeSpaces.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbIncludeSpaces.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbIncludeSpaces.Location = new System.Drawing.Point(8, 128);
            this.cbIncludeSpaces.Name = "cbIncludeSpaces";
            this.cbIncludeSpaces.Size = new System.Drawing.Size(330, 20);
            this.cbIncludeSpaces.TabIndex = 6;
            this.cbIncludeSpaces.Text = "Inc&lude spaces in character count";
            this.cbIncludeSpaces.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // horizontalLine2
            // 
            this.horizontalLine2.Location = new System.Drawing.Point(8, 168);
            this.horizontalLine2.Name = "horizontalLine2";
            this.horizontalLine2.Size = new System.Drawing.Size(441, 10);
            this.horizontalLine2.TabIndex = 8;
            this.horizontalLine2.TabStop = false;
            // 
            // cbIncludeLockedRows
            // 
            this.cbIncludeLockedRows.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbIncludeLockedRows.Checked = true;
            this.cbIncludeLockedRows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIncludeLockedRows.Location = new System.Drawing.Point(8, 109);
            this.cbIncludeLockedRows.Name = "cbIncludeLockedRows";
            this.cbIncludeLockedRows.Size = new System.Drawing.Size(330, 20);
            this.cbIncludeLockedRows.TabIndex = 5;
            this.cbIncludeLockedRows.Text = "Include locked rows";
            this.cbIncludeLockedRows.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbIncludeLockedRows.UseVisualStyleBackColor = true;
            // 
            // horizontalLine3
            // 
            this.horizontalLine3.Location = new System.Drawing.Point(8, 104);
            this.horizontalLine3.Name = "horizontalLine3";
            this.horizontalLine3.Size = new System.Drawing.Size(441, 10);
            this.horizontalLine3.TabIndex = 4;
            this.horizontalLine3.TabStop = false;
            // 
            // cbTMCorpusDetails
            // 
            this.cbTMCorpusDetails.Checked = true;
            this.cbTMCorpusDetails.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTMCorpusDetails.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbTMCorpusDetails.Location = new System.Drawing.Point(8, 40);
            this.cbTMCorpusDetails.Name = "cbTMCorpusDetails";
            this.cbTMCorpusDetails.Size = new System.Drawing.Size(330, 20);
            this.cbTMCorpusDetails.TabIndex = 1;
            this.cbTMCorpusDetails.Text = "Details &by source";
            // 
            // cbHomogenity
            // 
            this.cbHomogenity.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbHomogenity.Location = new System.Drawing.Point(8, 60);
            this.cbHomogenity.Name = "cbHomogenity";
            this.cbHomogenity.Size = new System.Drawing.Size(330, 20);
            this.cbHomogenity.TabIndex = 2;
            this.cbHomogenity.Text = "Homogeneit&y";
            // 
            // cbProjectTMsAndCorpora
            // 
            this.cbProjectTMsAndCorpora.Checked = true;
            this.cbProjectTMsAndCorpora.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbProjectTMsAndCorpora.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbProjectTMsAndCorpora.Location = new System.Drawing.Point(8, 20);
            this.cbProjectTMsAndCorpora.Name = "cbProjectTMsAndCorpora";
            this.cbProjectTMsAndCorpora.Size = new System.Drawing.Size(330, 20);
            this.cbProjectTMsAndCorpora.TabIndex = 0;
            this.cbProjectTMsAndCorpora.Text = "Project &TMs and corpora";
            // 
            // cbPerformStatistics
            // 
            this.cbPerformStatistics.Checked = true;
            this.cbPerformStatistics.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPerformStatistics.Location = new System.Drawing.Point(8, 8);
            this.cbPerformStatistics.Name = "cbPerformStatistics";
            this.cbPerformStatistics.Size = new System.Drawing.Size(350, 17);
            this.cbPerformStatistics.TabIndex = 0;
            this.cbPerformStatistics.Text = "Perform statistics";
            this.cbPerformStatistics.UseVisualStyleBackColor = true;
            this.cbPerformStatistics.CheckedChanged += new System.EventHandler(this.cbPerformStatistics_CheckedChanged);
            // 
            // SPPreTranslateForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(487, 520);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SPPreTranslateForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Pre-translate and statistics";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler( this.SPPreTranslateForm_HelpRequested );
            this.groupBoxMode.ResumeLayout(false);
            this.groupBoxMode.PerformLayout();
            this.plMTAnal.ResumeLayout(false);
            this.plMTAnal.PerformLayout();
            this.groupBoxScope.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tpScopeLookup.ResumeLayout(false);
            this.tpConfirmLock.ResumeLayout(false);
            this.pnlStatusOptions.ResumeLayout(false);
            this.tpVersioning.ResumeLayout(false);
            this.tpVersioning.PerformLayout();
            this.tpStatistics.ResumeLayout(false);
            this.gbWordCounts.ResumeLayout(false);
            this.gbTagMashup.ResumeLayout(false);
            this.gbTagMashup.PerformLayout();
            this.gbAnalysis.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
