/*
 * Builds the protobuf-net schema by hand, instead of from attributes, for project-listing,
 * search-keyword, customer-portal, connector, event and resource-info types. Each private
 * extension method takes the shared RuntimeTypeModel and, for one type, binds numbered wire tags
 * to member names. Repeated Add calls for a type return that type's one existing entry, so the
 * one-call-per-line style adds up to a single mapping. Two methods also declare inheritance
 * through AddSubType, so base and derived types are decoded through one chain of tags. The
 * numbers, not the names, form the wire contract, so both ends must register identical layouts.
 */
using System;
using System.Collections.Specialized;
using RentaZo.CoreStructures;
using RentaZo.Licensing.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ContentProvider;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.Networking.Common.ServerProject.CustomerPortal;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.CMSGateway.Events;
using RentaZo.ReferenceDocuments;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;

namespace RentaZo.Server.Api.Desktop.Model
{
    public static partial class ProtoBufExtensions
    {
        #region Servier.ServerProject.FreeTextSearchForProjects

        /// <summary>
        /// Maps the project summary used for listings to tags 1–30. Reordering these lines is
        /// harmless, but changing a number breaks decoding of data encoded with the old one.
        /// Members whose types are not primitives are encoded using whatever mapping the model
        /// holds for those types.
        /// </summary>
        private static void RegisterServerProjectForListingInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The false argument turns off the library's attribute and convention inference, so
            // only members listed through AddField are serialized. A member added to the class
            // later stays off the wire until it gets a line here.
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(1, "Guid");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(2, "Name");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(3, "CreationTime");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(4, "SourceLangCode");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(5, "TargetLangCodes");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(6, "CreatorUser");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(7, "CreatorUserName");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(8, "Description");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(9, "Subject");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(10, "Domain");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(11, "Client");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(12, "Project");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(13, "Deadline");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(14, "TimeClosed");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(15, "ProgressInfo");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(16, "WeightedCounts");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(17, "SourceConnectorSynchErrors");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(18, "IsWrappedUp");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(19, "IsTemplateBased");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(20, "IsDistributed");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(21, "IsContentConnected");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(22, "ServerDocsProject");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(23, "SDLStudioPackageProject");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(24, "CreatedFromHandoffPackage");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(25, "TransitPackageProject");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(26, "CustomerPortalQuoteId");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(27, "CustomerPortalQuoteStatus");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(28, "IsInQuoting");
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(29, "LastChanged");
            // Tag 30 is the highest in use for this type, so a new member should take 31. The
            // reader maps each incoming tag number to a member, so a shifted or reused number
            // would put data into the wrong member.
            model.Add(typeof(ServerProjectForListingInfo), false).AddField(30, "IsCGConnected");
        }

        /// <summary>
        /// Maps the weighted character and word totals plus the flag that tells whether counts are
        /// available.
        /// </summary>
        private static void RegisterProjectWeightedCounts(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ProjectWeightedCounts), false).AddField(1, "WeightedChars");
            model.Add(typeof(ProjectWeightedCounts), false).AddField(2, "WeightedWords");
            // The angle-bracket string names the hidden field behind the auto-property
            // CountsAvailable, so deserialization writes that field directly rather than going
            // through the property. Renaming the property changes the field's name, and this
            // string must change with it or the lookup by name no longer finds a member.
            model.Add(typeof(ProjectWeightedCounts), false).AddField(3, "<CountsAvailable>k__BackingField");
        }

        /// <summary>
        /// Maps a search keyword: its identifiers, type, translations, context, two optional
        /// metadata objects and suggestion display hints. PropertyKeywordMeta and
        /// OperatorKeywordMeta are plain members at tags 7 and 8, not subtypes. Null references are
        /// skipped on the wire, so an encoded keyword carries only the metadata objects that were
        /// set, each as its own nested message.
        /// </summary>
        private static void RegisterKeywordInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(1, "ID");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(2, "ResKey");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(3, "GlobalID");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(4, "KeywordType");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(5, "Translations");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(6, "Context");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(7, "PropertyKeywordMeta");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(8, "OperatorKeywordMeta");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(9, "SuggestionDisplayStyleIsItalic");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo), false).AddField(10, "SuggestionRank");
        }

        /// <summary>
        /// Maps one text-and-language pair. Both members are looked up by exact, case-sensitive
        /// name.
        /// </summary>
        private static void RegisterTranslationInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.TranslationInfo), false).AddField(1, "Text");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.TranslationInfo), false).AddField(2, "Language");
        }


        /// <summary>
        /// Maps the extra data for property-style keywords: the scoping keyword ids and how an edit
        /// grid and the suggestion provider should present the keyword.
        /// </summary>
        private static void RegisterPropertyKeywordMeta(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.PropertyKeywordMeta), false).AddField(1, "ScopeKeywordIds");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.PropertyKeywordMeta), false).AddField(2, "EditGridCellType");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.PropertyKeywordMeta), false).AddField(3, "ShowLanguagesInEditGrid");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.PropertyKeywordMeta), false).AddField(4, "SuggestionProviderMode");
        }

        /// <summary>
        /// Maps operator metadata. ArgumentCount and MaxArgumentCount are independent tags, so the
        /// encoding imposes no relation between them; any relation is up to the code that sets
        /// them.
        /// </summary>
        private static void RegisterOperatorKeywordMeta(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.OperatorKeywordMeta), false).AddField(1, "IsFunction");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.OperatorKeywordMeta), false).AddField(2, "ArgumentCount");
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.OperatorKeywordMeta), false).AddField(3, "MaxArgumentCount");
        }
        #endregion // #region Servier.ServerProject.FreeTextSearchForProjects

        #region Common.Common.Model

        /// <summary>
        /// Maps the change-tracking enabled state for four roles: the PM, the translator and two
        /// reviewers.
        /// </summary>
        private static void RegisterChangeTrackingDocumentSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // All four entries target the hidden fields of auto-properties. Renaming any
            // EnabledStateFor property requires changing the matching string here.
            model.Add(typeof(ChangeTrackingDocumentSettings), false).AddField(1, "<EnabledStateForPM>k__BackingField");
            model.Add(typeof(ChangeTrackingDocumentSettings), false).AddField(2, "<EnabledStateForTranslator>k__BackingField");
            model.Add(typeof(ChangeTrackingDocumentSettings), false).AddField(3, "<EnabledStateForReviewer1>k__BackingField");
            model.Add(typeof(ChangeTrackingDocumentSettings), false).AddField(4, "<EnabledStateForReviewer2>k__BackingField");
        }

        #endregion // #region Common.Common.Model

        #region Server.ServerProject.ProjectReport

        /// <summary>
        /// Maps a report request for a set of projects plus two output switches. With protobuf-net
        /// an empty ProjectGuids collection writes nothing, so the receiver keeps whatever the
        /// object's constructor put in place rather than seeing an explicit empty list.
        /// </summary>
        private static void RegisterCreateProjectReportRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CreateProjectReportRequest), false).AddField(1, "ProjectGuids");
            model.Add(typeof(CreateProjectReportRequest), false).AddField(2, "IncludeImportInfo");
            model.Add(typeof(CreateProjectReportRequest), false).AddField(3, "SeparateLinesForMajorVersions");
        }

        #endregion // #region Server.ServerProject.ProjectReport

        #region Network.ServerProject.CustomerPortal

        /// <summary>
        /// Maps only ProjectId. Any other members of the type are not transmitted.
        /// </summary>
        private static void RegisterLinkableQuote(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(LinkableQuote), false).AddField(1, "ProjectId");
        }

        #endregion // #region Network.ServerProject.CustomerPortal

        #region Plugin.ServerProject.CustomerPortal.DoProjectQAForDeliver

        private static void RegisterProjectDeliverErrorCollection(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registered with no field mappings, so the type is known to the model but none of its
            // own members are written.
            model.Add(typeof(ProjectDeliverErrorCollection), false);
        }

        #endregion // #region Plugin.ServerProject.CustomerPortal.DoProjectQAForDeliver

        #region Common.CustomerPortal

        /// <summary>
        /// Maps a service's Name at tag 1 and its Id at tag 2.
        /// </summary>
        private static void RegisterCustomerPortalService(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CustomerPortalService), false).AddField(1, "Name");
            model.Add(typeof(CustomerPortalService), false).AddField(2, "Id");
        }

        /// <summary>
        /// Maps a template reference by Guid together with its source language and target
        /// languages.
        /// </summary>
        private static void RegisterTemplateChange(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateChange), false).AddField(1, "Guid");
            model.Add(typeof(TemplateChange), false).AddField(2, "SourceLanguage");
            model.Add(typeof(TemplateChange), false).AddField(3, "TargetLanguages");
        }

        #endregion // #region Common.CustomerPortal

        #region CC Connector API 2.0 200-9

        /// <summary>
        /// Maps a listing request narrowed by connection id and by the attached project id.
        /// </summary>
        private static void RegisterListCGConnectionsWithOrdersRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ListCGConnectionsWithOrdersRequest), false).AddField(1, "ConnectionId");
            model.Add(typeof(ListCGConnectionsWithOrdersRequest), false).AddField(2, "AttachedMqProjectId");
        }

        /// <summary>
        /// Maps a connection name together with its Orders member.
        /// </summary>
        private static void RegisterCGConnectionWithOrders(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGConnectionWithOrders), false).AddField(1, "ConnectionName");
            model.Add(typeof(CGConnectionWithOrders), false).AddField(2, "Orders");
        }

        /// <summary>
        /// Maps an order's id, name, deadline and its TranslationJobs member.
        /// </summary>
        private static void RegisterCGOrder(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGOrder), false).AddField(1, "OrderId");
            model.Add(typeof(CGOrder), false).AddField(2, "Name");
            model.Add(typeof(CGOrder), false).AddField(3, "Deadline");
            model.Add(typeof(CGOrder), false).AddField(4, "TranslationJobs");
        }

        /// <summary>
        /// Maps a translation job with eleven tags. Each job carries its own ConnectionId at tag 1
        /// and OrderId at tag 9, so these values travel with the job wherever it is serialized, not
        /// only inside a parent order.
        /// </summary>
        private static void RegisterCGTranslationJob(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGTranslationJob), false).AddField(1, "ConnectionId");
            model.Add(typeof(CGTranslationJob), false).AddField(2, "TranslationJobId");
            model.Add(typeof(CGTranslationJob), false).AddField(3, "Name");
            model.Add(typeof(CGTranslationJob), false).AddField(4, "Url");
            model.Add(typeof(CGTranslationJob), false).AddField(5, "SourceLang");
            model.Add(typeof(CGTranslationJob), false).AddField(6, "TargetLang");
            model.Add(typeof(CGTranslationJob), false).AddField(7, "FileType");
            model.Add(typeof(CGTranslationJob), false).AddField(8, "Status");
            model.Add(typeof(CGTranslationJob), false).AddField(9, "OrderId");
            model.Add(typeof(CGTranslationJob), false).AddField(10, "AttachedMqDocument");
            model.Add(typeof(CGTranslationJob), false).AddField(11, "LastAction");
        }

        /// <summary>
        /// Maps a document's Guid, name and ParentProject. If ParentProject is an object reference,
        /// protobuf-net does not track identity by default. A project shared by several documents
        /// is then written once per document and read back as separate instances.
        /// </summary>
        private static void RegisterMQDocument(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(MQDocument), false).AddField(1, "DocumentGuid");
            model.Add(typeof(MQDocument), false).AddField(2, "Name");
            model.Add(typeof(MQDocument), false).AddField(3, "ParentProject");
        }

        /// <summary>
        /// Maps only a project's Guid and name.
        /// </summary>
        private static void RegisterMQProject(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(MQProject), false).AddField(1, "ProjectGuid");
            model.Add(typeof(MQProject), false).AddField(2, "Name");
        }

        /// <summary>
        /// Maps the project Guid together with the TranslationJobsToBeImported member.
        /// </summary>
        private static void RegisterImportContentFromCGRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ImportContentFromCGRequest), false).AddField(1, "ProjectGuid");
            model.Add(typeof(ImportContentFromCGRequest), false).AddField(2, "TranslationJobsToBeImported");
        }

        /// <summary>
        /// Maps the per-project contents to export and the flag that decides whether already
        /// delivered documents are included.
        /// </summary>
        private static void RegisterExportContentToCGRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ExportContentToCGRequest), false).AddField(1, "ProjectContentsToBeExported");
            model.Add(typeof(ExportContentToCGRequest), false).AddField(2, "ExportAlreadyDeliveredDocuments");
        }

        /// <summary>
        /// Maps the type nested inside ExportContentToCGRequest. Its tags 1 and 2 are separate from
        /// the outer request's tags 1 and 2, because each message type has its own tag space.
        /// </summary>
        private static void RegisterProjectContentToBeExported(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ExportContentToCGRequest.ProjectContentToBeExported), false).AddField(1, "ProjectGuid");
            model.Add(typeof(ExportContentToCGRequest.ProjectContentToBeExported), false).AddField(2, "DocumentGuids");
        }

        /// <summary>
        /// Cancel carries only the jobs, at tag 1.
        /// </summary>
        private static void RegisterCancelTranslationJobsRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CancelTranslationJobsRequest), false).AddField(1, "TranslationJobsToBeCancelled");
        }

        /// <summary>
        /// Delete puts its jobs at tag 2, after ProjectGuid at tag 1. A cancel message decoded as a
        /// delete, or the reverse, would therefore put data into the wrong member.
        /// </summary>
        private static void RegisterDeleteTranslationJobsRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(DeleteTranslationJobsRequest), false).AddField(1, "ProjectGuid");
            model.Add(typeof(DeleteTranslationJobsRequest), false).AddField(2, "TranslationJobsToBeDeleted");
        }

        /// <summary>
        /// Maps a project's Guid and name together with its Connection member.
        /// </summary>
        private static void RegisterCGConnectedProjectInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGConnectedProjectInfo), false).AddField(1, "ProjectGuid");
            model.Add(typeof(CGConnectedProjectInfo), false).AddField(2, "ProjectName");
            model.Add(typeof(CGConnectedProjectInfo), false).AddField(3, "Connection");
        }

        /// <summary>
        /// Maps the event-log filter's seven criteria. Criteria left null are skipped on the wire,
        /// so the reader sees them at their initial values. What an unset criterion means for
        /// matching is decided by the filtering code, not here.
        /// </summary>
        private static void RegisterCGEventFilter(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGEventFilter), false).AddField(1, "TimestampRange");
            model.Add(typeof(CGEventFilter), false).AddField(2, "Severity");
            model.Add(typeof(CGEventFilter), false).AddField(3, "ProjectName");
            model.Add(typeof(CGEventFilter), false).AddField(4, "EventType");
            model.Add(typeof(CGEventFilter), false).AddField(5, "ItemType");
            model.Add(typeof(CGEventFilter), false).AddField(6, "ItemName");
            model.Add(typeof(CGEventFilter), false).AddField(7, "ConnectionName");
        }

        /// <summary>
        /// Maps one event: its id, time, severity, type, three relation members and Details. If
        /// Details is declared as CGEventDetailsBase, its concrete class survives a round trip only
        /// because RegisterCGEventDetailsBase lists that class as a subtype.
        /// </summary>
        private static void RegisterCGEventInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGEventInfo), false).AddField(1, "Id");
            model.Add(typeof(CGEventInfo), false).AddField(2, "Timestamp");
            model.Add(typeof(CGEventInfo), false).AddField(3, "Severity");
            model.Add(typeof(CGEventInfo), false).AddField(4, "EventType");
            model.Add(typeof(CGEventInfo), false).AddField(5, "RelatedProject");
            model.Add(typeof(CGEventInfo), false).AddField(6, "RelatedConnection");
            model.Add(typeof(CGEventInfo), false).AddField(7, "RelatedItem");
            model.Add(typeof(CGEventInfo), false).AddField(8, "Details");
        }

        /// <summary>
        /// Maps the project side of an event: Guid and name.
        /// </summary>
        private static void RegisterCGEventProjectRelation(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGEventProjectRelation), false).AddField(1, "ProjectGuid");
            model.Add(typeof(CGEventProjectRelation), false).AddField(2, "ProjectName");
        }

        /// <summary>
        /// Maps the connection side of an event: id and name.
        /// </summary>
        private static void RegisterCGEventConnectionRelation(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGEventConnectionRelation), false).AddField(1, "ConnectionId");
            model.Add(typeof(CGEventConnectionRelation), false).AddField(2, "ConnectionName");
        }

        /// <summary>
        /// Maps the item side of an event: type and name.
        /// </summary>
        private static void RegisterCGEventItemRelation(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGEventItemRelation), false).AddField(1, "ItemType");
            model.Add(typeof(CGEventItemRelation), false).AddField(2, "ItemName");
        }

        /// <summary>
        /// Registered with no fields of its own, so an instance carries only the AffectedJobs and
        /// SiteRootUrl of CGEventDetailsBase. It is told apart from other details only by subtype
        /// tag 3.
        /// </summary>
        private static void RegisterCGContentImportedDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGContentImportedDetails), false);
        }

        private static void RegisterCGContentImportFailedDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // ErrorDescription uses tag 1 inside this subtype's own nested message, so it does not
            // clash with the base's AffectedJobs, which is also tag 1.
            model.Add(typeof(CGContentImportFailedDetails), false).AddField(1, "ErrorDescription");
        }

        private static void RegisterCGDeliveryFailedDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Same layout as the import-failure details, but decoded as a separate class because
            // of its distinct subtype tag 5.
            model.Add(typeof(CGDeliveryFailedDetails), false).AddField(1, "ErrorDescription");
        }

        private static void RegisterCGJobDeliveredDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Tag 1 again, within this subtype's own tag space, which is reached through base tag
            // 6.
            model.Add(typeof(CGJobDeliveredDetails), false).AddField(1, "ProjectName");
        }

        private static void RegisterCGJobsBecameCompletedDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Like the other empty subtypes, the class itself is the information; it is recognized
            // only by subtype tag 7.
            model.Add(typeof(CGJobsBecameCompletedDetails), false);
        }

        private static void RegisterCGJobsReadyForDeliveryDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Recognized only by subtype tag 8.
            model.Add(typeof(CGJobsReadyForDeliveryDetails), false);
        }

        private static void RegisterCGNewJobsWaitingDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Recognized only by subtype tag 9.
            model.Add(typeof(CGNewJobsWaitingDetails), false);
        }

        private static void RegisterCGOrderReceivedDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Adds WorkflowName. On the wire this subtype sits under tag 10 of the base.
            model.Add(typeof(CGOrderReceivedDetails), false).AddField(1, "WorkflowName");
        }

        private static void RegisterCGProjectCreatedDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Recognized only by subtype tag 11.
            model.Add(typeof(CGProjectCreatedDetails), false);
        }

        private static void RegisterCGProjectCreationFailedDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Failures and UnknownFailures take tags 1 and 2 inside the message under base tag 12.
            model.Add(typeof(CGProjectCreationFailedDetails), false).AddField(1, "Failures");
            model.Add(typeof(CGProjectCreationFailedDetails), false).AddField(2, "UnknownFailures");
        }

        /// <summary>
        /// Maps the shared event-details base: its own fields at tags 1 and 2 and ten subtypes at
        /// tags 3–12.
        /// </summary>
        private static void RegisterCGEventDetailsBase(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CGEventDetailsBase), false).AddField(1, "AffectedJobs");
            model.Add(typeof(CGEventDetailsBase), false).AddField(2, "SiteRootUrl");
            // Subtype tags must not overlap the base's field tags 1 and 2. Example: a
            // CGOrderReceivedDetails is encoded as a base message with AffectedJobs at 1,
            // SiteRootUrl at 2 and a nested message under tag 10 holding WorkflowName at tag 1. On
            // reading, tag 10 makes the reader create a CGOrderReceivedDetails. A new subtype
            // should take 13, because renumbering would turn existing data into the wrong class.
            model.Add(typeof(CGEventDetailsBase), false).AddSubType(3, typeof(CGContentImportedDetails)).AddSubType(4, typeof(CGContentImportFailedDetails)).AddSubType(5, typeof(CGDeliveryFailedDetails)).AddSubType(6, typeof(CGJobDeliveredDetails)).AddSubType(7, typeof(CGJobsBecameCompletedDetails)).AddSubType(8, typeof(CGJobsReadyForDeliveryDetails)).AddSubType(9, typeof(CGNewJobsWaitingDetails)).AddSubType(10, typeof(CGOrderReceivedDetails)).AddSubType(11, typeof(CGProjectCreatedDetails)).AddSubType(12, typeof(CGProjectCreationFailedDetails));
        }

        private static void RegisterCGJobDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Maps a job's name and its source and target languages.
            model.Add(typeof(CGJobDetails), false).AddField(1, "Name");
            model.Add(typeof(CGJobDetails), false).AddField(2, "SourceLang");
            model.Add(typeof(CGJobDetails), false).AddField(3, "TargetLang");
        }

        private static void RegisterCGProjectCreationFailure(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Maps one failure: its type and the name and category of the item involved.
            model.Add(typeof(CGProjectCreationFailure), false).AddField(1, "FailureType");
            model.Add(typeof(CGProjectCreationFailure), false).AddField(2, "RelatedItemName");
            model.Add(typeof(CGProjectCreationFailure), false).AddField(3, "RelatedItemCategory");
        }

        #endregion // #region CC Connector API 2.0 200-9

        #region Content Converter API 1.0 191

        private static void RegisterCCConnectionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Both tags point at hidden auto-property fields, so the ProviderAddress and AuthId
            // property names must stay in step with these strings.
            model.Add(typeof(CCConnectionInfo), false).AddField(1, "<ProviderAddress>k__BackingField");
            model.Add(typeof(CCConnectionInfo), false).AddField(2, "<AuthId>k__BackingField");
        }

        #endregion // #region Content Converter API 1.0 191

        #region TB

        private static void RegisterTBGlobalInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Maps the termbase-specific info, which GlobalInfo declares as its subtype 20. These
            // tags 1–12 live in their own nested message, separate from the base's tags 1–19.
            model.Add(typeof(TBGlobalInfo), false).AddField(1, "TBType");
            model.Add(typeof(TBGlobalInfo), false).AddField(2, "IsModerated");
            model.Add(typeof(TBGlobalInfo), false).AddField(3, "ModLateDisclosure");
            model.Add(typeof(TBGlobalInfo), false).AddField(4, "IsLogged");
            model.Add(typeof(TBGlobalInfo), false).AddField(5, "EditAccessURL");
            model.Add(typeof(TBGlobalInfo), false).AddField(6, "IsQTerm");
            model.Add(typeof(TBGlobalInfo), false).AddField(7, "LastModified");
            model.Add(typeof(TBGlobalInfo), false).AddField(8, "NumberOfEntries");
            // The lowercase names languages and valid are matched exactly and case-sensitively, so
            // they bind only to members spelled exactly that way.
            model.Add(typeof(TBGlobalInfo), false).AddField(9, "languages");
            model.Add(typeof(TBGlobalInfo), false).AddField(10, "valid");
            model.Add(typeof(TBGlobalInfo), false).AddField(11, "LanguageNewDefaultOptions");
            model.Add(typeof(TBGlobalInfo), false).AddField(12, "LastUsed");
        }

        #endregion // #region TB

        #region Common.ResFx

        private static void RegisterGlobalInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Maps the common resource info to tags 1–19. The lowercase name and guid at tags 3
            // and 4 are matched exactly, just like the lowercase names in TBGlobalInfo.
            model.Add(typeof(GlobalInfo), false).AddField(1, "Version");
            model.Add(typeof(GlobalInfo), false).AddField(2, "Status");
            model.Add(typeof(GlobalInfo), false).AddField(3, "name");
            model.Add(typeof(GlobalInfo), false).AddField(4, "guid");
            model.Add(typeof(GlobalInfo), false).AddField(5, "OriginalGuid");
            model.Add(typeof(GlobalInfo), false).AddField(6, "AuthorInfo");
            model.Add(typeof(GlobalInfo), false).AddField(7, "Description");
            model.Add(typeof(GlobalInfo), false).AddField(8, "ClientID");
            model.Add(typeof(GlobalInfo), false).AddField(9, "ProjectID");
            model.Add(typeof(GlobalInfo), false).AddField(10, "DefaultDomain");
            model.Add(typeof(GlobalInfo), false).AddField(11, "DefaultSubject");
            model.Add(typeof(GlobalInfo), false).AddField(12, "ReadOnly");
            model.Add(typeof(GlobalInfo), false).AddField(13, "Directory");
            model.Add(typeof(GlobalInfo), false).AddField(14, "Url");
            model.Add(typeof(GlobalInfo), false).AddField(15, "AvailableOffline");
            model.Add(typeof(GlobalInfo), false).AddField(16, "IsIntact");
            model.Add(typeof(GlobalInfo), false).AddField(17, "RestrictedProjectId");
            model.Add(typeof(GlobalInfo), false).AddField(18, "MasterResourceGuid");
            model.Add(typeof(GlobalInfo), false).AddField(19, "MasterServerUrl");
            // Subtype tags 20–22 follow the base's last field tag, 19. A GlobalInfo read back with
            // tag 21 becomes a TMGlobalInfo whose member layout comes from that type's own entry
            // in the model. Any new base field must use 23 or higher.
            model.Add(typeof(GlobalInfo), false).AddSubType(20, typeof(TBGlobalInfo)).AddSubType(21, typeof(TMGlobalInfo)).AddSubType(22, typeof(MuseGlobalInfo));
        }

        private static void RegisterStringCollection(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // This is the only call here that passes true, so the library applies its built-in
            // handling to this framework collection instead of needing its members listed by name.
            model.Add(typeof(System.Collections.Specialized.StringCollection), true);
        }

        #endregion // #region Common.ResFx


    }
}
