/*
 * Builds a protobuf-net RuntimeTypeModel by hand for termbase metadata definitions, entry-history
 * records, relationship infos, client-data envelopes, project infos and termbase and
 * translation-memory engine objects. Each method registers one type with applyDefaultBehaviour set
 * to false, so no attribute or convention inference happens and only the members named in AddField
 * calls are serialized, under the given numbers. Calling model.Add again for a type that is
 * already known returns the same MetaType, so the lines of one method add fields to a single
 * registration. Base types declare their derived types with AddSubType, and the subtype numbers
 * mark the concrete type on the wire. These field and subtype numbers form the wire contract: both
 * ends must build the same model, and existing numbers must not be reused or reassigned.
 */
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Languages;
using RentaZo.Muse.Common.ResourceConsole;
using RentaZo.TranslationEnvironment;
using RentaZo.TBEngineWrapper;
using RentaZo.TMEngineWrapper;
using BuildSession = RentaZo.TMEngineWrapper.BuildSession;
using ModifSession = RentaZo.TMEngineWrapper.ModifSession;
using Language = RentaZo.Languages.Language;
using TBEntryRelationship = RentaZo.Termbase.Common.Server.TBEntryRelationship;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.TranslationMemory.Common;
using ProtoBuf.Meta;

namespace RentaZo.Server.Api.Desktop.Model;

public static partial class ProtoBufExtensions
{
    /// <summary>
    /// Registers the type with no members of its own. It must still be known to the model so that
    /// subtype tag 18 on TBMetaDefinition can name it, and only the inherited base fields carry its
    /// data.
    /// </summary>
    private static void RegisterTBIntegerVectorMetaDefinition(this RuntimeTypeModel model)
    {
        model.Add(typeof(TBIntegerVectorMetaDefinition), false);
    }

    /// <summary>
    /// Maps the nine common definition members to fields 1 to 9 and reserves 10 to 18 for the
    /// concrete definition kinds, so a serialized TBMetaDefinition records which derived class it
    /// was.
    /// </summary>
    private static void RegisterTBMetaDefinition(this RuntimeTypeModel model)
    {
        // AddField binds by member name, so the string must match a field or property declared on
        // the type. Renaming that member without updating this string breaks the registration.
        model.Add(typeof(TBMetaDefinition), false).AddField(1, "id");
        model.Add(typeof(TBMetaDefinition), false).AddField(2, "name");
        model.Add(typeof(TBMetaDefinition), false).AddField(3, "scope");
        model.Add(typeof(TBMetaDefinition), false).AddField(4, "builtIn");
        model.Add(typeof(TBMetaDefinition), false).AddField(5, "readOnly");
        model.Add(typeof(TBMetaDefinition), false).AddField(6, "description");
        model.Add(typeof(TBMetaDefinition), false).AddField(7, "unique");
        model.Add(typeof(TBMetaDefinition), false).AddField(8, "required");
        model.Add(typeof(TBMetaDefinition), false).AddField(9, "defaultValue");
        // Subtype numbers share the base's number space and must not overlap fields 1 to 9. A new
        // definition kind needs an unused number such as 19. Changing an existing number makes
        // data written under the old one map to a different kind or to none.
        model.Add(typeof(TBMetaDefinition), false).AddSubType(10, typeof(TBStringMetaDefinition)).AddSubType(11, typeof(TBIntegerMetaDefinition)).AddSubType(12, typeof(TBFloatingPointMetaDefinition)).AddSubType(13, typeof(TBBooleanMetaDefinition)).AddSubType(14, typeof(TBDateTimeMetaDefinition)).AddSubType(15, typeof(TBImageMetaDefinition)).AddSubType(16, typeof(TBCaseSenseMetaDefinition)).AddSubType(17, typeof(TBPartialMatchMetaDefinition)).AddSubType(18, typeof(TBIntegerVectorMetaDefinition));
    }

    /// <summary>
    /// Three members in fields 1 to 3. Only these named members go on the wire, because default
    /// behaviour is off.
    /// </summary>
    private static void RegisterQTermTermbasesParam(this RuntimeTypeModel model)
    {
        model.Add(typeof(QTermTermbasesParam), false).AddField(1, "LanguagesParam");
        model.Add(typeof(QTermTermbasesParam), false).AddField(2, "TBInfos");
        model.Add(typeof(QTermTermbasesParam), false).AddField(3, "ExcludeLanguages");
    }

    private static void RegisterQTermTermbasesClientData(this RuntimeTypeModel model)
    {
        // Null reference members are not written, so a message that sets only Termbases carries
        // just field 2.
        model.Add(typeof(QTermTermbasesClientData), false).AddField(1, "Languages");
        model.Add(typeof(QTermTermbasesClientData), false).AddField(2, "Termbases");
    }

    /// <summary>
    /// Field 5 holds settings as an XML string, so its structure is opaque to this model and is
    /// passed through as text.
    /// </summary>
    private static void RegisterQTermPrintTermsClientData(this RuntimeTypeModel model)
    {
        model.Add(typeof(QTermPrintTermsClientData), false).AddField(1, "Languages");
        model.Add(typeof(QTermPrintTermsClientData), false).AddField(2, "TBName");
        model.Add(typeof(QTermPrintTermsClientData), false).AddField(3, "Filters");
        model.Add(typeof(QTermPrintTermsClientData), false).AddField(4, "Termbases");
        model.Add(typeof(QTermPrintTermsClientData), false).AddField(5, "SettingsXml");
    }

    /// <summary>
    /// The nine members are independent and each is optional on the wire. A message that sets only
    /// Entry serializes just field 2, and the other members keep their defaults after
    /// deserialization.
    /// </summary>
    private static void RegisterQTermGeneralClientData(this RuntimeTypeModel model)
    {
        model.Add(typeof(QTermGeneralClientData), false).AddField(1, "EntryRelationShips");
        model.Add(typeof(QTermGeneralClientData), false).AddField(2, "Entry");
        model.Add(typeof(QTermGeneralClientData), false).AddField(3, "Entries");
        model.Add(typeof(QTermGeneralClientData), false).AddField(4, "GlobalInfo");
        model.Add(typeof(QTermGeneralClientData), false).AddField(5, "MetaDefinitions");
        model.Add(typeof(QTermGeneralClientData), false).AddField(6, "Filters");
        model.Add(typeof(QTermGeneralClientData), false).AddField(7, "ProfileBrowseTermBaseSettingsXml");
        model.Add(typeof(QTermGeneralClientData), false).AddField(8, "TermbasePermission");
        model.Add(typeof(QTermGeneralClientData), false).AddField(9, "EntryHistory");
    }

    /// <summary>
    /// Numbering is per type. tbGuid and relationshipType are 1 and 2 here and in
    /// NewTBEntryRelationshipInfo, but DeleteTBEntryRelationshipInfo puts relationshipType at 4, so
    /// these layouts cannot be swapped.
    /// </summary>
    private static void RegisterTBEntryRelationshipInfoEx(this RuntimeTypeModel model)
    {
        model.Add(typeof(TBEntryRelationship.TBEntryRelationshipInfoEx), false).AddField(1, "tbGuid");
        model.Add(typeof(TBEntryRelationship.TBEntryRelationshipInfoEx), false).AddField(2, "relationshipType");
        model.Add(typeof(TBEntryRelationship.TBEntryRelationshipInfoEx), false).AddField(3, "targetEntry");
    }

    /// <summary>
    /// Has no members of its own. Only subtype tag 3 on TBEntryHistoryBase tells an entry-created
    /// record apart, and its modified and modifier values travel in the base fields.
    /// </summary>
    private static void RegisterEntryCreatedTBEntryHistory(this RuntimeTypeModel model)
    {
        model.Add(typeof(EntryCreatedTBEntryHistory), false);
    }

    /// <summary>
    /// Like the created record, this carries nothing of its own and is identified only by subtype
    /// tag 4.
    /// </summary>
    private static void RegisterEntryDeletedTBEntryHistory(this RuntimeTypeModel model)
    {
        model.Add(typeof(EntryDeletedTBEntryHistory), false);
    }

    private static void RegisterLanguageAddedTBEntryHistory(this RuntimeTypeModel model)
    {
        // langCode can use number 1 even though the base also uses 1 for modified. In protobuf-net
        // inheritance, the derived members sit in a nested message under the subtype tag, so the
        // two never meet.
        model.Add(typeof(LanguageAddedTBEntryHistory), false).AddField(1, "langCode");
    }

    private static void RegisterTermAddedTBEntryHistory(this RuntimeTypeModel model)
    {
        // Field 2 holds the term text that was added for the language in field 1.
        model.Add(typeof(TermAddedTBEntryHistory), false).AddField(1, "langCode");
        model.Add(typeof(TermAddedTBEntryHistory), false).AddField(2, "term");
    }

    private static void RegisterTermModifiedTBEntryHistory(this RuntimeTypeModel model)
    {
        // Holds both the old and the new term text in fields 2 and 3, so one record describes the
        // whole change.
        model.Add(typeof(TermModifiedTBEntryHistory), false).AddField(1, "langCode");
        model.Add(typeof(TermModifiedTBEntryHistory), false).AddField(2, "termOld");
        model.Add(typeof(TermModifiedTBEntryHistory), false).AddField(3, "termNew");
    }

    private static void RegisterMetaAddedTBEntryHistory(this RuntimeTypeModel model)
    {
        // The added, modified and deleted meta records use the same four names and numbers. They
        // are still separate messages, and only tags 8, 9 and 10 on the base tell them apart.
        model.Add(typeof(MetaAddedTBEntryHistory), false).AddField(1, "langCode");
        model.Add(typeof(MetaAddedTBEntryHistory), false).AddField(2, "term");
        model.Add(typeof(MetaAddedTBEntryHistory), false).AddField(3, "metaName");
        model.Add(typeof(MetaAddedTBEntryHistory), false).AddField(4, "level");
    }

    private static void RegisterMetaModifiedTBEntryHistory(this RuntimeTypeModel model)
    {
        // Same layout as the meta-added record. Keep the three types in step if a member is added
        // to one of them.
        model.Add(typeof(MetaModifiedTBEntryHistory), false).AddField(1, "langCode");
        model.Add(typeof(MetaModifiedTBEntryHistory), false).AddField(2, "term");
        model.Add(typeof(MetaModifiedTBEntryHistory), false).AddField(3, "metaName");
        model.Add(typeof(MetaModifiedTBEntryHistory), false).AddField(4, "level");
    }

    private static void RegisterMetaDeletedTBEntryHistory(this RuntimeTypeModel model)
    {
        // Same four-field layout again, told apart by subtype tag 10.
        model.Add(typeof(MetaDeletedTBEntryHistory), false).AddField(1, "langCode");
        model.Add(typeof(MetaDeletedTBEntryHistory), false).AddField(2, "term");
        model.Add(typeof(MetaDeletedTBEntryHistory), false).AddField(3, "metaName");
        model.Add(typeof(MetaDeletedTBEntryHistory), false).AddField(4, "level");
    }

    private static void RegisterTermDeletedTBEntryHistory(this RuntimeTypeModel model)
    {
        // Mirrors TermAddedTBEntryHistory field for field, but it is a different subtype (11
        // rather than 6).
        model.Add(typeof(TermDeletedTBEntryHistory), false).AddField(1, "langCode");
        model.Add(typeof(TermDeletedTBEntryHistory), false).AddField(2, "term");
    }

    private static void RegisterLanguageDeletedTBEntryHistory(this RuntimeTypeModel model)
    {
        // Mirrors LanguageAddedTBEntryHistory, separated from it only by subtype tag 12.
        model.Add(typeof(LanguageDeletedTBEntryHistory), false).AddField(1, "langCode");
    }

    /// <summary>
    /// Traced example: a TermModifiedTBEntryHistory is written as base fields 1 and 2 plus a nested
    /// message under tag 7. That nested message holds langCode, termOld and termNew as fields 1, 2
    /// and 3.
    /// </summary>
    private static void RegisterTBEntryHistoryBase(this RuntimeTypeModel model)
    {
        model.Add(typeof(TBEntryHistoryBase), false).AddField(1, "modified");
        model.Add(typeof(TBEntryHistoryBase), false).AddField(2, "modifier");
        // The ten history kinds take tags 3 to 12, above the base's two fields. When a list typed
        // as TBEntryHistoryBase is read back, these tags decide which concrete class each item
        // becomes, so a new kind needs a fresh number.
        model.Add(typeof(TBEntryHistoryBase), false)
            .AddSubType(3, typeof(EntryCreatedTBEntryHistory))
            .AddSubType(4, typeof(EntryDeletedTBEntryHistory))
            .AddSubType(5, typeof(LanguageAddedTBEntryHistory))
            .AddSubType(6, typeof(TermAddedTBEntryHistory))
            .AddSubType(7, typeof(TermModifiedTBEntryHistory))
            .AddSubType(8, typeof(MetaAddedTBEntryHistory))
            .AddSubType(9, typeof(MetaModifiedTBEntryHistory))
            .AddSubType(10, typeof(MetaDeletedTBEntryHistory))
            .AddSubType(11, typeof(TermDeletedTBEntryHistory))
            .AddSubType(12, typeof(LanguageDeletedTBEntryHistory));
    }

    private static void RegisterNewTBEntryRelationshipInfo(this RuntimeTypeModel model)
    {
        // Refers to entries by ID in fields 3 and 4, while TBEntryRelationshipInfoEx carries a
        // targetEntry member in field 3.
        model.Add(typeof(TBEntryRelationship.NewTBEntryRelationshipInfo), false).AddField(1, "tbGuid");
        model.Add(typeof(TBEntryRelationship.NewTBEntryRelationshipInfo), false).AddField(2, "relationshipType");
        model.Add(typeof(TBEntryRelationship.NewTBEntryRelationshipInfo), false).AddField(3, "sourceEntryID");
        model.Add(typeof(TBEntryRelationship.NewTBEntryRelationshipInfo), false).AddField(4, "targetEntryID");
    }

    private static void RegisterDeleteTBEntryRelationshipInfo(this RuntimeTypeModel model)
    {
        // Same members as NewTBEntryRelationshipInfo but in a different order: here sourceEntryID
        // is 2 and relationshipType is 4.
        model.Add(typeof(TBEntryRelationship.DeleteTBEntryRelationshipInfo), false).AddField(1, "tbGuid");
        model.Add(typeof(TBEntryRelationship.DeleteTBEntryRelationshipInfo), false).AddField(2, "sourceEntryID");
        model.Add(typeof(TBEntryRelationship.DeleteTBEntryRelationshipInfo), false).AddField(3, "targetEntryID");
        model.Add(typeof(TBEntryRelationship.DeleteTBEntryRelationshipInfo), false).AddField(4, "relationshipType");
    }

    /// <summary>
    /// Registered with no members, so any implementation is written as an empty message unless it
    /// has its own registration.
    /// </summary>
    private static void RegisterITBExportHandler(this RuntimeTypeModel model)
    {
        model.Add(typeof(ITBExportHandler), false);
    }

    private static void RegisterAsyncResourceLoader(this RuntimeTypeModel model)
    {
        // This type is subtype 9 of AsyncLookupHandlerBase. Its own field 1 lives in the nested
        // subtype message and does not clash with the base's fields 1 to 6.
        model.Add(typeof(AsyncResourceLoader), false).AddField(1, "handler");
    }

    private static void Register_BridarixUtils_LRUCache_RegisterInt32_RegisterItemDescriptor(this RuntimeTypeModel model)
    {
        // The registration covers only this closed generic type. An LRUCache with other type
        // arguments is a separate type for the model. Only maxSize is mapped, so the cached items
        // are not transmitted.
        model.Add(typeof(LRUCache<int, ItemDescriptor>), false).AddField(1, "maxSize");
    }

    private static void RegisterLocalHeavyResourceHandlerBase(this RuntimeTypeModel model)
    {
        // Maps two members of this base type, guid and disposed. It declares no subtypes here.
        model.Add(typeof(LocalHeavyResourceHandlerBase), false).AddField(1, "guid");
        model.Add(typeof(LocalHeavyResourceHandlerBase), false).AddField(2, "disposed");
    }

    private static void RegisterTermBase(this RuntimeTypeModel model)
    {
        // Serializes private state by member name, including m_SatelliteManager and m_ThreadGuard.
        // Whatever those members hold must itself be serializable by this model.
        model.Add(typeof(TermBase), false).AddField(1, "m_SatelliteManager");
        model.Add(typeof(TermBase), false).AddField(2, "m_ThreadGuard");
        model.Add(typeof(TermBase), false).AddField(3, "m_BasePath");
        model.Add(typeof(TermBase), false).AddField(4, "m_Name");
        model.Add(typeof(TermBase), false).AddField(5, "m_Guid");
    }

    private static void RegisterAsyncLookupHandlerBase(this RuntimeTypeModel model)
    {
        // Fields 1 to 6 are the base's own members, and subtype 9 names AsyncResourceLoader.
        // Numbers 7 and 8 are unused here, which is allowed because numbers only need to be unique
        // within the type.
        model.Add(typeof(AsyncLookupHandlerBase), false).AddField(1, "disposed");
        model.Add(typeof(AsyncLookupHandlerBase), false).AddField(2, "exiting");
        model.Add(typeof(AsyncLookupHandlerBase), false).AddField(3, "cancelled");
        model.Add(typeof(AsyncLookupHandlerBase), false).AddField(4, "processing");
        model.Add(typeof(AsyncLookupHandlerBase), false).AddField(5, "sourceForLog");
        model.Add(typeof(AsyncLookupHandlerBase), false).AddField(6, "ExitAbortTimeout");
        // A new derived handler needs a number that differs from 1 to 6 and from 9.
        model.Add(typeof(AsyncLookupHandlerBase), false).AddSubType(9, typeof(AsyncResourceLoader));
    }

    private static void RegisterTBSatelliteManager(this RuntimeTypeModel model)
    {
        // Only the directory member is carried, so any other state of the satellite manager is
        // rebuilt or left at its default on the receiving side.
        model.Add(typeof(TBSatelliteManager), false).AddField(1, "resourceDirectory");
    }

    private static void RegisterThreadGuard(this RuntimeTypeModel model)
    {
        // The three members are written as plain values, so a deserialized guard starts with the
        // counts and timestamp of the moment it was written.
        model.Add(typeof(ThreadGuard), false).AddField(1, "ilkDisposing");
        model.Add(typeof(ThreadGuard), false).AddField(2, "ilkActivities");
        model.Add(typeof(ThreadGuard), false).AddField(3, "ilkLastAccessedTicks");
    }

    private static void RegisterTranslationMemory(this RuntimeTypeModel model)
    {
        // Fully qualified because within namespace RentaZo an unqualified TranslationMemory
        // resolves to the RentaZo.TranslationMemory namespace before any using directive is
        // considered.
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(1, "m_Constructed");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(2, "m_ThreadGuard");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(3, "m_BasePathAsKnownByCaller");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(4, "m_Name");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(5, "m_Guid");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(6, "m_SrcCulture");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(7, "m_TrgCulture");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(8, "m_SimWordThreshold");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(9, "m_SimWordThresholdR");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(10, "m_ReverseIndex");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(11, "m_UseContext");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(12, "m_IceSpice");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(13, "m_RtlSource");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(14, "m_RtlTarget");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(15, "m_SingleBuildSession");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(16, "m_SingleModifSession");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(17, "m_MaintenanceSessionRunning");
        // The session counters and flags in fields 15 to 21 are plain snapshot values. A
        // deserialized instance reports the sessions that were running when it was serialized.
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(18, "m_nBuildSessionsRunning");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(19, "m_nModifSessionsRunning");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(20, "m_nQuerySessionsRunning");
        model.Add(typeof(RentaZo.TMEngineWrapper.TranslationMemory), false).AddField(21, "m_OpenedForRepair");
    }

    private static void RegisterLanguagePair(this RuntimeTypeModel model)
    {
        // Source and target take fields 1 and 2 in that order.
        model.Add(typeof(LanguagePair), false).AddField(1, "source");
        model.Add(typeof(LanguagePair), false).AddField(2, "target");
    }

    private static void RegisterMuseProjectInfo(this RuntimeTypeModel model)
    {
        // This type is subtype 4 of ResourceProjectInfo and adds a single field of its own.
        model.Add(typeof(MuseProjectInfo), false).AddField(1, "GlobalInfo");
    }

    private static void RegisterTBSettings(this RuntimeTypeModel model)
    {
        // No members are mapped, so a TBSettings instance is written as an empty message and none
        // of its own state is carried.
        model.Add(typeof(TBSettings), false);
    }

    private static void RegisterTBEntryInfo(this RuntimeTypeModel model)
    {
        // Shares numbers 1 to 5 with TMEntryInfo, but field 6 differs: sourceLangName here,
        // CustomFieldValues there.
        model.Add(typeof(TBEntryInfo), false).AddField(1, "Subject");
        model.Add(typeof(TBEntryInfo), false).AddField(2, "Domain");
        model.Add(typeof(TBEntryInfo), false).AddField(3, "ClientID");
        model.Add(typeof(TBEntryInfo), false).AddField(4, "ProjectID");
        model.Add(typeof(TBEntryInfo), false).AddField(5, "UserName");
        model.Add(typeof(TBEntryInfo), false).AddField(6, "sourceLangName");
        model.Add(typeof(TBEntryInfo), false).AddField(7, "targetLangName");
    }

    private static void RegisterTBProjectInfo(this RuntimeTypeModel model)
    {
        // As subtype 2 of ResourceProjectInfo, fields 1 to 9 sit in the nested message, while
        // LanguageCode is written in the base part under its own field 1.
        model.Add(typeof(TBProjectInfo), false).AddField(1, "Username");
        model.Add(typeof(TBProjectInfo), false).AddField(2, "PasswordHash");
        model.Add(typeof(TBProjectInfo), false).AddField(3, "IsPrimary");
        model.Add(typeof(TBProjectInfo), false).AddField(4, "TargetLanguage");
        model.Add(typeof(TBProjectInfo), false).AddField(5, "Rank");
        model.Add(typeof(TBProjectInfo), false).AddField(6, "ExcludeFromQA");
        model.Add(typeof(TBProjectInfo), false).AddField(7, "tbGlobalInfo");
        model.Add(typeof(TBProjectInfo), false).AddField(8, "tbSettings");
        model.Add(typeof(TBProjectInfo), false).AddField(9, "filterGuid");
    }

    private static void RegisterTMEntryInfo(this RuntimeTypeModel model)
    {
        model.Add(typeof(TMEntryInfo), false).AddField(1, "Subject");
        model.Add(typeof(TMEntryInfo), false).AddField(2, "Domain");
        model.Add(typeof(TMEntryInfo), false).AddField(3, "ClientID");
        model.Add(typeof(TMEntryInfo), false).AddField(4, "ProjectID");
        model.Add(typeof(TMEntryInfo), false).AddField(5, "UserName");
        model.Add(typeof(TMEntryInfo), false).AddField(6, "CustomFieldValues");
    }

    private static void RegisterTMProjectInfo(this RuntimeTypeModel model)
    {
        // As subtype 3 of ResourceProjectInfo, this is laid out like TBProjectInfo but has
        // IsMaster at 4, and its global info moves to field 6.
        model.Add(typeof(TMProjectInfo), false).AddField(1, "Username");
        model.Add(typeof(TMProjectInfo), false).AddField(2, "PasswordHash");
        model.Add(typeof(TMProjectInfo), false).AddField(3, "IsPrimary");
        model.Add(typeof(TMProjectInfo), false).AddField(4, "IsMaster");
        model.Add(typeof(TMProjectInfo), false).AddField(5, "languageCode");
        model.Add(typeof(TMProjectInfo), false).AddField(6, "tmGlobalInfo");
    }

    private static void RegisterBuildSession(this RuntimeTypeModel model)
    {
        // Private session state mapped by name. m_EntryCount at field 10 exists only in this
        // session type.
        model.Add(typeof(BuildSession), false).AddField(1, "m_ThreadGuard");
        model.Add(typeof(BuildSession), false).AddField(2, "m_ParentActivityScope");
        model.Add(typeof(BuildSession), false).AddField(3, "m_MyTranslationMemory");
        model.Add(typeof(BuildSession), false).AddField(4, "m_ReverseIndex");
        model.Add(typeof(BuildSession), false).AddField(5, "m_KoreanSource");
        model.Add(typeof(BuildSession), false).AddField(6, "m_KoreanTarget");
        model.Add(typeof(BuildSession), false).AddField(7, "m_RtlSource");
        model.Add(typeof(BuildSession), false).AddField(8, "m_RtlTarget");
        model.Add(typeof(BuildSession), false).AddField(9, "m_MemoryName");
        model.Add(typeof(BuildSession), false).AddField(10, "m_EntryCount");
        model.Add(typeof(BuildSession), false).AddField(11, "m_SegmentXml");
        model.Add(typeof(BuildSession), false).AddField(12, "m_UseContext");
        model.Add(typeof(BuildSession), false).AddField(13, "m_IceSpice");
        model.Add(typeof(BuildSession), false).AddField(14, "m_Guid");
        model.Add(typeof(BuildSession), false).AddField(15, "m_SrcCulture");
        model.Add(typeof(BuildSession), false).AddField(16, "m_TrgCulture");
    }

    private static void RegisterModifSession(this RuntimeTypeModel model)
    {
        // Uses many of the BuildSession member names, but m_SrcCulture is 4 here and 15 there, so
        // the two layouts are not interchangeable.
        model.Add(typeof(ModifSession), false).AddField(1, "m_ThreadGuard");
        model.Add(typeof(ModifSession), false).AddField(2, "m_ParentActivityScope");
        model.Add(typeof(ModifSession), false).AddField(3, "m_MyTranslationMemory");
        model.Add(typeof(ModifSession), false).AddField(4, "m_SrcCulture");
        model.Add(typeof(ModifSession), false).AddField(5, "m_TrgCulture");
        model.Add(typeof(ModifSession), false).AddField(6, "m_ReverseIndex");
        model.Add(typeof(ModifSession), false).AddField(7, "m_KoreanSource");
        model.Add(typeof(ModifSession), false).AddField(8, "m_KoreanTarget");
        model.Add(typeof(ModifSession), false).AddField(9, "m_RtlSource");
        model.Add(typeof(ModifSession), false).AddField(10, "m_RtlTarget");
        model.Add(typeof(ModifSession), false).AddField(11, "m_MemoryName");
        model.Add(typeof(ModifSession), false).AddField(12, "m_SegmentXml");
        model.Add(typeof(ModifSession), false).AddField(13, "m_UseContext");
        model.Add(typeof(ModifSession), false).AddField(14, "m_IceSpice");
        model.Add(typeof(ModifSession), false).AddField(15, "m_Guid");
    }

    private static void Register_RentaZoLanguages_Language(this RuntimeTypeModel model)
    {
        // Language here is the alias for RentaZo.Languages.Language, so this registers that type
        // rather than any other type of the same name.
        model.Add(typeof(Language), false).AddField(1, "langCode");
        model.Add(typeof(Language), false).AddField(2, "displayName");
    }

    private static void RegisterResourceProjectInfo(this RuntimeTypeModel model)
    {
        // Subtypes 2, 3 and 4 make a ResourceProjectInfo reference round-trip as the right derived
        // project-info class. Field 1 must stay clear of those numbers.
        model.Add(typeof(ResourceProjectInfo), false).AddField(1, "LanguageCode");
        model.Add(typeof(ResourceProjectInfo), false)
            .AddSubType(2, typeof(TBProjectInfo))
            .AddSubType(3, typeof(TMProjectInfo))
            .AddSubType(4, typeof(MuseProjectInfo));
    }

    private static void RegisterTBLookupSettings(this RuntimeTypeModel model)
    {
        // Four members in fields 1 to 4. Only these named members are serialized.
        model.Add(typeof(TBLookupSettings), false).AddField(1, "LangCodePair");
        model.Add(typeof(TBLookupSettings), false).AddField(2, "SourceTermLookup");
        model.Add(typeof(TBLookupSettings), false).AddField(3, "TBIDs");
        model.Add(typeof(TBLookupSettings), false).AddField(4, "ExcludeTopics");
    }

    private static void RegisterActivityScope(this RuntimeTypeModel model)
    {
        // ActivityScope is nested in ThreadGuard. Only these two members, in fields 1 and 2, are
        // serialized.
        model.Add(typeof(ThreadGuard.ActivityScope), false).AddField(1, "tg");
        model.Add(typeof(ThreadGuard.ActivityScope), false).AddField(2, "dontUpdateTimestamp");
    }
}
