/*
 * Passes both language queries through to a replaceable ILanguageStrategy, which is
 * LanguageStrategy unless the caller supplies another. Each query reads the property when it is
 * called, so a strategy set later takes effect on the next call.
 */
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.GUI.LanguageDataAdaptation
{
    class LanguageDataAdapter: ILanguageDataAdapter
    {
        private ILanguageStrategy languageStrategy;

        public LanguageDataAdapter()
        {
            this.languageStrategy = new LanguageStrategy();
        }

        public LanguageDataAdapter(ILanguageStrategy languageStrategy)
        {
            // The strategy is stored as given; a null one makes both queries throw a
            // NullReferenceException when they run.
            this.languageStrategy = languageStrategy;
        }

        public ILanguageStrategy LanguageStrategy
        {
            get { return this.languageStrategy; }
            set { this.languageStrategy = value; }
        }
        public List<string> GetValidLanguages()
        {
            return LanguageStrategy.GetValidLanguages();
        }

        public bool IsTargetOnly( string languageCode )
        {
            return LanguageStrategy.IsTargetOnly(languageCode);
        }
    }
}
