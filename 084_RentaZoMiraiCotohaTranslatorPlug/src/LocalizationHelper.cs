using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    /// <summary>
    /// The plug-in's texts: the host's string tables (under the plug-in's id) first, else the English text here.
    /// </summary>
    internal class LocalizationHelper
    {
        private static readonly LocalizationHelper instance = new LocalizationHelper();

        private LocalizationHelper() { }

        public static LocalizationHelper Instance => instance;

        private IEnvironment environment;

        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        private readonly Dictionary<string, string> defaultTexts = new Dictionary<string, string>
        {
            { "FriendlyName", "Mirai Translator (COTOHA)" },
            { "OptionsFormCaption", "Mirai Translator plugin settings" },
            { "TranslationError", "Mirai Translator could not translate ({0})" },
            { "ConnectionTabPageText", "Connection" },
            { "UrlLabelText", "Service URL" },
            { "ApiKeyLabelText", "API key" },
            { "LangFromLabelText", "Source language" },
            { "LangToLabelText", "Target language" },
            { "ProfileLabelText", "Profile" },
            { "CheckLoginLabelText", "Check login" },
            { "LoginErrorCaption", "Login failed" },
            { "LoginErrorText", "The service did not accept the URL, API key, languages or profile." },
            { "OkButtonText", "OK" },
            { "CancelButtonText", "Cancel" },
            { "HelpButtonText", "Help" },
            { "PreeditTabPageText", "Pre-edit" },
            { "PosteditTabPageText", "Post-edit" },
            { "PreeditConversionTableGroupBoxText", "Pre-edit conversion table" },
            { "PosteditConversionTableGroupBoxText", "Post-edit conversion table" },
            { "PreeditEnableConversionTableLabel", "Use the pre-edit conversion table" },
            { "PosteditEnableConversionTableLabel", "Use the post-edit conversion table" },
            { "IsEnabledColumnHeaderText", "Enabled" },
            { "FindWhatColumnHeaderText", "Find what" },
            { "ReplaceWithColumnHeaderText", "Replace with" },
            { "MatchWholeWordColumnHeaderText", "Whole word" },
            { "IgnoreCaseColumnHeaderText", "Ignore case" },
            { "UseRegexColumnHeaderText", "Regular expression" },
            { "DescriptionColumnHeaderText", "Description" },
            { "ImportPreeditTableButtonText", "Import..." },
            { "ImportPosteditTableButtonText", "Import..." },
            { "ExportPreeditTableButtonText", "Export..." },
            { "ExportPosteditTableButtonText", "Export..." },
            { "ClearPreeditTableButtonText", "Clear" },
            { "ClearPosteditTableButtonText", "Clear" },
            { "PreeditDeleteButtonText", "Delete" },
            { "PosteditDeleteButtonText", "Delete" },
            { "PreeditTesterGroupBoxText", "Test the pre-edit table" },
            { "PosteditTesterGroupBoxText", "Test the post-edit table" },
            { "PreeditTesterTestButtonText", "Test" },
            { "PosteditTesterTestButtonText", "Test" },
            { "PreeditTesterClearButtonText", "Clear" },
            { "PosteditTesterClearbuttonText", "Clear" },
            { "PreeditOpenFileDialogTitle", "Import pre-edit table" },
            { "PosteditOpenFileDialogTitle", "Import post-edit table" },
            { "PreeditSaveFileDialogTitle", "Export pre-edit table" },
            { "PosteditSaveFileDialogTitle", "Export post-edit table" },
            { "ConversionTableFileDialogFilter", "Text files (*.txt)|*.txt|All files (*.*)|*.*" },
            { "LoadTableResultCaption", "Table imported" },
            { "LoadTableResultMessage", "{0} entries imported, {1} lines skipped." },
        };

        public string GetResourceString(string key)
        {
            string result = environment?.GetResourceString(MiraiCotohaTranslatorPluginDirector.PluginId, key);
            return string.IsNullOrEmpty(result) ? defaultTexts[key] : result;
        }
    }
}
