using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import;

/// <summary>
/// (In no part; written from its caller, TMImportExecuter.) An SDLTM parser that, when the file's languages are not
/// exactly the memory's, asks the user whether to import it all the same.
/// </summary>
public class TMSdltmParserWithNotExactLangaugeMatchForm : TMSdltmParser
{
    public TMSdltmParserWithNotExactLangaugeMatchForm(TMGlobalInfo info, string file, string defaultAuthor)
        : base(info, file, defaultAuthor)
    {
    }

    /// <summary>
    /// Reads the file's language pair (the first memory's, as the batch wizard does); false (no import) when they differ
    /// from the memory's and the user answers no.
    /// </summary>
    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }
        if (languagePairs.Count > 0
            && (!info.LanguagePair.Source.Equals(languagePairs[0].Source) || !info.LanguagePair.Target.Equals(languagePairs[0].Target)))
        {
            string text = string.Format(RentaZoResourceManager.Instance.GetString("TM.Import.SDLTM.NotExactLanguageMatch.Text"),
                languagePairs[0].Source.DisplayName, languagePairs[0].Target.DisplayName,
                info.LanguagePair.Source.DisplayName, info.LanguagePair.Target.DisplayName);
            return MessageBox.Show(text, AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }
        return true;
    }
}
