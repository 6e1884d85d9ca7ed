using System;
using System.Collections.Generic;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment;
using System.Linq;
using System.Text;
using RentaZo.Common.LanguageDetection;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Drives the import of one or more tasks through the interceptor and can flag a task whose
    /// text looks like another language.
    /// </summary>
    public class ImportWorker
    {
        #region Members

        /// <summary>
        /// Task scheduler limited to the number of physical processor cores.
        /// </summary>
        public static readonly Bridarix.Utils.LimitedConcurrencyLevelTaskScheduler TaskScheduler = new LimitedConcurrencyLevelTaskScheduler(LimitedConcurrencyLevelTaskScheduler.GetPhysicalProcessorCoreCount(), 25);

        private ImportWorkerInterceptor importWorkerInterceptor;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the array of import tasks which the receiver will be used for.
        /// </summary>
        public ImportTask[] ImportTasks
        {
            get;
            private set;
        }

        #endregion

        public ImportWorker(Dictionary<string, ISegmentMatcher> segmentMatchers, params ImportTask[] importTasks)
        {
            this.ImportTasks = importTasks;
            this.importWorkerInterceptor = new ImportWorkerInterceptor(segmentMatchers, importTasks);
        }

        #region Methods

        public void DoImport(IProgressContext progressListener, bool autoPopulateTarget = true)
        {
            this.importWorkerInterceptor.DoImport(progressListener, autoPopulateTarget);
        }

        /// <summary>
        /// Runs language detection on each task. This only sets report flags and never throws.
        /// </summary>
        public void CheckLanguageAddWarning()
        {
            foreach (var item in this.ImportTasks)
            {
                CheckDocumentLanguage(item);
            }
        }

        /// <summary>
        /// Checks source language matches with the source language of the task
        /// Flags the report if the language of the text seems to be wrong
        /// </summary>
        /// <param name="currentImportTask"></param>
        private void CheckDocumentLanguage(ImportTask currentImportTask)
        {
            try
            {
                // Detection runs only for tasks that imported successfully and whose source
                // language has n-gram data available.
                if (currentImportTask.Status == ImportTask.ImportStatus.Successful
                    && NGramData.Instance.IsKnownLanguage(currentImportTask.SourceLangCode))
                {
                    var segs = currentImportTask.Content.Rows.Select(r => r.TranslationRow.Source).Where(x => !x.FinalView.IsEmptyText);
                    int wordCount = 0;
                    var wordList = new List<string>();
                    StringBuilder text = new StringBuilder();
                    foreach (var item in segs)
                    {
                        var analyzedSegment = AnalyzedSegment.BuildWords(item);
                        // Words are cut from the segment's PlainText using each word's start and
                        // length, and punctuation tokens are dropped.
                        wordList.AddRange(analyzedSegment.Words.Where(w => !w.Punctuation).Select(w => analyzedSegment.Segment.PlainText.Substring(w.Start, w.Length)).ToArray());
                        text.AppendLine(item.FinalView.PlainText);
                        wordCount += analyzedSegment.Words.Where(w => !w.Punctuation).Sum(x => x.Length);

                        // We're checking only the first 2000 word characters to prevent huge memory consumption
                        if (wordCount >= 2000)
                        {
                            break;
                        }
                    }
                    // Short texts are skipped because detection on them is unreliable. The
                    // threshold counts appended plain text, line breaks included, not only word
                    // characters.
                    if (text.Length > 2000)
                    {
                        // More than 2000 chars should be present
                        var langMatch = RentaZo.Common.LanguageDetection.LanguageDetection.MatchesLanguage(text.ToString(), wordList.ToArray(), currentImportTask.SourceLangCode, 0);
                        // A mismatch only sets the report flag and does not fail the import.
                        if (!langMatch)
                        {
                            currentImportTask.Report.WrongSourceLanguage = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RentaZo.DocConverterFramework.Sdk.Logger.WriteError("Language detection error.", ex);
            }
        }

        /// <summary>
        /// Performs a simple (regex) segmentation based on the selected segmentation rules
        /// </summary>
        /// <returns>The positions of the resulting segment breaks.</returns>
        /// <param name="segmenter">The ISegmentMatcher to use</param>
        /// <param name="segment">The segment to work on (the FinalView will be used in all cases.)</param>
        /// <param name="source">Specify whether source or target segmentation rules should be matched.</param>
        /// <seealso cref="RentaZo.TranslationEnvironment.ISegmentMatcher"/>
        public static List<CharIndex> GetSegmentationPositions(ISegmentMatcher segmenter, Segment segment, bool source = true)
        {
            // Split positions come from the change-tracked plain text. The adjuster then maps them
            // onto the segment's own boundaries.
            IList<int> splits = segmenter.GetSplitPositions(segment.ChangeTrackedPlainText(), source);
            SegmentBoundaryAdjuster adjuster = new SegmentBoundaryAdjuster(segment, splits.ToArray(), null);
            return adjuster.SplitPositions.Select(p => new CharIndex(p)).ToList();
        }
        #endregion
    }
}
