using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.CustomerPortal
{
    /// <summary>
    /// The languages the portal offers: per source language its targets (null: every supported target), and the
    /// supported targets.
    /// </summary>
    [Serializable]
    public class CustomerPortalLanguageConfig
    {
        public List<SupportedLanguagePairsItem> SupportedLanguagePairs { get; set; }
        public List<string> SupportedTargetLanguages { get; set; }

        public CustomerPortalLanguageConfig() { }

        public CustomerPortalLanguageConfig(Dictionary<string, List<string>> supportedLanguagePairs, List<string> supportedTargetLanguages)
        {
            SupportedLanguagePairs = supportedLanguagePairs
                .Select(p => new SupportedLanguagePairsItem { SourceLanguage = p.Key, TargetLanguages = p.Value })
                .ToList();
            SupportedTargetLanguages = supportedTargetLanguages;
        }
    }
}
