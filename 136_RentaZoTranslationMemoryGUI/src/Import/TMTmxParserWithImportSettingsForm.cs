/*
 * Extends the TMX parser with an interactive step: when not silent, the languages and import
 * settings are chosen in a TMXImportLanguageSelector dialog rather than by the base parser.
 * prepareImportSettings either defers to the base class or calls provideManualImportSettings. That
 * method pre-selects languages matching the memory's pair, shows the dialog through the owner form
 * and returns the choices, or null on cancel. The chosen codes, settings and log path are then
 * written into the parser's state.
 */
using System;
using System.Globalization;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.Controls.Job;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Controls;

namespace RentaZo.TranslationMemory.GUI.Import;

public class TMTmxParserWithImportSettingsForm
    : TMTmxParser
{
    /// <summary>
    /// When true, the base class prepares the settings and no dialog is shown.
    /// </summary>
    private readonly bool silentMode;
    /// <summary>
    /// May be null; then the dialog is shown directly, without an owner.
    /// </summary>
    private IParentForm ownerForm;

    public TMTmxParserWithImportSettingsForm(TMGlobalInfo info, TMMetaScheme tmScheme, string fileToImport,
        bool silentMode, IParentForm ownerForm)
        : base(info, tmScheme, fileToImport, false)
    {
        this.silentMode = silentMode;
        this.ownerForm = ownerForm;
    }

    public TMTmxParserWithImportSettingsForm(TMGlobalInfo info, TMMetaScheme tmScheme, Stream inputStream,
        bool silentMode, IParentForm ownerForm) : base(info, tmScheme, inputStream, false)
    {
        this.silentMode = silentMode;
        this.ownerForm = ownerForm;
    }

    protected override bool prepareImportSettings(string tmSourceLang, string tmTargetLang,
        string[] parsedLanguagesFromTMX)
    {
        if (silentMode)
        {
            return base.prepareImportSettings(tmSourceLang, tmTargetLang, parsedLanguagesFromTMX);
        }
        else
        {
            ManualTmxImportSettings import = provideManualImportSettings(tmSourceLang, tmTargetLang,
                parsedLanguagesFromTMX, info, tmCreationTool, tmxSourceLang, tmOrigFormat, tmxMajorVersion,
                tmxMinorVersion);
            // A null result means the dialog was cancelled, and returning false reports that
            // settings were not prepared.
            if (import == null)
            {
                return false;
            }

            // The chosen codes are appended to the SourceLang and TargetLang collections, and the
            // dialog's settings and log path replace the parser's.
            SourceLang.Add(import.SourceLangCode);
            TargetLang.Add(import.TargetLangCode);
            ImportSettings = import.TMXImportSettings;
            logFilePath = import.LogPath;
        }

        return true;
    }

    private ManualTmxImportSettings provideManualImportSettings(string tmSourceLang, string tmTargetLang,
        string[] parsedLanguagesFromTMX, TMGlobalInfo tmInfo, string tmCreatorTool, string tmSrcCode, string origFormat,
        int majorVersion, int minorVersion)
    {
        // An index of -1 leaves that language without a pre-selection in the dialog.
        int srcIndex = -1;
        int targetIndex = -1;

        if (SourceLang != null)
        {
            // Every entry is checked without stopping, so when several parsed codes are similar to
            // the memory's language, the last one wins. Codes are lowercased first, so "EN-US" is
            // compared as "en-us".
            for (int i = 0; i < parsedLanguagesFromTMX.Length; i++)
            {
                if (Language.Similar(parsedLanguagesFromTMX[i].ToLower(CultureInfo.InvariantCulture), tmSourceLang))
                {
                    srcIndex = i;
                }
            }
        }

        if (TargetLang != null)
        {
            // Same scan for the target language against tmTargetLang.
            for (int i = 0; i < parsedLanguagesFromTMX.Length; i++)
            {
                if (Language.Similar(parsedLanguagesFromTMX[i].ToLower(CultureInfo.InvariantCulture), tmTargetLang))
                {
                    targetIndex = i;
                }
            }
        }

        using TMXImportLanguageSelector sel = new TMXImportLanguageSelector(
            parsedLanguagesFromTMX,
            srcIndex,
            targetIndex,
            tmInfo.Name,
            TMFunctions.GetMetaScheme(tmInfo),
            tmCreatorTool,
            tmSrcCode,
            origFormat,
            majorVersion,
            minorVersion);

        // The default log path is the imported file's path with its extension changed, so mem.tmx
        // becomes mem.log; the user can edit it in the dialog.
        sel.LogPath = Path.ChangeExtension(fileToImport, "log");

        if (ownerForm != null)
        {
            ownerForm.SetAsOwner(sel);
        }

        DialogResult dresult = DialogResult.None;
        if (ownerForm == null)
        {
            dresult = sel.ShowDialog();
        }
        else
        {
            // SyncInvoke runs ShowDialog through the owner form, and the lambda stores the result
            // in dresult, which is read after the call returns.
            ownerForm.SyncInvoke(new Action(() => { dresult = sel.ShowDialog(); }));
        }

        // Only Cancel aborts; any other dialog result is accepted as a choice.
        if (dresult == DialogResult.Cancel)
        {
            return null;
        }
        else
        {
            // The codes are lowercased with the invariant culture, matching the lowercase
            // comparison used for pre-selection.
            return new ManualTmxImportSettings(
                sel.SourceLang.ToLower(CultureInfo.InvariantCulture),
                sel.TargetLang.ToLower(CultureInfo.InvariantCulture), sel.Settings, sel.LogPath);
        }
    }
}
