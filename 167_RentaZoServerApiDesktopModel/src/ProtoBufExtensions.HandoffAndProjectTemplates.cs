/*
 * Maps handoff-package, delivery and project-template types onto protobuf wire numbers by hand,
 * with one private extension method per type on a protobuf-net RuntimeTypeModel. Each method calls
 * model.Add with applyDefaultBehaviour false, so the library infers nothing from the type and
 * serializes only the members named here, under the numbers given. After the first Add for a type,
 * later Add calls return that type's existing MetaType, so each AddField chain builds one type's
 * contract one member at a time. Sender and receiver must register identical number and name pairs
 * to read each other's bytes. TimeZoneInfo is the one type here handed to the library's default
 * behaviour instead of an explicit field list.
 */
using System;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Common;
using RentaZo.Networking.Common.CMSGateway;
namespace RentaZo.Server.Api.Desktop.Model {
    public static partial class ProtoBufExtensions {
        /// <summary>
        /// Registers six members under numbers 1 to 6 in declaration order. Because default
        /// behaviour is off, any member of ImportHandoffPackageRequest not listed here is neither
        /// written nor read. If a listed member's type is itself a class, that class needs its own
        /// registration in the same model for the member to serialize.
        /// </summary>
        private static void RegisterImportHandoffPackageRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The model keeps one MetaType per type, so these six lines all extend the same
            // contract rather than creating six. Renumbering or removing a line changes the bytes
            // produced and stops data written under the old numbers from landing in the right
            // member.
            model.Add(typeof(ImportHandoffPackageRequest), false).AddField(1, "ProjectGuid");
            model.Add(typeof(ImportHandoffPackageRequest), false).AddField(2, "UploadFileId");
            model.Add(typeof(ImportHandoffPackageRequest), false).AddField(3, "ImportProjectTM");
            model.Add(typeof(ImportHandoffPackageRequest), false).AddField(4, "ImportProjectTB");
            model.Add(typeof(ImportHandoffPackageRequest), false).AddField(5, "ResourceGuidsToImport");
            model.Add(typeof(ImportHandoffPackageRequest), false).AddField(6, "ImportIntoExistingProjectSettings");
        }

        /// <summary>
        /// Five members under numbers 1 to 5. Members not named here are skipped on write, and
        /// deserialization never sets them, so they keep whatever value the object was created
        /// with.
        /// </summary>
        private static void RegisterImportIntoExistingProjectSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ImportIntoExistingProjectSettings), false).AddField(1, "PackageDetailsId");
            model.Add(typeof(ImportIntoExistingProjectSettings), false).AddField(2, "TranslationMemories");
            model.Add(typeof(ImportIntoExistingProjectSettings), false).AddField(3, "Termbases");
            model.Add(typeof(ImportIntoExistingProjectSettings), false).AddField(4, "LiveDocs");
            model.Add(typeof(ImportIntoExistingProjectSettings), false).AddField(5, "LightResources");
        }

        /// <summary>
        /// The three import-target types each put Guid at number 1. Field numbers are scoped to one
        /// type, so reusing 1 across types never collides.
        /// </summary>
        private static void RegisterImportIntoTMTarget(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ImportIntoTMTarget), false).AddField(1, "Guid");
        }

        /// <summary>
        /// Among the three target types, only this one carries a second member, AddMissingLanguages
        /// at 2. A reader that registers only number 1 skips number 2 on the wire, as protobuf does
        /// for any unknown field.
        /// </summary>
        private static void RegisterImportIntoTBTarget(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ImportIntoTBTarget), false).AddField(1, "Guid");
            model.Add(typeof(ImportIntoTBTarget), false).AddField(2, "AddMissingLanguages");
        }

        /// <summary>
        /// Same single-member shape as the TM target: only Guid at number 1 takes part in
        /// serialization.
        /// </summary>
        private static void RegisterImportIntoLDTarget(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ImportIntoLDTarget), false).AddField(1, "Guid");
        }

        /// <summary>
        /// Five members under numbers 1 to 5. Adding a member later means taking the next free
        /// number, 6, so existing numbers keep their meaning for peers that still send the older
        /// layout.
        /// </summary>
        private static void RegisterCreateHandoffDeliveryRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CreateHandoffDeliveryRequest), false).AddField(1, "ProjectGuid");
            model.Add(typeof(CreateHandoffDeliveryRequest), false).AddField(2, "DocumentGuids");
            model.Add(typeof(CreateHandoffDeliveryRequest), false).AddField(3, "ReturnToPreviousActor");
            model.Add(typeof(CreateHandoffDeliveryRequest), false).AddField(4, "TrySendOnline");
            model.Add(typeof(CreateHandoffDeliveryRequest), false).AddField(5, "PackageIdToDeliver");
        }

        /// <summary>
        /// Fifteen members under numbers 1 to 15. All of them fit the one-byte protobuf key: the
        /// key is number shifted left by three, ORed with the wire type, so number 15 with
        /// length-delimited type 2 gives 15*8+2 = 122, below 128.
        /// </summary>
        private static void RegisterCreateServerProjectFromTemplateParams(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(1, "ProjectName");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(2, "Client");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(3, "Project");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(4, "Subject");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(5, "Domain");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(6, "Description");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(7, "SourceLanguage");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(8, "TargetLanguages");
            // The name is matched as a member of CreateServerProjectFromTemplateParams. How the
            // value itself is encoded depends on how its type is known to the model.
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(9, "ContentSourceConnectionInfo");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(10, "TemplateResourceName");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(11, "TemplateData");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(12, "CreatorTimeZone");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(13, "TemplateGuid");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(14, "PreferTemplateNamingRule");
            model.Add(typeof(CreateServerProjectFromTemplateParams), false).AddField(15, "Deadline");
        }

        /// <summary>
        /// Only two members take part: number 1 and number 2 each hold one kind of connection info,
        /// and both names must match members of ServerProjectContentSourceConnectionInfo exactly.
        /// </summary>
        private static void RegisterServerProjectContentSourceConnectionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectContentSourceConnectionInfo), false).AddField(1, "CCConnectionInfo");
            model.Add(typeof(ServerProjectContentSourceConnectionInfo), false).AddField(2, "CGConnectionInfo");
        }

        /// <summary>
        /// The largest contract here, eighteen members under numbers 1 to 18. Numbers 16 to 18 need
        /// a two-byte key: number 16 with wire type 0 gives 16*8 = 128, which no longer fits in
        /// seven bits.
        /// </summary>
        private static void RegisterProjectTemplateData(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The name is matched literally, angle brackets included. It addresses the field
            // behind the Timestamp property rather than the property, so renaming that property
            // changes the name this string has to match.
            model.Add(typeof(ProjectTemplateData), false).AddField(1, "<Timestamp>k__BackingField");
            // __forwardCompatibleElements is mapped like any other member, here at number 2, while
            // most template types below put it at number 1.
            model.Add(typeof(ProjectTemplateData), false).AddField(2, "__forwardCompatibleElements");
            model.Add(typeof(ProjectTemplateData), false).AddField(3, "GenericProjectMeta");
            model.Add(typeof(ProjectTemplateData), false).AddField(4, "OnlineProjectSettings");
            model.Add(typeof(ProjectTemplateData), false).AddField(5, "GenericProjectFlags");
            model.Add(typeof(ProjectTemplateData), false).AddField(6, "ProjectLanguages");
            model.Add(typeof(ProjectTemplateData), false).AddField(7, "ProjectTMs");
            model.Add(typeof(ProjectTemplateData), false).AddField(8, "ProjectTBs");
            // ProjectTBs and ProjectTBsEx are distinct members with their own numbers, 8 and 9. A
            // reader that maps only one of them drops the other's data.
            model.Add(typeof(ProjectTemplateData), false).AddField(9, "ProjectTBsEx");
            model.Add(typeof(ProjectTemplateData), false).AddField(10, "ProjectCorpora");
            model.Add(typeof(ProjectTemplateData), false).AddField(11, "ProjectMuses");
            // The string must equal the member name letter for letter, as it stands. Renaming the
            // member without changing this string leaves the number without a matching member.
            model.Add(typeof(ProjectTemplateData), false).AddField(12, "ProjectLightResorces");
            model.Add(typeof(ProjectTemplateData), false).AddField(13, "ContentSourceSettings");
            model.Add(typeof(ProjectTemplateData), false).AddField(14, "Users");
            model.Add(typeof(ProjectTemplateData), false).AddField(15, "AutomatedActions");
            // Version and the two minimum-version members sit at 16 to 18 after all the content
            // sections. New sections go after 18 so existing numbers keep their meaning.
            model.Add(typeof(ProjectTemplateData), false).AddField(16, "Version");
            model.Add(typeof(ProjectTemplateData), false).AddField(17, "UseTemplateMinRequiredVersion");
            model.Add(typeof(ProjectTemplateData), false).AddField(18, "EditTemplateMinRequiredVersion");
        }

        /// <summary>
        /// Passing true lets protobuf-net apply its inbuilt patterns to TimeZoneInfo instead of an
        /// explicit field list. This is the only type in this file registered that way.
        /// </summary>
        private static void RegisterTimeZoneInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TimeZoneInfo), true);
        }

        /// <summary>
        /// Twelve members under numbers 1 to 12. Names are matched against fields as well as
        /// properties, so these lower-case names can address members directly by their declared
        /// names.
        /// </summary>
        private static void RegisterServerProjectSourceConnectionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(1, "isActive");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(2, "pollingFrequency");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(3, "autoAssignMode");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(4, "firstAcceptDeadline");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(5, "autoReturnToTheSource");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(6, "autoReimportChangedDocs");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(7, "keepUserAssignmentsAfterReimport");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(8, "skipTranslationPhase");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(9, "skipReviewPhase");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(10, "skipOutOfContextAlso");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(11, "notificationEmailAddress");
            model.Add(typeof(ServerProjectSourceConnectionInfo), false).AddField(12, "autoAssignDeadlines");
        }

        /// <summary>
        /// Eight members. ClientId and ClientClientId are separate members under numbers 4 and 5;
        /// swapping the two strings would swap their values for any peer using the other mapping.
        /// </summary>
        private static void RegisterServerProjectCGConnectionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectCGConnectionInfo), false).AddField(1, "Id");
            model.Add(typeof(ServerProjectCGConnectionInfo), false).AddField(2, "Name");
            model.Add(typeof(ServerProjectCGConnectionInfo), false).AddField(3, "Description");
            model.Add(typeof(ServerProjectCGConnectionInfo), false).AddField(4, "ClientId");
            model.Add(typeof(ServerProjectCGConnectionInfo), false).AddField(5, "ClientClientId");
            model.Add(typeof(ServerProjectCGConnectionInfo), false).AddField(6, "ClientName");
            model.Add(typeof(ServerProjectCGConnectionInfo), false).AddField(7, "LanguagePairs");
            model.Add(typeof(ServerProjectCGConnectionInfo), false).AddField(8, "RootUrl");
        }

        /// <summary>
        /// Reserves number 1 for __forwardCompatibleElements, then maps eleven metadata members
        /// from 2 to 12. These include the four predefinedValues lists and the createLTProject
        /// member at the end.
        /// </summary>
        private static void RegisterTemplateGenericProjectMeta(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(2, "namingRule");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(3, "projectId");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(4, "domain");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(5, "client");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(6, "subject");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(7, "description");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(8, "predefinedValuesForProjectId");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(9, "predefinedValuesForDomain");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(10, "predefinedValuesForClient");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(11, "predefinedValuesForSubject");
            model.Add(typeof(TemplateGenericProjectMeta), false).AddField(12, "createLTProject");
        }

        /// <summary>
        /// Same pattern: __forwardCompatibleElements at 1, then three settings members at 2 to 4.
        /// </summary>
        private static void RegisterTemplateOnlineProjectSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateOnlineProjectSettings), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateOnlineProjectSettings), false).AddField(2, "workflowSettings");
            model.Add(typeof(TemplateOnlineProjectSettings), false).AddField(3, "checkoutOptions");
            model.Add(typeof(TemplateOnlineProjectSettings), false).AddField(4, "communicationSettings");
        }

        /// <summary>
        /// __forwardCompatibleElements at 1 and two members at 2 and 3. Any other member of
        /// TemplateGenericProjectFlags is left out of the wire form.
        /// </summary>
        private static void RegisterTemplateGenericProjectFlags(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateGenericProjectFlags), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateGenericProjectFlags), false).AddField(2, "recordVersionHistory");
            model.Add(typeof(TemplateGenericProjectFlags), false).AddField(3, "publishToServer");
        }

        /// <summary>
        /// Maps the source language, the target languages and four matching and term-hit members
        /// after __forwardCompatibleElements at 1, seven numbers in all.
        /// </summary>
        private static void RegisterTemplateProjectLanguages(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateProjectLanguages), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateProjectLanguages), false).AddField(2, "sourceLanguage");
            model.Add(typeof(TemplateProjectLanguages), false).AddField(3, "targetLanguages");
            model.Add(typeof(TemplateProjectLanguages), false).AddField(4, "strictSubLangMatching");
            model.Add(typeof(TemplateProjectLanguages), false).AddField(5, "strictSubLangMatchingTM");
            model.Add(typeof(TemplateProjectLanguages), false).AddField(6, "strictSubLangMatchingLiveDocs");
            model.Add(typeof(TemplateProjectLanguages), false).AddField(7, "omitHitsWithNoTargetTerm");
        }

        /// <summary>
        /// Twelve members. The working and master members come in pairs with adjacent numbers (6
        /// and 7, 8 and 9, 10 and 11), so a swapped pair of strings would exchange their working
        /// and master values.
        /// </summary>
        private static void RegisterTemplateTranslationMemoryResources(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(2, "workingTMNamingRule");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(3, "masterTMNamingRule");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(4, "metaMatchType");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(5, "additionalTMs");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(6, "workingTMContextType");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(7, "masterTMContextType");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(8, "workingTMAllowMultipleTranslations");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(9, "masterTMAllowMultipleTranslations");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(10, "workingTMIsNGTM");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(11, "masterTMIsNGTM");
            model.Add(typeof(TemplateTranslationMemoryResources), false).AddField(12, "includeReverseTMs");
        }

        /// <summary>
        /// Unlike the section types above, this one has no __forwardCompatibleElements entry. Its
        /// three members start at number 1 with languages.
        /// </summary>
        private static void RegisterTemplateTBResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateTBResourceInfo), false).AddField(1, "languages");
            model.Add(typeof(TemplateTBResourceInfo), false).AddField(2, "rank");
            model.Add(typeof(TemplateTBResourceInfo), false).AddField(3, "excludeFromQA");
        }

        /// <summary>
        /// A single member at number 1. Every other member of TemplateTermBaseResources stays out
        /// of serialization.
        /// </summary>
        private static void RegisterTemplateTermBaseResources(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateTermBaseResources), false).AddField(1, "addMissingLanguages");
        }

        /// <summary>
        /// A closed generic type is its own entry in the model, so TemplateHeavyResources of
        /// TemplateTBResourceInfo gets a separate registration. The Corpus and Muse variants below
        /// do the same with the same five numbers. The resources member at 4 holds the per-item
        /// type whose layout is registered separately.
        /// </summary>
        private static void Register_RentaZoTranslationEnvironmentProjectTemplate_TemplateHeavyResources_RegisterTemplateTBResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateHeavyResources<TemplateTBResourceInfo>), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateHeavyResources<TemplateTBResourceInfo>), false).AddField(2, "namingRule");
            model.Add(typeof(TemplateHeavyResources<TemplateTBResourceInfo>), false).AddField(3, "metaMatchType");
            model.Add(typeof(TemplateHeavyResources<TemplateTBResourceInfo>), false).AddField(4, "resources");
            // The name belongs to the generic type, so the same string appears in all three closed
            // registrations whatever the item type.
            model.Add(typeof(TemplateHeavyResources<TemplateTBResourceInfo>), false).AddField(5, "excludeAutomaticallyAddedTBsFromQA");
        }

        /// <summary>
        /// One member, languages, at number 1.
        /// </summary>
        private static void RegisterTemplateCorpusResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateCorpusResourceInfo), false).AddField(1, "languages");
        }

        /// <summary>
        /// Same five-member layout as the TB variant, applied to the corpus closed type. The
        /// numbers must stay identical across the three only if the shared generic layout is meant
        /// to be read the same way.
        /// </summary>
        private static void Register_RentaZoTranslationEnvironmentProjectTemplate_TemplateHeavyResources_RegisterTemplateCorpusResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateHeavyResources<TemplateCorpusResourceInfo>), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateHeavyResources<TemplateCorpusResourceInfo>), false).AddField(2, "namingRule");
            model.Add(typeof(TemplateHeavyResources<TemplateCorpusResourceInfo>), false).AddField(3, "metaMatchType");
            model.Add(typeof(TemplateHeavyResources<TemplateCorpusResourceInfo>), false).AddField(4, "resources");
            model.Add(typeof(TemplateHeavyResources<TemplateCorpusResourceInfo>), false).AddField(5, "excludeAutomaticallyAddedTBsFromQA");
        }

        /// <summary>
        /// Two members: sourceLanguage at 1 and targetLanguage at 2. Each item thus holds a single
        /// language pair.
        /// </summary>
        private static void RegisterTemplateMuseResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateMuseResourceInfo), false).AddField(1, "sourceLanguage");
            model.Add(typeof(TemplateMuseResourceInfo), false).AddField(2, "targetLanguage");
        }

        /// <summary>
        /// Third closed registration of the generic resource type, for muse items. It keeps numbers
        /// 1 to 5 in the same order as the other two.
        /// </summary>
        private static void Register_RentaZoTranslationEnvironmentProjectTemplate_TemplateHeavyResources_RegisterTemplateMuseResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateHeavyResources<TemplateMuseResourceInfo>), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateHeavyResources<TemplateMuseResourceInfo>), false).AddField(2, "namingRule");
            model.Add(typeof(TemplateHeavyResources<TemplateMuseResourceInfo>), false).AddField(3, "metaMatchType");
            model.Add(typeof(TemplateHeavyResources<TemplateMuseResourceInfo>), false).AddField(4, "resources");
            model.Add(typeof(TemplateHeavyResources<TemplateMuseResourceInfo>), false).AddField(5, "excludeAutomaticallyAddedTBsFromQA");
        }

        /// <summary>
        /// __forwardCompatibleElements at 1, then thirteen resource-setting members at 2 to 14.
        /// These range from segmentation rules to MT settings, and every name is matched literally
        /// against TemplateLightResources.
        /// </summary>
        private static void RegisterTemplateLightResources(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateLightResources), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateLightResources), false).AddField(2, "segmentationRules");
            model.Add(typeof(TemplateLightResources), false).AddField(3, "qaSettings");
            model.Add(typeof(TemplateLightResources), false).AddField(4, "veldeVikRules");
            model.Add(typeof(TemplateLightResources), false).AddField(5, "nonTranslatableLists");
            model.Add(typeof(TemplateLightResources), false).AddField(6, "tmSettings");
            model.Add(typeof(TemplateLightResources), false).AddField(7, "corpusSettings");
            model.Add(typeof(TemplateLightResources), false).AddField(8, "lqaSettings");
            model.Add(typeof(TemplateLightResources), false).AddField(9, "fontSubstitution");
            model.Add(typeof(TemplateLightResources), false).AddField(10, "fileExportPathRule");
            model.Add(typeof(TemplateLightResources), false).AddField(11, "folderExportPathRule");
            model.Add(typeof(TemplateLightResources), false).AddField(12, "filterConfigurations");
            model.Add(typeof(TemplateLightResources), false).AddField(13, "ignoreLists");
            model.Add(typeof(TemplateLightResources), false).AddField(14, "mtSettings");
        }

        /// <summary>
        /// Fourteen members. The six notifAbout members take numbers 9 to 14, after the reimport
        /// and skip-phase members at 2 to 8.
        /// </summary>
        private static void RegisterTemplateContentSourceSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(2, "reimportChangedDocuments");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(3, "removeDeletedFiles");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(4, "autoReimportChangedDocs");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(5, "keepUserAssignmentsAfterReimport");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(6, "skipTranslationPhase");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(7, "skipReviewPhase");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(8, "skipOutOfContextAlso");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(9, "notifAboutContentModified");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(10, "notifAboutFailedAutoAssign");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(11, "notifAboutConnectionDeleted");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(12, "notifAboutSkippedUncompletedDocsFromReimport");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(13, "notifAboutDocumentReimport");
            model.Add(typeof(TemplateContentSourceSettings), false).AddField(14, "notifAboutPollingFailed");
        }

        /// <summary>
        /// Four members. Subvendors starts with a capital letter while the others do not; matching
        /// is by exact name, so the string follows the member as declared.
        /// </summary>
        private static void RegisterTemplateUsers(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateUsers), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(TemplateUsers), false).AddField(2, "projectUsers");
            model.Add(typeof(TemplateUsers), false).AddField(3, "autoAssignInfo");
            model.Add(typeof(TemplateUsers), false).AddField(4, "Subvendors");
        }

        /// <summary>
        /// Only __forwardCompatibleElements is mapped. Whatever else TemplateAutomatedActions holds
        /// is not serialized by this model.
        /// </summary>
        private static void RegisterTemplateAutomatedActions(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TemplateAutomatedActions), false).AddField(1, "__forwardCompatibleElements");
        }

        /// <summary>
        /// A single member, MinVersions, at number 1. The two minimum-version members of
        /// ProjectTemplateData rely on this layout if they hold MinRequiredVersion values.
        /// </summary>
        private static void RegisterMinRequiredVersion(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(MinRequiredVersion), false).AddField(1, "MinVersions");
        }
    }
}
