/*
 * Registers types with a protobuf-net RuntimeTypeModel so that content-source options,
 * project-template settings, resource and user descriptions, and automated-action records can be
 * serialized without the model reading attributes on those types. Each method is a private
 * extension on RuntimeTypeModel that calls model.Add once for one type with applyDefaultBehaviour
 * set to false. It then chains explicit field numbers onto member names, or subtype numbers onto
 * derived types, on the returned MetaType. These numbers are the wire contract between writer and
 * reader, so existing ones must not be renumbered or reused, and new members take the next free
 * number. The methods hold no state beyond the model passed in, but base types name their derived
 * types through AddSubType, which links several registrations into families such as the
 * resource-info and edit-distance types.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
  public static partial class ProtoBufExtensions
  {
    #region Generated from RentaZo.Networking.Common.ServerProject.SourceConnectionInfo
    /// <summary>
    /// Fourteen members on tags 1 to 14 plus one subtype on tag 15; because the method is private,
    /// only members of the ProtoBufExtensions partial class can call it.
    /// </summary>
    static void RegisterSourceConnectionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // The subtype takes 15, the number after the last field, because in protobuf-net a subtype's
      // number sits in the same message as the base fields and must not clash with them. A
      // ServerProjectSourceConnectionInfo instance is written as whatever base fields 1 to 14 are
      // present plus a field 15 that carries the derived type's own data as a nested message.
      model.Add(typeof(RentaZo.Networking.Common.ServerProject.SourceConnectionInfo), applyDefaultBehaviour: false)
        .Add(                   1, "providerAddress")
        .Add(                   2, "guid")
        .Add(                   3, "connectorPrefix")
        .Add(                   4, "name")
        .Add(                   5, "description")
        .Add(                   6, "sourceLangCode")
        .Add(                   7, "targetLangCodes")
        .Add(                   8, "authId")
        .Add(                   9, "autoPreTranslation")
        .Add(                  10, "preTransOptions")
        .Add(                  11, "xTransOptions")
        .Add(                  12, "reportOptions")
        .Add(                  13, "reimportChangedDocs")
        .Add(                  14, "removeDeletedFiles")
        .AddSubType(                15, typeof(RentaZo.Networking.Common.ServerProject.ServerProjectSourceConnectionInfo));
    }
    #endregion

    #region Generated from Bridarix.Utils.SerializableDictionary<ushort, ushort>
    /// <summary>
    /// The method name spells out the closed generic arguments, ushort and ushort, so each
    /// SerializableDictionary instantiation gets its own distinct registration method.
    /// </summary>
    static void Register_BridarixUtils_SerializableDictionary_RegisterUInt16_RegisterUInt16(
        this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Only the type itself is added; no member numbers are chained, and with
      // applyDefaultBehaviour false no members are inferred from attributes by this call.
      model.Add(typeof(Bridarix.Utils.SerializableDictionary<ushort, ushort>),
          applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.Networking.Common.ServerProject.ContentSourcePreTransOptions
    /// <summary>
    /// Nine option members on tags 1 to 9 with no subtypes; a tenth member would take tag 10.
    /// </summary>
    static void RegisterContentSourcePreTransOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Member names are plain strings, so they must match a field or property on the options type
      // exactly, including case; renaming that member without editing this string breaks the
      // mapping.
      model.Add(typeof(RentaZo.Networking.Common.ServerProject.ContentSourcePreTransOptions), applyDefaultBehaviour: false)
        .Add(                   1, "acceptance")
        .Add(                   2, "onlyUnambiguousMatches")
        .Add(                   3, "useMachineTranslation")
        .Add(                   4, "fragmentSearch")
        .Add(                   5, "autoSplitJoin")
        .Add(                   6, "joinThird")
        .Add(                   7, "maxNumberOfSegmentsToJoin")
        .Add(                   8, "minMatchImprovement")
        .Add(                   9, "minSegmentLength");
    }
    #endregion

    #region Generated from RentaZo.Networking.Common.ServerProject.ContentSourceXTransOptions
    /// <summary>
    /// Five members on tags 1 to 5 and no subtypes, so the registration is a flat message.
    /// </summary>
    static void RegisterContentSourceXTransOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Tag order here follows the chained calls, but only the numbers matter on the wire;
      // reordering these lines without changing a number leaves the format unchanged.
      model.Add(typeof(RentaZo.Networking.Common.ServerProject.ContentSourceXTransOptions), applyDefaultBehaviour: false)
        .Add(                   1, "workWithContextIds")
        .Add(                   2, "sourceType")
        .Add(                   3, "insertEmptyTranslations")
        .Add(                   4, "expectedStateAfterXtranslate")
        .Add(                   5, "autoLock");
    }
    #endregion

    #region Generated from RentaZo.Networking.Common.ServerProject.ContentSourceReportOptions
    /// <summary>
    /// Eight report-option members on tags 1 to 8; tagWordWeight and tagCharWeight take the two
    /// highest numbers.
    /// </summary>
    static void RegisterContentSourceReportOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Any of tags 1 to 8 that a stored message lacks leaves the matching member at whatever
      // value the type gives it before deserialization.
      model.Add(typeof(RentaZo.Networking.Common.ServerProject.ContentSourceReportOptions), applyDefaultBehaviour: false)
        .Add(                   1, "calculateAnalysis")
        .Add(                   2, "useProjectTMsAndCorpora")
        .Add(                   3, "calculateHomogenity")
        .Add(                   4, "includeLockedRows")
        .Add(                   5, "sendAnalysisReport")
        .Add(                   6, "calculatePostTransAnalysis")
        .Add(                   7, "tagWordWeight")
        .Add(                   8, "tagCharWeight");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectWorkflowSettings
    /// <summary>
    /// Ten members; tag 1 is "__forwardCompatibleElements", the same name and number used by
    /// several other template types in this class.
    /// </summary>
    static void RegisterTemplateOnlineProjectWorkflowSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Tags 9 and 10 name changeTrackingSettings and icrSettings; the types
      // TemplateChangeTrackingProjectSettings and TemplateOnlineProjectIcrSettings are registered
      // separately further down.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectWorkflowSettings), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "allowPackageCreation")
        .Add(                   3, "allowOverlappingWorkflow")
        .Add(                   4, "preventDeliveryOnQAError")
        .Add(                   5, "mtPluginsDisabled")
        .Add(                   6, "localCopyMTChangeDisabled")
        .Add(                   7, "tbPluginsDisabled")
        .Add(                   8, "tmPluginsDisabled")
        .Add(                   9, "changeTrackingSettings")
        .Add(                  10, "icrSettings");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectCheckoutOptions
    /// <summary>
    /// Nineteen members on tags 1 to 19, the longest flat list in this class; none are subtypes.
    /// </summary>
    static void RegisterTemplateOnlineProjectCheckoutOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Tag 1 again names "__forwardCompatibleElements", and the checkout flags follow on 2 to 19
      // in unbroken order, so the next added member would take 20.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectCheckoutOptions), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "createOfflineTMTBCopies")
        .Add(                   3, "disableCheckout")
        .Add(                   4, "includeProjectTM")
        .Add(                   5, "includeProjectTB")
        .Add(                   6, "includeProjectQTerm")
        .Add(                   7, "includeCopyOfTM")
        .Add(                   8, "includeCopyOfTB")
        .Add(                   9, "includeCopyOfLiveDocs")
        .Add(                  10, "includeCopyOfQTerm")
        .Add(                  11, "linkRemoteTM")
        .Add(                  12, "linkRemoteTB")
        .Add(                  13, "linkRemoteLiveDocs")
        .Add(                  14, "linkRemoteQTerm")
        .Add(                  15, "canSplitJoin")
        .Add(                  16, "includeSkeletonForFinalExport")
        .Add(                  17, "includePreviewInLocalCopy")
        .Add(                  18, "enableBilingualExportInLocalCopy")
        .Add(                  19, "allowSourceEditing");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectCommunicationSettings
    /// <summary>
    /// Four members on tags 1 to 4, led by "__forwardCompatibleElements".
    /// </summary>
    static void RegisterTemplateOnlineProjectCommunicationSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // disabledNotifications on tag 4 is the last number; later members would start at 5.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateOnlineProjectCommunicationSettings), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "allowCommunication")
        .Add(                   3, "keepPMsOnCC")
        .Add(                   4, "disabledNotifications");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateTMResourceInfo
    /// <summary>
    /// Three language members. Though this type is also subtype 8 of TemplateHeavyResourceInfo, its
    /// numbers start again at 1.
    /// </summary>
    static void RegisterTemplateTMResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Tags 1 to 3 here do not collide with the base's tags 1 to 4, because protobuf-net writes
      // derived-type members inside the nested message under the subtype number, which gives each
      // level its own numbering.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateTMResourceInfo), applyDefaultBehaviour: false)
        .Add(                   1, "sourceLanguage")
        .Add(                   2, "targetLanguage")
        .Add(                   3, "assignmentLanguage");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateHeavyResourceInfo
    /// <summary>
    /// Base of four resource-info types: its own fields use tags 1 to 4 and its subtypes use 5 to
    /// 8.
    /// </summary>
    static void RegisterTemplateHeavyResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // For a TemplateTMResourceInfo, the output holds base fields 1 to 4 and a field 8 wrapping
      // sourceLanguage, targetLanguage and assignmentLanguage as tags 1 to 3 of the nested
      // message. Subtype numbers must stay fixed as well, since a reader uses them to pick which
      // derived type to create.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateHeavyResourceInfo), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "url")
        .Add(                   3, "resourceId")
        .Add(                   4, "resourceName")
        .AddSubType(                 5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateCorpusResourceInfo))
        .AddSubType(                 6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateMuseResourceInfo))
        .AddSubType(                 7, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateTBResourceInfo))
        .AddSubType(                 8, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateTMResourceInfo));
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLangDependentLightResourceInfo
    /// <summary>
    /// One member, language on tag 1; the type is subtype 5 of TemplateLightResourceInfo, so its
    /// data travels nested under that number.
    /// </summary>
    static void RegisterTemplateLangDependentLightResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Its tag 1 is separate from the base's tag 1, "__forwardCompatibleElements", since the two
      // live in different messages.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLangDependentLightResourceInfo), applyDefaultBehaviour: false)
        .Add(                   1, "language");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceWithPrimaryInfo
    /// <summary>
    /// One member, isPrimary on tag 1; the type is subtype 6 of TemplateLightResourceInfo.
    /// </summary>
    static void RegisterTemplateLightResourceWithPrimaryInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Adding a second member here would take tag 2 inside the nested message without affecting
      // the base's numbers.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceWithPrimaryInfo), applyDefaultBehaviour: false)
        .Add(                   1, "isPrimary");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceInfo
    /// <summary>
    /// Same four base fields and numbers as TemplateHeavyResourceInfo, but this base declares only
    /// two subtypes, on 5 and 6.
    /// </summary>
    static void RegisterTemplateLightResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // A TemplateLightResourceWithPrimaryInfo is written as base fields 1 to 4 plus field 6
      // holding its isPrimary value; an object of exactly this base type writes no field 5 or 6.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceInfo), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "url")
        .Add(                   3, "resourceId")
        .Add(                   4, "resourceName")
        .AddSubType(                 5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLangDependentLightResourceInfo))
        .AddSubType(                 6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateLightResourceWithPrimaryInfo));
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateFilterConfigResourceInfo
    /// <summary>
    /// Five members on tags 1 to 5 and no subtypes.
    /// </summary>
    static void RegisterTemplateFilterConfigResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // filterConfig and pathOrFileNameRule on tags 2 and 3 come before the two import flags on 4
      // and 5.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateFilterConfigResourceInfo), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "filterConfig")
        .Add(                   3, "pathOrFileNameRule")
        .Add(                   4, "importEmbeddedImages")
        .Add(                   5, "importEmbeddedObjects");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserInfo
    /// <summary>
    /// Twelve members on tags 1 to 12, ending with languagePairs and languagesAndRoles.
    /// </summary>
    static void RegisterTemplateUserInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // TemplateSubvendorGroupInfo registers members with the same names, languagePairs and
      // languagesAndRoles, but on tags 4 and 5, so the numbers belong to each type and are not
      // shared.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserInfo), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "userGuid")
        .Add(                   3, "userName")
        .Add(                   4, "fullName")
        .Add(                   5, "isProjectManager")
        .Add(                   6, "isTerminologist")
        .Add(                   7, "permissionForLicense")
        .Add(                   8, "packageWorkflowType")
        .Add(                   9, "userOriginType")
        .Add(                  10, "userOriginDescription")
        .Add(                  11, "languagePairs")
        .Add(                  12, "languagesAndRoles");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserAutoAssignInfoForRoleAndLang
    /// <summary>
    /// Base for three auto-assign types: its own fields use tags 1 to 3 and its subtypes take 4 to
    /// 6.
    /// </summary>
    static void RegisterTemplateUserAutoAssignInfoForRoleAndLang(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // A TemplateUserFirstAcceptAutoAssignInfo is written as base fields 1 to 3 plus field 5
      // carrying its deadlineInHours. The two subtypes registered with no members still add a
      // field 4 or 6, which is what lets a reader rebuild the right derived type.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserAutoAssignInfoForRoleAndLang), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "languageCode")
        .Add(                   3, "roleId")
        .AddSubType(                 4, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserDistributeEvenlyAutoAssignInfo))
        .AddSubType(                 5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserFirstAcceptAutoAssignInfo))
        .AddSubType(                 6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserGroupSourcingAutoAssignInfo));
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateSubvendorGroupInfo
    /// <summary>
    /// Five members on tags 1 to 5; unlike most template types here, tag 1 is groupGuid rather than
    /// "__forwardCompatibleElements".
    /// </summary>
    static void RegisterTemplateSubvendorGroupInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Member names are resolved against TemplateSubvendorGroupInfo itself, so sharing names with
      // TemplateUserInfo does not link the two registrations.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateSubvendorGroupInfo), applyDefaultBehaviour: false)
        .Add(                   1, "groupGuid")
        .Add(                   2, "groupName")
        .Add(                   3, "description")
        .Add(                   4, "languagePairs")
        .Add(                   5, "languagesAndRoles");
    }
    #endregion

    #region Generated from Bridarix.Utils.SerializableDictionary<int, System.Collections.Generic.List<RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionInfo>>
    /// <summary>
    /// Registers the closed SerializableDictionary type whose values are lists of
    /// AutomatedActionInfo keyed by int; the long method name encodes those arguments.
    /// </summary>
    static void Register_BridarixUtils_SerializableDictionary_RegisterInt32_Register_SystemCollectionsGeneric_List_RegisterAutomatedActionInfo(
        this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // As with the other dictionary registrations, only the type is added and no member numbers
      // are chained onto it.
      model.Add(typeof(Bridarix.Utils.SerializableDictionary<int, System.Collections.Generic.List<RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionInfo>>),
          applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings
    /// <summary>
    /// Nine members on tags 1 to 9 and no subtypes.
    /// </summary>
    static void RegisterCustomCodeExecutionSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // fileNames, base64EncodedFileContent and fileContentSHA1 sit on tags 3, 4 and 9, so other
      // members come between them on the wire.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings), applyDefaultBehaviour: false)
        .Add(                   1, "guid")
        .Add(                   2, "scriptName")
        .Add(                   3, "fileNames")
        .Add(                   4, "base64EncodedFileContent")
        .Add(                   5, "commandName")
        .Add(                   6, "commandLineArguments")
        .Add(                   7, "timeout")
        .Add(                   8, "fileNameFilter")
        .Add(                   9, "fileContentSHA1");
    }
    #endregion

    #region Generated from Bridarix.Utils.SerializableDictionary<int, System.Collections.Generic.List<RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings>>
    /// <summary>
    /// Same pattern as the dictionary registration above, here with lists of
    /// CustomCodeExecutionSettings as values.
    /// </summary>
    static void Register_BridarixUtils_SerializableDictionary_RegisterInt32_Register_SystemCollectionsGeneric_List_RegisterCustomCodeExecutionSettings(
        this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // The value type named inside the generic argument is registered with its own numbers by
      // RegisterCustomCodeExecutionSettings above.
      model.Add(typeof(Bridarix.Utils.SerializableDictionary<int, System.Collections.Generic.List<RentaZo.TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings>>),
          applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.Common.MinRequiredVersion.Version
    /// <summary>
    /// Three members on tags 1 to 3; unlike most of this class, the member names here start with a
    /// capital letter.
    /// </summary>
    static void RegisterVersion(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // The strings must still match the members of the Version type exactly, so the capital
      // initials are significant.
      model.Add(typeof(RentaZo.Common.MinRequiredVersion.Version), applyDefaultBehaviour: false)
        .Add(                   1, "Family")
        .Add(                   2, "RequiredBuild")
        .Add(                   3, "RecommendedBuild");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateChangeTrackingProjectSettings
    /// <summary>
    /// Four default-state members, one per role name, on tags 1 to 4.
    /// </summary>
    static void RegisterTemplateChangeTrackingProjectSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Each role's default state keeps its own number, so adding a role's default means appending
      // tag 5 rather than inserting between existing ones.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateChangeTrackingProjectSettings), applyDefaultBehaviour: false)
        .Add(                   1, "DefaultStateForTranslator")
        .Add(                   2, "DefaultStateForReviewer1")
        .Add(                   3, "DefaultStateForReviewer2")
        .Add(                   4, "DefaultStateForPM");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrSettings
    /// <summary>
    /// Three members, with "__forwardCompatibleElements" on tag 1 and two reviewer configs on 2 and
    /// 3.
    /// </summary>
    static void RegisterTemplateOnlineProjectIcrSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // The two reviewer entries are named by their bracketed k__BackingField member names, not by
      // property names, so the string must match that exact field name for the lookup to succeed.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrSettings), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "<Reviewer1Config>k__BackingField")
        .Add(                   3, "<Reviewer2Config>k__BackingField");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserLanguageAndRole
    /// <summary>
    /// Three members on tags 1 to 3, with the same languageCode and roleId names and numbers as the
    /// base auto-assign type.
    /// </summary>
    static void RegisterTemplateUserLanguageAndRole(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Matching numbers here do not link the two types; each registration maps only its own
      // members.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserLanguageAndRole), applyDefaultBehaviour: false)
        .Add(                   1, "__forwardCompatibleElements")
        .Add(                   2, "languageCode")
        .Add(                   3, "roleId");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserDistributeEvenlyAutoAssignInfo
    /// <summary>
    /// Added with no members at all; this type is subtype 4 of
    /// TemplateUserAutoAssignInfoForRoleAndLang.
    /// </summary>
    static void RegisterTemplateUserDistributeEvenlyAutoAssignInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Without chained members, an instance contributes only the base fields and the subtype-4
      // wrapper to the output.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserDistributeEvenlyAutoAssignInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserFirstAcceptAutoAssignInfo
    /// <summary>
    /// One member, deadlineInHours on tag 1, inside the nested message for subtype 5.
    /// </summary>
    static void RegisterTemplateUserFirstAcceptAutoAssignInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Adding another member here would take tag 2 and leave the base's numbering untouched.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserFirstAcceptAutoAssignInfo), applyDefaultBehaviour: false)
        .Add(                   1, "deadlineInHours");
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserGroupSourcingAutoAssignInfo
    /// <summary>
    /// Added with no members; this type is subtype 6 of TemplateUserAutoAssignInfoForRoleAndLang.
    /// </summary>
    static void RegisterTemplateUserGroupSourcingAutoAssignInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Like subtype 4, it adds nothing of its own to the output beyond the wrapper that marks its
      // type.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TemplateUserGroupSourcingAutoAssignInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignActionInfo
    /// <summary>
    /// From here to the end, each action-info type is added with applyDefaultBehaviour false and no
    /// chained members or subtypes.
    /// </summary>
    static void RegisterAutoAssignActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // With no members chained, nothing declared on AutoAssignActionInfo is mapped by this
      // registration.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfo
    /// <summary>
    /// Registered with no members; it is subtype 1 of CalculateEditDistanceActionInfoBase.
    /// </summary>
    static void RegisterCalculateEditDistanceActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // No member numbers are chained onto this type.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CalculateReviewerEditDistanceActionInfo
    /// <summary>
    /// Registered with no members; it is subtype 2 of CalculateEditDistanceActionInfoBase.
    /// </summary>
    static void RegisterCalculateReviewerEditDistanceActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // No member numbers are chained onto this type.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateReviewerEditDistanceActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfoBase
    /// <summary>
    /// A base with no fields of its own, so its two subtypes can use tags 1 and 2 without clashing
    /// with anything.
    /// </summary>
    static void RegisterCalculateEditDistanceActionInfoBase(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // A CalculateReviewerEditDistanceActionInfo is written as a field 2 wrapping an empty nested
      // message, which is enough for a reader to pick that type over subtype 1.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfoBase), applyDefaultBehaviour: false)
        .AddSubType(                 1, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfo))
        .AddSubType(                 2, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateReviewerEditDistanceActionInfo));
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.ChangeWorkflowStatusActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterChangeWorkflowStatusActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ChangeWorkflowStatusActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterConfirmAndUpdateActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CopySourceToTargetWhereEmptyActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterCopySourceToTargetWhereEmptyActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CopySourceToTargetWhereEmptyActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterCreateAnalysisReportActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CreateProgressReportActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterCreateProgressReportActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateProgressReportActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.CreateSnapshotActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterCreateSnapshotActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateSnapshotActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.DeleteWorkingTMsActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterDeleteWorkingTMsActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.DeleteWorkingTMsActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.ExportActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterExportActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.LaunchProjectActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterLaunchProjectActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LaunchProjectActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterLockSegmentsActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeActionInfo
    /// <summary>
    /// Added with no member or subtype numbers.
    /// </summary>
    static void RegisterMidProjectExecuteCustomCodeActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeActionInfo), applyDefaultBehaviour: false);
    }
    #endregion

    #region Generated from RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportActionInfo
    /// <summary>
    /// Last registration in this part of the class; like the other action-info types, it is added
    /// with no members or subtypes.
    /// </summary>
    static void RegisterMQXLIFFExportActionInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
    {
      // Any member this type declares stays out of serialization until a number is chained onto
      // this call.
      model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportActionInfo), applyDefaultBehaviour: false);
    }
    #endregion
  }
}
