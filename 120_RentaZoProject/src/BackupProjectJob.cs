using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService;
using RentaZo.Common.Model;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Muse.Common;
using RentaZo.Muse.Lifecycle;
using RentaZo.Project.ExportPath;
using RentaZo.Project.LogicAndData;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils.Application;
using RentaZo.Project.Dialogs;

using ICSharpCode.SharpZipLib.Zip;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Application;
using System.Xml.Linq;
using AppPrefs = RentaZo.Controls.Application.GlobalSettings.AppPreferences;
using RentaZo.TranslationEnvironment;
using RentaZo.Framework;
using System.Security;
using System.ServiceModel;
using System.Xml.Serialization;

namespace RentaZo.Project
{
    internal class BackupProjectJob : JobWithProgressFormBaseOld
    {
        /// <summary>
        /// Holds the projects to be backed up
        /// </summary>
        List<ProjectAdminInfoBlock> _listOfSelectedRecords;

        /// <summary>
        /// Holds the (initial) path to the zip file that our project is packed in
        /// </summary>
        string _backupFilePath;

        /// <summary>
        /// The information about the projects are in this list to serialize in the backup file
        /// </summary>
        List<BackupInfo> backupInfoList;
        BackupContent backupContent;

        /// <summary>
        /// Our temporary path 
        /// </summary>
        string temporaryPath;

        /// <summary>
        /// The backup options chosen by the user.
        /// </summary>
        BackupDialogOptions _backupOptions;
        /// <summary>
        /// Path to temporary folder used for the upload.
        /// </summary>
        string tempPathForEVUpload;
        /// <summary>
        /// Holds the name of the backup file.(for .evBackup upload only) 
        /// </summary>
        string _backupFileNameForEV;
        /// <summary>
        /// The IContentService instance which manages our uploaded file.
        /// </summary>
        IContentService contentService;

        /// <summary>
        /// Holds the URI of an uploaded backup.
        /// </summary>
        string uriOfUploadedBackup;

        /// <summary>
        /// If they use custom temporary path, this folder will be deleted etc.
        /// </summary>
        string baseTempFolder;

        /// <summary>
        /// Whenever a local backup is chosen, the archive goes to backupPath. For an online-only
        /// backup it goes to a unique temporary subfolder. If neither option is chosen, no path is
        /// set.
        /// </summary>
        public BackupProjectJob(List<ProjectAdminInfoBlock> selectedRecords, string backupPath, BackupDialogOptions backupOptions, string backupFileNameForEV)
            : base(ThreadParentFormHelper.ApplicationMainForm, null)
        {
            jobInfo.Description = RentaZoResourceManager.Instance.GetString("BackupProjectController.BackupJob.Caption");
            _listOfSelectedRecords = selectedRecords;
            backupInfoList = new List<BackupInfo>();
            backupContent = new BackupContent();
            contentService = LTContentServiceProvider.GetContentService();
            _backupOptions = backupOptions;
            _backupFileNameForEV = backupFileNameForEV;

            if (_backupOptions.LocalBackup && !_backupOptions.OnlineBackup)
            {
                _backupFilePath = backupPath;
            }

            if (_backupOptions.LocalBackup && _backupOptions.OnlineBackup)
            {
                _backupFilePath = backupPath;
            }

            if (AppPrefs.Instance.UseCustomTempFolder)
            {
                // The zip staging folder is always named ToBezipped under the base folder. The
                // upload copy goes to its own unique sibling.
                baseTempFolder = IOHelper.GetUniqueSubfolder(RentaZoApp.Instance.AppPreferences.CustomTempFolder, " ");
                temporaryPath = Path.Combine(baseTempFolder, "ToBezipped");
                tempPathForEVUpload = IOHelper.GetUniqueSubfolder(baseTempFolder, " ");
            }
            else
            {
                baseTempFolder = TempPathHelper.GetTempFolder();
                temporaryPath = Path.Combine(baseTempFolder, "ToBezipped");
                tempPathForEVUpload = IOHelper.GetUniqueSubfolder(baseTempFolder, " ");
            }

            // In the online-only case the archive lives under baseTempFolder, so the final cleanup
            // removes it and only the uploaded copy remains.
            if (!_backupOptions.LocalBackup && _backupOptions.OnlineBackup) //then _backupFileNameForEV is not empty only in this case
            {
                string tempFolderForEV = IOHelper.GetUniqueSubfolder(baseTempFolder, "_");
                Directory.CreateDirectory(tempFolderForEV);
                _backupFilePath = Path.Combine(tempFolderForEV, backupFileNameForEV);
            }

        }

        /// <summary>
        /// Copies the important directories / files into a temporary location
        /// </summary>
        /// <returns></returns>
        private bool copyContentToTemporaryLocation()
        {
            jobInfo.CurrentProgress = 0;
            string currentlyProcessedFolder = "";

            jobInfo.LogInfoLocalized(ExceptionMessageSources.None, "BackupProjectController.LookingForResourcesLine"); //message to the user to make them patient
            try
            {
                if (!jobInfo.IsCancelled)
                {
                    createTemporaryDirectoryStructure();

                    foreach (ProjectAdminInfoBlock paib in _listOfSelectedRecords)
                    {
                        BackupInfo info = new BackupInfo();

                        // Only Normal projects are copied. Other types, including MQSrv, get no
                        // BackupInfo and are left out of content.xml.
                        if (paib.CoreInfo.Type != ProjectType.ServerProject && !jobInfo.IsCancelled && paib.CoreInfo.Type == ProjectType.Local) //only normal projects are backed up into the temporary directory
                        {
                            info.clientVersion = ActivationHandler.GetMainProductVersion();
                            info.paib = paib; //additional information about the project 
                            currentlyProcessedFolder = paib.CoreInfo.Name;

                            // Dynamic DLL resources can leave folders in the project folder.
                            // This is followed by an UnauthorizedAccessException in the backup. 
                            cleanupScriptingDirectories(getPathOrUrl(paib));

                            //backup of the project folder
                            IOHelper.RecursiveCopyDirectory(getPathOrUrl(paib), Path.Combine(Path.Combine(temporaryPath, "Projects"), paib.CoreInfo.Name));

                            // The project folder is copied even when no project file exists. In
                            // that case only the resource steps below are skipped.
                            string projectMprFileFullPath = getNameIfProjectExists(paib);
                            // Each project adds a truncated share of 20. With 3 projects this is
                            // (int)(20 / 3.0) = 6 per step, so the total can stay below the
                            // nominal amount.
                            jobInfo.CurrentProgress += (int)(20 / ((double)_listOfSelectedRecords.Count));

                            if ((projectMprFileFullPath) != null)
                            {
                                //retrives the number of documents in the project
                                writeNumberOfDocuments(info, projectMprFileFullPath);

                                //backup of the used corpora in the project
                                copyCorporaToTemporaryLocation(info, projectMprFileFullPath);

                                //backup the used TMs
                                copyTMToTemporaryLocation(ref info, projectMprFileFullPath);

                                //backup the used TBs
                                copyTBToTemporaryLocation(ref info, projectMprFileFullPath);

                                //backs up the used muses
                                copyMuseToTemporaryLocation(ref info, projectMprFileFullPath);

                                // backup the usedLight resources(light doesn't include TM,TB, corpus etc)
                                copyLightResourcesToTemporaryLocation(paib, ref info);
                            }

                            backupInfoList.Add(info);

                        }

                        // This runs for every selected record, including skipped non-Normal
                        // projects, so progress still advances for them.
                        jobInfo.CurrentProgress += (int)(20 / ((double)_listOfSelectedRecords.Count));
                    }

                    // The file is first written by the XML serializer and then reopened as an
                    // XDocument. The Muse infos are appended afterwards as XElements built by
                    // SaveAsXML, so they are not serialized as part of BackupInfo.
                    SerializationHelper.SerializeXML(backupInfoList, Path.Combine(temporaryPath, "content.xml"));

                    //the ext-mui-infos to content.xml will be added after serialization because a BaseContext object,it's parent will raise an error on the serialization
                    XDocument xd = XDocument.Load(Path.Combine(temporaryPath, "content.xml"));
                    foreach (BackupInfo info in backupInfoList)
                    {
                        // Each project's BackupInfo element is found by an ID descendant equal to
                        // the project's ID. If no element matches, that project gets no
                        // ExtMuseInfos element, and the loop continues.
                        XElement backupInfoElement = xd.Descendants("BackupInfo").Where(backupI => backupI.Descendants("ID").Any(u => u.Value == info.paib.CoreInfo.ID.ToString())).FirstOrDefault(); //this is the BackupInfo element of the project to serialize extinfos in it

                        if (backupInfoElement != null)
                        {
                            backupInfoElement.Add(saveTheExtMuseInfosAsXML(info.ExtMuseInfos));
                        }
                    }
                    // This overwrites content.xml in place. The relative-path listing below must
                    // run after this save so that the final file is included in it.
                    xd.Save(Path.Combine(temporaryPath, "content.xml"));

                    // Collecting resources counts as the first half of the global progress, and
                    // zipping as the second half.
                    jobInfo.CurrentProgress = jobInfo.MaxProgress;
                    jobInfo.CurrentGlobalProgress = jobInfo.MaxGlobalProgress / 2;
                    jobInfo.LogInfoLocalized(ExceptionMessageSources.None, "BackupProjectController.ResourcesAreReady");
                    // This must run after every copy and after content.xml is written, because the
                    // listing is a snapshot of the temporary folder at that point.
                    theContentOfTemporaryPath(temporaryPath); //saves the relative file paths of temporary location
                    // ContentWithRelativePath.xml is written after the listing, so it does not
                    // list itself.
                    SerializationHelper.SerializeXML(backupContent, Path.Combine(temporaryPath, "ContentWithRelativePath.xml"));

                }
                else
                {
                    return false;
                }
            }
            catch (IOException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (ArgumentException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (InvalidOperationException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (NotSupportedException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (System.Xml.XmlException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            return true;
        }

        /// <summary>
        /// Copies the used Translation Memories into a temporary folder
        /// </summary>
        /// <param name="backupInfo"></param>
        private void copyTMToTemporaryLocation(ref BackupInfo backupInfo, string projectMprFileFullPath)
        {
            //load from the mpr to get all the necessary informations of TMs
            ProjectInfo projectInfoFromXML = new ProjectInfo();
            XmlSerializer serializer = new XmlSerializer(projectInfoFromXML.GetType());
            using (StreamReader sr = new StreamReader(projectMprFileFullPath))
            {
                projectInfoFromXML = (ProjectInfo)serializer.Deserialize(sr);
            }

            int numberOfDocuments = projectInfoFromXML.ViewInfos.Count;

            ProjectTranslationDocumentInfoCollection tls = projectInfoFromXML.TranslationInfos; //the TLs remained the same but to show our lateral we need to write the information which belongs to our project
            backupInfo.translationInfos = tls;

            TMProjectInfoCollection tmPrIC = new TMProjectInfoCollection();
            tmPrIC = projectInfoFromXML.TMProjectInfos;

            jobInfo.CurrentProgress += (int)(20 / ((double)_listOfSelectedRecords.Count));

            NGTMCopyHelper ngtmch = new NGTMCopyHelper();

            foreach (TMProjectInfo tmPrI in tmPrIC)
            {
                if (tmPrI.GlobalInfo.IsLocal())
                {
                    ExtendedTMInfo extendedTMInfo = new ExtendedTMInfo();
                    if (!jobInfo.IsCancelled)
                    {
                        string localTMPath = Path.Combine(temporaryPath, "TranslationMemories");
                        string tmPath = Path.Combine(localTMPath, tmPrI.GlobalInfo.Name);

                        //The TM will be copied if only it's target directory does not contain any TM of the same name(e.g same order of projects with backup)
                        if (!Directory.Exists(tmPath))
                        {
                            DateTime lastModificationDateTime;

                            // The returned time is the TM's last modification. It is stored in
                            // UTC.
                            lastModificationDateTime = TMOperationsHelper.Backup(tmPrI.GlobalInfo.TMEngineType, tmPrI.GlobalInfo.Name, tmPrI.GlobalInfo.Directory, tmPath);
           
                            extendedTMInfo.translationMemoryInfo = tmPrI;
                            extendedTMInfo.timestampOfLastModification = new TimeStamp(lastModificationDateTime.ToUniversalTime());
                            backupInfo.extTMInfos.Add(extendedTMInfo);

                        }

                    }
                }
                //in the case if the tm is external
                else if (tmPrI.GlobalInfo.IsRemote())
                {
                    ExtendedTMInfo extTMInfoRemote = new ExtendedTMInfo();
                    extTMInfoRemote.translationMemoryInfo = tmPrI;
                    extTMInfoRemote.timestampOfLastModification = TimeStamp.MinValue;

                    // Remote TMs are only referenced, with a minimum timestamp. Duplicates are
                    // removed by Guid within this one project only.
                    if (!(backupInfo.extTMInfos.Exists(i => i.translationMemoryInfo.Guid == extTMInfoRemote.translationMemoryInfo.Guid)))
                    {
                        backupInfo.extTMInfos.Add(extTMInfoRemote);
                    }
                }
            }
            jobInfo.CurrentProgress += (int)(20 / ((double)_listOfSelectedRecords.Count));
        }

        /// <summary>
        /// Copies the used Termbases into a temporary folder
        /// </summary>
        /// <param name="backupInfo"></param>
        private void copyTBToTemporaryLocation(ref BackupInfo backupInfo, string projectMprFileFullPath)
        {
            //load from the mpr to get all the necessary informations of TBs
            ProjectInfo projectInfoFromXML = new ProjectInfo();
            XmlSerializer serializer = new XmlSerializer(projectInfoFromXML.GetType());
            using (StreamReader sr = new StreamReader(projectMprFileFullPath))
            {
                projectInfoFromXML = (ProjectInfo)serializer.Deserialize(sr);
            }

            TBProjectInfoCollection tbPrIC = new TBProjectInfoCollection();
            tbPrIC = projectInfoFromXML.TBProjectInfos;

            foreach (TBProjectInfo tbPrI in tbPrIC)
            {
                if (tbPrI.GlobalInfo.IsLocal())
                {
                    ExtendedTBInfo extendedTBInfo = new ExtendedTBInfo();
                    DateTime lastWriteDataTime = new DateTime();

                    //The TB will be copied if only it's target directory does not contant any TB of the same name(e.g same order of projects with backup)
                    if (!jobInfo.IsCancelled && !Directory.Exists(Path.Combine(Path.Combine(temporaryPath, "TermBases"), tbPrI.GlobalInfo.Name)))
                    {
                        IOHelper.RecursiveCopyDirectory(tbPrI.GlobalInfo.Directory, Path.Combine(Path.Combine(temporaryPath, "TermBases"), tbPrI.GlobalInfo.Name));
                        DirectoryInfo di = new DirectoryInfo(tbPrI.GlobalInfo.Directory);
                        FileInfo[] files = di.GetFiles();
                        // The first file seeds the maximum, and the loop keeps the newest write
                        // time. A folder with no files keeps the default DateTime. Subfolders are
                        // not examined.
                        if (files.Length != 0)
                        {
                            lastWriteDataTime = ((FileInfo)files.GetValue(0)).LastWriteTime;
                        }
                        foreach (System.IO.FileInfo fileInfo in files)
                        {
                            if (fileInfo.LastWriteTime > lastWriteDataTime)
                            {
                                lastWriteDataTime = fileInfo.LastWriteTime;
                            }
                        }

                        //preparation for the backupInfo
                        extendedTBInfo.termBaseInfo = tbPrI;
                        extendedTBInfo.timestampOfLastModification = new TimeStamp(lastWriteDataTime.ToUniversalTime());
                        backupInfo.extTBInfos.Add(extendedTBInfo);

                    }

                }
                //in the case if the TB is external
                else if (tbPrI.GlobalInfo.IsRemote())
                {
                    ExtendedTBInfo extTBInfoRemote = new ExtendedTBInfo();
                    extTBInfoRemote.termBaseInfo = tbPrI;
                    // Remote termbases keep their own LastModified value instead of a file time.
                    extTBInfoRemote.timestampOfLastModification = new TimeStamp(tbPrI.GlobalInfo.LastModified);

                    if (!(backupInfo.extTBInfos.Exists(i => i.termBaseInfo.Guid == extTBInfoRemote.termBaseInfo.Guid)))
                    {
                        backupInfo.extTBInfos.Add(extTBInfoRemote);
                    }
                }
            }
            jobInfo.CurrentProgress += (int)(20 / ((double)_listOfSelectedRecords.Count));
        }

        /// <summary>
        /// Copies the used Corpora into a temporary folder
        /// </summary>
        /// <param name="backupInfo"></param>
        private void copyCorporaToTemporaryLocation(BackupInfo backupInfo, string projectMprFileFullPath)
        {
            //load from the mpr to get all the necessary informations of corpora
            ProjectInfo projectInfoFromXML = new ProjectInfo();
            XmlSerializer serializer = new XmlSerializer(projectInfoFromXML.GetType());
            using (StreamReader sr = new StreamReader(projectMprFileFullPath))
            {
                projectInfoFromXML = (ProjectInfo)serializer.Deserialize(sr);
            }

            List<CorpusInfo> corpora = projectInfoFromXML.RDProjectInfos.CorpusList;
            backupInfo.corporaInfos = new List<ExtendedCorpusInfo>();

            foreach (CorpusInfo corpus in corpora)
            {
                CorpusInfo uptoDatedCorpus = corpus;
                if (uptoDatedCorpus.IsLocal())
                {
                    //workaround for TTN 177799145
                    if (!Directory.Exists(uptoDatedCorpus.FullPath))
                    {
                        uptoDatedCorpus = CorpusFunctions.GetUptoDateCorpusInfo(uptoDatedCorpus, false);
                    }

                    TimeStamp lastModificationTimeOfTheCorpus = getTheDateOfTheLastModification(uptoDatedCorpus.FullPath);
                    ExtendedCorpusInfo extendedCorpusInfo = new ExtendedCorpusInfo(uptoDatedCorpus, lastModificationTimeOfTheCorpus);
                    backupInfo.corporaInfos.Add(extendedCorpusInfo);

                    // backup corpora with corpusbinary and not with corpusdata

                    CorpusFunctions.GetCorpusExclusive(uptoDatedCorpus);
                    try
                    {
                        CorpusBinaryExporterToZip corpusExporter = new CorpusBinaryExporterToZip(
                                    uptoDatedCorpus.Guid, uptoDatedCorpus.FullPath, Path.Combine(temporaryPath, "Corpora"), uptoDatedCorpus.Guid.ToString());

                        ClientJobManager.Instance.RegisterLocalJob((IJob)corpusExporter, false, null);
                        try
                        {
                            // The wait ends early when the exporter's job is cancelled. The
                            // finally then either cancels or ends the job so that it is not left
                            // registered.
                            ClientJobManager.Instance.WaitForJobToFinish(corpusExporter.JobInfo.JobId, false, false, delegate() { return corpusExporter.JobInfo.IsCancelled; });
                        }
                        finally
                        {
                            if (corpusExporter.JobInfo.IsCancelled)
                            {
                                ClientJobManager.Instance.CancelJob(corpusExporter.JobInfo.JobId);
                            }
                            else
                            {
                                ClientJobManager.Instance.EndJob(corpusExporter.JobInfo.JobId);
                            }
                        }
                    }
                    finally
                    {
                        CorpusFunctions.ReleaseCorpusExclusive(uptoDatedCorpus);
                    }
                }
            }
        }

        /// <summary>
        /// Copies subflows (which are Muses, MQMs) to the current backup dir
        /// </summary>
        /// <param name="backupInfo"></param>
        private void copyMuseToTemporaryLocation(ref BackupInfo backupInfo, string projectMprFileFullPath)
        {
            //load from the mpr to get all the necessary informations of Muses
            ProjectInfo projectInfoFromXML = new ProjectInfo();
            XmlSerializer serializer = new XmlSerializer(projectInfoFromXML.GetType());
            using (StreamReader sr = new StreamReader(projectMprFileFullPath))
            {
                projectInfoFromXML = (ProjectInfo)serializer.Deserialize(sr);
            }

            List<Guid> museGuids = new List<Guid>(projectInfoFromXML.MuseProjectInfos.MuseGuids);
            backupInfo.ExtMuseInfos = new List<ExtendedMuseInfo>();

            foreach (Guid g in museGuids)
            {
                MuseInfo mInfo = MuseManager.Instance.GetInfo(g, false);
                // A Guid that MuseManager no longer knows is skipped without a record.
                if (mInfo != null)
                {
                    //If the Muse is on a network, we just dont backup the file. When the project becomes server managed, at the next use, it will be copied...
                    if (mInfo.IsLocal)
                    {
                        if (!this.jobInfo.IsCancelled)
                        {
                            string museBackupFileName = Path.Combine(Path.Combine(temporaryPath, "Muses"), mInfo.Guid.ToString() + ".mqm");
                            //Only backup the Muse once per backup, even if the project uses it multiple times
                            if (File.Exists(museBackupFileName) == false)
                            {
                                if (!Directory.Exists(Path.Combine(temporaryPath, "Muses")))
                                {
                                    Directory.CreateDirectory(Path.Combine(temporaryPath, "Muses"));
                                }

                                // The timestamp is taken before the export.
                                TimeStamp timestamp = getTheDateOfTheLastModification(mInfo.Directory);

                                MuseManager.Instance.GetMuse(mInfo.Guid).Export(museBackupFileName);

                                ExtendedMuseInfo extInfo = new ExtendedMuseInfo() { OrigMuseInfo = mInfo,
                                    timestamp = timestamp};
                                backupInfo.ExtMuseInfos.Add(extInfo);
                            }
                        }
                    }
                    else //external Muses will be saved as they are on the network by reference, on restore it will be checked whether they are available etc
                    {
                        ExtendedMuseInfo extInfo = new ExtendedMuseInfo();
                        extInfo.OrigMuseInfo = mInfo;
                        extInfo.timestamp = TimeStamp.MinValue;

                        backupInfo.ExtMuseInfos.Add(extInfo);

                    }
                }
            }
        }

        /// <summary>
        /// Backups the resources which are light (e.g. veldevik, no backup of memory or index data)
        /// </summary>
        /// <param name="record"></param>
        /// <param name="backupInfo"></param>
        private void copyLightResourcesToTemporaryLocation(ProjectAdminInfoBlock record, ref BackupInfo backupInfo)
        {
            string[] resourceTypes = new string[] { "VeldeVik", "IgnoreLists", "NonTrans",
                                                    "PathRules", "QASettings", "SegRules",
                                                    "TMSettings", "CorpusSettings", "LQA",
                                                    "FontSubstitution", "MTSettings"};

            List<SimpleInfoOfOtherResources> infoOfOtherResources = new List<SimpleInfoOfOtherResources>();

            foreach (string type in resourceTypes)
            {
                collectLightResources(type, record, ref backupInfo);
            }

        }

        /// <summary>
        /// needed for the collecting of the LightResources because the list of resources cannot be mixed(mixture of ResourceInfo and PathName,GlossExportOptions for only PathRules)
        /// </summary>
        /// <param name="resourceTypeToBackup"></param>
        /// <param name="record"></param>
        /// <param name="backupInfo"></param>
        private void collectLightResources(string resourceTypeToBackup, ProjectAdminInfoBlock record, ref BackupInfo backupInfo)
        {
            // PathRules are handled on a separate path because their items are cast to
            // ExportPathResourceInfo and go into exportPaths instead of otherResources.
            if (resourceTypeToBackup != "PathRules")
            {
                List<SimpleInfoOfOtherResources> infoOfOtherResources = new List<SimpleInfoOfOtherResources>();

                //get the guid of one resource
                List<Guid> list = new List<Guid>();
                BackupHelper.FillTheLightResourceGUIDs(resourceTypeToBackup, record.CoreInfo.Name, ref list);

                //convert them to a ResourceInfo object
                List<ResourceInfo> resources = new List<ResourceInfo>(ResourceManager.Instance.ListResources(resourceTypeToBackup, list));

                if (!jobInfo.IsCancelled && resources.Count > 0)
                {
                    Dictionary<Guid, string> resourceGuidAndPath = new Dictionary<Guid, string>(); //logically bind the file and the guid
                    foreach (ResourceInfo resourceInfo in resources)
                    {
                        SimpleInfoOfOtherResources infoOfOneResource = new SimpleInfoOfOtherResources();

                        // Default and non-local resources are not backed up. Null entries are
                        // skipped.
                        if (resourceInfo != null && resourceInfo.IsLocal() && !resourceInfo.IsDefault)
                        {
                            string path = resourceInfo.Path;
                            // Resources sharing one file path are recorded once. The first Guid
                            // that has the path wins.
                            if (!resourceGuidAndPath.ContainsValue(path))
                            {
                                resourceGuidAndPath.Add(resourceInfo.Guid, path);
                                infoOfOneResource.fillFromResInfo(resourceInfo);
                                infoOfOneResource.dataTimestamp =
                                    new TimeStamp(ResourceDataManager.GetPersistedDataTimeStampOfResource(resourceInfo.Path));
                                infoOfOneResource.typeOfResource = resourceTypeToBackup;

                                //Segrule needs this
                                if (infoOfOneResource.typeOfResource == "IgnoreLists" ||
                                    infoOfOneResource.typeOfResource == "SegRules")
                                {
                                    // Only IgnoreLists and SegRules carry a language code.
                                    infoOfOneResource.LaguageCode = resourceInfo.GetAsResourceInfoWithLang().LanguageCode;
                                }

                                //The reason why we need this code is because some resources like VeldeVikLocalInfo has a seconds accuracy timestamp
                                //Because of some reason (LogMan XAuditLibrary), C# saves its time in 100 ns accuracy, so the timstamp gets broken
                                //ticks = 631133213323000000
                                //this is the file name:  Veldevik009a80a74d8f408db728b6d78d9ff8a0
                                try
                                {
                                    // ToFileTimeUtc throws for times before the file-time epoch
                                    // (1601). Such resources are stored with 0.
                                    infoOfOneResource.dateOfLastModification = resourceInfo.TimeStamp.ToFileTimeUtc();
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    infoOfOneResource.dateOfLastModification = 0L;
                                }
                                infoOfOtherResources.Add(infoOfOneResource);

                            }

                        }

                    }

                    //copy the resources
                    foreach (KeyValuePair<Guid, string> gp in resourceGuidAndPath)
                    {
                        FileInfo fileInfo = new FileInfo(gp.Value);

                        //create the directory for resources in the temporary location if not exists
                        if (!Directory.Exists(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup)))
                        {
                            Directory.CreateDirectory(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup));
                        }

                        //copy the files if not exists
                        if (!File.Exists(Path.Combine(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup), fileInfo.Name)))
                        {
                            fileInfo.CopyTo(Path.Combine(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup), fileInfo.Name));
                        }

                    }
                    foreach (SimpleInfoOfOtherResources sL in infoOfOtherResources)
                    {
                        backupInfo.otherResources.Add(sL);
                    }
                }

            }
            else
            {
                List<SimpleInfoOfExportPathResourceInfo> lightExportPathResources = new List<SimpleInfoOfExportPathResourceInfo>();
                //get the guid of one resource
                List<Guid> list = new List<Guid>();
                BackupHelper.FillTheLightResourceGUIDs(resourceTypeToBackup, record.CoreInfo.Name, ref list);

                //convert them to a ExportPathResourceInfo object
                List<ExportPathResourceInfo> resources = new List<ExportPathResourceInfo>();
                foreach (ResourceInfo rI in RentaZo.Common.ResFx.ResourceManager.Instance.ListResources(resourceTypeToBackup, list))
                {
                    resources.Add((ExportPathResourceInfo)rI);
                }

                // The first element is checked for null because the cast above keeps nulls.
                if (!jobInfo.IsCancelled && resources.Count > 0 && resources[0] != null)
                {
                    Dictionary<Guid, string> resourceGuidAndPath = new Dictionary<Guid, string>(); //logically bind the file and the guid
                    foreach (ExportPathResourceInfo resourceInfo in resources)
                    {
                        SimpleInfoOfExportPathResourceInfo infoOfOneResource = new SimpleInfoOfExportPathResourceInfo();
                        // Unlike the other branch, a null resource here beyond the first one would
                        // not be skipped.
                        if (resourceInfo.IsLocal() && !resourceInfo.IsDefault)
                        {
                            string path = resourceInfo.Path;
                            if (!resourceGuidAndPath.ContainsValue(path))
                            {
                                resourceGuidAndPath.Add(resourceInfo.Guid, path);
                                infoOfOneResource.fillFromResInfo(resourceInfo);
                                infoOfOneResource.typeOfResource = resourceTypeToBackup;
                                try
                                {
                                    infoOfOneResource.dateOfLastModification = resourceInfo.TimeStamp.ToFileTimeUtc();
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    infoOfOneResource.dateOfLastModification = 0L;
                                }
                                lightExportPathResources.Add(infoOfOneResource);

                            }

                        }

                    }

                    //copy the resources
                    foreach (KeyValuePair<Guid, string> gp in resourceGuidAndPath)
                    {
                        FileInfo fileInfo = new FileInfo(gp.Value);

                        //create the directory for resources in the temporary location if not exists
                        if (!Directory.Exists(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup)))
                        {
                            Directory.CreateDirectory(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup));
                        }

                        //copy the files if not exists
                        if (!File.Exists(Path.Combine(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup), fileInfo.Name)))
                        {
                            fileInfo.CopyTo(Path.Combine(Path.Combine(Path.Combine(temporaryPath, "Resources"), resourceTypeToBackup), fileInfo.Name));
                        }
                    }
                    foreach (SimpleInfoOfExportPathResourceInfo sI in lightExportPathResources)
                    {
                        backupInfo.exportPaths.Add(sI);
                    }
                }

            }

        }

        /// <summary>
        /// zips all the data which are in the backup temporary folder
        /// </summary>
        /// <param name="path"></param>
        private bool zipContent(string path)
        {

            Int64 totalInputFileSize = 0, pbContent = 0;
            int percentage = 0;
            jobInfo.LogInfoLocalized(ExceptionMessageSources.None, "BackupProjectController.CreatinBackupFileLine");
            try
            {
                using (ZipOutputStream s = new ZipOutputStream(File.Create(path)))
                {
                    // Zip64 is switched off, so the archive uses only the classic zip format
                    // without Zip64 extensions.
                    s.UseZip64 = UseZip64.Off;
                    // UTF-8 is set as the default code page so that entry names with non-ASCII
                    // characters keep their relative paths.
                    ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage; //TTN 177799110 we also need relative paths
                    s.SetLevel(9);

                    DirectoryInfo di = new DirectoryInfo(temporaryPath);

                    DirectoryInfo[] dirArray = di.GetDirectories("*", SearchOption.AllDirectories);
                    FileInfo[] fileArray = di.GetFiles("*", SearchOption.AllDirectories);

                    foreach (FileInfo fileInfo in fileArray)
                        totalInputFileSize += fileInfo.Length;

                    foreach (DirectoryInfo di2 in dirArray)
                    {
                        // Every directory gets its own entry ending in "/" before any files are
                        // written, so empty folders still appear in the archive.
                        ZipEntry dirEntry = new ZipEntry(getRelativePath(di2.FullName) + "/");
                        s.PutNextEntry(dirEntry);
                    }

                    foreach (FileInfo fileInfo in fileArray)
                    {
                        if (!jobInfo.IsCancelled)
                        {

                            ZipEntry entry = new ZipEntry(getRelativePath(fileInfo.FullName));

                            // The entry time is copied from the file's local last-write ticks, so
                            // the archive keeps the original modification times.
                            entry.DateTime = new DateTime(fileInfo.LastWriteTime.Ticks); //TTN 177799110 relative file paths needed

                            s.PutNextEntry(entry);
                            using (FileStream fs = File.OpenRead(fileInfo.FullName))
                            {

                                int size;
                                byte[] buffer = new byte[65536]; // 64K = 65536 bytes

                                do
                                {
                                    size = fs.Read(buffer, 0, buffer.Length);

                                    pbContent += size;
                                    // This is cumulative progress across all files, not per file.
                                    // For example, 50 MB read out of 200 MB total gives ceil(50 *
                                    // 100 / 200) = 25.
                                    percentage = (int)Math.Ceiling(((double)pbContent * 100) / (double)totalInputFileSize);
                                    jobInfo.CurrentProgress = percentage;

                                    s.Write(buffer, 0, size);
                                    // The stream is flushed after every 64 KB chunk.
                                    s.Flush();
                                }
                                while (size > 0 && !jobInfo.IsCancelled);
                            }
                        }
                    }
                    s.Finish();
                    s.Close();

                }
                // Zipping counts up to 85. Deleting the temporary folder takes the bar from 85 to
                // 100.
                jobInfo.CurrentProgress = 85;
                jobInfo.LogInfoLocalized(ExceptionMessageSources.None, "BackupProjectController.BackupFileCreationDone");
                jobInfo.LogInfoLocalized(ExceptionMessageSources.None, "BackupProjectController.RemoveTempFiles");
                deleteTemporaryFiles(temporaryPath); //deletes the temporary directory
                jobInfo.CurrentProgress = 100;
            }
            catch (UnauthorizedAccessException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (ArgumentException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (IOException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (NotSupportedException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (SecurityException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            catch (ObjectDisposedException ex)
            {
                return exceptionHandlerDuringBackup(ex);
            }
            // A cancelled run returns false even without an exception. DoJob therefore never
            // uploads a cancelled archive.
            return !jobInfo.IsCancelled; //everything rans through without exceptions then the creation of the backup file succeeded

        }

        #region Implementation of IJob

        /// <summary>
        /// Both progress maxima are 100. The phase code sets its values against this scale.
        /// </summary>
        public override void DoJob()
        {

            jobInfo.MaxGlobalProgress = 100;
            jobInfo.MaxProgress = 100;

            bool ZippingIsSuccess = false;
            try
            {
                // Zipping only starts after a successful, uncancelled collection. Uploading only
                // starts after a successful zip.
                if (copyContentToTemporaryLocation() && !jobInfo.IsCancelled)
                {
                    ZippingIsSuccess = zipContent(_backupFilePath);
                    if (ZippingIsSuccess && _backupOptions.OnlineBackup)
                    {
                        jobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("BackupProjectJob.UploadToLanguageTerminal"));
                        base.allowHidingProgressForm();

                        uploadBackupToLT();
                    }
                }
            }
            catch (Exception ex)
            {
                jobInfo.LogError(RentaZoResourceManager.Instance.GetString("BackupProjectJob.FailedToCreateBackup") + " " + ex.Message);
            }
            jobInfo.LogInfoLocalized(ExceptionMessageSources.None, "BackupProjectJob.RemovingLTCopy");
            // Cleanup runs on every path, including failure and cancellation, and removes the
            // whole base temporary folder.
            cleanUpTemporaryFiles();
        }

        public override void Cancel()
        {
            contentService.DeleteContent(uriOfUploadedBackup);
            base.Cancel();
        }

        #endregion Implementation of IJob

        #region Handle the project file (MPR)

        /// <summary>
        /// Writes the number of documents of the project into the backup information.
        /// </summary>
        /// <param name="backupInfo"></param>
        /// <param name="projectMprFileFullPath"></param>
        private static void writeNumberOfDocuments(BackupInfo backupInfo, string projectMprFileFullPath)
        {
            ProjectInfo myProjectInfo;
            using (StreamReader apo = new StreamReader(projectMprFileFullPath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ProjectInfo));
                myProjectInfo = (ProjectInfo)serializer.Deserialize(apo);
            }
            backupInfo.NumberOfDocuments = myProjectInfo.NumOfDocuments; //saved information: the number of documents
        }

        #endregion
        /// <summary>
        /// Saves the Muse infos into a list as XML. Used for the backup file, because the settings for Tokenizer, Formatting and Match returns
        /// are stored in the Muse Resource and RentaZo doesn't know the resource handler to copy them within the backup, all other data must be lost for the Muse.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private XElement saveTheExtMuseInfosAsXML(List<ExtendedMuseInfo> list)
        {
            XElement xmlList = new XElement("ExtMuseInfos");

            foreach (ExtendedMuseInfo mI in list)
            {
                xmlList.Add(mI.SaveAsXML());
            }

            return xmlList;
        }
        /// <summary>
        /// Cleans up scripting directories that were left in the project folder.
        /// This clean up is needed, since scripting executes C# code from project folders.
        /// </summary>
        /// <param name="projectDirectory">The project directory, which is a full path</param>
        private void cleanupScriptingDirectories(string projectDirectory)
        {
            string templateFile = Path.Combine(projectDirectory, ProjectTemplateManager.TemplateFileName);
            if (File.Exists(templateFile))
            {
                ProjectTemplateData projectTemplate;
                using (Stream s = File.OpenRead(templateFile))
                {
                    projectTemplate = (ProjectTemplateData)ResourceManager.Instance.GetHandler("ProjectTemplate").LoadDataContent(s, null);
                }

                // Clean up temporary data directory itself. This should have no effect usually, as dlls 
                // are already deleted
                string dataPath = CustomCodeExecutionManager.GetDataPath(projectDirectory);
                // The data folder is removed before the per-action folders are cleaned.
                if (Directory.Exists(dataPath))
                {
                    IOHelper.DeleteDirectoryRetry(dataPath, true);
                }

                // Cleanup scripting execution directories
                foreach (var executionSettings in projectTemplate.AutomatedActions.Actions)
                {
                    foreach (var action in executionSettings.Value.Where(a => a.Type == AutomatedActionTypes.ExecuteCustomCode))
                    {
                        var settings = action.Settings as MidProjectExecuteCustomCodeSettings;
                        cleanupScriptingDirectory(projectDirectory, settings.CustomCodeExecutionSettings);
                    }
                }
                foreach (var executionSettings in projectTemplate.AutomatedActions.CustomCodeExecutionSettings)
                {
                    foreach (var executionSetting in executionSettings.Value)
                    {
                        cleanupScriptingDirectory(projectDirectory, executionSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Cleans up a execution scripting directory
        /// </summary>
        /// <param name="projectDirectory">Project directory</param>
        /// <param name="executionSettings">Execution settings</param>
        private void cleanupScriptingDirectory(string projectDirectory, CustomCodeExecutionSettings executionSettings)
        {
            // Names are compared in lower case, so the kept script files match regardless of case.
            HashSet<string> executedFileNames = new HashSet<string>(executionSettings.FileNames.Select(f => f.ToLower()));
            string scriptPath = CustomCodeExecutionManager.GetCodePath(projectDirectory, executionSettings.Guid);

            // Every subfolder is deleted. Files are deleted unless they are listed in the
            // execution settings.
            foreach (var fileSystemEntry in Directory.GetFileSystemEntries(scriptPath))
            {
                if (Directory.Exists(fileSystemEntry))
                {
                    IOHelper.DeleteDirectoryRetry(fileSystemEntry, true);
                }
                else if (!executedFileNames.Contains(Path.GetFileName(fileSystemEntry).ToLower()))
                {
                    IOHelper.DeleteFileRetry(fileSystemEntry);
                }
            }
        }

        #region Private methods

        /// <summary>
        /// This always returns false, so every caught error ends the calling step as a failure.
        /// </summary>
        private bool exceptionHandlerDuringBackup(Exception ex)
        {
            string errorMessage = RentaZoResourceManager.Instance.GetString("BackupProjectController.WarningResourcesLine");
            jobInfo.LogError(errorMessage);
            ExceptionHandler.Instance.ProcessException(ex, true);
            return false;
        }
        /// <summary>
        /// Prepares the temporary directory structure for backup
        /// deletes the old and create new temporary directory for the backup
        /// </summary>
        private void createTemporaryDirectoryStructure()
        {
            //create the .temp directory to collect here the 
            //important files and the directories before the zip process of the files
            if (!Directory.Exists(temporaryPath))
            {
                Directory.CreateDirectory(temporaryPath);
            }
            else
            {
                // Attributes are reset first because read-only files make the recursive
                // Directory.Delete fail.
                IOHelper.SetFileAttributesToNormalRecursively(temporaryPath);
                Directory.Delete(temporaryPath, true);
                Directory.CreateDirectory(temporaryPath);
            }

            // These top-level folders always exist, so they appear in the archive even when empty.
            // Muses and the Resources type folders are created only on demand.
            if (!Directory.Exists(Path.Combine(temporaryPath, "Projects")))
            {
                Directory.CreateDirectory(Path.Combine(temporaryPath, "Projects"));
            }

            if (!Directory.Exists(Path.Combine(temporaryPath, "TranslationMemories")))
            {
                Directory.CreateDirectory(Path.Combine(temporaryPath, "TranslationMemories"));
            }

            if (!Directory.Exists(Path.Combine(temporaryPath, "TermBases")))
            {
                Directory.CreateDirectory(Path.Combine(temporaryPath, "TermBases"));
            }

            if (!Directory.Exists(Path.Combine(temporaryPath, "Resources")))
            {
                Directory.CreateDirectory(Path.Combine(temporaryPath, "Resources"));
            }

            if (!Directory.Exists(Path.Combine(temporaryPath, "Corpora")))
            {
                Directory.CreateDirectory(Path.Combine(temporaryPath, "Corpora"));
            }

        }
        /// <summary>
        /// This helper method collects the directories and files which are relative paths in a BackupContent xml file
        /// we need these informations later to keep the exact same structure as before the restore
        /// </summary>
        /// <param name="startPath"></param>
        public void theContentOfTemporaryPath(string startPath)
        {
            DirectoryInfo dir1 = new DirectoryInfo(startPath);

            foreach (FileInfo file in dir1.GetFiles())
            {

                //location where the main folder will finish a safe path
                int start = temporaryPath.Length + 1;
                int length = file.FullName.Length;
                string s = file.FullName.Substring(start, length - start);
                backupContent.AddPathToList(s);
            }

            foreach (DirectoryInfo dirSub in dir1.GetDirectories())
            {
                theContentOfTemporaryPath(dirSub.FullName);
            }

        }
        /// <summary>
        /// Find out of which is the last modification in a corpus, TM or TB directory
        /// Is really needed to startup the exact same UI as it has been before the backup!
        /// </summary>
        /// <param name="directoryPath"></param>
        public TimeStamp getTheDateOfTheLastModification(string directoryPath)
        {
            DateTime dt;
            dt = new DateTime();

            DirectoryInfo dinf = new DirectoryInfo(directoryPath);

            if (dinf.Exists)
            {
                foreach (FileSystemInfo fileSystemChild in dinf.GetFileSystemInfos())
                {
                    // Only the immediate children of the folder are compared, not their
                    // subfolders. A missing folder gives the default DateTime.
                    if (fileSystemChild.LastWriteTime.ToUniversalTime() > dt)
                    {
                        dt = fileSystemChild.LastWriteTime.ToUniversalTime();
                    }
                }
            }

            TimeStamp ts = new TimeStamp(dt);

            return ts;

        }



        /// <summary>
        /// Retrieves the name of the mpr file from the project if exists
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        private string getNameIfProjectExists(ProjectAdminInfoBlock rec)
        {
            string ret = ProjectDocument.GetProjectFilePath(rec.ProjectFolderFullPath);
            if (File.Exists(ret))
            {
                return ret;
            }
            return null;
        }


        /// <summary>
        /// The path must lie under temporaryPath, because the root and its separator are cut off by
        /// length.
        /// </summary>
        private string getRelativePath(string fullPath)
        {
            //parameter for the new relative folder structure
            return fullPath.Substring(temporaryPath.Length + 1);
        }

        private void deleteTemporaryFiles(string path)
        {
            //we need this line otherwise an error message will be raised about the ReadOnly problem of the files of tortoise.svn
            IOHelper.SetFileAttributesToNormalRecursively(path);
            try
            {
                Directory.Delete(path, true); //TTN 178529305 + TTN 178531387

            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException ex1)
            {
                exceptionHandlerDuringBackup(ex1);
            }
            catch (ArgumentException ex2)
            {
                exceptionHandlerDuringBackup(ex2);
            }
        }

        private void connectBackupWithProjectsOnLT(string backupId)
        {
            if (!_backupOptions.OnlineBackup) return;
            foreach (ProjectAdminInfoBlock paib in _listOfSelectedRecords)
            {
                // The project file is read from the fixed name project.mprx. Projects that cannot
                // be loaded, or that have no online link, are skipped.
                ProjectInfo pInfo = ProjectDocument.LoadProjectInfo(Path.Combine(paib.ProjectFolderFullPath, "project.mprx"));
                if (pInfo == null)
                {
                    continue;
                }
                LTConnectedProjectInfo ltConnectedProjectInfo = pInfo.LTConnectedProjectInfo;
                if (ltConnectedProjectInfo == null)
                {
                    continue;
                }
                // A failed link is only a warning, so the remaining projects are still linked.
                try
                {
                    ProjectServiceWrapper.UploadDocumentInfo(ltConnectedProjectInfo.ProjectId, backupId, ProjectServiceWrapper.Documents.Backup);
                }
                catch (Exception ex)
                {
                    jobInfo.LogWarning(
                        string.Format(RentaZoResourceManager.Instance.GetString("BackupProjectController.CouldNotLinkBackupWithLTProject"), pInfo.CoreInfo.Name)
                        + " " + ex.Message
                    );
                }
            }
        }

        /// <summary>
        /// Server projects use their URL. A null result becomes an empty string.
        /// </summary>
        private string getPathOrUrl(ProjectAdminInfoBlock paib) //TTN 177838373
        {
            string path;

            if (paib.CoreInfo.Type == ProjectType.ServerProject)
                path = paib.CoreInfo.ServerURL;
            else
                path = paib.ProjectFolderFullPath;

            if (path == null)
                path = string.Empty;

            return path;
        }

        private void cleanUpTemporaryFiles()
        {
            try
            {
                // baseTempFolder contains both the staging folder and the upload folder. Any error
                // during deletion is swallowed so that the finish message is always logged.
                IOHelper.DeleteDirectoryRetry(baseTempFolder, true);
            }
            catch
            {
            }
            finally
            {
                jobInfo.LogInfoLocalized(ExceptionMessageSources.None, "BackupProjectJob.Finished");
            }
        }

        private void uploadBackupToLT()
        {
            FileInfo fileInfo = new FileInfo(_backupFilePath);
            if (fileInfo.Exists)
            {
                // The archive is uploaded from a copy in its own folder, not from _backupFilePath.
                Directory.CreateDirectory(tempPathForEVUpload);
                fileInfo.CopyTo(Path.Combine(tempPathForEVUpload, fileInfo.Name), true);

                using (AuthenticatedRentazoBackupServiceClient backupService = AuthenticatedRentazoBackupServiceClient.CreateServiceClient())
                using (ProxyFactoryProvider.UserService.FactoryMethod())
                {
                    // An archive larger than the quota is not uploaded. It is only logged as an
                    // error.
                    if (fileInfo.Length > UserServiceWrapper.DownloadQuota())
                    {
                        string message = RentaZoResourceManager.Instance.GetString("BackupQuotaExceeded.ErrorMessage");

                        JobInfo.LogError(message);
                        return;
                    }
                    string localUri = Path.Combine(tempPathForEVUpload, fileInfo.Name);
                    try
                    {
                        // The returned URI identifies the uploaded content. Cancel uses it to
                        // delete the upload.
                        uriOfUploadedBackup = contentService.UploadFromFile(localUri, jobInfo, false);
                        projectBackup backup = new projectBackup();
                        backup.description = _backupOptions.Remark;
                        backup.fileName = fileInfo.Name;
                        backup.size = fileInfo.Length;
                        backup.uri = uriOfUploadedBackup;
                        // The backup record is registered before it is linked to the projects.
                        backupService.backupUploaded(backup);
                        connectBackupWithProjectsOnLT(uriOfUploadedBackup);
                        jobInfo.LogInfoLocalized(ExceptionMessageSources.None, "BackupProjectJob.SuccesfulUpload");
                    }
                    catch (System.ServiceModel.FaultException ex)
                    {
                        jobInfo.LogError(RentaZoResourceManager.Instance.GetString("BackupProjectController.SaveToLanguageTerminalFailed") + " " + ex.Message);
                        return;
                    }
                }
            }
        }

        private void changeTimeStampToOriginal(FileInfo newFile, FileInfo oldFile)
        { newFile.LastWriteTimeUtc = oldFile.LastWriteTimeUtc; }

        private void copyDirectoryMultipleFilesOnlyOnce(string sourcePath, string targetPath)
        {
            if (!Directory.Exists(targetPath))
            {
                Directory.CreateDirectory(targetPath);
            }
            // Copy each file into its new directory.
            foreach (string fileName in Directory.GetFiles(sourcePath))
            {
                FileInfo fileInfo = new FileInfo(fileName);
                // Top-level files already present in the target are kept. Subfolders are copied
                // through RecursiveCopyDirectory.
                if (!File.Exists(Path.Combine(targetPath, fileInfo.Name)))
                {
                    File.Copy(fileName, Path.Combine(targetPath, fileInfo.Name));
                }
            }

            // Copy each subdirectory using recursion.
            foreach (string subdir in Directory.GetDirectories(sourcePath))
            {
                DirectoryInfo subdirInfo = new DirectoryInfo(subdir);
                IOHelper.RecursiveCopyDirectory(subdir, Path.Combine(targetPath, subdirInfo.Name));

            }
        }

        private void rewriteTheTimestampOfLastModification(DirectoryInfo sourceDI, DirectoryInfo targetDi)
        {
            Dictionary<string, DateTime> paDtDictionary = new Dictionary<string, DateTime>();
            foreach (FileInfo sourceFile in sourceDI.GetFiles())
            {
                // Only the first file of each name is mapped.
                if (!paDtDictionary.ContainsKey(sourceFile.Name))
                { paDtDictionary.Add(sourceFile.Name, sourceFile.LastWriteTime); }
            }

            List<FileInfo> fileInfoList = new List<FileInfo>();
            foreach (FileInfo targetFile in targetDi.GetFiles())
            { fileInfoList.Add(targetFile); }

            for (int i = 0; i < fileInfoList.Count; i++)
            {
                // Target files with no source file of the same name keep their time.
                try { fileInfoList[i].LastWriteTime = paDtDictionary[fileInfoList[i].Name]; }
                catch (KeyNotFoundException) { }
            }
        }
        #endregion Private methods

    }

}
