using System;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// Stores a languagemap from an srx file
    /// </summary>
    [Serializable]
    public class LanguageMap
    {
        public LanguageMap()
        { }

        /// <summary>
        /// A regex matched against two-letter language codes, for example ".*" for the default
        /// rule.
        /// </summary>
        public string LanguagePattern;
        public string LanguageRuleName;        
    }
}
