/*
 * Sets up free-text search over single server translation documents. BuildRepo adds the base
 * class's common properties, then properties for the assignees, path, deadline, qualified name,
 * slicing, assignment state, status and type of ServerTranslationDocViewModel, then qualifiers and
 * document types. ConfigureScopes forwards to the base overload with false. A
 * ServerTranslationSearchAnalysisCoordinator toggles free searching of QualifiedNameP before each
 * parse.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Project.TranslationsTab.Online.ViewModel
{
    // RentaZo.Project.Scope (the operations' scope enum) would hide the search scope inside RentaZo.Project.
    using Scope = RentaZo.Common.FreeTextSearchLogic.Parse.Scope;

    internal class ServerTranslationDocumentSearchConfigurator : TranslationDocumentSearchConfigurator, ICustomConfigurator
    {
        public void BuildRepo(ElementRepository repo)
        {
            BuildCommonProperties(repo);
            // The person properties read the view model's name fields, such as TranslatorName,
            // where the local configurator reads Translator.
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, string>(TranslatorProperty,  p => p.TranslatorName, true, true));
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, string>(Reviewer1Property, p => p.Reviewer1Name, true, true));
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, string>(Reviewer2Property, p => p.Reviewer2Name, true, true));
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, string>(PathProperty,      p => p.FullPath,     false, true));
            // The deadline searched here is the second reviewer's filterable deadline, whereas the
            // local configurator uses the document's Deadline.
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, DateTime>(DeadlineProperty, p => p.FilterableReviewer2Deadline, true, true));
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, string>(QualifiedNameProperty, p => p.QualifiedName, false, true));
            // Sliced and Unassigned are registered only by this configurator; the local one has
            // neither property.
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, bool>(SlicedProperty, p => p.IsSliced, true, true));
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, bool>(UnassignedProperty, p => p.IsUnassigned, true, true));
            // DocInfo.TranslationStatus is an int, so the enum value is cast before comparing.
            // Because the test is exact equality, a document at ProofreadingFinished is false for
            // Translated.
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, bool>(TranslatedProperty,  p => p.DocInfo.TranslationStatus == (int)RentaZo.CoreStructures.TranslationStatus.TranslationFinished, false, true));
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, bool>(ProofreadProperty,   p => p.DocInfo.TranslationStatus == (int)RentaZo.CoreStructures.TranslationStatus.ProofreadingFinished, false, true));
            // Matches the raw FilterName, with no localization step, unlike the local
            // configurator.
            repo.AddElement(Property.CreateProperty<ServerTranslationDocViewModel, string>(TypeProperty,   p => p.DocInfo.FilterName, true, true));
            BuildQualifiers(repo);
            BuildDocumentTypes(repo, false);
        }

        public void ConfigureScopes(Scope scope, ElementRepository repo)
        {
            // False here, where the local per-document configurator passes true; that is the only
            // difference between the two methods.
            ConfigureScopes(scope, repo, false);
        }

        public bool EFCoreBasedSearch => false;

        public string GetLocalizedText(string key, CultureInfo cultureInfo)
        {
           return RentaZoResourceManager.Instance.GetTrickyString(key, cultureInfo);
        }

        public string ResourcePrefix => "ServerTranslationDocumentsSearch";

        public string ShortDatePattern { get; }

        private IParser parser = new ParseByPropertiesAndTexts();

        public IParser Parser => parser;

        private IAnalysisCoordinatorBase analysisCoordinator = new ServerTranslationSearchAnalysisCoordinator();

        public IAnalysisCoordinatorBase AnalysisCoordinator => analysisCoordinator;
    }
}
