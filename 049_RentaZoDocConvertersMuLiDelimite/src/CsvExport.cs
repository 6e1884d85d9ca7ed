/*
 * Writes translated delimited files back out. ExportDocument re-reads the stored skeleton copy of
 * the source, replaces every cell holding the target-column marker with the next section's
 * translated text in row order, and writes the rows with an encoding and BOM chosen by
 * getExportEncoding. UnifyExports merges per-language exports of one document into one file by
 * copying each further language's target columns into the first language's rows. Both paths write
 * through MakeOutputFile with contentQuoted true, so cells go out exactly as held.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;

namespace RentaZo.DocConverters.MuLiDelimited
{
    class CsvExport
    {
        internal static void ExportDocument(List<TranslatableSection> sections,
            ParagraphBasedDocumentExportInfo docExportInfo,
            MuLiDelimitedConfig config)
        {
            var csvExporter = new CsvExport();
            csvExporter.exportDocument(sections, docExportInfo, config);
        }

        private void exportDocument(List<TranslatableSection> sections,
            ParagraphBasedDocumentExportInfo docExportInfo,
            MuLiDelimitedConfig config)
        {
            var reader = new CsvImport();
            // The rows come from doc.mrd in the skeleton directory, read with the import separator
            // and code page; detectedEncoding is the encoding actually found there and becomes the
            // output encoding when no export code page is set.
            var inputCodePage = reader.ReadRowsFromFile(Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd"), config.CsvConfig.Separator, config.CsvConfig.ImportCodePage.GetEncoding(), out var detectedEncoding);
            var skeletonInfo = AggregateSkeletonInfo.LoadAggregateSkeletonInfo(docExportInfo.SkeletonStorageDir);

            int sectionId = 0;
            int next_endOfLine_placeholderId = 1;
            // sectionId walks sections in the same row-then-column order in which marker cells are
            // met, so the nth marker receives sections[n]; next_endOfLine_placeholderId is passed
            // by ref so its numbering continues across all cells.
            foreach (var importedRow in inputCodePage)
            {
                for (int colId = 0; colId < importedRow.Length; colId++)
                {
                    if (importedRow[colId] != "RentaZoTargetColumnLbl")
                    {
                        continue;
                    }

                    var strb = new StringBuilder();
                    List<SegmentPartBreaker> breakers = null;
                    // TryGetValue leaves breakers null when the section has no stored breakers.
                    skeletonInfo.SegmentPartBreakers.TryGetValue(sectionId, out breakers);
                    // The final flag is true only when segmentation is not Never, segmenting on
                    // line breaks is on and inline tags on line breaks are off.
                    StaticMethods.AppendSectionText(strb,
                        sections[sectionId].Target,
                        breakers,
                        null,
                        ref next_endOfLine_placeholderId,
                        -1,
                        colId,
                        (config.SegmentationMode != MuliDelimitedSegmentationModes.Never && config.ShouldSegmentOnLineBreak && !config.IncludeInlineTagOnLineBreak));

                    // The cell is quoted here, which is why MakeOutputFile is told the content is
                    // already quoted.
                    importedRow[colId] = TextTools.QuoteForCSVExportIfNecessary(strb.ToString(), config.CsvConfig.Separator);
                    sectionId++;
                }
            }

            var exportCodePage = getExportEncoding(detectedEncoding, config.CsvConfig, skeletonInfo.InputHasBom);

            MakeOutputFile(inputCodePage, docExportInfo.TargetPath, config.CsvConfig.Separator, exportCodePage, true);
        }

        public static void MakeOutputFile(List<string[]> rows,
            string path,
            char separator,
            Encoding encoding,
            bool contentQuoted = false)
        {
            // File.Create overwrites any existing target; each row ends with Environment.NewLine,
            // so output line endings follow the platform rather than the input.
            using (StreamWriter writer = new StreamWriter(DocConverterFileSystem.Default.File.Create(path), encoding))
            {
                foreach (var row in rows)
                {
                    for (int i = 0; i < row.Length; i++)
                    {
                        if (i > 0)
                        {
                            writer.Write(separator);
                        }

                        if (contentQuoted)
                        {
                            writer.Write(row[i]);
                        }
                        else
                        {
                            writer.Write(TextTools.QuoteForCSVExportIfNecessary(row[i], separator));
                        }
                    }

                    writer.Write(System.Environment.NewLine);
                }
            }
        }

        public static void UnifyExports(string targetFilePath,
            List<ExportUnitBase.Document> files,
            MuLiDelimitedConfig config,
            IProgressContext progressContext)
        {
            var fileSystem = DocConverterFileSystem.Default;

            // One row list per language, keyed by LangCode; Add throws if two files share a
            // language code.
            Dictionary<string, List<string[]>> importedData
                = new Dictionary<string, List<string[]>>();
            var encoding = System.Text.Encoding.UTF8;
            foreach (var file in files)
            {
                var reader = new CsvImport();
                // Each export is read back with the code page it was written with, the export code
                // page when set, else the import one; encoding ends up holding what was detected
                // in the last file read, and that drives the output encoding.
                var fileCodePage = config.CsvConfig.ExportCodePage ?? config.CsvConfig.ImportCodePage;
                var importedFile = reader.ReadRowsFromFile(file.ExportPath, config.CsvConfig.Separator, fileCodePage.GetEncoding(), out encoding);
                importedData.Add(file.LangCode, importedFile);
            }

            // The first file's rows are the base; other languages' target cells are copied into
            // them in place.
            var importedModifiedData = importedData[files[0].LangCode];
            var srcHeaders = config.ColMappings.GetSourceColumnHeaders(0);
            bool inPlaceTranslationLogged = false;

            foreach (var importedData2 in importedData.Skip(1))
            {
                // When mapping 0 has in-place translation columns, every further language is
                // skipped, a warning is logged once and only the first file's content is written.
                if (config.ColMappings[0].GetInPlaceTranslationColumnHeaders().Any())
                {
                    if (!inPlaceTranslationLogged)
                    {
                        LogHelper.LogInPlaceTranslationWarning(progressContext, files[0].DocumentName, files[0].LangCode);
                        inPlaceTranslationLogged = true;
                    }
                    continue;
                }

                var tarCols = new List<int>();
                foreach (var src in srcHeaders)
                {
                    // Collects columns whose meaning value is 5 for this source column and this
                    // language, turning each Excel-style column key into the number used as the
                    // cell index.
                    var secondaryTarCols = config.ColMappings[0].GetColumnMeaningInfos(p =>
                          p.Value.MeaningRaw == 5
                          && p.Value.ForColumn == src
                          && p.Value.Lang.LangCode == importedData2.Key).Select(s => MuLiDelimitedConfig.GetNumberFromExcelColumn(s.Key)).ToList();

                    tarCols.AddRange(secondaryTarCols);
                }

                foreach (var tarCol in tarCols)
                {
                    // Rows are matched by position, so every language file must keep the first
                    // file's row order and have at least as many rows.
                    for (int i = 0; i < importedModifiedData.Count; i++)
                    {
                        importedModifiedData[i][tarCol] = importedData2.Value[i][tarCol];
                    }
                }
            }

            var skeletonInfo = AggregateSkeletonInfo.LoadAggregateSkeletonInfo(files[0].SkeletonStorageDir);
            // For SameAsImport, the BOM decision uses the first document's skeleton info.
            var exportCodePage = getExportEncoding(encoding, config.CsvConfig, skeletonInfo.InputHasBom);

            MakeOutputFile(importedModifiedData, targetFilePath, config.CsvConfig.Separator, exportCodePage, true);
        }

        /// <summary>
        /// Uses the configured export code page, else the detected one, then rebuilds Unicode
        /// encodings so the BOM follows WriteBom; other encodings are returned unchanged. Example:
        /// detected UTF-8, SameAsImport and an input without BOM give new UTF8Encoding(false), so
        /// no BOM is written.
        /// </summary>
        private static Encoding getExportEncoding(Encoding detectedEncoding, CsvConfigOptions config, bool inputHasBom)
        {
            Encoding codePage = config.ExportCodePage != null ? config.ExportCodePage.GetEncoding() : detectedEncoding;
            bool writeBom = false;

            switch(config.WriteBom)
            {
                case CsvConfigOptions.WriteBomMode.Write:
                    writeBom = true;
                    break;
                case CsvConfigOptions.WriteBomMode.DoNotWrite:
                    writeBom = false;
                    break;
                case CsvConfigOptions.WriteBomMode.SameAsImport:
                    writeBom = inputHasBom;
                    break;
            }

            // BodyName tells the Unicode variant and byte order apart: utf-16 and utf-32 are
            // little-endian, unicodeFFFE and utf-32BE big-endian.
            switch (codePage.BodyName)
            {
                case "utf-8":
                    codePage = new UTF8Encoding(writeBom);
                    break;
                case "utf-32":
                    codePage = new UTF32Encoding(bigEndian: false, writeBom);
                    break;
                case "utf-32BE":
                    codePage = new UTF32Encoding(bigEndian: true, writeBom);
                    break;
                case "utf-16":
                    codePage = new UnicodeEncoding(bigEndian: false, writeBom);
                    break;
                case "unicodeFFFE":
                    codePage = new UnicodeEncoding(bigEndian: true, writeBom);
                    break;
            }

            return codePage;
        }
    }
}
