/*
 * Looks up localized UI texts by key through a host environment and falls back to a built-in
 * English table when the host gives no translation. A single shared instance is used;
 * SetEnvironment has to be called before GetResourceString, otherwise the call on the unset
 * environment throws. GetDefaultString reads the built-in table directly and ignores the
 * environment.
 */
using RentaZo.MTInterfaces;
using System.Collections.Generic;

namespace RentaZo.DeepLV2MT
{
    /// <summary>
    /// Simple class for fetching localized resources.
    /// </summary>
    internal class LocalizationHelper
    {
        /// <summary>
        /// Created eagerly during static initialization, so every caller shares one environment
        /// reference and one default table.
        /// </summary>
        private static LocalizationHelper instance = new LocalizationHelper();

        private IEnvironment environment;

        /// <summary>
        /// Keys are case-sensitive, and any key passed to the lookups must exist here, since both
        /// fallback paths index this table directly and an absent key throws KeyNotFoundException;
        /// the CommunicationError text holds a {0} placeholder that callers fill in.
        /// </summary>
        private Dictionary<string, string> defaultTexts = new Dictionary<string, string>()
        {
            { "OptionsFormTagHandlingCb"           , "Translate with formatting and inline tags" },
            { "OptionsFormV2Caption"               , "DeepL MT plugin settings (API v2)"},
            { "OKButtonText"                       , "&OK"},
            { "CancelButtonText"                   , "&Cancel"},
            { "HelpButtonText"                     , "&Help"},
            { "InvalidAuthKey.Caption"             , "Invalid authentication info" },
            { "InvalidAuthKey.Message"             , "Your authentication info (for example, username, password, or API key) looks invalid. Check if you entered them correctly, and try again."},
            { "GbModelType"                        , "Model type"},
            { "ModelType.Classic"                  , "Classic model (performance optimized)"},
            { "ModelType.NextGen"                  , "Next-Gen model (quality optimized)"},
            { "GbAuthentication"                   , "Authentication" },
            { "GbFormattingTags"                   , "Formatting and formality" },
            { "LblRequestFormat"                   , "Request format:" },
            { "GbGlossaries"                       , "Glossaries" },
            { "Correct"                            , "Correct" },
            { "FileIsToLarge"                      , "You can only upload files smaller than 10MB."},
            { "InvalidFileFormat"                  , "Invalid file format. Choose a .csv, .tsv, or .txt file, and try again." },
            { "InvalidEntrySeparationOrEmptySourceOrTarget", "A glossary entry is missing, or one or more separators are wrong. Use a comma in .csv files or a tab in .tsv and .txt files, and try again." },
            { "InvalidCharacterInSourceOrTarget", "One or more glossary entries have invalid characters. Make sure no entry contains comma, tab, or Enter characters, and try again." },
            { "DuplicateInSource"                  , "At least one entry occurs more than once in the glossary. Remove any duplicates from the glossary, and try again."},
            { "UnknownException"                   , "Make sure your file format follows DeepL's glossary specifications or check your network connection. Try again or contact DeepL support."},
            { "EmptyGlossary"                      , "There are no entries in this file. Choose one that has glossary entries, and try again."},
            { "DeleteWarningFormWaning"            , "Warning!" },
            { "DeleteWarningFormError"             , "Error!" },
            { "DeleteWarningFormEmptyGlossary"     , "Glossary is empty" },
            { "DeleteWarningFormUnexpectedError"   , "Unexpected error"},
            { "DeleteWarningFormContent.DeleteTitle" , "Are you sure you want to delete this glossary?"},
            { "DeleteWarningFormContent.ErrorTitle"  , "Couldn't import your glossary."},
            { "DeleteWarningFormContent.NormalDelete", "You cannot undo this action."},
            { "DeleteWarningFormContent.DeleteInUse", "This glossary is in use. If you delete it, there will be no active glossary for this language pair."},
            { "DeleteWarningFormContent.ServerErrorTitle"   , "Server not accessible"},
            { "DeleteWarningFormContent.ServerErrorMessage" , "Cannot reach server"},
            { "DeleteWarningFormContent.ServerErrorContent" , "We cannot connect to the server. Check your network connection."},
            { "DeleteWarningFormContent.ApiErrorTitle"      , "Cannot authenticate"},
            { "DeleteWarningFormContent.ApiErrorMeaage"     , "Invalid authentication info" },
            { "DeleteWarningFormContent.ApiErrorContent"    , "Your authentication info (for example, username, password, or API key) looks invalid. Check if you entered them correctly, and try again."},
            { "GlossaryInfoLblText"                         , "Select one glossary per language pair. To update a glossary, simply delete it and import the new version." },
            { "FormalityLblText"                            , "Formality:" },
            { "DefaultRbText"                               , "Default" },
            { "FormalRbText"                                , "Formal"},
            { "InformalRbText"                              , "Informal"},
            { "auth_key_labText"                            , "Authentication key:" },
            { "ImportBtnText"                               , "I&mport..." },
            { "LoginBtnText"                                , "&Log in" },
            { "FormalityInfo"                               , "Formality is available only for select languages."},
            { "FormalityLink"                               , "Read more..." },
            { "ImportGlossaryForm"                          , "Import glossary" },
            { "ImportGlossaryForm.BrowseBtnText"            , "&Browse..." },
            // DO NOT CHANGE !!!!!
            { "ImportGlossaryForm.FileNameTbxText"          , "No file selected" },
            { "ImportGlossaryForm.SrcLangLblText"           , "Source language: " },
            { "ImportGlossaryForm.TgrLangLblText"           , "Target language: " },
            { "ImportGlossaryForm.NameLblText"              , "Glossary name:" },
            { "ImportGlossaryForm.ErrorLblText"             , "There’s already a glossary with this name." },
            { "ImportGlossaryForm.ImportBtnTex"             , "I&mport" },
            // DO NOT CHANGE !!!!!
            { "ImportGlossaryForm.SrLangCbxDefault"         , "- choose language -" },
            { "ImportGlossaryForm.SelectGlossaryInfo"       , "Select a glossary file." },
            { "ImportGlossaryForm.SelectGlossaryLink"       , "Get help with the format." },
            { "ImportGlossaryForm.SpaceInNameError"         , "Glossary name begins or ends with whitespace." },
            { "CommunicationError"                          , "The remote server returned an error: ({0})"},
            { "ProcessingError"                             , "Failed to retrieve data from DeepL."},
        };

        /// <summary>
        /// Private so Instance is the only way to obtain the helper.
        /// </summary>
        private LocalizationHelper()
        {
        }

        public static LocalizationHelper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Replaces the environment for every caller of the shared instance.
        /// </summary>
        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        /// <summary>
        /// Asks the environment under a fixed resource group and returns the built-in text when the
        /// environment has no translation.
        /// </summary>
        public string GetResourceString(string key)
        {
            // The group name is constant; it also forms the echoed placeholder checked below.
            string resKey = $"DeepLMT";
            string localizedText = this.environment.GetResourceString(resKey, key);

            // Localization does not work if the plugin doesn't copy its xml file to the folder where rentaZo expects it.
            // So, we return a hard coded default text as a workaround (the environment gives null, or an older one the key).
            if (localizedText == null || localizedText.Equals($"MTPlugin.{resKey}.{key}"))
            {
                // For example key "OKButtonText" with the environment returning null or
                // "MTPlugin.DeepLMT.OKButtonText" yields "&OK".
                localizedText = this.defaultTexts[key];
            }

            return localizedText;
        }

        /// <summary>
        /// Returns the built-in English text even when a localized one exists.
        /// </summary>
        public string GetDefaultString(string key)
        {
            return this.defaultTexts[key];
        }
    }
}
