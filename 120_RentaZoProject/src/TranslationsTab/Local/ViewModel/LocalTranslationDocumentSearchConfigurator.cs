/*
 * Sets up free-text search over single local translation documents. BuildRepo adds the base
 * class's common properties, then one property for each searchable field of
 * LocalTranslationDocViewModel, then qualifiers and document types. ConfigureScopes forwards to
 * the base overload with true. Analysis runs through a LocalTranslationSearchAnalysisCoordinator,
 * which switches free searching of the QualifiedNameP property on or off before each parse.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.DocConverterFramework;

namespace RentaZo.Project.TranslationsTab.Local.ViewModel
{
    // RentaZo.Project.Scope (the operations' scope enum) would hide the search scope inside RentaZo.Project.
    using Scope = RentaZo.Common.FreeTextSearchLogic.Parse.Scope;

    internal class LocalTranslationDocumentSearchConfigurator : TranslationDocumentSearchConfigurator, ICustomConfigurator
    {
        public void BuildRepo(ElementRepository repo)
        {
            BuildCommonProperties(repo);
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, string>(TranslatorProperty, p => p.Translator,   true, true));
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, string>(Reviewer1Property, p => p.Reviewer1,   true, true));
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, string>(Reviewer2Property, p => p.Reviewer2,   true, true));
            // Path and qualified name pass false as the first flag, like the two status properties
            // below, while the person and deadline properties pass true.
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, string>(PathProperty,      p => p.FullPath,     false, true));
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, string>(QualifiedNameProperty,      p => p.QualifiedName,     false, true));
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, DateTime>(DeadlineProperty, p => p.Deadline, true, true));
            // Translated and Proofread each test for one exact status, so a document whose status
            // is ProofreadingFinished is false for Translated.
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, bool>(TranslatedProperty,  p => p.SortableDocumentStatus == RentaZo.CoreStructures.TranslationStatus.TranslationFinished, false, true));
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, bool>(ProofreadProperty,   p => p.SortableDocumentStatus == RentaZo.CoreStructures.TranslationStatus.ProofreadingFinished,  false, true));
            // Matches against the localized filter name that DocumentConverterFactory resolves
            // from DocInfo.FilterName; the server configurator matches the raw FilterName instead.
            repo.AddElement(Property.CreateProperty<LocalTranslationDocViewModel, string>(TypeProperty,   p => DocumentConverterFactory.GetLocalizedFilterNameByQualifiedName(p.DocInfo.FilterName), true, true));
            BuildQualifiers(repo);
            // True here; the server and grouped configurators pass false.
            BuildDocumentTypes(repo, true);
        }

        public void ConfigureScopes(Scope scope, ElementRepository repo)
        {
            // Calls the three-argument base overload; the server configurator differs only by
            // passing false.
            ConfigureScopes(scope, repo, true);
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

        private IAnalysisCoordinatorBase analysisCoordinator = new LocalTranslationSearchAnalysisCoordinator();

        public IAnalysisCoordinatorBase AnalysisCoordinator => analysisCoordinator;
    }
}
