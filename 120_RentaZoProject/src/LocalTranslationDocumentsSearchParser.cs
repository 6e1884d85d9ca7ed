/*
 * Defines the search language for a list of translation documents: which fields a query may name,
 * which operators each field accepts, and which prebuilt comparisons and unit qualifiers it can
 * use. AddOtherLanguageElements puts named operator expressions into CustomExpressionCollection
 * and count qualifiers into qualifierCollection. AddPropertyDefinitions then looks those up by
 * name and attaches them to the property definitions it builds. Each property maps a query name
 * ending in P to a member path or a computed expression over the document object. Because the
 * definitions fetch the shared elements by name, those elements must be registered before the
 * definitions are built.
 */
namespace RentaZo.Project
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    internal class LocalTranslationDocumentsSearchParser : RentaZo.Controls.WPF.Common.Legacy.SearchParser
    {
        /// <summary>
        /// Builds one PropertyDefiniton per searchable field and attaches its allowed operators
        /// and, where present, qualifiers or prebuilt value expressions. It then hands the
        /// definition to the base class. The variable pd is reused for every field, so each
        /// definition must be complete before AddPropertyDefinition is called for it.
        /// </summary>
        protected override void AddPropertyDefinitions()
        {
            this.keywordDictionary.ResourcePrefix = "ServerTranslationDocumentsSearch";
            // The four text fields share the same seven string operators, and each maps to one
            // property whose name is the query name without the P suffix.
            RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("NameP", typeof(string), this.typeRegistry.GetDataType(typeof(string)), new List<string> { "Name" }, true, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Default, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElements(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains", "OneOf" }, this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("TranslatorP", typeof(string), this.typeRegistry.GetDataType(typeof(string)), new List<string> { "Translator" }, true, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Default, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElements(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains", "OneOf" }, this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("Reviewer1P", typeof(string), this.typeRegistry.GetDataType(typeof(string)), new List<string> { "Reviewer1" }, true, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Default, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElements(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains", "OneOf" }, this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("Reviewer2P", typeof(string), this.typeRegistry.GetDataType(typeof(string)), new List<string> { "Reviewer2" }, true, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Default, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElements(new List<string> { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains", "OneOf" }, this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            // Deadline is the only date field, so it gets date operators such as Between instead
            // of the text operators.
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("DeadlineP", typeof(DateTime), this.typeRegistry.GetDataType(typeof(DateTime)), new List<string> { "Deadline" }, false, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Default, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElements(new List<string> { "Before", "After", "OnDay", "Between" }, this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            // Size defaults to the path DocInfo.AllWordCount, and a qualifier given with the value
            // swaps that path, so a size query without a unit compares words.
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("SizeP", typeof(int), this.typeRegistry.GetDataType(typeof(int)), new List<string> { "DocInfo", "AllWordCount" }, false, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Default, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElements(new List<string> { ">", "<", "=" }, this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            // Each unit is registered twice, under a singular and a plural keyword, and both point
            // at the same qualifier, so either spelling rewrites the path the same way.
            // GetQualifier needs CharacterQ, WordQ and SegmentQ to exist already in
            // qualifierCollection.
            pd.AddQualifierReference(new RentaZo.Controls.WPF.Common.Legacy.QualifierReference(this.qualifierCollection.GetQualifier("CharacterQ"), "CharacterQ" ));
            pd.AddQualifierReference(new RentaZo.Controls.WPF.Common.Legacy.QualifierReference(this.qualifierCollection.GetQualifier("CharacterQ"), "CharactersQ"));
            pd.AddQualifierReference(new RentaZo.Controls.WPF.Common.Legacy.QualifierReference(this.qualifierCollection.GetQualifier("WordQ"), "WordQ" ));
            pd.AddQualifierReference(new RentaZo.Controls.WPF.Common.Legacy.QualifierReference(this.qualifierCollection.GetQualifier("WordQ"), "WordsQ"));
            pd.AddQualifierReference(new RentaZo.Controls.WPF.Common.Legacy.QualifierReference(this.qualifierCollection.GetQualifier("SegmentQ"), "SegmentQ"));
            pd.AddQualifierReference(new RentaZo.Controls.WPF.Common.Legacy.QualifierReference(this.qualifierCollection.GetQualifier("SegmentQ"), "SegmentsQ"));
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            // Progress uses a computed expression instead of a member path. Expression.Multiply
            // with a double constant requires SortableProgress to be a double. The int conversion
            // truncates: 0.999 gives 99.9 and then 99, so "= 100" matches only a stored value of
            // 1.0 or more.
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("ProgressP", typeof(int), this.typeRegistry.GetDataType(typeof(int)), delegate (ParameterExpression p) {
                // Progress is SortableProgress multiplied by 100 and then converted to int, so a
                // query value is on a percent scale: a stored 0.45 becomes 45.
                return new RentaZo.Controls.WPF.Common.FullExpression(Expression.Convert(Expression.Multiply(Expression.PropertyOrField(p, "SortableProgress"), Expression.Constant(100.0)), typeof(int)));
            }, false, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Default, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElements(new List<string> { ">", "<", "=" }, this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            // Translated and Proofread both read SortableDocumentStatus and show as a Boolean
            // cell. Their Yes and No references stand for the prebuilt comparisons, so the user
            // never types the raw status number.
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("TranslatedP", typeof(ushort), this.typeRegistry.GetDataType(typeof(ushort)), new List<string> { "SortableDocumentStatus" }, false, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Boolean, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElement("Equals", this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            // Unlike every other element in this method, "=" is added under context value 1, and
            // only for this property; ProofreadP has no matching line.
            pd.AddElement("=", this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 1);
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("TranslatedV"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3, typeof(ushort), "Yes"));
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("NotTranslatedV"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3, typeof(ushort), "No"));
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            // Proofread tests the same status member against 2 instead of 1. A document with
            // status 2 therefore matches Proofread Yes and also Translated No, because 2 is not
            // equal to 1.
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("ProofreadP", typeof(ushort), this.typeRegistry.GetDataType(typeof(ushort)), new List<string> { "SortableDocumentStatus" }, false, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Boolean, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElement("Equals", this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("ProofreadV"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3, typeof(ushort), "Yes"));
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("NotProofreadV"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3, typeof(ushort), "No"));
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            // Type reads the nested member DocInfo.FilterName. The references below let the user
            // pick a document kind whose expression checks FilterName against a list of converter
            // names.
            pd = new RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton("TypeP", typeof(string), this.typeRegistry.GetDataType(typeof(string)), delegate (ParameterExpression a) {
                return new RentaZo.Controls.WPF.Common.FullExpression(Expression.PropertyOrField(Expression.PropertyOrField(a, "DocInfo"), "FilterName"));
            }, false, RentaZo.Controls.WPF.Common.EditGridCellTypeEnum.Boolean, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddElements(new List<string> { "Equals", "NotEquals" }, this.operatorCollection, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("WordDocument"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3));
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("ExcelDocument"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3));
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("PowerpointDocument"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3));
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("IndesignDocument"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3));
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("WebpageDocument"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3));
            pd.AddReference(new RentaZo.Controls.WPF.Common.Legacy.OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("ImageDocument"), (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3));
            base.AddPropertyDefinition(pd, (RentaZo.Controls.WPF.Common.Legacy.ReferenceContext) 3);
        }

        /// <summary>
        /// Registers the shared named elements that AddPropertyDefinitions looks up: six document
        /// kind lists, three count qualifiers and four status comparisons. The names given here
        /// must match exactly the strings passed to GetOperatorExpression and GetQualifier there.
        /// </summary>
        protected override void AddOtherLanguageElements()
        {
            // The local variable named andOperator holds the OneOf operator. Every document kind
            // expression below uses it, so a document matches a kind when its FilterName is one of
            // the listed names.
            RentaZo.Controls.WPF.Common.Legacy.Operator andOperator = this.operatorCollection.GetOperator("OneOf");
            RentaZo.Controls.WPF.Common.Legacy.OperatorExpression oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(andOperator, "WordDocument", typeof(string));
            // Each list holds lowercased, fully qualified converter type names. WordDocument lists
            // two converters, so a FilterName equal to either of them counts as that kind.
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant(new List<string> { "RentaZo.DocConverters.DOCX.DOCXConverter".ToLower(), "RentaZo.DocConverters.MSWord.MSWordConverter".ToLower() })));
            CustomExpressionCollection.AddOperatorExpression(oe);
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(andOperator, "ExcelDocument", typeof(string));
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant(new List<string> { "RentaZo.DocConverters.MSExcel.MSExcelConverter".ToLower(), "RentaZo.DocConverters.XLSX.XLSXConverter".ToLower() })));
            CustomExpressionCollection.AddOperatorExpression(oe);
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(andOperator, "PowerpointDocument", typeof(string));
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant(new List<string> { "RentaZo.DocConverters.PPTX.PPTXConverter".ToLower(), "RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter".ToLower() })));
            CustomExpressionCollection.AddOperatorExpression(oe);
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(andOperator, "IndesignDocument", typeof(string));
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant(new List<string> { "RentaZo.DocConverters.INX.InxConverter".ToLower(), "RentaZo.DocConverters.IDML.IdmlConverter".ToLower() })));
            CustomExpressionCollection.AddOperatorExpression(oe);
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(andOperator, "WebpageDocument", typeof(string));
            // WebpageDocument and ImageDocument each list a single converter, so for them OneOf
            // acts as a test against that one name.
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant(new List<string> { "RentaZo.DocConverters.HTML.HTMLConverter".ToLower() })));
            CustomExpressionCollection.AddOperatorExpression(oe);
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(andOperator, "ImageDocument", typeof(string));
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant(new List<string> { "RentaZo.DocConverters.Images.ImagesConverter".ToLower() })));
            CustomExpressionCollection.AddOperatorExpression(oe);
            // Each qualifier is a callback that replaces the PropertyPath of the property
            // expression it is applied to. WordQ resets the path to the same DocInfo.AllWordCount
            // that SizeP already uses, so naming words explicitly gives the same result as giving
            // no unit.
            this.qualifierCollection.AddQualifier(new RentaZo.Controls.WPF.Common.Legacy.Qualifier("CharacterQ", delegate (RentaZo.Controls.WPF.Common.Legacy.PropertyExpression p) {
                p.PropertyPath = new List<string> { "DocInfo", "AllCharCount" };
            }));
            this.qualifierCollection.AddQualifier(new RentaZo.Controls.WPF.Common.Legacy.Qualifier("WordQ", delegate (RentaZo.Controls.WPF.Common.Legacy.PropertyExpression p) {
                p.PropertyPath = new List<string> { "DocInfo", "AllWordCount" };
            }));
            this.qualifierCollection.AddQualifier(new RentaZo.Controls.WPF.Common.Legacy.Qualifier("SegmentQ", delegate (RentaZo.Controls.WPF.Common.Legacy.PropertyExpression p) {
                p.PropertyPath = new List<string> { "DocInfo", "AllSegmentCount" };
            }));
            // TranslatedV tests for status equal to 1, and NotTranslatedV is its negation. The
            // ushort cast keeps the constant the same type as the ushort status member, which LINQ
            // expression comparisons require because they do not widen operand types.
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(this.operatorCollection.GetOperator("Equals"), "TranslatedV", typeof(ushort));
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant((ushort)1)));
            CustomExpressionCollection.AddOperatorExpression(oe);
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(this.operatorCollection.GetOperator("NotEquals"), "NotTranslatedV", typeof(ushort));
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant((ushort)1)));
            CustomExpressionCollection.AddOperatorExpression(oe);
            // ProofreadV and NotProofreadV repeat the pattern with 2. Both status tests check only
            // equality, so a status of 3 would count as neither translated nor proofread.
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(this.operatorCollection.GetOperator("Equals"), "ProofreadV", typeof(ushort));
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant((ushort)2)));
            CustomExpressionCollection.AddOperatorExpression(oe);
            oe = new RentaZo.Controls.WPF.Common.Legacy.OperatorExpression(this.operatorCollection.GetOperator("NotEquals"), "NotProofreadV", typeof(ushort));
            oe.Arguments.Add(new RentaZo.Controls.WPF.Common.FullExpression(Expression.Constant((ushort)2)));
            CustomExpressionCollection.AddOperatorExpression(oe);
        }
    }
}
