using RentaZo.MTInterfaces;
using System.Collections.Generic;

namespace IxviRix
{

    /// <summary>
    /// Settings come in two parts: general options and secure options, with the secure part holding
    /// the access token.
    /// </summary>
    public class QuavaFenOptions : PluginSettingsObject<QuavaFenGeneralOptions, QuavaFenSecureOptions>
    {
        /// <summary>
        /// Load the settings for quavaFen from rentaZo.
        /// </summary>
        public QuavaFenOptions(PluginSettings serializedSettings) : base(serializedSettings) { }

        /// <summary>
        /// Load the settings for quavaFen from local variables.
        /// </summary>
        public QuavaFenOptions(QuavaFenGeneralOptions generalSettings, QuavaFenSecureOptions secureSettings) : base(generalSettings, secureSettings) { }
    }


    public class QuavaFenGeneralOptions
    {
        /// <summary>
        /// Has the same List&lt;string[][]&gt; shape that ListSupportedLanguagePairs produces.
        /// </summary>
        public List<string[][]> AllSupportedLanguages;
        public List<string> SelectedLanguagesAndFormatting;
        public string APIEndpoint;
    }

    public class QuavaFenSecureOptions
    {
        /// <summary>
        /// Starts empty, and the service calls return null or an empty list for an empty token.
        /// </summary>
        public string Password = string.Empty;
    }

}
