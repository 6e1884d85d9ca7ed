using System.Collections.Generic;
using RentaZo.Common.Interfaces;
using RentaZo.Translation.Exchange;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Translation;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverters.XLIFF;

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
            TranslationDocXliffExportPolicy translationDocExportPolicy;

            translationDocExportPolicy = new TranslationDocXliffExportPolicy();
            // A new export policy and exporter are created on every call, so no state is shared
            // between exports.
            RentaZo.DocConverters.XLIFF.BilingXliff.BilingXliffExporter de = new RentaZo.DocConverters.XLIFF.BilingXliff.BilingXliffExporter(translationDocExportPolicy);

            List<IDocumentInfo> dil = new List<IDocumentInfo>();
            foreach (DocumentInfo doc in tdocs)
            {
                dil.Add(doc);
            }

            de.ExportDocumentBilingualXliff(dil, targetPath, workingDir, bilingExportOption, 
                progressForm, fileMaxProgresses);

        }

        /// <summary>
        /// Package variant: writes the bilingual XLIFF entries into the open zip stream instead of
        /// a folder. The stream stays owned by the caller and is not closed here.
        /// </summary>
        public static void ExportDocumentBilingualXliff(ZipOutputStream packageZip, RentaZo.Translation.DocumentInfo[] documentInfo, string workingDir, 
            BiLingualExportOption biLingualExportOption)
        {
            TranslationDocXliffExportPolicy translationDocExportPolicy;

            translationDocExportPolicy = new TranslationDocXliffExportPolicy();
            BilingXliffExporter exporter = new BilingXliffExporter(translationDocExportPolicy);

            List<IDocumentInfo> list = new List<IDocumentInfo>();
            foreach (DocumentInfo doc in documentInfo)
            {
                list.Add(doc);
            }

            exporter.ExportDocumentBilingualXliff(packageZip, list, workingDir, biLingualExportOption);
        }
    }


}
