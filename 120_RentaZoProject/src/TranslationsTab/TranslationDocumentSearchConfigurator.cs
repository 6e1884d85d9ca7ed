/*
 * Builds the vocabulary for free-text search over translation documents.
 * TranslationDocumentSearchConfiguratorBase fills an ElementRepository with properties, size
 * qualifiers and document-type filters. Its Configure methods then look those elements up by name
 * and register them on a search Scope, together with the keywords each one accepts.
 * TranslationDocumentSearchConfigurator adds the fuller per-document set through ConfigureScopes,
 * including name, assignee, yes/no and deadline properties. Because elements are fetched by name,
 * the repository is expected to hold each one before a Configure method asks for it.
 */
using System;
using System.Collections.Generic;

using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Project.TranslationsTab
{
    // RentaZo.Project.Scope (the operations' scope enum) would hide the search scope inside RentaZo.Project.
    using Scope = RentaZo.Common.FreeTextSearchLogic.Parse.Scope;

    /// <summary>
    /// Simple translation document search constructor
    /// </summary>
    internal abstract class TranslationDocumentSearchConfigurator : TranslationDocumentSearchConfiguratorBase
    {
        /// <summary>
        /// Adds every keyword group to scope in a fixed order, starting with And/Or/Not. When
        /// isLocal is true, SlicedP and UnassignedP are skipped, so a local search offers only
        /// TranslatedP and ProofreadP as yes/no properties.
        /// </summary>
        protected void ConfigureScopes(Scope scope, ElementRepository repo, bool isLocal)
        {
            ConfigureLogicalOperators(scope);
            ConfigureNameProperties(scope, repo);
            ConfigureTranslationProperties(scope, repo);
            if (!isLocal)
            {
                ConfigureServerTranslationProperties(scope, repo);
            }
            ConfigureDeadlineProperty(scope, repo);
            ConfigureProgressProperties(scope, repo);
            ConfigureSizeProperty(scope, repo);
            ConfigureTypeProperty(scope, repo);
            ConfigureQualifiedNameProperty(scope, repo);
            ConfigurePackageNameProperty(scope, repo);
        }

        /// <summary>
        /// Translator, both reviewers and the path get the same text comparisons as the name,
        /// through the shared helper below.
        /// </summary>
        private void ConfigureNameProperties(Scope scope, ElementRepository repo)
        {
            ConfigureNameProperty(scope, repo, NameProperty);
            ConfigureNameProperty(scope, repo, TranslatorProperty);
            ConfigureNameProperty(scope, repo, Reviewer1Property);
            ConfigureNameProperty(scope, repo, Reviewer2Property);
            ConfigureNameProperty(scope, repo, PathProperty);
        }

        /// <summary>
        /// Fetches the named property from repo and registers it on the outer scope with 100, the
        /// value shared by all text properties. The six comparison keywords go on the property's
        /// own scope, not the outer one.
        /// </summary>
        private void ConfigureNameProperty(Scope scope, ElementRepository repo, string propertyName)
        {
            Property nameProperty = repo.GetElement<Property>(propertyName);
            scope.AddPropertyKeyword(nameProperty, 100, KeywordContext.SearchBox | KeywordContext.EditGrid);
            nameProperty.Scope.AddKeywords(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }

        /// <summary>
        /// TranslatedP and ProofreadP are configured for every search; the two server-only
        /// properties are added only from the non-local branch of ConfigureScopes.
        /// </summary>
        private void ConfigureTranslationProperties(Scope scope, ElementRepository repo)
        {
            ConfigureTranslationProperty(scope, repo, TranslatedProperty);
            ConfigureTranslationProperty(scope, repo, ProofreadProperty);
        }

        private void ConfigureServerTranslationProperties(Scope scope, ElementRepository repo)
        {
            ConfigureTranslationProperty(scope, repo, SlicedProperty);
            ConfigureTranslationProperty(scope, repo, UnassignedProperty);
        }

        /// <summary>
        /// Yes/no properties are registered with 200, and their own scope accepts only Equals, Yes
        /// and No.
        /// </summary>
        private void ConfigureTranslationProperty(Scope scope, ElementRepository repo, string propertyName)
        {
            Property translationProperty = repo.GetElement<Property>(propertyName);
            scope.AddPropertyKeyword(translationProperty, 200, KeywordContext.SearchBox | KeywordContext.EditGrid);
            translationProperty.Scope.AddKeywords(new List<string> { "Equals", "Yes", "No" }, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }

        /// <summary>
        /// The deadline is registered with 300. Its own scope takes three comparisons, a Between
        /// operator and seven relative day words.
        /// </summary>
        private void ConfigureDeadlineProperty(Scope scope, ElementRepository repo)
        {
            Property deadlineProperty = repo.GetElement<Property>(DeadlineProperty);
            scope.AddPropertyKeyword(deadlineProperty, 300, KeywordContext.SearchBox | KeywordContext.EditGrid);
            deadlineProperty.Scope.AddKeywords(new List<string> { "Before", "After", "OnDay" }, KeywordContext.SearchBox | KeywordContext.EditGrid);
            // Between is added with AddOperatorKeyword rather than AddKeywords, because the
            // returned OperatorKeyword is what lets its ArgumentCount be set.
            OperatorKeyword between = deadlineProperty.Scope.AddOperatorKeyword("Between", "Between", KeywordContext.SearchBox | KeywordContext.EditGrid);
            between.ArgumentCount = 3;
            // These relative day words are plain keywords, so no argument count is set on them.
            deadlineProperty.Scope.AddKeywords(new List<string> { "Nextweek", "Nextmonth", "Lastweek", "Lastmonth", "Today", "Tomorrow", "Yesterday" }, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }

        /// <summary>
        /// Only registers the property on the outer scope. Unlike the name properties, it gets no
        /// comparison keywords of its own.
        /// </summary>
        private void ConfigureQualifiedNameProperty(Scope scope, ElementRepository repo)
        {
            Property qualifiedNameProperty = repo.GetElement<Property>(QualifiedNameProperty);
            scope.AddPropertyKeyword(qualifiedNameProperty, 100, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }
    }

    /// <summary>
    /// Holds the element names and the shared Build and Configure helpers. Constants without a
    /// modifier are private, so derived classes can use only the protected property names.
    /// </summary>
    internal abstract class TranslationDocumentSearchConfiguratorBase
    {
        /// <summary>
        /// Names of the document-type filters built in BuildDocumentTypes, reused as the keywords
        /// of TypeP.
        /// </summary>
        const string WordDocument = "WordDocument";
        const string ExcelDocument = "ExcelDocument";
        const string PowerpointDocument = "PowerpointDocument";
        const string IndesignDocument = "IndesignDocument";
        const string WebpageDocument = "WebpageDocument";
        const string ImageDocument = "ImageDocument";

        /// <summary>
        /// Qualifier names, reused in ConfigureSizeProperty as keyword names on the size property's
        /// scope.
        /// </summary>
        const string CharacterQualifier = "CharacterQ";
        const string WeightedCharacterQualifier = "WeightedCharacterQ";
        const string WordQualifier = "WordQ";
        const string WeightedWordQualifier = "WeightedWordQ";
        const string SegmentQualifier = "SegmentQ";

        const string SizeProperty = "SizeP";
        const string TRProgressProperty = "TRProgressP";
        const string R1ProgressProperty = "R1ProgressP";
        const string R2ProgressProperty = "R2ProgressP";
        protected const string NameProperty = "NameP";
        protected const string PathProperty = "PathP";
        protected const string TypeProperty = "TypeP";
        protected const string QualifiedNameProperty = "QualifiedNameP";
        protected const string TranslatorProperty = "TranslatorP";
        protected const string Reviewer1Property = "Reviewer1P";
        protected const string Reviewer2Property = "Reviewer2P";
        protected const string TranslatedProperty = "TranslatedP";
        protected const string ProofreadProperty = "ProofreadP";
        protected const string SlicedProperty = "SlicedP";
        protected const string UnassignedProperty = "UnassignedP";
        protected const string DeadlineProperty = "DeadlineP";
        protected const string PackageNameProperty = "PackageNameP";

        /// <summary>
        /// Adds the six properties that the shared Configure helpers fetch, TypeP aside, each
        /// reading one member of ITranslatableItem. Call it before those helpers.
        /// </summary>
        protected void BuildCommonProperties(ElementRepository repo)
        {
            repo.AddElement(Property.CreateProperty<ITranslatableItem, string>(NameProperty, p => p.Name, true, true));
            repo.AddElement(Property.CreateProperty<ITranslatableItem, string>(PackageNameProperty, p => p.PackageName, true, true));
            repo.AddElement(Property.CreateProperty<ITranslatableItem, int>(SizeProperty, p => p.SizeInCurrentUnit, false, true));
            // Progress becomes an int percentage, and the cast truncates toward zero. For example,
            // 0.456 * 100 = 45.6 gives 45.
            repo.AddElement(Property.CreateProperty<ITranslatableItem, int>(TRProgressProperty, p => (int)(p.SortableTRProgress * 100), false, true));
            repo.AddElement(Property.CreateProperty<ITranslatableItem, int>(R1ProgressProperty, p => (int)(p.SortableR1Progress * 100), false, true));
            repo.AddElement(Property.CreateProperty<ITranslatableItem, int>(R2ProgressProperty, p => (int)(p.SortableR2Progress * 100), false, true));
        }

        /// <summary>
        /// Each qualifier gets an action that assigns one of five size expressions (characters,
        /// weighted characters, words, weighted words, segments) to PropertyLambda.
        /// </summary>
        protected void BuildQualifiers(ElementRepository repo)
        {
            System.Linq.Expressions.Expression<Func<ITranslatableItem, int>> charExpr = doc => doc.SizeInCharacters;
            repo.AddElement(new Qualifier(CharacterQualifier, p => p.PropertyLambda = charExpr));

            System.Linq.Expressions.Expression<Func<ITranslatableItem, int>> weightedCharExpr = doc => doc.SizeInWeightedCharacters;
            repo.AddElement(new Qualifier(WeightedCharacterQualifier, p => p.PropertyLambda = weightedCharExpr));

            System.Linq.Expressions.Expression<Func<ITranslatableItem, int>> wordsExpr = doc => doc.SizeInWords;
            repo.AddElement(new Qualifier(WordQualifier, p => p.PropertyLambda = wordsExpr));

            System.Linq.Expressions.Expression<Func<ITranslatableItem, int>> weightedWordsExpr = doc => doc.SizeInWeightedWords;
            repo.AddElement(new Qualifier(WeightedWordQualifier, p => p.PropertyLambda = weightedWordsExpr));

            System.Linq.Expressions.Expression<Func<ITranslatableItem, int>> segmentsExpr = doc => doc.SizeInSegments;
            repo.AddElement(new Qualifier(SegmentQualifier, p => p.PropertyLambda = segmentsExpr));
        }

        /// <summary>
        /// Each filter tests a document type string against the names of one or two converters.
        /// With localize true, GetDocType first turns those names into localized filter names, so
        /// the strings being tested must be in the same form.
        /// </summary>
        protected void BuildDocumentTypes(ElementRepository repo, bool localize = false)
        {
            // The GetDocType calls sit inside the expression tree, so they are part of the
            // expression and capture localize, rather than being fixed strings.
            System.Linq.Expressions.Expression<Func<string, bool>> wordExpr = doctype => (doctype == GetDocType("RentaZo.DocConverters.DOCX.DOCXConverter", localize) || doctype == GetDocType("RentaZo.DocConverters.MSWord.MSWordConverter", localize));
            repo.AddElement(new FilterExpressionBuilder(wordExpr, WordDocument, 20));

            System.Linq.Expressions.Expression<Func<string, bool>> excelExpr = doctype => (doctype == GetDocType("RentaZo.DocConverters.MSExcel.MSExcelConverter", localize) || doctype == GetDocType("RentaZo.DocConverters.XLSX.XLSXConverter", localize));
            repo.AddElement(new FilterExpressionBuilder(excelExpr, ExcelDocument, 20));

            System.Linq.Expressions.Expression<Func<string, bool>> powerpointExpr = doctype => (doctype == GetDocType("RentaZo.DocConverters.PPTX.PPTXConverter", localize) || doctype == GetDocType("RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter", localize));
            repo.AddElement(new FilterExpressionBuilder(powerpointExpr, PowerpointDocument, 20));

            System.Linq.Expressions.Expression<Func<string, bool>> indesignExpr = doctype => (doctype == GetDocType("RentaZo.DocConverters.INX.InxConverter", localize) || doctype == GetDocType("RentaZo.DocConverters.IDML.IdmlConverter", localize));
            repo.AddElement(new FilterExpressionBuilder(indesignExpr, IndesignDocument, 20));

            System.Linq.Expressions.Expression<Func<string, bool>> webpageExpr = doctype => (doctype == GetDocType("RentaZo.DocConverters.HTML.HTMLConverter", localize));
            repo.AddElement(new FilterExpressionBuilder(webpageExpr, WebpageDocument, 20));

            System.Linq.Expressions.Expression<Func<string, bool>> imageExpr = doctype => (doctype == GetDocType("RentaZo.DocConverters.Images.ImagesConverter", localize));
            repo.AddElement(new FilterExpressionBuilder(imageExpr, ImageDocument, 20));
        }

        /// <summary>
        /// And, Or and Not are added to the outer scope, not to any property's scope.
        /// </summary>
        protected void ConfigureLogicalOperators(Scope scope)
        {
            scope.AddKeywords(new List<string> { "And", "Or", "Not" }, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }

        protected void ConfigureProgressProperties(Scope scope, ElementRepository repo)
        {
            ConfigureProgressProperty(scope, repo, TRProgressProperty);
            ConfigureProgressProperty(scope, repo, R1ProgressProperty);
            ConfigureProgressProperty(scope, repo, R2ProgressProperty);
        }

        /// <summary>
        /// Progress properties are registered with 400, like the size property. They accept &gt;
        /// and &lt;, plus Equals paired with =, the same pairing used for size.
        /// </summary>
        private void ConfigureProgressProperty(Scope scope, ElementRepository repo, string propertyName)
        {
            Property progressProperty = repo.GetElement<Property>(propertyName);
            scope.AddPropertyKeyword(progressProperty, 400, KeywordContext.SearchBox | KeywordContext.EditGrid);
            progressProperty.Scope.AddKeywords(new List<string> { ">", "<" }, KeywordContext.SearchBox | KeywordContext.EditGrid);
            progressProperty.Scope.AddKeyword("Equals", "=", KeywordContext.SearchBox | KeywordContext.EditGrid);
        }

        /// <summary>
        /// Unlike the other helpers, this one fills the property's own scope before it registers
        /// the property on the outer scope.
        /// </summary>
        protected void ConfigureSizeProperty(Scope scope, ElementRepository repo)
        {
            Property sizeProperty = repo.GetElement<Property>(SizeProperty);
            // Each qualifier appears twice with the same first argument: once with its own name
            // and once with a plural spelling such as WordsQ. Both spellings therefore lead to one
            // qualifier name.
            sizeProperty.Scope.AddKeywords(new List<KeywordCreationParams> 
            { 
                new KeywordCreationParams(CharacterQualifier , CharacterQualifier , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(WeightedCharacterQualifier , WeightedCharacterQualifier , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(WordQualifier , WordQualifier , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(WeightedWordQualifier , WeightedWordQualifier , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(SegmentQualifier, SegmentQualifier, KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(CharacterQualifier , "CharactersQ" , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(WeightedCharacterQualifier, "WeightedCharactersQ" , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(WordQualifier, "WordsQ" , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(WeightedWordQualifier, "WeightedWordsQ" , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(SegmentQualifier, "SegmentsQ" , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams(">", ">" , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams("<", "<" , KeywordContext.SearchBox | KeywordContext.EditGrid),
                new KeywordCreationParams("Equals", "=" , KeywordContext.SearchBox | KeywordContext.EditGrid)
            }
            );
            scope.AddPropertyKeyword(sizeProperty, 400, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }

        /// <summary>
        /// PackageNameP gets the same six text comparisons as the name properties.
        /// </summary>
        protected void ConfigurePackageNameProperty(Scope scope, ElementRepository repo)
        {
            Property packageNameProperty = repo.GetElement<Property>(PackageNameProperty);
            scope.AddPropertyKeyword(packageNameProperty, 100, KeywordContext.SearchBox | KeywordContext.EditGrid);
            packageNameProperty.Scope.AddKeywords(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" }, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }

        /// <summary>
        /// TypeP is not added by BuildCommonProperties, so repo is expected to contain it already.
        /// Its keywords are the six filter names used in BuildDocumentTypes.
        /// </summary>
        protected void ConfigureTypeProperty(Scope scope, ElementRepository repo)
        {
            Property typeProperty = repo.GetElement<Property>(TypeProperty);
            scope.AddPropertyKeyword(typeProperty, 100, KeywordContext.SearchBox | KeywordContext.EditGrid);
            typeProperty.Scope.AddKeywords(new List<string> { WordDocument, ExcelDocument, PowerpointDocument, IndesignDocument, WebpageDocument, ImageDocument }, KeywordContext.SearchBox | KeywordContext.EditGrid);
        }

        /// <summary>
        /// Returns the qualified converter name unchanged unless localize is true. In that case it
        /// returns the converter factory's localized filter name for it.
        /// </summary>
        private string GetDocType(string docType, bool localize)
        {
            if (!localize)
                return docType;
            return RentaZo.DocConverterFramework.DocumentConverterFactory.GetLocalizedFilterNameByQualifiedName(docType);
        }
    }
}
