using System.Windows.Forms;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import;

/// <summary>
/// (In no part; written from its callers: TMImportExecuter, TMCSVImportSettingsForm and the batch wizard's CSV item.)
/// A CSV/TSV parser whose import settings (encoding, delimiter, columns, defaults) the user sets in TMCSVImportSettingsForm.
/// The settings form edits this parser's Configuration in place.
/// </summary>
public class TMCsvParserWithImportSettingsForm : TMCsvParser
{
    public TMCsvParserWithImportSettingsForm(TMGlobalInfo info, string file, string defaultAuthor)
        : base(info, file, defaultAuthor)
    {
        // The settings form reads the default configuration when it is built, which the batch wizard does before any Init.
        base.Init();
    }

    /// <summary>
    /// Shows the settings form over the default configuration; false (no import) when the user cancels it.
    /// </summary>
    public override bool Init()
    {
        base.Init();
        using (var form = new TMCSVImportSettingsForm(info.LanguagePair.Source.DisplayName, info.LanguagePair.Target.DisplayName, this))
        {
            return form.ShowDialog() == DialogResult.OK;
        }
    }
}
