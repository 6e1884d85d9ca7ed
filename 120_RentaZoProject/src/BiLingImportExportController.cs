/*
 * Packs project translation documents into .mbd zip packages and unpacks such packages back into a
 * project, each run in the background behind a progress window. Export takes one save path per
 * document, then writes each package as three entries in a fixed order: the serialized document
 * record (.xml), the translation memento (.mtd) and the original document (.mrd). Import reads the
 * entries in that same order, checks their names and unpacks the two files into the working
 * folder. It then builds a project record, opens a new translation document and adds the record to
 * the project. The UI methods fill biLingFileNames and then run a background method, and
 * operationFailed, importSucceeded and progressFormRemembered carry the outcome back to them.
 */
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older TranslationDocInfo is out, see 022's csproj)
using PackageDocInfo = RentaZo.Migration.Document.LegacyTranslationDocInfo; // the package's XML record (the older TranslationDocInfo layout, read by 018)
using System;
using System.Linq;
using Bridarix.Utils;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Application;
using RentaZo.Translation;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip.Compression;
using RentaZo.ApplicationFramework;
using RentaZo.Project.Migration;

namespace RentaZo.Project
{
    /// <summary>
    /// Export and import bilingual files
    /// </summary>
    public class BiLingImportExportController : AsyncProcessingBase
    {
        /// <summary>
        /// On export there is one output path per document, indexed like tdds. On import these are
        /// the chosen package paths; they stay null until ImportBilingualDocuments sets them.
        /// </summary>
        private string[] biLingFileNames;                   // the bilingual files

        private ProjectDocument projectDocument;            // a project
        private TranslationDocInfo[] tdds;                  // the documents to process
        private ProgressForm progressFormRemembered = null;  // needed for pseudo-multithreading
        /// <summary>
        /// False after an exception or a cancelled import; this is what ImportBilingualDocuments
        /// returns.
        /// </summary>
        private bool importSucceeded = true;

        /// <summary>
        /// Set only when an exception ends an export or import. It decides whether the error box is
        /// shown and, on export, whether the packages are removed.
        /// </summary>
        private bool operationFailed = false;


        // ctor for export
        public BiLingImportExportController(ProjectDocument projectDocument, TranslationDocInfo[] tdd)
            : base(RentaZo.Application.RentaZoApp.Instance.MainWindow) 
        {
            this.projectDocument = projectDocument;
            // The paths start out null; ExportBilingualDocuments fills them before the background
            // export runs.
            this.tdds = tdd;
            biLingFileNames = new string[tdd.Length];
        }

        // ctor for import
        public BiLingImportExportController(ProgressForm progressForm, ProjectDocument projectDocument)
            : base(RentaZo.Application.RentaZoApp.Instance.MainWindow) 
        {
            // An existing progress form is passed to initForEmbedded. tdds stays null here, so an
            // instance built this way can only import.
            if (progressForm != null)
                initForEmbedded(progressForm);
            this.projectDocument = projectDocument;
        }

        /// <summary>
        /// Execute an export operation in the background, meanwhile display a progress window
        /// </summary>
        public void ExportBilingualDocumentsInBackground()
        {
            // Kept so ExportBilingualDocuments can close the progress form after the background
            // call returns and before the error box appears.
            progressFormRemembered = progressForm;
            updateProgressLabelText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BilingualExport.ProgressForm.Label"));
            setMaxProgressForAll(2 * tdds.Length);  // for each document, we step 2 times on the batch progress

            System.IO.FileStream inputStream = null;
            System.IO.FileStream sourceStream = null;
            System.IO.FileStream inputXMLStream = null;
            System.IO.FileStream outputFileStream = null;

            try
            {
                resetProgress(true);

                // A cancel does not leave this loop. The remaining documents are still visited and
                // their .xml entries written, and all packages are deleted after the loop.
                for (int i = 0; i < tdds.Length; i++)
                {
                    TranslationDocInfo tdd = tdds[i];

                    // The working folder comes from the document type's mapping; a document's .mrd
                    // and .mtd files lie there under its Name.
                    string workingDir = AppBase.Instance.DocTypeManager.GetDocumentTypeMapping(tdd.GetDocType().ToTypeName()).WorkingDirectory;
                    string targetDocPath = projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + tdd.Name + ".mrd";
                    sourceStream = System.IO.File.OpenRead(targetDocPath);

                    string xlfPath = projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + tdd.Name + ".mtd";
                    inputStream = System.IO.File.OpenRead(xlfPath);


                    int bufferSize = 65536;
                    byte[] buffer = new byte[bufferSize];

                    // File.Create overwrites any file already at the chosen path.
                    outputFileStream = System.IO.File.Create(biLingFileNames[i]);
                    ZipOutputStream outputStream = new ZipOutputStream(outputFileStream);
                    // Level 9 is the highest compression level.
                    outputStream.SetLevel(9);


                    // we should store three files in the bilingual: the original document, the translation memento, and the document information

                    // we store documentinfo
                    PackageDocInfo xmlDocInfo = new PackageDocInfo(); // keeps its own record layout Version (2)
                    xmlDocInfo.AllSegmentCount = tdd.AllSegmentCount;
                    xmlDocInfo.CompletedSegmentCount = tdd.CompletedSegmentCount;
                    xmlDocInfo.StatusPercent = tdd.StatusPercent;
                    xmlDocInfo.Name = tdd.Name;
                    xmlDocInfo.FilterName = tdd.FilterName;
                    // The record is written beside the document files as Name.xml and read back
                    // for copying. This makes it the first zip entry, which the import expects.
                    SerializationHelper.SerializeXML(xmlDocInfo, projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + tdd.Name + ".xml");

                    inputXMLStream = System.IO.File.OpenRead(projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + tdd.Name + ".xml");

                    ZipEntry entryxml = new ZipEntry(tdd.Name + ".xml");
                    outputStream.PutNextEntry(entryxml);

                    int bytesRead;
                    while (true)
                    {
                        bytesRead = inputXMLStream.Read(buffer, 0, buffer.Length);

                        if (bytesRead <= 0)
                            break;

                        outputStream.Write(buffer, 0, bytesRead);
                    }


                    // we store the translation memento
                    ZipEntry entryxlf = new ZipEntry(tdd.Name + ".mtd");
                    outputStream.PutNextEntry(entryxlf);

                    // One progress step per buffer read. A 150000-byte memento gives 150000 /
                    // 65536 + 1 = 3 steps, matching reads of 65536, 65536 and 18928 bytes.
                    this.setMaxProgress((int)inputStream.Length / bufferSize + 1);
                    resetProgress(false);

                    // A cancel stops the copy mid-file; the partly written package is removed
                    // after the outer loop.
                    while (!cancelled)
                    {
                        bytesRead = inputStream.Read(buffer, 0, buffer.Length);

                        if (bytesRead <= 0)
                            break;

                        outputStream.Write(buffer, 0, bytesRead);

                        stepProgressValue(true);
                    }


                    // After a cancel the original document is not packed and the batch bar is not
                    // stepped again for this document.
                    if (!cancelled)
                    {
                        // step the batch
                        stepProgress(false);

                        // we pack the original document

                        this.setMaxProgress((int)sourceStream.Length / bufferSize + 1);
                        resetProgress(false);

                        ZipEntry entryMrd = new ZipEntry(tdd.Name + ".mrd");
                        outputStream.PutNextEntry(entryMrd);

                        while (!cancelled)
                        {
                            bytesRead = sourceStream.Read(buffer, 0, buffer.Length);

                            if (bytesRead <= 0)
                                break;

                            outputStream.Write(buffer, 0, bytesRead);

                            stepProgressValue(true);
                        }

                        // step the batch
                        stepProgress(false);
                    }

                    // Finish writes the zip's closing directory. Closing the zip stream also
                    // closes outputFileStream, since SharpZipLib owns the underlying stream by
                    // default.
                    outputStream.Finish();
                    outputStream.Close();
                    inputXMLStream.Close();
                    inputStream.Close();
                    sourceStream.Close();
                }


            }
            catch (Exception)
            {
                // Any exception abandons the remaining documents. The current document's input
                // streams and the output file are closed before cleanup.
                if (inputXMLStream != null)
                    inputXMLStream.Close();

                if (sourceStream != null)
                    sourceStream.Close();

                if (inputStream != null)
                    inputStream.Close();

                CloseQuietly(outputFileStream);

                operationFailed = true;
            }

            // in case the operation failed or cancelled, we remove the created bilingual files
            if (operationFailed || cancelled)
            {
                // Every chosen path is deleted, including packages that were complete before the
                // failure or cancel.
                foreach (string path in this.biLingFileNames)
                {
                    if (System.IO.File.Exists(path))
                        System.IO.File.Delete(path);
                }
            }
        }


        /// <summary>
        /// Pack the bilingual document into a file
        /// 
        /// We execute the actual operation in background meanwhile we display a dialog window
        /// </summary>
        public void ExportBilingualDocuments()
        {
            SaveFileDialog saveDia = new SaveFileDialog();
            saveDia.AddExtension = true;
            saveDia.DefaultExt = "mbd";
            saveDia.Filter = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.RentaZoBilingualDocuments.FilterText") + " (*.mbd)|*.mbd";
            saveDia.CheckFileExists = false;
            saveDia.CreatePrompt = false;
            saveDia.RestoreDirectory = true;
            saveDia.ShowHelp = false;
            saveDia.DereferenceLinks = true;

            // One save dialog per document; cancelling any of them returns before anything is
            // exported. The folder picked last becomes the start folder of the next dialog.
            for (int i = 0; i < tdds.Length; i++)
            {
                saveDia.InitialDirectory = Common.Application.UserApplicationData.Instance.DocumentPath;
                saveDia.FileName = tdds[i].DisplayName + ".mbd";

                if (saveDia.ShowDialog() != DialogResult.OK)
                    return;
                if (saveDia.FileNames.Length != 1)
                    return;

                this.biLingFileNames[i] = saveDia.FileNames[0];
                Common.Application.UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(saveDia.FileNames[0]);
            }

            RentaZoApp.Instance.MainWindow.Enabled = false;
            string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BilingualExport.ProgressForm.Caption");
            // Runs ExportBilingualDocumentsInBackground behind a progress window. operationFailed
            // is read only after this call returns.
            this.execInBackgroundWithProgress(new SimpleProcessingDelegate(ExportBilingualDocumentsInBackground), caption);

            // something went wrong
            if (operationFailed)
            {
                this.progressFormRemembered.Close();
                this.progressFormRemembered.Hide();

                string mbCaption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BilingualExportFailed.Caption");
                string mbText = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BilingualExportFailed.Text");

                System.Windows.Forms.MessageBox.Show(mbText, mbCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Closes a stream and swallows any exception, so cleanup in catch and finally blocks can
        /// go on to the next stream. A null stream is ignored.
        /// </summary>
        private static void CloseQuietly(Stream stream)
        {
            if (stream == null)
                return;
            try
            {
                stream.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Compares full paths case-insensitively after adding one trailing separator to the
        /// folder. So C:\P\Work\a.mtd lies inside C:\P\Work, while C:\P\Work2\a.mtd does not, and a
        /// name like ..\a.mtd resolves outside and returns false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Appends 1, 2, … to the name until no project record has it, ignoring case. With Report
        /// and report1 present, Report gives Report2.
        /// </summary>
        private string UniqueDocumentName(string originalName)
        {
            string newName = originalName;
            int addnum = 1;

            while (projectDocument.TranslationInfos.Any(ti => ti.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == newName.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
                newName = String.Format("{0}{1}", originalName, addnum++);

            return newName;
        }


        /// <summary>
        /// Execute an import operation in the background, meanwhile display a progress window
        /// </summary>
        public void ImportBilingualDocumentInBackground() 
        {
            progressFormRemembered = progressForm;
            if (this.simpleProgressMode)
                updateProgressLabelText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BilingualImport.ProgressForm.Caption"));

            this.setMaxProgressForAll(biLingFileNames.Length);  // we have as many steps, as bilingual files are available
            this.setMaxProgress(4);                             // for each bilingual file, we should step 4 times

            ZipInputStream inputStream = null;
            FileStream tmpStream = null;
            FileStream outStreamXlf = null;
            FileStream outStreamMrd = null;
            string createdXlfPath = null;
            string createdMrdPath = null;

            try
            {
                resetProgress(true);

                foreach (string path in biLingFileNames)
                {
                    resetProgress(false);

                    // Imported documents go to the working folder of the TranslationDocument type,
                    // whatever their record says; the folder is created here if missing.
                    string workingDir = AppBase.Instance.DocTypeManager.GetDocumentTypeMapping(typeof(TranslationDocument).ToTypeName()).WorkingDirectory;
                    if (!System.IO.Directory.Exists(projectDocument.ProjectDirectory + "\\" + workingDir))
                        System.IO.Directory.CreateDirectory(projectDocument.ProjectDirectory + "\\" + workingDir);

                    int bufferSize = 65536;
                    byte[] buffer = new byte[bufferSize];

                    inputStream = new ZipInputStream(System.IO.File.OpenRead(path));


                    // we unpack the documentinfo first

                    ZipEntry entry = inputStream.GetNextEntry();
                    if (entry == null)  // the file is corrupted (shouldnt happen, if the docs were packed with our library)
                        throw new Exception();

                    // The first entry, the document record, is copied to BilingualImport.tmp,
                    // which each package overwrites, and deserialized from there.
                    tmpStream = System.IO.File.Open(projectDocument.ProjectDirectory + "\\" + workingDir + "\\BilingualImport.tmp", FileMode.Create, FileAccess.Write);

                    int bytesRead;

                    while (true)
                    {
                        bytesRead = inputStream.Read(buffer, 0, buffer.Length);

                        if (bytesRead <= 0)
                            break;

                        tmpStream.Write(buffer, 0, bytesRead);
                    }

                    tmpStream.Close();

                    // load documentinfo from file
                    PackageDocInfo packageDocInfo = (PackageDocInfo)SerializationHelper.DeserializeXML(typeof(PackageDocInfo), projectDocument.ProjectDirectory + "\\" + workingDir + "\\BilingualImport.tmp");
                    packageDocInfo.SourceFilePath = (string)packageDocInfo.Name.Clone(); // (the record's source path is its name, as set below in the older code)
                    // the package holds no language pair (the export writes none): the document goes into the project's (first) target language, as the older single-language project did
                    if (packageDocInfo.TargetLangCode == null)
                        packageDocInfo.documentLanguagePair = new PackageDocInfo.__DocInfoLanguagePairForXmlSerialization(projectDocument.SourceLangCode, projectDocument.TargetLangCodes[0]);
                    // the package's record made the project's record, as the migration converts the older records (a document folder of its own under the project's Documents)
                    TranslationDocInfo docInfo = ConverterFactory.ConvertProjectTranslationInfo(packageDocInfo, Path.Combine(projectDocument.ProjectDirectory, "Documents"), projectDocument.ProjectDirectory + "\\" + workingDir);
                    stepProgressValue(false); 


                    // unpack the translation memento

                    ZipEntry entryxlf = inputStream.GetNextEntry();
                    // The second entry must be the memento named after the converted record, for
                    // example Report.mtd for a record named Report. Any other order or name fails
                    // the whole import.
                    if (entryxlf == null || entryxlf.Name != docInfo.Name + ".mtd")  // the file is corrupted (shouldnt happen, if the docs were packed with our library)
                        throw new Exception();

                    // Rejects an entry name whose full path would fall outside the working folder.
                    if (!IsInsideFolder(projectDocument.ProjectDirectory + "\\" + workingDir, projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + entryxlf.Name))
                        throw new Exception();

                    // CreateNew throws when a file of that name already exists, so the import
                    // fails rather than overwriting. The path is recorded only after the open
                    // succeeds, so cleanup deletes only files this run created.
                    outStreamXlf = System.IO.File.Open(projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + entryxlf.Name, FileMode.CreateNew, FileAccess.Write);
                    createdXlfPath = projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + entryxlf.Name;

                    while (!cancelled)
                    {
                        bytesRead = inputStream.Read(buffer, 0, buffer.Length);

                        if (bytesRead <= 0)
                            break;

                        outStreamXlf.Write(buffer, 0, bytesRead);
                    }

                    outStreamXlf.Close();
                    stepProgressValue(false);

                    if (!cancelled)
                    {
                        // unpack the original document
                        
                        ZipEntry entryMrd = inputStream.GetNextEntry();
                        if (entryMrd == null || entryMrd.Name != docInfo.Name + ".mrd")	// the file is corrupted (shouldnt happen, if the docs were packed with our library)
                            throw new Exception();

                        if (!IsInsideFolder(projectDocument.ProjectDirectory + "\\" + workingDir, projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + entryMrd.Name))
                            throw new Exception();

                        outStreamMrd = System.IO.File.Open(projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + entryMrd.Name, FileMode.CreateNew, FileAccess.Write);
                        createdMrdPath = projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + entryMrd.Name;

                        while (!cancelled)
                        {
                            bytesRead = inputStream.Read(buffer, 0, buffer.Length);

                            if (bytesRead <= 0)
                                break;

                            outStreamMrd.Write(buffer, 0, bytesRead);
                        }

                        outStreamMrd.Close();
                        // On a cancel the zip stream is left open here; the finally block closes
                        // it.
                        inputStream.Close();
                        stepProgressValue(false);
                    }


                    // in case the operation has been cancelled, we stop the import
                    if (cancelled)
                    {
                        // Returning from inside try still runs the finally block, which deletes
                        // this package's partly unpacked files. Packages imported earlier stay in
                        // the project.
                        importSucceeded = false;
                        return;
                    }

                    // Both files are fully unpacked; they now belong to the imported document.
                    createdXlfPath = null;
                    createdMrdPath = null;

                    // The new document gets a unique name, while its files keep the record's Name,
                    // as the open path below shows.
                    TranslationDocument doc = (TranslationDocument)RentaZoApp.Instance.WindowManager.OnNewDocument(docInfo.GetDocType(), UniqueDocumentName(docInfo.Name));
                    if (doc == null)
                        throw new Exception();

                    // The translation environment is looked up by the record's target language
                    // code, which is the project's first target language when the package carried
                    // none.
                    doc.TranslationEnv = projectDocument.TranslationEnvironments[docInfo.TargetLangCode];
                    doc.WorkingDirectory = projectDocument.ProjectDirectory + "\\" + workingDir;
                    doc.OriginalDocPath = (string)docInfo.Name.Clone();
                    doc.OnOpenDocument(projectDocument.ProjectDirectory + "\\" + workingDir + "\\" + docInfo.Name + ".mtd");

                    // the source path is set on the package record above; the current record reads its document's statistics (no status event to register)
                    docInfo.Document = doc;

                    // The record is added only after the document has opened, so a failed package
                    // adds no record.
                    projectDocument.TranslationInfos.Add(docInfo);
                    stepProgress(false);
                }
            }
            catch (Exception)
            {
                // Any exception ends the import: the remaining packages are skipped, while those
                // already added stay in the project.
                operationFailed = true;
                importSucceeded = false;
            }
            finally
            {
                CloseQuietly(tmpStream);
                CloseQuietly(outStreamXlf);
                CloseQuietly(outStreamMrd);
                CloseQuietly(inputStream);

                // Files unpacked for a document that was not fully imported are removed.
                try
                {
                    if (createdXlfPath != null)
                        System.IO.File.Delete(createdXlfPath);
                    if (createdMrdPath != null)
                        System.IO.File.Delete(createdMrdPath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Import the bilingual document
        /// 
        /// We execute the actual operation in background meanwhile we display a dialog window
        /// </summary>
        public bool ImportBilingualDocuments(string[] filePaths)
        {
            // A null argument lets the user pick packages; the folder of the first pick becomes
            // the next start folder.
            if (filePaths == null)
            {
                OpenFileDialog openDlg = new OpenFileDialog();
                openDlg.Multiselect = true;
                openDlg.CheckFileExists = true;
                openDlg.CheckPathExists = true;
                openDlg.RestoreDirectory = true;
                openDlg.ShowHelp = false;
                openDlg.DereferenceLinks = true;
                openDlg.Filter = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.RentaZoBilingualDocuments.FilterText") + " (*.mbd)|*.mbd";
                openDlg.InitialDirectory = Common.Application.UserApplicationData.Instance.DocumentPath;

                if (openDlg.ShowDialog() != DialogResult.OK)
                    return false;
                if (openDlg.FileNames.Length == 0)
                    return false;

                Common.Application.UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(openDlg.FileNames[0]);
                biLingFileNames = openDlg.FileNames;
            }
            else
                biLingFileNames = filePaths;

            string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BilingualImport.ProgressForm.Caption");
            this.execInBackgroundWithProgress(new SimpleProcessingDelegate(ImportBilingualDocumentInBackground), caption);

            // if something went wrong in simpleProgressMode
            if (this.simpleProgressMode && operationFailed)
            {
                // The error box appears only in simple progress mode; otherwise a failure shows
                // only through the false return.
                this.progressFormRemembered.Close();
                this.progressFormRemembered.Hide();

                string mbCaption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BilingualImportFailed.Caption");
                string mbText = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BilingualImportFailed.Text");

                System.Windows.Forms.MessageBox.Show(mbText, mbCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                return false;
            }

            // False after a cancel or a failure, true otherwise.
            return importSucceeded;
        }

        public bool ImportBilingualDocument(string filePath)
        {
            // Imports a single package without showing a file dialog.
            return ImportBilingualDocuments(new string[] { filePath });
        }
    }
}
