/*
 * Exports the entries of a termbase handler as rows of cells through a pluggable cell-based
 * provider, optionally packing the output and any exported images into a zip archive. Export is
 * the entry point: it stores the provider, settings, handler and evaluator in fields, applies the
 * configured filter to the handler, reads per-language term counts, then writes the file and, when
 * zipped, builds the archive. The field exporters that turn an entry into cells come from the
 * options tree, which is first expanded to one language node per counted language and one term
 * node per term slot. Image fields call back into ExportImage, which copies image bytes into the
 * temporary attachment folder and records them in the files list for the archive.
 */
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace RentaZo.Termbase.CellBased.Legacy
{
    /// <summary>
    /// Subclasses must set exportSettings before Export runs, since Export and its helpers read it
    /// without a null check; termCounts is filled during Export and is what ExtendSimpleOptionsTree
    /// expands over.
    /// </summary>
    public abstract class CellBasedExporterBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Language key to term slot count; ExtendSimpleOptionsTree creates one language column
        /// group per key, with that many term groups inside it.
        /// </summary>
        protected Dictionary<string, int> termCounts;

        protected ITBExportHandler exportHandler;

        /// <summary>
        /// When true, languages absent from exportSettings.Languages are skipped both when building
        /// field exporters and when producing multi-line rows.
        /// </summary>
        protected bool exportOnlySpecificLanguages;

        /// <summary>
        /// Names, relative to tempPath, of the files packed into the zip: the exported cell file
        /// first, then each image written by ExportImage; it is set up only for zipped exports.
        /// </summary>
        protected List<string> files;

        protected CSVExportConfiguration exportSettings;

        private ICellBasedTBExportProvider exportProvider;

        private CellBasedTBProviderSettings providerSettings;

        private IDbPropCriterionEvaluator dbPropCriterionEvaluator;

        /// <summary>
        /// Number of entries to export starting at startItemPos; -1 means not yet decided, and
        /// setItemCounts then takes the handler's full item count.
        /// </summary>
        private int itemCount;
        private int startItemPos;
        /// <summary>
        /// True only when this class opened the writer itself, so the finally in exportFile closes
        /// just a writer it owns.
        /// </summary>
        private bool closeWriter;

        /// <summary>
        /// Path the writer is opened on: the target file itself, or a .csv inside tempPath for
        /// zipped exports.
        /// </summary>
        private string fileName;
        private string tempPath;

        protected CellBasedTBProviderSettings providerSettingsProp
        {
            get
            {
                return providerSettings;
            }
            set
            {
                providerSettings = value;
            }
        }

        public CellBasedExporterBase()
        {
            itemCount = -1;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("TB.Export.Description");
        }

        /// <summary>
        /// Order matters here: the handler is filtered before the counts are read, and the writer
        /// is created only inside the using block because, for zipped exports, fileName points into
        /// the temporary folder just created. Disposing the using block removes the scoped temp
        /// folder of a non-QTerm export after the archive is written; a non-zipped export yields
        /// null, which using accepts.
        /// </summary>
        public void Export(ICellBasedTBExportProvider exportProvider,
            CellBasedTBProviderSettings providerSettings, ITBExportHandler exportHandler, IDbPropCriterionEvaluator dbPropCriterionEvaluator)
        {
            // The evaluator is consulted per entry ID in exportFile, so a filter without one is
            // rejected before any state is changed.
            if (exportSettings.Filter != null && dbPropCriterionEvaluator == null)
            {
                throw new ArgumentException("dbPropCriterionEvaluator cannot be null when filter is specified.");
            }

            this.exportProvider = exportProvider;
            this.providerSettings = providerSettings;
            this.exportHandler = exportHandler;
            this.dbPropCriterionEvaluator = dbPropCriterionEvaluator;

            // The placeholder string will be formatted to either become TB.ExportXLSX.Message or TB.ExportCSV.Message.
            JobInfo.LogInfoLocalized(ExceptionMessageSources.Undefined, "TB.Export" + exportProvider.DialogTextKey + ".Message");
            JobInfo.LogInfo(CommonProgressTexts.Preparing);

            setupHandler();
            setItemCounts();

            using (createTempZipFoldersIfNeeded(out tempPath))
            {
                createStreamWriterIfNeeded();
                exportFile();
                wrapUpZipFileIfNeeded();
            }

            // Only the QTerm case needs this manual deletion, because its temp folder is the .tmp
            // directory beside the target, which no scope object owns.
            if (exportSettings.Zipped
                && !string.IsNullOrEmpty(tempPath)
                && Directory.Exists(tempPath)
                && exportHandler.Info.IsQTerm)
            {
                // exportHandler becomes disposed only after exportFile() terminates. This causes a problem for qterm.dll-based exports, because in
                // their case, the satellite resources will be disposed with exportHandler, so any images we export from the satellites will be gone.
                // That's why we first clean up the archive contents, then delete the image directory.
                Directory.Delete(tempPath, recursive: true);
            }

            JobInfo.LogInfo(CommonProgressTexts.Done);
            JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ExportedTo", null), exportSettings.File));
        }

        /// <summary>
        /// Keeps only the counts whose language is listed; for example {en:3, de:2, fr:1} with
        /// languages [en, fr] gives {en:3, fr:1}. Listed languages that have no count are not
        /// added.
        /// </summary>
        protected static Dictionary<string, int> FilterTermCounts(Dictionary<string, int> maximumTermCounts, ReadOnlyCollection<string> languages)
        {
            // Event though we know that ApplyFilter is executed in LexSelector in the tblexselector project,
            // that won't help, because we'll be enumerating over languages that exist in the *filtered* settings,
            // not those belonging to the TB in-context. The consequence is that we'll end up adding languages that
            // exist in the source TB (and thus are in termCounts), but not in the filtered one. So the filtering
            // won't be magically taken care of by the filtering that happens in the tblexselector project.
            return (from t in maximumTermCounts
                    where languages.Contains(t.Key)
                    select t).ToDictionary(t => t.Key, t => t.Value);
        }

        /// <summary>
        /// Utility function that does three things.
        /// 1. Sets up the entry criterion of the handler.
        /// 2. Specifies that the handler must return images.
        /// 3. Causes the <see cref="ITBExportHandler.ApplyFilter"/> function on the handler to be executed.
        /// </summary>
        private void setupHandler()
        {
            // Without a criterion the handler's current filter and sort are left unchanged; with
            // one, entries are also sorted by ascending ID.
            if (exportSettings.Filter != null && exportSettings.Filter.Criterion != null)
            {
                exportHandler.ChangeFilterSort(TBSortDimension.ID, TBSortOrder.Ascending, new TBFilter() { CustomCriterion = exportSettings.Filter.Criterion });
            }

            exportHandler.ReturnImages = true;
        }

        private void setItemCounts()
        {
            // Allow overriding the handler's MaximumTermCounts property by setting the termCounts property.
            termCounts = exportHandler.MaximumTermCounts;

            // An empty dictionary is kept as it is.
            if (termCounts.Any())
            {
                try
                {
                    // If exportHandler is a filtered-and-sorted handler, this would throw a NotImplementedException.
                    termCounts = FilterTermCounts(termCounts, exportHandler.Info.Languages.AsReadOnly());
                }
                catch (NotImplementedException)
                {
                    // In case of a filtered-and-sorted TB the unfiltered term counts are kept.
                }
            }

            if (itemCount == -1)
            {
                itemCount = exportHandler.ItemCount;
            }

            // Progress is advanced for every handler index the export loop visits, skipped entries
            // included, so the maximum is the handler's count rather than itemCount.
            JobInfo.MaxProgress = JobInfo.MaxGlobalProgress = exportHandler.ItemCount; // NOT the item count we want to export.
        }

        private void createStreamWriterIfNeeded()
        {
            // A writer supplied by the caller is used as is and left open afterwards.
            if (providerSettings.WriterToUse == null)
            {
                closeWriter = true;

                if (exportProvider.UseEncoding)
                {
                    providerSettings.WriterToUse = new StreamWriter(fileName, append: false, encoding: exportSettings.Encoding);
                }
                else
                {
                    // Without an explicit encoding StreamWriter writes UTF-8.
                    providerSettings.WriterToUse = new StreamWriter(fileName, append: false);
                }
            }
        }

        /// <summary>
        /// Returns the object whose disposal removes the temporary folder, or null when there is
        /// none, and sets fileName for createStreamWriterIfNeeded.
        /// </summary>
        private IDisposable createTempZipFoldersIfNeeded(out string tempPath)
        {
            tempPath = null;
            fileName = exportSettings.File;

            // Non-zipped exports write straight into the target file and need no folders.
            if (!exportSettings.Zipped)
            {
                return null;
            }

            IDisposable tempFolder = null;

            // Non-QTerm handlers get a scoped temp folder that is deleted when the returned object
            // is disposed; QTerm handlers use a .tmp folder next to the target, which Export
            // removes later.
            if (!exportHandler.Info.IsQTerm)
            {
                tempFolder = TempPathHelper.GetTempFolderForScope(out tempPath, null);
            }
            else
            {
                tempPath = exportSettings.File + ".tmp";
            }

            // Creating the attachment subfolder also creates tempPath itself, where the cell file
            // and images are written.
            Directory.CreateDirectory(Path.Combine(tempPath, "attachment"));

            // The inner file always gets a .csv extension, e.g. FileNameInZip "terms.zip" gives
            // terms.csv inside tempPath; its name becomes the first entry of files.
            fileName = Path.ChangeExtension(Path.Combine(tempPath, Path.GetFileNameWithoutExtension(exportSettings.FileNameInZip)), ".csv");
            files = new List<string> { Path.GetFileName(fileName) };

            return tempFolder;
        }

        /// <summary>
        /// Writes the header row and then one or more rows per qualifying entry through the
        /// provider. Any exception goes to handleException instead of propagating from here, and
        /// the finally closes a writer this class opened and disposes the provider whether or not
        /// writing succeeded.
        /// </summary>
        private void exportFile()
        {
            CSVFieldExporter[] fieldExporters;

            try
            {
                exportProvider.Configure(providerSettings);
                // Building the exporters expands the options tree from termCounts, so
                // setItemCounts must have run first.
                fieldExporters = BuildFieldExporters(exportSettings.EntryOptions);

                if (exportSettings.WriteHeader)
                {
                    foreach (CellContent content in ExportHeaders(fieldExporters))
                    {
                        exportProvider.WriteHeaderCell(content.Content);
                    }
                }

                // The header row is ended even when WriteHeader is false, so the provider always
                // leaves the header phase before the first content cell.
                exportProvider.EndHeaderRow();

                // Stops at the end of the requested range, at the handler's end, or as soon as the
                // job is cancelled; rows already written stay, and EndFile still runs.
                for (int i = startItemPos; i < startItemPos + itemCount && i < exportHandler.ItemCount && !JobInfo.IsCancelled; ++i)
                {
                    TBEntry entry = exportHandler.GetItemEntry(i);
                    // An entry qualifies only if at least one of its languages with terms is
                    // selected; a null or empty selection means any language.
                    bool hasLanguage = entry != null && entry.Languages.WhereLanguage(lang => (exportSettings.Languages == null || exportSettings.Languages.Length == 0 || exportSettings.Languages.Contains(lang.Key)) && lang.Value.Terms.Count > 0).Any();

                    // Entries rejected here still advance progress below.
                    if (entry != null && hasLanguage
                        && (dbPropCriterionEvaluator == null || dbPropCriterionEvaluator.IsTrue(entry.ID)))
                    {
                        if (!exportSettings.Multiline)
                        {
                            CellContent[] contents = ExportRow(entry, fieldExporters);

                            foreach (CellContent content in contents)
                            {
                                exportProvider.WriteContentCell(content);
                            }

                            exportProvider.EndContentRow();
                        }
                        else
                        {
                            CellContent[][] contentsM = ExportMultiRow(entry, fieldExporters);

                            foreach (CellContent[] contents in contentsM)
                            {
                                foreach (CellContent content in contents)
                                {
                                    exportProvider.WriteContentCell(content);
                                }

                                exportProvider.EndContentRow();
                            }
                        }
                    } // if (entry != null...

                    JobInfo.CurrentProgress++;
                    JobInfo.CurrentGlobalProgress++; // Otherwise we are at 100% by the time we're done.
                }

                exportProvider.EndFile();
            }
            catch (Exception x)
            {
                handleException(x);
            }
            finally
            {
                if (closeWriter)
                {
                    providerSettings.WriterToUse?.Close();
                }

                exportProvider.Dispose();
            }
        }

        /// <summary>
        /// Packs every name in files, read from tempPath, into a new archive at the target path,
        /// keeping the relative names, such as the attachment paths, as entry names.
        /// </summary>
        private void wrapUpZipFileIfNeeded()
        {
            if (!exportSettings.Zipped)
            {
                return;
            }

            using (ZipOutputStream output = new ZipOutputStream(File.Create(exportSettings.File)))
            {
                // Zip64 is turned off and level 9 asks for maximum compression.
                output.UseZip64 = UseZip64.Off;
                output.SetLevel(9);

                foreach (string file in files)
                {
                    // IsUnicodeText marks the entry name as UTF-8 so non-ASCII file names keep
                    // their characters.
                    output.PutNextEntry(new ZipEntry(file) { IsUnicodeText = true });
                    using (FileStream inputStream = File.OpenRead(Path.Combine(tempPath, file)))
                    {
                        IOHelper.CopyStreamToStream(inputStream, output);
                    }
                }

                output.Flush();
                output.Finish();
                output.Close();
            }
        }

        /// <summary>
        /// Produces one row per term across the entry's languages. Entry-level cells are filled
        /// only in the first row and language-level cells only in a language's first row, except
        /// that ID and Language repeat in every row. For en terms A, B and de term C: row A is
        /// full; row B blanks entry fields but ID and language fields but Language; row C blanks
        /// entry fields but ID yet fills the de language fields. A language without terms adds no
        /// row.
        /// </summary>
        protected CellContent[][] ExportMultiRow(TBEntry entry, CSVFieldExporter[] fieldExporters)
        {
            bool first = true;

            List<CellContent[]> contents = new List<CellContent[]>();

            foreach (TBItem language in entry.Languages)
            {
                if (exportOnlySpecificLanguages && !exportSettings.Languages.Contains(language.Language))
                {
                    // only export specified languages
                    continue;
                }

                bool samelanguage = true;
                for (int jlt = 0; jlt < language.Terms.Count; jlt++)
                {
                    CellContent[] content = new CellContent[fieldExporters.Length];
                    for (int i = 0; i < content.Length; i++)
                    {
                        CSVFieldExporter fieldExporter = fieldExporters[i];
                        if (((fieldExporter is CSVEntryLevelFieldExporter) && (fieldExporter.FieldName != "ID" && (!first)))
                            || ((fieldExporter is CSVLanguageLevelFieldExporter) && (fieldExporter.FieldName != "Language" && (!samelanguage))))
                        {
                            content[i] = new CellContent("");
                            continue;
                        }
                        content[i] = fieldExporter.ExportMultirowField(entry, language.Language, jlt);
                    }
                    // Both flags clear after a row; samelanguage is set back to true when the next
                    // language starts.
                    samelanguage = first = false;
                    contents.Add(content);
                } // foreach (TBTerm term in language)
            }
            return contents.ToArray();
        }

        /// <summary>
        /// One cell per field exporter in exporter order, so the row lines up with the header from
        /// ExportHeaders.
        /// </summary>
        protected CellContent[] ExportRow(TBEntry entry, CSVFieldExporter[] fieldExporters)
        {
            CellContent[] contents = new CellContent[fieldExporters.Length];
            for (int i = 0; i < fieldExporters.Length; ++i)
            {
                contents[i] = fieldExporters[i].ExportField(entry);
            }

            return contents;
        }


        protected CellContent[] ExportHeaders(CSVFieldExporter[] fieldExporters)
        {
            CellContent[] contents = new CellContent[fieldExporters.Length];
            for (int i = 0; i < fieldExporters.Length; ++i)
            {
                contents[i] = new CellContent(fieldExporters[i].HeaderName);
            }

            return contents;
        }

        /// <summary>
        /// Changes the column headers of a node and all its descendants in place. With an empty
        /// oldString, newString is prefixed instead, since string.Replace rejects an empty search
        /// string; e.g. "" and "en_" turn "Term" into "en_Term".
        /// </summary>
        public void RenameOptionsSubTree(CSVExportElementOptions root, string oldString, string newString)
        {
            if (oldString.Length > 0)
            {
                root.ColumnHeader = root.ColumnHeader.Replace(oldString, newString);
            }
            else
            {
                root.ColumnHeader = (newString + root.ColumnHeader);
            }
            if (root is CSVExportCompositeOptionsBase)
            {
                foreach (CSVExportElementOptions child in ((CSVExportCompositeOptionsBase)root).Children)
                {
                    RenameOptionsSubTree(child, oldString, newString);
                }
            }
        }

        /// <summary>
        /// Returns a clone set to one language whose first term node is replaced, in the same
        /// position, by termCount clones with TermIndex 0 to termCount-1; a count of zero removes
        /// the term node. In multi-line mode the "[Language]_Def" rename must run before the
        /// "[Language]" one, or that header would become "Term_Def".
        /// </summary>
        private CSVExportLanguageOptions ExtendSimpleLanguageOptions(CSVExportLanguageOptions lang, string language, int termCount)
        {
            CSVExportLanguageOptions lang2 = (CSVExportLanguageOptions)lang.Clone();
            lang2.Language = language;

            if (exportSettings.Multiline)
            {
                RenameOptionsSubTree(lang2, "[Language]_Def", "Language_Definition");
                RenameOptionsSubTree(lang2, "[Language]", "Term");
            }
            else
            {
                RenameOptionsSubTree(lang2, "[Language]", lang2.ShortTitle);
            }
            foreach (CSVExportElementOptions child in lang2.Children)
            {
                if (child is CSVExportTermOptions)
                {
                    CSVExportTermOptions originalTerm = (CSVExportTermOptions)child;
                    int indexOfChild = lang2.Children.IndexOf(child);
                    lang2.Children.RemoveAt(indexOfChild);
                    for (int term = 0; term < termCount; ++term)
                    {
                        CSVExportTermOptions term2 = (CSVExportTermOptions)originalTerm.Clone();
                        term2.TermIndex = term;
                        RenameOptionsSubTree(term2, "[Term]", term2.ShortTitle);
                        lang2.Children.Insert(indexOfChild++, term2);
                    }
                    // Breaking right after the list was changed ends the enumeration, which a List
                    // enumerator would otherwise reject on its next step; only the first term node
                    // is expanded.
                    break;
                }
            }

            return lang2;
        }

        /// <summary>
        /// Clones the entry node and replaces its first language node with one expanded node per
        /// termCounts entry, e.g. {en:2, de:1} yields an en node with two term groups followed by a
        /// de node with one. termCounts must already be set.
        /// </summary>
        public CSVExportEntryOptions ExtendSimpleOptionsTree(CSVExportEntryOptions root)
        {
            CSVExportEntryOptions root2 = (CSVExportEntryOptions)root.Clone();

            foreach (CSVExportElementOptions child in root2.Children)
            {
                if (child is CSVExportLanguageOptions)
                {
                    int indexOfChild = root2.Children.IndexOf(child);
                    root2.Children.RemoveAt(indexOfChild);
                    foreach (var language in termCounts)
                    {
                        root2.Children.Insert(indexOfChild++, ExtendSimpleLanguageOptions((CSVExportLanguageOptions)child, language.Key, language.Value));
                    }

                    break;
                }
            }

            return root2;
        }

        /// <summary>
        /// Returns the text for an image cell: empty for no image or a missing resource, null
        /// without a handler, the archive-relative path for zipped exports, otherwise the image's
        /// recommended file name. The resource is loaded from the handler on first use.
        /// </summary>
        public virtual string ExportImage(TBSatelliteProxy<TBImage> image)
        {
            if (image == null)
            {
                return "";
            }

            if (exportHandler == null)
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

            if (exportSettings.Zipped && files != null)
            {
                // Prefixing the current count of files keeps names unique: with only the cell file
                // listed the first image becomes 1_name, the next 2_name.
                string s = files.Count.ToString() + "_" + image.RecommendedFilename;
                files.Add("attachment\\" + s);
                using (FileStream fs = new FileStream(Path.Combine(tempPath, "attachment", s), FileMode.Create))
                    image.Data.ImageBytes.WriteTo(fs);

                return "attachment\\" + s;
            }

            return image.RecommendedFilename;
        }

        /// <summary>
        /// Builds a composite exporter whose inner exporters each read one field of the same term
        /// slot of one language.
        /// </summary>
        private CSVMultiFieldExporter CreateTermMultiFields(string language, int termIndex, CSVExportMultiFieldOptions multiFieldOptions)
        {
            CSVMultiFieldExporter term = CSVMultiFieldExporter.Create(multiFieldOptions);
            foreach (CSVExportElementOptions options in multiFieldOptions.InnerFields)
            {
                term.InnerExporters.Add(CSVTermLevelFieldExporter.Create((CSVExportFieldOptions)options, language, termIndex, ExportImage));
            }
            return term;
        }

        /// <summary>
        /// Adds exporters for the exported children of a term node; any child that is neither a
        /// multi-field nor a field option throws.
        /// </summary>
        private void AddTermFields(List<CSVFieldExporter> fieldExporters, string language, CSVExportTermOptions termOptions)
        {
            foreach (CSVExportElementOptions child in termOptions.Children)
            {
                if (!child.Export)
                {
                    continue;
                }
                if (child is CSVExportMultiFieldOptions)
                {
                    fieldExporters.Add(CreateTermMultiFields(language, termOptions.TermIndex, (CSVExportMultiFieldOptions)child));
                    continue;
                }
                if (child is CSVExportFieldOptions)
                {
                    fieldExporters.Add(CSVTermLevelFieldExporter.Create((CSVExportFieldOptions)child, language, termOptions.TermIndex, ExportImage));
                    continue;
                }
                throw new TBAppException("Unexpected type among children of CSVExportTermOptions object.");
            }
        }

        /// <summary>
        /// In multi-line mode only the first exported term node becomes exporters, because each row
        /// then holds a single term; single-line mode adds every term node.
        /// </summary>
        private void AddLanguageFields(List<CSVFieldExporter> fieldExporters, CSVExportLanguageOptions languageOptions)
        {
            bool firstTerm = false;
            foreach (CSVExportElementOptions child in languageOptions.Children)
            {
                if (!child.Export)
                {
                    continue;
                }
                if (child is CSVExportTermOptions)
                {
                    if (!exportSettings.Multiline || !firstTerm)
                    {
                        AddTermFields(fieldExporters, languageOptions.Language, (CSVExportTermOptions)child);
                        firstTerm = true;
                    }
                    continue;
                }
                if (child is CSVExportFieldOptions)
                {
                    fieldExporters.Add(CSVLanguageLevelFieldExporter.Create((CSVExportFieldOptions)child, languageOptions.Language, ExportImage));
                    continue;
                }
                throw new TBAppException("Unexpected type among children of CSVExportLanguageOptions object.");
            }
        }

        /// <summary>
        /// In multi-line mode a Language column is inserted before the first term node of the first
        /// language node, changing the tree passed in before it is cloned and expanded. Like terms,
        /// multi-line mode then uses only the first exported language that passes the
        /// specific-language check, while single-line mode adds columns for each language. Unknown
        /// node types throw.
        /// </summary>
        protected CSVFieldExporter[] BuildFieldExporters(CSVExportEntryOptions entryOptions)
        {
            if (exportSettings.Multiline)
            {
                CSVExportLanguageOptions langOptions = (CSVExportLanguageOptions)entryOptions.Children.Find((CSVExportElementOptions o) => o is CSVExportLanguageOptions);
                int insertPos = langOptions.Children.FindIndex((CSVExportElementOptions o) => o is CSVExportTermOptions);
                langOptions.Children.Insert(insertPos, new CSVExportFieldOptions(true, "Language", "Language"));
            }

            entryOptions = ExtendSimpleOptionsTree(entryOptions);
            List<CSVFieldExporter> fieldExporters = new List<CSVFieldExporter>();

            bool firstLanguage = false;
            foreach (CSVExportElementOptions child in entryOptions.Children)
            {
                if (!child.Export)
                {
                    continue;
                }
                if (child is CSVExportLanguageOptions)
                {
                    if (!exportSettings.Multiline || !firstLanguage)
                    {
                        CSVExportLanguageOptions lang = (CSVExportLanguageOptions)child;

                        if (exportOnlySpecificLanguages)
                        {
                            // only export specified languages
                            if (!exportSettings.Languages.Contains(lang.Language))
                            {
                                continue;
                            }
                        }

                        AddLanguageFields(fieldExporters, lang);
                        firstLanguage = true;
                    }
                    continue;
                }
                if (child is CSVExportFieldOptions)
                {
                    fieldExporters.Add(CSVEntryLevelFieldExporter.Create((CSVExportFieldOptions)child, ExportImage));
                    continue;
                }
                throw new TBAppException("Unexpected type among children of CSVExportEntryOptions object.");
            }
            return fieldExporters.ToArray();
        }
    }
}
