/*
 * Describes to a protobuf-net RuntimeTypeModel how licensing, login, audit-log, corpus-lookup and
 * reference-document types are laid out on the wire, by mapping numbered protobuf fields to named
 * members. Each method takes the model as an extension receiver and gets the type's MetaType with
 * Add(type, false), then attaches fields one at a time. Once a type is known, Add returns the
 * existing MetaType, so the repeated calls all build up a single entry. Passing false means
 * protobuf attributes on the types are not applied, so only the numbers listed here count. These
 * registrations have to run before the model serializes the types, because protobuf-net rejects
 * changes to a type once its serializer has been generated.
 */
using RentaZo.Networking.Common.AsiaOnlineMT;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.ServerConfig.ResourceAuditLog;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Transport;


namespace RentaZo.Server.Api.Desktop.Model;

public static partial class ProtoBufExtensions
{

    private static void RegisterMQAOLanguageMappings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // The member is named by a literal string, so the compiler does not check it. AddField
        // resolves the name by reflection when it runs, and a spelling that matches no member of
        // MQAOLanguageMappings makes registration throw rather than quietly drop the field.
        model.Add(typeof(MQAOLanguageMappings), false).AddField(1, "langMappins");
    }

    private static void RegisterMQAOLangMapping(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Numbers 1–4 are the wire identity of these members. Readers match data by number, not by
        // name, so renumbering or reusing a number breaks reading of data written with the current
        // layout. Renaming a member through nameof changes nothing on the wire.
        model.Add(typeof(MQAOLangMapping), false).AddField(1, nameof(MQAOLangMapping.MQLangCode));
        model.Add(typeof(MQAOLangMapping), false).AddField(2, nameof(MQAOLangMapping.MQLangName));
        model.Add(typeof(MQAOLangMapping), false).AddField(3, nameof(MQAOLangMapping.AOLangID));
        model.Add(typeof(MQAOLangMapping), false).AddField(4, nameof(MQAOLangMapping.AOLangName));
    }

    private static void RegisterCredentialInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Every Add(typeof(CredentialInfo), false) after the first returns the MetaType the first
        // one created, so the four fields accumulate on one definition. Their numbers must stay
        // distinct within the type.
        model.Add(typeof(CredentialInfo), false).AddField(1, nameof(CredentialInfo.Credential));
        model.Add(typeof(CredentialInfo), false).AddField(2, nameof(CredentialInfo.CredentialExpired));
        model.Add(typeof(CredentialInfo), false).AddField(3, nameof(CredentialInfo.ServerUrl));
        model.Add(typeof(CredentialInfo), false).AddField(4, nameof(CredentialInfo.SecondaryServerUrl));
    }

    private static void RegisterLicensesInUseResponse(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Only these two members take part in serialization. Because attributes are ignored under
        // the false flag, any other member of LicensesInUseResponse is neither written nor read.
        model.Add(typeof(LicensesInUseResponse), false).AddField(1, nameof(LicensesInUseResponse.AvailableLicenses));
        model.Add(typeof(LicensesInUseResponse), false).AddField(2, nameof(LicensesInUseResponse.LicensesInUse));
    }

    private static void RegisterLicenseAvailablity(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // The type name is used as spelled. Numbers 1–3 are the whole contract, so a member added
        // to the class stays off the wire until it gets its own number here.
        model.Add(typeof(LicenseAvailablity), false).AddField(1, nameof(LicenseAvailablity.LicenseType));
        model.Add(typeof(LicenseAvailablity), false).AddField(2, nameof(LicenseAvailablity.PoolSize));
        model.Add(typeof(LicenseAvailablity), false).AddField(3, nameof(LicenseAvailablity.Free));
    }

    private static void Register_RentaZoLicensingCommon_LicenseInUseInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Seven fields, numbered in member order. A new member can take 8 onward; giving an
        // existing number to a different member would make stored or in-flight data decode into
        // the wrong member.
        model.Add(typeof(LicenseInUseInfo), false).AddField(1, nameof(LicenseInUseInfo.LicenseId));
        model.Add(typeof(LicenseInUseInfo), false).AddField(2, nameof(LicenseInUseInfo.LicenseType));
        model.Add(typeof(LicenseInUseInfo), false).AddField(3, nameof(LicenseInUseInfo.ComputerName));
        model.Add(typeof(LicenseInUseInfo), false).AddField(4, nameof(LicenseInUseInfo.Fingerprint));
        model.Add(typeof(LicenseInUseInfo), false).AddField(5, nameof(LicenseInUseInfo.Username));
        model.Add(typeof(LicenseInUseInfo), false).AddField(6, nameof(LicenseInUseInfo.ProjectName));
        model.Add(typeof(LicenseInUseInfo), false).AddField(7, nameof(LicenseInUseInfo.InUseSince));
    }

    private static void RegisterGrantedComputerPermissionsResponse(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // A single field wraps the permissions. Each ComputerPermission inside it is encoded by
        // the layout from RegisterComputerPermission when that has run on the same model.
        model.Add(typeof(GrantedComputerPermissionsResponse), false).AddField(1, nameof(GrantedComputerPermissionsResponse.Permissions));
    }

    private static void RegisterComputerPermission(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Field numbers are local to each type. ComputerName and LicenseType sit at 2 and 3 here
        // and also in GrantToComputerRequest, but the two messages stay independent, and matching
        // numbers across types carry no meaning.
        model.Add(typeof(ComputerPermission), false).AddField(1, nameof(ComputerPermission.Id));
        model.Add(typeof(ComputerPermission), false).AddField(2, nameof(ComputerPermission.ComputerName));
        model.Add(typeof(ComputerPermission), false).AddField(3, nameof(ComputerPermission.LicenseType));
        model.Add(typeof(ComputerPermission), false).AddField(4, nameof(ComputerPermission.ExpirationDate));
    }

    private static void RegisterGrantToComputerRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Expiration is field 3 here, while ComputerPermission's ExpirationDate is field 4. Each
        // type's numbering stands alone, so the request and the permission share no layout.
        model.Add(typeof(GrantToComputerRequest), false).AddField(1, nameof(GrantToComputerRequest.ComputerName));
        model.Add(typeof(GrantToComputerRequest), false).AddField(2, nameof(GrantToComputerRequest.LicenseType));
        model.Add(typeof(GrantToComputerRequest), false).AddField(3, nameof(GrantToComputerRequest.Expiration));
    }

    private static void RegisterGetLogRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Three numbered filters. Protobuf readers skip field numbers they do not know, so adding
        // a fourth filter here leaves readers built on this three-field layout able to decode the
        // rest of the message.
        model.Add(typeof(GetLogRequest), false).AddField(1, nameof(GetLogRequest.FilterDateFrom));
        model.Add(typeof(GetLogRequest), false).AddField(2, nameof(GetLogRequest.FilterDateUntil));
        model.Add(typeof(GetLogRequest), false).AddField(3, nameof(GetLogRequest.FilterEvents));
    }

    private static void RegisterCALLogEntry(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Fields 1–6 describe the event, 7 is the granted license type, and 8–11 hold one
        // free-license count per kind. Each count is a separate field, so one can be added or
        // retired without moving the others.
        model.Add(typeof(CALLogEntry), false).AddField(1, nameof(CALLogEntry.Time));
        model.Add(typeof(CALLogEntry), false).AddField(2, nameof(CALLogEntry.ComputerName));
        model.Add(typeof(CALLogEntry), false).AddField(3, nameof(CALLogEntry.Fingerprint));
        model.Add(typeof(CALLogEntry), false).AddField(4, nameof(CALLogEntry.Username));
        model.Add(typeof(CALLogEntry), false).AddField(5, nameof(CALLogEntry.Project));
        model.Add(typeof(CALLogEntry), false).AddField(6, nameof(CALLogEntry.Event));
        model.Add(typeof(CALLogEntry), false).AddField(7, nameof(CALLogEntry.GrantedLicenseType));
        model.Add(typeof(CALLogEntry), false).AddField(8, nameof(CALLogEntry.FreePMLicenses));
        model.Add(typeof(CALLogEntry), false).AddField(9, nameof(CALLogEntry.FreeTProLicenses));
        model.Add(typeof(CALLogEntry), false).AddField(10, nameof(CALLogEntry.FreeWebLicenses));
        model.Add(typeof(CALLogEntry), false).AddField(11, nameof(CALLogEntry.FreeCustomerPortalLicenses));
    }

    private static void RegisterServerLoginInfoRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // The global:: prefix makes the name resolve from the root namespace, so a nested
        // namespace or type called RentaZo inside the current namespace cannot capture it.
        // ClientProduct is the only member on the wire.
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfoRequest), false).AddField(1, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfoRequest.ClientProduct));
    }

    private static void RegisterServerLoginInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Ten fields, with the OIDC entries at 8–10. A reader whose layout lists only 1–7 still
        // decodes those seven and skips the rest, because unknown field numbers are ignored when
        // reading.
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(1, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.IsGuestEnabled));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(2, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.ServerVersion));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(3, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.SupportedSsoTypes));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(4, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.LoginTicket));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(5, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.MinClientVersion));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(6, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.IsCloudServer));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(7, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.IsStandaloneCALServer));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(8, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.IsOidcLoginEnabled));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(9, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.OidcBackendBaseUrl));
        model.Add(typeof(global::RentaZo.Security.Client.Login.ServerLoginInfo), false).AddField(10, nameof(global::RentaZo.Security.Client.Login.ServerLoginInfo.OidcLoginPageUrl));
    }

    private static void RegisterResourceAuditLogSettings (this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // AuditLogEnabled is field 1, the LogEvent_ switches for each TM event are 2–9, purge
        // scheduling is 10–12 and the daily e-mail settings are 13–15. Protobuf gives field
        // numbers 1–15 a one-byte tag, so a sixteenth field would cost two bytes of tag per value.
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(1, nameof(ResourceAuditLogSettings.AuditLogEnabled));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(2, nameof(ResourceAuditLogSettings.LogEvent_TMEntryDelete));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(3, nameof(ResourceAuditLogSettings.LogEvent_TMExport));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(4, nameof(ResourceAuditLogSettings.LogEvent_TMImport));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(5, nameof(ResourceAuditLogSettings.LogEvent_TMCreate)); 
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(6, nameof(ResourceAuditLogSettings.LogEvent_TMDelete));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(7, nameof(ResourceAuditLogSettings.LogEvent_TMRename));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(8, nameof(ResourceAuditLogSettings.LogEvent_TMModifyProperties));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(9, nameof(ResourceAuditLogSettings.LogEvent_TMModifyPermissions));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(10, nameof(ResourceAuditLogSettings.AutomaticPurgeEnabled));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(11, nameof(ResourceAuditLogSettings.AutomaticPurgeScheduledDay));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(12, nameof(ResourceAuditLogSettings.AutomaticPurgeScheduledAtTime));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(13, nameof(ResourceAuditLogSettings.EmailLogOfLastDayEnabled));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(14, nameof(ResourceAuditLogSettings.EmailLogOfLastDayAtTime));
        model.Add(typeof(ResourceAuditLogSettings), false).AddField(15, nameof(ResourceAuditLogSettings.EmailLogOfLastDayEmailRecipients));

    }

    private static void RegisterResourceAuditLogDeleteRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // The only field is the cutoff date. If an incoming message lacks field 1, protobuf-net
        // leaves DeleteRecordsBeforeDate at whatever value construction of the object gave it.
        model.Add(typeof(ResourceAuditLogDeleteRequest), false).AddField(1, nameof(ResourceAuditLogDeleteRequest.DeleteRecordsBeforeDate));
    }

    private static void RegisterResourceAuditLogExportRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // StartDate and EndDate are independent fields. Nothing in this layout checks that the
        // start comes before the end, so any such rule belongs to the code that reads the request.
        model.Add(typeof(ResourceAuditLogExportRequest), false).AddField(1, nameof(ResourceAuditLogExportRequest.StartDate));
        model.Add(typeof(ResourceAuditLogExportRequest), false).AddField(2, nameof(ResourceAuditLogExportRequest.EndDate));
    }

    private static void RegisterCorpusListFilter(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Fourteen filter criteria. A criterion the sender leaves unset is absent from the wire,
        // and the receiving instance keeps its constructed value for it, so the receiver's
        // defaults decide what an omitted filter means.
        model.Add(typeof(CorpusListFilter), false).AddField(1, nameof(CorpusListFilter.Project));
        model.Add(typeof(CorpusListFilter), false).AddField(2, nameof(CorpusListFilter.Domain));
        model.Add(typeof(CorpusListFilter), false).AddField(3, nameof(CorpusListFilter.Client));
        model.Add(typeof(CorpusListFilter), false).AddField(4, nameof(CorpusListFilter.Subject));
        model.Add(typeof(CorpusListFilter), false).AddField(5, nameof(CorpusListFilter.Description));
        model.Add(typeof(CorpusListFilter), false).AddField(6, nameof(CorpusListFilter.IsPublished));
        model.Add(typeof(CorpusListFilter), false).AddField(7, nameof(CorpusListFilter.Languages));
        model.Add(typeof(CorpusListFilter), false).AddField(8, nameof(CorpusListFilter.LastUsedBefore));
        model.Add(typeof(CorpusListFilter), false).AddField(9, nameof(CorpusListFilter.LastUsedAfter));
        model.Add(typeof(CorpusListFilter), false).AddField(10, nameof(CorpusListFilter.LastModifiedBefore));
        model.Add(typeof(CorpusListFilter), false).AddField(11, nameof(CorpusListFilter.LastModifiedAfter));
        model.Add(typeof(CorpusListFilter), false).AddField(12, nameof(CorpusListFilter.NumberOfEntriesMin));
        model.Add(typeof(CorpusListFilter), false).AddField(13, nameof(CorpusListFilter.NumberOfEntriesMax));
        model.Add(typeof(CorpusListFilter), false).AddField(14, nameof(CorpusListFilter.UsedInProject));
    }

    private static void RegisterBatchOperationInputResources(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // When this member holds a collection, protobuf-net writes one repeated entry per element.
        // An empty collection and a null one both write nothing for field 1, so they read back
        // alike.
        model.Add(typeof(BatchOperationInputResources), false).AddField(1, nameof(BatchOperationInputResources.ResourcesGuids));
    }

    private static void RegisterBatchOperationResultResources(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Field 1 is the only member on the wire. Elements of ResourceList are encoded by whatever
        // layout the model holds for their own type.
        model.Add(typeof(BatchOperationResultResources), false).AddField(1, nameof(BatchOperationResultResources.ResourceList));
    }

    private static void RegisterCorpusLookupServerInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Only Guid and Options are mapped. A nested value in Options is encoded by its own type's
        // registration on this same model.
        model.Add(typeof(CorpusLookupServerInfo), false).AddField(1, nameof(CorpusLookupServerInfo.Guid));
        model.Add(typeof(CorpusLookupServerInfo), false).AddField(2, nameof(CorpusLookupServerInfo.Options));
    }

    private static void RegisterCorpusLookupSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Twelve lookup settings, numbered in declaration order. protobuf-net writes fields in
        // field-number order whatever order the AddField calls run in, so only the numbers fix the
        // layout.
        model.Add(typeof(CorpusLookupSettings), false).AddField(1, nameof(CorpusLookupSettings.SrcLangCode));
        model.Add(typeof(CorpusLookupSettings), false).AddField(2, nameof(CorpusLookupSettings.TrgLangCode));
        model.Add(typeof(CorpusLookupSettings), false).AddField(3, nameof(CorpusLookupSettings.PerformMonoLingLookup));
        model.Add(typeof(CorpusLookupSettings), false).AddField(4, nameof(CorpusLookupSettings.FragmentLookup));
        model.Add(typeof(CorpusLookupSettings), false).AddField(5, nameof(CorpusLookupSettings.LSCOptions));
        model.Add(typeof(CorpusLookupSettings), false).AddField(6, nameof(CorpusLookupSettings.MatchThreshold));
        model.Add(typeof(CorpusLookupSettings), false).AddField(7, nameof(CorpusLookupSettings.MaxHitCount));
        model.Add(typeof(CorpusLookupSettings), false).AddField(8, nameof(CorpusLookupSettings.AdjustFuzzyHits));
        model.Add(typeof(CorpusLookupSettings), false).AddField(9, nameof(CorpusLookupSettings.ITagStrictness));
        model.Add(typeof(CorpusLookupSettings), false).AddField(10, nameof(CorpusLookupSettings.ReportExactMatchIfNumbersReplaced));
        model.Add(typeof(CorpusLookupSettings), false).AddField(11, nameof(CorpusLookupSettings.StrictSubLangMatching));
        model.Add(typeof(CorpusLookupSettings), false).AddField(12, nameof(CorpusLookupSettings.Penalties));
    }

    private static void RegisterLSCOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // The four length and hit-count thresholds are named by literal strings, while the two
        // Show flags use nameof. The literal names are resolved by reflection when AddField runs,
        // so renaming those members in LSCOptions breaks registration with no compile error.
        model.Add(typeof(LSCOptions), false).AddField(1, "minLengthInWords");
        model.Add(typeof(LSCOptions), false).AddField(2, "minLengthAlfaChars");
        model.Add(typeof(LSCOptions), false).AddField(3, "minLengthAsianChars");
        model.Add(typeof(LSCOptions), false).AddField(4, "minHitCount");
        model.Add(typeof(LSCOptions), false).AddField(5, nameof(LSCOptions.ShowShortFragments));
        model.Add(typeof(LSCOptions), false).AddField(6, nameof(LSCOptions.ShowRareFragments));
    }

    private static void RegisterCorpusPenaltyBag(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // The bag's single field is given by name. When its elements are typed as
        // CorpusPenaltyBase, each one carries the subtype tag from RegisterCorpusPenaltyBase,
        // which lets the reader rebuild the concrete penalty class.
        model.Add(typeof(CorpusPenaltyBag), false).AddField(1, "penalties");
    }

    private static void RegisterCorpusPenalty(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // This field 1 belongs to the CorpusPenalty subtype's own message, which protobuf-net
        // nests inside base field 2. It therefore does not clash with the base type's field 1.
        model.Add(typeof(CorpusPenalty), false).AddField(1, "corpusName");
    }

    private static void RegisterDateRangePenalty(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // dateRange is the DateRangePenalty subtype's only field. It sits in the message nested
        // under base tag 3, apart from the base's own fields.
        model.Add(typeof(DateRangePenalty), false).AddField(1, "dateRange");
    }

    private static void RegisterDifferentSubLanguagePenalty(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // DifferentSubLanguagePenalty and DocumentTypePenalty each map a member named penaltyName
        // at field 1. The name is resolved separately on each type by reflection, and each type's
        // field lives in its own nested message.
        model.Add(typeof(DifferentSubLanguagePenalty), false).AddField(1, "penaltyName");
    }

    private static void RegisterDocumentTypePenalty(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        model.Add(typeof(DocumentTypePenalty), false).AddField(1, "penaltyName");
    }

    private static void RegisterKeywordPenalty(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Two subtype fields, 1 and 2. The numbering is local to KeywordPenalty's nested message,
        // so it does not collide with the base type's field 1 or its subtype tags.
        model.Add(typeof(KeywordPenalty), false).AddField(1, "keyword");
        model.Add(typeof(KeywordPenalty), false).AddField(2, "containedKeyword");
    }

    private static void RegisterUserPenalty(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // userName is the UserPenalty subtype's only field, inside the message nested under base
        // tag 7.
        model.Add(typeof(UserPenalty), false).AddField(1, "userName");
    }

    private static void RegisterCorpusPenaltyBase(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // The base type keeps field 1 for its own penalty member and uses 2–7 as subtype tags. For
        // example, a KeywordPenalty goes out as base field 6 wrapping keyword at 1 and
        // containedKeyword at 2, with the base's penalty at field 1 outside that wrapper. Changing
        // a subtype number makes stored data deserialize as a different class. No number may serve
        // as both a subtype tag and a base field.
        model.Add(typeof(CorpusPenaltyBase), false).Add(1, "penalty")
                .AddSubType(2, typeof(CorpusPenalty))
                .AddSubType(3, typeof(DateRangePenalty))
                .AddSubType(4, typeof(DifferentSubLanguagePenalty))
                .AddSubType(5, typeof(DocumentTypePenalty))
                .AddSubType(6, typeof(KeywordPenalty))
                .AddSubType(7, typeof(UserPenalty));
    }

    private static void RegisterDateRange(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // StartDate and EndDate are fields 1 and 2. protobuf-net does not compare them, so a range
        // whose end falls before its start round-trips unchanged.
        model.Add(typeof(DateRange), false).AddField(1, nameof(DateRange.StartDate));
        model.Add(typeof(DateRange), false).AddField(2, nameof(DateRange.EndDate));
    }

    private static void RegisterIndexInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Nine index-status fields. If IndexStatus is an enum, it is written as its integer value,
        // so renumbering the enum's members changes what data written earlier decodes to.
        model.Add(typeof(IndexInfo), false).AddField(1, nameof(IndexInfo.SrcLangMain));
        model.Add(typeof(IndexInfo), false).AddField(2, nameof(IndexInfo.TrgLangMain));
        model.Add(typeof(IndexInfo), false).AddField(3, nameof(IndexInfo.IndexStatus));
        model.Add(typeof(IndexInfo), false).AddField(4, nameof(IndexInfo.IndexedEntryCount));
        model.Add(typeof(IndexInfo), false).AddField(5, nameof(IndexInfo.LastAccessed));
        model.Add(typeof(IndexInfo), false).AddField(6, nameof(IndexInfo.LookupSessionCount));
        model.Add(typeof(IndexInfo), false).AddField(7, nameof(IndexInfo.IndexingSessionExists));
        model.Add(typeof(IndexInfo), false).AddField(8, nameof(IndexInfo.OutOfDateEntriesEstimate));
        model.Add(typeof(IndexInfo), false).AddField(9, nameof(IndexInfo.ExpressQueueSize));
    }

    private static void RegisterCorpusManagerIndexingInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Three fields. Nothing here ties the suspend flag to the last corpus and index numbers
        // worked on, so a reader gets whatever combination the sender held.
        model.Add(typeof(CorpusManagerIndexingInfo), false).AddField(1, nameof(CorpusManagerIndexingInfo.SuspendIndexingFlag));
        model.Add(typeof(CorpusManagerIndexingInfo), false).AddField(2, nameof(CorpusManagerIndexingInfo.LastCorpusWorkedOn));
        model.Add(typeof(CorpusManagerIndexingInfo), false).AddField(3, nameof(CorpusManagerIndexingInfo.LastCorpusIndexNoWorkedOn));
    }

    private static void RegisterRefDocFilter (this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Five criteria. These numbers are independent of RefDocInfo's, where similar members sit
        // at other numbers; for example, SourceLangCode is field 4 there, while SourceLangCodes is
        // field 2 here.
        model.Add(typeof(RefDocFilter), false).AddField(1, nameof(RefDocFilter.DocumentType));
        model.Add(typeof(RefDocFilter), false).AddField(2, nameof(RefDocFilter.SourceLangCodes));
        model.Add(typeof(RefDocFilter), false).AddField(3, nameof(RefDocFilter.TargetLangCodes));
        model.Add(typeof(RefDocFilter), false).AddField(4, nameof(RefDocFilter.Keywords));
        model.Add(typeof(RefDocFilter), false).AddField(5, nameof(RefDocFilter.NamePart));
    }

    private static void RegisterRefDocInfo (this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Fourteen fields. The numbers, not the order of this listing, fix the layout, so a new
        // member can go anywhere in the list as long as it takes an unused number such as 15.
        model.Add(typeof(RefDocInfo), false).AddField(1, nameof(RefDocInfo.ID));
        model.Add(typeof(RefDocInfo), false).AddField(2, nameof(RefDocInfo.CorpusId));
        model.Add(typeof(RefDocInfo), false).AddField(3, nameof(RefDocInfo.Name));
        model.Add(typeof(RefDocInfo), false).AddField(4, nameof(RefDocInfo.SourceLangCode));
        model.Add(typeof(RefDocInfo), false).AddField(5, nameof(RefDocInfo.TargetLangCode));
        model.Add(typeof(RefDocInfo), false).AddField(6, nameof(RefDocInfo.DocType));
        model.Add(typeof(RefDocInfo), false).AddField(7, nameof(RefDocInfo.ReadOnly));
        model.Add(typeof(RefDocInfo), false).AddField(8, nameof(RefDocInfo.KeyWords));
        model.Add(typeof(RefDocInfo), false).AddField(9, nameof(RefDocInfo.FinishedAlignment));
        model.Add(typeof(RefDocInfo), false).AddField(10, nameof(RefDocInfo.OriginalExtension));
        model.Add(typeof(RefDocInfo), false).AddField(11, nameof(RefDocInfo.CreatedAt));
        model.Add(typeof(RefDocInfo), false).AddField(12, nameof(RefDocInfo.ModifiedAt));
        model.Add(typeof(RefDocInfo), false).AddField(13, nameof(RefDocInfo.StructuralAlignment));
        model.Add(typeof(RefDocInfo), false).AddField(14, nameof(RefDocInfo.Description));
    }

    private static void RegisterCorpusInfo (this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Twenty-eight fields that mix nameof with the literal names id, langlist, isValid and
        // permission. Those literals are resolved by reflection when AddField runs, and it throws
        // there if CorpusInfo has no such member. HasIncorrectVerison is used as spelled. Fields
        // 16–28 need two-byte tags, against one byte for 1–15.
        model.Add(typeof(CorpusInfo), false).AddField(1, nameof(CorpusInfo.DataVersion));
        model.Add(typeof(CorpusInfo), false).AddField(2, "id");
        model.Add(typeof(CorpusInfo), false).AddField(3, nameof(CorpusInfo.ReadOnly));
        model.Add(typeof(CorpusInfo), false).AddField(4, nameof(CorpusInfo.Name));
        model.Add(typeof(CorpusInfo), false).AddField(5, nameof(CorpusInfo.Description));
        model.Add(typeof(CorpusInfo), false).AddField(6, nameof(CorpusInfo.Project));
        model.Add(typeof(CorpusInfo), false).AddField(7, nameof(CorpusInfo.Client));
        model.Add(typeof(CorpusInfo), false).AddField(8, nameof(CorpusInfo.Subject));
        model.Add(typeof(CorpusInfo), false).AddField(9, nameof(CorpusInfo.Domain));
        model.Add(typeof(CorpusInfo), false).AddField(10, "langlist");
        model.Add(typeof(CorpusInfo), false).AddField(11, nameof(CorpusInfo.RestrictedProjectId));
        model.Add(typeof(CorpusInfo), false).AddField(12, nameof(CorpusInfo.MasterResourceGuid));
        model.Add(typeof(CorpusInfo), false).AddField(13, nameof(CorpusInfo.FullPath));
        model.Add(typeof(CorpusInfo), false).AddField(14, nameof(CorpusInfo.ServerURL));
        model.Add(typeof(CorpusInfo), false).AddField(15, nameof(CorpusInfo.IndexedEntryCount));
        model.Add(typeof(CorpusInfo), false).AddField(16, nameof(CorpusInfo.LastModified));
        model.Add(typeof(CorpusInfo), false).AddField(17, nameof(CorpusInfo.LastUsed));
        model.Add(typeof(CorpusInfo), false).AddField(18, "isValid");
        model.Add(typeof(CorpusInfo), false).AddField(19, nameof(CorpusInfo.HasIncorrectVerison));
        model.Add(typeof(CorpusInfo), false).AddField(20, nameof(CorpusInfo.IsPublished));
        model.Add(typeof(CorpusInfo), false).AddField(21, nameof(CorpusInfo.EnableIndexing));
        model.Add(typeof(CorpusInfo), false).AddField(22, nameof(CorpusInfo.EnablePriorityIndexing));
        model.Add(typeof(CorpusInfo), false).AddField(23, nameof(CorpusInfo.IndexOnlyIfProjectOrPublished));
        model.Add(typeof(CorpusInfo), false).AddField(24, nameof(CorpusInfo.ScheduledIndexUpdate));
        model.Add(typeof(CorpusInfo), false).AddField(25, nameof(CorpusInfo.IndexUpdateFrequency));
        model.Add(typeof(CorpusInfo), false).AddField(26, nameof(CorpusInfo.IndexingNextScheduleTime));
        model.Add(typeof(CorpusInfo), false).AddField(27, nameof(CorpusInfo.SuspendIndexingUntilNextScheduleEvent));
        model.Add(typeof(CorpusInfo), false).AddField(28, "permission");
    }


    private static void RegisterReferenceDocumentsExportOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // MetaType.Add returns the MetaType, so chaining registers all three fields on the same type,
        // just as the repeated Add calls elsewhere do.
        model.Add(typeof(ReferenceDocumentsExportOptions), false).Add(1, nameof(ReferenceDocumentsExportOptions.CorpusGuid))
                .Add(2, nameof(ReferenceDocumentsExportOptions.DocumentGuids))
                .Add(3, nameof(ReferenceDocumentsExportOptions.CompressionOption));
    }

    private static void RegisterReferenceDocumentsImportOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // Same chained form as the export options. CorpusGuid is field 1 in both types, but each
        // message's numbering is its own.
        model.Add(typeof(ReferenceDocumentsImportOptions), false).Add(1, nameof(ReferenceDocumentsImportOptions.CorpusGuid))
                .Add(2, nameof(ReferenceDocumentsImportOptions.UploadedDataGuid));
    }

    private static void RegisterIDocumentEditHandler(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
        // The type is added with no fields, and the false flag means no attributes are applied.
        // The model knows IDocumentEditHandler after this call, but the call gives it no members
        // to write.
        model.Add(typeof(RentaZo.ReferenceDocuments.CorpusManager.IDocumentEditHandler), false);
    }

}
