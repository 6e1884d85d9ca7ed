/*
 * Builds a protobuf-net runtime model for converter configurations and several smaller data
 * classes without putting attributes on those classes. Each private extension method registers one
 * type on a RuntimeTypeModel and binds that type's members, by name, to fixed protobuf field
 * numbers. The converter configurations hang off DocumentConverterConfigurationBase, whose
 * registration also maps numbers 5 to 9 to five concrete configuration types, so a payload written
 * through the base records which concrete type it holds. Of the seven standalone data types, all
 * except MTSettingsData serialize their Timestamp auto-property through its backing field. The
 * numbers are the wire tags, so data written with one mapping can only be read back correctly if
 * every member keeps its number.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using RentaZo.DocConverters.DOCX;
using RentaZo.DocConverters.MSWord;
using RentaZo.DocConverters.XLIFF;
using RentaZo.DocConverters.XML;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.TranslationEnvironment.LQA;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.NonTranslation;
using RentaZo.TranslationEnvironment.WebSearch;
using ProtoBuf.Meta;

namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
        #region Regiter Classes in ProtoBufExtesions static class
        /// <summary>
        /// Makes the type known to the model without binding any members, because it has no
        /// AddField calls. That is enough for AddSubType(5, ...) in the base registration to refer
        /// to it.
        /// </summary>
        private static void RegisterParagraphBasedConverterConfigBase(this RuntimeTypeModel model)
		{
			model.Add(typeof(ParagraphBasedConverterConfigBase), allowInherit: false);
		}
		/// <summary>
		/// Binds 22 members, tags 1 to 22. Like every method here, it is private to
		/// ProtoBufExtensions, so only code inside that static class can call it.
		/// </summary>
		private static void RegisterDOCXConverterConfiguration(this RuntimeTypeModel model)
		{
			// Each line calls Add for the same type again and chains one AddField. The number is
			// the protobuf tag, and the string must equal the member name exactly. Renaming a
			// member in the class breaks its line here. Reordering these lines does not change the
			// wire layout, because the tags are explicit.
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(1, "importType");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(2, "lineBreakHandling");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(3, "tabHandling");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(4, "importHiddenText");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(5, "importComments");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(6, "commentImportType");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(7, "commentCategory");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(8, "importTOC");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(9, "importIndex");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(10, "importIndexEntries");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(11, "importAltTexts");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(12, "maintainLocalFormatting");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(13, "ignoreFontHints");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(14, "ignoreLocalFormattingInChain");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(15, "updateFields");
			// Tags belong to a single type. The same member name, excludedStyles, is tag 16 here
			// but tag 13 in MSWordConverterConfiguration, and the two do not interfere.
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(16, "excludedStyles");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(17, "noCommentRefTagIDs");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(18, "compatibilityHandling");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(19, "trackChangesImportType");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(20, "trackChangesExportType");
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(21, "numberingFormatImportType");
			// Tag 22 is the highest in use for this type, so a new member should take 23 or above.
			// If a number is reused, older payloads decode their value for that number into the
			// new member.
			model.Add(typeof(DOCXConverterConfiguration), allowInherit: false).AddField(22, "xmlconfig");
		}
		/// <summary>
		/// Binds 35 members to tags 1 to 35 with no gaps. The next free tag for this type is 36.
		/// </summary>
		private static void RegisterXmlFilterConfiguration_v2(this RuntimeTypeModel model)
		{
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(1, "name");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(2, "sampleFiles");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(3, "sampleDTDPath");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(4, "sampleXSDPath");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(5, "xmlType");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(6, "xsltTransform");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(7, "xsltTransformPath");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(8, "xsltTransformSubdirNr");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(9, "finalTransformationLocation");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(10, "logWarnings");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(11, "importComments");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(12, "commentHandling");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(13, "detectEncoding");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(14, "inputEncodingKey");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(15, "outputEncodingKey");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(16, "writeBom");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(17, "normalizeWhiteSpace");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(18, "treatNewLineAsSegmentBreak");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(19, "importPIsAsInlineTags");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(20, "changeLangAtExport");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(21, "observeSpaceAttribute");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(22, "restoreCustomEntities");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(23, "saveNumericalCharacterReferencesAsEntities");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(24, "dtdNameOrNsUri");
            // This line is indented differently from its neighbours, but it registers the same
            // way: rootTagName is tag 25, between dtdNameOrNsUri at 24 and handledTags at 26.
            model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(25, "rootTagName");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(26, "handledTags");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(27, "supportedEntityGroupes");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(28, "handledEntities");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(29, "dirty");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(30, "iec");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(31, "hasProcessingInstructionAttributes");
			// This member name starts with a capital letter, unlike those around it. The string
			// has to match the member's casing exactly for the lookup to find it.
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(32, "EmptyOpenTags");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(33, "previewWpm");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(34, "previewCps");
			model.Add(typeof(XmlFilterConfiguration_v2), allowInherit: false).AddField(35, "previewLineLengthLimit");
		}
		/// <summary>
		/// Binds 20 members to tags 1 to 20. The tag 2 member gets its own layout from whatever
		/// registration covers its type, not from this method.
		/// </summary>
		private static void RegisterMSWordConverterConfiguration(this RuntimeTypeModel model)
		{
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(1, "importType");
            model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(2, "docxconfiguration");
            model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(3, "documentOriginIsNonBilingualDoc");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(4, "bilingualRtf");
            model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(5, "showDOMAfterImport");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(6, "showDOMAfterBeautify");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(7, "showFootNotes");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(8, "removeUnusedKWs");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(9, "unifyGroups");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(10, "meltGroups");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(11, "showAnnotations");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(12, "showIndexEntries");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(13, "excludedStyles");
			// saveRtfWithWord (tag 14) and useAsposeForConversions (tag 18) are separate tags.
			// Each one is stored on its own and round-trips independently of the other.
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(14, "saveRtfWithWord");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(15, "importMatchRateFromBilingual");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(16, "doNotImportUnsegmentedContent");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(17, "importForUpdate");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(18, "useAsposeForConversions");
			model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(19, "importHiddenText");
            // Tag 20 is the highest in use here, so the next new member for this type would take
            // 21.
            model.Add(typeof(MSWordConverterConfiguration), allowInherit: false).AddField(20, "docxCapabilityReachedThroughCompatibilityPack");
		}
		/// <summary>
		/// This is the largest registration in the document: 59 members on tags 1 to 59 with no
		/// gaps. Because these numbers cannot move once data exists, new settings belong at the end
		/// rather than next to related ones.
		/// </summary>
		private static void RegisterXLIFFConverterConfiguration(this RuntimeTypeModel model)
		{
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(1, "langio");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(2, "completeLanguageSpecification");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(3, "prefixInlineTags");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(4, "nativeio");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(5, "segmentationo");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(6, "zipped");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(7, "normalizeWSes");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(8, "preserveUninterpretedMrkTags");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(9, "dropNonEmptyTagsFromSegWithNotCorrectTagsAtExport");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(10, "breakSegmentAfterNL");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(11, "xmlconfig");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(12, "originalFileNameInArchive");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(13, "oeName");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(14, "outputEncodingKey");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(15, "contexto");
			// Tags 16 to 23 cover eight state-mapping members. Each is its own field, so adding a
			// mapping for another direction or system needs a new tag after 59, not one squeezed
			// in between.
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(16, "xliffRentaZoStateMapping");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(17, "rentaZoXliffStateMapping");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(18, "xliffRentaZoWorldServerStateMapping");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(19, "rentaZoXliffWorldServerStateMapping");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(20, "xliffRentaZoWorldServerStateMapping2");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(21, "rentaZoXliffWorldServerStateMapping2");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(22, "xliffMemoQSDLStateMapping");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(23, "rentaZoXliffSDLStateMapping");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(24, "mapStatesAtImport");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(25, "mapStatesAtExport");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(26, "mapStatesAtExportWorldServer");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(27, "considerMetadataChangesForWorldServer");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(28, "mapStatesAtExportSDL");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(29, "fillStateAtExport");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(30, "fillStateQualifierAtExport");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(31, "importAltTransAsComment");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(32, "importContextIdAsComment");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(33, "exportComments");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(34, "importNotesAsComment");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(35, "keepOriginalNotes");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(36, "overrideMatchrateHuman");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(37, "overrideMatchrateHumanValue");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(38, "overrideTranslationStateHuman");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(39, "overrideTranslationStateHumanValue");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(40, "overrideMatchrateMachine");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(41, "overrideMatchrateMachineValue");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(42, "overrideTranslationStateMachine");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(43, "overrideTranslationStateMachineValue");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(44, "addCommentForRejectedSegments");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(45, "commentForRejectedSegments");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(46, "importNoTranslateTransunits");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(47, "importMatchRate");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(48, "matchRateAttibute");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(49, "importEmptySource");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(50, "importOnlyWsSource");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(51, "importWS");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(52, "segmentationModeWhenNoSegSource");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(53, "iceMatchOption");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(54, "iceMatchLocked");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(55, "hundredProcMatchOption");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(56, "hundredProcMatchLocked");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(57, "exportLockedUnlockedStatus");
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(58, "exportMatchRateOfInsertedMatches");
			// Tag 59 is the highest in use for this type, so the next new member takes 60.
			model.Add(typeof(XLIFFConverterConfiguration), allowInherit: false).AddField(59, "isWorldServerFilterConfig");
		}
		/// <summary>
		/// Fields 1 to 4 and subtypes 5 to 9 share one tag space on the base type, so no number may
		/// appear twice among them.
		/// </summary>
		private static void RegisterDocumentConverterConfigurationBase(this RuntimeTypeModel model)
		{
			model.Add(typeof(DocumentConverterConfigurationBase), allowInherit: false).AddField(1, "supportsXmlCommands");
			model.Add(typeof(DocumentConverterConfigurationBase), allowInherit: false).AddField(2, "supportsBasicFormatings");
			model.Add(typeof(DocumentConverterConfigurationBase), allowInherit: false).AddField(3, "supportsSuperSubScript");
			// Timestamp is an auto-property, so the name registered is its backing field's.
			// Renaming the property changes that name, and this string must then change too.
			model.Add(typeof(DocumentConverterConfigurationBase), allowInherit: false).AddField(4, "<Timestamp>k__BackingField");
			// Example: serializing a DOCXConverterConfiguration through a base reference writes
			// tag 6 holding that type's fields 1 to 22, alongside the base fields on tags 1 to 4.
			// A fifth base field must therefore take 10 or above. Changing the number for an
			// existing subtype makes old payloads resolve to a different subtype, or to none.
			model.Add(typeof(DocumentConverterConfigurationBase), allowInherit: false)
			.AddSubType(5, typeof(ParagraphBasedConverterConfigBase))
			.AddSubType(6, typeof(DOCXConverterConfiguration))
			.AddSubType(7, typeof(XmlFilterConfiguration_v2))
			.AddSubType(8, typeof(MSWordConverterConfiguration))
			.AddSubType(9, typeof(XLIFFConverterConfiguration));
		}
		/// <summary>
		/// Binds four members. The Timestamp backing field comes first, at tag 1, followed by the
		/// three lists on tags 2 to 4.
		/// </summary>
		private static void RegisterFontSubstitutionData(this RuntimeTypeModel model)
		{
			model.Add(typeof(FontSubstitutionData), allowInherit: false).AddField(1, "<Timestamp>k__BackingField");
			model.Add(typeof(FontSubstitutionData), allowInherit: false).AddField(2, "fontNameList");
			model.Add(typeof(FontSubstitutionData), allowInherit: false).AddField(3, "exceptionList");
			model.Add(typeof(FontSubstitutionData), allowInherit: false).AddField(4, "scriptsToSubstitutionFontNameList");
		}
		/// <summary>
		/// This is the smallest registration: the Timestamp backing field at tag 1 and providers at
		/// tag 2.
		/// </summary>
		private static void RegisterWebSearchData(this RuntimeTypeModel model)
		{
			model.Add(typeof(WebSearchData), allowInherit: false).AddField(1, "<Timestamp>k__BackingField");
			model.Add(typeof(WebSearchData), allowInherit: false).AddField(2, "providers");
		}
		/// <summary>
		/// Uses the same three-tag layout as AutoCorrectData: dataIsOnServerSide 1, changeSet 2,
		/// Timestamp backing field 3. The types are distinct, so the matching numbers do not clash.
		/// </summary>
		private static void RegisterNonTranslatableData(this RuntimeTypeModel model)
		{
			model.Add(typeof(NonTranslatableData), allowInherit: false).AddField(1, "dataIsOnServerSide");
			model.Add(typeof(NonTranslatableData), allowInherit: false).AddField(2, "changeSet");
			model.Add(typeof(NonTranslatableData), allowInherit: false).AddField(3, "<Timestamp>k__BackingField");
		}
		/// <summary>
		/// Binds 20 members, tags 1 to 20. This is the only standalone type whose timestamp is a
		/// plain field and not an auto-property backing field.
		/// </summary>
		private static void RegisterMTSettingsData(this RuntimeTypeModel model)
		{
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(1, "mtSettings");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(2, "disabledMTSettings");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(3, "preTranslationPluginId");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(4, "preTranslationPluginName");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(5, "preTranslationPluginIds");
			// lookupMode at tag 6 sits between the pre-translation plugin members (3 to 5) and the
			// match-patch members (7 and 8). Only the number matters, not the grouping.
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(6, "lookupMode");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(7, "matchPatchPluginId");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(8, "matchPatchPluginName");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(9, "adaptiveMTPluginId");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(10, "adaptiveMTPluginName");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(11, "aiqeProvider");
			// aiqeProviderKey at tag 12 is serialized like any other member, so its value appears
			// in every payload produced from this model.
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(12, "aiqeProviderKey");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(13, "aiqeProviderURL");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(14, "aiqeProviderSettings");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(15, "adaptiveMTPermission");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(16, "adaptiveMTGroups");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(17, "checkAdaptiveGroups");
			// The names at tags 18 and 19 begin with a capital letter, and the lookup uses them
			// exactly as written here.
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(18, "FuzzyForwardMTPluginId");
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(19, "FuzzyForwardMTPluginName");
			// This is the lower-case field timestamp, not a Timestamp backing field. Renaming it,
			// or turning it into an auto-property, requires changing this string.
			model.Add(typeof(MTSettingsData), allowInherit: false).AddField(20, "timestamp");
		}
		/// <summary>
		/// Binds 11 members. The Timestamp backing field is at tag 1, and the capitalized members
		/// Version through QALQAMapping are at 2 to 11.
		/// </summary>
		private static void RegisterXMLSerializedLQAModel(this RuntimeTypeModel model)
		{
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(1, "<Timestamp>k__BackingField");
			// Version is a member at tag 2 and sits beside the Timestamp tag. Neither affects how
			// the model reads other tags.
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(2, "Version");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(3, "Name");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(4, "RevisionID");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(5, "UseSeverityLevels");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(6, "UsePenaltyPoints");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(7, "RequiresReviewerCommenting");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(8, "SeverityLevelNames");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(9, "ModelEntries");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(10, "PassFailCriterion");
			model.Add(typeof(XMLSerializedLQAModel), allowInherit: false).AddField(11, "QALQAMapping");
		}
		/// <summary>
		/// Binds six members. Here the Timestamp backing field is last, at tag 6, whereas most of
		/// the other types put it at tag 1.
		/// </summary>
		private static void RegisterVeldeViklationData(this RuntimeTypeModel model)
		{
			model.Add(typeof(VeldeViklationData), allowInherit: false).AddField(1, "veldeViklateList");
			model.Add(typeof(VeldeViklationData), allowInherit: false).AddField(2, "translationDest");
			model.Add(typeof(VeldeViklationData), allowInherit: false).AddField(3, "translationSource");
			model.Add(typeof(VeldeViklationData), allowInherit: false).AddField(4, "metricsConverterList");
			model.Add(typeof(VeldeViklationData), allowInherit: false).AddField(5, "translationRegexExtensionNames");
			// The position of the Timestamp tag differs from type to type: 1, 3, 4 or 6. Code
			// relying on it must look the number up per type, not assume a shared position.
			model.Add(typeof(VeldeViklationData), allowInherit: false).AddField(6, "<Timestamp>k__BackingField");
		}
        /// <summary>
        /// Same member names and tags as NonTranslatableData. A change to one of the two types does
        /// not carry over to the other automatically.
        /// </summary>
        private static void RegisterAutoCorrectData(this RuntimeTypeModel model)
        {
            model.Add(typeof(AutoCorrectData), allowInherit: false).AddField(1, "dataIsOnServerSide");
            model.Add(typeof(AutoCorrectData), allowInherit: false).AddField(2, "changeSet");
            // Tag 3 is the last one in use for this type, so a new member takes 4 or above.
            model.Add(typeof(AutoCorrectData), allowInherit: false).AddField(3, "<Timestamp>k__BackingField");
        }
        #endregion Regiter Classes in ProtoBufExtesions static class
	}
}
