/*
 * Entry point of the search library: it takes the analysis coordinator from the configurator and
 * builds a Glossary from the same configurator. It then passes both to the coordinator's Init and
 * reads the global scope back. Parsing goes to the coordinator. Localize rebuilds the glossary
 * keys from the global scope and property scopes, fills in translations for the requested
 * languages, then writes them back into those scopes.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    //This is the main class that user of the freeTextSearch library instantiates
    public class FreeTextSearchModule
    {
        private readonly Scope globalScope;
        private readonly Glossary glossary;
        protected readonly IAnalysisCoordinatorBase analysisCoordinator;

        public Scope GlobalScope { get { return globalScope; } }
        public ILexicalAnalyzer LexicalAnalyzer { get { return analysisCoordinator.LexicalAnalyzer; } }

        public FreeTextSearchModule(ICustomConfigurator config)
        {
            analysisCoordinator = config.AnalysisCoordinator;
            glossary = new Glossary(config);

            // The glossary must exist before Init, which receives it. GlobalScope is read only
            // after Init.
            analysisCoordinator.Init(config, glossary);
            globalScope = analysisCoordinator.GlobalScope;
        }

        public FreeTextSearchParseResult<T> GetParseResult<T>(FreeTextSearchParams searchParams)
        {
            // The cast throws InvalidCastException if the configured coordinator does not
            // implement IAnalysisCoordinator for this T.
            IAnalysisCoordinator<T> anc = (IAnalysisCoordinator<T>)analysisCoordinator;
            return anc.GetParseResult(searchParams);
        }

        //Go through language elements and add their keywords into the glossary
        public void Localize(params string[] langs)
        {
            // Clear replaces both glossary collections, so each call keeps only the languages
            // passed to it.
            glossary.Clear();

            globalScope.FillGlossary(glossary);

            // Old keyword translations are removed before the glossary is localized. The fresh
            // ones are written back after.
            globalScope.ClearTranslationsOfKeywords();

            var properties = globalScope.GetProperties();

            foreach (var p in properties)
            {
                p.Scope.ClearTranslationsOfKeywords();

                // A scope that reports it is already in the glossary is not filled a second time.
                if (!p.Scope.IncludedInGlossary)
                    p.Scope.FillGlossary(glossary);
            }

            //LOCALIZE!
            glossary.Localize(langs);

            //And after that, fill back the result from the glossary into the grammar structures
            globalScope.GetTranslationsFromGlossary(glossary);


            foreach (var p in properties)
            {
                // A scope that reports itself localized is skipped when translations are written
                // back.
                if (!p.Scope.Localized)
                    p.Scope.GetTranslationsFromGlossary(glossary);
            }
        }
    }


}
