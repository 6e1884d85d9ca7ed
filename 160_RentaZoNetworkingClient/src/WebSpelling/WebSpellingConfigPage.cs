/*
 * Shows and edits, for each target language, which Hunspell dictionaries the server's web spell
 * checking uses. onInit must run first: it gets the server config manager, loads the Hunspell
 * config, and fills the checked list for the initially selected language. The page shares three
 * pieces of state: the loaded hunspellConfig, the language currently listed, and a cache of ticks
 * for every language visited. Ticks are saved into the cache before the list is rebuilt for
 * another language or after an upload. ApplySettings then merges the cache into the config, sets
 * each dictionary's active flag and sends the whole config back to the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.SpellCheck.Hunspell;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;
using LanguageControl = RentaZo.Controls.LanguageControl;

namespace RentaZo.Networking.Client.WebSpelling
{
    /// <summary>
    /// Runs as a server admin config page; the base class's onInit and onApply drive loading and
    /// saving, and setChanged/resetChangedAndInitialized track unsaved edits.
    /// </summary>
    public class WebSpellingConfigPage : SAConfigPageBase
    {
        private HunspellConfig hunspellConfig;
        /// <summary>
        /// Maps a language code to the dictionary codes ticked for it; an entry here overrides the
        /// server's per-language setting when the list is redrawn and is only written to the server
        /// by ApplySettings.
        /// </summary>
        private readonly Dictionary<string, List<string>> selectedDictionaries = new Dictionary<string, List<string>>();
        /// <summary>
        /// The language whose dictionaries are listed; it stays null until UpdateListForLanguage
        /// receives a non-null language.
        /// </summary>
        private Language selectedLanguage;
        private IServerMainConfigManager serverConfigManager;

        private IContainer components;
        private TabPage tpSpelling;
        private TabControl tcSpelling;
        private GroupBox gbLanguageDependentSettings;
        private Label lblHunspellDictionaries;
        private LanguageControl languageControl1;
        private Label lblInformation;
        private Button btnApply;
        private CheckedListBox clbDictionaries;
        private LinkLabelEx llNavigateToWeb;
        private LinkLabelEx linkLabelInstallManual;
        private LinkLabelEx linkLabelLookForDictionariesOnline;
        private LinkLabelEx linkLabelUpdateAllDictionaries;

        public WebSpellingConfigPage()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            AskUserToConfirmLeavingPageIfChanged = true;
        }

        /// <summary>
        /// Any exception from ApplySettings is swallowed and reported as failure, as is a cancelled
        /// old-server warning.
        /// </summary>
        protected override bool onApply()
        {
            try
            {
                if (!ApplySettings())
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool onInit()
        {
            try
            {
                // The manager must be fetched before the config, and the config before
                // UpdateListForLanguage, which reads hunspellConfig.
                serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(ServerURL);
                hunspellConfig = serverConfigManager.GetHunspellConfig(new GetHunspellConfigParam(true));
                languageControl1.Initialize(LanguageData.TargetLanguages, false);
                UpdateListForLanguage(languageControl1.SelectedLanguage);
                ShowHideUploadHunspellFeatures();
            }
            catch ( Exception exception )
            {
                Log.WriteError( "Failed to initialize Spelling configuration page for Web.", exception );
                return false;
            }
            return true;
        }

        private void ShowHideUploadHunspellFeatures()
        {
            // The same version check guards UploadFilesToServer, so hiding these links keeps users
            // away from an upload that would throw.
            var showHunspellUploadFeatures = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.UploadHunspellInServerAdmin, ServerURL);
            linkLabelInstallManual.Visible = showHunspellUploadFeatures;
            linkLabelLookForDictionariesOnline.Visible = showHunspellUploadFeatures;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            if (ApplySettings())
            {
                // The changed state is only cleared on success; cancelling the old-server warning
                // leaves the page marked as changed.
                resetChangedAndInitialized();
            }
        }

        private void clbDictionaries_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // UpdateListForLanguage detaches this handler while it fills the list, so only user or
            // SelectDictionaries ticks mark the page changed.
            setChanged();
        }

        private void languageControl1_SelectedLanguageChanged(object sender, Language newLanguage)
        {
            EnableLinkLabelsForLanguage(newLanguage);
            // This must run before UpdateListForLanguage: it still reads the old selectedLanguage
            // and the old list items, and swapping the calls would store the old ticks under the
            // new language.
            SaveSelectedDictionaries();
            UpdateListForLanguage(newLanguage);
        }

        private void EnableLinkLabelsForLanguage(Language newLanguage)
        {
            // When no language is reported, UpdateListForLanguage returns early and the previous
            // list stays shown, but adding dictionaries is disabled.
            var areDownloadAndManualAddPossible = newLanguage != null;
            linkLabelInstallManual.Enabled = areDownloadAndManualAddPossible;
            linkLabelLookForDictionariesOnline.Enabled = areDownloadAndManualAddPossible;
        }

        private void linkLabelInstallManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var addHunspellForm = new AddHunspellDictionaryForm(false))
            {
                if (addHunspellForm.ShowDialog() == DialogResult.OK)
                {
                    AddHunspellFiles(addHunspellForm.Files);
                    // Once the list is rebuilt with the uploaded dictionaries, the ones named by
                    // the form's keys are ticked; this fires ItemCheck and so marks the page
                    // changed. Downloaded dictionaries are not ticked automatically.
                    SelectDictionaries(addHunspellForm.Files.Keys);
                }
            }
        }

        private void linkLabelLookForDictionariesOnline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Uses the code of the language currently listed, not the one last reported by the
            // language control.
            using (var downloadForm = new DownloadHunspellDictionaryForm(selectedLanguage.LangCode, false))
            {
                if (downloadForm.ShowDialog() == DialogResult.OK)
                {
                    AddHunspellFiles(downloadForm.DownloadedFiles);
                }
            }
        }

        private void linkLabelUpdateAllDictionaries_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var caption = GetString("UpdateAllDictionaries.Caption");
            var message = GetString("UpdateAllDictionaries.Message");
            if (MessageBox.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
            {
                return;
            }

            var job = new DownloadAllHunspellDictionariesJob();

            // Blocks until the progress form closes, so the job result is read only after the job
            // has finished.
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose( job, ParentForm );

            var downloadedFiles = job.GetJobResult();
            AddHunspellFiles(downloadedFiles);
        }

        /// <summary>
        /// Keys are dictionary names and values are their file paths; all paths are flattened into
        /// one upload, e.g. two keys with two files each upload four files. An empty map skips the
        /// upload and the list redraw.
        /// </summary>
        private void AddHunspellFiles(IReadOnlyDictionary<string, IReadOnlyList<string>> files)
        {
            if (files.Count == 0)
            {
                return;
            }

            var fileNames = new List<string>();
            fileNames.AddRange(files.Values.SelectMany(f => f));
            UploadFilesToServer(new ReadOnlyCollection<string>(fileNames));
            // Ticks are cached before the redraw so they survive the rebuild from the reloaded
            // config.
            SaveSelectedDictionaries();
            UpdateListForLanguage(selectedLanguage);
        }

        private void UploadFilesToServer(IReadOnlyList<string> files)
        {
            if (!ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.UploadHunspellInServerAdmin, ServerURL))
            {
                // Reached only when the version check fails; the links that lead here are hidden
                // in that case.
                throw new NotSupportedException("Uploading of Hunspell dictionaries is not supported in this server version.");
            }
            var job = new UploadHunspellFilesJob(ServerURL, files);

            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose( job, ParentForm );

            // Reloading the config makes the uploaded dictionaries appear in DictionaryInfoList;
            // cached ticks are unaffected because they are kept separately.
            hunspellConfig = serverConfigManager.GetHunspellConfig(new GetHunspellConfigParam(true));
        }

        /// <summary>
        /// Only adds ticks, matching item text to the names case-insensitively; already-ticked
        /// items and non-matching items are left as they are.
        /// </summary>
        private void SelectDictionaries(IEnumerable<string> dictionaries)
        {
            for (var i = 0; i < clbDictionaries.Items.Count; i++)
            {
                if (clbDictionaries.GetItemCheckState(i) == CheckState.Checked)
                {
                    continue;
                }
                var dictionaryName = clbDictionaries.Items[i] as string;
                if (!dictionaries.Contains(dictionaryName, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }

                clbDictionaries.SetItemChecked(i, true);
            }
        }

        private void llNavigateToWeb_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var qTermWebAddress = serverConfigManager.GetServerInfo().QTermWebAddress;
            if (AuthTokenHelper.MiroNexAddressIsValid(qTermWebAddress))
            {
                // Trailing slashes are trimmed so the fixed path is joined with a single slash,
                // and the result is opened with the system's default handler.
                Process.Start(qTermWebAddress.TrimEnd(new[] { '/' }) + "/webpm/administration/language");
            }
            else
            {
                var caption = RentaZo.Common.RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Caption");
                var message = RentaZo.Common.RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Message");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private bool ApplySettings()
        {
            var serverVersion = ClientSessionManager.Instance.GetServerVersion(ServerURL);
            // Older servers lack per-language dictionary support; the user may still continue, or
            // cancel, which returns false without saving.
            if (!ServerMinVersions.HunspellDictionariesPerLanguage.IsMinimumRequirementMetBy(serverVersion))
            {
                var caption = GetString("OldServerWarning.Caption");
                var message = GetString("OldServerWarning.Message");
                if (MessageBox.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                {
                    return false;
                }
            }

            SaveSelectedDictionaries();

            var activeDictionaryList = new List<string>();
            // With a per-language list, selections are stored per language and active flags follow
            // from them; without it, only the global active flags are written.
            if (hunspellConfig.HunspellLanguages != null)
            {
                foreach (var langDictionaries in selectedDictionaries)
                {
                    // Languages never visited on this page have no cache entry, so their server
                    // settings are left unchanged.
                    var newDictionaries = langDictionaries.Value.Select(d => new HunspellDictionaryItem { Name = d }).ToList();
                    var languageItem = hunspellConfig.HunspellLanguages.FirstOrDefault(h => h.LangCode == langDictionaries.Key);
                    if (languageItem != null)
                    {
                        if (newDictionaries.Any())
                        {
                            languageItem.Dictionaries = newDictionaries;
                        }
                        else
                        {
                            // A language left with no ticked dictionaries is removed from the list
                            // instead of being kept with an empty one.
                            hunspellConfig.HunspellLanguages.Remove(languageItem);
                        }
                    }
                    else if (newDictionaries.Any())
                    {
                        hunspellConfig.HunspellLanguages.Add(new HunspellLanguageItem { LangCode = langDictionaries.Key, Dictionaries = newDictionaries });
                    }
                }

                // A dictionary is active if any language lists it, so unticking it for one
                // language keeps it active while another still selects it.
                activeDictionaryList = hunspellConfig.HunspellLanguages.SelectMany(h => h.Dictionaries).Select(d => d.Name).ToList();
            }
            else
            {
                // Without a per-language list, the ticks decide the global flag; dictionaries of
                // languages not shown keep their current flag.
                activeDictionaryList = selectedDictionaries.Values.SelectMany(v => v).ToList();
                // Cache keys are three-letter ISO codes, so they are converted to Hunspell codes
                // before the major-language comparison.
                activeDictionaryList.AddRange(hunspellConfig.DictionaryInfoList
                    .Where(d => d.IsActive && !selectedDictionaries.Keys.Any(k => HunspellConfigHelper.HasSameMajorLang(d.HunspellCode, LanguageData.GetHunspellFromIsoCode3Letter(k))))
                    .Select(d => d.HunspellCode));
            }

            foreach (var dictionaryInfo in hunspellConfig.DictionaryInfoList)
            {
                // Every known dictionary gets an explicit flag; the match is case-sensitive and
                // duplicates in the list have no effect.
                dictionaryInfo.IsActive = activeDictionaryList.Contains(dictionaryInfo.HunspellCode);
            }

            // The whole config object is sent back, including entries this page did not change.
            serverConfigManager.SetHunspellConfig(hunspellConfig);
            return true;
        }

        private void SaveSelectedDictionaries()
        {
            if (selectedLanguage == null)
            {
                return;
            }

            // The entry is replaced, not merged, so unticking everything stores an empty list,
            // which ApplySettings treats as removing the language.
            selectedDictionaries[selectedLanguage.LangCode] = new List<string>();

            for (var i = 0; i < clbDictionaries.Items.Count; i++)
            {
                var dictionaryName = clbDictionaries.Items[i] as string;
                if (clbDictionaries.GetItemCheckState(i) == CheckState.Checked)
                {
                    selectedDictionaries[selectedLanguage.LangCode].Add(dictionaryName);
                }
            }
        }

        private void UpdateListForLanguage(Language language)
        {
            if (language == null)
            {
                return;
            }

            selectedLanguage = language;

            // Detached so that filling the list programmatically does not mark the page changed;
            // it is reattached at the end.
            clbDictionaries.ItemCheck -= clbDictionaries_ItemCheck;

            clbDictionaries.Items.Clear();
            var itemIndex = 0;

            var selectedNames = new List<string>();
            // Ticks come first from the cache, then from the server's per-language entry, and
            // otherwise default to none.
            var languageDictionaries = selectedDictionaries.ContainsKey(language.LangCode) ? selectedDictionaries[language.LangCode] : null;
            if (languageDictionaries != null)
            {
                selectedNames = languageDictionaries;
            }
            else if (hunspellConfig.HunspellLanguages != null)
            {
                var hunspellLanguage = hunspellConfig.HunspellLanguages.FirstOrDefault(h => h.LangCode == language.LangCode);
                if (hunspellLanguage != null)
                {
                    selectedNames = hunspellLanguage.Dictionaries.Select(d => d.Name).ToList();
                }
            }

            var hunspellCode = LanguageData.GetHunspellFromIsoCode3Letter(language.LangCode);

            // Lists every dictionary of the same major language, so regional variants all appear
            // under one language.
            var dictionaries = hunspellConfig.DictionaryInfoList.Where( d => HunspellConfigHelper.HasSameMajorLang( d.HunspellCode, hunspellCode ) );

            foreach (var dictionaryInfo in dictionaries)
            {
                // In per-language mode a tick means the dictionary is named for this language;
                // otherwise it shows the global active flag.
                var isSelected = hunspellConfig.HunspellLanguages != null
                             ? selectedNames.Any(d => d == dictionaryInfo.HunspellCode)
                             : dictionaryInfo.IsActive;
                clbDictionaries.Items.Add(dictionaryInfo.HunspellCode);
                // The list was cleared above, so itemIndex always equals the index of the item
                // just added.
                clbDictionaries.SetItemChecked(itemIndex, isSelected);
                itemIndex++;
            }

            clbDictionaries.ItemCheck += clbDictionaries_ItemCheck;
        }

        /// <summary>
        /// All page texts share one resource key prefix, e.g. "Caption" resolves under the
        /// WebSpelling tab's prefix.
        /// </summary>
        private static string GetString(string key)
        {
            return RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.WebSpelling." + key);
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
        /// Lays out a single tab filling the page; the install and online-search links start
        /// disabled until a language is reported.
        /// </summary>
        private void InitializeComponent()
        {
            tcSpelling = new TabControl();
            tpSpelling = new TabPage();
            gbLanguageDependentSettings = new GroupBox();
            linkLabelInstallManual = new LinkLabelEx();
            linkLabelLookForDictionariesOnline = new LinkLabelEx();
            linkLabelUpdateAllDictionaries = new LinkLabelEx();
            llNavigateToWeb = new LinkLabelEx();
            btnApply = new Button();
            clbDictionaries = new CheckedListBox();
            lblHunspellDictionaries = new Label();
            languageControl1 = new LanguageControl();
            lblInformation = new Label();
            tcSpelling.SuspendLayout();
            tpSpelling.SuspendLayout();
            gbLanguageDependentSettings.SuspendLayout();
            SuspendLayout();
            // 
            // tcSpelling
            // 
            tcSpelling.Controls.Add(tpSpelling);
            tcSpelling.Dock = DockStyle.Fill;
            tcSpelling.Location = new Point(0, 0);
            tcSpelling.Name = "tcSpelling";
            tcSpelling.SelectedIndex = 0;
            tcSpelling.Size = new Size(600, 460);
            tcSpelling.TabIndex = 0;
            // 
            // tpSpelling
            // 
            tpSpelling.Controls.Add(gbLanguageDependentSettings);
            tpSpelling.Location = new Point(4, 22);
            tpSpelling.Name = "tpSpelling";
            tpSpelling.Padding = new Padding(3);
            tpSpelling.Size = new Size(592, 434);
            tpSpelling.TabIndex = 0;
            tpSpelling.Text = "Spelling";
            tpSpelling.UseVisualStyleBackColor = true;
            // 
            // gbLanguageDependentSettings
            // 
            gbLanguageDependentSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbLanguageDependentSettings.Controls.Add(linkLabelInstallManual);
            gbLanguageDependentSettings.Controls.Add(linkLabelLookForDictionariesOnline);
            gbLanguageDependentSettings.Controls.Add(linkLabelUpdateAllDictionaries);
            gbLanguageDependentSettings.Controls.Add(llNavigateToWeb);
            gbLanguageDependentSettings.Controls.Add(btnApply);
            gbLanguageDependentSettings.Controls.Add(clbDictionaries);
            gbLanguageDependentSettings.Controls.Add(lblHunspellDictionaries);
            gbLanguageDependentSettings.Controls.Add(languageControl1);
            gbLanguageDependentSettings.Controls.Add(lblInformation);
            gbLanguageDependentSettings.Location = new Point(6, 6);
            gbLanguageDependentSettings.Name = "gbLanguageDependentSettings";
            gbLanguageDependentSettings.Size = new Size(580, 439);
            gbLanguageDependentSettings.TabIndex = 0;
            gbLanguageDependentSettings.TabStop = false;
            gbLanguageDependentSettings.Text = "Language-dependent settings";
            // 
            // linkLabelInstallManual
            // 
            linkLabelInstallManual.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            linkLabelInstallManual.Enabled = false;
            linkLabelInstallManual.Font = new Font("Verdana", 8.25f);
            linkLabelInstallManual.ForeColor = Color.FromArgb(0, 0, 192);
            linkLabelInstallManual.LinkArea = new LinkArea(0, 44);
            linkLabelInstallManual.LinkBehavior = LinkBehavior.NeverUnderline;
            linkLabelInstallManual.LinkColor = Color.FromArgb(0, 0, 192);
            linkLabelInstallManual.Location = new Point(9, 335);
            linkLabelInstallManual.Name = "linkLabelInstallManual";
            linkLabelInstallManual.Size = new Size(500, 20);
            linkLabelInstallManual.TabIndex = 5;
            linkLabelInstallManual.TabStop = true;
            linkLabelInstallManual.Text = "• Install a new Hunspell dictionary from a file for the selected language";
            linkLabelInstallManual.UseCompatibleTextRendering = true;
            linkLabelInstallManual.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            linkLabelInstallManual.LinkClicked += linkLabelInstallManual_LinkClicked;
            // 
            // linkLabelLookForDictionariesOnline
            // 
            linkLabelLookForDictionariesOnline.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            linkLabelLookForDictionariesOnline.Enabled = false;
            linkLabelLookForDictionariesOnline.Font = new Font("Verdana", 8.25f);
            linkLabelLookForDictionariesOnline.ForeColor = Color.FromArgb(0, 0, 192);
            linkLabelLookForDictionariesOnline.LinkArea = new LinkArea(0, 45);
            linkLabelLookForDictionariesOnline.LinkBehavior = LinkBehavior.NeverUnderline;
            linkLabelLookForDictionariesOnline.LinkColor = Color.FromArgb(0, 0, 192);
            linkLabelLookForDictionariesOnline.Location = new Point(9, 355);
            linkLabelLookForDictionariesOnline.Name = "linkLabelLookForDictionariesOnline";
            linkLabelLookForDictionariesOnline.Size = new Size(500, 20);
            linkLabelLookForDictionariesOnline.TabIndex = 6;
            linkLabelLookForDictionariesOnline.TabStop = true;
            linkLabelLookForDictionariesOnline.Text = "• Look for more Hunspell dictionaries online for the selected language";
            linkLabelLookForDictionariesOnline.UseCompatibleTextRendering = true;
            linkLabelLookForDictionariesOnline.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            linkLabelLookForDictionariesOnline.LinkClicked += linkLabelLookForDictionariesOnline_LinkClicked;
            // 
            // linkLabelUpdateAllDictionaries
            // 
            linkLabelUpdateAllDictionaries.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            linkLabelUpdateAllDictionaries.Font = new Font("Verdana", 8.25f);
            linkLabelUpdateAllDictionaries.ForeColor = Color.FromArgb(0, 0, 192);
            linkLabelUpdateAllDictionaries.LinkArea = new LinkArea(0, 45);
            linkLabelUpdateAllDictionaries.LinkBehavior = LinkBehavior.NeverUnderline;
            linkLabelUpdateAllDictionaries.LinkColor = Color.FromArgb(0, 0, 192);
            linkLabelUpdateAllDictionaries.Location = new Point(9, 375);
            linkLabelUpdateAllDictionaries.Name = "linkLabelUpdateAllDictionaries";
            linkLabelUpdateAllDictionaries.Size = new Size(500, 20);
            linkLabelUpdateAllDictionaries.TabIndex = 6;
            linkLabelUpdateAllDictionaries.TabStop = true;
            linkLabelUpdateAllDictionaries.Text = "• Update all Hunspell dictionaries in one go";
            linkLabelUpdateAllDictionaries.UseCompatibleTextRendering = true;
            linkLabelUpdateAllDictionaries.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            linkLabelUpdateAllDictionaries.LinkClicked += linkLabelUpdateAllDictionaries_LinkClicked;
            // 
            // llNavigateToWeb
            // 
            llNavigateToWeb.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            llNavigateToWeb.Font = new Font("Verdana", 8.25f);
            llNavigateToWeb.ForeColor = Color.FromArgb(0, 0, 192);
            llNavigateToWeb.LinkArea = new LinkArea(0, 83);
            llNavigateToWeb.LinkBehavior = LinkBehavior.NeverUnderline;
            llNavigateToWeb.LinkColor = Color.FromArgb(0, 0, 192);
            llNavigateToWeb.Location = new Point(9, 395);
            llNavigateToWeb.Name = "llNavigateToWeb";
            llNavigateToWeb.Size = new Size(484, 32);
            llNavigateToWeb.TabIndex = 7;
            llNavigateToWeb.TabStop = true;
            llNavigateToWeb.Text = "After you apply your changes, click here to open miroNex for a refresh operation to make them effective immediately";
            llNavigateToWeb.UseCompatibleTextRendering = true;
            llNavigateToWeb.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            llNavigateToWeb.LinkClicked += llNavigateToWeb_LinkClicked;
            // 
            // btnApply
            // 
            btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnApply.Location = new Point(499, 396);
            btnApply.Name = "btnApply";
            btnApply.Size = new Size(75, 23);
            btnApply.TabIndex = 4;
            btnApply.Text = "Apply";
            btnApply.UseVisualStyleBackColor = true;
            btnApply.Click += btnApply_Click;
            // 
            // clbDictionaries
            // 
            clbDictionaries.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            clbDictionaries.FormattingEnabled = true;
            clbDictionaries.Location = new Point(9, 156);
            clbDictionaries.Name = "clbDictionaries";
            clbDictionaries.Size = new Size(565, 169);
            clbDictionaries.TabIndex = 3;
            clbDictionaries.ItemCheck += clbDictionaries_ItemCheck;
            // 
            // lblHunspellDictionaries
            // 
            lblHunspellDictionaries.AutoSize = true;
            lblHunspellDictionaries.Location = new Point(6, 140);
            lblHunspellDictionaries.Name = "lblHunspellDictionaries";
            lblHunspellDictionaries.Size = new Size(104, 13);
            lblHunspellDictionaries.TabIndex = 2;
            lblHunspellDictionaries.Text = "Hunspell dictionaries";
            // 
            // languageControl1
            // 
            languageControl1.Location = new Point(9, 102);
            languageControl1.Name = "languageControl1";
            languageControl1.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
            languageControl1.Size = new Size(184, 24);
            languageControl1.SupportPreferredLanguages = true;
            languageControl1.TabIndex = 1;
            languageControl1.SelectedLanguageChanged += new SelectedLanguageChangedEventHandler(languageControl1_SelectedLanguageChanged);
            // 
            // lblInformation
            // 
            lblInformation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblInformation.AutoSize = true;
            lblInformation.Location = new Point(6, 24);
            lblInformation.MaximumSize = new Size(500, 0);
            lblInformation.Name = "lblInformation";
            lblInformation.Size = new Size(494, 26);
            lblInformation.TabIndex = 0;
            lblInformation.Text = "On-the-fly spell-checking in miroNex is based upon Hunspell dictionaries configured for the selected languages.\r\nNote: If you select multiple dictionaries for a language, miroNex’s spell checker will accept all entries in those dictionaries. It is better to select a single dictionary for each language you choose.";
            // 
            // WebSpellingConfigPage
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tcSpelling);
            Name = "WebSpellingConfigPage";
            Size = new Size(600, 480);
            tcSpelling.ResumeLayout(false);
            tpSpelling.ResumeLayout(false);
            gbLanguageDependentSettings.ResumeLayout(false);
            gbLanguageDependentSettings.PerformLayout();
            ResumeLayout(false);
        }
    }
}
