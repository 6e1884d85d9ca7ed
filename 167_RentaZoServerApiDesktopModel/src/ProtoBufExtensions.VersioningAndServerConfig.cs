/*
 * Builds a protobuf-net RuntimeTypeModel schema by hand for versioning requests, minor-version
 * details, job info, server configuration, performance counters, e-mail templates and broadcast
 * settings, mapping each serialized member to a fixed field number and each derived type to a
 * subtype number. Every method here is a private extension on RuntimeTypeModel that calls Add with
 * applyDefaultBehaviour set to false, so no attribute-based inference runs and only the members
 * listed here are serialized. Repeated Add calls for one type return that type's existing
 * MetaType, which is how the separate AddField lines build up one schema. The numbers, not the
 * names, identify data on the wire, so both ends of a connection must register the same numbers.
 * These registrations have to be applied before the model serializes any of these types, because
 * protobuf-net refuses changes to a type once its serializer has been built.
 */
using ProtoBuf.Meta;
using RentaZo.Networking.Common.BroadcastMessages;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Versioning;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Common.Job;
using RentaZo.Common.PerformanceCounters;

namespace RentaZo.Server.Api.Desktop.Model
{
    public static partial class ProtoBufExtensions
    {
        private static void RegisterDeliveryResponse(this RuntimeTypeModel model)
        {
            // Each string must match a field or property of DeliveryResponse exactly, case
            // included, because AddField looks the member up by name and fails when no single
            // member matches. Renaming a member therefore means changing the string here while
            // keeping its number, or existing data stops lining up.
            model.Add(typeof(DeliveryResponse), false).AddField(1, "NewWorkflowStatus");
            model.Add(typeof(DeliveryResponse), false).AddField(2, "DocMajorVersion");
            model.Add(typeof(DeliveryResponse), false).AddField(3, "DocMinorVersion");
        }

        private static void RegisterDownloadDocumentsRequest(this RuntimeTypeModel model)
        {
            // Numbers 1 to 9 follow listing order, but what matters is that each stays unique
            // within this type and unchanged once data has been exchanged. A new flag would take
            // 10 rather than shifting or reusing existing numbers.
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(1, "DocumentGuids");
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(2, "IncludeSkeletons");
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(3, "IncludePreview");
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(4, "IncludeVersionStore");
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(5, "DownloadReasonIsExport");
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(6, "GetReducedSkeletonsForExport");
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(7, "CreateMinorVersionDetails");
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(8, "IncludeWeightedCountAnalysisReport");
            model.Add(typeof(DownloadDocumentsRequest), false).AddField(9, "IncludeAnalysisAndPTAReportsForQuoting");
        }

        private static void RegisterMinorVersionCreateParams(this RuntimeTypeModel model)
        {
            // Comment, Details, Tag and CreateReason are numbered 2 to 5 here but 3 to 6 in
            // CreateMinorVersionRequest below; field numbers are scoped per type, so equal names
            // with different numbers do not clash.
            model.Add(typeof(MinorVersionCreateParams), false).AddField(1, "CreatorUser");
            model.Add(typeof(MinorVersionCreateParams), false).AddField(2, "Comment");
            model.Add(typeof(MinorVersionCreateParams), false).AddField(3, "Details");
            model.Add(typeof(MinorVersionCreateParams), false).AddField(4, "Tag");
            model.Add(typeof(MinorVersionCreateParams), false).AddField(5, "CreateReason");
            model.Add(typeof(MinorVersionCreateParams), false).AddField(6, "CreatedThroughView");
            model.Add(typeof(MinorVersionCreateParams), false).AddField(7, "Time");
        }

        private static void RegisterMinorVersionDetailsImport(this RuntimeTypeModel model)
        {
            // This type and the other detail types up to MinorVersionDetailsPreTranslate number
            // their own fields from 1. That does not collide with the subtype numbers of
            // MinorVersionDetailsBase, because a derived type's fields are written inside the
            // nested message under its subtype tag.
            model.Add(typeof(MinorVersionDetailsImport), false).AddField(1, "FilePath");
        }

        private static void RegisterMinorVersionDetailsMTFinished(this RuntimeTypeModel model)
        {
            model.Add(typeof(MinorVersionDetailsMTFinished), false).AddField(1, "NumOfUpdatedRows");
            model.Add(typeof(MinorVersionDetailsMTFinished), false).AddField(2, "NumOfSkippedRows");
        }

        private static void RegisterMinorVersionDetailsCloned(this RuntimeTypeModel model)
        {
            model.Add(typeof(MinorVersionDetailsCloned), false).AddField(1, "SourceLanguage");
        }

        private static void RegisterMinorVersionDetailsBilingExport(this RuntimeTypeModel model)
        {
            // BilingualType sits at field 1 here and also at field 1 in
            // MinorVersionDetailsBilingualUpdate, but the two are separate types and their
            // numbering is independent.
            model.Add(typeof(MinorVersionDetailsBilingExport), false).AddField(1, "BilingualType");
            model.Add(typeof(MinorVersionDetailsBilingExport), false).AddField(2, "TargetPath");
            // The member strings on these lines are matched verbatim against
            // MinorVersionDetailsBilingExport, so they must stay identical to the member
            // declarations.
            model.Add(typeof(MinorVersionDetailsBilingExport), false).AddField(3, "TwoColumpRtfProperties");
            model.Add(typeof(MinorVersionDetailsBilingExport), false).AddField(4, "TableDocxProperties");
            model.Add(typeof(MinorVersionDetailsBilingExport), false).AddField(5, "BilingRtfProperties");
            model.Add(typeof(MinorVersionDetailsBilingExport), false).AddField(6, "XliffProperties");
        }

        private static void RegisterRevertMinorVersionDetail(this RuntimeTypeModel model)
        {
            // Although its name does not follow the MinorVersionDetails prefix, this type is
            // registered as subtype 5 of MinorVersionDetailsBase below and is read back through
            // that hierarchy like the others.
            model.Add(typeof(RevertMinorVersionDetail), false).AddField(1, "MajorVersionNumber");
            model.Add(typeof(RevertMinorVersionDetail), false).AddField(2, "MinorVersionNumber");
        }

        private static void RegisterMinorVersionDetailsHandoff(this RuntimeTypeModel model)
        {
            model.Add(typeof(MinorVersionDetailsHandoff), false).AddField(1, "User");
            model.Add(typeof(MinorVersionDetailsHandoff), false).AddField(2, "Role");
            model.Add(typeof(MinorVersionDetailsHandoff), false).AddField(3, "Deadline");
        }

        private static void RegisterMinorVersionDetailsDelivery(this RuntimeTypeModel model)
        {
            model.Add(typeof(MinorVersionDetailsDelivery), false).AddField(1, "Partial");
            model.Add(typeof(MinorVersionDetailsDelivery), false).AddField(2, "HandoffRole");
        }

        private static void RegisterMinorVersionDetailsMonolingualUpdate(this RuntimeTypeModel model)
        {
            model.Add(typeof(MinorVersionDetailsMonolingualUpdate), false).AddField(1, "NumChangedSegments");
        }

        private static void RegisterMinorVersionDetailsBilingualUpdate(this RuntimeTypeModel model)
        {
            model.Add(typeof(MinorVersionDetailsBilingualUpdate), false).AddField(1, "BilingualType");
            model.Add(typeof(MinorVersionDetailsBilingualUpdate), false).AddField(2, "SourcePath");
        }

        private static void RegisterMinorVersionDetailsServerDelivery(this RuntimeTypeModel model)
        {
            // Old and new workflow status travel as two separate fields, so a reader can tell a
            // change from its starting point.
            model.Add(typeof(MinorVersionDetailsServerDelivery), false).AddField(1, "OldWorkflowStatus");
            model.Add(typeof(MinorVersionDetailsServerDelivery), false).AddField(2, "NewWorkflowStatus");
        }

        private static void RegisterMinorVersionDetailsPreTranslate(this RuntimeTypeModel model)
        {
            model.Add(typeof(MinorVersionDetailsPreTranslate), false).AddField(1, "Acceptance");
            model.Add(typeof(MinorVersionDetailsPreTranslate), false).AddField(2, "Options");
        }

        private static void RegisterMinorVersionDetailsBase(this RuntimeTypeModel model)
        {
            // Registers no fields of its own, only subtypes 1 to 11, so those numbers are free for
            // subtype tags. A RevertMinorVersionDetail held in a MinorVersionDetailsBase member is
            // written as tag 5 wrapping a nested message with MajorVersionNumber at 1 and
            // MinorVersionNumber at 2; on reading, tag 5 selects RevertMinorVersionDetail again. A
            // new detail type needs number 12 added to this chain, since serializing an
            // unregistered derived instance through the base fails. AddSubType returns the same
            // MetaType, which allows the chaining.
            model.Add(typeof(MinorVersionDetailsBase), false).AddSubType(1, typeof(MinorVersionDetailsImport)).AddSubType(2, typeof(MinorVersionDetailsMTFinished)).AddSubType(3, typeof(MinorVersionDetailsCloned)).AddSubType(4, typeof(MinorVersionDetailsBilingExport)).AddSubType(5, typeof(RevertMinorVersionDetail)).AddSubType(6, typeof(MinorVersionDetailsHandoff)).AddSubType(7, typeof(MinorVersionDetailsDelivery)).AddSubType(8, typeof(MinorVersionDetailsMonolingualUpdate)).AddSubType(9, typeof(MinorVersionDetailsBilingualUpdate)).AddSubType(10, typeof(MinorVersionDetailsServerDelivery)).AddSubType(11, typeof(MinorVersionDetailsPreTranslate));
        }

        private static void RegisterGetDocumentsForCheckoutRequest(this RuntimeTypeModel model)
        {
            // Shares the two report flags with DownloadDocumentsRequest, but here they are fields
            // 2 and 3 rather than 8 and 9, so the two requests are not wire-compatible with each
            // other.
            model.Add(typeof(GetDocumentsForCheckoutRequest), false).AddField(1, "DocumentGuids");
            model.Add(typeof(GetDocumentsForCheckoutRequest), false).AddField(2, "IncludeWeightedCountAnalysisReport");
            model.Add(typeof(GetDocumentsForCheckoutRequest), false).AddField(3, "IncludeAnalysisAndPTAReportsForQuoting");
        }

        private static void RegisterGetDocumentsForCheckoutResult(this RuntimeTypeModel model)
        {
            model.Add(typeof(GetDocumentsForCheckoutResult), false).AddField(1, "ServerJobId");
            model.Add(typeof(GetDocumentsForCheckoutResult), false).AddField(2, "PackageContainsSkeletons");
        }

        private static void RegisterGetDocumentSkeletonsForExportRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(GetDocumentSkeletonsForExportRequest), false).AddField(1, "DocumentGuids");
        }

        private static void RegisterCreateMinorVersionRequest(this RuntimeTypeModel model)
        {
            // ServerProjectGuid plus DocumentGuid form the leading pair in this request and the
            // next three, each at numbers 1 and 2 of its own type.
            model.Add(typeof(CreateMinorVersionRequest), false).AddField(1, "ServerProjectGuid");
            model.Add(typeof(CreateMinorVersionRequest), false).AddField(2, "DocumentGuid");
            model.Add(typeof(CreateMinorVersionRequest), false).AddField(3, "Comment");
            model.Add(typeof(CreateMinorVersionRequest), false).AddField(4, "Details");
            model.Add(typeof(CreateMinorVersionRequest), false).AddField(5, "Tag");
            model.Add(typeof(CreateMinorVersionRequest), false).AddField(6, "CreateReason");
        }

        private static void RegisterGetDocumentVersionRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(GetDocumentVersionRequest), false).AddField(1, "ServerProjectGuid");
            model.Add(typeof(GetDocumentVersionRequest), false).AddField(2, "DocumentGuid");
            model.Add(typeof(GetDocumentVersionRequest), false).AddField(3, "MajorVersion");
            model.Add(typeof(GetDocumentVersionRequest), false).AddField(4, "MinorVersion");
        }

        private static void RegisterGetSegmentVersionHistoryRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(GetSegmentVersionHistoryRequest), false).AddField(1, "ServerProjectGuid");
            model.Add(typeof(GetSegmentVersionHistoryRequest), false).AddField(2, "DocumentGuid");
            model.Add(typeof(GetSegmentVersionHistoryRequest), false).AddField(3, "RowGuid");
        }

        private static void RegisterRevertToMinorVersionRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(RevertToMinorVersionRequest), false).AddField(1, "ServerProjectGuid");
            model.Add(typeof(RevertToMinorVersionRequest), false).AddField(2, "DocumentGuid");
            model.Add(typeof(RevertToMinorVersionRequest), false).AddField(3, "MinorVersion");
        }

        private static void RegisterDocxDiffExportRequest(this RuntimeTypeModel model)
        {
            // This request names its project member ProjectGuid rather than ServerProjectGuid, and
            // the string has to follow this type's member name.
            model.Add(typeof(DocxDiffExportRequest), false).AddField(1, "ProjectGuid");
            model.Add(typeof(DocxDiffExportRequest), false).AddField(2, "DocumentGuid");
            model.Add(typeof(DocxDiffExportRequest), false).AddField(3, "MajorVersion");
            model.Add(typeof(DocxDiffExportRequest), false).AddField(4, "MinorBegin");
            model.Add(typeof(DocxDiffExportRequest), false).AddField(5, "MinorEnd");
        }

        private static void RegisterFinishedJobInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(FinishedJobInfo), false).AddField(1, "JobID");
            model.Add(typeof(FinishedJobInfo), false).AddField(2, "ErrorMessage");
        }

        private static void RegisterIJobChangedCallback(this RuntimeTypeModel model)
        {
            // Adds the interface to the model with no fields and no subtypes, so the model knows
            // the type but this registration serializes none of its members.
            model.Add(typeof(IJobChangedCallback), false);
        }

        private static void RegisterGetBytes3Response(this RuntimeTypeModel model)
        {
            // Data, FileSize and ReadResult are independent fields; nothing in this schema ties
            // the length of Data to FileSize.
            model.Add(typeof(GetBytes3Response), false).AddField(1, "Data");
            model.Add(typeof(GetBytes3Response), false).AddField(2, "FileSize");
            model.Add(typeof(GetBytes3Response), false).AddField(3, "ReadResult");
        }

        private static void RegisterLicenseValidityInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(LicenseValidityInfo), false).AddField(1, "GracePeriodIsActive");
            model.Add(typeof(LicenseValidityInfo), false).AddField(2, "GracePeriodExpired");
        }

        private static void RegisterMainServerConfig(this RuntimeTypeModel model)
        {
            // Nine fields are registered for the full configuration; the update message below
            // carries a subset under its own numbering.
            model.Add(typeof(MainServerConfig), false).AddField(1, "ClientConnectAddress");
            model.Add(typeof(MainServerConfig), false).AddField(2, "DefaultClientConnectAddress");
            model.Add(typeof(MainServerConfig), false).AddField(3, "LogTraceLevel");
            model.Add(typeof(MainServerConfig), false).AddField(4, "ClientConnectAddressApplied");
            model.Add(typeof(MainServerConfig), false).AddField(5, "MaxNumberOfTMHitsReturnedToClient");
            model.Add(typeof(MainServerConfig), false).AddField(6, "EnableLSCLookup");
            model.Add(typeof(MainServerConfig), false).AddField(7, "SecondaryClientConnectAddress");
            model.Add(typeof(MainServerConfig), false).AddField(8, "SecondaryClientConnectAddressApplied");
            model.Add(typeof(MainServerConfig), false).AddField(9, "LicensingType");
        }

        private static void RegisterMainServerConfigUpdateInfo(this RuntimeTypeModel model)
        {
            // The same member names get different numbers than in MainServerConfig:
            // SecondaryClientConnectAddress is 7 there and 2 here, LicensingType 9 there and 6
            // here. Bytes written for one type therefore cannot be read as the other.
            model.Add(typeof(MainServerConfigUpdateInfo), false).AddField(1, "ClientConnectAddress");
            model.Add(typeof(MainServerConfigUpdateInfo), false).AddField(2, "SecondaryClientConnectAddress");
            model.Add(typeof(MainServerConfigUpdateInfo), false).AddField(3, "LogTraceLevel");
            model.Add(typeof(MainServerConfigUpdateInfo), false).AddField(4, "MaxNumberOfTMHitsReturnedToClient");
            model.Add(typeof(MainServerConfigUpdateInfo), false).AddField(5, "EnableLSCLookup");
            model.Add(typeof(MainServerConfigUpdateInfo), false).AddField(6, "LicensingType");
        }

        private static void RegisterWsIfConfig(this RuntimeTypeModel model)
        {
            // IpFilterConfig and ApiKeyConfig appear here as member names at fields 3 and 6; how
            // their values are encoded depends on how their declared types are registered in the
            // model.
            model.Add(typeof(WsIfConfig), false).AddField(1, "Enabled");
            model.Add(typeof(WsIfConfig), false).AddField(2, "CertificateThumbprint");
            model.Add(typeof(WsIfConfig), false).AddField(3, "IpFilterConfig");
            model.Add(typeof(WsIfConfig), false).AddField(4, "BaseAddress");
            model.Add(typeof(WsIfConfig), false).AddField(5, "AdvancedFaultHandling");
            model.Add(typeof(WsIfConfig), false).AddField(6, "ApiKeyConfig");
        }

        private static void RegisterIpFilterConfig(this RuntimeTypeModel model)
        {
            // Two members are mapped, the on/off switch at 1 and the included addresses at 2; no
            // checks on the addresses happen in this schema.
            model.Add(typeof(IpFilterConfig), false).AddField(1, "IpFilteringEnabled");
            model.Add(typeof(IpFilterConfig), false).AddField(2, "IpAddressesIncluded");
        }

        private static void RegisterApiKeyConfig(this RuntimeTypeModel model)
        {
            // ApiKeyEnabled and ApiKeys are transported as plain member values; the schema adds no
            // transformation of them.
            model.Add(typeof(ApiKeyConfig), false).AddField(1, "ApiKeyEnabled");
            model.Add(typeof(ApiKeyConfig), false).AddField(2, "ApiKeys");
        }

        private static void RegisterAppServerInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(AppServerInfo), false).AddField(1, "ServerVersion");
            model.Add(typeof(AppServerInfo), false).AddField(2, "QTermWebAddress");
            model.Add(typeof(AppServerInfo), false).AddField(3, "IsCloud");
        }

        private static void RegisterAdminNotificationMessage(this RuntimeTypeModel model)
        {
            // These member names are lowercase and the lookup is case-sensitive, so they must
            // match the declarations exactly as written.
            model.Add(typeof(AdminNotificationMessage), false).AddField(1, "timeStamp");
            model.Add(typeof(AdminNotificationMessage), false).AddField(2, "header");
            model.Add(typeof(AdminNotificationMessage), false).AddField(3, "message");
        }

        private static void RegisterRealTimePerformanceCounterDetailedInfo(this RuntimeTypeModel model)
        {
            // The string is the backing-field name of the CounterDetails auto-property, so the
            // field itself, not the property, is serialized; renaming the property changes that
            // name and breaks this lookup.
            model.Add(typeof(RealTimePerformanceCounterDetailedInfo), false).AddField(1, "<CounterDetails>k__BackingField");
        }

        private static void RegisterRealTimePerformanceCounterInfo(this RuntimeTypeModel model)
        {
            // Fields 1 and 2 and subtype 3 share one number space on this type, so a new field
            // would need 4. A RealTimePerformanceCounterDetailedInfo is written as tag 3 wrapping
            // a nested message whose field 1 holds its CounterDetails.
            model.Add(typeof(RealTimePerformanceCounterInfo), false).AddField(1, "<CounterType>k__BackingField");
            model.Add(typeof(RealTimePerformanceCounterInfo), false).AddField(2, "<ActualValue>k__BackingField");
            model.Add(typeof(RealTimePerformanceCounterInfo), false).AddSubType(3, typeof(RealTimePerformanceCounterDetailedInfo));
        }

        private static void RegisterCorpusBatchLookupDiagnosticCounterDetails(this RuntimeTypeModel model)
        {
            // Fields 1 to 4 use the same names and numbers as in
            // TMBatchLookupDiagnosticCounterDetails; from 5 on the two differ, this type using a
            // first and last row index and an average hit count.
            model.Add(typeof(CorpusBatchLookupDiagnosticCounterDetails), false).AddField(1, "<ProjectGuid>k__BackingField");
            model.Add(typeof(CorpusBatchLookupDiagnosticCounterDetails), false).AddField(2, "<ProjectName>k__BackingField");
            model.Add(typeof(CorpusBatchLookupDiagnosticCounterDetails), false).AddField(3, "<DocumentName>k__BackingField");
            model.Add(typeof(CorpusBatchLookupDiagnosticCounterDetails), false).AddField(4, "<DocumentTargetLang>k__BackingField");
            model.Add(typeof(CorpusBatchLookupDiagnosticCounterDetails), false).AddField(5, "<FirstRowIndex>k__BackingField");
            model.Add(typeof(CorpusBatchLookupDiagnosticCounterDetails), false).AddField(6, "<LastRowIndex>k__BackingField");
            model.Add(typeof(CorpusBatchLookupDiagnosticCounterDetails), false).AddField(7, "<AverageNumberOfHits>k__BackingField");
            model.Add(typeof(CorpusBatchLookupDiagnosticCounterDetails), false).AddField(8, "<LookupTime>k__BackingField");
        }

        private static void RegisterDetailedCounterDetails(this RuntimeTypeModel model)
        {
            model.Add(typeof(DetailedCounterDetails), false).AddField(1, "<CounterType>k__BackingField");
            model.Add(typeof(DetailedCounterDetails), false).AddField(2, "<InitiatorUser>k__BackingField");
        }

        private static void RegisterDiagnosticCounterDetailsBase(this RuntimeTypeModel model)
        {
            // Forms the middle level of the counter hierarchy: registered itself as subtype 3 of
            // CounterDetailsBase, it adds subtypes 1 and 2. A
            // TMBatchLookupDiagnosticCounterDetails value is therefore written as
            // CounterDetailsBase tag 3, inside that DiagnosticCounterDetailsBase tag 2, inside
            // that its own fields 1 to 8, with ResourceName at base field 1 at the outer level.
            model.Add(typeof(DiagnosticCounterDetailsBase), false).AddSubType(1, typeof(CorpusBatchLookupDiagnosticCounterDetails)).AddSubType(2, typeof(TMBatchLookupDiagnosticCounterDetails));
        }

        private static void RegisterSimpleCounterDetails(this RuntimeTypeModel model)
        {
            // Registered without fields of its own; as subtype 4 of CounterDetailsBase it still
            // carries ResourceName through base field 1.
            model.Add(typeof(SimpleCounterDetails), false);
        }

        private static void RegisterTMBatchLookupDiagnosticCounterDetails(this RuntimeTypeModel model)
        {
            // Field 5 holds a single row index and field 8 the segment content, where the corpus
            // variant uses a row range instead.
            model.Add(typeof(TMBatchLookupDiagnosticCounterDetails), false).AddField(1, "<ProjectGuid>k__BackingField");
            model.Add(typeof(TMBatchLookupDiagnosticCounterDetails), false).AddField(2, "<ProjectName>k__BackingField");
            model.Add(typeof(TMBatchLookupDiagnosticCounterDetails), false).AddField(3, "<DocumentName>k__BackingField");
            model.Add(typeof(TMBatchLookupDiagnosticCounterDetails), false).AddField(4, "<DocumentTargetLang>k__BackingField");
            model.Add(typeof(TMBatchLookupDiagnosticCounterDetails), false).AddField(5, "<RowIndex>k__BackingField");
            model.Add(typeof(TMBatchLookupDiagnosticCounterDetails), false).AddField(6, "<NumberOfHits>k__BackingField");
            model.Add(typeof(TMBatchLookupDiagnosticCounterDetails), false).AddField(7, "<LookupTime>k__BackingField");
            model.Add(typeof(TMBatchLookupDiagnosticCounterDetails), false).AddField(8, "<SegmentContent>k__BackingField");
        }

        private static void RegisterCounterDetailsBase(this RuntimeTypeModel model)
        {
            // Two separate Add calls reach the same MetaType, so ResourceName at 1 and subtypes 2
            // to 4 end up on one schema; subtype numbers must avoid 1 because the field already
            // owns it.
            model.Add(typeof(CounterDetailsBase), false).AddField(1, "<ResourceName>k__BackingField");
            model.Add(typeof(CounterDetailsBase), false).AddSubType(2, typeof(DetailedCounterDetails)).AddSubType(3, typeof(DiagnosticCounterDetailsBase)).AddSubType(4, typeof(SimpleCounterDetails));
        }

        private static void RegisterSendTestEMailOptions(this RuntimeTypeModel model)
        {
            // Two members are mapped here, Messages at field 1 and EMailAddress at field 2.
            model.Add(typeof(SendTestEMailOptions), false).AddField(1, "Messages");
            model.Add(typeof(SendTestEMailOptions), false).AddField(2, "EMailAddress");
        }

        private static void RegisterEmailMessageTypeId(this RuntimeTypeModel model)
        {
            model.Add(typeof(EmailMessageTypeId), false).AddField(1, "Id");
        }

        private static void RegisterTestEMailTemplate(this RuntimeTypeModel model)
        {
            model.Add(typeof(TestEMailTemplate), false).AddField(1, "Subject");
            model.Add(typeof(TestEMailTemplate), false).AddField(2, "Body");
        }

        private static void RegisterEMailTemplateInfo(this RuntimeTypeModel model)
        {
            // Registered with no fields and no subtypes, so this file links no other template type
            // to it through inheritance.
            model.Add(typeof(EMailTemplateInfo), false);
        }

        private static void RegisterEditableEmailTemplateInfo(this RuntimeTypeModel model)
        {
            // MessageType is field 1 here and in EditableEmailTemplate below, but each type keeps
            // its own numbering.
            model.Add(typeof(EditableEmailTemplateInfo), false).AddField(1, "MessageType");
            model.Add(typeof(EditableEmailTemplateInfo), false).AddField(2, "Description");
        }

        private static void RegisterEditableEmailTemplate(this RuntimeTypeModel model)
        {
            // Default subject and body are carried apart from the current subject and body, so
            // both versions travel together in one message.
            model.Add(typeof(EditableEmailTemplate), false).AddField(1, "MessageType");
            model.Add(typeof(EditableEmailTemplate), false).AddField(2, "PlaceHolders");
            model.Add(typeof(EditableEmailTemplate), false).AddField(3, "DefaultSubject");
            model.Add(typeof(EditableEmailTemplate), false).AddField(4, "DefaultBody");
            model.Add(typeof(EditableEmailTemplate), false).AddField(5, "Subject");
            model.Add(typeof(EditableEmailTemplate), false).AddField(6, "Body");
        }

        private static void RegisterSecurityConfig(this RuntimeTypeModel model)
        {
            // The schema checks no ranges or units; the lockout threshold and durations arrive as
            // whatever values the members hold.
            model.Add(typeof(SecurityConfig), false).AddField(1, "EnableAccountLockout");
            model.Add(typeof(SecurityConfig), false).AddField(2, "AccountLockoutThreshold");
            model.Add(typeof(SecurityConfig), false).AddField(3, "AccountLockoutDuration");
            model.Add(typeof(SecurityConfig), false).AddField(4, "ResetAccountLockoutAfter");
            model.Add(typeof(SecurityConfig), false).AddField(5, "EnableRequestingForgottenPasswordReset");
        }

        private static void RegisterBroadcastSettings(this RuntimeTypeModel model)
        {
            // MessageCleanupDays is the only member registered for this type.
            model.Add(typeof(BroadcastSettings), false).AddField(1, "MessageCleanupDays");
        }
    }
}
