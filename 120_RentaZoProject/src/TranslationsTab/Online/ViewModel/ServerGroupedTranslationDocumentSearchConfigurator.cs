/*
 * Sets up free-text search over grouped server translation documents. BuildRepo registers the base
 * class's common properties, a type property read from each grouped view model's FilterName, then
 * qualifiers and document types. ConfigureScopes hands the scope to the base class's grouped scope
 * setup. The parser and a default analysis coordinator for ServerGroupedTranslationDocViewModel
 * are created once for each configurator.
 */
using System.Globalization;
using System.Linq.Expressions;
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Project.TranslationsTab.Online.ViewModel
{
    // RentaZo.Project.Scope (the operations' scope enum) would hide the search scope inside RentaZo.Project.
    using Scope = RentaZo.Common.FreeTextSearchLogic.Parse.Scope;

    internal class ServerGroupedTranslationDocumentSearchConfigurator : GroupedTranslationDocumentSearchConfigurator, ICustomConfigurator
    {
        public void BuildRepo(ElementRepository repo)
        {
            BuildCommonProperties(repo);
            repo.AddElement(Property.CreateProperty<ServerGroupedTranslationDocViewModel, string>(TypeProperty, p => p.FilterName, true, true));
            BuildQualifiers(repo);
            // False, as in the local grouped configurator; only the local per-document
            // configurator passes true.
            BuildDocumentTypes(repo, false);
        }

        public void ConfigureScopes(Scope scope, ElementRepository repo)
        {
            ConfigureGroupedScopes(scope, repo);
        }

        public bool EFCoreBasedSearch => false;

        public string GetLocalizedText(string key, CultureInfo cultureInfo)
        {
            return RentaZoResourceManager.Instance.GetTrickyString(key, cultureInfo);
        }

        public string ResourcePrefix => "ServerTranslationDocumentsSearch";

        /// <summary>
        /// No setter, initializer or constructor assigns it, so it always returns null.
        /// </summary>
        public string ShortDatePattern { get; }

        private IParser parser = new ParseByPropertiesAndTexts();

        public IParser Parser => parser;

        private IAnalysisCoordinatorBase analysisCoordinator = new DefaultAnalysisCoordinator<ServerGroupedTranslationDocViewModel>();

        public IAnalysisCoordinatorBase AnalysisCoordinator => analysisCoordinator;
    }
}
