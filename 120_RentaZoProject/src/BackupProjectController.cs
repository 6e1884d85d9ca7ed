/*
 * Creates a zip backup of selected projects together with the local resources they reference. A
 * caller first uses ResourcesAreReady to check that local corpora, translation memories, termbases
 * and light resources can be found and opened. StartExecutionInBackgroundThread then asks for a
 * target file and runs BackupDelegate in the background. BackupDelegate stages everything under a
 * temporary folder: project folders, copied resource folders and files, exported corpora and two
 * XML manifests. zipContent then packs that folder into the chosen file and deletes it. The
 * progress form is polled for cancellation at many steps, receives progress values and status
 * lines, and errors caught in either stage are reported through exceptionHandlerDuringBackup; a
 * failed or cancelled zip stage deletes the partial archive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using RentaZo.Common;
using RentaZo.Project;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ManageProjects;
using RentaZo.Translation;
using RentaZo.Common.Application;
using RentaZo.Framework;
using RentaZo.Application;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.QA;
using RentaZo.Project.LogicAndData.ExportPath;
using RentaZo.ReferenceDocuments;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using ICSharpCode.SharpZipLib.Zip;
using System.Management;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Common.Activation;
using RentaZo.Project.ExportPath;
// The older project list row, time stamp and serializer, pointed at the current ones.
using ProjectDislayedRecord = RentaZo.Project.ProjectList.ProjectItemViewModel;
using TimeStamp = Bridarix.Utils.TimeStamp;
using SerializationHelper = Bridarix.Utils.SerializationHelper;

namespace RentaZo.Project
{
    /// <summary>
    /// Runs the backup as an AsyncProcessingBase job. Its fields are filled step by step during one
    /// run and are never cleared, so reusing an instance would append to backupInfoList and
    /// backupContent from the earlier run.
    /// </summary>
    class BackupProjectController : AsyncProcessingBase
    {
        /// <summary>
        /// The projects chosen by the caller. Their count picks the default file name and divides
        /// the 100-point progress budget of the staging stage.
        /// </summary>
        private List<ProjectDislayedRecord> listOfSelectedRecords;
        /// <summary>
        /// Target archive path. It is set only when the save dialog returns OK, and BackupDelegate
        /// reads it.
        /// </summary>
        private string backupFilePath;
        /// <summary>
        /// Holds one BackupInfo per project that was actually staged; it is serialized as
        /// content.xml at the staging root.
        /// </summary>
        private List<BackupInfo> backupInfoList;
        /// <summary>
        /// Holds the relative paths of every staged file, gathered by theContentOfTemporaryPath and
        /// serialized as ContentWithRelativePath.xml.
        /// </summary>
        private BackupContent backupContent;
        /// <summary>
        /// Staging root, a ToBezipped folder under the custom or per-user temp directory. It is
        /// wiped at the start of each run and deleted after zipping, and GetRelativePath assumes
        /// every zipped path starts with it.
        /// </summary>
        private string temporaryPath;

        #region Public methods

        /// <summary>
        /// Runs all four checks first and combines the results afterwards, so each check runs even
        /// when an earlier one has failed; each check stops at its own first missing or unusable
        /// resource. The corpus, TM and termbase checks each deserialize the record's .mpr file, so
        /// those checks need that file to be present.
        /// </summary>
        public bool ResourcesAreReady(List<ProjectDislayedRecord> listOfRecords)
        {
            bool corporaAreReady = checkCorpora(listOfRecords);
            bool tmsAreReady = checkTMs(listOfRecords);
            bool tbsAreReady = checkTBs(listOfRecords);
            bool lightResourcesAreReady = checkLightResources(listOfRecords);

            return corporaAreReady && tmsAreReady && tbsAreReady && lightResourcesAreReady;
        }

        /// <summary>
        /// Shows a save dialog on the calling thread, starting in the user's documents folder and
        /// filtered to the backup file extension. Only on OK is backupFilePath set and
        /// BackupDelegate started through execInBackgroundWithProgress. Dismissing the dialog
        /// leaves everything untouched.
        /// </summary>
        public void StartExecutionInBackgroundThread()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dlg.Filter = "rentaZo Backup File (*.mqbkf)|*.mqbkf";
            dlg.FilterIndex = 1;

            // A single project gives a default name of the project name, an underscore and a
            // yyyy-MM-dd date. Several projects use a localized label in place of the name.
            if (listOfSelectedRecords.Count == 1)
            {
                dlg.FileName = listOfSelectedRecords[0].Name + "_" + this.getCurrentDate();
            }
            else
            {
                dlg.FileName = RentaZoResourceManager.Instance.GetString("BackupProjectController.MultipleProjects") + "_" + this.getCurrentDate();
            }

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                backupFilePath = dlg.FileName;
                RentaZo.Common.AsyncProcessingBase.SimpleProcessingDelegate backupDG = new RentaZo.Common.AsyncProcessingBase.SimpleProcessingDelegate(BackupDelegate);
                execInBackgroundWithProgress(backupDG, RentaZoResourceManager.Instance.GetString("BackupProjectController.PFCreatingBackupLine"));
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates the progress form before hooking its FormClosed event, and chooses the staging
        /// folder once. It uses ToBezipped under the custom temp folder when that preference is on,
        /// otherwise under the per-user temp directory. The records list is kept by reference, not
        /// copied.
        /// </summary>
        public BackupProjectController(Form ownerForm, List<ProjectDislayedRecord> listOfRecords)
            : base(ownerForm)
        {
            progressForm = new ProgressForm();
            this.listOfSelectedRecords = new List<ProjectDislayedRecord>();
            this.listOfSelectedRecords = listOfRecords;
            this.backupInfoList = new List<BackupInfo>();
            this.backupContent = new BackupContent();
            this.simpleProgressMode = false;


            if (RentaZo.Common.Application.AppPreferences.Instance.UseCustomTempFolder)
            {
                temporaryPath = Path.Combine(RentaZo.Application.RentaZoApp.Instance.AppPreferences.CustomTempFolder, "ToBezipped");
            }
            else
            {
                temporaryPath = Path.Combine(AppDefines.TempDirForUser, "ToBezipped");
            }
            // When the progress form closes, the owner form is enabled and focused again.
            this.progressForm.FormClosed += new FormClosedEventHandler(this.progressForm_FormClosed);
        }
        #endregion

        #region private methods

        private void progressForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.ownerForm.Enabled = true;
            this.ownerForm.Focus();
        }

        /// <summary>
        /// Builds yyyy-MM-dd from DateTime.Now by writing digits right to left into a zero-filled
        /// buffer, so short values keep their leading zeros. For example, month 7 puts 7 at index 6
        /// and leaves index 5 as 0, giving "07". Only the last four digits of the year fit.
        /// </summary>
        private string getCurrentDate()
        {
            char[] currentDate = new char[10];
            for (int i = 0; i < 10; i++)
            {
                currentDate[i] = '0';
            }
            currentDate[4] = '-';
            currentDate[7] = '-';
            DateTime now = DateTime.Now;

            int year = now.Year;
            for (int i = 3; i >= 0; i--)
            {
                // Each pass takes the lowest decimal digit as a character and then drops it with
                // integer division.
                currentDate[i] = (year % 10).ToString()[0];
                year /= 10;
            }

            int month = now.Month;
            for (int i = 6; i >= 5; i--)
            {
                currentDate[i] = (month % 10).ToString()[0];
                month /= 10;
            }

            int day = now.Day;
            for (int i = 9; i >= 8; i--)
            {
                currentDate[i] = (day % 10).ToString()[0];
                day /= 10;
            }

            string result = new string(currentDate);

            return result;
        }

        #region Backup delegate
        /// <summary>
        /// Zipping starts only if staging succeeded and the user has not cancelled, and the
        /// progress bar is reset between the two stages. If zipContent reports failure or
        /// cancellation, any partly written archive is removed. A failed staging leaves the staging
        /// folder in place, and CreateTemporaryDirectoryStructure wipes it on the next run.
        /// </summary>
        private void BackupDelegate()
        {
            bool copyIsSuccesful = false;
            if (this.copyContentToTemporaryLocation() && (!this.progressForm.IsCancelled))
            {
                this.progressForm.SafeResetProgress(false);
                copyIsSuccesful = this.zipContent(backupFilePath);
                if (!copyIsSuccesful)
                {
                    // Delete zip file
                    FileInfo zipFileInfo = new FileInfo(backupFilePath);
                    if (zipFileInfo.Exists)
                    {
                        zipFileInfo.Delete();
                    }
                }
            }
        }
        /// <summary>
        /// Stages everything. It clears and recreates the staging tree, then for each eligible
        /// project copies its folder to Projects/&lt;name&gt;. When the project's .mpr exists, it
        /// also copies corpora, TMs, termbases and light resources, in that order, filling one
        /// BackupInfo. After the loop it writes content.xml and then lists all staged files into
        /// ContentWithRelativePath.xml; content.xml is in that list because it is written first.
        /// Returns false if cancelled before starting or when one of the caught exception types
        /// occurs; cancellation later in the loop still returns true.
        /// </summary>
        private bool copyContentToTemporaryLocation()
        {
            int progressCounter = 0;
            this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("BackupProjectController.LookingForResourcesLine"));
            BackupInfo backupInfo;
            try
            {
                if (!this.progressForm.IsCancelled)
                {
                    this.CreateTemporaryDirectoryStructure();

                    foreach (ProjectDislayedRecord record in this.listOfSelectedRecords)
                    {
                        backupInfo = new BackupInfo();
                        // Translation memory projects and projects whose MasterProjectGuid differs
                        // from their ID are skipped, as is every record after cancellation. The
                        // per-record progress step after this block still runs for them.
                        if ((record.GetInfo().CoreInfo.Type != ProjectType.TranslationMemoryProject) &&
                            (!this.progressForm.IsCancelled) &&
                            (record.GetInfo().CoreInfo.MasterProjectGuid == record.GetInfo().CoreInfo.ID))
                        {
                            // The client version and project info are set even when the .mpr file
                            // is missing. Such a project is still listed, with only its folder
                            // copied.
                            backupInfo.clientVersion  = ActivationHandler.GetMainProductVersion();
                            backupInfo.paib = record.GetInfo();

                            // The project folder is copied under its record name, so two selected
                            // projects with the same name would meet in one target folder.
                            this.CopyDirectory(record.PathURL, Path.Combine(Path.Combine(temporaryPath, "Projects"), record.Name));

                            string projectMprFileFullPath = this.GetNameIfProjectExists(record);

                            // Progress budget: five steps per project each add 20 / count with
                            // integer division. These are this one, one after the record, two
                            // inside CopyTMToTemporaryLocation and one inside
                            // CopyTBToTemporaryLocation. With 3 projects each step adds 6, so a
                            // fully staged project adds 30 and three projects reach 90. The value
                            // is then forced to 100 after the loop.
                            progressCounter += 20 / this.listOfSelectedRecords.Count;
                            this.progressForm.SafeSetProgressesAndMaxProgress(100, progressCounter);

                            if (projectMprFileFullPath != null)
                            {
                                this.CopyCorporaToTemporaryLocation(backupInfo, projectMprFileFullPath);
                                this.CopyTMToTemporaryLocation(ref progressCounter, ref backupInfo, projectMprFileFullPath);
                                this.CopyTBToTemporaryLocation(ref progressCounter, ref backupInfo, projectMprFileFullPath);
                                // The BackupInfo is passed by ref only to the TM, termbase and
                                // light resource steps. All four steps add to the same object.
                                this.CopyLightResourcesToTemporaryLocation(record, ref backupInfo);
                            }
                            backupInfoList.Add(backupInfo);
                        }
                        progressCounter += 20 / this.listOfSelectedRecords.Count;
                        this.progressForm.SafeSetProgressesAndMaxProgress(100, progressCounter);
                    }

                    SerializationHelper.SerializeXML(this.backupInfoList, Path.Combine(temporaryPath, "content.xml"));

                    this.progressForm.SafeSetProgressesAndMaxProgress(100, 100);
                    // Overall progress counts staging as the first half. zipContent moves it to 85
                    // after the archive and to 100 after cleanup.
                    this.progressForm.SafeSetProgressForAll(50);
                    this.progressForm.SafeAppendLine("The resources are ready for backup");

                    // theContentOfTemporaryPath cuts paths by the length of temporaryPath, so it
                    // has to start from the staging root.
                    this.theContentOfTemporaryPath(temporaryPath);
                    SerializationHelper.SerializeXML (this.backupContent, Path.Combine(this.temporaryPath, "ContentWithRelativePath.xml"));
                }
                else
                {
                    return false;
                }
            }
            catch(IOException  ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch(UnauthorizedAccessException  ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (ArgumentException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (InvalidOperationException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (NotSupportedException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (XmlException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }

            return true;

        }

        #endregion Backup delegate

        #region Exception handler

        /// <summary>
        /// Marks the run as failed through hasError and adds an empty status line, then turns it
        /// into the red warning text. It passes the exception to the application's exception
        /// handler. It always returns false, so catch blocks can return its result directly.
        /// </summary>
        private bool exceptionHandlerDuringBackup(Exception ex)
        {
            this.hasError = true;
            string warningMessageLabel = RentaZoResourceManager.Instance.GetString("BackupProjectController.WarningResourcesLine");
            this.progressForm.SafeAppendLine("");
            this.progressForm.SafeSetLastLineText(warningMessageLabel, Color.Red);
            ExceptionHandler.Instance.Process(ex);

            return false;
        }
        #endregion Exception handler

        #region Temporary directory

        /// <summary>
        /// Starts every run with an empty staging tree. An existing folder may hold leftovers of an
        /// earlier run. It is deleted whole, after its files lose read-only and other attributes
        /// that would make the recursive delete fail. The five fixed subfolders are then created;
        /// the copy methods build their targets from these names.
        /// </summary>
        private void CreateTemporaryDirectoryStructure()
        {
            if (!Directory.Exists(this.temporaryPath))
            {
                Directory.CreateDirectory(this.temporaryPath);
            }
            else
            {
                // Validate the content of the directory: delete if it's not empty
                // First set file atributes to normal
                this.setFileAttributesToNormalRecursively(this.temporaryPath);
                Directory.Delete(this.temporaryPath, true);
                Directory.CreateDirectory(this.temporaryPath);
            }
            // Projects dir
            if (!Directory.Exists(Path.Combine(this.temporaryPath, "Projects")))
            {
                Directory.CreateDirectory(Path.Combine(this.temporaryPath, "Projects"));
            }
            // TMs dir
            if (!Directory.Exists(Path.Combine(this.temporaryPath, "TranslationMemories")))
            {
                Directory.CreateDirectory(Path.Combine(this.temporaryPath, "TranslationMemories"));
            }
            // TBs dir
            if (!Directory.Exists(Path.Combine(this.temporaryPath, "TermBases")))
            {
                Directory.CreateDirectory(Path.Combine(this.temporaryPath, "TermBases"));
            }
            // Resources dir - NonTrans, Path Rules, SegmentationRules, Ignore lists, QA settings
            if (!Directory.Exists(Path.Combine(this.temporaryPath, "Resources")))
            {
                Directory.CreateDirectory(Path.Combine(this.temporaryPath, "Resources"));
            }
            // Corpora dir
            if (!Directory.Exists(Path.Combine(this.temporaryPath, "Corpora")))
            {
                Directory.CreateDirectory(Path.Combine(this.temporaryPath, "Corpora"));
            }      
        }
        #endregion Temporary directory

        #region Timestamp Rewrite
        /// <summary>
        /// Copies last-write times from the top-level files of sourceDI to the files with the same
        /// name at the top level of targetDi. Names are matched exactly. A target file with no
        /// source match throws KeyNotFoundException on lookup and is skipped, and subfolders are
        /// not visited.
        /// </summary>
        private void rewriteTheTimestampOfLastModification(DirectoryInfo sourceDI, DirectoryInfo targetDi)
        {
            Dictionary<string, DateTime> dictFileNameTimestamp = new Dictionary<string, DateTime>();
            FileInfo[] listOfFiles = sourceDI.GetFiles();
            FileInfo[] listOfBackupFiles;
            foreach (FileInfo oneFile in listOfFiles)
            {
                if (!dictFileNameTimestamp.ContainsKey(oneFile.Name))
                {
                    dictFileNameTimestamp.Add(oneFile.Name, oneFile.LastWriteTime);
                }
            }

            listOfBackupFiles = targetDi.GetFiles();

            List<FileInfo> listOfCorrespondingBackupFiles = new List<FileInfo>();
            foreach (FileInfo file in listOfBackupFiles)
            {
                listOfCorrespondingBackupFiles.Add(file);
            }
            for (int i = 0; i < listOfCorrespondingBackupFiles.Count; i++)
            {
                try
                {
                    listOfCorrespondingBackupFiles[i].LastWriteTime = dictFileNameTimestamp[listOfCorrespondingBackupFiles[i].Name];
                }
                catch (KeyNotFoundException)
                {
                    continue;
                }

            }
        }
        #endregion Timestamp Rewrite

        #region Corpora

        /// <summary>
        /// Returns false at the first local corpus whose folder is missing. Corpora that are not
        /// local are not checked.
        /// </summary>
        private bool checkCorpora(List<ProjectDislayedRecord> listOfRecords)
        {
            bool corporaAreReady = true;
            foreach (ProjectDislayedRecord record in listOfRecords)
            {
                string projectmprFileName = GetNameIfProjectExists(record);
                ProjectInfo pi = new ProjectInfo();
                XmlSerializer serializer = new XmlSerializer(pi.GetType());
                using (StreamReader reader = new StreamReader(projectmprFileName))
                {
                    pi = (ProjectInfo)serializer.Deserialize(reader);
                }
                List<CorpusInfo> corporaList = pi.RDProjectInfos.CorpusList;
                foreach (CorpusInfo corpusOneRecord in corporaList)
                {
                    if (corpusOneRecord.IsLocal() && !Directory.Exists(corpusOneRecord.FullPath))
                    {
                        corporaAreReady = false;
                        return corporaAreReady;
                    }
                }
            }

            return corporaAreReady;
        }
        #region CorpusToTemporaryLocation
        /// <summary>
        /// For each local corpus, records its latest timestamp and then exports it into the Corpora
        /// staging folder, under its Guid, through a local job. The corpus is held exclusively
        /// during the export and released in finally even if the job fails. Non-local corpora are
        /// not recorded in backupInfo at all, unlike non-local TMs and termbases.
        /// </summary>
        private void CopyCorporaToTemporaryLocation(BackupInfo backupInfo, string projectMprFileFullPath)
        {
            ProjectInfo pi = new ProjectInfo();
            XmlSerializer serializer = new XmlSerializer(pi.GetType());
            using (StreamReader reader = new StreamReader(projectMprFileFullPath))
            {
                pi = (ProjectInfo)serializer.Deserialize(reader);
            }
            List<CorpusInfo> corporaList = pi.RDProjectInfos.CorpusList;
            backupInfo.corporaInfos = new List<ExtendedCorpusInfo>();
            TimeStamp dateOfLastModification;
            ExtendedCorpusInfo corpusInfo;
            foreach (CorpusInfo corpusOneRecord in corporaList)
            {
                if (corpusOneRecord.IsLocal())
                {
                    // Only top-level entries of the corpus folder are compared here; nested files
                    // do not affect the timestamp.
                    dateOfLastModification = this.getTheDateOfTheLastModification(corpusOneRecord.FullPath);
                    corpusInfo = new ExtendedCorpusInfo(corpusOneRecord, dateOfLastModification);
                    backupInfo.corporaInfos.Add(corpusInfo);

                    CorpusFunctions.GetCorpusExclusive(corpusOneRecord);
                    try
                    {
                        CorpusBinaryExporterToZip corpusExporter = new CorpusBinaryExporterToZip(
                            corpusOneRecord.Guid, corpusOneRecord.FullPath, Path.Combine(this.temporaryPath, "Corpora"),
                            corpusOneRecord.Guid.ToString());
                        ClientJobManager.Instance.RegisterLocalJob(corpusExporter, false);
                        try
                        {
                            // Blocks this background thread until the job ends; the lambda gives
                            // the wait access to the job's own cancel flag.
                            ClientJobManager.Instance.WaitForJobToFinish(
                                corpusExporter.JobInfo.JobId, false, false,
                                () => { return corpusExporter.JobInfo.IsCancelled; });
                        }
                        finally
                        {
                            // A cancelled job is cancelled in the job manager and any other
                            // outcome is ended, so the registered job is closed one way or the
                            // other.
                            if (corpusExporter.JobInfo.IsCancelled)
                                ClientJobManager.Instance.CancelJob(corpusExporter.JobInfo.JobId);
                            else
                                ClientJobManager.Instance.EndJob(corpusExporter.JobInfo.JobId);
                        }
                    }
                    finally
                    {
                        CorpusFunctions.ReleaseCorpusExclusive(corpusOneRecord);
                    }
                }
            }
        }
        #endregion CorpusToTemporaryLocation
        #endregion Corpora

        #region TranslationMemories
        /// <summary>
        /// Probes each local TM of each project. Its folder must exist, and it must be addable
        /// through AddAsNotProject, which is undone right away. A missing folder or an
        /// ApplicationException from that call returns false at once; other exceptions propagate.
        /// Remote TMs are not checked.
        /// </summary>
        private bool checkTMs(List<ProjectDislayedRecord> listOfRecords)
        {
            bool tmsAreReady = true;

            foreach (ProjectDislayedRecord record in listOfRecords)
            {
                string projectmprFileName = GetNameIfProjectExists(record);
                ProjectInfo pi = new ProjectInfo();
                XmlSerializer serializer = new XmlSerializer(pi.GetType());
                using (StreamReader reader = new StreamReader(projectmprFileName))
                {
                    pi = (ProjectInfo)serializer.Deserialize(reader);
                }
                TMProjectInfoCollection listOfTMs = new TMProjectInfoCollection();
                listOfTMs = pi.TMProjectInfos;
                foreach (TMProjectInfo TMoneRecord in listOfTMs)
                {
                    if (TMoneRecord.GlobalInfo.IsLocal())
                    {
                        if (!Directory.Exists(TMoneRecord.GlobalInfo.Directory))
                        {
                            tmsAreReady = false;
                            return tmsAreReady;
                        }
                        try
                        {
                            TranslationMemoryManager.Instance.AddAsNotProject(TMoneRecord.GlobalInfo);
                        }
                        catch (ApplicationException)
                        {
                            tmsAreReady = false;
                            return tmsAreReady;
                        }
                        TranslationMemoryManager.Instance.RemoveAsNotProject(TMoneRecord.GlobalInfo);
                    }
                }
            }
            return tmsAreReady;
        }
        #region TranslationMemoriesToTemporaryLocation
        /// <summary>
        /// Copies a project's local TMs into TranslationMemories/&lt;TM name&gt; and records a
        /// timestamp for each copied TM; remote TMs are recorded by reference only. It also stores
        /// the project's translation infos in backupInfo. It adds two progress steps, one before
        /// the loop and one after it.
        /// </summary>
        private void CopyTMToTemporaryLocation(ref int progressCounter, ref BackupInfo backupInfo, string projectMprFileFullPath)
        {
            ProjectInfo pi = new ProjectInfo();
            XmlSerializer serializer = new XmlSerializer(pi.GetType());
            using (StreamReader reader = new StreamReader(projectMprFileFullPath))
            {
                pi = (ProjectInfo)serializer.Deserialize(reader);
            }

            backupInfo.translationInfos = pi.TranslationInfos;

            TMProjectInfoCollection listOfTMs = new TMProjectInfoCollection();
            listOfTMs = pi.TMProjectInfos;
            progressCounter += 20 / this.listOfSelectedRecords.Count;
            this.progressForm.SafeSetProgressesAndMaxProgress(100, progressCounter);

            ExtendedTMInfo extTMInfo;
            DateTime latestFileTimestamp;
            // Save every TM which has location in project directory
            foreach (TMProjectInfo TMoneRecord in listOfTMs)
            {
                if (TMoneRecord.GlobalInfo.IsLocal())
                {
                    extTMInfo = new ExtendedTMInfo();
                    latestFileTimestamp = new DateTime(0);
                    // Copy all the files located here to a directory with the correct TM name
                    if (!this.progressForm.IsCancelled &&
                        !Directory.Exists(Path.Combine(Path.Combine(temporaryPath, "TranslationMemories"),TMoneRecord.GlobalInfo.Name)))
                    {
                        this.CopyDirectory(TMoneRecord.GlobalInfo.Directory, Path.Combine(Path.Combine(temporaryPath, "TranslationMemories"), TMoneRecord.GlobalInfo.Name));
                        DirectoryInfo tmDI = new DirectoryInfo(TMoneRecord.GlobalInfo.Directory);
                        FileInfo[] tmFiles = tmDI.GetFiles();
                        // The timestamp is the newest last-write time among the TM folder's
                        // top-level files, converted to UTC. An empty folder leaves a DateTime
                        // with ticks 0.
                        if (tmFiles.Length != 0)
                        {
                            latestFileTimestamp = tmFiles[0].LastWriteTime;
                        }
                        foreach (FileInfo eachFile in tmFiles)
                        {
                            if (eachFile.LastWriteTime > latestFileTimestamp)
                            {
                                latestFileTimestamp = eachFile.LastWriteTime;
                            }
                        }
                        
                        extTMInfo.translationMemoryInfo = TMoneRecord;
                        extTMInfo.timestampOfLastModification = new TimeStamp(latestFileTimestamp.ToUniversalTime());
                        backupInfo.extTMInfos.Add(extTMInfo);
                    }
                }
                else
                {
                    ExtendedTMInfo extTMInfoRemote = new ExtendedTMInfo();
                    extTMInfoRemote.translationMemoryInfo = TMoneRecord;
                    // A remote TM is added only if no entry with the same Guid is already in this
                    // project's list.
                    if (!backupInfo.extTMInfos.Exists(delegate(ExtendedTMInfo i) { return (i.translationMemoryInfo.Guid == extTMInfoRemote.translationMemoryInfo.Guid); }))
                    {
                        backupInfo.extTMInfos.Add(extTMInfoRemote);
                    }
                }
            }
            progressCounter += 20 / this.listOfSelectedRecords.Count;
            this.progressForm.SafeSetProgressesAndMaxProgress(100, progressCounter);
        }
        #endregion TranslationMemories To Temporary Location
        #endregion TranslationMemories

        #region Terminologies
        /// <summary>
        /// Runs the same probe as checkTMs for termbases, through TermbaseManager: a missing folder
        /// or an ApplicationException returns false at once.
        /// </summary>
        private bool checkTBs(List<ProjectDislayedRecord> listOfRecords)
        {
            bool tbsAreReady = true;

            foreach (ProjectDislayedRecord record in listOfRecords)
            {
                string projectmprFileName = GetNameIfProjectExists(record);
                ProjectInfo pi = new ProjectInfo();
                XmlSerializer serializer = new XmlSerializer(pi.GetType());
                using (StreamReader reader = new StreamReader(projectmprFileName))
                {
                    pi = (ProjectInfo)serializer.Deserialize(reader);
                }
                TBProjectInfoCollection listOfTBs = new TBProjectInfoCollection();
                listOfTBs = pi.TBProjectInfos;
                foreach (TBProjectInfo TboneRecord in listOfTBs)
                {
                    if (TboneRecord.GlobalInfo.IsLocal())
                    {
                        if (!Directory.Exists(TboneRecord.GlobalInfo.Directory))
                        {
                            tbsAreReady = false;
                            return tbsAreReady;
                        }
                        try
                        {
                            TermbaseManager.Instance.AddAsNotProject(TboneRecord.GlobalInfo);
                        }
                        catch (ApplicationException)
                        {
                            tbsAreReady = false;
                            return tbsAreReady;
                        }
                        TermbaseManager.Instance.RemoveAsNotProject(TboneRecord.GlobalInfo);
                    }
                }

            }
            return tbsAreReady;
        }
        #region TermbasesToTemporaryLocation
        /// <summary>
        /// Mirrors CopyTMToTemporaryLocation for termbases, staging them under
        /// TermBases/&lt;name&gt;. It adds one progress step after the loop and does not touch
        /// translation infos.
        /// </summary>
        private void CopyTBToTemporaryLocation(ref int progressCounter, ref BackupInfo backupInfo, string projectMprFileFullPath)
        {
            ProjectInfo pi = new ProjectInfo();
            XmlSerializer serializer = new XmlSerializer(pi.GetType());
            using (StreamReader reader = new StreamReader(projectMprFileFullPath))
            {
                pi = (ProjectInfo)serializer.Deserialize(reader);
            }
            TBProjectInfoCollection listOfTBs = new TBProjectInfoCollection();
            listOfTBs = pi.TBProjectInfos;
            ExtendedTBInfo extTBInfo;
            DateTime latestFileTimestamp;

            // Save every TB which has location in installation directory
            foreach (TBProjectInfo TBoneRecord in listOfTBs)
            {
                if (TBoneRecord.GlobalInfo.IsLocal())
                {
                    extTBInfo = new ExtendedTBInfo();
                    latestFileTimestamp = new DateTime(0);
                    // This uses the same by-name check across the whole run as the TM step, so a
                    // termbase already staged for an earlier project is not copied or recorded
                    // again.
                    if (!progressForm.IsCancelled && 
                        !Directory.Exists(Path.Combine(Path.Combine(temporaryPath, "TermBases"), TBoneRecord.GlobalInfo.Name)))
                    {
                        this.CopyDirectory(TBoneRecord.GlobalInfo.Directory,
                            Path.Combine(Path.Combine(temporaryPath, "TermBases"), TBoneRecord.GlobalInfo.Name));
                        DirectoryInfo tbDI = new DirectoryInfo(TBoneRecord.GlobalInfo.Directory);
                        FileInfo[] tbFiles = tbDI.GetFiles();
                        if (tbFiles.Length != 0)
                        {
                            latestFileTimestamp = tbFiles[0].LastWriteTime;
                        }
                        foreach (FileInfo eachFile in tbFiles)
                        {
                            if (eachFile.LastWriteTime > latestFileTimestamp)
                            {
                                latestFileTimestamp = eachFile.LastWriteTime;
                            }
                        }
                        
                        extTBInfo.termBaseInfo = TBoneRecord;
                        extTBInfo.timestampOfLastModification = new TimeStamp(latestFileTimestamp.ToUniversalTime());
                        backupInfo.extTBInfos.Add(extTBInfo);
                    }
                }
                else
                {
                    ExtendedTBInfo extTBInfoRemote = new ExtendedTBInfo();
                    extTBInfoRemote.termBaseInfo = TBoneRecord;
                    // A remote termbase is added only once per Guid within this project's list.
                    if (!backupInfo.extTBInfos.Exists(delegate(ExtendedTBInfo i) { return (i.termBaseInfo.Guid == extTBInfoRemote.termBaseInfo.Guid); }))
                    {
                        backupInfo.extTBInfos.Add(extTBInfoRemote);
                    }
                }
            }
            progressCounter += 20 / this.listOfSelectedRecords.Count;
            this.progressForm.SafeSetProgressesAndMaxProgress(100, progressCounter);
        }
        #endregion TermbasesToTemporaryLocation
        #endregion Terminologies

        #region Light resources
        /// <summary>
        /// For every project and each of the eight light resource types, reads the GUIDs the
        /// project references and drops those the registry lists as non-local. It then tries to
        /// open each remaining one that resolves as local. A not-found, missing or corrupt resource
        /// makes it return false at once; any other exception is ignored and the loop goes on.
        /// </summary>
        private bool checkLightResources(List<ProjectDislayedRecord> listOfRecords)
        {
            string[] typesArray = new string[] { "VeldeVik", "IgnoreLists", "NonTrans", "PathRules", "QASettings", "SegRules", "TMSettings", "CorpusSettings" };
            List<Guid> guidList;
            bool lightResourcesAreReady = true;
            foreach (ProjectDislayedRecord record in listOfRecords)
            {
                // fill up the list of guids
                foreach (string typeOfResource in typesArray)
                {

                    guidList = new List<Guid>();

                    this.fillTheLightResourceGUIDs(typeOfResource, record, ref guidList);

                    ResourceRegistry resReg = new ResourceRegistry(typeOfResource);
                    resReg = ResourceManager.Instance.GetResourceRegistry(typeOfResource);

                    foreach (ResourceInfo resInfo in resReg.GetResourceInfos())
                    {
                        if (!resInfo.IsLocal() && guidList.Contains(resInfo.Guid))
                        {
                            guidList.Remove(resInfo.Guid);
                        }
                    }
                    foreach (Guid resourceGuid in guidList)
                    {
                        try
                        {
                            if (ResourceManager.Instance.GetResourceInfo(typeOfResource, resourceGuid, false).IsLocal())
                            {
                                GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource("local client", typeOfResource, resourceGuid);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ex is ResourceNotFoundException || ex is ResourceMissingException || ex is ResourceCorruptException)
                            {
                                lightResourcesAreReady = false;
                                return lightResourcesAreReady;
                            }
                        }
                        // CloseResource is called for each remaining GUID, whether or not it was
                        // opened above.
                        GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource("local client", resourceGuid);
                    }

                }

            }
            return lightResourcesAreReady;
        }
        #region TheContentOfLocalPath
        /// <summary>
        /// Walks the staging tree depth first and adds each file's path relative to temporaryPath;
        /// folders themselves are not listed. With a staging root of length 20, a file path is cut
        /// from index 21, which drops the root and its separator.
        /// </summary>
        public void theContentOfTemporaryPath(string startPath)
        {
            DirectoryInfo di = new DirectoryInfo(startPath);
            foreach (FileInfo oneFile in di.GetFiles())
            {
                int relativePathStart = temporaryPath.Length + 1;
                int oneFolderNameLength = oneFile.FullName.Length;
                String subPath = oneFile.FullName.Substring(relativePathStart, oneFolderNameLength - relativePathStart);
                backupContent.AddPathToList(subPath);
            }
            foreach (DirectoryInfo dirInfoOneRow in di.GetDirectories())
            {
                theContentOfTemporaryPath(dirInfoOneRow.FullName);
            }
        }

        /// <summary>
        /// Returns the newest last-write time, in UTC, among the top-level files and subfolders of
        /// the directory. A missing or empty directory yields the default DateTime, whose ticks are
        /// 0. Nested content is not examined.
        /// </summary>
        public TimeStamp getTheDateOfTheLastModification(string directoryPath)
        {
            DateTime thelatestTime = new DateTime();
            DirectoryInfo directoryDI = new DirectoryInfo(directoryPath);
            if (directoryDI.Exists)
            {
                foreach (FileSystemInfo entry in directoryDI.GetFileSystemInfos())
                {
                    DateTime oneEntryTime = entry.LastWriteTime;
                    if (oneEntryTime.ToUniversalTime() > thelatestTime)
                    {
                        thelatestTime = entry.LastWriteTime.ToUniversalTime();
                    }
                }
            }
            TimeStamp theLatestTimeStamp = new TimeStamp(thelatestTime);
            return theLatestTimeStamp;
        }
        #endregion TheContentOfLocalPath
        #region CopyLightResourcesToTemporaryLocation

        /// <summary>
        /// Runs collectLightResources for the same eight types that checkLightResources checks;
        /// each call adds to backupInfo.
        /// </summary>
        private void CopyLightResourcesToTemporaryLocation(ProjectDislayedRecord record, ref BackupInfo backupInfo)
        {
            string[] typesArray = new string[] { "VeldeVik", "IgnoreLists", "NonTrans", "PathRules", "QASettings", "SegRules", "TMSettings", "CorpusSettings" };

            foreach(string typeOfRes in typesArray)
            {
                this.collectLightResources(typeOfRes, record, ref backupInfo);
            }
        }

        /// <summary>
        /// Stages one light resource type for a project. GUIDs come from the project's options
        /// file. The listed resources are filtered to local, non-default ones, and each distinct
        /// file path is kept once. Each file is copied into Resources/&lt;type&gt; unless a file
        /// with that name is already there, which also covers resources shared by several projects.
        /// PathRules entries are handled as ExportPathResourceInfo and recorded in exportPaths; all
        /// other types go to otherResources.
        /// </summary>
        private void collectLightResources(string resourceTypeToBackup, ProjectDislayedRecord record, ref BackupInfo backupInfo)
        {
            if (resourceTypeToBackup != "PathRules")
            {
                List<SimpleInfoOfOtherResources> simpleListOfOtherResources = new List<SimpleInfoOfOtherResources>();
            
                // fill up the list of guids
                List<Guid> guidList = new List<Guid>();

                this.fillTheLightResourceGUIDs(resourceTypeToBackup, record, ref guidList);

                // Get the project relative resources:
                List<ResourceInfo> projectRelativeResources =
                    new List<ResourceInfo>(ResourceManager.Instance.ListResources(resourceTypeToBackup, guidList));

                if (!this.progressForm.IsCancelled && projectRelativeResources.Count > 0)
                {
                    Dictionary<Guid, string> guidFilePathDictionary = new Dictionary<Guid, string>();
                    foreach (ResourceInfo resInfo in projectRelativeResources)
                    {
                        SimpleInfoOfOtherResources simpleInfo = new SimpleInfoOfOtherResources();
                        if (resInfo != null)
                        {
                            if (resInfo.IsLocal() && !resInfo.IsDefault)
                            {
                                string path = resInfo.Path;
                                // ContainsValue makes the path the dedup key, so two GUIDs that
                                // point at one file produce one record and one copy.
                                if (!guidFilePathDictionary.ContainsValue(path))
                                {
                                    guidFilePathDictionary.Add(resInfo.Guid, path);
                                    simpleInfo.fillFromResInfo(resInfo);
                                    simpleInfo.typeOfResource = resourceTypeToBackup;
                                    // Only IgnoreLists and SegRules records carry a language code.
                                    if ((simpleInfo.typeOfResource == "IgnoreLists") || (simpleInfo.typeOfResource == "SegRules"))
                                    {
                                        simpleInfo.LaguageCode = resInfo.GetAsResourceInfoWithLang().LanguageCode;
                                    }
                                    try
                                    {
                                        // ToFileTimeUtc throws ArgumentOutOfRangeException for
                                        // times earlier than the FILETIME epoch; such resources
                                        // are stored with 0.
                                        simpleInfo.dateOfLastModification = resInfo.TimeStamp.ToFileTimeUtc();
                                    }
                                    catch (ArgumentOutOfRangeException)
                                    {
                                        simpleInfo.dateOfLastModification = 0;
                                    }
                                
                                    simpleListOfOtherResources.Add(simpleInfo);
                                }
                            }
                        }
                    }
                
                    foreach (KeyValuePair<Guid, string> entry in guidFilePathDictionary)
                    {
                        FileInfo fi = new FileInfo(entry.Value);
                        if (!Directory.Exists(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup)))
                        {
                            Directory.CreateDirectory(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup));
                        }
                        // A file name already present in the folder is not copied again, even if
                        // the file came from another path.
                        if (!File.Exists(Path.Combine(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup), fi.Name)))
                        {
                            fi.CopyTo(Path.Combine(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup), fi.Name));
                        }
                    }

                    foreach (SimpleInfoOfOtherResources simpleInfo in simpleListOfOtherResources)
                    {
                        backupInfo.otherResources.Add(simpleInfo);
                    }

                }
            }
            else
            {
                List<SimpleInfoOfExportPathResourceInfo> simpleListOfExportPaths = new List<SimpleInfoOfExportPathResourceInfo>();

                // fill up the list of guids
                List<Guid> guidList = new List<Guid>();

                this.fillTheLightResourceGUIDs(resourceTypeToBackup, record, ref guidList);

                // Get the project relative resources:
                List<ExportPathResourceInfo> projectRelativeResources = new List<ExportPathResourceInfo>();
                foreach (ResourceInfo resInfo in ResourceManager.Instance.ListResources(resourceTypeToBackup, guidList))
                {
                    // The explicit cast throws InvalidCastException for a listed entry of any
                    // other type.
                    projectRelativeResources.Add((ExportPathResourceInfo)resInfo);
                }

                // This branch is entered only when the first listed entry is non-null.
                if (!this.progressForm.IsCancelled && projectRelativeResources.Count > 0 && (projectRelativeResources[0] != null))
                {
                    Dictionary<Guid, string> guidFilePathDictionary = new Dictionary<Guid, string>();
                    foreach (ExportPathResourceInfo resInfo in projectRelativeResources)
                    {
                        SimpleInfoOfExportPathResourceInfo simpleInfoExportPath = new SimpleInfoOfExportPathResourceInfo();
                        if (resInfo.IsLocal() && !resInfo.IsDefault)
                        {
                            string path = resInfo.Path;
                            if (!guidFilePathDictionary.ContainsValue(path))
                            {
                                guidFilePathDictionary.Add(resInfo.Guid, path);
                                simpleInfoExportPath.fillFromResInfo(resInfo);
                                simpleInfoExportPath.typeOfResource = resourceTypeToBackup;
                                try
                                {
                                    // This uses the same fallback to 0 for timestamps that
                                    // FILETIME cannot represent.
                                    simpleInfoExportPath.dateOfLastModification = resInfo.TimeStamp.ToFileTimeUtc();
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    simpleInfoExportPath.dateOfLastModification = 0;
                                }
                                simpleListOfExportPaths.Add(simpleInfoExportPath);
                            }
                        }
                    }

                    foreach (KeyValuePair<Guid, string> entry in guidFilePathDictionary)
                    {
                        FileInfo fi = new FileInfo(entry.Value);
                        if (!Directory.Exists(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup)))
                        {
                            Directory.CreateDirectory(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup));
                        }
                        if (!File.Exists(Path.Combine(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup), fi.Name)))
                        {
                            fi.CopyTo(Path.Combine(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup), fi.Name));
                        }
                    }

                    foreach (SimpleInfoOfExportPathResourceInfo simpleInfo in simpleListOfExportPaths)
                    {
                        backupInfo.exportPaths.Add(simpleInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Reads this type's options file from the user projects folder under the record's name. It
        /// appends the Guid attribute of every ResourceRef element, in document order and with
        /// duplicates kept. A missing file leaves the list unchanged. An attribute that is not a
        /// valid Guid throws FormatException. XmlResolver is null, so no external entities are
        /// fetched.
        /// </summary>
        private void fillTheLightResourceGUIDs(string resourceTypeToBackup, ProjectDislayedRecord record, ref List<Guid> guids)
        {
            string filePath = Path.Combine(Path.Combine(UserApplicationData.Instance.ProjectsPath, record.Name), ResourceStorage.GetOptionsFileName(resourceTypeToBackup, null));
            if (File.Exists(filePath))
            {
                using (XmlTextReader reader = new XmlTextReader(filePath))
                {
                    reader.XmlResolver = null;
                    while (reader.ReadToFollowing("ResourceRef"))
                    {
                        reader.MoveToAttribute("Guid");
                        Guid oneGuid = new Guid(reader.Value);
                        guids.Add(oneGuid);
                    }
                }
            }
        }
        #endregion CopyLightResourcesToTemporaryLocation
        #endregion Light resources

        #region Zip
        /// <summary>
        /// Writes the staging tree to a zip at path with maximum compression, using entry names
        /// relative to temporaryPath. Directory entries are written first for all subfolders, so
        /// empty folders survive, and file entries keep the local last-write time. Progress is the
        /// share of total file bytes read, rounded up: 50 of 200 bytes gives 25. On cancellation no
        /// further files are added, but the archive is still finished and the staging folder
        /// deleted; the method then returns false, so BackupDelegate removes the archive.
        /// </summary>
        private bool zipContent(string path)
        {
            // Calculate the full size of the stuff to be zipped
            long fullSize = 0;
            long fullSizeDone = 0;
            int percentageDone = 0;
            this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("BackupProjectController.CreatinBackupFileLine"));
            try
            {
                // File.Create replaces any existing file at path.
                using (ZipOutputStream fsToZip = new ZipOutputStream(File.Create(path)))
                {
                    fsToZip.SetLevel(9);

                    DirectoryInfo temporaryPathDirectory = new DirectoryInfo(this.temporaryPath);
                    // Find the length of the files containing directories with zero size, otherwise they are not present in the archive
                    DirectoryInfo[] subDirectories = temporaryPathDirectory.GetDirectories("*", SearchOption.AllDirectories);
                    FileInfo[] subFiles = temporaryPathDirectory.GetFiles("*", SearchOption.AllDirectories);

                    foreach (FileInfo file in subFiles)
                    {
                        fullSize += file.Length;
                    }
                    // Put files (with their entire path) into zip file
                    foreach (DirectoryInfo dirInfo in subDirectories)
                    {
                        // A trailing slash marks the entry as a directory in the zip format.
                        ZipEntry dirEntry = new ZipEntry(GetRelativePath(dirInfo.FullName) + "/");
                        fsToZip.PutNextEntry(dirEntry);
                    }

                    foreach (FileInfo fileInfo in subFiles)
                    {
                        if (!this.progressForm.IsCancelled)
                        {
                            ZipEntry fileEntry = new ZipEntry(GetRelativePath(fileInfo.FullName));
                            fileEntry.DateTime = new System.DateTime(fileInfo.LastWriteTime.Ticks);
                            fsToZip.PutNextEntry(fileEntry);

                            FileStream fileStreamToZip = File.OpenRead(fileInfo.FullName);
                            using (fileStreamToZip)
                            {
                                byte[] buffer = new byte[65536];
                                int amountRead;
                                // The loop ends after a read of 0 bytes, which is still written
                                // with length 0 and adds nothing.
                                do
                                {
                                    amountRead = fileStreamToZip.Read(buffer, 0, buffer.Length);
                                    fullSizeDone += (int)amountRead;
                                    // The byte count includes all files read so far, so the bar
                                    // rises across the whole archive rather than restarting per
                                    // file.
                                    percentageDone = (int)System.Math.Ceiling((double)fullSizeDone * 100 / (double)fullSize);
                                    this.progressForm.SafeSetProgressesAndMaxProgress(100, percentageDone);
                                    fsToZip.Write(buffer, 0, amountRead);
                                    fsToZip.Flush();
                                } while (amountRead > 0);
                            }
                        }
                    }
                    fsToZip.Finish();
                    fsToZip.Close();
                }
                this.progressForm.SafeSetProgressForAll(85);
                this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("BackupProjectController.BackupFileCreationDone"));
                this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("BackupProjectController.RemoveTempFiles"));
                // Cleanup errors are reported and set hasError, but the archive is kept, because
                // the return value depends only on cancellation.
                deleteTemporaryFiles(this.temporaryPath);
                this.progressForm.SafeSetProgressForAll(100);
            }
            catch (UnauthorizedAccessException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (ArgumentException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (IOException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (NotSupportedException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (SecurityException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }
            catch (ObjectDisposedException ex)
            {
                return this.exceptionHandlerDuringBackup(ex);
            }

            return !this.progressForm.IsCancelled;
        }
        #endregion Zip

        #region CopyLargeDirectory
        /// <summary>
        /// Recursively copies a folder tree, creating target folders as needed. File.Copy without
        /// overwrite throws IOException if a target file already exists. Each copy gets Normal
        /// attributes, so read-only files can be deleted later, and it gets its source's last-write
        /// time.
        /// </summary>
        private void CopyDirectory(string sourcePath, string targetPath)
        {
            if (!Directory.Exists(targetPath))
            {
                Directory.CreateDirectory(targetPath);
            }

            foreach (string fileName in Directory.GetFiles(sourcePath))
            {
                FileInfo fileSource = new FileInfo(fileName);
                File.Copy(fileName, Path.Combine(targetPath, fileSource.Name));
                FileInfo fileDest = new FileInfo(Path.Combine(targetPath, fileSource.Name));
                fileDest.Attributes = FileAttributes.Normal;
                changeTimeStampToOriginal(fileDest, fileSource);
            }

            foreach (string directoryPath in Directory.GetDirectories(sourcePath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
                CopyDirectory(directoryPath, Path.Combine(targetPath, directoryInfo.Name));
            }
        }
        #endregion

        #region MiscellanousMethods

        /// <summary>
        /// Returns the path of &lt;project folder&gt;/&lt;record name&gt;.mpr, or null when that
        /// file does not exist.
        /// </summary>
        private string GetNameIfProjectExists(ProjectDislayedRecord rec)
        {
            string pathWithoutExtension = Path.Combine(rec.GetInfo().ProjectFolderFullPath, rec.Name);
            string fullPath = pathWithoutExtension + ".mpr";

            if (File.Exists(fullPath))
            {
                return fullPath;
            }
            else
            {
                return null;
            }
        }
        #region	CopyLargeDirectory
        /// <summary>
        /// Works like CopyDirectory, but skips top-level files already present in the target and
        /// does not reset attributes or timestamps. Subfolders go through CopyDirectory, which does
        /// not skip existing files.
        /// </summary>
        private void CopyDirectoryMultipleFilesOnlyOnce(string sourcePath, string targetPath)
        {
            if (!Directory.Exists(targetPath))
            {
                Directory.CreateDirectory(targetPath);
            }

            foreach (string fileName in Directory.GetFiles(sourcePath))
            {
                FileInfo fileInfo = new FileInfo(fileName);
                if (!File.Exists(Path.Combine(targetPath, fileInfo.Name)))
                {
                    File.Copy(fileName, Path.Combine(targetPath, fileInfo.Name));
                }
            }

            foreach (string directoryPath in Directory.GetDirectories(sourcePath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
                CopyDirectory(directoryPath, Path.Combine(targetPath, directoryInfo.Name));
            }
        }
        #endregion CopyLargeDirectory

        /// <summary>
        /// Drops temporaryPath and the separator after it; with a root of length 20, the result
        /// starts at index 21.
        /// </summary>
        private string GetRelativePath(string fullPath)
        {
            return fullPath.Substring(this.temporaryPath.Length + 1);
        }

        /// <summary>
        /// Sets Normal attributes on every file in the tree so that Directory.Delete can remove
        /// read-only ones. Folder attributes are left as they are, and a missing path does nothing.
        /// </summary>
        private void setFileAttributesToNormalRecursively(string path)
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo di = new DirectoryInfo(path);
                foreach (FileInfo fi in di.GetFiles())
                {
                    fi.Attributes = FileAttributes.Normal;
                }
                if (di.GetDirectories().Length != 0)
                {
                    foreach (DirectoryInfo dirInfo in di.GetDirectories())
                    {
                        setFileAttributesToNormalRecursively(dirInfo.FullName);
                    }
                }
            }
        }
        // Timestamp of the copied file should have the same as the original file (The .NET library changes the value)
        private void changeTimeStampToOriginal(FileInfo newFile, FileInfo oldFile)
        {
            newFile.LastWriteTimeUtc = oldFile.LastWriteTimeUtc;
        }

        /// <summary>
        /// Deletes the staging tree. IO, access and argument errors are reported through
        /// exceptionHandlerDuringBackup and not rethrown.
        /// </summary>
        private void deleteTemporaryFiles(string path)
        {
            this.setFileAttributesToNormalRecursively(path);
            try
            {
                Directory.Delete(path, true);
            }
            catch (IOException ex)
            {
                this.exceptionHandlerDuringBackup(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                this.exceptionHandlerDuringBackup(ex);
            }
            catch (ArgumentException ex)
            {
                this.exceptionHandlerDuringBackup(ex);
            }
        }
        #endregion MiscellanousMethods

        #region AsyncProcessingBase Implemented Methods
        /// <summary>
        /// Does no extra work on finish; removing a failed archive happens inside BackupDelegate.
        /// </summary>
        protected override void handleFinish()
        {
        }

        /// <summary>
        /// Does no extra work on cancel; zipContent and BackupDelegate already react to the cancel
        /// flag.
        /// </summary>
        protected override void handleCancel()
        {
        }
        #endregion AsyncProcessingBase Implemented Methods
        #endregion private methods
    }
}
