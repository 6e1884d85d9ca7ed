using System.Collections.Generic;
using RentaZo.Common.Interfaces;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Translation;
using RentaZo.DocConverterFramework;
using RentaZo.TranslationEnvironment;
// The older document records: a project document's record is ProjectTranslationDocumentInfo (as in TranslationDocExportController).
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
// 177's older policy (TranslationDocXliffExportPolicy, out) and 193's older multi-document exporter are pointed at the
// current ones: 177's XliffExportPolicy over the document's rows and 183's BilingualXliffExporter, one document a file.
using TranslationDocXliffExportPolicy = RentaZo.Translation.XliffExportPolicy;

namespace RentaZo.Project
{
    public class BiLingXliffExporter
    {
        public BiLingXliffExporter()
        { }

        /// <summary>
        /// Copies the documents into a list of IDocumentInfo because the converter's exporter takes
        /// that interface type; the order of tdocs is kept. fileMaxProgresses is passed through
        /// unchanged for the progress form.
        /// </summary>
        internal static void ExportDocumentBilingualXliff(List<DocumentInfo> tdocs, string targetPath, string workingDir, 
            BiLingualExportOption bilingExportOption, ProgressForm progressForm, long[] fileMaxProgresses)
        {
            // The current exporter writes one document a file (as the built TranslationDocExportController does).
            if (tdocs.Count != 1)
                throw new System.NotSupportedException("Several documents cannot be exported into one bilingual XLIFF file.");

            TranslationDocXliffExportPolicy translationDocExportPolicy;

            translationDocExportPolicy = createExportPolicy(tdocs[0], workingDir);
            // A new export policy and exporter are created on every call, so no state is shared
            // between exports.
            using (BilingualXliffExporter de = new BilingualXliffExporter(targetPath, translationDocExportPolicy, createExportOptions(bilingExportOption)))
            {
                de.Export();
            }

        }

        /// <summary>
        /// Package variant: writes the bilingual XLIFF entries into the open zip stream instead of
        /// a folder. The stream stays owned by the caller and is not closed here.
        /// </summary>
        public static void ExportDocumentBilingualXliff(ZipOutputStream packageZip, DocumentInfo[] documentInfo, string workingDir, 
            BiLingualExportOption biLingualExportOption)
        {
            // The current exporter writes one document into the entry the caller opened.
            if (documentInfo.Length != 1)
                throw new System.NotSupportedException("Several documents cannot be exported into one bilingual XLIFF entry.");

            TranslationDocXliffExportPolicy translationDocExportPolicy;

            translationDocExportPolicy = createExportPolicy(documentInfo[0], workingDir);
            // The package stream stays open for the caller's next entries.
            using (BilingualXliffExporter exporter = new BilingualXliffExporter(new Bridarix.Utils.NonClosingStream(packageZip), translationDocExportPolicy,
                createExportOptions(biLingualExportOption)))
            {
                exporter.Export();
            }
        }

        /// <summary>
        /// The policy reads the document (open in its record) and finds its preview and skeleton in the document's own
        /// folders of its project (the older working directory held them beside the document's working files; it is
        /// used when the document has no project environment).
        /// </summary>
        private static TranslationDocXliffExportPolicy createExportPolicy(DocumentInfo docInfo, string workingDir)
        {
            TranslationDocument document = docInfo.Document;
            string projectDirectory = document.Environment != null ? document.Environment.ProjectDirectory : workingDir;
            return new TranslationDocXliffExportPolicy(document.AsReadonlyDocument(), document.SourceLangCode,
                docInfo.DocumentInfo.GetPreviewDirectoryPath(projectDirectory),
                docInfo.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory),
                null, null, RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion());
        }

        private static BilingualXliffExportOptions createExportOptions(BiLingualExportOption bilingExportOption)
        {
            return new BilingualXliffExportOptions
            {
                Compressed = bilingExportOption.BilingualXLIFFSaveAsCompressed,
                IncludeSkeleton = bilingExportOption.BilingualXLIFFIncludeSkeleton,
                IncludePreview = bilingExportOption.BilingualXLIFFIncludePreview
            };
        }
    }


}
