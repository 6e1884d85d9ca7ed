/*
 * Prepares a project document import as a job with a GUI progress context. It turns source files,
 * either preset or picked in an open-file dialog, or content source settings, into ImportTask
 * objects. Prepare then checks for locked files, preprocesses the tasks in parallel, and runs an
 * examiner that matches them against project documents. It may show a configuration dialog, runs a
 * second examiner, and prepares segmentation for the chosen target languages. The importTasks
 * field is replaced at each stage and released in doDispose, while derived classes supply document
 * matching, reimport options, segmentation and the preprocessor through abstract members.
 */
using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ExportPath;
using RentaZo.Project.ImportExport;
using RentaZo.TranslationEnvironment;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Interop;

namespace RentaZo.Project.TranslationDocImportExport
{
    /// <summary>
    /// Owns the shared preparation pipeline and the task array. Derived classes decide how files
    /// map to existing documents and how segmentation is set up.
    /// </summary>
    internal abstract class ProjectImportControllerBase
        : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// Names the documents that one source file should overwrite and the target languages to
        /// use. Stored in ReimportMatchHints under the file's local path.
        /// </summary>
        public class ReimportMatchHint
        {
            public readonly IEnumerable<Guid> DocumentGuids;
            public readonly string[] TargetLangs;
            public ReimportMatchHint(IEnumerable<Guid> documentGuids, string[] targetLangs)
            {
                // A null or empty language array throws. documentGuids is not checked and may be
                // null.
                if (targetLangs == null || targetLangs.Length == 0)
                    throw new ArgumentException("targetLangs");
                DocumentGuids = documentGuids;
                TargetLangs = targetLangs;
            }
        }

        protected Dictionary<string, ISegmentMatcher> segmentMatchers = new Dictionary<string, ISegmentMatcher>();

        public List<ImportResultMeta> ImportResultMetas { get; private set; }

        /// <summary>
        /// If in this array source files are specified, then the import process
        /// starts silently from this files.
        /// </summary>
        public string[] SourceFiles { get; set; }

        /// <summary>
        /// When true, Prepare shows the configuration dialog even if the examiner does not require
        /// one.
        /// </summary>
        public bool ShowImportConfigForm { get; set; }

        public RentaZo.Project.ExportPath.ExportPathRule ExportPathRule { get; set; }

        /// <summary>
        /// Task relative paths are computed against this. It is set to the first picked file's
        /// directory only when the open-file dialog supplies the files, so a caller that presets
        /// SourceFiles should set it too.
        /// </summary>
        public string BasePath { get; set; }

        /// <summary>
        /// Keyed by local source path. prepareContentSourceImport adds an entry only for settings
        /// that list documents to overwrite.
        /// </summary>
        public Dictionary<string, ReimportMatchHint> ReimportMatchHints { get; protected set; }

        public ImportReport[] Reports { get; protected set; }

        /// <summary>
        /// Passed to the examiner's AutoChooseRecommendedAction.
        /// </summary>
        public bool RestrictedToUpdate { get; set; }
        public bool ReimportExportPathReEvaluate { get; set; }

        /// <summary>
        /// Both public constructors chain here, so ImportResultMetas and ReimportMatchHints are
        /// never null.
        /// </summary>
        private ProjectImportControllerBase()
        {
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImportingDoc");
            ImportResultMetas = new List<ImportResultMeta>();
            ReimportMatchHints = new Dictionary<string, ReimportMatchHint>();
            ShowImportConfigForm = false;
            RestrictedToUpdate = false;
        }

        /// <summary>
        /// This path sets no ExportPathRule, current target language or preprocessor.
        /// importPreprocessor therefore stays null and Prepare skips preprocessing through the
        /// null-conditional call.
        /// </summary>
        public ProjectImportControllerBase(
            string projectSourceLang,
            IEnumerable<string> projectTargetLangs,
            string selectedServerForFilterConfigs)
            : this()
        {
            this.sourceLangCode = projectSourceLang;
            this.targetLangCodes = projectTargetLangs;
            this.selectedServerForFilterConfigs = selectedServerForFilterConfigs;
        }

        public ProjectImportControllerBase(ProjectDocumentBase projectDocument, string selectedServerForFilterConfigs)
            : this(projectDocument.SourceLangCode, projectDocument.TargetLangCodes, selectedServerForFilterConfigs)
        {
            this.ExportPathRule = projectDocument.ProjectFileExportPathRule;
            this.currentTargetLangIfAny = projectDocument.CurrentTargetLangCode;
            // CreateImportProcessorForDocument is abstract and runs from the base constructor,
            // before any derived constructor body. An override must not rely on fields that the
            // derived constructor sets.
            this.importPreprocessor = CreateImportProcessorForDocument(projectDocument);
        }



        public virtual bool Prepare(Form ownerForm)
        {
            // Wraps the WinForms form as an IParentForm and runs the file-based pipeline.
            return Prepare(ParentForm.CreateParentForm(ownerForm));
        }

        public bool Prepare(IParentForm ownerForm)
        {
            // Null means the dialog was cancelled, every name was invalid or the job was
            // cancelled. In each case Prepare returns false.
            var sourceFilesAndImportTasks = getSourceFilesPrepareImportTasks(ownerForm);
            if (sourceFilesAndImportTasks == null)
                return false;

            return Prepare(sourceFilesAndImportTasks, ownerForm);
        }


        /// <summary>
        /// Runs the full preparation on the given tasks. False means the user backed out or a stage
        /// failed, and true leaves the final tasks in importTasks.
        /// </summary>
        public bool Prepare(IEnumerable<ImportTask> _importTasks, IParentForm ownerForm)
        {
            if (_importTasks == null || !_importTasks.Any())
                throw new ArgumentException("importTasks");

            this.importTasks = _importTasks.ToArray();
            // A locked source file opens a form that monitors it. Any result but OK aborts the
            // preparation.
            ImportTask[] lockedFiles = ImportCheckSourceFileAvailable.GetLockedFiles(this.importTasks);
            if (lockedFiles.Any())
            {
                FileBeingUsedForm form = new FileBeingUsedForm
                {
                    FilesToMonitor = lockedFiles.Select((ImportTask f) => new FileBeingUsedForm.FileItem(f.ImportOptions.OriginalPath, f.ImportOptions.RelativePath)).ToList()
                };
                if (form.ShowDialog(ownerForm) != DialogResult.OK)
                {
                    return false;
                }
            }

            // Preprocessing runs concurrently across tasks, so the preprocessor is called from
            // several threads at once.
            Parallel.ForEach(
                  this.importTasks,
                  importTask => importPreprocessor?.ExecutePreProcessIfNeeded(importTask, JobInfo, true)
            );

            // The examiner gets the tasks, the project's documents, the target languages, the
            // current target language, the callback for matching embedded objects and the template
            // filter helper.
            var ie = new LocalProjectImportExaminer(
                    _importTasks.ToArray(),
                    listDocumentsInProject(),
                    this.targetLangCodes,
                    this.currentTargetLangIfAny,
                    getDocumentMatchForEmbeddedReimport,
                    TemplateFilterConfigHelper
                );

            // Inside an existing job scope the examiner runs as an embedded job and its result is
            // not checked. Otherwise it runs behind a delayed progress form, and a false result
            // aborts.
            if (JobScope.Current != null)
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(JobScope.Current.Job, ie, false, JobScope.Current.EmbeddedJobUpdateGlobalProgress, true);
            else
                if (!ClientJobExecuter.ExecuteWithDelayedProgressForm(ie, ownerForm))
            {
                this.importTasks.Dispose();
                return false;
            }

            // Reimport options are refreshed after examination, so that
            // AutoChooseRecommendedAction sees them.
            updateReimportOptions(this.importTasks);

            ie.AutoChooseRecommendedAction(RestrictedToUpdate);

            // A successful dialog already stores its tasks in importTasks through
            // updateImportTasksBasedOnDialogResult. Only the no-dialog branch has to copy the
            // examiner's tasks.
            if (ShowImportConfigForm || ie.RequiresConfiguration)
            {
                bool successful = false;
                // The dialog is shown through ownerForm.SyncInvoke, and its result comes back
                // through the captured local.
                ownerForm.SyncInvoke(() => successful = ShowDocumentFilterConfigurationForm(ownerForm, ie.ImportTasks, true));
                if (!successful)
                {
                    ie.ImportTasks.Dispose();
                    return false;
                }
            }
            else
            {
                this.importTasks = ie.ImportTasks;
            }

            // The second examiner runs on the configured tasks and is disposed when this block
            // ends.
            using (var afterExam = new ProjectImportExaminerAfterConfiguration(this.importTasks))
            {
                if (JobScope.Current != null)
                    ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(JobScope.Current.Job, afterExam, false, JobScope.Current.EmbeddedJobUpdateGlobalProgress, true);
                else
                   if (!ClientJobExecuter.ExecuteWithDelayedProgressForm(afterExam, ownerForm))
                {
                    afterExam.ImportTasks.Dispose();
                    return false;
                }

                // Embedded-object tasks are fixed on the examiner's list before that list becomes
                // importTasks.
                ProjectImportExaminerStaticMethods.FixEmbeddedDocumentImportTasks(afterExam.ImportTasks.ToList(), null);

                this.importTasks = afterExam.ImportTasks;
            }

            // Union of all tasks' target languages: task A with de and fr plus task B with fr and
            // it gives de, fr and it.
            var langs = this.importTasks
                .SelectMany(i => i.ImportOptions.TargetLangCodes)
                .Distinct();

            // A false result from the subclass's segmentation setup disposes the tasks and aborts.
            if (!prepareSegmentation(langs))
            {
                this.importTasks.Dispose();
                return false;
            }

            return true;
        }

        public bool ShowDocumentFilterConfigurationForm(Form ownerForm, IEnumerable<ImportTask> examinedImportTasks, bool isDocumentRemovalEnabled = true)
        {
            return ShowDocumentFilterConfigurationForm(ParentForm.CreateParentForm(ownerForm), examinedImportTasks, isDocumentRemovalEnabled);
        }

        /// <summary>
        /// Returns true only when the user confirms and at least one task remains. In that case the
        /// tasks and flags are stored through updateImportTasksBasedOnDialogResult.
        /// </summary>
        public bool ShowDocumentFilterConfigurationForm(IParentForm ownerForm, IEnumerable<ImportTask> examinedImportTasks, bool isDocumentRemovalEnabled = true)
        {
            // When a reimport configuration provider is set, it is prepared behind a progress form
            // before either dialog opens.
            if (reimportFilterConfigHelper != null)
                new DelayedProgressForm(ownerForm, RentaZoResourceManager.Instance.GetString("TranslationDocImport.DownloadingReimportConfig"))
                    .Do(() => reimportFilterConfigHelper.Prepare());

            // 0 selects the WPF view-model dialog and 1 selects the WinForms DocImportOptionsForm.
            // Only a configurationDialogType.txt in the current directory whose whole text is
            // exactly "1" selects 1, so content such as "1" followed by a newline keeps 0.
            int configType = 0;
            string localAppPath = Path.Combine(Environment.CurrentDirectory, "configurationDialogType.txt");
            if (File.Exists(localAppPath))
            {
                string antivirus = File.ReadAllText(localAppPath);
                if (antivirus == "1")
                {
                    configType = 1;
                }
            }
            if (configType == 0)
            {
                ConfigurationDialogViewModel vm2 = new ConfigurationDialogViewModel(examinedImportTasks, selectedServerForFilterConfigs, recordVersionHistory, createPreview, importEmbeddedObjects, importEmbeddedImages, isDocumentRemovalEnabled);
                ConfigurationDialogView tmpdlg2 = new ConfigurationDialogView();
                tmpdlg2.SetViewModel(vm2);
                if (ownerForm != null)
                {
                    // The WPF window gets the WinForms owner's handle so it stays tied to that
                    // window. The cast assumes ownerForm implements IWin32Window.
                    WindowInteropHelper helper = new WindowInteropHelper(tmpdlg2);
                    helper.Owner = ((System.Windows.Forms.IWin32Window)ownerForm).Handle;
                }
                bool? result2 = tmpdlg2.ShowDialog();
                // A null or false dialog result counts as cancel.
                if (result2.HasValue && result2.Value)
                {
                    // An empty final task list is treated like a cancel.
                    if (vm2.GetFinalizedImportTasks().Count() == 0)
                        return false;

                    updateImportTasksBasedOnDialogResult(vm2.GetFinalizedImportTasks(), vm2.CreatePreview(), vm2.ImportEmbeddedObjects(), vm2.ImportEmbeddedImages(), vm2.RecordVersionHistory());
                }
                else
                {
                    return false;
                }
            }
            else {
                // The WinForms form starts from the controller's current flags and is disposed
                // after use.
                using (DocImportOptionsForm form = new DocImportOptionsForm(this.selectedServerForFilterConfigs))
                {
                    form.RecordVersionHistory = this.recordVersionHistory;
                    form.CreatePreview = this.createPreview;
                    form.ImportEmbeddedObjects = this.importEmbeddedObjects;
                    form.ImportEmbeddedImages = this.importEmbeddedImages;
                    form.ImportTasks = examinedImportTasks;
                    form.IsDocumentRemovalEnabled = isDocumentRemovalEnabled;
                    bool dialogOk = form.ShowDialog(ownerForm) == DialogResult.OK;
                    if (!dialogOk)
                        return false;
                    if (form.ImportTasks.Count() == 0)
                        return false;
                    updateImportTasksBasedOnDialogResult(form.ImportTasks, form.CreatePreview, form.ImportEmbeddedObjects, form.ImportEmbeddedImages, form.RecordVersionHistory);
                }
            }

            return true;
        }

        /// <summary>
        /// Stores the dialog's tasks and flags as controller state, then pushes the flags down to
        /// each task.
        /// </summary>
        private void updateImportTasksBasedOnDialogResult(IEnumerable<ImportTask> importTasksAfterDialog, bool createPreviewAfterDialog, bool importEmbeddedObjectsAfterDialog, bool importEmbeddedImagesAfterDialog, bool recordVersionHistoryAfterDialog)
        {
            importTasks = importTasksAfterDialog.ToArray();
            createPreview = createPreviewAfterDialog;
            importEmbeddedObjects = importEmbeddedObjectsAfterDialog;
            importEmbeddedImages = importEmbeddedImagesAfterDialog;
            recordVersionHistory = recordVersionHistoryAfterDialog;

            foreach (ImportTask task in importTasks)
            {
                // STANDALONE_TRANSLATABLE switches off preview, embedded objects and embedded
                // images regardless of the dialog. For example, createPreview true gives
                // CreatePreview false for such a task.
                bool translableOnly = task.GetTranslationDocAspect().ImportAction == TranslationDocImportOptions.ImportActions.STANDALONE_TRANSLATABLE;
                task.ImportOptions.CreatePreview = createPreview && !translableOnly;
                task.ImportOptions.ImportEmbeddedObjects = importEmbeddedObjects && !translableOnly;
                task.ImportOptions.ImportEmbeddedImages = importEmbeddedImages && !translableOnly;

                // For any action other than ImportAsNew that has reimport info, the info is
                // cleared and each embedded object takes the parent's action. An embedded object's
                // own info is also cleared under the same conditions. Embedded objects are left
                // untouched when the parent does not qualify.
                if (task.GetTranslationDocAspect().ImportAction != TranslationDocImportOptions.ImportActions.ImportAsNew && task.ImportOptions.ReimportOptions != null && task.ImportOptions.ReimportOptions.DocumentReimportInfo != null)
                {
                    task.ImportOptions.ReimportOptions.DocumentReimportInfo.Clear();
                    foreach (ImportTask embeddedObject in task.EmbeddedObjects)
                    {
                        embeddedObject.GetTranslationDocAspect().ImportAction = task.GetTranslationDocAspect().ImportAction;
                        if (embeddedObject.GetTranslationDocAspect().ImportAction != TranslationDocImportOptions.ImportActions.ImportAsNew && embeddedObject.ImportOptions.ReimportOptions != null && embeddedObject.ImportOptions.ReimportOptions.DocumentReimportInfo != null)
                        {
                            embeddedObject.ImportOptions.ReimportOptions.DocumentReimportInfo.Clear();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Makes one import task a fetched file: the local copy is converted, the document keeps the
        /// versioned content path as its source path, with the content source's filter configuration
        /// if it gives one; a setting with documents to overwrite reimports those documents;
        /// <paramref name="localProject"/> marks the tasks as a local project's import. Returns false
        /// when there is nothing to import or the preparation fails.
        /// </summary>
        protected bool prepareContentSourceImport(IEnumerable<CpImportSetting> importSettings, bool localProject)
        {
            // Settings are materialized once, and an empty list returns false before any task is
            // built.
            List<CpImportSetting> settings = importSettings.ToList();
            if (settings.Count == 0)
                return false;
            // The project's target languages serve as both lists of possible languages.
            List<string> possibleTargetLangs = new List<string>(targetLangCodes);
            List<ImportTask> tasks = new List<ImportTask>();
            foreach (CpImportSetting setting in settings)
            {
                // A later setting with the same LocalPath replaces the earlier hint.
                if (setting.DocumentsToOverwrite != null && setting.DocumentsToOverwrite.Length > 0)
                    ReimportMatchHints[setting.LocalPath] = new ReimportMatchHint(setting.DocumentsToOverwrite, setting.TargetLanguages.ToArray());
                ImportOptions importOptions = new ImportOptions(setting.LocalPath, setting.CPFileName, setting.TargetLanguages, possibleTargetLangs, possibleTargetLangs)
                {
                    CreatePreview = createPreview,
                    ImportEmbeddedObjects = setting.ImportEmbeddedObjects,
                    ImportEmbeddedImages = setting.ImportEmbeddedImages,
                    DocumentName = setting.CPFileName,
                    // Filled with the matched documents by updateReimportOptions.
                    ReimportOptions = ReimportMatchHints.ContainsKey(setting.LocalPath) ? new ReimportOptions(new List<DocumentReimportInfo>()) : null
                };
                // A filter configuration from the setting is used with its resource metadata when
                // present, or else with empty custom metadata. It is marked as user-provided.
                if (setting.FilterConfigXml != null)
                {
                    importOptions.SetImportConfigAndMetaData(DocumentConverterFactory.GetConverterConfigFromXmlText(setting.FilterConfigXml),
                        setting.ResourceInformationXml != null ? DocumentConverterFactory.GetMetadataFromXmlText(setting.ResourceInformationXml) : new ImportMetaData(MetaDataType.Custom, null));
                    importOptions.FilterConfigProvidedByUser = true;
                }
                tasks.Add(new ImportTask(sourceLangCode, importOptions,
                    new TranslationDocImportOptions(getDocumentMatchesForReimport(setting.LocalPath), setting.TargetLanguages),
                    new RentaZo.Project.ImportExport.SourceFilePathOverrideAspect(setting.CPPath, true),
                    new DocumentImportTelemetryAspect { ProjectGuid = ProjectGuid, ImportSource = "client" })
                {
                    IsLocalProjectTranslationDocImport = localProject
                });
            }
            // Hands the tasks to the same Prepare pipeline, owned by the application's main form.
            return Prepare(tasks, ThreadParentFormHelper.ApplicationMainForm);
        }


        #region Interface implemented by subclasses

        protected abstract ImportPreprocessor CreateImportProcessorForDocument(ProjectDocumentBase projectDocumentBase);

        protected abstract ReimportOptions getReimportOptions(string sourceFile);

        /// <summary>
        /// Called by Prepare after the first examination, with the current task array.
        /// </summary>
        protected abstract void updateReimportOptions(ImportTask[] importTasks);

        protected abstract IEnumerable<DocumentMatchForReimport> getDocumentMatchesForReimport(string sourceFile);

        /// <summary>
        /// Passed to the examiner as the callback that matches embedded objects of a parent task to
        /// existing documents.
        /// </summary>
        protected abstract IEnumerable<DocumentMatchForReimport> getDocumentMatchForEmbeddedReimport(ImportTask parentImportTask, ImportTask embeddedImportTask);

        protected abstract IEnumerable<DocumentMatchForUpdate> listDocumentsInProject();

        /// <summary>
        /// Returning false makes Prepare dispose the tasks and fail.
        /// </summary>
        protected abstract bool prepareSegmentation(IEnumerable<string> segmentationLangCodes);

        protected abstract LocalProjectTemplateFilterConfigHelper TemplateFilterConfigHelper { get; }
        protected abstract Guid ProjectGuid { get; }

        #endregion

        #region Utils
        /// <summary>
        /// Maps each file to the single-file overload. ownerForm is not used by this default.
        /// Duplicate paths in sourceFiles make ToDictionary throw.
        /// </summary>
        protected virtual Dictionary<string, ReimportOptions> getReimportOptions(string[] sourceFiles,
            IParentForm ownerForm)
        {
            return sourceFiles.ToDictionary(f => f, f => getReimportOptions(f));
        }

        /// <summary>
        /// Returns null whenever nothing is left to import or the job is cancelled.
        /// </summary>
        protected IEnumerable<ImportTask> getSourceFilesPrepareImportTasks(IParentForm ownerForm)
        {
            if (SourceFiles == null || SourceFiles.Length == 0)
            {
                SourceFiles = GetImportableFileNames.ShowOpenFileDialogAndGetFileNames(ownerForm, true);
                if (SourceFiles == null || SourceFiles.Length == 0)
                    return null;

                BasePath = Path.GetDirectoryName(SourceFiles[0]);
            }

            // A name with nothing before its extension, such as "C:\docs\.txt", is reported once
            // and dropped.
            if (SourceFiles.Any(sf => Path.GetFileNameWithoutExtension(sf) == ""))
            {
                string tooltip = RentaZoResourceManager.Instance.GetString("TranslationDocImport.InvalidDocumentName.Caption");
                string message = RentaZoResourceManager.Instance.GetString("TranslationDocImport.InvalidDocumentName.Text");
                MessageBox.Show(ownerForm, message, tooltip, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                SourceFiles = SourceFiles.Where(sf => Path.GetFileNameWithoutExtension(sf) != "").ToArray();
            }

            if (SourceFiles == null || SourceFiles.Length == 0)
                return null;

            var possibleTargetLangs = new List<string>(targetLangCodes);
            var targetLangsSuggested = new List<string>();

            // With a current target language, only that language is suggested. Otherwise every
            // project target language is.
            if (currentTargetLangIfAny == null)
                targetLangsSuggested.AddRange(targetLangCodes);
            else
                targetLangsSuggested.Add(currentTargetLangIfAny);

            // The lookup below requires an entry for every file, so overrides must return a key
            // for each path.
            var reimportOptions = getReimportOptions(SourceFiles, ownerForm);

            if (jobInfo.IsCancelled) return null;
            // Relative paths are taken against BasePath with a trailing backslash added.
            return SourceFiles.Select(sourceFile => new ImportTask(
                sourceLangCode,
                new ImportOptions(
                    sourceFile,
                    IOHelper.GetRelativePath(sourceFile, BasePath + "\\"),
                    targetLangsSuggested,
                    possibleTargetLangs,
                    possibleTargetLangs)
                {
                    CreatePreview = createPreview,
                    ImportEmbeddedObjects = importEmbeddedObjects,
                    ImportEmbeddedImages = importEmbeddedImages,

                    ReimportOptions = reimportOptions[sourceFile]
                },
                new TranslationDocImportOptions(getDocumentMatchesForReimport(sourceFile), targetLangsSuggested),
                new RentaZo.DocConverterFramework.DocumentImportTelemetryAspect { ProjectGuid = ProjectGuid, ImportSource = "client" }
            )
            {
                // isLocalProjectImport is not set in this class, so it stays false unless a
                // derived class assigns it.
                IsLocalProjectTranslationDocImport = this.isLocalProjectImport
            })
            .ToArray();
        }

        /// <summary>
        /// Releases the preprocessor and whichever task array is current at the time.
        /// </summary>
        protected override void doDispose()
        {
            base.doDispose();
            if (importPreprocessor != null)
                importPreprocessor.Dispose();
            if (importTasks != null)
                foreach (ImportTask task in importTasks)
                    task.Dispose();
        }
        #endregion

        #region Protected fields
        protected string sourceLangCode;
        protected IEnumerable<string> targetLangCodes;
        protected string currentTargetLangIfAny;

        /// <summary>
        /// Replaced at each Prepare stage and by the dialog, and the last array set here is the one
        /// doDispose releases.
        /// </summary>
        protected ImportTask[] importTasks;

        /// <summary>
        /// These start false and change only through the configuration dialog.
        /// </summary>
        protected bool createPreview;
        protected bool importEmbeddedObjects;
        protected bool importEmbeddedImages;
        protected bool recordVersionHistory;

        protected string selectedServerForFilterConfigs;

        protected bool isLocalProjectImport;

        /// <summary>
        /// When set, it is prepared behind a progress form before the configuration dialog opens.
        /// </summary>
        protected IReimportConfigProvider reimportFilterConfigHelper;
        protected ImportPreprocessor importPreprocessor;

        #endregion
    }
}
