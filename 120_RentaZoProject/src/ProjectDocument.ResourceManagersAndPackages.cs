/*
 * Sets up a project's translation memories, term bases, reference corpora and related managers
 * from ProjectInfo when the project opens. Local resources whose folders are missing are reported
 * to the mailbox, and in multi-user deployments they are also dropped from the project, which is
 * then autosaved. The file builds the package details list, adding one synthesized entry for
 * package documents that have no recorded package. LQA handlers close and re-save documents whose
 * stored LQA model meets the existing comment's condition. Other members enforce license checks,
 * open the project database, and reopen the documents and active window recorded in the project
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.MailBox;
using RentaZo.CoreStructures;
using RentaZo.Muse.GUI;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TEX;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.LQA;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Translation.Storage;

#pragma warning disable 618

namespace RentaZo.Project
{
	public partial class ProjectDocument : ProjectDocumentBase, IRentaZoProject, IProject, IProjectDiscussionContext, IAddTermSource, IProjectDocument, ProjectInfoWithInternalID, IProjectInfo, IHandoffImportProjectContext
	{
        #region RESOURCES

        /// <summary>
        /// Hands ProjectInfo to the singleton TM, TaaS, TB and corpus managers in that order and
        /// creates a fresh Muse manager. TMs, TBs and corpora each get the same missing-resource
        /// handling. Each missing resource always produces one mailbox message. Only in multi-user
        /// mode are they removed and the project autosaved.
        /// </summary>
        void initHeavyResourceManagers()
        {
            // Decides whether missing resources are only reported or also pruned from ProjectInfo.
            bool isMulti = Activator.Common.DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser;

            ProjectTMManager.Instance.SetProjectParams(TMSettingsManager, new TMEntryInfo(
                ProjectInfo.CoreInfo.Subject, ProjectInfo.CoreInfo.Domain, ProjectInfo.CoreInfo.ClientID,
                ProjectInfo.CoreInfo.ProjectID, ProjectInfo.CoreInfo.CreatedBy, ProjectInfo.TMMetaDefaultValues), 
                ProjectInfo.CoreInfo.SourceLanguage.MajorLang, ProjectInfo.CoreInfo.StrictSubLangMatchingTM);
            // Remote TM infos are refreshed before master promotion runs, and promotion runs
            // before SetProjectInfos, so the manager receives the list with the promoted master
            // flags.
            ProjectTMManager.Instance.UpdateProjectTMInfosFromRemote(ProjectInfo.TMProjectInfos);
            promoteWorkingToMasterWhereNoMaster();
            ProjectTMManager.Instance.SetProjectInfos(ProjectInfo.TMProjectInfos);
            List<ResourceProjectInfo> tmsNotFound = new List<ResourceProjectInfo>();
            foreach (ResourceProjectInfo rpi in ProjectInfo.TMProjectInfos)
            {
                // Only local resources are checked, and one counts as missing when its directory
                // does not exist. Remote resources are never tested here.
                if (rpi.GenericGlobalInfo.IsLocal() && !Directory.Exists(rpi.GenericGlobalInfo.Directory))
                {
                    tmsNotFound.Add(rpi);
                }
            }
            if (tmsNotFound.Count > 0)
            {
                if (isMulti)
                {
                    foreach (ResourceProjectInfo rpi in tmsNotFound)
                    {
                        // Entries are removed by Guid. SetProjectInfos is then called again so the
                        // manager stops holding the removed TMs, and AutoSave persists the pruned
                        // list.
                        ProjectInfo.TMProjectInfos.RemoveAll(rpi.Guid);
                    }
                    ProjectTMManager.Instance.SetProjectInfos(ProjectInfo.TMProjectInfos);
                    AutoSave();

                }
                foreach (ResourceProjectInfo rpi in tmsNotFound)
                {
                    // The message is formatted with the TM's name. In multi-user mode the
                    // BadRemoved text is appended because the entry was just removed.
                    string message = string.Format(RentaZoResourceManager.Instance.GetString("Project.HeavyResourceError.TM.Text"), rpi.GenericGlobalInfo.Name);
                    if (isMulti)
                        message += RentaZoResourceManager.Instance.GetString("Project.HeavyResourceError.BadRemoved.Text");
                    MailBox.Instance.AddNewMessage(message);
                }
            }

            TaasProjectLevelManager.Instance.SetSettings(ProjectInfo.TaasSettings);

            // Unlike the TM call, null is passed as the first argument. The entry info carries the
            // project's source and target language codes instead of a major language.
            ProjectTBManager.Instance.SetProjectParams(null, new TBEntryInfo(
                ProjectInfo.CoreInfo.Subject, ProjectInfo.CoreInfo.Domain, ProjectInfo.CoreInfo.ClientID,
                ProjectInfo.CoreInfo.ProjectID, ProjectInfo.CoreInfo.CreatedBy, ProjectInfo.LanguagePair.Source.LangCode, ProjectInfo.LanguagePair.Target.LangCode),
                ProjectInfo.CoreInfo.StrictSubLangMatching, ProjectInfo.CoreInfo.OmitHitsWithNoTargetTerm, ProjectInfo.CoreInfo.TargetLangCodes);
            ProjectTBManager.Instance.UpdateProjectTBInfosFromRemote(ProjectInfo.TBProjectInfos);
            ProjectTBManager.Instance.SetProjectInfos(ProjectInfo.TBProjectInfos, false);
            foreach (TEXSessionInfo sessionInfo in this.texSessionManager.Sessions)
            {   //Do this AFTER tb infos are all loaded.
                // The session's term base directory is derived from the project directory and the
                // session info, the same way TEXUseAsTermBase derives it.
                if (sessionInfo.UseImplicitTB)
                    ProjectTBManager.Instance.OpenTEXTB(sessionInfo.Guid, TermExtractionSessionsManager.GetTEXTBDir(ProjectDirectory, sessionInfo));
            }
            // Same missing-folder rule as for TMs. After pruning by Guid, the TB manager is
            // refreshed with false as its second argument, as in the first SetProjectInfos call.
            List<ResourceProjectInfo> tbsNotFound = new List<ResourceProjectInfo>();
            foreach (ResourceProjectInfo rpi in ProjectInfo.TBProjectInfos)
            {
                if (rpi.GenericGlobalInfo.IsLocal() && !Directory.Exists(rpi.GenericGlobalInfo.Directory))
                {
                    tbsNotFound.Add(rpi);
                }
            }
            if (tbsNotFound.Count > 0)
            {
                if (isMulti)
                {
                    foreach (ResourceProjectInfo rpi in tbsNotFound)
                    {
                        ProjectInfo.TBProjectInfos.Remove(rpi.Guid);
                    }
                    ProjectTBManager.Instance.SetProjectInfos(ProjectInfo.TBProjectInfos, false);
                    AutoSave();

                }
                foreach (ResourceProjectInfo rpi in tbsNotFound)
                {
                    string message = string.Format(RentaZoResourceManager.Instance.GetString("Project.HeavyResourceError.TB.Text"), rpi.GenericGlobalInfo.Name);
                    if (isMulti)
                        message += RentaZoResourceManager.Instance.GetString("Project.HeavyResourceError.BadRemoved.Text");
                    MailBox.Instance.AddNewMessage(message);
                }
            }

            // A local corpus is missing when it is not registered, or when its folder is absent
            // even after the corpus manager supplies up-to-date info, or when that lookup throws.
            List<CorpusInfo> corporaNotFound = new List<CorpusInfo>();
            foreach (CorpusInfo ci in ProjectInfo.RDProjectInfos.CorpusList)
            {
                if (ci.IsLocal())
                {
                    if (!CorpusFunctions.IsCorpusRegistered(ci.Guid))
                    {
                        corporaNotFound.Add(ci);
                        continue;
                    }
                    // corpus starts as the stored info and may be replaced by the manager's
                    // updated info. Whichever object is current is the one added to the missing
                    // list.
                    var corpus = ci;
                    try
                    {
                        if (!Directory.Exists(corpus.FullPath))
                            corpus = ProjectCorpusManager.Instance.GetUptoDateCorpusInfo(corpus, false);
                        if (!Directory.Exists(corpus.FullPath))
                            corporaNotFound.Add(corpus);
                    }
                    catch
                    {
                        corporaNotFound.Add(corpus);
                    }
                }
            }
            // Unlike TMs and TBs, no manager refresh follows the pruning here. The corpus manager
            // receives the pruned list through SetProjectParams further down.
            if (corporaNotFound.Count > 0)
            {
                if (isMulti)
                {
                    foreach (CorpusInfo ci in corporaNotFound)
                    {
                        ProjectInfo.RDProjectInfos.Remove(ci);
                    }
                    AutoSave();
                }
                foreach (CorpusInfo ci in corporaNotFound)
                {
                    string message = string.Format(RentaZoResourceManager.Instance.GetString("Project.HeavyResourceError.RD.Text"), ci.Name);
                    if (isMulti)
                        message += RentaZoResourceManager.Instance.GetString("Project.HeavyResourceError.BadRemoved.Text");
                    MailBox.Instance.AddNewMessage(message);
                }
            }
            ProjectCorpusManager.Instance.SetProjectParams(ProjectInfo.CoreInfo.ID, ProjectInfo.RDProjectInfos, CorpusSettingsManager, GetUserNamePovider(), ProjectInfo.CoreInfo.StrictSubLangMatchingLiveDocs);
            // Any previous Muse manager is disposed before a new one is built from the current
            // Muse infos and language pair, so re-initialising does not leave two alive.
            if (museProjectManager != null)
                museProjectManager.Dispose();
            museProjectManager = new ProjectMuseManager(ProjectInfo.MuseProjectInfos, ProjectInfo.LanguagePair);
        }

        /// <summary>
        /// For each language code that has a primary TM but no master TM, marks that primary as
        /// master. If several primaries share a code, the last one in the list wins. Example: A
        /// (en, master), B (de, primary), C (de, primary) gives langCodes {en} and map {de: C}, so
        /// only C becomes master.
        /// </summary>
        void promoteWorkingToMasterWhereNoMaster()
        {
            HashSet<string> langCodes = new HashSet<string>();
            Dictionary<string, TMProjectInfo> noMasterToInfo = new Dictionary<string, TMProjectInfo>();
            foreach (TMProjectInfo info in ProjectInfo.TMProjectInfos)
            {
                if (info.IsMaster)
                    langCodes.Add(info.LanguageCode);
                if (info.IsPrimary)
                    noMasterToInfo[info.LanguageCode] = info;
            }
            foreach (var code in noMasterToInfo.Keys)
            {
                if (!langCodes.Contains(code))
                    noMasterToInfo[code].IsMaster = true;
            }
        }

        /// <summary>
        /// Opens or closes the implicit term base of the term extraction session with this id; the
        /// else branch covers every false value.
        /// </summary>
        public void TEXUseAsTermBase(Guid texSessionId, bool useAsImplicitTB)
        {
            var tex = TEXSessionManager[texSessionId];
            if (useAsImplicitTB)
            {
                ProjectTBManager.Instance.OpenTEXTB(texSessionId, 
                    TermExtractionSessionsManager.GetTEXTBDir(ProjectDirectory, tex));
            }
            else if (!useAsImplicitTB)
            {
                ProjectTBManager.Instance.CloseTEXTTB(texSessionId);
            }
        }

        /// <summary>
        /// Runs the normal open-time resource initialisation, but against the directory of the
        /// project being cloned.
        /// </summary>
        public void InitProjectResourcesForClone(string sourceProjectDirectory)
        {
            initProjectResourcesOnOpenProject(sourceProjectDirectory);
        }

        /// <summary>
        /// Opens the project file located in ProjectDirectory through OnOpenDocument, passing false
        /// as the second argument.
        /// </summary>
        public void OpenProjectForPackageImport()
        {
            OnOpenDocument(GetProjectFilePath(ProjectDirectory), false); 
        }

        #endregion

        #region PACKAGES

        /// <summary>
        /// Adds only to the original list, which is the one SaveProjectPackageDetails persists;
        /// artificial entries are rebuilt on each load.
        /// </summary>
        internal void AddProjectPackageDetails(ProjectPackageDetails details)
        {
            this.originalPackageDetails.Add(details);
        }

        /// <summary>
        /// Returns a snapshot with original packages first and artificial ones after, copied into a
        /// new array and wrapped in an ImmutableList. Both backing lists must be non-null, which
        /// LoadProjectPackageDetails ensures. Example: 2 originals and 1 artificial give indices
        /// 0–1 for originals and 2 for the artificial one.
        /// </summary>
        public IReadOnlyList<ProjectPackageDetails> PackageDetails
        {
            get
            {
                List<ProjectPackageDetails> originalPackages = this.originalPackageDetails;
                List<ProjectPackageDetails> packages = this.artificialPackageDetails;

                var result = new ProjectPackageDetails[originalPackages.Count + packages.Count];
                int index = 0;

                foreach (var package in originalPackages)
                {
                    result[index] = package;
                    ++index;
                }

                foreach (var package in packages)
                {
                    result[index] = package;
                    ++index;
                }

                return new ImmutableList<ProjectPackageDetails>(result);
            }
        }

        static string GetSdlPackageNameFromImportPath(string path)
        {
            // Cuts the path at the last case-insensitive ".sdlppx" and returns the file name of
            // what remains without its extension. "C:\in\Job.sdlppx\a.xlf" gives "Job", while
            // "C:\in\My.Job.sdlppx\a.xlf" gives "My". A path without that text makes LastIndexOf
            // return -1, and Substring then throws ArgumentOutOfRangeException.
            path = path.Substring(0, path.LastIndexOf(".sdlppx", StringComparison.InvariantCultureIgnoreCase));
            return Path.GetFileNameWithoutExtension(path);
        }

        void LoadProjectPackageDetails()
        {
            // A null result from the loader becomes an empty list so that PackageDetails can
            // always enumerate it.
            originalPackageDetails = new ProjectPackageDetailsManager(this).LoadPackageDetails() ?? new List<ProjectPackageDetails>();
            artificialPackageDetails = new List<ProjectPackageDetails>(); // must be always available, even if project is not SDL

            if (!IsSDLPackageProject())
            {
                return;
            }

            // Selects package documents with no OriginalPackageId. All of them are grouped into
            // one synthesized package named after the first document's source path.
            var sdlDocs = TranslationInfos
                .Where(doc => !doc.OriginalPackageId.HasValue && doc.IsSDLPackageDocument)
                .ToArray();

            if (!sdlDocs.Any())
            {
                return;
            }

            string importedPackageName = GetSdlPackageNameFromImportPath(sdlDocs.First().SourceFilePath);

            // PackageId is a new random Guid on every load, so this entry's id is not stable
            // between loads. FileCount equals the number of grouped documents.
            var package = new ProjectSDLPackageDetails
            {
                PackageId = Guid.NewGuid(),
                PackageName = importedPackageName,
                ProjectName = ProjectInfo.CoreInfo.Name,
                FileCount = sdlDocs.Length,
            };
            this.artificialPackageDetails.Add(package);

            foreach (var doc in sdlDocs)
            {
                // Tags each grouped document with the synthesized id so that it can be matched to
                // that package entry.
                doc.ArtificialPackageId = package.PackageId;
            }
        }

        void SaveProjectPackageDetails()
        {
            // Only original details are written; the artificial entry is rebuilt by
            // LoadProjectPackageDetails.
            new ProjectPackageDetailsManager(this).SavePackageDetails(originalPackageDetails);
        }

        #endregion

        #region LQA

        /// <summary>
        /// Closes documents without actively referred LQA models
        /// </summary>
        List<DocumentInfo> updateDocumentsWithoutLQAModel(LQAModel lqaModel)
        {
            // Loads each translation's stored LQA model and handles only those that meet the
            // existing comment's condition. For those documents, diff views are closed first, then
            // the open document, then info.Document is cleared, and last lqaModel is saved with
            // the document's properties. The returned list holds every DocumentInfo changed this
            // way.
            List<DocumentInfo> updatedDocs = new List<DocumentInfo>();
            foreach (var info in TranslationInfos)
            {
                var docInfo = info.DocumentInfo;
                var currentModel = StorageService.LoadDocumentLQAModel(docInfo, null);
                if (currentModel.RevisionID == Guid.Empty) // not referring to an actual model
                {
                    CloseAllVersionDifViewsForDocument(info);

                    safeCloseTranslationDocument(info.Document);
                    info.Document = null;
                    StorageService.SaveDocumentPropertiesAndExtraInfos(docInfo, null, null, null, lqaModel);
                    updatedDocs.Add(docInfo);
                }
            }
            return updatedDocs;
        }

        /// <summary>
        /// Does nothing for null. Otherwise it runs the window manager's close on documentControl's
        /// thread through SyncInvoke, passing false, and waits for it to finish.
        /// </summary>
        void safeCloseTranslationDocument(Document doc)
        {
            if (doc != null)
                InvokeHelper.SyncInvoke(documentControl, (Action)(()=>((IAppModel)Application.ClientApplication.Instance).WindowManager.OnCloseDocument(doc, false)));
        }

        /// <summary>
        /// Acts only on Modified events in projects that are not local copies. Every event,
        /// whatever its kind, ends in projectAssignedResourceList_ListChanged, which autosaves.
        /// </summary>
        private void projectLQAAsssingmentChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
        {
            if (!IsLocalCopyProject && changeEvent == ProjectResourceRegistry.ResourceChangeEvent.Modified)
            {
                // Uses the LQA manager of the first target language, so at least one target
                // language code is required.
                var lqaManager = TranslationEnvironments[TargetLangCodes[0]].LQAManager;

                LQAModel newModel = lqaManager.Model;
                // When the manager's current model has a different name from the changed resource,
                // the manager is notified first and its model is re-read, so newModel reflects the
                // change.
                if (newModel.Name != changedResource.Name)
                {   // not my model
                    lqaManager.OnProjectResourcesChanged(sender, objectId, changedResource, changeEvent);
                    newModel = lqaManager.Model;
                }

                var refContents = updateDocumentsWithoutLQAModel(newModel);
                int numDocs = refContents.Count;
                string caption = RentaZoResourceManager.Instance.GetString("Project.LQAModelExtension.Caption");
                if (numDocs > 0)
                {
                    string message;
                    StringBuilder docNamesWithLangs = new StringBuilder();
                    // More than five updated documents produce a summary with the model name and
                    // the count, for example 6. Five or fewer are listed by name, for example
                    // three entries built by AddNiceDocNameToStringBuilder.
                    if (numDocs > 5)
                    {
                        message = String.Format(RentaZoResourceManager.Instance.GetString("Project.LQAModelExtensionMany.Text"), newModel.Name, numDocs);
                    }
                    else
                    {
                        foreach (DocumentInfo docInfo in refContents)
                        {
                            AddNiceDocNameToStringBuilder(docNamesWithLangs, docInfo.Name, docInfo.TargetLangCode);
                        }
                        message = String.Format(RentaZoResourceManager.Instance.GetString("Project.LQAModelExtension.Text"), newModel.Name, docNamesWithLangs.ToString());
                    }

                    // Shown on the thread of the project's parent form.
                    MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(base.parentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            projectAssignedResourceList_ListChanged(sender, objectId, changedResource, changeEvent);
        }

        /// <summary>
        /// Each entry starts on a new line with an indented dash. From the second entry on, a comma
        /// precedes the line break, and a non-empty language code is added in parentheses. Example:
        /// calls with ("a.docx","de") and then ("b.docx",null) give "\r\n   - a.docx (de), \r\n   -
        /// b.docx".
        /// </summary>
        public static void AddNiceDocNameToStringBuilder(StringBuilder sb, string name, string langcode)
        {
            if (sb.Length > 0) sb.Append(", "); 
            sb.Append("\r\n   - ");
            sb.Append(name);
            if (!String.IsNullOrEmpty(langcode))
                sb.Append(" (" + langcode + ")");
        }

        /// <summary>
        /// Any change to the project's assigned resources just triggers an autosave.
        /// </summary>
        private void projectAssignedResourceList_ListChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
        {
            AutoSave();
        }

        #endregion

        private void handleUnavailableResourceNotification(string resourceTypeString, List<ResourceRef> missingResources)
        {
            // A null or empty list is rejected with ArgumentNullException.
            if (missingResources == null || missingResources.Count == 0)
                throw new ArgumentNullException();
            bool foundRemote = false;
            bool foundLocal = false;
            // Posts at most two mailbox messages: one for the first local resource
            // (IsMyComputerUrl) and one for the first remote resource. The resource key is built
            // by appending resourceTypeString. Example: three missing local TMs and one remote TM
            // give two messages.
            foreach (ResourceRef res in missingResources)
            {
                if (!foundLocal && Defines.IsMyComputerUrl(res.Url))
                {
                    string message = "Project.LightResourceNotFound.Message." + resourceTypeString;
                    string messageFormatted = RentaZoResourceManager.Instance.GetResFxString(message, null);
                    string caption = RentaZoResourceManager.Instance.GetResFxString("Project.LightResourceNotFound.Caption", null);
                    MailBox.Instance.AddNewMessage(messageFormatted);
                    foundLocal = true;
                }
                else if (!foundRemote &&!Defines.IsMyComputerUrl(res.Url))
                {
                    string message = "Project.RemoteLightResourceUnavailable.Message." + resourceTypeString;
                    string messageFormatted = RentaZoResourceManager.Instance.GetResFxString(message, null);
                    string caption = RentaZoResourceManager.Instance.GetResFxString("Project.RemoteLightResourceUnavailable.Caption", null);
                    MailBox.Instance.AddNewMessage(messageFormatted);
                    foundRemote = true;
                }
            }
        }

        /// <summary>
        /// Aborts opening by throwing RentazoDemoException when an activation check fails. It can
        /// also rewrite pInfo in place so that only local TMs and TBs remain.
        /// </summary>
        void CheckLicenceRestrictions(ProjectInfo pInfo)
        {
            if (IsLocalCopyProject && ActivationChecker.NeedsActivation(99))
            {
                throw new RentazoDemoException();
            }

            if (ActivationHandler.GetAuthCode(28) == 203)
            {
                // The project counts as too large unless it has exactly one translation and at
                // most one TM, so zero translations also count.
                bool tooMany = pInfo.TranslationInfos.Count != 1 || pInfo.TMProjectInfos.Count > 1;
                if (tooMany)
                {
                    if (ActivationChecker.PermanentCALConfigured)
                    {
                        // With a permanent CAL configured, the user is offered the reclaim form.
                        // Opening continues only if the form returns true and the auth code check
                        // no longer returns 203.
                        if (!ActivationChecker.ShowReclaimCALLicenseForm() || ActivationHandler.GetAuthCode(28) == 203)
                        {
                            throw new RentazoDemoException();
                        }
                    }
                    else
                    {
                        string caption = RentaZoResourceManager.Instance.GetString("Project.DemoBadProjectOpen.Caption");
                        string text = RentaZoResourceManager.Instance.GetString("Project.DemoBadProjectOpen.Text");
                        MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(base.parentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        throw new RentazoDemoException();
                    }
                }
            }
            // When this check fails, any non-local TM or TB triggers an OK/Cancel prompt. Cancel
            // aborts. OK replaces both collections with new ones holding only the local entries,
            // kept in their original order.
            if (ActivationHandler.GetAuthCode(104) != 1)
            {
                bool hasEntOnly = false;
                foreach (TMProjectInfo tmpi in pInfo.TMProjectInfos)
                {
                    if (tmpi.GlobalInfo.TMType != TMType.Local)
                        hasEntOnly = true;
                }
                foreach (TBProjectInfo tbpi in pInfo.TBProjectInfos)
                {
                    if (tbpi.GlobalInfo.TBType != TBType.Local)
                        hasEntOnly = true;
                }
                if (hasEntOnly)
                {
                    string caption = RentaZoResourceManager.Instance.GetString("Project.FreelanceBadProjectOpen.Caption");
                    string text = RentaZoResourceManager.Instance.GetString("Project.FreelanceBadProjectOpen.Text");
                    DialogResult result = MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(base.parentForm, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        throw new RentazoDemoException();
                    }
                    TMProjectInfoCollection newTms = new TMProjectInfoCollection();
                    foreach (TMProjectInfo tmpi in pInfo.TMProjectInfos)
                    {
                        if (tmpi.GlobalInfo.TMType == TMType.Local)
                            newTms.Add(tmpi);
                    }
                    TBProjectInfoCollection newTbs = new TBProjectInfoCollection();
                    foreach (TBProjectInfo tbpi in pInfo.TBProjectInfos)
                    {
                        if (tbpi.GlobalInfo.TBType == TBType.Local)
                            newTbs.Add(tbpi);
                    }
                    pInfo.TMProjectInfos = newTms;
                    pInfo.TBProjectInfos = newTbs;
                }
            }
        }

        /// <summary>
        /// Opens the project's storage service. A newer database format shows a warning and
        /// cancels. A required migration cancels with a message for local copies and throws a
        /// UserException otherwise. Other exceptions propagate unchanged.
        /// </summary>
        public void PrepareDBConnection()
        {
            try {
                StorageService = new SqlCeStorageService(ProjectDirectory, ProjectGuid, GetTranslationDocumentProjectContext(), false);
            } catch (FutureDatabaseException) {
                MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Project.Open.BadVersion.Text"),
                    RentaZoResourceManager.Instance.GetString("Project.Open.BadVersion.Caption"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                throw new ProcessingCancelledException();
            } catch (DBMigrationRequiredException) {
                if (IsLocalCopyProject) {
                    MessageBoxEx.ShowFromUIThread(
                        RentaZoResourceManager.Instance.GetString("Project.LocalCopy.MigrateNotSupported.Text"),
                        RentaZoResourceManager.Instance.GetString("Project.LocalCopy.MigrateNotSupported.Caption"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    throw new ProcessingCancelledException();
                } else {
                    throw new UserException(ExceptionMessageSources.ResourceManager, "ProjectDocument.MigrationNotSupported");
                }
            }
        }

        internal void RestoreOpenedDocuments()
        {
            ProjectTranslationDocumentInfoCollection openedDocuments = new ProjectTranslationDocumentInfoCollection();
            // Walks a copy of the saved open-document GUIDs and resolves each one in translation
            // infos first, then in view infos. GUIDs found in neither are skipped.
            foreach (Guid guid in this.ProjectInfo.StateInfo.OpenDocumentGuids.ToArray())
            {
                if (TranslationInfos[guid] != null)
                {
                    openedDocuments.Add(TranslationInfos[guid]);
                }
                else if (ViewInfos[guid] != null)
                {
                    openedDocuments.Add(ViewInfos[guid]);
                }
            }
            openMultipleDocuments(openedDocuments);
        }

        /// <summary>
        /// Opens the documents in order without activating them, and stops at the first one
        /// ShowTranslationDocument reports as failed, so later ones stay closed.
        /// </summary>
        void openMultipleDocuments(ProjectTranslationDocumentInfoCollection documents)
        {
            foreach (ProjectTranslationDocumentInfo pdi in documents)
            {
                if (!ShowTranslationDocument(pdi, false, false))
                    break;
            }
        }

        /// <summary>
        /// Only the first document is passed true for both flags. As with openMultipleDocuments,
        /// the loop stops at the first failure.
        /// </summary>
        public void OpenMultipleDocumentActivateFirst(ProjectTranslationDocumentInfoCollection documents)
        {
            bool first = true;
            foreach (ProjectTranslationDocumentInfo documentInfo in documents)
            {
                if (!ShowTranslationDocument(documentInfo, first, first))
                {
                    break;
                }
                first = false;
            }
        }

        /// <summary>
        /// Shows the saved active document when its GUID resolves in translation or view infos. An
        /// unresolved GUID, or no saved GUID at all, shows the project itself instead.
        /// </summary>
        internal void RestoreActiveDocument()
        {
            if (this.ProjectInfo.StateInfo.ActiveDocumentGuid != null)
            {
                ProjectTranslationDocumentInfo activeDocumentInfo =
                    this.TranslationInfos[this.ProjectInfo.StateInfo.ActiveDocumentGuid.Value] ??
                    this.ViewInfos[this.ProjectInfo.StateInfo.ActiveDocumentGuid.Value];
                if (activeDocumentInfo != null)
                    ((IAppModel)Application.ClientApplication.Instance).WindowManager.OnShowDocument(activeDocumentInfo.Document, true);
                else
                    ((IAppModel)Application.ClientApplication.Instance).WindowManager.OnShowDocument(this, true);
            }
            else
            {
                this.ProjectInfo.StateInfo.ActiveDocumentGuid = null;
                ((IAppModel)Application.ClientApplication.Instance).WindowManager.OnShowDocument(this, true);
            }
        }
	}
}
