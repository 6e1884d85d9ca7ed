/*
 * Immutable data-contract holders that together describe one project's settings. ProjectSettings
 * is the root and holds one object per settings area, three of which are defined here:
 * NameAndMetaInfo, ProjectHeavyResourceSettings and TemplateAutomatedActions. Every class here
 * does nothing but copy its constructor arguments into public readonly fields marked DataMember,
 * with no checks and no logic. So a caller builds the leaves first, such as ProjectTMInfo inside
 * ProjectTMGroup inside ProjectHeavyResourceSettings, and then passes the finished sections to the
 * ProjectSettings constructor. readonly only fixes each field's reference, so the lists, arrays
 * and dictionaries stay mutable and stay shared with whoever passed them in.
 */
using RentaZo.RentaZoApi.WebAPI.ManageProject.Settings.Workflow;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectSettings;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Users;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
    /// <summary>
    /// Carries a project's naming rule and four metadata values, ProjectId, Domain, Client and
    /// Subject, each paired with an array of predefined values. It also holds the description, the
    /// source and target languages, and four flags.
    /// </summary>
    [DataContract] public class NameAndMetaInfo
    {
        [DataMember] public readonly string NamingRule;
        [DataMember] public readonly string ProjectId;
        [DataMember] public readonly string Domain;
        [DataMember] public readonly string Client;
        [DataMember] public readonly string Subject;
        /// <summary>
        /// The four PredefinedValuesFor arrays match their single-value fields by name only.
        /// Nothing here ties an array's length or content to ProjectId, Domain, Client or Subject,
        /// and a null array or an empty array is stored as given.
        /// </summary>
        [DataMember] public readonly string[] PredefinedValuesForProjectId;
        [DataMember] public readonly string[] PredefinedValuesForDomain;
        [DataMember] public readonly string[] PredefinedValuesForClient;
        [DataMember] public readonly string[] PredefinedValuesForSubject;
        [DataMember] public readonly string Description;
        [DataMember] public readonly bool RecordVersionHistory;
        [DataMember] public readonly bool PublishToServer;
        [DataMember] public readonly string SourceLanguage;
        /// <summary>
        /// The caller's list is stored itself, not a copy. A language the caller adds later also
        /// shows up in TargetLanguages, because readonly only stops the field from pointing at
        /// another list.
        /// </summary>
        [DataMember] public readonly List<string> TargetLanguages;
        [DataMember] public readonly bool StrictSubLangMatching;
        [DataMember] public readonly bool ShowHitsWithNoTargetTerm;
        /// <summary>
        /// Assigns all sixteen arguments positionally with no null or range checks. Many parameters
        /// share a type: five strings, four string arrays and the bool pairs. Swapping, for
        /// example, recordVersionHistory and publishToServer still compiles and silently stores
        /// each value in the other field.
        /// </summary>
        public NameAndMetaInfo(string namingRule, string projectId, string domain, string client, string subject, string[] predefinedValuesForProjectId, string[] predefinedValuesForDomain, string[] predefinedValuesForClient, string[] predefinedValuesForSubject, string description, bool recordVersionHistory, bool publishToServer, string sourceLanguage, List<string> targetLanguages, bool strictSubLangMatching, bool showHitsWithNoTargetTerm)
        {
            NamingRule = namingRule;
            ProjectId = projectId;
            Domain = domain;
            Client = client;
            Subject = subject;
            PredefinedValuesForProjectId = predefinedValuesForProjectId;
            PredefinedValuesForDomain = predefinedValuesForDomain;
            PredefinedValuesForClient = predefinedValuesForClient;
            PredefinedValuesForSubject = predefinedValuesForSubject;
            Description = description;
            RecordVersionHistory = recordVersionHistory;
            PublishToServer = publishToServer;
            SourceLanguage = sourceLanguage;
            TargetLanguages = targetLanguages;
            StrictSubLangMatching = strictSubLangMatching;
            ShowHitsWithNoTargetTerm = showHitsWithNoTargetTerm;
        }
    }

    /// <summary>
    /// Lists the TM, TB and LiveDocs resources of a project. TMs are grouped per language through
    /// ProjectTMGroup, while TBs and LiveDocs are flat lists of names that carry no language.
    /// </summary>
    [DataContract] public class ProjectHeavyResourceSettings
    {
        [DataMember] public readonly List<ProjectTMGroup> TMsByLanguages;
        [DataMember] public readonly List<string> TBs;
        [DataMember] public readonly List<string> LiveDocs;
        /// <summary>
        /// The parameter names msByLanguages and bs differ from the field names. The mapping is by
        /// position only, and all three lists are kept by reference, not copied.
        /// </summary>
        public ProjectHeavyResourceSettings(List<ProjectTMGroup> msByLanguages, List<string> bs, List<string> liveDocs)
        {
            TMsByLanguages = msByLanguages;
            TBs = bs;
            LiveDocs = liveDocs;
        }
    }

    /// <summary>
    /// Root of the settings tree. It holds no plain values of its own, only ten section objects
    /// that are built beforehand and passed in whole.
    /// </summary>
    [DataContract]
    public class ProjectSettings
    {
        [DataMember] public readonly NameAndMetaInfo NameAndMetaInfo;
        [DataMember] public readonly TemplateWorkflowSettings WorkflowSettings;
        [DataMember] public readonly TemplateCheckoutOptions CheckoutOptions;
        [DataMember] public readonly TemplateCommunicationSettings CommunicationSettings;
        [DataMember] public readonly ProjectHeavyResourceSettings HeavyResources;
        [DataMember] public readonly TemplateUsers UsersAssignments;
        [DataMember] public readonly TemplateResourceSettings Resources;
        [DataMember] public readonly TemplateLanguageIndependentSettings LanguageIndependentSettings;
        [DataMember] public readonly TemplateContentSourceSettings ContentSourceSettings;
        [DataMember]
        public readonly TemplateAutomatedActions AutomatedActions;
        /// <summary>
        /// The ten parameters have different declared types. None is checked, so a null section is
        /// stored as null in its field.
        /// </summary>
        public ProjectSettings(NameAndMetaInfo nameAndMetaInfo, TemplateWorkflowSettings workflowSettings, TemplateCheckoutOptions checkoutOptions,
            TemplateCommunicationSettings communicationSettings, ProjectHeavyResourceSettings heavyResources, TemplateUsers usersAssignments,
            TemplateResourceSettings resources, TemplateLanguageIndependentSettings languageIndependentSettings,
            TemplateContentSourceSettings contentSourceSettings, TemplateAutomatedActions automatedActions)
        {
            NameAndMetaInfo = nameAndMetaInfo;
            WorkflowSettings = workflowSettings;
            CheckoutOptions = checkoutOptions;
            CommunicationSettings = communicationSettings;
            HeavyResources = heavyResources;
            UsersAssignments = usersAssignments;
            Resources = resources;
            LanguageIndependentSettings = languageIndependentSettings;
            ContentSourceSettings = contentSourceSettings;
            AutomatedActions = automatedActions;
        }
    }
    /// <summary>
    /// Pairs one language string with the TMs used for it. Nothing here stops two groups in the
    /// same list from naming the same Language, and duplicates are stored as given.
    /// </summary>
    [DataContract] public class ProjectTMGroup
    {
        [DataMember] public readonly string Language;
        [DataMember] public readonly List<ProjectTMInfo> TMs;
        public ProjectTMGroup(string language, List<ProjectTMInfo> ms)
        {
            Language = language;
            TMs = ms;
        }
    }

    /// <summary>
    /// Names one TM and gives it two independent flags. Both can be true or both false, and nothing
    /// here enforces that only one TM in a group is master or working.
    /// </summary>
    [DataContract] public class ProjectTMInfo
    {
        [DataMember] public readonly string Name;
        [DataMember] public readonly bool IsMaster;
        [DataMember] public readonly bool IsWorking;
        public ProjectTMInfo(string name, bool isMaster, bool isWorking)
        {
            Name = name;
            IsMaster = isMaster;
            IsWorking = isWorking;
        }
    }

    /// <summary>
    /// The same language-to-list pairing as ProjectTMGroup, but it holds plain names instead of
    /// ProjectTMInfo, so it carries no master or working flags.
    /// </summary>
    [DataContract] public class ResourceNamesWithLanguage
    {
        [DataMember] public readonly string Language;
        [DataMember] public readonly List<string> ResourceNames;
        public ResourceNamesWithLanguage(string language, List<string> resourceNames)
        {
            Language = language;
            ResourceNames = resourceNames;
        }
    }

    /// <summary>
    /// Dictionary keys are unique, so all AutomatedActionInfo entries for one trigger share a
    /// single list. A trigger with no actions can be missing from the dictionary or mapped to an
    /// empty list, and either form is stored unchanged.
    /// </summary>
    [DataContract] public class TemplateAutomatedActions
    {
        [DataMember] public readonly Dictionary<AutomatedActionTrigger, List<AutomatedActionInfo>> Actions;
        [DataMember]
        public readonly Dictionary<CustomCodeExecutionTrigger, List<CustomCodeExecutionSettings>> CustomCodeExecutionSettings;

        public TemplateAutomatedActions(
            Dictionary<AutomatedActionTrigger, List<AutomatedActionInfo>> actions,
            Dictionary<CustomCodeExecutionTrigger, List<CustomCodeExecutionSettings>> customCodeExecutionSettings)
        {
            Actions = actions;
            CustomCodeExecutionSettings = customCodeExecutionSettings;
        }
    }

    /// <summary>
    /// Holds one default ChangeTrackingState each for the translator, two reviewer levels and the
    /// PM. The four fields are independent, and any combination of states is accepted.
    /// </summary>
    [DataContract] public class TemplateChangeTrackingProjectSettings
    {
        [DataMember] public readonly ChangeTrackingState DefaultStateForTranslator;
        [DataMember] public readonly ChangeTrackingState DefaultStateForReviewer1;
        [DataMember] public readonly ChangeTrackingState DefaultStateForReviewer2;
        [DataMember] public readonly ChangeTrackingState DefaultStateForPM;
        public TemplateChangeTrackingProjectSettings(ChangeTrackingState defaultStateForTranslator, ChangeTrackingState defaultStateForReviewer1, ChangeTrackingState defaultStateForReviewer2, ChangeTrackingState defaultStateForPM)
        {
            DefaultStateForTranslator = defaultStateForTranslator;
            DefaultStateForReviewer1 = defaultStateForReviewer1;
            DefaultStateForReviewer2 = defaultStateForReviewer2;
            DefaultStateForPM = defaultStateForPM;
        }
    }

    /// <summary>
    /// Twelve independent flags that the constructor takes in field order. Any two of its bool
    /// arguments can be swapped by a caller without a compile error.
    /// </summary>
    [DataContract] public class TemplateCheckoutOptions
    {
        /// <summary>
        /// Nothing here ties the IncludeCopyOf and LinkRemote flags to CreateOfflineTMTBCopies or
        /// to each other. A combination such as both IncludeCopyOfTM and LinkRemoteTM being true is
        /// stored as given.
        /// </summary>
        [DataMember] public readonly bool CreateOfflineTMTBCopies;
        [DataMember] public readonly bool IncludeProjectTM;
        [DataMember] public readonly bool IncludeProjectTB;
        [DataMember] public readonly bool IncludeCopyOfTM;
        [DataMember] public readonly bool IncludeCopyOfTB;
        [DataMember] public readonly bool IncludeCopyOfLiveDocs;
        [DataMember] public readonly bool LinkRemoteTM;
        [DataMember] public readonly bool LinkRemoteTB;
        [DataMember] public readonly bool LinkRemoteLiveDocs;
        [DataMember] public readonly bool CanSplitJoin;
        [DataMember] public readonly bool IncludeSkeletonForFinalExport;
        [DataMember] public readonly bool IncludePreviewInLocalCopy;
        public TemplateCheckoutOptions(bool createOfflineTMTBCopies, bool includeProjectTM, bool includeProjectTB, bool includeCopyOfTM, bool includeCopyOfTB, bool includeCopyOfLiveDocs, bool linkRemoteTM, bool linkRemoteTB, bool linkRemoteLiveDocs, bool canSplitJoin, bool includeSkeletonForFinalExport, bool includePreviewInLocalCopy)
        {
            CreateOfflineTMTBCopies = createOfflineTMTBCopies;
            IncludeProjectTM = includeProjectTM;
            IncludeProjectTB = includeProjectTB;
            IncludeCopyOfTM = includeCopyOfTM;
            IncludeCopyOfTB = includeCopyOfTB;
            IncludeCopyOfLiveDocs = includeCopyOfLiveDocs;
            LinkRemoteTM = linkRemoteTM;
            LinkRemoteTB = linkRemoteTB;
            LinkRemoteLiveDocs = linkRemoteLiveDocs;
            CanSplitJoin = canSplitJoin;
            IncludeSkeletonForFinalExport = includeSkeletonForFinalExport;
            IncludePreviewInLocalCopy = includePreviewInLocalCopy;
        }
    }

    [DataContract] public class TemplateCommunicationSettings
    {
        [DataMember] public readonly bool AllowCommunication;
        [DataMember] public readonly bool KeepPMsOnCC;
        /// <summary>
        /// Holds the notification types to switch off. A null list and an empty list are different
        /// values here and both are stored as passed, as are repeated entries.
        /// </summary>
        [DataMember] public readonly List<NotificationMessageType> DisabledNotifications;
        public TemplateCommunicationSettings(bool allowCommunication, bool keepPMsOnCC, List<NotificationMessageType> disabledNotifications)
        {
            AllowCommunication = allowCommunication;
            KeepPMsOnCC = keepPMsOnCC;
            DisabledNotifications = disabledNotifications;
        }
    }

    /// <summary>
    /// Three reimport and removal flags followed by six NotifAbout flags, all plain bools taken
    /// positionally in field order.
    /// </summary>
    [DataContract] public class TemplateContentSourceSettings
    {
        [DataMember] public readonly bool ReimportChangedDocuments;
        [DataMember] public readonly bool RemoveDeletedFiles;
        [DataMember] public readonly bool AutoReimportChangedDocs;
        [DataMember] public readonly bool NotifAboutContentModified;
        [DataMember] public readonly bool NotifAboutFailedAutoAssign;
        [DataMember] public readonly bool NotifAboutConnectionDeleted;
        [DataMember] public readonly bool NotifAboutSkippedUncompletedDocsFromReimport;
        [DataMember] public readonly bool NotifAboutDocumentReimport;
        [DataMember] public readonly bool NotifAboutPollingFailed;
        
        public TemplateContentSourceSettings(bool reimportChangedDocuments, bool removeDeletedFiles, bool autoReimportChangedDocs, 
            bool notifAboutContentModified, bool notifAboutFailedAutoAssign, bool notifAboutConnectionDeleted,
            bool notifAboutSkippedUncompletedDocsFromReimport, bool notifAboutDocumentReimport, bool notifAboutPollingFailed)
        {
            ReimportChangedDocuments = reimportChangedDocuments;
            RemoveDeletedFiles = removeDeletedFiles;
            AutoReimportChangedDocs = autoReimportChangedDocs;
            NotifAboutContentModified = notifAboutContentModified;
            NotifAboutFailedAutoAssign = notifAboutFailedAutoAssign;
            NotifAboutConnectionDeleted = notifAboutConnectionDeleted;
            NotifAboutSkippedUncompletedDocsFromReimport = notifAboutSkippedUncompletedDocsFromReimport;
            NotifAboutDocumentReimport = notifAboutDocumentReimport;
            NotifAboutPollingFailed = notifAboutPollingFailed;
        }
    }

    /// <summary>
    /// Holds four settings objects, one each for TMs, TBs, LiveDocs and Muses.
    /// ProjectHeavyResourceSettings, by contrast, holds lists of resource names.
    /// </summary>
    [DataContract] public class TemplateHeavyResourceSettings
    {
        [DataMember] public readonly TemplateTMSettings TMSettings;
        [DataMember] public readonly TemplateTBSettings TBSettings;
        [DataMember] public readonly TemplateLiveDocsSettings LiveDocsSettings;
        [DataMember] public readonly TemplateMuseSettings MuseSettings;
        public TemplateHeavyResourceSettings(TemplateTMSettings tMSettings, TemplateTBSettings tBSettings, TemplateLiveDocsSettings liveDocsSettings, TemplateMuseSettings museSettings)
        {
            TMSettings = tMSettings;
            TBSettings = tBSettings;
            LiveDocsSettings = liveDocsSettings;
            MuseSettings = museSettings;
        }
    }


    /// <summary>
    /// LQASettings and FontSubstitutionSettings are single strings and the other three fields are
    /// string lists. Nothing is parsed or checked on construction.
    /// </summary>
    [DataContract] public class TemplateLanguageIndependentSettings
    {
        [DataMember] public readonly string LQASettings;
        [DataMember] public readonly string FontSubstitutionSettings;
        [DataMember] public readonly List<string> ExportPathRules;
        [DataMember] public readonly List<string> NonTranslatables;  
        [DataMember] public readonly List<string> FilterConfigurations;

        public TemplateLanguageIndependentSettings(string lQASettings, string fontSubstitutionSettings, List<string> exportPathRules, List<string> nonTranslatables, List<string> filterConfigurations)
        {
            LQASettings = lQASettings;
            FontSubstitutionSettings = fontSubstitutionSettings;
            ExportPathRules = exportPathRules;
            NonTranslatables = nonTranslatables;
            FilterConfigurations = filterConfigurations;
        }
    }

    /// <summary>
    /// Has a naming rule, four AddLiveDocsOnMatching flags named after the four metadata values of
    /// NameAndMetaInfo, and an explicit AdditionalLiveDocs list.
    /// </summary>
    [DataContract] public class TemplateLiveDocsSettings
    {
        [DataMember] public readonly string NamingRule;
        [DataMember] public readonly bool AddLiveDocsOnMatchingClient;
        [DataMember] public readonly bool AddLiveDocsOnMatchingDomain;
        [DataMember] public readonly bool AddLiveDocsOnMatchingProject;
        [DataMember] public readonly bool AddLiveDocsOnMatchingSubject;
        [DataMember] public readonly List<string> AdditionalLiveDocs;
        public TemplateLiveDocsSettings(string namingRule, bool addLiveDocsOnMatchingClient, bool addLiveDocsOnMatchingDomain, bool addLiveDocsOnMatchingProject, bool addLiveDocsOnMatchingSubject, List<string> additionalLiveDocs)
        {
            NamingRule = namingRule;
            AddLiveDocsOnMatchingClient = addLiveDocsOnMatchingClient;
            AddLiveDocsOnMatchingDomain = addLiveDocsOnMatchingDomain;
            AddLiveDocsOnMatchingProject = addLiveDocsOnMatchingProject;
            AddLiveDocsOnMatchingSubject = addLiveDocsOnMatchingSubject;
            AdditionalLiveDocs = additionalLiveDocs;
        }
    }

    /// <summary>
    /// Same field layout as TemplateLiveDocsSettings, with Muses in place of LiveDocs. The two are
    /// separate classes with no shared base, so a field added to one does not appear in the other.
    /// </summary>
    [DataContract] public class TemplateMuseSettings
    {
        [DataMember] public readonly string NamingRule;
        [DataMember] public readonly bool AddMusesOnMatchingClient;
        [DataMember] public readonly bool AddMusesOnMatchingDomain;
        [DataMember] public readonly bool AddMusesOnMatchingProject;
        [DataMember] public readonly bool AddMusesOnMatchingSubject;
        [DataMember] public readonly List<string> AdditionalMuses;
        public TemplateMuseSettings(string namingRule, bool addMusesOnMatchingClient, bool addMusesOnMatchingDomain, bool addMusesOnMatchingProject, bool addMusesOnMatchingSubject, List<string> additionalMuses)
        {
            NamingRule = namingRule;
            AddMusesOnMatchingClient = addMusesOnMatchingClient;
            AddMusesOnMatchingDomain = addMusesOnMatchingDomain;
            AddMusesOnMatchingProject = addMusesOnMatchingProject;
            AddMusesOnMatchingSubject = addMusesOnMatchingSubject;
            AdditionalMuses = additionalMuses;
        }
    }
}
