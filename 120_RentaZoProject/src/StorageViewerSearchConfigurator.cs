/*
 * Configures the free-text search for storage viewer items in two steps. BuildRepo registers the
 * searchable properties and unit qualifiers in an element repository. ConfigureScopes then fetches
 * them by name and attaches keywords and operators to the parse scope, so it needs a repository
 * that BuildRepo has already filled. Property values come from the item view model's plain and
 * Filterable properties, and localized texts come from the resource manager. Date and size
 * searches carry a filter that leaves directory nodes out.
 */
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RentaZo.Project
{
    class StorageViewerSearchConfigurator : ICustomConfigurator
    {
        readonly IParser parser = new ParseByPropertiesAndTexts();
        /// <summary>
        /// Matches only non-directory nodes. It is added to the Created and Size properties, whose
        /// values a directory does not display.
        /// </summary>
        readonly Expression<Func<StorageViewerItemViewModel, bool>> notFolderLambda;
        public StorageViewerSearchConfigurator()
        {
            this.AnalysisCoordinator = new DefaultAnalysisCoordinator<StorageViewerItemViewModel>();
            notFolderLambda = s => s.NodeType != NodeTypeEnum.DirectoryMetaData;
        }
        #region ICustomConfigurator Members

        public IAnalysisCoordinatorBase AnalysisCoordinator { get; private set; }

        public string GetLocalizedText(string key, System.Globalization.CultureInfo cultureInfo)
        {
            return RentaZoResourceManager.Instance.GetTrickyString(key, cultureInfo);
        }

        public bool EFCoreBasedSearch => false;

        public IParser Parser => this.parser;

        public string ResourcePrefix => "StorageViewerSearch";

        public string ShortDatePattern { get; }

        public void BuildRepo(ElementRepository repo)
        {
            // The element names given here are the keys ConfigureScopes uses to look the
            // properties up again.
            repo.AddElement(Property.CreateProperty<StorageViewerItemViewModel, DateTime>("Created", s => s.FilterableCreated));
            repo.AddElement(Property.CreateProperty<StorageViewerItemViewModel, string>("Name", s => s.Name, true));
            repo.AddElement(Property.CreateProperty<StorageViewerItemViewModel, string>("Path", s => s.FullPath));
            repo.AddElement(Property.CreateProperty<StorageViewerItemViewModel, double>("Size", s => s.FilterableSizeInBytes));
            repo.AddElement(Property.CreateProperty<StorageViewerItemViewModel, string>("Type", s => s.Type));
            // Each size qualifier points its property lambda at a different unit of the same size,
            // so a search in KiloBytes compares against bytes divided by 1024.
            Expression<Func<StorageViewerItemViewModel, double>> byteExpr = s => s.FilterableSizeInBytes;
            repo.AddElement(new RentaZo.Common.FreeTextSearchLogic.Language.Qualifier("Bytes", p => {
                p.PropertyLambda = byteExpr;
            }));
            Expression<Func<StorageViewerItemViewModel, double>> kiloByteExpr = s => s.FilterableSizeInKiloBytes;
            repo.AddElement(new RentaZo.Common.FreeTextSearchLogic.Language.Qualifier("KiloBytes", p => {
                p.PropertyLambda = kiloByteExpr;
            }));

            Expression<Func<StorageViewerItemViewModel, double>> megaByteExpr = s => s.FilterableSizeInMegaBytes;
            repo.AddElement(new RentaZo.Common.FreeTextSearchLogic.Language.Qualifier("MegaBytes", p => {
                p.PropertyLambda = megaByteExpr;
            }));


        }

        public void ConfigureScopes(RentaZo.Common.FreeTextSearchLogic.Parse.Scope scope, ElementRepository repo)
        {
            // And, Or and Not are accepted in any position of the query.
            scope.AddKeywords(new List<string>() { "And", "Or", "Not" }, KeywordContext.Anywhere);

            Property createdProperty = repo.GetElement<Property>("Created");
            scope.AddPropertyKeyword(createdProperty, 300, KeywordContext.Anywhere);
            // Created takes the date comparisons Before, After and OnDay, and Between gets an
            // argument count of 3.
            createdProperty.Scope.AddKeywords(new List<string>() { "Before", "After", "OnDay" }, KeywordContext.Anywhere);
            createdProperty.Scope.AddOperatorKeyword("Between", "Between", KeywordContext.Anywhere).ArgumentCount = 3;
            // The relative date words are registered with the autocompletion context rather than
            // Anywhere.
            createdProperty.Scope.AddKeywords(new List<string>() { "Nextweek", "Nextmonth", "Lastweek", "Lastmonth", "Today", "Tomorrow", "Yesterday" }, KeywordContext.Anywhere_Autocompletion);
            createdProperty.Filters.Add(notFolderLambda);

            Property nProperty = repo.GetElement<Property>("Name");
            scope.AddPropertyKeyword(nProperty, 100, KeywordContext.Anywhere);
            // Name and Path share the same six text operators, while Type below gets only Equals
            // and NotEquals.
            nProperty.Scope.AddKeywords(new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.Anywhere);

            Property pProperty = repo.GetElement<Property>("Path");
            scope.AddPropertyKeyword(pProperty, 100, KeywordContext.Anywhere);
            pProperty.Scope.AddKeywords(new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.Anywhere);

            Property tProperty = repo.GetElement<Property>("Type");
            scope.AddPropertyKeyword(tProperty, 100, KeywordContext.Anywhere);
            tProperty.Scope.AddKeywords(new List<string>() { "Equals", "NotEquals" }, KeywordContext.Anywhere);

            var sizeProperty = repo.GetElement<Property>("Size");
            // For Size, the unit keywords match the qualifiers registered in BuildRepo. Equals is
            // the only keyword whose second argument differs from its name, being '='.
            sizeProperty.Scope.AddKeywords(new List<KeywordCreationParams>()
            {
                new KeywordCreationParams("Bytes", "Bytes", KeywordContext.Anywhere),
                new KeywordCreationParams("KiloBytes", "KiloBytes", KeywordContext.Anywhere),
                new KeywordCreationParams("MegaBytes", "MegaBytes", KeywordContext.Anywhere),
                new KeywordCreationParams(">", ">", KeywordContext.Anywhere),
                new KeywordCreationParams("<", "<", KeywordContext.Anywhere),
                new KeywordCreationParams("Equals", "=", KeywordContext.Anywhere)
            });
            sizeProperty.Filters.Add(notFolderLambda);
            // Size is added to the outer scope only after its own keywords and filter are set.
            scope.AddPropertyKeyword(sizeProperty, 400, KeywordContext.Anywhere);
        }
        #endregion
    }
}
