using System;
using System.Windows.Forms;

namespace RentaZo.DocConverters.SDLXLIFF.UI
{
    /// <summary>
    /// The SDLXLIFF filter's options as a page of tabs (the settings UI of the SDLXLIFF filter is in no part; the
    /// WorldServer settings embed this one): a General tab with the language match, and an import/export tab. ViewState
    /// is a copy of the configuration with the options as set; each change raises ConfigChanged.
    /// </summary>
    public class SDLXLIFFConfigControl : UserControl
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly TabPage tpGeneral = new TabPage("General");
        private readonly RadioButton rbExact = new RadioButton { Text = "Exact language match", Left = 12, Top = 12, Width = 300 };
        private readonly RadioButton rbMain = new RadioButton { Text = "Main language match", Left = 12, Top = 36, Width = 300 };
        private readonly RadioButton rbAny = new RadioButton { Text = "Any language", Left = 12, Top = 60, Width = 300 };
        private readonly CheckBox cbCompleteLanguage = new CheckBox { Text = "Complete language specification", Left = 12, Top = 90, Width = 300 };
        private readonly CheckBox cbContextId = new CheckBox { Text = "Import trans-unit id as context id", Left = 12, Top = 12, Width = 300 };
        private readonly CheckBox cbKeepSegmentation = new CheckBox { Text = "Keep segmentation", Left = 12, Top = 36, Width = 300 };
        private readonly CheckBox cbFormattingAsNoTags = new CheckBox { Text = "Import formatting as formatting, not tags", Left = 12, Top = 60, Width = 300 };
        private readonly CheckBox cbExportOrig = new CheckBox { Text = "Export the original of unchanged units", Left = 12, Top = 84, Width = 300 };
        private SDLXLIFFConfig config = new SDLXLIFFConfig();
        private bool updating;

        public event Action ConfigChanged;

        public bool HasChanges { get; private set; }

        public SDLXLIFFConfigControl()
        {
            tpGeneral.Controls.AddRange(new Control[] { rbExact, rbMain, rbAny, cbCompleteLanguage });
            var tpImportExport = new TabPage("Import and export");
            tpImportExport.Controls.AddRange(new Control[] { cbContextId, cbKeepSegmentation, cbFormattingAsNoTags, cbExportOrig });
            tabs.TabPages.Add(tpGeneral);
            tabs.TabPages.Add(tpImportExport);
            Controls.Add(tabs);
            foreach (var rb in new[] { rbExact, rbMain, rbAny })
                rb.CheckedChanged += changed;
            foreach (var cb in new[] { cbCompleteLanguage, cbContextId, cbKeepSegmentation, cbFormattingAsNoTags, cbExportOrig })
                cb.CheckedChanged += changed;
            UpdateUIAccordingToConfig();
        }

        public void HideGeneralTab()
        {
            tabs.TabPages.Remove(tpGeneral);
        }

        public SDLXLIFFConfig ViewState
        {
            get
            {
                var copy = new SDLXLIFFConfig();
                copy.CopyData(config);
                return copy;
            }
            set
            {
                config = new SDLXLIFFConfig();
                config.CopyData(value);
                UpdateUIAccordingToConfig();
                HasChanges = false;
            }
        }

        public void UpdateUIAccordingToConfig()
        {
            updating = true;
            rbExact.Checked = config.LanguageImportOption == LanguageImportOptions.ExactLanguageMatch;
            rbMain.Checked = config.LanguageImportOption == LanguageImportOptions.MainLanguageMatch;
            rbAny.Checked = config.LanguageImportOption == LanguageImportOptions.AnyLanguage;
            cbCompleteLanguage.Checked = config.CompleteLanguageSpecification;
            cbContextId.Checked = config.ImportTransUnitIDAsContextID;
            cbKeepSegmentation.Checked = config.KeepSegmentation;
            cbFormattingAsNoTags.Checked = config.FormattingAsNoTags;
            cbExportOrig.Checked = config.ExportOrigForUnchanged;
            updating = false;
        }

        private void changed(object sender, EventArgs e)
        {
            if (updating || (sender is RadioButton rb && !rb.Checked))
                return;
            config.LanguageImportOption = rbExact.Checked ? LanguageImportOptions.ExactLanguageMatch
                : rbMain.Checked ? LanguageImportOptions.MainLanguageMatch : LanguageImportOptions.AnyLanguage;
            config.CompleteLanguageSpecification = cbCompleteLanguage.Checked;
            config.ImportTransUnitIDAsContextID = cbContextId.Checked;
            config.KeepSegmentation = cbKeepSegmentation.Checked;
            config.FormattingAsNoTags = cbFormattingAsNoTags.Checked;
            config.ExportOrigForUnchanged = cbExportOrig.Checked;
            HasChanges = true;
            ConfigChanged?.Invoke();
        }
    }
}
