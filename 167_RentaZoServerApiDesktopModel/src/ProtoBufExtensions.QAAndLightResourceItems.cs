/*
 * Teaches a protobuf-net RuntimeTypeModel how to serialize QA settings, segmentation rules,
 * export-path rules, light-resource items (stopwords, non-translatables, auto-correct, ignore
 * lists), keyboard shortcuts, font substitution, web search providers, MT and QA-model settings,
 * and XML/XLIFF converter data, by stating which members go on the wire and under which field
 * number. Every method follows one pattern: it calls model.Add(type, false) and chains
 * AddField(number, memberName) or AddSubType(number, type), so each contract comes only from these
 * calls and not from attributes on the types. For a type the model already knows, Add returns the
 * existing MetaType, so one type's fields build up across many statements. The methods share no
 * state but the model passed in. They are private extension methods, so only code in the
 * ProtoBufExtensions partial class can call them, and they must run before these types are
 * serialized through that model.
 */
#pragma warning disable
namespace RentaZo.Server.Api.Desktop.Model
{
    using global::RentaZo.Common;
    using global::RentaZo.CoreStructures;
    using global::RentaZo.DocConverterFramework.Sdk.FontSubstitution;
    using global::RentaZo.DocConverters.XLIFF;
    using global::RentaZo.DocConverters.XML;
    using global::RentaZo.Project.ExportPath;
    using global::RentaZo.QA;
    using global::RentaZo.TranslationEnvironment;
    using global::RentaZo.TranslationEnvironment.AutoCorrect;
    using global::RentaZo.TranslationEnvironment.NonTranslation;
    using global::RentaZo.TranslationEnvironment.SegmentationRules;
    using global::RentaZo.TranslationEnvironment.WebSearch;
    using global::RentaZo.Translation;
    using global::RentaZo.Common.LightResources.Stopwords;
    using global::RentaZo.Common.LightResources.KeyboardShortcuts;

    public static partial class ProtoBufExtensions
    {
        /// <summary>
        /// Maps 81 members of QAConfigurations to field numbers 1 through 81, each number used once
        /// and in order. The number is the member's identity on the wire, not its name, so data
        /// written earlier reads back correctly only while each number keeps pointing at the same
        /// member. New members should take the next free number, 82 onwards, and no number should
        /// be reused for a different member.
        /// </summary>
        private static void RegisterQAConfigurations(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Passing false skips protobuf-net's default behaviour, so no contract attributes are
            // read and no members are inferred; only the names listed here are serialized.
            // AddField finds the member by name, so private fields such as severityConfig work.
            // Renaming a field in QAConfigurations needs the same rename here, or registration
            // throws when this runs because the name no longer resolves to a member.
            model.Add(typeof(QAConfigurations), false)
                .AddField(1, "severityConfig");

            model.Add(typeof(QAConfigurations), false)
                .AddField(2, "checkForConsistentTerminology");

            model.Add(typeof(QAConfigurations), false)
                .AddField(3, "checkForConsistentTerminologyDirection");

            model.Add(typeof(QAConfigurations), false)
                .AddField(4, "checkForForbiddenTerms");

            model.Add(typeof(QAConfigurations), false)
                .AddField(5, "checkForForbiddenTermsWithoutSource");

            model.Add(typeof(QAConfigurations), false)
                .AddField(6, "checkForForbiddenTermsInSource");

            model.Add(typeof(QAConfigurations), false)
                .AddField(7, "checkForConsistentNonTrans");

            model.Add(typeof(QAConfigurations), false)
                .AddField(8, "checkForConsistentNonTransDirection");

            model.Add(typeof(QAConfigurations), false)
                .AddField(9, "useExactMatchingNonTrans");

            model.Add(typeof(QAConfigurations), false)
                .AddField(10, "checkConsecutiveWhitespaces");

            model.Add(typeof(QAConfigurations), false)
                .AddField(11, "checkWhitespaceAtEnd");

            model.Add(typeof(QAConfigurations), false)
                .AddField(12, "checkInitialCapitalization");

            model.Add(typeof(QAConfigurations), false)
                .AddField(13, "considerTagsAsWhiteSpace");

            model.Add(typeof(QAConfigurations), false)
                .AddField(14, "tagsWhiteSpace");

            model.Add(typeof(QAConfigurations), false)
                .AddField(15, "checkSpacesAroundTags");

            // From field 16 on, every tag takes two bytes instead of one. For a varint-typed
            // member at field 16 the tag is (16 << 3) | 0 = 128, written as 0x80 0x01, while field
            // 15 gives 120, which fits in a single byte.
            model.Add(typeof(QAConfigurations), false)
                .AddField(16, "checkSpaceOpenCloseTagIntelligently");

            model.Add(typeof(QAConfigurations), false)
                .AddField(17, "punctuationOverrides");

            model.Add(typeof(QAConfigurations), false)
                .AddField(18, "checkForSpacesAroundSymbol");

            model.Add(typeof(QAConfigurations), false)
                .AddField(19, "MeasurementList");

            model.Add(typeof(QAConfigurations), false)
                .AddField(20, "checkForNumberFormats");

            model.Add(typeof(QAConfigurations), false)
                .AddField(21, "checkForMismatchedNumbers");

            model.Add(typeof(QAConfigurations), false)
                .AddField(22, "strictNumbers");

            model.Add(typeof(QAConfigurations), false)
                .AddField(23, "checkEntities");

            model.Add(typeof(QAConfigurations), false)
                .AddField(24, "checkMeasurements");

            model.Add(typeof(QAConfigurations), false)
                .AddField(25, "strictNumbersSource");

            model.Add(typeof(QAConfigurations), false)
                .AddField(26, "strictNumbersTarget");

            model.Add(typeof(QAConfigurations), false)
                .AddField(27, "numberFormatOverrides");

            model.Add(typeof(QAConfigurations), false)
                .AddField(28, "checkConsecutivePunctuation");

            model.Add(typeof(QAConfigurations), false)
                .AddField(29, "checkConsecutivePunctuationIgnoreEllipsis");

            model.Add(typeof(QAConfigurations), false)
                .AddField(30, "checkConsecutivePunctuationIgnoreMultiplePeriods");

            model.Add(typeof(QAConfigurations), false)
                .AddField(31, "checkConsecutivePunctuationIgnorePeriodNum");

            model.Add(typeof(QAConfigurations), false)
                .AddField(32, "checkEmptyTargetSegments");

            model.Add(typeof(QAConfigurations), false)
                .AddField(33, "checkTargetSegmentEqualSource");

            model.Add(typeof(QAConfigurations), false)
                .AddField(34, "checkBoldItalicUnderline");

            model.Add(typeof(QAConfigurations), false)
                .AddField(35, "checkVeldeViklatables");

            model.Add(typeof(QAConfigurations), false)
                .AddField(36, "checkForbiddenCharacters");

            model.Add(typeof(QAConfigurations), false)
                .AddField(37, "forbiddenCharacters");

            model.Add(typeof(QAConfigurations), false)
                .AddField(38, "checkNumberOfCapitalizedWords");

            model.Add(typeof(QAConfigurations), false)
                .AddField(39, "checkEndingPunctuation");

            model.Add(typeof(QAConfigurations), false)
                .AddField(40, "checkForLangSpecificPunctuation");

            model.Add(typeof(QAConfigurations), false)
                .AddField(41, "checkIdenticalWordsCapitalization");

            model.Add(typeof(QAConfigurations), false)
                .AddField(42, "minConsecutiveIdenticalWordsCapitalization");

            model.Add(typeof(QAConfigurations), false)
                .AddField(43, "checkTargetSegmentLengthProportional");

            model.Add(typeof(QAConfigurations), false)
                .AddField(44, "checkTargetSegmentLengthAbsolute");

            model.Add(typeof(QAConfigurations), false)
                .AddField(45, "targetSegmentLengthExpectedWords");

            model.Add(typeof(QAConfigurations), false)
                .AddField(46, "targetSegmentLengthExpectedChars");

            model.Add(typeof(QAConfigurations), false)
                .AddField(47, "targetSegmentLengthMinimumWords");

            model.Add(typeof(QAConfigurations), false)
                .AddField(48, "targetSegmentLengthMaximumWords");

            model.Add(typeof(QAConfigurations), false)
                .AddField(49, "targetSegmentLengthMinimumCharacters");

            model.Add(typeof(QAConfigurations), false)
                .AddField(50, "targetSegmentLengthMaximumCharacters");

            model.Add(typeof(QAConfigurations), false)
                .AddField(51, "targetSegmentLengthCheckMode");

            model.Add(typeof(QAConfigurations), false)
                .AddField(52, "checkTargetSegmentLengthAbsUser");

            model.Add(typeof(QAConfigurations), false)
                .AddField(53, "fullWidthAsTwo");

            model.Add(typeof(QAConfigurations), false)
                .AddField(54, "targetSegmentLengthMaxCharsAbsUser");

            model.Add(typeof(QAConfigurations), false)
                .AddField(55, "checkForConsistentTranslation");

            model.Add(typeof(QAConfigurations), false)
                .AddField(56, "checkForConsistentTranslationWithFormatting");

            model.Add(typeof(QAConfigurations), false)
                .AddField(57, "checkForConsistentTranslationCaseSensitive");

            model.Add(typeof(QAConfigurations), false)
                .AddField(58, "checkForConsistentTranslationDirection");

            model.Add(typeof(QAConfigurations), false)
                .AddField(59, "checkDuplicateWords");

            model.Add(typeof(QAConfigurations), false)
                .AddField(60, "checkForQAB");

            model.Add(typeof(QAConfigurations), false)
                .AddField(61, "checkForBestMatch");

            model.Add(typeof(QAConfigurations), false)
                .AddField(62, "checkForMultipleMatches");

            model.Add(typeof(QAConfigurations), false)
                .AddField(63, "checkForMostRecentMatch");

            // These six members are mapped by their names as they stand, at numbers 64 to 69. Like
            // every entry here, they must keep these numbers for stored settings to load into the
            // same members.
            model.Add(typeof(QAConfigurations), false)
                .AddField(64, "xml02002");

            model.Add(typeof(QAConfigurations), false)
                .AddField(65, "xml02003");

            model.Add(typeof(QAConfigurations), false)
                .AddField(66, "xml02005");

            model.Add(typeof(QAConfigurations), false)
                .AddField(67, "xml02006");

            model.Add(typeof(QAConfigurations), false)
                .AddField(68, "xml02011");

            model.Add(typeof(QAConfigurations), false)
                .AddField(69, "xml02012");

            model.Add(typeof(QAConfigurations), false)
                .AddField(70, "checkSpelling");

            model.Add(typeof(QAConfigurations), false)
                .AddField(71, "spellingSkipSuggestions");

            model.Add(typeof(QAConfigurations), false)
                .AddField(72, "checkGrammar");

            model.Add(typeof(QAConfigurations), false)
                .AddField(73, "spellingIgnoreNonTranslatables");

            model.Add(typeof(QAConfigurations), false)
                .AddField(74, "pixelLengthChecker_WarningsCannotBeIgnored_Enabled");

            model.Add(typeof(QAConfigurations), false)
                .AddField(75, "pixelLengthChecker_GenSizeInfoNotFoundWarning_Enabled");

            model.Add(typeof(QAConfigurations), false)
                .AddField(76, "pixelLengthChecker_GenFailToMeasureWarning_Enabled");

            model.Add(typeof(QAConfigurations), false)
                .AddField(77, "pixelLengthChecker_Rules");

            model.Add(typeof(QAConfigurations), false)
                .AddField(78, "useRegexBasedCheck");

            model.Add(typeof(QAConfigurations), false)
                .AddField(79, "regexMatchRules");

            model.Add(typeof(QAConfigurations), false)
                .AddField(80, "checkInsertionAndDeletionConsistency");

            // The name refers to the hidden field behind an auto-implemented Timestamp property,
            // so the value is written and read through that field directly. If Timestamp is
            // rewritten with an explicit backing field, the field's name changes and this string
            // must change with it.
            model.Add(typeof(QAConfigurations), false)
                .AddField(81, "<Timestamp>k__BackingField");
        }

        /// <summary>
        /// Registers five members of SegmentationRulesData. Numbering starts again at 1 because
        /// field numbers only need to be unique within one type, and the Timestamp field sits last
        /// here at 5, just as it sits at 81 in QAConfigurations.
        /// </summary>
        private static void RegisterSegmentationRulesData(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(SegmentationRulesData), false)
                .AddField(1, "sentenceMatchPatterns");

            model.Add(typeof(SegmentationRulesData), false)
                .AddField(2, "segmentationRegexExtensionNames");

            model.Add(typeof(SegmentationRulesData), false)
                .AddField(3, "CaseSensitiveAbbr");

            model.Add(typeof(SegmentationRulesData), false)
                .AddField(4, "SampleText");

            model.Add(typeof(SegmentationRulesData), false)
                .AddField(5, "<Timestamp>k__BackingField");
        }

        /// <summary>
        /// ExportPathRule carries only its rule and its Timestamp, numbered 1 and 2.
        /// </summary>
        private static void RegisterExportPathRule(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ExportPathRule), false)
                .AddField(1, "rule");

            model.Add(typeof(ExportPathRule), false)
                .AddField(2, "<Timestamp>k__BackingField");
        }

        /// <summary>
        /// Registers three members of IgnoreListData, numbered 1 to 3, with Timestamp again taking
        /// the last number.
        /// </summary>
        private static void RegisterIgnoreListData(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(IgnoreListData), false)
                .AddField(1, "dataIsOnServerSide");

            model.Add(typeof(IgnoreListData), false)
                .AddField(2, "changeSet");

            model.Add(typeof(IgnoreListData), false)
                .AddField(3, "<Timestamp>k__BackingField");
        }

        /// <summary>
        /// Registers the closed generic IncrementalChangeData&lt;StopwordsDataItem&gt;. Each closed
        /// generic is a separate type to the model, so the same three-field layout (deleteItems 1,
        /// newItems 2, Timestamp 3) is repeated below for NonTranslatableDataItem,
        /// AutoCorrectDataItem and IgnoreListDataItem. Another item type would need its own copy
        /// with the same numbers.
        /// </summary>
        private static void Register_RenraTormonResFx_IncrementalChangeData_RegisterStopwordsDataItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.Common.LightResources.Stopwords.StopwordsDataItem>), false)
                .AddField(1, "deleteItems");

            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.Common.LightResources.Stopwords.StopwordsDataItem>), false)
                .AddField(2, "newItems");

            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.Common.LightResources.Stopwords.StopwordsDataItem>), false)
                .AddField(3, "<Timestamp>k__BackingField");
        }

        /// <summary>
        /// Adds the IDataWithTimestamp interface with no fields. This makes the type known to the
        /// model but gives it no serialized members of its own.
        /// </summary>
        private static void RegisterIDataWithTimestamp(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.Common.IDataWithTimestamp), false);
        }

        /// <summary>
        /// Maps the word and three blocks flags of StopwordsDataItem to 1 to 4, then its two
        /// incremental-resource fields to 5 and 6.
        /// </summary>
        private static void RegisterStopwordsDataItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(StopwordsDataItem), false)
                .AddField(1, "word");

            model.Add(typeof(StopwordsDataItem), false)
                .AddField(2, "blocksInside");

            model.Add(typeof(StopwordsDataItem), false)
                .AddField(3, "blocksAsFirst");

            model.Add(typeof(StopwordsDataItem), false)
                .AddField(4, "blocksAsLast");

            // This name points at the field behind an explicitly implemented
            // IIncrementalResourceDataItem.Timestamp property, so the interface's full name is
            // part of the member name. Moving that interface to another namespace, or implementing
            // the property implicitly, changes the name this lookup must use.
            model.Add(typeof(StopwordsDataItem), false)
                .AddField(5, "<RentaZo.Common.ResFx.IIncrementalResourceDataItem.Timestamp>k__BackingField");

            // Deleted follows the same naming as Timestamp above. Together they give each item a
            // Timestamp and a Deleted flag on the wire, and the other data items in this file keep
            // the same pair.
            model.Add(typeof(StopwordsDataItem), false)
                .AddField(6, "<RentaZo.Common.ResFx.IIncrementalResourceDataItem.Deleted>k__BackingField");
        }

        /// <summary>
        /// CommandShortcut carries a commandId and a shortcutKey at 1 and 2.
        /// </summary>
        private static void RegisterCommandShortcut(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CommandShortcut), false)
                .AddField(1, "commandId");

            model.Add(typeof(CommandShortcut), false)
                .AddField(2, "shortcutKey");
        }

        /// <summary>
        /// UnknownShortcutItem maps only its XmlFormat auto-property field. Because it is
        /// registered as a subtype of ShortcutItem under number 5, its own part is nested inside
        /// that field, so its field 1 does not clash with ShortcutItem's field 1.
        /// </summary>
        private static void RegisterUnknownShortcutItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(UnknownShortcutItem), false)
                .AddField(1, "<XmlFormat>k__BackingField");
        }

        /// <summary>
        /// Registers ShortcutItem's own field and its four derived types. With AddSubType, an
        /// instance of a derived class is written as a ShortcutItem message with the derived part
        /// nested under the subtype's number, and when reading, that number decides which class is
        /// created.
        /// </summary>
        private static void RegisterShortcutItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ShortcutItem), false)
                .AddField(1, "shortcutKey");

            // Subtype numbers share the number space of ShortcutItem's own fields, so 2 to 5 avoid
            // shortcutKey's 1. For example, a TagShortcutItem goes out as shortcutKey in field 1
            // with its own part nested in field 4. Reassigning these numbers would make stored
            // items come back as a different class.
            model.Add(typeof(ShortcutItem), false)
                .AddSubType(2, typeof(CommandShortcutItem))
                .AddSubType(3, typeof(SymbolShortcutItem))
                .AddSubType(4, typeof(TagShortcutItem))
                .AddSubType(5, typeof(UnknownShortcutItem));
        }

        /// <summary>
        /// PersistedShortcutItem keeps two auto-property fields, XmlFormat at 1 and ShortcutKey at
        /// 2, and is registered apart from the ShortcutItem hierarchy.
        /// </summary>
        private static void RegisterPersistedShortcutItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(PersistedShortcutItem), false)
                .AddField(1, "<XmlFormat>k__BackingField");

            model.Add(typeof(PersistedShortcutItem), false)
                .AddField(2, "<ShortcutKey>k__BackingField");
        }

        /// <summary>
        /// Adds ShortcutItemComparer with no fields, so the model knows the type but writes nothing
        /// for its members.
        /// </summary>
        private static void RegisterShortcutItemComparer(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ShortcutItemComparer), false);
        }

        /// <summary>
        /// Maps four members of FstExceptions, numbered 1 to 4.
        /// </summary>
        private static void RegisterFstExceptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(FstExceptions), false)
                .AddField(1, "belongsToFamily");

            model.Add(typeof(FstExceptions), false)
                .AddField(2, "TargetLanguageList");

            model.Add(typeof(FstExceptions), false)
                .AddField(3, "SourceFontNames");

            model.Add(typeof(FstExceptions), false)
                .AddField(4, "TargetFontName");
        }

        /// <summary>
        /// Pairs ScriptFamilyNameEnum with SubstitutionFontName at fields 1 and 2.
        /// </summary>
        private static void RegisterScriptToSubstitutionFont(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ScriptToSubstitutionFont), false)
                .AddField(1, "ScriptFamilyNameEnum");

            model.Add(typeof(ScriptToSubstitutionFont), false)
                .AddField(2, "SubstitutionFontName");
        }

        /// <summary>
        /// Maps eight members of ProviderInfo, numbered 1 to 8. AddField resolves a name to either
        /// a field or a property, so the capitalized names here work whichever kind they are.
        /// </summary>
        private static void RegisterProviderInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ProviderInfo), false)
                .AddField(1, "UseInSearch");

            model.Add(typeof(ProviderInfo), false)
                .AddField(2, "Name");

            model.Add(typeof(ProviderInfo), false)
                .AddField(3, "SearchString");

            model.Add(typeof(ProviderInfo), false)
                .AddField(4, "MultiWordPhaseSeparator");

            model.Add(typeof(ProviderInfo), false)
                .AddField(5, "QuotesEncodedAs");

            model.Add(typeof(ProviderInfo), false)
                .AddField(6, "UsePostRequest");

            model.Add(typeof(ProviderInfo), false)
                .AddField(7, "PostData");

            model.Add(typeof(ProviderInfo), false)
                .AddField(8, "EncodingCodePage");
        }

        /// <summary>
        /// NonTranslatableDataItem stores its content in _data at 1, plus the Timestamp and Deleted
        /// pair at 2 and 3, in the same layout as StopwordsDataItem's last two fields.
        /// </summary>
        private static void RegisterNonTranslatableDataItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(NonTranslatableDataItem), false)
                .AddField(1, "_data");

            model.Add(typeof(NonTranslatableDataItem), false)
                .AddField(2, "<RentaZo.Common.ResFx.IIncrementalResourceDataItem.Timestamp>k__BackingField");

            model.Add(typeof(NonTranslatableDataItem), false)
                .AddField(3, "<RentaZo.Common.ResFx.IIncrementalResourceDataItem.Deleted>k__BackingField");
        }

        /// <summary>
        /// Closed generic IncrementalChangeData&lt;NonTranslatableDataItem&gt;, with the same three
        /// numbers as the stopwords version.
        /// </summary>
        private static void Register_RenraTormonResFx_IncrementalChangeData_RegisterNonTranslatableDataItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.TranslationEnvironment.NonTranslation.NonTranslatableDataItem>), false)
                .AddField(1, "deleteItems");

            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.TranslationEnvironment.NonTranslation.NonTranslatableDataItem>), false)
                .AddField(2, "newItems");

            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.TranslationEnvironment.NonTranslation.NonTranslatableDataItem>), false)
                .AddField(3, "<Timestamp>k__BackingField");
        }

        /// <summary>
        /// MTSetting is nested in MTSettingsData, so it is named by its full path. The five member
        /// names must match the declarations in that type character for character,
        /// maxDegreeOfParllelism included, or the lookup fails.
        /// </summary>
        private static void RegisterMTSetting(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting), false)
                .AddField(1, "pluginId");

            model.Add(typeof(global::RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting), false)
                .AddField(2, "friendlyName");

            model.Add(typeof(global::RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting), false)
                .AddField(3, "copyrightText");

            model.Add(typeof(global::RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting), false)
                .AddField(4, "maxDegreeOfParllelism");

            model.Add(typeof(global::RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting), false)
                .AddField(5, "pluginSettings");
        }

        /// <summary>
        /// PreTranslationPlugin, also nested in MTSettingsData, carries a pluginId and a pluginName
        /// at 1 and 2.
        /// </summary>
        private static void RegisterPreTranslationPlugin(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.TranslationEnvironment.MT.MTSettingsData.PreTranslationPlugin), false)
                .AddField(1, "pluginId");

            model.Add(typeof(global::RentaZo.TranslationEnvironment.MT.MTSettingsData.PreTranslationPlugin), false)
                .AddField(2, "pluginName");
        }

        /// <summary>
        /// All five members of AIQEProviderSettings are auto-property fields, numbered 1 to 5, so
        /// whatever Provider, Url, ApiKey, Model and UseCometQE hold is written into the message.
        /// </summary>
        private static void RegisterAIQEProviderSettings(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.Common.AIQEProviderSettings), false)
                .AddField(1, "<Provider>k__BackingField");

            model.Add(typeof(global::RentaZo.Common.AIQEProviderSettings), false)
                .AddField(2, "<Url>k__BackingField");

            model.Add(typeof(global::RentaZo.Common.AIQEProviderSettings), false)
                .AddField(3, "<ApiKey>k__BackingField");

            model.Add(typeof(global::RentaZo.Common.AIQEProviderSettings), false)
                .AddField(4, "<Model>k__BackingField");

            model.Add(typeof(global::RentaZo.Common.AIQEProviderSettings), false)
                .AddField(5, "<UseCometQE>k__BackingField");
        }

        /// <summary>
        /// Maps three members of ModelEntry, numbered 1 to 3.
        /// </summary>
        private static void RegisterModelEntry(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ModelEntry), false)
                .AddField(1, "CategoryName");

            model.Add(typeof(ModelEntry), false)
                .AddField(2, "SubcategoryName");

            model.Add(typeof(ModelEntry), false)
                .AddField(3, "CatSubcatDescriptor");
        }

        /// <summary>
        /// Maps six members of PassFailCriteria, numbered 1 to 6. The penalty numerator,
        /// denominator and limit are stored as plain values, and any arithmetic on them is done
        /// outside this registration.
        /// </summary>
        private static void RegisterPassFailCriteria(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(PassFailCriteria), false)
                .AddField(1, "CountMultipleErrorOccuranceAsOne");

            model.Add(typeof(PassFailCriteria), false)
                .AddField(2, "CritDefType");

            model.Add(typeof(PassFailCriteria), false)
                .AddField(3, "PenaltyPointsNominator");

            model.Add(typeof(PassFailCriteria), false)
                .AddField(4, "PenaltyPointPerWordsDenominator");

            model.Add(typeof(PassFailCriteria), false)
                .AddField(5, "NormalizedPenaltyScoreLimit");

            model.Add(typeof(PassFailCriteria), false)
                .AddField(6, "CritDefinitionRules");
        }

        /// <summary>
        /// QALQAMappingItem links a qaErrorWarningID to categoryIdx and subCategoryIdx. These are
        /// stored as given, so they keep their meaning only while the category lists they refer to
        /// keep the same order.
        /// </summary>
        private static void RegisterQALQAMappingItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(QALQAMappingItem), false)
                .AddField(1, "qaErrorWarningID");

            model.Add(typeof(QALQAMappingItem), false)
                .AddField(2, "categoryIdx");

            model.Add(typeof(QALQAMappingItem), false)
                .AddField(3, "subCategoryIdx");
        }

        /// <summary>
        /// ListContainer carries its list and names members at 1 and 2.
        /// </summary>
        private static void RegisterListContainer(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.TranslationEnvironment.ListContainer), false)
                .AddField(1, "list");

            model.Add(typeof(global::RentaZo.TranslationEnvironment.ListContainer), false)
                .AddField(2, "names");
        }

        /// <summary>
        /// AutoCorrectDataItem keeps its content in Data at 1, followed by the same explicitly
        /// implemented Timestamp and Deleted fields at 2 and 3.
        /// </summary>
        private static void RegisterAutoCorrectDataItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(AutoCorrectDataItem), false)
                .AddField(1, "Data");

            model.Add(typeof(AutoCorrectDataItem), false)
                .AddField(2, "<RentaZo.Common.ResFx.IIncrementalResourceDataItem.Timestamp>k__BackingField");

            model.Add(typeof(AutoCorrectDataItem), false)
                .AddField(3, "<RentaZo.Common.ResFx.IIncrementalResourceDataItem.Deleted>k__BackingField");
        }

        /// <summary>
        /// Closed generic IncrementalChangeData&lt;AutoCorrectDataItem&gt;, in the same
        /// deleteItems, newItems, Timestamp layout as the other change sets.
        /// </summary>
        private static void Register_RenraTormonResFx_IncrementalChangeData_RegisterAutoCorrectDataItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.TranslationEnvironment.AutoCorrect.AutoCorrectDataItem>), false)
                .AddField(1, "deleteItems");

            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.TranslationEnvironment.AutoCorrect.AutoCorrectDataItem>), false)
                .AddField(2, "newItems");

            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.TranslationEnvironment.AutoCorrect.AutoCorrectDataItem>), false)
                .AddField(3, "<Timestamp>k__BackingField");
        }

        /// <summary>
        /// DtdProcessor carries its taglist and successfulProcess members at 1 and 2.
        /// </summary>
        private static void RegisterDtdProcessor(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(DtdProcessor), false)
                .AddField(1, "taglist");

            model.Add(typeof(DtdProcessor), false)
                .AddField(2, "successfulProcess");
        }

        /// <summary>
        /// ImportedEntityCollection_v2 has a single member, chars, at field 1.
        /// </summary>
        private static void RegisterImportedEntityCollection_v2(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ImportedEntityCollection_v2), false)
                .AddField(1, "chars");
        }

        /// <summary>
        /// Maps the XliffState auto-property field and the rentaZoState field at 1 and 2.
        /// </summary>
        private static void RegisterXliffStateRentaZoStateMapping(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(XliffStateRentaZoStateMapping), false)
                .AddField(1, "<XliffState>k__BackingField");

            model.Add(typeof(XliffStateRentaZoStateMapping), false)
                .AddField(2, "rentaZoState");
        }

        /// <summary>
        /// Uses the same two member names and numbers as XliffStateRentaZoStateMapping, XliffState
        /// field included, so both mapping types share one wire layout even though they are
        /// different classes.
        /// </summary>
        private static void RegisterWorldServerStateRentaZoStateMapping(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(WorldServerStateRentaZoStateMapping), false)
                .AddField(1, "<XliffState>k__BackingField");

            model.Add(typeof(WorldServerStateRentaZoStateMapping), false)
                .AddField(2, "rentaZoState");
        }

        /// <summary>
        /// QASeverityConfiguration carries only its severities member, at field 1.
        /// </summary>
        private static void RegisterQASeverityConfiguration(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(QASeverityConfiguration), false)
                .AddField(1, "severities");
        }

        /// <summary>
        /// PunctuationOptions pairs a LangCode with punctuationMarks, at fields 1 and 2.
        /// </summary>
        private static void RegisterPunctuationOptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(PunctuationOptions), false)
                .AddField(1, "LangCode");

            model.Add(typeof(PunctuationOptions), false)
                .AddField(2, "punctuationMarks");
        }

        /// <summary>
        /// Maps six members of NumberFormatOptions, numbered 1 to 6.
        /// </summary>
        private static void RegisterNumberFormatOptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(NumberFormatOptions), false)
                .AddField(1, "LangCode");

            model.Add(typeof(NumberFormatOptions), false)
                .AddField(2, "GroupDelimiterSmall");

            model.Add(typeof(NumberFormatOptions), false)
                .AddField(3, "GroupDelimiterLarge");

            model.Add(typeof(NumberFormatOptions), false)
                .AddField(4, "DecimalSymbol");

            model.Add(typeof(NumberFormatOptions), false)
                .AddField(5, "NegativeSign");

            model.Add(typeof(NumberFormatOptions), false)
                .AddField(6, "ForceGrouping");
        }

        /// <summary>
        /// Maps seven members of PixelLengthRuleOptions, numbered 1 to 7, each size and limit
        /// followed by its unit field.
        /// </summary>
        private static void RegisterPixelLengthRuleOptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(PixelLengthRuleOptions), false)
                .AddField(1, "regex");

            model.Add(typeof(PixelLengthRuleOptions), false)
                .AddField(2, "fontFace");

            model.Add(typeof(PixelLengthRuleOptions), false)
                .AddField(3, "style");

            model.Add(typeof(PixelLengthRuleOptions), false)
                .AddField(4, "fontSize");

            model.Add(typeof(PixelLengthRuleOptions), false)
                .AddField(5, "fontSizeUnit");

            model.Add(typeof(PixelLengthRuleOptions), false)
                .AddField(6, "lengthLimit");

            model.Add(typeof(PixelLengthRuleOptions), false)
                .AddField(7, "lengthLimitUnit");
        }

        /// <summary>
        /// Maps six members of RegexMatchRuleOptions, numbered 1 to 6.
        /// </summary>
        private static void RegisterRegexMatchRuleOptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RegexMatchRuleOptions), false)
                .AddField(1, "warningType");

            model.Add(typeof(RegexMatchRuleOptions), false)
                .AddField(2, "sourceRegex");

            model.Add(typeof(RegexMatchRuleOptions), false)
                .AddField(3, "targetRegexOrReplacement");

            model.Add(typeof(RegexMatchRuleOptions), false)
                .AddField(4, "correction");

            model.Add(typeof(RegexMatchRuleOptions), false)
                .AddField(5, "description");

            model.Add(typeof(RegexMatchRuleOptions), false)
                .AddField(6, "tagsExpanded");
        }

        /// <summary>
        /// IgnoreListDataItem follows the same layout as NonTranslatableDataItem: _data at 1, then
        /// the explicitly implemented Timestamp and Deleted fields at 2 and 3.
        /// </summary>
        private static void RegisterIgnoreListDataItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(IgnoreListDataItem), false)
                .AddField(1, "_data");

            model.Add(typeof(IgnoreListDataItem), false)
                .AddField(2, "<RentaZo.Common.ResFx.IIncrementalResourceDataItem.Timestamp>k__BackingField");

            model.Add(typeof(IgnoreListDataItem), false)
                .AddField(3, "<RentaZo.Common.ResFx.IIncrementalResourceDataItem.Deleted>k__BackingField");
        }

        /// <summary>
        /// Closed generic IncrementalChangeData&lt;IgnoreListDataItem&gt;, with the same three
        /// numbers as the other change-set registrations.
        /// </summary>
        private static void Register_RenraTormonResFx_IncrementalChangeData_RegisterIgnoreListDataItem(this global::ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.Translation.IgnoreListDataItem>), false)
                .AddField(1, "deleteItems");

            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.Translation.IgnoreListDataItem>), false)
                .AddField(2, "newItems");

            model.Add(typeof(global::RentaZo.Common.ResFx.IncrementalChangeData<global::RentaZo.Translation.IgnoreListDataItem>), false)
                .AddField(3, "<Timestamp>k__BackingField");
        }
    }
}
