/*
 * Supplies user-facing texts through one shared instance, asking the host environment first and
 * falling back to built-in English defaults. SetEnvironment has to run before GetResourceString,
 * because every lookup calls the stored environment directly.
 */
using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.BrivaLor
{
    class LocalizationHelper
    {
        /// <summary>
        /// Created eagerly by the static initializer; the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static LocalizationHelper instance = new LocalizationHelper();
        private IEnvironment environment;
        /// <summary>
        /// These keys have to cover every key passed to GetResourceString. Entries containing {0}
        /// are used by callers as format strings, for example NetworkError with the status or
        /// exception message.
        /// </summary>
        private Dictionary<string, string> defaultTexts = new Dictionary<string, string> {
            {"OptionsFormCaption", "BrivaLor plugin settings"},
            {"UserNameLabelText", "User name"},
            {"ApiKeyLabelText", "API key"},
            {"RetrieveLanguagesLinkText", "Check login and retrieve language information"},
            {"SupportedLanguagesLabelText", "Supported languages"},
            {"SupportedLanguagePairsLabelText", "Supported language pairs"},
            {"OkButtonText", "OK"},
            {"CancelButtonText", "Cancel"},
            {"HelpButtonText", "Help"},
            {"CommunicationErrorCaption", "Login error"},
            {"CommunicationErrorText", "There was an error during the communication with the service.\n\n{0}"},
            {"InvalidUserNameCaption", "Login error"},
            {"InvalidUserNameText", "Invalid user name or api key."},
            {"NetworkError", "A network error occured ({0})."},

            {"MandatoryParametersWereNotSpecified", "Mandatory parameters were not specified."},
            {"InvalidLanguageCode", "Invalid language code."},
            {"TranslatorNotAvailable", "Translator not available."},
            {"InternalError", "Internal error."}                                                  
        };

        private LocalizationHelper()
        {
        }

        public static LocalizationHelper Instance
        {
            get { return instance; }
        }

        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetResourceString(string key)
        {
            string text = environment.GetResourceString("BrivaLor", key);
            // A null or empty host text falls back to the default. If the key is also missing from
            // the defaults, the lookup throws KeyNotFoundException.
            if (string.IsNullOrEmpty(text))
                text = defaultTexts[key];
            return text;
        }
    }    
}
