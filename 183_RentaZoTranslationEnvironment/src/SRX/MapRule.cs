using System;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// Stores a maprule from an srx file
    /// </summary>
    [Serializable]
    public class MapRule
    {
        public MapRule()
        { }

        /// <summary>
        /// A new map rule is named "Default", which both import and export rely on when they create
        /// one.
        /// </summary>
        public string MapRuleName = "Default";
        public LanguageMapCollection LanguageMaps = new LanguageMapCollection();
    }
}
