/*
 * Builds image localization packs, one zip per target language among the image documents. Each zip
 * holds the source images, an empty folder named after the language, a localized instruction text
 * and an Images.xlsx sheet that lists every image with its transcript, translated transcript and
 * instructions. DoJob groups the documents by target language and picks the output path.
 * createLocalizationPack stages the pack in a temporary folder and exports each read-only document
 * of that language through the XLSX converter. readXlsxContent reads the first shared string of
 * each export result, and createXlsx then rewrites the last exported workbook into the final sheet
 * from those collected strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using static RentaZo.DocConverterFramework.Sdk.DocumentExportInfo;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using RentaZo.Utils.Zip;
using RentaZo.Translation;
using CpPathHelper = RentaZo.CoreStructures.CpPathHelper;

namespace RentaZo.Project.ImportExport.ImageLocalizationPack
{
    public class ImageLocalizationPackExportJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext: IGuiContext
    {
        #region Construction
        public ImageLocalizationPackExportJob(List<DocumentInfo> documents, string exportPath, string projectDir, IEnumerable<string> langCodes)
        {
            // RemoveAll changes the caller's own list, and the job keeps that same list: documents
            // without image info, or whose target language was not requested, are gone for the
            // caller too.
            documents.RemoveAll(doc => doc.ImageInfo == null || !langCodes.Contains(doc.StaticInfo.TargetLangCode));
            this.documentInfos = documents;
            this.exportPath = exportPath;
            this.projectDir = projectDir;
            this.exportedDocuments = new List<DocumentInfo>();
            this.readOnlyDocuments = new List<ReadOnlyDocumentCore>();
            this.targetLangCodes = langCodes;

            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.CreatePack.Description");
        }

        protected readonly List<DocumentInfo> documentInfos;
        protected string exportPath;
        protected readonly string projectDir;
        /// <summary>
        /// Documents whose images have already been copied into a pack. It is checked before each
        /// copy, so across the whole job a document is copied and marked out for localization once.
        /// </summary>
        protected List<DocumentInfo> exportedDocuments;
        protected List<ReadOnlyDocumentCore> readOnlyDocuments;
        protected FontSubstitutionData fontSubstitutionData;
        protected CommentExportBehaviourInfo commentExportBehaviour;
        protected string sourceLangCode;
        private Dictionary<Guid, XElement> xlsxContent;
        protected IEnumerable<string> targetLangCodes;
        private string currentExportPath;
        protected string projectName;

        #endregion

        #region Public members
        public override void DoJob()
        {
            if (!this.documentInfos.Any())
            {
                return;
            }

            // Adds one global progress step per requested language code. Each processed language
            // group advances it by one at the end of the loop.
            this.JobInfo.MaxGlobalProgress += this.targetLangCodes.Count();

            this.JobInfo.LogInfoLocalized(ExceptionMessageSources.Other, "Project.ImageLocalization.JobInfo.CreatePack");
            foreach (var dis in this.documentInfos.GroupBy(di => di.StaticInfo.TargetLangCode))
            {
                if (this.JobInfo.IsCancelled)
                {
                    return;
                }

                // With several languages, exportPath is treated as a folder and each pack gets its
                // own file name. For example, project name P and group de-DE give
                // exportPath\P_de-DE.zip. With one language, exportPath is used as the pack file
                // path itself.
                if (this.targetLangCodes.Count() > 1)
                {
                    this.currentExportPath = Path.Combine(
                        this.exportPath, $"{this.projectName}_{dis.Key}.zip");
                }
                else
                {
                    this.currentExportPath = this.exportPath;
                }

                // Only a target path with a .zip extension is written to the log.
                if (Path.GetExtension(this.currentExportPath).Equals(".zip", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.JobInfo.LogInfo(this.currentExportPath);
                }
                this.createLocalizationPack(dis);
                this.JobInfo.CurrentGlobalProgress++;
            }
        }
        #endregion


        #region Protected members

        protected void createLocalizationPack(IEnumerable<DocumentInfo> documents)
        {
            // Selects the read-only documents for this group's language, which is taken from the
            // first document; the group is never empty because it comes from GroupBy.
            var rods = readOnlyDocuments.Where(d => d.DocumentInfo.TargetLangCode == documents.First().TargetLangCode).ToList();
            this.JobInfo.CurrentProgress = 0;
            // each doc is extracted twice: to create skeleton and to create the transcript
            // plus two steps: collecting docinfos and packaging
            this.JobInfo.MaxProgress = rods.Count * 2 + 2;

            // Recreated for every group, so transcripts collected for one language never reach
            // another language's sheet.
            xlsxContent = new Dictionary<Guid, XElement>();

            using (TempPathHelper.GetTempFolderForScope(out string packTempFolder))
            {
                // collect images
                string imagesPath = Path.Combine(packTempFolder, "images");
                Directory.CreateDirectory(imagesPath);
                foreach (var doc in documents)
                {
                    if (this.JobInfo.IsCancelled)
                    {
                        return;
                    }

                    // A document copied earlier in the job is neither copied nor re-marked here,
                    // but it still gets a row in this group's sheet.
                    if (!this.exportedDocuments.Contains(doc))
                    {
                        doc.ImageInfo.Status = ImageDocumentStatus.OutForLocalization;
                        string docToExtract = Path.Combine(doc.GetDocumentStorageDirectoryPath(this.projectDir), "doc" + Path.GetExtension(doc.Name));
                        // extracts guid.docx/png/etc to the folder
                        string toExtract = Path.Combine(imagesPath, doc.StaticInfo.LangIndependentGroupId + Path.GetExtension(doc.Name));
                        // File.Copy without the overwrite flag throws if the target already
                        // exists, so two documents of one group with the same group id and
                        // extension stop the job.
                        File.Copy(docToExtract, toExtract);
                        this.exportedDocuments.Add(doc);
                        this.JobInfo.CurrentProgress++;
                    }
                }

                // Empty folder named after the target language. The import job accepts only
                // entries whose directory equals a document's TargetLangCode and whose file name
                // without extension is its group id, so localized images are expected back in this
                // folder.
                Directory.CreateDirectory(Path.Combine(packTempFolder, documents.First().StaticInfo.TargetLangCode));
                using (StreamWriter sw = new StreamWriter(Path.Combine(packTempFolder, "instructions.txt")))
                {
                    sw.WriteLine(RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.PackageInstruction.L1"));
                    sw.WriteLine(string.Format(RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.PackageInstruction.L2"), documents.First().TargetLangCode));
                    sw.WriteLine(string.Format(RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.PackageInstruction.L3"), documents.First().TargetLangCode));
                }

                // create images.xlsx
                string xlsxPath = Path.Combine(packTempFolder, "Images.xlsx");
                this.JobInfo.CurrentProgress++;

                // A second scratch scope holds the skeleton and the converter output. It is
                // deleted before the final zip is built, after Images.xlsx has already been
                // written into packTempFolder.
                using (TempPathHelper.GetTempFolderForScope(out string xlsxTempFolder))
                {
                    // extract skeleton
                    Assembly myAssembly = Assembly.GetExecutingAssembly();
                    // The resource name must match the embedded manifest name exactly. The
                    // skeleton zip is unpacked into the scratch folder, overwriting existing
                    // files, and that folder then serves as the converter's working folder.
                    using (Stream skeletonResource = myAssembly.GetManifestResourceStream(
                        "RentaZo.Project.ImportExport.ImageLocalizationPack.Resources.skl.zip"))
                    {
                        FastZip fz = new FastZip();
                        fz.ExtractZip(skeletonResource, xlsxTempFolder, FastZip.Overwrite.Always, null, null, null,
                            true, true, false);
                    }
                    // Every export writes to this same path, so each result must be read by
                    // readXlsxContent before the next export replaces it. The last file written is
                    // later reused as the template for Images.xlsx.
                    string xlsxOutpath = Path.Combine(xlsxTempFolder, "transcript.xlsx");

                    // create transcript
                    foreach (var readOnlyDocument in rods)
                    {
                        if (this.JobInfo.IsCancelled)
                        {
                            return;
                        }
                        this.JobInfo.LogInfo(readOnlyDocument.DocumentName);
                        // Tracked changes are exported as accepted. TranslatedImageFileName stays
                        // empty when the document has no image info.
                        DocumentExportInfo exportInfo = new DocumentExportInfo(readOnlyDocument.DocumentInfo.Name,
                            readOnlyDocument.DocumentInfo.DocumentGuid, readOnlyDocument.DocumentInfo.StaticInfo.BirthId,
                            new Common.LanguagePair(this.sourceLangCode, readOnlyDocument.DocumentInfo.TargetLangCode),
                            new ExportAdditionalInfo(this.fontSubstitutionData, this.commentExportBehaviour,
                                readOnlyDocument.DocumentInfo.DocumentComments, TrackChangesExport.Accept))
                        {
                            SourceFilePath = CpPathHelper.GetImportPathWithoutVersion(readOnlyDocument.DocumentInfo.SourceFilePath),
                            TranslatedImageFileName = readOnlyDocument.DocumentInfo.ImageInfo == null
                                ? string.Empty
                                : readOnlyDocument.DocumentInfo.ImageInfo.LocalizedImageFileName
                        };

                        var task = new ExportTask(readOnlyDocument.Rows,
                            "RentaZo.DocConverters.XLSX.XLSXConverter", xlsxOutpath, xlsxTempFolder, exportInfo,
                            readOnlyDocument.TagDefinition, ExportUnfinishedDocumentOptions.NoChange());

                        var worker = new ExportWorker(task, this.JobInfo);
                        worker.Export();

                        // A failed export aborts the whole job, with the converter's error as the
                        // inner exception; packs already written for earlier languages stay on
                        // disk.
                        if (task.Status == ExportTask.ExportStatus.Error)
                        {
                            throw new Exception("Failed to export transcript.xlsx", task.ExportError);
                        }

                        // Keyed by the read-only document's guid, which createXlsx later looks up
                        // through each DocumentInfo's DocumentGuid.
                        this.readXlsxContent(xlsxOutpath, readOnlyDocument.DocumentGuid);
                        this.JobInfo.CurrentProgress++;
                    }

                    // Builds the group's Images.xlsx in the pack folder from the last
                    // transcript.xlsx and the strings collected above.
                    this.createXlsx(xlsxOutpath, xlsxPath, documents);
                }


                // package images, xlsx, instructions
                FastZip fastZip = new FastZip();
                // Keeps the empty language folder in the archive, since the import side matches
                // entries on that folder name.
                fastZip.CreateEmptyDirectories = true;
                // Zips the whole staging folder recursively into this group's target path.
                fastZip.CreateZip(this.currentExportPath, packTempFolder, true, null);
                this.JobInfo.CurrentProgress++;
            }
        }

        /// <summary>
        /// Turns a converter-produced workbook into the pack's sheet by replacing its shared-string
        /// table and its sheet rows. The styles and the other parts of the template stay as they
        /// are.
        /// </summary>
        private void createXlsx(string skeleton, string exportPath, IEnumerable<DocumentInfo> documents)
        {
            using (TempPathHelper.GetTempFolderForScope(out string tempFolder))
            {
                ZipIOHelper.ExtractFile(skeleton, tempFolder);
                string sheetPath = Path.Combine(tempFolder, "xl/worksheets/sheet1.xml");
                string sharedPath = Path.Combine(tempFolder, "xl/sharedStrings.xml");

                XDocument sharedDocument = XDocument.Load(sharedPath);
                XElement sharedElement = sharedDocument.Root;
                // All existing shared strings are dropped. Cell values are indexes into this
                // table, so the order of entries added below must match the row layout built
                // afterwards.
                sharedElement.RemoveAll();
                string namespaceName;

                // Four strings per row, for one header row plus one row per document; for example,
                // 3 documents give 16 strings with indexes 0 to 15.
                sharedElement.SetAttributeValue("count", (documents.Count() + 1) * 4);
                sharedElement.SetAttributeValue("uniqueCount", (documents.Count() + 1) * 4);

                namespaceName = sharedElement.Name.NamespaceName;
                sharedElement.Add(new XElement(XName.Get("si", namespaceName),
                    new XElement(XName.Get("t", namespaceName), RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.File"))));
                sharedElement.Add(new XElement(XName.Get("si", namespaceName),
                    new XElement(XName.Get("t", namespaceName), RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.Transcription"))));
                sharedElement.Add(new XElement(XName.Get("si", namespaceName),
                    new XElement(XName.Get("t", namespaceName), RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.TranslatedTranscription"))));
                sharedElement.Add(new XElement(XName.Get("si", namespaceName),
                    new XElement(XName.Get("t", namespaceName), RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.Instruction"))));
                foreach (var document in documents)
                {
                    sharedElement.Add(new XElement(XName.Get("si", namespaceName),
                    new XElement(XName.Get("t", namespaceName), document.StaticInfo.LangIndependentGroupId + Path.GetExtension(document.Name))));
                    sharedElement.Add(new XElement(XName.Get("si", namespaceName),
                    new XElement(XName.Get("t", namespaceName), document.ImageInfo.Transcript.ToString())));
                    // The translated transcription is the first shared-string element from that
                    // document's own export. Every document here needs an entry under its
                    // DocumentGuid, or the lookup throws KeyNotFoundException.
                    sharedElement.Add(xlsxContent[document.DocumentGuid]);
                    sharedElement.Add(new XElement(XName.Get("si", namespaceName),
                    new XElement(XName.Get("t", namespaceName), document.ImageInfo.Instructions.ToString())));
                }
                sharedDocument.Save(sharedPath, SaveOptions.DisableFormatting);

                XDocument sheetDocument = XDocument.Load(sheetPath);
                XElement dimensionElement = sheetDocument.Root.Elements().First(e => e.Name.LocalName == "dimension");
                // Rows span columns A to D, one per document plus the header; for example, 3
                // documents give A1:D4.
                dimensionElement.SetAttributeValue("ref", string.Format("A1:D{0}", documents.Count() + 1));
                XElement sheetElement = sheetDocument.Root.Elements().First(e => e.Name.LocalName == "sheetData");
                namespaceName = sheetElement.Name.NamespaceName;

                sheetElement.RemoveAll();
                // Row i, where 0 is the header, points at shared strings i*4 to i*4+3. For i = 2,
                // cells A3 to D3 hold 8, 9, 10 and 11: the second document's name, transcript,
                // translated transcription and instructions. The header uses style 1, and all
                // other rows use style 2.
                for (int i = 0; i < documents.Count() + 1; i++)
                {
                    int style = i == 0 ? 1 : 2;
                    XElement rowElement = new XElement(XName.Get("row", namespaceName),
                        new XAttribute("r", i + 1),
                        new XAttribute("spans", "1:4"),
                        new XAttribute(XName.Get("dyDescent", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac"), "0.25"));

                    // The attribute t = "s" marks the cell value as an index into
                    // sharedStrings.xml rather than literal text.
                    rowElement.Add(new XElement(XName.Get("c", namespaceName),
                        new XAttribute("r", "A" + (i + 1).ToString()),
                        new XAttribute("s", style),
                        new XAttribute("t", "s"),
                        new XElement(XName.Get("v", namespaceName), i * 4)));
                    rowElement.Add(new XElement(XName.Get("c", namespaceName),
                        new XAttribute("r", "B" + (i + 1).ToString()),
                        new XAttribute("s", style),
                        new XAttribute("t", "s"),
                        new XElement(XName.Get("v", namespaceName), i * 4 + 1)));
                    rowElement.Add(new XElement(XName.Get("c", namespaceName),
                        new XAttribute("r", "C" + (i + 1).ToString()),
                        new XAttribute("s", style),
                        new XAttribute("t", "s"),
                        new XElement(XName.Get("v", namespaceName), i * 4 + 2)));
                    rowElement.Add(new XElement(XName.Get("c", namespaceName),
                        new XAttribute("r", "D" + (i + 1).ToString()),
                        new XAttribute("s", style),
                        new XAttribute("t", "s"),
                        new XElement(XName.Get("v", namespaceName), i * 4 + 3)));

                    sheetElement.Add(rowElement);
                }
                sheetDocument.Save(sheetPath, SaveOptions.DisableFormatting);

                FastZip fastZip = new FastZip();
                // Re-zips the edited folder recursively to the given path, which produces the
                // final workbook.
                fastZip.CreateZip(exportPath, tempFolder, true, null);
            }
        }

        /// <summary>
        /// Stores the first shared-string element of a converter-produced workbook under the given
        /// guid, as that document's translated transcription. Dictionary.Add throws if the same
        /// guid is read twice within one group.
        /// </summary>
        private void readXlsxContent(string path, Guid guid)
        {
            using (TempPathHelper.GetTempFolderForScope(out string tempFolder))
            {
                ZipIOHelper.ExtractFile(path, tempFolder);
                string sharedPath = Path.Combine(tempFolder, "xl/sharedStrings.xml");

                XDocument sharedDocument = XDocument.Load(sharedPath);
                XElement sharedElement = sharedDocument.Root;
                this.xlsxContent.Add(guid, (XElement)sharedElement.FirstNode);
            }
        }

        #endregion
    }
}
