namespace RentaZo.Server.Api.Desktop.Model
{
  public static partial class ProtoBufExtensions
  {
    #region Generated from RentaZo.Networking.Common.ServerProject.SourceConnectionInfo
    /// <summary>
    /// Declares the binary layout of SourceConnectionInfo for the desktop server API. Each number
    /// below is the wire tag that identifies the field in serialized data. Renumbering or reusing a
    /// tag makes data written by an existing client or server read into the wrong member, so only
    /// add new tags above the highest one in use.
    /// </summary>
    static void RegisterSourceConnectionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // applyDefaultBehaviour false stops protobuf-net from inferring members from attributes.
      // Only the members added here are serialized. Each name must match a member of the type
      // exactly, or registration fails.
      model.Add(typeof(RentaZo.Networking.Common.ServerProject.SourceConnectionInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "providerAddress")
        .AddField(                   2, "guid")
        .AddField(                   3, "connectorPrefix")
        .AddField(                   4, "name")
        .AddField(                   5, "description")
        .AddField(                   6, "sourceLangCode")
        .AddField(                   7, "targetLangCodes")
        .AddField(                   8, "authId")
        .AddField(                   9, "autoPreTranslation")
        .AddField(                  10, "preTransOptions")
        .AddField(                  11, "xTransOptions")
        .AddField(                  12, "reportOptions")
        .AddField(                  13, "reimportChangedDocs")
        .AddField(                  14, "removeDeletedFiles")
        .AddSubType(                15, typeof(RentaZo.Networking.Common.ServerProject.ServerProjectSourceConnectionInfo));
    }
    #endregion

    #region Generated from Bridarix.Utils.SerializableDictionary<ushort, ushort>
    /// <summary>
    /// Registers the ushort-to-ushort dictionary type with no members declared at this point.
    /// Whatever protobuf-net writes for it comes from its own handling of the type, not from fields
    /// listed here.
    /// </summary>
    static void Register_BridarixUtils_SerializableDictionary_RegisterUInt16_RegisterUInt16(
        this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // The type is added with default behaviour off, so no members are inferred from the
      // dictionary's attributes.
      model.Add(typeof(Bridarix.Utils.SerializableDictionary<ushort, ushort>),
          applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.Networking.Common.ServerProject.ContentSourcePreTransOptions
    /// <summary>
    /// Pre-translation options attached to a content-source connection, tags 1 to 9. Changing an
    /// existing tag breaks reading of previously serialized options.
    /// </summary>
    static void RegisterContentSourcePreTransOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.Networking.Common.ServerProject.ContentSourcePreTransOptions), applyDefaultBehaviour: false)
        .AddField(                   1, "acceptance")
        .AddField(                   2, "onlyUnambiguousMatches")
        .AddField(                   3, "useMachineTranslation")
        .AddField(                   4, "fragmentSearch")
        .AddField(                   5, "autoSplitJoin")
        .AddField(                   6, "joinThird")
        .AddField(                   7, "maxNumberOfSegmentsToJoin")
        .AddField(                   8, "minMatchImprovement")
        .AddField(                   9, "minSegmentLength");
    }
    #endregion

    #region Generated from RentaZo.Networking.Common.ServerProject.ContentSourceXTransOptions
    /// <summary>
    /// Options for the X-translate step of a content source, tags 1 to 5. The names are private or
    /// public member names and must stay in step with the class.
    /// </summary>
    static void RegisterContentSourceXTransOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.Networking.Common.ServerProject.ContentSourceXTransOptions), applyDefaultBehaviour: false)
        .AddField(                   1, "workWithContextIds")
        .AddField(                   2, "sourceType")
        .AddField(                   3, "insertEmptyTranslations")
        .AddField(                   4, "expectedStateAfterXtranslate")
        .AddField(                   5, "autoLock");
    }
    #endregion

    #region Generated from RentaZo.Networking.Common.ServerProject.ContentSourceReportOptions
    /// <summary>
    /// Analysis and report options for a content source, tags 1 to 8. The two weight fields take
    /// their own tags like any other member.
    /// </summary>
    static void RegisterContentSourceReportOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.Networking.Common.ServerProject.ContentSourceReportOptions), applyDefaultBehaviour: false)
        .AddField(                   1, "calculateAnalysis")
        .AddField(                   2, "useProjectTMsAndCorpora")
        .AddField(                   3, "calculateHomogenity")
        .AddField(                   4, "includeLockedRows")
        .AddField(                   5, "sendAnalysisReport")
        .AddField(                   6, "calculatePostTransAnalysis")
        .AddField(                   7, "tagWordWeight")
        .AddField(                   8, "tagCharWeight");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectWorkflowSettings
    /// <summary>
    /// Workflow settings of an online project template. Tag 1 holds __forwardCompatibleElements,
    /// the same as in the other template types here. New settings must keep the existing tag
    /// numbers and take 11 or higher.
    /// </summary>
    static void RegisterTemplateOnlineProjectWorkflowSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // changeTrackingSettings and icrSettings are nested objects. Their own types are registered
      // further down, in RegisterTemplateChangeTrackingProjectSettings and
      // RegisterTemplateOnlineProjectIcrSettings.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectWorkflowSettings), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "allowPackageCreation")
        .AddField(                   3, "allowOverlappingWorkflow")
        .AddField(                   4, "preventDeliveryOnQAError")
        .AddField(                   5, "mtPluginsDisabled")
        .AddField(                   6, "localCopyMTChangeDisabled")
        .AddField(                   7, "tbPluginsDisabled")
        .AddField(                   8, "tmPluginsDisabled")
        .AddField(                   9, "changeTrackingSettings")
        .AddField(                  10, "icrSettings");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectCheckoutOptions
    /// <summary>
    /// Checkout options of an online project template, tags 1 to 19, with
    /// __forwardCompatibleElements at tag 1.
    /// </summary>
    static void RegisterTemplateOnlineProjectCheckoutOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectCheckoutOptions), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "createOfflineTMTBCopies")
        .AddField(                   3, "disableCheckout")
        .AddField(                   4, "includeProjectTM")
        .AddField(                   5, "includeProjectTB")
        .AddField(                   6, "includeProjectQTerm")
        .AddField(                   7, "includeCopyOfTM")
        .AddField(                   8, "includeCopyOfTB")
        .AddField(                   9, "includeCopyOfLiveDocs")
        .AddField(                  10, "includeCopyOfQTerm")
        .AddField(                  11, "linkRemoteTM")
        .AddField(                  12, "linkRemoteTB")
        .AddField(                  13, "linkRemoteLiveDocs")
        .AddField(                  14, "linkRemoteQTerm")
        .AddField(                  15, "canSplitJoin")
        .AddField(                  16, "includeSkeletonForFinalExport")
        .AddField(                  17, "includePreviewInLocalCopy")
        .AddField(                  18, "enableBilingualExportInLocalCopy")
        .AddField(                  19, "allowSourceEditing");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectCommunicationSettings
    /// <summary>
    /// Communication settings of an online project template, tags 1 to 4.
    /// </summary>
    static void RegisterTemplateOnlineProjectCommunicationSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectCommunicationSettings), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "allowCommunication")
        .AddField(                   3, "keepPMsOnCC")
        .AddField(                   4, "disabledNotifications");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateTMResourceInfo
    /// <summary>
    /// TemplateTMResourceInfo declares only its own three fields. The inherited url, resourceId and
    /// resourceName come from the TemplateHeavyResourceInfo base, which lists it as subtype 8.
    /// </summary>
    static void RegisterTemplateTMResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateTMResourceInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "sourceLanguage")
        .AddField(                   2, "targetLanguage")
        .AddField(                   3, "assignmentLanguage");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateHeavyResourceInfo
    /// <summary>
    /// Base of the heavy resources. Fields take tags 1 to 4 and subtypes take 5 to 8 in one shared
    /// tag space. A new field or subtype here must use 9 or higher.
    /// </summary>
    static void RegisterTemplateHeavyResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // The subtype tag is what records the concrete class in the stream. Changing 5 to 8 makes
      // existing data deserialize as a different resource kind.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateHeavyResourceInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "url")
        .AddField(                   3, "resourceId")
        .AddField(                   4, "resourceName")
        .AddSubType(                 5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateCorpusResourceInfo))
        .AddSubType(                 6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateMuseResourceInfo))
        .AddSubType(                 7, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateTBResourceInfo))
        .AddSubType(                 8, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateTMResourceInfo));
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLangDependentLightResourceInfo
    /// <summary>
    /// Subtype 5 of TemplateLightResourceInfo. It adds only the language field, at its own tag 1,
    /// which does not clash with the base's tags.
    /// </summary>
    static void RegisterTemplateLangDependentLightResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLangDependentLightResourceInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "language");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceWithPrimaryInfo
    /// <summary>
    /// Subtype 6 of TemplateLightResourceInfo. It adds only isPrimary.
    /// </summary>
    static void RegisterTemplateLightResourceWithPrimaryInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceWithPrimaryInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "isPrimary");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceInfo
    /// <summary>
    /// Base of the light resources. It has the same field layout as the heavy base, with subtypes
    /// at tags 5 and 6.
    /// </summary>
    static void RegisterTemplateLightResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "url")
        .AddField(                   3, "resourceId")
        .AddField(                   4, "resourceName")
        .AddSubType(                 5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLangDependentLightResourceInfo))
        .AddSubType(                 6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceWithPrimaryInfo));
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateFilterConfigResourceInfo
    /// <summary>
    /// Filter configuration resource of a template, tags 1 to 5.
    /// </summary>
    static void RegisterTemplateFilterConfigResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateFilterConfigResourceInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "filterConfig")
        .AddField(                   3, "pathOrFileNameRule")
        .AddField(                   4, "importEmbeddedImages")
        .AddField(                   5, "importEmbeddedObjects");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserInfo
    /// <summary>
    /// A user entry in a project template, tags 1 to 12. languagesAndRoles holds
    /// TemplateUserLanguageAndRole items, which are registered below.
    /// </summary>
    static void RegisterTemplateUserInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "userGuid")
        .AddField(                   3, "userName")
        .AddField(                   4, "fullName")
        .AddField(                   5, "isProjectManager")
        .AddField(                   6, "isTerminologist")
        .AddField(                   7, "permissionForLicense")
        .AddField(                   8, "packageWorkflowType")
        .AddField(                   9, "userOriginType")
        .AddField(                  10, "userOriginDescription")
        .AddField(                  11, "languagePairs")
        .AddField(                  12, "languagesAndRoles");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserAutoAssignInfoForRoleAndLang
    /// <summary>
    /// Base of the auto-assignment rules for one language and role. The concrete rule kind is
    /// carried by subtype tags 4 to 6, so those tags must not change.
    /// </summary>
    static void RegisterTemplateUserAutoAssignInfoForRoleAndLang(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserAutoAssignInfoForRoleAndLang), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "languageCode")
        .AddField(                   3, "roleId")
        .AddSubType(                 4, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserDistributeEvenlyAutoAssignInfo))
        .AddSubType(                 5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserFirstAcceptAutoAssignInfo))
        .AddSubType(                 6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserGroupSourcingAutoAssignInfo));
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateSubvendorGroupInfo
    /// <summary>
    /// A subvendor group entry in a template, tags 1 to 5.
    /// </summary>
    static void RegisterTemplateSubvendorGroupInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateSubvendorGroupInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "groupGuid")
        .AddField(                   2, "groupName")
        .AddField(                   3, "description")
        .AddField(                   4, "languagePairs")
        .AddField(                   5, "languagesAndRoles");
    }
    #endregion

    #region Generated from Bridarix.Utils.SerializableDictionary<int, System.Collections.Generic.List<RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionInfo>>
    /// <summary>
    /// Maps an int key to a list of automated actions. It is registered with no members declared
    /// here.
    /// </summary>
    static void Register_BridarixUtils_SerializableDictionary_RegisterInt32_Register_SystemCollectionsGeneric_List_RegisterAutomatedActionInfo(
        this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(Bridarix.Utils.SerializableDictionary<int, System.Collections.Generic.List<RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionInfo>>),
          applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings
    /// <summary>
    /// Settings for running custom code as a workflow action, tags 1 to 9. The file content travels
    /// as a base64 string, alongside its SHA1 value.
    /// </summary>
    static void RegisterCustomCodeExecutionSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings), applyDefaultBehaviour: false)
        .AddField(                   1, "guid")
        .AddField(                   2, "scriptName")
        .AddField(                   3, "fileNames")
        .AddField(                   4, "base64EncodedFileContent")
        .AddField(                   5, "commandName")
        .AddField(                   6, "commandLineArguments")
        .AddField(                   7, "timeout")
        .AddField(                   8, "fileNameFilter")
        .AddField(                   9, "fileContentSHA1");
    }
    #endregion

    #region Generated from Bridarix.Utils.SerializableDictionary<int, System.Collections.Generic.List<RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings>>
    /// <summary>
    /// Maps an int key to a list of custom code settings. Like the other dictionaries, it is
    /// registered without declaring members.
    /// </summary>
    static void Register_BridarixUtils_SerializableDictionary_RegisterInt32_Register_SystemCollectionsGeneric_List_RegisterCustomCodeExecutionSettings(
        this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(Bridarix.Utils.SerializableDictionary<int, System.Collections.Generic.List<RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings>>),
          applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.Common.MinRequiredVersion.Version
    /// <summary>
    /// Serialized members Family, RequiredBuild and RecommendedBuild, at tags 1 to 3.
    /// </summary>
    static void RegisterVersion(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.Common.MinRequiredVersion.Version), applyDefaultBehaviour: false)
        .AddField(                   1, "Family")
        .AddField(                   2, "RequiredBuild")
        .AddField(                   3, "RecommendedBuild");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateChangeTrackingProjectSettings
    /// <summary>
    /// Default change-tracking states per role, tags 1 to 4. This is the nested type behind
    /// changeTrackingSettings.
    /// </summary>
    static void RegisterTemplateChangeTrackingProjectSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateChangeTrackingProjectSettings), applyDefaultBehaviour: false)
        .AddField(                   1, "DefaultStateForTranslator")
        .AddField(                   2, "DefaultStateForReviewer1")
        .AddField(                   3, "DefaultStateForReviewer2")
        .AddField(                   4, "DefaultStateForPM");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrSettings
    /// <summary>
    /// The nested type behind icrSettings in the workflow settings.
    /// </summary>
    static void RegisterTemplateOnlineProjectIcrSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // These names are the backing fields C# generates for auto-properties. Renaming
      // Reviewer1Config or Reviewer2Config changes the field name, and lookup by name then fails.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrSettings), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "<Reviewer1Config>k__BackingField")
        .AddField(                   3, "<Reviewer2Config>k__BackingField");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserLanguageAndRole
    static void RegisterTemplateUserLanguageAndRole(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserLanguageAndRole), applyDefaultBehaviour: false)
        .AddField(                   1, "__forwardCompatibleElements")
        .AddField(                   2, "languageCode")
        .AddField(                   3, "roleId");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserDistributeEvenlyAutoAssignInfo
    /// <summary>
    /// Subtype 4 of the auto-assign base. It has no members of its own, but it still has to be
    /// registered so the subtype can be built on read.
    /// </summary>
    static void RegisterTemplateUserDistributeEvenlyAutoAssignInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserDistributeEvenlyAutoAssignInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserFirstAcceptAutoAssignInfo
    /// <summary>
    /// Subtype 5 of the auto-assign base. deadlineInHours is its only own field.
    /// </summary>
    static void RegisterTemplateUserFirstAcceptAutoAssignInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserFirstAcceptAutoAssignInfo), applyDefaultBehaviour: false)
        .AddField(                   1, "deadlineInHours");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserGroupSourcingAutoAssignInfo
    /// <summary>
    /// Subtype 6 of the auto-assign base, with no members of its own.
    /// </summary>
    static void RegisterTemplateUserGroupSourcingAutoAssignInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserGroupSourcingAutoAssignInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignActionInfo
    /// <summary>
    /// Registered with no members, so an instance carries no data of its own through this model.
    /// </summary>
    static void RegisterAutoAssignActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfo
    static void RegisterCalculateEditDistanceActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CalculateReviewerEditDistanceActionInfo
    static void RegisterCalculateReviewerEditDistanceActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateReviewerEditDistanceActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfoBase
    /// <summary>
    /// Base of the two edit-distance actions. The subtype tags 1 and 2 decide which concrete action
    /// is rebuilt. It declares no fields, so a field added later must avoid tags 1 and 2.
    /// </summary>
    static void RegisterCalculateEditDistanceActionInfoBase(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfoBase), applyDefaultBehaviour: false)
        .AddSubType(                 1, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfo))
        .AddSubType(                 2, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateReviewerEditDistanceActionInfo));
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.ChangeWorkflowStatusActionInfo
    /// <summary>
    /// This and the action types below are registered with no members. Only the type itself is
    /// known to the model, and none of their member values are serialized.
    /// </summary>
    static void RegisterChangeWorkflowStatusActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ChangeWorkflowStatusActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateActionInfo
    static void RegisterConfirmAndUpdateActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CopySourceToTargetWhereEmptyActionInfo
    static void RegisterCopySourceToTargetWhereEmptyActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CopySourceToTargetWhereEmptyActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportActionInfo
    static void RegisterCreateAnalysisReportActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CreateProgressReportActionInfo
    static void RegisterCreateProgressReportActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateProgressReportActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CreateSnapshotActionInfo
    static void RegisterCreateSnapshotActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateSnapshotActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.DeleteWorkingTMsActionInfo
    static void RegisterDeleteWorkingTMsActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.DeleteWorkingTMsActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.ExportActionInfo
    static void RegisterExportActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.LaunchProjectActionInfo
    static void RegisterLaunchProjectActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LaunchProjectActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsActionInfo
    static void RegisterLockSegmentsActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeActionInfo
    static void RegisterMidProjectExecuteCustomCodeActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportActionInfo
    static void RegisterMQXLIFFExportActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportActionInfo), applyDefaultBehaviour: false);
    }
    #endregion
  }
}
