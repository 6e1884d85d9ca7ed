/*
 * Runs the import of a zipped translation package as one job. The constructor checks the file and
 * parses it once into PackageInfo. The wizard then sets ImportTM, ImportTB, the filter config and
 * the import metadata, and DoJob imports the documents first. After that it extracts the package
 * to a temporary folder and imports each TBX and TMX file it finds there. Subclasses decide where
 * documents, termbases and TMs go through the abstract methods, while CreateAndImportTMWithGui can
 * create and fill a TM through the GUI beforehand so that DoJob skips its own TMX step.
 */
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using RentaZo.Utils.Zip;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace RentaZo.Project.LogicAndData.WorldserverPackage {
    // GlobalSettings.AppPreferences below is the application's (RentaZo.Project.GlobalSettings would hide it).
    using GlobalSettings = RentaZo.Controls.Application.GlobalSettings;

    /// <summary>
    /// the logic used by both the local multi environment
    /// and the online multi environment
    /// </summary>
    public abstract class WorldserverPackageImportControllerBase : JobBaseWithExecutionContext<IGuiContextProgressForm> {
        /// <summary>
        /// open the package in advance and only accept if there is something to work on
        /// </summary>
        public readonly WorldserverPackageParsedInfo PackageInfo;
        /// <summary>
        /// Either a TM server address or the literal "local client"; the code compares it with that
        /// literal to choose between a local and a server TM type.
        /// </summary>
        public readonly string ServerUrlOrMyComputer;
        /// <summary>
        /// Set by CreateAndImportTMWithGui; while true, DoJob neither counts nor runs the TMX step,
        /// so TM content is not imported twice.
        /// </summary>
        private bool tmContentImported = false;

        /// <summary>
        /// Parsing here already throws when the package lacks a usable source or target language,
        /// so a constructed controller always has both languages available in PackageInfo.
        /// </summary>
        public WorldserverPackageImportControllerBase(string packageFilePath, string serverUrlOrMyComputer) {
            if (string.IsNullOrEmpty(packageFilePath)) {
                throw new ArgumentNullException("packageFilePath");
            }
            if (!File.Exists(packageFilePath)) {
                throw new FileNotFoundException("cannot find package", packageFilePath);
            }
            ServerUrlOrMyComputer = serverUrlOrMyComputer;
            this.PackagePath = packageFilePath;
            PackageInfo = WorldserverPackageParsedInfo.ParseFromPackage(packageFilePath);
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportJob.Caption");
        }

        /// <summary>
        /// package that is to be imported
        /// </summary>
        public string PackagePath { get; private set; }

        /// <summary>
        /// whether we want to import the TM that may be in the package
        /// if it exists
        /// </summary>
        public bool ImportTM { get; set; }

        /// <summary>
        /// whether we want to import the TB that may be in the package
        /// if it exists
        /// </summary>
        public bool ImportTB { get; set; }

        /// <summary>
        /// config+params from the wizard
        /// used for the documents importing part
        /// </summary>
        public DocumentConverterConfigurationBase FilterConfig { get; private set; }

        /// <summary>
        /// as above
        /// </summary>
        public ImportMetaData ImportMetaData { get; private set; }

        /// <summary>
        /// call this after getting the last parameters from the wizard
        /// </summary>
        /// <param name="config"></param>
        /// <param name="importMetaData"></param>
        public void SetConfigAndImportMetaData(DocumentConverterConfigurationBase config, ImportMetaData importMetaData) {
            // Must be called before DoJob: importDocuments in the local subclass hands both values
            // to its document import job.
            FilterConfig = config;
            ImportMetaData = importMetaData;
        }

        /// <summary>
        /// set after import is done
        /// </summary>
        public ImportReport[] DocumentImportReports { get; protected set; }

        /// <summary>
        /// TM name used when TMs are created from the package; when null or empty, the parsed
        /// project name is used instead (see getTMInfoDefaultSettingsForCreation).
        /// </summary>
        public string PreferredTMName = null;

        /// <summary>
        /// entry of the actual import
        /// to be called after the wizard is done and we got the
        /// FilterConfig and ImportMetaData
        /// </summary>
        public override void DoJob() {
            // One progress unit for the documents plus one for each later step that will actually
            // run; e.g. ImportTB true and ImportTM true with TM content already imported through
            // the GUI gives 1 + 1 + 0 = 2.
            JobInfo.MaxGlobalProgress =
                1 + (ImportTB ? 1 : 0)
                + (ImportTM && !tmContentImported ? 1 : 0);
            JobInfo.HasNonGradualGlobalProgress = true;

            // 1. import the documents
            importDocuments();
            // Documents are always imported first; the TB and TM steps below only add to this
            // progress value.
            JobInfo.CurrentGlobalProgress = 1;

            if (ImportTB || (ImportTM && !tmContentImported)) {
                string tempPath;
                // The package is extracted once into a single temporary folder, and both steps
                // search it recursively, so TBX and TMX files in any subfolder of the zip are
                // found.
                using (TempPathHelper.GetTempFolderForScope(out tempPath)) {
                    ZipIOHelper.ExtractFile(PackagePath, tempPath);
                    if (ImportTB) {
                        var tbxFiles = new DirectoryInfo(tempPath).GetFiles("*.tbx", SearchOption.AllDirectories);
                        foreach (var tbxFile in tbxFiles) {
                            JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportingTBX"), tbxFile.Name));
                            // A failure on one TBX file is logged as a warning and the loop
                            // continues with the next; the progress unit is added after the loop
                            // whether files failed, succeeded or none were found.
                            try {
                                importTBX(tbxFile.FullName);
                            } catch (Exception ex) {
                                JobInfo.LogWarning($"{RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportingTBX.Failed")} {ex.Message}");
                            }
                        }
                        JobInfo.CurrentGlobalProgress++;
                    }
                    if (ImportTM && !tmContentImported) {
                        var tmxFiles = new DirectoryInfo(tempPath).GetFiles("*.tmx", SearchOption.AllDirectories);
                        foreach (var tmxFile in tmxFiles) {
                            JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportingTMX"), tmxFile.Name));
                            // Each TMX file goes into its own newly created TM through importTMX;
                            // a failure is logged as a warning and does not stop the remaining
                            // files.
                            try { 
                                importTMX(tmxFile.FullName);
                            } catch (Exception ex) {
                                JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportingTMX.Failed") + " " + ex.Message);
                            }
                        }
                        JobInfo.CurrentGlobalProgress++;
                    }
                }
            }
        }

        protected abstract void importDocuments();

        protected abstract void importTBX(string filePath);

        /// <summary>
        /// Runs this job (and therefore DoJob) under a progress form and waits until that form
        /// closes. Only then does it report any exception the job recorded and show
        /// DocumentImportReports as set by importDocuments.
        /// </summary>
        public void ImportContents(Form parentForm) {
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextProgressForm>(this, parentForm);

            if (JobInfo.HadException) {
                ExceptionHandler.Instance.ProcessException(jobInfo.Exception, true);
            }

            ImportReportHandler.ShowImportReport(DocumentImportReports, parentForm);
        }

        /// <summary>
        /// Wraps the WinForms owner as an IParentForm and delegates to the overload below.
        /// </summary>
        public bool CreateAndImportTMWithGui(Form ownerForm) {
            return CreateAndImportTMWithGui(ParentForm.CreateParentForm(ownerForm));
        }

        /// <summary>
        /// Only when the package holds TMX content does it show the TM creation dialog, prefilled
        /// with defaults and with fixed languages and location. It returns false if the user
        /// cancels the dialog or any TMX import. Otherwise it returns true and sets
        /// tmContentImported, also when the package has no TM, so a later DoJob never imports TMX
        /// files after this call has succeeded.
        /// </summary>
        public bool CreateAndImportTMWithGui(Bridarix.Utils.IParentForm ownerForm) {
            TMGlobalInfo tmGlobalInfo;
            TMMetaScheme tmScheme;
            bool isTMReadonly;
            if (PackageInfo.ContainsTM) {
                tmGlobalInfo = getTMInfoDefaultSettingsForCreation();
                tmScheme = null;
                isTMReadonly = false;
                TranslationMemory.TMCreateForm dlg = new TranslationMemory.TMCreateForm(
                    tmGlobalInfo,
                    Languages.LanguageData.SourceLanguages,
                    Languages.LanguageData.TargetLanguages,
                    TMCreateFormType.eNew, true) { 
                        ServerUrl = this.ServerUrlOrMyComputer, 
                        LanguagesFixed = true, 
                        isPathSet = false,
                        UserCanChangeLocationSelection = false 
                    };
                // On commit, the dialog's values replace the defaults and the TM is created with
                // the chosen scheme and without forcing a unique name. The read-only choice is
                // only stored here and applied after the import, because entries must be written
                // into the TM first.
                dlg.HandleCommitForNew = new TranslationMemory.TMCreateForm.CommitDelegateForNew((busyDlg) => {
                    tmGlobalInfo = new TMGlobalInfo(
                        ServerUrlOrMyComputer == "local client" ? TMType.eTypeLocalTM : TMType.eTypeServerTM,
                        busyDlg.TMName,
                        busyDlg.Directory,
                        ServerUrlOrMyComputer,
                        busyDlg.LanguagePair,
                        busyDlg.DefaultDomain,
                        busyDlg.DefaultSubject,
                        busyDlg.Description,
                        busyDlg.AuthorInfo,
                        busyDlg.ClientID,
                        busyDlg.ProjectID,
                        busyDlg.AllowMultipleTranslations,
                        busyDlg.UseContext,
                        busyDlg.IceSpiceContext,
                        busyDlg.AllowReverseLookup,
                        false,
                        busyDlg.StoreDocumentName,
                        busyDlg.StoreFullPath,
                        DateTime.UtcNow,
                        DateTime.UtcNow, 
                        busyDlg.TMEngineType,
                        DBSchemaState.Ready
                    );
                    tmScheme = busyDlg.MetaScheme;
                    isTMReadonly = busyDlg.ReadOnly;
                    createTM(tmGlobalInfo, busyDlg.MetaScheme, false);
                    return true;
                });
                if (dlg.ShowDialog(ownerForm) != DialogResult.OK) return false;
                // Each TMX entry is read as a stream straight from the zip instead of being
                // extracted. It goes through a parser that can show import settings and is then
                // imported under a progress form. The first cancelled import returns false at
                // once, skipping the remaining entries and the read-only step.
                using (var packageZip = new ZipFile(this.PackagePath)) {
                    foreach (var tmx in packageZip.Cast<ZipEntry>().Where(x => Path.GetExtension(x.Name).Equals(".tmx", StringComparison.InvariantCultureIgnoreCase))) {
                        var preimporter = new TranslationMemory.GUI.Import.TMTmxParserWithImportSettingsForm(tmGlobalInfo,
                            tmScheme, packageZip.GetInputStream(tmx), false, ownerForm);
                        var importer = createTMImporter(tmGlobalInfo, preimporter);
                        ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(importer, ownerForm, false, false);
                        if (importer.JobInfo.IsCancelled) return false;
                    }
                }
                if (isTMReadonly) {
                    setTMReadonly(tmGlobalInfo);
                }
            }

            tmContentImported = true;
            return true;
        }

        /// <summary>
        /// Creates a fresh TM from the default settings, forcing a unique name, and imports one TMX
        /// file into it as a job embedded in this one. Read-only is applied only afterwards,
        /// because a TM flagged read-only up front could not receive the entries.
        /// </summary>
        protected void importTMX(string filePath) {
            TMGlobalInfo tmGlobalInfo = getTMInfoDefaultSettingsForCreation();
            bool tmReadonly = tmGlobalInfo.ReadOnly;
            tmGlobalInfo.ReadOnly = false; // import first, set read only after
            // createTM may return changed settings, for example a name made unique, so its result
            // replaces the local value used for parsing, importing and the later steps.
            tmGlobalInfo = createTM(tmGlobalInfo, null, true);
            TMTmxParser parser = new TMTmxParser(tmGlobalInfo, new TMMetaScheme(), filePath, true);
            var importJob = createTMImporter(tmGlobalInfo, parser);
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importJob, false, false, false);

            if (tmReadonly) {
                setTMReadonly(tmGlobalInfo);
            }

            // if the TM is empty, remove it now (we don't want a useless TM with useless latency of updating it to 
            // the list of known TMs hanging around after import)
            if (((TMImporterBase<IGuiContextProgressForm>)(object)importJob).ImportResult.EntriesImported == 0) {
                unregisterTMWithNoEntries(tmGlobalInfo);
                JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportingTMX.NoEntries"), Path.GetFileName(filePath)));
            }
        }

        protected abstract JobBaseWithExecutionContext<IGuiContextProgressForm> createTMImporter(TMGlobalInfo tmGlobalInfo, TMTmxParser iTMImporter);

        protected abstract TMGlobalInfo createTM(TMGlobalInfo tmGlobalInfo, TMMetaScheme tmScheme, bool assureUniqueName);

        protected abstract void unregisterTMWithNoEntries(TMGlobalInfo tmGlobalInfo);

        protected abstract void setTMReadonly(TMGlobalInfo tmGlobalInfo);

        /// <summary>
        /// Builds TM settings from the package. The name is PreferredTMName or else the project
        /// name, the folder is that name under the application's TM path, and the language pair is
        /// the parsed source and target code. The engine type is chosen from the source language,
        /// and the name is also passed in the position the dialog fills with its project ID.
        /// </summary>
        protected TMGlobalInfo getTMInfoDefaultSettingsForCreation() {
            var tmName = string.IsNullOrEmpty(PreferredTMName) ? PackageInfo.ProjectName : PreferredTMName;
            return new TMGlobalInfo(
                this.ServerUrlOrMyComputer == "local client" ? TMType.eTypeLocalTM : TMType.eTypeServerTM,
                tmName,
                Path.Combine(GlobalSettings.AppPreferences.Instance.TMPath, tmName),
                ServerUrlOrMyComputer,
                new LanguagePair(PackageInfo.SourceLangCode, PackageInfo.TargetLangCode),
                string.Empty,
                string.Empty,
                RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.TMDescription"),
                string.Empty,
                string.Empty,
                tmName,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                DateTime.UtcNow,
                DateTime.UtcNow,
                TMOperationsHelper.GetTmEngineTypeForSourceLanguage(PackageInfo.SourceLangCode),
                DBSchemaState.Ready
                );
        }

        /// <summary>
        /// Names the TB after the TBX file's title element, or after the file name when there is
        /// none, and turns it into a valid file name. SingleOrDefault throws if the file holds more
        /// than one title element. Only a local TB gets a folder under the application's TB path;
        /// for other types the folder is null. The package's source and target languages are added
        /// as the TB languages.
        /// </summary>
        protected TBGlobalInfo getTBInfo(ResourceType resourceType, string filePath, string serverAddress) {
            var doc = XDocument.Load(filePath);
            var title = doc.Descendants("title").SingleOrDefault();
            var tbName = IOHelper.GetValidFileName(title == null ? Path.GetFileNameWithoutExtension(filePath) : title.Value);
            string folderInsideTBDir = (resourceType == ResourceType.Local)
                ? Path.Combine(GlobalSettings.AppPreferences.Instance.TBPath, tbName)
                : null;
            var tbGlobalInfo = new TBGlobalInfo(
                resourceType,
                tbName,
                folderInsideTBDir,
                serverAddress,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                false,
                true,
                false,
                true);
            tbGlobalInfo.Languages.Add(PackageInfo.SourceLangCode);
            tbGlobalInfo.Languages.Add(PackageInfo.TargetLangCode);
            return tbGlobalInfo;
        }
    }
}
