/*
 * Makes a new local project from an existing local one. It loads project.mprx from the old folder
 * and gives the loaded info a new identity in place. Projects with a parent template are recreated
 * through CreateProjectFromTemplateJob from the template file kept in the old folder. Other
 * projects get a new ProjectDocument under the projects path with a new database, and light
 * resources are copied over if requested. Settings flags empty the TM/termbase, corpus and
 * light-resource sections before creation. Static helpers check names and produce a clone name
 * that is not used by any project folder or archived project.
 */
using System;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Project.LogicAndData;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.MonolingualReview;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Security.Client;
using RentaZo.TranslationMemory;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using System.Windows.Forms;
using System.IO;

namespace RentaZo.Project.LogicAndData
{
    public class LocalProjectCloneHelper
    {
        public void CloneLocalProject(LocalProjectCloneSettings settings)
        {
            // The loaded info is changed in place and becomes the clone's info, so nothing is
            // written back to the old project.
            ProjectInfo oldProjectInfo = ProjectDocument.LoadProjectInfo(Path.Combine(settings.OldProjectDirectory, "project.mprx"));

            // Must run before either branch so the new ID, name and master type are used when
            // creating the project and its database.
            ChangeProjectInfo(oldProjectInfo, settings);

            if (!String.IsNullOrEmpty(oldProjectInfo.CoreInfo.ParentTemplateName))
            {
                CloneTemplateProject(oldProjectInfo, settings);
            }
            else
            {
                CloneProject(oldProjectInfo, settings);
            }
        }

        private void CloneProject(ProjectInfo projectInfo, LocalProjectCloneSettings settings)
        {
            // The new folder is named after the clone name; GetUniqueNameForLocalProjectClone or
            // ValidateProjectName check that no folder of that name exists.
            string projectDirectory = Path.Combine(UserApplicationData.Instance.ProjectsPath, settings.ProjectName);
            var projectdocument = InitializeProjectDocumentForClone(projectInfo, projectDirectory);

            // The result is ignored; a failure to inherit global settings is only logged and the
            // clone goes on.
            TryInitializeProject(projectdocument);

            if (settings.CloneLightResources)
            {
                projectdocument.InitProjectResourcesForClone(settings.OldProjectDirectory);
            }

            // The database gets the new ID set by ChangeProjectInfo.
            CreateDatabase(projectdocument.ProjectDirectory, projectInfo.CoreInfo.ID, projectdocument.GetTranslationDocumentProjectContext());

            projectdocument.FinalizeProjectCreation(false, true);

            ClientAppBase.Instance.DocTypeManager.SaveDocument(projectdocument, projectDirectory);

            // By now the project has been saved, so a cleanup failure is logged and not raised.
            try
            {
                ProjectCleanup(projectdocument, false);
            }
            catch (Exception ex)
            {
                Log.WriteError("Project Cleanup failed during local project clone", ex);
            }
        }

        /// <summary>
        /// Builds the document in memory from the changed info; nothing is read from or written to
        /// disk here.
        /// </summary>
        private ProjectDocument InitializeProjectDocumentForClone(ProjectInfo projectInfo, string projectDirectory)
        {
            ProjectDocument projectDocument = new ProjectDocument();
            projectDocument.ProjectInfo = projectInfo;
            projectDocument.Description = projectInfo.CoreInfo.Description;
            projectDocument.ProjectDirectory = projectDirectory;
            projectDocument.blockSaving = false;
            projectDocument.Name = projectInfo.CoreInfo.Name;

            return projectDocument;
        }

        private void CloneTemplateProject(ProjectInfo projectInfo, LocalProjectCloneSettings settings)
        {
            string oldProjectDirectory = settings.OldProjectDirectory;
            string templateFileName = Path.Combine(oldProjectDirectory, ProjectTemplateManager.TemplateFileName);

            // The template-based path needs the template file copied into the old project folder;
            // without it the clone stops with FileNotFoundException.
            if (!File.Exists(templateFileName))
                throw new FileNotFoundException("Template file not found for project clone.");

            ProjectTemplateData projectTemplateData;
            using (Stream stream = File.OpenRead(templateFileName))
            {
                projectTemplateData = (ProjectTemplateData)ResourceManager.Instance.GetHandler("ProjectTemplate").LoadDataContent(stream, null);
            }

            // A handler that returns null instead of throwing is turned into
            // FailedToLoadTemplateException.
            if (projectTemplateData == null)
            {
                Log.WriteError("Failed to load template file for project clone");
                throw new FailedToLoadTemplateException(templateFileName);
            }

            // Sections the user chose not to clone are emptied before project creation, so the new
            // project does not get them.
            ChangeTemplateData(projectTemplateData, settings);

            CreateProjectFromTemplateParams cpftParams = GetCreateProjectFromTemplateParams(projectInfo, projectTemplateData);
            CreateProjectFromTemplateDocSourceParams createProjectFromTemplateDocSourceParams = GetCreateProjectFromTemplateDocSourceParams(projectInfo, projectTemplateData);

            var projectdocument = InitializeProjectDocumentForClone(projectInfo, oldProjectDirectory);

            var projectDocumentParentForm = GetProjectDocumentParentForm(projectdocument);


            // Finalizing, saving and cleanup happen only when creation succeeds; on failure the
            // method returns without an exception and saves nothing.
            if (CreateProjectFromTemplateJob.CreateProject(projectDocumentParentForm, projectdocument, cpftParams, createProjectFromTemplateDocSourceParams, out _))
            {
                projectdocument.FinalizeProjectCreation(true, true);

                ((IClientApplication)ClientApplication.Instance).SaveProject(projectdocument);

                try
                {
                    ProjectCleanup(projectdocument, true);
                }
                catch (Exception ex)
                {
                    Log.WriteError("Project Cleanup failed during local project clone from template", ex);
                }
            }
        }

        /// <summary>
        /// Uses the form hosting the document's control if there is one, otherwise the current
        /// thread's parent form.
        /// </summary>
        private IParentForm GetProjectDocumentParentForm(ProjectDocument projectDocument)
        {
            var projectControl = projectDocument.DocumentControl;
            if (projectControl != null)
            {
                var projDocParentForm = ParentForm.CreateParentForm(projectControl.ParentForm);
                return projDocParentForm;
            }
            else
            {
                return ThreadParentFormHelper.CurrentThreadsParentForm;
            }
        }

        private void ChangeTemplateData(ProjectTemplateData templateData, LocalProjectCloneSettings settings)
        {
            if (!settings.CloneTMsAndTBs)
            {
                templateData.ProjectTMs = new TemplateTranslationMemoryResources();
                templateData.ProjectTBsEx = new TemplateTermBaseResources();
            }

            if (!settings.CloneCorpora)
            {
                templateData.ProjectCorpora = new TemplateHeavyResources<TemplateCorpusResourceInfo>();
            }

            if (!settings.CloneLightResources)
            {
                templateData.ProjectLightResorces = new TemplateLightResources();
            }

            // Project users are always dropped from the template, whatever the settings; this step
            // is skipped when there is no user list.
            if (templateData.Users != null && templateData.Users.ProjectUsers != null) {
                templateData.Users.ProjectUsers.Clear();
            }
        }

        private void ProjectCleanup(ProjectDocument projectDocument, bool fromTemplate)
        {
            // Only the template path disposes the storage service; the cast throws if the service
            // is not a StorageServiceBase, which the callers' catch blocks log.
            if (fromTemplate)
            {
                ((StorageServiceBase)projectDocument.StorageService).Dispose();
            }

            projectDocument.RemoveEventHandlers();
        }

        private CreateProjectFromTemplateParams GetCreateProjectFromTemplateParams(ProjectInfo projectInfo,
            ProjectTemplateData templateData)
        {
            // A template stored on this computer gets no remote info; any other URL is wrapped in
            // a RemoteResourceInfo.
            ResourceInfo resInfo = new ResourceInfo()
            {
                RemoteInfo = Defines.IsMyComputerUrl( projectInfo.CoreInfo.ParentTemplateUrl ) ? null :  new RemoteResourceInfo(projectInfo.CoreInfo.ParentTemplateUrl),
                Name = projectInfo.CoreInfo.ParentTemplateName
            };

            // All values come from the already changed core info, so the template job creates the
            // project under the clone's name.
            return new CreateProjectFromTemplateParams(projectInfo.CoreInfo.Name, projectInfo.CoreInfo.ClientID,
                                                       projectInfo.CoreInfo.ProjectID, projectInfo.CoreInfo.Subject,
                                                       projectInfo.CoreInfo.Domain, projectInfo.CoreInfo.Description,
                                                       projectInfo.CoreInfo.SourceLangCode, projectInfo.CoreInfo.TargetLangCodes,
                                                       resInfo, templateData);
        }

        private CreateProjectFromTemplateDocSourceParams GetCreateProjectFromTemplateDocSourceParams(ProjectInfo projectInfo,
            ProjectTemplateData templateData)
        {
            // Built with an empty document list, so the template job is given no source documents
            // to import.
            var srcParams = new CreateProjectFromTemplateDocSourceParams(new System.Collections.Generic.List<String>(),
                                                                         false, "");

            return srcParams;
        }

        /// <summary>
        /// Changes the info in place. New ID, clone name, current Windows user and local time;
        /// master GUID set to the new ID and type set to Master. Server, source-connection and
        /// handoff links and discussion-topic references are cleared. TM/TB and corpus collections
        /// are emptied when not cloned; light resources are left to the caller.
        /// </summary>
        public void ChangeProjectInfo(ProjectInfo projectInfo, LocalProjectCloneSettings settings)
        {
            projectInfo.CoreInfo.ID = Guid.NewGuid();
            projectInfo.CoreInfo.Name = settings.ProjectName;
            projectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
            projectInfo.CoreInfo.CreationDate = DateTime.Now;
            projectInfo.ServerProjectConnectInfo = null;
            projectInfo.CoreInfo.MasterProjectGuid = projectInfo.CoreInfo.ID;
            projectInfo.CoreInfo.MasterProjectName = string.Empty;
            projectInfo.CoreInfo.Type = RentaZo.TranslationEnvironment.ProjectType.Master;
            projectInfo.CoreInfo.ServerURL = null;
            projectInfo.SourceConnectionInfo = null;
            projectInfo.ServerHandoffInfo = null;

            projectInfo.DocumentsWithDiscussionTopics = new System.Collections.Generic.List<Guid>();

            if (!settings.CloneTMsAndTBs)
            {
                projectInfo.TMProjectInfos = new RentaZo.TranslationMemory.Common.TMProjectInfoCollection();
                projectInfo.TBProjectInfos = new RentaZo.Termbase.Common.TBProjectInfoCollection();
            }

            if (!settings.CloneCorpora)
            {
                projectInfo.RDProjectInfos = new RentaZo.ReferenceDocuments.Common.CorpusCollection();
            }
        }

        private void CreateDatabase(string projectPath, Guid projectID, IProjectContext projectContext)
        {
            SqlCeStorageService.CreateDatabase(projectPath, projectID, projectContext);
        }

        /// <summary>
        /// Returns false after logging if inheriting global settings throws; never rethrows.
        /// </summary>
        private bool TryInitializeProject(ProjectDocument projectdocument)
        {
            try
            {
                projectdocument.InheritGlobalSettings();
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteError("TryInitializeProject failed", ex);
            }
            return false;
        }

        /// <summary>
        /// The localized template is formatted with the project name. Then " 2", " 3" and so on are
        /// added until the name is free. For example, if the first candidate X and "X 2" are both
        /// taken, the result is "X 3".
        /// </summary>
        public static string GetUniqueNameForLocalProjectClone(string projectName)
        {
            string templateMessage = RentaZoResourceManager.Instance.GetTrickyString("LocalProject.Clone.FileNameTemplate", null);
            string firstCandidate = String.Format(templateMessage, projectName);
            string uniqueName = firstCandidate;

            int i = 2;
            while (!ValidateProjectNotExistsWithName(uniqueName))
            {
                uniqueName = String.Format("{0} {1}", firstCandidate, i);
                ++i;
            }

            return uniqueName;
        }

        /// <summary>
        /// True only when the trimmed name is non-empty, has no invalid characters or reserved
        /// names, and is not used by a project folder or an archived project.
        /// </summary>
        public static bool ValidateProjectName(string projectName)
        {
            return ValidateProjectHasValidName(projectName) && ValidateProjectNotExistsWithName(projectName);
        }

        static bool ValidateProjectHasValidName(string projectName)
        {
            // Trimming happens only for this check; a null name throws here.
            projectName = projectName.Trim();

            if (projectName == "" || TextTools.HasInvalidCharsOrReservedNames(projectName)) {
                return false;
            }

            return true;
        }

        static bool ValidateProjectNotExistsWithName(string projectName)
        {
            // An empty name counts as not existing; the empty case is rejected by
            // ValidateProjectHasValidName instead.
            if (projectName != "")
            {
                string projectDirectory = Path.Combine(UserApplicationData.Instance.ProjectsPath, projectName);

                // Archived projects are compared ignoring case. The folder check depends on how
                // the file system compares names.
                if (Directory.Exists(projectDirectory)
                    || ArchiveProjectController.Instance.ArchivedProjects.Any(p => String.Equals(p.Name, projectName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
