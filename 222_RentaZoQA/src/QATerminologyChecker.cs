using System;
using System.Collections.Generic;
using System.Reflection;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Interfaces;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TBEngineWrapper;

namespace RentaZo.QA
{
	public class QATerminologyChecker : QACheckerBase
	{
		public QATerminologyChecker(int providerId) : base(providerId)
		{
		}

		public override bool Enabled
		{
            get { return QAModule.QAConfiguration != null && QAModule.QAConfiguration.CheckForConsistentTerminology 
						  && RentaZoApp.Instance.CurrentProject != null; }
		}

		/// <summary>
		/// A termbase hit, the shortest earlier hit whose span holds it, and the hits nested inside
		/// it.
		/// </summary>
		private class HiderHit
		{
			public TBHitEx MyHit;
			public HiderHit MyShortestHider;
			public List<HiderHit> HiddenHits = new List<HiderHit>();
		}

		private List<HiderHit> getHiderHits(TBHitEx[] hits)
		{
			List<HiderHit> hiderHits = new List<HiderHit>();

			foreach (TBHitEx hit in hits)
			{
				List<HiderHit> hidingHits = new List<HiderHit>();
				HiderHit newHiderHit = new HiderHit();
				newHiderHit.MyHit = hit;
				newHiderHit.MyShortestHider = null;
				foreach (HiderHit hiderHit in hiderHits)
				{
					// The earlier hit covers the new one when it starts no later and ends no
					// earlier, so for a new hit at 4..7 a hit at 2..9 qualifies.
					if (hiderHit.MyHit.StartPosInSegment <= hit.StartPosInSegment &&
						hiderHit.MyHit.StartPosInSegment + hiderHit.MyHit.LengthInSegment >= hit.StartPosInSegment + hit.LengthInSegment)
					{
						if (newHiderHit.MyShortestHider == null)
						{
							newHiderHit.MyShortestHider = hiderHit;
						}
						else if (newHiderHit.MyShortestHider.MyHit.LengthInSegment < hiderHit.MyHit.LengthInSegment)
						{
							newHiderHit.MyShortestHider = hiderHit;
						}
					}
					if (hit.StartPosInSegment <= hiderHit.MyHit.StartPosInSegment &&
						hit.StartPosInSegment + hit.LengthInSegment > hiderHit.MyHit.StartPosInSegment + hiderHit.MyHit.LengthInSegment)
					{
						// The existing hit is inside the new one, so the new is a potentially hiding hit.
						hidingHits.Add(newHiderHit);
					}
					else if (hit.StartPosInSegment < hiderHit.MyHit.StartPosInSegment &&
						hit.StartPosInSegment + hit.LengthInSegment >= hiderHit.MyHit.StartPosInSegment + hiderHit.MyHit.LengthInSegment)
					{
						// The ends are the same, so the new is a potentially hiding hit, but the shorter one.
						hidingHits.Add(newHiderHit);
					}
				}
			}
			// Every returned HiderHit has an empty HiddenHits list, because neither hidingHits nor
			// newHiderHit is ever added to a result.
			return hiderHits;
		}

		/// <summary>
		/// A hit counts as matched when its Text1 equals some other hit's Text2; if it has no
		/// nested hits and no direct match, it fails.
		/// </summary>
		private bool findMatchingHit(HiderHit hiderHitFrom, TBHitEx[] hitsTo)
		{
			foreach (TBHitEx hit in hitsTo)
			{
				if (hiderHitFrom.MyHit.GetText1 == hit.GetText2)
				{
					return true;
				}
			}
			if (hiderHitFrom.HiddenHits.Count == 0)
				return false;
			bool allAreThere = true;
			foreach (HiderHit hiddenHit in hiderHitFrom.HiddenHits)
			{
				// With nested hits, all of them must match, and each one is checked recursively.
				allAreThere &= findMatchingHit(hiddenHit, hitsTo);
			}
			return allAreThere;
		}

		/// <summary>
		/// Adds one warning for this hit and one for every hit nested in it, on the same segment.
		/// </summary>
		private void recursiveAddWarning(HiderHit hiderHitFrom, ISegmentInfoCollection warnings, string trDocName, Guid segId, bool sourceToTarget)
		{
			string msg;
			if (sourceToTarget)
			{
				msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QATerminologyChecker.Warning1");
				msg = String.Format(msg, hiderHitFrom.MyHit.GetText1);
			}
			else
			{
				msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QATerminologyChecker.Warning2");
				msg = String.Format(msg, hiderHitFrom.MyHit.GetText2);
			}

			warnings.Add(new SegmentInfo(this.ProviderId, 14, msg, true, true, segId, trDocName, hiderHitFrom.MyHit));

			foreach (HiderHit hiddenHit in hiderHitFrom.HiddenHits)
			{
				recursiveAddWarning(hiddenHit, warnings, trDocName, segId, sourceToTarget);
			}
		}

		private void checkTerms(TBHitEx[] hitsFrom, TBHitEx[] hitsTo, ISegmentInfoCollection warnings, string trDocName, Guid segId, bool sourceToTarget)
		{
			List<HiderHit> hiderHits = getHiderHits(hitsFrom);
			foreach (HiderHit hiderHit in hiderHits)
			{
				if (!findMatchingHit(hiderHit, hitsTo))
				{
					recursiveAddWarning(hiderHit, warnings, trDocName, segId, sourceToTarget);
				}
			}
		}

		private bool findMatchingHit(TBHitEx hitFrom, TBHitEx[] hitsTo)
		{
			foreach (TBHitEx hit in hitsTo)
			{
				// Both sides must match crosswise, so the same term pair has to appear from the
				// other segment's side.
				if (hitFrom.GetText2 == hit.GetText1 && hitFrom.GetText1 == hit.GetText2)
				{
					return true;
				}
			}
			return false;
		}

		private void addWarning(string term, ISegmentInfoCollection warnings, string trDocName, Guid segId, bool sourceToTarget)
		{
			string msg;
			if (sourceToTarget)
			{
				msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QATerminologyChecker.Warning1");
				msg = String.Format(msg, term);
			}
			else
			{
				msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QATerminologyChecker.Warning2");
				msg = String.Format(msg, term);
			}
			warnings.Add(new SegmentInfo(this.ProviderId, 14, msg, true, true, segId, trDocName, term));
		}

		/// <summary>
		/// Positions in the from segment covered by a hit that has a counterpart are marked; every
		/// term covering a position left unmarked gets one warning.
		/// </summary>
		private void checkTerms(TBHitEx[] hitsFrom, TBHitEx[] hitsTo, ISegmentInfoCollection warnings, string trDocName, Guid segId, int fromSegLength, bool sourceToTarget)
		{
			// Use a shadow to mark the elements visited
			bool[] shadow = new bool[fromSegLength];
			int i;
			for (i = 0; i != shadow.Length; i++)
				shadow[i] = false;

			// Mark all fit hits as visited. They are the not forbidden ones.
			foreach (TBHitEx hit in hitsFrom)
			{
				if (findMatchingHit(hit, hitsTo))
				{
					// Hit offsets are used here as 0-based indexes into a shadow array of
					// fromSegLength entries, so a hit that runs past that length would go out of
					// range.
					for (int j = hit.StartPosInSegment; j != hit.StartPosInSegment + hit.LengthInSegment; ++j)
					{
						shadow[j] = true;
					}
				}
			}

			// Each position not covered by a fit hit gets a warning for the hits covering it.
			// Each term is reported only once, so we have a dictionary to store the identified terms.

			Dictionary<string, int> hitsToReport = new Dictionary<string,int>();

			for (i = 0; i != shadow.Length; i++)
			{
				if (shadow[i] == false)
				{
					foreach (TBHitEx hit in hitsFrom)
					{
						// A term found on several unmarked positions is still entered only once,
						// because its Text1 is the dictionary key.
						if ((hit.StartPosInSegment <= i) && (hit.StartPosInSegment + hit.LengthInSegment > i))
							if (!hitsToReport.ContainsKey(hit.GetText1))
								hitsToReport.Add(hit.GetText1, 1);
					}
				}
			}

			foreach (string term in hitsToReport.Keys)
			{
				addWarning(term, warnings, trDocName, segId, sourceToTarget);
			}
		}

		private TBHitEx[] filterHits(TBHitEx[] hits, bool forbidden)
		{
			List<TBHitEx> filteredHits = new List<TBHitEx>();
			foreach (TBHitEx hit in hits)
			{
				// Keeps only hits that have a non-empty Text2 and whose target term has the
				// requested forbidden flag.
				if (hit.GetText2 != "" && forbidden == hit.Entry.Languages[hit.TargetLanguage].Terms[hit.TargetTermIndex].IsForbidden)
					filteredHits.Add(hit);
			}

			return filteredHits.ToArray();
		}

		public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
		{
			if (!QAModule.QAConfiguration.CheckForConsistentTerminology)
				return;

			Segment sourceSegment = (Segment)source;
			Segment targetSegment = (Segment)target;
			sourceSegment.BuildWords();
			targetSegment.BuildWords();

			// An empty target means the segment is not translated yet, so no terminology warnings
			// are raised.
			if (targetSegment.IsTextEmpty())
				return;

			TBHitEx[] sourceHits = TermbaseManager.Instance.Lookup(sourceSegment, true);
			TBHitEx[] targetHits = TermbaseManager.Instance.Lookup(targetSegment, false);

			// Only hits whose target term is not forbidden go into checkTerms.
			sourceHits = filterHits(sourceHits, false);
			targetHits = filterHits(targetHits, false);

			targetSegment.HighLights = null;

			// checkDirection is read from the configuration before the checks run.
			checkDirection = QAModule.QAConfiguration.CheckForConsistentTerminologyDirection;
			if (checkDirection == QATerminologyCheckDirection.SourceToTarget ||
				checkDirection == QATerminologyCheckDirection.Bidirectional)
			{
				checkTerms(sourceHits, targetHits, warnings, trDocName, targetSegment.Id, sourceSegment.Text.Length, true);
			}
			if (checkDirection == QATerminologyCheckDirection.TargetToSource ||
				checkDirection == QATerminologyCheckDirection.Bidirectional)
			{
				checkTerms(targetHits, sourceHits, warnings, trDocName, targetSegment.Id, targetSegment.Text.Length, false);
			}
		}

		/// <summary>
		/// Checks term consistency one or both ways according to the configured direction,
		/// collecting one warning per distinct term.
		/// </summary>
		public void processSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
		{
		    if (!QAModule.QAConfiguration.CheckForConsistentTerminology)
		        return;
		
		    Segment sourceSegment = (Segment)source;
		    Segment targetSegment = (Segment)target;
		
		    // If a segment is unfinished, the there is no need to check it at all.
		    if (targetSegment.IsTextEmpty())
		        return;

            // Reset the hit lists
            hitsOfSourceAlreadyMatched.Clear();
            // The lists are instance fields, so they are cleared here to stop results from an
            // earlier segment leaking into this one.
            hitsOfSourceNeedWarning.Clear();
            hitsOfTargetAlreadyMatched.Clear();
            hitsOfTargetNeedWarning.Clear();

            // Read configuration settings
            caseSensitiveSource = QAModule.QAConfiguration.SourceLangOptions.CheckForConsistentTerminologyCaseSensitive;
            wholeWordsOnlySource = QAModule.QAConfiguration.SourceLangOptions.CheckForConsistentTerminologyWholeWordsOnly;
            caseSensitiveTarget = QAModule.QAConfiguration.TargetLangOptions.CheckForConsistentTerminologyCaseSensitive;
            wholeWordsOnlyTarget = QAModule.QAConfiguration.TargetLangOptions.CheckForConsistentTerminologyWholeWordsOnly;
            checkDirection = QAModule.QAConfiguration.CheckForConsistentTerminologyDirection;

            StringComparison strCompSource = StringComparison.Ordinal;
            StringComparison strCompTarget = StringComparison.Ordinal;

            // The case setting of each language selects the comparison used when strings from that
            // side are compared.
            if (!caseSensitiveSource)
                strCompSource = StringComparison.OrdinalIgnoreCase;
            if (!caseSensitiveTarget)
                strCompTarget = StringComparison.OrdinalIgnoreCase;

            #region Source to target warnings
            // Do we need to check it?
		    if (checkDirection == QATerminologyCheckDirection.SourceToTarget ||
		        checkDirection == QATerminologyCheckDirection.Bidirectional)
		    {
                sourceSegment.BuildWords();
                targetSegment.BuildWords();

                TBHitEx[] sourceHits;
                try 
                {
                    // First we look up the terms that are matching to the source segment.
                    sourceHits = TermbaseManager.Instance.Lookup(sourceSegment, true);
                } 
                catch (TBCompositException ex)
                {
                    // A composite lookup error caused by a termbase that is not loaded or is
                    // excluded is shown as a dismissible message, keyed by project, URL and
                    // source; any other cause is rethrown.
                    if (ex.InnerException != null && (ex.InnerException is TBNotLoadedException || ex.InnerException is TBExclusionException))
                    {
                        string url = ((RentaZoApp.Instance.CurrentProject != null) ? RentaZoApp.Instance.CurrentProject.Name + "/" + ex.Url + "/" + ex.Source : "");
						// Once the user has chosen to ignore a key, later segments with the same
						// failure return with no message and no warnings.
						if (IgnorableErrorForm.IsIgnored(url))
							return;

						string errorMessage = null;
						string detailedErrorMessage = null;
						System.Exception tbEx = null;
						ExceptionHandler.Instance.GetMessageAndDetailedMessage(ex, out errorMessage, out detailedErrorMessage, out tbEx);
						IgnorableErrorForm.Display(errorMessage, url);
                        return;
                    }
                    else
                    {
                        throw;
                    }
                }

                // Second we check each hit in it. We take the source strings of the hits in sourceHits.
                foreach (TBHitEx aSourceTermEntry in sourceHits)
                {
                    // If we taking care of the whole words only then we need to recregonize that the matches in the source were whole words.
                    if (!wholeWordsOnlySource || SegmentContainsStringAsWholeWord(sourceSegment, aSourceTermEntry.GetText1, strCompSource))
                    {
                        // Once one entry for a source term has been satisfied, further entries for
                        // the same term are skipped.
                        if (!hitsOfSourceAlreadyMatched.Contains(aSourceTermEntry.GetText1))
                        {
                            // Check the target segment to see whether it contains the target term.
                            // We judge it on the terms we got from the term bases.
                            // (So this way the whole words only setting may not be completely correct.)
                            bool shouldAddWarning = false;
                            if (!wholeWordsOnlyTarget)
                            {
                                // Without whole words only, a substring match anywhere in the
                                // target is enough, so "cat" is found inside "category".
                                if (targetSegment.Text.IndexOf(aSourceTermEntry.GetText2, strCompTarget) == -1)
                                {
                                    shouldAddWarning = true;
                                }
                            }
                            else
                            {
                                // But in this case we have to check the target segment for the whole words.
                                shouldAddWarning = !SegmentContainsStringAsWholeWord(targetSegment, aSourceTermEntry.GetText2, strCompTarget);
                            }
                            // Several termbase entries can share a source term, and the term is
                            // warned about only when none of its translations is present.
                            if (shouldAddWarning && !hitsOfSourceAlreadyMatched.Contains(aSourceTermEntry.GetText1))
                            {
                                if (!hitsOfSourceNeedWarning.Contains(aSourceTermEntry.GetText1))
                                {
                                    // This item needs a warning.
                                    hitsOfSourceNeedWarning.Add(aSourceTermEntry.GetText1);
                                }
                            }
                            else
                            {
                                // This item is already in order. No warning necessary.
                                hitsOfSourceAlreadyMatched.Add(aSourceTermEntry.GetText1);
                                // A later entry that matches cancels any warning already queued
                                // for the same term.
                                if (hitsOfSourceNeedWarning.Contains(aSourceTermEntry.GetText1))
                                {
                                    // Even it is in order it is not allowed to give it a warning.
                                    hitsOfSourceNeedWarning.Remove(aSourceTermEntry.GetText1);
                                }
                            }
                        }
                    }
                }

                // Finally we add the warnings.
                foreach(string aHit in hitsOfSourceNeedWarning)
                {
	                string msg = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QATerminologyChecker.Warning1"), aHit);
	                warnings.Add(new SegmentInfo(this.ProviderId, 14, msg, true, true, targetSegment.Id, trDocName, aHit));
                }
            }
            #endregion

            #region Target to source warnings
            // Do we need to check it?
		    if (checkDirection == QATerminologyCheckDirection.TargetToSource ||
                checkDirection == QATerminologyCheckDirection.Bidirectional)
		    {
                // The target segment's words are not rebuilt in this branch; they are built only
                // in the source-to-target branch or by SegmentContainsStringAsWholeWord when Words
                // is null.
                sourceSegment.BuildWords();
                
                TBHitEx[] targetHits;
                try 
                {
                    // First we look up the terms that are matching to the target segment.
                    targetHits = TermbaseManager.Instance.Lookup(targetSegment, false);
                } 
                catch (TBCompositException ex)
                {
                    // As with the source lookup, a termbase that is not loaded or is excluded is
                    // treated as ignorable here; any other cause is rethrown.
                    if (ex.InnerException != null && (ex.InnerException is TBNotLoadedException || ex.InnerException is TBExclusionException))
                    {
                        string url = ((RentaZoApp.Instance.CurrentProject != null) ? RentaZoApp.Instance.CurrentProject.Name + "/" + ex.Url + "/" + ex.Source : "");
						if (IgnorableErrorForm.IsIgnored(url))
							return;

						string errorMessage = null;
						string detailedErrorMessage = null;
						System.Exception tbEx = null;
						ExceptionHandler.Instance.GetMessageAndDetailedMessage(ex, out errorMessage, out detailedErrorMessage, out tbEx);
						IgnorableErrorForm.Display(errorMessage, url);

						return;
                    }
                    else
                    {
                        throw;
                    }
                }

                // Second we check each hit in it. We take the target strings of the hits in targetHits.
                // In this case the CaseSensitiveSource, CaseSensitiveTarget, wholeWordsOnlySource and wholeWordsOnlyTarget flags are interchanged
                // as we want to check the target side.
                foreach (TBHitEx aTargetTermEntry in targetHits)
                {
                    // If we taking care of the whole words only then we need to recregonize that the matches in the target were whole words.
                    if (!wholeWordsOnlyTarget || SegmentContainsStringAsWholeWord(targetSegment, aTargetTermEntry.GetText1, strCompTarget))
                    {
                        if (!hitsOfTargetAlreadyMatched.Contains(aTargetTermEntry.GetText1))
                        {
                            // Check the source segment to see whether it contains the source term.
                            // We judge it on the terms we got from the term bases.
                            // (So this way the whole words only setting may not be completely correct.)
                            bool shouldAddWarning = false;
                            if (!wholeWordsOnlySource)
                            {
                                if (sourceSegment.Text.IndexOf(aTargetTermEntry.GetText2, strCompSource) == -1)
                                {
                                    shouldAddWarning = true;
                                }
                            }
                            else
                            {
                                // But in this case we have to check the source segment for the whole words.
                                shouldAddWarning = !SegmentContainsStringAsWholeWord(sourceSegment, aTargetTermEntry.GetText2, strCompSource);
                            }
                            // A target term is warned about only when none of its entries' source
                            // terms occurs in the source.
                            if (shouldAddWarning && !hitsOfTargetAlreadyMatched.Contains(aTargetTermEntry.GetText1))
                            {
                                if (!hitsOfTargetNeedWarning.Contains(aTargetTermEntry.GetText1))
                                {
                                    // This item needs a warning.
                                    hitsOfTargetNeedWarning.Add(aTargetTermEntry.GetText1);
                                }
                            }
                            else
                            {
                                // This item is already in order. No warning necessary.
                                hitsOfTargetAlreadyMatched.Add(aTargetTermEntry.GetText1);
                                // A later entry that matches cancels any warning already queued
                                // for the same term.
                                if (hitsOfTargetNeedWarning.Contains(aTargetTermEntry.GetText1))
                                {
                                    // Even if it is in order it is not allowed to give it a warning.
                                    hitsOfTargetNeedWarning.Remove(aTargetTermEntry.GetText1);
                                }
                            }
                        }
                    }
                }

                // Finally we add the warnings.
                foreach(string aHit in hitsOfTargetNeedWarning)
                {
	                string msg = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QATerminologyChecker.Warning2"), aHit);
	                warnings.Add(new SegmentInfo(this.ProviderId, 14, msg, true, true, targetSegment.Id, trDocName, aHit));
                }
            }
            #endregion
        }

        /// <summary>
        /// Finds whether a segment contains a given string as a whole word.
        /// </summary>
        /// <param name="segm">The segment we are checking.</param>
        /// <param name="str">The string we are checking whether the segment contains it as a whole word.</param>
        /// <param name="comp">With which StringComparison method we must compare the whole words and the given string.</param>
        /// <returns>True, if the segment contains the string at least once as a whole word. False,
        /// if not.</returns>
        private bool SegmentContainsStringAsWholeWord(Segment segm, string str, StringComparison comp)
        {
            // If the string we are checking for or the segment we are checking in are 
            // empty or null then we are finished.
            if (String.IsNullOrEmpty(str) || String.IsNullOrEmpty(segm.Text))
                return false;

            // Geting the words of the segment
            if (segm.Words == null)
                segm.BuildWords();

            // If still empty then finished and return false.
            if (segm.Words == null)
                return false;

            // Check each word in the segment
            foreach (Word w in segm.Words)
            {
                // Word.Start is 1-based, so the substring starts at Start - 1.
                string currWord = segm.Text.Substring(w.Start - 1, w.Length);
                // Whole-word matching compares single words only, so a search string that contains
                // a space never matches.
                if (currWord.Equals(str, comp))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// These hold state for one processSegment call and are reset at its start, so one instance
        /// must not run two segments at once.
        /// </summary>
        private List<string> hitsOfSourceAlreadyMatched = new List<string>();
        private List<string> hitsOfSourceNeedWarning = new List<string>();
        private List<string> hitsOfTargetAlreadyMatched = new List<string>();
        private List<string> hitsOfTargetNeedWarning = new List<string>();

        private bool caseSensitiveSource = false;
        private bool wholeWordsOnlySource = false;
        private bool caseSensitiveTarget = false;
        private bool wholeWordsOnlyTarget = false;
        private QATerminologyCheckDirection checkDirection = QATerminologyCheckDirection.Bidirectional;
	}
}
