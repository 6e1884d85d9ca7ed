/*
 * Picks the best translation-memory or corpus hit for auto-insert. Only IFuzzyHit entries with a
 * non-empty target count, and plugin hits count only when includeTMPluginHits is set. The highest
 * MatchRate wins, and IsMultiple reports whether more than one hit shares that top rate.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using System.Collections.Generic;

namespace RentaZo.Translation.MiscTools
{
	internal static class AutoInsertHitHelper
	{
		#region recheck TM-corpus for autoinsert

		public static TranslationResultsControl.BestHitInfo GetBestTMCorpusHit(IEnumerable<ITextPairProvider> hits, bool includeTMPluginHits)
		{
			IFuzzyHit goodHit = null;
			int countBest = 0;
			foreach (ITextPairProvider info in hits)
			{
				if (!(info is IFuzzyHit))
					continue;

				if (info is TMPluginHit && !includeTMPluginHits)
					continue;

				Segment target = (info as IFuzzyHit).TargetSegment; 
				if (target == null || target.FinalView.IsEmpty)
					continue;

				IFuzzyHit hit = info as IFuzzyHit;
				if (hit == null)
					continue;

				// Rates 90, 95 and 95 give the first 95 as the best hit with countBest 2, so
				// IsMultiple is true; a higher rate resets the count to 1.
				if (goodHit == null || hit.MatchRate > goodHit.MatchRate)
				{
					goodHit = hit;
					countBest = 1;
				}
				else if (goodHit != null && hit.MatchRate == goodHit.MatchRate)
				{
					countBest++;
				}
			}

			// Returns null when no hit qualifies, including when the sequence is empty.
			if (goodHit == null)
				return null;

			TranslationResultsControl.BestHitInfo res = new TranslationResultsControl.BestHitInfo();
			res.BestHit = goodHit;
			res.IsMultiple = (countBest > 1);

			return res;
		}

		#endregion
	}
}
