/*
 * Builds handoff packages from a local project, one zip file per user, for one role and a chosen
 * set of users and languages. Evaluate compares the project's current document assignments with
 * the stored handoff state. From that it fills per-user lists of documents to assign and to
 * remove, the languages involved, the languages never before handed to that user in that role, and
 * an incremental flag. FinalizeWithConfig then fixes the general configuration and builds the
 * package summary and a pending history entry. DoJob writes each package: the documents as
 * bilingual XLIFF, then a package info XML, then for first handoffs or new languages the
 * resources, TMs, TBs and RDs. It deletes the written files if a step fails or the job is
 * cancelled, and commits the history entry and document states to the project only after every
 * package is complete.
 */
using Bridarix.Utils;
using Bridarix.Utils.Net;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.Telemetry;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.GUI.Transport;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.Termbase;
using RentaZo.Termbase.CellBased.Export;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.Export;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Export;
using RentaZo.TranslationMemory.GUI.Export;
using static RentaZo.Translation.XliffExportPolicy;
using Language = RentaZo.Languages.Language;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// Callers construct the job, call Evaluate, may query HasReassignedDocuments and
    /// HasNoConflicts, call FinalizeWithConfig, and then run the job; DoJob and FinalizeWithConfig
    /// rely on state that only the earlier calls set, and the public checks throw
    /// InvalidOperationException when Evaluate has not run.
    /// </summary>
    public class HandoffCreateJob : JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextProgressForm>
    {
        /// <summary>
        /// Resolved from the service container when the job object is created; it can be null,
        /// which is why the telemetry event in createPackage is sent through the null-conditional
        /// operator.
        /// </summary>
        private readonly IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        /// <summary>
        /// Per-user plan. Evaluate fills the document lists, the language lists and the incremental
        /// flag. createPackage adds the resource, TM, TB, RD and QTerm filter selections for the
        /// same user. The package writers then read only from these lists.
        /// </summary>
        protected class HandoffActionsForUser
        {
            /// <summary>
            /// Set by Evaluate to true when any history entry for the configured role lists a
            /// document whose assignee was this user; createPackage copies it to UpdatePackage and
            /// uses it to skip project-wide resources.
            /// </summary>
            public bool IncrementalHandoff;
            /// <summary>
            /// Removal entries are HandoffDocumentInfo objects taken from the project's handoff
            /// state, while assignment entries are new HandoffDocumentInfoBase objects built from
            /// the project record; FinalizeWithConfig and createPackage treat both through the base
            /// type.
            /// </summary>
            public List<HandoffDocumentInfoBase> DocumentsRemove = new List<HandoffDocumentInfoBase>();
            public List<HandoffDocumentInfoBase> DocumentsAssigned = new List<HandoffDocumentInfoBase>();
            /// <summary>
            /// Each resource list holds only references that passed shouldExportResource. The
            /// VeldeVik, QA, TMSettings and CorpusSettings lists are kept free of duplicate Guids
            /// by a Find check before adding, and exportLightResources writes every list under its
            /// own type folder.
            /// </summary>
            public List<ResourceRef> VeldeVikResources = new List<ResourceRef>();
            public List<ResourceRef> QAResources = new List<ResourceRef>();
            public List<ResourceRef> TMSettingsResources = new List<ResourceRef>();
            public List<ResourceRef> CorpusSettingsResources = new List<ResourceRef>();
            public List<ResourceRef> SegRuleResources = new List<ResourceRef>();
            public List<ResourceRef> NonTransResources = new List<ResourceRef>();
            public List<ResourceRef> LQAResources = new List<ResourceRef>();
            public List<ResourceRef> FontSubstitutionResources = new List<ResourceRef>();
            /// <summary>
            /// Selections for the heavy exports: exportTMs, exportTBs and exportRDs each iterate
            /// one of these lists and divide their progress budget by its count.
            /// </summary>
            public List<TMGlobalInfo> TMs = new List<TMGlobalInfo>();
            public List<TBGlobalInfo> TBs = new List<TBGlobalInfo>();
            public List<CorpusInfo> RDs = new List<CorpusInfo>();
            /// <summary>
            /// Languages is the distinct set of target language codes of the user's assigned and
            /// removed documents; NewLanguages is that set minus every language the user already
            /// received in this role according to the history.
            /// </summary>
            public List<string> Languages = new List<string>();
            public List<string> NewLanguages = new List<string>();
            /// <summary>
            /// Maps a QTerm TB's global Guid to the project's filter Guid for it; a later TB with
            /// the same Guid overwrites the earlier value, and the whole map is copied into the
            /// package info.
            /// </summary>
            public Bridarix.Utils.SerializableDictionary<Guid, Guid> QTermFilters = new Bridarix.Utils.SerializableDictionary<Guid, Guid>();
        }

        /// <summary>
        /// The project every evaluation and export reads from; config is set by Evaluate and
        /// generalConfig by FinalizeWithConfig, and most methods below assume both are set.
        /// </summary>
        private readonly ProjectDocument projectDocument;
        protected HandoffPackageConfiguration config;
        protected HandoffConfiguration generalConfig;
        /// <summary>
        /// Taken once when the job is constructed, so the history entry and every package path of
        /// the run share the same timestamp, formatted to the minute in GetHandoffPackagePath.
        /// </summary>
        protected DateTime packageCreationDateTime;
        /// <summary>
        /// Keyed by the user names in config.Users; the indexer throws KeyNotFoundException for any
        /// other name, so every user name looked up here must come from that array.
        /// </summary>
        protected Dictionary<string, HandoffActionsForUser> actionsPerUser;
        /// <summary>
        /// Built in FinalizeWithConfig with version CurrentHandoffVersion + 1 and handed to the
        /// project in DoJob only after all packages are written without cancellation.
        /// </summary>
        protected HandoffHistoryEntry handoffHistoryEntry;
        protected HandoffPackageSummary summary;

        /// <summary>
        /// Progress budget per user package: documents share 200 units, and each call that exports
        /// one resource type shares 20 units. With 3 assigned documents each adds 200 / 3 = 66 by
        /// integer division, so the document phase reaches 198.
        /// </summary>
        protected const int allProgressForDocs = 200;
        protected const int allProgressForLightRes = 20;

        /// <summary>
        /// Budgets for the TM, TB and RD phases; createPackage adds them to MaxProgress only when
        /// local TMs/TBs or local corpora are included.
        /// </summary>
        protected const int allProgressForTM = 500;
        protected const int allProgressForTB = 500;
        protected const int allProgressForRD = 500;
        /// <summary>
        /// localProgressForCurrentTMTBRD is the share of the current phase budget for one TM, TB or
        /// RD, and baselineProgressInTMTBRDExp is this job's progress when that item's sub-job
        /// starts; tmTBRDExportProgressChangeCallback combines the two with the sub-job's own
        /// progress.
        /// </summary>
        protected int localProgressForCurrentTMTBRD;
        protected int baselineProgressInTMTBRDExp;

        /// <summary>
        /// Every package file this run has opened; it is added right after the FileStream opens, so
        /// cleanupOnExOrCancelled deletes a half-written package but never a file that existed
        /// before.
        /// </summary>
        protected List<string> packagePathsCreatedSofar = new List<string>();
        /// <summary>
        /// Project records of documents newly assigned or moved in Evaluate, across all selected
        /// users; DoJob marks them InProgress, and createPackage builds the source-editing and
        /// segment-locking lists from the whole list for each package.
        /// </summary>
        protected List<ProjectTranslationDocumentInfo> documentsHandedOff = new List<ProjectTranslationDocumentInfo>();
        /// <summary>
        /// Id of the embedded export job that is running, so Cancel can cancel it; Guid.Empty means
        /// no such job is tracked.
        /// </summary>
        protected Guid tmtbrdExpJobId = Guid.Empty;

        /// <summary>
        /// Refuses a null project and a project that is a local copy; the timestamp and job
        /// description are fixed here.
        /// </summary>
        public HandoffCreateJob(ProjectDocument projectDoc)
        {
            if(projectDoc == null)
                throw new ArgumentNullException();
            if(projectDoc.IsLocalCopyProject)
                throw new NotSupportedException("Cannot create handoff from checked out copy of a server project.");
            this.projectDocument = projectDoc;
            this.packageCreationDateTime = DateTime.Now;
            // Global progress advances in whole steps, one per selected user, in DoJob.
            JobInfo.HasNonGradualGlobalProgress = true;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Handoff.HandoffCreateJob.Description");
        }

        /// <summary>
        /// The project's handoff data as a provider gives it (the older job's; set only by the constructor below): for
        /// jobs that hand off a project that is no ProjectDocument, such as 237's HandoffHubHandoffCreateJob on a server
        /// project (HandoffHubServerProjectDocument). Null for a job made on a ProjectDocument.
        /// </summary>
        protected readonly ICreateHandoffDocumentProvider documentProvider;

        /// <summary>
        /// (The older job's constructor; written from its caller, 237's HandoffHubHandoffCreateJob, which passes no
        /// ProjectDocument and its server project's provider.) A job on the project that the provider gives; the
        /// ProjectDocument, where there is one, is the first argument (null on the server). Unlike the constructor above,
        /// it takes no ProjectDocument to check; the timestamp, progress and description are set as there.
        /// </summary>
        protected HandoffCreateJob(ProjectDocument projectDoc, ICreateHandoffDocumentProvider documentProvider)
        {
            if(documentProvider == null)
                throw new ArgumentNullException(nameof(documentProvider));
            this.projectDocument = projectDoc;
            this.documentProvider = documentProvider;
            this.packageCreationDateTime = DateTime.Now;
            JobInfo.HasNonGradualGlobalProgress = true;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Handoff.HandoffCreateJob.Description");
        }

        /// <summary>
        /// Validates the package configuration and rebuilds the per-user plan from scratch. Calling
        /// it again replaces actionsPerUser and clears documentsHandedOff, so results never mix
        /// between evaluations. Empty language or user arrays throw ArgumentException.
        /// </summary>
        public void Evaluate(HandoffPackageConfiguration config)
        {
            if(config == null)
                throw new ArgumentNullException();
            if(config.Languages == null || config.Languages.Length == 0)
                throw new ArgumentException("The handoff configuration has no selected languages.");
            if(config.Users == null || config.Users.Length == 0)
                throw new ArgumentException("The handoff configuration has no selected users.");

            this.config = config;
            actionsPerUser = new Dictionary<string, HandoffActionsForUser>();
            documentsHandedOff.Clear();
            // Dictionary.Add throws ArgumentException if config.Users holds the same name twice.
            foreach(string user in config.Users)
                actionsPerUser.Add(user, new HandoffActionsForUser());

            //gather docs to assign
            evaluateProjectDocs(projectDocument.TranslationInfos, config);
            evaluateProjectDocs(projectDocument.ViewInfos, config);

            // Second pass, over documents already in the handoff. For each one assigned in this
            // role to a selected user and in a selected language, it schedules removal when the
            // document no longer exists in the project. evaluateProjectDocs cannot see these cases
            // because it only walks documents that still exist.
            foreach(HandoffDocumentInfo docInfoInHandoff in projectDocument.HandoffInfo.CurrentState)
                if(docInfoInHandoff.GetInfoForRole(config.Role) != null
                   && Array.IndexOf(config.Users, docInfoInHandoff.GetInfoForRole(config.Role).CurrentAssignmentUserName) != -1)
                {
                    // Only this pass filters by config.Languages; the break stops after the first
                    // matching language so a document is added at most once here.
                    foreach(Language lang in config.Languages)
                        if(lang.LangCode == docInfoInHandoff.LanguageShortName)
                        {
                            // Views are looked up by Guid in ViewInfos, while translation
                            // documents use the TranslationInfos indexer, whose null result the
                            // code treats as a deleted document.
                            if(docInfoInHandoff.DocumentIsView)
                            {
                                if(!projectDocument.ViewInfos.Any(view => view.DocumentGuid == docInfoInHandoff.DocumentGuid))
                                    actionsPerUser[docInfoInHandoff.GetInfoForRole(config.Role).CurrentAssignmentUserName].DocumentsRemove.Add(docInfoInHandoff);
                                    //must remove that from handoff
                            }
                            else if(projectDocument.TranslationInfos[docInfoInHandoff.DocumentGuid] == null)
                                //doc has been deleted => remove from handoff
                                actionsPerUser[docInfoInHandoff.GetInfoForRole(config.Role).CurrentAssignmentUserName].DocumentsRemove.Add(docInfoInHandoff);
                            break;
                        }
                }

            
            //calculate which TM/TB/RD resource files have to be refreshed because of new languages
            foreach(string user in config.Users)
            {
                foreach(HandoffDocumentInfoBase docInfo in actionsPerUser[user].DocumentsAssigned)
                    if(!actionsPerUser[user].Languages.Contains(docInfo.LanguageShortName))
                        actionsPerUser[user].Languages.Add(docInfo.LanguageShortName);
                foreach(HandoffDocumentInfoBase docInfo in actionsPerUser[user].DocumentsRemove)
                    if(!actionsPerUser[user].Languages.Contains(docInfo.LanguageShortName))
                        actionsPerUser[user].Languages.Add(docInfo.LanguageShortName);

                //get new languages
                actionsPerUser[user].NewLanguages.AddRange(actionsPerUser[user].Languages);
                foreach(HandoffHistoryEntry hist in projectDocument.HandoffInfo.History)
                    foreach(HandoffHistoryDocumentInfo docInfo in hist.Documents)
                        if(docInfo.CurrentAssignmentUserName == user && hist.Role == config.Role)
                            actionsPerUser[user].NewLanguages.Remove(docInfo.LanguageShortName);

                //evaluate incremental handoff
                actionsPerUser[user].IncrementalHandoff = false;
                foreach(HandoffHistoryEntry hist in projectDocument.HandoffInfo.History)
                {
                    bool documentAffectedByIncrementalHandoff = false;
                    foreach(HandoffHistoryDocumentInfo docInfo in hist.Documents)
                        if(docInfo.CurrentAssignmentUserName == user && hist.Role == config.Role)
                        {
                            actionsPerUser[user].IncrementalHandoff = true;
                            documentAffectedByIncrementalHandoff = true;
                            break;
                        }
                    if(documentAffectedByIncrementalHandoff)
                        break;
                }
            }
        }

        /// <summary>
        /// Classifies each project document into at most one of three cases for config.Role:
        /// unassigned, newly assigned, or moved to another user. A document whose handoff assignee
        /// still matches its current assignee produces no action. Documents are considered when the
        /// configuration applies to them, or when they have no assignee for the role, so that
        /// unassignments are still seen.
        /// </summary>
        private void evaluateProjectDocs(IEnumerable<ProjectTranslationDocumentInfo> docInfos, HandoffPackageConfiguration config)
        {
            foreach(ProjectTranslationDocumentInfo rec in docInfos)
                //check if doc applies to selected config
                if(config.AppliesForDocument(rec) || String.IsNullOrEmpty(rec.GetAssignedUserForRole(config.Role)))
                {
                    HandoffDocumentInfo handoffDocInfo = projectDocument.HandoffInfo.GetDocumentInfoByDocGuid(rec.DocumentGuid);
                    //first, check if doc should be unassigned
                    if(handoffDocInfo != null && handoffDocInfo.GetInfoForRole(config.Role) != null &&
                       String.IsNullOrEmpty(rec.GetAssignedUserForRole(config.Role)) &&
                       Array.IndexOf(config.Users, handoffDocInfo.GetInfoForRole(config.Role).CurrentAssignmentUserName) != -1)
                    {
                        actionsPerUser[handoffDocInfo.GetInfoForRole(config.Role).CurrentAssignmentUserName].DocumentsRemove.Add(handoffDocInfo);
                    }
                    else
                    {
                        //doc was never assigned OR it was assigned only for some other role
                        if(!String.IsNullOrEmpty(rec.GetAssignedUserForRole(config.Role)) &&
                           (handoffDocInfo == null || handoffDocInfo.GetInfoForRole(config.Role) == null))
                        {
                            actionsPerUser[rec.GetAssignedUserForRole(config.Role)].DocumentsAssigned.Add(new HandoffDocumentInfoBase(rec.DocumentGuid, rec.Name,
                                                                                                            rec.IsView, rec.TargetLangCode));
                            documentsHandedOff.Add(rec);
                        }
                            //doc was moved from one assigned stakeholder user to the other
                        else
                        {
                            // Moved case. Example: handed off to user A and now assigned to user
                            // B. B gets an assignment, and A gets a removal only if A is among the
                            // selected users. If A is not selected, A's package is not touched in
                            // this run.
                            if(handoffDocInfo != null && handoffDocInfo.GetInfoForRole(config.Role) != null
                               && !String.IsNullOrEmpty(rec.GetAssignedUserForRole(config.Role))
                               && rec.GetAssignedUserForRole(config.Role) != handoffDocInfo.GetInfoForRole(config.Role).CurrentAssignmentUserName)
                            {
                                actionsPerUser[rec.GetAssignedUserForRole(config.Role)].DocumentsAssigned.Add(new HandoffDocumentInfoBase(rec.DocumentGuid, rec.Name,
                                                                                                            rec.IsView, rec.TargetLangCode));
                                if(Array.IndexOf(config.Users, handoffDocInfo.GetInfoForRole(config.Role).CurrentAssignmentUserName) != -1)
                                    actionsPerUser[handoffDocInfo.GetInfoForRole(config.Role).CurrentAssignmentUserName].
                                        DocumentsRemove.Add(handoffDocInfo);
                                documentsHandedOff.Add(rec);
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Counts any removal, so unassigned and deleted documents make it true as well as moved
        /// ones.
        /// </summary>
        public bool HasReassignedDocuments()
        {
            if(actionsPerUser == null || config == null)
                throw new InvalidOperationException("The project has not been evaluated yet. Must call Evaluate() first.");
            foreach(HandoffActionsForUser actions in actionsPerUser.Values)
                if(actions.DocumentsRemove.Count > 0)
                    return true;
            return false;
        }

        /// <summary>
        /// Requires an up-to-date handoff check stored in the project and reads the conflict list
        /// of the configured role from it. A missing role result, a null list or an empty list all
        /// count as no conflicts, and any role other than the three handled throws
        /// ApplicationException.
        /// </summary>
        public bool HasNoConflicts()
        {
            if(config == null)
                throw new InvalidOperationException("The project has not been evaluated yet. Must call Evaluate() first.");
            if(!projectDocument.HandoffInfo.IsAnyHandoffCheckPerformed
               || projectDocument.HandoffInfo.LastHandoffCheckOutOfDate)
                throw new InvalidOperationException("The state of the handoff cannot be verified because either no checks "
                    + "have been performed or that last check is out of date.");
            switch(config.Role)
            {
                case HandoffRoles.Translator:
                    return projectDocument.HandoffInfo.LastHandoffCheck.Translator == null ||
                        projectDocument.HandoffInfo.LastHandoffCheck.Translator.Conflicts == null ||
                        projectDocument.HandoffInfo.LastHandoffCheck.Translator.Conflicts.Count == 0;

                case HandoffRoles.Reviewer1:
                    return projectDocument.HandoffInfo.LastHandoffCheck.Reviewer1 == null ||
                        projectDocument.HandoffInfo.LastHandoffCheck.Reviewer1.Conflicts == null ||
                        projectDocument.HandoffInfo.LastHandoffCheck.Reviewer1.Conflicts.Count == 0;

                case HandoffRoles.Reviewer2:
                    return projectDocument.HandoffInfo.LastHandoffCheck.Reviewer2 == null ||
                        projectDocument.HandoffInfo.LastHandoffCheck.Reviewer2.Conflicts == null ||
                        projectDocument.HandoffInfo.LastHandoffCheck.Reviewer2.Conflicts.Count == 0;
                    
                default:
                    throw new ApplicationException("unexpected case");
            }
        }

        /// <summary>
        /// Second step after Evaluate. It binds the general configuration, prepares the pending
        /// history entry, and builds the summary of affected documents. If the project already
        /// stores a general configuration for this role, the argument must be that same
        /// configuration as compared with !=, otherwise ApplicationException is thrown.
        /// </summary>
        public void FinalizeWithConfig(HandoffConfiguration generalConfig)
        {
            if(generalConfig == null)
                throw new ArgumentNullException();
            if(projectDocument.HandoffInfo.GetGeneralHandoffConfigForRole(config.Role) != null && projectDocument.HandoffInfo.GetGeneralHandoffConfigForRole(config.Role) != generalConfig)
                throw new ApplicationException("The project already has a defined general handoff configuration for this role, " +
                    "but it does not match the configuration argument of this function. The configuratoin defined by the project mst be used in this case.");

            this.generalConfig = generalConfig;
            // The version is CurrentHandoffVersion + 1, the same value createPackageInfo writes
            // into every package of this run.
            handoffHistoryEntry = new HandoffHistoryEntry(packageCreationDateTime, config.Deadline, config.Role, projectDocument.HandoffInfo.CurrentHandoffVersion + 1);

            //create summary
            summary = new HandoffPackageSummary();
            summary.PackageConfiguration = config;
            summary.GeneralConfiguration = this.generalConfig;

            //add documents
            foreach(string user in config.Users)
                if(actionsPerUser[user].DocumentsAssigned.Count > 0 || actionsPerUser[user].DocumentsRemove.Count > 0)
                {
                    // GetHandoffPackagePath works from here on because generalConfig was set just
                    // above.
                    string path = GetHandoffPackagePath(user);
                    handoffHistoryEntry.PackageFileNames.Add(path);
                    summary.OutputPackagePaths.Add(path);

                    // A moved document appears in two users' lists, and the summary keeps one
                    // entry per document Guid. Example with users [A, B], moved from A to B: A's
                    // removal loop creates the entry with previous user A and current null. B's
                    // assignment loop then finds it and sets the current user to B. In order [B,
                    // A] the assignment creates the entry and the removal loop fills in the
                    // previous user.
                    foreach(HandoffDocumentInfoBase docInfo in actionsPerUser[user].DocumentsAssigned)
                    {
                        bool added = false;
                        foreach(HandoffPackageSummary.DocumentInHandoffSummary currentHandoffDoc in summary.AffectedDocuments)
                            if(currentHandoffDoc.DocumentGuid == docInfo.DocumentGuid)
                            {
                                added = true;
                                currentHandoffDoc.CurrentAssignedUser = user;
                                break;
                            }
                        if(!added)
                        {
                            HandoffDocumentInfo infoInProject = projectDocument.HandoffInfo.GetDocumentInfoByDocGuid(docInfo.DocumentGuid);
                            // Role info from the earlier handoff of this document in this role, or
                            // null; when null, the summary gets DateTime.MinValue and no previous
                            // user.
                            HandoffDocumentInfoForRole temp = infoInProject != null ? (infoInProject.GetInfoForRole(config.Role) != null ? infoInProject.GetInfoForRole(config.Role) : null) : null;

                            bool lowerRoleHandedoffNotDelivered = false;

                            // check if we are handing off a document to a role > Trans role, 
                            if (config.Role > HandoffRoles.Translator && infoInProject != null)
                            {
                                //to the Review1 role, 
                                if (infoInProject.GetInfoForRole(HandoffRoles.Translator) != null)
                                {
                                    //the document was ever assigned for Trans,
                                    if (infoInProject.GetInfoForRole(HandoffRoles.Translator).DeliveryStatus == HandoffDeliveryStatus.NotDelivered)
                                    {
                                        // and it wasn't delivered back, so we may need to remind about it 
                                        // (we don't know yet if it was unassigned later or not)
                                        lowerRoleHandedoffNotDelivered = true;
                                    }
                                }

                                if (config.Role == HandoffRoles.Reviewer2 && infoInProject.GetInfoForRole(HandoffRoles.Reviewer1) != null)
                                {
                                    // Reviewer2 role, 
                                    if (infoInProject.GetInfoForRole(HandoffRoles.Reviewer1).DeliveryStatus == HandoffDeliveryStatus.NotDelivered)
                                    {
                                        // and to the Review1 role
                                        lowerRoleHandedoffNotDelivered = true;
                                    }
                                }

                            }

                            summary.AffectedDocuments.Add(new HandoffPackageSummary.DocumentInHandoffSummary(docInfo)
                                                              {
                                                                  PreviousHandoffCreate = temp != null ? temp.Created : DateTime.MinValue,
                                                                  PreviousAssignedUser = temp != null ? temp.CurrentAssignmentUserName : null,
                                                                  CurrentAssignedUser = user,
                                                                  LowerRoleHandedoffNotDelivered = lowerRoleHandedoffNotDelivered
                                                              });
                        }
                    }
                    // A removal not yet in the summary gets no current user; its previous handoff
                    // time is read from the role info in the handoff state, or DateTime.MinValue
                    // when either lookup is null.
                    foreach(HandoffDocumentInfoBase docInfo in actionsPerUser[user].DocumentsRemove)
                    {
                        bool added = false;
                        foreach(HandoffPackageSummary.DocumentInHandoffSummary currentHandoffDoc in summary.AffectedDocuments)
                            if(currentHandoffDoc.DocumentGuid == docInfo.DocumentGuid)
                            {
                                added = true;
                                currentHandoffDoc.PreviousAssignedUser = user;
                                break;
                            }
                        if(!added)
                            summary.AffectedDocuments.Add(new HandoffPackageSummary.DocumentInHandoffSummary(docInfo)
                                                              {
                                                                  PreviousHandoffCreate = projectDocument.HandoffInfo.GetDocumentInfoByDocGuid(docInfo.DocumentGuid) != null ? (projectDocument.HandoffInfo.GetDocumentInfoByDocGuid(docInfo.DocumentGuid).GetInfoForRole(config.Role) != null ? projectDocument.HandoffInfo.GetDocumentInfoByDocGuid(docInfo.DocumentGuid).GetInfoForRole(config.Role).Created : DateTime.MinValue) : DateTime.MinValue,
                                                                  PreviousAssignedUser = user,
                                                                  CurrentAssignedUser = null
                                                              });
                    }
                }

            //add summary to history
            foreach(HandoffPackageSummary.DocumentInHandoffSummary addDocInHistory in summary.AffectedDocuments)
                handoffHistoryEntry.Documents.Add(new HandoffHistoryDocumentInfo(addDocInHistory, addDocInHistory.CurrentAssignedUser, addDocInHistory.PreviousAssignedUser));
        }

        /// <summary>
        /// Needs FinalizeWithConfig first. It writes one package per selected user, advancing
        /// global progress by one per user. Only after all of them succeed without cancellation
        /// does it record the history entry, store the role's general configuration, mark
        /// handed-off documents InProgress and save the project. A cancelled run returns early and
        /// a failing run rethrows; in both cases the written package files are deleted.
        /// </summary>
        public override void DoJob()
        {
            if(config == null || generalConfig == null || handoffHistoryEntry == null || actionsPerUser == null)
                throw new InvalidOperationException("The FinalizeWithConfig function should have been called before the job is started.");
            try
            {
                // The packages directory is created on first use, so FileMode.CreateNew in
                // createPackage only has to deal with the file itself.
                if(!Directory.Exists(HandoffController.GetHandoffPackagesDirectoryForProject(projectDocument.ProjectDirectory)))
                    Directory.CreateDirectory(HandoffController.GetHandoffPackagesDirectoryForProject(projectDocument.ProjectDirectory));
                //create config->users
                JobInfo.MaxGlobalProgress = config.Users.Length;
                foreach(string user in config.Users)
                {
                    // Returning here still runs the finally block, which deletes the packages
                    // written so far.
                    if(JobInfo.IsCancelled)
                        return;
                    createPackage(user);
                    // Per-user progress restarts at zero because createPackage sets a new
                    // MaxProgress for each user.
                    JobInfo.CurrentProgress = 0;
                    JobInfo.CurrentGlobalProgress++;
                }

                //if was not cancelled and succesfully done, set values in project file
                if(JobInfo.IsCancelled)
                    return;
                // The history entry reaches the project only here, so a cancelled or failed run
                // leaves the project's handoff state unchanged.
                projectDocument.HandoffInfo.AddNewHandoff(projectDocument, handoffHistoryEntry);

                //set config if necessary
                if(projectDocument.HandoffInfo.GetGeneralHandoffConfigForRole(config.Role) == null)
                    projectDocument.HandoffInfo.SetGeneralHandoffConfigForRole(config.Role, generalConfig);

                // save to set the project into a handed off state
                foreach(ProjectTranslationDocumentInfo rec in documentsHandedOff)
                    rec.SetHandoffStatusForRole(config.Role, HandoffDocumentStatus.InProgress);
                // Saves the new handoff entry, the role configuration and the InProgress states
                // together.
                projectDocument.AutoSave();
                
                // in case of the project in the project manager view, set the AssignedUser value in the document grid. 
                if(projectDocument.DocumentControl != null && projectDocument.DocumentControl != null)
                    InvokeHelper.SyncInvoke((UserControl)projectDocument.DocumentControl, (Action)(() => projectDocument.DocumentControl.RefreshTranslationLists()));
            }
            catch
            {
                // Deletes this run's package files before the exception propagates; the bare throw
                // keeps the original stack trace.
                cleanupOnExOrCancelled();
                throw;
            }
            finally
            {
                // Also covers cancellation found by the early returns above, since the finally
                // block runs for those returns as well.
                if(JobInfo.IsCancelled)
                    cleanupOnExOrCancelled();
            }
        }

        /// <summary>
        /// Deletes only files that still exist; the list is not cleared, so a second call is
        /// harmless.
        /// </summary>
        private void cleanupOnExOrCancelled()
        {
            foreach(string path in packagePathsCreatedSofar)
                if(File.Exists(path))
                    File.Delete(path);
        }

        /// <summary>
        /// Builds and writes one user's package. It first fills the package info and the user's
        /// resource selections, then writes the zip in a fixed order: documents, package info XML,
        /// and then, when resources were gathered, light resources, TMs, TBs and RDs. It returns
        /// null when the user has nothing to hand off or when cancellation is seen between phases.
        /// </summary>
        protected virtual HandoffPackageInfo createPackage(string user)
        {
            if(actionsPerUser[user].DocumentsAssigned.Count == 0 && actionsPerUser[user].DocumentsRemove.Count == 0)
                return null; // no need to dispatch a package

            // The localized phase text is a format string whose first placeholder receives the
            // user name.
            string phase = RentaZoResourceManager.Instance.GetString("Project.Handoff.HandoffCreateJob.Phase.CreatingForUser");
            phase = String.Format(phase, user);
            JobInfo.StatusNewPhase(phase);
            JobInfo.StatusNewPhase(CommonProgressTexts.Processing);
            // Starts at the document budget; the resource budgets are added below only when
            // resources will be exported.
            JobInfo.MaxProgress = allProgressForDocs;

            //create package info
            HandoffPackageInfo packageInfo = createPackageInfo(projectDocument, config, generalConfig, user);
            // UpdatePackage follows the incremental flag set by Evaluate.
            packageInfo.UpdatePackage = actionsPerUser[user].IncrementalHandoff;

            //synchronize deadlines
            if(projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Local &&
               projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.LocalCopy)
                if(projectDocument.Deadline != null && config.Deadline > projectDocument.Deadline)
                    projectDocument.Deadline = config.Deadline;

            //languages
            if(actionsPerUser[user].NewLanguages.Count > 0)
            {
                foreach(string lang in actionsPerUser[user].NewLanguages)
                    packageInfo.NewTargetLangCodes.Add(lang);
            }
            // Removals are written only into update packages; a user receiving a first package has
            // no earlier package content to remove.
            if(actionsPerUser[user].IncrementalHandoff)
            {
                // NB: relevant for both Handoff-Assign and Handoff-Update
                foreach(HandoffDocumentInfoBase docInfo in actionsPerUser[user].DocumentsRemove)
                    packageInfo.DocumentsToRemove.Add(docInfo.DocumentGuid);
            }

            //disabled some features
            if(generalConfig.AllowJoinSplitIfPossible)
            {
                foreach(HandoffDocumentInfoBase docInfo in actionsPerUser[user].DocumentsAssigned)
                    if(projectDocument.TranslationInfos[docInfo.DocumentGuid] != null && !projectDocument.IsTranslationDocumentIncludedInView(docInfo.DocumentGuid))
                        packageInfo.DocumentsJoinSplitAllowed.Add(projectDocument.TranslationInfos[docInfo.DocumentGuid].DocumentInfo.StaticInfo.BirthId);
            }
            // Lists every handed-off document of the run, not only this user's. A document is
            // listed when its own flag disables source editing, or when the general configuration
            // disallows source editing for all.
            packageInfo.SourceEditingDisabledDocumentGuids = (from d in documentsHandedOff
                                                              where d.DocumentInfo.DynamicInfo.SourceEditingDisabled || !generalConfig.AllowSourceEditing
                                                              select d.DocumentInfo.StaticInfo.BirthId).ToList();
            // Same pattern for segment locking: a document is listed when its own flag disallows
            // locking or the general configuration does.
            packageInfo.SegmentLockingDisabledDocumentGuids = (from d in documentsHandedOff
                                                               where !d.DocumentInfo.DynamicInfo.SegmentLockingAllowed || !generalConfig.SegmentLockingAllowed
                                                               select d.DocumentInfo.StaticInfo.BirthId).ToList();

            //resources
            //set up progress
            if(!actionsPerUser[user].IncrementalHandoff || actionsPerUser[user].NewLanguages.Count > 0)
            {
                JobInfo.MaxProgress += 100;
                if(generalConfig.IncludeLocalTMTBs)
                    JobInfo.MaxProgress += allProgressForTM + allProgressForTB;
                if(generalConfig.IncludeLocalCorpora)
                    JobInfo.MaxProgress += allProgressForRD;

                //exported resource sets, might redefine them if not exporting everything
                List<string> tmGuids = new List<string>();
                List<string> refDocsGuids = new List<string>();

                // Project-wide resources are exported only in a first package: SegRules for the
                // source language, project TMSettings and CorpusSettings, NonTrans, LQA and
                // FontSubstitution, each filtered by shouldExportResource.
                if(!actionsPerUser[user].IncrementalHandoff)
                {
                    foreach(ResourceRef res in projectDocument.GetResources("SegRules", projectDocument.SourceLangCode))
                        if(this.shouldExportResource(res, "SegRules", projectDocument.SourceLangCode))
                            actionsPerUser[user].SegRuleResources.Add(res);
                    if(projectDocument.GetResourceCount("TMSettings", TMSettingsManager.ProjectTMSettingsId) > 0)
                        foreach(ResourceRef res in projectDocument.GetResources("TMSettings", TMSettingsManager.ProjectTMSettingsId))
                            if(this.shouldExportResource(res, "TMSettings", TMSettingsManager.ProjectTMSettingsId))
                                actionsPerUser[user].TMSettingsResources.Add(res);
                    if(projectDocument.GetResourceCount("CorpusSettings", CorpusSettingsManager.ProjectCorpusSettingsId) > 0)
                        foreach(ResourceRef res in projectDocument.GetResources("CorpusSettings", CorpusSettingsManager.ProjectCorpusSettingsId))
                            if(this.shouldExportResource(res, "CorpusSettings", CorpusSettingsManager.ProjectCorpusSettingsId))
                                actionsPerUser[user].CorpusSettingsResources.Add(res);
                    if(projectDocument.GetResourceCount("NonTrans") > 0)
                        foreach(ResourceRef res in projectDocument.GetResources("NonTrans"))
                            if(this.shouldExportResource(res, "NonTrans", null))
                                actionsPerUser[user].NonTransResources.Add(res);
                    if(projectDocument.GetResourceCount("LQA") > 0)
                        foreach(ResourceRef res in projectDocument.GetResources("LQA"))
                            if(this.shouldExportResource(res, "LQA", null))
                                actionsPerUser[user].LQAResources.Add(res);
                    if(projectDocument.GetResourceCount("FontSubstitution") > 0)
                        foreach(ResourceRef res in projectDocument.GetResources("FontSubstitution"))
                            if(this.shouldExportResource(res, "FontSubstitution", null))
                                actionsPerUser[user].FontSubstitutionResources.Add(res);
                    // A corpus is included when local corpora are allowed, or when it is remote
                    // and its server URL is not localhost. Its own CorpusSettings resource is
                    // added only when exactly one exists, passes the filter, and is not already
                    // listed.
                    foreach(CorpusInfo ri in projectDocument.RDProjectInfos.CorpusList)
                        if(generalConfig.IncludeLocalCorpora || (!ri.IsLocal() && !NetHelper.IsLocalhostNotLocalDns(ri.ServerURL)))
                        {
                            actionsPerUser[user].RDs.Add(ri);
                            refDocsGuids.Add(ri.Guid.ToString());
                            if(projectDocument.GetResourceCount("CorpusSettings", ri.Guid.ToString()) == 1)
                            {
                                ResourceRef res = projectDocument.GetSingleResource("CorpusSettings", ri.Guid.ToString());
                                if(this.shouldExportResource(res, "CorpusSettings", ri.Guid.ToString()))
                                    if(actionsPerUser[user].CorpusSettingsResources.Find(x => (x.Guid == res.Guid)) == null)
                                        actionsPerUser[user].CorpusSettingsResources.Add(res);
                            }
                        }
                }
                // Per new language, the language-based resources are collected together with the
                // TMs of that language and the TBs.
                foreach(string lang in actionsPerUser[user].NewLanguages)
                {
                    if(projectDocument.GetResourceCount("VeldeVik", lang) > 0)
                        foreach(ResourceRef res in projectDocument.GetResources("VeldeVik", lang))
                            if(this.shouldExportResource(res, "VeldeVik", lang))
                                if(actionsPerUser[user].VeldeVikResources.Find(x => (x.Guid == res.Guid)) == null)
                                    actionsPerUser[user].VeldeVikResources.Add(res);
                    if(projectDocument.GetResourceCount("QASettings", lang) > 0)
                        foreach(ResourceRef res in projectDocument.GetResources("QASettings", lang))
                            if(this.shouldExportResource(res, "QASettings", lang))
                                if(actionsPerUser[user].QAResources.Find(x => (x.Guid == res.Guid)) == null)
                                    actionsPerUser[user].QAResources.Add(res);
                    if(projectDocument.GetResourceCount("SegRules", lang) > 0)
                        foreach(ResourceRef res in projectDocument.GetResources("SegRules", lang))
                            if(this.shouldExportResource(res, "SegRules", lang))
                                actionsPerUser[user].SegRuleResources.Add(res);
                    //always get new language TMs and TBs
                    foreach(TMProjectInfo pinfo in projectDocument.TMProjectInfos)
                        if(generalConfig.IncludeLocalTMTBs || (!pinfo.GlobalInfo.IsLocal() && !NetHelper.IsLocalhostNotLocalDns(pinfo.GlobalInfo.Url)))
                        {
                            if(pinfo.LanguageCode == lang && actionsPerUser[user].TMs.Find(otherTM => otherTM.Guid == pinfo.Guid) == null)
                            {
                                tmGuids.Add(pinfo.GlobalInfo.Guid.ToString());
                                actionsPerUser[user].TMs.Add(pinfo.GlobalInfo);
                                if(projectDocument.GetResourceCount("TMSettings", pinfo.GlobalInfo.Guid.ToString()) == 1)
                                {
                                    ResourceRef res = projectDocument.GetSingleResource("TMSettings", pinfo.GlobalInfo.Guid.ToString());
                                    if(this.shouldExportResource(res, "TMSettings", pinfo.GlobalInfo.Guid.ToString()))
                                        if(actionsPerUser[user].TMSettingsResources.Find(x => (x.Guid == res.Guid)) == null)
                                            actionsPerUser[user].TMSettingsResources.Add(res);
                                }
                            }
                        }
                    foreach(TBProjectInfo tbProjectInfo in projectDocument.TBProjectInfos)
                    {
                        // A local TB is included only when local TMs/TBs are allowed and its
                        // target language is the current one. A remote, non-localhost TB passes
                        // for every language, so the Find check keeps it from being listed again
                        // on later iterations.
                        if((generalConfig.IncludeLocalTMTBs && tbProjectInfo.TargetLanguage == lang) || (!tbProjectInfo.GlobalInfo.IsLocal() && !NetHelper.IsLocalhostNotLocalDns(tbProjectInfo.GlobalInfo.Url)))
                        {
                            if(actionsPerUser[user].TBs.Find(otherTB => otherTB.Guid == tbProjectInfo.Guid) == null)
                                actionsPerUser[user].TBs.Add(tbProjectInfo.GlobalInfo);
                        }

                        // qterm filters should always be included
                        if(tbProjectInfo.GlobalInfo.IsQTerm)
                            actionsPerUser[user].QTermFilters[tbProjectInfo.GlobalInfo.Guid] = tbProjectInfo.FilterGuid;
                    }
                }

                //create list of resource locations lists for each guid in resource set
                List<string> langCodesForRemixes = new List<string>(); // this is for preparing remix resource lists; is either empty or 1 member long
                if(!actionsPerUser[user].IncrementalHandoff)
                {
                    // Only the first ResourceListForObject is used for these object-less types,
                    // and an empty list is stored when the project has none.
                    List<ResourceListForObject> lros = projectDocument.GetResourcesAsResourceListForObject("NonTrans", null);
                    packageInfo.NonTransResources = lros.Count == 0 ? new List<ResourceRef>() : lros[0].Resources;
                    lros = projectDocument.GetResourcesAsResourceListForObject("LQA", null);
                    packageInfo.LQAModels = lros.Count == 0 ? new List<ResourceRef>() : lros[0].Resources;
                    lros = projectDocument.GetResourcesAsResourceListForObject("FontSubstitution", null);
                    packageInfo.FontSubstitutionResources = lros.Count == 0 ? new List<ResourceRef>() : lros[0].Resources;
                    langCodesForRemixes.Add(projectDocument.SourceLangCode);
                    // Adds the project-level settings ids so their resource locations are listed
                    // next to the per-TM and per-corpus ones.
                    tmGuids.Add(TMSettingsManager.ProjectTMSettingsId);
                    refDocsGuids.Add(CorpusSettingsManager.ProjectCorpusSettingsId);
                }
                packageInfo.VeldeVikResources = projectDocument.GetResourcesAsResourceListForObject("VeldeVik", actionsPerUser[user].NewLanguages);
                packageInfo.QAConfigResources = projectDocument.GetResourcesAsResourceListForObject("QASettings", actionsPerUser[user].NewLanguages);
                langCodesForRemixes.AddRange(actionsPerUser[user].NewLanguages);
                packageInfo.SegRuleResources = projectDocument.GetResourcesAsResourceListForObject("SegRules", langCodesForRemixes);
                packageInfo.TMSettingsResources = projectDocument.GetResourcesAsResourceListForObject("TMSettings", tmGuids);
                packageInfo.CorpusSettingsResources = projectDocument.GetResourcesAsResourceListForObject("CorpusSettings", refDocsGuids);

                // TM and TB location lists are built for the new languages only.
                packageInfo.TranslationMemories = projectDocument.TMProjectInfos.GetResourcesAsResourceListForObject(actionsPerUser[user].NewLanguages);
                packageInfo.TermBases = projectDocument.TBProjectInfos.GetResourcesAsResourceListForObject(actionsPerUser[user].NewLanguages).ToArray();

                // qterm filters
                packageInfo.QTermFilters = actionsPerUser[user].QTermFilters;
            }


            //export      
            string path = GetHandoffPackagePath(user);
            using(FileStream packageFStream = new FileStream(path, FileMode.CreateNew, FileAccess.Write))
            {
                packagePathsCreatedSofar.Add(path);
                using(var packageZip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(packageFStream))
                {
                    // Zip64 extensions are turned off for this archive.
                    packageZip.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;

                    //documents
                    JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Project, "Project.Handoff.HandoffCreateJob.Phase.ExportStepDocs");
                    JobInfo.StatusNewPhase(CommonProgressTexts.Processing);
                    // Documents are written before the package info because exportDocuments adds
                    // the segment and word counts and may prune DocumentsJoinSplitAllowed, and
                    // those changes must be in the serialized XML.
                    exportDocuments(packageZip, user, packageInfo);
                    JobInfo.StatusNewPhase(CommonProgressTexts.Done);
                    // Returning here disposes the streams through the using blocks; DoJob then
                    // deletes the incomplete file.
                    if(JobInfo.IsCancelled)
                        return null;

                    //save package
                    packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("HandoffPackageInfo.xml"));
                    XmlSerializer handoffPacketInfoXS = new XmlSerializer(typeof(HandoffPackageInfo));
                    handoffPacketInfoXS.Serialize(packageZip, packageInfo);
                    if(JobInfo.IsCancelled)
                        return null;

                    //light resources
                    if(!actionsPerUser[user].IncrementalHandoff || actionsPerUser[user].NewLanguages.Count > 0)
                    {
                        JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Project, "Project.Handoff.HandoffCreateJob.Phase.ExportStepLightRes");
                        JobInfo.StatusNewPhase(CommonProgressTexts.Processing);
                        exportLightResources(packageZip, user, packageInfo);
                        JobInfo.StatusNewPhase(CommonProgressTexts.Done);
                        if(JobInfo.IsCancelled)
                            return null;

                        //tmxs
                        JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Project, "Project.Handoff.HandoffCreateJob.Phase.ExportStepTMs");
                        JobInfo.StatusNewPhase(CommonProgressTexts.Processing);
                        exportTMs(packageZip, user);
                        JobInfo.StatusNewPhase(CommonProgressTexts.Done);
                        if(JobInfo.IsCancelled)
                            return null;

                        //csv TBs
                        JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Project, "Project.Handoff.HandoffCreateJob.Phase.ExportStepTBs");
                        JobInfo.StatusNewPhase(CommonProgressTexts.Processing);
                        exportTBs(packageZip, user);
                        JobInfo.StatusNewPhase(CommonProgressTexts.Done);
                        if(JobInfo.IsCancelled)
                            return null;

                        //RDs
                        JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Project, "Project.Handoff.HandoffCreateJob.Phase.ExportStepRDs");
                        JobInfo.StatusNewPhase(CommonProgressTexts.Processing);
                        exportRDs(packageZip, user);
                        JobInfo.StatusNewPhase(CommonProgressTexts.Done);
                    }

                    // Finish writes the archive's closing directory; without it the file would not
                    // be a readable zip.
                    packageZip.Flush();
                    packageZip.Finish();
                    packageZip.Close();
                }
            }

            // Sent only for a package written to the end; the early returns on cancellation skip
            // it.
            telemetryLogger?.TrackEvent(new HandoffPackageCreatedInLocalProjectEvent
            {
                ProjectGuid = this.projectDocument.ProjectGuid,
                Role = this.config.Role,
                User = user,
                Languages = this.config.Languages.Select(x => x.LangCode).ToArray(),
                AllowJoinSplitIfPossible = this.generalConfig.AllowJoinSplitIfPossible,
                IncludePreviews = this.generalConfig.IncludePreviews,
                IncludeLocalCorpora = this.generalConfig.IncludeLocalCorpora,
                IncludeLocalTmTbs = this.generalConfig.IncludeLocalTMTBs,
                IncludeSkeletons = this.generalConfig.IncludeSkeletons
            });
            JobInfo.StatusNewPhase(CommonProgressTexts.Done);
            // DoJob ignores the returned info, which is available to overrides and other callers
            // of this virtual method.
            return packageInfo;
        }

        /// <summary>
        /// Creates a new information holder object only (NOT package)
        /// </summary>
        private HandoffPackageInfo createPackageInfo(ProjectDocument masterProjectDocument, HandoffPackageConfiguration handoffConfig,
            HandoffConfiguration generalConfig, string userName)
        {
            // The lists are created empty here because createPackage only adds to them.
            HandoffPackageInfo ret = new HandoffPackageInfo();
            ret.DocumentsToRemove = new List<Guid>();
            ret.DocumentsJoinSplitAllowed = new List<Guid>();
            ret.CreatorRentaZoVersion = ActivationHandler.GetMainProductVersion().ToString();
            // Each package gets a fresh Id, even within one run.
            ret.Id = Guid.NewGuid();
            // Matches the version of the history entry built in FinalizeWithConfig.
            ret.HandoffVersion = masterProjectDocument.HandoffInfo.CurrentHandoffVersion + 1;
            ret.UserName = userName;
            ret.Deadline = handoffConfig.Deadline;
            ret.HandoffRoleEx = handoffConfig.Role;
            ret.ContainsSkeletons = generalConfig.IncludeSkeletons;

            ret.MasterProjectGuid = masterProjectDocument.ProjectGuid;
            ret.MasterProjectName = masterProjectDocument.Name;
            ret.SourceLangCode = masterProjectDocument.SourceLangCode;
            ret.NewTargetLangCodes = new List<string>();

            // meta data
            ret.Description = masterProjectDocument.Description;
            ret.Subject = masterProjectDocument.Subject;
            ret.Domain = masterProjectDocument.Domain;
            ret.ClientID = masterProjectDocument.ClientID;
            ret.ProjectID = masterProjectDocument.ProjectID;
            ret.DefaultTMMetaValues = masterProjectDocument.TMMetaDefaultProps;

            // sub-lang matching flags
            ret.StrictSubLangMatching = masterProjectDocument.StrictSubLangMatching;
            ret.StrictSubLangMatchingTM = masterProjectDocument.StrictSubLangMatchingTM;
            ret.StrictSubLangMatchingLiveDocs = masterProjectDocument.StrictSubLangMatchingLiveDocs;
            ret.OmitHitsWithNoTargetTerm = masterProjectDocument.OmitHitsWithNoTargetTerm;

            // Counts assigned documents only; removals do not count, and segment and word totals
            // are added later in exportDocuments.
            ret.NumberOfDocuments = actionsPerUser[userName].DocumentsAssigned.Count;
            return ret;
        }

        /// <summary>
        /// Decides whether a resource goes into the package. A resource that is neither on this
        /// computer nor on localhost is left out, because the recipient is expected to reach it
        /// where it is. A type without installed defaults is always exported. Otherwise only a
        /// resource other than the deployed default is exported; for language-based types the
        /// default is picked through the type's selector for that language, and lang may be null
        /// for the others.
        /// </summary>
        private bool shouldExportResource(ResourceRef res, string resourceTypeString, string lang)
        {
            // the resource is out in the network, don't export it
            if(!Defines.IsMyComputerUrl(res.Url) && !NetHelper.IsLocalhostNotLocalDns(res.Url))
                return false;
            // there are no installed and deployed defaults; export it!
            ResourceTypeInfo resType = ResourceManager.Instance.GetResourceType(resourceTypeString);
            if(!resType.HasDefaultsInstalled)
                return true;
            Predicate<ResourceInfo> selectInstalled = null;
            if(resType.AssociationType == ResourceAssociationType.LanguageBased)
                selectInstalled = resType.InstalledDefaultSelector?.Invoke(lang);
            ResourceRef defUsed = ResourceManager.Instance.GetDeployedDefaultResource(resourceTypeString, selectInstalled);
            return defUsed.Guid != res.Guid;
        }

        /// <summary>
        /// Writes one entry per assigned document, named Documents\{guid}.mqxlz, containing a
        /// compressed bilingual XLIFF built by a nested ZipOutputStream. It also logs a minor
        /// version for the handoff, adds the document's segment and word counts to the package
        /// info, and removes NoSplitJoin documents from the join/split list. A package with only
        /// removals has no assigned documents, so the loop and its division never run.
        /// </summary>
        protected virtual void exportDocuments(ICSharpCode.SharpZipLib.Zip.ZipOutputStream packageZip, string user, HandoffPackageInfo packageInfo)
        {
            foreach(HandoffDocumentInfoBase docInfo in actionsPerUser[user].DocumentsAssigned)
            {
                if(JobInfo.IsCancelled)
                    return;
                packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("Documents\\{0}.mqxlz", docInfo.DocumentGuid)));
                // Resolves both translation documents and views by Guid.
                ProjectTranslationDocumentInfo projDocInfo = projectDocument.GetTranslationDocumentOrViewInfo(docInfo.DocumentGuid);

                packageInfo.NumberOfSegments += projDocInfo.DocumentInfo.SegmentStatistics.SegmentsAll;
                packageInfo.NumberOfWords += projDocInfo.DocumentInfo.SegmentStatistics.WordsAll;

                // log an item in each document's version history
                projectDocument.VersionController.CreateMinor(projDocInfo.DocumentInfo,
                    new MinorVersionCreateParams(MinorCreationReason.CreateHandoff,
                        projectDocument.ProjectInfo.CoreInfo.CreatedBy,
                        MinorVersionDetailsHelper.CreateHandoff(user, config.Role, config.Deadline)));

                using(TranslationDocumentScope scope = new TranslationDocumentScope(projDocInfo, projectDocument, false))
                {
                    //export xlz
                    RentaZo.DocConverterFramework.Sdk.ImportMetaData.ConfigMetaDataForContextMenu configMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData.LoadConfigMetaDataForContextMenu(scope.Document.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory));
                    RentaZo.Translation.XliffExportPolicy.ConfigMetaDataForContextMenu configMetaDataXLIFFPolicy = null;
                    if (configMetaData != null)
                    {
                        configMetaDataXLIFFPolicy = new ConfigMetaDataForContextMenu() { ConfigName = configMetaData.ConfigName, ConfigServerUrl = configMetaData.ConfigServerUrl };
                    }
                    // The XLIFF translation state is derived from the package's role.
                    ushort xliffState = DocumentAssignmentRoles.GetTranslationStateForAssignmentRole(packageInfo.HandoffRoleEx);
                    HandoffXliffExportPolicy xliffPolicy = new HandoffXliffExportPolicy(xliffState,
                        scope.Document.AsReadonlyDocument(true),
                        projectDocument.SourceLangCode,
                        scope.Document.DocumentInfo.GetPreviewDirectoryPath(projectDocument.ProjectDirectory),
                        scope.Document.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory),
                        configMetaDataXLIFFPolicy, null, projectDocument.ProjectGuid);

                    // The nested zip is wrapped around a NonClosingStream, so disposing the
                    // exporter finishes the inner archive without closing the package zip.
                    using(BilingualXliffExporter bilingualExporter = new BilingualXliffExporter(new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(new NonClosingStream(packageZip)),
                                                                                                xliffPolicy,
                                                                                                new BilingualXliffExportOptions
                                                                                                {
                                                                                                    Compressed = true,
                                                                                                    IncludeSkeleton = generalConfig.IncludeSkeletons,
                                                                                                    IncludePreview = generalConfig.IncludePreviews,
                                                                                                    ExportMajorVersionHistory = true,
                                                                                                    ExportMinorVersionHistory = true
                                                                                                },
                                                                                                JobInfo))
                        bilingualExporter.Export();

                    //check if the current document was a child of a join/split
                    if(scope.Document.DocumentInfo.DynamicInfo.NoSplitJoin && packageInfo.DocumentsJoinSplitAllowed.Contains(projDocInfo.DocumentInfo.StaticInfo.BirthId))
                        packageInfo.DocumentsJoinSplitAllowed.Remove(projectDocument.TranslationInfos[projDocInfo.DocumentGuid].DocumentInfo.StaticInfo.BirthId);
                }
                // Integer share of the document budget per document, e.g. 4 documents add 50 each.
                JobInfo.CurrentProgress += allProgressForDocs / actionsPerUser[user].DocumentsAssigned.Count;
            }
        }

        /// <summary>
        /// Writes the light resources type by type in a fixed order and checks for cancellation
        /// between types; each list's type string matches the one used when it was filtered.
        /// </summary>
        private void exportLightResources(ICSharpCode.SharpZipLib.Zip.ZipOutputStream packageZip, string user, HandoffPackageInfo packageInfo)
        {
            if(actionsPerUser[user].VeldeVikResources.Count > 0)
                exportResourcesOfType(packageZip, actionsPerUser[user].VeldeVikResources, "VeldeVik");
            if(JobInfo.IsCancelled)
                return;
            if(actionsPerUser[user].NonTransResources.Count > 0)
                exportResourcesOfType(packageZip, actionsPerUser[user].NonTransResources, "NonTrans");
            if(JobInfo.IsCancelled)
                return;
            if(actionsPerUser[user].LQAResources.Count > 0)
                exportResourcesOfType(packageZip, actionsPerUser[user].LQAResources, "LQA");
            if(JobInfo.IsCancelled)
                return;
            if(actionsPerUser[user].FontSubstitutionResources.Count > 0)
                exportResourcesOfType(packageZip, actionsPerUser[user].FontSubstitutionResources, "FontSubstitution");
            if(JobInfo.IsCancelled)
                return;
            if(actionsPerUser[user].QAResources.Count > 0)
                exportResourcesOfType(packageZip, actionsPerUser[user].QAResources, "QASettings");
            if(JobInfo.IsCancelled)
                return;
            if(actionsPerUser[user].TMSettingsResources.Count > 0)
                exportResourcesOfType(packageZip, actionsPerUser[user].TMSettingsResources, "TMSettings");
            if(JobInfo.IsCancelled)
                return;
            if(actionsPerUser[user].CorpusSettingsResources.Count > 0)
                exportResourcesOfType(packageZip, actionsPerUser[user].CorpusSettingsResources, "CorpusSettings");
            if(JobInfo.IsCancelled)
                return;
            if(actionsPerUser[user].SegRuleResources.Count > 0)
                exportResourcesOfType(packageZip, actionsPerUser[user].SegRuleResources, "SegRules");
        }

        /// <summary>
        /// Each resource is exported into memory and copied into an entry named {type}\{resource
        /// name}.mqres, with the name taken from the resource info. Progress rises by 20 divided by
        /// the list size, e.g. 3 resources add 6 each.
        /// </summary>
        private void exportResourcesOfType(ICSharpCode.SharpZipLib.Zip.ZipOutputStream packageZip, List<ResourceRef> resources, string resourceTypeString)
        {
            if(resources.Count == 0)
                return;

            foreach(ResourceRef resource in resources)
            {
                if(JobInfo.IsCancelled)
                    return;
                using(MemoryStream memStream = new MemoryStream())
                {
                    ResourceInfo resInfo = ClientResourceManager.Instance.GetResourceInfo(resource.Url, resourceTypeString, resource.Guid, true);
                    ClientResourceManager.Instance.ExportResource(resourceTypeString, resource.Url, resource.Guid, memStream, true);
                    packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("{0}\\{1}.mqres", resourceTypeString, resInfo.Name)));
                    byte[] buf = memStream.ToArray();
                    packageZip.Write(buf, 0, buf.Length);
                }
                JobInfo.CurrentProgress += allProgressForLightRes / resources.Count;
            }
        }

        /// <summary>
        /// Writes, for each selected TB, a .tbi entry with its serialized info, and a .csv entry
        /// with its content for local non-QTerm TBs when local TMs/TBs are included. The info is
        /// rewritten before serialization on the object returned by Clone: Offline becomes Server,
        /// and a non-QTerm TB on localhost becomes Local with an empty Url.
        /// </summary>
        protected virtual void exportTBs(ICSharpCode.SharpZipLib.Zip.ZipOutputStream packageZip, string user)
        {
            if(actionsPerUser[user].TBs.Count == 0)
                return;

            // Example: 2 TBs give each one 250 of the 500-unit budget.
            localProgressForCurrentTMTBRD = allProgressForTB / actionsPerUser[user].TBs.Count;
            foreach(TBGlobalInfo tbGlobalInfo in actionsPerUser[user].TBs)
            {
                if(JobInfo.IsCancelled)
                    return;

                packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("{0}\\{1}.tbi", "TB", tbGlobalInfo.Name)));
                XmlSerializer tbInfoXS = new XmlSerializer(typeof(TBGlobalInfo));
                TBGlobalInfo teeBeeInfo = (TBGlobalInfo)tbGlobalInfo.Clone();
                if(teeBeeInfo.Type == ResourceType.Offline)
                    teeBeeInfo.Type = ResourceType.Server; // change the resource locations from hybrid to server
                // QTerm TBs keep their Url and type even on localhost.
                if(!teeBeeInfo.IsQTerm && NetHelper.IsLocalhostNotLocalDns(teeBeeInfo.Url))
                {
                    teeBeeInfo.Type = ResourceType.Local; // change the resource locations from localhost to local
                    teeBeeInfo.Url = "";
                }
                tbInfoXS.Serialize(packageZip, teeBeeInfo);

                //export contents
                if(teeBeeInfo.Type == ResourceType.Local || NetHelper.IsLocalhostNotLocalDns(teeBeeInfo.Url))
                {
                    if(generalConfig.IncludeLocalTMTBs && !teeBeeInfo.IsQTerm)
                    {
                        packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("{0}\\{1}.csv", "TB", tbGlobalInfo.Name)));
                        // The writer is flushed but not disposed, since disposing a StreamWriter
                        // closes the stream beneath it, which here is the package zip.
                        StreamWriter sw = new StreamWriter(packageZip, System.Text.Encoding.UTF8); //asm: must be set to UTF8
                        CSVExportConfiguration config = new CSVExportConfiguration
                                                        {
                                                            WriteHeader = true,
                                                            Encoding = System.Text.Encoding.UTF8,
                                                            EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions(teeBeeInfo.IsQTerm, false)
                                                        };
                        CellBasedExporterFactoryParams cellBasedEpParams = new CellBasedExporterFactoryParams
                                                                           {
                                                                               ExportFormat = TermbaseExportFormat.CSV,
                                                                               Configuration = config,
                                                                               WriterToUse = sw,
                                                                               TBGlobalInfo = teeBeeInfo
                                                                           };
                        CellBasedExporter exporter = CellBasedExporterFactory<CellBasedExporter>.CreateJob(cellBasedEpParams);

                        // The baseline and the exporter's job id are stored so the progress
                        // callback and Cancel can work with this sub-job.
                        baselineProgressInTMTBRDExp = JobInfo.CurrentProgress;
                        tmtbrdExpJobId = exporter.JobInfo.JobId;
                        // The export runs as an embedded job, and this call returns only when it
                        // has finished.
                        ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, exporter, false, false, true);
                        
                        // Pushes the buffered CSV text into the current entry before the next
                        // PutNextEntry starts a new one.
                        sw.Flush();
                        JobInfo.CurrentProgress += allProgressForTB / actionsPerUser[user].TBs.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Writes, for each selected TM, a .tmi entry with the adjusted info; for local or
        /// localhost TMs with local TMs/TBs included, it adds a .tmschema entry when the scheme is
        /// not the default, and a .tmx entry with the content. The info rewrite is the same as for
        /// TBs: Offline becomes Server, and localhost becomes Local with an empty Url.
        /// </summary>
        protected virtual void exportTMs(ICSharpCode.SharpZipLib.Zip.ZipOutputStream packageZip, string user)
        {
            if(actionsPerUser[user].TMs.Count == 0)
                return;

            localProgressForCurrentTMTBRD = allProgressForTM / actionsPerUser[user].TMs.Count;
            foreach(TMGlobalInfo tmGlobalInfo in actionsPerUser[user].TMs)
            {
                if(JobInfo.IsCancelled)
                    return;

                packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("{0}\\{1}.tmi", "TM", tmGlobalInfo.Name)));
                XmlSerializer tmInfoXS = new XmlSerializer(typeof(TMGlobalInfo));
                TMGlobalInfo teeEmInfo = (TMGlobalInfo)tmGlobalInfo.Clone();
                if(teeEmInfo.Type == ResourceType.Offline)
                    teeEmInfo.Type = ResourceType.Server; // change the resource locations from hybrid to server
                if(NetHelper.IsLocalhostNotLocalDns(teeEmInfo.Url))
                {
                    teeEmInfo.Type = ResourceType.Local; // change the resource locations from localhost to local
                    teeEmInfo.Url = "";
                }
                tmInfoXS.Serialize(packageZip, teeEmInfo);

                //export contents
                if(teeEmInfo.Type == ResourceType.Local || NetHelper.IsLocalhostNotLocalDns(teeEmInfo.Url))
                {
                    if(generalConfig.IncludeLocalTMTBs)
                    {
                        //write scheme if it's not default
                        TMMetaScheme scheme = TMFunctions.GetMetaScheme(tmGlobalInfo);
                        if(scheme != null && !scheme.IsDefault())
                        {
                            packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("{0}\\{1}.tmschema", "TM", tmGlobalInfo.Name)));
                            tmInfoXS = new XmlSerializer(typeof(TMMetaScheme));
                            tmInfoXS.Serialize(packageZip, scheme);
                        }

                        packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("{0}\\{1}.tmx", "TM", tmGlobalInfo.Name)));
                        StreamWriter sw = new StreamWriter(packageZip, System.Text.Encoding.UTF8); //asm: must be set to UTF8

                        baselineProgressInTMTBRDExp = JobInfo.CurrentProgress;
                        TMXExporterBase<RentaZo.Controls.Job.IGuiContextProgressForm> exporterJob;
                        // The exporter is chosen from the listed info's Url, so a TM on localhost,
                        // whose written info lost its Url, is still exported through
                        // RemoteTMXExporter; only a TM with an empty Url uses LocalTMXExporter.
                        if(String.IsNullOrEmpty(tmGlobalInfo.Url))
                            exporterJob = new LocalTMXExporter(tmGlobalInfo, sw, null);
                        else
                            exporterJob = new RemoteTMXExporter(tmGlobalInfo, sw);

                        ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, exporterJob, false, false, true);
                        // Flushing without disposing keeps the package zip open for the next
                        // entry.
                        sw.Flush();
                    }

                }
            }
        }

        /// <summary>
        /// Writes, for each selected corpus, a .rdi entry with its info, where a remote corpus on
        /// localhost loses its server URL. When local corpora are included, a local or localhost
        /// corpus also gets a .bin entry with its binary content. A local corpus additionally gets
        /// its documents under RD\{name}.
        /// </summary>
        protected virtual void exportRDs(ICSharpCode.SharpZipLib.Zip.ZipOutputStream packageZip, string user)
        {
            if(actionsPerUser[user].RDs.Count == 0)
                return;

            localProgressForCurrentTMTBRD = allProgressForRD / actionsPerUser[user].RDs.Count;
            foreach(CorpusInfo ci in actionsPerUser[user].RDs)
            {
                if(JobInfo.IsCancelled)
                    return;
                
                packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("{0}\\{1}.rdi", "RD", ci.Name)));
                XmlSerializer ciInfoXS = new XmlSerializer(typeof(CorpusInfo));
                CorpusInfo teeCiInfo = ci.Clone();
                if(!ci.IsLocal() && NetHelper.IsLocalhostNotLocalDns(teeCiInfo.ServerURL))
                    teeCiInfo.ServerURL = "";
                ciInfoXS.Serialize(packageZip, teeCiInfo);

                //export contents
                if(ci.IsLocal() || NetHelper.IsLocalhostNotLocalDns(ci.ServerURL))
                {
                    if(generalConfig.IncludeLocalCorpora)
                    {
                        packageZip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(String.Format("{0}\\{1}.bin", "RD", ci.Name)));
                        if(ci.IsLocal())
                        {
                            // The corpus is held exclusively for the binary export, and the outer
                            // finally releases it even when the export throws.
                            CorpusFunctions.GetCorpusExclusive(ci);
                            try
                            {
                                CorpusBinaryExporterToZip cbe = new CorpusBinaryExporterToZip(ci.Guid, ci.FullPath, packageZip);
                                // The exporter must leave the package zip open, because more
                                // entries follow.
                                cbe.DontCloseStream = true;
                                baselineProgressInTMTBRDExp = JobInfo.CurrentProgress;
                                // The job is registered, its id stored for Cancel, the progress
                                // callback subscribed, and the wait ends when the job finishes or
                                // this job is cancelled. The finally block always clears the id,
                                // unsubscribes, and either cancels or ends the sub-job.
                                ClientJobManager.Instance.RegisterLocalJob(cbe, false, null);
                                tmtbrdExpJobId = cbe.JobInfo.JobId;
                                try
                                {
                                    ClientJobManager.Instance.SubsribeToJobChange(cbe.JobInfo.JobId, tmTBRDExportProgressChangeCallback);
                                    ClientJobManager.Instance.WaitForJobToFinish(cbe.JobInfo.JobId, false, false, () => JobInfo.IsCancelled);
                                }
                                finally
                                {
                                    tmtbrdExpJobId = Guid.Empty;
                                    ClientJobManager.Instance.UnsubscribeFromJobChange(cbe.JobInfo.JobId, tmTBRDExportProgressChangeCallback);
                                    if(JobInfo.IsCancelled)
                                        ClientJobManager.Instance.CancelJob(cbe.JobInfo.JobId);
                                    else
                                        ClientJobManager.Instance.EndJob(cbe.JobInfo.JobId);
                                }
                            }
                            finally
                            {
                                CorpusFunctions.ReleaseCorpusExclusive(ci);
                            }
                            // Flushes the binary content and resets the baseline before the
                            // document export writes its own entries under the RD\{corpus name}
                            // prefix; tmtbrdExpJobId stays empty during it.
                            packageZip.Flush();
                            baselineProgressInTMTBRDExp = JobInfo.CurrentProgress;
                            tmtbrdExpJobId = Guid.Empty;
                            ExportReferenceDocsJob.CreateAndExecuteExporter_ZipOnly(null, CorpusFunctions.GetCorpus(ci).ListDocuments(), ci, String.Format("{0}\\{1}", "RD", ci.Name),
                                tmTBRDExportProgressChangeCallback, packageZip);
                        }
                        else
                        {
                            // A corpus on localhost is exported through the remote exporter with
                            // its server URL, with the same register, subscribe, wait and end
                            // sequence.
                            RemoteCorpusBinaryExporterToZip cbe = new RemoteCorpusBinaryExporterToZip(ci.Guid, ci.ServerURL, packageZip);
                            baselineProgressInTMTBRDExp = JobInfo.CurrentProgress;
                            ClientJobManager.Instance.RegisterLocalJob(cbe, false, null);
                            tmtbrdExpJobId = cbe.JobInfo.JobId;
                            try
                            {
                                ClientJobManager.Instance.SubsribeToJobChange(cbe.JobInfo.JobId, tmTBRDExportProgressChangeCallback);
                                ClientJobManager.Instance.WaitForJobToFinish(cbe.JobInfo.JobId, false, false, () => JobInfo.IsCancelled);
                            }
                            finally
                            {
                                tmtbrdExpJobId = Guid.Empty;
                                ClientJobManager.Instance.UnsubscribeFromJobChange(cbe.JobInfo.JobId, tmTBRDExportProgressChangeCallback);
                                if(JobInfo.IsCancelled)
                                    ClientJobManager.Instance.CancelJob(cbe.JobInfo.JobId);
                                else
                                    ClientJobManager.Instance.EndJob(cbe.JobInfo.JobId);
                            }
                        }
                        packageZip.Flush();
                        // Adds the per-corpus share of the RD budget once both exports are done.
                        JobInfo.CurrentProgress += allProgressForRD / actionsPerUser[user].RDs.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a sub-job's progress into this job's range. Example: baseline 300, share 250,
        /// sub-job at 40 of 100 gives 300 + 250 / 100 * 40 = 400. Updates are skipped while the
        /// sub-job reports a maximum of zero, so nothing is divided by zero.
        /// </summary>
        private void tmTBRDExportProgressChangeCallback(RentaZo.Common.Job.JobInfo jobInfo)
        {
            if(jobInfo.MaxProgress != 0)
                JobInfo.CurrentProgress = (int) (((double) baselineProgressInTMTBRDExp) + ((double) localProgressForCurrentTMTBRD) / jobInfo.MaxProgress * jobInfo.CurrentProgress);
        }

        /// <summary>
        /// Marks this job cancelled through the base class, then cancels the tracked sub-job, if
        /// any. The id is read once into a local so the check and the call use the same value.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            Guid localJobId = tmtbrdExpJobId;
            if(localJobId != Guid.Empty)
                try
                {
                    ClientJobManager.Instance.CancelJob(localJobId);
                }
                catch(JobDoesNotExistException)
                {
                    // The sub-job may already have ended and been removed, which raises
                    // JobDoesNotExistException.
                    ; // don't even care
                }
        }

        /// <summary>
        /// Builds {packages directory}\{PackagesBaseName}.{yyyy-MM-dd.HH-mm}.{user}.mqout from the
        /// creation timestamp, e.g. base Pkg and user u1 give
        /// Pkg.&lt;yyyy-MM-dd.HH-mm&gt;.u1.mqout. It throws until FinalizeWithConfig has set
        /// generalConfig.
        /// </summary>
        public string GetHandoffPackagePath(string user)
        {
            if(generalConfig == null)
                throw new ApplicationException("The configuration is not filanized yet.");
            return Path.Combine(HandoffController.GetHandoffPackagesDirectoryForProject(projectDocument.ProjectDirectory),
                String.Format("{0}.{1}.{2}{3}", generalConfig.PackagesBaseName, packageCreationDateTime.ToString("yyyy-MM-dd.HH-mm"), user, ".mqout"));
        }

        /// <summary>
        /// Null until FinalizeWithConfig has built the summary.
        /// </summary>
        public HandoffPackageSummary GetSummary()
        {
            return summary;
        }
    }
}
