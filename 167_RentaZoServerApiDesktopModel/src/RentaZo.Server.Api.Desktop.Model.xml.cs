/*
 * Builds a protobuf-net schema in code: each private extension method takes a RuntimeTypeModel,
 * adds one type to it, and binds members by name to fixed protobuf field numbers or declares which
 * derived types it may carry. Passing false to model.Add turns off protobuf-net's attribute-based
 * defaults, so only the members listed here are mapped. Calling Add again for a type already in
 * the model returns that type's existing meta type, which lets a method add its fields one
 * statement at a time. Hierarchies for termbase values, filter contexts and filter selectors are
 * declared with AddSubType, and each method only changes the model it is given.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.IO;
namespace RentaZo.Server.Api.Desktop.Model {
	public static partial class ProtoBufExtensions {
		/// <summary>
		/// Members are looked up by their exact name through reflection, so each string must match
		/// a field or property on the type. A typo or rename makes AddField throw when the
		/// registration runs, not when the code compiles.
		/// </summary>
		private static void RegisterShortcutKey(this RuntimeTypeModel model) {
			// Field numbers are the identity on the wire. Data written with key as 1 and modifiers
			// as 2 can only be read back by a model that keeps those numbers, so a number must
			// never be reassigned or reused.
			model.Add(typeof(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey), false).AddField(1, "key");
			model.Add(typeof(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey), false).AddField(2, "modifiers");;
		}
		/// <summary>
		/// The member name is the hidden backing field of the CommandId auto-property. Renaming
		/// that property changes the field name and breaks this lookup, even though no code refers
		/// to the string.
		/// </summary>
		private static void RegisterCommandShortcutItem(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Common.LightResources.KeyboardShortcuts.CommandShortcutItem), false).AddField(1, "<CommandId>k__BackingField");;
		}
		/// <summary>
		/// This uses the same backing-field pattern, with SymbolId as the only mapped member, as
		/// field 1.
		/// </summary>
		private static void RegisterSymbolShortcutItem(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Common.LightResources.KeyboardShortcuts.SymbolShortcutItem), false).AddField(1, "<SymbolId>k__BackingField");;
		}
		/// <summary>
		/// Only InlineTag is mapped by this method, so no other state of the type is written
		/// through this registration.
		/// </summary>
		private static void RegisterTagShortcutItem(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Common.LightResources.KeyboardShortcuts.TagShortcutItem), false).AddField(1, "<InlineTag>k__BackingField");;
		}
		/// <summary>
		/// DisplayName is number 1 and LanguageCode is number 2. Numbering follows these calls, not
		/// the order in which the members are declared on the type.
		/// </summary>
		private static void RegisterLangCodeAndDisplayName(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.DocConverterFramework.Sdk.FontSubstitution.LangCodeAndDisplayName), false).AddField(1, "<DisplayName>k__BackingField");
			model.Add(typeof(RentaZo.DocConverterFramework.Sdk.FontSubstitution.LangCodeAndDisplayName), false).AddField(2, "<LanguageCode>k__BackingField");;
		}
		/// <summary>
		/// Numbers 1 to 4 follow the order of these calls. A new member should take 5 rather than
		/// be inserted between them, so payloads already written still decode to the same members.
		/// </summary>
		private static void RegisterPluginSettings(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.TranslationEnvironment.MT.MTSettingsData.PluginSettings), false).AddField(1, "generalSettings");
			model.Add(typeof(RentaZo.TranslationEnvironment.MT.MTSettingsData.PluginSettings), false).AddField(2, "secureSettings");
			model.Add(typeof(RentaZo.TranslationEnvironment.MT.MTSettingsData.PluginSettings), false).AddField(3, "shouldHaveSecureSettings");
			model.Add(typeof(RentaZo.TranslationEnvironment.MT.MTSettingsData.PluginSettings), false).AddField(4, "hasMissingSecureSettings");;
		}
		/// <summary>
		/// Field numbers are scoped to each message type, not to the whole model, so this type
		/// starts again at 1 like every other registration.
		/// </summary>
		private static void RegisterCatSubcatDescriptor(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.CoreStructures.CatSubcatDescriptor), false).AddField(1, "ErrorCategoryComment");
			model.Add(typeof(RentaZo.CoreStructures.CatSubcatDescriptor), false).AddField(2, "SeveritiesAndPenalties");;
		}
		/// <summary>
		/// CategoryIdx and SeverityIdx are written as plain values. The model does not check that
		/// they refer to an existing category or severity.
		/// </summary>
		private static void RegisterCritDefinitionRule(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.CoreStructures.CritDefinitionRule), false).AddField(1, "NumOfErrors");
			model.Add(typeof(RentaZo.CoreStructures.CritDefinitionRule), false).AddField(2, "CategoryIdx");
			model.Add(typeof(RentaZo.CoreStructures.CritDefinitionRule), false).AddField(3, "SeverityIdx");
			model.Add(typeof(RentaZo.CoreStructures.CritDefinitionRule), false).AddField(4, "NumOfTextUnits");
			model.Add(typeof(RentaZo.CoreStructures.CritDefinitionRule), false).AddField(5, "TextUnitType");;
		}
		/// <summary>
		/// S1 is field 1 and S2 is field 2. Swapping these numbers would silently swap the two
		/// strings when older data is read.
		/// </summary>
		private static void RegisterStringPair(this RuntimeTypeModel model) {
			model.Add(typeof(Bridarix.Utils.StringPair), false).AddField(1, "S1");
			model.Add(typeof(Bridarix.Utils.StringPair), false).AddField(2, "S2");;
		}
		/// <summary>
		/// This is the widest registration here, with 22 fields numbered 1 to 22 in call order. A
		/// protobuf key is the field number shifted left three bits, combined with the wire type
		/// and stored as a varint. For example, 15 &lt;&lt; 3 is 120, which fits in one byte, while
		/// 16 &lt;&lt; 3 is 128, which needs two bytes.
		/// </summary>
		private static void RegisterXmlTag_v2(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(1, "name");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(2, "attributes");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(3, "inline");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(4, "nontrans");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(5, "transTypeSeverity");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(6, "hideTranslatableAttsInDynamicNontransCase");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(7, "placeholder");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(8, "tagRequired");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(9, "wshandling");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(10, "highlight");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(11, "trackChangeSource");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(12, "isContextID");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(13, "isComment");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(14, "isPreviewUrl");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(15, "isPreviewId");
			// From this field onward each key takes two bytes. For example, a length-delimited
			// field 16 has the key (16 << 3) | 2 = 130, which is above the one-byte limit of 127.
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(16, "commentSiblingsAs");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(17, "contextSiblingsAs");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(18, "previewIdSiblingsAs");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(19, "isStructContext");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(20, "treatAsSegmentPart");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(21, "breakSegmentAtNewLineIfTagIsWsPreserve");
			model.Add(typeof(RentaZo.DocConverters.XML.XmlTag_v2), false).AddField(22, "breakSegmentAfterTag");;
		}
		/// <summary>
		/// The name lookup is case-sensitive, so Mark and a field spelled mark would count as
		/// different members.
		/// </summary>
		private static void RegisterQAPunctuationMark(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.QA.QAPunctuationMark), false).AddField(1, "Mark");
			model.Add(typeof(RentaZo.QA.QAPunctuationMark), false).AddField(2, "MarkType");
			model.Add(typeof(RentaZo.QA.QAPunctuationMark), false).AddField(3, "SpaceBefore");
			model.Add(typeof(RentaZo.QA.QAPunctuationMark), false).AddField(4, "SpaceAfter");;
		}
		/// <summary>
		/// All three members use backing-field names. Name, ExpandedTag and IsSelfClosing must stay
		/// auto-properties with these names for the lookups to keep finding a field.
		/// </summary>
		private static void RegisterShortcutTag(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutTag), false).AddField(1, "<Name>k__BackingField");
			model.Add(typeof(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutTag), false).AddField(2, "<ExpandedTag>k__BackingField");
			model.Add(typeof(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutTag), false).AddField(3, "<IsSelfClosing>k__BackingField");;
		}
		/// <summary>
		/// SeverityIdx has the same member name as in CritDefinitionRule, but numbers belong to
		/// each type. Here it is field 1, while in the rule it is field 3.
		/// </summary>
		private static void RegisterSeverityWithPenalty(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.CoreStructures.SeverityWithPenalty), false).AddField(1, "SeverityIdx");
			model.Add(typeof(RentaZo.CoreStructures.SeverityWithPenalty), false).AddField(2, "PenaltyPoint");;
		}
		/// <summary>
		/// The model does no range checks on any member. A Timeout of zero or a negative value
		/// reaches the receiver exactly as the sender stored it.
		/// </summary>
		private static void RegisterRunCustomCodeTestOnServerRequest(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Common.ResFx.RunCustomCodeTestOnServerRequest), false).AddField(1, "Command");
			model.Add(typeof(RentaZo.Common.ResFx.RunCustomCodeTestOnServerRequest), false).AddField(2, "Arguments");
			model.Add(typeof(RentaZo.Common.ResFx.RunCustomCodeTestOnServerRequest), false).AddField(3, "Timeout");
			model.Add(typeof(RentaZo.Common.ResFx.RunCustomCodeTestOnServerRequest), false).AddField(4, "UploadedFileGuid");
			model.Add(typeof(RentaZo.Common.ResFx.RunCustomCodeTestOnServerRequest), false).AddField(5, "ShouldHaveOutput");;
		}
		/// <summary>
		/// Id, Name, Description and SampleArguments take 1 to 4 in that order. A new member should
		/// take 5, so existing payloads still decode, with the new member left at its default.
		/// </summary>
		private static void RegisterCustomCodeToolInfo(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Common.ResFx.CustomCodeToolInfo), false).AddField(1, "Id");
			model.Add(typeof(RentaZo.Common.ResFx.CustomCodeToolInfo), false).AddField(2, "Name");
			model.Add(typeof(RentaZo.Common.ResFx.CustomCodeToolInfo), false).AddField(3, "Description");
			model.Add(typeof(RentaZo.Common.ResFx.CustomCodeToolInfo), false).AddField(4, "SampleArguments");;
		}
		/// <summary>
		/// A reader matches by number, not by name. A peer that used a different number for
		/// editSessionId would skip the value or read it into another member.
		/// </summary>
		private static void RegisterBeginDirectEditResult(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.BeginDirectEditResult), false).AddField(1, "editSessionId");
			model.Add(typeof(RentaZo.Termbase.Common.BeginDirectEditResult), false).AddField(2, "isReviewable");
			model.Add(typeof(RentaZo.Termbase.Common.BeginDirectEditResult), false).AddField(3, "initialSortDimension");
			model.Add(typeof(RentaZo.Termbase.Common.BeginDirectEditResult), false).AddField(4, "initialSortOrder");;
		}
		/// <summary>
		/// An entry has fifteen members, from id as 1 to customMetaData as 15. All of them fit the
		/// one-byte key range, and a sixteenth member would be the first to need a two-byte key.
		/// </summary>
		private static void RegisterTBEntry(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(1, "id");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(2, "needsModeration");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(3, "ClientID");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(4, "ProjectID");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(5, "Domain");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(6, "Subject");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(7, "Creator");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(8, "created");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(9, "Modifier");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(10, "lastModified");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(11, "Note");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(12, "ImageCaption");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(13, "Image");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(14, "langData");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntry), false).AddField(15, "customMetaData");;
		}
		/// <summary>
		/// This registers exactly one closed generic: the proxy over TBImage. A proxy over any
		/// other type argument is a separate runtime type and would need its own Add call with its
		/// own field list.
		/// </summary>
		private static void Register_RentaZoTermbaseCommon_TBSatelliteProxy_RegisterTBImage(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBSatelliteProxy<RentaZo.Termbase.Common.TBImage>), false).AddField(1, "id");
			model.Add(typeof(RentaZo.Termbase.Common.TBSatelliteProxy<RentaZo.Termbase.Common.TBImage>), false).AddField(2, "data");
			model.Add(typeof(RentaZo.Termbase.Common.TBSatelliteProxy<RentaZo.Termbase.Common.TBImage>), false).AddField(3, "missingResource");
		}
		/// <summary>
		/// Only the languages member is mapped by this method, as field 1.
		/// </summary>
		private static void RegisterTBLanguageData(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBLanguageData), false).AddField(1, "languages");;
		}
		/// <summary>
		/// Maps metaInfos and metaScope as 1 and 2. TBMetaInfo below also uses 1 and 2, which
		/// causes no conflict because numbers are per message type.
		/// </summary>
		private static void RegisterTBMetaData(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBMetaData), false).AddField(1, "metaInfos");
			model.Add(typeof(RentaZo.Termbase.Common.TBMetaData), false).AddField(2, "metaScope");;
		}
		/// <summary>
		/// Here id and needsModeration are fields 3 and 4, while in TBEntry they are 1 and 2. The
		/// same member name does not imply the same number across types.
		/// </summary>
		private static void RegisterTBItem(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBItem), false).AddField(1, "terms");
			model.Add(typeof(RentaZo.Termbase.Common.TBItem), false).AddField(2, "definition");
			model.Add(typeof(RentaZo.Termbase.Common.TBItem), false).AddField(3, "id");
			model.Add(typeof(RentaZo.Termbase.Common.TBItem), false).AddField(4, "needsModeration");
			model.Add(typeof(RentaZo.Termbase.Common.TBItem), false).AddField(5, "language");
			model.Add(typeof(RentaZo.Termbase.Common.TBItem), false).AddField(6, "customMetaData");;
		}
		/// <summary>
		/// Three members take 1 to 3 in call order. Inserting a member between them would mean
		/// renumbering, which breaks data already written.
		/// </summary>
		private static void RegisterTBMetaInfo(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBMetaInfo), false).AddField(1, "name");
			model.Add(typeof(RentaZo.Termbase.Common.TBMetaInfo), false).AddField(2, "scope");
			model.Add(typeof(RentaZo.Termbase.Common.TBMetaInfo), false).AddField(3, "value");;
		}
		/// <summary>
		/// Eleven term members are numbered 1 to 11, with the grammar members at 9 to 11. Any new
		/// term member should take 12 or higher.
		/// </summary>
		private static void RegisterTBTerm(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(1, "text");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(2, "caseSense");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(3, "id");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(4, "partialMatch");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(5, "prefixBoundaries");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(6, "customMetaData");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(7, "isForbidden");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(8, "example");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(9, "grammarPartOfSpeech");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(10, "grammarNumber");
			model.Add(typeof(RentaZo.Termbase.Common.TBTerm), false).AddField(11, "grammarGender");;
		}
		/// <summary>
		/// Each of the value classes below maps a single value member as field 1. These do not
		/// clash with each other or with the base type's subtype tags, because the fields of each
		/// subclass are written inside that subclass's own nested message.
		/// </summary>
		private static void RegisterTBStringValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBStringValue), false).AddField(1, "value");;
		}
		private static void RegisterTBIntegerValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBIntegerValue), false).AddField(1, "value");;
		}
		private static void RegisterTBIntegerVectorValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBIntegerVectorValue), false).AddField(1, "value");;
		}
		private static void RegisterTBBooleanValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBBooleanValue), false).AddField(1, "value");;
		}
		private static void RegisterTBDateTimeValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBDateTimeValue), false).AddField(1, "value");;
		}
		private static void RegisterTBFloatingPointValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFloatingPointValue), false).AddField(1, "value");;
		}
		/// <summary>
		/// Each one-field value type is also listed as a subtype of TBPolymorphicValue below.
		/// Registering its value field here is what gives that subtype a payload.
		/// </summary>
		private static void RegisterTBImageValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBImageValue), false).AddField(1, "value");;
		}
		private static void RegisterTBCaseSenseValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBCaseSenseValue), false).AddField(1, "value");;
		}
		private static void RegisterTBPartialMatchValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBPartialMatchValue), false).AddField(1, "value");;
		}
		/// <summary>
		/// Declares nine concrete value kinds under TBPolymorphicValue, with tags 1 to 9. On write,
		/// protobuf-net emits the tag of the runtime type, wrapping that type's own fields. On
		/// read, the tag decides which class to create. For example, a TBBooleanValue goes out as
		/// field 4 of the base message, with its value as field 1 inside. Changing a tag would make
		/// old data deserialize as the wrong kind.
		/// </summary>
		private static void RegisterTBPolymorphicValue(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBPolymorphicValue), false).AddSubType(1, typeof(RentaZo.Termbase.Common.TBStringValue)).AddSubType(2, typeof(RentaZo.Termbase.Common.TBIntegerValue)).AddSubType(3, typeof(RentaZo.Termbase.Common.TBIntegerVectorValue)).AddSubType(4, typeof(RentaZo.Termbase.Common.TBBooleanValue)).AddSubType(5, typeof(RentaZo.Termbase.Common.TBDateTimeValue)).AddSubType(6, typeof(RentaZo.Termbase.Common.TBFloatingPointValue)).AddSubType(7, typeof(RentaZo.Termbase.Common.TBImageValue)).AddSubType(8, typeof(RentaZo.Termbase.Common.TBCaseSenseValue)).AddSubType(9, typeof(RentaZo.Termbase.Common.TBPartialMatchValue));;
		}
		/// <summary>
		/// The four options are independent fields numbered 1 to 4. The model places no rule on how
		/// they combine.
		/// </summary>
		private static void RegisterTBFindOptions(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFindOptions), false).AddField(1, "CaseMatch");
			model.Add(typeof(RentaZo.Termbase.Common.TBFindOptions), false).AddField(2, "MatchType");
			model.Add(typeof(RentaZo.Termbase.Common.TBFindOptions), false).AddField(3, "SearchForward");
			model.Add(typeof(RentaZo.Termbase.Common.TBFindOptions), false).AddField(4, "WrapAround");;
		}
		/// <summary>
		/// StartPos and Length are separate fields 4 and 5. The model does not check that StartPos
		/// plus Length stays within any text.
		/// </summary>
		private static void RegisterTBSearchResult(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBSearchResult), false).AddField(1, "ItemPosition");
			model.Add(typeof(RentaZo.Termbase.Common.TBSearchResult), false).AddField(2, "Language");
			model.Add(typeof(RentaZo.Termbase.Common.TBSearchResult), false).AddField(3, "TermID");
			model.Add(typeof(RentaZo.Termbase.Common.TBSearchResult), false).AddField(4, "StartPos");
			model.Add(typeof(RentaZo.Termbase.Common.TBSearchResult), false).AddField(5, "Length");;
		}
		/// <summary>
		/// Entry is field 1, and ChangeLog and History are 4 and 5. Members that hold objects are
		/// written according to the registration of their own runtime type.
		/// </summary>
		private static void RegisterItemDescriptor(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.ItemDescriptor), false).AddField(1, "Entry");
			model.Add(typeof(RentaZo.Termbase.Common.ItemDescriptor), false).AddField(2, "NeedsModeration");
			model.Add(typeof(RentaZo.Termbase.Common.ItemDescriptor), false).AddField(3, "PartialModerationAvailable");
			model.Add(typeof(RentaZo.Termbase.Common.ItemDescriptor), false).AddField(4, "ChangeLog");
			model.Add(typeof(RentaZo.Termbase.Common.ItemDescriptor), false).AddField(5, "History");;
		}
		/// <summary>
		/// A modification record has ten members, numbered 1 to 10. All of them keep one-byte keys.
		/// </summary>
		private static void RegisterTBEntryAtomicModificationEx(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(1, "Modifier");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(2, "ModifTime");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(3, "Target");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(4, "Action");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(5, "Conflict");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(6, "LanguageID");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(7, "Language");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(8, "TermID");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(9, "Term");
			model.Add(typeof(RentaZo.Termbase.Common.TBEntryAtomicModificationEx), false).AddField(10, "Meta");;
		}
		/// <summary>
		/// Adds ITBSatelliteResource with no fields and no subtypes. The model recognizes the type
		/// but has nothing of its own to write for it.
		/// </summary>
		private static void RegisterITBSatelliteResource(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.ITBSatelliteResource), false);
		}
		/// <summary>
		/// A filter has twelve members, numbered 1 to 12. Null reference members are not written,
		/// so a filter with only some criteria set still round-trips, with the rest left unset.
		/// </summary>
		private static void RegisterTBFilter(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(1, "ModifiedAfter");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(2, "ModifiedBefore");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(3, "Authors");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(4, "Domain");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(5, "Subject");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(6, "ClientID");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(7, "ProjectID");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(8, "NeedsModeration");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(9, "ForbiddenTerm");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(10, "CustomCriterion");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(11, "NoteFilterMode");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilter), false).AddField(12, "NoteFilter");;
		}
		/// <summary>
		/// language, text and exactMatch take 1 to 3 within one text criterion.
		/// </summary>
		private static void RegisterTBTextCriterion(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBTextCriterion), false).AddField(1, "language");
			model.Add(typeof(RentaZo.Termbase.Common.TBTextCriterion), false).AddField(2, "text");
			model.Add(typeof(RentaZo.Termbase.Common.TBTextCriterion), false).AddField(3, "exactMatch");;
		}
		/// <summary>
		/// Entry has no fields, so it is written as an empty nested message. Its meaning comes from
		/// being subtype 1 of TBFilterContext.
		/// </summary>
		private static void RegisterEntry(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterContext.Entry), false);;
		}
		/// <summary>
		/// The quantifier's two policies are fields 1 and 2 inside its own nested message. They are
		/// separate from innerCriterion, field 1 of the selector, which the quantifier gets as a
		/// declared subtype of TBFilterLanguageSelector.
		/// </summary>
		private static void RegisterTBFilterLanguageQuantifier(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterLanguageQuantifier), false).AddField(1, "multipleValuesPolicy");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterLanguageQuantifier), false).AddField(2, "noValuePolicy");;
		}
		/// <summary>
		/// assignedLanguage and noValuePolicy reuse numbers 1 and 2, like the quantifier does. Each
		/// subclass numbers its fields on its own.
		/// </summary>
		private static void RegisterTBFilterLanguageAssigner(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterLanguageAssigner), false).AddField(1, "assignedLanguage");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterLanguageAssigner), false).AddField(2, "noValuePolicy");;
		}
		/// <summary>
		/// innerCriterion takes field 1 of the selector, so the subtypes start at 2. A subtype tag
		/// equal to a field number of the same type would collide. For example, an assigner is
		/// written as field 3 of the selector message, with assignedLanguage as field 1 inside it.
		/// </summary>
		private static void RegisterTBFilterLanguageSelector(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterLanguageSelector), false).AddField(1, "innerCriterion");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterLanguageSelector), false).AddSubType(2, typeof(RentaZo.Termbase.Common.TBFilterLanguageQuantifier)).AddSubType(3, typeof(RentaZo.Termbase.Common.TBFilterLanguageAssigner));;
		}
		/// <summary>
		/// Maps the single member needsModeration as field 1.
		/// </summary>
		private static void RegisterTBFilterModeration(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterModeration), false).AddField(1, "needsModeration");;
		}
		/// <summary>
		/// Registers the criterion closed over Entry, with no fields or subtypes. The closures over
		/// Language and Term are separate runtime types with their own registrations further down.
		/// </summary>
		private static void Register_RentaZoTermbaseCommon_TBFilterCriterion_RegisterEntry(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterCriterion<RentaZo.Termbase.Common.TBFilterContext.Entry>), false);
		}
		/// <summary>
		/// The Language context has no fields and appears on the wire only as subtype 2 of
		/// TBFilterContext.
		/// </summary>
		private static void Register_RentaZoTermbaseCommon_Language(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterContext.Language), false);;
		}
		/// <summary>
		/// The Term context is empty like Entry and Language, and is sent as subtype 3.
		/// </summary>
		private static void RegisterTerm(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterContext.Term), false);;
		}
		/// <summary>
		/// Entry, Language and Term are tags 1 to 3 under TBFilterContext. None of the three maps
		/// any fields, so the tag alone tells a reader which context was meant.
		/// </summary>
		private static void RegisterTBFilterContext(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterContext), false).AddSubType(1, typeof(RentaZo.Termbase.Common.TBFilterContext.Entry)).AddSubType(2, typeof(RentaZo.Termbase.Common.TBFilterContext.Language)).AddSubType(3, typeof(RentaZo.Termbase.Common.TBFilterContext.Term));;
		}
		/// <summary>
		/// The term quantifier mirrors the language quantifier, with multipleValuesPolicy as 1 and
		/// noValuePolicy as 2 inside its own subtype message.
		/// </summary>
		private static void RegisterTBFilterTermQuantifier(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterTermQuantifier), false).AddField(1, "multipleValuesPolicy");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterTermQuantifier), false).AddField(2, "noValuePolicy");;
		}
		/// <summary>
		/// assignedTerm keeps number 1, matching the layout of the language assigner.
		/// </summary>
		private static void RegisterTBFilterTermAssigner(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterTermAssigner), false).AddField(1, "assignedTerm");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterTermAssigner), false).AddField(2, "noValuePolicy");;
		}
		/// <summary>
		/// This uses the same layout as the language selector: innerCriterion is field 1, the
		/// quantifier is subtype 2 and the assigner is subtype 3. The subtype tags stay clear of
		/// the field number for the same reason.
		/// </summary>
		private static void RegisterTBFilterTermSelector(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterTermSelector), false).AddField(1, "innerCriterion");
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterTermSelector), false).AddSubType(2, typeof(RentaZo.Termbase.Common.TBFilterTermQuantifier)).AddSubType(3, typeof(RentaZo.Termbase.Common.TBFilterTermAssigner));;
		}
		/// <summary>
		/// Registers the criterion closed over the Language context, with no fields or subtypes
		/// declared here.
		/// </summary>
		private static void Register_RentaZoTermbaseCommon_TBFilterCriterion_RegisterLanguage(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterCriterion<RentaZo.Termbase.Common.TBFilterContext.Language>), false);
		}
		/// <summary>
		/// Registers the criterion closed over the Term context, completing the three closures,
		/// each with no fields declared here.
		/// </summary>
		private static void Register_RentaZoTermbaseCommon_TBFilterCriterion_RegisterTerm(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.TBFilterCriterion<RentaZo.Termbase.Common.TBFilterContext.Term>), false);
		}
		/// <summary>
		/// FilePath and UploadFileId are separate fields 1 and 2. The model lets a message carry
		/// both, or neither, without complaint.
		/// </summary>
		private static void RegisterBeginExamineMultiTermParams(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginExamineMultiTermParams), false).AddField(1, "FilePath");
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginExamineMultiTermParams), false).AddField(2, "UploadFileId");
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginExamineMultiTermParams), false).AddField(3, "Underscorize");;
		}
		/// <summary>
		/// Files is field 1 and the three flags take 2 to 4. Changing a flag's number would make
		/// older requests set a different option.
		/// </summary>
		private static void RegisterBeginImportFromMultiTermParams(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams), false).AddField(1, "Files");
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams), false).AddField(2, "Underscorize");
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams), false).AddField(3, "AutoExpandMultiplePicklist");
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams), false).AddField(4, "RemoveEntryAndTermLevelTopics");;
		}
		/// <summary>
		/// MappedField is a nested type, but it is registered as its own message, with numbers
		/// starting again at 1.
		/// </summary>
		private static void RegisterMappedField(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams.MappedField), false).AddField(1, "FieldName");
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams.MappedField), false).AddField(2, "MappedFieldName");
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams.MappedField), false).AddField(3, "MappedValues");;
		}
		/// <summary>
		/// Files and Options are mapped through their backing fields as 1 and 2. Both must stay
		/// auto-properties with these names for the lookups to succeed.
		/// </summary>
		private static void RegisterBeginImportFromTBXParams(this RuntimeTypeModel model) {
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromTBXParams), false).AddField(1, "<Files>k__BackingField");
			model.Add(typeof(RentaZo.Termbase.Common.Server.BeginImportFromTBXParams), false).AddField(2, "<Options>k__BackingField");;
		}
	}
}
