/*
 * Opens a Transit package (a zip with a .pxf or .ppf extension) and turns it into a new project
 * and its documents. The constructor reads the package's PRJ file and zip entries while the
 * package is open. From them it sets up the ProjectDocument's name, folder, client, description
 * and language pair, and builds the lists of documents and reference files. ImportWithGUI builds
 * the controller and shows TransitPackageImportForm with it. ImportFiles saves the project and
 * runs DoJob as a progress-form job: each document is imported through ImportWorker, stored in the
 * project's storage service, and the package is copied into the Documents folder. Shared state
 * ties the steps together: successfulSoFar gates ImportFiles, Config is set just before DoJob
 * reads it, and xmlMarkupError carries DoJob's markup failures back to ImportFiles.
 */
namespace RentaZo.Project
{
    using ICSharpCode.SharpZipLib.Zip;
    using Bridarix.Utils;
    using Bridarix.Utils.Application;
    using Bridarix.Utils.Serialization;
    using RentaZo.Common;
    using RentaZo.Common.Job;
    using RentaZo.CoreStructures;
    using RentaZo.Controls;
    using RentaZo.Controls.Job;
    using RentaZo.DocConverterFramework;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.Project.Dialogs.ProjectCreateForms;
    using RentaZo.Project.ImportExport;
    using RentaZo.Project.Logic;
    using RentaZo.Project.TranslationDocImportExport;
    using RentaZo.Translation;
    using RentaZo.Translation.Storage;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Runs as a client job whose GUI context is a progress form; all package reading happens in
    /// the constructor, so a constructed instance already holds the parsed state.
    /// </summary>
    public class TransitPackageImportController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// Created in the constructor but only saved once ImportFiles clears blockSaving;
        /// ImportWithGUI closes it and sets it to null after a confirmed import.
        /// </summary>
        private ProjectDocument projectDoc;
        /// <summary>
        /// The parsed PRJ file; sections and items are looked up by name, e.g.
        /// PRJContent["Admin"]["ProjectName"].
        /// </summary>
        private TransitPRJ PRJContent;

        /// <summary>
        /// Besides naming the package, this is the prefix of every document path handed to
        /// ImportOptions, in the form package path, backslash, entry name.
        /// </summary>
        public readonly string PxfPath;

        /// <summary>
        /// Zip entry names of the documents to import. The entries read from the PRJ Files section
        /// keep the same indexes as the constructor's local filesOrder list, and the reference-file
        /// lookup depends on that.
        /// </summary>
        public List<string> DocumentList;
        /// <summary>
        /// Document or entry names passed to the reference import job; HasReferenceFiles reports
        /// whether it has any.
        /// </summary>
        public List<string> RefenceFilesList;

        private string projectBaseDirectory;
        /// <summary>
        /// Set to true at the start of the constructor and to false when the constructor throws.
        /// ImportFiles refuses to run when it is false, and ImportWithGUI returns it.
        /// </summary>
        private bool successfulSoFar;

        //transit packages can have different extensions, because PXF and PPF handler will call this controller.
        private string sourceLangExtPxf;
        /// <summary>
        /// Read together with sourceLangExtPxf from the Source and Destination items of
        /// [Languages]; they are matched as raw suffixes of entry names, and only for .pxf
        /// packages.
        /// </summary>
        private string targetLangExtPxf;
        /// <summary>
        /// The Ppf pair holds the three-letter Windows language names returned through
        /// getLanguageIsoCodeFromPRJLangCode's out parameter, and is matched for both package
        /// types.
        /// </summary>
        private string sourceLangExtPpf;
        private string targetLangExtPpf;

        /// <summary>
        /// True for .ppf packages; such packages may lack Source and Destination, and the Pxf
        /// suffix checks are then skipped.
        /// </summary>
        private bool transitNXT;
        /// <summary>
        /// True only when the Compatibility section's FilesForTransit2x item is exactly "1"; it is
        /// read only through PackageIsTransit27Compatibility.
        /// </summary>
        private bool transit27Compatibility;

        /// <summary>
        /// Reset by ImportFiles before the job runs and set by DoJob; xmlMarkupException then keeps
        /// the last task error whose text matched.
        /// </summary>
        private bool xmlMarkupError;
        private Exception xmlMarkupException;

        /// <summary>
        /// Assigned by ImportFiles right before the job; DoJob clones it once per document so tasks
        /// never share one configuration object.
        /// </summary>
        public DocumentConverterConfigurationBase Config;

        /// <summary>
        /// The unpacked size of one document of a Transit package, named as the import controllers
        /// name it: the package path, a separator, then the entry's name (the import progress counts it).
        /// </summary>
        public static long getEntrySizeInPXF(string packageItem)
        {
            // The package counts as .ppf when ".ppf" occurs anywhere in the string, in any case;
            // otherwise the .pxf extension is searched for.
            bool sunlight = packageItem.IndexOf(".ppf", StringComparison.OrdinalIgnoreCase) != -1;
            // end points just past the last extension. For C:\p\a.pxf\doc.rtf, LastIndexOf gives 6
            // and end is 10, so the package is C:\p\a.pxf and the entry name starts at 11, after
            // the separator: doc.rtf.
            int end = packageItem.LastIndexOf(sunlight ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 4;
            // When the string is only the package path, the entry name is empty and the loop
            // searches for an entry with an empty name.
            string entryName = end < packageItem.Length ? packageItem.Substring(end + 1) : string.Empty;
            // The package is opened on every call and closed in the finally block, including when
            // a match returns early.
            ZipFile tPacket = new ZipFile(packageItem.Substring(0, end));
            try
            {
                foreach (ZipEntry e in tPacket)
                {
                    // Both names have forward slashes turned into backslashes and are compared
                    // ignoring case, so either separator style matches.
                    if (e.Name.Replace('/', '\\').Equals(entryName.Replace('/', '\\'), StringComparison.OrdinalIgnoreCase))
                    {
                        // ZipEntry.Size is the entry's uncompressed size as recorded in the zip.
                        return e.Size;
                    }
                }
                // No matching entry gives 0.
                return 0;
            }
            finally
            {
                tPacket.Close();
            }
        }

        /// <summary>
        /// Note the argument order, path before name, which differs from ImportWithGUI. Every
        /// failure inside the try marks the controller unsuccessful and is rethrown to the caller
        /// of new.
        /// </summary>
        public TransitPackageImportController(string pxfFilePath, string projectPath, string projectName)
        {
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.DialogTitle");
            //assume import can be done, if a problem arises, fail in the constructor.
            this.successfulSoFar = true;

            this.PxfPath = pxfFilePath;
            // This check runs before the try block, so a wrong extension throws without the
            // package being opened.
            if (!Path.GetExtension(pxfFilePath).Equals(".pxf", StringComparison.OrdinalIgnoreCase) && !Path.GetExtension(pxfFilePath).Equals(".ppf", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("Transit package should have the extension 'pxf' or 'ppf'.");
            }
            transitNXT = Path.GetExtension(pxfFilePath).Equals(".ppf", StringComparison.OrdinalIgnoreCase);
            // SharpZipLib's ZipStrings.CodePage is static, so this sets the code page used to
            // decode entry names without the UTF-8 flag for all zip use in the process, not only
            // this package.
            ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = Encoding.Default.CodePage;
            ZipFile tPacket = null;
            try
            {
                tPacket = new ZipFile(pxfFilePath);
                // The first pass only checks that a .prj entry exists, so a missing PRJ gives its
                // own error before any parsing is tried.
                bool hasPRJ = false;
                foreach (ZipEntry e in tPacket)
                {
                    string ext = Path.GetExtension(e.Name).ToLower(CultureInfo.InvariantCulture);
                    if (ext == ".prj")
                    {
                        hasPRJ = true;
                    }
                }
                if (!hasPRJ)
                {
                    // The package is closed here and the variable cleared, so the finally block
                    // does not close it a second time.
                    if (tPacket != null)
                    {
                        tPacket.Close();
                    }
                    tPacket = null;
                    throw new ApplicationException("The Transit package is invalid, it does not contain mandatory PRJ file.");
                }
                // The second pass parses only the first .prj entry found; any parser exception is
                // wrapped in an ApplicationException that keeps the cause.
                foreach (ZipEntry e in tPacket)
                {
                    string ext = Path.GetExtension(e.Name).ToLower(CultureInfo.InvariantCulture);
                    if (ext == ".prj")
                    {
                        using (Stream s = tPacket.GetInputStream(e))
                        {
                            this.PRJContent = new TransitPRJ();
                            try
                            {
                                this.PRJContent.ParseFromStream(s);
                            }
                            catch (Exception ex)
                            {
                                throw new ApplicationException("Could not parse PRJ file in the Transit package.", ex);
                            }
                        }
                        break;
                    }
                }
                if (PRJContent.HasSection("Compatibility") && PRJContent["Compatibility"].HasItemWithNotNullValue("FilesForTransit2x") && PRJContent["Compatibility"]["FilesForTransit2x"].Value == "1")
                {
                    transit27Compatibility = true;
                }
                this.projectDoc = new ProjectDocument();
                this.projectDoc.ProjectInfo = new ProjectInfo();
                //use the default project folder unless there is a project path specified for the project.
                if (!string.IsNullOrEmpty(projectPath))
                {
                    this.projectBaseDirectory = projectPath;
                }
                else
                {
                    this.projectBaseDirectory = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsPath;
                }
                // The name comes from the argument first, then from Admin/ProjectName, and is
                // otherwise empty.
                if (!string.IsNullOrEmpty(projectName))
                {
                    this.projectDoc.Name = projectName;
                }
                else if (PRJContent.HasSection("Admin") && PRJContent["Admin"].HasItem("ProjectName") && PRJContent["Admin"]["ProjectName"].Value != null)
                {
                    this.projectDoc.Name = PRJContent["Admin"]["ProjectName"].Value;
                }
                else
                {
                    this.projectDoc.Name = "";
                }
                // With an empty name, ProjectDirectory is left unset here.
                if (!string.IsNullOrEmpty(this.projectDoc.Name))
                {
                    this.projectDoc.ProjectDirectory = Path.Combine(this.projectBaseDirectory, this.projectDoc.Name);
                }
                if (PRJContent.HasSection("Admin"))
                {
                    TransitPRJ.PRJSection adminSection = PRJContent["Admin"];
                    if (adminSection.HasItem("Customer"))
                    {
                        // Customer maps to ClientID and Comment to Description; a null value
                        // becomes an empty string.
                        this.projectDoc.ProjectInfo.CoreInfo.ClientID = adminSection["Customer"].Value ?? "";
                    }
                    if (adminSection.HasItem("Comment"))
                    {
                        this.projectDoc.ProjectInfo.CoreInfo.Description = adminSection["Comment"].Value ?? "";
                    }
                }
                if (PRJContent.HasSection("Languages"))
                {
                    TransitPRJ.PRJSection languagesSection = PRJContent["Languages"];
                    // Both language items must exist with non-null values, or the package is
                    // rejected.
                    if (!languagesSection.HasItemWithNotNullValue("SourceLanguage") || !languagesSection.HasItemWithNotNullValue("TargetLanguage"))
                    {
                        throw new ApplicationException("Transit package is invalid, does not contain mandatory items in '[Languages]' section.");
                    }
                    // Unknown PRJ codes throw inside the helper; the out arguments fill the Ppf
                    // suffixes that the entry scans below rely on.
                    string sourceLangIsoCode = this.getLanguageIsoCodeFromPRJLangCode(languagesSection["SourceLanguage"].Value, out sourceLangExtPpf);
                    string targetLangIsoCode = this.getLanguageIsoCodeFromPRJLangCode(languagesSection["TargetLanguage"].Value, out targetLangExtPpf);
                    // A code that is missing from LanguageCodes becomes null instead of throwing,
                    // and ImportFiles later rejects a null source. The target list always gets
                    // exactly one entry, which may be null.
                    this.projectDoc.ProjectInfo.CoreInfo.SourceLangCode = (sourceLangIsoCode == null || !LanguageCodes.SourceLanguages.Contains(sourceLangIsoCode)) ? null : sourceLangIsoCode;
                    this.projectDoc.ProjectInfo.CoreInfo.TargetLangCodes = new List<string>();
                    this.projectDoc.ProjectInfo.CoreInfo.TargetLangCodes.Add((targetLangIsoCode == null || !LanguageCodes.TargetLanguages.Contains(targetLangIsoCode)) ? null : targetLangIsoCode);
                    //only Transit 275 and higher have the following informations:
                    //bilingual predecessor of the package. When importing: Replace extension of these files with the 
                    //Source and Destination languages. This removes files with wrong languages 
                    //(e.g. Package with Korean in fr-fr has file.pxf.cp2203 source) 
                    if (languagesSection.HasItemWithNotNullValue("Source") && languagesSection.HasItemWithNotNullValue("Destination"))
                    {
                        // For .pxf packages these values are used verbatim as entry name suffixes
                        // in the scans below.
                        sourceLangExtPxf = languagesSection["Source"].Value;
                        targetLangExtPxf = languagesSection["Destination"].Value;
                    }
                    else if (!transitNXT)
                    {
                        // Only .ppf packages may lack these items; they then depend on the Ppf
                        // suffixes alone.
                        throw new ApplicationException("Transit package is invalid, does not contain mandatory items in '[Languages]' section.");
                    }
                }
                else
                {
                    throw new ApplicationException("Transit package is invalid, does not contain mandatory '[Languages]' section.");
                }
                this.DocumentList = new List<string>();
                // Built alongside DocumentList, one value per File item, so index i in both lists
                // refers to the same PRJ item.
                List<string> filesOrder = new List<string>();

                if (PRJContent.HasSection("Files"))
                {
                    try
                    {
                        // Each item whose name starts with File holds a |-separated value. Field 7
                        // is the document entry name and field 6 is the key that translated
                        // entries are matched against. For example, "a|b|c|d|e|f|g|h" adds
                        // document h with key g. A value with too few fields or a null value ends
                        // in the catch below.
                        foreach (TransitPRJ.PRJItem prjItemF in PRJContent["Files"].Items)
                        {
                            if (prjItemF.Name.StartsWith("File", StringComparison.OrdinalIgnoreCase))
                            {
                                this.DocumentList.Add(prjItemF.Value.Split('|')[7]);
                                filesOrder.Add(prjItemF.Value.Split('|')[6]);
                            }
                        }
                    }
                    catch
                    {
                        throw new ApplicationException("Files section in the PRJ file is invalid.");
                    }
                }

                //if "Files" is not in PRJ file (should not happen, but could have), extract the file name from the package
                foreach (ZipEntry ZE in tPacket)
                {
                    if (ZE.Name.StartsWith("_EXTR_", StringComparison.OrdinalIgnoreCase))
                    {
                        // For .ppf packages only the Ppf source suffix is tried. Four characters,
                        // a dot plus a three-letter suffix, are cut off, so _EXTR_a.htm.xyz
                        // becomes _EXTR_a.htm.
                        if ((!transitNXT && ZE.Name.EndsWith(sourceLangExtPxf, StringComparison.OrdinalIgnoreCase)) ||
                            ZE.Name.EndsWith(sourceLangExtPpf, StringComparison.OrdinalIgnoreCase))
                        {
                            this.DocumentList.Add(ZE.Name.Substring(0, ZE.Name.Length - 4));
                            break;
                        }
                    }
                }

                this.RefenceFilesList = new List<string>();
                // Reference candidates are the entries that end with a target-language suffix;
                // entries matching none of the rules below are ignored.
                foreach (ZipEntry ZE in tPacket)
                {
                    if ((!transitNXT && ZE.Name.EndsWith(targetLangExtPxf, StringComparison.OrdinalIgnoreCase)) ||
                        ZE.Name.EndsWith(targetLangExtPpf, StringComparison.OrdinalIgnoreCase))
                    {
                        string nameOfFile = ZE.Name.Substring(0, ZE.Name.Length - 4);
                        //these are definitely reference files
                        if (ZE.Name.StartsWith(@"REF\", StringComparison.OrdinalIgnoreCase) || ZE.Name.StartsWith(@"_AEXTR", StringComparison.OrdinalIgnoreCase))
                        {
                            this.RefenceFilesList.Add(nameOfFile);
                            continue;
                        }
                        //One extracted file in NXT3.5 format - always reference.
                        if (nameOfFile == "_EXTR_")
                        {
                            this.RefenceFilesList.Add(nameOfFile);
                            continue;
                        }
                        //some other files with the translated extension
                        if (filesOrder.Contains(nameOfFile))
                        {
                            this.RefenceFilesList.Add(this.DocumentList[filesOrder.IndexOf(nameOfFile)]);
                            continue;
                        }
                    }
                }
            }
            catch
            {
                // Marks the controller unusable for ImportFiles before the exception reaches the
                // caller.
                this.successfulSoFar = false;
                throw;
            }
            finally
            {
                if (tPacket != null)
                {
                    tPacket.Close();
                }
            }
        }

        /// <summary>
        /// PRJ language codes are decimal numbers, so a non-numeric code throws from int.Parse, and
        /// the constructor turns that into a failure. The method returns a three-letter code, or
        /// null when no culture or mapping is found.
        /// </summary>
        private string getLanguageIsoCodeFromPRJLangCode(string prjLangCode, out string threeLetterWindowsLangName)
        {
            // The three-letter Windows name is what .ppf entry names end with; a code missing from
            // TransitLanguageMap is rejected.
            threeLetterWindowsLangName = TransitLanguageMap.GetMSLangCode(int.Parse(prjLangCode));
            if (threeLetterWindowsLangName == null)
            {
                throw new ApplicationException($"Language code {prjLangCode} not recognized.");
            }

            // These languages don't exist any more in .NET, so we returned the three
            // letter Windows code which PXF files use.
            if (prjLangCode == "1142")
            {
                // These four codes return fixed values without a CultureInfo lookup; they still
                // need a TransitLanguageMap entry, because the map call runs first.
                return "lat";
            }
            if (prjLangCode == "1049")
            {
                return "rus";
            }
            if (prjLangCode == "2074")
            {
                return "scr";
            }
            if (prjLangCode == "1057")
            {
                return "ind";
            }

            // CultureInfo.LCID -> CultureInfo.TwoLetterISOLanguageName gave out things that
            // were not valid ISO codes. Going by specific cultures seem to work better.
            try
            {
                // The CultureInfo constructor throws CultureNotFoundException, a subclass of
                // ArgumentException, for an unknown number, which the catch turns into null.
                var cult = new System.Globalization.CultureInfo(int.Parse(prjLangCode));
                var locale = cult.Name;
                // Lookups go from the full culture name, tried as a two-letter code and then as a
                // locale, to its part before the hyphen tried the same two ways. For a name ab-CD,
                // ab-CD is tried first, then ab; null stays when nothing matches.
                string iso3letter = LanguageCodeMapper.GetIsoCode3LetterFromIsoCode2Letter(locale);
                if (iso3letter == null) iso3letter = LanguageCodeMapper.GetIsoCode3LetterFromLocale(locale);
                if (iso3letter == null && locale.Contains('-')) iso3letter = LanguageCodeMapper.GetIsoCode3LetterFromIsoCode2Letter(locale.Substring(0, locale.IndexOf('-')));
                if (iso3letter == null) iso3letter = LanguageCodeMapper.GetIsoCode3LetterFromLocale(locale);
                if (iso3letter == null && locale.Contains('-')) iso3letter = LanguageCodeMapper.GetIsoCode3LetterFromLocale(locale.Substring(0, locale.IndexOf('-')));
                return iso3letter;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Any exception, including one from the constructor, is reported through ExceptionHandler
        /// and gives false. The form is disposed in every case.
        /// </summary>
        public static bool ImportWithGUI(string pxfFilePath, string projectName, string projectPath, out string finalProjectMprPath)
        {
            TransitPackageImportForm form = null;
            finalProjectMprPath = null;
            try
            {
                // The wizard of this controller is the Transit package import form.
                var tpc = new TransitPackageImportController(pxfFilePath, projectPath, projectName);
                // The form receives the controller and works with it and its ProjectDocument.
                form = new TransitPackageImportForm(tpc);
                if (form.ShowDialog(RentaZo.Application.RentaZoApp.Instance.MainWindow) == DialogResult.Cancel)
                {
                    ProjectDocument doc = tpc.ProjectDocument;
                    // The document is closed only when its global settings were inherited, and a
                    // project folder that was already created is cleaned up.
                    if (doc.InheritGlobalSettingsCalled)
                    {
                        doc.OnCloseDocument();
                    }
                    if (!string.IsNullOrEmpty(doc.ProjectDirectory) && Directory.Exists(doc.ProjectDirectory))
                    {
                        doc.OnCleanup(doc.ProjectDirectory);
                    }
                    return false;
                }
                // The project file path is read before the document is closed and the reference
                // cleared.
                finalProjectMprPath = tpc.projectDoc.GetProjectFilePath();
                tpc.projectDoc.OnCloseDocument();
                tpc.projectDoc = null;
                // successfulSoFar is set only by the constructor, and the constructor succeeded to
                // get here, so this is true.
                return tpc.successfulSoFar;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.ProcessException(ex, true);
                return false;
            }
            finally
            {
                if (form != null)
                {
                    form.Dispose();
                }
            }
        }

        /// <summary>
        /// Requires a successfully constructed controller, a non-null config and a language pair
        /// with exactly one target. Returns false only when DoJob recorded a markup error.
        /// </summary>
        public bool ImportFiles(Form ownerForm, DocumentConverterConfigurationBase config)
        {
            if (!this.successfulSoFar)
            {
                throw new InvalidOperationException("Cannot proceed with the import of the Transit package, because the package is invalid.");
            }
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            // A null source code comes from an unsupported source language in the PRJ.
            if (((this.projectDoc.ProjectInfo.CoreInfo.SourceLangCode == null) ||
                (this.projectDoc.ProjectInfo.CoreInfo.TargetLangCodes == null)) ||
                (this.projectDoc.ProjectInfo.CoreInfo.TargetLangCodes.Count != 1))
            {
                throw new ApplicationException("Project language pair is not specified.");
            }
            if (!Directory.Exists(this.projectDoc.ProjectDirectory))
            {
                // Creates the project folder if needed before saving.
                Directory.CreateDirectory(this.projectDoc.ProjectDirectory);
            }
            // Saving is enabled here and the project saved before any documents exist, so the
            // project file is on disk when DoJob adds storage.
            this.projectDoc.blockSaving = false;
            this.projectDoc.AutoSave();
            if (this.DocumentList.Count > 0)
            {
                Config = config;
                this.xmlMarkupError = false;

                // Runs DoJob under a progress form owned by ownerForm; the job is then removed
                // from ClientJobManager.
                ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(this, ownerForm, false);
                    ClientJobManager.Instance.RemoveJob(this.JobInfo.JobId);

                // A markup error is shown once, with the last matching exception's message.
                if (this.xmlMarkupError && this.xmlMarkupException != null)
                {
                    MessageBox.Show(ownerForm, this.xmlMarkupException.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return !this.xmlMarkupError;
            }
            else
            {
                // An empty document list is not an error: the user is told and true is returned.
                MessageBox.Show(ownerForm, RentaZoResourceManager.Instance.GetString("Transit.PXFImport.NoDocInPXF"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return true;
            }
        }

        /// <summary>
        /// Tasks use the project's source language and its single target language; nothing in the
        /// project storage changes when the job is cancelled.
        /// </summary>
        public override void DoJob()
        {
            //Source language used for segmentation: project's source lang - to be consistent with decent filters.
            var importTasks = new List<ImportTask>();
            for (int i = 0; i < DocumentList.Count; i++)
            {
                // The path is package path plus backslash plus entry name, which getEntrySizeInPXF
                // and the storage loop below split again at the last .ppf or .pxf.
                ImportTask it = new ImportTask(projectDoc.SourceLangCode,
                    new ImportOptions(PxfPath + @"\" + DocumentList[i], projectDoc.TargetLangCodes[0]) { DocumentName = this.DocumentList[i], ImportConfig = (DocumentConverterConfigurationBase)(Config as System.ICloneable).Clone() });
                importTasks.Add(it);
            }

            // The only matcher is keyed by the target language and is a non-segmenting handler.
            var worker = new ImportWorker(new Dictionary<string, RentaZo.TranslationEnvironment.ISegmentMatcher>
			{
				{projectDoc.TargetLangCodes[0],new NonSegmentingSegmentationHandler()}
			}, importTasks.ToArray());

            worker.DoImport(this.JobInfo);
            // Returning here leaves any existing project documents untouched, because the deletion
            // below has not run yet.
            if (this.JobInfo.IsCancelled)
            {
                return;
            }

            // Only tasks that produced a report are included; the dialog is shown on the progress
            // form's thread, with the progress form as owner.
            ImportReportData r = new ImportReportData(
                importTasks.Where(t => t.Report != null).Select(t => t.Report).ToArray());
            if (r.Show)
            {
                this.GuiContext.InvokeOnProgressForm(delegate
                {
                    using (ImportReportForm report = new ImportReportForm(r))
                    {
                        report.ShowDialog(this.GuiContext.ProgressForm);
                    }
                });
            }

            // Add to project
            bool hasCopiedPacket = false;
            // The package copy transitproject.zip is stored in this folder.
            string docsRoot = Path.Combine(projectDoc.ProjectDirectory, "Documents");

            // Create the document storage if the project has none yet; otherwise
            // remove the documents and the package copy of an earlier import.
            if (projectDoc.StorageService == null)
            {
                projectDoc.StorageService = SqlCeStorageService.CreateDatabase(
                    projectDoc.ProjectDirectory, projectDoc.ProjectGuid,
                    projectDoc.GetTranslationDocumentProjectContext());
            }
            else
            {
                // Every document from an earlier import is deleted, together with the old package
                // copy, so the File.Copy below does not find an existing file.
                foreach (DocumentInfo existingDocInfo in projectDoc.StorageService.ListDocuments())
                {
                    projectDoc.StorageService.DeleteDocument(existingDocInfo);
                }
                if (File.Exists(Path.Combine(docsRoot, "transitproject.zip")))
                {
                    File.Delete(Path.Combine(docsRoot, "transitproject.zip"));
                }
                projectDoc.TranslationInfos.Clear();
            }

            foreach (ImportTask t in worker.ImportTasks)
            {
                // The exception's ToString text includes its type name, so this matches by that
                // name. The error is recorded before the status check, so failed tasks still
                // report it.
                if ((t.ImportError != null && t.ImportError.ToString().Contains("TransitInvalidMarkupException")))
                {
                    this.xmlMarkupError = true;
                    this.xmlMarkupException = t.ImportError;
                }
                // Only successful tasks are stored; the rest are skipped.
                if (t.Status != ImportTask.ImportStatus.Successful)
                    continue;

                var originalPath = t.ImportOptions.OriginalPath;
                var ppf = originalPath.IndexOf(".ppf", StringComparison.OrdinalIgnoreCase) != -1;
                // For C:\p\a.pxf\doc.rtf: txfPath is C:\p\a.pxf, docNameInPxf is doc.rtf and
                // docSubPath is C:\p\a.txf\doc.rtf. For .ppf packages the folder becomes a.tpf;
                // ChangeExtension accepts an extension with or without the dot.
                var txfPath = originalPath.Substring(0, originalPath.LastIndexOf(ppf ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 4);
                var docNameInPxf = originalPath.Substring(originalPath.LastIndexOf(ppf ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 5);
                var docSubPath = Path.Combine(Path.ChangeExtension(txfPath, ppf ? "tpf" : ".txf"), docNameInPxf);

                // Only the last path component of a new random subfolder under Documents is
                // passed.
                DocumentInfo docInfo = t.CreateDocumentInfo(
                    0,
                    t.ImportOptions.TargetLangCodes[0],
                    Path.GetFileName(IOHelper.GetUniqueRandomSubFolder(docsRoot, null)), docSubPath);

                ProjectTranslationDocumentInfo prdi = new ProjectTranslationDocumentInfo(
                    docInfo, new WorkflowInfo());
                // The document's storage folder under the project folder is created if missing,
                // then filled with the task's storage content.
                string dstAbsPath = docInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory);
                if (!Directory.Exists(dstAbsPath))
                    Directory.CreateDirectory(dstAbsPath);

                // Copy fileInfo's storage folder under the document store folder
                IOHelper.CopyContentOfFolder(t.StorageFolder, dstAbsPath, false);
                // Copy document to a storage service.
                var doc = new TranslationDocumentCore(docInfo, t.Content.RowsAsReadOnly(), null)
                {
                    FullSaveNeeded = true
                };
                // The document is saved with its workflow, tag and preview data and an empty
                // default LQA model, then listed in TranslationInfos.
                projectDoc.StorageService.SaveDocumentAndAllInfos(doc,
                    prdi.WorkflowInfo, t.TagDefinition, t.ExternalPreviewInfo, LQAModel.GetDefaultEmptyModel());
                projectDoc.TranslationInfos.Add(prdi);

                //Cleanut temporary folders
                if (Directory.Exists(t.StorageFolder))
                    IOHelper.DeleteDirectoryRetry(t.StorageFolder, true);
                // The task's temporary storage and preview folders are removed once the copy is
                // made.
                if (Directory.Exists(t.PreviewStorageFolder))
                    IOHelper.DeleteDirectoryRetry(t.PreviewStorageFolder, true);
                // The package is copied only once, after the first stored document; if no task
                // succeeds, no copy is made.
                if (!hasCopiedPacket)
                {
                    File.Copy(PxfPath, Path.Combine(docsRoot, "transitproject.zip"));
                    hasCopiedPacket = true;
                }
            }

            // Repetitions are detected across the whole project for each distinct target language
            // of the tasks.
            RepetitionDetectionController.ExecuteProjectWideDetection(projectDoc,
                importTasks.SelectMany(it => it.ImportOptions.TargetLangCodes).Distinct().ToArray(),
                this.JobInfo);
        }

        /// <summary>
        /// Deletes the whole project folder; any failure is ignored.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (this.projectDoc != null && Directory.Exists(this.projectDoc.ProjectDirectory)) Directory.Delete(this.projectDoc.ProjectDirectory, true);
            }
            catch { }
        }

        public ProjectDocument ProjectDocument
        {
            get
            {
                return this.projectDoc;
            }
        }

        public string ProjectBaseDirectory
        {
            get
            {
                return projectBaseDirectory;
            }
        }

        /// <summary>
        /// Imports the package's reference files into the given memory (TransitPackageImportForm's memory page) with the
        /// local reference import job, as the new-project wizard's Transit resources page does; false when the job
        /// failed or was cancelled.
        /// </summary>
        public bool ImportReferenceMaterial(Form ownerForm, DocumentConverterConfigurationBase config, RentaZo.TranslationMemory.Common.TMProjectInfo tmProjectInfo)
        {
            // Passes the package path, the reference list, two empty lists and this project.
            var refImportCtrl = new LocalTransitReferenceDocsImportController(config, tmProjectInfo, this.PxfPath, this.RefenceFilesList,
                new List<string>(), new List<string>(), this.projectDoc, true, false, null, false, 0);
            // Waits until the progress form has closed before checking the job's state.
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(refImportCtrl, ownerForm);
            // A job that threw or was cancelled cleans up its own partial results before false is
            // returned.
            if (refImportCtrl.JobInfo.HadException || refImportCtrl.JobInfo.IsCancelled)
            {
                refImportCtrl.CleanUp();
            }
            return refImportCtrl.JobInfo.IsFinishedsuccessfully;
        }

        /// <summary>
        /// RefenceFilesList is created in the constructor, so this is usable on any constructed
        /// instance.
        /// </summary>
        public bool HasReferenceFiles
        {
            get
            {
                return this.RefenceFilesList.Count > 0;
            }
        }
        public bool PackageIsTransit27Compatibility
        {
            get
            {
                return this.transit27Compatibility;
            }
        }
    }
}
