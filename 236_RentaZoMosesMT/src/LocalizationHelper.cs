/*
 * Supplies the plugin's user-facing texts through one shared instance. The host environment is
 * stored once through SetEnvironment. After that, each GetResourceString call asks the environment
 * for the key under the "MosesMT" group and falls back to a built-in English table when the answer
 * is null or empty. SetEnvironment has to run before any lookup, because the environment field
 * starts out null.
 */
using System.Collections.Generic; 
using RentaZo.MTInterfaces;
 
namespace RentaZo.MosesMT
{
    internal class LocalizationHelper
    {
        #region Static bla
        private static LocalizationHelper instance = new LocalizationHelper();

        private LocalizationHelper() { }

        public static LocalizationHelper Instance { get { return instance; } }
        #endregion

        private IEnvironment environment;

        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        /// <summary>
        /// English fallback texts keyed by resource name; GenericError contains a {0}
        /// composite-format placeholder for the error detail.
        /// </summary>
        private Dictionary<string, string> defaultTexts = new Dictionary<string, string>
        {
            {"OptionsFormCaption","Moses MT plugin settings"},
            {"ServerURLText","Moses server URL"},
            {"SourceLangText","Moses MT source language"},
            {"TargetLangText","Moses MT target language"},            
            {"SelectLangText","Select language"},
            {"OKButtonText","OK"},
            {"CancelButtonText","Cancel"},
            {"InvalidURLCaption","Invalid URL"},
            {"InvalidURLText","The URL you have entered is not valid."},
            {"InvalidLanguagesCaption","Invalid language combination"},
            {"InvalidLanguagesText","You must select two different languages."},
            {"GenericError","An error occurred ({0})"},
        };

        public string GetResourceString(string key)
        {
            string result = environment.GetResourceString("MosesMT", key);
            if (string.IsNullOrEmpty(result))
            {   // Resource not defined in language DLLs, fallback to English
                // A key that is missing both from the host resources and from this table makes the
                // dictionary indexer throw KeyNotFoundException.
                result = defaultTexts[key];
            }
            return result;
        }
    }
}
