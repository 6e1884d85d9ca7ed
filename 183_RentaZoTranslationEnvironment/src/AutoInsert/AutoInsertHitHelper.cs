using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.TranslationEnvironment.AutoInsert
{
	/// <summary>
	/// The highest-rated translation-memory hit, plus a flag showing whether the top rate was tied.
	/// </summary>
	public class BestFuzzyHit
	{
		/// <summary>
		/// Best fuzzy hit.
		/// </summary>
		public IFuzzyHit Hit { get; private set; }

		/// <summary>
		/// true if there were multiple hits with the the given best match value; false if the best match is unique.
		/// </summary>
		public bool IsMultiple { get; private set; }

		public BestFuzzyHit(IFuzzyHit hit, bool isMultiple)
		{
			Hit = hit; IsMultiple = isMultiple;
		}
	}

	public static class AutoInsertHitHelper
	{

		/// <summary>
		/// Skips hits with no target segment or an empty final view, and skips TMPluginHit hits
		/// unless includeTMPluginHits is true. Returns null if no hit remains. On a tie, the first
		/// hit at the best rate is kept.
		/// </summary>
		public static BestFuzzyHit GetBestTMCorpusHit(IEnumerable<ITextPairProvider> hits, bool includeTMPluginHits)
		{
			IFuzzyHit bestTM = null;
			int bestCount = 0;

			foreach (IFuzzyHit hit in hits.OfType<IFuzzyHit>())
			{
				if (hit is TMPluginHit && !includeTMPluginHits)
					continue;

				Segment seg = hit.TargetSegment;

				if (seg == null || seg.FinalView.IsEmpty)
					continue;

				if (bestTM == null || (hit.MatchRate > bestTM.MatchRate))
				{
					bestTM = hit;
					bestCount = 1;
				}
				else if (bestTM != null && hit.MatchRate == bestTM.MatchRate)
					bestCount++;
			}

			if (bestTM == null)
				return null;

			return new BestFuzzyHit(bestTM, bestCount > 1);
		}

	}
}
