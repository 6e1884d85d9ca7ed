using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ImportExport;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;

namespace RentaZo.Project.ServerProject.Transit
{
    /// <summary>
    /// JobBaseWithExecutionContext that performs the document import.
    /// The DoJob method is run in a separate 
    /// thread while the user interface is blocked with a progress dialog.
    /// </summary>
    public class ServerTransitPackageDocumentImportJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private string importedDocumentTempPath;
        private List<string> documentList;
        private string pxfPath;
        public List<DocumentChange> DocumentChanges { get; private set; }
        public DocumentConverterConfigurationBase Config { get; private set; }
        public ImportMetaData ImportMetaData { get; private set; }
        protected bool xmlMarkupError = default;
        protected Exception xmlMarkupException = default;

        public ImportReport[] DocumentImportReports; // Report of single document

        private bool serverDocsProject;
        private string sourceLangCode;
        private string targetLangCode;
        private readonly string serverUrl;

        public void SetConfigAndImportMetaData(DocumentConverterConfigurationBase config, ImportMetaData importMetaData)
        {
            this.Config = config;
            ImportMetaData = importMetaData;
        }

        public ServerTransitPackageDocumentImportJob(string pxfPath, List<string> documentList, string sourceLangIsoCode, string targetLangIsoCode, string serverUrl)
            : base()
        {
            this.documentList = documentList;
            this.pxfPath = pxfPath;
            // A language code outside the supported source list becomes null, so ImportFiles and
            // DoJob refuse to run instead of importing with an unknown pair.
            this.sourceLangCode = sourceLangIsoCode != null && LanguageData.SourceLanguages.Contains(sourceLangIsoCode) ? sourceLangIsoCode : null;
            // The target code is filtered against the target language list in the same way; null
            // here also stops the import.
            this.targetLangCode = targetLangIsoCode != null && LanguageData.TargetLanguages.Contains(targetLangIsoCode) ? targetLangIsoCode : null;
            this.serverUrl = serverUrl;
        }

        /// <summary>
        /// Runs this job as a sub-job of ownerJob and waits until the documents of the package
        /// are imported into the transport file at tempFilePath.
        /// </summary>
        /// <param name="ownerJob">The job that owns this import.</param>
        /// <param name="ownerForm">The form used to show messages.</param>
        /// <param name="config">The import configuration.</param>
        /// <param name="importMetaData">The import metadata.</param>
        /// <param name="tempFilePath">The transport file to create.</param>
        /// <param name="serverDocsProject">Whether the documents are stored on the server.</param>
        public bool ImportFiles(IJob ownerJob, Form ownerForm,
            DocumentConverterConfigurationBase config, ImportMetaData importMetaData,
            string tempFilePath, bool serverDocsProject)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(sourceLangCode) || string.IsNullOrEmpty(targetLangCode))
            {
                throw new ApplicationException("Project language pair is not specified.");
            }
            if (ownerJob == null)
                throw new ArgumentNullException("ownerJob");
            this.importedDocumentTempPath = tempFilePath;

            this.serverDocsProject = serverDocsProject;

            // An empty document list skips the job entirely: the user gets a warning and the call
            // still returns true, so the caller goes on with an empty import.
            if (documentList.Count > 0)
            {
                // Store the parameters. Note: it's a bit fragile, but the DoImport method
                // of the base clas(es) need no parameters as of now.
                SetConfigAndImportMetaData(config, importMetaData);
                // Reset before every run; DoJob only ever sets it to true, so a value left from an
                // earlier run would otherwise report a false failure.
                xmlMarkupError = false;

                // Start job.
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(ownerJob, this, true, true, false);
                // Only a failure whose error text names TransitInvalidMarkupException sets this
                // flag; other failed documents are logged and reported but still return true.
                if (xmlMarkupError && xmlMarkupException != null)
                {
                    InvokeHelper.SyncInvoke(ownerForm, () =>
                    {
                        MessageBox.Show(ownerForm, xmlMarkupException.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    });
                    // The job is removed from the manager after the markup warning, so it no
                    // longer appears as a pending or finished job.
                    ClientJobManager.Instance.RemoveJob(this.JobInfo.JobId);
                }
                return !xmlMarkupError;
            }
            else
            {
                InvokeHelper.SyncInvoke(ownerForm, () =>
                {
                    MessageBox.Show(ownerForm, RentaZoResourceManager.Instance.GetString("Transit.PXFImport.NoDocInPXF"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                });
                return true;
            }
        }

        /// <summary>
        /// Imports the documents of the package and stores them in the transport file.
        /// </summary>
        public override void DoJob()
        {
            if (Config == null)
                throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(sourceLangCode) || string.IsNullOrEmpty(targetLangCode))
            {
                throw new ApplicationException("Project language pair is not specified.");
            }
            // Prepare segmentation for target languages.
            var targetToSegmenterDictionary = new Dictionary<string, ISegmentMatcher>();
            // Only the one target language is registered, with a handler that does not split
            // segments, so the package's own segmentation is kept.
            targetToSegmenterDictionary.Add(targetLangCode, new NonSegmentingSegmentationHandler());

            // Collect reports of import failure to log them at the end
            List<ImportReport> reportList = new List<ImportReport>();

            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.DocumentImport"));

            // Progress counts one step per document plus a final step after the loop, so it
            // ends at Count + 1, which is this maximum.
            JobInfo.MaxGlobalProgress = documentList.Count + 1;
            if (documentList.Count == 0)
                JobInfo.LogWarningLocalized(ExceptionMessageSources.CombinedMessage, "Transit.PXFImport.NoImportDocuments");

            // Create a store for the transport document.
            using (BinaryTransportExporter imp = new BinaryTransportExporter(importedDocumentTempPath))
            {
                DocumentChanges = new List<DocumentChange>();
                // Turns true after the package is copied once as transitproject.zip, so only the
                // first document with a skeleton carries it.
                bool isTxf = false;
                //If there's more than 1 document in the PXF, import them in name order
                documentList.Sort();
                foreach (string doc in documentList)
                {
                    if (JobInfo.IsCancelled) return;
                    // One task per document; the inner loop is written for several target
                    // languages but only ever runs once.
                    var imports = new ImportTask[1];

                    for (int i = 0; i < imports.Length; ++i)
                    {
                        var sourceLang = sourceLangCode;
                        var opts = new ImportOptions(pxfPath + "\\" + doc, targetLangCode);
                        opts.DocumentName = doc;
                        opts.ImportMetaData = ImportMetaData;
                        // Each task gets its own copy of the configuration, so changes made by one
                        // import cannot leak into the next document.
                        opts.ImportConfig = (DocumentConverterConfigurationBase)(Config as ICloneable).Clone();
                        imports[i] = new ImportTask(sourceLang, opts);
                        DocumentImportTelemetryAspectHelper.UpdateDocumentImportTelemetryAspect(imports[i], (aspect) =>
                        {
                            aspect.ServerUrl = serverUrl;
                            aspect.FileExtensionOverride = "transit";
                        });
                    }
                    foreach (var import in imports)
                    {
                        // Report status to user.
                        JobInfo.LogInfo(import.ImportOptions.DocumentName);

                        using (import)
                        {
                            // The worker receives the whole array, which holds just this one task,
                            // so each document is imported on its own.
                            ImportWorker imWorker = new ImportWorker(targetToSegmenterDictionary, imports);
                            imWorker.DoImport(JobInfo, true);

                            // Save document if it get imported.
                            if (import.Status == ImportTask.ImportStatus.Successful)
                            {
                                // Create document folder
                                string targetFolder;
                                targetFolder = Path.Combine(importedDocumentTempPath, "Documents");
                                targetFolder = DocumentInfo.GetRandomDocumentFolder(targetFolder);

                                // Export documents and store the paths.
                                var originalPath = import.ImportOptions.OriginalPath;
                                // PPF packages map to a tpf folder and all others to a txf folder.
                                // For example "C:\p\job.pxf\a.xml" gives pxfPath "C:\p\job.pxf",
                                // inner URI "a.xml" and the path "C:\p\job.txf\a.xml".
                                bool isPpf = (originalPath.IndexOf(".ppf", StringComparison.OrdinalIgnoreCase) != -1);
                                // The + 4 keeps the four-character extension; the + 5 on the next
                                // line also skips the separator that follows it.
                                string pxfPath = originalPath.Substring(0, originalPath.LastIndexOf(isPpf ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 4);
                                string innerPackageUri = originalPath.Substring(originalPath.LastIndexOf(isPpf ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 5);
                                // The txf branch passes ".txf" with a dot and the tpf branch
                                // passes "tpf" without one; ChangeExtension gives the same result
                                // for both forms.
                                string innerPackagePath = Path.Combine(Path.ChangeExtension(pxfPath, (isPpf ? "tpf" : ".txf")), innerPackageUri);

                                var docInfo = import.CreateDocumentInfo(serverDocsProject ? (byte)1 : (byte)2, targetLangCode, Path.GetFileName(targetFolder), innerPackagePath);

                                // Extract skeleton and preview files for the first target language only in Transit mode
                                if (targetLangCode == import.ImportOptions.TargetLangCodes[0])
                                {
                                    if (import.HasSkeleton)
                                    {
                                        //set the main skeleton (transitproject.zip)
                                        if (!isTxf)
                                        {
                                            // This copies the whole package file, taken from the
                                            // field rather than from the local pxfPath above. The
                                            // export side later searches document folders for this
                                            // file name.
                                            File.Copy(this.pxfPath, Path.Combine(import.StorageFolder, "transitproject.zip"));
                                            isTxf = true;
                                        }

                                        imp.AddSkeletons(docInfo, import.StorageFolder);
                                        // Skeleton and preview folders are deleted once their
                                        // contents are stored in the transport file.
                                        IOHelper.DeleteDirectoryRetry(import.StorageFolder, true);
                                    }

                                    if (Controls.Application.UserSettings.MQLayoutSettings.Instance.HtmlPreviewEnabled && import.HasPreview)
                                    {
                                        imp.AddPreview(docInfo, import.PreviewStorageFolder);
                                        IOHelper.DeleteDirectoryRetry(import.PreviewStorageFolder, true);
                                    }
                                }

                                IList<TranslationRowImpl> clonedRows = import.Content.ClonedRowsWithClonedDecoration;
                                imp.AddDocument(docInfo, clonedRows, import.TagDefinition, import.ExternalPreviewInfo, LQAModel.GetDefaultEmptyModel());

                                DocumentChanges.Add(new DocumentChange()
                                {
                                    DocumentGuid = docInfo.DocumentGuid,
                                    Task = DocumentChange.ChangeOperations.Add,
                                    ImportOptions = new DocumentChange.DocumentImportOptions() { RecordVersionHistory = true, BilingualFile = import.ImportOptions.BilingualFormat != 0 },
                                    ExportPath = docInfo.ExportPath
                                });
                            }
                            else if (import.Status == ImportTask.ImportStatus.Error)
                            {
                                // The error is matched by text on its string form, so a renamed
                                // exception type would no longer be detected here.
                                if (import.ImportError != null && import.ImportError.ToString().Contains("TransitInvalidMarkupException"))
                                {
                                    xmlMarkupError = true;
                                    xmlMarkupException = import.ImportError;
                                }
                                JobInfo.LogWarningLocalized(ExceptionMessageSources.CombinedMessage, "Common.Failed");
                                reportList.Add(import.Report);
                            }
                            ++JobInfo.CurrentGlobalProgress; // Import of one document has finished.
                        }
                    }
                }
                DocumentImportReports = reportList.ToArray(); // Report of single document

                ++JobInfo.CurrentGlobalProgress; // We are finished.
            }
        }
    }
}
