/*
 * Gathers string constants in one class: names of intermediate XML files and of a zip package,
 * mmq-prefixed attribute and marker names, MIF statement and property names, display labels, short
 * inline tag names and two regular expressions. Most values come from nameof, so each equals its
 * identifier and changes whenever the identifier is renamed, while the literal ones keep their
 * text. The only mutable member is the static TagsWithBinaryContent list, one instance shared by
 * all code that reads it.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.MIF2
{
    public class MifConstStrings
    {
        /// <summary>
        /// These five are literal file names with an .xml extension, so renaming a constant leaves
        /// the file name unchanged.
        /// </summary>
        public const string MifToXmlOriginalXml = "MifToXmlOriginal.xml";
        public const string ImportObjectsReplacedXml = "ImportObjectsReplaced.xml";
        public const string ImportObjectStoreXml = "ImportObjectStore.xml";
        public const string RemovedQuotesXml = "RemovedQuotesXml.xml";
        public const string TagsReplacedXml = "TagsReplaced.xml";
        /// <summary>
        /// nameof yields the identifier as text, so this value is exactly
        /// "SerializedConditionalStatements"; renaming the constant silently changes the string,
        /// and text stored under the old value would no longer equal it.
        /// </summary>
        public const string SerializedConditionalStatements = nameof(SerializedConditionalStatements);
        public const string SerializedConditionEntities = nameof(SerializedConditionEntities);
        public const string SerializedConditions = nameof(SerializedConditions);
        public const string SerializedElementDefs = nameof(SerializedElementDefs);
        public const string SerializedElementLocations = nameof(SerializedElementLocations);
        public const string SerializedFonts = nameof(SerializedFonts);
        public const string SerializedFrames = nameof(SerializedFrames);
        public const string SerializedMarkerCollection = nameof(SerializedMarkerCollection);
        public const string SerializedMarkerIndexes = nameof(SerializedMarkerIndexes);
        /// <summary>
        /// Built at compile time from the constant above, giving "SerializedMarkerIndexes.xml"; a
        /// rename of SerializedMarkerIndexes carries through to this value as well.
        /// </summary>
        public const string SerializedMarkerIndexesWithExtension = SerializedMarkerIndexes + ".xml";
        /// <summary>
        /// Unlike its nameof neighbours this is a literal ending in .zip, and its text differs from
        /// the constant's name.
        /// </summary>
        public const string SerializedPackage = "SerializedMifElementStore.zip";
        public const string SerializedMathCollection = nameof(SerializedMathCollection);
        public const string SerializedPages = nameof(SerializedPages);
        public const string SerializedParas = nameof(SerializedParas);
        public const string SerializedPgfs = nameof(SerializedPgfs);
        public const string SerializedReplacedHexCharacters = nameof(SerializedReplacedHexCharacters);
        public const string SerializedSectionOrigins = nameof(SerializedSectionOrigins);
        public const string SerializedSegmentOrigins = nameof(SerializedSegmentOrigins);
        public const string SerializedTextLines = nameof(SerializedTextLines);
        public const string SerializedVariableFormats = nameof(SerializedVariableFormats);
        public const string SerializedXRefFormats = nameof(SerializedXRefFormats);
        /// <summary>
        /// Written as a literal with the extension already attached rather than built from a nameof
        /// base, so it has no extensionless companion here.
        /// </summary>
        public const string SerializedAdditionalImportInformationWithExtension = "SerializedAdditionalImportInformation.xml";

        /// <summary>
        /// These values are literals, not nameof results, so they start with lowercase mmq whatever
        /// the identifier's casing; MmqSerializationGuid is the one whose value, mmqGeneratedGuid,
        /// does not repeat its name's suffix.
        /// </summary>
        public const string MmqSerializationAlreadyImported = "mmqSerializationAlreadyImported";
        public const string MmqSerializationInConditionsList = "mmqSerializationInConditionsList";
        public const string MmqSerializationContentList = "mmqSerializationContentList";
        public const string MmqSerializationFontId = "mmqSerializationFontId";
        public const string MmqSerializationNotInterpretedUnderline = "mmqSerializationNotInterpretedUnderline";
        public const string MmqSerializationFNoteID = "mmqSerializationFNoteID";
        public const string MmqSerializationFramesList = "mmqSerializationFramesList";
        public const string MmqSerializationGuid = "mmqGeneratedGuid";
        public const string MmqSerializationOrderInDocument = "mmqSerializationOrderInDocument";
        public const string MmqSerializationSourceID = "mmqSerializationSourceID";
        public const string MmqSerializationSourceName = "mmqSerializationSourceName";
        public const string MmqSerializationTextLinesList = "mmqSerializationTextLinesList";
        public const string MmqSerializationTextRectID = "mmqSerializationTextRectID";
        public const string MmqSerializationTextRectsList = "mmqSerializationTextRectsList";
        public const string MmqSerializationUsedInFile = "mmqSerializationUsedInFile";

        /// <summary>
        /// The two tracking suffixes differ in shape: this one is "_TRACK_CHANGES_ADDED" while
        /// DeletedTracking is "_CHANGES_DELETED", so code matching either must use the constant
        /// rather than a pattern inferred from the other.
        /// </summary>
        public const string AddedTracking = "_TRACK_CHANGES_ADDED";
        /// <summary>
        /// In this block nameof makes each value its identifier, case included, so AND, OR and NOT
        /// are uppercase text and FDW stays FDW; the literal exceptions are noted where they occur.
        /// </summary>
        public const string Active = nameof(Active);
        public const string AND = nameof(AND);
        public const string AFrame = nameof(AFrame);
        public const string ATbl = nameof(ATbl);
        public const string AttrValue = nameof(AttrValue);
        public const string Bold = nameof(Bold);
        public const string Bolded = nameof(Bolded);
        public const string Book = nameof(Book);
        public const string BoolCond = nameof(BoolCond);
        public const string BoolCondCatalog = nameof(BoolCondCatalog);
        public const string BoolCondExpr = nameof(BoolCondExpr);
        public const string BoolCondState = nameof(BoolCondState);
        public const string BoolCondTag = nameof(BoolCondTag);
        public const string Char = nameof(Char);
        public const string CHidden = nameof(CHidden);
        public const string Condition = nameof(Condition);
        public const string Conditional = nameof(Conditional);
        /// <summary>
        /// Holds a space, which no identifier can, so it is a literal; the same holds for
        /// MappingTable and the HeaderFooter pair.
        /// </summary>
        public const string ConditionalText = "Conditional Text";
        public const string ConditionCatalog = nameof(ConditionCatalog);
        public const string ConditionEntity = nameof(ConditionEntity);
        public const string ConvertedMif = nameof(ConvertedMif);
        public const string CShown = nameof(CShown);
        public const string CState = nameof(CState);
        public const string CTag = nameof(CTag);
        /// <summary>
        /// Contains the pilcrow character, so the value depends on the source file being read with
        /// an encoding that keeps it; DefaultParaFont beside it is plain ASCII.
        /// </summary>
        public const string DefaultFontName = "Default ¶ Font";
        public const string DefaultParaFont = "Default Para Font";
        public const string DeletedTracking = "_CHANGES_DELETED";
        public const string DocFileInfo = nameof(DocFileInfo);
        public const string DShowAllConditions = nameof(DShowAllConditions);
        public const string EDComments = nameof(EDComments);
        public const string EDTag = nameof(EDTag);
        public const string ElementBegin = nameof(ElementBegin);
        public const string ElementDef = nameof(ElementDef);
        public const string ElementEnd = nameof(ElementEnd);
        public const string EDPgfFormat = nameof(EDPgfFormat);
        public const string ElementPrefix = nameof(ElementPrefix);
        public const string ElementSuffix = nameof(ElementSuffix);
        public const string Emphasis = nameof(Emphasis);
        /// <summary>
        /// A single slash; FontRegexp accepts it between its delimiters, so the text &lt;/\&gt;
        /// matches that pattern.
        /// </summary>
        public const string CloseFontTag = "/";
        /// <summary>
        /// The trailing space is part of the value, so appending a word needs no separator, e.g.
        /// EndOfSg + "Para" gives "end of Para".
        /// </summary>
        public const string EndOfSg = "end of ";
        public const string ETag = nameof(ETag);
        public const string FAngle = nameof(FAngle);
        public const string FDW = nameof(FDW);
        public const string FDX = nameof(FDX);
        public const string FDY = nameof(FDY);
        public const string FEncoding = nameof(FEncoding);
        public const string FFamily = nameof(FFamily);
        public const string FLocked = nameof(FLocked);
        public const string FNormal = nameof(FNormal);
        public const string FNote = nameof(FNote);
        public const string FNoUnderlining = nameof(FNoUnderlining);
        public const string Font = nameof(Font);
        public const string FontCatalog = nameof(FontCatalog);
        public const string ForcedHyphen = nameof(ForcedHyphen);
        public const string FPairKern = nameof(FPairKern);
        public const string FPlatformName = nameof(FPlatformName);
        public const string FPosition = nameof(FPosition);
        public const string Frame = nameof(Frame);
        public const string FSingle = nameof(FSingle);
        public const string FStretch = nameof(FStretch);
        public const string FSubscript = nameof(FSubscript);
        public const string FSuperscript = nameof(FSuperscript);
        public const string FTag = nameof(FTag);
        public const string FUnderlining = nameof(FUnderlining);
        public const string FWeight = nameof(FWeight);
        /// <summary>
        /// Literal camel-case value, so it starts with a lowercase g, unlike the identifier.
        /// </summary>
        public const string GeneratedName = "generatedName";
        public const string Guid = nameof(Guid);
        /// <summary>
        /// Both header/footer names contain a slash and a dollar sign, so neither can come from
        /// nameof; they differ only in the final digit.
        /// </summary>
        public const string HeaderFooter1 = "Header/Footer $1";
        public const string HeaderFooter2 = "Header/Footer $2";
        public const string HeaderFooterAttrib = "hf";
        public const string Heavy = nameof(Heavy);
        public const string Hypertext = nameof(Hypertext);
        public const string ID = nameof(ID);
        public const string ImportObjectStore = nameof(ImportObjectStore);
        public const string InCondition = nameof(InCondition);
        public const string Index = nameof(Index);
        public const string IndxMainRef = nameof(IndxMainRef);
        public const string Italic = nameof(Italic);
        public const string Light = nameof(Light);
        public const string MappingTable = "Mapping Table";
        public const string Marker = nameof(Marker);
        public const string Math = nameof(Math);
        public const string MathFullForm = nameof(MathFullForm);
        public const string RentaZoMifCDATA = nameof(RentaZoMifCDATA);
        public const string RentaZoMifComment = nameof(RentaZoMifComment);
        public const string RentaZoMifText = nameof(RentaZoMifText);
        public const string MIFFile = nameof(MIFFile);
        public const string MIFEncoding = nameof(MIFEncoding);
        public const string MmqDummyValue = "mmqDummyValue";
        public const string MText = nameof(MText);
        public const string MType = nameof(MType);
        public const string MTypeName = nameof(MTypeName);
        /// <summary>
        /// Lowercase literal: the value is "name", not "Name", and the same holds for Type, Val,
        /// Subscript, Superscript, Underline and NotInterpretedUnderline further down, so
        /// comparisons using the identifier spelling would fail under ordinal string equality.
        /// </summary>
        public const string Name = "name";
        /// <summary>
        /// Entirely lowercase, including the letters that are uppercase in the identifier.
        /// </summary>
        public const string MmqSpecDisplay = "mmqspecdisplay";
        public const string NOT = nameof(NOT);
        public const string Oblique = nameof(Oblique);
        public const string OR = nameof(OR);
        public const string Other = nameof(Other);
        public const string Page = nameof(Page);
        public const string PageType = nameof(PageType);
        public const string Para = nameof(Para);
        public const string ParaLine = nameof(ParaLine);
        public const string Pgf = nameof(Pgf);
        public const string PgfNumberFont = nameof(PgfNumberFont);
        public const string PgfNumFormat = nameof(PgfNumFormat);
        public const string PgfNumString = nameof(PgfNumString);
        public const string PgfRunInDefaultPunct = nameof(PgfRunInDefaultPunct);
        public const string PgfTag = nameof(PgfTag);
        public const string PrefixEnd = nameof(PrefixEnd);
        public const string Regular = nameof(Regular);
        public const string Row = nameof(Row);
        public const string SemiBold = nameof(SemiBold);
        public const string SectionOrigin = nameof(SectionOrigin);
        public const string String = nameof(String);
        public const string SuffixBegin = nameof(SuffixBegin);
        public const string Subscript = "subscript";
        public const string Superscript = "superscript";
        public const string Tbl = nameof(Tbl);
        public const string TblID = nameof(TblID);
        public const string TblTag = nameof(TblTag);
        public const string TextFlow = nameof(TextFlow);
        public const string TextInset = nameof(TextInset);
        public const string TextInsetEnd = nameof(TextInsetEnd);
        public const string TextLine = nameof(TextLine);
        public const string TextRect = nameof(TextRect);
        public const string TextRectID = nameof(TextRectID);
        public const string Type = "type";
        public const string Unconditional = nameof(Unconditional);
        public const string Underline = "underline";
        /// <summary>
        /// The value is the identifier lowercased with no separators, while the attribute name
        /// MmqSerializationNotInterpretedUnderline keeps mixed case.
        /// </summary>
        public const string NotInterpretedUnderline = "notinterpretedunderline";
        public const string Unique = nameof(Unique);
        public const string Val = "val";
        public const string Variable = nameof(Variable);
        public const string VariableDef = nameof(VariableDef);
        public const string VariableFormat = nameof(VariableFormat);
        public const string VariableName = nameof(VariableName);
        public const string XRef = nameof(XRef);
        public const string XRefDef = nameof(XRefDef);
        public const string XRefEnd = nameof(XRefEnd);
        public const string XRefFormat = nameof(XRefFormat);
        public const string XRefName = nameof(XRefName);
        public const string XRefSrcText = nameof(XRefSrcText);
        public const string Yes = nameof(Yes);

        /// <summary>
        /// Named special characters; each value is its identifier through nameof, e.g. EmDash is
        /// the text "EmDash", not the dash character itself.
        /// </summary>
        public const string Tab = nameof(Tab);
        public const string HardSpace = nameof(HardSpace);
        public const string SoftHyphen = nameof(SoftHyphen);
        public const string HardHyphen = nameof(HardHyphen);
        public const string DiscHyphen = nameof(DiscHyphen);
        public const string NoHyphen = nameof(NoHyphen);
        public const string Cent = nameof(Cent);
        public const string Pound = nameof(Pound);
        public const string Yen = nameof(Yen);
        public const string EnDash = nameof(EnDash);
        public const string EmDash = nameof(EmDash);
        public const string Dagger = nameof(Dagger);
        public const string DoubleDagger = nameof(DoubleDagger);
        public const string Bullet = nameof(Bullet);
        public const string HardReturn = nameof(HardReturn);
        public const string NumberSpace = nameof(NumberSpace);
        public const string ThinSpace = nameof(ThinSpace);
        public const string EnSpace = nameof(EnSpace);
        public const string EmSpace = nameof(EmSpace);

        /// <summary>
        /// Marker values mix the prefixes mmq and mmQ, and the import-object value reads
        /// mmQReplaceImportObject while its name says Replaced; default string comparison is
        /// case-sensitive, so code matching these must go through the constants.
        /// </summary>
        public const string MmQReplacedConditionalContent = "mmqReplacedConditionalContent";
        public const string MmQReplacedElementDef = "mmqReplacedElementDef";
        public const string MmQReplacedImportObject = "mmQReplaceImportObject";
        public const string MmQReplacedMathElement = "mmQReplacedMathElement";
        public const string MmqReplacedPara = "mmqReplacedPara";
        public const string MmqReplacedVariableFormat = "mmqReplacedVariableFormat";
        public const string MmqReplacedXRefFormat = "mmqReplacedXRefFormat";
        public const string MmqReplacedPgf = "mmqReplacedPgf";
        public const string MmqReplacedTextLine = "mmqReplacedTextLine";

        /// <summary>
        /// Readable labels, lowercase with spaces, so none can be produced by nameof.
        /// </summary>
        public const string DisplayedNameCrossReference = "cross reference";
        public const string DisplayedNameVariable = "variable";
        public const string DisplayedNameParagraphFormat = "paragraph format";
        public const string DisplayedNameElementDef = "structured element";
        public const string DisplayedNameElementPrefix = "element prefix";
        public const string DisplayedNameElementSuffix = "element suffix";
        public const string DisplayedNameEDComment = "element comment";
        public const string DisplayedNameEDPgfFormat = "element paragraph format";

        /// <summary>
        /// A static, non-readonly List, so one instance is shared by every caller, and both Add on
        /// the list and reassignment of the field affect all later readers; its entries are
        /// "ImportObject" and "MathML", with that exact casing.
        /// </summary>
        public static List<string> TagsWithBinaryContent = new List<string>()
        {
            "ImportObject", "MathML"
        };
        /// <summary>
        /// Short literals whose values share little text with their identifiers, e.g.
        /// InlineTagElementBegin is "s-beg" and InlineTagHyphen is "hy"; InlineTagMqch contains a
        /// colon, which XML treats as a namespace-prefix separator in element and attribute names.
        /// </summary>
        public const string InlineTagAttribId = "id";
        public const string InlineTagBuildingBlock = "bb";
        public const string InlineTagConditional = "cond";
        public const string InlineTagConditionalEntity = "cent";
        public const string InlineTagElementBegin = "s-beg";
        public const string InlineTagElementDefBuildingBlock = "ebb";
        public const string InlineTagElementEnd = "s-end";
        public const string InlineTagFNote = "fnote";
        public const string InlineTagFrame = "frm";
        public const string InlineTagFont = "font";
        public const string InlineTagGuidAttrib = "guid";
        public const string InlineTagHardReturn = "hr";
        public const string InlineTagHyphen = "hy";
        public const string InlineTagMarker = "m";
        public const string InlineTagMqch = "mq:ch";
        public const string InlineTagNum = "num";
        public const string InlineTagPrefixEnd = "pr-end";
        public const string InlineTagSeriesLabel = "sl";
        public const string InlineTagSuffixBegin = "sf-beg";
        public const string InlineTagTable = "tbl";
        public const string InlineTagTextInset = "txi";
        public const string InlineTagTextInsetEnd = "txie";
        public const string InlineTagUnConditional = "ucond";
        public const string InlineTagVariable = "v";
        public const string InlineTagXRef = "xref";
        /// <summary>
        /// Matches an opening &lt;, any number of spaces, a literal $, one or more characters other
        /// than $, &lt; and &gt;, then a backslash followed by &gt;; for example "&lt; $abc\&gt;"
        /// matches with the run "abc", while "&lt;abc\&gt;" fails for lack of the $.
        /// </summary>
        public const string BuildingBlockRegexp = @"< *\$[^\$\<\>]+\\>";
        /// <summary>
        /// Same shape without the spaces and the $: a &lt;, one or more characters other than $,
        /// &lt; and &gt;, then backslash and &gt;. "&lt;Emphasis\&gt;" matches, but "&lt;$abc\&gt;"
        /// and "&lt; $abc\&gt;" do not, because $ is excluded from the run, so no building-block
        /// text matches this pattern.
        /// </summary>
        public const string FontRegexp = @"<[^\$\<\>]+\\>";
    }
}
