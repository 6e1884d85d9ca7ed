/*
 * Shows a fixed tool-window dialog with three tabs: one runs spell checking over a translation
 * document's target language, one edits spelling options and one manages ignore lists. The
 * constructor builds a SpellingController from the document, its control and the project ignore
 * lists, and gives it to the spelling tab's control. The form listens to the controller for
 * ignore-list resource failures. Leaving the options page saves changed settings and can mark a
 * restart. Entering the spelling tab then rebuilds and initializes the controller through
 * InitializeSpellingController and asks it for the next error.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

using RentaZo;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Interfaces;
using RentaZo.Common.GUI;
using RentaZo.Common.Localizer;
using RentaZo.Translation;
using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;
using MouseCursor = RentaZo.Common.GUI.MouseCursor;
using ControlLocalizer = RentaZo.Common.Localizer.ControlLocalizer;
using HelpHelper = RentaZo.Controls.HelpHelper; // as in DynamicFilterForm

namespace RentaZo.Translation.Legacy
{
	public class SpellingForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Cleared by each error outcome of InitializeSpellingController and set again on success;
		/// read from outside through Functional.
		/// </summary>
		private bool functional = true;
		/// <summary>
		/// Static, so it is shared by all instances; this form only ever clears it, in OnClosed.
		/// </summary>
		public static bool SpellingShown = false;
		/// <summary>
		/// Replaced whenever InitializeSpellingController runs with a restart pending. Each
		/// replacement is handed again to spellingControl1 and subscribed again for ignore-list
		/// errors.
		/// </summary>
		private SpellingController spellingController;

		private string noSugg;

		private System.ComponentModel.Container components = null;
		private TranslationControl translationControl = null;
		private TranslationDocument translationDocument = null;
		private ProjectResourceRegistry projectIgnoreLists = null;

		/// <summary>
		/// Set when saved settings must reach a running check or after a failed initialization;
		/// tpSelling_Enter acts on it and clears it only after a successful initialization.
		/// </summary>
		private bool restartSpelling = false;
		
		private string targetLang;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tpSelling;
		private System.Windows.Forms.TabPage tpOptions;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnHelp;
		public bool isFirstInit;

		/// <summary>
		/// Resources whose failure has already been shown, so each failing resource gives at most
		/// one message box for the life of the form.
		/// </summary>
		private List<ResourceRef> errorMessageShowsResource = new List<ResourceRef>();
		private TabPage tpLists;
		private SpellingControl spellingControl1;
		private IgnoreListsControl ignoreListsControl1;
		private SpellingOptionsControl spellingOptionsControl1;
		private Button btnOkForEnter;
		/// <summary>
		/// Index of the tab chosen at the last change, -1 before any change; used to send the
		/// ignore-lists page (index 2) its deactivation.
		/// </summary>
		private int previousTabControlPage  = -1;

		/// <summary>
		/// InitializeComponent must run first, because the child controls it creates receive the
		/// language, controller and document below. The engine is not initialized here; that only
		/// happens in InitializeSpellingController.
		/// </summary>
		public SpellingForm ( TranslationDocument doc, TranslationControl ctrl ) {
			MouseCursor.Show();
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			this.Owner = RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.MainForm;

			this.translationControl = ctrl;
			this.translationDocument = doc;
			this.targetLang = translationDocument.TranslationEnv.LanguagePair.Target.LangCode;

			spellingOptionsControl1.SetLanguage(translationDocument.TranslationEnv.LanguagePair.Target);
			ignoreListsControl1.Language = translationDocument.TranslationEnv.LanguagePair.Target;

			noSugg = RentaZoResourceManager.Instance.GetString("Spelling.NoSuggestions");
			restartSpelling = false;

			projectIgnoreLists = doc.ProjectIgnoreLists;

			// The controller gets the target language code, the document, the translation control
			// and the project ignore lists.
			spellingController = new SpellingController(translationDocument.TranslationEnv.LanguagePair.Target.LangCode, translationDocument, translationControl, projectIgnoreLists);
            spellingController.IgnoreListController.IgnoreListResourceError += IgnoreListController_IgnoreListResourceError;
			this.spellingControl1.SpellingController = spellingController;
			
			this.spellingControl1.translationControl = translationControl;
			this.spellingControl1.translationDocument = translationDocument;

			this.spellingOptionsControl1.HideLanguageList();
			this.spellingOptionsControl1.SavePresently = true;
			this.ignoreListsControl1.Language = translationDocument.TranslationEnv.LanguagePair.Target;
			this.ignoreListsControl1.ProjectIgnoreLists =  projectIgnoreLists;
			
		}

		/// <summary>
		/// A resource counts as already reported when its Url and Guid match an entry in
		/// errorMessageShowsResource. For example, three failures on one resource raise a single
		/// error box.
		/// </summary>
		void IgnoreListController_IgnoreListResourceError(List<KeyValuePair<ResourceRef, Exception>> unavailableResources)
		{
			foreach (KeyValuePair<ResourceRef, Exception> refErrorPair in unavailableResources)
			{
				if (!ResourceRef.ListContains(errorMessageShowsResource, refErrorPair.Key.Url, refErrorPair.Key.Guid))
				{
					errorMessageShowsResource.Add(refErrorPair.Key);
					MessageBox.Show(this, refErrorPair.Value.Message, AppDefines.AppName, MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The engine shutdown and component disposal run only on explicit disposal, not from a
			// finalizer.
			if( disposing )
			{
                if (spellingController != null)
                {
                    spellingController.UnInitializeEngine(disposing);
                }
				if(components != null)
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpSelling = new System.Windows.Forms.TabPage();
            this.spellingControl1 = new RentaZo.Translation.SpellingControl();
            this.tpOptions = new System.Windows.Forms.TabPage();
            this.spellingOptionsControl1 = new RentaZo.Translation.Legacy.SpellingOptionsControl();
            this.tpLists = new System.Windows.Forms.TabPage();
            this.ignoreListsControl1 = new RentaZo.Translation.IgnoreListsControl();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnOkForEnter = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tpSelling.SuspendLayout();
            this.tpOptions.SuspendLayout();
            this.tpLists.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpSelling);
            this.tabControl1.Controls.Add(this.tpOptions);
            this.tabControl1.Controls.Add(this.tpLists);
            this.tabControl1.Location = new System.Drawing.Point(4, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(465, 290);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tpSelling
            // 
            this.tpSelling.Controls.Add(this.spellingControl1);
            this.tpSelling.Location = new System.Drawing.Point(4, 22);
            this.tpSelling.Name = "tpSelling";
            this.tpSelling.Padding = new System.Windows.Forms.Padding(3);
            this.tpSelling.Size = new System.Drawing.Size(457, 264);
            this.tpSelling.TabIndex = 0;
            this.tpSelling.Text = "Spelling";
            this.tpSelling.UseVisualStyleBackColor = true;
            this.tpSelling.Enter += new System.EventHandler(this.tpSelling_Enter);
            // 
            // spellingControl1
            // 
            this.spellingControl1.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.spellingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spellingControl1.Location = new System.Drawing.Point(3, 3);
            this.spellingControl1.Name = "spellingControl1";
            this.spellingControl1.Size = new System.Drawing.Size(451, 258);
            this.spellingControl1.State = RentaZo.Translation.SpellingControlState.Searching;
            this.spellingControl1.TabIndex = 0;
            // 
            // tpOptions
            // 
            this.tpOptions.Controls.Add(this.spellingOptionsControl1);
            this.tpOptions.Location = new System.Drawing.Point(4, 22);
            this.tpOptions.Name = "tpOptions";
            this.tpOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tpOptions.Size = new System.Drawing.Size(457, 264);
            this.tpOptions.TabIndex = 1;
            this.tpOptions.Text = "Options";
            this.tpOptions.UseVisualStyleBackColor = true;
            // 
            // spellingOptionsControl1
            // 
            this.spellingOptionsControl1.AlwaysApplyMode = true;
            this.spellingOptionsControl1.AlwaysInitMode = true;
            this.spellingOptionsControl1.AskUserToConfirmLeavingPageIfChanged = false;
            this.spellingOptionsControl1.Location = new System.Drawing.Point(3, 3);
            this.spellingOptionsControl1.Name = "spellingOptionsControl1";
            this.spellingOptionsControl1.Size = new System.Drawing.Size(453, 258);
            this.spellingOptionsControl1.TabIndex = 0;
            this.spellingOptionsControl1.Leave += new System.EventHandler(this.spellingOptionsControl1_Leave);
            // 
            // tpLists
            // 
            this.tpLists.Controls.Add(this.ignoreListsControl1);
            this.tpLists.Location = new System.Drawing.Point(4, 22);
            this.tpLists.Name = "tpLists";
            this.tpLists.Padding = new System.Windows.Forms.Padding(3);
            this.tpLists.Size = new System.Drawing.Size(457, 264);
            this.tpLists.TabIndex = 2;
            this.tpLists.Text = "Ignore lists";
            this.tpLists.UseVisualStyleBackColor = true;
            // 
            // ignoreListsControl1
            // 
            this.ignoreListsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ignoreListsControl1.Location = new System.Drawing.Point(3, 3);
            this.ignoreListsControl1.Name = "ignoreListsControl1";
            this.ignoreListsControl1.Size = new System.Drawing.Size(451, 258);
            this.ignoreListsControl1.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnClose.Location = new System.Drawing.Point(241, 300);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(112, 22);
            this.btnClose.TabIndex = 32;
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(357, 300);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(112, 22);
            this.btnHelp.TabIndex = 33;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnOkForEnter
            // 
            this.btnOkForEnter.Location = new System.Drawing.Point(4, 300);
            this.btnOkForEnter.Name = "btnOkForEnter";
            this.btnOkForEnter.Size = new System.Drawing.Size(0, 0);
            this.btnOkForEnter.TabIndex = 34;
            this.btnOkForEnter.TabStop = false;
            this.btnOkForEnter.UseVisualStyleBackColor = true;
            this.btnOkForEnter.Click += new System.EventHandler(this.btnOkForEnter_Click);
            // 
            // SpellingForm
            // 
            this.AcceptButton = this.btnOkForEnter;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(473, 325);
            this.Controls.Add(this.btnOkForEnter);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpellingForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Spell checking";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SpellingForm_KeyDown);
            this.tabControl1.ResumeLayout(false);
            this.tpSelling.ResumeLayout(false);
            this.tpOptions.ResumeLayout(false);
            this.tpLists.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Releases the engine before closing. Escape also reaches this handler, because btnClose
		/// is the form's CancelButton.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
            spellingController.UnInitializeEngine(true);
			this.Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			SpellingForm.SpellingShown = false;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// If the ignore-lists page is still selected, it gets here the deactivation it would
			// otherwise get from a tab change, before the final close notification.
			if (previousTabControlPage == 2)
				ignoreListsControl1.OnDeactivated();
			ignoreListsControl1.OnClosed();
			base.OnClosing (e);
		}

		/// <summary>
		/// Runs the search synchronously with no cancellation and shows the result in the spelling
		/// control.
		/// </summary>
		public void FindNextError()
		{
			spellingControl1.Error = spellingController.FindNextError(System.Threading.CancellationToken.None);
		}

		public bool Functional
		{
			get
			{
				return functional;
			}
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			HelpHelper.ShowHelp(AppDefines.HelpFileName, "Spell_checking_dialog.html");
		}

		private void SpellingForm_KeyDown(object sender, KeyEventArgs e)
		{

		}

		/// <summary>
		/// The two settings controllers are checked separately, and either one can mark a restart.
		/// A restart is marked only when the spelling control is not in the Waiting state.
		/// </summary>
		private void spellingOptionsControl1_Leave(object sender, EventArgs e)
		{
			if (SpellSettingsController.Instance.SettingsChanged)
			{
				SpellSettingsController.Instance.SaveSettings();
				if (spellingControl1.State != SpellingControlState.Waiting)
					restartSpelling = true;
			}

			if (HunspellSettingsController.Instance.SettingsChanged)
			{
				HunspellSettingsController.Instance.SaveChanges();

				if (spellingControl1.State != SpellingControlState.Waiting)
					restartSpelling = true;
			}
		}

		/// <summary>
		/// Both branches initialize again and search again. On failure, restartSpelling stays as
		/// InitializeSpellingController left it, so the next visit tries again. The ignore-all
		/// button state is refreshed on every entry.
		/// </summary>
		private void tpSelling_Enter(object sender, EventArgs e)
		{
			if (restartSpelling)
			{
				InitResult initResult = InitializeSpellingController();
				if (initResult == InitResult.Success)
				{
					restartSpelling = false;
					spellingOptionsControl1.settingsChanged = false;
					functional = true;

					spellingControl1.Error = spellingController.FindNextError(System.Threading.CancellationToken.None);
				}
			}
			else if (spellingOptionsControl1.settingsChanged)
			{
				InitResult initResult = InitializeSpellingController();
				if (initResult == InitResult.Success)
				{
					spellingOptionsControl1.settingsChanged = false;
					functional = true;
					spellingControl1.Error = spellingController.FindNextError(System.Threading.CancellationToken.None);
				}
			}

			spellingControl1.UpdateIgnoreAllButtonState();
		}

		/// <summary>
		/// With a restart or an option change pending, the old engine is shut down and a new
		/// controller replaces it before InitializeEngine runs; otherwise the existing controller
		/// is initialized again. DoEvents lets queued UI messages run before engine initialization.
		/// </summary>
		public InitResult InitializeSpellingController()
		{
			if (restartSpelling || spellingOptionsControl1.settingsChanged)
			{
				this.spellingController.UnInitializeEngine(true);

				spellingController = new SpellingController(targetLang, translationDocument, translationControl, projectIgnoreLists);
				this.spellingControl1.SpellingController = spellingController;
                spellingController.IgnoreListController.IgnoreListResourceError += IgnoreListController_IgnoreListResourceError;
			}
			System.Windows.Forms.Application.DoEvents();
			InitResult initResult = spellingController.InitializeEngine();
			// On a first initialization, a missing Hunspell engine is returned to the caller
			// without showing any dialog.
			if (initResult == InitResult.HunspellEngineNotFound && isFirstInit)
			{
                return initResult;
			}

			// Most error outcomes below end on the Options tab (index 1) with a restart pending
			// and functional cleared. The exceptions are the Word fallback retry and continuing
			// with partly loaded dictionaries.
			switch (initResult)
			{
				case InitResult.WordApiError:
					string wordErrorMessage = RentaZoResourceManager.Instance.GetString("Spelling.WordAPIError");
					string wordErrorCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
					MessageBox.Show(this, wordErrorMessage, wordErrorCaption, MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					tabControl1.SelectedIndex = 1;
					restartSpelling = true;
					functional = false;
					break;
				case InitResult.NoDictionary:
					string noDictErrorMessage = RentaZoResourceManager.Instance.GetString("Spelling.NoDictionary");
					string noDictErrorCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
					// The localized language name fills the placeholder in the no-dictionary
					// message.
					string language = RentaZoResourceManager.Instance.GetLanguageString(targetLang);
					MessageBox.Show(this, string.Format(noDictErrorMessage, language), noDictErrorCaption, MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					tabControl1.SelectedIndex = 1;
					restartSpelling = true;
					functional = false;
					break;
				case InitResult.HunspellEngineNotFound:
					// Yes sends the user to the Options tab. Any other answer switches the
					// language to the MS Word checker, saves that choice and calls this method
					// again, returning that result.
					ProdHunSpell prodHunSpellFormMsgBox = new ProdHunSpell();
					DialogResult prodHunSpellResult = prodHunSpellFormMsgBox.ShowDialog();
					prodHunSpellFormMsgBox.Dispose();
					if (prodHunSpellResult == DialogResult.Yes)
					{
						tabControl1.SelectedIndex = 1;
						functional = false;
						restartSpelling = true;
					}
					else
					{
						// SpellSettingsController is given the non-ISO form of the target language
						// code.
						string lngColation = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(targetLang);
						SpellSettingsController.Instance.SetSpellChecker(lngColation,SpellChecker.MSWord);
						SpellSettingsController.Instance.SaveSettings();
						spellingOptionsControl1.SetSpellChecker(SpellChecker.MSWord);
						return InitializeSpellingController();
					}
					break;
				case InitResult.HunspellNoDictionariesLoaded:
					string hunspellNoDictErrorMessage = RentaZoResourceManager.Instance.GetString("Spelling.HunspellNoDictionariesLoaded");
					string hunSpellerrorCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
					MessageBox.Show(this, hunspellNoDictErrorMessage, hunSpellerrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					tabControl1.SelectedIndex = 1;
					restartSpelling = true;
					functional = false;
					break;
				case (InitResult)(-1): // the older HunspellDllNotLoaded: no current engine reports it (a Hunspell library that does not load gives HunspellEngineNotFound, the older ProdNoWord above)
					string hunspellDllNotLoadedMessage = RentaZoResourceManager.Instance.GetString("Spelling.HunspellDllNotLoaded");
					string hunspellLoadedErrorCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
					MessageBox.Show(this, hunspellDllNotLoadedMessage, hunspellLoadedErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					tabControl1.SelectedIndex = 1;
					restartSpelling = true;
					functional = false;
					break;
				case InitResult.HunspellSomeDictionariesNotLoaded:
					string hunspellSomeDictNotLoadedMessage = RentaZoResourceManager.Instance.GetString("Spelling.HunspellSomeDictionariesNotLoaded");
					string hunspellSomeDictNotLoadedCaption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
					// No goes to the Options tab and marks a restart; Yes continues with whichever
					// dictionaries did load.
					DialogResult dialogResult = MessageBox.Show(this, hunspellSomeDictNotLoadedMessage, hunspellSomeDictNotLoadedCaption, MessageBoxButtons.YesNo);
					if (dialogResult == DialogResult.No)
					{
						tabControl1.SelectedIndex = 1;
						restartSpelling = true;
						functional = false;
					}
					else
					{
						// Continuing keeps the dialog functional and treats the loaded
						// dictionaries as a successful initialization.
						restartSpelling = false;
						functional = true;
						// Reporting Success makes tpSelling_Enter start searching just as after a
						// full success.
						initResult = InitResult.Success;
					}
					break;				
				case InitResult.Success:
					functional = true;
					break;
				default:			
					break;
			}

			return initResult;
		}

		/// <summary>
		/// Handler of the form's AcceptButton: Enter applies the correction only while the Spelling
		/// tab is selected and does nothing on the other tabs.
		/// </summary>
		private void btnOkForEnter_Click(object sender, EventArgs e)
		{
			if (this.tabControl1.SelectedTab == this.tpSelling)
				spellingControl1.btnCorrection_Click(null,null);
		}

		/// <summary>
		/// Compares the new index with the one recorded at the last change to tell the ignore-lists
		/// page (index 2) when it gains or loses the selection.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tabControl1.SelectedIndex == 2)
				ignoreListsControl1.OnActivated();
			if (previousTabControlPage == 2)
				ignoreListsControl1.OnDeactivated();
			previousTabControlPage = tabControl1.SelectedIndex;
		}
	}
}
