/*
 * Runs spell and grammar checking over a translation document's target language as a dialog with
 * Spelling, Options and ignore-list tabs. The constructor connects a SpellingController, the three
 * tab controls and a grammar provider to the document, and records which as-you-type checker was
 * active when the form opened. Changes to options and ignore lists only raise flags while the user
 * works. Entering the Spelling tab rebuilds and re-initializes the controller when those flags are
 * set, then resumes the search. OnClosing compares the recorded checker and the flags to decide
 * whether to rebuild spelling providers and raise a settings-changed event. The locked-rows and
 * wrap-around choices are written straight into the project context.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Common.Interfaces;
using RentaZo.Controls.EditBox;
using RentaZo.Common.ResFx;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Languages;
using DesignHelper = RentaZo.Common.DesignHelper;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.Translation
{
    public class SpellingForm : Form
    {
        /// <summary>
        /// Replaced by InitializeSpellingController whenever restartSpelling or
        /// dictionaryOptionsChanged is set, and the ignore-list error handler is attached again to
        /// each new instance.
        /// </summary>
        private SpellingController spellingController;
        private string noSugg;
        /// <summary>
        /// Starts true, is set false when engine initialization reports a missing engine or
        /// dictionary, and is exposed read-only through Functional.
        /// </summary>
        private bool functional = true;
        private System.ComponentModel.Container components;
        private TranslationControl translationControl;
        private TranslationDocument translationDocument;
        private ProjectResourceRegistry projectIgnoreLists;
        /// <summary>
        /// Holds the resources already reported, so each failing ignore-list resource (matched by
        /// Url and Guid) shows its message box at most once while this form lives.
        /// </summary>
        private List<ResourceRef> errorMessageShowsResource = new List<ResourceRef>();
        /// <summary>
        /// Set when saved options change after a search has started, or after a failed
        /// initialization, so that the next controller initialization discards the old engine and
        /// builds a new one.
        /// </summary>
        private bool restartSpelling;
        /// <summary>
        /// Set when focus leaves the options control and cleared on every entry to the Spelling
        /// tab, so a restart happens only on the first Spelling-tab entry after leaving Options.
        /// </summary>
        private bool spellingOptionsLeft;
        /// <summary>
        /// Passed to RaiseActiveSpellSettingsChanged in OnClosing and then cleared.
        /// </summary>
        private bool ignoreListSettingsChanged;
        string targetLang;
        private TabControl tabControl1;
        private TabPage tpSpelling;
        private TabPage tpOptions;
        private Button btnClose;
        private Button btnHelp;
        private TabPage tpLists;
        private SpellingControl spellingControl1;
        private IgnoreListsControl ignoreListsControl1;
        private SpellingOptionsControl spellingOptionsControl1;
        private Button btnOkForEnter;
        private CheckBox cbCheckLockedRows;
        /// <summary>
        /// Static, so it is shared by every instance; OnClosed resets it to false.
        /// </summary>
        public static bool SpellingShown = false;
        /// <summary>
        /// Captured in the constructor and compared by equality in OnClosing to detect that the
        /// user switched the as-you-type checker while the form was open.
        /// </summary>
        private SpellChecker prevAsYouTypeChecker;
        private bool grammarMode = false;
        private CheckBox cbWrapAround;
        /// <summary>
        /// When true, a HunspellEngineNotFound result is returned from InitializeSpellingController
        /// before any dialog is shown or any tab is selected.
        /// </summary>
        public bool isFirstInit;
        
        /// <summary>
        /// The setter changes the window and tab titles only when grammar mode is switched on;
        /// setting it to false leaves whatever titles are already shown.
        /// </summary>
        public bool IsGrammarMode
        {
            get
            {
                return grammarMode;
            }
            set
            {
                grammarMode = value;
                if (grammarMode == true)
                {
                    this.Text = RentaZoResourceManager.Instance.GetString("SpellingForm.Header");
                    tpSpelling.Text = RentaZoResourceManager.Instance.GetString("SpellingForm.GrammarTabPage.Title");
                }
            }
        }

        ActiveGrammarProvider grammarProvider;

        /// <summary>
        /// InitializeComponent must run before the design-time check, because the designer needs
        /// the child controls but has no document to read. The owner is taken from the translation
        /// control's parent form, and OnClosing re-enables that owner if it is disabled.
        /// </summary>
        public SpellingForm(TranslationDocument doc, TranslationControl ctrl)
        {
            MouseCursor.Show();
            InitializeComponent();
            if (DesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.Owner = ctrl.ParentForm;

            this.translationControl = ctrl;
            this.translationDocument = doc;
            targetLang = translationDocument.TranslationEnv.LanguagePair.Target.LangCode;
            spellingOptionsControl1.SetSingleLanguageMode(translationDocument.TranslationEnv.LanguagePair.Target);
            ignoreListsControl1.Language = translationDocument.TranslationEnv.LanguagePair.Target;
            noSugg = RentaZoResourceManager.Instance.GetString("Spelling.NoSuggestions");
            restartSpelling = false;

            projectIgnoreLists = doc.ProjectIgnoreLists;

            // The controller receives the language code as stored in the language pair, while the
            // as-you-type checker lookups below convert it to the two-letter form first.
            spellingController = new SpellingController(translationDocument.TranslationEnv.LanguagePair.Target.LangCode, translationDocument, translationControl, projectIgnoreLists);
            spellingController.IgnoreListController.IgnoreListResourceError += IgnoreListController_IgnoreListResourceError;

            // The designer sets AutoSave to false; it is turned on here so the options control
            // stores its own changes while it is shown in this form.
            spellingOptionsControl1.AutoSave = true;
            spellingOptionsControl1.SettingsChanged += new System.Action(spellingOptionsControl1_SettingsChanged);

            // For remote clients the Options tab is removed, which is why the error paths in
            // InitializeSpellingController check that the tab is still present before selecting
            // it.
            if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.RemoteClient)
                tabControl1.TabPages.Remove(tpOptions);
            
            spellingControl1.SpellingController = spellingController;
            spellingControl1.translationControl = translationControl;
            spellingControl1.translationDocument = translationDocument;
            ignoreListsControl1.Language = translationDocument.TranslationEnv.LanguagePair.Target;
            ignoreListsControl1.ProjectIgnoreLists = projectIgnoreLists;

            // Setting these check boxes raises their CheckedChanged handlers, and the wrap-around
            // handler writes to spellingController, so the controller has to be created before
            // these lines run.
            cbCheckLockedRows.Checked = translationDocument.Accessor.ProjectContext.SpellcheckLockedRows;
            cbWrapAround.Checked = translationDocument.Accessor.ProjectContext.SpellcheckWrapAround;
            string targetLangCode=LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLang);
            this.prevAsYouTypeChecker = SpellSettingsController.Instance.GetAsYoutTypeSpellChecker(targetLangCode);
            this.spellingOptionsControl1.DisplayedInSpellingForm = true;
            grammarProvider = new ActiveGrammarProvider(translationDocument);
            spellingControl1.GrammarProvider = grammarProvider;
            spellingControl1.GrammarModeChanged += setGrammarMode;
        }

        /// <summary>
        /// Shows one error box per newly failing resource and records that resource first, so a
        /// repeated error event for the same Url and Guid stays silent.
        /// </summary>
        void IgnoreListController_IgnoreListResourceError(List<KeyValuePair<ResourceRef, Exception>> unavailableResources)
        {
            foreach (KeyValuePair<ResourceRef, Exception> unavailableResource in unavailableResources)
            {
                if (!ResourceRef.ListContains(errorMessageShowsResource, unavailableResource.Key.Url, unavailableResource.Key.Guid))
                {
                    errorMessageShowsResource.Add(unavailableResource.Key);
                    MessageBox.Show(this, unavailableResource.Value.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public bool Functional
        {
            get
            {
                return functional;
            }
        }

        /// <summary>
        /// Releases the spelling engine before the designer components, but only on an explicit
        /// dispose and never from a finalizer.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( spellingController != null )
                {
                    spellingController.UnInitializeEngine(disposing, true);
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.tpSpelling = new TabPage();
            this.spellingControl1 = new SpellingControl();

            this.tpOptions = new TabPage();
            this.spellingOptionsControl1 = new SpellingOptionsControl();

            this.tpLists = new TabPage();
            this.ignoreListsControl1 = new IgnoreListsControl();

            this.btnClose = new Button();
            this.btnHelp = new Button();
            // 
            // btnOkForEnter
            // 
            this.btnOkForEnter = new System.Windows.Forms.Button();
            this.btnOkForEnter.Location = new System.Drawing.Point(4, 300);
            this.btnOkForEnter.Name = "btnOkForEnter";
            this.btnOkForEnter.Size = new System.Drawing.Size(0, 0);
            this.btnOkForEnter.TabIndex = 34;
            this.btnOkForEnter.TabStop = false;
            this.btnOkForEnter.UseVisualStyleBackColor = true;
            this.btnOkForEnter.Click += new System.EventHandler(this.btnOkForEnter_Click);

            //
            // cbCheckLockedRows
            //
            this.cbCheckLockedRows = new System.Windows.Forms.CheckBox();
            this.cbCheckLockedRows.AutoSize = true;
            this.cbCheckLockedRows.Location = new System.Drawing.Point(12, 351);
            this.cbCheckLockedRows.Name = "cbCheckLockedRows";
            this.cbCheckLockedRows.Size = new System.Drawing.Size(117, 17);
            this.cbCheckLockedRows.UseVisualStyleBackColor = true;
            this.cbCheckLockedRows.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.cbCheckLockedRows.CheckedChanged += new System.EventHandler(this.cbCheckLockedRows_CheckedChanged);
            this.cbCheckLockedRows.TabIndex = 35;
            this.cbCheckLockedRows.Text = "Check locked rows";

            this.cbWrapAround = new System.Windows.Forms.CheckBox();
            this.cbWrapAround.AutoSize = true;
            this.cbWrapAround.Location = new System.Drawing.Point(12, 375);
            this.cbWrapAround.Name = "cbWrapAround";
            this.cbWrapAround.Size = new System.Drawing.Size(88, 17);
            this.cbWrapAround.UseVisualStyleBackColor = true;
            this.cbWrapAround.Anchor = (AnchorStyles.Bottom| AnchorStyles.Left);
            this.cbWrapAround.CheckedChanged += new System.EventHandler(this.cbWrapAround_CheckedChanged);
            this.cbWrapAround.TabIndex = 36;
            this.cbWrapAround.Text = "Wrap around";

            tabControl1.SuspendLayout();
            tpSpelling.SuspendLayout();
            tpOptions.SuspendLayout();
            tpLists.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            tabControl1.Controls.Add(this.tpSpelling);
            tabControl1.Controls.Add(this.tpOptions);
            tabControl1.Controls.Add(tpLists);
            tabControl1.Location = new System.Drawing.Point(4, 4);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(496, 341);
            tabControl1.TabIndex = 0;
            tabControl1.SelectedIndexChanged += tabControl1_SelectedIndexChanged;
            // 
            // tpSpelling
            // 
            this.tpSpelling.Controls.Add(spellingControl1);
            this.tpSpelling.Location = new System.Drawing.Point(4, 22);
            this.tpSpelling.Name = "tpSpelling";
            this.tpSpelling.Padding = new System.Windows.Forms.Padding(3);
            this.tpSpelling.Size = new System.Drawing.Size(488, 315);
            tpSpelling.TabIndex = 0;
            tpSpelling.Text = "Spelling";
            tpSpelling.UseVisualStyleBackColor = true;
            tpSpelling.Enter += new System.EventHandler(this.tpSelling_Enter);
            // 
            // spellingControl1
            // 
            this.spellingControl1.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            spellingControl1.Dock = DockStyle.Fill;
            spellingControl1.Error = null;
            spellingControl1.IsChangeAll = false;
            spellingControl1.IsGrammarMode = false;
            spellingControl1.Location = new System.Drawing.Point(3, 3);
            spellingControl1.Name = "spellingControl1";
            spellingControl1.Size = new System.Drawing.Size(482, 309);
            spellingControl1.State = SpellingControlState.Initializing;
            spellingControl1.TabIndex = 0;
            // 
            // tpOptions
            // 
            this.tpOptions.Controls.Add(this.spellingOptionsControl1);
            this.tpOptions.Location = new System.Drawing.Point(4, 22);
            this.tpOptions.Name = "tpOptions";
            this.tpOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tpOptions.Size = new System.Drawing.Size(488, 335);
            this.tpOptions.TabIndex = 1;
            this.tpOptions.Text = "Options";
            this.tpOptions.UseVisualStyleBackColor = true;
            // 
            // spellingOptionsControl1
            // 
            this.spellingOptionsControl1.AutoSave = false;
            this.spellingOptionsControl1.DisplayedInSpellingForm = false;
            this.spellingOptionsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spellingOptionsControl1.Location = new System.Drawing.Point(3, 3);
            this.spellingOptionsControl1.Name = "spellingOptionsControl1";
            this.spellingOptionsControl1.Size = new System.Drawing.Size(482, 329);
            this.spellingOptionsControl1.TabIndex = 0;
            this.spellingOptionsControl1.Leave += new System.EventHandler(this.spellingOptionsControl1_Leave);
            // 
            // tpLists
            // 
            this.tpLists.Controls.Add(ignoreListsControl1);
            this.tpLists.Location = new System.Drawing.Point(4, 22);
            this.tpLists.Name = "tpLists";
            this.tpLists.Padding = new System.Windows.Forms.Padding(3);
            this.tpLists.Size = new System.Drawing.Size(488, 335);
            tpLists.TabIndex = 2;
            tpLists.Text = "Ignore these";
            tpLists.UseVisualStyleBackColor = true;
            // 
            // ignoreListsControl1
            // 
            ignoreListsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            ignoreListsControl1.ListChanged = new SimpleEventHandler(this.ignoreListsControl1_ListChanged);
            ignoreListsControl1.Location = new System.Drawing.Point(3, 3);
            ignoreListsControl1.Name = "ignoreListsControl1";
            ignoreListsControl1.Size = new System.Drawing.Size(451, 258);
            ignoreListsControl1.SettingsChanged = new SimpleEventHandler(this.ignoreListsControl1_SettingsChanged);
            ignoreListsControl1.TabIndex = 0;
            // 
            // btnClose
            // 
            btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(272, 376);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(112, 22);
            btnClose.TabIndex = 32;
            btnClose.Text = "&Close";
            btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnHelp
            // 
            btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnHelp.Location = new System.Drawing.Point(388, 376);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(112, 22);
            btnHelp.TabIndex = 33;
            btnHelp.Text = "&Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // SpellingForm
            // 
            this.AcceptButton = this.btnOkForEnter;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnClose;

            this.ClientSize = new System.Drawing.Size(504, 401);
            this.Controls.Add(this.cbWrapAround);
            this.Controls.Add(this.cbCheckLockedRows);
            this.Controls.Add(this.btnOkForEnter);
            this.Controls.Add(btnHelp);
            this.Controls.Add(btnClose);
            this.Controls.Add(tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpellingForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Spell checking";
            this.Activated += new System.EventHandler(SpellingForm_Activated);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SpellingForm_KeyDown);
            tabControl1.ResumeLayout(false);
            tpSpelling.ResumeLayout(false);
            tpOptions.ResumeLayout(false);
            tpLists.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs after the base class has raised the Closed event, so handlers of that event still
        /// see SpellingShown as it was.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            SpellingForm.SpellingShown = false;
        }

        /// <summary>
        /// Cancels any running search before the engine is uninitialized, so the search does not
        /// keep using an engine that is being shut down. If the as-you-type checker changed or the
        /// dictionary options changed, the providers for the target language are destroyed and the
        /// settings event carries the ignore-list flag. If only the ignore lists changed, the event
        /// is raised with true.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            CancelFindNextErrorIfNeeded();
            spellingController.UnInitializeEngine(true, true);

            string targetLangCode=RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLang);
            SpellChecker currentAsYouTypeChecker = SpellSettingsController.Instance.GetAsYoutTypeSpellChecker(targetLangCode);
            if ((currentAsYouTypeChecker != this.prevAsYouTypeChecker)||this.dictionaryOptionsChanged)
            {
                ActiveSpellingServices.Instance.ForceDestroyProviders(new List<string> { targetLang });
                ActiveSpellingServices.Instance.RaiseActiveSpellSettingsChanged(targetLang, this.ignoreListSettingsChanged);
            }
            else if (ignoreListSettingsChanged)
            {
                ActiveSpellingServices.Instance.RaiseActiveSpellSettingsChanged(targetLang, true);
            }

            this.dictionaryOptionsChanged = false;

            ignoreListSettingsChanged = false;

            // The ignore-list control is deactivated here only when the Lists tab is the page
            // being left, matching the bookkeeping done in tabControl1_SelectedIndexChanged.
            if (previousTabControlPage == tabControl1.TabPages.IndexOf(tpLists))
                ignoreListsControl1.OnDeactivated();

            ignoreListsControl1.OnClosed();

            if (!Owner.Enabled)
                Owner.Enabled = true;

            base.OnClosing(e);
        }

        /// <summary>
        /// Cancels only while the control is in the Searching state and a cancellation source
        /// exists, so it can be called at any time without effect.
        /// </summary>
        private void CancelFindNextErrorIfNeeded()
        {
            if (spellingControl1.State == SpellingControlState.Searching
                && spellingController.FindNextErrorTokenSource != null)
            {
                spellingController.FindNextErrorTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Faults are handled in a continuation: if the form is already disposing, the error is
        /// dropped. Otherwise the error is marshalled to the UI thread, the pending search is
        /// cancelled, the control goes back to Waiting and the inner exception is reported. A
        /// search that is not faulted passes through the continuation unchanged.
        /// </summary>
        public async Task FindNextError()
        {
            this.spellingControl1.State = SpellingControlState.Searching;

            await spellingControl1.FindNextError(false).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        if (this.Disposing || this.IsDisposed)
                            return;

                        InvokeHelper.SyncInvoke(this, () =>
                        {
                            CancelFindNextErrorIfNeeded();
                            this.spellingControl1.State = SpellingControlState.Waiting;

                            Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                        });
                    }
                }
            );
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(@"Spell-checking.html");
        }

        private void SpellingForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
                btnHelp_Click(null, null);
        }

        /// <summary>
        /// Saves the general and Hunspell spelling settings when they are dirty. A restart is
        /// requested only if a search has already begun, because a control still in Waiting has
        /// nothing to restart.
        /// </summary>
        private void spellingOptionsControl1_Leave(object sender, EventArgs e)
        {
            spellingOptionsLeft = true;

            if (SpellSettingsController.Instance.SettingsChanged)
            {
                SpellSettingsController.Instance.SaveSettings();

                // not necessary to restart spelling if it was not started (spellingControl1.State == Waiting)
                if (spellingControl1.State != SpellingControlState.Waiting)
                    restartSpelling = true;
            }

            if (HunspellSettingsController.Instance.SettingsChanged)
            {
                HunspellSettingsController.Instance.SaveChanges();

                // not necessary to restart spelling if it was not started (spellingControl1.State == Waiting)
                if (spellingControl1.State != SpellingControlState.Waiting)
                    restartSpelling = true;
            }
        }

        /// <summary>
        /// There are two paths to reinitialization. One is a saved settings change followed by
        /// leaving Options, for example changing a Hunspell setting during a search and then
        /// clicking back to Spelling. The other is the options control's SettingsChanged event. On
        /// a failed initialization the flags stay set, so the next entry tries again.
        /// </summary>
        private async void tpSelling_Enter(object sender, EventArgs e)
        {
            // restartSpelling = true если изменились настройки из tpOptions
            // spellingOptionsLeft = true если курсор покинул вкладку tpOptions
            if (restartSpelling && spellingOptionsLeft)
            {
                InitResult result = InitializeSpellingController();
                if (result == InitResult.InitSuccessful)
                {
                    restartSpelling = false;
                    dictionaryOptionsChanged = false;
                    functional = true;
                    await FindNextError();
                }
            }
            else if (dictionaryOptionsChanged)
            {
                InitResult result = InitializeSpellingController();
                if (result == InitResult.InitSuccessful)
                {
                    dictionaryOptionsChanged = false;
                    functional = true;
                    await FindNextError();
                }

            }

            spellingOptionsLeft = false;

            spellingControl1.UpdateIgnoreAllButtonState();
        }
        
        /// <summary>
        /// If either change flag is set, the old engine is uninitialized and a fresh controller
        /// replaces it before InitializeEngine runs. Each failure case shows a message, moves to
        /// Options when that tab exists, marks the form non-functional and sets restartSpelling. A
        /// result value not listed in the switch leaves functional unchanged and is returned as is.
        /// </summary>
        public InitResult InitializeSpellingController()
        {
            if (restartSpelling || dictionaryOptionsChanged)
            {
                spellingController.UnInitializeEngine(true, false);
                spellingController = new SpellingController(targetLang, translationDocument, translationControl, projectIgnoreLists);
                spellingControl1.SpellingController = spellingController;
                spellingController.IgnoreListController.IgnoreListResourceError += IgnoreListController_IgnoreListResourceError;
            }

            // A disposed form reports WordEngineNotFound without showing any message, so callers
            // can stop without touching the UI.
            if (this.IsDisposed)
            {
                functional = false;
                return InitResult.WordEngineNotFound;
            }

            var result = spellingController.InitializeEngine();

            // If isFirstInit it means that form was opened first time and there is no tpSpelling.
            // And we can't select tabControl1.SelectedIndex = 1 because exception will occur.
            if (result == InitResult.HunspellEngineNotFound && isFirstInit)
            {
                return result;
            }

            switch (result)
            {
                case InitResult.WordEngineNotFound:
                    {
                        string errorMsg = RentaZoResourceManager.Instance.GetString("Spelling.WordAPIError");
                        string errorCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                        MessageBox.Show(this, errorMsg, errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (this.tabControl1.TabPages.Contains(this.tpOptions))
                            this.tabControl1.SelectedTab = this.tpOptions;
                        this.restartSpelling = true;
                        this.functional = false;
                        break;
                    }
                case InitResult.NoDictionary:
                    {
                        string errorText = RentaZoResourceManager.Instance.GetString("Spelling.NoDictionary");
                        string errorCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                        string languageName = RentaZoResourceManager.Instance.GetLanguageString(targetLang);
                        MessageBox.Show(this, string.Format(errorText, languageName), errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (this.tabControl1.TabPages.Contains(this.tpOptions))
                            this.tabControl1.SelectedTab = this.tpOptions;
                        this.restartSpelling = true;
                        this.functional = false;
                        break;
                    }
                case InitResult.HunspellEngineNotFound:
                    {
                        // Answering Yes sends the user to Options. Any other answer switches the
                        // language's checker to MS Word, saves that choice, updates the options
                        // control and calls this method again. The recursive call rebuilds the
                        // controller again if either flag is still set.
                        using (ProdHunSpell prodHunSpell = new ProdHunSpell())
                        {
                            if (prodHunSpell.ShowDialog() == DialogResult.Yes)
                            {
                                if (this.tabControl1.TabPages.Contains(this.tpOptions))
                                    this.tabControl1.SelectedTab = this.tpOptions;
                                this.functional = false;
                                this.restartSpelling = true;
                                break;
                            }

                            string targetLangCode=RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLang);
                            SpellSettingsController.Instance.SetSpellChecker(targetLangCode, SpellChecker.MSWord);
                            SpellSettingsController.Instance.SaveSettings();
                            spellingOptionsControl1.SetSpellCheckerForCurrentLanguage(SpellChecker.MSWord, SpellChecker.MSWord);
                            return InitializeSpellingController();
                        }
                    }
                case InitResult.HunspellNoDictionariesLoaded:
                    {
                        string errorText = RentaZoResourceManager.Instance.GetString("Spelling.HunspellNoDictionariesLoaded");
                        string errorCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                        MessageBox.Show(this, errorText, errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (this.tabControl1.TabPages.Contains(this.tpOptions))
                            this.tabControl1.SelectedTab = this.tpOptions;
                        this.restartSpelling = true;
                        this.functional = false;
                        break;
                    }
                // Yes keeps the form functional with the dictionaries that did load, but still
                // sets restartSpelling so a later initialization retries a full load. No behaves
                // like the other failures.
                case InitResult.HunspellSomeDictionariesNotLoaded:
                    {
                        string errorText = RentaZoResourceManager.Instance.GetString("Spelling.HunspellSomeDictionariesNotLoaded");
                        string errorCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                        DialogResult dr = MessageBox.Show(this, errorText, errorCaption, MessageBoxButtons.YesNo);
                        if (dr == DialogResult.No)
                        {
                            if (this.tabControl1.TabPages.Contains(this.tpOptions))
                                this.tabControl1.SelectedTab = this.tpOptions;
                            this.restartSpelling = true;
                            this.functional = false;
                        }
                        else
                        {
                            this.restartSpelling = true;
                            this.functional = true;
                        }
                        break;
                    }
                case InitResult.InitSuccessful:
                    this.functional = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Checking the box here also raises cbWrapAround_CheckedChanged, which stores the value
        /// and puts the controller into wrap-around mode.
        /// </summary>
        private void spellingController_ChangedToWrapAroundMode(object sender, EventArgs e)
        {
            cbWrapAround.Checked = true;
        }

        /// <summary>
        /// This handles Enter through the zero-sized AcceptButton. On the Spelling tab, Enter
        /// applies the correction when an error is shown and closes the form otherwise. On the
        /// other tabs, Enter does nothing.
        /// </summary>
        private void btnOkForEnter_Click(object sender, EventArgs e)
        {
            if (this.tabControl1.SelectedTab == this.tpSpelling)
            {
                if (this.spellingControl1.HasError)
                {
                    this.spellingControl1.btnCorrection_Click(null, null);
                    return;
                }

                this.Close();
            }
        }

        /// <summary>
        /// Holds the index of the tab shown before the current one and starts at 0, the Spelling
        /// tab. It is looked up through IndexOf because the Lists tab moves from index 2 to 1 when
        /// Options is removed.
        /// </summary>
        int previousTabControlPage = 0;
        /// <summary>
        /// The new tab is activated before the old one is deactivated. For example, moving from
        /// Lists to Spelling skips OnActivated and calls OnDeactivated, because the previous index
        /// equals the index of the Lists tab.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tpLists) // tpLists page added
                ignoreListsControl1.OnActivated();

            if (previousTabControlPage == tabControl1.TabPages.IndexOf(tpLists))
                ignoreListsControl1.OnDeactivated();

            this.previousTabControlPage = this.tabControl1.SelectedIndex;
        }

        /// <summary>
        /// Set by the options control's SettingsChanged event, then cleared after a successful
        /// reinitialization or when the form closes.
        /// </summary>
        private bool dictionaryOptionsChanged = false;
        private void spellingOptionsControl1_SettingsChanged()
        {
            this.dictionaryOptionsChanged = true;
        }

        private void cbCheckLockedRows_CheckedChanged(object sender, EventArgs e)
        {
            // Save the value immediately because how can we decide when the spelling is closed as elsewhere?
            this.translationDocument.Accessor.ProjectContext.SpellcheckLockedRows
                = cbCheckLockedRows.Checked;
        }

        private void setGrammarMode(bool value)
        {
            IsGrammarMode = value;
        }

        /// <summary>
        /// Writes the choice to the project context and also switches the live controller, so a
        /// search already in progress follows the new mode.
        /// </summary>
        private void cbWrapAround_CheckedChanged(object sender, EventArgs e)
        {
            // Save the value immediately because how can we decide when the spelling is closed as elsewhere?
            this.translationDocument.Accessor.ProjectContext.SpellcheckWrapAround = cbWrapAround.Checked;
            this.spellingController.IsInWrapAroundMode = cbWrapAround.Checked;
        }

        /// <summary>
        /// Revalidates the shown error when focus returns from the main window, because the user
        /// may have edited the cell. If there is no active edit box, the form closes. For example,
        /// if the error's word range is 10 to 15 but the selection is now 12 to 12, the search
        /// restarts from a fresh start position after any dirty row is flushed.
        /// </summary>
        private async void SpellingForm_Activated(object sender, EventArgs e)
        {
            // Note: with toggling the wrap around check box, we switch this.spellingController.IsInWrapAroundMode.
            // Here we are in wrap around mode already, checking whether we can continue or not;
            // The original comment:
            // We were in wrap around mode - now the EditBox is on active, so the found error may have turned invalid.
            // We check if we can continue searching, and check if the error is really an error.
            if (!cbWrapAround.Checked)
                return;

            if (!spellingControl1.HasError)
                return;

            if (this.translationControl.ActiveEditBox == null)
            {
                this.Close();
                return;
            }

            IEditBox editBox = this.translationControl.ActiveTargetCell;
            int selStart = editBox.SelStart;
            int selEnd = editBox.SelEnd;
            IntRange editBoxRange = IntRange.CreateFromStartEnd(selStart, selEnd);

            SpellingError spellError = this.spellingControl1.Error;
            if(spellError == null)
                return;

            // If we're changing a word, it's inserted into the cell, and it is not an error,
            // but it's normal.
            // If we're in wrap around mode, we MUST NOT change the current position in the cell.
            if (this.spellingControl1.IsChangeAll)
                return;

            if(spellError.activeSegmentPos != translationControl.ActiveRowNum
                || translationControl.IsRowDirtyInView(spellError.activeSegmentPos)
                || editBoxRange != spellError.activeWordRange)
            {
                if (translationControl.IsRowDirtyInView(spellError.activeSegmentPos))
                    translationControl.FlushAllEditedData();
                // Flagged so that a later InitializeSpellingController call replaces the
                // controller, while the current controller is reset and searched again at once.
                this.restartSpelling = true;
                this.spellingControl1.Initialize();

                this.spellingController.InitializeStartPosition();
                await FindNextError();
            }
         }

        /// <summary>
        /// Adding or removing ignore-list entries and changing ignore-list settings both set the
        /// same flag, which OnClosing turns into a settings-changed event.
        /// </summary>
        private void ignoreListsControl1_ListChanged()
        {
            this.ignoreListSettingsChanged = true;
        }

        private void ignoreListsControl1_SettingsChanged()
        {
            this.ignoreListSettingsChanged = true;
        }
    }

    /// <summary>
    /// A plain holder for two public integers, both set by the constructor.
    /// </summary>
    public class SpellingSegment
    {
        public int num;
        public int pos;

        public SpellingSegment(int num, int pos)
        {
            this.num = num;
            this.pos = pos;
        }
    }
}
