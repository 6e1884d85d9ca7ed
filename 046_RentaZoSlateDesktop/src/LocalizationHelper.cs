/*
 * Supplies the plugin's user-facing texts through one shared instance. Each lookup first asks the
 * host environment under the plugin ID, and falls back to the built-in English table when the host
 * returns null or empty. The English table is also used on its own for the untranslated copy of
 * error messages. SetEnvironment must run before the first GetResourceString call, because that
 * method dereferences the stored environment.
 */
using System.Collections.Generic;

namespace RentaZo.SlateDesktop
{
    internal class LocalizationHelper
    {
        /// <summary>
        /// Created eagerly by the static initializer, and the private constructor keeps it the only
        /// instance, so its environment is shared process-wide.
        /// </summary>
        static LocalizationHelper instance = new LocalizationHelper();
        private MTInterfaces.IEnvironment environment;
        /// <summary>
        /// English fallback texts whose {0} placeholders callers fill with string.Format. Every key
        /// passed to either lookup must exist here, or a KeyNotFoundException results whenever the
        /// fallback is reached.
        /// </summary>
        Dictionary<string, string> defaultTexts = new Dictionary<string, string>()
        {
            { "OptionsForm.Text", "Slate Desktop settings" },
            { "OptionsForm.EngineLabel", "Engine" },
            { "OptionsForm.ExplanationLabel", 
                "Select one of your Slate Desktop translation engines.\n\n"
                + "Available engines are listed on the main page as you start up Slate Desktop. " 
                + "If no engines are listed here, you will need to build one using the Slate Desktop user interface.\n\n"
                + "Once you have an engine, you can use it in rentaZo. "
                + "At that point you no longer need to start Slate Desktop, unless you want to make changes to the engines themselves." },
            { "OptionsForm.ExplanationLabelNotInstalled",
                "Slate Desktop does not appear to be installed!\n\n"
                + "You won't be able to use this plugin without it.\n\n"
                + "(If Slate Desktop were installed, its installation location would be stored in a file '{0}')." },
            { "OptionsForm.OKButton", "OK" },
            { "OptionsForm.CancelButton", "Cancel" },
            { "OptionsForm.HelpButton", "Help" },
            { "OptionsForm.UnexpectedError.Caption", "Slate Desktop" },
            { "OptionsForm.UnexpectedError.Message", "Unexpected error occurred while returning the available engines ({0})." },
            { "UnexpectedError", "Unexpected error while translating: {0}" },
            { "NoEngineConfigured", "No engine configured. Set one in the Slate Desktop plugin settings." },
            { "NoInputPath", "Internal error: Slate Desktop did not indicate an input folder." },
            { "NoOutputPath", "Internal error: Slate Desktop did not report an output file path." },
            { "LocationFileNotFound", "Slate Desktop location file not found. Is Slate Desktop installed on this system?" },
            { "LocationFileOverpopulated", "Location file \"{0}\" should contain just one line with the Slate Desktop installation path. It contains more than one line." },
            { "LocationFileMissingContent", "Location file \"{0}\" should contain the path where Slate Desktop is installed. It doesn't." },
            { "GarbageTextFiles", "Something is broken. Too many temporary text files have piled up in \"{0}\"." },
            { "SlateDesktopError", "Slate Desktop reported an error: {0}" }
        };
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
        /// Called from the plugin director's Environment setter; a later call replaces the
        /// environment for every user of Instance.
        /// </summary>
        public void SetEnvironment(RentaZo.MTInterfaces.IEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetResourceString(string key)
        {
            string result = environment.GetResourceString(SlateDesktopPluginDirector.PluginId, key);

            // An empty string counts as missing, so a host with no translation for this key yields
            // the English default.
            if (string.IsNullOrEmpty(result))
            {
                result = defaultTexts[key];
            }

            return result;
        }

        /// <summary>
        /// Ignores the host so that error objects can carry an English copy next to the localized
        /// one.
        /// </summary>
        public string GetEnglishResourceString(string key)
        {
            return defaultTexts[key];
        }
    }
}
