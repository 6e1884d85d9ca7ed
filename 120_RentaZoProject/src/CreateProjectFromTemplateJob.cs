/*
 * Builds a new local project from a project template as a job that reports progress. DoJob first
 * fills the project's core info, unique name, folder and database from the creation parameters. It
 * then runs a fixed sequence of steps: light resources, translation memories, termbases, corpora,
 * muses, user assignments and automated actions, then document import, and finally it saves the
 * template into the project. Naming rules containing placeholders are resolved through the shared
 * placeholderResolver to find or create TMs and muses per target language, and one termbase and
 * one corpus per project. Each step updates JobInfo progress and checks for cancellation, and a
 * cancelled run deletes only the resources recorded in the created-GUID lists. A static helper
 * reuses the TM and muse creation logic for a single target language outside the job.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Security;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Project.ExportPath;
using RentaZo.Project.LogicAndData;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Translation.Storage;
using RentaZo.TranslationMemory;
using Bridarix.Utils;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Common;
using RentaZo.Common.Telemetry;
using RentaZo.Muse.Common;
using RentaZo.Muse.Lifecycle;
using RentaZo.Networking.Common.ServerProject;
using Microsoft.Extensions.DependencyInjection;
using HashHelper = Bridarix.Telemetry.Utils.HashHelper;

namespace RentaZo.Project
{
    /// <summary>
    /// Runs as a job whose JobInfo carries the log, both progress bars and the cancel flag that
    /// every step reads and writes; the Result set at the end of DoJob is what CreateProject hands
    /// back to its caller.
    /// </summary>
    class CreateProjectFromTemplateJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {                                
        /// <summary>
        /// The project being built; every step writes into it and reads its languages and metadata
        /// back when resolving or matching resources.
        /// </summary>
        private readonly ProjectDocument projectDocument;
        /// <summary>
        /// Null when the instance comes from the private constructor, so only members that never
        /// read createParams or docSourceParams may run on such an instance.
        /// </summary>
        private readonly CreateProjectFromTemplateParams createParams;
        private readonly CreateProjectFromTemplateDocSourceParams docSourceParams;
        /// <summary>
        /// Shared by all steps. DoJob creates it once the core info is filled in, and the TM and
        /// muse loops overwrite the target-language placeholders before each name is resolved, so
        /// every resolution uses whatever language was set last.
        /// </summary>
        private PlaceholderResolver placeholderResolver;
        /// <summary>
        /// GUIDs of muses, termbases and TMs this job created, not ones it merely reused;
        /// handleCancel deletes exactly these entries on cancellation.
        /// </summary>
        private List<Guid> createdMuseGuids = new List<Guid>();
        private List<Guid> createdTBGuids = new List<Guid>();
        private List<Guid> createdTMGuids = new List<Guid>();

        /// <summary>
        /// Sets only the document, leaving both parameter objects and the JobInfo description
        /// unset; the static helper uses it, and its code paths read only projectDocument and
        /// placeholderResolver.
        /// </summary>
        private CreateProjectFromTemplateJob(ProjectDocument document)
        {
            projectDocument = document;
        }

        /// <summary>
        /// Creates or reuses the working and master TMs and the muse for one target language, with
        /// no progress reporting or cancellation checks. It builds its own placeholderResolver from
        /// the project's core info. It sets the TM and muse target-language placeholders to the
        /// same language, because no per-language loop runs here. Example: with target "deu", both
        /// three-letter placeholders become "deu" and both two-letter ones take what LanguageData
        /// returns for it.
        /// </summary>
        private void createNewOrAddExistingTranslationMemoriesAndMuses(string targetLang, ProjectTemplateData template)
        {
            placeholderResolver = PlaceholderResolverFactory.Create(projectDocument.ProjectInfo.CoreInfo);
            placeholderResolver[ProjectTemplatePlaceholderType.TMTrgLangIso2] = placeholderResolver[ProjectTemplatePlaceholderType.MuseTrgLangIso2] =
                LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLang);
            placeholderResolver[ProjectTemplatePlaceholderType.TMTrgLangIso3] = placeholderResolver[ProjectTemplatePlaceholderType.MuseTrgLangIso3] = targetLang;

            TemplateTranslationMemoryResources templateTMResources = template.ProjectTMs;
            // Equal, non-empty working and master rules mean one TM serves both roles, so it is
            // created or found once and flagged both primary and master. Otherwise each non-empty
            // rule is handled on its own. The comparison is case-sensitive and runs on the raw
            // rule text, before placeholder resolution.
            if (!string.IsNullOrEmpty(templateTMResources.WorkingTMNamingRule) && !string.IsNullOrEmpty(templateTMResources.MasterTMNamingRule)
                && templateTMResources.WorkingTMNamingRule.Equals(templateTMResources.MasterTMNamingRule))
            {
                TMGlobalInfo tmInfo = CreateTMIfNeeded(templateTMResources.WorkingTMNamingRule, targetLang, templateTMResources.WorkingTMContextType,
                    templateTMResources.WorkingTMAllowMultipleTranslations, templateTMResources.WorkingTMIsNGTM);
                ProjectTMManager.Instance.AddToProject(tmInfo, targetLang);
                ProjectTMManager.Instance.SetPrimary(tmInfo, targetLang);
                ProjectTMManager.Instance.SetMaster(tmInfo, targetLang);
            }
            else
            {
                // The working TM becomes the primary TM for this target language.
                if (!string.IsNullOrEmpty(templateTMResources.WorkingTMNamingRule))
                {
                    TMGlobalInfo workingTMInfo = CreateTMIfNeeded(templateTMResources.WorkingTMNamingRule, targetLang, templateTMResources.WorkingTMContextType,
                        templateTMResources.WorkingTMAllowMultipleTranslations, templateTMResources.WorkingTMIsNGTM);
                    ProjectTMManager.Instance.AddToProject(workingTMInfo, targetLang);
                    ProjectTMManager.Instance.SetPrimary(workingTMInfo, targetLang);
                }

                // The master TM is flagged as master for this language. If both rules resolve to
                // the same existing TM, AddToProject runs for it twice and it receives both flags.
                if (!string.IsNullOrEmpty(templateTMResources.MasterTMNamingRule))
                {
                    TMGlobalInfo masterTMInfo = CreateTMIfNeeded(templateTMResources.MasterTMNamingRule, targetLang, templateTMResources.MasterTMContextType,
                        templateTMResources.MasterTMAllowMultipleTranslations, templateTMResources.MasterTMIsNGTM);
                    ProjectTMManager.Instance.AddToProject(masterTMInfo, targetLang);
                    ProjectTMManager.Instance.SetMaster(masterTMInfo, targetLang);
                }
            }

            // An empty muse naming rule means no muse; createMuseIfNeeded resolves the rule with
            // the muse placeholders set above, and a muse already in the project is not added
            // again.
            if (!string.IsNullOrEmpty(template.ProjectMuses.NamingRule))
            {
                MuseInfo museInfo = createMuseIfNeeded(template.ProjectMuses.NamingRule, targetLang);
                if (!projectDocument.MuseProjectManager.PartOfProject(museInfo.Guid))
                {
                    projectDocument.MuseProjectManager.AddToProject(museInfo);
                }
            }
        }

        /// <summary>
        /// Entry point for callers outside the job: it wraps the document in a throwaway instance
        /// so the private TM and muse helpers can be reused. Resources created here are recorded in
        /// that instance's lists, but no cancellation handling runs on this path, so nothing is
        /// rolled back.
        /// </summary>
        public static void CreateNewOrAddExistingTranslationMemoriesAndMuses(ProjectDocument document, string targetLang, ProjectTemplateData template)
        {
            CreateProjectFromTemplateJob job = new CreateProjectFromTemplateJob(document);
            job.createNewOrAddExistingTranslationMemoriesAndMuses(targetLang, template);
        }

        /// <summary>
        /// Copies the template's automated actions into a client store saved in the project
        /// directory. For each trigger, actions of type ExecuteCustomCode first get their embedded
        /// files written to disk. Only actions that ClientAutomatedActionFactory reports as
        /// interpreted in local projects are kept, and a trigger left with none is omitted from the
        /// store. Every custom code execution setting is extracted and copied. The method counts as
        /// one global progress step.
        /// </summary>
        private void storeAutomatedActionSettings()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.SettingUpAutomatedActions"));
            JobInfo.LogInfo(CommonProgressTexts.Processing);
            // A single unit of step progress, completed only after the settings file is saved and
            // the manager initialized.
            JobInfo.MaxProgress = 1;
            JobInfo.CurrentProgress = 0;
            var clientActions = new AutomatedActionStore();
            foreach (KeyValuePair<int, List<AutomatedActionInfo>> kvp in createParams.TemplateData.AutomatedActions.Actions)
            {
                List<AutomatedActionInfo> clientActionsByTrigger = new List<AutomatedActionInfo>();
                foreach (var action in kvp.Value)
                {
                    if (action.Type == AutomatedActionTypes.ExecuteCustomCode)
                    {
                        // ExecuteCustomCode actions are expected to carry
                        // MidProjectExecuteCustomCodeSettings, whose inner
                        // CustomCodeExecutionSettings hold the files to extract.
                        var settings = action.Settings as MidProjectExecuteCustomCodeSettings;
                        extractExecutable(settings.CustomCodeExecutionSettings);
                    }
                    // Extraction above happens for every custom-code action, including one that
                    // this filter then leaves out of the client store.
                    if (ClientAutomatedActionFactory.ActionIsInterpretedInLocalProjects(action.Type))
                    {
                        clientActionsByTrigger.Add(action);
                    }
                }
                if (clientActionsByTrigger.Count > 0)
                {
                    clientActions.Actions.Add(kvp.Key, clientActionsByTrigger);
                }
            }
            foreach (KeyValuePair<int, List<CustomCodeExecutionSettings>> kvp in createParams.TemplateData.AutomatedActions.CustomCodeExecutionSettings)
            {
                foreach (CustomCodeExecutionSettings settings in kvp.Value)
                {
                    // Each setting is extracted before it is copied, so the object added to the
                    // store has already had its embedded content cleared by extractExecutable.
                    extractExecutable(settings);
                    clientActions.CustomCodeExecutionSettings[kvp.Key].Add(settings);
                }
            }
            // Clears the embedded file content from the template data itself. DoJob later writes
            // this same TemplateData to the project's template file, so that file no longer
            // carries the content.
            createParams.TemplateData.AutomatedActions.ClearBase64EncodedContent();

            // The file name comes from the project's AutomatedActionManager, and Initialize is
            // called only after the file exists in the project directory.
            Bridarix.Utils.SerializationHelper.SerializeXML(clientActions, Path.Combine(projectDocument.ProjectDirectory, projectDocument.AutomatedActionManager.SettingsFileName));
            projectDocument.AutomatedActionManager.Initialize(projectDocument);
            JobInfo.CurrentProgress++;
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);
        }

        /// <summary>
        /// Writes the files embedded in one custom-code setting into the code path that the
        /// project's CustomCodeExecutionManager assigns to the setting's GUID. The file handler is
        /// disposed before the embedded content is cleared from the setting object.
        /// </summary>
        private void extractExecutable(CustomCodeExecutionSettings executionSettings)
        {
            string codePath = projectDocument.CustomCodeExecutionManager.GetCodePath(executionSettings.Guid);
            using (CustomCodeExecutionSettings.FileContentHandler fileHandler = new CustomCodeExecutionSettings.FileContentHandler(executionSettings))
            {
                fileHandler.SaveFiles(codePath);
            }
            executionSettings.ClearBase64EncodedContent();
        }

        /// <summary>
        /// Runs project-creation actions only when the project's AutomatedActionManager has any for
        /// that trigger, passing the GUIDs of the documents in TranslationInfos and this job. DoJob
        /// calls it before documents are imported. The global step is added only when actions run,
        /// which matches the optional step DoJob counts when the template has project-creation
        /// actions.
        /// </summary>
        private void runAutomatedActionAfterProjectCreation()
        {
            if (projectDocument.AutomatedActionManager.IsAnyActionToRunOfTrigger(AutomatedActionTriggers.ProjectCreation))
            {
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.RunningAutomatedActions"));
                JobInfo.LogInfo(CommonProgressTexts.Processing);
                projectDocument.AutomatedActionManager.RunActions(AutomatedActionTriggers.ProjectCreation, projectDocument.TranslationInfos.Select(d => d.DocumentGuid).ToList(), this);
                JobInfo.CurrentGlobalProgress++;
                JobInfo.LogInfo(CommonProgressTexts.Done);
            }
        }

        /// <summary>
        /// Adds corpora in three phases: the corpus named by the naming rule (reused by name or
        /// created locally), then the explicitly listed resources, then every local or pinned
        /// corpus whose metadata passes the template's meta-match flags. A naming rule whose
        /// placeholders resolve to characters invalid in paths stops the job with a UserException
        /// that lists those placeholders.
        /// </summary>
        private void addCorpora()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.SettingUpCorpora"));
            JobInfo.LogInfo(CommonProgressTexts.Processing);
            List<string> invalidChars;
            if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectCorpora.NamingRule) &&
                placeholderResolver.TryGetPlaceholdersWithInvalidPathChars(createParams.TemplateData.ProjectCorpora.NamingRule, out invalidChars))
            {
                throw new UserException(ExceptionMessageSources.Gui, "CreateProjectFromTemplateJob.InvalidPathCharInLiveDocsCorporaNamingRule",
                    string.Join(", ", invalidChars));
            }

            JobInfo.CurrentProgress = 0;
            // One unit for the naming rule, one per listed resource and one for the meta-match
            // pass. Example: a naming rule, three resources and meta-match on give 1 + 3 + 1 = 5.
            JobInfo.MaxProgress = (!string.IsNullOrEmpty(createParams.TemplateData.ProjectCorpora.NamingRule) ? 1 : 0) +
                createParams.TemplateData.ProjectCorpora.Resources.Count + ((int)createParams.TemplateData.ProjectCorpora.MetaMatchType == 0 ? 0 : 1);

            // The candidate pool for name lookup, purely local resources and meta matching; Union
            // drops duplicates between the local and pinned lists.
            IEnumerable<CorpusInfo> localCorpora = CorpusFunctions.GetLocalList(null).Union(CorpusFunctions.GetPinnedList(null));
            if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectCorpora.NamingRule))
            {
                // The rule is trimmed before resolution, and existing corpora are matched on the
                // resolved name, ignoring case.
                string resolvedName = placeholderResolver.GetReplacedString(createParams.TemplateData.ProjectCorpora.NamingRule.Trim());
                CorpusInfo existingLocalCorpus = null;
                List<CorpusInfo> matchingCorpora = localCorpora.Where(c => c.Name.Equals(resolvedName, StringComparison.InvariantCultureIgnoreCase)).ToList();
                if (matchingCorpora.Count == 1)
                {
                    existingLocalCorpus = matchingCorpora[0];
                }
                else if (matchingCorpora.Count > 1)
                {
                    // When several corpora share the name, they are ordered by ServerURL and the
                    // first is taken, so the choice does not depend on list order.
                    existingLocalCorpus = matchingCorpora.OrderBy(c => c.ServerURL).First();
                }
                if (existingLocalCorpus == null)
                {
                    // Finds the first free folder under the corpus root by appending _2, _3 and so
                    // on, and gives the corpus name the same suffix. Example: if folders "Legal"
                    // and "Legal_2" exist, the loop stops at "Legal_3" and the corpus is named
                    // "Legal_3". Only folders are checked, not registered corpus names.
                    int sameNameCorpusCount = 1;
                    string path = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.CorpusPath, resolvedName);
                    while (Directory.Exists(path))
                    {
                        path = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.CorpusPath, String.Format("{0}_{1}", resolvedName, ++sameNameCorpusCount));
                    }
                    if (sameNameCorpusCount > 1)
                    {
                        resolvedName = String.Format("{0}_{1}", resolvedName, sameNameCorpusCount);
                    }
                    // Throws, using the given message key, when the final name would make the
                    // directory too long under the corpus root.
                    ResourceDirectoryNameLimit.AssertFitsUnderRoot(resolvedName, RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.CorpusPath,
                        HeavyResourceTypes.Corpus, "CreateProjectFromTemplateJob.TooLongLiveDocsCorporaNamingRuleResult");
                    // New corpora are writable and indexed whether or not they are in a project or
                    // published. They carry the project's domain, subject, client and project IDs,
                    // which later meta matching compares against.
                    CorpusInfo corpusInfo = new CorpusInfo();
                    corpusInfo.Name = resolvedName;
                    corpusInfo.FullPath = path;
                    corpusInfo.ReadOnly = false;
                    corpusInfo.EnableIndexing = true;
                    corpusInfo.IndexOnlyIfProjectOrPublished = false;
                    corpusInfo.Domain = projectDocument.ProjectInfo.CoreInfo.Domain;
                    corpusInfo.Subject = projectDocument.ProjectInfo.CoreInfo.Subject;
                    corpusInfo.Client = projectDocument.ProjectInfo.CoreInfo.ClientID;
                    corpusInfo.Project = projectDocument.ProjectInfo.CoreInfo.ProjectID;
                    existingLocalCorpus = CorpusFunctions.CreateAndRegisterCorpus("local client", corpusInfo, null);
                }

                // Reused and newly created corpora are both added; a created corpus is not
                // recorded in any created-GUID list, so handleCancel does not delete it.
                ProjectCorpusManager.Instance.AddCorpusToProject(projectDocument.ProjectGuid, existingLocalCorpus);
                JobInfo.CurrentProgress++;
                if (JobInfo.IsCancelled)
                {
                    return;
                }
            }

            if (createParams.TemplateData.ProjectCorpora.Resources.Count > 0)
            {
                foreach (TemplateCorpusResourceInfo resource in createParams.TemplateData.ProjectCorpora.Resources)
                {
                    CorpusInfo newCorpusInfo = null;
                    // The corpus is looked up by GUID in the local pool only when neither the
                    // template nor the resource has a URL. Otherwise the resource URL takes
                    // precedence over the template URL, and the corpus is fetched from that
                    // server.
                    if (string.IsNullOrEmpty(createParams.TemplateResource.Url) && string.IsNullOrEmpty(resource.Url))
                    {
                        newCorpusInfo = localCorpora.SingleOrDefault(c => c.Guid.Equals(resource.ResourceId));
                    }
                    else
                    {
                        // A server error is logged and leaves newCorpusInfo null, which produces a
                        // warning below instead of aborting the job.
                        try
                        {
                            string url = string.IsNullOrEmpty(resource.Url) ? createParams.TemplateResource.Url : resource.Url;
                            newCorpusInfo = CorpusFunctions.GetCorpusInfos(url, new List<Guid> { resource.ResourceId }).FirstOrDefault();
                        }
                        catch (Exception ex)
                        {
                            Log.WriteError(String.Format("There was an error during adding the corpus ({0}: {1} - {2}) to the project from template",
                                resource.Url, resource.ResourceName, resource.ResourceId), ex);
                        }
                    }

                    if (newCorpusInfo != null)
                    {
                        // Already in the project: continue skips this resource's progress
                        // increment and cancellation check.
                        if (projectDocument.RDProjectInfos[newCorpusInfo.Guid] != null)
                        {
                            continue;
                        }

                        ProjectCorpusManager.Instance.AddCorpusToProject(projectDocument.ProjectGuid, newCorpusInfo);
                    }
                    else
                    {
                        JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.FailedToAddCorpus"), resource.ResourceName));
                    }

                    JobInfo.CurrentProgress++;
                    if (JobInfo.IsCancelled)
                    {
                        return;
                    }
                }
            }

            // Meta matching considers only the local pool and, unlike the TM and muse passes,
            // checks no languages.
            if (createParams.TemplateData.ProjectCorpora.MetaMatchType != TemplateResourceMetaMatchType.None)
            {
                IEnumerable<CorpusInfo> metaMatchingCorpora = localCorpora.Where(c => hasMetaMatch(createParams.TemplateData.ProjectCorpora.MetaMatchType, c.Project,
                        c.Client, c.Domain, c.Subject));
                foreach (CorpusInfo metaMatchingCorpus in metaMatchingCorpora)
                {
                    if (projectDocument.RDProjectInfos[metaMatchingCorpus.Guid] == null)
                    {
                        ProjectCorpusManager.Instance.AddCorpusToProject(projectDocument.ProjectGuid, metaMatchingCorpus);
                    }
                }

                JobInfo.CurrentProgress++;
                if (JobInfo.IsCancelled)
                {
                    return;
                }
            }

            // A cancellation inside this method returns before this line, so the global step is
            // not counted; DoJob then sees IsCancelled and rolls back.
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);
        }

        /// <summary>
        /// Runs the job behind a progress form and blocks until the form closes. When the executer
        /// reports failure, it returns false and leaves settingsResult null. Otherwise
        /// settingsResult is the job's Result cast to GlobalMTSettingsInheritanceResult, and the
        /// return value is the job's own finished-successfully flag.
        /// </summary>
        public static bool CreateProject(IParentForm owner, ProjectDocument document, CreateProjectFromTemplateParams createParams,
                                         CreateProjectFromTemplateDocSourceParams docSourceParams, out GlobalMTSettingsInheritanceResult settingsResult)
        {
            settingsResult = null;
            CreateProjectFromTemplateJob job = new CreateProjectFromTemplateJob(document, createParams, docSourceParams);
            if (ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, owner?.AsForm()))
            {
                settingsResult = job.Result as GlobalMTSettingsInheritanceResult;
                return job.JobInfo.IsFinishedsuccessfully;
            }
            return false;
        }

        /// <summary>
        /// The constructor used for a real job run; unlike the private one, it stores both
        /// parameter objects and sets the job description.
        /// </summary>
        public CreateProjectFromTemplateJob(ProjectDocument document, CreateProjectFromTemplateParams createParams, CreateProjectFromTemplateDocSourceParams docSourceParams)
        {
            projectDocument = document;
            this.createParams = createParams;
            this.docSourceParams = docSourceParams;
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Description");
        }

        /// <summary>
        /// Builds the project in a fixed order. It fills the core info, unique name, project
        /// folder, inherited global settings and database. Next it builds the placeholderResolver
        /// from that info, then runs the resource, user and automated-action steps, imports
        /// documents and saves the template. IsCancelled is checked between steps, and a cancelled
        /// run calls handleCancel and returns without writing the template file or setting Result.
        /// </summary>
        public override void DoJob()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.Initializing"));
            JobInfo.LogInfo(CommonProgressTexts.Processing);

            // Nine base global steps, plus one each for document import and for project-creation
            // actions when they apply. Example: files to import and a creation trigger give 11.
            int globalProgressSteps = 9;
            if (docSourceParams.FilePaths != null && docSourceParams.FilePaths.Count > 0)
            {
                ++globalProgressSteps;
            }
            if (createParams.TemplateData.AutomatedActions.HasActionsForTrigger(AutomatedActionTriggers.ProjectCreation))
            {
                ++globalProgressSteps;
            }
            JobInfo.MaxGlobalProgress = globalProgressSteps;
            JobInfo.MaxProgress = 1;

            // The core info must be complete before the placeholderResolver is created below,
            // because placeholders are resolved from it.
            projectDocument.ProjectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
            projectDocument.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;
            // The unique name serves both as the display name and, below, as the project's folder
            // name.
            projectDocument.ProjectInfo.CoreInfo.Name = projectDocument.Name = getUniqueProjectName(createParams.ProjectName);
            projectDocument.ProjectInfo.CoreInfo.ClientID = createParams.Client;
            projectDocument.Description = createParams.Description;
            projectDocument.ProjectInfo.CoreInfo.ProjectID = createParams.Project;
            projectDocument.ProjectInfo.CoreInfo.Subject = createParams.Subject;
            projectDocument.ProjectInfo.CoreInfo.Domain = createParams.Domain;
            projectDocument.ProjectInfo.CoreInfo.Deadline = createParams.Deadline;
            projectDocument.ProjectInfo.CoreInfo.SourceLangCode = createParams.SourceLanguage;
            projectDocument.ProjectInfo.CoreInfo.TargetLangCodes = createParams.TargetLanguages;
            projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatching = createParams.TemplateData.ProjectLanguages.StrictSubLangMatching;
            projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatchingTM = createParams.TemplateData.ProjectLanguages.StrictSubLangMatchingTM;
            projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatchingLiveDocs = createParams.TemplateData.ProjectLanguages.StrictSubLangMatchingLiveDocs;
            projectDocument.ProjectInfo.CoreInfo.OmitHitsWithNoTargetTerm = createParams.TemplateData.ProjectLanguages.OmitHitsWithNoTargetTerm;
            projectDocument.ProjectInfo.CoreInfo.ParentTemplateName = createParams.TemplateResource.Name;
            projectDocument.ProjectInfo.CoreInfo.ParentTemplateUrl = createParams.TemplateResource.Url;
            // A content-source connection is copied only when the project is flagged as connected.
            // Automatic pre-translation and both analysis reports are switched off, while reimport
            // and deletion handling come from the template.
            if (docSourceParams.ContentSourceConnectionInfo != null && docSourceParams.ContentSourceConnectionInfo.ProjectIsCCConnected)
            {
                projectDocument.ProjectInfo.SourceConnectionInfo = new SourceConnectionInfo(
                    docSourceParams.ContentSourceConnectionInfo.CCConnectionInfo.ProviderAddress, docSourceParams.ContentSourceConnectionInfo.CCConnectionInfo.Guid,
                    docSourceParams.ContentSourceConnectionInfo.CCConnectionInfo.ConnectorPrefix, docSourceParams.ContentSourceConnectionInfo.CCConnectionInfo.Name,
                    docSourceParams.ContentSourceConnectionInfo.CCConnectionInfo.Description,
                    docSourceParams.ContentSourceConnectionInfo.CCConnectionInfo.SourceLangCode, docSourceParams.ContentSourceConnectionInfo.CCConnectionInfo.TargetLangCodes,
                    docSourceParams.ContentSourceConnectionInfo.CCConnectionInfo.AuthId)
                {
                    ReimportChangedDocs = createParams.TemplateData.ContentSourceSettings.ReimportChangedDocuments,
                    RemoveDeletedFiles = createParams.TemplateData.ContentSourceSettings.RemoveDeletedFiles,
                    AutoPreTranslation = false,
                    ReportOptions = new ContentSourceReportOptions() { CalculateAnalysis = false, CalculatePostTransAnalysis = false}
                };
            }
            projectDocument.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = createParams.TemplateData.GenericProjectFlags.RecordVersionHistory;
            // The project folder under the user's projects path, named after the unique name found
            // above.
            projectDocument.ProjectDirectory = Path.Combine(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsPath, projectDocument.Name);
            // Global settings are inherited before the database is created. An MT settings warning
            // is only logged, and the result is kept for Result at the end.
            GlobalMTSettingsInheritanceResult settingsResult = projectDocument.InheritGlobalSettings();
            // The database is created inside ProjectDirectory, so that property must be set first.
            projectDocument.StorageService = SqlCeStorageService.CreateDatabase(projectDocument.ProjectDirectory, projectDocument.ProjectGuid, projectDocument.GetTranslationDocumentProjectContext());
            if (settingsResult != null && settingsResult.IsAnyMTSettingsWarning)
            {
                JobInfo.LogWarning(settingsResult.GetMTSettingsWarningMessage());
            }
            JobInfo.CurrentGlobalProgress++;
            JobInfo.CurrentProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);
            // From here on, naming rules resolve against the filled core info and the template's
            // name.
            placeholderResolver = PlaceholderResolverFactory.Create(projectDocument.ProjectInfo.CoreInfo);
            placeholderResolver[ProjectTemplatePlaceholderType.Template] = createParams.TemplateResource.Name;

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            // Light resources come first, then TMs, termbases, corpora and muses, each with its
            // own step progress and one global step.
            assignLightResources();

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            AddOrCreateTranslationMemories();

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            addOrCreateTermbases();

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            addCorpora();

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            addOrCreateMuses();

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            // User assignments run only when the template lists users, and they add no global
            // progress.
            if (createParams.TemplateData.Users.ProjectUsers.Count > 0)
            {
                setUserAssignments();
            }

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }
            // Settings are stored and the manager initialized before the creation actions run
            // through that same manager.
            storeAutomatedActionSettings();
            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }
            runAutomatedActionAfterProjectCreation();
            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            // Document import runs as an embedded child job, only when file paths were given and
            // Prepare succeeds. Filter configurations that the helper reports as unavailable are
            // logged as warnings afterwards, whether or not the import ran.
            if (docSourceParams.FilePaths != null && docSourceParams.FilePaths.Count > 0)
            {
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.ImportingDocuments"));
                JobInfo.LogInfo(CommonProgressTexts.Processing);

                LocalProjectTemplateFilterConfigHelper localFilterConfigsHelper = new LocalProjectTemplateFilterConfigHelper(createParams.TemplateResource.Url,
                    createParams.TemplateData.ProjectLightResorces.FilterConfigurations);
                ProjectTemplateDocumentImportJob importJob = new ProjectTemplateDocumentImportJob(projectDocument, docSourceParams.FilePaths);

                // The folder rule is used when export paths should mirror the folder structure,
                // and the file rule otherwise.
                ExportPath.ExportPathRule mainRule = docSourceParams.SetExportPathRuleAsFolderStructure ? projectDocument.ProjectFolderExportPathRule : projectDocument.ProjectFileExportPathRule;
                if (importJob.Prepare(localFilterConfigsHelper, mainRule, docSourceParams.BaseFolder))
                {
                    ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importJob, true, false, true);
                }
                List<string> failedToUseFilterConfigList = localFilterConfigsHelper.GetUnavailableFilterConfigs();
                if (failedToUseFilterConfigList.Count > 0)
                {
                    JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.FailedToUseFilterConfig"));
                    JobInfo.LogWarning(string.Join(Environment.NewLine, failedToUseFilterConfigList.ToArray()));
                }

                JobInfo.CurrentGlobalProgress++;
                JobInfo.LogInfo(CommonProgressTexts.Done);
            }
            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            if (JobInfo.IsCancelled)
            {
                handleCancel();
                return;
            }

            // Saves the template data, already stripped of embedded custom-code content, as the
            // project's template file. The template manager is then initialized with the
            // template's publish-to-server flag.
            using (Stream projectTemplateFile = File.Create(Path.Combine(projectDocument.ProjectDirectory, ProjectTemplateManager.TemplateFileName)))
            {
                ResourceManager.Instance.GetHandler("ProjectTemplate").SaveDataContent(projectTemplateFile, createParams.TemplateData);
            }

            projectDocument.TemplateManager.Initialize(projectDocument, createParams.TemplateData.GenericProjectFlags.PublishToServer);

            // Both bars are forced to full here, whatever number of steps actually incremented
            // them.
            JobInfo.CurrentGlobalProgress = JobInfo.MaxGlobalProgress;
            JobInfo.CurrentProgress = JobInfo.MaxProgress;
            // CreateProject reads this back as the settings inheritance result.
            Result = settingsResult;
        }

        /// <summary>
        /// Deletes, in this order, the TMs, termbases and muses recorded as created by this job;
        /// each helper logs a failed deletion and carries on with the rest. Resources that already
        /// existed and were only added to the project are left untouched.
        /// </summary>
        private void handleCancel()
        {
            removeCreatedTMs();
            removeCreatedTBs();
            removeCreatedMuses();
        }

        /// <summary>
        /// Appends 2, 3 and so on directly to the name until neither a folder under the projects
        /// path nor an archived project (compared ignoring case) uses it. Example: with "Proj" and
        /// "Proj2" taken, the result is "Proj3". The path is rebuilt with the same suffix, so both
        /// checks test the same candidate.
        /// </summary>
        private string getUniqueProjectName(string originalName)
        {
            const string nameFormatString = "{0}{1}";
            string projectName = originalName;
            string projectPath = Path.Combine(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsPath, originalName);
            int index = 2;
            while (Directory.Exists(projectPath) || ArchiveProjectController.Instance.ArchivedProjects.Any(p => p.Name.Equals(projectName, StringComparison.InvariantCultureIgnoreCase)))
            {
                projectName = String.Format(nameFormatString, originalName, index);
                projectPath = String.Format(nameFormatString, Path.Combine(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsPath, originalName), index);
                ++index;
            }
            return projectName;
        }

        /// <summary>
        /// Each flag set in metaMatchType adds one condition: the resource's value for that field
        /// must equal the project's value and be non-empty, while unset flags impose nothing.
        /// Example: for Project|Client, a resource whose project "P1" matches but whose client is
        /// empty fails on the client test. With no flags every resource would match, so callers
        /// call this only when the type is not None.
        /// </summary>
        private bool hasMetaMatch(TemplateResourceMetaMatchType metaMatchType, string resourceProject, string resourceClient, string resouceDomain, string resourceSubject)
        {
            return ((metaMatchType & TemplateResourceMetaMatchType.Project) == 0 || (resourceProject == projectDocument.ProjectID && !string.IsNullOrEmpty(resourceProject))) &&
                ((metaMatchType & TemplateResourceMetaMatchType.Client) == 0 || (resourceClient == projectDocument.ClientID && !string.IsNullOrEmpty(resourceClient))) &&
                ((metaMatchType & TemplateResourceMetaMatchType.Domain) == 0 || (resouceDomain == projectDocument.Domain && !string.IsNullOrEmpty(resouceDomain))) &&
                ((metaMatchType & TemplateResourceMetaMatchType.Subject) == 0 || (resourceSubject == projectDocument.Subject && !string.IsNullOrEmpty(resourceSubject)));
        }

        /// <summary>
        /// Compares two language codes after LangCodeHelper.GetMainLangCodeOrFullCodeForChinese has
        /// reduced each, so only the reduced codes have to agree; every TM and muse language check
        /// goes through this.
        /// </summary>
        private bool MainLanguagesAreTheSame(string lang1, string lang2)
        {
            string mainLang1 = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lang1);
            string mainLang2 = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lang2);

            return mainLang1 == mainLang2;
        }
        /// <summary>
        /// Resolved from the dependency container on every access. GetService returns null when
        /// nothing is registered, and the caller's null-conditional call then sends no event.
        /// </summary>
        private static IRentazoTelemetryLogger TelemetryLogger
        {
            get
            {
                return MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            }
        }
        /// <summary>
        /// Replaces the project's light resources with the template's, one registry at a time, in
        /// twelve progress units that match MaxProgress. Segmentation rules are filtered to the
        /// source and target languages, and QA, MT and VeldeVik rules to target languages only.
        /// Mandatory registries (segmentation, QA, TM settings, corpus settings and both export
        /// path rules) fall back to their previous resource when nothing from the template can be
        /// assigned.
        /// </summary>
        private void assignLightResources()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.SettingUpLightResources"));
            JobInfo.LogInfo(CommonProgressTexts.Processing);

            JobInfo.CurrentProgress = 0;
            JobInfo.MaxProgress = 12;

            assignLangDependentLightResources("SegRules", createParams.TemplateData.ProjectLightResorces.SegmentationRules.Where(r => projectDocument.TargetLangCodes.Contains(r.Language) || projectDocument.SourceLangCode == r.Language),
                projectDocument.SegmentationRuleResources, true);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            assignLangDependentLightResources("QASettings", createParams.TemplateData.ProjectLightResorces.QASettings.Where(r => projectDocument.TargetLangCodes.Contains(r.Language)),
                projectDocument.QAConfigResources, true);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            assignLangDependentLightResources("MTSettings", createParams.TemplateData.ProjectLightResorces.MTSettings.Where(r => projectDocument.TargetLangCodes.Contains(r.Language)),
                projectDocument.MTSettingsResources, false);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            assignLangDependentLightResources("VeldeVik", createParams.TemplateData.ProjectLightResorces.VeldeVikRules.Where(r => projectDocument.TargetLangCodes.Contains(r.Language)),
                projectDocument.VeldeViklationRuleResources, false);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            assignLangIndependentLightResource("TMSettings", createParams.TemplateData.ProjectLightResorces.TMSettings, projectDocument.TMSettingsResources,
                TMSettingsManager.ProjectTMSettingsId, true);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            assignLangIndependentLightResource("CorpusSettings", createParams.TemplateData.ProjectLightResorces.CorpusSettings, projectDocument.CorpusSettingsResources,
                CorpusSettingsManager.ProjectCorpusSettingsId, true);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            assignLangIndependentLightResource("LQA", createParams.TemplateData.ProjectLightResorces.LQASettings, projectDocument.LQAModelResources,
                null, false);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            assignLangIndependentLightResource("FontSubstitution", createParams.TemplateData.ProjectLightResorces.FontSubstitution, projectDocument.FontSubstitutionResources,
                null, false);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            // File and folder export path rules share one registry and are kept apart by the
            // "File" and "Folder" object IDs.
            assignLangIndependentLightResource("PathRules", createParams.TemplateData.ProjectLightResorces.FileExportPathRule, projectDocument.ExportPathRuleResources,
                "File", true);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            assignLangIndependentLightResource("PathRules", createParams.TemplateData.ProjectLightResorces.FolderExportPathRule, projectDocument.ExportPathRuleResources,
                "Folder", true);

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            // Non-translatable lists are replaced only when the template has some.
            // OrderByDescending on IsPrimary adds the primary list first, and each list keeps its
            // own primary flag.
            if (createParams.TemplateData.ProjectLightResorces.NonTranslatableLists.Count > 0)
            {
                projectDocument.NonTranslatableRuleResources.RemoveAndCloseAllResources();
                foreach (TemplateLightResourceWithPrimaryInfo resourceInfo in createParams.TemplateData.ProjectLightResorces.NonTranslatableLists.OrderByDescending(r => r.IsPrimary))
                {
                    assignLightResource("NonTrans", resourceInfo, projectDocument.NonTranslatableRuleResources, resourceInfo.IsPrimary, null);
                }
            }

            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            // Filter configurations are only looked up here, so that a missing one is logged, and
            // empty or auto-picked GUIDs are skipped. The configurations reach the document import
            // through LocalProjectTemplateFilterConfigHelper in DoJob.
            if (createParams.TemplateData.ProjectLightResorces.FilterConfigurations.Count > 0)
            {
                ResourceInfo ri;
                foreach (TemplateFilterConfigResourceInfo resourceInfo in createParams.TemplateData.ProjectLightResorces.FilterConfigurations)
                {
                    if (!resourceInfo.FilterConfig.ResourceId.Equals(Guid.Empty) &&
                        !resourceInfo.FilterConfig.ResourceId.Equals(TemplateFilterConfigResourceInfo.AutoPickedXmlConfigGuid))
                    {
                        tryGetResource("FilterConfigs", resourceInfo.FilterConfig, out ri);
                    }
                }
            }

            JobInfo.CurrentProgress++;
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);

            if (JobInfo.IsCancelled)
            {
                return;
            }
        }

        /// <summary>
        /// Assigns language-dependent resources one language at a time. For each language in the
        /// template, it removes the project's resources for that language and then assigns every
        /// template resource for it. When mandatory and nothing could be assigned, it adds back the
        /// single resource the project had for that language before removal. Languages the template
        /// does not mention keep their resources, and assigned resources are never marked primary.
        /// </summary>
        private void assignLangDependentLightResources(string resourceType, IEnumerable<TemplateLangDependentLightResourceInfo> templateLightResources, ProjectResourceRegistry projectResources, bool mandatory)
        {
            ResourceRef defaultResInfo = null;
            if (templateLightResources.Count() > 0)
            {
                foreach (IGrouping<string, TemplateLangDependentLightResourceInfo> resourcesByLang in templateLightResources.GroupBy(r => r.Language))
                {
                    if (mandatory)
                    {
                        defaultResInfo = projectResources.GetSingleResource(resourcesByLang.Key);
                    }

                    bool isAnythingAssigned = false;
                    projectResources.RemoveAndCloseResourcesOfObject(resourcesByLang.Key);
                    foreach (TemplateLangDependentLightResourceInfo resourceInfo in resourcesByLang)
                    {
                        isAnythingAssigned |= assignLightResource(resourceType, resourceInfo, projectResources, false, resourceInfo.Language);
                    }

                    if (!isAnythingAssigned && mandatory)
                    {
                        projectResources.AddToProject(defaultResInfo, resourcesByLang.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for a single template resource. A null template resource leaves the
        /// registry untouched. Otherwise the resources of objectId, or of the whole registry when
        /// objectId is empty, are removed and replaced. A mandatory registry gets its previous
        /// single resource back when the template resource cannot be resolved.
        /// </summary>
        private void assignLangIndependentLightResource(string resourceType, TemplateLightResourceInfo templateLightResource, ProjectResourceRegistry projectResources, string objectId, bool mandatory)
        {
            if (templateLightResource != null)
            {
                ResourceRef defaultResInfo = null;
                if (mandatory)
                {
                    if (string.IsNullOrEmpty(objectId))
                    {
                        defaultResInfo = projectResources.GetSingleResource();
                    }
                    else
                    {
                        defaultResInfo = projectResources.GetSingleResource(objectId);
                    }
                }
                if (string.IsNullOrEmpty(objectId))
                {
                    projectResources.RemoveAndCloseAllResources();
                }
                else
                {
                    projectResources.RemoveAndCloseResourcesOfObject(objectId);
                }
                if (!assignLightResource(resourceType, templateLightResource, projectResources, false, objectId) && mandatory)
                {
                    if (string.IsNullOrEmpty(objectId))
                    {
                        projectResources.AddToProject(defaultResInfo);
                    }
                    else
                    {
                        projectResources.AddToProject(defaultResInfo, objectId);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the template resource and adds a reference with the given primary flag, under
        /// objectId when one is given. It returns false when the resource cannot be resolved, and
        /// tryGetResource has already logged a warning in that case.
        /// </summary>
        private bool assignLightResource(string resourceType, TemplateLightResourceInfo templateLightResource, ProjectResourceRegistry projectResources, bool isPrimary, string objectId)
        {
            ResourceInfo resource;
            if (tryGetResource(resourceType, templateLightResource, out resource))
            {
                // Checked before adding, so MT telemetry is sent only for an MT settings resource
                // that the registry did not already hold.
                bool hadResourceAlready = projectResources.ContainsResource(templateLightResource.ResourceId);
                if (string.IsNullOrEmpty(objectId))
                {
                    projectResources.AddToProject(new ResourceRef(resource) { Primary = isPrimary });
                }
                else
                {
                    projectResources.AddToProject(new ResourceRef(resource) { Primary = isPrimary }, objectId);
                }
                if (resourceType == "MTSettings" && !hadResourceAlready)
                {
                    createMTTelemetryMeasurements(templateLightResource);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends one telemetry event per MT plugin in the settings, each with hashed resource and
        /// project IDs instead of raw GUIDs. The adaptive plugin ID is filled only when it is one
        /// of the listed plugins, and is null otherwise. Exceptions from the resource calls or
        /// convertLookupLevel are not caught here, but once the info was found the finally block
        /// still closes the resource.
        /// </summary>
        private void createMTTelemetryMeasurements(TemplateLightResourceInfo templateResourceInfo)
        {
            ResourceInfo resourceInfo = null;
            try
            {
                resourceInfo = ClientResourceManager.Instance.GetResourceInfo(templateResourceInfo.Url, "MTSettings", templateResourceInfo.ResourceId);
                if (resourceInfo == null)
                    return;
                ClientResourceManager.Instance.OpenResource(resourceInfo.Url, "MTSettings", resourceInfo.Guid);
                MTSettingsData data = (MTSettingsData)ClientResourceManager.Instance.GetData(resourceInfo.Url, "MTSettings", resourceInfo.Guid);
                List<string> enabledProviders = data.MTSettings.Select(setting => setting.PluginId).ToList();
                enabledProviders.ForEach(provider => TelemetryLogger?.TrackEvent(
                   new AddMachineTranslationSettingsEvent
                   {
                       ProjectIsLocal = true.ToString(),
                       MachineTranslationSettingsIsLocal = resourceInfo.IsLocal().ToString(),
                       PluginId = provider,
                       ResourceIdHash = HashHelper.ComputeHash(resourceInfo.Guid),
                       PreTranslationPluginId = data.PreTranslationPluginId,
                       LookupMode = convertLookupLevel(data.LookupMode),
                       MatchPatchPluginId = data.MatchPatchPluginId,
                       AdaptivePluginId = enabledProviders.FirstOrDefault(pluginId => pluginId == data.AdaptiveMTPluginId),
                       ProjectIdHash = HashHelper.ComputeHash(projectDocument.ProjectGuid)
                   }));
            }
            finally
            {
                if (resourceInfo != null)
                   ClientResourceManager.Instance.CloseResource(resourceInfo.Url, resourceInfo.Guid);
            }
        }

        /// <summary>
        /// Maps lookup levels to the strings sent in telemetry; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string convertLookupLevel(LookupLevels level)
        {
            switch (level)
            {
                case LookupLevels.Always:
                    return "always";
                case LookupLevels.Never:
                    return "never";
                case LookupLevels.OnNoExactTMMatch:
                    return "onNoExactTMMatch";
                case LookupLevels.OnNoGoodTMMatch:
                    return "onNoGoodTMMatch";
                default:
                    throw new ArgumentOutOfRangeException(nameof(level));
            }
        }
        /// <summary>
        /// Uses a local lookup through ResourceManager only when neither the item nor the template
        /// has a URL. Otherwise the item's URL takes precedence over the template's, and
        /// ClientResourceManager is asked. A miss logs a warning whose text key ends in
        /// resourceType, so every type string passed in needs a matching resource string; for
        /// example, "SegRules" uses
        /// CreateProjectFromTemplateJob.FailedToAssignLightResource.SegRules.
        /// </summary>
        private bool tryGetResource(string resourceType, TemplateLightResourceInfo templateLightResource, out ResourceInfo resource)
        {
            resource = null;
            if (string.IsNullOrEmpty(templateLightResource.Url) && string.IsNullOrEmpty(createParams.TemplateResource.Url))
            {
                resource = ResourceManager.Instance.GetResourceInfo(resourceType, templateLightResource.ResourceId, false);
            }
            else
            {
                string url = string.IsNullOrEmpty(templateLightResource.Url) ? createParams.TemplateResource.Url : templateLightResource.Url;
                resource = ClientResourceManager.Instance.GetResourceInfo(url, resourceType, templateLightResource.ResourceId);
            }

            if (resource == null)
            {
                JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString(string.Format("CreateProjectFromTemplateJob.FailedToAssignLightResource.{0}", resourceType)), templateLightResource.ResourceName));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds muses in three phases. First, one muse per target language from the naming rule,
        /// created if needed. Second, the listed muses found locally whose source and at least one
        /// target main language match the project. Third, local muses whose source matches and
        /// whose metadata passes the meta-match flags, per target language. Listed muses are looked
        /// up only locally.
        /// </summary>
        private void addOrCreateMuses()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.SettingUpMuses"));
            JobInfo.LogInfo(CommonProgressTexts.Processing);
            List<string> invalidChars;
            if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectMuses.NamingRule) &&
                placeholderResolver.TryGetPlaceholdersWithInvalidPathChars(createParams.TemplateData.ProjectMuses.NamingRule, out invalidChars))
            {
                throw new UserException(ExceptionMessageSources.Gui, "CreateProjectFromTemplateJob.InvalidPathCharInMuseNamingRule",
                    string.Join(", ", invalidChars));
            }

            JobInfo.CurrentProgress = 0;
            // Per-language units for the naming rule and the meta pass, plus one unit per listed
            // resource. Example: two targets, a naming rule, four resources and meta-match on give
            // 2 + 4 + 2 = 8.
            JobInfo.MaxProgress = projectDocument.TargetLangCodes.Count * (!string.IsNullOrEmpty(createParams.TemplateData.ProjectMuses.NamingRule) ? 1 : 0) +
                createParams.TemplateData.ProjectMuses.Resources.Count + ((int)createParams.TemplateData.ProjectMuses.MetaMatchType == 0 ? 0 : projectDocument.TargetLangCodes.Count);


            if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectMuses.NamingRule))
            {
                foreach (string targetLang in projectDocument.TargetLangCodes)
                {
                    // The muse placeholders are set per target before the rule is resolved, so a
                    // rule containing them yields one muse per language.
                    placeholderResolver[ProjectTemplatePlaceholderType.MuseTrgLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLang);
                    placeholderResolver[ProjectTemplatePlaceholderType.MuseTrgLangIso3] = targetLang;
                    MuseInfo museInfo = createMuseIfNeeded(createParams.TemplateData.ProjectMuses.NamingRule, targetLang);
                    if (!projectDocument.MuseProjectManager.PartOfProject(museInfo.Guid))
                    {
                        projectDocument.MuseProjectManager.AddToProject(museInfo);
                    }

                    JobInfo.CurrentProgress++;
                    if (JobInfo.IsCancelled)
                    {
                        return;
                    }
                }
            }

            IEnumerable<MuseInfo> localMuses = MuseManager.Instance.GetInfoList(null);
            if (createParams.TemplateData.ProjectMuses.Resources.Count > 0)
            {
                foreach (TemplateMuseResourceInfo museResourceInfo in createParams.TemplateData.ProjectMuses.Resources)
                {
                    // SingleOrDefault allows at most one local muse with this GUID and throws when
                    // there are more.
                    MuseInfo museInfo = localMuses.SingleOrDefault(m => m.Guid.Equals(museResourceInfo.ResourceId));
                    if (museInfo != null)
                    {
                        if (projectDocument.MuseProjectManager.PartOfProject(museInfo.Guid))
                        {
                            continue;
                        }
                        // A listed muse whose languages do not match is skipped silently, without
                        // the warning given for one that cannot be found.
                        if (MainLanguagesAreTheSame(projectDocument.SourceLangCode, museInfo.LangCodePair.SourceLangCode) 
                            && projectDocument.TargetLangCodes.Any(l => MainLanguagesAreTheSame(l, museInfo.LangCodePair.TargetLangCode)))
                        {
                            projectDocument.MuseProjectManager.AddToProject(museInfo);
                        }
                    }
                    else
                    {
                        JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.FailedToAddMuse"), museResourceInfo.ResourceName));
                    }

                    JobInfo.CurrentProgress++;
                    if (JobInfo.IsCancelled)
                    {
                        return;
                    }
                }
            }

            if (createParams.TemplateData.ProjectMuses.MetaMatchType != TemplateResourceMetaMatchType.None)
            {
                // This source-language and metadata filter is deferred, so it is evaluated again
                // for each target language below.
                IEnumerable<MuseInfo> metaMatchingMuses = localMuses.Where(m => MainLanguagesAreTheSame(projectDocument.SourceLangCode, m.LangCodePair.SourceLangCode) &&
                        hasMetaMatch(createParams.TemplateData.ProjectMuses.MetaMatchType, m.ProjectID, m.ClientID, m.DefaultDomain, m.DefaultSubject));
                foreach (string targetLang in projectDocument.TargetLangCodes)
                {
                    foreach (MuseInfo metaMatchingMuse in metaMatchingMuses.Where(m => MainLanguagesAreTheSame(targetLang, m.LangCodePair.TargetLangCode)))
                    {
                        if (!projectDocument.MuseProjectManager.PartOfProject(metaMatchingMuse.Guid))
                        {
                            projectDocument.MuseProjectManager.AddToProject(metaMatchingMuse);
                        }
                    }

                    JobInfo.CurrentProgress++;
                    if (JobInfo.IsCancelled)
                    {
                        return;
                    }
                }
            }

            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);
        }

        /// <summary>
        /// Returns the local muse named by the resolved rule when its languages fit; otherwise it
        /// looks for, or creates, a numbered variant. A same-named muse with other languages makes
        /// it try the name plus 1, 2 and so on (no separator, case-sensitive). Numbers used by
        /// muses with the wrong languages are skipped, and a numbered muse with the right languages
        /// is reused. Example: "Legal" is en-de but fr is needed and "Legal1" is also en-de;
        /// "Legal2" does not exist, so a new muse "Legal2" is created.
        /// </summary>
        private MuseInfo createMuseIfNeeded(string museNamingRule, string targetLangCode)
        {
            IEnumerable<MuseInfo> localMuses = MuseManager.Instance.GetInfoList(null);
            string resolvedName = placeholderResolver.GetReplacedString(museNamingRule.Trim());
            // Matched ignoring case; SingleOrDefault throws if two local muses share this name
            // ignoring case.
            MuseInfo museInfo = localMuses.SingleOrDefault(m => m.Name.Equals(resolvedName, StringComparison.InvariantCultureIgnoreCase));
            if (museInfo != null)
            {
                if (!MainLanguagesAreTheSame(projectDocument.SourceLangCode, museInfo.LangCodePair.SourceLangCode) || !MainLanguagesAreTheSame(targetLangCode, museInfo.LangCodePair.TargetLangCode))
                {
                    int i = 1;
                    while (localMuses.Any(m => m.Name.Equals(String.Format("{0}{1}", resolvedName, i)) && (!MainLanguagesAreTheSame(projectDocument.SourceLangCode, m.LangCodePair.SourceLangCode) || !MainLanguagesAreTheSame(targetLangCode, m.LangCodePair.TargetLangCode))))
                    {
                        ++i;
                    }
                    MuseInfo existingMuse = localMuses.FirstOrDefault(m => m.Name.Equals(String.Format("{0}{1}", resolvedName, i)) && MainLanguagesAreTheSame(projectDocument.SourceLangCode, m.LangCodePair.SourceLangCode) && MainLanguagesAreTheSame(targetLangCode, m.LangCodePair.TargetLangCode));
                    museInfo = existingMuse;
                    resolvedName = String.Format("{0}{1}", resolvedName, i);
                }
            }
            if (museInfo != null)
            {
                return museInfo;
            }
            // As with corpora, each taken folder under the muse root adds _2, _3 and so on to both
            // the path and the name.
            int sameNameMuseCount = 1;
            string path = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.MusePath, resolvedName);
            while (Directory.Exists(path))
            {
                path = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.MusePath, String.Format("{0}_{1}", resolvedName, ++sameNameMuseCount));
            }
            if (sameNameMuseCount > 1)
            {
                resolvedName = String.Format("{0}_{1}", resolvedName, sameNameMuseCount);
            }
            ResourceDirectoryNameLimit.AssertFitsUnderRoot(resolvedName, RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.MusePath,
                HeavyResourceTypes.Muse, "CreateProjectFromTemplateJob.TooLongMuseNamingRuleResult");
            // The creator is the current Windows user, client, project, domain and subject come
            // from the core info, and the language pair is the project source with this target.
            MuseCreateInfo museCreateInfo = new MuseCreateInfo(resolvedName, String.Empty, SystemInformation.UserName, projectDocument.ProjectInfo.CoreInfo.ClientID,
                projectDocument.ProjectInfo.CoreInfo.ProjectID, projectDocument.ProjectInfo.CoreInfo.Domain, projectDocument.ProjectInfo.CoreInfo.Subject,
                new LangCodePair(projectDocument.SourceLangCode, targetLangCode));
            MuseInfo museInfoResult = MuseManager.Instance.Create(museCreateInfo);
            // Only newly created muses are recorded, so a cancelled run deletes them but leaves
            // reused ones alone.
            createdMuseGuids.Add(museInfoResult.Guid);
            return museInfoResult;
        }

        private void removeCreatedMuses()
        {
            foreach (Guid museGuid in createdMuseGuids)
            {
                try
                {
                    MuseManager.Instance.Delete(museGuid);
                }
                catch (Exception ex)
                {
                    Log.WriteError(String.Format("There was an error during deleting the created muse (guid: {0}).", museGuid), ex);
                }
            }
        }

        /// <summary>
        /// Applies the same three-phase scheme as corpora to termbases: the naming-rule termbase,
        /// then listed resources in Rank order, then meta-matching local termbases. Only termbases
        /// whose RestrictedProjectId is empty form the local pool. Every termbase that is not newly
        /// created goes through addToProjectTBs, which applies the template's language rules.
        /// </summary>
        private void addOrCreateTermbases()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.SettingUpTermbases"));
            JobInfo.LogInfo(CommonProgressTexts.Processing);
            List<string> invalidChars;
            if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectTBsEx.NamingRule) &&
                placeholderResolver.TryGetPlaceholdersWithInvalidPathChars(createParams.TemplateData.ProjectTBsEx.NamingRule, out invalidChars))
            {
                throw new UserException(ExceptionMessageSources.Gui, "CreateProjectFromTemplateJob.InvalidPathCharInTBNamingRule",
                    string.Join(", ", invalidChars));
            }

            JobInfo.CurrentProgress = 0;
            // One unit for the naming rule, one per listed resource, and one for the meta pass.
            JobInfo.MaxProgress = (!string.IsNullOrEmpty(createParams.TemplateData.ProjectTBsEx.NamingRule) ? 1 : 0) +
                createParams.TemplateData.ProjectTBsEx.Resources.Count + ((int)createParams.TemplateData.ProjectTBsEx.MetaMatchType == 0 ? 0 : 1);

            IEnumerable<TBGlobalInfo> localTBs = TBFunctions.Registry.GetAllInfos().Where(tb => tb.RestrictedProjectId.Equals(Guid.Empty));
            if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectTBsEx.NamingRule))
            {
                string resolvedName = placeholderResolver.GetReplacedString(createParams.TemplateData.ProjectTBsEx.NamingRule.Trim());
                TBGlobalInfo matchingTB = null;
                List<TBGlobalInfo> matchingTBs = localTBs.Where(tb => tb.Name.Equals(resolvedName, StringComparison.InvariantCultureIgnoreCase)).ToList();
                if (matchingTBs.Count == 1)
                {
                    matchingTB = matchingTBs[0];
                }
                else if (matchingTBs.Count > 1)
                {
                    // When several termbases share the name, the first by Url ordering is used.
                    matchingTB = matchingTBs.OrderBy(tb => tb.Url).First();
                }
                if (matchingTB != null)
                {
                    addToProjectTBs(matchingTB, createParams.TemplateData.ProjectTBsEx.ExcludeAutomaticallyAddedTBsFromQA);
                }
                else
                {
                    int sameNameTbCount = 1;
                    string path = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath, resolvedName);
                    while (Directory.Exists(path))
                    {
                        path = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath, String.Format("{0}_{1}", resolvedName, ++sameNameTbCount));
                    }
                    if (sameNameTbCount > 1)
                    {
                        resolvedName = String.Format("{0}_{1}", resolvedName, sameNameTbCount);
                    }
                    ResourceDirectoryNameLimit.AssertFitsUnderRoot(resolvedName, RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath, HeavyResourceTypes.TermBase,
                        "CreateProjectFromTemplateJob.TooLongTBNamingRuleResult");
                    TBGlobalInfo tbGlobalInfo = new TBGlobalInfo(ResourceType.Local, resolvedName, path, string.Empty, projectDocument.ProjectInfo.CoreInfo.Domain,
                        projectDocument.ProjectInfo.CoreInfo.Subject, string.Empty, SystemInformation.UserName, projectDocument.ProjectInfo.CoreInfo.ClientID,
                        projectDocument.ProjectInfo.CoreInfo.ProjectID, false, false, true, false);
                    // A new termbase gets the project's source and target languages without
                    // duplicates, sorted by their display names.
                    tbGlobalInfo.Languages.AddRange(projectDocument.TargetLangCodes.Union(new List<string> { projectDocument.SourceLangCode }).OrderBy(l => RentaZoResourceManager.Instance.GetLanguageString(l)).ToArray());
                    TBGlobalInfo newTB = TBFunctions.CreateLocal(tbGlobalInfo);
                    // Recorded for rollback, then added directly with AddTBToProjectParams,
                    // bypassing addToProjectTBs because it already contains all project languages.
                    createdTBGuids.Add(newTB.Guid);
                    AddTBToProjectParams addTBParams = new AddTBToProjectParams(newTB, true, createParams.TemplateData.ProjectTBsEx.ExcludeAutomaticallyAddedTBsFromQA);
                    ProjectTBManager.Instance.AddToProject(addTBParams);
                }
                JobInfo.CurrentProgress++;
                if (JobInfo.IsCancelled)
                {
                    return;
                }
            }

            if (createParams.TemplateData.ProjectTBsEx.Resources.Count > 0)
            {
                // Ascending Rank sets the order in which listed termbases are added.
                foreach (TemplateTBResourceInfo tbResourceInfo in createParams.TemplateData.ProjectTBsEx.Resources.OrderBy(r => r.Rank))
                {
                    TBGlobalInfo newTBInfo = null;
                    if (string.IsNullOrEmpty(createParams.TemplateResource.Url) && string.IsNullOrEmpty(tbResourceInfo.Url))
                    {
                        // Local lookup only when neither the template nor the item has a URL;
                        // otherwise the item URL takes precedence, and a server error is logged
                        // and ends up as a warning.
                        newTBInfo = localTBs.SingleOrDefault(c => c.Guid.Equals(tbResourceInfo.ResourceId));
                    }
                    else
                    {
                        try
                        {
                            string tbUrl = string.IsNullOrEmpty(tbResourceInfo.Url) ? createParams.TemplateResource.Url : tbResourceInfo.Url;
                            newTBInfo = TBFunctions.GetInfo(tbUrl, tbResourceInfo.ResourceId);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteError(String.Format("There was an error during adding the term base ({0}: {1} - {2}) to the project from template", tbResourceInfo.Url, tbResourceInfo.ResourceName, tbResourceInfo.ResourceId), ex);
                        }
                    }

                    if (newTBInfo != null)
                    {
                        // Already in the project: continue skips this resource's progress
                        // increment and cancellation check.
                        if (projectDocument.TBProjectInfos.Contains(newTBInfo.Guid))
                        {
                            continue;
                        }
                        addToProjectTBs(newTBInfo, tbResourceInfo.ExcludeFromQA);
                    }
                    else
                    {
                        JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.FailedToAddTermbase"), tbResourceInfo.ResourceName));
                    }

                    JobInfo.CurrentProgress++;
                    if (JobInfo.IsCancelled)
                    {
                        return;
                    }
                }
            }

            if (createParams.TemplateData.ProjectTBsEx.MetaMatchType != TemplateResourceMetaMatchType.None)
            {
                IEnumerable<TBGlobalInfo> metaMatchingTBs = localTBs.Where(tb => hasMetaMatch(createParams.TemplateData.ProjectTBsEx.MetaMatchType, tb.ProjectID, tb.ClientID, tb.DefaultDomain, tb.DefaultSubject)).ToList();
                foreach (TBGlobalInfo metaMatchingTB in metaMatchingTBs)
                {
                    if (!projectDocument.TBProjectInfos.Contains(metaMatchingTB.Guid))
                    {
                        // Offline termbases found by meta matching only produce a warning and are
                        // never added.
                        if (metaMatchingTB.TBType == TBType.Offline)
                        {
                            JobInfo.LogWarningLocalized(ExceptionMessageSources.Gui, "CreateProjectFromTemplateJob.OfflineCopyTMWarning", metaMatchingTB.Name);
                            continue;
                        }
                        addToProjectTBs(metaMatchingTB, createParams.TemplateData.ProjectTBsEx.ExcludeAutomaticallyAddedTBsFromQA);
                    }
                }

                JobInfo.CurrentProgress++;
                if (JobInfo.IsCancelled)
                {
                    return;
                }
            }

            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);
        }

        /// <summary>
        /// Adds an existing termbase under the template's language policy. With
        /// AddMissingLanguages, project languages the termbase lacks are added and saved with
        /// UpdateProperties; a permission error, or a QTerm termbase that would need new languages,
        /// logs a warning and the termbase is not added. Without it, the termbase is added only for
        /// the target languages TBLanguagesHelper matches. A warning is logged when the source, or
        /// every target, matches only inexactly, and the termbase is skipped when it cannot be
        /// added at all.
        /// </summary>
        private void addToProjectTBs(TBGlobalInfo globalInfo, bool excludeFromQA)
        {
            if (createParams.TemplateData.ProjectTBsEx.AddMissingLanguages)
            {
                bool canTBBeAdded = true;
                if (TBLanguagesHelper.AddMissingLanguages(globalInfo, projectDocument.SourceLangCode, projectDocument.TargetLangCodes))
                {
                    if (!globalInfo.IsQTerm)
                    {
                        try
                        {
                            TBFunctions.UpdateProperties(globalInfo);
                        }
                        catch (SecurityAccessDeniedException)
                        {
                            JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.AddLanguageToTermbasePermissionProblem"), globalInfo.Name));
                            canTBBeAdded = false;
                        }
                    }
                    else
                    {
                        JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.MissingLangFromQTermTermbase"), globalInfo.Name));
                        canTBBeAdded = false;
                    }
                }

                if (canTBBeAdded)
                {
                    AddTBToProjectParams addTBParams = new AddTBToProjectParams(globalInfo, true, getFilterGuid(globalInfo), excludeFromQA);
                    ProjectTBManager.Instance.AddToProject(addTBParams);
                }
            }
            else
            {
                TBLanguagesHelper.MatchTBLangsWithProjectLangsResult matchResult = TBLanguagesHelper.MatchTBLangsWithProjectLangs(projectDocument.SourceLangCode, projectDocument.TargetLangCodes, globalInfo.LanguagesAsArray);
                if (matchResult.CanTBAddedToProject)
                {
                    if (!matchResult.SourceLangExactMatch || !matchResult.ExactMatchedTargetLangs.Any())
                    {
                        JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.MissingExactLangFromTermbase"), globalInfo.Name));
                    }
                    AddTBToProjectParams addTBParams = new AddTBToProjectParams(globalInfo, false, getFilterGuid(globalInfo), excludeFromQA);
                    // An explicit list restricts the termbase to the matched target languages,
                    // each with the same filter GUID and QA exclusion.
                    addTBParams.ProjectTBs = new List<ProjectTB>();
                    foreach (string matchedLang in matchResult.MatchedTargetLangs)
                    {
                        addTBParams.ProjectTBs.Add(new ProjectTB(matchedLang, false, addTBParams.FilterGuid, excludeFromQA));
                    }
                    ProjectTBManager.Instance.AddToProject(addTBParams);
                }
                else
                {
                    JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.MissingLangFromTermbase"), globalInfo.Name));
                }
            }
        }

        /// <summary>
        /// A QTerm termbase gets the server's default filter, which costs one remote call per
        /// termbase; every other termbase uses Guid.Empty.
        /// </summary>
        private Guid getFilterGuid(TBGlobalInfo globalInfo)
        {
            if (globalInfo.IsQTerm)
            {
                IServerTermbaseManager tbManager = RemotingObjectFactory.GetServerTermbaseManager(globalInfo.Url, Common.Remoting.RemotingGuiBehavior.Default);
                return tbManager.GetDefaultTBFilterGuid(globalInfo.Guid);
            }
            return Guid.Empty;
        }

        private void removeCreatedTBs()
        {
            foreach (Guid tbGuid in createdTBGuids)
            {
                try
                {
                    TBFunctions.UnregisterAndDeleteLocal(tbGuid, true);
                }
                catch (Exception ex)
                {
                    Log.WriteError(String.Format("There was an error during deleting the created term base (guid: {0}).", tbGuid), ex);
                }
            }
        }

        /// <summary>
        /// Sets up TMs in three phases. First, per target language, the working and master TMs from
        /// the naming rules. Second, the listed additional TMs. Third, meta-matching local TMs
        /// whose direction fits each target, either directly or reversed when the template includes
        /// reverse TMs and the TM allows reverse lookup.
        /// </summary>
        private void AddOrCreateTranslationMemories()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.SettingUpTranslationMemories"));
            JobInfo.LogInfo(CommonProgressTexts.Processing);
            // Both lists start empty because short-circuit evaluation may skip one or both checks,
            // and the error message takes the union of both lists.
            List<string> invalidCharsWorking = new List<string>();
            List<string> invalidCharsMaster = new List<string>();
            if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectTMs.WorkingTMNamingRule) &&
                placeholderResolver.TryGetPlaceholdersWithInvalidPathChars(createParams.TemplateData.ProjectTMs.WorkingTMNamingRule,
                    out invalidCharsWorking) ||
                !string.IsNullOrEmpty(createParams.TemplateData.ProjectTMs.MasterTMNamingRule) &&
                placeholderResolver.TryGetPlaceholdersWithInvalidPathChars(createParams.TemplateData.ProjectTMs.MasterTMNamingRule,
                    out invalidCharsMaster))
            {
                throw new UserException(ExceptionMessageSources.Gui, "CreateProjectFromTemplateJob.InvalidPathCharInTMNamingRule",
                    string.Join(", ", invalidCharsWorking.Union(invalidCharsMaster)));
            }

            JobInfo.CurrentProgress = 0;
            // Per target, one unit for each non-empty naming rule and one for the meta pass, plus
            // one unit per additional TM. Example: three targets, both rules, two additional TMs
            // and meta-match on give 3*2 + 2 + 3 = 11.
            JobInfo.MaxProgress = projectDocument.TargetLangCodes.Count *
                ((!string.IsNullOrEmpty(createParams.TemplateData.ProjectTMs.WorkingTMNamingRule) ? 1 : 0) + (!string.IsNullOrEmpty(createParams.TemplateData.ProjectTMs.MasterTMNamingRule) ? 1 : 0)) +
                createParams.TemplateData.ProjectTMs.AdditionalTMs.Count + ((int)createParams.TemplateData.ProjectTMs.MetaMatchType == 0 ? 0 : projectDocument.TargetLangCodes.Count);

            foreach (string targetLang in projectDocument.TargetLangCodes)
            {
                // The TM placeholders are set per target, so each language resolves its own TM
                // names.
                placeholderResolver[ProjectTemplatePlaceholderType.TMTrgLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(targetLang);
                placeholderResolver[ProjectTemplatePlaceholderType.TMTrgLangIso3] = targetLang;
                if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectTMs.WorkingTMNamingRule) || !string.IsNullOrEmpty(createParams.TemplateData.ProjectTMs.MasterTMNamingRule))
                {
                    TMGlobalInfo workingTMInfo = null;
                    TMGlobalInfo masterTMInfo = null;
                    TemplateTranslationMemoryResources templateTMResources = createParams.TemplateData.ProjectTMs;

                    if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectTMs.WorkingTMNamingRule))
                    {
                        workingTMInfo = CreateTMIfNeeded(templateTMResources.WorkingTMNamingRule, targetLang, templateTMResources.WorkingTMContextType,
                            templateTMResources.WorkingTMAllowMultipleTranslations, templateTMResources.WorkingTMIsNGTM);

                        JobInfo.CurrentProgress++;
                    }

                    if (!string.IsNullOrEmpty(createParams.TemplateData.ProjectTMs.MasterTMNamingRule))
                    {
                        masterTMInfo = CreateTMIfNeeded(templateTMResources.MasterTMNamingRule, targetLang, templateTMResources.MasterTMContextType,
                            templateTMResources.MasterTMAllowMultipleTranslations, templateTMResources.MasterTMIsNGTM);

                        JobInfo.CurrentProgress++;
                    }

                    if (workingTMInfo != null && masterTMInfo != null)
                    {
                        ProjectTMManager.Instance.AddToProject(workingTMInfo, targetLang);
                        // Both roles resolved to the same TM, so it is added once and flagged both
                        // primary and master.
                        if (workingTMInfo.Guid == masterTMInfo.Guid)
                        {
                            ProjectTMManager.Instance.SetPrimary(workingTMInfo, targetLang);
                            ProjectTMManager.Instance.SetMaster(workingTMInfo, targetLang);
                        }
                        else
                        {
                            ProjectTMManager.Instance.SetPrimary(workingTMInfo, targetLang);
                            ProjectTMManager.Instance.AddToProject(masterTMInfo, targetLang);
                            ProjectTMManager.Instance.SetMaster(masterTMInfo, targetLang);
                        }
                    }
                    else if (workingTMInfo != null)
                    {
                        ProjectTMManager.Instance.AddToProject(workingTMInfo, targetLang);
                        ProjectTMManager.Instance.SetPrimary(workingTMInfo, targetLang);
                    }
                    else if (masterTMInfo != null)
                    {
                        ProjectTMManager.Instance.AddToProject(masterTMInfo, targetLang);
                        ProjectTMManager.Instance.SetMaster(masterTMInfo, targetLang);
                    }
                }

                // Cancellation is checked once per target language, after that language's TMs are
                // assigned.
                if (JobInfo.IsCancelled)
                {
                    return;
                }
            }

            // Only TMs not restricted to a project are considered for the additional and
            // meta-matched TMs.
            IEnumerable<TMGlobalInfo> localTMs = TMFunctions.Registry.GetAllInfos().Where(tm => tm.RestrictedProjectId.Equals(Guid.Empty));
            AddAlreadyExistingTranslationMemories(localTMs);

            if (JobInfo.IsCancelled)
            {
                return;
            }

            if (createParams.TemplateData.ProjectTMs.MetaMatchType != TemplateResourceMetaMatchType.None)
            {
                IEnumerable<TMGlobalInfo> metaMatchingTMs = localTMs.Where(tm =>
                {
                    // TMs without a language pair are left out. Otherwise the TM's source must
                    // match the project source, or its target must match when reverse TMs are
                    // included and the TM allows reverse lookup.
                    if (tm.LanguagePair != null && (MainLanguagesAreTheSame(projectDocument.SourceLangCode, tm.LanguagePair.Source.LangCode) ||
                        (createParams.TemplateData.ProjectTMs.IncludeReverseTMs && tm.AllowReverseLookup && MainLanguagesAreTheSame(projectDocument.SourceLangCode, tm.LanguagePair.Target.LangCode))))
                    {
                        return hasMetaMatch(createParams.TemplateData.ProjectTMs.MetaMatchType, tm.ProjectID, tm.ClientID, tm.DefaultDomain, tm.DefaultSubject);
                    }
                    return false;
                });
                foreach (string targetLang in projectDocument.TargetLangCodes)
                {
                    // Example: a project from en to de with reverse TMs included; a de-en TM that
                    // allows reverse lookup is added for the de target. The filter above is
                    // deferred and runs again for each target.
                    foreach (TMGlobalInfo metaMatchingTM in metaMatchingTMs.Where(tm => (MainLanguagesAreTheSame(projectDocument.SourceLangCode, tm.LanguagePair.Source.LangCode) && MainLanguagesAreTheSame(targetLang, tm.LanguagePair.Target.LangCode)) ||
                        (createParams.TemplateData.ProjectTMs.IncludeReverseTMs && tm.AllowReverseLookup && MainLanguagesAreTheSame(projectDocument.SourceLangCode, tm.LanguagePair.Target.LangCode) &&
                            MainLanguagesAreTheSame(targetLang, tm.LanguagePair.Source.LangCode))))
                    {
                        // The same TM is not added twice for the same target language.
                        if (projectDocument.TMProjectInfos[metaMatchingTM.Guid, targetLang] == null)
                        {
                            ProjectTMManager.Instance.AddToProject(metaMatchingTM, targetLang);
                        }
                    }

                    JobInfo.CurrentProgress++;
                    if (JobInfo.IsCancelled)
                    {
                        return;
                    }
                }
            }

            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);
        }

        /// <summary>
        /// Adds each listed TM for its AssignmentLanguage. Without any URL, the TM is looked up by
        /// GUID in the local pool; otherwise it is fetched from the item's URL or the template's,
        /// then marked Remote and given that URL. Fetch errors are logged and end up as a warning.
        /// Irrelevant TMs, and TMs already assigned to that language, count their progress unit and
        /// are skipped without a cancellation check.
        /// </summary>
        private void AddAlreadyExistingTranslationMemories(IEnumerable<TMGlobalInfo> localTMs)
        {
            foreach (TemplateTMResourceInfo templateTMResourceInfo in createParams.TemplateData.ProjectTMs.AdditionalTMs)
            {
                TMGlobalInfo newTMInfo = null;
                if (string.IsNullOrEmpty(createParams.TemplateResource.Url) && string.IsNullOrEmpty(templateTMResourceInfo.Url))
                {
                    newTMInfo = localTMs.SingleOrDefault(tm => tm.Guid.Equals(templateTMResourceInfo.ResourceId));
                }
                else
                {
                    try
                    {
                        string tmUrl = string.IsNullOrEmpty(templateTMResourceInfo.Url) ? createParams.TemplateResource.Url : templateTMResourceInfo.Url;
                        newTMInfo = TMFunctions.GetInfo(tmUrl, templateTMResourceInfo.ResourceId);
                        newTMInfo.TMType = TMType.Remote;
                        newTMInfo.Url = tmUrl;
                    }
                    catch (Exception ex)
                    {
                        Log.WriteError(String.Format("There was an error during adding the translation memory ({0}: {1} - {2}) to the project from template",
                            templateTMResourceInfo.Url, templateTMResourceInfo.ResourceName, templateTMResourceInfo.ResourceId), ex);
                    }
                }

                if (newTMInfo != null)
                {
                    if (!IsRelevantTM(templateTMResourceInfo, newTMInfo))
                    {
                        JobInfo.CurrentProgress++;
                        continue;
                    }

                    if (projectDocument.TMProjectInfos[newTMInfo.Guid, templateTMResourceInfo.AssignmentLanguage] != null)
                    {
                        JobInfo.CurrentProgress++;
                        continue;
                    }

                    ProjectTMManager.Instance.AddToProject(newTMInfo, templateTMResourceInfo.AssignmentLanguage);
                }
                else
                {
                    JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.FailedToAddTranslationMemory"), templateTMResourceInfo.ResourceName));
                }

                JobInfo.CurrentProgress++;
                if (JobInfo.IsCancelled)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A TM is relevant when its source main language matches the project source, or its target
        /// does and it allows reverse lookup, and when its assignment language is one of the
        /// project's targets.
        /// </summary>
        private bool IsRelevantTM(TemplateTMResourceInfo templateTMResourceInfo, TMGlobalInfo tmGlobalInfo)
        {
            return (MainLanguagesAreTheSame(projectDocument.SourceLangCode, tmGlobalInfo.LangCodePair.SourceLangCode)
                || (tmGlobalInfo.AllowReverseLookup && MainLanguagesAreTheSame(projectDocument.SourceLangCode, tmGlobalInfo.LangCodePair.TargetLangCode)))
                && projectDocument.TargetLangCodes.Contains(templateTMResourceInfo.AssignmentLanguage);
        }

        /// <summary>
        /// Finds or creates the TM that a naming rule names for one target. A local TM with the
        /// resolved name (ignoring case) is preferred, then any unrestricted TM with that name. If
        /// its languages do not fit, numbered names are tried exactly as in createMuseIfNeeded. A
        /// new TM is local, has the project source and this target as its pair, carries the project
        /// metadata and the default meta scheme, and is recorded for rollback.
        /// </summary>
        private TMGlobalInfo CreateTMIfNeeded(string tmNamingRule, string targetLangCode, TMContextType contextType, bool allowMultipleTranslations, bool ngtm)
        {
            IEnumerable<TMGlobalInfo> localTMs = TMFunctions.Registry.GetAllInfos().Where(tm => tm.RestrictedProjectId.Equals(Guid.Empty));
            string resolvedName = placeholderResolver.GetReplacedString(tmNamingRule.Trim());
            // SingleOrDefault throws if two local TMs share the resolved name ignoring case.
            TMGlobalInfo existingLocalTM = localTMs.SingleOrDefault(tm => tm.IsLocal() && tm.Name.Equals(resolvedName, StringComparison.InvariantCultureIgnoreCase));
            if (existingLocalTM == null)
            {
                existingLocalTM = localTMs.FirstOrDefault(tm => tm.Name.Equals(resolvedName, StringComparison.InvariantCultureIgnoreCase));
            }
            if (existingLocalTM != null)
            {
                if (!MainLanguagesAreTheSame(projectDocument.SourceLangCode, existingLocalTM.LanguagePair.Source.LangCode) || !MainLanguagesAreTheSame(targetLangCode, existingLocalTM.LanguagePair.Target.LangCode))
                {
                    int i = 1;
                    while (localTMs.Any(tm => tm.Name.Equals(String.Format("{0}{1}", resolvedName, i)) && (!MainLanguagesAreTheSame(projectDocument.SourceLangCode, tm.LanguagePair.Source.LangCode) || !MainLanguagesAreTheSame(targetLangCode, tm.LanguagePair.Target.LangCode))))
                    {
                        ++i;
                    }
                    TMGlobalInfo existingTM = localTMs.FirstOrDefault(tm => tm.Name.Equals(String.Format("{0}{1}", resolvedName, i)) && MainLanguagesAreTheSame(projectDocument.SourceLangCode, tm.LanguagePair.Source.LangCode) && MainLanguagesAreTheSame(targetLangCode, tm.LanguagePair.Target.LangCode));
                    existingLocalTM = existingTM;
                    resolvedName = String.Format("{0}{1}", resolvedName, i);
                }
            }
            if (existingLocalTM != null)
            {
                return existingLocalTM;
            }
            // Each taken folder under the TM root adds _2, _3 and so on to both the path and the
            // name, as for corpora and muses.
            int sameNameTmCount = 1;
            string path = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TMPath, resolvedName);
            while (Directory.Exists(path))
            {
                path = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TMPath, String.Format("{0}_{1}", resolvedName, ++sameNameTmCount));
            }
            if (sameNameTmCount > 1)
            {
                resolvedName = String.Format("{0}_{1}", resolvedName, sameNameTmCount);
            }
            ResourceDirectoryNameLimit.AssertFitsUnderRoot(resolvedName, RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TMPath, HeavyResourceTypes.TranslationMemory,
                "CreateProjectFromTemplateJob.TooLongTMNamingRuleResult");
            // The ngtm flag selects the engine, and the engine also feeds
            // TMOperationsHelper.IsOnlyTargetLanguage for one of the flags below.
            TMEngineType tmEngineType = ngtm ? TMEngineType.NGTMEngine : TMEngineType.OldTMEngine;
            // The context type maps to two flags: SimpleContext or DoubleContext turns on the
            // first, and only DoubleContext turns on the second. Creation and modification times
            // are set in UTC.
            TMGlobalInfo tmGlobalInfo = new TMGlobalInfo(TMType.Local, resolvedName, path, string.Empty, new LanguagePair(projectDocument.SourceLangCode, targetLangCode),
                projectDocument.ProjectInfo.CoreInfo.Domain, projectDocument.ProjectInfo.CoreInfo.Subject, string.Empty, SystemInformation.UserName, projectDocument.ProjectInfo.CoreInfo.ClientID,
                projectDocument.ProjectInfo.CoreInfo.ProjectID, allowMultipleTranslations, contextType == TMContextType.SimpleContext || contextType == TMContextType.DoubleContext,
                contextType == TMContextType.DoubleContext, !TMOperationsHelper.IsOnlyTargetLanguage(tmEngineType, targetLangCode), false, true, false, DateTime.UtcNow, DateTime.UtcNow,
                tmEngineType, DBSchemaState.Unknown);
            TMFunctions.CreateLocal(tmGlobalInfo);
            // The default meta scheme is applied right after creation, before the TM is recorded
            // for rollback and returned.
            TMFunctions.SetMetaScheme(tmGlobalInfo, DefaultTMSchemeHelper.GetDefaultTMScheme());
            createdTMGuids.Add(tmGlobalInfo.Guid);
            return tmGlobalInfo;
        }

        private void removeCreatedTMs()
        {
            foreach (Guid tmGuid in createdTMGuids)
            {
                try
                {
                    TMFunctions.UnregisterAndDeleteLocal(tmGuid, true, true);
                }
                catch (Exception ex)
                {
                    Log.WriteError(String.Format("There was an error during deleting the created translation memory (guid: {0}).", tmGuid), ex);
                }
            }
        }

        /// <summary>
        /// Copies each template user, with their language and role pairs, into the project's users;
        /// it adds no progress units and makes no cancellation checks.
        /// </summary>
        private void setUserAssignments()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectFromTemplateJob.Steps.SettingUpUserAssignments"));
            JobInfo.LogInfo(CommonProgressTexts.Processing);
            foreach (TemplateUserInfo userInfo in createParams.TemplateData.Users.ProjectUsers)
            {
                LocalProjectUserInfo lpUser = new LocalProjectUserInfo(userInfo.UserName);
                lpUser.LanguagesAndRoles.AddRange(userInfo.LanguagesAndRoles.Select(l => new LocalProjectUserLanguageAndRole(l.LanguageCode, l.RoleId)));
                projectDocument.ProjectInfo.ProjectUsers.Add(lpUser);
            }
            JobInfo.LogInfo(CommonProgressTexts.Done);
        }
    }
}
