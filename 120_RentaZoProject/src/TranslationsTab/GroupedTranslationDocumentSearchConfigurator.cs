/*
 * Registers the free-text search keywords for grouped translation documents. A derived class calls
 * ConfigureGroupedScopes, which adds the logical operators to one scope and then the name,
 * progress, size, type and package-name property keywords, using helpers from the shared base.
 * Only the Name property gets its own text-matching keywords here.
 */
using System.Collections.Generic;

using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Project.TranslationsTab
{
    // RentaZo.Project.Scope (the operations' scope enum) would hide the search scope inside RentaZo.Project.
    using Scope = RentaZo.Common.FreeTextSearchLogic.Parse.Scope;

    /// <summary>
    /// Grouped translation document search constructor
    /// </summary>
    internal abstract class GroupedTranslationDocumentSearchConfigurator : TranslationDocumentSearchConfiguratorBase
    {
        protected void ConfigureGroupedScopes(Scope scope, ElementRepository repo)
        {
            ConfigureLogicalOperators(scope);
            ConfigureNameProperty(scope, repo);
            ConfigureProgressProperties(scope, repo);
            ConfigureSizeProperty(scope, repo);
            ConfigureTypeProperty(scope, repo);
            ConfigurePackageNameProperty(scope, repo);
        }

        /// <summary>
        /// Looks up NameP in repo, so it relies on repo already holding that property. It then
        /// registers the property on the outer scope and gives the property's own scope six string
        /// comparisons.
        /// </summary>
        private void ConfigureNameProperty(Scope scope, ElementRepository repo)
        {
            Property nameProperty = repo.GetElement<Property>(NameProperty);
            scope.AddPropertyKeyword(nameProperty, 100, KeywordContext.SearchBox | KeywordContext.EditGrid);
            nameProperty.Scope.AddKeywords(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }
    }
}
