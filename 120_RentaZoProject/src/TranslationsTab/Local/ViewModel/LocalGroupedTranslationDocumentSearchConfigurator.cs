/*
 * Sets up free-text search over grouped local translation documents. BuildRepo registers the base
 * class's common properties, then a type property read from each grouped view model's FilterName,
 * then qualifiers and document types. ConfigureScopes hands the scope to the base class's grouped
 * scope setup. Each configurator creates its own parser and its own default analysis coordinator
 * for LocalGroupedTranslationDocViewModel when it is constructed.
 */
using System.Globalization;
using System.Linq.Expressions;
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Project.TranslationsTab.Local.ViewModel
{
    // RentaZo.Project.Scope (the operations' scope enum) would hide the search scope inside RentaZo.Project.
    using Scope = RentaZo.Common.FreeTextSearchLogic.Parse.Scope;

    internal class LocalGroupedTranslationDocumentSearchConfigurator : GroupedTranslationDocumentSearchConfigurator, ICustomConfigurator
    {
        public void BuildRepo(ElementRepository repo)
        {
            BuildCommonProperties(repo);
            repo.AddElement(Property.CreateProperty<LocalGroupedTranslationDocViewModel, string>(TypeProperty, p => p.FilterName, true, true));
            BuildQualifiers(repo);
            // Passes false, whereas the local per-document configurator passes true; the base
            // class decides what the flag changes.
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
        /// Get-only, with no initializer and no constructor that sets it, so it is always null.
        /// </summary>
        public string ShortDatePattern { get; }

        private IParser parser = new ParseByPropertiesAndTexts();

        public IParser Parser => parser;

        private IAnalysisCoordinatorBase analysisCoordinator = new DefaultAnalysisCoordinator<LocalGroupedTranslationDocViewModel>();

        public IAnalysisCoordinatorBase AnalysisCoordinator => analysisCoordinator;

    }
}
