/*
 * Packages the selected translation documents of a project into a temporary zip and delivers it to
 * the project linked on Language Terminal. DeliverToLT checks for stored credentials and asks the
 * user what to include. It copies those choices into fields and then runs DoJob under a progress
 * form. DoJob logs in and fetches the linked project. It exports translations into a scoped temp
 * folder and optionally adds bilingual XLIFF files and source files. It then zips the chosen sets,
 * uploads the zip and registers it on the project. The temporary zip path is fixed in the
 * constructor, shared by createZipFile, the upload and cleanup, and deleted when DoJob ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using MLTService = RentaZo.Common.LTService;
using RentaZo.Controls.Application;

namespace RentaZo.Project.LogicAndData
{
    internal class DeliverToLTJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {

        /// <summary>
        /// The project being delivered: it supplies the connected Language Terminal project, the
        /// language and directory data for exports, and the name under which the upload is
        /// registered.
        /// </summary>
        private ProjectDocument projectDocument;

        /// <summary>
        /// Documents chosen by the caller; every export, bilingual file and source file in the
        /// package comes from this array.
        /// </summary>
        private ProjectTranslationDocumentInfo[] selectedDocuments;

        /// <summary>
        /// The three inclusion flags are set only by DeliverToLT from the dialog, so DoJob and
        /// createZipFile see all of them false unless DeliverToLT ran first.
        /// </summary>
        private bool isBilingualSelected;
        private bool isExportedTranslationSelected;
        private bool isSourceDocumentSelected;

        /// <summary>
        /// Path of the package zip, written by createZipFile, read by the upload and removed by
        /// cleanup.
        /// </summary>
        private string temporaryZipFile;

        public DeliverToLTJob(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] selectedDocuments)
        {
            this.projectDocument = projectDocument;
            this.selectedDocuments = selectedDocuments;
            // A new GUID per job gives each instance its own zip path; GetTempPath already ends
            // with a directory separator, so plain concatenation yields a valid path.
            this.temporaryZipFile = Path.GetTempPath() + Guid.NewGuid() + ".zip";
        }

        #region public methods

        public void DeliverToLT(Form ownerForm)
        {
            // Without stored credentials the user is warned and nothing else happens: no dialog,
            // no job.
            if (LTCredentialProvider.GetEVCredential() == null)
            {
                MessageBox.Show(
                    RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm?.AsForm(), 
                    RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.NoLTAccount"), 
                    AppDefines.AppName, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Warning);
                return;
            }

            // The dialog receives the current connection info; the flags are copied out before it
            // is disposed, because DoJob runs after the using block ends.
            using (var deliverToLTDialog = new DeliverToLTDialog(this.projectDocument.ProjectInfo.LTConnectedProjectInfo))
            {
                DialogResult dialogResult = deliverToLTDialog.ShowDialog();
                if (dialogResult != DialogResult.OK)
                    return;

                this.isBilingualSelected = deliverToLTDialog.BilingualSelected;
                this.isExportedTranslationSelected = deliverToLTDialog.ExportedTranslationSelected;
                this.isSourceDocumentSelected = deliverToLTDialog.SourceDocumentSelected;
            }

            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);

            if (this.JobInfo.HadException)
            {
                ExceptionHandler.Instance.ProcessException(this.jobInfo.Exception, true);
            }

        }

        public override void DoJob()
        {
            // Five progress steps, matching the five increments below: login, project info,
            // package built, upload started, delivered.
            this.JobInfo.MaxGlobalProgress = 5;

            // Any failure is only logged to the job, so the caller's HadException check does not
            // see it. The temporary zip is removed whether the job succeeds or fails.
            try
            {
                using (RentazoWSClientEx proxyForEVService = LTServiceProvider.GetEVService())
                {
                    
                    //Login to LT
                    
                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.ConnectingLT"));

                    // Logs in if needed before any service call that needs a session.
                    LTLoginManager.Instance.EnsureLoggedIn();

                    this.JobInfo.CurrentGlobalProgress += 1;

                    //Get the Languageterminal Project Info

                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.GettingProjectInformation"));

                    // Throws when the project has no valid link on the server, which ends the job
                    // before any export work.
                    MLTService.projectInfo projectInfoOnLanguageTerminal = this.getLTProjectInfo(proxyForEVService);

                    this.JobInfo.CurrentGlobalProgress += 1;

                    // Create a Zipfile

                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.CreatingDelivery"));

                    string tempFolderPath;
                    // The temp folder lives only for this scope; the zip is written inside it, so
                    // every file must be zipped before the scope closes.
                    using (IDisposable tempFolder = TempPathHelper.GetTempFolderForScope(out tempFolderPath))
                    {
                        List<string> exportedTranslationFiles = new List<string>();

                        //Export
                        this.exportTranslations(tempFolderPath);

                        //List Translations from Export Directory
                        this.getExportedTranslationsFromDirectory(tempFolderPath, exportedTranslationFiles);

                        // With only exported translations selected, the zip holds just those
                        // files, at its root.
                        if (!this.isBilingualSelected && !this.isSourceDocumentSelected)
                        {
                            this.createZipFile(exportedTranslationFiles);
                        }
                        else
                        {
                            List<string> bilingualFiles = new List<string>();

                            List<string> sourceDocumentFiles = new List<string>();

                            foreach (ProjectTranslationDocumentInfo selectedDocument in this.selectedDocuments)
                            {

                                // An IOException for one document is logged as a warning and the
                                // loop moves on, so the package still holds the other documents; a
                                // bilingual whose export failed is not added to the list.
                                try {
                                
                                    //Create Bilingual files
                                    if (this.isBilingualSelected)
                                    {
                                        // For example, a document named "A" with target "fr"
                                        // produces "A-fr.mqxlz" in the temp folder.
                                        string bilingualFileName = Path.Combine(tempFolderPath,selectedDocument.Name + "-" + selectedDocument.TargetLangCode + ".mqxlz");

                                        using (var doc = new TranslationDocumentScope(selectedDocument, this.projectDocument))
                                        {
                                            var exprtPlcy = new XliffExportPolicy(
                                                doc.Document.AsReadonlyDocument(true),
                                                this.projectDocument.SourceLangCode,
                                                doc.Document.DocumentInfo.GetPreviewDirectoryPath(this.projectDocument.ProjectDirectory),
                                                doc.Document.DocumentInfo.GetDocumentStorageDirectoryPath(this.projectDocument.ProjectDirectory),
                                                null, this.JobInfo, this.projectDocument.ProjectGuid, null);

                                            // Exports a compressed bilingual file that carries
                                            // skeleton, preview and both major and minor version
                                            // history.
                                            using (var exporter = new BilingualXliffExporter(bilingualFileName, exprtPlcy, new BilingualXliffExportOptions()
                                            {
                                                Compressed = true,
                                                IncludeSkeleton = true,
                                                IncludePreview = true,
                                                ExportMajorVersionHistory = true,
                                                ExportMinorVersionHistory = true
                                            }, this.JobInfo))
                                            {
                                                exporter.Export();
                                            }
                                        }
                                        bilingualFiles.Add(bilingualFileName);
                                    }

                                    //Find Sourcedocument
                                    if (this.isSourceDocumentSelected)
                                    {
                                        // Documents without a skeleton or whose source file is
                                        // missing are skipped. A source file shared by several
                                        // selected documents, for instance one per target
                                        // language, is added only once.
                                        if (!selectedDocument.HasSkeleton || !File.Exists(selectedDocument.DocumentInfo.SourceFilePath) || sourceDocumentFiles.Contains(selectedDocument.DocumentInfo.SourceFilePath))
                                            continue;
                                        sourceDocumentFiles.Add(selectedDocument.DocumentInfo.SourceFilePath);
                                    }

                                } catch (System.IO.IOException)
                                {
                                    this.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.Failed"));
                                }
                            }

                            //Create Zipfile with all Documents
                            this.createZipFile(exportedTranslationFiles, bilingualFiles, sourceDocumentFiles);
                        }

                    }
                    this.JobInfo.CurrentGlobalProgress += 1;

                    //Upload and deliver
                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.UploadingPackage"));

                    this.JobInfo.CurrentGlobalProgress += 1;

                    IContentService contentService = LTContentServiceProvider.GetContentService();

                    // The upload returns a content URI. The zip can be deleted afterwards because
                    // the server refers to the uploaded content by that URI.
                    string contentUri = contentService.UploadFromFile(temporaryZipFile, this.JobInfo, false);

                    MLTService.projectDocument documentOnLanguageTerminal = new MLTService.projectDocument();

                    // The upload is registered under the project's name, not the zip's temporary
                    // GUID name.
                    documentOnLanguageTerminal.fileName = projectDocument.Name;
                    documentOnLanguageTerminal.uri = contentUri;

                    // Registers the uploaded content as a normal document of the linked project
                    // and gets back a URL, which is then opened with the shell's default handler.
                    string url = proxyForEVService.projectDocumentUploaded(documentOnLanguageTerminal, projectInfoOnLanguageTerminal.guid, MLTService.projectDocumentType.normal);
                    
                    Process.Start(url);
                    this.JobInfo.CurrentGlobalProgress += 1;
                }
                

            }
            catch (Exception e)
            {
                this.JobInfo.LogError(e.Message);
            }
            finally
            {
                cleanup();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Runs from DoJob's finally block, so the zip is removed even when building or uploading
        /// failed; the existence check covers failures that happen before the zip was created.
        /// </summary>
        private void cleanup()
        {
            if (File.Exists(temporaryZipFile))
                File.Delete(temporaryZipFile);
        }

        /// <summary>
        /// Reads the whole source file into memory so that the size and CRC can be set on the entry
        /// before PutNextEntry writes it. The shared Crc32 is reset each time, so one entry's
        /// checksum does not carry into the next. FileShare.ReadWrite allows reading a file that
        /// another process still holds open for writing.
        /// </summary>
        private void createZipEntryFromFile(ZipOutputStream zipStream, Crc32 crc, string sourceFile, string targetFile)
        {

            zipStream.SetLevel(3);
            ZipEntry tempEntry = new ZipEntry(targetFile);

            tempEntry.DateTime = DateTime.Now;

            byte[] filebuffer;
            using (FileStream fileStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                filebuffer = new byte[fileStream.Length];

                fileStream.Read(filebuffer, 0, filebuffer.Length);
                tempEntry.Size = fileStream.Length;
                fileStream.Close();
            }
            crc.Reset();
            crc.Update(filebuffer);
            tempEntry.Crc = crc.Value;
            zipStream.PutNextEntry(tempEntry);

            zipStream.Write(filebuffer, 0, filebuffer.Length);
        }
        
        /// <summary>
        /// Entries are written in three groups: Bilingual/, then exported translations, then
        /// Source/. A group is skipped when its flag is off or its list is null. Exported
        /// translations go into "Delivery/" when another type is included, and otherwise to the zip
        /// root, since Path.Combine with an empty folder returns just the file name.
        /// </summary>
        private void createZipFile(List<string> exportedTranslations, List<string> bilinguals = null, List<string> sourceDocuments = null)
        {
            
            if (exportedTranslations == null)
                throw new ArgumentNullException("exportedTranslations");

            string translationsDirectory = string.Empty;

            if (this.isBilingualSelected || this.isSourceDocumentSelected)
                translationsDirectory = "Delivery";

            Crc32 crc = new Crc32();

            // File.Create replaces any earlier zip at this path. Disposing the zip stream writes
            // the central directory and closes the file before the upload reads it.
            using (FileStream sw = File.Create(this.temporaryZipFile))
            {
                using (ZipOutputStream zipStream = new ZipOutputStream(sw))
                {
                    
                    //Bilinguals
                    if (this.isBilingualSelected && bilinguals != null)
                    {
                        foreach (string bilingual in bilinguals)
                            createZipEntryFromFile(zipStream, crc, bilingual, Path.Combine("Bilingual", Path.GetFileName(bilingual)));
                    }

                    //ExportedTranslations
                    if (this.isExportedTranslationSelected)
                        foreach (string file in exportedTranslations)
                            createZipEntryFromFile(zipStream, crc, file, Path.Combine(translationsDirectory, Path.GetFileName(file)));

                    //Sourcedocuments
                    if (this.isSourceDocumentSelected && sourceDocuments != null)
                    {
                        foreach (string sourceDocument in sourceDocuments)
                            createZipEntryFromFile(zipStream,crc,sourceDocument, Path.Combine("Source",Path.GetFileName(sourceDocument)));
                    }
                    
                }
            }
        }

        /// <summary>
        /// Runs the normal local export, redirected into the temp folder, as an embedded job and
        /// waits for it, so the exported files exist when the folder is listed.
        /// </summary>
        private void exportTranslations(string outputDirectory)
        {
            LocalExportController exp = new LocalExportController(this.projectDocument, this.selectedDocuments);

            exp.EnableAutoOpenDocAfterExport = false;

            // change the export path of the documents to the previously created 
            // temp directory 
            bool prepOk = exp.PrepareNormalExport((tdi) =>
            {
                // Keeps the extension the export would have used. For example, an ExportPath
                // ending ".docx" for document "A" targeting "de" becomes "<temp>\A-de.docx".
                tdi.ExportPath = System.IO.Path.Combine(outputDirectory,
                    tdi.DocumentInfo.Name + "-" + tdi.DocumentInfo.TargetLangCode
                    + System.IO.Path.GetExtension(tdi.ExportPath));
            });

            if (!prepOk)
                throw new ApplicationException();

            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, exp);
        }

        /// <summary>
        /// Matches by exact extension string, dot included, as both FileInfo.Extension and
        /// Path.GetExtension return it; the comparison is case-sensitive and only the top level of
        /// the folder is searched.
        /// </summary>
        private IEnumerable<FileInfo> getFilesByExtensions(DirectoryInfo directory, params string[] extensions)
        {
            if (extensions == null)
                throw new ArgumentNullException("extensions");

            IEnumerable<FileInfo> allFiles = directory.GetFiles();

            return allFiles.Where(f => extensions.Contains(f.Extension));
        }

        /// <summary>
        /// Accepts only files whose extension equals a selected document's source-file extension,
        /// so an export with a different extension is left out of the package.
        /// </summary>
        private void getExportedTranslationsFromDirectory(string directory, List<string> exportedTranslations)
        {
            if (exportedTranslations == null)
                throw new ArgumentNullException("exportedTranslations");

            List<string> extensions = new List<string>();

            //Get the possible extensions
            foreach (ProjectTranslationDocumentInfo document in selectedDocuments)
                extensions.Add(Path.GetExtension(document.DocumentInfo.SourceFilePath));

            IEnumerable<FileInfo> files = this.getFilesByExtensions(new DirectoryInfo(directory),extensions.ToArray());

            foreach (FileInfo file in files)
            {
                exportedTranslations.Add(file.FullName);
            }
        }
        
        /// <summary>
        /// Returns the server's record of the linked project or throws. When the stored project id
        /// is empty, unknown to the server or returns no project, the link is removed and the
        /// project saved, so the stale link is cleared on disk as well.
        /// </summary>
        private MLTService.projectInfo getLTProjectInfo(RentazoWSClientEx proxyForEVService)
        {
            MLTService.projectInfo ret = null;

            if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
                throw new ApplicationException("Connected project on Language Terminal could not be found.");

            Guid currentProject = this.projectDocument.ProjectInfo.LTConnectedProjectInfo.ProjectId;

            //Check if the ProjectID exists
            if (currentProject.Equals(Guid.Empty) || !proxyForEVService.projectExists(currentProject.ToString()))
            {
                this.projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
                this.projectDocument.OnSaveDocument(this.projectDocument.ProjectDirectory, false, false, false);
                throw new ApplicationException("Connected project on Language Terminal could not be found.");
            }

            ret = proxyForEVService.getProject(currentProject.ToString());

            if (ret == null)
            {
                this.projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
                this.projectDocument.OnSaveDocument(this.projectDocument.ProjectDirectory, false, false, false);
                throw new ApplicationException("Connected project on Language Terminal could not be found.");
            }
            return ret;
        }

        #endregion

    }
}
