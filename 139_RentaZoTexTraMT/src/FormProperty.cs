/*
 * Shows a settings dialog built around a grid of machine-translation API entries, each with a use
 * flag, name, source language, target language and URL, backed by a shared CommonInfo.Settings
 * object. When first shown it checks the API info, saves the settings, limits the tabs to MT and
 * Backup, and fills the grid sorted by the committed language pair. Saving validates every
 * non-blank row, writes the rows as TSV into API_MT together with the checkbox flag, and persists
 * the settings. Backup and restore exchange the settings with an XML file, and every close reloads
 * the settings object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using RentaZo.TexTraMT.Properties;

namespace RentaZo.TexTraMT
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class FormProperty : Form
    {
        /// <summary>
        /// Settings object supplied by the caller and shared with the help controls and child
        /// dialogs; this form reads it and writes it in place rather than working on a copy.
        /// </summary>
        private readonly CommonInfo.Settings _settings;
        private const string DUMMY_PASSWORD = "******";

        bool _saved = false;
        /// <summary>
        /// Becomes true only after ButtonSave_Click passes validation and saves; set_screen resets
        /// it to false each time the screen is built.
        /// </summary>
        public bool saved
        {
            get
            {
                return _saved;
            }
        }

        bool _restart = false;
        public bool restart
        {
            get
            {
                return _restart;
            }
        }

        private IContainer components;
        internal Button ButtonClose;
        internal System.Windows.Forms.Panel PanelButton;
        internal ButtonHelp ButtonHelp;
        internal SaveFileDialog SaveFileDialogBackup;
        internal OpenFileDialog OpenFileDialogBackup;
        internal TabPage TabPageBackup;
        internal Label LabelVersion;
        internal TabPage TabPageBilingual;
        internal DataGridView DataGridViewBilingual;
        internal Label Label5;
        internal TabPage TabPageGlossary;
        internal DataGridView DataGridViewGlossary;
        internal Label Label4;
        internal TabControl TabControlProperty;
        internal TabPage TabPageMT;
        internal DataGridView DataGridViewMT;
        internal Button ButtonDeleteVeldeVik;
        internal Button ButtonInitVeldeVik;
        internal DataGridViewCheckBoxColumn チェック_翻訳メモリ;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
        internal DataGridViewCheckBoxColumn チェック_用語集;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn1;
        internal DataGridViewTextBoxColumn 辞書名;
        internal Button ButtonSwapLangLang;
        internal Label Label23;
        internal Label Label24;
        private ComboBoxLanguage ComboBoxLangOrg;
        private ComboBoxLanguage ComboBoxLangTrs;
        internal Button ButtonSave;
        private LinkLabel link_minna;
        private LinkLabel link_question;
        private Button buttonClearSearchResult;
        private Button buttonAPI設定;
        internal Button button言語適用;
        private System.Windows.Forms.Panel panel_Language;
        internal Button ButtonReCover;
        internal Button ButtonBackUp;
        private System.Windows.Forms.Timer timer_retrive_data;
        private ToolTip ToolTip;
        private PictureBox pictureBoxWait;
        private CheckBox checkBoxTransChChar;
        private Label label1;
        private LinkHelp linkHelp;
        private DataGridViewCheckBoxColumn 使用;
        private DataGridViewCheckBoxColumn Use;
        private DataGridViewTextBoxColumn APIName;
        private DataGridViewComboBoxColumn Lang1;
        private DataGridViewComboBoxColumn Lang2;
        private DataGridViewTextBoxColumn URL;

        internal enum Panel { Glossary, Bilingual, MT, Site, Backup }
        /// <summary>
        /// Committed language pair used to sort the grid. The combo boxes can hold a different pair
        /// until it is applied through reflesh_screen_info.
        /// </summary>
        private ModuleConstants.Language _lang1 { get; set; }
        private ModuleConstants.Language _lang2 { get; set; }
        Dictionary<string, List<string>> _table_glossary = new Dictionary<string, List<string>>();
        Dictionary<string, List<string>> _table_bilingual = new Dictionary<string, List<string>>();
        Dictionary<string, List<List<string>>> _table_MT = new Dictionary<string, List<List<string>>>();
        /// <summary>
        /// Every tab page in its original order, captured in the constructor so that
        /// select_property_panel can add back pages it has removed from the control.
        /// </summary>
        List<TabPage> _list_tab_page = new List<TabPage>();

        /// <summary>
        /// Handlers are attached before InitializeComponent, and the checkbox is set from the
        /// settings only after it, so the stored value replaces the Checked = true the control
        /// starts with. langCode is kept on ButtonHelp and later passed to FormAPISettings.
        /// </summary>
        internal FormProperty(TexTraOptions options, CommonInfo.Settings settings, string langCode)
        {
            this.Shown += FormProperty_Shown;
            this.FormClosing += FormProperty_FormClosing;
            this.InitializeComponent();

            this.ButtonHelp.LangCode = langCode;

            foreach (TabPage ctl in this.TabControlProperty.TabPages)
            {
                _list_tab_page.Add(ctl);
            }

            _lang1 = ModuleConstants.Language.ja;
            _lang2 = ModuleConstants.Language.en;
            _settings = settings;

            //チェックボックス関連
            checkBoxTransChChar.Checked = _settings.Trans_ch_char;

            this.ButtonHelp.set_settings(_settings);
            this.linkHelp.set_settings(_settings);
        }

        /// <summary>
        /// Runs on every close, including after Save, Backup or Restore, so the shared settings
        /// object is reloaded however the form ends.
        /// </summary>
        private void FormProperty_FormClosing(object sender, FormClosingEventArgs e)
        {
            _settings.Reload();
        }

        /// <summary>
        /// Tab to select when the screen is built. A null value selects the first page still shown.
        /// </summary>
        internal TabPage init_tab_panel { get; set; } = null;

        /// <summary>
        /// If the API settings check fails, the form closes before anything is built. Otherwise the
        /// settings are saved first, then the screen is built, and then the grid is filled through
        /// reflesh_screen_info.
        /// </summary>
        private void FormProperty_Shown( object sender, EventArgs e)
        {
            if (!ServerAccessor.check_setting_api_info(_settings, false))
            {
                Close();
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            _settings.Save();
            this.set_screen();

            reflesh_screen_info();
        }

        private string get_app_version()
        {
            string sAppVersion = (System.Reflection.Assembly.GetExecutingAssembly().GetName().Version).ToString();
            var values = sAppVersion.Split('.');
            return string.Join(".", values[0], values[1], values[2]);
        }


        /// <summary>
        /// Removes all pages and then adds back only the requested ones, in list order. A null or
        /// empty list restores every page from _list_tab_page in its original order. Panel.Site and
        /// any other value without a case add nothing.
        /// </summary>
        internal void select_property_panel(List<Panel> list_target)
        {
            TabControl tabControl = this.TabControlProperty;

            foreach (TabPage tabPage in tabControl.TabPages)
            {
                tabControl.TabPages.Remove(tabPage); //一旦削除
            }

            if (ModuleUtils.is_empty(list_target))
            {
                foreach (TabPage tabPage in _list_tab_page)
                {
                    tabControl.TabPages.Add(tabPage);
                }
                return;
            }

            for (int i = 0, m = list_target.Count; i < m; ++i)//指定されたものだけ再表示
            {
                switch (list_target[i])
                {
                    case Panel.Glossary: tabControl.TabPages.Add(TabPageGlossary); break;
                    case Panel.Bilingual: tabControl.TabPages.Add(TabPageBilingual); ; break;
                    case Panel.MT: tabControl.TabPages.Add(TabPageMT); ; break;
                    case Panel.Backup: tabControl.TabPages.Add(TabPageBackup); ; break;
                    default: break;
                }
            }
        }

        private void set_screen()
        {
            this.DataGridViewGlossary.AutoGenerateColumns = false;
            this.DataGridViewBilingual.AutoGenerateColumns = false;
            this.DataGridViewMT.AutoGenerateColumns = false;

            var list1 = new List<Panel>(new Panel[] { Panel.MT, Panel.Backup });
            this.select_property_panel(list1);

            TabControl tabControl = this.TabControlProperty;
            tabControl.SelectedTab = (this.init_tab_panel != null) ? this.init_tab_panel : tabControl.TabPages[0];//初期表示

            this.LabelVersion.Text = ModuleUtils.get_message(401) + " [" + this.get_app_version() + "]";

            //DataGridView共通設定
            ModuleControl.set_check_data_grid_view(this.DataGridViewMT);

            //２言語
            this.ComboBoxLangOrg.SelectedLanguage = this._lang1; 
            this.ComboBoxLangTrs.SelectedLanguage = this._lang2;

            this.TabControlProperty_SelectedIndexChanged(null, null);

            this._saved = false;
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The form is marked saved and closed only when save_settings returns true. A validation
        /// failure leaves the dialog open with the offending cell selected.
        /// </summary>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            if (!this.save_settings())
            {
                return;
            }
            MessageBox.Show(ModuleUtils.get_message(309), ModuleUtils.get_message(309));
            this._saved = true;
            this.Close();
        }

        /// <summary>
        /// Nothing is written when validation fails. Otherwise the grid goes into API_MT, the
        /// checkbox goes into Trans_ch_char, and both are persisted with a single Save call.
        /// </summary>
        private bool save_settings()
        {
            if (!this.check_before_save())
            {
                return false;
            }

            this.save_MT();

            //チェックボックス関連
            this._settings.Trans_ch_char = this.checkBoxTransChChar.Checked;

            this._settings.Save();
            return true;
        }

        /// <summary>
        /// Checks rows in grid order and stops at the first failure. The checks run in this order:
        /// missing name, missing source, missing target, identical languages, unsupported source
        /// language, then invalid URL. The new-row placeholder and rows whose four cells are all
        /// blank are skipped, matching the rows that save_MT leaves out.
        /// </summary>
        private bool check_before_save()
        {
            //保存実行前チェック
            DataGridViewCell cell = null;
            string message = null;
            foreach (DataGridViewRow row in this.DataGridViewMT.Rows)
            {
                var value1 = row.Cells["Lang1"].Value;
                var value2 = row.Cells["Lang2"].Value;
                if (row.IsNewRow)
                {
                    continue;
                }
                var value0 = row.Cells["APIName"].Value;
                var value3 = row.Cells["URL"].Value;
                if (string.IsNullOrWhiteSpace(value0?.ToString())
                    && string.IsNullOrWhiteSpace(value1?.ToString())
                    && string.IsNullOrWhiteSpace(value2?.ToString())
                    && string.IsNullOrWhiteSpace(value3?.ToString()))
                {
                    continue;
                }

                cell = row.Cells["APIName"];
                if (string.IsNullOrWhiteSpace(cell.Value?.ToString()))
                {
                    message = ModuleUtils.get_message(1, new int[] { 402 });
                    break;
                }
                if (value1 == null)
                {
                    message = ModuleUtils.get_message(1, new int[] { 413 });
                    break;
                }
                if (value2 == null)
                {
                    message = ModuleUtils.get_message(1, new int[] { 414 });
                    break;
                }
                // Both values are the integer language ids that set_veldevik puts into the combo
                // cells, so this compares language against language. For example, 3 and 3 count as
                // equal even though they are boxed separately.
                if (Equals(value1, value2))
                {
                    message = RentaZo.TexTraMT.Properties.Resources.mes_0004;
                    break;
                }
                if (ModuleConstants.list_lang_org_not_supported.Contains((ModuleConstants.Language)value1))
                {
                    message = ModuleUtils.get_message(1306, new string[] { RentaZo.TexTraMT.Properties.Resources.mes_0028, ModuleConstants.get_lang_name((ModuleConstants.Language)value1) });
                    break;
                }

                cell = row.Cells["URL"];
                if (!ModuleUtils.validateUrl(cell.Value?.ToString()))
                {
                    message = ModuleUtils.get_message(1803);
                    break;
                }
            }
            // For name and language failures, cell still points at the APIName cell of the failing
            // row. For URL failures it points at the URL cell. The MT tab is brought forward so
            // that the selected cell is visible.
            if (!string.IsNullOrWhiteSpace(message))
            {
                //指定行（ユニット）を選択して終了
                this.TabControlProperty.SelectedTab = this.TabPageMT;
                cell.Selected = true;
                Interaction.MsgBox(message, MsgBoxStyle.Exclamation, ModuleUtils.get_message(1229));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each kept row becomes five strings: "1" or "0" for the Use checkbox (an unset checkbox
        /// counts as "0"), then the name, the two language ids as text, and the URL. It depends on
        /// check_before_save having already rejected rows with a missing name or language.
        /// </summary>
        private void save_MT()
        {
            //保存
            var table = new List<List<string>> { };
            foreach (DataGridViewRow row in this.DataGridViewMT.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(row.Cells["APIName"].Value?.ToString()) &&
                    string.IsNullOrWhiteSpace(row.Cells["Lang1"].Value?.ToString()) &&
                    string.IsNullOrWhiteSpace(row.Cells["Lang2"].Value?.ToString()) &&
                    string.IsNullOrWhiteSpace(row.Cells["URL"].Value?.ToString()))
                {
                    continue;
                }

                table.Add(new List<string> {
                    (bool)(row.Cells["Use"].Value ?? false) ? "1" : "0",
                    row.Cells["APIName"].Value.ToString(),
                    row.Cells["Lang1"].Value.ToString(),
                    row.Cells["Lang2"].Value.ToString(),
                    row.Cells["URL"].Value.ToString()
                });
            }
            this._settings.API_MT = ModuleText.create_TSV(table, true);
        }

        /// <summary>
        /// Fills both language combo columns with a leading blank item followed by every language
        /// except none, using the integer enum value as "id" and the language name as "text". Each
        /// column gets its own list instance. The API entries are then loaded, sorted by the
        /// committed pair, and added to the grid in column order: Use, APIName, Lang1, Lang2, URL.
        /// </summary>
        private void set_veldevik(bool init = false)
        {
            List<ModuleBean.ComboItem> list_language = new List<ModuleBean.ComboItem>();
            list_language.Add(new ModuleBean.ComboItem());
            foreach (ModuleConstants.Language lang in Enum.GetValues(typeof(ModuleConstants.Language)))
            {
                if (lang == ModuleConstants.Language.none)
                {
                    continue;
                }

                list_language.Add(new ModuleBean.ComboItem(Convert.ToInt32(lang), ModuleConstants.get_lang_name(lang)));
            }
            DataGridView dataGridView = this.DataGridViewMT;
            foreach (DataGridViewComboBoxColumn columnComboBox in new DataGridViewColumn[] {
                dataGridView.Columns["Lang1"],
                dataGridView.Columns["Lang2"]
            })
            {
                columnComboBox.DataSource = new List<ModuleBean.ComboItem>(  list_language);
                columnComboBox.ValueMember = "id";
                columnComboBox.DisplayMember = "text";
            }
            List <ModuleBean.VeldeVikAPIInfo> list = ModuleBean.VeldeVikAPIInfo.get_veldevik_info(this._settings, init);
            list.Sort(new ModuleBean.GridInfoMTComparer(this._lang1, this._lang2));

            dataGridView.Rows.Clear();
            foreach (ModuleBean.VeldeVikAPIInfo gridInfoMT in list)
            {
                dataGridView.Rows.Add(
                    gridInfoMT.use,
                    gridInfoMT.name,
                    Convert.ToInt32(gridInfoMT.lang_org),
                    Convert.ToInt32(gridInfoMT.lang_trans),
                    gridInfoMT.url);
            }// for row
        }

        /// <summary>
        /// Puts the combos back to the committed pair, so a language chosen but not applied is
        /// discarded when the tab changes. The language panel is enabled only while no
        /// data-retrieval timer is running and the Glossary or Bilingual tab is selected.
        /// </summary>
        private void TabControlProperty_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ComboBoxLangOrg.SelectedLanguage = this._lang1; ;
            this.ComboBoxLangTrs.SelectedLanguage = this._lang2; ;

            var tabControl = this.TabControlProperty;
            this.panel_Language.Enabled = (!this.timer_retrive_data.Enabled && (tabControl.SelectedTab == this.TabPageGlossary || tabControl.SelectedTab == this.TabPageBilingual));
        }

        /// <summary>
        /// Commits the languages shown in the combos, rebuilds the grid from the settings
        /// (discarding grid edits not yet saved), and puts both language names into the window
        /// title.
        /// </summary>
        private void reflesh_screen_info()
        {
            ModuleConstants.Language lang1 = this.ComboBoxLangOrg.SelectedLanguage;
            ModuleConstants.Language lang2 = this.ComboBoxLangTrs.SelectedLanguage;

            // These must be assigned before set_veldevik, because the grid sort reads them.
            this._lang1 = lang1;
            this._lang2 = lang2;

            this.set_veldevik();

            this.Text = ModuleUtils.get_message(1305, new string[] { ModuleConstants.get_lang_name(lang1), ModuleConstants.get_lang_name(lang2) }); ;
        }

        /// <summary>
        /// Removes only the selected row from the grid; the settings change only when Save runs. If
        /// get_selected_row reports no selection, nothing is removed.
        /// </summary>
        private void ButtonDeleteVeldeVik_Click(object sender, EventArgs e)
        {
            DataGridView dataGridView = this.DataGridViewMT;
            DataGridViewRow sel_row = null;
            if (!ModuleControl.get_selected_row(dataGridView, ref sel_row, false))
            {
                return;
            }
            dataGridView.Rows.Remove(sel_row);
        }

        /// <summary>
        /// Rebuilds the grid with init set to true, which replaces the current rows. Nothing is
        /// persisted until Save.
        /// </summary>
        private void ButtonInitVeldeVik_Click(object sender, EventArgs e)
        {
            this.set_veldevik(true);
        }

        private void ButtonSwapLangLang_Click(object sender, EventArgs e)
        {
            ModuleControl.swap_lang_combo(this.ComboBoxLangOrg, this.ComboBoxLangTrs);
        }

        private void link_minna_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ModuleUtils.start_process(CommonInfo.get_server_url(_settings));
        }

        private void link_question_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ModuleUtils.start_process(CommonInfo.get_server_url(_settings) + "content/help/?q_type=faq");
        }

        private void buttonClearSearchResult_Click(object sender, EventArgs e)
        {
            TexTraSession.clear_result_search_translation();
            MessageBox.Show(ModuleUtils.get_message(1303), ModuleUtils.get_message(1229));
        }

        /// <summary>
        /// A password dialog is shown only when API_form_password is not blank, and a failed check
        /// ends the handler. After FormAPISettings closes, the grid and title are refreshed only if
        /// it reports that it saved.
        /// </summary>
        private void button_API_settings_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(_settings.API_form_password))
            {
                //パスワード入力が必要な場合
                using (FormAPISettings_Password formAPIP = new FormAPISettings_Password(true, _settings))
                {
                    formAPIP.ShowDialog();

                    //認証失敗の場合
                    if (!formAPIP.succeeded)
                    {
                        return;
                    }
                }
            }
            //認証完了の場合

            using (FormAPISettings formAPI = new FormAPISettings(_settings, this.ButtonHelp.LangCode))
            {
                formAPI.ShowDialog(this);
                if (formAPI.is_saved)
                {
                    reflesh_screen_info();
                }
            }
        }

        /// <summary>
        /// Rebuilds only when either language differs from the committed pair. For example, with
        /// ja/en committed and ja/en still in the combos, nothing happens.
        /// </summary>
        private void button_apply_language_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            ModuleConstants.Language lang1 = this.ComboBoxLangOrg.SelectedLanguage;
            ModuleConstants.Language lang2 = this.ComboBoxLangTrs.SelectedLanguage;
            bool has_change = this._lang1 != lang1 || this._lang2 != lang2;

            if (has_change)
            {
                reflesh_screen_info();
            }
        }

        /// <summary>
        /// Disables the given grid, the language panel and Save, shows the wait image, and starts
        /// the one-second polling timer that undoes these changes.
        /// </summary>
        private void lock_retrieving_data(DataGridView grd)
        {
            grd.Enabled = false;
            this.timer_retrive_data.Start();
            this.panel_Language.Enabled = false;
            this.ButtonSave.Enabled = false;

            this.pictureBoxWait.Image = Properties.Resources.please_wait;
        }

        /// <summary>
        /// On each tick it waits until both the Glossary grid and the Bilingual grid are enabled
        /// again. Only then does it stop the timer, re-enable the language panel and Save, and
        /// clear the wait image.
        /// </summary>
        private void timerデータ取得待ち_Tick(object sender, EventArgs e)
        {
            if (!this.DataGridViewGlossary.Enabled || !this.DataGridViewBilingual.Enabled)
            {
                return;
            }
            this.timer_retrive_data.Stop();
            this.panel_Language.Enabled = true;
            this.ButtonSave.Enabled = true;
            this.pictureBoxWait.Image = null;
        }

        /// <summary>
        /// Commits the grid into the settings before exporting, and a validation failure cancels
        /// the backup. The file name is prefilled with the application name and " Settings.xml".
        /// </summary>
        private void ButtonBackUp_Click(object sender, EventArgs e)
        {
            if (!this.save_settings())
            {
                return;
            }

            var dlg = this.SaveFileDialogBackup;
            dlg.FileName = ModuleConstants.APPLICATION_NAME + " Settings.xml";
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            ModuleXML.save_my_setup(dlg.FileName, _settings);
            Interaction.MsgBox(ModuleUtils.get_message(404) + "\r\n\r\n" + dlg.FileName, MsgBoxStyle.Information, ModuleUtils.get_message(1229));
        }

        /// <summary>
        /// Yes runs the backup handler first, No skips it, and Cancel aborts. Because PerformClick
        /// returns nothing, the restore continues even if that backup was cancelled or failed
        /// validation. After loading, the form closes, which triggers the Reload in FormClosing.
        /// </summary>
        private void ButtonReCover_Click(object sender, EventArgs e)
        {
            var result = Interaction.MsgBox(ModuleUtils.get_message(405), MsgBoxStyle.YesNoCancel, ModuleUtils.get_message(1229));//復元
            if (result == MsgBoxResult.Cancel)
            {
                return;
            }
            if (result == MsgBoxResult.Yes)
            {
                //現在の設定情報をバックアップ
                this.ButtonBackUp.PerformClick();
            }

            string m_dir = null;
            var dlg = this.OpenFileDialogBackup;
            dlg.FileName = ModuleConstants.APPLICATION_NAME + " Settings.xml";
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            m_dir = dlg.FileName;

            ModuleXML.load_my_setup(m_dir, _settings);

            Interaction.MsgBox(ModuleUtils.get_message(407), MsgBoxStyle.Information, ModuleUtils.get_message(1229));
            this.Close();
        }

        /// <summary>
        /// Disposes the component container, which owns the timer, tooltip and language combos, and
        /// always calls the base Dispose even if that throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The MT grid column Names "Use", "APIName", "Lang1", "Lang2" and "URL" are the string
        /// keys that check_before_save, save_MT and set_veldevik look up, and their order must
        /// match the Rows.Add arguments. Both language combos start at none until set_screen
        /// assigns them. ButtonClose is the CancelButton with DialogResult.Cancel, so Esc closes
        /// the form. The retrieval timer ticks every 1000 ms.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormProperty));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            this.ButtonClose = new Button();
            this.PanelButton = new System.Windows.Forms.Panel();
            this.ButtonHelp = new ButtonHelp();
            this.ButtonSave = new Button();
            this.SaveFileDialogBackup = new SaveFileDialog();
            this.OpenFileDialogBackup = new OpenFileDialog();
            this.TabPageBackup = new TabPage();
            this.LabelVersion = new Label();
            this.link_question = new LinkLabel();
            this.checkBoxTransChChar = new CheckBox();
            this.buttonAPI設定 = new Button();
            this.buttonClearSearchResult = new Button();
            this.link_minna = new LinkLabel();
            this.ButtonReCover = new Button();
            this.ButtonBackUp = new Button();
            this.ButtonSwapLangLang = new Button();
            this.Label23 = new Label();
            this.Label24 = new Label();
            this.TabPageBilingual = new TabPage();
            this.DataGridViewBilingual = new DataGridView();
            this.チェック_翻訳メモリ = new DataGridViewCheckBoxColumn();
            this.DataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.Label5 = new Label();
            this.TabPageGlossary = new TabPage();
            this.DataGridViewGlossary = new DataGridView();
            this.チェック_用語集 = new DataGridViewCheckBoxColumn();
            this.DataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.辞書名 = new DataGridViewTextBoxColumn();
            this.Label4 = new Label();
            this.TabControlProperty = new TabControl();
            this.TabPageMT = new TabPage();
            this.ButtonInitVeldeVik = new Button();
            this.ButtonDeleteVeldeVik = new Button();
            this.DataGridViewMT = new DataGridView();
            this.Use = new DataGridViewCheckBoxColumn();
            this.APIName = new DataGridViewTextBoxColumn();
            this.Lang1 = new DataGridViewComboBoxColumn();
            this.Lang2 = new DataGridViewComboBoxColumn();
            this.URL = new DataGridViewTextBoxColumn();
            this.button言語適用 = new Button();
            this.panel_Language = new System.Windows.Forms.Panel();
            this.ComboBoxLangTrs = new ComboBoxLanguage(this.components);
            this.ComboBoxLangOrg = new ComboBoxLanguage(this.components);
            this.timer_retrive_data = new System.Windows.Forms.Timer(this.components);
            this.ToolTip = new ToolTip(this.components);
            this.pictureBoxWait = new PictureBox();
            this.label1 = new Label();
            this.linkHelp = new LinkHelp();
            this.PanelButton.SuspendLayout();
            this.TabPageBackup.SuspendLayout();
            this.TabPageBilingual.SuspendLayout();
            ((ISupportInitialize)this.DataGridViewBilingual).BeginInit();
            this.TabPageGlossary.SuspendLayout();
            ((ISupportInitialize)this.DataGridViewGlossary).BeginInit();
            this.TabControlProperty.SuspendLayout();
            ((ISupportInitialize)this.DataGridViewMT).BeginInit();
            this.panel_Language.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxWait).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonClose
            // 
            resources.ApplyResources(this.ButtonClose, "ButtonClose");
            this.ButtonClose.DialogResult = DialogResult.Cancel;
            this.ButtonClose.Name = "ButtonClose";
            this.ToolTip.SetToolTip(this.ButtonClose, resources.GetString("ButtonClose.ToolTip"));
            this.ButtonClose.UseVisualStyleBackColor = true;
            this.ButtonClose.Click += new EventHandler(this.ButtonCancel_Click);
            // 
            // PanelButton
            // 
            resources.ApplyResources(this.PanelButton, "PanelButton");
            this.PanelButton.Controls.Add(this.ButtonHelp);
            this.PanelButton.Controls.Add(this.ButtonClose);
            this.PanelButton.Controls.Add(this.ButtonSave);
            this.PanelButton.Name = "PanelButton";
            this.ToolTip.SetToolTip(this.PanelButton, resources.GetString("PanelButton.ToolTip"));
            // 
            // ButtonHelp
            // 
            resources.ApplyResources(this.ButtonHelp, "ButtonHelp");
            this.ButtonHelp.LangCode = "";
            this.ButtonHelp.Name = "ButtonHelp";
            this.ButtonHelp.Tag = "";
            this.ToolTip.SetToolTip(this.ButtonHelp, resources.GetString("ButtonHelp.ToolTip"));
            this.ButtonHelp.URLKey = "";
            this.ButtonHelp.UseVisualStyleBackColor = true;
            this.ButtonHelp.Visible = true;
            // 
            // ButtonSave
            // 
            resources.ApplyResources(this.ButtonSave, "ButtonSave");
            this.ButtonSave.Name = "ButtonSave";
            this.ToolTip.SetToolTip(this.ButtonSave, resources.GetString("ButtonSave.ToolTip"));
            this.ButtonSave.UseVisualStyleBackColor = true;
            this.ButtonSave.Click += new EventHandler(this.ButtonSave_Click);
            // 
            // SaveFileDialogBackup
            // 
            resources.ApplyResources(this.SaveFileDialogBackup, "SaveFileDialogBackup");
            // 
            // OpenFileDialogBackup
            // 
            this.OpenFileDialogBackup.FileName = "TranslateExcelSettings.tsv";
            resources.ApplyResources(this.OpenFileDialogBackup, "OpenFileDialogBackup");
            // 
            // TabPageBackup
            // 
            resources.ApplyResources(this.TabPageBackup, "TabPageBackup");
            this.TabPageBackup.BackColor = SystemColors.Control;
            this.TabPageBackup.Controls.Add(this.LabelVersion);
            this.TabPageBackup.Controls.Add(this.link_question);
            this.TabPageBackup.Name = "TabPageBackup";
            this.ToolTip.SetToolTip(this.TabPageBackup, resources.GetString("TabPageBackup.ToolTip"));
            // 
            // LabelVersion
            // 
            resources.ApplyResources(this.LabelVersion, "LabelVersion");
            this.LabelVersion.Name = "LabelVersion";
            this.ToolTip.SetToolTip(this.LabelVersion, resources.GetString("LabelVersion.ToolTip"));
            // 
            // link_question
            // 
            resources.ApplyResources(this.link_question, "link_question");
            this.link_question.Name = "link_question";
            this.link_question.TabStop = true;
            this.ToolTip.SetToolTip(this.link_question, resources.GetString("link_question.ToolTip"));
            this.link_question.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_question_LinkClicked);
            // 
            // checkBoxTransChChar
            // 
            resources.ApplyResources(this.checkBoxTransChChar, "checkBoxTransChChar");
            this.checkBoxTransChChar.Checked = true;
            this.checkBoxTransChChar.CheckState = CheckState.Checked;
            this.checkBoxTransChChar.Name = "checkBoxTransChChar";
            this.ToolTip.SetToolTip(this.checkBoxTransChChar, resources.GetString("checkBoxTransChChar.ToolTip"));
            this.checkBoxTransChChar.UseVisualStyleBackColor = true;
            // 
            // buttonAPI設定
            // 
            resources.ApplyResources(this.buttonAPI設定, "buttonAPI設定");
            this.buttonAPI設定.Name = "buttonAPI設定";
            this.ToolTip.SetToolTip(this.buttonAPI設定, resources.GetString("buttonAPI設定.ToolTip"));
            this.buttonAPI設定.UseVisualStyleBackColor = true;
            this.buttonAPI設定.Click += new EventHandler(this.button_API_settings_Click);
            // 
            // buttonClearSearchResult
            // 
            resources.ApplyResources(this.buttonClearSearchResult, "buttonClearSearchResult");
            this.buttonClearSearchResult.Name = "buttonClearSearchResult";
            this.ToolTip.SetToolTip(this.buttonClearSearchResult, resources.GetString("buttonClearSearchResult.ToolTip"));
            this.buttonClearSearchResult.UseVisualStyleBackColor = true;
            this.buttonClearSearchResult.Click += new EventHandler(this.buttonClearSearchResult_Click);
            // 
            // link_minna
            // 
            resources.ApplyResources(this.link_minna, "link_minna");
            this.link_minna.Name = "link_minna";
            this.link_minna.TabStop = true;
            this.ToolTip.SetToolTip(this.link_minna, resources.GetString("link_minna.ToolTip"));
            this.link_minna.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_minna_LinkClicked);
            // 
            // ButtonReCover
            // 
            resources.ApplyResources(this.ButtonReCover, "ButtonReCover");
            this.ButtonReCover.Name = "ButtonReCover";
            this.ToolTip.SetToolTip(this.ButtonReCover, resources.GetString("ButtonReCover.ToolTip"));
            this.ButtonReCover.UseVisualStyleBackColor = true;
            this.ButtonReCover.Click += new EventHandler(this.ButtonReCover_Click);
            // 
            // ButtonBackUp
            // 
            resources.ApplyResources(this.ButtonBackUp, "ButtonBackUp");
            this.ButtonBackUp.Name = "ButtonBackUp";
            this.ToolTip.SetToolTip(this.ButtonBackUp, resources.GetString("ButtonBackUp.ToolTip"));
            this.ButtonBackUp.UseVisualStyleBackColor = true;
            this.ButtonBackUp.Click += new EventHandler(this.ButtonBackUp_Click);
            // 
            // ButtonSwapLangLang
            // 
            resources.ApplyResources(this.ButtonSwapLangLang, "ButtonSwapLangLang");
            this.ButtonSwapLangLang.Name = "ButtonSwapLangLang";
            this.ToolTip.SetToolTip(this.ButtonSwapLangLang, resources.GetString("ButtonSwapLangLang.ToolTip"));
            this.ButtonSwapLangLang.UseVisualStyleBackColor = true;
            this.ButtonSwapLangLang.Click += new EventHandler(this.ButtonSwapLangLang_Click);
            // 
            // Label23
            // 
            resources.ApplyResources(this.Label23, "Label23");
            this.Label23.Name = "Label23";
            this.ToolTip.SetToolTip(this.Label23, resources.GetString("Label23.ToolTip"));
            // 
            // Label24
            // 
            resources.ApplyResources(this.Label24, "Label24");
            this.Label24.Name = "Label24";
            this.ToolTip.SetToolTip(this.Label24, resources.GetString("Label24.ToolTip"));
            // 
            // TabPageBilingual
            // 
            resources.ApplyResources(this.TabPageBilingual, "TabPageBilingual");
            this.TabPageBilingual.BackColor = SystemColors.Control;
            this.TabPageBilingual.Controls.Add(this.DataGridViewBilingual);
            this.TabPageBilingual.Controls.Add(this.Label5);
            this.TabPageBilingual.Name = "TabPageBilingual";
            this.ToolTip.SetToolTip(this.TabPageBilingual, resources.GetString("TabPageBilingual.ToolTip"));
            // 
            // DataGridViewBilingual
            // 
            resources.ApplyResources(this.DataGridViewBilingual, "DataGridViewBilingual");
            this.DataGridViewBilingual.AllowUserToAddRows = false;
            this.DataGridViewBilingual.AllowUserToDeleteRows = false;
            this.DataGridViewBilingual.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("メイリオ", 9f);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.DataGridViewBilingual.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.DataGridViewBilingual.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewBilingual.Columns.AddRange(new DataGridViewColumn[] {
                this.チェック_翻訳メモリ,
                this.DataGridViewTextBoxColumn2,
                this.DataGridViewTextBoxColumn3 });
            this.DataGridViewBilingual.Name = "DataGridViewBilingual";
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("メイリオ", 9f);
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.DataGridViewBilingual.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.DataGridViewBilingual.RowHeadersVisible = false;
            this.DataGridViewBilingual.RowTemplate.Height = 21;
            this.DataGridViewBilingual.StandardTab = true;
            this.ToolTip.SetToolTip(this.DataGridViewBilingual, resources.GetString("DataGridViewBilingual.ToolTip"));
            // 
            // チェック_翻訳メモリ
            // 
            this.チェック_翻訳メモリ.DataPropertyName = "checked";
            resources.ApplyResources(this.チェック_翻訳メモリ, "チェック_翻訳メモリ");
            this.チェック_翻訳メモリ.Name = "チェック_翻訳メモリ";
            // 
            // DataGridViewTextBoxColumn2
            // 
            this.DataGridViewTextBoxColumn2.DataPropertyName = "language";
            resources.ApplyResources(this.DataGridViewTextBoxColumn2, "DataGridViewTextBoxColumn2");
            this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
            this.DataGridViewTextBoxColumn2.ReadOnly = true;
            this.DataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // DataGridViewTextBoxColumn3
            // 
            this.DataGridViewTextBoxColumn3.DataPropertyName = "name";
            resources.ApplyResources(this.DataGridViewTextBoxColumn3, "DataGridViewTextBoxColumn3");
            this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
            this.DataGridViewTextBoxColumn3.ReadOnly = true;
            this.DataGridViewTextBoxColumn3.Resizable = DataGridViewTriState.True;
            this.DataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Label5
            // 
            resources.ApplyResources(this.Label5, "Label5");
            this.Label5.Name = "Label5";
            this.ToolTip.SetToolTip(this.Label5, resources.GetString("Label5.ToolTip"));
            // 
            // TabPageGlossary
            // 
            resources.ApplyResources(this.TabPageGlossary, "TabPageGlossary");
            this.TabPageGlossary.BackColor = SystemColors.Control;
            this.TabPageGlossary.Controls.Add(this.DataGridViewGlossary);
            this.TabPageGlossary.Controls.Add(this.Label4);
            this.TabPageGlossary.Name = "TabPageGlossary";
            this.ToolTip.SetToolTip(this.TabPageGlossary, resources.GetString("TabPageGlossary.ToolTip"));
            // 
            // DataGridViewGlossary
            // 
            resources.ApplyResources(this.DataGridViewGlossary, "DataGridViewGlossary");
            this.DataGridViewGlossary.AllowUserToAddRows = false;
            this.DataGridViewGlossary.AllowUserToDeleteRows = false;
            this.DataGridViewGlossary.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("メイリオ", 9f);
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.DataGridViewGlossary.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.DataGridViewGlossary.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewGlossary.Columns.AddRange(new DataGridViewColumn[] {
                this.チェック_用語集,
                this.DataGridViewTextBoxColumn1,
                this.辞書名 });
            this.DataGridViewGlossary.Name = "DataGridViewGlossary";
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("メイリオ", 9f);
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            this.DataGridViewGlossary.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.DataGridViewGlossary.RowHeadersVisible = false;
            this.DataGridViewGlossary.RowTemplate.Height = 21;
            this.DataGridViewGlossary.StandardTab = true;
            this.ToolTip.SetToolTip(this.DataGridViewGlossary, resources.GetString("DataGridViewGlossary.ToolTip"));
            // 
            // チェック_用語集
            // 
            this.チェック_用語集.DataPropertyName = "checked";
            resources.ApplyResources(this.チェック_用語集, "チェック_用語集");
            this.チェック_用語集.Name = "チェック_用語集";
            // 
            // DataGridViewTextBoxColumn1
            // 
            this.DataGridViewTextBoxColumn1.DataPropertyName = "language";
            resources.ApplyResources(this.DataGridViewTextBoxColumn1, "DataGridViewTextBoxColumn1");
            this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
            this.DataGridViewTextBoxColumn1.ReadOnly = true;
            this.DataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // 辞書名
            // 
            this.辞書名.DataPropertyName = "name";
            resources.ApplyResources(this.辞書名, "辞書名");
            this.辞書名.Name = "辞書名";
            this.辞書名.ReadOnly = true;
            this.辞書名.Resizable = DataGridViewTriState.True;
            this.辞書名.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Label4
            // 
            resources.ApplyResources(this.Label4, "Label4");
            this.Label4.Name = "Label4";
            this.ToolTip.SetToolTip(this.Label4, resources.GetString("Label4.ToolTip"));
            // 
            // TabControlProperty
            // 
            resources.ApplyResources(this.TabControlProperty, "TabControlProperty");
            this.TabControlProperty.Controls.Add(this.TabPageGlossary);
            this.TabControlProperty.Controls.Add(this.TabPageBilingual);
            this.TabControlProperty.Controls.Add(this.TabPageMT);
            this.TabControlProperty.Controls.Add(this.TabPageBackup);
            this.TabControlProperty.Multiline = true;
            this.TabControlProperty.Name = "TabControlProperty";
            this.TabControlProperty.SelectedIndex = 0;
            this.ToolTip.SetToolTip(this.TabControlProperty, resources.GetString("TabControlProperty.ToolTip"));
            this.TabControlProperty.SelectedIndexChanged += new EventHandler(this.TabControlProperty_SelectedIndexChanged);
            // 
            // TabPageMT
            // 
            resources.ApplyResources(this.TabPageMT, "TabPageMT");
            this.TabPageMT.BackColor = SystemColors.Control;
            this.TabPageMT.Name = "TabPageMT";
            this.ToolTip.SetToolTip(this.TabPageMT, resources.GetString("TabPageMT.ToolTip"));
            // 
            // ButtonInitVeldeVik
            // 
            resources.ApplyResources(this.ButtonInitVeldeVik, "ButtonInitVeldeVik");
            this.ButtonInitVeldeVik.Name = "ButtonInitVeldeVik";
            this.ToolTip.SetToolTip(this.ButtonInitVeldeVik, resources.GetString("ButtonInitVeldeVik.ToolTip"));
            this.ButtonInitVeldeVik.UseVisualStyleBackColor = true;
            this.ButtonInitVeldeVik.Click += new EventHandler(this.ButtonInitVeldeVik_Click);
            // 
            // ButtonDeleteVeldeVik
            // 
            resources.ApplyResources(this.ButtonDeleteVeldeVik, "ButtonDeleteVeldeVik");
            this.ButtonDeleteVeldeVik.Name = "ButtonDeleteVeldeVik";
            this.ToolTip.SetToolTip(this.ButtonDeleteVeldeVik, resources.GetString("ButtonDeleteVeldeVik.ToolTip"));
            this.ButtonDeleteVeldeVik.UseVisualStyleBackColor = true;
            this.ButtonDeleteVeldeVik.Click += new EventHandler(this.ButtonDeleteVeldeVik_Click);
            // 
            // DataGridViewMT
            // 
            resources.ApplyResources(this.DataGridViewMT, "DataGridViewMT");
            this.DataGridViewMT.AllowUserToDeleteRows = false;
            this.DataGridViewMT.AllowUserToResizeRows = false;
            this.DataGridViewMT.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = SystemColors.Control;
            dataGridViewCellStyle5.Font = new Font("メイリオ", 9f);
            dataGridViewCellStyle5.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = DataGridViewTriState.False;
            this.DataGridViewMT.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.DataGridViewMT.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewMT.Columns.AddRange(new DataGridViewColumn[] {
                this.Use,
                this.APIName,
                this.Lang1,
                this.Lang2,
                this.URL });
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = SystemColors.Window;
            dataGridViewCellStyle6.Font = new Font("メイリオ", 9f);
            dataGridViewCellStyle6.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = DataGridViewTriState.True;
            this.DataGridViewMT.DefaultCellStyle = dataGridViewCellStyle6;
            this.DataGridViewMT.MultiSelect = false;
            this.DataGridViewMT.Name = "DataGridViewMT";
            this.DataGridViewMT.RowHeadersVisible = false;
            this.DataGridViewMT.RowTemplate.Height = 25;
            this.DataGridViewMT.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.DataGridViewMT.StandardTab = true;
            this.ToolTip.SetToolTip(this.DataGridViewMT, resources.GetString("DataGridViewMT.ToolTip"));
            // 
            // Use
            // 
            resources.ApplyResources(this.Use, "Use");
            this.Use.Name = "Use";
            // 
            // APIName
            // 
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.False;
            this.APIName.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.APIName, "APIName");
            this.APIName.Name = "APIName";
            this.APIName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Lang1
            // 
            dataGridViewCellStyle8.WrapMode = DataGridViewTriState.False;
            this.Lang1.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.Lang1, "Lang1");
            this.Lang1.Name = "Lang1";
            // 
            // Lang2
            // 
            dataGridViewCellStyle9.WrapMode = DataGridViewTriState.False;
            this.Lang2.DefaultCellStyle = dataGridViewCellStyle9;
            resources.ApplyResources(this.Lang2, "Lang2");
            this.Lang2.Name = "Lang2";
            // 
            // URL
            // 
            this.URL.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            resources.ApplyResources(this.URL, "URL");
            this.URL.Name = "URL";
            this.URL.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // button言語適用
            // 
            resources.ApplyResources(this.button言語適用, "button言語適用");
            this.button言語適用.Name = "button言語適用";
            this.ToolTip.SetToolTip(this.button言語適用, resources.GetString("button言語適用.ToolTip"));
            this.button言語適用.UseVisualStyleBackColor = true;
            this.button言語適用.Click += new EventHandler(this.button_apply_language_Click);
            // 
            // panel_Language
            // 
            resources.ApplyResources(this.panel_Language, "panel_Language");
            this.panel_Language.Controls.Add(this.button言語適用);
            this.panel_Language.Controls.Add(this.ButtonSwapLangLang);
            this.panel_Language.Controls.Add(this.ComboBoxLangTrs);
            this.panel_Language.Controls.Add(this.ComboBoxLangOrg);
            this.panel_Language.Controls.Add(this.Label24);
            this.panel_Language.Controls.Add(this.Label23);
            this.panel_Language.Name = "panel_Language";
            this.ToolTip.SetToolTip(this.panel_Language, resources.GetString("panel_Language.ToolTip"));
            // 
            // ComboBoxLangTrs
            // 
            resources.ApplyResources(this.ComboBoxLangTrs, "ComboBoxLangTrs");
            this.ComboBoxLangTrs.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBoxLangTrs.FormattingEnabled = true;
            this.ComboBoxLangTrs.ForOrg = false;
            this.ComboBoxLangTrs.InitialSelectedLanguage = ModuleConstants.Language.en;
            this.ComboBoxLangTrs.InsertBlank = false;
            this.ComboBoxLangTrs.Name = "ComboBoxLangTrs";
            this.ComboBoxLangTrs.SelectedLanguage = ModuleConstants.Language.none;
            this.ToolTip.SetToolTip(this.ComboBoxLangTrs, resources.GetString("ComboBoxLangTrs.ToolTip"));
            // 
            // ComboBoxLangOrg
            // 
            resources.ApplyResources(this.ComboBoxLangOrg, "ComboBoxLangOrg");
            this.ComboBoxLangOrg.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBoxLangOrg.FormattingEnabled = true;
            this.ComboBoxLangOrg.ForOrg = false;
            this.ComboBoxLangOrg.InitialSelectedLanguage = ModuleConstants.Language.ja;
            this.ComboBoxLangOrg.InsertBlank = false;
            this.ComboBoxLangOrg.Name = "ComboBoxLangOrg";
            this.ComboBoxLangOrg.SelectedLanguage = ModuleConstants.Language.none;
            this.ToolTip.SetToolTip(this.ComboBoxLangOrg, resources.GetString("ComboBoxLangOrg.ToolTip"));
            // 
            // timer_retrive_data
            // 
            this.timer_retrive_data.Interval = 1000;
            this.timer_retrive_data.Tick += new EventHandler(this.timerデータ取得待ち_Tick);
            // 
            // pictureBoxWait
            // 
            resources.ApplyResources(this.pictureBoxWait, "pictureBoxWait");
            this.pictureBoxWait.BackColor = Color.Black;
            this.pictureBoxWait.Name = "pictureBoxWait";
            this.pictureBoxWait.TabStop = false;
            this.ToolTip.SetToolTip(this.pictureBoxWait, resources.GetString("pictureBoxWait.ToolTip"));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.ToolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // linkHelp
            // 
            resources.ApplyResources(this.linkHelp, "linkHelp");
            this.linkHelp.Name = "linkHelp";
            this.linkHelp.TabStop = true;
            this.ToolTip.SetToolTip(this.linkHelp, resources.GetString("linkHelp.ToolTip"));
            this.linkHelp.URLKey = null;
            // 
            // FormProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.ButtonClose;
            this.Controls.Add(this.linkHelp);
            this.Controls.Add(this.ButtonReCover);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxTransChChar);
            this.Controls.Add(this.ButtonInitVeldeVik);
            this.Controls.Add(this.buttonAPI設定);
            this.Controls.Add(this.PanelButton);
            this.Controls.Add(this.buttonClearSearchResult);
            this.Controls.Add(this.ButtonDeleteVeldeVik);
            this.Controls.Add(this.DataGridViewMT);
            this.Controls.Add(this.link_minna);
            this.Controls.Add(this.pictureBoxWait);
            this.Controls.Add(this.panel_Language);
            this.Controls.Add(this.ButtonBackUp);
            this.Controls.Add(this.TabControlProperty);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProperty";
            this.ToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.PanelButton.ResumeLayout(false);
            this.TabPageBackup.ResumeLayout(false);
            this.TabPageBackup.PerformLayout();
            this.TabPageBilingual.ResumeLayout(false);
            this.TabPageBilingual.PerformLayout();
            ((ISupportInitialize)this.DataGridViewBilingual).EndInit();
            this.TabPageGlossary.ResumeLayout(false);
            this.TabPageGlossary.PerformLayout();
            ((ISupportInitialize)this.DataGridViewGlossary).EndInit();
            this.TabControlProperty.ResumeLayout(false);
            ((ISupportInitialize)this.DataGridViewMT).EndInit();
            this.panel_Language.ResumeLayout(false);
            this.panel_Language.PerformLayout();
            ((ISupportInitialize)this.pictureBoxWait).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
