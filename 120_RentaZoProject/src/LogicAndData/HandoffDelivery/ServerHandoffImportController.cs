/*
 * Imports handoff packages into a local project in one of two modes. In server mode, built from
 * ServerHandoffPackageImportParams, it asks the project server to prepare packages and downloads
 * each one into a folder under the project. It then reads each package's HandoffPackageInfo.xml,
 * runs the base import on it, and opens a newly created project on the UI thread. In package-file
 * mode, the caller supplies the package info and the base import runs directly. Overrides update
 * existing documents in place, strip the master project name from resource names, and warn before
 * an update removes or overwrites documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.TranslationEnvironment;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Utils;

namespace RentaZo.Project.LogicAndData.HandoffDelivery 
{
    public class ServerHandoffImportController : HandoffImportController
    {
        /// <summary>
        /// Stays null in the package-file constructors; verifyBeforeUpdate relies on that to skip
        /// its check.
        /// </summary>
        private ServerHandoffPackageImportParams importParams;
        /// <summary>
        /// Set only by the server-mode constructor; downloaded packages are written here as
        /// numbered .mqout files.
        /// </summary>
        private string packageFolderPath;
        /// <summary>
        /// Decides the path taken in DoJob, updateProgress and Execute; only the server-mode
        /// constructor sets it to true.
        /// </summary>
        private bool downloadPackages;

        /// <summary>
        /// Wraps the Windows Forms owner into an IParentForm and continues with the server-mode
        /// constructor.
        /// </summary>
        public ServerHandoffImportController(ServerHandoffPackageImportParams importParams, System.Windows.Forms.Form ownerForm)
            : this(importParams, ParentForm.CreateParentForm(ownerForm))
        {           
        }
        
        public ServerHandoffImportController(ServerHandoffPackageImportParams importParams, IParentForm ownerForm)
        {
            if (importParams == null)
            {
                throw new ArgumentNullException();
            }

            downloadPackages = true;

            this.importParams = importParams;
            this.ownerForm = ownerForm;

            // A fixed subfolder of the project folder, so repeated imports into the same folder
            // share it.
            packageFolderPath = Path.Combine(importParams.ProjectFolder, "Server Handoff Packages");

            // A new project takes its folder, name and server URL from the parameters. An update
            // instead opens the project being updated, unless it is already the current project.
            if (!importParams.Update)
            {
                newProjectDirectory = importParams.ProjectFolder;
                newProjectName = importParams.ProjectName;
                projectServerUrl = importParams.ServerUrl;
                updateExistingProject = false;
            }
            else
            {
                // Single throws if the registry holds no entry, or more than one, with the Guid of
                // the project to update.
                ProjectAdminInfoBlock project = ProjectRegisty.projectList.Single(p => p.CoreInfo.ID.Equals(importParams.GuidOfProjectToUpdate));

                if (RentaZo.Application.ClientApplication.Instance.CurrentProjectDocument == null || RentaZo.Application.ClientApplication.Instance.CurrentProjectDocument.ProjectGuid != project.CoreInfo.ID)
                {
                    ClientApplication.Instance.OpenProject(ProjectDocument.GetProjectFilePath(project.ProjectFolderFullPath));
                }
                updateExistingProject = true;
            }

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.Description");
        }

        /// <summary>
        /// Package-file mode: the package info is already read, and the server URL comes from
        /// inside the package rather than from parameters.
        /// </summary>
        public ServerHandoffImportController(HandoffPackageInfo packageInfo, string packagePath, IParentForm ownerForm)
            : base(packageInfo, packagePath, ownerForm)
        {
            downloadPackages = false;
            projectServerUrl = packageInfo.ServerHandoffPackageInfo.ServerAddress;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.Description.PackageFile");
        }

        /// <summary>
        /// Package-file mode for an already loaded project document, with package details and
        /// import settings supplied by the caller.
        /// </summary>
        public ServerHandoffImportController(HandoffPackageInfo packageInfo, ProjectDocument projectDoc, ProjectHandoffPackageDetails packageDetails, HandoffPackageImportSettings importSettings, IParentForm parentForm) 
            : base(packageInfo, projectDoc, packageDetails, importSettings, parentForm)
        {
            downloadPackages = false;
            projectServerUrl = packageInfo.ServerHandoffPackageInfo.ServerAddress;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.Description.PackageFile");

        }

        /// <summary>
        /// Runs the job behind a progress form and blocks until that form closes. It returns
        /// projectFilePath if set, otherwise the path of projectDoc. Null means the user declined
        /// the existing-project check, the job failed or was cancelled, or neither path is known.
        /// </summary>
        public override string Execute(bool updateOpenProject = false)
        {
            updateExistingProject = updateOpenProject;

            // We ask for the project before downloading the packages.
            if (!this.downloadPackages && !this.updateExistingProject && !this.CheckExistingProjects())
            {
                return null;
            }

            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);

            if (hadError || JobInfo.IsCancelled)
            {
                return null;
            }

            if (projectFilePath != null)
            {
                TrackHandoffPackageImportedEvent();
                return projectFilePath;
            }
            if (projectDoc != null)
            {
                TrackHandoffPackageImportedEvent();
                return projectDoc.GetProjectFilePath();
            }

            return null;
        }

        /// <summary>
        /// Server mode downloads first and then runs the base import once per package; package-file
        /// mode runs the base import on its single package.
        /// </summary>
        public override void DoJob()
        {
            if (downloadPackages)
            {
                this.doDownloadAndImportPackages();
            }
            else
            {
                base.DoJob();
            }
        }

        /// <summary>
        /// First throws InvalidOperationException if the package lists no change for docGuid.
        /// </summary>
        protected override WorkflowInfo getDocumentWorkflowInfo(Guid docGuid)
        {
            ServerHandoffDocument shd = packageInfo.ServerHandoffPackageInfo.DocumentChanges.First(x => x.DocumentId == docGuid);
            return new WorkflowInfo 
                       {
                           //We need to convert it to local time! StampCreator always calls TimeStamp.UtcNow
                           Deadline = new TimeStamp(shd.Deadline.ToLocalTime()), 
                           Role = shd.Role
                       };
        }

        /// <summary>
        /// Skips documents in processedDocumentGuids. For each other document listed in the package
        /// changes, it resets the read-only reasons for the new role and stores the deadline,
        /// converted to local time, and the role in the workflow info. It then saves that workflow
        /// info.
        /// </summary>
        protected override void processDocumentMetadataChanges()
        {
            foreach (ServerHandoffDocument shd in packageInfo.ServerHandoffPackageInfo.DocumentChanges)
            {
                if (!processedDocumentGuids.Contains(shd.DocumentId))
                {
                    updateReadOnlyReasonsInDocument(shd.DocumentId, shd.Role);
                    projectDoc.TranslationInfos[shd.DocumentId].Deadline = new TimeStamp(shd.Deadline.ToLocalTime());
                projectDoc.TranslationInfos[shd.DocumentId].WorkflowInfo.BasicWorkflowInfo.Role = shd.Role;
                    projectDoc.StorageService.SaveDocumentWorkflowInfo(projectDoc.TranslationInfos[shd.DocumentId].DocumentInfo, projectDoc.TranslationInfos[shd.DocumentId].WorkflowInfo);
                }
            }
        }

        /// <summary>
        /// Maps the assigned role to a translation state and applies it to the read-only reasons of
        /// every row. The change sits between two minor versions: HandoffUpdateReadOnlyReasons is
        /// created before the rows change and HandoffRestorePreviousReadOnlyReasons after the save.
        /// </summary>
        private void updateReadOnlyReasonsInDocument(Guid docGuid, ushort assignedRole)
        {
            ushort projectState = DocumentAssignmentRoles.GetTranslationStateForAssignmentRole(assignedRole);
            projectDoc.VersionController.CreateMinor(projectDoc.TranslationInfos[docGuid].DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.HandoffUpdateReadOnlyReasons, projectDoc.CreatedBy, null));
            using (TranslationDocumentScope td = new TranslationDocumentScope(projectDoc.TranslationInfos[docGuid], projectDoc))
            {
                for (int i = 0; i < td.Document.RowCount; i++)
                {
                    // The cast requires every row to be a TranslationRowImpl; any other row type
                    // throws InvalidCastException.
                    HandoffHelper.SetReadOnlyReasonsOnImport(((TranslationRowImpl)td.Document[i]).__Decoration, projectState, true);
                }
                // The save is attributed to the project's CreatedBy user, not to whoever runs the
                // import.
                td.Document.SaveDocument(new SavePreferences(projectDoc.ProjectInfo.CoreInfo.CreatedBy));
            }
            projectDoc.VersionController.CreateMinor(projectDoc.TranslationInfos[docGuid].DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.HandoffRestorePreviousReadOnlyReasons, projectDoc.CreatedBy, null));
        }

        /// <summary>
        /// While downloading, progress is the read position of inputFileStream against its length
        /// in bytes. When no stream is open, the progress values are left as they are.
        /// </summary>
        protected override void updateProgress()
        {
            if (downloadPackages)
            {
                if (inputFileStream != null)
                {
                    this.JobInfo.MaxProgress = (int)inputFileStream.Length;
                    this.JobInfo.CurrentProgress = (int)inputFileStream.Position;
                }
            }
            else
            {
                base.updateProgress();
            }
        }
        
        /// <summary>
        /// Strips a leading master project name and any spaces after it, then prefixes a counter
        /// tag. Example: master "Alpha" and resource "Alpha TM" give "TM" with counter 0 and
        /// "[SHO2] TM" with counter 2. A resource named exactly "Alpha" keeps its name.
        /// </summary>
        protected override string GetResourceNameIfNewImported(string originalNameOfResource, int uniqueNameCounter)
        {
            string resourceName = originalNameOfResource;
            // If the name starts with the master project's name, we need to get rid of it.
            if (resourceName != packageInfo.MasterProjectName && resourceName.StartsWith(packageInfo.MasterProjectName))
            {
                resourceName = resourceName.Substring(packageInfo.MasterProjectName.Length);
            }
            // remove the leading spaces
            while (resourceName.Length > 0 && resourceName[0] == ' ')
            {
                resourceName = resourceName.Substring(1);
            }

            String variablePart = "";
            // A counter of 0 or less adds no tag.
            if (uniqueNameCounter > 0)
            {
                variablePart = string.Format("[SHO{0}] ", uniqueNameCounter);
            }

            return string.Format("{0}{1}", variablePart, resourceName);
        }
        
        /// <summary>
        /// New documents, and every import into an existing project, go through the base import.
        /// Only a document already present while ImportIntoExistingProject is false is updated in
        /// place here.
        /// </summary>
        protected override void processDocumentAddToProject(ImportTask importTask, Guid docGuid)
        {
            if (projectDoc.TranslationInfos[docGuid] == null || ImportIntoExistingProject)
            {
                base.processDocumentAddToProject(importTask, docGuid);
                return;
            }
            // Existing document: update the document.
            if (projectDoc.IsTranslationDocumentIncludedInView(docGuid))
            {
                foreach (ProjectTranslationDocumentInfo view in projectDoc.GetViewsOfTranslationDocument(this.projectDoc.TranslationInfos[docGuid].DocumentInfo.DocumentGuid))
                {
                    projectDoc.RemoveDocument(view);
                }
            }

            // The same pair of minor versions as in updateReadOnlyReasonsInDocument surrounds this
            // in-place update.
            projectDoc.VersionController.CreateMinor(projectDoc.TranslationInfos[docGuid].DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.HandoffUpdateReadOnlyReasons, projectDoc.CreatedBy, null));
            using (TranslationDocumentScope td = new TranslationDocumentScope(projectDoc.TranslationInfos[docGuid], projectDoc))
            {
                // Save the workflow info
                ServerHandoffDocument shd = packageInfo.ServerHandoffPackageInfo.DocumentChanges.Single(c => td.Document.DocumentGuid == c.DocumentId);

                // The Single above throws unless exactly one package change has this document's
                // Guid. Its deadline is converted to local time, as in getDocumentWorkflowInfo.
                projectDoc.TranslationInfos[docGuid].Deadline = new TimeStamp(shd.Deadline.ToLocalTime()); 
                projectDoc.TranslationInfos[docGuid].WorkflowInfo.BasicWorkflowInfo.Role = shd.Role;
                projectDoc.StorageService.SaveDocumentWorkflowInfo(projectDoc.TranslationInfos[docGuid].DocumentInfo, projectDoc.TranslationInfos[docGuid].WorkflowInfo); 

                // The updater applies the imported rows to the open document. The callback lets it
                // load any earlier minor version of the document by major and minor number.
                HandoffBilingXliffUpdater updater = new HandoffBilingXliffUpdater(
                    td.Document.Accessor,
                    (major, minor) => projectDoc.VersionController.LoadMinorVersion(td.Document.DocumentInfo, major, minor, true));
                
                updater.UpdateDocument(td.Document.Accessor, importTask.Content.RowsAsReadOnly(), importTask.ExternalPreviewInfo);
                td.Document.SetFullSaveNeeded();
                td.Document.SaveDocument(new SavePreferences(projectDoc.ProjectInfo.CoreInfo.CreatedBy));
            }
            projectDoc.VersionController.CreateMinor(projectDoc.TranslationInfos[docGuid].DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.HandoffRestorePreviousReadOnlyReasons, projectDoc.CreatedBy, null));
        }
        
        /// <summary>
        /// Downloads every package first, then imports them one at a time in download order,
        /// reading each one's package info before its import.
        /// </summary>
        private void doDownloadAndImportPackages()
        {
            string[] downloadedPackages;
            // False covers a server job with no packages and a cancellation during download.
            if(!doDownloadPackages(out downloadedPackages))
            {
                // There was an error or no packages.
                return;
            }

            JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.ImportingPackages"));
            this.JobInfo.LogInfo(CommonProgressTexts.Start);

            // Import packages one by one.
            foreach (string downloadedPackage in downloadedPackages)
            {
                // packagePath and a fresh processedDocumentGuids are set per package, so the base
                // import and processDocumentMetadataChanges only see the current package's state.
                this.packagePath = downloadedPackage;
                processedDocumentGuids = new List<Guid>();

                // Retrieve the package info object from inside the package.
                using (FileStream fs = new FileStream(packagePath, FileMode.Open, FileAccess.Read))
                {
                    ZipFile zf = new ZipFile(fs);
                    try
                    {
                        // The second argument makes the entry name match ignore case.
                        int idx = zf.FindEntry("HandoffPackageInfo.xml", true);
                        if (idx == -1)
                        {
                            throw new ApplicationException("Cannot find handoff package information file in package.");
                        }

                        XmlSerializer s = new XmlSerializer(typeof (HandoffPackageInfo));

                        packageInfo = (HandoffPackageInfo) s.Deserialize(zf.GetInputStream(idx));
                        
                        // Each package decides from its own info whether it updates a project or
                        // creates one, overriding the value Execute set.
                        updateExistingProject = packageInfo.UpdatePackage;
                    }
                    finally
                    {
                        zf.Close();
                    }
                }

                if (this.JobInfo.IsCancelled)
                {
                    return;
                }

                // Each finished import advances the global progress by one step.
                base.DoJob();
                this.JobInfo.CurrentGlobalProgress += 1;
                // After a package that created a project, the UI thread opens that project unless
                // it is already current. Single throws unless the registry holds exactly one entry
                // for newProjectId.
                if (!updateExistingProject)
                {
                    // package was imported, create new project if needed
                    UIThreadInvokeService.InvokeActionInAppMainFormThread(delegate()
                                                                              {
                                                                                  // Reload the project admin info blocks.
                                                    ProjectAdminInfoBlock project = ProjectRegisty.projectList.Single(p => p.CoreInfo.ID.Equals(newProjectId));

                                                    if (ClientApplication.Instance.CurrentProjectDocument == null ||
                                                        ClientApplication.Instance.CurrentProjectDocument.ProjectGuid != newProjectId)
                                                    {
                                                        ClientApplication.Instance.OpenProject(ProjectDocument.GetProjectFilePath(newProjectDirectory));
                                                    }
                                                                              });
                }
            }

            this.JobInfo.LogInfo(CommonProgressTexts.Finished);
        }

        /// <summary>
        /// Starts a server job that prepares handoff packages for the master project, handoff story
        /// and latest package version, and waits for it to finish. It then downloads each package
        /// to packageFolderPath. It returns true with the file paths, or false with packages null
        /// when there are none or on cancellation.
        /// </summary>
        private bool doDownloadPackages(out string[] packages)
        {
            packages = null;
            IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(importParams.ServerUrl,
                                                                                      RemotingGuiBehavior.Use);

            Guid prepareHandoffPackagesJobId = spm.BeginPrepareHandoffPackages(
                PrepareHandoffPackagesRequest.CreateForUpdate(importParams.MasterProjectGuid,
                                                              importParams.HandoffStoryId,
                                                              importParams.LatestPackageVersion, null));

            PrepareHandoffPackagesResult createPackagesResult =
                (PrepareHandoffPackagesResult)
                ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, importParams.ServerUrl,
                                                                               prepareHandoffPackagesJobId, false, false,
                                                                               false);

            // With no packages, LatestPackageVersion -1, which only the new-project parameters
            // set, logs a warning; an update that finds none only logs information.
            if (createPackagesResult.PackageGuids.Length == 0)
            {
                if (importParams.LatestPackageVersion == -1)
                {
                    JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.NoPackages"));
                }
                else
                {
                    JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.NoUpdatePackages"));
                }

                packages = null;
                return false;
            }

            if (this.JobInfo.IsCancelled)
            {
                return false;
            }

            // Set global progress max value (initialization for end of job)
            // + Another one for the newly created projects, and the one for the overall progres
            JobInfo.MaxGlobalProgress = (int)createPackagesResult.PackageGuids.Length * 2 + 2;
            // Global progress starts at 1 and advances one step per download and one per import;
            // with 3 packages it reaches 7 of a maximum of 8.
            JobInfo.CurrentGlobalProgress = 1;
            JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.DownloadingPackages"));
            this.JobInfo.LogInfo(CommonProgressTexts.Start);

            // Make sure the directory for the packageds exists.
            if (!Directory.Exists(packageFolderPath))
            {
                // CreateDirectory also creates any missing parent folders of the package folder.
                Directory.CreateDirectory(packageFolderPath);
            }
            
            // Download all of the packages.
            int packageLatestVersion = importParams.LatestPackageVersion + 1;
            var downloadedPackages = new List<string>();
            foreach (Guid packageId in createPackagesResult.PackageGuids)
            {
                // The pre-increment names the files zero-padded to four digits. With
                // LatestPackageVersion -1, the counter starts at 0, so the files are 0001.mqout,
                // 0002.mqout and so on, in the order of the package Guids.
                string filename = Path.Combine(packageFolderPath, string.Format("{0}.mqout", (++packageLatestVersion).ToString("0000")));
                downloadedPackages.Add(filename); 
                using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    // Called by the downloader for each chunk: it fetches bytes from the given
                    // offset, writes them at that offset, and updates byte progress against the
                    // reported file size. The second delegate reports cancellation to the
                    // downloader.
                    UploaderDownloader.Download((byte[] buffer, int getBytesSize, long fileSize, long offset) =>
                                                    {
                                                        int bytesRead =
                                                            spm.GetHandoffPackageBytes(importParams.MasterProjectGuid, packageId,
                                                                out buffer, out fileSize, offset);
                                                        stream.Seek(offset, SeekOrigin.Begin);
                                                        stream.Write(buffer, 0, bytesRead);
                                                        this.JobInfo.MaxProgress = (int)fileSize;
                                                        this.JobInfo.CurrentProgress = (int)offset;
                                                        return bytesRead;
                                                    }, () => this.JobInfo.IsCancelled);
                }
                if (this.JobInfo.IsCancelled)
                {
                    return false;
                }
                // The server is told a package was downloaded only once its file is fully written
                // and the job was not cancelled.
                spm.HandoffPackageDownloaded(importParams.MasterProjectGuid, packageId);

                this.JobInfo.CurrentGlobalProgress++;
            }

            packages = downloadedPackages.ToArray();

            this.JobInfo.LogInfo(CommonProgressTexts.Finished);

            return true;
        }

        /// <summary>
        /// Checks only updates started with server parameters; package-file mode and new projects
        /// pass. It gathers local documents the package removes or overwrites, and returns false if
        /// the user answers Cancel.
        /// </summary>
        protected override bool verifyBeforeUpdate()
        {
            if (importParams == null || !importParams.Update)
            {
                return true;
            }

            // Check if there are any documents in the XLIFF packaged, which will be updated with changes
            // See HMQ-6628

            List<ProjectTranslationDocumentInfo> documentsToBeOverwritten = new List<ProjectTranslationDocumentInfo>(); // Documents which can be overwritten by handoff package XLIFF
            List<ProjectTranslationDocumentInfo> documentsToBeRemoved = new List<ProjectTranslationDocumentInfo>(); // Documents which will be removed by the server  

            foreach(Guid g in packageInfo.DocumentsToRemove)
            {
                var doc = projectDoc.TranslationInfos[g];

                // if coming from earlier handoff there can be documents with different instance ids but with same birth id 
                // try getting them with the birth id
                if (doc == null)
                {
                    // SingleOrDefault throws if more than one local document shares this birth id.
                    doc = projectDoc.TranslationInfos.SingleOrDefault(x => x.DocumentInfo.StaticInfo.BirthId == g);
                }

                if (doc != null)
                {
                    documentsToBeRemoved.Add(doc);
                }
            }

            // Uses the shared inputFileStream field, which updateProgress reads for byte progress
            // in server mode.
            using (inputFileStream = new FileStream(packagePath, FileMode.Open, FileAccess.Read))
            {
                ZipFile zf = new ZipFile(inputFileStream);
                foreach (ZipEntry entry in zf)
                {
                    // Only .mqxlz entries whose names start with "Documents" are checked; the
                    // extension is compared case-insensitively.
                    if (Path.GetExtension(entry.Name).ToLower(System.Globalization.CultureInfo.InvariantCulture) == ".mqxlz"
                        && entry.Name.StartsWith("Documents"))
                    {
                        string fileName;
                        // Each entry is copied to a temporary file held for this scope, because
                        // VerifyOrigin takes a file path rather than a stream.
                        using (TempPathHelper.GetTempFileForScope(out fileName))
                        {
                            using (FileStream output = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                            {
                                using (Stream gZipStream = zf.GetInputStream(entry))
                                {
                                    IOHelper.CopyStreamToStream(gZipStream, output);
                                }
                            }

                            BilingualXliffImporter.InformationFromDocument infoFromDoc = default(BilingualXliffImporter.InformationFromDocument);

                            BilingualXliffImporter.BilingXliffOrigin origin = BilingualXliffImporter.VerifyOrigin(fileName, ".mqxlz", out infoFromDoc);
                            // Only files whose origin is a RentaZo project are matched against
                            // local documents.
                            if (origin == BilingualXliffImporter.BilingXliffOrigin.RentaZoProject)
                            {
                                // projectDoc.TranslationInfos[infoFromDoc.InstanceId] is not correctly set in the context of the server handoff package
                                // Therefore we need to find the document which has the birth ID of the instance
                                ProjectTranslationDocumentInfo foundDoc = projectDoc.TranslationInfos.SingleOrDefault(x => x.DocumentInfo.StaticInfo.BirthId == infoFromDoc.BirthId);
                                if (foundDoc != null)
                                {
                                    documentsToBeOverwritten.Add(foundDoc);
                                }
                            }
                        }
                    }
                }
            }

            if (documentsToBeRemoved.Count > 0 || documentsToBeOverwritten.Count > 0)
            {
                // Alert user
                string alertMessage = null;
                // Three message texts cover removed and overwritten, removed only, and overwritten
                // only; each document name goes on its own indented line.
                if (documentsToBeRemoved.Count > 0 && documentsToBeOverwritten.Count > 0)
                {
                    alertMessage = string.Format(
                        RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.BeforeUpdate.Message1"),
                        string.Concat(documentsToBeRemoved.Select(x => "\n     - " + x.Name).ToArray()),
                        string.Concat(documentsToBeOverwritten.Select(x => "\n     - " + x.Name).ToArray())
                        );
                }
                else if (documentsToBeRemoved.Count > 0)
                {
                    alertMessage = string.Format(
                        RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.BeforeUpdate.Message2"),
                        string.Concat(documentsToBeRemoved.Select(x => "\n     - " + x.Name).ToArray())
                        );
                }
                else if (documentsToBeOverwritten.Count > 0)
                {
                    alertMessage = string.Format(
                        RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.BeforeUpdate.Message3"),
                        string.Concat(documentsToBeOverwritten.Select(x => "\n     - " + x.Name).ToArray())
                        );
                }
                // The box is shown from the background job thread through the GUI context, and
                // only OK lets the update go on.
                DialogResult dialogResult = GuiContextHelper.ShowMessageBoxFromBackgroundThread(base.GuiContext, alertMessage, RentaZoResourceManager.Instance.GetString("ServerHandoffImportController.BeforeUpdate.Caption"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                
                return dialogResult == DialogResult.OK;
            }

            return true;
        }
    }

    /// <summary>
    /// The first constructor describes a new project: it sets LatestPackageVersion to -1 and leaves
    /// HandoffStoryId and GuidOfProjectToUpdate as Guid.Empty. The second describes an update of an
    /// existing project and leaves ProjectName null.
    /// </summary>
    public class ServerHandoffPackageImportParams
    {
        public bool Update { get; private set;}
        public string ServerUrl { get; private set;}
        public Guid MasterProjectGuid { get; private set;}
        public string ProjectFolder { get; private set;}
        public string ProjectName { get; private set;}
        public Guid GuidOfProjectToUpdate { get; private set; }
        public Guid HandoffStoryId { get; private set;}
        /// <summary>
        /// Is -1 for a new project; doDownloadPackages numbers the downloaded files counting on
        /// from this value.
        /// </summary>
        public int LatestPackageVersion { get; private set; }

        public ServerHandoffPackageImportParams(string serverUrl, Guid masterProjectGuid, string projectFolder, string projectName)
        {
            Update = false;
            ServerUrl = serverUrl;
            MasterProjectGuid = masterProjectGuid;
            ProjectFolder = projectFolder;
            ProjectName = projectName;
            LatestPackageVersion = -1;
        }
        public ServerHandoffPackageImportParams(string serverUrl, Guid masterProjectGuid, string projectFolder, Guid guidOfProjectToUpdate, Guid handoffStoryId, int latestPackageVersion)
        {
            Update = true;
            ServerUrl = serverUrl;
            MasterProjectGuid = masterProjectGuid;
            ProjectFolder = projectFolder;
            GuidOfProjectToUpdate = guidOfProjectToUpdate;
            HandoffStoryId = handoffStoryId;
            LatestPackageVersion = latestPackageVersion;
        }
    }
}
