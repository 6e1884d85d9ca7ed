/*
 * Builds protobuf-net metadata by hand for the translation memory, work unit, SSO, server project
 * and alert types, with one private extension method per type on RuntimeTypeModel. Each method
 * calls model.Add with applyDefaultBehaviour set to false, so no attributes or naming conventions
 * are read from the type, and then binds chosen member names to fixed field numbers with AddField.
 * A member that is not listed is never written or read. The methods share no state apart from the
 * model passed in, and because they are private they can only be called from inside the partial
 * ProtoBufExtensions class.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using System;
    using System.Linq;

    using RentaZo.Common.Telemetry;
    using RentaZo.TranslationMemory.Common;
    using RentaZo.TranslationMemory.Common.TMRepository;
    using RentaZo.Common.AsyncWorkUnit;
    using RentaZo.Networking.Common.ServerToServerConnection;
    using RentaZo.Networking.Common.Sso;
    using Bridarix.Utils.DirectoryServices;
    using RentaZo.Networking.Common.ServerProject;
    using RentaZo.Networking.Common.WebPM;
    using RentaZo.Networking.Common.BackroundTask;

    /// <summary>
    /// This class contains the protobuf number configuration for the passively serializable types.
    /// 
    /// Why is this necessary?
    /// Before ProtoBuf was incapsulated into wcfsoap, clients could send arbitrary data to the server
    /// by setting contact administrative privilegies of the client application.
    /// This prevents for example that clients can set an assembly file to be transferred, then using 
    /// WCFSOAP.Call() call the reflectionloader to call Assembly.LoadFrom() with an arbitrary file -- e.g. one in Windows/System32 folder.
    /// 
    /// If ProtoBuf serialization is to be assigned to passively serializable classes, then one of the following
    /// have to be done via RegisterClasses:
    /// 
    /// 1. model.Add(<Type>); -- If the class has no fields in it, which means the whole class should be serialized.
    /// 2. model.Register_<Namespace_ModuleName_TypeName>(); -- In all other cases.
    /// 
    /// To prevent name colision, the Register_<Namespace_ModuleName_TypeName> convention should be used.
    /// 
    /// </summary>
    public static partial class ProtoBufExtensions
    {
        #region RegisterValidatePackageRequest
        /// <summary>
        /// Each model.Add call for a type already in the model returns that type's existing
        /// metadata, so both AddField calls build up one ValidatePackageRequest entry instead of
        /// creating two.
        /// </summary>
        private static void RegisterValidatePackageRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registering the members of the class.
            model.Add(typeof(ValidatePackageRequest), false).AddField(1, "MasterProjectGuid");
            model.Add(typeof(ValidatePackageRequest), false).AddField(2, "HandoffStoryId");
        }
        #endregion

        #region RegisterTMParameters
        //RentaZo.TranslationMemory.Common.LookupServerInfo
        //Here to make sure input params are clean from asm injection - see above
        private static void Register_RentaZoTranslationMemoryCommon_LookupServerInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The numbers 1 to 4 are the tags written to the wire. A peer that numbers these
            // members differently decodes values into the wrong members, so existing numbers must
            // stay fixed and a new member takes the next free number, here 5.
            model.Add(typeof(LookupServerInfo), false).AddField(1, "Guid");
            model.Add(typeof(LookupServerInfo), false).AddField(2, "QueryInfo");
            model.Add(typeof(LookupServerInfo), false).AddField(3, "IndexInProjectInfoCollectionOnClient");
            model.Add(typeof(LookupServerInfo), false).AddField(4, "RoleMaskNPenalties");
        }
        #endregion

        #region RegisterTMQueryInfo
        //RentaZo.TranslationMemory.Common.TMQueryInfo
        //Here to make sure input params are clean from asm injection - see above
        private static void RegisterTMQueryInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Each string is matched against TMQueryInfo's members exactly as written. The
            // lower-case names from 1 to 14 and the capitalised names from 15 to 19 must each
            // match a real member, and a rename in TMQueryInfo has to be made here as well.
            model.Add(typeof(TMQueryInfo), false).AddField(1, "alignmentPenalty");
            model.Add(typeof(TMQueryInfo), false).AddField(2, "goodMatchThreshold");
            model.Add(typeof(TMQueryInfo), false).AddField(3, "matchThreshold");
            model.Add(typeof(TMQueryInfo), false).AddField(4, "matchThresholdPretranslate");
            model.Add(typeof(TMQueryInfo), false).AddField(5, "userPenalties");
            model.Add(typeof(TMQueryInfo), false).AddField(6, "tmPenalties");
            model.Add(typeof(TMQueryInfo), false).AddField(7, "adjustFuzzyHits");
            model.Add(typeof(TMQueryInfo), false).AddField(8, "hitLimit");
            model.Add(typeof(TMQueryInfo), false).AddField(9, "entryIDsToIgnore");
            model.Add(typeof(TMQueryInfo), false).AddField(10, "tmEngineType");
            model.Add(typeof(TMQueryInfo), false).AddField(11, "isForPackageCreation");
            model.Add(typeof(TMQueryInfo), false).AddField(12, "inlineTagStrictness");
            model.Add(typeof(TMQueryInfo), false).AddField(13, "reverseLookup");
            model.Add(typeof(TMQueryInfo), false).AddField(14, "reportExactMatchIfNumbersReplaced");
            // Tags 15 to 19 continue after 14, so the members that were already registered keep
            // their tags and older payloads still decode into the same members.
            model.Add(typeof(TMQueryInfo), false).AddField(15, "Domain");
            model.Add(typeof(TMQueryInfo), false).AddField(16, "Subject");
            model.Add(typeof(TMQueryInfo), false).AddField(17, "ClientID");
            model.Add(typeof(TMQueryInfo), false).AddField(18, "ProjectID");
            model.Add(typeof(TMQueryInfo), false).AddField(19, "TMFilter");
        }
        #endregion

        #region RegisterSearchSettingsTM
        //RentaZo.TranslationMemory.Common.SearchSettingsTM
        //Here to make sure input params are clean from asm injection - see above
        private static void RegisterSearchSettingsTM(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Field numbers are scoped to one type. stgs holds tag 1 here, while SearchSettings
            // below starts its own numbering again at 1 with StartSegment, and the two never
            // collide.
            model.Add(typeof(SearchSettingsTM), false).AddField(1, "stgs");
            model.Add(typeof(SearchSettingsTM), false).AddField(2, "StartSide");
            model.Add(typeof(SearchSettingsTM), false).AddField(3, "SideToSearch");
        }
        #endregion

        #region RegisterSearchSettings
        //RentaZo.TranslationMemory.Common.SearchSettings
        //Here to make sure input params are clean from asm injection - see above
        private static void RegisterSearchSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // SearchSettings maps four members numbered 1 to 4. Any other member of the type is
            // left at whatever value the receiving instance starts with.
            model.Add(typeof(SearchSettings), false).AddField(1, "StartSegment");
            model.Add(typeof(SearchSettings), false).AddField(2, "StartPosition");
            model.Add(typeof(SearchSettings), false).AddField(3, "CaseSensitive");
            model.Add(typeof(SearchSettings), false).AddField(4, "OnlyWholeWords");
        }
        #endregion

        #region RegisterSearchResult
        //RentaZo.TranslationMemory.Common.SearchResult
        //Here to make sure input params are clean from asm injection - see above
        private static void Register_RentaZoTranslationMemoryCommon_SearchResult(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // This method uses the longer Register_ form of name. All of these methods take the
            // same single RuntimeTypeModel parameter, so two registrations for different types
            // both named SearchResult would not compile in this partial class.
            model.Add(typeof(SearchResult), false).AddField(1, "ListPosition");
            model.Add(typeof(SearchResult), false).AddField(2, "FoundSide");
            model.Add(typeof(SearchResult), false).AddField(3, "RangeStart");
            model.Add(typeof(SearchResult), false).AddField(4, "RangeLength");
        }
        #endregion

        #region RegisterTMImportParams
        //RentaZo.TranslationMemory.Common.TMImportParams
        //Here to make sure input params are clean from asm injection - see above
        private static void RegisterTMImportParams(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Only this one member is mapped, so no other state in TMImportParams crosses the wire
            // through this model.
            model.Add(typeof(TMImportParams), false).AddField(1, "TMStorageBehavior");
        }
        #endregion

        #region RegisterTMStorageBehavior
        //RentaZo.TranslationMemory.Common.TMStorageBehavior
        //Here to make sure input params are clean from asm injection - see above
        private static void RegisterTMStorageBehavior(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The four behaviour settings use tags 1 to 4. A fifth setting would take 5. Reusing
            // the number of a removed member would make old payloads decode into the new member.
            model.Add(typeof(TMStorageBehavior), false).AddField(1, "StorageMode");
            model.Add(typeof(TMStorageBehavior), false).AddField(2, "NewPropertyBehavior");
            model.Add(typeof(TMStorageBehavior), false).AddField(3, "NewPickListValueBehavior");
            model.Add(typeof(TMStorageBehavior), false).AddField(4, "BadPropertyTypeBehavior");
        }
        #endregion

        #region RegisterTMExportParams
        //RentaZo.TranslationMemory.Common.TMExportParams
        //Here to make sure input params are clean from asm injection - see above
        private static void RegisterTMExportParams(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // What reaches the wire is the number given to each member, not the order of these
            // calls. Swapping two lines changes nothing, but swapping two numbers changes the
            // layout.
            model.Add(typeof(TMExportParams), false).AddField(1, "PreferredWindowSize");
            model.Add(typeof(TMExportParams), false).AddField(2, "SortDimension");
            model.Add(typeof(TMExportParams), false).AddField(3, "SortOrder");
            model.Add(typeof(TMExportParams), false).AddField(4, "QueryFilter");
        }
        #endregion

        #region RegisterDirectEditHandler
        //RentaZo.Networking.BLL.TranslationMemory.IRemoteTMDirectEditHandler
        //Here to make sure input params are clean from asm injection - see above
        private static void RegisterIRemoteTMDirectEditHandler(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The interface is added with no fields at all. The model knows the type, but this
            // registration gives it no members of its own to write.
            model.Add(typeof(RentaZo.Networking.BLL.TranslationMemory.IRemoteTMDirectEditHandler), false);
        }
        #endregion

        #region RegisterTMRepo
        /// <summary>
        /// The eight options use tags 1 to 8, with the query identity at 1 and 2 and the
        /// descriptive, language, criteria and template members at 3 to 8.
        /// </summary>
        private static void RegisterTMRepoRunQueryOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TMRepoRunQueryOptions), false).AddField(1, "QueryId");
            model.Add(typeof(TMRepoRunQueryOptions), false).AddField(2, "RunQueryAgain");
            model.Add(typeof(TMRepoRunQueryOptions), false).AddField(3, "QueryName");
            model.Add(typeof(TMRepoRunQueryOptions), false).AddField(4, "Description");
            model.Add(typeof(TMRepoRunQueryOptions), false).AddField(5, "SourceLangCode");
            model.Add(typeof(TMRepoRunQueryOptions), false).AddField(6, "TargetLangCode");
            model.Add(typeof(TMRepoRunQueryOptions), false).AddField(7, "Criteria");
            model.Add(typeof(TMRepoRunQueryOptions), false).AddField(8, "ExportMappingTemplate");
        }

        /// <summary>
        /// The two value-id and datetime pairs use tags 2 and 3 for First and 4 and 5 for Second,
        /// between AttributeId at 1 and OperatorType at 6. Keeping each pair next to each other is
        /// only a convention, because the numbers alone decide the layout.
        /// </summary>
        private static void RegisterTMRepoQueryCriterium(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TMRepoQueryCriterium), false).AddField(1, "AttributeId");
            model.Add(typeof(TMRepoQueryCriterium), false).AddField(2, "FirstValueId");
            model.Add(typeof(TMRepoQueryCriterium), false).AddField(3, "FirstDatetime");
            model.Add(typeof(TMRepoQueryCriterium), false).AddField(4, "SecondValueId");
            model.Add(typeof(TMRepoQueryCriterium), false).AddField(5, "SecondDatetime");
            model.Add(typeof(TMRepoQueryCriterium), false).AddField(6, "OperatorType");
        }

        /// <summary>
        /// Seven update flags use tags 1 to 7. A flag that is not listed here is never read from
        /// the stream, so the receiving instance keeps its own initial value for it.
        /// </summary>
        private static void RegisterTMRepoQueryUpdateOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TMRepoQueryUpdateOptions), false).AddField(1, "Keywords");
            model.Add(typeof(TMRepoQueryUpdateOptions), false).AddField(2, "DoNotUpdateExistingEntries");
            model.Add(typeof(TMRepoQueryUpdateOptions), false).AddField(3, "DoNotAddNewEntries");
            model.Add(typeof(TMRepoQueryUpdateOptions), false).AddField(4, "DeleteMissingEntries");
            model.Add(typeof(TMRepoQueryUpdateOptions), false).AddField(5, "OverrideTMRepoMetadata");
            model.Add(typeof(TMRepoQueryUpdateOptions), false).AddField(6, "DoNotUpdateNewerEntries");
            model.Add(typeof(TMRepoQueryUpdateOptions), false).AddField(7, "DoNotUpdateUntouchedEntries");
        }
        #endregion

        #region TMOffline
        /// <summary>
        /// Three members use tags 1 to 3. This is the only registration in the TMOffline region.
        /// </summary>
        private static void RegisterBeginSynchronizeOfflineParams(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(BeginSynchronizeOfflineParams), false).AddField(1, "DownloadChanges");
            model.Add(typeof(BeginSynchronizeOfflineParams), false).AddField(2, "LastDownloadDate");
            model.Add(typeof(BeginSynchronizeOfflineParams), false).AddField(3, "UploadedFileId");
        }
        #endregion

        #region RegisterTestClass1
        //RentaZo.TranslationMemory.Common.TestClass1
        //Here to make sure input params are clean from asm injection - see above
        private static void RegisterTestClass1(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // All six members are registered by their exact names, including the short ones.
            // Renaming any member of TestClass1 means changing the matching string here too.
            model.Add(typeof(TestClass1), false).AddField(1, "A");
            model.Add(typeof(TestClass1), false).AddField(2, "BS");
            model.Add(typeof(TestClass1), false).AddField(3, "C");
            model.Add(typeof(TestClass1), false).AddField(4, "D");
            model.Add(typeof(TestClass1), false).AddField(5, "N");
            model.Add(typeof(TestClass1), false).AddField(6, "Data");
        }
        #endregion

        #region RegisterWorkUnitServiceConfig
        /// <summary>
        /// The first three entries name the hidden backing fields of auto-implemented properties,
        /// not the properties themselves, so the model reads and writes those fields directly. If
        /// one of these properties is renamed or turned into a property with an explicit field, the
        /// backing field name changes and the string here no longer matches.
        /// </summary>
        private static void RegisterListWorkUnitsSimpleFilter(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ListWorkUnitsSimpleFilter), false).AddField(1, "<ConnectedObjectId>k__BackingField");
            model.Add(typeof(ListWorkUnitsSimpleFilter), false).AddField(2, "<Status>k__BackingField");
            model.Add(typeof(ListWorkUnitsSimpleFilter), false).AddField(3, "<WorkUnitType>k__BackingField");
            // SubmittedAfter through FinishedBefore at tags 4 to 7 are named directly. They must
            // exist under exactly these names in ListWorkUnitsSimpleFilter, unlike the first three
            // entries, which refer to hidden fields.
            model.Add(typeof(ListWorkUnitsSimpleFilter), false).AddField(4, "SubmittedAfter");
            model.Add(typeof(ListWorkUnitsSimpleFilter), false).AddField(5, "SubmittedBefore");
            model.Add(typeof(ListWorkUnitsSimpleFilter), false).AddField(6, "FinishedAfter");
            model.Add(typeof(ListWorkUnitsSimpleFilter), false).AddField(7, "FinishedBefore");
        }

        private static void RegisterIListWorkUnitsFilter(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The interface is registered with no members. Nothing here calls AddSubType, so this
            // registration does not tell the model which concrete types, such as
            // ListWorkUnitsSimpleFilter above, stand behind the interface.
            model.Add(typeof(IListWorkUnitsFilter), false);
        }

        private static void RegisterListWorkUnitsRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // This type reuses three member names from the simple filter but numbers them
            // separately. SubmittedAfter is tag 4 in the filter and tag 2 here, so a payload of
            // one type cannot be read as the other.
            model.Add(typeof(ListWorkUnitsRequest), false).AddField(1, "ConnectedObjectId");
            model.Add(typeof(ListWorkUnitsRequest), false).AddField(2, "SubmittedAfter");
            model.Add(typeof(ListWorkUnitsRequest), false).AddField(3, "FinishedAfter");
        }

        private static void RegisterBackgroundTaskInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Seven members use tags 1 to 7. A reader that has fewer of these registered skips the
            // tags it does not know, and one that expects more leaves the missing members unset.
            model.Add(typeof(BackgroundTaskInfo), false).AddField(1, "WorkUnitID");
            model.Add(typeof(BackgroundTaskInfo), false).AddField(2, "ProjectName");
            model.Add(typeof(BackgroundTaskInfo), false).AddField(3, "TaskTypeID");
            model.Add(typeof(BackgroundTaskInfo), false).AddField(4, "OwnerUser");
            model.Add(typeof(BackgroundTaskInfo), false).AddField(5, "StartedAt");
            model.Add(typeof(BackgroundTaskInfo), false).AddField(6, "StatusID");
            model.Add(typeof(BackgroundTaskInfo), false).AddField(7, "Progress");
        }


        private static void RegisterWorkUnitServiceConfig(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Only these two settings are mapped. A WorkUnitServiceConfig that passes through this
            // model carries just these two values from the stream.
            model.Add(typeof(WorkUnitServiceConfig), false).AddField(1, "NumberOfWorkerThreads");
            model.Add(typeof(WorkUnitServiceConfig), false).AddField(2, "DiscardFinishedJobsAfter");
        }
        #endregion

        #region RegisterSsoSettings

        /// <summary>
        /// The fourth entry names a lower-case member while the others are capitalised. Each string
        /// is looked up as written, so the mixed casing has to match SsoConfig's own members.
        /// </summary>
        private static void RegisterSsoConfig(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(SsoConfig), false).AddField(1, "SsoEnabled");
            model.Add(typeof(SsoConfig), false).AddField(2, "UseSAM");
            model.Add(typeof(SsoConfig), false).AddField(3, "UseAD");
            model.Add(typeof(SsoConfig), false).AddField(4, "utcTimeOfSyncAsDateTime");
            model.Add(typeof(SsoConfig), false).AddField(5, "SsoSyncErrorNotificationEmail");
            model.Add(typeof(SsoConfig), false).AddField(6, "AllowFormsAuthForWindowsUsers");
            // ImpersonationConfig at tag 7 is mapped as a single member of SsoConfig. Its inner
            // fields are written according to how the member's own type is registered in the
            // model.
            model.Add(typeof(SsoConfig), false).AddField(7, "ImpersonationConfig");
        }

        private static void RegisterSsoImpersonationConfig(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // These three members use tags 1 to 3. ServerSsoInfo below uses the same three numbers
            // for unrelated members, which is allowed because each type has its own tags.
            model.Add(typeof(SsoImpersonationConfig), false).AddField(1, "Domain");
            model.Add(typeof(SsoImpersonationConfig), false).AddField(2, "UserName");
            model.Add(typeof(SsoImpersonationConfig), false).AddField(3, "Password");
        }

        private static void RegisterServerSsoInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // All three members use tags 1 to 3, in the same way as the other small SSO types in
            // this region.
            model.Add(typeof(ServerSsoInfo), false).AddField(1, "IsComputerMemberOfDomain");
            model.Add(typeof(ServerSsoInfo), false).AddField(2, "IsSamAvailable");
            model.Add(typeof(ServerSsoInfo), false).AddField(3, "HasDomainChanged");
        }

        private static void RegisterDomainInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // DomainInfo and MachineInfo each map two lower-case members, with the identifier at
            // tag 1 and the name at tag 2.
            model.Add(typeof(DomainInfo), false).AddField(1, "domainGuid");
            model.Add(typeof(DomainInfo), false).AddField(2, "domainName");
        }

        private static void RegisterMachineInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(MachineInfo), false).AddField(1, "machineSid");
            model.Add(typeof(MachineInfo), false).AddField(2, "machineName");
        }

        /// <summary>
        /// The method name follows the Register_&lt;Namespace_ModuleName_TypeName&gt; pattern
        /// because GroupInfo comes from Bridarix.Utils.DirectoryServices, so the name cannot clash
        /// with another GroupInfo registration.
        /// </summary>
        private static void Register_BridarixUtilsDirectoryServices_GroupInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // name is at tag 1 and sid at tag 2, the reverse of SsoGroupInfo below, where winSid
            // takes tag 1 and groupName tag 2. The two types therefore cannot be read as each
            // other even where their contents look alike.
            model.Add(typeof(GroupInfo), false).AddField(1, "name");
            model.Add(typeof(GroupInfo), false).AddField(2, "sid");
        }

        private static void RegisterSsoGroupInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Five members use tags 1 to 5, and isAdGroup is last at 5. Every name is lower-case
            // and must match SsoGroupInfo exactly.
            model.Add(typeof(SsoGroupInfo), false).AddField(1, "winSid");
            model.Add(typeof(SsoGroupInfo), false).AddField(2, "groupName");
            model.Add(typeof(SsoGroupInfo), false).AddField(3, "machineOrDomainId");
            model.Add(typeof(SsoGroupInfo), false).AddField(4, "machineOrDomainName");
            model.Add(typeof(SsoGroupInfo), false).AddField(5, "isAdGroup");
        }

        #endregion

        #region RegisterListServerProjectsFilter
        private static void RegisterServerProjectListFilter(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Eleven filter members use tags 1 to 11. Domain, Subject, Client and Project here
            // take tags 3, 4, 5 and 6, but ProjectInfo gives the same names tags 7, 8, 6 and 9, so
            // a filter payload does not decode as a ProjectInfo.
            model.Add(typeof(ServerProjectListFilter), false).AddField(1, "SourceLanguageCode");
            model.Add(typeof(ServerProjectListFilter), false).AddField(2, "TargetLanguageCode");
            model.Add(typeof(ServerProjectListFilter), false).AddField(3, "Domain");
            model.Add(typeof(ServerProjectListFilter), false).AddField(4, "Subject");
            model.Add(typeof(ServerProjectListFilter), false).AddField(5, "Client");
            model.Add(typeof(ServerProjectListFilter), false).AddField(6, "Project");
            model.Add(typeof(ServerProjectListFilter), false).AddField(7, "TimeClosed");
            model.Add(typeof(ServerProjectListFilter), false).AddField(8, "OnlyClosed");
            model.Add(typeof(ServerProjectListFilter), false).AddField(9, "Text");
            model.Add(typeof(ServerProjectListFilter), false).AddField(10, "LastChangedBefore");
            model.Add(typeof(ServerProjectListFilter), false).AddField(11, "NameOrDescription");
        }
        #endregion

        #region RegisterServerProjectInfo 
        private static void RegisterProjectInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Nineteen members use tags 1 to 19, with BasePath last at 19. The next member added
            // to ProjectInfo would take 20, and no existing tag may change.
            model.Add(typeof(ProjectInfo), false).AddField(1, "Name");
            model.Add(typeof(ProjectInfo), false).AddField(2, "ProjectGuid");
            model.Add(typeof(ProjectInfo), false).AddField(3, "Created");
            model.Add(typeof(ProjectInfo), false).AddField(4, "Deadline");
            model.Add(typeof(ProjectInfo), false).AddField(5, "CreatedBy");
            model.Add(typeof(ProjectInfo), false).AddField(6, "Client");
            model.Add(typeof(ProjectInfo), false).AddField(7, "Domain");
            model.Add(typeof(ProjectInfo), false).AddField(8, "Subject");
            model.Add(typeof(ProjectInfo), false).AddField(9, "Project");
            model.Add(typeof(ProjectInfo), false).AddField(10, "SourceLang");
            model.Add(typeof(ProjectInfo), false).AddField(11, "TargetLangs");
            model.Add(typeof(ProjectInfo), false).AddField(12, "ClosedTime");
            model.Add(typeof(ProjectInfo), false).AddField(13, "Progress");
            model.Add(typeof(ProjectInfo), false).AddField(14, "Attributes");
            model.Add(typeof(ProjectInfo), false).AddField(15, "TemplateName");
            model.Add(typeof(ProjectInfo), false).AddField(16, "StrictSubLangMatchingTM");
            model.Add(typeof(ProjectInfo), false).AddField(17, "StrictSubLangMatchingLiveDocs");
            model.Add(typeof(ProjectInfo), false).AddField(18, "CustomerPortalQuoteID");
            model.Add(typeof(ProjectInfo), false).AddField(19, "BasePath");
        }

        private static void RegisterProgressInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The members come in groups of three, segments, words and characters, for each of
            // nine states in a fixed order. The state at zero-based position k gets tags 3k+1 to
            // 3k+3. For example, Locked is at position 4, so it has tags 13, 14 and 15. A new
            // state added at the end would start at 28.
            model.Add(typeof(ProgressInfo), false).AddField(1, "SegmentsAll");
            model.Add(typeof(ProgressInfo), false).AddField(2, "WordsAll");
            model.Add(typeof(ProgressInfo), false).AddField(3, "CharsAll");
            model.Add(typeof(ProgressInfo), false).AddField(4, "SegmentsTranslatorConfirmed");
            model.Add(typeof(ProgressInfo), false).AddField(5, "WordsTranslatorConfirmed");
            model.Add(typeof(ProgressInfo), false).AddField(6, "CharsTranslatorConfirmed");
            model.Add(typeof(ProgressInfo), false).AddField(7, "SegmentsReviewer1Confirmed");
            model.Add(typeof(ProgressInfo), false).AddField(8, "WordsReviewer1Confirmed");
            model.Add(typeof(ProgressInfo), false).AddField(9, "CharsReviewer1Confirmed");
            model.Add(typeof(ProgressInfo), false).AddField(10, "SegmentsReviewer2Confirmed");
            model.Add(typeof(ProgressInfo), false).AddField(11, "WordsReviewer2Confirmed");
            model.Add(typeof(ProgressInfo), false).AddField(12, "CharsReviewer2Confirmed");
            model.Add(typeof(ProgressInfo), false).AddField(13, "SegmentsLocked");
            model.Add(typeof(ProgressInfo), false).AddField(14, "WordsLocked");
            model.Add(typeof(ProgressInfo), false).AddField(15, "CharsLocked");
            model.Add(typeof(ProgressInfo), false).AddField(16, "SegmentsNotStarted");
            model.Add(typeof(ProgressInfo), false).AddField(17, "WordsNotStarted");
            model.Add(typeof(ProgressInfo), false).AddField(18, "CharsNotStarted");
            model.Add(typeof(ProgressInfo), false).AddField(19, "SegmentsNeedsAttention");
            model.Add(typeof(ProgressInfo), false).AddField(20, "WordsNeedsAttention");
            model.Add(typeof(ProgressInfo), false).AddField(21, "CharsNeedsAttention");
            model.Add(typeof(ProgressInfo), false).AddField(22, "SegmentsInProgress");
            model.Add(typeof(ProgressInfo), false).AddField(23, "WordsInProgress");
            model.Add(typeof(ProgressInfo), false).AddField(24, "CharsInProgress");
            model.Add(typeof(ProgressInfo), false).AddField(25, "SegmentsFinished");
            model.Add(typeof(ProgressInfo), false).AddField(26, "WordsFinished");
            model.Add(typeof(ProgressInfo), false).AddField(27, "CharsFinished");
        }
        #endregion

        #region RegisterProblemsOverview
        private static void RegisterProblemsOverviewRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The request carries a single member at tag 1.
            model.Add(typeof(ProblemsOverviewRequest), false).AddField(1, "MaxProjectCount");
        }

        private static void RegisterProblemsOverview(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The list of problems is at tag 1 and the total count at tag 2, so the count is sent
            // as its own member and not worked out from the list by the model.
            model.Add(typeof(ProblemsOverview), false).AddField(1, "Problems");
            model.Add(typeof(ProblemsOverview), false).AddField(2, "TotalCountOfProjectsWithProblems");
        }

        private static void RegisterProjectAttentionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // ProjectGuid is tag 2 here as it is in ProjectInfo. The other members do not line up
            // with ProjectInfo's tags, so the two types are still separate on the wire.
            model.Add(typeof(ProjectAttentionInfo), false).AddField(1, "ProjectName");
            model.Add(typeof(ProjectAttentionInfo), false).AddField(2, "ProjectGuid");
            model.Add(typeof(ProjectAttentionInfo), false).AddField(3, "Progress");
            model.Add(typeof(ProjectAttentionInfo), false).AddField(4, "FirstAlert");
            model.Add(typeof(ProjectAttentionInfo), false).AddField(5, "NumberOfAlerts");
        }

        /// <summary>
        /// AlertInfo uses the same lower-case field-name style as the SSO types, binding
        /// private-looking member names such as id and severity directly.
        /// </summary>
        private static void RegisterAlertInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Nine lower-case members use tags 1 to 9. The alert details travel at tag 9 as
            // detailsBytes, a member of AlertInfo itself, while the detail classes below are
            // separate types, each with its own tag 1.
            model.Add(typeof(AlertInfo), false).AddField(1, "id");
            model.Add(typeof(AlertInfo), false).AddField(2, "serverProjectGuid");
            model.Add(typeof(AlertInfo), false).AddField(3, "timeStamp");
            model.Add(typeof(AlertInfo), false).AddField(4, "severity");
            model.Add(typeof(AlertInfo), false).AddField(5, "alertType");
            model.Add(typeof(AlertInfo), false).AddField(6, "relatedUserName");
            model.Add(typeof(AlertInfo), false).AddField(7, "svGroupGuid");
            model.Add(typeof(AlertInfo), false).AddField(8, "relatedTimeStamp");
            model.Add(typeof(AlertInfo), false).AddField(9, "detailsBytes");
        }

        private static void RegisterAutomationCorpusAlertDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Each of the four automation detail types maps exactly one member at tag 1, and the
            // member name differs per type: corpora, documents, tbs and tms.
            model.Add(typeof(AutomationCorpusAlertDetails), false).AddField(1, "corpora");
        }

        private static void RegisterAutomationDocumentAlertDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(AutomationDocumentAlertDetails), false).AddField(1, "documents");
        }

        private static void RegisterAutomationTBAlertDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(AutomationTBAlertDetails), false).AddField(1, "tbs");
        }

        private static void RegisterAutomationTMAlertDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(AutomationTMAlertDetails), false).AddField(1, "tms");
        }

        private static void RegisterDeliverToCustomerPortalDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // This type is added without fields, so an instance is written as an empty message and
            // read back with nothing taken from the stream.
            model.Add(typeof(DeliverToCustomerPortalDetails), false);
        }
        #endregion
    }
}
