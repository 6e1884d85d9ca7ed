/*
 * Detects the source language, and collects target languages, for a set of files. DoJob first has
 * each file examined, taking any languages that the file itself declares. Files that still lack a
 * source language and have a usable filter are then imported, and their plain text is passed to
 * LanguageDetection, within limits on file count and characters per file. Import tasks are
 * disposed as soon as they drop out of use. Finally MostProbableLanguageCode is set by majority
 * vote over the per-file source codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils.Serialization;
using RentaZo.Project.ImportExport;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.QA;
using RentaZo.TranslationMemory.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using RentaZo.Translation;
using RentaZo.Common.LanguageDetection;
using RentaZo.MTInterfaces;

namespace RentaZo.Project.ProjectOperations
{
    /// <summary>
    /// Represents a language detection job for a set of files.
    /// </summary>
    public class LanguageDetectionJob : JobBaseWithExecutionContext<IGuiContext>
    {
        /// <summary>
        /// Represents the most probable language code of the job's execution.
        /// </summary>
        public string MostProbableLanguageCode { get; private set; }
        /// <summary>
        /// Represents the detected source language codes of the input files.
        /// </summary>
        public Dictionary<String, String> LangCodesOfFiles { get; private set; }
        /// <summary>
        /// Represents the detected target language codes of the input files.
        /// </summary>
        public List<String> TargetLangCodes { get; private set; } = new List<string>();

        /// <summary>
        /// Maximum files to examine. -1 means all.
        /// </summary>
        public int MaxFilesToExamine = 5;

        /// <summary>
        /// Maximum characters per input file what to examine. -1 means all.
        /// </summary>
        public int MaxCharCountPerFile = 2000;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="filePaths">The full file paths of files to be examined.</param>
        public LanguageDetectionJob(string[] filePaths) : this(filePaths.ToDictionary(f => f, f => getDefaultConfigForFileIfNeeded(f)))
        {
        }

        /// <summary>
        /// Only .txlf files get a configuration, the XLIFF converter's default one. Every other
        /// file gets null, so its import task starts with no config and no filter name.
        /// </summary>
        private static DocumentConverterConfigurationBase getDefaultConfigForFileIfNeeded(string filePath)
        {
            if (!FileTypeHelper.IsFileOfType(filePath, ".txlf"))
                return null;

            return DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.XLIFF.XLIFFConverter", null).GetDefaultConfiguration();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sourceFilesAndFilterConfigs">
        /// Dictionary of full file paths of files to be examined, and the config for these files.
        /// </param>
        public LanguageDetectionJob(Dictionary<string, DocumentConverterConfigurationBase> sourceFilesAndFilterConfigs)
        {
            // The dictionary is stored, not copied. Its keys are file paths and its values may be
            // null.
            this.sourceFilesAndFilterConfigs = sourceFilesAndFilterConfigs;
            LangCodesOfFiles = new Dictionary<string, string>();
            base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.LanguageDetection.LanguageDetectionJob.Title");
        }
        /// <summary>
        /// Per-file target codes, kept only so that DoJob can merge them into TargetLangCodes.
        /// </summary>
        private Dictionary<String, String[]> targetLangCodesOfFiles = new Dictionary<String, String[]>();
        private Dictionary<string, DocumentConverterConfigurationBase> sourceFilesAndFilterConfigs;

        /// <summary>
        /// Start gathering the languages.
        /// </summary>
        public override void DoJob()
        {
            base.JobInfo.MaxGlobalProgress = sourceFilesAndFilterConfigs.Count;
            base.JobInfo.CurrentGlobalProgress = 0;

            // Each file becomes an import task with the placeholder target "eng". Preview and
            // embedded images and objects are turned off.
            ImportTask[] importTasks =
                sourceFilesAndFilterConfigs.Select(sourceFile =>
                    new ImportTask(
                        // the initial target language is irrelevant
                            "eng",
                            new ImportOptions(sourceFile.Key, "eng")
                            {
                                CreatePreview = false,
                                ImportEmbeddedImages = false,
                                ImportEmbeddedObjects = false,
                                ImportConfig = sourceFile.Value
                            })
                    {
                        // A null config gives a null FilterName, and such tasks are left out of
                        // the text detection pass below.
                        FilterName = sourceFile.Value?.ConverterName
                    })
                .ToArray();

            var examiner = new BasicImportExaminer<INoGuiContext>(importTasks);
            examiner.ExecuteNoSession();
            // The examiner's task array replaces the one built above, and every later step uses
            // it.
            importTasks = examiner.ImportTasks;

            // On cancellation all tasks are disposed and the results keep their initial values:
            // LangCodesOfFiles is empty and MostProbableLanguageCode is null.
            if (base.JobInfo.IsCancelled)
            {
                importTasks.Dispose();
                return;
            }
            
            // The null entries are skipped by getMostProbableLang, so files without a detected
            // language never vote.
            foreach (var task in importTasks)
            {
                this.LangCodesOfFiles[task.ImportOptions.OriginalPath] = null;   // don't forget failed conversions
                targetLangCodesOfFiles[task.ImportOptions.OriginalPath] = null;
            }

            // Only tasks that report a source language or at least one non-empty target code are
            // handled here.
            foreach (var task in importTasks.Where(it => !string.IsNullOrEmpty(it.DetectedSourceLanguage) || (it.DetectedTargetLanguages != null && it.DetectedTargetLanguages.Any(l => !string.IsNullOrEmpty(l)))))
            {
                if (!string.IsNullOrEmpty(task.DetectedSourceLanguage))
                {
                    this.LangCodesOfFiles[task.ImportOptions.OriginalPath] = task.DetectedSourceLanguage;
                }

                if ((task.DetectedTargetLanguages != null) && (task.DetectedTargetLanguages.Any(l => !string.IsNullOrEmpty(l))))
                {
                    // The whole array is stored, empty entries included, and empty entries are
                    // filtered out when TargetLangCodes is built.
                    targetLangCodesOfFiles[task.ImportOptions.OriginalPath] = task.DetectedTargetLanguages;
                }

                base.JobInfo.CurrentGlobalProgress++;
            }
            // The list is rebuilt without duplicates. For example, files reporting ["deu","fra"]
            // and ["fra"] contribute "deu" and "fra" once each.
            TargetLangCodes = new List<string>();
            foreach (var targetLangCodes in targetLangCodesOfFiles.Values)
            {
                if (targetLangCodes == null) continue;

                foreach (var tl in targetLangCodes)
                {
                    if (!string.IsNullOrEmpty(tl) && !TargetLangCodes.Contains(tl))
                        TargetLangCodes.Add(tl);
                }
            }
            
            // . . . analyze files
            ImportTask[] scriptTasks =
                importTasks
                    .Where(it => string.IsNullOrEmpty(it.DetectedSourceLanguage) && it.FilterName != null &&
                                 it.FilterName != "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter" && it.FilterName != "RentaZo.DocConverters.MuLiXML.MuLiXMLConverter")
                    .ToArray();

            // Tasks not chosen for text detection are disposed now. Chosen tasks are disposed by
            // the using block or by the Skip(next) disposals.
            importTasks.Except(scriptTasks).ToArray().Dispose();

            // count tracks successfully examined files against MaxFilesToExamine. next is the
            // number of script tasks taken so far, and it marks where the untouched tasks begin.
            int count = 0;
            int next = 0;

            var segmenters = new Dictionary<string, ISegmentMatcher>();
            // The only segmenter is keyed by the same placeholder code "eng" that the import tasks
            // use, and it does no segmentation.
            segmenters["eng"] = new NonSegmentingSegmentationHandler();

            foreach (var scriptTask in scriptTasks)
            {
                // next is increased before the import, so Skip(next) never includes the current
                // task, which the using block disposes.
                next++;
                ImportWorker worker = new ImportWorker(segmenters, new[] { scriptTask });
                worker.DoImport(this.JobInfo, true);

                using (scriptTask)
                {
                    if (base.JobInfo.IsCancelled)
                    {
                        scriptTasks.Skip(next).ToArray().Dispose();
                        return;
                    }

                    // A failed conversion leaves the file's entry null. Because continue skips the
                    // progress and count updates, it does not use up one of the MaxFilesToExamine
                    // slots.
                    if (scriptTask.Status != ImportTask.ImportStatus.Successful)
                    {
                        // the file did not get converted -> skip
                        this.JobInfo.LogWarningLocalized(ExceptionMessageSources.InternalControlled, "OpenXmlFramework.FileCannotBeAccessed");
                        continue;
                    }

                    // Only source sides with non-empty text are taken, and they are read lazily as
                    // the loop below runs.
                    var segments = scriptTask.Content.Rows.Select(r => r.TranslationRow.Source).Where(x => !x.FinalView.IsEmptyText);

                    var sbSegmentValuesForLangCodesGuess = new StringBuilder();

                    foreach (var seg in segments)
                    {
                        sbSegmentValuesForLangCodesGuess.AppendLine(seg.FinalView.PlainText);

                        // The limit is checked after a line is appended, so the text can exceed it
                        // by one segment. With the limit at 2000, a 1950-character buffer plus a
                        // 120-character line reaches over 2070 before the loop stops.
                        if (this.MaxCharCountPerFile != -1 && sbSegmentValuesForLangCodesGuess.Length > this.MaxCharCountPerFile)
                            break;
                    }

                    // A file with no usable text, or one the detector cannot classify, keeps its
                    // null entry.
                    if (sbSegmentValuesForLangCodesGuess.Length > 0)
                    {
                        var detectedLang = LanguageDetection.DetectLanguage(sbSegmentValuesForLangCodesGuess.ToString());
                        if (!string.IsNullOrEmpty(detectedLang))
                            this.LangCodesOfFiles[scriptTask.ImportOptions.OriginalPath] = detectedLang;
                    }

                }

                base.JobInfo.CurrentGlobalProgress++;
                // With the default of 5, the loop stops after the fifth successful file. A value
                // of -1 removes the limit.
                if (this.MaxFilesToExamine != -1 && ++count >= this.MaxFilesToExamine)
                    break;
            }

            // This disposes the tasks left after a break. When the loop runs to the end,
            // Skip(next) is empty.
            scriptTasks.Skip(next).ToArray().Dispose();

            if (this.LangCodesOfFiles != null)
                this.MostProbableLanguageCode = this.getMostProbableLang(this.LangCodesOfFiles.Values);
            else
                this.MostProbableLanguageCode = null;
        }

        // null if can't figure out
        private string getMostProbableLang(IEnumerable<string> langCodesOfFiles)
        {
            // Counts how many files share each code, ignoring null and empty codes.
            Dictionary<string, int> counts = new Dictionary<string, int>();

            foreach (var langCode in langCodesOfFiles)
            {
                if (string.IsNullOrEmpty(langCode)) continue;

                if (counts.ContainsKey(langCode))
                    counts[langCode]++;
                else
                    counts.Add(langCode, 1);
            }

            if (counts.Count == 0)
                return null;

            // The code with the highest count wins. On a tie the right-hand pair is kept, so with
            // deu:2 and fra:2 the code enumerated later wins.
            return counts.Aggregate((l, r) => l.Value > r.Value ? l : r).Key;
        }
    }
}
