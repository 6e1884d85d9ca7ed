/*
 * Registers termbase lookup, editing, export, repository and login message types with a
 * protobuf-net RuntimeTypeModel, field by field. Each method receives the model that is shared
 * across the partial class. It adds one type, or in one case hands off to ProtobufExtensions, and
 * binds fixed field numbers to member names of that type. Registration is explicit because nearly
 * every Add passes false for default behaviour, so only the members listed here are serialized.
 * The numbers are written to the stream, so both ends must register the same number for the same
 * member.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
#region Using

using System.Text;
using RentaZo.Common.WCFCommunication;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.TMRepository;
using RentaZo.Security.Client.Login;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;

#endregion

public static partial class ProtoBufExtensions
{
  #region Methods

  /// <summary>
  /// Maps all eighteen SegmentXml members, numbered 1 to 18 in order. This covers the text buffers
  /// and also the working parse state: parseStack, the current tag name, type and closing flag, the
  /// current string, attributes and attribute quote. A new member needs the next unused number, 19,
  /// and existing numbers must not be shifted or reused.
  /// </summary>
  private static void RegisterSegmentXml(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    // Every line re-fetches the SegmentXml entry from the model and adds one field to it, so the
    // eighteen calls build up a single type mapping. A name that matches no field or property of
    // the type makes the registration fail.
    _ = model.Add(typeof(SegmentXml), false).AddField(1, "sb");
    _ = model.Add(typeof(SegmentXml), false).AddField(2, "indexedItagList");
    _ = model.Add(typeof(SegmentXml), false).AddField(3, "cfPosToIdxB");
    _ = model.Add(typeof(SegmentXml), false).AddField(4, "cfPosToIdxI");
    _ = model.Add(typeof(SegmentXml), false).AddField(5, "cfPosToIdxU");
    _ = model.Add(typeof(SegmentXml), false).AddField(6, "cfPosToIdxSub");
    _ = model.Add(typeof(SegmentXml), false).AddField(7, "cfPosToIdxSuper");
    _ = model.Add(typeof(SegmentXml), false).AddField(8, "segBuilder");
    _ = model.Add(typeof(SegmentXml), false).AddField(9, "parseStack");
    _ = model.Add(typeof(SegmentXml), false).AddField(10, "inlineText");
    _ = model.Add(typeof(SegmentXml), false).AddField(11, "inlineIndices");
    _ = model.Add(typeof(SegmentXml), false).AddField(12, "charFormats");
    _ = model.Add(typeof(SegmentXml), false).AddField(13, "currentInlineTagName");
    _ = model.Add(typeof(SegmentXml), false).AddField(14, "currentInlineTagType");
    _ = model.Add(typeof(SegmentXml), false).AddField(15, "currentTagIsClosing");
    _ = model.Add(typeof(SegmentXml), false).AddField(16, "currentString");
    _ = model.Add(typeof(SegmentXml), false).AddField(17, "currentAttributes");
    _ = model.Add(typeof(SegmentXml), false).AddField(18, "currentAttrQuote");
  }

  /// <summary>
  /// Passing true lets protobuf-net apply its own default handling to StringBuilder instead of an
  /// explicit field list. That default handling is how SegmentXml's "sb" member gets serialized.
  /// </summary>
  private static void RegisterStringBuilder(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(StringBuilder), true);

  /// <summary>
  /// SegmentBuilder serializes only its "elements" member. SegmentXml refers to this type through
  /// its field 8, "segBuilder".
  /// </summary>
  private static void RegisterSegmentBuilder(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(SegmentBuilder), false).AddField(1, "elements");

  /// <summary>
  /// Hands the mapping to ProtobufExtensions.AddHeavyResourceFilterInfo instead of listing fields
  /// here. That class name differs from this one only by the casing of "Buf", so do not confuse the
  /// two.
  /// </summary>
  private static void RegisterHeavyResourceFilterInfo(this ProtoBuf.Meta.RuntimeTypeModel model) => ProtobufExtensions.AddHeavyResourceFilterInfo(model);

  /// <summary>
  /// Only makes the type known to the model, and no member is mapped. With default behaviour off,
  /// no member of this type is written through this entry.
  /// </summary>
  private static void RegisterITBDirectEditHandler(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(ITBDirectEditHandler), false);

  private static void RegisterITBImportHandler(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(ITBImportHandler), false);

  /// <summary>
  /// Fields 1 to 3 are the uploaded file id, the offline copy's guid and the release flag.
  /// EndSynchronizeOfflineTBParams below reuses the guid but puts it at number 1, so the same
  /// member name can carry different numbers in different types.
  /// </summary>
  private static void RegisterBeginSynchronizeOfflineTBParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(BeginSynchronizeOfflineTBParams), false).AddField(1, "UploadedFileId");
    _ = model.Add(typeof(BeginSynchronizeOfflineTBParams), false).AddField(2, "OfflineCopyGuid");
    _ = model.Add(typeof(BeginSynchronizeOfflineTBParams), false).AddField(3, "ReleaseOfflineCopy");
  }

  private static void RegisterEndSynchronizeOfflineTBParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(EndSynchronizeOfflineTBParams), false).AddField(1, "OfflineCopyGuid");
    _ = model.Add(typeof(EndSynchronizeOfflineTBParams), false).AddField(2, "TransactionCode");
  }

  /// <summary>
  /// The lower-case "satelliteGuid" names a field, not a property. Renaming that field breaks this
  /// registration even if a public property keeps its name.
  /// </summary>
  private static void RegisterGetSatelliteResourceParams(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(GetSatelliteResourceParams), false).AddField(1, "satelliteGuid");

  /// <summary>
  /// ManualLookupParams pairs a collection of ManualLookupServerInfo with the term to look up. The
  /// element type is registered separately in the next method.
  /// </summary>
  private static void RegisterManualLookupParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ManualLookupParams), false).AddField(1, "lookupServerInfos");
    _ = model.Add(typeof(ManualLookupParams), false).AddField(2, "term");
  }

  /// <summary>
  /// Has the same shape as LookupServerInfo further down: Guid at 1 and the client-side index at 3.
  /// Slot 2 differs, holding querySettings (ManualTBLookupSettings) here and QueryInfo there.
  /// </summary>
  private static void RegisterManualLookupServerInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ManualLookupServerInfo), false).AddField(1, "Guid");
    _ = model.Add(typeof(ManualLookupServerInfo), false).AddField(2, "querySettings");
    _ = model.Add(typeof(ManualLookupServerInfo), false).AddField(3, "IndexInProjectInfoCollectionOnClient");
  }

  /// <summary>
  /// The six settings are the two language names, the lazy match and search-in-target flags, the
  /// exact-only flag and FilterGuid. They are numbered in that order, 1 to 6.
  /// </summary>
  private static void RegisterManualTBLookupSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ManualTBLookupSettings), false).AddField(1, "srcLangName");
    _ = model.Add(typeof(ManualTBLookupSettings), false).AddField(2, "trgLangName");
    _ = model.Add(typeof(ManualTBLookupSettings), false).AddField(3, "allowLazyLanguageMatch");
    _ = model.Add(typeof(ManualTBLookupSettings), false).AddField(4, "searchInTarget");
    _ = model.Add(typeof(ManualTBLookupSettings), false).AddField(5, "exactMatchesOnly");
    _ = model.Add(typeof(ManualTBLookupSettings), false).AddField(6, "FilterGuid");
  }

  /// <summary>
  /// Only "exceptions" is serialized for LookupResult. Any other state the type holds is not
  /// written through this mapping.
  /// </summary>
  private static void RegisterLookupResult(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(LookupResult), false).AddField(1, "exceptions");

  /// <summary>
  /// TBHit carries fifteen numbered members. The source and target each have a language, a term
  /// index and a term text, and the hit has a match rate, its position and length in the segment,
  /// and termbase identity, name and read-only flag. Rank is the only capitalised member name here,
  /// so it matches a member spelled exactly that way.
  /// </summary>
  private static void RegisterTBHit(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TBHit), false).AddField(1, "entry");
    _ = model.Add(typeof(TBHit), false).AddField(2, "sourceLang");
    _ = model.Add(typeof(TBHit), false).AddField(3, "sourceTermIndex");
    _ = model.Add(typeof(TBHit), false).AddField(4, "sourceTerm");
    _ = model.Add(typeof(TBHit), false).AddField(5, "targetLang");
    _ = model.Add(typeof(TBHit), false).AddField(6, "targetTermIndex");
    _ = model.Add(typeof(TBHit), false).AddField(7, "targetTerm");
    _ = model.Add(typeof(TBHit), false).AddField(8, "matchRate");
    _ = model.Add(typeof(TBHit), false).AddField(9, "startPosInSegment");
    _ = model.Add(typeof(TBHit), false).AddField(10, "lengthInSegment");
    _ = model.Add(typeof(TBHit), false).AddField(11, "qTermWebAddress");
    _ = model.Add(typeof(TBHit), false).AddField(12, "sourceTBName");
    _ = model.Add(typeof(TBHit), false).AddField(13, "tbGuid");
    _ = model.Add(typeof(TBHit), false).AddField(14, "sourceTBIsReadOnly");
    _ = model.Add(typeof(TBHit), false).AddField(15, "Rank");
  }

  /// <summary>
  /// Every TBTopic member is bound by the name of an auto-property's hidden backing field, written
  /// in angle-bracket form. Renaming a property such as Summary changes that field name, and the
  /// registration no longer finds it.
  /// </summary>
  private static void RegisterTBTopic(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TBTopic), false).AddField(1, "<TopicGuid>k__BackingField");
    _ = model.Add(typeof(TBTopic), false).AddField(2, "<Summary>k__BackingField");
    _ = model.Add(typeof(TBTopic), false).AddField(3, "<Problem>k__BackingField");
    _ = model.Add(typeof(TBTopic), false).AddField(4, "<Answer>k__BackingField");
    _ = model.Add(typeof(TBTopic), false).AddField(5, "<StatusInt>k__BackingField");
    _ = model.Add(typeof(TBTopic), false).AddField(6, "<LastModifiedDateUtc>k__BackingField");
  }

  /// <summary>
  /// LookupParams sends the server infos, the segment to look up and the topics to exclude, as
  /// fields 1 to 3.
  /// </summary>
  private static void RegisterLookupParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(LookupParams), false).AddField(1, "lookupServerInfos");
    _ = model.Add(typeof(LookupParams), false).AddField(2, "segment");
    _ = model.Add(typeof(LookupParams), false).AddField(3, "excludeTopics");
  }

  private static void Register_RentaZoTermbaseCommon_LookupServerInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(LookupServerInfo), false).AddField(1, "Guid");
    _ = model.Add(typeof(LookupServerInfo), false).AddField(2, "QueryInfo");
    _ = model.Add(typeof(LookupServerInfo), false).AddField(3, "IndexInProjectInfoCollectionOnClient");
  }

  /// <summary>
  /// TBQueryInfo maps eleven members, from Domain through OnlyConsiderFinalSegmentVersion, as
  /// fields 1 to 11. This is the type behind LookupServerInfo's QueryInfo field.
  /// </summary>
  private static void RegisterTBQueryInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TBQueryInfo), false).AddField(1, "Domain");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(2, "Subject");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(3, "ClientID");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(4, "ProjectID");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(5, "SourceLangName");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(6, "TargetLangName");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(7, "SearchSourceLangTerms");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(8, "AllowLazyLanguageMatch");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(9, "OmitHitsWithNoTargetTerm");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(10, "FilterGuid");
    _ = model.Add(typeof(TBQueryInfo), false).AddField(11, "OnlyConsiderFinalSegmentVersion");
  }

  /// <summary>
  /// A batch lookup is split across two messages. BeginBatchLookupRequest carries the server infos
  /// and a lookup reason, and BatchLookupRequest carries the segments and two flags.
  /// </summary>
  private static void RegisterBeginBatchLookupRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(BeginBatchLookupRequest), false).AddField(1, "LookupServerInfos");
    _ = model.Add(typeof(BeginBatchLookupRequest), false).AddField(2, "LookupReason");
  }

  private static void RegisterBatchLookupRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(BatchLookupRequest), false).AddField(1, "Segments");
    _ = model.Add(typeof(BatchLookupRequest), false).AddField(2, "SourceTermLookup");
    _ = model.Add(typeof(BatchLookupRequest), false).AddField(3, "IncludeTBGuid");
  }

  /// <summary>
  /// TBBatchLookupResults is registered without fields, so only the type itself becomes known to
  /// the model.
  /// </summary>
  private static void RegisterTBBatchLookupResults(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(TBBatchLookupResults), false);

  /// <summary>
  /// Each result type carries a single value: the new entry id for AddEntryResult and the
  /// last-modified value for UpdateEntryResult.
  /// </summary>
  private static void RegisterAddEntryResult(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(AddEntryResult), false).AddField(1, "EntryId");

  private static void RegisterUpdateEntryResult(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(UpdateEntryResult), false).AddField(1, "LastModified");

  /// <summary>
  /// The single member is bound through the backing field of the PermissionsToRestore
  /// auto-property. TBCreateServerInfo below maps a member named plainly PermissionsToRestore at
  /// number 2.
  /// </summary>
  private static void RegisterCreateAndPublishParams(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(CreateAndPublishParams), false).AddField(1, "<PermissionsToRestore>k__BackingField");

  /// <summary>
  /// TBCreateServerInfo maps five members, 1 to 5: global info, permissions to restore, meta
  /// definitions, initial custom meta values and the termbase to clone.
  /// </summary>
  private static void RegisterTBCreateServerInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TBCreateServerInfo), false).AddField(1, "GlobalInfo");
    _ = model.Add(typeof(TBCreateServerInfo), false).AddField(2, "PermissionsToRestore");
    _ = model.Add(typeof(TBCreateServerInfo), false).AddField(3, "MetaDefinitions");
    _ = model.Add(typeof(TBCreateServerInfo), false).AddField(4, "InitialTBCustomMetaValues");
    _ = model.Add(typeof(TBCreateServerInfo), false).AddField(5, "TBToClone");
  }

  /// <summary>
  /// Both members of ManualLookupLiteParams are bound through auto-property backing fields, so the
  /// property names Pattern and QueryInfo must stay as they are.
  /// </summary>
  private static void RegisterManualLookupLiteParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ManualLookupLiteParams), false).AddField(1, "<Pattern>k__BackingField");
    _ = model.Add(typeof(ManualLookupLiteParams), false).AddField(2, "<QueryInfo>k__BackingField");
  }

  /// <summary>
  /// TBTermExtract keeps the entry id and last-modified value together with the term's id, text,
  /// prefix boundaries and forbidden flag. It also holds the translation texts with their own
  /// forbidden flags and a moderation flag, numbered 1 to 9.
  /// </summary>
  private static void Register_RentaZoTermbaseCommon_TBTermExtract(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TBTermExtract), false).AddField(1, "entryId");
    _ = model.Add(typeof(TBTermExtract), false).AddField(2, "entryLastModified");
    _ = model.Add(typeof(TBTermExtract), false).AddField(3, "termId");
    _ = model.Add(typeof(TBTermExtract), false).AddField(4, "termText");
    _ = model.Add(typeof(TBTermExtract), false).AddField(5, "prefixBoundaries");
    _ = model.Add(typeof(TBTermExtract), false).AddField(6, "termIsForbidden");
    _ = model.Add(typeof(TBTermExtract), false).AddField(7, "translationTexts");
    _ = model.Add(typeof(TBTermExtract), false).AddField(8, "translationIsForbiddens");
    _ = model.Add(typeof(TBTermExtract), false).AddField(9, "entryNeedsModeration");
  }

  /// <summary>
  /// The two members are bound in different ways. IncludeTBName goes through a backing field, while
  /// IncludeIsDefault is bound by its own name.
  /// </summary>
  private static void RegisterGetTBFilterParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(GetTBFilterParams), false).AddField(1, "<IncludeTBName>k__BackingField");
    _ = model.Add(typeof(GetTBFilterParams), false).AddField(2, "IncludeIsDefault");
  }

  /// <summary>
  /// DeleteEntryParams maps three auto-properties by backing field and ModerableEntries directly.
  /// Field 2 holds the entry ids and field 3 the timestamps, carried as separate members.
  /// </summary>
  private static void RegisterDeleteEntryParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(DeleteEntryParams), false).AddField(1, "<TbGuid>k__BackingField");
    _ = model.Add(typeof(DeleteEntryParams), false).AddField(2, "<EntryIds>k__BackingField");
    _ = model.Add(typeof(DeleteEntryParams), false).AddField(3, "<TimeStamps>k__BackingField");
    _ = model.Add(typeof(DeleteEntryParams), false).AddField(4, "ModerableEntries");
  }

  private static void RegisterEntryModerationParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(EntryModerationParams), false).AddField(1, "<EntryId>k__BackingField");
    _ = model.Add(typeof(EntryModerationParams), false).AddField(2, "<TimeStamp>k__BackingField");
  }

  /// <summary>
  /// DeleteTermsParam is registered with no fields, so nothing of its state is mapped here.
  /// </summary>
  private static void RegisterDeleteTermsParam(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(DeleteTermsParam), false);

  private static void RegisterApproveEntriesParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ApproveEntriesParams), false).AddField(1, "<TbGuid>k__BackingField");
    _ = model.Add(typeof(ApproveEntriesParams), false).AddField(2, "<Entries>k__BackingField");
  }

  private static void RegisterTryParseWildcardInParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TryParseWildcardInParams), false).AddField(1, "<WildText>k__BackingField");
    _ = model.Add(typeof(TryParseWildcardInParams), false).AddField(2, "<Language>k__BackingField");
  }

  /// <summary>
  /// ServerProjectTBProperties maps six members by their plain names, from TBGuid through
  /// TargetLanguage, as fields 1 to 6.
  /// </summary>
  private static void RegisterServerProjectTBProperties(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ServerProjectTBProperties), false).AddField(1, "TBGuid");
    _ = model.Add(typeof(ServerProjectTBProperties), false).AddField(2, "TBName");
    _ = model.Add(typeof(ServerProjectTBProperties), false).AddField(3, "IsPrimary");
    _ = model.Add(typeof(ServerProjectTBProperties), false).AddField(4, "IsReadOnly");
    _ = model.Add(typeof(ServerProjectTBProperties), false).AddField(5, "IsQTerm");
    _ = model.Add(typeof(ServerProjectTBProperties), false).AddField(6, "TargetLanguage");
  }

  private static void RegisterGetMetadataValueInfoParams(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(GetMetadataValueInfoParams), false).AddField(1, "EntryIds");

  /// <summary>
  /// ReplaceMetadataValuesParams holds entry-level items (ReplaceMetadataItem, a name/value pair)
  /// and per-language items (ReplaceMetadataLangItem). Each per-language item carries
  /// language-level and term-level metas for one Language.
  /// </summary>
  private static void RegisterReplaceMetadataValuesParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ReplaceMetadataValuesParams), false).AddField(1, "EntryIds");
    _ = model.Add(typeof(ReplaceMetadataValuesParams), false).AddField(2, "EntryLevelMetas");
    _ = model.Add(typeof(ReplaceMetadataValuesParams), false).AddField(3, "Languages");
  }

  private static void RegisterReplaceMetadataItem(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ReplaceMetadataItem), false).AddField(1, "Name");
    _ = model.Add(typeof(ReplaceMetadataItem), false).AddField(2, "Value");
  }

  private static void RegisterReplaceMetadataLangItem(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ReplaceMetadataLangItem), false).AddField(1, "Language");
    _ = model.Add(typeof(ReplaceMetadataLangItem), false).AddField(2, "LangLevelMetas");
    _ = model.Add(typeof(ReplaceMetadataLangItem), false).AddField(3, "TermLevelMetas");
  }

  /// <summary>
  /// The pattern and lookup setting go through backing fields and the rest by plain name. The
  /// plain-name members are the paging values DesiredPage and PageSize, the browse and begins-with
  /// flags, and EntryId.
  /// </summary>
  private static void RegisterSearchPatternInTBsParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(SearchPatternInTBsParams), false).AddField(1, "<Pattern>k__BackingField");
    _ = model.Add(typeof(SearchPatternInTBsParams), false).AddField(2, "<LookupSetting>k__BackingField");
    _ = model.Add(typeof(SearchPatternInTBsParams), false).AddField(3, "DesiredPage");
    _ = model.Add(typeof(SearchPatternInTBsParams), false).AddField(4, "PageSize");
    _ = model.Add(typeof(SearchPatternInTBsParams), false).AddField(5, "ForBrowseTerms");
    _ = model.Add(typeof(SearchPatternInTBsParams), false).AddField(6, "BeginsWithSearch");
    _ = model.Add(typeof(SearchPatternInTBsParams), false).AddField(7, "EntryId");
  }

  /// <summary>
  /// The starred-entry messages bind lower-case names, so these names must match the type's fields
  /// exactly, including case.
  /// </summary>
  private static void RegisterSetEntryStarredParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(SetEntryStarredParams), false).AddField(1, "tbGuid");
    _ = model.Add(typeof(SetEntryStarredParams), false).AddField(2, "entryId");
    _ = model.Add(typeof(SetEntryStarredParams), false).AddField(3, "isStarred");
  }

  private static void RegisterListStarredEntriesParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ListStarredEntriesParams), false).AddField(1, "tbGuid");
    _ = model.Add(typeof(ListStarredEntriesParams), false).AddField(2, "currentUserSid");
  }

  /// <summary>
  /// SearchTermsQueryJobResult carries only its list of SingleTBLookupResult. Each
  /// SingleTBLookupResult holds one termbase's guid, name, read-only flag, term extracts and
  /// permission.
  /// </summary>
  private static void RegisterSearchTermsQueryJobResult(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(SearchTermsQueryJobResult), false).AddField(1, "SingleTBLookupResults");

  private static void RegisterSingleTBLookupResult(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(SingleTBLookupResult), false).AddField(1, "TBGuid");
    _ = model.Add(typeof(SingleTBLookupResult), false).AddField(2, "TBName");
    _ = model.Add(typeof(SingleTBLookupResult), false).AddField(3, "IsReadOnlyTB");
    _ = model.Add(typeof(SingleTBLookupResult), false).AddField(4, "TermExtractList");
    _ = model.Add(typeof(SingleTBLookupResult), false).AddField(5, "Permission");
  }

  /// <summary>
  /// GetEntryHistoryParams maps all three members through auto-property backing fields, numbered 1
  /// to 3.
  /// </summary>
  private static void RegisterGetEntryHistoryParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(GetEntryHistoryParams), false).AddField(1, "<TermBaseGuid>k__BackingField");
    _ = model.Add(typeof(GetEntryHistoryParams), false).AddField(2, "<EntryId>k__BackingField");
    _ = model.Add(typeof(GetEntryHistoryParams), false).AddField(3, "<EntryNeedsModeration>k__BackingField");
  }

  private static void RegisterListTBEntriesDetailedParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(ListTBEntriesDetailedParams), false).AddField(1, "<ResourcesToLoad>k__BackingField");
    _ = model.Add(typeof(ListTBEntriesDetailedParams), false).AddField(2, "<IncludeEntryHistory>k__BackingField");
  }

  /// <summary>
  /// ListTBEntriesDetailedResult is registered without fields. The detail travels in EntriesOfTB
  /// and TBEntryDetailed, which are mapped below.
  /// </summary>
  private static void RegisterListTBEntriesDetailedResult(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(ListTBEntriesDetailedResult), false);

  private static void RegisterEntriesOfTB(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(EntriesOfTB), false).AddField(1, "<TBEntries>k__BackingField");
    _ = model.Add(typeof(EntriesOfTB), false).AddField(2, "<TBLanguages>k__BackingField");
  }

  /// <summary>
  /// TBEntryDetailed pairs the entry with its history. ListTBEntriesDetailedParams'
  /// IncludeEntryHistory flag is the request side of that history.
  /// </summary>
  private static void RegisterTBEntryDetailed(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TBEntryDetailed), false).AddField(1, "tbEntry");
    _ = model.Add(typeof(TBEntryDetailed), false).AddField(2, "tbEntryHistory");
  }

  /// <summary>
  /// The filter guid is bound through a backing field, while the QTerm-specific metas flag is bound
  /// by its own name.
  /// </summary>
  private static void RegisterBeginExportToTBXParams(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(BeginExportToTBXParams), false).AddField(1, "<TbFilterGuid>k__BackingField");
    _ = model.Add(typeof(BeginExportToTBXParams), false).AddField(2, "ExportQTermSpecificMetas");
  }

  /// <summary>
  /// CSVExportOptions maps the multiline and zipped flags, the delimiter, the meta and entry
  /// filters and the languages, as fields 1 to 6.
  /// </summary>
  private static void RegisterCSVExportOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(CSVExportOptions), false).AddField(1, "Multiline");
    _ = model.Add(typeof(CSVExportOptions), false).AddField(2, "Zipped");
    _ = model.Add(typeof(CSVExportOptions), false).AddField(3, "Delimiter");
    _ = model.Add(typeof(CSVExportOptions), false).AddField(4, "MetaFilter");
    _ = model.Add(typeof(CSVExportOptions), false).AddField(5, "EntryFilter");
    _ = model.Add(typeof(CSVExportOptions), false).AddField(6, "Languages");
  }

  /// <summary>
  /// TMRepositoryIntegrationSettings maps two web addresses, default credentials, user sids and the
  /// login method as fields 1 to 6. The repository types that follow (RepoUser, RepoLang,
  /// TMQueryAttribute, TMQueryClassificationValue and RepoQuery) are each mapped by plain member
  /// names, numbered from 1.
  /// </summary>
  private static void RegisterTMRepositoryIntegrationSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TMRepositoryIntegrationSettings), false).AddField(1, "RepoAPIWebServiceUrl");
    _ = model.Add(typeof(TMRepositoryIntegrationSettings), false).AddField(2, "RepoWebsiteUrl");
    _ = model.Add(typeof(TMRepositoryIntegrationSettings), false).AddField(3, "DefaultUserName");
    _ = model.Add(typeof(TMRepositoryIntegrationSettings), false).AddField(4, "DefaultPasswordHash");
    _ = model.Add(typeof(TMRepositoryIntegrationSettings), false).AddField(5, "UserSids");
    _ = model.Add(typeof(TMRepositoryIntegrationSettings), false).AddField(6, "LoginMethod");
  }

  private static void RegisterRepoUser(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(RepoUser), false).AddField(1, "Name");
    _ = model.Add(typeof(RepoUser), false).AddField(2, "IsDisabled");
    _ = model.Add(typeof(RepoUser), false).AddField(3, "Role");
  }

  private static void RegisterRepoLang(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(RepoLang), false).AddField(1, "Code");
    _ = model.Add(typeof(RepoLang), false).AddField(2, "LanguageID");
  }

  private static void RegisterTMQueryAttribute(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TMQueryAttribute), false).AddField(1, "AttributeId");
    _ = model.Add(typeof(TMQueryAttribute), false).AddField(2, "Name");
    _ = model.Add(typeof(TMQueryAttribute), false).AddField(3, "AttributeType");
  }

  private static void RegisterTMQueryClassificationValue(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(TMQueryClassificationValue), false).AddField(1, "ClassificationId");
    _ = model.Add(typeof(TMQueryClassificationValue), false).AddField(2, "Name");
  }

  private static void RegisterRepoQuery(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(RepoQuery), false).AddField(1, "Date");
    _ = model.Add(typeof(RepoQuery), false).AddField(2, "Description");
    _ = model.Add(typeof(RepoQuery), false).AddField(3, "Name");
    _ = model.Add(typeof(RepoQuery), false).AddField(4, "QueryID");
    _ = model.Add(typeof(RepoQuery), false).AddField(5, "State");
  }

  /// <summary>
  /// The login types come last. The certificate login info sends the client product and the UI
  /// language code. The server-to-server request sends the client product, and its reply carries
  /// the server version.
  /// </summary>
  private static void RegisterLoginWithCertificateClientInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
  {
    _ = model.Add(typeof(LoginWithCertificateClientInfo), false).AddField(1, "ClientProduct");
    _ = model.Add(typeof(LoginWithCertificateClientInfo), false).AddField(2, "UILangCode");
  }

  private static void RegisterServerToServerLoginInfoRequest(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(ServerToServerLoginInfoRequest), false).AddField(1, "ClientProduct");

  private static void RegisterServerToServerLoginInfo(this ProtoBuf.Meta.RuntimeTypeModel model) => _ = model.Add(typeof(ServerToServerLoginInfo), false).AddField(1, "ServerVersion");

  #endregion
}
}
