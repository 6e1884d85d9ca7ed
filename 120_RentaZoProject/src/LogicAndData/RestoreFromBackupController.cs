/*
 * Restores projects and their linked resources from an unpacked backup folder into the live
 * projects root. The wizard first supplies the backup location through TemporaryLocation and the
 * selection through SetRestoreInformationFroWizard, which fills three parallel lists: GUID, target
 * name and add-or-update flag. RestoreInBackground then runs RestoreAllProjectsFromBackup, which
 * reads content.xml and calls restoreOneProject for each selected project. That method restores
 * the project folder, then corpora, TMs, termbases, Muses, export paths and other resources, in
 * that order, and re-saves the project file as resource paths change. When a live resource looks
 * newer than its backup copy, a Skip/Overwrite dialog decides, and its "all" answers carry over to
 * the rest of the project through shared ref flags; failures that do not throw set
 * problemsOccured, which becomes hasError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Linq;
using System.Globalization;

using Bridarix.Utils;
using Bridarix.Utils.Application;

using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationMemory.Common; 
using RentaZo.TranslationMemory;
using RentaZo.Termbase.Common; 
using RentaZo.Termbase;
using RentaZo.QA;
using RentaZo.Muse.Common;
using RentaZo.Muse.Lifecycle;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Transport;

namespace RentaZo.Project.LogicAndData
{
    public class RestoreFromBackupController : AsyncProcessingBase
    {

        /// <summary>
        /// Root of the unpacked backup. The code reads content.xml and the Projects, Corpora,
        /// TranslationMemories, TermBases, Muses and Resources subfolders from it, and uses its
        /// Rollback subfolder when replacing live folders. It stays null until TemporaryLocation is
        /// set, so the setter must run before RestoreInBackground, and handleFinish and
        /// handleCancel remove the temporary files under it.
        /// </summary>
        string temporaryLocation;
        /// <summary>
        /// Write-only: there is no getter, so callers cannot read the location back through this
        /// property.
        /// </summary>
        public string TemporaryLocation
        {
            set { temporaryLocation = value; }
        }

        public string mqbkfPath;
        /// <summary>
        /// Projects root that restored project folders are copied into, as
        /// currentlyUsedPath\projectNames[i]; it is replaced from the wizard data and used by every
        /// project-file path helper.
        /// </summary>
        private string currentlyUsedPath;

        /// <summary>
        /// projectGUIDsToExport, projectNames and addUpdateList are parallel: entry i of each
        /// describes the same project, so the index found by GUID also gives the target name and
        /// the add flag. A true add flag restores the project as a new one, with a fresh GUID if
        /// the ID is already registered; false updates the registered project.
        /// </summary>
        private List<Guid> projectGUIDsToExport;
        private List<string> projectNames;
        private List<bool> addUpdateList;
        /// <summary>
        /// Maps a project GUID as listed in the backup to its folder name under the backup's
        /// Projects subfolder. It is always looked up through ProjectGUIDsToExport, which keeps the
        /// original IDs, so it still works after restoreProject has given the project a new GUID.
        /// </summary>
        private Dictionary<Guid, string> projectNameAndGuidDictFromXML;

        /// <summary>
        /// Backup manifest path: for a temporaryLocation of X it is X\content.xml. It is read twice
        /// at the start of the restore, once typed and once as raw XML.
        /// </summary>
        private string contentXmlLocation
        {
            get
            {
                return Path.Combine(temporaryLocation, "content.xml");
            }
        }

        /// <summary>
        /// Set by restore steps that fail without throwing, such as a TM that cannot be unloaded or
        /// restored, or a project or termbase copy that was rolled back. It is copied to hasError
        /// after all projects are processed and is never set back to false after the constructor.
        /// </summary>
        bool problemsOccured;


        /// <summary>
        /// Appends the wizard's selection to the three parallel lists in the same order, so index i
        /// stays aligned across them. Nothing is cleared first: calling this twice duplicates
        /// entries, and IndexOf and FindIndex then keep resolving to the first copy. The
        /// GUID-to-folder map and the projects root are replaced rather than merged.
        /// </summary>
        public void SetRestoreInformationFroWizard(TransferDataFromRestoreWizard transferData)
        {
            for(int i = 0; i< transferData.ProjectDataToBeRestored.Count; i++)
            {
                projectGUIDsToExport.Add(transferData.ProjectDataToBeRestored[i].projectGuid);
                projectNames.Add(transferData.ProjectDataToBeRestored[i].name);
                addUpdateList.Add(transferData.ProjectDataToBeRestored[i].addOrUpdate);
            }
            projectNameAndGuidDictFromXML = transferData.ProjectName_GuidDictFromXML;
            currentlyUsedPath = transferData.CurrentlyUsedPath;
        }

        private NGTMCopyHelper ngtmCopyHelper = new NGTMCopyHelper();

        /// <summary>
        /// Creates the progress window, owned by ownerForm and in detailed rather than simple mode,
        /// plus empty selection lists that the wizard data fills later. The FormClosed handler
        /// gives control back to the owner when the progress window closes.
        /// </summary>
        public RestoreFromBackupController(Form ownerForm)
            : base(ownerForm)
        {
            this.progressForm = new ProgressForm();
 
            this.progressForm.Owner = ownerForm;
            this.simpleProgressMode = false;
         
            this.progressForm.HeaderText = RentaZoResourceManager.Instance.GetString("RestoreProjectCotroller.ProgessForm.Heading");

            this.projectGUIDsToExport = new List<Guid>();
            this.projectNames = new List<string>();
            this.addUpdateList = new List<bool>();
            this.projectNameAndGuidDictFromXML = new Dictionary<Guid, string>();
            problemsOccured = false;

            this.progressForm.FormClosed += new FormClosedEventHandler(progressForm_FormClosed);
        }

        /// <summary>
        /// Re-enables and focuses the owner form once the progress window has closed.
        /// </summary>
        void progressForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.ownerForm.Enabled = true;
            this.ownerForm.Focus();
        }


        /// <summary>
        /// Hands RestoreAllProjectsFromBackup, with a localized caption, to the base class's
        /// execInBackgroundWithProgress. TemporaryLocation and SetRestoreInformationFroWizard must
        /// have been set before this call, because the worker reads content.xml and the parallel
        /// lists straight away.
        /// </summary>
        public void RestoreInBackground()
        {
            SimpleProcessingDelegate mainFunction = RestoreAllProjectsFromBackup;
            execInBackgroundWithProgress(mainFunction, global::RentaZo.Common.RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.Caption"));
        }
                

private void RestoreAllProjectsFromBackup()
        {
            // Overall progress across projects. It is passed by ref to each restoreOneProject
            // call, which adds one project's share of 100.
            int progressForAllValue = 0;
           

            // content.xml is read twice: into typed BackupInfo objects, and as an XDocument from
            // which each project's ExtMuseInfos list is then rebuilt by hand through
            // restoreExtMuseInfo.
            List<BackupInfo> backupXMLfile_extProjInfoList =
                 (List<BackupInfo>)SerializationHelper.DeserializeXML(typeof(List<BackupInfo>), contentXmlLocation);
            
            XDocument backupXmlFile = XDocument.Load(contentXmlLocation);

            if (backupXmlFile != null)
            {

                foreach (BackupInfo backupInfo in backupXMLfile_extProjInfoList)
                {
                    // Takes the first BackupInfo element that has any ID descendant whose text
                    // equals this project's ID, then its ExtMuseInfos child. When that child is
                    // absent, the typed object keeps the list the deserializer produced.
                    XElement backupInfoNode = backupXmlFile.Descendants("BackupInfo")
                                                            .Where(backupI => backupI.Descendants("ID").Any(u => u.Value == (backupInfo.paib.CoreInfo.ID.ToString())))
                                                            .FirstOrDefault().Element("ExtMuseInfos");

                    if (backupInfoNode != null)
                    {
                        backupInfo.ExtMuseInfos = new List<ExtendedMuseInfo>(restoreExtMuseInfo(backupInfoNode));
                    }
                }
            }

            try
            {
                // Walks every project in the backup, not only the selected ones, because
                // restoreOneProject returns at once for unselected GUIDs. An exception from any
                // project ends the loop, so later projects are not attempted and the outer catch
                // reports the failure.
                foreach(BackupInfo backupInfo in backupXMLfile_extProjInfoList)
                {
                    // restoreIndex is -1 for a project that was not chosen in the wizard.
                    int restoreIndex = projectGUIDsToExport.IndexOf(backupInfo.paib.CoreInfo.ID);
                    // Recorded before restoring so that the catch below knows whether the folder
                    // is new. An unselected project (index -1) counts as existing; the ||
                    // short-circuits, so projectNames is never indexed with -1 and no cleanup
                    // happens.
                    bool folderExistedBefore = restoreIndex < 0 || Directory.Exists(Path.Combine(currentlyUsedPath, projectNames[restoreIndex]));
                    try
                    {
                       restoreOneProject(backupInfo, ref progressForAllValue);
                    }
                    catch(Exception ex)
                    {
                        // Only a project folder created by this run is removed here. Resources
                        // already restored for this project stay in place.
                        string restoredProjectFolder = folderExistedBefore ? null : combineInside(currentlyUsedPath, projectNames[restoreIndex]);
                        // For a folder that existed before, restoredProjectFolder is null, and
                        // Directory.Exists(null) returns false, so nothing is deleted.
                        if(Directory.Exists(restoredProjectFolder))
                        {
                            Directory.Delete(restoredProjectFolder,true);
                        }
                        throw ex;
                    }
                   
                }
                

            }
            catch (Exception ex)
            {
                // Writes the failure in red after a blank line and passes the exception to the
                // application's handler. The method then runs to its end, so hasError is still
                // set.
                string errorMessage = RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.ProjectRestoreFailed");
                progressForm.SafeAppendLine("");
                progressForm.SafeSetLastLineText(errorMessage, System.Drawing.Color.Red);
                ExceptionHandler.Instance.ProcessException(ex, true);
            }

            string progressFinishedDescription = RentaZoResourceManager.Instance.GetString("Progress.Finished");
            // hasError is set only from problemsOccured, so an exception caught above does not by
            // itself make it true.
            hasError = problemsOccured;
        }

        /// <summary>
        /// Restores one selected project and its resources in a fixed order: project folder,
        /// corpora, TMs, termbases, Muses, export paths and other resources. The four skip and
        /// overwrite flags are locals shared by ref across all steps. A Skip All or Overwrite All
        /// answer given for one resource therefore applies to the rest of this project, but not to
        /// the next one.
        /// </summary>
        private void restoreOneProject(BackupInfo backupInfoFromXML, ref int progressForAllValue)
        {
            ProjectInfo backupProjectInfo = new ProjectInfo();

            bool alwaysSkip = false;
            bool alwaysOverwrite = false;
            bool currentSkip = false;
            bool currentOverwrite = false;

            // Unselected projects and a cancelled run return before any work, leaving the overall
            // progress unchanged.
            if (!projectGUIDsToExport.Contains(backupInfoFromXML.paib.CoreInfo.ID) || progressForm.IsCancelled)
                return;

            int progressForFunctionValue = 0;
            // Six steps advance the per-project bar by 16 each: 6 × 16 = 96, which is raised to
            // 100 at the end.
            const int stepValueOfFunctionLevelProgressBar = 16;


            //restore project status
            int index = restoreProject(backupInfoFromXML, ref alwaysSkip, ref alwaysOverwrite, ref currentSkip, ref currentOverwrite, projectGUIDsToExport, projectNames, addUpdateList, projectNameAndGuidDictFromXML);

            progressForFunctionValue = progressForFunctionValue + stepValueOfFunctionLevelProgressBar;
            progressForm.SafeSetProgressesAndMaxProgress(100, progressForFunctionValue);

            // The project file is read only after restoreProject has written the chosen name and
            // IDs into it. getProjectFileName picks project.mprx or the older name.mpr under the
            // restored folder, using the index that restoreProject returned.
            backupProjectInfo = SerializationHelper.DeserializeXML<ProjectInfo>(getProjectFileName(index));

            //restore corpus
            restoreAllCorporaOfTheProject(backupInfoFromXML, backupProjectInfo, ref alwaysSkip, ref alwaysOverwrite, ref currentSkip, ref currentOverwrite, index);

            progressForFunctionValue = progressForFunctionValue + stepValueOfFunctionLevelProgressBar;
            progressForm.SafeSetProgressesAndMaxProgress(100, progressForFunctionValue);

            //restore TMs
            List<ExtendedTMInfo> extTMInfosFromXML = new List<ExtendedTMInfo>();
            extTMInfosFromXML = backupInfoFromXML.extTMInfos;

            // Read again before the TM step: restoreCorpora saves the same object after repointing
            // corpus paths, so this starts from that saved state.
            backupProjectInfo = SerializationHelper.DeserializeXML<ProjectInfo>(getProjectFileName(index));

            restoreAllTMsOfTheProject(backupProjectInfo, ref alwaysSkip, ref alwaysOverwrite, ref currentSkip, ref currentOverwrite, extTMInfosFromXML, index);

            progressForFunctionValue = progressForFunctionValue + stepValueOfFunctionLevelProgressBar;
            progressForm.SafeSetProgressesAndMaxProgress(100, progressForFunctionValue);

            //restore TBs
            List<ExtendedTBInfo> extTBInfos = new List<ExtendedTBInfo>();
            extTBInfos = backupInfoFromXML.extTBInfos;

            restoreAllTBsOfTheProject(backupProjectInfo, ref alwaysSkip, ref alwaysOverwrite, ref currentSkip, ref currentOverwrite, index, extTBInfos, projectNames);

            progressForFunctionValue = progressForFunctionValue + stepValueOfFunctionLevelProgressBar;
            progressForm.SafeSetProgressesAndMaxProgress(100, progressForFunctionValue);

            //restore Muses
            List<ExtendedMuseInfo> extMuseInfos = new List<ExtendedMuseInfo>(backupInfoFromXML.ExtMuseInfos);

            // The Muse step uses the ExtMuseInfos rebuilt from the raw XML in
            // RestoreAllProjectsFromBackup.
            restoreAllMusesOfTheProject(backupInfoFromXML, backupProjectInfo, ref alwaysSkip, ref alwaysOverwrite, ref currentSkip, ref currentOverwrite, index);

            progressForFunctionValue = progressForFunctionValue + stepValueOfFunctionLevelProgressBar;
            progressForm.SafeSetProgressesAndMaxProgress(100, progressForFunctionValue);

            //restore Export Paths
            List<SimpleInfoOfExportPathResourceInfo> exportPaths = new List<SimpleInfoOfExportPathResourceInfo>();
            exportPaths = backupInfoFromXML.exportPaths;

            // Export paths take no project information and act only on the global resource
            // registries, so this step writes nothing to the project file.
            restoreAllExportPathInfosOfTheProject(ref alwaysSkip, ref alwaysOverwrite, ref currentSkip, ref currentOverwrite, exportPaths);

            // restore others
            List<SimpleInfoOfOtherResources> otherResources = new List<SimpleInfoOfOtherResources>();
            otherResources = backupInfoFromXML.otherResources;

            restoreAllLightResourcesOfTheProject(backupProjectInfo, ref alwaysSkip, ref alwaysOverwrite, ref currentSkip, ref currentOverwrite, otherResources);

            // Logged after the last resource step, whatever each resource's outcome was.
            progressForm.SafeAppendLine(
                string.Format(
                    RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResources")
                    ,projectNames[index]));


            progressForFunctionValue = progressForFunctionValue + stepValueOfFunctionLevelProgressBar;

            // Forces the bar to full: 96 becomes 100.
            if (progressForFunctionValue != 100)
                progressForFunctionValue = 100;
            progressForm.SafeSetProgressesAndMaxProgress(100, progressForFunctionValue);
            progressForFunctionValue = 0;

            // Each selected project adds 100 / count using integer division. With 3 projects it
            // adds 33 each, so the bar ends at 99 rather than 100; the count check guards against
            // dividing by zero.
            progressForAllValue = progressForAllValue + (100 / (projectGUIDsToExport.Count > 0 ? projectGUIDsToExport.Count : 1));
            progressForm.SafeSetAllProgresses(100, progressForAllValue, 0, progressForAllValue);

            // The backup's admin block is updated to the restored folder, the chosen name and the
            // project file's last access time before it is passed to onRestoreFinsihed.
            backupInfoFromXML.paib.ProjectFolderFullPath = Path.Combine(currentlyUsedPath, projectNames[index]);
            backupInfoFromXML.paib.CoreInfo.Name = projectNames[index];
            backupInfoFromXML.paib.LastAccess = new TimeStamp(File.GetLastAccessTime(getProjectFileName(index)));

            //raise ProjectRestoreGridNeedToBeRefreshedEvent
            RentaZoApp.Instance.onRestoreFinsihed(backupInfoFromXML.paib);

        }

        /// <summary>
        /// Copies the project folder from the backup into the projects root and returns the
        /// project's index in the parallel lists. In add mode the folder is always copied, and it
        /// first gets a new GUID when a registered project already uses the backup's ID. In update
        /// mode the backup replaces the live folder directly, unless the live project was accessed
        /// more recently, in which case the user decides.
        /// </summary>
        private int restoreProject(BackupInfo backupInfoFromXML, ref bool alwaysSkip, ref bool alwaysOverwrite, ref bool currentSkip, ref bool currentOverwrite, List<Guid> ProjectGUIDsToExport, List<string> ProjectNames, List<bool> AddUpdateList, Dictionary<Guid, string> projectNameAndGuidDictFromXML)
        {

            // Same lookup as in the caller: the first list position holding the backup's project
            // ID. It runs before any GUID change, which is required because the list keeps the
            // original IDs.
            int index = ProjectGUIDsToExport.FindIndex(delegate(Guid guid)
            {
                return guid == backupInfoFromXML.paib.CoreInfo.ID;
            });

            bool needToChangeProjectGuid = false;
            
            if (AddUpdateList[index] == true)
            {
                Guid NewGuid = Guid.Empty;
                Guid actualGuid = backupInfoFromXML.paib.CoreInfo.ID;

                // Collision check: an existing project with the same ID forces a new GUID. The new
                // GUID is written to both ID and MasterProjectGuid of the backup's admin block,
                // which the caller later passes on as the restored project.
                if (ProjectRegisty.projectList.Exists(delegate(ProjectAdminInfoBlock i)
                {
                    return i.CoreInfo.ID == backupInfoFromXML.paib.CoreInfo.ID;
                }))
                {
                    NewGuid = Guid.NewGuid();

                    backupInfoFromXML.paib.CoreInfo.ID = NewGuid;
                    backupInfoFromXML.paib.CoreInfo.MasterProjectGuid = NewGuid;

                    needToChangeProjectGuid = true;
                }
                else
                {

                    NewGuid = backupInfoFromXML.paib.CoreInfo.ID;
                    needToChangeProjectGuid = false;
                }

                if (needToChangeProjectGuid)
                {
                    // The ID is changed inside the backup copy's database, still under
                    // temporaryLocation, before the folder is copied. It is opened with
                    // actualGuid, the ID it was stored under, so the copied files already carry
                    // the new ID.
                    using (var em = new Translation.Storage.SqlCeStorageService(combineInside(Path.Combine(temporaryLocation, "Projects"), projectNameAndGuidDictFromXML[ProjectGUIDsToExport[index]]), actualGuid, null, false))
                    {
                        em.UpdateProjectID(NewGuid);
                    }
                }


                // Copies the folder under the chosen name; combineInside throws Corrupt data in
                // the backup for a folder or target name that would resolve outside its root.
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(combineInside(Path.Combine(temporaryLocation, "Projects"), projectNameAndGuidDictFromXML[ProjectGUIDsToExport[index]])
                                                                                    , combineInside(currentlyUsedPath, ProjectNames[index]));


                // The old-format file must be renamed before getProjectFileName runs, because that
                // method looks for it under the new name.
                moveOldProjectFile(backupInfoFromXML, index, ProjectNames);
                string projectFileName = getProjectFileName(index);
                ProjectInfo projectInfo = getProjectInfo(projectFileName);
                projectInfo.CoreInfo.Name = ProjectNames[index];

                // After a collision both IDs in the project file become the new GUID; otherwise
                // the file gets the backup's own ID and MasterProjectGuid.
                projectInfo.CoreInfo.ID = needToChangeProjectGuid ? NewGuid : backupInfoFromXML.paib.CoreInfo.ID;
                projectInfo.CoreInfo.MasterProjectGuid = needToChangeProjectGuid ? NewGuid : backupInfoFromXML.paib.CoreInfo.MasterProjectGuid;


                SerializationHelper.SerializeXML(projectInfo, getProjectFileName(index));



                if (backupInfoFromXML.paib.CoreInfo.Name != ProjectNames[index])
                {
                    backupInfoFromXML.paib.CoreInfo.Name = ProjectNames[index];
                }

                // The copied review settings still point at the backup's location, so they are
                // rewritten for the restored folder.
                restoreMonolingualReviewInfo(ProjectNames, index);

                progressForm.SafeAppendLine(
                    string.Format(
                    RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineProject")
                    , projectNames[index]));
            }
            else
            {
                // Update mode: the project is looked up in the registry by ID and its LastAccess
                // is compared with the backup's. Only a strictly later live time asks the user;
                // equal or older times overwrite without a dialog.
                TimeStamp actualLastAccess = ProjectRegisty.projectList.Find(i => i.CoreInfo.ID == backupInfoFromXML.paib.CoreInfo.ID).LastAccess;
                TimeStamp backupLastAccess = backupInfoFromXML.paib.LastAccess;
                if (actualLastAccess > backupLastAccess)
                {
                    interpretTheCustomDialogBoxChoice(backupInfoFromXML.paib.CoreInfo.Name, "Project",
                        ref currentSkip, ref currentOverwrite, ref alwaysSkip, ref alwaysOverwrite);

                    // After a skip the live folder is left as it is, but the caller still restores
                    // this project's resources with the returned index.
                    if (currentOverwrite || alwaysOverwrite)
                    {
                        restoreProjectPhysically(backupInfoFromXML, index, ProjectNames, ProjectGUIDsToExport, projectNameAndGuidDictFromXML);
                        progressForm.SafeAppendLine(string.Format(
                                RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineProjectOverwritten"),
                                projectNames[index]));
                    }
                    if (currentSkip || alwaysSkip)
                    {
                        progressForm.SafeAppendLine(string.Format(
                                 RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineProjectSkipped"),
                                projectNames[index]));
                    }
                }
                else
                {
                    restoreProjectPhysically(backupInfoFromXML, index, ProjectNames, ProjectGUIDsToExport, projectNameAndGuidDictFromXML);
                    progressForm.SafeAppendLine(
                   string.Format(
                        RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineProject")
                        , projectNames[index]));
                }
            }
            return index;
        }

        /// <summary>
        /// A project restored under another name keeps an old-format project file named after the
        /// backup's name; it is renamed after the new name, where getProjectFileName looks for it.
        /// </summary>
        private void moveOldProjectFile(BackupInfo backupInfoFromXML, int index, List<string> ProjectNames)
        {
            string oldProjectFileName = Path.Combine(currentlyUsedPath, ProjectNames[index], backupInfoFromXML.paib.CoreInfo.Name + ".mpr");
            // Example: a backup named Alpha restored as Beta, with no project.mprx, has
            // Beta\Alpha.mpr renamed to Beta\Beta.mpr. When a project.mprx exists or the names
            // match, nothing is moved.
            if (backupInfoFromXML.paib.CoreInfo.Name != ProjectNames[index] && !File.Exists(getNewProjectFileName(index)) && File.Exists(oldProjectFileName))
            {
                IOHelper.MoveFileRetry(oldProjectFileName, getDeprecatedProjectFileName(index));
            }
        }

        /// <summary>
        /// Replaces a live project folder with the backup copy. The current content is moved aside
        /// first. A failed copy deletes the half-written folder, copies the Rollback folder back
        /// and sets problemsOccured without throwing. Afterwards the old-format file is renamed if
        /// needed and the chosen name is written into the project file.
        /// </summary>
        private void restoreProjectPhysically(BackupInfo backupInfoFromXML, int index, List<string> ProjectNames, List<Guid> ProjectGUIDsToExport, Dictionary<Guid, string> projectNameAndGuidDictFromXML)
        {
            ProjectInfo restoreProjectInfoFromXML = SerializationHelper.DeserializeXML<ProjectInfo>(getProjectFileName(index));
            string projectFolder = combineInside(currentlyUsedPath, ProjectNames[index]);
            string backupProjectFolder = combineInside(Path.Combine(temporaryLocation, "Projects"), projectNameAndGuidDictFromXML[ProjectGUIDsToExport[index]]);
            // The catch below copies from temporaryLocation\Rollback, so this move has to leave
            // the old project content there.
            IOHelper.MoveCurrentContentToTempDirectory(projectFolder, temporaryLocation);

            try
            {
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(backupProjectFolder
                                                       , projectFolder);

                restoreMonolingualReviewInfo(ProjectNames, index);
            }
            catch
            {
                if(Directory.Exists(projectFolder))
                {
                    Directory.Delete(projectFolder, true);
                }
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(Path.Combine(temporaryLocation, "Rollback"),
                                                      projectFolder);
                problemsOccured = true;
            }

            // Rollback is deleted after both success and failure, so the next replacement starts
            // without it; an error while deleting it is ignored.
            string pathOfRollBack = Path.Combine(temporaryLocation, "Rollback");
            if (Directory.Exists(pathOfRollBack))
            {
                try
                {
                    Directory.Delete(pathOfRollBack, true);
                }
                catch { }
            }

            moveOldProjectFile(backupInfoFromXML, index, ProjectNames);
            ProjectInfo actualProjectInfo = SerializationHelper.DeserializeXML<ProjectInfo>(getProjectFileName(index));

            actualProjectInfo.CoreInfo.Name = ProjectNames[index];

            SerializationHelper.SerializeXML(actualProjectInfo, getProjectFileName(index));
        }

        /// <summary>
        /// If the restored project has a MonolingualReview.xml, the path of its review corpus is
        /// set to the MonolingualReview subfolder of the restored project. The file is saved back
        /// even when it has no review corpus; without the file nothing happens.
        /// </summary>
        private void restoreMonolingualReviewInfo(List<string> ProjectNames, int index)
        {
            FileInfo reviewInfoFile = new FileInfo(Path.Combine(Path.Combine(currentlyUsedPath
                                                                                                  , ProjectNames[index]), "MonolingualReview.xml"));
            if (reviewInfoFile.Exists)
            {
                RentaZo.MonolingualReview.MRProjectInfo reviewInfoFromXML = SerializationHelper.DeserializeXML<RentaZo.MonolingualReview.MRProjectInfo>(reviewInfoFile.FullName);
                if (reviewInfoFromXML.ReviewDocCorpusInfo != null)
                {
                    reviewInfoFromXML.ReviewDocCorpusInfo.FullPath = Path.Combine(Path.Combine(currentlyUsedPath
                                                           , ProjectNames[index]), "MonolingualReview");
                }
                SerializationHelper.SerializeXML(reviewInfoFromXML, reviewInfoFile.FullName);
            }
        }

        #region restoreMusesFunctions

        /// <summary>
        /// Restores the local Muses listed for the project. A Muse that is not installed is
        /// imported. An installed one is replaced without asking when its folder's newest file is
        /// older than the backup timestamp, and otherwise the dialog decides. When Overwrite All is
        /// already set it is replaced silently and logged as restored rather than overwritten.
        /// </summary>
        private void restoreAllMusesOfTheProject(BackupInfo backupInfoFromXML, ProjectInfo projectInfo, ref bool alwaysSkip, ref bool alwaysOverwrite, ref bool currentSkip, ref bool currentOverwrite, int index)
        {
            foreach (ExtendedMuseInfo extMuseInfo in backupInfoFromXML.ExtMuseInfos)
            {
                if (extMuseInfo.OrigMuseInfo.IsLocal)
                {
                    // The installed list is fetched again for each Muse, so it reflects the
                    // deletes and imports done in earlier iterations.
                    MuseInfo[] actualMuses = MuseManager.Instance.GetInfoList(null);

                    MuseInfo actualMuse = null;
                    if (actualMuses.Length > 0)
                        actualMuse = actualMuses.FirstOrDefault(i => i.Guid == extMuseInfo.OrigMuseInfo.Guid);

                    if (actualMuse != null)
                    {
                        if (alwaysSkip)
                        {
                            progressForm.SafeAppendLine(string.Format(
                                RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineMuseSkipped"),
                                extMuseInfo.OrigMuseInfo.Name));
                        }
                        else
                        {
                            TimeStamp actualMuseTimeStamp = getTheDateOfTheLastModification(actualMuse.Directory);
                            // Example with no "all" flag set: a live newest file at 12:00 and a
                            // backup timestamp of 11:00 is not older, so the user is asked. A live
                            // time of 10:00 is restored without a dialog.
                            if (!(actualMuseTimeStamp < extMuseInfo.timestamp)
                                && !alwaysSkip && !alwaysOverwrite)
                            {
                                interpretTheCustomDialogBoxChoice(extMuseInfo.OrigMuseInfo.Name, "Muse",
                                    ref currentSkip, ref currentOverwrite, ref alwaysSkip, ref alwaysOverwrite);

                                if (currentOverwrite || alwaysOverwrite)
                                {
                                    restoreMuse(extMuseInfo, projectInfo, index, true);
                                    progressForm.SafeAppendLine(string.Format(
                                            RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineMuseOverwritten"),
                                            extMuseInfo.OrigMuseInfo.Name));
                                }
                                if (currentSkip || alwaysSkip)
                                {
                                    progressForm.SafeAppendLine(string.Format(
                                           RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineMuseSkipped"),
                                            extMuseInfo.OrigMuseInfo.Name));
                                }
                            }
                            else
                            {
                                restoreMuse(extMuseInfo, projectInfo, index, true);
                                progressForm.SafeAppendLine(string.Format(
                                    RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineMuseRestored"),
                                    extMuseInfo.OrigMuseInfo.Name));
                            }
                        }
                    }
                    else
                    {
                        restoreMuse(extMuseInfo, projectInfo, index, false);
                        progressForm.SafeAppendLine(string.Format(
                                    RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineMuseRestored"),
                                    extMuseInfo.OrigMuseInfo.Name));
                    }
                }
            }
        }

        /// <summary>
        /// An installed Muse is unloaded and deleted before the backup package
        /// temporaryLocation\Muses\guid.mqm is imported. The project file is then saved from the
        /// passed project info, which this method does not change.
        /// </summary>
        private void restoreMuse(ExtendedMuseInfo extMuseInfo, ProjectInfo projectInfo, int index, bool exisiting)
        {
            if (exisiting)
            {
                MuseManager.Instance.TryToUnloadMuse(extMuseInfo.OrigMuseInfo.Guid);
                MuseManager.Instance.Delete(extMuseInfo.OrigMuseInfo.Guid);
            }

            string future_temporaryMuseLocation = Path.Combine(temporaryLocation, "Muses");
            string future_musePath = Path.Combine(future_temporaryMuseLocation, extMuseInfo.OrigMuseInfo.Guid + ".mqm");

            MuseManager.Instance.ImportNewMuse(future_musePath);

            SerializationHelper.SerializeXML(projectInfo, getProjectFileName(index));
        }

        /// <summary>
        /// Builds ExtendedMuseInfo objects from the raw ExtendedMuseInfo elements of one BackupInfo
        /// node. An entry whose GUID is Guid.Empty, or whose Version, SensitivityValue or
        /// PrecisionValue is not an integer, is dropped quietly. A bad training source or TimeStamp
        /// throws Corrupt data in the backup, which ends the whole restore through the caller's
        /// catch.
        /// </summary>
        private IEnumerable<ExtendedMuseInfo> restoreExtMuseInfo(XElement backupXML)
        {
            List<ExtendedMuseInfo> museList = new List<ExtendedMuseInfo>();

            IEnumerable<XElement> mInfoNodeList = from mInfos in backupXML.Descendants("ExtendedMuseInfo")
                                                    select mInfos;

            foreach (XElement mInfoNode in mInfoNodeList)
            {
                ExtendedMuseInfo museInfo = new ExtendedMuseInfo();

                bool succes = true;

                Guid m_Guid = Guid.Empty;
                // Guid.Parse throws FormatException on malformed text rather than clearing succes.
                // Reading .Value on a missing element throws NullReferenceException.
                m_Guid = Guid.Parse(mInfoNode.Element("MuseInfo").Element("Guid").Value);
                if (m_Guid == Guid.Empty) succes = false;

                int m_version = -1;
                if (!(Int32.TryParse(mInfoNode.Element("MuseInfo").Element("Version").Value, out m_version)))
                 { succes = false; }

                int m_sensicitityValue = -1;
                if (!(Int32.TryParse(mInfoNode.Element("MuseInfo").Element("SensitivityValue").Value, out m_sensicitityValue)))
                { succes = false; }

                int m_precisionValue = -1;
                if (!(Int32.TryParse(mInfoNode.Element("MuseInfo").Element("PrecisionValue").Value, out m_precisionValue)))
                { succes = false; }

                List<MuseInfo.TrainingSource> m_trainingSources = new List<MuseInfo.TrainingSource>();
 
               // Training sources are parsed even after an earlier field has failed, so a bad
               // source still throws for an entry that would have been dropped. Descendants finds
               // TrainingSource elements at any depth under this entry.
               IEnumerable<XElement> trainingSourceNodeList = from mInfos in mInfoNode.Descendants("TrainingSource")
                                  select mInfos;

               foreach (XElement trainingSourceNode in trainingSourceNodeList)
               {
                   Guid m_trainingSourceId = Guid.Empty;
                   if(!Guid.TryParse(trainingSourceNode.Element("ResourceId").Value, out m_trainingSourceId))
                   {
                       throw new ApplicationException("Corrupt data in the backup.");
                   }

                   int m_trainingSourceType = -1;
                   if (!int.TryParse(trainingSourceNode.Element("ResourceType").Value, out m_trainingSourceType))
                   {
                       throw new ApplicationException("Corrupt data in the backup.");
                   }

                   // ResourceType 0 maps to TM and 1 to LiveDocs; any other value throws. Example:
                   // 2 parses as an int, keeps the TM default, and then fails the range check.
                   MuseInfo.TrainingSource.SourceTypes tSType = MuseInfo.TrainingSource.SourceTypes.TM;
                   if (m_trainingSourceType == 1)
                   {
                       tSType = MuseInfo.TrainingSource.SourceTypes.LiveDocs;
                   }

                   if((m_trainingSourceType != 0) && (m_trainingSourceType != 1))
                   {
                       throw new ApplicationException("Corrupt data in the backup.");
                   }

                   MuseInfo.TrainingSource trainingSource = new MuseInfo.TrainingSource(tSType, m_trainingSourceId,
                                                                                        trainingSourceNode.Element("URL").Value, trainingSourceNode.Element("ResourceName").Value);
                   m_trainingSources.Add(trainingSource);
               }


                if (succes)
                {
                    museInfo.OrigMuseInfo = new MuseInfo(m_Guid, m_version, mInfoNode.Element("MuseInfo").Element("Directory").Value,
                                                 mInfoNode.Element("MuseInfo").Element("Name").Value, mInfoNode.Element("MuseInfo").Element("Description").Value,
                                                 mInfoNode.Element("MuseInfo").Element("AuthorInfo").Value, mInfoNode.Element("MuseInfo").Element("ClientID").Value,
                                                 mInfoNode.Element("MuseInfo").Element("ProjectID").Value, mInfoNode.Element("MuseInfo").Element("DefaultDomain").Value,
                                                 mInfoNode.Element("MuseInfo").Element("DefaultSubject").Value, new LangCodePair(mInfoNode.Element("MuseInfo").Element("SourceLangCode").Value,
                                                                                                                            mInfoNode.Element("MuseInfo").Element("TargetLangCode").Value),
                                                 mInfoNode.Element("MuseInfo").Element("ServerUrl").Value, m_sensicitityValue, m_precisionValue, m_trainingSources.ToArray());
                   // Only entries that passed the earlier checks reach this point. Their TimeStamp
                   // must parse as an unsigned 32-bit integer, so text or a negative value such as
                   // -1 throws Corrupt data in the backup.
                   uint parsedUint = 0;
                if (uint.TryParse(mInfoNode.Element("TimeStamp").Value, out parsedUint))
                {
                    museInfo.XmlSerializableTimeStampOfLastModification = new ExtendedMuseInfo.DummyMuseInfoTimeStamp() { time = parsedUint };
                }
                else
                {
                    throw new ApplicationException("Corrupt data in the backup.");
                }
                museList.Add(museInfo);
                }
            }

            return museList;
        }

        #endregion restoreAllMusesOfTheProject

        #region restoreCorporaFunctions

        /// <summary>
        /// Restores every corpus listed for the project. A corpus that is not known locally is
        /// imported. A known one is overwritten without asking when Overwrite All is set, or when
        /// its folder's newest file is older than the backup and Skip All is not set. Otherwise
        /// Skip All logs a skip, or the dialog decides.
        /// </summary>
        private void restoreAllCorporaOfTheProject(BackupInfo backupInfoFromXML, ProjectInfo projectInfo, ref bool alwaysSkip, ref bool alwaysOverwrite, ref bool currentSkip, ref bool currentOverwrite, int index)
        {
            foreach (ExtendedCorpusInfo extCoporaInfo in backupInfoFromXML.corporaInfos)
            {
                // The local corpus list is queried again for each corpus, so corpora registered
                // earlier in the loop are found.
                var actualCorpora = CorpusFunctions.GetCorpusInfos("local client", (CorpusListFilter)null);

                var foundCorpus = actualCorpora.Find(i => i.Guid == extCoporaInfo.corpusInfo.Guid);

                if (foundCorpus != null)
                {
                    TimeStamp actualCorporaTimeStamp = getTheDateOfTheLastModification(foundCorpus.FullPath);
                    // Example with no "all" flag: live 09:00 and backup 10:00 make this false, so
                    // the corpus is restored silently. Live and backup both at 10:00 make it true,
                    // so the dialog is shown. With Overwrite All it is always false.
                    if ((alwaysSkip || actualCorporaTimeStamp >= extCoporaInfo.timestamp)
                        && !alwaysOverwrite)
                    {
                        if (alwaysSkip)
                        {
                            progressForm.SafeAppendLine(string.Format(
                            RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineCoprusSkipped"),
                            extCoporaInfo.corpusInfo.Name));
                        }
                        else
                        {
                            interpretTheCustomDialogBoxChoice(extCoporaInfo.corpusInfo.Name, "RD",
                                ref currentSkip, ref currentOverwrite, ref alwaysSkip, ref alwaysOverwrite);

                            if (currentOverwrite || alwaysOverwrite)
                            {
                                restoreCorpora(extCoporaInfo, projectInfo, index);
                                progressForm.SafeAppendLine(string.Format(
                                        RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineCoprusOverwritten"),
                                       extCoporaInfo.corpusInfo.Name));
                            }
                            if (currentSkip || alwaysSkip)
                            {
                                progressForm.SafeAppendLine(string.Format(
                                       RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineCoprusSkipped"),
                                       extCoporaInfo.corpusInfo.Name));
                            }
                        }
                    }
                    else
                    {
                        restoreCorpora(extCoporaInfo, projectInfo, index);
                        progressForm.SafeAppendLine(string.Format(
                            RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineCoprusRestored"),
                            extCoporaInfo.corpusInfo.Name));
                    }
                }
                else
                {
                    restoreCorpora(extCoporaInfo, projectInfo, index);
                    progressForm.SafeAppendLine(string.Format(
                        RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineCoprusRestored"),
                        extCoporaInfo.corpusInfo.Name));
                }
            }
        }

        /// <summary>
        /// Imports one corpus from temporaryLocation\Corpora\guid into the corpus folder named
        /// after it, holding an exclusive corpus lock that finally releases. Its files are stamped
        /// with the backup's last-modified time, and local corpora are registered. Project entries
        /// with the same corpus name get the new path before the project file is saved.
        /// </summary>
        private void restoreCorpora(ExtendedCorpusInfo extCorpInfo, ProjectInfo projectInfo, int index)
        {
            CorpusFunctions.GetCorpusExclusive(extCorpInfo.corpusInfo);
            try
            {
                // combineInside throws Corrupt data in the backup for a corpus name from the
                // backup that would resolve outside the corpus root.
                DirectoryInfo corpusDir = new DirectoryInfo(combineInside(RentaZoApp.Instance.AppPreferences.CorpusPath, extCorpInfo.corpusInfo.Name));
                if (!corpusDir.Exists)
                {
                    corpusDir.Create();
                }

                CorpusFunctions.TryToUnloadCorpus(extCorpInfo.corpusInfo.Guid);

                CorpusBinaryImporterFromZip importer = new CorpusBinaryImporterFromZip(extCorpInfo.corpusInfo.Guid, corpusDir.FullName,
                                                            Path.Combine(Path.Combine(temporaryLocation, "Corpora"), extCorpInfo.corpusInfo.Guid.ToString()), null);
                // importer_DisposeEvent is attached so that the importer's ResourceReleased event
                // also releases the corpus lock.
                importer.ResourceReleased += importer_DisposeEvent;
                importer.DoJob();



                extCorpInfo.corpusInfo.FullPath = Path.Combine(RentaZoApp.Instance.AppPreferences.CorpusPath, extCorpInfo.corpusInfo.Name);
                // The files are dated back to the backup's time, so a later timestamp comparison
                // sees the folder as being as old as the backup.
                this.setLastModifiedTimestamp(extCorpInfo.corpusInfo.FullPath, extCorpInfo.timestamp.AsUtcDateTime());

                if (extCorpInfo.corpusInfo.IsLocal())
                {
                    CorpusFunctions.RegisterCorpus(extCorpInfo.corpusInfo);
                }
            }
            finally
            {
                CorpusFunctions.ReleaseCorpusExclusive(extCorpInfo.corpusInfo);
            }


            //set the proj's RD full path infos
            for (int i2 = 0; i2 < projectInfo.RDProjectInfos.CorpusList.Count; i2++)
            {
                // Matched by name rather than GUID, so every project entry with this name is
                // repointed.
                if (projectInfo.RDProjectInfos.CorpusList[i2].Name == extCorpInfo.corpusInfo.Name)
                {
                    projectInfo.RDProjectInfos.CorpusList[i2].FullPath = Path.Combine(RentaZoApp.Instance.AppPreferences.CorpusPath, extCorpInfo.corpusInfo.Name);
                }
            }

            SerializationHelper.SerializeXML(projectInfo, getProjectFileName(index));

        }



        #endregion restoreCorporaFunctions

        #region restoreTMsFunctions

        /// <summary>
        /// Restores local TMs while the run is not cancelled. A TM missing from the local registry
        /// for its GUID and type is restored directly. A registered one follows the same
        /// older-than-backup rule as Muses, using the newest file in TMPath\name. Every outcome is
        /// logged, failures in red; a failed restoreTM returns false instead of throwing.
        /// </summary>
        private void restoreAllTMsOfTheProject(ProjectInfo projectInfo, ref bool alwaysSkip, ref bool alwaysOverwrite, ref bool currentSkip, ref bool currentOverwrite, List<ExtendedTMInfo> extTMInfosFromXML, int index)
        {
            foreach (ExtendedTMInfo extTMInfo in extTMInfosFromXML)
            {
                if ((!progressForm.IsCancelled) && extTMInfo.translationMemoryInfo.GlobalInfo.IsLocal())
                {
                    if (!TMFunctions.Registry.GetLocalInfos().Contains(extTMInfo.translationMemoryInfo.Guid, (ResourceType)extTMInfo.translationMemoryInfo.GlobalInfo.TMType))
                    {
                        if (restoreTM(extTMInfo, projectInfo, index))
                        {
                            progressForm.SafeAppendLine(
                                string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTranslationMemoriesRestored"),
                                extTMInfo.translationMemoryInfo.GlobalInfo.Name));
                        }
                        else
                        {
                            progressForm.SafeAppendLine(
                            string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTranslationMemoriesError"),
                                                                                    extTMInfo.translationMemoryInfo.GlobalInfo.Name), System.Drawing.Color.Red);
                        }

                    }
                    else
                    {
                        if (alwaysSkip)
                        {
                            progressForm.SafeAppendLine(
                              string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTranslationMemoriesSkipped"),
                              extTMInfo.translationMemoryInfo.GlobalInfo.Name));
                        }
                        else
                        {
                            TimeStamp actualLocationTMTimeStamp = getTheDateOfTheLastModification(Path.Combine(RentaZoApp.Instance.AppPreferences.TMPath
                                                                                                            , extTMInfo.translationMemoryInfo.GlobalInfo.Name));
                            TimeStamp backupTMTimeStamp = extTMInfo.timestampOfLastModification;

                            // Equal timestamps count as not older, so the user is asked. Overwrite
                            // All skips the dialog and takes the plain branch below, which logs
                            // the TM as restored.
                            if (!(actualLocationTMTimeStamp < backupTMTimeStamp)
                                 && !alwaysSkip && !alwaysOverwrite)
                            {
                                interpretTheCustomDialogBoxChoice(extTMInfo.translationMemoryInfo.GlobalInfo.Name, "TM",
                                    ref currentSkip, ref currentOverwrite, ref alwaysSkip, ref alwaysOverwrite);

                                if (currentOverwrite || alwaysOverwrite)
                                {
                                    if (restoreTM(extTMInfo, projectInfo, index))
                                    {

                                        progressForm.SafeAppendLine(
                                          string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTranslationMemoriesOverwritten"),
                                          extTMInfo.translationMemoryInfo.GlobalInfo.Name));
                                    }
                                    else
                                    {
                                        progressForm.SafeAppendLine(
                                         string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTranslationMemoriesError"),
                                         extTMInfo.translationMemoryInfo.GlobalInfo.Name), System.Drawing.Color.Red);
                                    }

                                }
                                if (currentSkip || alwaysSkip)
                                {
                                    progressForm.SafeAppendLine(
                                      string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTranslationMemoriesSkipped"),
                                      extTMInfo.translationMemoryInfo.GlobalInfo.Name));
                                }

                            }
                            else
                            {
                                if (restoreTM(extTMInfo, projectInfo, index))
                                {
                                    progressForm.SafeAppendLine(
                               string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTranslationMemoriesRestored"),
                               extTMInfo.translationMemoryInfo.GlobalInfo.Name));
                                }
                                else
                                {
                                    progressForm.SafeAppendLine(
                                     string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTranslationMemoriesError"),
                                     extTMInfo.translationMemoryInfo.GlobalInfo.Name), System.Drawing.Color.Red);
                                }



                            }

                        }
                    }

                }
            }
        }


        /// <summary>
        /// Returns false and sets problemsOccured when a TM that is not on the old engine is
        /// restored while NGTM is disabled, when the TM cannot be unloaded, or when
        /// TMOperationsHelper.Restore fails. On success the TM is registered again at the restored
        /// folder, every project reference with its GUID and type is repointed, and the project
        /// file is saved.
        /// </summary>
        private bool restoreTM(ExtendedTMInfo extTMInfo, ProjectInfo projectInfo, int index)
        {
            TMGlobalInfo tmInfo = extTMInfo.translationMemoryInfo.GlobalInfo;

            bool isOneDbTM = (tmInfo.TMEngineType == TMEngineType.OldTMEngine);
            if (!isOneDbTM && !RentaZoApp.Instance.AppPreferences.IsNGTMEnabled)
            {
                problemsOccured = true;
                return false;
            }

            string actualTMlocation = RentaZoApp.Instance.AppPreferences.TMPath;
            string temporaryTMLocation = Path.Combine(temporaryLocation, "TranslationMemories");



            // Both paths go through combineInside, so a TM name that would escape its root throws
            // Corrupt data in the backup before anything is unloaded.
            string sourcePath = combineInside(temporaryTMLocation, tmInfo.Name);
            String restoreDestTMPath = combineInside(actualTMlocation, tmInfo.Name);
            string rollbackFolderPath = Path.Combine(temporaryLocation, "Rollback");

            // The TM has to be unloaded before its folder is replaced; if it stays loaded, that
            // counts as a failure and nothing is copied.
            bool tm_unloadResutl = TMFunctions.TryToUnloadTM(tmInfo.Guid);

            if (!tm_unloadResutl)
            {
                problemsOccured = true;
                return false;
            }
            bool restoreResult = TMOperationsHelper.Restore(tmInfo.TMEngineType
                , tmInfo.Name, sourcePath
                , restoreDestTMPath, rollbackFolderPath, "");

            if (!restoreResult)
            {
                problemsOccured = true;
                return false;
            }

            tmInfo.Directory = restoreDestTMPath;

            try
            {

                // The current registry entry is kept before removal. If RegisterLocal throws, that
                // entry is put back and the exception rethrown. A ResouceAlreadyExistsException is
                // then swallowed by the outer catch and the restore counts as done, while any
                // other exception leaves restoreTM.
                TMGlobalInfo oldEmptyTMInfo = TMFunctions.Registry.GetInfo(tmInfo.Guid);
                TMFunctions.Registry.Remove(tmInfo.Guid);

                try
                {
                    TMFunctions.RegisterLocal(tmInfo, restoreDestTMPath);
                }
                catch (Exception)
                {
                    //if TM is still not added, maybe an "out of disk space" error happened
                    //I Add again the oldEmptyTmInfo to avoid neverending waiting
                    if (oldEmptyTMInfo != null && oldEmptyTMInfo.Guid != Guid.Empty)
                        TMFunctions.Registry.AddNew(oldEmptyTMInfo);
                    throw;
                }
            }
            catch (ResouceAlreadyExistsException) { }


            projectInfo.TMProjectInfos.Find(tmInfo.Guid, (ResourceType)tmInfo.TMType).ForEach(delegate(ResourceProjectInfo tmpi)
            {
                tmpi.GenericGlobalInfo.Directory = restoreDestTMPath;
            });
            SerializationHelper.SerializeXML(projectInfo, getProjectFileName(index));

            return true;

        }
        #endregion restoreTMsFunctions

        #region restoreTBsFunctions

        /// <summary>
        /// Unlike the other loops, currentSkip and currentOverwrite are cleared for each termbase,
        /// so a single Skip or Overwrite answer never carries over, while Skip All and Overwrite
        /// All still do. A termbase not registered for its GUID and type is restored directly; a
        /// registered one follows the older-than-backup rule under TBPath\name. The project file is
        /// saved after each local termbase, including skipped ones.
        /// </summary>
        private void restoreAllTBsOfTheProject(ProjectInfo projectInfo, ref bool alwaysSkip, ref bool alwaysOverwrite, ref bool currentSkip, ref bool currentOverwrite, int index, List<ExtendedTBInfo> extTBInfos, List<string> projectNames)
        {
            foreach (ExtendedTBInfo extTBInfo in extTBInfos)
            {
                if ((!progressForm.IsCancelled) && extTBInfo.termBaseInfo.GlobalInfo.IsLocal())
                {
                    currentSkip = false;
                    currentOverwrite = false;

                    var actualExtTBInfo = RentaZo.Termbase.TBFunctions.Registry.GetInfo(
                                                extTBInfo.termBaseInfo.Guid, extTBInfo.termBaseInfo.GlobalInfo.Type);

                    if (actualExtTBInfo == null)
                    {
                        restoreTB(extTBInfo, projectInfo);
                        progressForm.SafeAppendLine(
                         string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTermBaseRestored"),
                         extTBInfo.termBaseInfo.GlobalInfo.Name));
                    }
                    else
                    {
                        if (alwaysSkip)
                        {
                            progressForm.SafeAppendLine(
                                string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTermBaseSkipped"),
                                extTBInfo.termBaseInfo.GlobalInfo.Name));
                            continue;
                        }
                        TimeStamp actualLocationTMTimeStamp = getTheDateOfTheLastModification(Path.Combine(RentaZoApp.Instance.AppPreferences.TBPath
                                                                                                            , extTBInfo.termBaseInfo.GlobalInfo.Name));
                        TimeStamp backupTMTimeStamp = extTBInfo.timestampOfLastModification;

                        // Equal timestamps count as not older and bring up the dialog; with
                        // Overwrite All set, the restore below runs and is logged as restored.
                        if (!(actualLocationTMTimeStamp < backupTMTimeStamp)
                             && !alwaysOverwrite && !alwaysSkip)
                        {
                            interpretTheCustomDialogBoxChoice(extTBInfo.termBaseInfo.GlobalInfo.Name, "TB",
                                ref currentSkip, ref currentOverwrite, ref alwaysSkip, ref alwaysOverwrite);

                            if (currentOverwrite || alwaysOverwrite)
                            {
                                restoreTB(extTBInfo, projectInfo);
                                progressForm.SafeAppendLine(
                                  string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTermBaseOverwritten"),
                                  extTBInfo.termBaseInfo.GlobalInfo.Name));
                            }
                            if (currentSkip || alwaysSkip)
                            {
                                progressForm.SafeAppendLine(
                                     string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTermBaseSkipped"),
                                     extTBInfo.termBaseInfo.GlobalInfo.Name));
                            }

                        }
                        else
                        {
                            restoreTB(extTBInfo, projectInfo);
                            progressForm.SafeAppendLine(
                            string.Format(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineTermBaseRestored"),
                            extTBInfo.termBaseInfo.GlobalInfo.Name));
                        }


                    }

                    SerializationHelper.SerializeXML(projectInfo, getProjectFileName(index));
                }
            }
        }


        /// <summary>
        /// Replaces the termbase folder using the same Rollback scheme as projects, then registers
        /// it and repoints the project's references. A failed copy is rolled back, sets
        /// problemsOccured and leaves the termbase unregistered.
        /// </summary>
        private void restoreTB(ExtendedTBInfo extTBInfo, ProjectInfo projectInfo)
        {
            string tbFolder = combineInside(RentaZoApp.Instance.AppPreferences.TBPath, extTBInfo.termBaseInfo.GlobalInfo.Name);
            string backupTBFolder = combineInside(Path.Combine(temporaryLocation, "TermBases"), extTBInfo.termBaseInfo.GlobalInfo.Name);

            TBFunctions.TryToUnloadTB(extTBInfo.termBaseInfo.Guid);

            // The rollback in the catch below copies from temporaryLocation\Rollback, so this move
            // has to leave the live termbase there.
            IOHelper.MoveCurrentContentToTempDirectory(tbFolder, temporaryLocation);
            bool copyFailed = false;
            try
            {
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(backupTBFolder
                                                                                    , tbFolder);
            }
            catch
            {
                copyFailed = true;
                problemsOccured = true;
                if (Directory.Exists(tbFolder))
                {
                    Directory.Delete(tbFolder, true);
                }
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(Path.Combine(temporaryLocation, "Rollback"),
                                                             tbFolder);
            }

            string pathOfRollBack = Path.Combine(temporaryLocation, "Rollback");
            if (Directory.Exists(pathOfRollBack))
            {
                try
                {
                    Directory.Delete(pathOfRollBack, true);
                }
                catch { }
            }

            if (copyFailed)
                return;

            extTBInfo.termBaseInfo.GlobalInfo.Directory = Path.Combine(RentaZoApp.Instance.AppPreferences.TBPath, extTBInfo.termBaseInfo.GlobalInfo.Name);
            try
            {
                TBFunctions.RegisterLocal(extTBInfo.termBaseInfo.GlobalInfo);
            }
            catch (ResouceAlreadyExistsException) { }

            // Only the in-memory project info changes here; the calling loop saves the project
            // file afterwards.
            projectInfo.TBProjectInfos.Find(extTBInfo.termBaseInfo.Guid, (ResourceType)extTBInfo.termBaseInfo.GlobalInfo.TBType).ForEach(delegate(ResourceProjectInfo rpi)
            {
                rpi.GenericGlobalInfo.Directory = Path.Combine(RentaZoApp.Instance.AppPreferences.TBPath, extTBInfo.termBaseInfo.GlobalInfo.Name);
            });

        }

        #endregion restoreTBsFunctions

        #region LightResorucesFunctions

        /// <summary>
        /// Restores other resources of any type through ResourceManager while the run is not
        /// cancelled. Missing resources are created. For an existing one, the live copy is compared
        /// with the backup using the persisted data timestamp when the backup carries
        /// dataTimestamp, and the registry timestamp otherwise.
        /// </summary>
        private void restoreAllLightResourcesOfTheProject(ProjectInfo projectInfo, ref bool alwaysSkip, ref bool alwaysOverwrite, ref bool currentSkip, ref bool currentOverwrite, List<SimpleInfoOfOtherResources> lightResources)
        {
            foreach (SimpleInfoOfOtherResources simpleInfoOtherRes in lightResources)
            {
                if (!progressForm.IsCancelled)
                {
                    List<Guid> guidList = new List<Guid>();
                    guidList.Add(simpleInfoOtherRes.guid);
                    ResourceInfo[] resInfos = ResourceManager.Instance.ListResources(simpleInfoOtherRes.typeOfResource, guidList);

                    if (!ResourceManager.Instance.ResourceExists(simpleInfoOtherRes.typeOfResource, simpleInfoOtherRes.guid))
                    {
                        restoreNewLightResource(simpleInfoOtherRes);
                        progressForm.SafeAppendLine(string.Format(
                                    RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResourcesRestored"),
                                    simpleInfoOtherRes.name));
                    }
                    else
                    {
                        bool dataTimestampUsed = (simpleInfoOtherRes.dataTimestamp != null);
                        bool timestampOutdated;
                        var dbInfo = ResourceManager.Instance.GetResourceInfo(simpleInfoOtherRes.typeOfResource, simpleInfoOtherRes.guid, true);
                        if (dataTimestampUsed)
                        {
                            TimeStamp tsInBackup = simpleInfoOtherRes.dataTimestamp;
                            TimeStamp tsInDB = new TimeStamp(ResourceDataManager.GetPersistedDataTimeStampOfResource(dbInfo.Path));
                            // Only a strictly newer live copy asks the user, and equal timestamps
                            // overwrite silently. The TM, termbase, Muse and corpus checks instead
                            // ask when the times are equal.
                            timestampOutdated = (tsInDB > tsInBackup);
                        }
                        else
                        {
                            TimeStamp tsInBackup = simpleInfoOtherRes.timestamp;
                            TimeStamp tsInDB = new TimeStamp(dbInfo.TimeStamp);
                            timestampOutdated = (tsInDB > tsInBackup);
                        }

                       if (timestampOutdated)
                        {
                            interpretTheCustomDialogBoxChoice(simpleInfoOtherRes.name, simpleInfoOtherRes.typeOfResource,
                                        ref currentSkip, ref currentOverwrite, ref alwaysSkip, ref alwaysOverwrite);

                            if (currentOverwrite || alwaysOverwrite)
                            {
                                restoreExistingLightResource(simpleInfoOtherRes, projectInfo);
                                progressForm.SafeAppendLine(string.Format(
                                   RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResourcesOverwritten"),
                                    simpleInfoOtherRes.name));
                            }

                            if (currentSkip || alwaysSkip)
                            {
                                progressForm.SafeAppendLine(string.Format(
                                   RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResourcesSkipped"),
                                    simpleInfoOtherRes.name));
                            }
                        }
                        else
                        {
                            restoreExistingLightResource(simpleInfoOtherRes, projectInfo);
                            progressForm.SafeAppendLine(string.Format(
                                     RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResourcesRestored"),
                                     simpleInfoOtherRes.name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the backup folder for the resource type into the local resource path, then
        /// registers an entry for this resource. If the registration file cannot be written and
        /// NotSupportedException is thrown, the entry is taken back out of the registry.
        /// </summary>
        private void restoreNewLightResource(SimpleInfoOfOtherResources simpleInfoOtherRes)
        {
            IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(Path.Combine(Path.Combine(temporaryLocation, "Resources"), simpleInfoOtherRes.typeOfResource)
                                                                                        , combineInside(LightResourcePath.Instance.GetLocalResourcePathOrDefault(), simpleInfoOtherRes.typeOfResource));

            // Two info objects are filled; the one that carries a language code replaces the plain
            // one only for SegRules and IgnoreLists.
            ResourceInfoWithLang restoreResourceInfo = new ResourceInfoWithLang();
            restoreResourceInfo.Guid = simpleInfoOtherRes.guid;
            restoreResourceInfo.Name = simpleInfoOtherRes.name;
            restoreResourceInfo.Description = simpleInfoOtherRes.desciption;
            restoreResourceInfo.IsReadonly = simpleInfoOtherRes.isReadOnly;
            restoreResourceInfo.IsDefault = simpleInfoOtherRes.isDefault;
            restoreResourceInfo.LanguageCode = simpleInfoOtherRes.LaguageCode;
            restoreResourceInfo.Directory = Path.Combine(LightResourcePath.Instance.GetLocalResourcePathOrDefault(), simpleInfoOtherRes.typeOfResource);

            //restore resinfo
            ResourceInfo resInfo = new ResourceInfo();
            resInfo.Guid = simpleInfoOtherRes.guid;
            resInfo.Name = simpleInfoOtherRes.name;
            resInfo.Description = simpleInfoOtherRes.desciption;
            resInfo.IsReadonly = simpleInfoOtherRes.isReadOnly;
            resInfo.IsDefault = simpleInfoOtherRes.isDefault;
            restoreResourceInfo.FileName = simpleInfoOtherRes.fileName;
            restoreResourceInfo.Directory = simpleInfoOtherRes.directory;
            restoreResourceInfo.TimeStamp = simpleInfoOtherRes.timestamp.AsUtcDateTime();
            resInfo.FileName = simpleInfoOtherRes.fileName;
            resInfo.Directory = simpleInfoOtherRes.directory;
            resInfo.TimeStamp = simpleInfoOtherRes.timestamp.AsUtcDateTime();

            if (simpleInfoOtherRes.typeOfResource == "SegRules" ||
               simpleInfoOtherRes.typeOfResource == "IgnoreLists"
               )
            {
                resInfo = restoreResourceInfo;
            }

            ResourceItem resItem = new ResourceItem(resInfo);
            // Whatever directory came from the backup, the registered entry points at the local
            // folder for the resource type.
            resItem.ResourceInfo.Directory = Path.Combine(LightResourcePath.Instance.GetLocalResourcePathOrDefault(), simpleInfoOtherRes.typeOfResource);
            ResourceManager.Instance.GetResourceRegistry(simpleInfoOtherRes.typeOfResource).AddEntry(resItem);
            try
            {
                ResourceManager.Instance.SaveRegistrationFile(simpleInfoOtherRes.typeOfResource);
            }
            catch (NotSupportedException)
            {
                // registration file is read-only or something 
                // so we do nothing, as we will store the hidden resource in the app prefs
                ResourceManager.Instance.GetResourceRegistry(simpleInfoOtherRes.typeOfResource).RemoveEntry(resItem.Guid);
            }
        }

        /// <summary>
        /// Replaces an existing resource: the target file is deleted, other entries with the same
        /// name but another GUID are removed, the backup type folder is copied over, and the
        /// registry entry for the GUID is rebuilt from the backup fields and saved. The entry for
        /// the GUID must already be registered, which the caller checks. At the end
        /// ProjectResourceRegistry saves the application settings.
        /// </summary>
        private void restoreExistingLightResource(SimpleInfoOfOtherResources simpleInfo, ProjectInfo projectInfo)
        {
            ProjectResourceRegistry registry = new ProjectResourceRegistry(simpleInfo.typeOfResource);


            // combineInside throws Corrupt data in the backup for a type or file name from the
            // backup that would resolve outside the local resource path.
            string resourceFolder = combineInside(LightResourcePath.Instance.GetLocalResourcePathOrDefault(), simpleInfo.typeOfResource);
            string desiredLocation = combineInside(resourceFolder, simpleInfo.fileName);

            // Because the file is deleted first, after the copy it exists only if the backup
            // folder contains it.
            if (File.Exists(desiredLocation))
            {
                File.Delete(desiredLocation);
            }

            //Remove the resource with the same name, if there is any (except the corresponding restored resource)
            var resourceRegistry = ResourceManager.Instance.GetResourceRegistry(simpleInfo.typeOfResource);
            List<Guid> resourcesToDeleteGuids = new List<Guid>();
            // Example: the registry holds Rules with GUIDs A and B, and the backup brings Rules
            // with A. Only B is removed, and A is kept for the update below.
            foreach (ResourceInfo loopedResInfo in resourceRegistry.GetResourceInfos(false))
            {
                if (loopedResInfo.Name == simpleInfo.name && loopedResInfo.Guid != simpleInfo.guid)
                {
                    resourcesToDeleteGuids.Add(loopedResInfo.Guid);
                }
            }

            if (resourcesToDeleteGuids != null && resourcesToDeleteGuids.Count > 0)
            {
                foreach (Guid guidToDelete in resourcesToDeleteGuids)
                {
                    resourceRegistry.RemoveEntry(guidToDelete);
                }
            }
            //If there is no such idString entry, then it copies the resource from backup (just to be sure you have all the resource files ready)
            try
            {
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(Path.Combine(Path.Combine(temporaryLocation, "Resources"), simpleInfo.typeOfResource)
                                                                                        , resourceFolder);
            }
            catch
            {
                if (Directory.Exists(resourceFolder))
                {
                    Directory.Delete(resourceFolder, true);
                }
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(Path.Combine(temporaryLocation, "Rollback")
                                                                              , resourceFolder);

            }

            string pathOfRollBack = Path.Combine(temporaryLocation, "Rollback");

            if (Directory.Exists(pathOfRollBack))
            {
                try
                {
                    Directory.Delete(pathOfRollBack, true);
                }
                catch { }
            }

            //restore resinfo
            ResourceInfo resInfo = resourceRegistry.GetEntryDirect(simpleInfo.guid, false).ResourceInfo;
            resInfo.Description = simpleInfo.desciption;
            resInfo.FileName = simpleInfo.fileName;
            resInfo.Name = simpleInfo.name;
            resInfo.IsReadonly = simpleInfo.isReadOnly;
            resInfo.IsDefault = simpleInfo.isDefault;
            resInfo.IsPublished = simpleInfo.isPublished;
            resInfo.OperationState = simpleInfo.operationState;
            resInfo.Directory = Path.Combine(LightResourcePath.Instance.GetLocalResourcePathOrDefault(), simpleInfo.typeOfResource);
            // The entry is removed and added again, so the registry holds an item built from the
            // updated info.
            resourceRegistry.RemoveEntry(simpleInfo.guid);

            ResourceItem resItem = new ResourceItem(resInfo);

            resourceRegistry.AddEntry(resItem);

            try
            {
                ResourceManager.Instance.SaveRegistrationFile(simpleInfo.typeOfResource);
            }
            catch (NotSupportedException)
            {
                // registration file is read-only or something 
                // so we do nothing, as we will store the hidden resource in the app prefs
                resourceRegistry.RemoveEntry(resItem.Guid);
            }
            registry.SaveApplicationSettings();
        }

        #endregion LightResorucesFunctions

        #region resotreExportPathsOfTheProject

        /// <summary>
        /// Export path rules follow the same missing, newer-live or overwrite logic as other
        /// resources, but compare only the registry timestamp. A strictly later live timestamp asks
        /// the user; equal ones overwrite silently.
        /// </summary>
        private void restoreAllExportPathInfosOfTheProject(ref bool alwaysSkip, ref bool alwaysOverwrite, ref bool currentSkip, ref bool currentOverwrite, List<SimpleInfoOfExportPathResourceInfo> exportPaths)
        {
            foreach (SimpleInfoOfExportPathResourceInfo simpleExportPathInfo in exportPaths)
            {
                if (!progressForm.IsCancelled)
                {
                    List<Guid> guidList = new List<Guid>();
                    guidList.Add(simpleExportPathInfo.guid);

                    if (!ResourceManager.Instance.ResourceExists(simpleExportPathInfo.typeOfResource, simpleExportPathInfo.guid))
                    {
                        restoreNewExportPath(simpleExportPathInfo);
                        progressForm.SafeAppendLine(string.Format(
                                        RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResourcesRestored"),
                                        simpleExportPathInfo.name));
                    }
                    else
                    {
                        TimeStamp actualTimestamp = new TimeStamp(ResourceManager.Instance.GetResourceInfo(simpleExportPathInfo.typeOfResource, simpleExportPathInfo.guid, false).TimeStamp);

                        if (actualTimestamp > simpleExportPathInfo.timestamp)
                        {
                            interpretTheCustomDialogBoxChoice(simpleExportPathInfo.name, simpleExportPathInfo.typeOfResource,
                                        ref currentSkip, ref currentOverwrite, ref alwaysSkip, ref alwaysOverwrite);

                            if (currentOverwrite || alwaysOverwrite)
                            {
                                restoreExportPathRule(simpleExportPathInfo);
                                progressForm.SafeAppendLine(string.Format(
                                   RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResourcesOverwritten"),
                                    simpleExportPathInfo.name));
                            }

                            if (currentSkip || alwaysSkip)
                            {
                                progressForm.SafeAppendLine(string.Format(
                                   RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResourcesSkipped"),
                                    simpleExportPathInfo.name));
                            }
                        }
                        else
                        {
                            restoreExportPathRule(simpleExportPathInfo);
                            progressForm.SafeAppendLine(string.Format(
                                   RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.ProgressForm.AppendLineAdditionalResourcesRestored"),
                                   simpleExportPathInfo.name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the type folder and registers a new export path rule. Rule type text that
        /// lowercases to file gives File; any other text gives Folder.
        /// </summary>
        private void restoreNewExportPath(SimpleInfoOfExportPathResourceInfo simpleExportPathInfo)
        {
            IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(
                Path.Combine(Path.Combine(temporaryLocation, "Resources"), simpleExportPathInfo.typeOfResource)
                , combineInside(LightResourcePath.Instance.GetLocalResourcePathOrDefault(), simpleExportPathInfo.typeOfResource));

            RentaZo.Project.ExportPath.ExportPathResourceInfo.ExportPathRuleType realRuleType = (simpleExportPathInfo.ruleTpye.ToString().ToLower(CultureInfo.InvariantCulture) == "file") ? RentaZo.Project.ExportPath.ExportPathResourceInfo.ExportPathRuleType.File : RentaZo.Project.ExportPath.ExportPathResourceInfo.ExportPathRuleType.Folder;


            var ExportPathResourceInfo = new RentaZo.Project.ExportPath.ExportPathResourceInfo();
            ExportPathResourceInfo.Guid = simpleExportPathInfo.guid;
            ExportPathResourceInfo.Name = simpleExportPathInfo.name;
            ExportPathResourceInfo.Description = simpleExportPathInfo.desciption;
            ExportPathResourceInfo.IsReadonly = simpleExportPathInfo.isReadOnly;
            ExportPathResourceInfo.IsDefault = simpleExportPathInfo.isDefault;
            ExportPathResourceInfo.RuleType = realRuleType;
            ExportPathResourceInfo.FileName = simpleExportPathInfo.fileName;
            ExportPathResourceInfo.Directory = Path.Combine(LightResourcePath.Instance.GetLocalResourcePathOrDefault(), simpleExportPathInfo.typeOfResource);
            ExportPathResourceInfo.TimeStamp = simpleExportPathInfo.timestamp.AsUtcDateTime();


            RentaZo.Project.ExportPath.ExportPathResourceHandler resoourceHandler = new RentaZo.Project.ExportPath.ExportPathResourceHandler();

            ResourceItem resItem = new ResourceItem(ExportPathResourceInfo);

            ResourceManager.Instance.GetResourceRegistry(simpleExportPathInfo.typeOfResource).AddEntry(resItem);
            try
            {
                ResourceManager.Instance.SaveRegistrationFile(simpleExportPathInfo.typeOfResource);
            }
            catch (NotSupportedException)
            {
                // registration file is read-only or something 
                // so we do nothing, as we will store the hidden resource in the app prefs
                ResourceManager.Instance.GetResourceRegistry(simpleExportPathInfo.typeOfResource).RemoveEntry(resItem.Guid);
            }
        }

        /// <summary>
        /// Overwrites an existing export path rule. Every entry with the same name is removed,
        /// including one with the restored GUID, and then the backup type folder is copied over
        /// with the same Rollback recovery as other resources. The entry is rebuilt with rule type
        /// File only when the type's text lowercases to filerule, and added back.
        /// </summary>
        private void restoreExportPathRule(SimpleInfoOfExportPathResourceInfo simpleExportPathInfo)
        {
            string resourceFolder = combineInside(LightResourcePath.Instance.GetLocalResourcePathOrDefault(), simpleExportPathInfo.typeOfResource);
            string desiredLocation = combineInside(resourceFolder, simpleExportPathInfo.fileName);

            if (File.Exists(desiredLocation))
            {
                File.Delete(desiredLocation);
            }

            // The same-name cleanup works on the registry instance that ResourceManager returns,
            // the same one used further down.
            var resourceRegistry = ResourceManager.Instance.GetResourceRegistry(simpleExportPathInfo.typeOfResource);

            //Remove the resource with the same name, if there is any
            List<Guid> resourcesToDeleteGuids = new List<Guid>();
            foreach (ResourceInfo loopedResInfo in resourceRegistry.GetResourceInfos(false))
            {
                if (loopedResInfo.Name == simpleExportPathInfo.name)
                {
                    resourcesToDeleteGuids.Add(loopedResInfo.Guid);
                }
            }

            if (resourcesToDeleteGuids != null && resourcesToDeleteGuids.Count > 0)
            {
                foreach (Guid guidToDelete in resourcesToDeleteGuids)
                {
                    resourceRegistry.RemoveEntry(guidToDelete);
                }
            }


            //If there is no such idString entry, then it copies the resource from backup (just to be sure you have all the resource files ready)
            try
            {
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(
                    Path.Combine(Path.Combine(temporaryLocation, "Resources"), simpleExportPathInfo.typeOfResource)
                    , resourceFolder);
            }
            catch
            {
                if (Directory.Exists(resourceFolder))
                {
                    Directory.Delete(resourceFolder, true);
                }
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(Path.Combine(temporaryLocation, "Rollback")
                                                                 , resourceFolder);
            }


            string pathWithRollbackItems = Path.Combine(temporaryLocation, "Rollback");

            if (Directory.Exists(pathWithRollbackItems))
            {
                try
                {
                    Directory.Delete(pathWithRollbackItems, true);
                }
                catch { }
            }

            //If the information is still in the resources registration, then we update it
            RentaZo.Project.ExportPath.ExportPathResourceInfo.ExportPathRuleType realRuleType = (simpleExportPathInfo.ruleTpye.ToString().ToLower(CultureInfo.InvariantCulture) == "filerule") ? RentaZo.Project.ExportPath.ExportPathResourceInfo.ExportPathRuleType.File : RentaZo.Project.ExportPath.ExportPathResourceInfo.ExportPathRuleType.Folder;

            RentaZo.Project.ExportPath.ExportPathResourceInfo ExportPathResourceInfo = new RentaZo.Project.ExportPath.ExportPathResourceInfo(simpleExportPathInfo.guid,
                                                                                                       simpleExportPathInfo.name,
                                                                                                        simpleExportPathInfo.desciption,
                                                                                                        simpleExportPathInfo.isReadOnly,
                                                                                                        simpleExportPathInfo.isDefault,
                                                                                                        realRuleType);

            ResourceInfo resInfo = new ResourceInfo(simpleExportPathInfo.guid, simpleExportPathInfo.name,
                                                    simpleExportPathInfo.desciption, simpleExportPathInfo.isReadOnly,
                                                    simpleExportPathInfo.isDefault);
            ExportPathResourceInfo.FileName = simpleExportPathInfo.fileName;
            ExportPathResourceInfo.Directory = resourceFolder;
            ExportPathResourceInfo.TimeStamp = simpleExportPathInfo.timestamp.AsUtcDateTime();

            RentaZo.Project.ExportPath.ExportPathResourceHandler resoourceHandler = new RentaZo.Project.ExportPath.ExportPathResourceHandler();
            ResourceItem resItem = new ResourceItem(ExportPathResourceInfo);



            // The passed object is updated to point at the local resource root.
            simpleExportPathInfo.directory = LightResourcePath.Instance.GetLocalResourcePathOrDefault();
            // The GUID may already have gone in the same-name pass above, so it is removed only if
            // it is still registered.
            if (ResourceManager.Instance.GetResourceRegistry(simpleExportPathInfo.typeOfResource).EntryExist(resItem.Guid))
            {
                ResourceManager.Instance.GetResourceRegistry(simpleExportPathInfo.typeOfResource).RemoveEntry(resItem.Guid);
            }
            ResourceManager.Instance.GetResourceRegistry(simpleExportPathInfo.typeOfResource).AddEntry(resItem);
            try
            {
                ResourceManager.Instance.SaveRegistrationFile(simpleExportPathInfo.typeOfResource);
            }
            catch (NotSupportedException)
            {
                // registration file is read-only or something 
                // so we do nothing, as we will store the hidden resource in the app prefs
                ResourceManager.Instance.GetResourceRegistry(simpleExportPathInfo.typeOfResource).RemoveEntry(resItem.Guid);
            }
        }

        #endregion resotreExportPathsOfTheProject



        /// <summary>
        /// Returns the newest UTC LastWriteTime among the folder's direct files and subfolders;
        /// nested files are not inspected. Example: children written at 10:00 and 12:30 UTC give
        /// 12:30. A missing or empty folder gives default(DateTime), so any backup timestamp
        /// compares as newer.
        /// </summary>
        private TimeStamp getTheDateOfTheLastModification(string directoryPath)
        {
            DateTime lastModifiedTimeOfTheProject = new DateTime();
            DirectoryInfo projectFolder = new DirectoryInfo(directoryPath);
            if (projectFolder.Exists)
            {
                FileSystemInfo[] fileSystemInfoArr = projectFolder.GetFileSystemInfos();
                foreach (FileSystemInfo fileInfo in fileSystemInfoArr)
                {
                    if (fileInfo.LastWriteTime.ToUniversalTime() > lastModifiedTimeOfTheProject)
                    {
                        lastModifiedTimeOfTheProject = fileInfo.LastWriteTime.ToUniversalTime();
                    }
                }
            }
            return new TimeStamp(lastModifiedTimeOfTheProject);
        }

        /// <summary>
        /// Sets LastWriteTime of each direct child of the folder to newTime, while nested items
        /// keep their own times. The child list is read again on each iteration.
        /// </summary>
        private void setLastModifiedTimestamp(string directoryPath, DateTime newTime)
        {
            DirectoryInfo projectFolder = new DirectoryInfo(directoryPath);
            if (projectFolder.Exists)
            {
                for (int i = 0; i < projectFolder.GetFileSystemInfos().Length; i++)
                {
                    projectFolder.GetFileSystemInfos()[i].LastWriteTime = newTime;
                }
            }
        }

        /// <summary>
        /// Asks the user about one resource only when neither "all" flag is set and the run is not
        /// cancelled; otherwise all four flags are left as they are. The dialog is shown and
        /// disposed through SyncInvoke on the progress window, so it runs on that window's thread
        /// and this method waits for the answer.
        /// </summary>
        private void interpretTheCustomDialogBoxChoice(string nameOftheResource, string typeOfTheResouce,
                ref bool actual_currentSkip, ref bool actual_currentOverwrite, ref bool actual_alwaysSkip, ref bool actual_alwaysOverwrite)
        {
            if (!actual_alwaysOverwrite && !actual_alwaysSkip && !progressForm.IsCancelled)
            {
                Project.Dialogs.ResourceRestoreChoicesForm customMBox = new Project.Dialogs.ResourceRestoreChoicesForm(nameOftheResource, typeOfTheResouce);

                Bridarix.Utils.InvokeHelper.SyncInvoke(progressForm, delegate()
                 {
                     customMBox.Owner = this.progressForm;
                     customMBox.ShowDialog();
                 });
                // Each answer sets exactly one of the four flags to true. Cancel sets none and
                // cancels the progress form, which later loops check through IsCancelled. Example:
                // Skip All sets alwaysSkip, so later resources of this project that would have
                // needed a dialog are skipped. An unlisted result leaves the flags unchanged.
                switch (customMBox.ResultOfDialog)
                {
                    case Project.Dialogs.ResourceRestoreChoicesForm.ResourceRestoreChoice.Skip:
                        actual_currentSkip = true;
                        actual_currentOverwrite = false;
                        actual_alwaysOverwrite = false;
                        actual_alwaysSkip = false;
                        break;
                    case Project.Dialogs.ResourceRestoreChoicesForm.ResourceRestoreChoice.Overwrite:
                        actual_currentSkip = false;
                        actual_currentOverwrite = true;
                        actual_alwaysSkip = false;
                        actual_alwaysOverwrite = false;
                        break;
                    case Project.Dialogs.ResourceRestoreChoicesForm.ResourceRestoreChoice.SkipAll:
                        actual_currentSkip = false;
                        actual_currentOverwrite = false;
                        actual_alwaysSkip = true;
                        actual_alwaysOverwrite = false;
                        break;
                    case Project.Dialogs.ResourceRestoreChoicesForm.ResourceRestoreChoice.OverwriteAll:
                        actual_currentSkip = false;
                        actual_currentOverwrite = false;
                        actual_alwaysSkip = false;
                        actual_alwaysOverwrite = true;
                        break;
                    case Project.Dialogs.ResourceRestoreChoicesForm.ResourceRestoreChoice.Cancel:
                        actual_currentSkip = false;
                        actual_currentOverwrite = false;
                        actual_alwaysSkip = false;
                        actual_alwaysOverwrite = false;
                        progressForm.Cancel();
                        break;
                    default:
                        break;
                }
                Bridarix.Utils.InvokeHelper.SyncInvoke(progressForm, delegate() { customMBox.Dispose(); });
            }
        }




        #region HelperMetodos

        private ProjectInfo getProjectInfo(string path)
        {
            return SerializationHelper.DeserializeXML<ProjectInfo>(path);
        }

        private void saveProjectInfo(ProjectInfo data, string path)
        {
            SerializationHelper.SerializeXML(data, path);
        }

        /// <summary>
        /// Prefers the new-format project.mprx in the restored folder and otherwise falls back to
        /// name.mpr. For the name Alpha it returns Alpha\project.mprx if that file exists, and
        /// Alpha\Alpha.mpr otherwise, whether or not that file exists.
        /// </summary>
        private string getProjectFileName(int index)
        {
            string newProjectFileName = getNewProjectFileName(index);
            if (File.Exists(newProjectFileName))
            {
                return newProjectFileName;
            }
            else
            {
                return getDeprecatedProjectFileName(index);
            }
        }

        private string getNewProjectFileName(int index)
        {
            return Path.Combine(currentlyUsedPath, projectNames[index], "project.mprx");
        }
        private string getDeprecatedProjectFileName(int index)
        {
            return Path.Combine(currentlyUsedPath, projectNames[index], projectNames[index] + ".mpr");
        }

        /// <summary>
        /// Joins name onto baseFolder and throws Corrupt data in the backup when the full result
        /// lies outside the base. A separator is added to the base first, so a sibling such as
        /// ProjectsX does not pass as being inside Projects, and the comparison ignores case.
        /// Example: ..\Other resolves outside and throws, and an absolute name replaces the base in
        /// Path.Combine and is rejected unless it lies under it. An empty base means the current
        /// directory.
        /// </summary>
        private static string combineInside(string baseFolder, string name)
        {
            string combined = Path.Combine(baseFolder, name);
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullBase += Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(combined).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException("Corrupt data in the backup.");
            return combined;
        }
        #endregion HelperMetodos

        

        /// <summary>
        /// Releases the exclusive corpus lock for the ExtendedCorpusInfo given as sender;
        /// restoreCorpora attaches it to the importer's ResourceReleased event.
        /// </summary>
        void importer_DisposeEvent(object sender, EventArgs e)
        {
            ReferenceDocuments.CorpusManager.CorpusFunctions.ReleaseCorpusExclusive(((ExtendedCorpusInfo)sender).corpusInfo);
        }


        /// <summary>
        /// Re-enables and focuses the owner of the ProgressForm passed as sender.
        /// </summary>
        void progressForm_Closed(object sender, EventArgs e)
        {
            ((ProgressForm)sender).Owner.Enabled = true;
            ((ProgressForm)sender).Focus();

        }

        #region SpecialFunctions

        /// <summary>
        /// Deletes the unpacked backup under temporaryLocation before the base class's finish
        /// handling runs.
        /// </summary>
        protected override void handleFinish()
        {
            RentaZo.Project.RestoreFromBackupWizard.UnzipProjectHelper.RemoveTemporaryFiles(temporaryLocation);
            base.handleFinish();
        }

        /// <summary>
        /// On cancel the temporary files are removed as well; the base cancel handler is not
        /// called.
        /// </summary>
        protected override void handleCancel()
        {
            RentaZo.Project.RestoreFromBackupWizard.UnzipProjectHelper.RemoveTemporaryFiles(temporaryLocation);
        }
        #endregion SpecialFunctions


    }
}
