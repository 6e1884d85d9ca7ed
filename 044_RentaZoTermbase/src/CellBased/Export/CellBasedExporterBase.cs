/*
 * Runs a termbase export job that writes every matching entry as rows of cells through a pluggable
 * cell-based provider, optionally packing the result and its images into a zip. Export stores the
 * collaborators, applies the handler's filter, reads term counts and item counts, then stages temp
 * folders, opens a writer if none was supplied, writes the file and finally zips the staged files.
 * BuildFieldExporters expands the options tree into one column exporter per output column, using
 * termCounts to decide how many language and term columns exist. The shared state here (fileName,
 * tempPath, files, termCounts) is filled by earlier steps and read by later ones, so the call
 * order in Export must be kept.
 */
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.CellBased.Export.Csv;
using RentaZo.Termbase.CellBased.Export.Xlsx;
using ICSharpCode.SharpZipLib.Zip;

using System;
using System.IO;
using System.Linq;
using RentaZo.Termbase.CellBased.Export.Csv.FieldExporters;
using CommonProgressTexts = RentaZo.Common.Job.CommonProgressTexts;

namespace RentaZo.Termbase.CellBased.Export
{
    public abstract class CellBasedExporterBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Maximum term count per language, filtered to the handler's languages; each pair yields
        /// one language column group with that many term column groups.
        /// </summary>
        protected Dictionary<string, int> termCounts;

        protected ITBExportHandler exportHandler;
        /// <summary>
        /// When true, exportSettings.Languages is dereferenced without a null check, so it must be
        /// set.
        /// </summary>
        protected bool exportOnlySpecificLanguages;
        /// <summary>
        /// Paths relative to tempPath that go into the zip. The staged CSV is first, and image
        /// attachments are appended by ExportImage. The list is null when the export is not zipped.
        /// </summary>
        protected List<string> files;

        /// <summary>
        /// Read by Export before anything else, so it must be assigned before Export is called.
        /// </summary>
        protected CSVExportConfiguration exportSettings;

        private ICellBasedTBExportProvider exportProvider;
        private IDbPropCriterionEvaluator dbPropCriterionEvaluator;
        /// <summary>
        /// -1 means not yet set; SetItemCounts then takes the handler's ItemCount.
        /// </summary>
        private int itemCount = -1;
        /// <summary>
        /// True only when this class created the writer, so a caller-supplied writer is never
        /// closed here.
        /// </summary>
        private bool closeWriter;
        /// <summary>
        /// Target of the stream writer: the final output file, or the staged CSV inside tempPath
        /// when zipping.
        /// </summary>
        private string fileName;
        private string tempPath;

        protected CellBasedTBProviderSettings ProviderSettings { get; set; }

        protected CellBasedExporterBase()
        {
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("TB.Export.Description");
        }

        /// <summary>
        /// Throws ArgumentException when a filter is configured without an evaluator, because
        /// ExportFile uses the evaluator to accept entries. The steps below run in a fixed order:
        /// temp-folder setup assigns fileName before the writer is opened on it, and the zip is
        /// built only after ExportFile has closed the writer.
        /// </summary>
        public void Export(ICellBasedTBExportProvider exportProvider, CellBasedTBProviderSettings providerSettings, ITBExportHandler exportHandler, IDbPropCriterionEvaluator dbPropCriterionEvaluator)
        {
            if (exportSettings.Filter != null && dbPropCriterionEvaluator == null)
                throw new ArgumentException("dbPropCriterionEvaluator cannot be null when filter is specified.");

            this.exportProvider = exportProvider;
            ProviderSettings = providerSettings;
            this.exportHandler = exportHandler;
            this.dbPropCriterionEvaluator = dbPropCriterionEvaluator;

            JobInfo.LogInfoLocalized(ExceptionMessageSources.None, string.Concat("TB.Export", exportProvider.DialogTextKey, ".Message"));
            JobInfo.LogInfo(CommonProgressTexts.InProgress);

            SetupHandler();
            SetItemCounts();

            IDisposable tempFolderScope;
            // When the export is not zipped, the helper returns null, which a using block accepts
            // without disposing anything.
            using (tempFolderScope = CreateTempZipFoldersIfNeeded(out tempPath))
            {
                CreateStreamWriterIfNeeded();
                // Export the file.
                ExportFile();
                WrapUpZipFileIfNeeded();
            }
            // For QTerm the staging folder is the ".tmp" folder beside the output file, which no
            // scope owns, so it is deleted here once the zip is written.
            if (exportSettings.Zipped && !String.IsNullOrEmpty(tempPath))
                if (Directory.Exists(tempPath) && exportHandler.Info.IsQTerm)
                    Directory.Delete(tempPath, true);

            JobInfo.LogInfo(CommonProgressTexts.Done);
            JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ExportedTo"),
                exportSettings.File));
        }

        /// <summary>
        /// Keeps only languages present in the list, e.g. {en:3, de:2, fr:1} with [en, fr] gives
        /// {en:3, fr:1}.
        /// </summary>
        protected static Dictionary<string, int> FilterTermCounts(Dictionary<string, int> maximumTermCounts,
            System.Collections.ObjectModel.ReadOnlyCollection<string> languages)
        {
            return maximumTermCounts.Where(t => languages.Contains(t.Key))
                .ToDictionary(t => t.Key, t => t.Value);
        }

        private void SetupHandler()
        {
            // A custom filter criterion is pushed into the handler as a sort/filter, so the
            // handler's item list is narrowed before counting.
            if (exportSettings.Filter != null && exportSettings.Filter.Criterion != null)
                exportHandler.ChangeFilterSort(TBSortDimension.CustomFilter, TBSortOrder.Ascending,
                    new TBFilter { CustomCriterion = exportSettings.Filter.Criterion });
            exportHandler.ReturnImages = true;
        }

        private void SetItemCounts()
        {
            // Empty counts skip filtering; if the language lookup or filtering throws
            // NotImplementedException, the unfiltered counts are kept.
            termCounts = exportHandler.MaximumTermCounts;
            if (termCounts.Any())
            {
                try
                {
                    termCounts = FilterTermCounts(termCounts, exportHandler.Info.Languages.AsReadOnly());
                }
                catch (NotImplementedException)
                {
                }
            }
            if (itemCount == -1) itemCount = exportHandler.ItemCount;
            // Progress maxima use the handler count, and ExportFile advances progress once per
            // item, skipped ones included, so the bar reaches the maximum.
            JobInfo.MaxProgress = JobInfo.MaxGlobalProgress = exportHandler.ItemCount;
        }

        private void CreateStreamWriterIfNeeded()
        {
            // A writer supplied through the provider settings is used as is and left open after
            // the export.
            if (ProviderSettings.WriterToUse != null) return;
            closeWriter = true;

            // The file is overwritten, not appended to; the configured encoding is applied only
            // when the provider asks for it.
            if (exportProvider.UseEncoding)
                ProviderSettings.WriterToUse = new StreamWriter(fileName, false, exportSettings.Encoding);
            else
                ProviderSettings.WriterToUse = new StreamWriter(fileName, false);
        }

        // ReSharper disable once UnusedMethodReturnValue.Local // The returned object is used by the caller in the context of a using directive.
        private IDisposable CreateTempZipFoldersIfNeeded(out string tempPath)
        {
            // fileName starts as the final output path, and the branches below redirect it when
            // zipping.
            tempPath = null;
            fileName = exportSettings.File;

            if (!exportSettings.Zipped) return null;

            IDisposable result = null;
            if (exportHandler.Info.IsQTerm)
            {
                // QTerm stages next to the output, e.g. "out.zip" stages in "out.zip.tmp".
                tempPath = exportSettings.File + ".tmp";
            }
            else
            {
                // we have to create our own temporary folders in the temp folder.
                result = Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempPath);
            }

            // The "attachment" subfolder must exist before ExportImage writes image files into it.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(tempPath, "attachment"));
            // The staged CSV takes its base name from FileNameInZip with a .csv extension, e.g.
            // "glossary.txt" becomes tempPath\glossary.csv; that name also becomes the first zip
            // entry.
            fileName = System.IO.Path.ChangeExtension(
                System.IO.Path.Combine(tempPath, System.IO.Path.GetFileNameWithoutExtension(exportSettings.FileNameInZip)),
                ".csv");
            files = new List<string> { Path.GetFileName(fileName) };

            return result;
        }

        private void ExportFile()
        {
            try
            {
                exportProvider.Configure(ProviderSettings);
                var fieldExporters = BuildFieldExporters(exportSettings.EntryOptions);

                if (exportSettings.WriteHeader)
                {
                    var headerCellContents = ExportHeaders(fieldExporters);
                    foreach (var headerCellContent in headerCellContents)
                    {
                        exportProvider.WriteHeaderCell(headerCellContent.Content);
                    }
                }
                // EndHeaderRow runs whether or not header cells were written, so content rows
                // always follow a closed header row.
                exportProvider.EndHeaderRow();

                // Stops at the smaller of the count taken at setup and the handler's current
                // count, or as soon as the job is cancelled.
                for (int i = 0; i < itemCount && i < exportHandler.ItemCount && !JobInfo.IsCancelled; i++)
                {
                    TBEntry entry = exportHandler.GetItemEntry(i);

                    // An entry qualifies if any of its languages has at least one term, counting
                    // every language when no language list is set. For example, with Languages =
                    // [de], an entry whose only terms are English is skipped.
                    bool includeEntry = entry != null && entry.Languages
                        .WhereLanguage(lang => (exportSettings.Languages == null ||
                                exportSettings.Languages.Length == 0 ||
                                exportSettings.Languages.Contains(lang.Key)) && lang.Value.Terms.Count > 0)
                        .Any();

                    // With no evaluator every qualifying entry is written; otherwise the entry's
                    // ID must satisfy the evaluator.
                    if (entry != null && includeEntry && (dbPropCriterionEvaluator == null || dbPropCriterionEvaluator.IsTrue(entry.ID)))
                    {
                        // Multiline writes one row per term; single-line writes the whole entry as
                        // one row.
                        if (exportSettings.Multiline)
                        {
                            var rows = ExportMultiRow(entry, fieldExporters);
                            foreach (var row in rows)
                            {
                                foreach (var cell in row)
                                {
                                    exportProvider.WriteContentCell(cell);
                                }
                                exportProvider.EndContentRow();
                            }
                        }
                        else
                        {

                            var contentCellContents = ExportRow(entry, fieldExporters);
                            foreach (var contentCellContent in contentCellContents)
                            {
                                exportProvider.WriteContentCell(contentCellContent);
                            }
                            exportProvider.EndContentRow();
                        }
                    }
                    JobInfo.CurrentProgress++;
                    JobInfo.CurrentGlobalProgress++;
                }

                exportProvider.EndFile();
            }
            catch (Exception ex)
            {
                // Errors from configuring, writing or ending the file go to handleException, and
                // the finally block still runs.
                handleException(ex);
            }
            finally
            {
                // The writer is closed and the provider disposed even on failure, so the staged
                // CSV is complete and released before WrapUpZipFileIfNeeded reads it.
                if (closeWriter)
                {
                    if (ProviderSettings.WriterToUse != null)
                    {
                        ProviderSettings.WriterToUse.Close();
                    }
                }

                exportProvider.Dispose();
            }
        }

        private void WrapUpZipFileIfNeeded()
        {
            if (!exportSettings.Zipped)
                return;

            // Builds the zip at the final output path from every file in the files list, read from
            // tempPath. Entry names keep their relative form, e.g. "attachment\\1_x.png".
            using (var s = new ZipOutputStream(File.Create(exportSettings.File)))
            {
                s.UseZip64 = UseZip64.Off;
                s.SetLevel(9);

                foreach (var file in files)
                {
                    // IsUnicodeText stores entry names as UTF-8, so non-ASCII file names survive.
                    s.PutNextEntry(new ZipEntry(file) { IsUnicodeText = true });

                    using (var fileStream = File.OpenRead(Path.Combine(tempPath, file)))
                        IOHelper.CopyStreamToStream(fileStream, s);
                }
                s.Flush();
                s.Finish();
                s.Close();
            }
        }

        /// <summary>
        /// Yields one row per term of each exported language. Entry-level cells other than ID
        /// appear only in the entry's first row, and language-level cells other than Language only
        /// in that language's first row. For example, en with two terms and de with one gives three
        /// rows. Row 2 has only ID and Language filled outside the term cells. Row 3 repeats ID and
        /// has de's language cells filled.
        /// </summary>
        protected CellContent[][] ExportMultiRow(TBEntry entry, CsvFieldExporter[] fieldExporters)
        {
            bool firstLanguage = true;
            List<CellContent[]> contentRows = new List<CellContent[]>();
            foreach (var item in entry.Languages)
            {
                if (exportOnlySpecificLanguages && !exportSettings.Languages.Contains(item.Language)) continue;
                bool firstTerm = true;
                for (int termIndex = 0; termIndex < item.Terms.Count; termIndex++)
                {
                    var cells = new CellContent[fieldExporters.Length];
                    for (int j = 0; j < cells.Length; j++)
                    {
                        var fieldExporter = fieldExporters[j];
                        if ((fieldExporter is CsvEntryLevelFieldExporter && fieldExporter.FieldName != "ID" && !firstLanguage)
                            || (fieldExporter is CsvLanguageLevelFieldExporter && fieldExporter.FieldName != "Language" && !firstTerm))
                        {
                            // entry level fields only in the first row of the entry
                            // language level fields only in the first row of the language
                            cells[j] = new CellContent("");
                            continue;
                        }
                        cells[j] = fieldExporter.ExportMultirowField(entry, item.Language, termIndex);
                    }
                    // Both flags clear after the first row, so "firstLanguage" in effect means the
                    // first row of the entry.
                    firstTerm = firstLanguage = false;
                    contentRows.Add(cells);
                }
            }

            return contentRows.ToArray();
        }

        /// <summary>
        /// One cell per column exporter, in the same order as the header row.
        /// </summary>
        protected CellContent[] ExportRow(TBEntry entry, CsvFieldExporter[] fieldExporters)
        {
            var fields = new CellContent[fieldExporters.Length];
            for (int i = 0; i < fieldExporters.Length; i++)
            {
                fields[i] = fieldExporters[i].ExportField(entry);
            }
            return fields;
        }

        protected CellContent[] ExportHeaders(CsvFieldExporter[] fieldExporters)
        {
            var fields = new CellContent[fieldExporters.Length];
            for (int i = 0; i < fieldExporters.Length; i++)
            {
                fields[i] = new CellContent(fieldExporters[i].HeaderName);
            }
            return fields;
        }

        /// <summary>
        /// Rewrites ColumnHeader on the node and recursively on every child of composite nodes.
        /// string.Replace rejects an empty oldString, so an empty one instead prefixes newString to
        /// each header.
        /// </summary>
        public void RenameOptionsSubTree(CSVExportElementOptions root, string oldString, string newString)
        {
            if (oldString.Length > 0)
            {
                root.ColumnHeader = root.ColumnHeader.Replace(oldString, newString);
            }
            else
            {
                root.ColumnHeader = newString + root.ColumnHeader;
            }

            var composite = root as CSVExportCompositeOptionsBase;
            if (composite != null)
            {
                foreach (CSVExportElementOptions child in composite.Children)
                {
                    RenameOptionsSubTree(child, oldString, newString);
                }
            }
        }

        /// <summary>
        /// converts a simple language node description high level prefix node 
        /// to a specific implementation for a given language. (by selective cloning)        
        /// </summary>
        /// <param name="lang">the _Simple_ language node to be cloned</param>
        /// <param name="language">the language for the newly copied language</param>
        /// <param name="termCount">the number of terms for this language</param>
        private CSVExportLanguageOptions ExtendSimpleLanguageOptions(CSVExportLanguageOptions lang, string language, int termCount)
        {
            CSVExportLanguageOptions result = (CSVExportLanguageOptions)lang.Clone();
            // renaming...
            result.Language = language;
            if (exportSettings.Multiline)
            {
                // The more specific "[Language]_Def" is replaced before the plain "[Language]",
                // because otherwise the shorter placeholder would consume its prefix. Multiline
                // uses fixed labels because the language is written in its own Language column.
                RenameOptionsSubTree(result, @"[Language]_Def", @"Language_Definition");
                RenameOptionsSubTree(result, @"[Language]", @"Term");
            }
            else
            {
                RenameOptionsSubTree(result, @"[Language]", result.ShortTitle);
            }
            // cloning the term nodes...
            foreach (CSVExportElementOptions CSVHeader in result.Children)
            {
                CSVExportTermOptions TermPrefix = CSVHeader as CSVExportTermOptions;
                if (TermPrefix != null)
                {
                    // Replaces the first term template with termCount clones at the same position,
                    // with TermIndex 0..termCount-1. A count of 0 removes the template, leaving no
                    // term columns for that language.
                    int childIndex = result.Children.IndexOf(CSVHeader);
                    result.Children.RemoveAt(childIndex);
                    for (int i = 0; i < termCount; i++)
                    {
                        CSVExportTermOptions newTerm = (CSVExportTermOptions)TermPrefix.Clone();
                        newTerm.TermIndex = i;
                        RenameOptionsSubTree(newTerm, @"[Term]", newTerm.ShortTitle);
                        result.Children.Insert(childIndex++, newTerm);
                    }
                    // The loop must stop after modifying Children, since continuing a foreach over
                    // a changed List throws.
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the first language template with one extended clone per entry in termCounts, in
        /// dictionary order. SetItemCounts must therefore run first; empty counts leave no language
        /// columns.
        /// </summary>
        public CSVExportEntryOptions ExtendSimpleOptionsTree(CSVExportEntryOptions root)
        {
            CSVExportEntryOptions result = (CSVExportEntryOptions)root.Clone();
            foreach (CSVExportElementOptions CSVHeader in result.Children)
            {
                CSVExportLanguageOptions LanguagePrefix = CSVHeader as CSVExportLanguageOptions;
                if (LanguagePrefix != null)
                {
                    int childIndex = result.Children.IndexOf(CSVHeader);
                    result.Children.RemoveAt(childIndex);
                    foreach (var lang in termCounts)
                    {
                        result.Children.Insert(childIndex++, ExtendSimpleLanguageOptions(LanguagePrefix, lang.Key, lang.Value));
                    }
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the cell text for an image: "" when there is none or its resource is missing,
        /// null when no handler is set, otherwise a file name. The image is loaded from the handler
        /// on first use.
        /// </summary>
        public virtual string ExportImage(TBSatelliteProxy<TBImage> image)
        {
            if (image == null)
            {
                return "";
            }
            if (null == exportHandler)
            {
                return null;
            }
            if (!image.IsLoaded)
            {
                image.LoadResource((TBImage)exportHandler.GetSatelliteResource(image.ID));
            }
            if (image.IsMissing)
            {
                return "";
            }
            //Zip, starts the caching of the images into the temporary folder.
            if (exportSettings.Zipped && (null != files))
            {
                // Prefixing with the current file count keeps names unique, e.g. with only the CSV
                // listed the first image becomes "1_<name>".
                string fn = files.Count.ToString() + "_" + image.RecommendedFilename;
                files.Add("attachment\\" + fn);
                using (var fs = new FileStream(Path.Combine(tempPath, "attachment", fn), FileMode.Create))
                {
                    image.Data.ImageBytes.WriteTo(fs);
                }
                return "attachment\\" + fn;
            }
            //Not Zip, only the recommended file name of the image is exported.
            return image.RecommendedFilename;
        }

        /// <summary>
        /// Groups several term-level fields of one term into a single column exporter; each inner
        /// field must be a CSVExportFieldOptions or the cast throws.
        /// </summary>
        private CsvMultiFieldExporter CreateTermMultiFields(string language, int termIndex, CSVExportMultiFieldOptions multiFieldOptions)
        {
            var result = CsvMultiFieldExporter.Create(multiFieldOptions);

            foreach (CSVExportElementOptions child in multiFieldOptions.InnerFields)
            {
                result.InnerExporters.Add(CsvTermLevelFieldExporter.Create((CSVExportFieldOptions)child, language, termIndex, ExportImage));
            }

            return result;
        }

        /// <summary>
        /// Adds columns for one term template; children not marked Export are skipped, and types
        /// other than multi-field or field raise TBAppException.
        /// </summary>
        private void AddTermFields(List<CsvFieldExporter> fieldExporters, string language, CSVExportTermOptions termOptions)
        {
            foreach (CSVExportElementOptions field in termOptions.Children)
            {
                if (!field.Export) continue;

                var multiField = field as CSVExportMultiFieldOptions;
                if (multiField != null)
                {
                    fieldExporters.Add(CreateTermMultiFields(language, termOptions.TermIndex, multiField));
                    continue;
                }
                var fieldOptions = field as CSVExportFieldOptions;
                if (fieldOptions != null)
                {
                    fieldExporters.Add(CsvTermLevelFieldExporter.Create(fieldOptions, language, termOptions.TermIndex, ExportImage));
                    continue;
                }
                else
                {
                    throw new TBAppException("Unexpected type among children of CSVExportTermOptions object.");
                }
            }
        }

        /// <summary>
        /// In multiline mode only the first exported term template adds columns, because each row
        /// carries one term; single-line adds columns for every term clone.
        /// </summary>
        private void AddLanguageFields(List<CsvFieldExporter> fieldExporters, CSVExportLanguageOptions languageOptions)
        {
            bool terms = false;
            foreach (CSVExportElementOptions field in languageOptions.Children)
            {
                if (!field.Export) continue;

                var termPrefix = field as CSVExportTermOptions;
                if (termPrefix != null)
                {
                    if (!exportSettings.Multiline || !terms)
                    {
                        AddTermFields(fieldExporters, languageOptions.Language, termPrefix);
                        terms = true;
                    }
                    continue;
                }
                var fieldOptions = field as CSVExportFieldOptions;
                if (fieldOptions != null)
                {
                    fieldExporters.Add(CsvLanguageLevelFieldExporter.Create(fieldOptions,
                        languageOptions.Language, ExportImage));
                    continue;
                }
                throw new TBAppException("Unexpected type among children of CSVExportLanguageOptions object.");
            }
        }

        /// <summary>
        /// Produces the ordered column exporters used for both header and content rows.
        /// </summary>
        protected CsvFieldExporter[] BuildFieldExporters(CSVExportEntryOptions entryOptions)
        {
            if (exportSettings.Multiline)
            {
                // In multiline mode a "Language" column is inserted into the caller's tree before
                // the first term template, so every cloned language carries it. The tree must
                // contain a language node with a term node.
                var language = (CSVExportLanguageOptions)entryOptions.Children.Find(o => o is CSVExportLanguageOptions);
                int index = language.Children.FindIndex(o => o is CSVExportTermOptions);
                language.Children.Insert(index, new CSVExportFieldOptions(true, "Language", "Language"));
            }

            entryOptions = ExtendSimpleOptionsTree(entryOptions);
            var resultList = new List<CsvFieldExporter>();

            bool languages = false;
            foreach (CSVExportElementOptions field in entryOptions.Children)
            {
                if (!field.Export) continue;

                var languagePrefix = field as CSVExportLanguageOptions;
                if (languagePrefix != null)
                {
                    // In multiline mode only the first accepted language adds columns, since rows
                    // hold one language at a time; single-line adds a column group per language,
                    // limited to the selected ones when exportOnlySpecificLanguages is set.
                    if ((!exportSettings.Multiline || !languages)
                        && (!exportOnlySpecificLanguages || exportSettings.Languages.Contains(languagePrefix.Language)))
                    {
                        AddLanguageFields(resultList, languagePrefix);
                        languages = true;
                    }
                    continue;
                }
                var fieldOptions = field as CSVExportFieldOptions;
                if (fieldOptions != null)
                {
                    resultList.Add(CsvEntryLevelFieldExporter.Create(fieldOptions, ExportImage));
                    continue;
                }
                throw new TBAppException("Unexpected type among children of CSVExportEntryOptions object.");
            }
            return resultList.ToArray();
        }
    }
}
