/*
 * A job base class that reads a Transit .pxf or .ppf package once, in its constructor. It exposes
 * the project name, customer and comment, the source and target languages, the documents listed in
 * the PRJ Files section, reference and machine-translated target files, and termbase entries. The
 * parsed PRJ drives everything. Its Languages section gives the extensions used to classify
 * archive entries, and its Files items give document paths whose index links them to target
 * entries by file name. Import options, the filter configuration and the import metadata are set
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Job;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Languages;
using System.Linq;
using System.Text;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using ICSharpCode.SharpZipLib;
using System.Globalization;
using RentaZo.Common.Resources;
using System.Diagnostics.CodeAnalysis;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;

namespace RentaZo.Project.ImportExport.Transit
{
    public abstract class TransitPackageImportController<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Null until SetConfigAndImportMetaData assigns both; the constructor never touches them.
        /// </summary>
        public DocumentConverterConfigurationBase Config { get; private set; }
        public ImportMetaData ImportMetaData { get; private set; }

        public void SetConfigAndImportMetaData(DocumentConverterConfigurationBase config, ImportMetaData importMetaData)
        {
            Config = config;
            ImportMetaData = importMetaData;
        }

        protected TransitPRJ PRJContent;
        public readonly string PxfPath;
        /// <summary>
        /// Document paths from field 7 of each Files item whose name starts with 'File', in item
        /// order, followed by at most one '_EXTR_' entry name from the archive.
        /// </summary>
        public List<string> DocumentList;
        /// <summary>
        /// Filled from target-language entries: REF\ and _AEXTR entries not marked _AEXTR_MT, the
        /// bare '_EXTR_' entry, and documents matched through the Files section.
        /// </summary>
        public List<string> RefenceFilesList;
        public List<string> MachineTranslatedFilesList;
        public List<string> TermBaseList { get; private set; }
        public bool ImportTBs { get; set; }
        public bool ImportTMs { get; set; }
        public bool ImportMTs { get; set; }
        public int PenaltyForMT { get; set; }

        protected string projectBaseDirectory;
        public string ProjectBaseDirectory { get { return projectBaseDirectory; } }

        /// <summary>
        /// Starts true and becomes false only when the constructor throws.
        /// </summary>
        protected bool successfulSoFar;

        /// <summary>
        /// The Pxf pair holds the raw Source and Destination values and stays null for a .ppf
        /// package without them; the Ppf pair is derived from the culture ids.
        /// </summary>
        private string sourceLangExtPxf;
        private string targetLangExtPxf;
        private string sourceLangExtPpf;
        private string targetLangExtPpf;
        /// <summary>
        /// True for a .ppf package, which may omit Source and Destination and is matched by the
        /// culture-derived extensions only.
        /// </summary>
        private bool transitNXT;
        private bool transit27Compatibility = false;

        protected bool xmlMarkupError;
        protected Exception xmlMarkupException;

        public string ProjectName { get; protected set; }
        protected string clientID;
        protected string description;
        protected RentaZo.Languages.Language sourceLang, targetLang;

        public TransitPackageImportController(string pxfFilePath, string projectName)
        {
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.DialogTitle");
            this.successfulSoFar = true;
            this.PxfPath = pxfFilePath;

            // The extension is checked, ignoring case, before the archive is opened.
            if (!Path.GetExtension(pxfFilePath).Equals(".pxf", StringComparison.OrdinalIgnoreCase) &&
                !Path.GetExtension(pxfFilePath).Equals(".ppf", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("Transit package should have the extension 'pxf' or 'ppf'.");
            }
            transitNXT = Path.GetExtension(pxfFilePath).Equals(".ppf", StringComparison.OrdinalIgnoreCase);

            // Sets SharpZipLib's process-wide code page for entry names to that of
            // Encoding.Default, which affects every later zip opened in the process.
            ZipStrings.CodePage = Encoding.Default.CodePage;

            ZipFile zip = null;
            try
            {
                zip = new ZipFile(pxfFilePath);

                // A first pass only checks that a PRJ entry exists, so a package without one fails
                // with this message before any parsing.
                bool foundPrj = false;
                foreach (ZipEntry entry in zip)
                {
                    string fileType = Path.GetExtension(entry.Name).ToLower(CultureInfo.InvariantCulture);
                    if (fileType == ".prj")
                    {
                        foundPrj = true;
                    }
                }
                if (!foundPrj)
                {
                    // Closed and cleared here so that the finally block does not close it a second
                    // time.
                    zip.Close();
                    zip = null;
                    throw new ApplicationException("The Transit package is invalid, it does not contain mandatory PRJ file.");
                }

                // Only the first PRJ entry is parsed; a parse error is wrapped, and the entry
                // stream is closed either way.
                foreach (ZipEntry entry in zip)
                {
                    string fileType = Path.GetExtension(entry.Name).ToLower(CultureInfo.InvariantCulture);
                    if (fileType == ".prj")
                    {
                        Stream stream = zip.GetInputStream(entry);
                        PRJContent = new TransitPRJ();
                        try
                        {
                            PRJContent.ParseFromStream(stream);
                        }
                        catch (Exception e)
                        {
                            throw new ApplicationException("Could not parse PRJ file in the Transit package.", e);
                        }
                        finally
                        {
                            stream.Close();
                            stream = null;
                        }
                        break;
                    }
                }
                // The compatibility flag is set only when the item exists with exactly the value
                // '1'.
                if (PRJContent.HasSection("Compatibility") && PRJContent["Compatibility"].HasItemWithNotNullValue("FilesForTransit2x") &&
                    PRJContent["Compatibility"]["FilesForTransit2x"].Value == "1")
                {
                    this.transit27Compatibility = true;
                }
                // The name passed in wins, then Admin/ProjectName when it is present and non-null,
                // otherwise an empty string.
                if (!string.IsNullOrEmpty(projectName))
                {
                    this.ProjectName = projectName;
                }
                else if (PRJContent.HasSection("Admin") && PRJContent["Admin"].HasItem("ProjectName") && PRJContent["Admin"]["ProjectName"].Value != null)
                {
                    this.ProjectName = PRJContent["Admin"]["ProjectName"].Value;
                }
                else
                {
                    this.ProjectName = "";
                }
                if (PRJContent.HasSection("Admin"))
                {
                    TransitPRJ.PRJSection adminSection = PRJContent["Admin"];
                    // clientID and description stay null when their item is absent, and become
                    // empty when the item exists with a null value.
                    if (adminSection.HasItem("Customer"))
                    {
                        clientID = adminSection["Customer"].Value ?? "";
                    }
                    if (adminSection.HasItem("Comment"))
                    {
                        description = adminSection["Comment"].Value ?? "";
                    }
                }
                if (PRJContent.HasSection("Languages"))
                {
                    TransitPRJ.PRJSection languagesSection = PRJContent["Languages"];
                    // Both culture ids are required for every package; they are mapped from
                    // Transit-specific ids before the language lookup and the extension
                    // derivation.
                    if (!languagesSection.HasItemWithNotNullValue("SourceLanguage") || !languagesSection.HasItemWithNotNullValue("TargetLanguage"))
                    {
                        throw new ApplicationException("Transit package is invalid, does not contain mandatory items in '[Languages]' section.");
                    }
                    var transitCultureIdSource = TransitPackageLanguageExtensionHelper.MapTransitSpecificCultureIdToMicrosoftLanguageCode(languagesSection["SourceLanguage"].Value);
                    var transitCultureIdTarget = TransitPackageLanguageExtensionHelper.MapTransitSpecificCultureIdToMicrosoftLanguageCode(languagesSection["TargetLanguage"].Value);

                    this.sourceLang = LanguageData.GetLanguageFromCultureID(transitCultureIdSource);
                    this.targetLang = LanguageData.GetLanguageFromCultureID(transitCultureIdTarget);

                    this.sourceLangExtPpf = TransitPackageLanguageExtensionHelper.GetExtensionFromCultureId(transitCultureIdSource);
                    this.targetLangExtPpf = TransitPackageLanguageExtensionHelper.GetExtensionFromCultureId(transitCultureIdTarget);

                    // A .pxf package needs both Source and Destination; a .ppf package may omit
                    // them, which leaves the Pxf extensions null.
                    if (languagesSection.HasItemWithNotNullValue("Source") && languagesSection.HasItemWithNotNullValue("Destination"))
                    {
                        sourceLangExtPxf = languagesSection["Source"].Value;
                        targetLangExtPxf = languagesSection["Destination"].Value;
                    }
                    else if (!transitNXT)
                    {
                        throw new ApplicationException("Transit package is invalid, does not contain mandatory items in '[Languages]' section.");
                    }
                }
                else
                {
                    throw new ApplicationException("Transit package is invalid, does not contain mandatory '[Languages]' section.");
                }

                this.DocumentList = new List<string>();

                List<string> fileNames = new List<string>();

                if (PRJContent.HasSection("Files"))
                {
                    try
                    {
                        foreach (TransitPRJ.PRJItem item in PRJContent["Files"].Items)
                        {
                            if (item.Name.StartsWith("File", StringComparison.OrdinalIgnoreCase))
                            {
                                // Fields 7 and 6 are added together, so fileNames[i] is the file
                                // name of DocumentList[i]. An item with fewer than eight fields
                                // throws here and is rethrown as the generic Files error.
                                DocumentList.Add(item.Value.Split('|')[7]);
                                fileNames.Add(item.Value.Split('|')[6]);
                            }
                        }
                    }
                    catch
                    {
                        throw new ApplicationException("Files section in the PRJ file is invalid.");
                    }
                }

                foreach (ZipEntry entry in zip)
                {
                    // Source documents for 3.0 package.
                    if (entry.Name.StartsWith("_EXTR_", StringComparison.OrdinalIgnoreCase) && ((!transitNXT && entry.Name.EndsWith(sourceLangExtPxf, StringComparison.OrdinalIgnoreCase)) ||
                        entry.Name.EndsWith(sourceLangExtPpf, StringComparison.OrdinalIgnoreCase)))
                    {
                        DocumentList.Add(entry.Name.Substring(0, entry.Name.Length - 4));
                        break;
                    }
                }

                this.RefenceFilesList = new List<string>();
                this.MachineTranslatedFilesList = new List<string>();

                foreach (ZipEntry entry in zip)
                {
                    // Target files for 3.0 packages.
                    if ((!transitNXT && entry.Name.EndsWith(targetLangExtPxf, StringComparison.OrdinalIgnoreCase)) || entry.Name.EndsWith(targetLangExtPpf, StringComparison.OrdinalIgnoreCase))
                    {
                        // This name, without its last four characters, is what gets compared with
                        // '_EXTR_' and with the Files file names.
                        string fileName = entry.Name.Substring(0, entry.Name.Length - 4);
                        
                        // REF\ and _AEXTR entries go to the machine-translated list when the name
                        // contains '_AEXTR_MT', otherwise to the reference list; the REF check
                        // needs the backslash.
                        if (entry.Name.StartsWith(@"REF\", StringComparison.OrdinalIgnoreCase) || entry.Name.StartsWith("_AEXTR", StringComparison.OrdinalIgnoreCase))
                        {
                            if (fileName.Contains("_AEXTR_MT"))
                            {
                                MachineTranslatedFilesList.Add(fileName);
                            }
                            else
                            {
                                RefenceFilesList.Add(fileName);
                            }
                        }
                        else if (fileName == "_EXTR_")
                        {
                            RefenceFilesList.Add(fileName);
                        }
                        else if (fileNames.Contains(fileName))
                        {
                            RefenceFilesList.Add(DocumentList[fileNames.IndexOf(fileName)]);
                        }
                    }
                }

                this.TermBaseList = new List<string>();
                foreach (ZipEntry entry in zip)
                {
                    if (Path.GetExtension(entry.Name).Equals(".txe", StringComparison.OrdinalIgnoreCase))
                    {
                        TermBaseList.Add(entry.Name);
                    }
                }
            }
            catch
            {
                // Marks the job as failed before rethrowing; the finally block still closes the
                // archive.
                this.successfulSoFar = false;
                throw;
            }
            finally
            {
                if (zip != null)
                {
                    zip.Close();
                }
            }
        }

        /// <summary>
        /// Returns true if there exists at least 1 reference file
        /// </summary>
        public bool HasReferenceFiles
        {
            get { return RefenceFilesList.Count > 0; }
        }
        /// <summary>
        /// Returns true if there exists at least 1 machine translated file
        /// </summary>
        public bool HasMachineTranslatedFiles
        {
            get { return MachineTranslatedFilesList.Count > 0; }
        }
        
        
        /// <summary>
        /// True only when the PRJ sets Compatibility/FilesForTransit2x to '1'.
        /// </summary>
        public bool PackageIsTransit27Compatibility
        {
            get { return transit27Compatibility; }
        }
    }
}
