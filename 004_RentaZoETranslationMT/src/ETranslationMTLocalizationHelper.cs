/*
 * Supplies user-facing texts for the plugin from a single shared instance. Each key is first
 * requested from the host environment under the "eTranslationMT" group, and the built-in English
 * table is used when the environment returns null or an empty string. SetEnvironment must be
 * called before the first GetResourceString, because the lookup goes through the environment field
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.MTInterfaces;

namespace RentaZo.ETranslationMT
{
    class ETranslationMTLocalizationHelper
    {
        /// <summary>
        /// Created eagerly once per application domain; the private constructor keeps other code
        /// from making a second instance.
        /// </summary>
        private static ETranslationMTLocalizationHelper instance = new ETranslationMTLocalizationHelper();
        public static ETranslationMTLocalizationHelper Instance => instance;

        private IEnvironment environment;

        /// <summary>
        /// Default english texts that are used when there is no translation file set in rentaZo.
        /// </summary>
        private Dictionary<string, string> defaultTexts = new Dictionary<string, string>()
        {
            {"OptionsFormTagHandlingCb",  "Translate with formatting and inline tags"},
            {"OptionsFormCaption",  "eTranslation MT plugin settings"},
            {"OKButtonText",  "OK"},
            {"CancelButtonText",  "Cancel"},
            {"HelpButtonText",  "Help"},


            {"Plaintext",  "Use plain text only"},
            {"OnlyFormatting",  "Use text and formatting"},
            {"BothFormattingAndTag", "Use both formatting and tags"},


            {"SPD",  "EU Formal Language"},
            {"GEN",  "General Text"},
            {"PUBHEALTH",  "Public Health"},
            {"ECJ",  "European Court of Justice"},
            {"BUBA",  "Deutsche Bundesbank"},
            {"BERCY",  "Ministère des Finances (France)"},
            {"ECB",  "European Central Bank"},
            {"VK",  "Valtioneuvoston Kanslia (the Finnish Prime Minister's Office)"},
            {"EUROPEANA",  "Europeana (Cultural domain for GLAM - Galleries, Libraries, Archives and Museums)"},
            {"TRIS",  "Engines built using data from the technical regulation information system"},
            {"IPO",  "IP Case Law (Intellectual Property"},





            {"InvalidAuthKey.Caption", "Invalid login data"},

            {"InvalidAuthKey.Message", "Enter a valid username and password."},

            {"DomainNotSupportedLanguages", "eTranslation's selected domain does not support your project's languages. Please select another domain."},

            {"SetUpError", "Something went wrong during the translation enviroment setup session, please check your MT plugin's settings" },

            {"LoginError", "eTranslation is not able to access translation environment with your credential data." },
            {"ErrorLinkLbl", "Open this page and see if you can log in there." },

        };

        private ETranslationMTLocalizationHelper()
        {

        }


        /// <summary>
        /// A later call replaces the environment for every caller, since the instance is shared.
        /// </summary>
        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetResourceString(string key)
        {
            string value = environment.GetResourceString("eTranslationMT", key);
            // Only null or empty counts as missing, so a whitespace-only host text is returned as
            // is.
            if (String.IsNullOrEmpty(value))
            {
                // A key found in neither source throws KeyNotFoundException here.
                value = defaultTexts[key];
            }
            return value;
        }
    }
}
