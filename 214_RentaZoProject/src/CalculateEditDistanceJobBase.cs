/*
 * Produces edit-distance statistics for translated segments, either between each target and the
 * match inserted into it or between two stored versions of a document. CalculateEditDistance walks
 * a scope item by item and fills one EditDistanceProjectResults. The version path orders two
 * documents, counts their rows, diffs them into identical and comparable regions, and scores each
 * comparable region through updateWithSelectedEditDistance. At every level, DistMeasurement in
 * editDistanceParameters picks the absolute or the fuzzy branch. Progress and cancellation go
 * through the shared JobInfo, and a cancelled calculation returns null instead of a partial
 * report.
 */
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.Common;
using System.Collections.Generic;
using RentaZo.Project.POVReports;
using RentaZo.Languages;
using System;
using System.Text;
using RentaZo.Project.LogicAndData.POVReports;

namespace RentaZo.Project
{
    /// <summary>
    /// Derived jobs supply CalculateDiffEditDistanceForDocument, which the multi-document
    /// CalculateDiffEditDistance calls once per document against one shared report.
    /// </summary>
    public abstract class CalculateEditDistanceJobBase<TGuiContext>
        : JobBaseWithExecutionContext<TGuiContext>
		where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Read on every call for the measurement mode, word-count options, versions to compare and
        /// whether file details are shown.
        /// </summary>
        protected readonly CalculateEditDistanceJobParams editDistanceParameters;
        
        public CalculateEditDistanceJobBase(CalculateEditDistanceJobParams editDistanceParameters)
        {
            this.editDistanceParameters = editDistanceParameters; 
        }

        #region Calculate Edit Distance for Project Level     
        /// <summary>
        /// Scores each scope item of the scope against its inserted match and returns null as soon
        /// as the job is cancelled.
        /// </summary>
        protected EditDistanceProjectResults CalculateEditDistance(IScopeManager scopeManager)
        {                       
			EditDistanceProjectResults report = new EditDistanceProjectResults();
			
			report.Settings.Versions1 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.InsertedMatches");
			report.Settings.Versions2 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentState");
            report.Settings.ShowFileDetails = editDistanceParameters.ShowFileDetails;
            report.Settings.WordCount  = editDistanceParameters.WordCountOptions.IsRentaZoOptions ? (short)EditDistanceWordCountMethod.RentaZo : (short)EditDistanceWordCountMethod.TMWordCountOptions;
			report.Settings.DistMeasurement = editDistanceParameters.DistMeasurement;

			// Collects distinct target language codes; more than one sets MultipleLanguages at the
			// end.
			var targetLanguages = new HashSet<string>();

			if (editDistanceParameters.DistMeasurement == EditDistanceStatisticsMeasurement.Absolute)
			{
				// Global progress is sized by documents, but only the segment-level
				// CurrentProgress is advanced in this loop.
				JobInfo.MaxGlobalProgress = scopeManager.NumberOfDocuments;
				JobInfo.MaxProgress = scopeManager.NumberOfSegmentsInScope;

				foreach (IScopeItem item in scopeManager)
				{
					EditDistance edistance = null;

					// A distance is computed only when both the target and the inserted match's
					// target exist; otherwise edistance stays null and the stat records 0 for both
					// distances.
					if (item.TargetSegment != null && item.Decoration != null && item.Decoration.InsertedMatch != null && item.Decoration.InsertedMatch.Target != null)
					{
						edistance = EditDistanceCalculator.EditDistanceResultOfSegments(item.TargetSegment, item.Decoration.InsertedMatch.Target);
					}

					WordCounts wordCounts = WordCounts.Empty;

					if (item.TargetSegment != null)
					{
						wordCounts = WordCounter.CountSegmentWordsForStatistics(item.TargetSegment, editDistanceParameters.WordCountOptions);
					}

					// With a null target the row is unchanged. Example: no inserted match and a
					// non-empty target counts as changed, while an inserted match whose text
					// equals the final target text counts as unchanged.
					bool isChanged = false;
					InsertedMatch insertedMatch = item.Decoration.InsertedMatch;
					bool isInsertedMatchNotEmpty = (insertedMatch?.Target != null);

					if (item.TargetSegment != null)
					{
						isChanged = (!isInsertedMatchNotEmpty && item.TargetSegment.FinalView.Length > 0)
							|| (isInsertedMatchNotEmpty && !FormattedString.Equals(item.TargetSegment.FinalText, insertedMatch.Target.FinalText));
					}

					if (!targetLanguages.Contains(item.DocumentInfo.TargetLangCode))
					{
						targetLanguages.Add(item.DocumentInfo.TargetLangCode);
					}
					
					// The labels are the same for every row and are looked up again for each item.
					string sCurrentTranslation = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentTranslation");
					string sInsertedMatches = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.InsertedMatches");

					report.AddStat(
						docGuid: item.DocumentInfo.IdentifyingGuid,
						docname: item.DocumentInfo.DisplayName,
						lang: Language.GetLongName(item.DocumentInfo.TargetLangCode),
						changed: isChanged,
						abs_ed: edistance?.AbsoluteEditDistance ?? 0,
						norm_ed: edistance?.NormalizedEditDistance ?? 0,
						words: wordCounts.WordCount,
						match_rate: item.Decoration.InsertedMatch?.MatchRate ?? 0,
						match_type: item.Decoration.InsertedMatch?.MatchType ?? 0,
						targetLabel: sCurrentTranslation,
						sourceLabel: sInsertedMatches,
						path: item.DocumentInfo.SourceFilePath
					);

					// Progress is advanced after the stat is added, so the item being processed
					// when cancellation is seen is already in the report.
					JobInfo.CurrentProgress += 1;
					if (JobInfo.IsCancelled) return null;
				}
			}
			else
			{
                // FUZZY  EDIT DISTANCE
				foreach (IScopeItem item in scopeManager)
				{
                    var fileResult = new FuzzyEditDistanceFileResults();

					WordCounts wordCounts = WordCounts.Empty;
					if (item.TargetSegment != null)
					{
						wordCounts = WordCounter.CountSegmentWordsForStatistics(item.TargetSegment, editDistanceParameters.WordCountOptions);
					}

					if (!targetLanguages.Contains(item.DocumentInfo.TargetLangCode))
					{
						targetLanguages.Add(item.DocumentInfo.TargetLangCode);
					}

                    // Items with an inserted match always get a row; the fuzzy score falls back to
                    // 100 when either the match target or the target segment is missing.
                    if (item.Decoration.InsertedMatch != null)
                    {
                        var fuzzyScore = (uint)((item.Decoration.InsertedMatch.Target != null && item.TargetSegment != null) ? SegmentDistanceCalculator.CalculateFuzzyScore(item.Decoration.InsertedMatch.Target, item.TargetSegment, item.DocumentInfo.TargetLangCode) : 100);
                        // Stays null only if no inserted match exists, which this branch has
                        // already excluded.
                        byte? fuzzyMatchType = null;
                        if (item.Decoration.InsertedMatch != null)
                        {
                            fuzzyMatchType = item.Decoration.InsertedMatch.MatchType;
                        }

                        report.AddFuzzyStatForInsertedMatches(
                                    docGuid: item.DocumentInfo.IdentifyingGuid,
                                    docname: item.DocumentInfo.DisplayName,
                                    lang: Language.GetLongName(item.DocumentInfo.TargetLangCode),
                                    words: wordCounts.WordCount,
                                    fuzzyScore: fuzzyScore,
                                    origMatchrate: item.Decoration.InsertedMatch == null ? 0 : item.Decoration.InsertedMatch.MatchRate,
                                    fuzzyMatchType: fuzzyMatchType,
                                    path: item.DocumentInfo.SourceFilePath,
                                    charCount: wordCounts.CharCount,
                                    asianCharCount: wordCounts.AsianCharCount,
                                    numberOfTags: item.TargetSegment != null ? item.TargetSegment.FinalView.NumberOfTags : 0);
                    }
                    else if (item.TargetSegment != null && !FormattedString.Equals(item.TargetSegment.FinalText, null) && !item.TargetSegment.FinalView.IsEmpty)
                    {
                        // Without an inserted match, a non-empty target is reported as new text
                        // with score 100 and original match rate 0; items with neither a match nor
                        // text add nothing.
                        report.AddFuzzyStatForInsertedMatches(
                                    docGuid: item.DocumentInfo.IdentifyingGuid,
                                    docname: item.DocumentInfo.DisplayName,
                                    lang: Language.GetLongName(item.DocumentInfo.TargetLangCode),
                                    words: wordCounts.WordCount,
                                    fuzzyScore: (uint)100,
                                    origMatchrate: 0,
                                    fuzzyMatchType: null,
                                    path: item.DocumentInfo.SourceFilePath,
                                    charCount: wordCounts.CharCount,
                                    asianCharCount: wordCounts.AsianCharCount,
                                    numberOfTags: item.TargetSegment.FinalView.NumberOfTags);
                    }

					JobInfo.CurrentProgress += 1;
					if (JobInfo.IsCancelled) return null;
				}
			}

			// Set after the loop so it reflects every item of the scope.
			report.Settings.MultipleLanguages = targetLanguages.Count > 1;
			return report;
		}
        #endregion

        #region CalculateEditDistance Versions for Project Level

        /// <summary>
        /// Adds one row for a pair of document versions to the project report; if either version is
        /// missing, a placeholder row is written through the WithNulls methods and no diff is run.
        /// </summary>
        protected void CalculateProjectLevelEditDistance(
            Guid docGuid,
            string fileName,
            string lang,
            string path,
            EditDistanceDocumentDiffItem doc_1,
            EditDistanceDocumentDiffItem doc_2,
            EditDistanceProjectResults report)
        {
            if (editDistanceParameters.DistMeasurement == EditDistanceStatisticsMeasurement.Absolute)
            {
                if (doc_1 == null || doc_2 == null)
                {
                    report.AddLevenshteinStatForCustomMinorsWithNulls(docGuid, fileName);
                    return;
                }

                var editDistanceDiffRes = CalculateDiffEditDistance(doc_1, doc_2);
                // Labels read like "2.3", or "2." followed by the current-version label when the
                // minor version is -1.
                var v1 = getVersionString(doc_1);
                var v2 = getVersionString(doc_2);
                report.AddLevenshteinStatForCustomMinors(docGuid, path, fileName, lang, doc_1.VersionCreatorUser, doc_2.VersionCreatorUser, v1, v2, editDistanceDiffRes);
            }
            else
            {
                if (doc_1 == null || doc_2 == null)
                {
                    report.AddFuzzyStatForCustomMinorsWithNulls( docGuid, fileName, lang, path);
                    return;
                }

                var editDistanceDiffRes = CalculateDiffEditDistance(doc_1, doc_2);
                var v1 = getVersionString(doc_1);
                var v2 = getVersionString(doc_2);

                report.AddFuzzyStatForCustomMinors(docGuid, path, fileName, lang, doc_1.VersionCreatorUser, doc_2.VersionCreatorUser, v1, v2, editDistanceDiffRes);
            }
        }
        #endregion

        #region EditDistanceAlgorithm
        /// <summary>
        /// Diffs two versions row by row and returns their statistics, or null when cancelled.
        /// </summary>
        protected EditDistanceDiffResults CalculateDiffEditDistance(
            EditDistanceDocumentDiffItem doc_1,
            EditDistanceDocumentDiffItem doc_2)
        {
            EditDistanceDocumentDiffItem doc1 = null;
            EditDistanceDocumentDiffItem doc2 = null;

            // When doc_1 is the later version the pair is swapped so the earlier one comes first.
            // For example, 2.5 and 2.3 become 2.3 then 2.5. Equal versions keep their order.
            int laterVersion = getIndexOfLaterVerion(doc_1, doc_2);
            if (laterVersion == 1)
            {
                doc1 = doc_2;
                doc2 = doc_1;
            }
            else
            {
                doc1 = doc_1;
                doc2 = doc_2;
            }

            // Three global steps: one for each document's row pass and one after the region loop.
            JobInfo.MaxGlobalProgress = 3;

            EditDistanceDiffResults report = new EditDistanceDiffResults(doc1, doc2);
            
            // A -1 in either part of the version shows the current-version label instead of
            // "major.minor".
            report.Settings.Versions1 = doc1.MajorVersion != -1 && doc1.MinorVersion != -1 ? doc1.MajorVersion + "." + doc1.MinorVersion : RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion");
            report.Settings.Versions2 = doc2.MajorVersion != -1 && doc2.MinorVersion != -1 ? doc2.MajorVersion + "." + doc2.MinorVersion : RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion");
            report.Settings.WordCount = editDistanceParameters.WordCountOptions.IsRentaZoOptions ? (short)EditDistanceWordCountMethod.RentaZo : (short)EditDistanceWordCountMethod.TMWordCountOptions;
			report.Settings.DistMeasurement = editDistanceParameters.DistMeasurement;

			
            addDocumentRowCountsToReport(doc1, doc2, report);

            // Identical row regions are counted as compared segments without scoring; only the
            // remaining comparable regions get a distance.
            DocumentRowsDiff.DiffResult diffDocs = DocumentRowsDiff.DiffDocumentsFindIdenticalRowRegions(
               doc1.Rows,
               doc2.Rows);

            report.ComparedSegments = diffDocs.CommonRowIds.Count;

            // find identical rows, then use EditDistance calculation for all other rows
            foreach (var region in diffDocs.ComparableRegions)
            {
                // When either side spans several rows, the rows are joined and scored as one
                // segment, adding one to ComparedSegments. For example, 3 rows of doc1 against 1
                // row of doc2 compares the joined three rows with that single row.
                if (region.A_Length > 1 || region.B_Length > 1)
                {
                    var row1 = getRowRangeFromDocument(doc1, region.A_Start, region.A_Length);
                    var row2 = getRowRangeFromDocument(doc2, region.B_Start, region.B_Length);
                    updateWithSelectedEditDistance(report, row1, row2, doc1.GetTargetLanguage);
                    report.ComparedSegments++;
                }
                else
                {
                    // Both sides of this region span at most one row, so the rows at the two start
                    // positions are compared directly.
                    updateWithSelectedEditDistance(report, doc1.Rows[region.A_Start], doc2.Rows[region.B_Start], doc1.GetTargetLanguage);
                }

                if (JobInfo.IsCancelled) return null;
            }

            ++JobInfo.CurrentGlobalProgress;

            // Recomputed on the reordered pair, so the later version is normally doc2 and its word
            // total is used. Equal versions give -1 and leave NrOfTargetWordsInLaterVersion unset.
            var indexOfLatest = getIndexOfLaterVerion(doc1, doc2);
            if(indexOfLatest != -1)
            {
                if (indexOfLatest == 1)
                {
                    report.NrOfTargetWordsInLaterVersion = report.File1.Words;
                }
                if (indexOfLatest == 2)
                {
                    report.NrOfTargetWordsInLaterVersion = report.File2.Words;
                }
            }

            return report;
        }

        /// <summary>
        /// A length of 0 or 1 returns the single row at start; longer ranges come back as one
        /// joined row.
        /// </summary>
        private static TranslationRow getRowRangeFromDocument(EditDistanceDocumentDiffItem doc1, int start, int length)
        {
            if (length <= 1)
            {
                return doc1.Rows[start];
            }

            return doc1.GetJoinedRows(start, length);
        }
        #endregion

        #region Calculate Diff of All Versions
        abstract protected void CalculateDiffEditDistanceForDocument(Guid documentGuid, EditDistanceProjectResults report);
        
		/// <summary>
		/// Builds one report for several documents, labelling the two sides from VersionsToCompare,
		/// and lets the derived per-document method add the rows.
		/// </summary>
		protected EditDistanceProjectResults CalculateDiffEditDistance(IEnumerable<System.Guid> docGuids)
        {
			var report = new EditDistanceProjectResults(); 
			
			string ver1 = "";
			string ver2 = "";

            var versionToCompare = editDistanceParameters.VersionsToCompare;

            // Enum values not handled here leave both labels empty.
            switch (versionToCompare)
            {
                case EditDistanceVersionsToCompare.TranslatorVSReviewer1:
                    ver1 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Translator");
					ver2 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer1");
                    break;

                case EditDistanceVersionsToCompare.TranslatorVSReviewer2:
                    ver1 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Translator");
					ver2 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer2");
                    break;

                case EditDistanceVersionsToCompare.Reviewer1VSReviewer2:
                    ver1 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer1");
					ver2 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer2");
                    break;

                case EditDistanceVersionsToCompare.LastDeliveryVSCurrentText:
					ver1 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.LastDelivery");
					ver2 = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentTranslation");
                    break;

                case EditDistanceVersionsToCompare.Custom:
                    // Both custom versions share one major version. For example, major 2 with
                    // minors 1 and 3 gives "2.1" and "2.3".
                    ver1 = string.Format("{0}.{1}", editDistanceParameters.CustomVersionsToCompare.MajorVersion, editDistanceParameters.CustomVersionsToCompare.FirstMinorVersion);
                    ver2 = string.Format("{0}.{1}", editDistanceParameters.CustomVersionsToCompare.MajorVersion, editDistanceParameters.CustomVersionsToCompare.SecondMinorVersion);
                    break;
            }

			report.Settings.Versions1 = ver1;
			report.Settings.Versions2 = ver2;

			foreach (var g in docGuids)
            {
				CalculateDiffEditDistanceForDocument(g, report);
            }

            // These settings are written only after every document was processed, so the
            // per-document calls see them unset.
            report.Settings.ShowFileDetails = editDistanceParameters.ShowFileDetails;
            report.Settings.WordCount = editDistanceParameters.WordCountOptions.IsRentaZoOptions ? (short)EditDistanceWordCountMethod.RentaZo : (short)EditDistanceWordCountMethod.TMWordCountOptions;
			report.Settings.DistMeasurement = editDistanceParameters.DistMeasurement;

			return report;
		}

		/// <summary>
		/// For example, major 4 and minor 2 give "4.2", while minor -1 gives "4." followed by the
		/// current-version label.
		/// </summary>
		private string getVersionString(EditDistanceDocumentDiffItem docDiffItem)
        {
            var versionString = new StringBuilder();
            versionString.Append(docDiffItem.MajorVersion);
            versionString.Append(".");

            if (docDiffItem.MinorVersion == -1)
            {
                versionString.Append(RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion"));
            }
            else
            {
                versionString.Append(docDiffItem.MinorVersion);
            }

            return versionString.ToString();
        }

        /// <summary>
        /// Returns 1 when doc1 is later, 2 when doc2 is later, and -1 for equal versions. A -1
        /// major or minor version means the current version and always counts as latest; doc1 is
        /// checked first, so two current versions return 1. For example, 2.3 against 2.5 gives 2,
        /// and 3 with minor -1 against 3.4 gives 1.
        /// </summary>
        private int getIndexOfLaterVerion(EditDistanceDocumentDiffItem doc1, EditDistanceDocumentDiffItem doc2)
        {
            int index = -1;
            #region is major or minor empty

            if (doc1.MajorVersion == -1)
            {
                return 1;
            }
            if(doc2.MajorVersion == -1)
            {
                return 2;
            }
            #endregion

            if (doc1.MajorVersion > doc2.MajorVersion)
            {
                index = 1;
            }
            else if (doc1.MajorVersion < doc2.MajorVersion)
            {
                index = 2;
            }
            else
            {
                #region is minor version empty
                if (doc1.MinorVersion == -1)
                {
                    return 1;
                }
                if (doc2.MinorVersion == -1)
                {
                    return 2;
                }
                #endregion

                if (doc1.MinorVersion > doc2.MinorVersion)
                {
                    index = 1;
                }
                else if (doc1.MinorVersion < doc2.MinorVersion)
                {
                    index = 2;
                }
            }

            return index;
        }

		#endregion
		
		#region Edit-Distance related stat/report methods
		/// <summary>
		/// Absolute mode skips the pair when either target is null. Fuzzy mode scores every pair
		/// and takes the words, characters and tags from the second row's target; a missing target
		/// counts zero tags.
		/// </summary>
		private void updateWithSelectedEditDistance(EditDistanceDiffResults report, TranslationRow rowFromDoc1, TranslationRow rowFromDoc2, string langCode)
		{
			// Edit distance normal
			if (editDistanceParameters.DistMeasurement == EditDistanceStatisticsMeasurement.Absolute)
			{
				if (rowFromDoc1.Target != null && rowFromDoc2.Target != null)
				{
					updateReportWithEditDistance(report, rowFromDoc1, rowFromDoc2);
				}
			}
			// Edit distance fuzzy
			else
			{
				uint score = 0;
                score = SegmentDistanceCalculator.CalculateFuzzyScore(rowFromDoc1.Target, rowFromDoc2.Target, langCode);
                int tagNum = 0;

                WordCounts wordCounts = WordCounts.Empty;
                if (rowFromDoc2.Target != null)
                {
                    wordCounts = WordCounter.CountSegmentWordsForStatistics(rowFromDoc2.Target, editDistanceParameters.WordCountOptions);
                    tagNum = rowFromDoc2.Target.FinalView.NumberOfTags;
                }
                report.AddFuzzyStat(score,
                        wordCounts.AsianCharCount,
                        wordCounts.CharCount,
                        tagNum,
                        wordCounts.WordCount);
			}
		}

		/// <summary>
		/// A row counts as changed when exactly one target is null, or when both exist and
		/// Segment.Equals reports them different; two null targets count as unchanged.
		/// </summary>
		private void updateReportWithEditDistance(
			EditDistanceDiffResults report,
			TranslationRow row1,
			TranslationRow row2
		)
		{
			var ed = EditDistanceCalculator.EditDistanceResultOfSegments(row1.Target, row2.Target);

			bool isChanged = false;
			if ((row1.Target == null && row2.Target != null) || (row1.Target != null && row2.Target == null))
			{
				isChanged = true;
			}
			if ((row1.Target != null && row2.Target != null))
			{
				isChanged = !RentaZo.CoreStructures.Segment.Equals(row1.Target, row2.Target);
			}
			if ((row1.Target == null && row2.Target == null))
			{
				isChanged = false;
			}

			report.AddStat(ed.AbsoluteEditDistance, ed.NormalizedEditDistance, isChanged);
		}
		#endregion

		/// <summary>
		/// MaxProgress covers the rows of both documents, and each document's row pass adds one
		/// global step.
		/// </summary>
		protected void addDocumentRowCountsToReport(
            EditDistanceDocumentDiffItem doc1,
            EditDistanceDocumentDiffItem doc2,
            EditDistanceDiffResults report)
        {
            JobInfo.MaxProgress = doc1.Rows.Count + doc2.Rows.Count;
            addDocumentRowsToReport(doc1, report);
            ++JobInfo.CurrentGlobalProgress;
            addDocumentRowsToReport(doc2, report);
            ++JobInfo.CurrentGlobalProgress;
        }

        /// <summary>
        /// Adds each row's target word count to the document's totals. A changed flag is computed
        /// only for TranslatorVSReviewer1 and is false for every other comparison.
        /// </summary>
        protected void addDocumentRowsToReport(
            EditDistanceDocumentDiffItem doc,
            EditDistanceDiffResults report)
        {
            foreach (var row in doc.Rows)
            {
                int targetWords = getTargetWordCount(row);
                bool changed = false;

                if (editDistanceParameters.VersionsToCompare == EditDistanceVersionsToCompare.TranslatorVSReviewer1)
                {
                    // Changed means a non-empty target with no inserted match, or a target whose
                    // text differs from the inserted match's target. An inserted match with a null
                    // target leaves the row unchanged.
                    changed = (row.Target != null && row.Target.FinalView.Length > 0 && row.Decoration.InsertedMatch == null)
                              || (row.Target != null && row.Decoration.InsertedMatch != null && row.Decoration.InsertedMatch.Target != null && !FormattedString.Equals(row.Target.FinalText, row.Decoration.InsertedMatch.Target.FinalText));
                }
                else
                {
                    changed = false; // not used
                }

                report.AddStat(doc, targetWords, changed);

                // Cancellation is checked before the progress step, so a cancelled row is added
                // but not counted in progress.
                if (JobInfo.IsCancelled) return;
                JobInfo.CurrentProgress += 1;
            }
        }

        /// <summary>
        /// Counts words with the configured options; a null target falls back to WordCounts.Empty.
        /// </summary>
        private int getTargetWordCount(TranslationRow row)
        {
            WordCounts wordCounts = WordCounts.Empty;
            if (row.Target != null)
            {
                wordCounts = WordCounter.CountSegmentWordsForStatistics(row.Target, editDistanceParameters.WordCountOptions);
            }

            return wordCounts.WordCount;
        }
    }
}
