/*
 * Configures free-text search over project archive items. BuildRepo registers the searchable
 * properties and the Bytes, KiloBytes and MegaBytes qualifiers in an ElementRepository.
 * ConfigureScopes then looks those elements up by name and attaches keywords, operators and
 * filters to a scope and to each property's own scope. BuildRepo must therefore run on a repo
 * before ConfigureScopes is given that repo, because each GetElement call there expects a name
 * that BuildRepo added. The parser and analysis coordinator are fixed when the configurator is
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Project.ProjectArchives
{
    using Scope = RentaZo.Common.FreeTextSearchLogic.Parse.Scope;

    internal class ProjectArchivesSearchConfigurator : ICustomConfigurator
    {
        public ProjectArchivesSearchConfigurator()
        {
            AnalysisCoordinator = new DefaultAnalysisCoordinator<ProjectArchivesItemViewModel>();
            // Shared by the Created and Size properties in ConfigureScopes; an item passes only
            // when its NodeType is anything other than Folder.
            notFolderLambda = item => item.NodeType != RentaZo.Controls.WPF.NodeTypeEnum.Folder;
        }

        public IAnalysisCoordinatorBase AnalysisCoordinator { get; private set; }

        public string GetLocalizedText(string key, CultureInfo cultureInfo)
        {
            // Looks up the text for key in the given culture through the shared resource manager
            // instance.
            return RentaZoResourceManager.Instance.GetTrickyString(key, cultureInfo);
        }

        public bool EFCoreBasedSearch => false;

        public IParser Parser => parser;

        public string ResourcePrefix => "ProjectArchivesSearch";

        public string ShortDatePattern { get; }

        public void BuildRepo(ElementRepository repo)
        {
            // Each property binds a search name to a view-model accessor; Size reads the byte
            // count by default.
            repo.AddElement(Property.CreateProperty<ProjectArchivesItemViewModel, DateTime>("Created", (s) => s.FilterableCreated, false));
            repo.AddElement(Property.CreateProperty<ProjectArchivesItemViewModel, string>("Name", (s) => s.Name));
            repo.AddElement(Property.CreateProperty<ProjectArchivesItemViewModel, string>("Path", (s) => s.FullPath, false));
            repo.AddElement(Property.CreateProperty<ProjectArchivesItemViewModel, double>("Size", (s) => s.FilterableSizeInBytes, false));
            repo.AddElement(Property.CreateProperty<ProjectArchivesItemViewModel, string>("Type", (s) => s.Type, false));

            Expression<Func<ProjectArchivesItemViewModel, double>> byteExpr = s => s.FilterableSizeInBytes;
            // When a qualifier's action runs on a property, it replaces that property's
            // PropertyLambda with its own expression. For example, KiloBytes makes Size read
            // FilterableSizeInKiloBytes instead of the byte value.
            repo.AddElement(new Qualifier("Bytes", p => p.PropertyLambda = byteExpr));

            Expression<Func<ProjectArchivesItemViewModel, double>> kiloByteExpr = s => s.FilterableSizeInKiloBytes;
            repo.AddElement(new Qualifier("KiloBytes", p => p.PropertyLambda = kiloByteExpr));

            Expression<Func<ProjectArchivesItemViewModel, double>> megaByteExpr = s => s.FilterableSizeInMegaBytes;
            repo.AddElement(new Qualifier("MegaBytes", p => p.PropertyLambda = megaByteExpr));
        }

        public void ConfigureScopes(Scope scope, ElementRepository repo)
        {
            // These keywords go on the top-level scope rather than on any property scope.
            scope.AddKeywords(new List<string> { "And", "Or", "Not" });

            {
                Property createdProp = repo.GetElement<Property>("Created");
                scope.AddPropertyKeyword(createdProp, 300);
                createdProp.Scope.AddKeywords(new List<string> { "Before", "After", "OnDay" });
                // Between is the only date operator here given an explicit argument count, set to
                // three.
                createdProp.Scope.AddOperatorKeyword("Between", "Between")
                   .ArgumentCount = 3;
                // These relative-date keywords are registered only for the SearchBox keyword
                // context.
                createdProp.Scope.AddKeywords(new List<string> { "Nextweek", "Nextmonth", "Lastweek", "Lastmonth", "Today", "Tomorrow", "Yesterday" },
                    KeywordContext.SearchBox);
                // Created searches thus carry the not-folder condition from the constructor, while
                // Name, Path and Type get no such filter.
                createdProp.Filters.Add(notFolderLambda);
            }

            {
                Property nameProp = repo.GetElement<Property>("Name");
                scope.AddPropertyKeyword(nameProp, 100);
                nameProp.Scope.AddKeywords(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" });
            }

            {
                // Path gets the same six text operators as Name.
                Property mustrebuildProp = repo.GetElement<Property>("Path");
                scope.AddPropertyKeyword(mustrebuildProp, 100);
                mustrebuildProp.Scope.AddKeywords(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" });
            }

            {
                Property typeProp = repo.GetElement<Property>("Type");
                scope.AddPropertyKeyword(typeProp, 100);
                typeProp.Scope.AddKeywords(new List<string> { "Equals", "NotEquals" });
            }

            {
                Property sizeProp = repo.GetElement<Property>("Size");
                // Bytes, KiloBytes and MegaBytes match the qualifier names registered in
                // BuildRepo; Equals is given = as its second parameter.
                sizeProp.Scope.AddKeywords(new List<KeywordCreationParams>
                {
                    new KeywordCreationParams("Bytes", "Bytes"),
                    new KeywordCreationParams("KiloBytes", "KiloBytes"),
                    new KeywordCreationParams("MegaBytes", "MegaBytes"),
                    new KeywordCreationParams(">", ">"),
                    new KeywordCreationParams("<", "<"),
                    new KeywordCreationParams("Equals", "=")
                });
                sizeProp.Filters.Add(notFolderLambda);
                // Unlike the other properties, Size is added to the top-level scope only after its
                // own keywords and filter are set.
                scope.AddPropertyKeyword(sizeProp, 400);
            }
        }

        private Expression<Func<ProjectArchivesItemViewModel, bool>> notFolderLambda;
        /// <summary>
        /// One instance, created with the configurator and returned by every read of Parser.
        /// </summary>
        private IParser parser = new ParseByPropertiesAndTexts();
    }
}
