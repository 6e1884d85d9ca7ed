using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    /// <summary>
    /// Represents the result of an Inheritance operation from a Compiled MTSettings resource. Some plugins may not support the language pairs we need to
    /// copy into the project, so this class stores the language pairs we could not copy and it can return a user friendly error message about it.
    /// </summary>
    public class GlobalMTSettingsInheritanceResult
    {

        private Dictionary<string, List<LanguagePair>> unsupportedLanguagesByPlugin;
        private Dictionary<string, SupportedLanguageQueryResult.ResultStatus> languageSupportResultByPlugin;

        public GlobalMTSettingsInheritanceResult()
        {
            unsupportedLanguagesByPlugin = new Dictionary<string, List<LanguagePair>>();
            languageSupportResultByPlugin = new Dictionary<string, SupportedLanguageQueryResult.ResultStatus>();
        }

        /// <summary>
        /// Registers a result for the SupportedLanguageQuery to a certain plugin.
        /// </summary>
        public void RegisterLanguageSupportRequest(string pluginID, SupportedLanguageQueryResult.ResultStatus result)
        {
            if (this.languageSupportResultByPlugin.ContainsKey(pluginID))
            {
                if (languageSupportResultByPlugin[pluginID] == SupportedLanguageQueryResult.ResultStatus.Success)
                    languageSupportResultByPlugin[pluginID] = result;
            }
            else
            {
                this.languageSupportResultByPlugin.Add(pluginID, result);
            }
            
        }
        /// <summary>
        /// IF the SupportedLanguageQuery return a list of unsupported languages, this methods registers them for a certain plugin.
        /// </summary>
        public void RegisterUnsupportedLanguageForPlugin(string pluginID, LanguagePair language)
        {
            if (this.unsupportedLanguagesByPlugin.ContainsKey(pluginID))
            {
                this.unsupportedLanguagesByPlugin[pluginID].Add(language);
            } else
            {
                this.unsupportedLanguagesByPlugin.Add(pluginID, new List<LanguagePair>() { language });
            }
        }

        public Boolean IsAnyMTSettingsWarning
        {
            get
            {
                return (this.languageSupportResultByPlugin.Values.Any(s => (int)s != (int)SupportedLanguageQueryResult.ResultStatus.Success)) || (this.unsupportedLanguagesByPlugin.Any());        
            }
        }

        public string GetMTSettingsWarningMessage()
        {
            List<string> messages = new List<string>();

            foreach (KeyValuePair<string, SupportedLanguageQueryResult.ResultStatus> kvp in this.languageSupportResultByPlugin)
            {
                String pluginName = kvp.Key;
                String message = "";
                if (kvp.Value == SupportedLanguageQueryResult.ResultStatus.Success)
                {
                    if (this.unsupportedLanguagesByPlugin.ContainsKey(kvp.Key) && this.unsupportedLanguagesByPlugin[kvp.Key].Count > 0)
                    {
                        message = String.Join(", ", this.unsupportedLanguagesByPlugin[kvp.Key].Select(lp => lp.Source.DisplayName+"-"+lp.Target.DisplayName));
                    }
                } else
                {
                    message = SupportedLanguageQueryResult.GetErrorMessageForPlugin(kvp.Value);
                }

                
                if (message != "")
                {
                    messages.Add(pluginName + ": " + message);
                }
            }


            return String.Format(RentaZoResourceManager.Instance.GetString("MT.UnsupportedLanguages.Review.Message"), String.Join(Environment.NewLine, messages));
        }
    }
}
