/*
 * Provides a manual term lookup panel: the user types a term, picks optional source and target
 * languages and a subject, and hits from the term bank web service are shown as HTML. A search
 * starts on the UI thread in btnSearch_Click, which shows an in-progress state and queues
 * doSearchSafe on the thread pool. doSearch calls the service and retries once after a fresh login
 * when the answer is empty. It then parses the hits, fetches each full entry and passes the list
 * back through Invoke to searchReady. Errors go through signalHTMLControl, which sets the shared
 * htmlControl state on the UI thread, and the control also takes dictated text and four editing
 * commands.
 */
using Bridarix.Utils;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Dictation;
using RentaZo.Controls.Dictation.Entities;
using RentaZo.EuroTermBank.ETBWebService;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.TBInterfaces;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using LanguageControl = RentaZo.Controls.LanguageControl;
using Language = RentaZo.Languages.Language;

namespace RentaZo.EuroTermBank
{
    /// <summary>
    /// Implements IDictationTarget so the host dictation service can send recognized text and
    /// commands into tbText.
    /// </summary>
    public class ManualLookupControl : UserControl, IDictationTarget
    {
        /// <summary>
        /// Command ids sent to the command manager to get spoken phrases. They match the cases in
        /// ExecuteCommand and CanCommandExecute, so a new id needs a case in both.
        /// </summary>
        private static string[] supportedDictationCommands = new string[4]
        {
            "Undo",
            "SelectAll",
            "GoToEnd",
            "GoToStart"
        };

        /// <summary>
        /// Web service proxy used for search, login and entry retrieval. It is set through the
        /// Service property and must be set before any search runs.
        /// </summary>
        private Service service;

        /// <summary>
        /// Supplies MinimumRank, the lowest rank a hit needs to be kept in doSearch.
        /// </summary>
        private Settings settings;

        /// <summary>
        /// Holds the display state and the results. Every change of State here is followed by
        /// RefreshInPage so the page is redrawn.
        /// </summary>
        private ManualLookupHTMLControl htmlControl;

        /// <summary>
        /// Makes OnActivate start the automatic search only once.
        /// </summary>
        private bool firstActivation = true;

        private bool searchInTarget;

        /// <summary>
        /// Initial term from the constructor. When it is not empty, the first activation searches
        /// for it without any user action.
        /// </summary>
        private string searchTerm;

        /// <summary>
        /// Built from the source language. It stays null if no source language is selected at load
        /// and none is chosen later.
        /// </summary>
        private DictationContext dictationContext;

        /// <summary>
        /// Set by PluginName and checked by OnActivate to block the automatic first search.
        /// </summary>
        private bool disabled;

        /// <summary>
        /// Maps subject id to display name. Each pair becomes a combo item, so the Key of the
        /// selected item is the subject id sent to the service.
        /// </summary>
        private Dictionary<string, string> SubjectList;

        private IContainer components;

        private Label label1;

        private Label lbFrom;

        private Label lbTo;

        private TextBox tbText;

        private Button btnSearch;

        private ComboBox cbSubject;

        private Button btnClose;

        private LanguageControl lcFrom;

        private LanguageControl lcTo;

        private HtmlPanel htmlResults;

        private Label label2;

        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkOnlineLookup;

        private Button btnHelp;

        public Service Service
		{
			set
			{
				service = value;
			}
		}

		public Settings Settings
		{
			set
			{
				settings = value;
			}
		}

		/// <summary>
		/// A plugin name found in the disabled list locks every input and shows the disabled page.
		/// Any other name changes nothing, so setting it never re-enables the control. It relies on
		/// htmlControl, which only the two-argument constructor creates.
		/// </summary>
		public string PluginName
		{
			set
			{
				if (LookupSettings.Instance.TBDisabledPlugins.Contains(value))
				{
					disabled = true;
					tbText.Enabled = false;
					btnSearch.Enabled = false;
					lcFrom.Enabled = false;
					lcTo.Enabled = false;
					cbSubject.Enabled = false;
					htmlControl.State = ManualLookupState.DISABLED;
					htmlControl.RefreshInPage();
				}
			}
		}

		public DictationContext DictationContext => dictationContext;

		public RecognitionHints DictationHints => null;

		/// <summary>
		/// Builds only the designer layout. Subjects, languages and the HTML result page are set up
		/// only by the other constructor.
		/// </summary>
		public ManualLookupControl()
        {
            InitializeComponent();
        }

        public ManualLookupControl(bool searchInTarget, string searchTerm)
		{
			InitializeComponent();
            // Must follow InitializeComponent, because it fills cbSubject.
            InitializeSubjects();
			this.searchInTarget = searchInTarget;
			this.searchTerm = searchTerm;
			if (searchTerm != null)
			{
				tbText.Text = searchTerm;
			}
			// An empty selection in either language box means any language, which btnSearch_Click
			// later turns into an empty language code.
			lcFrom.DefaultText = lcTo.DefaultText = RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.AnyLanguage");
			string[] languages = LanguageHelper.Languages;
			List<string> list = new List<string>();
			string[] array = languages;
			foreach (string text in array)
			{
				// Keeps only codes without a hyphen, so regional variants such as en-US are
				// dropped and only major languages are listed.
				if (text.IndexOf('-') == -1)
				{
					list.Add(text);
				}
			}
			lcFrom.Initialize(list.ToArray(), false);
			lcTo.Initialize(list.ToArray(), false);
			// The HTML control gets the same subject table as the combo box.
			htmlControl = new ManualLookupHTMLControl(null);
			htmlControl.Subjects = SubjectList;
			htmlResults.HtmlPage = new ManuallookupHTMLPage(ParentForm, htmlControl, null);
			lnkOnlineLookup.LinkClicked += lnkOnlineLookup_LinkClicked;
			// Only the source language drives dictation, so only lcFrom is watched.
			lcFrom.SelectedLanguageChanged += LcFrom_SelectedLanguageChanged;
		}

		/// <summary>
		/// Preselects both language boxes from language codes.
		/// </summary>
		public void SetCurrentLanguages(string source, string target)
		{
			lcFrom.SetSelectedLanguageFromLangCode(source);
			lcTo.SetSelectedLanguageFromLangCode(target);
		}

		/// <summary>
		/// On the first activation only, runs the search for the constructor's term if one was
		/// given and the control is not disabled. Later activations do nothing.
		/// </summary>
		public void OnActivate()
		{
			if (firstActivation)
			{
				firstActivation = false;
				if (!disabled && searchTerm != null && searchTerm != "")
				{
					btnSearch_Click(null, new EventArgs());
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The dictation service is looked up by name. The control registers itself as the
			// target even when no context could be built.
			IHeyRentaZoService dependency = DependencyCollector.GetDependency<IHeyRentaZoService>("HeyRentaZoService");
			if (lcFrom.SelectedLanguage != null)
			{
				dictationContext = new DictationContext(lcFrom.SelectedLanguage.LangCode, dependency.CommandManager.GetCommandPhrases(lcFrom.SelectedLanguage.LangCode, supportedDictationCommands));
			}
			dependency.SetDictationTarget(this);
		}

		/// <summary>
		/// The subject list must hold at least one entry, because index 0 is selected here.
		/// btnSearch_Click casts SelectedItem to a pair, so a selection must always exist.
		/// </summary>
		private void InitializeSubjects()
        {
            SubjectList = ETBSubjectListHelper.Instance.GetSubjectList();
            foreach (KeyValuePair<string, string> item in SubjectList)
            {
                cbSubject.Items.Add(item);
            }
            cbSubject.DisplayMember = "Value";
            cbSubject.ValueMember = "Key";
            cbSubject.SelectedIndex = 0;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ParentForm.Close();
        }

        /// <summary>
        /// An empty search box does nothing. A missing account name or password hash shows a
        /// message instead of calling the service. The four values are packed in the order
        /// doSearchSafe unpacks them.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            string text = tbText.Text;
            if (!(text == ""))
            {
                if (Settings.UserName == "" || Settings.PasswordHash == "")
                {
                    htmlControl.State = ManualLookupState.MSG_MISSINGACCINFO;
                    htmlControl.RefreshInPage();
                    return;
                }
                // The service takes two-letter codes, so the three-letter major language code is
                // converted, for example eng to en. A box left at any language gives an empty
                // string.
                string srcLang = (lcFrom.SelectedLanguage != null) ? LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(lcFrom.SelectedLanguage.MajorLang) : "";
                string trgLang = (lcTo.SelectedLanguage != null) ? LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(lcTo.SelectedLanguage.MajorLang) : "";
                string key = ((KeyValuePair<string, string>)cbSubject.SelectedItem).Key;
                htmlControl.State = ManualLookupState.MSG_INPROGRESS;
                htmlControl.RefreshInPage();
                // The blocking web calls run on a pool thread, so the UI stays responsive while
                // the in-progress page is shown.
                ThreadPool.QueueUserWorkItem(doSearchSafe, new string[4]
                {
                    text,
                    srcLang,
                    trgLang,
                    key
                });
            }
        }

        /// <summary>
        /// Does a linear scan and returns the first entry with the id, or null. doSearch uses it so
        /// an id hit more than once is fetched and listed only once.
        /// </summary>
        private static Entry findResultByID(List<Entry> resultsSoFar, int id)
        {
            foreach (Entry item in resultsSoFar)
            {
                if (item.ID == id)
                {
                    return item;
                }
            }
            return null;
        }

        // Sends the search; on an error it is reported, the control shows it, and false is returned.
        private bool search(string searchtext, string srcLang, string trgLang, string subject, out string result)
        {
            try
            {
                // The result is the raw XML answer that TBXParser.ParseResult reads. Only the
                // named flags are set here, and an exact-match search is requested.
                result = service.search(Settings.UserName, Settings.PasswordHash, searchtext, true, searchInMeaning: false, searchInDefinition: false, searchInExact: true, srcLang, subject, "", "", trgLang, 0, rankOnly: false);
                return true;
            }
            catch (Exception arg)
            {
                TBAddinException ex = new TBAddinException(RentaZoResourceManager.Instance.GetTrickyString("EuroTermBank.ManualLookup.ErrorOccured", null), "Unexpected error occurred.", arg);
                ExceptionHandler.Instance.ProcessException(ex, true);
                // This runs on the pool thread, so signalHTMLControl passes the error state over
                // to the UI thread.
                signalHTMLControl(ManualLookupState.MSG_ERROR);
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Runs on a pool thread. Any failure shows a state and returns without delivering results,
        /// and only a full run reaches searchReady.
        /// </summary>
        private void doSearch(string searchtext, string srcLang, string trgLang, string subject)
        {
            List<Entry> list = new List<Entry>();
            string result;
            List<ResultItem> list2;
            if (!search(searchtext, srcLang, trgLang, subject, out result))
            {
                return;
            }
            // An empty answer can mean an expired login. A login is attempted, and processing
            // stops only if it returns zero or less. Otherwise the search is sent again.
            if (result == null || result == "")
            {
                if (service.login(Settings.UserName, Settings.PasswordHash) <= 0)
                {
                    TBAddinException ex2 = new TBAddinException(RentaZoResourceManager.Instance.GetString("EuroTermBank.Service.LoginUnsuccessfull"), "Failed to log in to the EuroTermBank service at http://api.eurotermbank.com. Please contact EuroTermBank support.", null);
                    ExceptionHandler.Instance.ProcessException(ex2, true);
                    signalHTMLControl(ManualLookupState.MSG_LOGINUNSUCC);
                    return;
                }
                // A second empty answer is not retried and goes straight on to parsing.
                if (!search(searchtext, srcLang, trgLang, subject, out result))
                {
                    return;
                }
            }
            try
            {
                // A malformed response shows the bad-response state. Other exceptions from parsing
                // propagate to doSearchSafe.
                list2 = TBXParser.ParseResult(result);
            }
            catch (XmlException arg2)
            {
                TBAddinException ex3 = new TBAddinException(RentaZoResourceManager.Instance.GetString("EuroTermBank.Service.BadResponse"), "Failed to interpret response from EuroTermBank.", arg2);
                ExceptionHandler.Instance.ProcessException(ex3, true);
                signalHTMLControl(ManualLookupState.MSG_BADRESPONSE);
                return;
            }
            foreach (ResultItem item2 in list2)
            {
                // With MinimumRank 50, a hit of rank 40 is skipped and a hit of rank 50 is kept.
                if (item2.Rank < settings.MinimumRank)
                {
                    continue;
                }
                // Hits that share an ID produce one entry. The first qualifying hit sets its rank,
                // source term and subjects.
                Entry entry = findResultByID(list, item2.ID);
                if (entry == null)
                {
                    string fullEntry;
                    try
                    {
                        // Makes one web call per distinct entry. A single failure stops the whole
                        // search, shows the error and discards the entries fetched so far.
                        fullEntry = service.get_entry_with_id(Settings.UserName, Settings.PasswordHash, item2.ID);
                    }
                    catch (Exception arg3)
                    {
                        TBAddinException ex4 = new TBAddinException(RentaZoResourceManager.Instance.GetTrickyString("EuroTermBank.ManualLookup.ErrorOccured", null), "Unexpected error occurred.", arg3);
                        ExceptionHandler.Instance.ProcessException(ex4, true);
                        signalHTMLControl(ManualLookupState.MSG_ERROR);
                        return;
                    }
                    // Builds the language filter for parsing, target first and then source, and
                    // adds the source only when a target is set. For example, target de with
                    // source en gives {de, en}. With no target the list stays empty and null is
                    // passed.
                    List<string> list3 = new List<string>();
                    if (!string.IsNullOrEmpty(trgLang))
                    {
                        list3.Add(trgLang);
                        if (!string.IsNullOrEmpty(srcLang))
                        {
                            list3.Add(srcLang);
                        }
                    }
                    entry = TBXParser.ParseEntry(fullEntry, list3.Count == 0 ? null : list3.ToArray());
                    // Values from the hit list overwrite the same fields in the parsed entry.
                    entry.ID = item2.ID;
                    entry.Rank = item2.Rank;
                    entry.SourceTerm = item2.SourceTerm;
                    foreach (string subjectID in item2.SubjectIDs)
                    {
                        entry.SubjectIDs.Add(subjectID);
                    }
                    list.Add(entry);
                }
            }
            try
            {
                // Invoke blocks until searchReady has run on the UI thread. The
                // InvalidOperationException that Invoke throws when the control has no handle,
                // such as after the form closes, is swallowed, so late results are dropped.
                Invoke(new searchReadyDelegate(searchReady), list);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Entry point for the thread pool. It unpacks the array in btnSearch_Click order and
        /// catches every exception, because an exception left unhandled on a pool thread would end
        /// the process.
        /// </summary>
        private void doSearchSafe(object array)
        {
            string[] array2 = (string[])array;
            string searchtext = array2[0];
            string srcLang = array2[1];
            string trgLang = array2[2];
            string subject = array2[3];
            try
            {
                doSearch(searchtext, srcLang, trgLang, subject);
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
            }
        }

        /// <summary>
        /// Runs on the UI thread and shows the READY state with the results, even when the list is
        /// empty.
        /// </summary>
        private void searchReady(List<Entry> results)
        {
            htmlControl.State = ManualLookupState.READY;
            htmlControl.Results = results;
            htmlControl.RefreshInPage();
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread it calls itself again through Invoke
        /// and is swallowed if the control is gone. On the UI thread it sets the state and redraws.
        /// </summary>
        private void signalHTMLControl(ManualLookupState state)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new signalHTMLControlDelegate(signalHTMLControl), state);
                }
                catch (InvalidOperationException)
                {
                }
            }
            else
            {
                htmlControl.State = state;
                htmlControl.RefreshInPage();
            }
        }

        /// <summary>
        /// Opens the term bank website in the default browser. If that fails, a message box is
        /// shown instead of an error.
        /// </summary>
        private void lnkOnlineLookup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start("http://www.eurotermbank.com");
            }
            catch (Exception)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.CannotOpenBrowser"), AppDefines.AppName);
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("look_up_term_dialog.html");
        }

        /// <summary>
        /// Enter runs the same search handler as the Go button. Escape closes the hosting form.
        /// </summary>
        private void tbText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnSearch.PerformClick();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                ParentForm.Close();
            }
        }

        private delegate void searchReadyDelegate(List<Entry> results);

        private delegate void signalHTMLControlDelegate(ManualLookupState state);

        /// <summary>
        /// Ignores null or empty recognized text and inserts the rest into the search box.
        /// </summary>
        public void InsertText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                TextBox textBox = tbText;
                if (textBox != null)
                {
                    SpeechInserter.InsertRecognizedText(textBox, text);
                }
            }
        }

        public void DictationStatusChanged(HeyRentaZoDictationState dictationStatusChangedParams)
        {
        }

        public void AsyncInvoke(Action action)
        {
            InvokeHelper.AsyncInvoke(this, action);
        }

        /// <summary>
        /// Returns true for the four known ids even when tbText is null, and false for any other
        /// id. GoToEnd puts the caret after the last character: for the text abc, SelectionStart
        /// becomes 3 with nothing selected.
        /// </summary>
        public bool ExecuteCommand(DictationCommand command, object parameter = null)
        {
			switch (command.DictationCommandId)
			{
				case "Undo":
					tbText?.Undo();
					return true;
				case "SelectAll":
					tbText?.SelectAll();
					return true;
				case "GoToEnd":
					if (tbText != null)
					{
						tbText.SelectionStart = tbText.Text.Length;
						tbText.SelectionLength = 0;
					}
					return true;
				case "GoToStart":
					if (tbText != null)
					{
						tbText.SelectionStart = 0;
						tbText.SelectionLength = 0;
					}
					return true;
				default:
					return false;
			}
        }

        /// <summary>
        /// Undo and the caret moves need only tbText to exist. SelectAll also needs it to be
        /// selectable.
        /// </summary>
        public bool CanCommandExecute(DictationCommand command, object parameter = null)
        {
            switch (command.DictationCommandId)
            {
                case "Undo":
                case "GoToEnd":
                case "GoToStart":
                    return tbText != null;
                case "SelectAll":
                    return tbText?.CanSelect ?? false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rebuilds the dictation context for the new source language so spoken commands use that
        /// language's phrases.
        /// </summary>
        private void LcFrom_SelectedLanguageChanged(object sender, Language newLanguage)
        {
            IHeyRentaZoService dependency = DependencyCollector.GetDependency<IHeyRentaZoService>("HeyRentaZoService");
            dictationContext = new DictationContext(newLanguage.LangCode, dependency.CommandManager.GetCommandPhrases(newLanguage.LangCode, supportedDictationCommands));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: labels sit in a 128-pixel left column and inputs start at x 128. The
        /// HTML result panel is anchored on all sides so it grows with the control, and Close, Help
        /// and the link are anchored to the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            lbFrom = new Label();
            lbTo = new Label();
            tbText = new TextBox();
            btnSearch = new Button();
            cbSubject = new ComboBox();
            btnClose = new Button();
            lcTo = new LanguageControl();
            lcFrom = new LanguageControl();
            htmlResults = new HtmlPanel();
            label2 = new Label();
            lnkOnlineLookup = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            btnHelp = new Button();
            SuspendLayout();
            label1.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Size = new Size(128, 24);
            label1.TabIndex = 0;
            label1.Text = "S&earch for";
            label1.TextAlign = ContentAlignment.MiddleLeft;
            lbFrom.Location = new Point(0, 28);
            lbFrom.Name = "lbFrom";
            lbFrom.Size = new Size(128, 20);
            lbFrom.TabIndex = 1;
            lbFrom.Text = "&Source";
            lbFrom.TextAlign = ContentAlignment.MiddleLeft;
            lbTo.Location = new Point(0, 52);
            lbTo.Name = "lbTo";
            lbTo.Size = new Size(128, 20);
            lbTo.TabIndex = 2;
            lbTo.Text = "&Target";
            lbTo.TextAlign = ContentAlignment.MiddleLeft;
            tbText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbText.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            tbText.Location = new Point(128, 0);
            tbText.Name = "tbText";
            tbText.Size = new Size(236, 22);
            tbText.TabIndex = 1;
            tbText.KeyDown += tbText_KeyDown;
            btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSearch.Location = new Point(364, 0);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new Size(96, 23);
            btnSearch.TabIndex = 5;
            btnSearch.Text = "&Go";
            btnSearch.UseVisualStyleBackColor = true;
            btnSearch.Click += btnSearch_Click;
            cbSubject.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbSubject.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSubject.FormattingEnabled = true;
            cbSubject.Location = new Point(128, 76);
            cbSubject.Name = "cbSubject";
            cbSubject.Size = new Size(332, 21);
            cbSubject.TabIndex = 4;
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.Location = new Point(270, 382);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(92, 24);
            btnClose.TabIndex = 8;
            btnClose.Text = "&Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            lcTo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lcTo.Location = new Point(128, 52);
            lcTo.Name = "lcTo";
            lcTo.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
            lcTo.Size = new Size(236, 24);
            lcTo.SupportPreferredLanguages = true;
            lcTo.TabIndex = 3;
            lcFrom.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lcFrom.Location = new Point(128, 28);
            lcFrom.Name = "lcFrom";
            lcFrom.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
            lcFrom.Size = new Size(236, 24);
            lcFrom.SupportPreferredLanguages = true;
            lcFrom.TabIndex = 2;
            htmlResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            htmlResults.BorderStyle = BorderStyle.Fixed3D;
            htmlResults.BrowserScrollbarsEnabled = true;
            htmlResults.Location = new Point(0, 103);
            htmlResults.Name = "htmlResults";
            htmlResults.Size = new Size(460, 268);
            htmlResults.TabIndex = 9;
            label2.Location = new Point(0, 76);
            label2.Name = "label2";
            label2.Size = new Size(128, 20);
            label2.TabIndex = 9;
            label2.Text = "S&ubject";
            label2.TextAlign = ContentAlignment.MiddleLeft;
            lnkOnlineLookup.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lnkOnlineLookup.Font = new Font("Verdana", 8.25f);
            lnkOnlineLookup.ForeColor = Color.FromArgb(0, 0, 192);
            lnkOnlineLookup.LinkBehavior = LinkBehavior.NeverUnderline;
            lnkOnlineLookup.LinkColor = Color.FromArgb(0, 0, 192);
            lnkOnlineLookup.Location = new Point(0, 384);
            lnkOnlineLookup.Name = "lnkOnlineLookup";
            lnkOnlineLookup.Size = new Size(264, 20);
            lnkOnlineLookup.TabIndex = 10;
            lnkOnlineLookup.TabStop = true;
            lnkOnlineLookup.Text = "O&nline lookup";
            lnkOnlineLookup.TextAlign = ContentAlignment.MiddleLeft;
            btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnHelp.Location = new Point(368, 382);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new Size(92, 24);
            btnHelp.TabIndex = 11;
            btnHelp.Text = "&Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += btnHelp_Click;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(btnHelp);
            base.Controls.Add(htmlResults);
            base.Controls.Add(lnkOnlineLookup);
            base.Controls.Add(label2);
            base.Controls.Add(lcTo);
            base.Controls.Add(lcFrom);
            base.Controls.Add(label1);
            base.Controls.Add(lbFrom);
            base.Controls.Add(btnClose);
            base.Controls.Add(lbTo);
            base.Controls.Add(cbSubject);
            base.Controls.Add(tbText);
            base.Controls.Add(btnSearch);
            base.Name = "ManualLookupControl";
            base.Size = new Size(460, 412);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
