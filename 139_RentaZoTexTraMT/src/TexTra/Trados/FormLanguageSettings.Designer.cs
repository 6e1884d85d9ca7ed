using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.TexTraMT;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace TexTra.Trados
{
    [DesignerGenerated]
    public class FormLanguageSettings : Form
    {
        private string _last_saved_settings;

        private readonly CommonInfo.Settings _settings;

        private IContainer components;

        internal ToolTip ToolTip1;

        internal DataGridView DataGridLanguage;

        internal Button Button初期化;

        internal Button ButtonClose;

        internal Button ButtonSave;

        private DataGridViewCheckBoxColumn Usage;

        private DataGridViewTextBoxColumn Language;

        internal FormLanguageSettings(CommonInfo.Settings settings)
        {
            _settings = settings;
            InitializeComponent();
        }

        private void FormLanguageSettings_Shown(object sender, EventArgs e)
        {
            var grid = DataGridLanguage;
            grid.AutoGenerateColumns = false;
            ModuleControl.set_check_data_grid_view(grid);
            ModuleControl.add_combo_one_click(grid);
            ModuleControl.add_common_key_press_event(this);
            set_grid_data();
        }

        private void FormLanguageSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_last_saved_settings != get_save_data())
            {
                MsgBoxResult msgBoxResult = Interaction.MsgBox(RentaZo.TexTraMT.Properties.Resources.mes_0040, (MsgBoxStyle.OkCancel | MsgBoxStyle.AbortRetryIgnore) | MsgBoxStyle.Information, null);
                if (msgBoxResult != MsgBoxResult.Cancel)
                {
                    if (msgBoxResult == MsgBoxResult.Yes)
                        save_data();
                }
                else
                    e.Cancel = true;
            }
        }

        internal static List<ModuleConstants.Language> get_list_lang_use(CommonInfo.Settings settings)
        {
            List<string> lstString;
            if (string.IsNullOrWhiteSpace(settings.language_settings))
            {
                var lstString2 = new List<string>();
                foreach (string text in Enum.GetNames(typeof(ModuleConstants.Language)))
                    lstString2.Add(text);
                settings.language_settings = string.Join("\t", lstString2.ToArray());
            }

            var result = new List<ModuleConstants.Language>();
            lstString = ModuleText.get_tsv_unescaped(settings.language_settings)[0].ToList();
            foreach (string name in lstString)
            {
                ModuleConstants.Language language = ModuleConstants.get_language_from_cd(name);
                result.Add(language);
            }

            return result;
        }

        private void set_grid_data()
        {
            DataGridViewRowCollection rows = DataGridLanguage.Rows;
            rows.Clear();
            var languageUseCodeList = get_list_lang_use(_settings);
            foreach (var dataItem in ComboBoxLanguage.get_lang_combo_item(_settings, false, true))
            {
                var lang = (ModuleConstants.Language)dataItem.id;
                DataGridViewRow row = rows[rows.Add()];
                DataGridViewCell cellUsage = row.Cells["Usage"];
                cellUsage.Value = languageUseCodeList.Contains(lang);
                cellUsage.ReadOnly = ModuleConstants.LANGUAGE_MAIN.Contains(lang);
                row.Cells["Language"].Value = ModuleConstants.get_lang_name(lang);
                row.Tag = lang;
            }

            _last_saved_settings = get_save_data();
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            save_data();
            Close();
        }

        private void save_data()
        {
            string text = get_save_data();
            _settings.language_settings = text;
            _settings.Save();
            _last_saved_settings = text;
        }

        private string get_save_data()
        {
            var item = new List<string>();
            foreach (DataGridViewRow datagridViewRow in DataGridLanguage.Rows)
            {
                if (!datagridViewRow.IsNewRow && (bool)datagridViewRow.Cells["Usage"].Value)
                    item.Add(datagridViewRow.Tag.ToString());
            }

            var lines = new List<List<string>> { item };
            return ModuleText.create_TSV(lines, false);
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Button初期化_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow datagridViewRow in DataGridLanguage.Rows)
            {
                var language = (ModuleConstants.Language)datagridViewRow.Tag;
                datagridViewRow.Cells["Usage"].Value = ModuleConstants.LANGUAGE_MAIN.Contains(language);
            }
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(FormLanguageSettings));
            var headerStyle = new DataGridViewCellStyle();
            ToolTip1 = new ToolTip(components);
            DataGridLanguage = new DataGridView();
            Button初期化 = new Button();
            ButtonClose = new Button();
            ButtonSave = new Button();
            Usage = new DataGridViewCheckBoxColumn();
            Language = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)DataGridLanguage).BeginInit();
            SuspendLayout();

            DataGridLanguage.AllowUserToAddRows = false;
            DataGridLanguage.AllowUserToDeleteRows = false;
            resources.ApplyResources(DataGridLanguage, "DataGridLanguage");
            DataGridLanguage.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("メイリオ", 9f);
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.False;
            DataGridLanguage.ColumnHeadersDefaultCellStyle = headerStyle;
            DataGridLanguage.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridLanguage.Columns.AddRange(new DataGridViewColumn[] { Usage, Language });
            DataGridLanguage.Name = "DataGridLanguage";
            DataGridLanguage.RowHeadersVisible = false;
            DataGridLanguage.RowTemplate.Height = 21;

            resources.ApplyResources(Button初期化, "Button初期化");
            Button初期化.Name = "Button初期化";
            Button初期化.UseVisualStyleBackColor = true;
            Button初期化.Click += Button初期化_Click;

            resources.ApplyResources(ButtonClose, "ButtonClose");
            ButtonClose.Name = "ButtonClose";
            ButtonClose.UseVisualStyleBackColor = true;
            ButtonClose.Click += ButtonClose_Click;

            resources.ApplyResources(ButtonSave, "ButtonSave");
            ButtonSave.Name = "ButtonSave";
            ButtonSave.UseVisualStyleBackColor = true;
            ButtonSave.Click += ButtonSave_Click;

            resources.ApplyResources(Usage, "Usage");
            Usage.Name = "Usage";
            Usage.Resizable = DataGridViewTriState.True;

            resources.ApplyResources(Language, "Language");
            Language.Name = "Language";
            Language.ReadOnly = true;
            Language.SortMode = DataGridViewColumnSortMode.NotSortable;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(Button初期化);
            Controls.Add(ButtonClose);
            Controls.Add(ButtonSave);
            Controls.Add(DataGridLanguage);
            KeyPreview = true;
            Name = "FormLanguageSettings";
            Shown += FormLanguageSettings_Shown;
            FormClosing += FormLanguageSettings_FormClosing;
            ((ISupportInitialize)DataGridLanguage).EndInit();
            ResumeLayout(false);
        }
    }
}
