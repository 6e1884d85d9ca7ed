/*
 * Supplies user-facing text through one shared instance. Callers pass an environment once, then
 * look up keys. Each lookup returns the environment's resource text for the "WelvoTia" group, or a
 * built-in English default when that text is null or empty.
 */
using System.Collections.Generic;

namespace RentaZo.WelvoTia
{
    class LocalizationHelper
    {
        private static readonly LocalizationHelper instance = new LocalizationHelper();

        private RentaZo.MTInterfaces.IEnvironment environment = null;

        /// <summary>
        /// Fallback texts, keyed the same way as the environment's resources. Values containing {0}
        /// are format templates for callers to fill in.
        /// </summary>
        private readonly Dictionary<string, string> defaultTexts = new Dictionary<string, string>
        {
            { "ConnectorName", "WelvoTia Plugin" },
            { "OptionsForm.Text", "WelvoTia plugin settings" },
            { "OptionsForm.ApiTokenLabel", "API token" },
            { "OptionsForm.CheckApiTokenButton", "Check token" },
            { "OptionsForm.CancelButton", "Cancel" },
            { "OptionsForm.OKButton", "OK" },
            { "OptionsForm.HelpButton", "Help" },
            { "InvalidTokenErrorText", "Invalid token" },
            { "MissingTokenErrorText", "Missing token" },
            { "ValidTokenErrorText", "Valid token" },
            { "CommunicationErrorText", "There was an error during the communication with the service.\n\n{0}" },
            { "ApiOfflineText", "The WelvoTia API is offline." },
            { "ApiInitializingText", "The WelvoTia API is initializing." },
            { "ApiTerminatingText", "The WelvoTia API is terminating." },
            { "NetworkError", "A network error occurred ({0})" },
            { "GenericError", "An error occurred ({0})" }
        };

        /// <summary>
        /// Being private, this constructor leaves Instance as the only way to obtain the helper.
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

        public void SetEnvironment(RentaZo.MTInterfaces.IEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetResourceString(string key)
        {
            // SetEnvironment must already have been called with a non-null environment, or this
            // line throws.
            string s = this.environment.GetResourceString("WelvoTia", key);
            if (string.IsNullOrEmpty(s))
            {
                // A key that is absent from defaultTexts throws KeyNotFoundException here.
                s = this.defaultTexts[key];
            }
            return s;
        }
    }
}
