using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Project;
using RentaZo.Framework;

namespace RentaZo.QA
{
    /// <summary>
    /// Runs in two passes. CollectBatchInformation groups segments by hash across the batch, then
    /// ProcessSegment compares each segment with its group. Init must run first and Finish releases
    /// the maps.
    /// </summary>
    internal class QATranslationConsistencyChecker : QACheckerBase, ISegmentBatchProcessor, ISegmentProcessor
    {
        public QATranslationConsistencyChecker(int providerId)
            : base(providerId)
        {}
        
        /// <summary>
        /// Indicates whether the checker is enabled i.e. it should be used in QA.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return QAModule.QAConfiguration != null && QAModule.QAConfiguration.CheckForConsistentTranslation;
            }
        }

        /// <summary>
        /// This method does the actual processing of the segments. Descendant classes can
        /// override this method to implement their own checks.
        /// </summary>
        /// <param name="source">The source segment i.e. one that is to be translated.</param>
        /// <param name="target">The target segment i.e. one that is the translation.</param>
        /// <param name="errors">Collection of errors the checker found while processing the segments.
        /// These are fatal errors in the translation.</param>
        /// <param name="warnings">Collection of warnings the checker found while processing the segments.
        /// These are (usually) suspicious but perhaps acceptable segments.</param>
        /// <param name="trDocName">Name of the translation document the target segment belongs to.</param>
        /// <param name="isExport">this field is true if this QA run is part of the translation document export, or part of translation document verification</param>
        public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
        {
            // Empty targets are skipped, so untranslated segments never raise an inconsistency
            // warning.
            if (!QAModule.QAConfiguration.CheckForConsistentTranslation || ((Segment)target).IsTextEmpty())
            {
                return;
            }
            
            Segment srcSegm = (Segment)source;
            Segment trgSegm = (Segment)target;

			if (checkDirection == QATranslationConsintencyCheckDirection.SourceToTarget ||
				checkDirection == QATranslationConsintencyCheckDirection.Bidirectional)
            {
				// Source to target: segments with the same source should have the same target.
				doProcessSegment(srcSegm, trgSegm, sourceRepetitions, true, "QATranslationConsistencyChecker.LongDescription", trDocName, warnings);
			}

			if (checkDirection == QATranslationConsintencyCheckDirection.TargetToSource ||
				checkDirection == QATranslationConsintencyCheckDirection.Bidirectional)
			{
				// Target to source: the roles are swapped, so segments with the same target should
				// have the same source.
				doProcessSegment(trgSegm, srcSegm, targetRepetitions, false, "QATranslationConsistencyChecker.LongDescription2", trDocName, warnings);
			}		  
        }

		/// <summary>
		/// Warns when segments equal to segmentHasIdenticals have other-side text that differs from
		/// segmentShouldBeLikeOthers. The indexer throws if the hash was never collected, so
		/// CollectBatchInformation must have seen this segment.
		/// </summary>
		private void doProcessSegment(Segment segmentHasIdenticals, Segment segmentShouldBeLikeOthers, Dictionary<int, List<SegmentIndex>> repetitionHashmap, bool sourceToTarget, string warningLongDescResourceString, string trDocName, ISegmentInfoCollection warnings)
		{
			// The hash ignores case and formatting, so a group may hold segments that the
			// option-aware comparison below still tells apart.
			List<SegmentIndex> identicalSegments = repetitionHashmap[segmentHasIdenticals.GetHashCode(false, false)];
			
			// A group of one holds only this segment, so there is nothing to compare it with.
			if(identicalSegments.Count >= 2)
			{
				//now check if we have identical pairs of the source (filtering with formatting etc. if requested)
				bool suspiciousItemFound = true;
				StringBuilder suspiciousTargetTexts = new StringBuilder();
				List<Segment> existingDistinctTargets = new List<Segment>();

				// This is reset on every call, so in bidirectional mode the target-to-source pass
				// replaces the list built by the source-to-target pass.
				segmentShouldBeLikeOthers.similarTranslations = new List<Segment>(); //collect distinct similar segments that are inside other similar groups

				for(int i = 0; i < identicalSegments.Count; i++)
				{
					Segment identicalSegment = SegmentInfoProviderService.Instance.GetSegmentByIndexes(identicalSegments[i].documentIndex,
						identicalSegments[i].segmentIndex, sourceToTarget);

					// Skips the segment itself by reference, then checks real equality under the
					// configured options to rule out hash collisions and ignored differences.
					if (((object) segmentHasIdenticals) != ((object) identicalSegment) &&
						Segment.EqualWithOptions(segmentHasIdenticals, identicalSegment, caseSensitive, withFormatting) /* Case sensitive and With Formatting is set on code from Configuration */)
					{
						//then identicalSegments[i] is identical with source - does the translation match?
						Segment identicalOtherSideSegment = SegmentInfoProviderService.Instance.GetSegmentByIndexes(identicalSegments[i].documentIndex,
							identicalSegments[i].segmentIndex, !sourceToTarget);

						if (!Segment.EqualWithOptions(segmentShouldBeLikeOthers, identicalOtherSideSegment, caseSensitive, withFormatting) /* Case sensitive and With Formatting is set on code from Configuration */)
						{
							suspiciousItemFound = false;
							//found a target text that differs
							bool alreadyAddedTarget = false;
							// Removes duplicates among the differing texts, so each distinct
							// alternative is listed once in the warning.
							foreach(Segment trg in existingDistinctTargets)
							{
								if(((Object) trg) == ((Object) identicalOtherSideSegment) || 
									Segment.EqualWithOptions(trg, identicalOtherSideSegment, caseSensitive, withFormatting) /* Case sensitive and With Formatting is set on code from Configuration */)
								{
									alreadyAddedTarget = true;
								}
							}

							if(!alreadyAddedTarget)
							{
								existingDistinctTargets.Add(identicalOtherSideSegment);
								suspiciousTargetTexts.AppendLine();
								suspiciousTargetTexts.Append(identicalOtherSideSegment.Text);

								// A clone without its autocorrection is stored, so the suggestion
								// list does not share or carry pending corrections.
								Segment shouldBeIdentical = identicalOtherSideSegment.Clone();
								shouldBeIdentical.autoCorrection = null;
								segmentShouldBeLikeOthers.similarTranslations.Add(shouldBeIdentical);
							}
						}
					}
				}

				if(!suspiciousItemFound)
				{
					//create and warning
					string warning = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QATranslationConsistencyChecker.Warning");
					string warningLongDesc = 
						String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), warningLongDescResourceString), suspiciousTargetTexts.ToString());
					warnings.Add( 
						new SegmentInfo(ProviderId, (int) QAProviderCategory.INCONSISTENT_TRANSLATION, warning, true,
						true, segmentShouldBeLikeOthers.Id, trDocName, warningLongDesc));
				}
			}
		}

		/// <summary>
		/// Set in Init from the configuration and fixed for the whole batch run.
		/// </summary>
		bool withFormatting;
		bool caseSensitive;
		QATranslationConsintencyCheckDirection checkDirection;


		/// <summary>
		/// A map is created only for the directions that are checked; in any other direction it
		/// stays null.
		/// </summary>
		Dictionary<int, List<SegmentIndex>> sourceRepetitions = null;
		Dictionary<int, List<SegmentIndex>> targetRepetitions = null;

        public void CollectBatchInformation(ISegment source, ISegment target, string docName)
        {
            if(!QAModule.QAConfiguration.CheckForConsistentTranslation)
            {
                return;
            }

			checkSegmentRepetition((Segment)source, (Segment)target, docName);
        }

		public void Init()
		{
			if(!QAModule.QAConfiguration.CheckForConsistentTranslation)
			{
				return;
			}

			withFormatting = QAModule.QAConfiguration.CheckForConsistentTranslationWithFormatting;
			caseSensitive = QAModule.QAConfiguration.CheckForConsistentTranslationCaseSensitive;
			checkDirection = QAModule.QAConfiguration.CheckForConsistentTranslationDirection;
			
			if (checkDirection == QATranslationConsintencyCheckDirection.SourceToTarget ||
				checkDirection == QATranslationConsintencyCheckDirection.Bidirectional)
	        {
				sourceRepetitions = new Dictionary<int, List<SegmentIndex>>();
			}

			if (checkDirection == QATranslationConsintencyCheckDirection.TargetToSource ||
				checkDirection == QATranslationConsintencyCheckDirection.Bidirectional)
			{
				targetRepetitions = new Dictionary<int, List<SegmentIndex>>();
			}
		}

		public void Finish()
		{
			if(!QAModule.QAConfiguration.CheckForConsistentTranslation)
			{
				return;
			}

			// Clearing the maps frees the per-batch index, and the next run must call Init again.
			if(sourceRepetitions != null)
			{
				sourceRepetitions.Clear();
			}
			sourceRepetitions = null;

			if (targetRepetitions != null)
			{
				targetRepetitions.Clear();
			}
			targetRepetitions = null; 
		}

		private void checkSegmentRepetition(Segment source, Segment target, string docname)
		{
			if (checkDirection == QATranslationConsintencyCheckDirection.SourceToTarget ||
				checkDirection == QATranslationConsintencyCheckDirection.Bidirectional)
			{
				doCheckSegmentRepetition(source, docname, sourceRepetitions);
			}

			if (checkDirection == QATranslationConsintencyCheckDirection.TargetToSource ||
				checkDirection == QATranslationConsintencyCheckDirection.Bidirectional)
			{
				doCheckSegmentRepetition(target, docname, targetRepetitions);
			}
		}

		private void doCheckSegmentRepetition(Segment segm, string docname, Dictionary<int, List<SegmentIndex>> repetitionHashmap)
		{
			int hashcode = segm.GetHashCode(false, false);
			short docIndex;
			int segmentIndex;
			// Stores positions instead of segments; ProcessSegment later gets the segments back
			// through these indexes.
			GlobalServiceManager.Instance.BaseServices.SegmentInfoProviderService.GetSegmentIndexes(segm, docname, out docIndex, out segmentIndex);
			if (repetitionHashmap.ContainsKey(hashcode))
			{
				repetitionHashmap[hashcode].Add(new SegmentIndex(docIndex, segmentIndex));
			}
			else
			{
				List<SegmentIndex> newLIst = new List<SegmentIndex>();
				newLIst.Add(new SegmentIndex(docIndex, segmentIndex));
				repetitionHashmap.Add(hashcode, newLIst);
			}
		}

		private struct SegmentIndex
		{
			public short documentIndex;
			public int segmentIndex;

			public SegmentIndex(short docIndex, int segmentIndex)
			{
				documentIndex = docIndex;
				this.segmentIndex = segmentIndex;
			}
		}
	}
}
