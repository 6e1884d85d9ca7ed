/*
 * Runs the options dialog for the translator plugin. It edits the connection settings (URL, API
 * key, languages, profile) and two find/replace conversion tables, one for pre-edit and one for
 * post-edit. On load it copies Options into the controls and into two SortableBindingList
 * instances bound to the grids. Credentials are checked by a translation request on a background
 * delegate, and the result is marshalled back to the UI thread; OK is enabled only when that check
 * succeeds. Tables can be imported, exported, pasted into, reordered and tried in the testers.
 * When the form closes with OK, it writes the last checked connection values and the valid table
 * entries back into Options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.MemoLookupCommon;
using RentaZo.MTInterfaces;

namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    public partial class MiraiCotohaTranslatorOptionsForm : Form
    {
        /// <summary>
        /// Signature for the background login check, run through BeginInvoke so the UI thread is
        /// not blocked while the service is called.
        /// </summary>
        delegate void LoginDelegate(MiraiCotohaTranslatorOptions options);
        /// <summary>
        /// Backing lists for the two grids, created in OnLoad; DataGridView_CellValueChanged
        /// ignores events until both exist.
        /// </summary>
        SortableBindingList<TableEntry> _preeditTableEntries;
        SortableBindingList<TableEntry> _posteditTableEntries;
        /// <summary>
        /// A single-element array, so it can be Concat-ed ahead of the entry lines on export;
        /// LoadTable skips this first line on import.
        /// </summary>
        static readonly string[] Header = { "ENABLED\tFIND_WHAT\tREPLACE_WITH\tMATCH_WHOLE_WORD\tIGNORE_CASE\tUSE_REGEX\tDESCRIPTION" };

        /// <summary>
        /// Snapshot of the text box values at the moment a check started, plus its outcome;
        /// FormClosing saves these values rather than the current text box contents.
        /// </summary>
        class LoginResult
        {
            public string Url;
            public string ApiKey;
            public string LangFrom;
            public string LangTo;
            public string Profile;
            /// <summary>
            /// Set by the worker; true only when the service returned at least one translation.
            /// </summary>
            public bool LoginSuccessful;
            /// <summary>
            /// Filled when the request threw; Error holds the service's message when it returned no
            /// translations.
            /// </summary>
            public Exception Exception;
            public string Error;
        }

        /// <summary>
        /// Output of LoadTable: the rows that parsed and passed IsValid, plus how many lines were
        /// rejected.
        /// </summary>
        class LoadTableResult
        {
            public int SkippedCount { get; set; }
            public List<TableEntry> LoadedEntries { get; set; }
        }

        /// <summary>
        /// Handle of the most recent login check; its AsyncState is the LoginResult that
        /// FormClosing reads, and it stays null when no check ran during this dialog's life.
        /// </summary>
        IAsyncResult _asyncResult;
        private IEnvironment environment;

        /// <summary>
        /// The settings object being edited; it is only written to when the form closes with OK.
        /// </summary>
        public MiraiCotohaTranslatorOptions Options { get; set; }
        public MiraiCotohaTranslatorOptionsForm(MiraiCotohaTranslatorOptions options, IEnvironment environment)
        {
            // Options and environment are assigned before InitializeComponent so they are
            // available to handlers raised while the designer code runs.
            Options = options;
            this.environment = environment;
            InitializeComponent();
            // Overwrites the English texts set in the designer with localized strings.
            LocalizeContent();
            // Loads the success icon from an embedded manifest resource of this assembly.
            LoginSuccessPictBox.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.MiraiCotohaTranslatorPlugin.MiraiPlugin.RentaZo.MiraiCotohaTranslatorPlugin.check_mark-2.png"));
        }

        /// <summary>
        /// Each control text is looked up by key; both grids share the same column header keys, so
        /// their headers always match.
        /// </summary>
        private void LocalizeContent()
        {
        	Text = LocalizationHelper.Instance.GetResourceString("OptionsFormCaption");
        	UrlLabel.Text = LocalizationHelper.Instance.GetResourceString("UrlLabelText");
        	ApiKeyLabel.Text = LocalizationHelper.Instance.GetResourceString("ApiKeyLabelText");
        	LangFromLabel.Text = LocalizationHelper.Instance.GetResourceString("LangFromLabelText");
        	LangToLabel.Text = LocalizationHelper.Instance.GetResourceString("LangToLabelText");
        	ProfileLabel.Text = LocalizationHelper.Instance.GetResourceString("ProfileLabelText");
        	OKButton.Text = LocalizationHelper.Instance.GetResourceString("OkButtonText");
        	CloseButton.Text = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
        	CheckLoginLinkButton.Text = LocalizationHelper.Instance.GetResourceString("CheckLoginLabelText");
        	HelpButton.Text = LocalizationHelper.Instance.GetResourceString("HelpButtonText");

        	ConnectionTabPage.Text = LocalizationHelper.Instance.GetResourceString("ConnectionTabPageText");
        	PreeditTabPage.Text = LocalizationHelper.Instance.GetResourceString("PreeditTabPageText");
        	PosteditTabPage.Text = LocalizationHelper.Instance.GetResourceString("PosteditTabPageText");

        	PreeditConversionTableGroupBox.Text = LocalizationHelper.Instance.GetResourceString("PreeditConversionTableGroupBoxText");
        	PreeditEnableConversionTableCheckBox.Text = LocalizationHelper.Instance.GetResourceString("PreeditEnableConversionTableLabel");
        	ClearPreeditTableButton.Text = LocalizationHelper.Instance.GetResourceString("ClearPreeditTableButtonText");
        	PreeditDeleteButton.Text = LocalizationHelper.Instance.GetResourceString("PreeditDeleteButtonText");
        	ImportPreeditTableButton.Text = LocalizationHelper.Instance.GetResourceString("ImportPreeditTableButtonText");
        	ExportPreeditTableButton.Text = LocalizationHelper.Instance.GetResourceString("ExportPreeditTableButtonText");
        	PreeditIsEnabledDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("IsEnabledColumnHeaderText");
        	PreeditFindWhatDataGridViewTextBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("FindWhatColumnHeaderText");
        	PreeditReplaceWithDataGridViewTextBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("ReplaceWithColumnHeaderText");
        	PreeditMatchWholeWordDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("MatchWholeWordColumnHeaderText");
        	PreeditIgnoreCaseDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("IgnoreCaseColumnHeaderText");
        	PreeditUseRegexDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("UseRegexColumnHeaderText");
        	PreeditDescriptionDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("DescriptionColumnHeaderText");
        	PreeditTesterGroupBox.Text = LocalizationHelper.Instance.GetResourceString("PreeditTesterGroupBoxText");
        	PreeditTesterTestButton.Text = LocalizationHelper.Instance.GetResourceString("PreeditTesterTestButtonText");
        	PreeditTesterClearButton.Text = LocalizationHelper.Instance.GetResourceString("PreeditTesterClearButtonText");

        	PosteditConversionTableGroupBox.Text = LocalizationHelper.Instance.GetResourceString("PosteditConversionTableGroupBoxText");
        	PosteditEnableConversionTableCheckBox.Text = LocalizationHelper.Instance.GetResourceString("PosteditEnableConversionTableLabel");
        	ClearPosteditTableButton.Text = LocalizationHelper.Instance.GetResourceString("ClearPosteditTableButtonText");
        	PosteditDeleteButton.Text = LocalizationHelper.Instance.GetResourceString("PosteditDeleteButtonText");
        	ImportPosteditTableButton.Text = LocalizationHelper.Instance.GetResourceString("ImportPosteditTableButtonText");
        	ExportPosteditTableButton.Text = LocalizationHelper.Instance.GetResourceString("ExportPosteditTableButtonText");
        	PosteditIsEnabledDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("IsEnabledColumnHeaderText");
        	PosteditFindWhatDataGridViewTextBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("FindWhatColumnHeaderText");
        	PosteditReplaceWithDataGridViewTextBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("ReplaceWithColumnHeaderText");
        	PosteditMatchWholeWordDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("MatchWholeWordColumnHeaderText");
        	PosteditIgnoreCaseDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("IgnoreCaseColumnHeaderText");
        	PosteditUseRegexDataGridViewCheckBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("UseRegexColumnHeaderText");
        	PosteditDescriptionDataGridViewTextBoxColumn.HeaderText = LocalizationHelper.Instance.GetResourceString("DescriptionColumnHeaderText");
        	PosteditTesterGroupBox.Text = LocalizationHelper.Instance.GetResourceString("PosteditTesterGroupBoxText");
        	PosteditTesterTestButton.Text = LocalizationHelper.Instance.GetResourceString("PosteditTesterTestButtonText");
        	PosteditTesterClearbutton.Text = LocalizationHelper.Instance.GetResourceString("PosteditTesterClearbuttonText");
        }

        /// <summary>
        /// True from OnLoad until the first successful check finishes, so that check does not show
        /// the success panel.
        /// </summary>
        bool isInitTime;

        protected override void OnLoad(EventArgs e)
        {
            // Set before base.OnLoad so any check started during load sees it.
            isInitTime = true;
            base.OnLoad(e);
            UrlTextBox.Text = Options.SecureSettings.Url;
            ApiKeyTextBox.Text = Options.SecureSettings.ApiKey;
            LangFromTextBox.Text = Options.GeneralSettings.LangFrom;
            LangToTextBox.Text = Options.GeneralSettings.LangTo;
            ProfileTextBox.Text = Options.GeneralSettings.Profile;
            PreeditEnableConversionTableCheckBox.Checked = Options.GeneralSettings.PreeditEnableConversionTable;
            PosteditEnableConversionTableCheckBox.Checked = Options.GeneralSettings.PosteditEnableConversionTable;

            // Each stored entry is copied through the TableEntry copy constructor, so grid edits
            // do not touch Options until OK; entries failing IsValid are dropped.
            _preeditTableEntries = new SortableBindingList<TableEntry>(Options.GeneralSettings.PreeditTableEntries.Select(x => new TableEntry(x)).Where(x =>x.IsValid()).ToList());
            // The grid has AllowUserToAddRows off, so a blank entry is added to give the user a
            // row to type into.
            if (_preeditTableEntries.Count == 0)
            {
                _preeditTableEntries.Add(new TableEntry());
            }

            _posteditTableEntries = new SortableBindingList<TableEntry>(Options.GeneralSettings.PosteditTableEntries.Select(x => new TableEntry(x)).Where(x => x.IsValid()).ToList());
            if (_posteditTableEntries.Count == 0)
            {
                _posteditTableEntries.Add(new TableEntry());
            }
            // Data sources are bound only after both lists are filled, so the grids show the final
            // lists at once.
            PreeditTableBindingSource.DataSource = _preeditTableEntries;
            PosteditTableBindingSource.DataSource = _posteditTableEntries;

            // Without a URL or key there is nothing to check, so OK stays disabled and only the
            // check button is offered; otherwise the stored credentials are verified at once.
            if (string.IsNullOrEmpty(Options.SecureSettings.Url) ||
                string.IsNullOrEmpty(Options.SecureSettings.ApiKey))
            {
                OKButton.Enabled = false;
                CheckLoginLinkButton.Enabled = true;
            }
            else
            {
                CheckLogin();
            }
        }

        void CheckLoginLinkButton_Click(object sender, EventArgs e)
        {
            CheckLogin();
        }

        /// <summary>
        /// Locks the inputs, shows the marquee bar and disables OK before a check starts. The
        /// options are built from the current text into a new object, so Options is unchanged until
        /// OK. The same LoginResult is captured by the lambda and passed as the async state, so the
        /// values the worker writes can be read back through ar.AsyncState.
        /// </summary>
        void CheckLogin()
        {
            SetControlsEnabledState(false);
            OKButton.Enabled = false;
            var options = new MiraiCotohaTranslatorOptions(
                new MiraiCotohaTranslatorGeneralSettings
                {
                    LangFrom = LangFromTextBox.Text,
                    LangTo = LangToTextBox.Text,
                    Profile = ProfileTextBox.Text,
                }, new MiraiCotohaTranslatorSecureSettings
                {
                    ApiKey = ApiKeyTextBox.Text,
                    Url = UrlTextBox.Text,
                });
            var state = new LoginResult
            {
                Url = UrlTextBox.Text,
                ApiKey = ApiKeyTextBox.Text,
                LangFrom = LangFromTextBox.Text,
                LangTo = LangToTextBox.Text,
                Profile = ProfileTextBox.Text,
            };
            LoginDelegate dlg = o => CheckLogin(o, state);
            _asyncResult = dlg.BeginInvoke(options, HandleLoginFinished, state);
        }

        /// <summary>
        /// Called on the worker thread when the check ends; Invoke moves the UI work to the UI
        /// thread, and the IsDisposed test skips it when the form was closed during the check.
        /// </summary>
        void HandleLoginFinished(IAsyncResult ar)
        {
            if (!IsDisposed)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    var res = (LoginResult)ar.AsyncState;
                    // On failure a dialog is shown and the success panel hidden; OK stays disabled
                    // because CheckLogin turned it off.
                    if (!res.LoginSuccessful)
                    {
                        var msg = LocalizationHelper.Instance.GetResourceString("LoginErrorText");
                        var cpt = LocalizationHelper.Instance.GetResourceString("LoginErrorCaption");
                        var messageBox = new MiraiPlugin.RentaZo.MiraiCotohaTranslatorPlugin.CustomMessageBox("Error", cpt, msg);
                        messageBox.ShowDialog();
                        LoginSuccessPanel.Visible = false;
                    }
                    else
                    {
                        OKButton.Enabled = true;
                        CheckLoginLinkButton.Enabled = false;
                        // The first success after load, whether automatic or manual, clears the
                        // flag instead of showing the panel; later successes show it.
                        if (!isInitTime)
                        {
                            LoginSuccessPanel.Visible = true;
                        }
                        else
                        {
                            isInitTime = false;
                        }
                    }

                    // Runs on both outcomes, so the inputs are always unlocked and the progress
                    // bar hidden.
                    SetControlsEnabledState(true);
                }));
            }
        }

        /// <summary>
        /// Runs on the thread pool and blocks on Result, which wraps failures in an
        /// AggregateException caught below. Success means the service sent back a non-empty
        /// Translations collection for a one-item request.
        /// </summary>
        void CheckLogin(MiraiCotohaTranslatorOptions options, LoginResult res)
        {
            try
            {
				Task<MiraiCotohaTranslationResult>[] apiTask = new Task<MiraiCotohaTranslationResult>[1];
				apiTask[0] = MiraiCotohaTranslatorService.TranslateAsync(options, new List<string>
					{ 
						"123",
					});

                var result = apiTask[0].Result;
                if (CollectionUtils.IsEmpty(result.Translations))
                {
                    res.LoginSuccessful = false;
                    res.Error = result.Error;
                }
                else
                {
                    res.LoginSuccessful = true;
                }
            }
            catch (Exception ex)
            {
                res.LoginSuccessful = false;
                res.Exception = ex;
            }
        }

        /// <summary>
        /// Toggles only the five text boxes and the progress bar, which is visible while they are
        /// disabled; callers set the OK and check buttons themselves.
        /// </summary>
        void SetControlsEnabledState(bool enabled)
        {
            UrlTextBox.Enabled = enabled;
            ApiKeyTextBox.Enabled = enabled;
            LangFromTextBox.Enabled = enabled;
            LangToTextBox.Enabled = enabled;
            ProfileTextBox.Enabled = enabled;
            ProgressBar.Visible = !enabled;
        }

        /// <summary>
        /// Saves only on OK and only if a check ran in this session. The connection fields come
        /// from the LoginResult snapshot; the checkboxes and the table entries that pass IsValid
        /// come from the live controls and lists.
        /// </summary>
        void MiraiTranslateOptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (_asyncResult != null)
                {
                    var res = (LoginResult)_asyncResult.AsyncState;
                    Options.SecureSettings.ApiKey = res.ApiKey;
                    Options.SecureSettings.Url = res.Url;
                    Options.GeneralSettings.LangFrom = res.LangFrom;
                    Options.GeneralSettings.LangTo = res.LangTo;
                    Options.GeneralSettings.Profile = res.Profile;
                    Options.GeneralSettings.PreeditEnableConversionTable = PreeditEnableConversionTableCheckBox.Checked;
                    Options.GeneralSettings.PosteditEnableConversionTable = PosteditEnableConversionTableCheckBox.Checked;
                    Options.GeneralSettings.PreeditTableEntries = _preeditTableEntries.Where(x => x.IsValid()).ToList();
                    Options.GeneralSettings.PosteditTableEntries = _posteditTableEntries.Where(x => x.IsValid()).ToList();
                }
            }
        }

        /// <summary>
        /// Wired in the designer to the URL box; any edit there disables OK until another check
        /// succeeds.
        /// </summary>
        void CredentialsTextBox_TextChanged(object sender, EventArgs e)
        {
            OKButton.Enabled = false;
            CheckLoginLinkButton.Enabled = true;
        }

        /// <summary>
        /// Opens on the desktop, with the localized filter and RestoreDirectory set so the
        /// process's current directory is put back after the dialog closes; callers dispose it with
        /// using.
        /// </summary>
        OpenFileDialog GetOpenFileDialog(string title)
        {
            var ofd = new OpenFileDialog();
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            ofd.Title = title;
            ofd.Filter = LocalizationHelper.Instance.GetResourceString("ConversionTableFileDialogFilter");
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;
            return ofd;

        }
        /// <summary>
        /// Appends the file's entries to the current table. Example: a table of two entries plus a
        /// blank row, and a file with five data lines of which one is rejected: the blank row is
        /// removed, four entries are added, a new blank row is appended, and the message reports 7
        /// rows and 1 skipped.
        /// </summary>
        async void ImportPreeditTableButton_Click(object sender, EventArgs e)
        {
            using (var ofd = GetOpenFileDialog(LocalizationHelper.Instance.GetResourceString("PreeditOpenFileDialogTitle")))
            {
                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    SetControlsEnabledState(false);
                    // When the load fails, the helper has already re-enabled the controls and
                    // shown the error, so returning here leaves the table untouched.
                    LoadTableResult result = await LoadTableOrReportError(ofd.FileName);
                    if (result == null)
                        return;
                    // Notifications are off during the bulk add and ResetBindings refreshes the
                    // grid once afterward.
                    _preeditTableEntries.EnableChangeNotifications = false;
                    var lastOrDefault = _preeditTableEntries.LastOrDefault();
                    // Only an entry with both FindWhat and ReplaceWith empty counts as the
                    // trailing blank row, so an existing entry is never removed here.
                    if (lastOrDefault != null && lastOrDefault.ReplaceWith == string.Empty && lastOrDefault.FindWhat == string.Empty)
                    {
                        _preeditTableEntries.Remove(lastOrDefault);
                    }
                    foreach (var e2 in result.LoadedEntries)
                    {
                        _preeditTableEntries.Add(e2);
                    }

                    _preeditTableEntries.Add(new TableEntry());
                    _preeditTableEntries.EnableChangeNotifications = true;
                    _preeditTableEntries.ResetBindings();
                    SetControlsEnabledState(true);
                    if (result.SkippedCount > 0)
                    {
                        var caption = LocalizationHelper.Instance.GetResourceString("LoadTableResultCaption");
                        // The first format argument is the whole list count, including entries
                        // that were already there and the new blank row.
                        var message = string.Format(LocalizationHelper.Instance.GetResourceString("LoadTableResultMessage"), _preeditTableEntries.Count, result.SkippedCount);
                        MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a table off the UI thread; a file that can't be read is reported and gives null.
        /// </summary>
        async Task<LoadTableResult> LoadTableOrReportError(string fileName)
        {
            // LoadTable runs off the UI thread; only IO and access errors are caught, and other
            // exceptions propagate to the awaiting handler.
            try
            {
                return await Task.Run(() => LoadTable(fileName));
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                SetControlsEnabledState(true);
                MessageBox.Show(this, ex.Message, LocalizationHelper.Instance.GetResourceString("LoadTableResultCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Same steps as the pre-edit import, applied to the post-edit list and grid.
        /// </summary>
        async void ImportPosteditTableButton_Click(object sender, EventArgs e)
        {
            using (var ofd = GetOpenFileDialog(LocalizationHelper.Instance.GetResourceString("PosteditOpenFileDialogTitle")))
            {
                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    SetControlsEnabledState(false);
                    LoadTableResult result = await LoadTableOrReportError(ofd.FileName);
                    if (result == null)
                        return;
                    _posteditTableEntries.EnableChangeNotifications = false;
                    var lastOrDefault = _posteditTableEntries.LastOrDefault();
                    if (lastOrDefault != null && lastOrDefault.ReplaceWith == string.Empty && lastOrDefault.FindWhat == string.Empty)
                    {
                        _posteditTableEntries.Remove(lastOrDefault);
                    }
                    foreach (var e2 in result.LoadedEntries)
                    {
                        _posteditTableEntries.Add(e2);
                    }

                    _posteditTableEntries.Add(new TableEntry());
                    _posteditTableEntries.EnableChangeNotifications = true;
                    _posteditTableEntries.ResetBindings();
                    SetControlsEnabledState(true);
                    if (result.SkippedCount > 0)
                    {
                        var caption = LocalizationHelper.Instance.GetResourceString("LoadTableResultCaption");
                        var message = string.Format(LocalizationHelper.Instance.GetResourceString("LoadTableResultMessage"), _posteditTableEntries.Count, result.SkippedCount);
                        MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
        }

        /// <summary>
        /// Parses a tab-separated file whose first line is the header. Lines with fewer than seven
        /// fields, or entries failing IsValid, are counted as skipped; extra fields are ignored. A
        /// flag that bool.TryParse can't read becomes false. skippedCount is raised inside the
        /// lambda, so ToList must run before the result is built for the count to be complete.
        /// </summary>
        LoadTableResult LoadTable(string tableFile)
        {
            var skippedCount = 0;
            var entries = File.ReadLines(tableFile)
                .Skip(1)
                .Select(line =>
                {
                    // Fields
                    // ENABLED	FIND_WHAT  REPLACE_WITH  MATCH_WHOLE_WORD 	IGNORE_CASE	USE_REGEX	DESCRIPTION
                    var fields = line.Split('\t');
                    if (fields.Length < 7)
                    {
                        skippedCount++;
                        return null;
                    }
                    else
                    {
                        var isEnabled = false;
                        bool.TryParse(fields[0], out isEnabled);
                        var findWhat = fields[1];
                        var replaceWith = fields[2];
                        var matchWholeWord = false;
                        bool.TryParse(fields[3], out matchWholeWord);
                        var ignoreCase = false;
                        bool.TryParse(fields[4], out ignoreCase);
                        var useRegex = false;
                        bool.TryParse(fields[5], out useRegex);
                        var description = fields[6];
                        var entry = new TableEntry(isEnabled, findWhat, replaceWith, matchWholeWord, ignoreCase, useRegex, description);
                        if (!entry.IsValid())
                        {
                            skippedCount++;
                            return null;
                        }
                        else
                        {
                            return entry;
                        }
                    }
                }).Where(e => e != null).ToList();
            return new LoadTableResult
            {
                SkippedCount = skippedCount,
                LoadedEntries = entries,
            };
        }

        /// <summary>
        /// Same settings as the open dialog, plus a suggested file name.
        /// </summary>
        SaveFileDialog GetSaveFileDialog(string title, string fileName)
        {
            var sfd = new SaveFileDialog();
            sfd.FileName = fileName;
            sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            sfd.Title = title;
            sfd.Filter = LocalizationHelper.Instance.GetResourceString("ConversionTableFileDialogFilter");
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;
            return sfd;
        }

        /// <summary>
        /// Writes the header and then one line per valid entry; bools print as True/False, which
        /// bool.TryParse accepts again on import.
        /// </summary>
        void ExportPreeditTableButton_Click(object sender, EventArgs e)
        {
            using (var sfd = GetSaveFileDialog(LocalizationHelper.Instance.GetResourceString("PreeditSaveFileDialogTitle"), "preedit.txt")) {
                if (sfd.ShowDialog(this) == DialogResult.OK)
                {
                   File.WriteAllLines(sfd.FileName, Header.Concat(_preeditTableEntries.Where(x => x.IsValid()).Select(x => $"{x.IsEnabled}\t{x.FindWhat}\t{x.ReplaceWith}\t{x.MatchWholeWord}\t{x.IgnoreCase}\t{x.UseRegex}\t{x.Description}")));
                }
            }
        }

        /// <summary>
        /// Leaves one blank entry so the grid still has a row to edit.
        /// </summary>
        void ClearPreeditTableButton_Click(object sender, EventArgs e)
        {
            _preeditTableEntries.Clear();
            _preeditTableEntries.Add(new TableEntry());
        }

        void ExportPosteditTableButton_Click(object sender, EventArgs e)
        {
            using (var sfd = GetSaveFileDialog(LocalizationHelper.Instance.GetResourceString("PosteditSaveFileDialogTitle"), "postedit.txt"))
            {
                if (sfd.ShowDialog(this) == DialogResult.OK)
                {
                    File.WriteAllLines(sfd.FileName, Header.Concat(_posteditTableEntries.Where(x => x.IsValid()).Select(x => $"{x.IsEnabled}\t{x.FindWhat}\t{x.ReplaceWith}\t{x.MatchWholeWord}\t{x.IgnoreCase}\t{x.UseRegex}\t{x.Description}")));
                }
            }
        }

        void ClearPosteditTableButton_Click(object sender, EventArgs e)
        {
            _posteditTableEntries.Clear();
            _posteditTableEntries.Add(new TableEntry());
        }

        /// <summary>
        /// Applies every valid, enabled entry in list order, each to the output of the previous
        /// one, so row order decides the result. Whitespace-only input leaves the output box
        /// unchanged; with the table disabled the input is copied unchanged.
        /// </summary>
        void PosteditTesterTestButton_Click(object sender, EventArgs e)
        {
            var text = PosteditTesterInputTextBox.Text;
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            if (PosteditEnableConversionTableCheckBox.Checked)
            {
                foreach (var entry in _posteditTableEntries.Where(x => x.IsValid() && x.IsEnabled))
                {
                    text = entry.Edit(text);
                }
            }

            PosteditTesterOutputTextBox.Text = text;
        }

        void PosteditTesterClearbutton_Click(object sender, EventArgs e)
        {
            PosteditTesterInputTextBox.Clear();
            PosteditTesterOutputTextBox.Clear();
        }

        void PreeditTesterClearButton_Click(object sender, EventArgs e)
        {
            PreeditTesterInputTextBox.Clear();
            PreeditTesterOutputTextBox.Clear();
        }


        /// <summary>
        /// Same as the post-edit tester, using the pre-edit checkbox and list.
        /// </summary>
        void PreeditTesterTestButton_Click(object sender, EventArgs e)
        {
            var text = PreeditTesterInputTextBox.Text;
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            if (PreeditEnableConversionTableCheckBox.Checked)
            {
                foreach (var entry in _preeditTableEntries.Where(x =>x.IsValid() && x.IsEnabled))
                {
                    text = entry.Edit(text);
                }
            }

            PreeditTesterOutputTextBox.Text = text;
        }

        void PreeditDeleteButton_Click(object sender, EventArgs e)
        {
            DeleteSelectedEntries(PreeditTableDataGridView, _preeditTableEntries);
        }

        void PreeditUpArrowButton_Click(object sender, EventArgs e)
        {
            MoveUpSelectedEntries(PreeditTableDataGridView, _preeditTableEntries);
        }

        void PreeditDownArrowButton_Click(object sender, EventArgs e)
        {
            MoveDownSelectedEntries(PreeditTableDataGridView, _preeditTableEntries);
        }

        void PosteditDeleteButton_Click(object sender, EventArgs e)
        {
            DeleteSelectedEntries(PosteditTableDataGridView, _posteditTableEntries);
        }

        void PosteditUpArrowButton_Click(object sender, EventArgs e)
        {
            MoveUpSelectedEntries(PosteditTableDataGridView, _posteditTableEntries);
        }

        void PosteditDownArrowButton_Click(object sender, EventArgs e)
        {
            MoveDownSelectedEntries(PosteditTableDataGridView, _posteditTableEntries);
        }

        /// <summary>
        /// Row indices come from the selected cells, made distinct and handled in descending order
        /// so earlier removals do not shift the rows still to be read. Indices outside the list are
        /// ignored.
        /// </summary>
        void DeleteSelectedEntries(DataGridView dgv, SortableBindingList<TableEntry> entries)
        {
            var rowIndices =
                dgv.SelectedCells.OfType<DataGridViewCell>().Where(x => x.RowIndex >= 0 && x.RowIndex < entries.Count)
                    .Select(x => x.RowIndex).Distinct().OrderByDescending(x => x).ToList();
            foreach (var rowIndex in rowIndices)
            {
                var item = (TableEntry)dgv.Rows[rowIndex].DataBoundItem;

                entries.Remove(item);
            }
        }

        /// <summary>
        /// Rows are handled in ascending order and row 0 is excluded. Each entry is replaced by a
        /// copy inserted one index higher up. Example: rows 2 and 3 selected; row 2 moves to 1,
        /// then row 3 moves to 2, so the block rises as one and rows 1 and 2 are reselected.
        /// </summary>
        void MoveUpSelectedEntries(DataGridView dgv, SortableBindingList<TableEntry> entries)
        {
            var rowIndices =
                dgv.SelectedCells.OfType<DataGridViewCell>().Where(x => x.RowIndex >= 1 && x.RowIndex < entries.Count)
                    .Select(x => x.RowIndex).Distinct().OrderBy(x => x).ToList();
            foreach (var rowIndex in rowIndices)
            {
                var item1 = (TableEntry)dgv.Rows[rowIndex].DataBoundItem;
                var item2 = new TableEntry(item1);
                entries.Remove(item1);
                entries.Insert(rowIndex - 1, item2);
            }

            if (rowIndices.Count > 0)
            {
                dgv.ClearSelection();
                foreach (var rowIndex in rowIndices)
                {
                    dgv.Rows[rowIndex - 1].Selected = true;
                }
            }
        }

        /// <summary>
        /// Mirror of MoveUp: descending order, and the last row is excluded. Example: rows 1 and 2
        /// selected in five rows; row 2 moves to 3, then row 1 to 2, and rows 2 and 3 are
        /// reselected.
        /// </summary>
        void MoveDownSelectedEntries(DataGridView dgv, SortableBindingList<TableEntry> entries)
        {
            var rowIndices =
                dgv.SelectedCells.OfType<DataGridViewCell>()
                    .Where(x => x.RowIndex >= 0 && x.RowIndex < entries.Count - 1)
                    .Select(x => x.RowIndex).Distinct().OrderByDescending(x => x).ToList();
            foreach (var rowIndex in rowIndices)
            {
                var item1 = (TableEntry)dgv.Rows[rowIndex].DataBoundItem;
                var item2 = new TableEntry(item1);
                entries.Remove(item1);
                entries.Insert(rowIndex + 1, item2);
            }

            if (rowIndices.Count > 0)
            {
                dgv.ClearSelection();
                foreach (var rowIndex in rowIndices)
                {
                    dgv.Rows[rowIndex + 1].Selected = true;
                }
            }
        }

        void PreeditTableDataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            var dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }
            ClipboardToDataGridView(dgv, e);
        }

        void PosteditTableDataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            var dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }
            ClipboardToDataGridView(dgv, e);
        }

        /// <summary>
        /// Handles Ctrl+V by spreading clipboard text over the grid, starting at the current cell.
        /// Line endings are normalized and trailing newlines trimmed, so no empty last row is
        /// pasted. Each line fills one row and its tab-split values fill cells to the right.
        /// Example: at row 0, column 1, the text "a\tb\nc\td" writes a and b into row 0, columns 1
        /// and 2, then c and d into row 1. Values beyond the last column are dropped.
        /// </summary>
        void ClipboardToDataGridView(DataGridView dgv, PreviewKeyDownEventArgs e)
        {
            if (dgv.CurrentCell == null)
                return;
            int rId = dgv.CurrentCell.RowIndex;
            int cId = dgv.CurrentCell.ColumnIndex;
            // The clipboard is read on every key press, before the Ctrl+V test; empty clipboard
            // text ends the handler.
            string s = Clipboard.GetText();
            if (string.IsNullOrEmpty(s)) return;
            if (e.Modifiers.HasFlag(Keys.Control) && e.KeyCode == Keys.V)
            {
                s = s.Replace("\r\n", "\n");
                s = s.Replace('\r', '\n');
                s = s.TrimEnd('\n');
                string[] lines = s.Split('\n');

                foreach (string line in lines)
                {
                    //add row to DataGridView
                    string[] val = line.Split('\t');

                    // A new row is added through the binding source only on the last row while
                    // AllowUserToAddRows is on; otherwise pasting stops once rows run out.
                    if (rId == dgv.RowCount - 1 && dgv.AllowUserToAddRows)
                    {
                        BindingSource bindingSource = dgv.DataSource as BindingSource;
                        if (bindingSource == null)
                            return;
                        bindingSource.AddNew();
                    }
                    if (rId >= dgv.RowCount)
                        break;

                    for (int i = 0; i < val.Length; i++)
                    {
                        if (cId + i < dgv.ColumnCount)
                        {
                            var cell = dgv[cId + i, rId];
                            // Read-only cells and cells whose displayed text already equals the
                            // value are skipped.
                            if (cell.FormattedValue != null && !cell.ReadOnly && cell.FormattedValue.ToString() != val[i])
                            {
                                // Bool cells take TryParse's result, false when unreadable; other
                                // cells use Convert.ChangeType, which throws on text it can't
                                // convert.
                                if (cell.ValueType == typeof(bool))
                                {
                                    bool value;
                                    bool.TryParse(val[i], out value);
                                    cell.Value = value;
                                }
                                else
                                {
                                    cell.Value = Convert.ChangeType(val[i], cell.ValueType);
                                }
                            }
                        }
                    }
                    rId++;
                }
            }
        }

        /// <summary>
        /// Supplies a default TableEntry whenever the binding source adds an item, including
        /// through AddNew during a paste.
        /// </summary>
        void PreeditTableBindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new TableEntry();
        }

        void PosteditTableBindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new TableEntry();
        }

        void PreeditTableDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            DrawDataGridRowNumber(e);
        }

        void PosteditTableDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            DrawDataGridRowNumber(e);
        }
        /// <summary>
        /// Only row header cells of data rows are custom drawn. The default header is painted
        /// first, then the 1-based row number is drawn right-aligned inside a 2-pixel inset, so row
        /// index 0 shows "1". Handled stops the grid from painting over it.
        /// </summary>
        void DrawDataGridRowNumber(DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0 && e.RowIndex >= 0)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);

                Rectangle indexRect = e.CellBounds;
                indexRect.Inflate(-2, -2);
                TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(),
                      e.CellStyle.Font, indexRect, e.CellStyle.ForeColor,
                      TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

                e.Handled = true;
            }
        }

        /// <summary>
        /// Help is shown only when the host environment also implements IEnvironment2; otherwise
        /// the click does nothing.
        /// </summary>
        private void HelpButton_Click(object sender, System.EventArgs e)
        {
            (environment as IEnvironment2)?.ShowHelp(@"mirai-mt-plugin.html");
        }

        /// <summary>
        /// Checkbox columns 0, 3, 4 and 5 are committed at once, so CellValueChanged fires on the
        /// click instead of when the cell is left. The first keystroke in column 1 of the last row
        /// appends a blank entry to the matching list, which keeps an empty row at the bottom.
        /// Columns 2 and 6 get no special handling.
        /// </summary>
        private void DataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            var dgv = sender as DataGridView;
            var columnIndex = dgv.CurrentCellAddress.X;
            if ((dgv.Name == "PreeditTableDataGridView" ? PreeditTableDataGridView.IsCurrentCellDirty : PosteditTableDataGridView.IsCurrentCellDirty))
            {
                // enabled|find what|replace with|match whole word|ignore case|use regex|description
                switch (columnIndex)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 5:
                        dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
                        break;
                    case 1:
                        if (dgv.CurrentRow.Index == dgv.RowCount - 1)
                        {
                            switch (dgv.Name)
                            {
                                case "PreeditTableDataGridView":
                                    _preeditTableEntries.Add(new TableEntry());
                                    break;
                                case "PosteditTableDataGridView":
                                    _posteditTableEntries.Add(new TableEntry());
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns until both lists exist, because the designer can raise the event before OnLoad
        /// binds them. The entry is picked from the list whose grid name matches the sender, and
        /// the grid is redrawn at the end.
        /// </summary>
        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_preeditTableEntries == null || _posteditTableEntries == null) return;
            var dgv = sender as DataGridView;
            dgv.AllowUserToAddRows = false;
            var entry = dgv.Name == "PreeditTableDataGridView" ? _preeditTableEntries[e.RowIndex] : _posteditTableEntries[e.RowIndex];
            // For an entry with empty FindWhat, the changed cell goes through
            // ChangeCurrentRowReplaceCellValue.
            if (entry.FindWhat == string.Empty)
            {
                // This is a new row and only the checkboxes have been edited, uneditable TextBox cell values must synchronized manually
                ChangeCurrentRowReplaceCellValue(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex], dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            }
            dgv.Invalidate();
        }

        /// <summary>
        /// Detaches the value-changed handler from both grids while writing, so this write does not
        /// re-enter it. A bool value is written back negated, and other values are left alone.
        /// </summary>
        void ChangeCurrentRowReplaceCellValue(DataGridViewCell cell, object value)
        {
            PreeditTableDataGridView.CellValueChanged -= DataGridView_CellValueChanged;
            PosteditTableDataGridView.CellValueChanged -= DataGridView_CellValueChanged;
            if (value is bool)
            {
                cell.Value = !(bool)value;
            }
            PreeditTableDataGridView.CellValueChanged += DataGridView_CellValueChanged;
            PosteditTableDataGridView.CellValueChanged += DataGridView_CellValueChanged;

        }

		/// <summary>
		/// The check-login button is shown only on the first tab, which holds the connection
		/// fields.
		/// </summary>
		private void MainTabControl_SelectedIndexChanged(object sender, EventArgs e)
	    {
		    var tabControl = sender as TabControl;
		    CheckLoginLinkButton.Visible = tabControl.SelectedIndex == 0;
		}
    }
}
