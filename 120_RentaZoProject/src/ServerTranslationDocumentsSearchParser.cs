/*
 * Defines the search language for server translation documents: which document fields a search can
 * filter on, which operators each field accepts, and the named value sets and qualifiers they
 * reuse. AddOtherLanguageElements registers the document-type lists, the size qualifiers and the
 * translation-status tests in the shared collections, and AddPropertyDefinitions looks them up by
 * name. The two methods must therefore agree on names such as "WordDocument", "CharacterQ" or
 * "TranslatedV". Each property follows the same steps: build the definition, attach its operators
 * or value references, then register it with AddPropertyDefinition.
 */
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF.Common.Legacy;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Project {
	class ServerTranslationDocumentsSearchParser : SearchParser {
		protected override void AddPropertyDefinitions() {
			// All keywords of this parser share this resource prefix, which keeps them apart from
			// those of other SearchParser subclasses.
			keywordDictionary.ResourcePrefix = "ServerTranslationDocumentsSearch";

			// Each definition takes a keyword name, the CLR type and its registered data type,
			// then either a property path on the searched item or a delegate building the
			// expression. The four text fields (Name, TranslatorName, Reviewer1Name,
			// Reviewer2Name) share the same six text operators and pass true where every
			// non-string property passes false.
			PropertyDefiniton nameP = new PropertyDefiniton(
				"NameP", typeof(string), typeRegistry.GetDataType(typeof(string)),
				new List<string>() { "Name" },
				true, EditGridCellTypeEnum.None, ReferenceContext.All);
			nameP.AddElements(
				new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" },
				operatorCollection, ReferenceContext.All);
			AddPropertyDefinition(nameP, ReferenceContext.All);

			PropertyDefiniton translatorNameP = new PropertyDefiniton(
				"TranslatorP", typeof(string), typeRegistry.GetDataType(typeof(string)),
				new List<string>() { "TranslatorName" },
				true, EditGridCellTypeEnum.None, ReferenceContext.All);
			translatorNameP.AddElements(
				new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" },
				operatorCollection, ReferenceContext.All);
			AddPropertyDefinition(translatorNameP, ReferenceContext.All);

			PropertyDefiniton reviewer1P = new PropertyDefiniton(
				"Reviewer1P", typeof(string), typeRegistry.GetDataType(typeof(string)),
				new List<string>() { "Reviewer1Name" },
				true, EditGridCellTypeEnum.None, ReferenceContext.All);
			reviewer1P.AddElements(
				new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" },
				operatorCollection, ReferenceContext.All);
			AddPropertyDefinition(reviewer1P, ReferenceContext.All);

			PropertyDefiniton reviewer2P = new PropertyDefiniton(
				"Reviewer2P", typeof(string), typeRegistry.GetDataType(typeof(string)),
				new List<string>() { "Reviewer2Name" },
				true, EditGridCellTypeEnum.None, ReferenceContext.All);
			reviewer2P.AddElements(
				new List<string>() { "Equals", "NotEquals", "BeginsWith", "EndsWith", "Contains", "NotContains" },
				operatorCollection, ReferenceContext.All);
			AddPropertyDefinition(reviewer2P, ReferenceContext.All);

			// The deadline filter reads FilterableReviewer2Deadline, not a general deadline, and
			// offers only date operators.
			PropertyDefiniton deadlineP = new PropertyDefiniton(
				"DeadlineP", typeof(DateTime), typeRegistry.GetDataType(typeof(DateTime)),
				new List<string>() { "FilterableReviewer2Deadline" },
				false, EditGridCellTypeEnum.None, ReferenceContext.All);
			deadlineP.AddElements(
				new List<string>() { "Before", "After", "OnDay", "Between" },
				operatorCollection, ReferenceContext.All);
			AddPropertyDefinition(deadlineP, ReferenceContext.All);

			// Sliced and Unassigned are boolean fields shown as check boxes and answered with the
			// Yes and No values from CustomExpressionCollection.
			PropertyDefiniton slicedP = new PropertyDefiniton(
				"SlicedP", typeof(bool), typeRegistry.GetDataType(typeof(bool)),
				new List<string>() { "IsSliced" },
				false, EditGridCellTypeEnum.CheckBox, ReferenceContext.All);
			slicedP.AddElement(
				"Equals", operatorCollection, ReferenceContext.All);
			// The "=" symbol is offered only in the BasicRentaZo context, while Equals is available
			// everywhere.
			slicedP.AddElement(
				"=", operatorCollection, ReferenceContext.BasicRentaZo);
			slicedP.AddElements(new List<string>() { "Yes", "No" },
				CustomExpressionCollection, ReferenceContext.All);
			AddPropertyDefinition(slicedP, ReferenceContext.All);

			// Built the same way as slicedP, including the "=" operator limited to the
			// BasicRentaZo context.
			PropertyDefiniton unassignedP = new PropertyDefiniton(
				"UnassignedP", typeof(bool), typeRegistry.GetDataType(typeof(bool)),
				new List<string>() { "IsUnassigned" },
				false, EditGridCellTypeEnum.CheckBox, ReferenceContext.All);
			unassignedP.AddElement(
				"Equals", operatorCollection, ReferenceContext.All);
			unassignedP.AddElement(
				"=", operatorCollection, ReferenceContext.BasicRentaZo);
			unassignedP.AddElements(new List<string>() { "Yes", "No" },
				CustomExpressionCollection, ReferenceContext.All);
			AddPropertyDefinition(unassignedP, ReferenceContext.All);

			// Size defaults to SizeInWords; the qualifier references below let a search switch it
			// to characters, words or segments. The singular and plural keywords of each unit
			// point at the same qualifier, so both spellings behave alike.
			PropertyDefiniton sizeP = new PropertyDefiniton(
				"SizeP", typeof(int), typeRegistry.GetDataType(typeof(int)),
				new List<string>() { "SizeInWords" },
				false, EditGridCellTypeEnum.None, ReferenceContext.All);
			sizeP.AddElements(new List<string>() { ">", "<", "=" },
				operatorCollection, ReferenceContext.All);
			// These lookups need the qualifiers registered in AddOtherLanguageElements to exist
			// already.
			sizeP.AddQualifierReference(new QualifierReference(
				qualifierCollection.GetQualifier("CharacterQ"),
				"CharacterQ"));
			sizeP.AddQualifierReference(new QualifierReference(
				qualifierCollection.GetQualifier("CharacterQ"),
				"CharactersQ"));
			sizeP.AddQualifierReference(new QualifierReference(
				qualifierCollection.GetQualifier("WordQ"),
				"WordQ"));
			sizeP.AddQualifierReference(new QualifierReference(
				qualifierCollection.GetQualifier("WordQ"),
				"WordsQ"));
			sizeP.AddQualifierReference(new QualifierReference(
				qualifierCollection.GetQualifier("SegmentQ"),
				"SegmentQ"));
			sizeP.AddQualifierReference(new QualifierReference(
				qualifierCollection.GetQualifier("SegmentQ"),
				"SegmentsQ"));
			AddPropertyDefinition(sizeP, ReferenceContext.All);

			// Progress is SortableProgress multiplied by 100 and then converted to int, so users
			// type percentages; a stored 0.45 becomes 45 and "> 40" matches it.
			PropertyDefiniton progressP = new PropertyDefiniton(
				"ProgressP", typeof(int), typeRegistry.GetDataType(typeof(int)),
				delegate(ParameterExpression p)
				{
					// Convert to int truncates, so 0.459 becomes 45.9 and then 45, and "= 46" does
					// not match it. Expression.Multiply needs both operands of the same type, so
					// SortableProgress has to be a double to match the 100.0 constant.
					return new FullExpression(
						Expression.Convert(
							Expression.Multiply(
								Expression.PropertyOrField(
									p, "SortableProgress"),
								Expression.Constant(100.0)),
							typeof(int)));
				},
				false, EditGridCellTypeEnum.None, ReferenceContext.All);
			progressP.AddElements(new List<string>() { ">", "<", "=" },
				operatorCollection, ReferenceContext.All);
			AddPropertyDefinition(progressP, ReferenceContext.All);

			// Translated and Proofread both read the nested path DocInfo.TranslationStatus and
			// differ only in the value they test. Their Yes and No answers are the TranslatedV and
			// NotTranslatedV expressions, each passed with the ushort type and its Yes or No
			// label.
			PropertyDefiniton translatedP = new PropertyDefiniton(
				"TranslatedP", typeof(ushort), typeRegistry.GetDataType(typeof(ushort)),
				new List<string>() { "DocInfo", "TranslationStatus" },
				false, EditGridCellTypeEnum.CheckBox, ReferenceContext.All);
			translatedP.AddElement(
				"Equals", operatorCollection, ReferenceContext.All);
			translatedP.AddElement(
				"=", operatorCollection, ReferenceContext.BasicRentaZo);
			// TranslatedV is Equals 1, so a status of 2 counts as "No" here; a document only
			// matches "Yes" when its status is exactly 1.
			translatedP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("TranslatedV"),
					ReferenceContext.All, typeof(ushort), "Yes"));
			translatedP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("NotTranslatedV"),
					ReferenceContext.All, typeof(ushort), "No"));
			AddPropertyDefinition(translatedP, ReferenceContext.All);

			PropertyDefiniton proofreadP = new PropertyDefiniton(
				"ProofreadP", typeof(ushort), typeRegistry.GetDataType(typeof(ushort)),
				new List<string>() { "DocInfo", "TranslationStatus" },
				false, EditGridCellTypeEnum.CheckBox, ReferenceContext.All);
			proofreadP.AddElement(
				"Equals", operatorCollection, ReferenceContext.All);
			proofreadP.AddElement(
				"=", operatorCollection, ReferenceContext.BasicRentaZo);
			// ProofreadV is Equals 2 and NotProofreadV is NotEquals 2, so "Yes" matches only a
			// status of exactly 2.
			proofreadP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("ProofreadV"),
					ReferenceContext.All, typeof(ushort), "Yes"));
			proofreadP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("NotProofreadV"),
					ReferenceContext.All, typeof(ushort), "No"));
			AddPropertyDefinition(proofreadP, ReferenceContext.All);

			// The type is read from DocInfo.FilterName through a built expression rather than a
			// path list. Equals and NotEquals here take one of the six document-kind values
			// referenced below, each a OneOf list of converter names.
			PropertyDefiniton typeP = new PropertyDefiniton("TypeP", typeof(string),
				typeRegistry.GetDataType(typeof(string)),
				delegate(ParameterExpression a)
				{
					return new FullExpression(
						Expression.PropertyOrField(
							Expression.PropertyOrField(
								a, "DocInfo"), "FilterName"));
				},
				false, EditGridCellTypeEnum.CheckBox, ReferenceContext.All);
			typeP.AddElements(new List<string>() { "Equals", "NotEquals" },
				operatorCollection, ReferenceContext.All);
			typeP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("WordDocument"),
					ReferenceContext.All));
			typeP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("ExcelDocument"),
					ReferenceContext.All));
			typeP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("PowerpointDocument"),
					ReferenceContext.All));
			typeP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("IndesignDocument"),
					ReferenceContext.All));
			typeP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("WebpageDocument"),
					ReferenceContext.All));
			typeP.AddReference(
				new OperatorExpressionReference(
					CustomExpressionCollection.GetOperatorExpression("ImageDocument"),
					ReferenceContext.All));
			AddPropertyDefinition(typeP, ReferenceContext.All);
		}

		protected override void AddOtherLanguageElements() {
			// Everything registered here is looked up by name from AddPropertyDefinitions, so a
			// renamed entry must be renamed in both places.
			Operator oneOfO = operatorCollection.GetOperator("OneOf");
			OperatorExpression opExp;

			// Each document kind is OneOf over a constant list of converter type names. The names
			// are lower-cased when the list is built, so the FilterName values compared against
			// them only match when they are in lower case or compared without regard to case.
			opExp = new OperatorExpression(oneOfO, "WordDocument", typeof(string));
			opExp.Arguments.Add(
				new FullExpression(
					Expression.Constant(new List<string>() {
						"RentaZo.DocConverters.DOCX.DOCXConverter".ToLower(),
						"RentaZo.DocConverters.MSWord.MSWordConverter".ToLower() })));
			CustomExpressionCollection.AddOperatorExpression(opExp);

			opExp = new OperatorExpression(oneOfO, "ExcelDocument", typeof(string));
			opExp.Arguments.Add(
				new FullExpression(
					Expression.Constant(new List<string>() {
						"RentaZo.DocConverters.MSExcel.MSExcelConverter".ToLower(),
						"RentaZo.DocConverters.XLSX.XLSXConverter".ToLower() })));
			CustomExpressionCollection.AddOperatorExpression(opExp);
			
			opExp = new OperatorExpression(oneOfO, "PowerpointDocument", typeof(string));
			opExp.Arguments.Add(
				new FullExpression(
					Expression.Constant(new List<string>() {
						"RentaZo.DocConverters.PPTX.PPTXConverter".ToLower(),
						"RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter".ToLower()})));
			CustomExpressionCollection.AddOperatorExpression(opExp);

			opExp = new OperatorExpression(oneOfO, "IndesignDocument", typeof(string));
			opExp.Arguments.Add(
				new FullExpression(
					Expression.Constant(new List<string>() {
						"RentaZo.DocConverters.INX.InxConverter".ToLower(),
						"RentaZo.DocConverters.IDML.IdmlConverter".ToLower()})));
			CustomExpressionCollection.AddOperatorExpression(opExp);

			opExp = new OperatorExpression(oneOfO, "WebpageDocument", typeof(string));
			opExp.Arguments.Add(
				new FullExpression(
					Expression.Constant(new List<string>() {
						"RentaZo.DocConverters.HTML.HTMLConverter".ToLower() })));
			CustomExpressionCollection.AddOperatorExpression(opExp);

			opExp = new OperatorExpression(oneOfO, "ImageDocument", typeof(string));
			opExp.Arguments.Add(
				new FullExpression(
					Expression.Constant(new List<string>() {
						"RentaZo.DocConverters.Images.ImagesConverter".ToLower() })));
			CustomExpressionCollection.AddOperatorExpression(opExp);

			// Each qualifier rewrites the PropertyPath of the size expression, so a size search
			// qualified by characters compares SizeInCharacters instead of the default
			// SizeInWords.
			qualifierCollection.AddQualifier(
				new Qualifier("CharacterQ",
					delegate(PropertyExpression p)
					{
						p.PropertyPath = new List<string>() { "SizeInCharacters" };
					})
				);
			qualifierCollection.AddQualifier(
				new Qualifier("WordQ",
					delegate(PropertyExpression p)
					{
						p.PropertyPath = new List<string>() { "SizeInWords" };
					})
				);
			qualifierCollection.AddQualifier(
				new Qualifier("SegmentQ",
					delegate(PropertyExpression p)
					{
						p.PropertyPath = new List<string>() { "SizeInSegments" };
					})
				);
			// Status tests compare DocInfo.TranslationStatus with a ushort constant. The constant
			// is cast to ushort so its type matches the property type declared for these
			// expressions.
			opExp = new OperatorExpression(
				operatorCollection.GetOperator("Equals"),
				"TranslatedV", typeof(ushort));
			opExp.Arguments.Add(new FullExpression(
				Expression.Constant((ushort)1)));
			CustomExpressionCollection.AddOperatorExpression(opExp);

			opExp = new OperatorExpression(
				operatorCollection.GetOperator("NotEquals"),
				"NotTranslatedV", typeof(ushort));
			opExp.Arguments.Add(new FullExpression(
				Expression.Constant((ushort)1)));
			CustomExpressionCollection.AddOperatorExpression(opExp);

			opExp = new OperatorExpression(
				operatorCollection.GetOperator("Equals"),
				"ProofreadV", typeof(ushort));
			opExp.Arguments.Add(new FullExpression(
				Expression.Constant((ushort)2)));
			CustomExpressionCollection.AddOperatorExpression(opExp);

			opExp = new OperatorExpression(
				operatorCollection.GetOperator("NotEquals"),
				"NotProofreadV", typeof(ushort));
			opExp.Arguments.Add(new FullExpression(
				Expression.Constant((ushort)2)));
			CustomExpressionCollection.AddOperatorExpression(opExp);

		}
	}
}
