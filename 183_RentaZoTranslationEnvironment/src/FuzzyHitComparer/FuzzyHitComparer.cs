/*
 * Orders fuzzy hits the way a sort comparison does: a negative result puts the first hit ahead and
 * a positive one puts the second ahead. CompareFuzzyHits is the entry point. It can push hits with
 * empty targets down, then ranks by the original-version flag and by match rate. Only on a tie
 * does it call CustomOrderingOfIFuzzyHits, which uses sub-language matching, hit kind and TM rank
 * from the options' ITMInfoProvider, and falls back to the newest LastModified. All methods are
 * static and keep no state.
 */
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.FuzzyHitComparer
{
	public class FuzzyHitComparer
    {
		/// <summary>
		/// A null target segment counts as empty, like a segment whose FinalView is empty.
		/// </summary>
		public static int CompareFuzzyHits(IFuzzyHit hit1, IFuzzyHit hit2, FuzzyHitComparerTMOptions tmOptions)
		{
			// Emptiness decides only when exactly one target is empty, and the empty one sorts
			// last; if both or neither are empty, the next checks decide.
			if (tmOptions.LimitTmHitsEnabled && IsSegmentEmpty(hit1.TargetSegment) != IsSegmentEmpty(hit2.TargetSegment))
			{
				if (IsSegmentEmpty(hit1.TargetSegment))
				{
					return 1;
				}

				return -1;
			}

			int hitCompareResult;
			// hitCompareResult matters only when the rates differ; on equal rates the tie-breaker
			// decides instead.
			bool matchRateIsEqual = AreMatchRatesEqual(hit1, hit2, out hitCompareResult);
			return matchRateIsEqual ? CustomOrderingOfIFuzzyHits(hit1, hit2, tmOptions) : hitCompareResult;
		}

		/// <summary>
		/// Ranks the master/primary flag pairs: master-only first, then any primary TM, then TMs
		/// with neither flag. Primary-only and master-plus-primary tie at 0. For example, (master,
		/// not primary) against (master, primary) returns -1, and identical flags return 0.
		/// Swapping the arguments flips the sign.
		/// </summary>
		public static int CompareTmsByRank(bool isFirstTmMaster, bool isFirstTmPrimary, bool isSecondTmMaster, bool isSecondTmPrimary)
		{
			if (!isFirstTmMaster && !isFirstTmPrimary && !isSecondTmMaster && isSecondTmPrimary)
			{
				return 1;
			}

			if (!isFirstTmMaster && !isFirstTmPrimary && isSecondTmMaster && !isSecondTmPrimary)
			{
				return 1;
			}

			if (!isFirstTmMaster && !isFirstTmPrimary && isSecondTmMaster && isSecondTmPrimary)
			{
				return 1;
			}

			if (!isFirstTmMaster && isFirstTmPrimary && !isSecondTmMaster && !isSecondTmPrimary)
			{
				return -1;
			}

			if (!isFirstTmMaster && isFirstTmPrimary && isSecondTmMaster && !isSecondTmPrimary)
			{
				return 1;
			}

			if (isFirstTmMaster && !isFirstTmPrimary && !isSecondTmMaster && !isSecondTmPrimary)
			{
				return -1;
			}

			if (isFirstTmMaster && !isFirstTmPrimary && !isSecondTmMaster && isSecondTmPrimary)
			{
				return -1;
			}

			if (isFirstTmMaster && !isFirstTmPrimary && isSecondTmMaster && isSecondTmPrimary)
			{
				return -1;
			}

			if (isFirstTmMaster && isFirstTmPrimary && !isSecondTmMaster && !isSecondTmPrimary)
			{
				return -1;
			}

			if (isFirstTmMaster && isFirstTmPrimary && isSecondTmMaster && !isSecondTmPrimary)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Returns false with a decided compareResult when the hits differ. A TMHit with
		/// HitForOriginalSegementVersion set wins over one without it. Through the
		/// null-conditional, a hit that is not a TMHit counts as unset.
		/// </summary>
		private static bool AreMatchRatesEqual(IFuzzyHit hit1, IFuzzyHit hit2, out int compareResult)
		{
			var isFirstATranslatedSegmentHitWithDifferentModification =
				(hit1 as TMHit)?.HitForOriginalSegementVersion == true;
			var isSecondATranslatedSegmentHitWithDifferentModification =
				(hit2 as TMHit)?.HitForOriginalSegementVersion == true;

			if (isFirstATranslatedSegmentHitWithDifferentModification && !isSecondATranslatedSegmentHitWithDifferentModification)
			{
				compareResult = -1;
				return false;
			}
			if (!isFirstATranslatedSegmentHitWithDifferentModification && isSecondATranslatedSegmentHitWithDifferentModification)
			{
				compareResult = 1;
				return false;
			}

			if (hit1.MatchRate != hit2.MatchRate)
			{
				// The sign is negated so the higher rate sorts first: rates 95 and 90 give -(1),
				// which puts hit1 ahead.
				compareResult = -(hit1.MatchRate.CompareTo(hit2.MatchRate));
				return false;
			}

			compareResult = 0;
			return true;
		}

		private static bool IsSegmentEmpty(Segment segment)
		{
			return segment == null || segment.FinalView.IsEmpty;
		}

		/// <summary>
		/// Breaks ties between equal match rates. The checks run in order, and the first one that
		/// decides wins.
		/// </summary>
		private static int CustomOrderingOfIFuzzyHits(IFuzzyHit fx, IFuzzyHit fy, FuzzyHitComparerTMOptions tmOptions)
		{
			ITMInfoProvider tmRankInfoProvider = tmOptions.TMInfoProvider;

			// With strict sub-language matching and two TMHits, a Perfect language beats any other
			// result. Reverse beats NoMatch but loses to Perfect, and NoMatch loses to any other
			// result. Other pairs, such as two Perfect results, fall through to the next checks.
			if (tmOptions.StrictSubLangMatchingTM)
			{
				TMHit tmHitFirst = fx as TMHit;
				if (tmHitFirst != null)
				{
					TMHit tmHitSecond = fy as TMHit;
					if (tmHitSecond != null)
					{
						var compareResultFirst = tmRankInfoProvider.CompareTMLanguageToDocumentLanguage(tmHitFirst.SourceResourceGuid);
						var compareResultSecond = tmRankInfoProvider.CompareTMLanguageToDocumentLanguage(tmHitSecond.SourceResourceGuid);

						if (compareResultFirst == LanguageCompareResult.Perfect && compareResultSecond != LanguageCompareResult.Perfect)
						{
							return -1;
						}

						if (compareResultFirst == LanguageCompareResult.Reverse)
						{
							if (compareResultSecond == LanguageCompareResult.Perfect)
							{
								return 1;
							}
							if (compareResultSecond == LanguageCompareResult.NoMatch)
							{
								return -1;
							}
						}

						if (compareResultFirst == LanguageCompareResult.NoMatch && compareResultSecond != LanguageCompareResult.NoMatch)
						{
							return 1;
						}
					}
				}
			}

			// Only hits that DifferentHitTypes treats as distinct are ordered by kind and rank;
			// hits of the same kind go straight to newest-first.
			if (FuzzyHitComparer.DifferentHitTypes(fx, fy, tmRankInfoProvider))
			{
				// Embedded hits come first, then unpatched hits before patched ones.
				if (fx is EmbeddedFuzzyHit)
				{
					return -1;
				}

				if (fy is EmbeddedFuzzyHit)
				{
					return 1;
				}

				var patchedFirstHit = fx as PatchedHit;
				var patchedSecondHit = fy as PatchedHit;
				if (patchedFirstHit != null && patchedSecondHit == null)
				{
					return 1;
				}

				if (patchedSecondHit != null && patchedFirstHit == null)
				{
					return -1;
				}

				// Two TMHits with known ranks are ordered by CompareTmsByRank. If either rank is
				// missing, or the ranks tie, the more recently modified hit wins.
				if (fx is TMHit && fy is TMHit)
				{
					var firstTmInfo = tmRankInfoProvider.GetTMRankInfo(((fx as TMHit).SourceResourceGuid));
					var secondTmInfo = tmRankInfoProvider.GetTMRankInfo(((fy as TMHit).SourceResourceGuid));

					if (firstTmInfo != null && secondTmInfo != null)
					{
						int order = CompareTmsByRank(firstTmInfo.IsMaster, firstTmInfo.IsPrimary, secondTmInfo.IsMaster,
							secondTmInfo.IsPrimary);

						if (order != 0)
						{
							return order;
						}

						// Same TM Rank
						return (-fx.LastModified.CompareTo(fy.LastModified));

					}
					else
					{
						return (-fx.LastModified.CompareTo(fy.LastModified));
					}
				}

				// Patched hits are unwrapped to their original TM or corpus hit before ranking.
				// The mirrored case below negates the result so that the sign still refers to fx.
				if ((fx is TMHit || fx is PatchedTMHit) && (fy is PatchedCorpusHit || fy is CorpusHit))
				{
					return SortTmHitAndCorpusHit(
						fx is PatchedTMHit ? (fx as PatchedTMHit).OriginalTMHit : fx as TMHit,
						fy is PatchedCorpusHit ? (fy as PatchedCorpusHit).OriginalCorpusHit : fy as CorpusHit, tmRankInfoProvider);
				}

				if ((fx is CorpusHit || fx is PatchedCorpusHit) && (fy is PatchedTMHit || fy is TMHit))
				{
					return -SortTmHitAndCorpusHit(
						fy is PatchedTMHit ? (fy as PatchedTMHit).OriginalTMHit : fy as TMHit,
						fx is PatchedCorpusHit ? (fx as PatchedCorpusHit).OriginalCorpusHit : fx as CorpusHit, tmRankInfoProvider);
				}

				return (-fx.LastModified.CompareTo(fy.LastModified));
			}
			// The negated CompareTo puts the most recently modified hit first.
			return (-fx.LastModified.CompareTo(fy.LastModified));
		}

		/// <summary>
		/// Two TM hits, or two patched TM hits, count as different only when both ranks are known,
		/// they are not both primary, and their master or primary flags differ. A patched hit
		/// paired with an unpatched one counts as different, and so does a TM hit against a corpus
		/// hit. Corpus pairs and embedded pairs are alike, and any other pairing counts as
		/// different.
		/// </summary>
		private static bool DifferentHitTypes(IFuzzyHit hit1, IFuzzyHit hit2, ITMInfoProvider tmRankInfoProvider)
		{
			if ((hit1 is TMHit && hit2 is TMHit) ||
				(hit1 is PatchedTMHit && hit2 is PatchedTMHit))
			{
				IFuzzyHit first = hit1 is PatchedTMHit ? (hit1 as PatchedTMHit).OriginalTMHit : hit1;
				IFuzzyHit second = hit2 is PatchedTMHit ? (hit2 as PatchedTMHit).OriginalTMHit : hit2;
				TMRankInfo firstTmRank = tmRankInfoProvider.GetTMRankInfo(first.SourceResourceGuid);
				TMRankInfo secondTmRank = tmRankInfoProvider.GetTMRankInfo(second.SourceResourceGuid);

				if (firstTmRank == null || secondTmRank == null)
				{
					return false;
				}

				if (firstTmRank.IsPrimary && secondTmRank.IsPrimary)
				{
					return false;
				}

				if (firstTmRank.IsMaster != secondTmRank.IsMaster || firstTmRank.IsPrimary != secondTmRank.IsPrimary)
				{
					return true;
				}

				return false;
			}
			if (hit1 is PatchedCorpusHit && !(hit2 is PatchedCorpusHit))
			{
				return true;
			}
			if (hit2 is PatchedCorpusHit && !(hit1 is PatchedCorpusHit))
			{
				return true;
			}

			if (hit1 is PatchedTMHit && !(hit2 is PatchedTMHit))
			{
				return true;
			}
			if (hit2 is PatchedTMHit && !(hit1 is PatchedTMHit))
			{
				return true;
			}

			if ((hit1 is TMHit && hit2 is CorpusHit) ||
				(hit1 is CorpusHit && hit2 is TMHit))
			{
				return true;
			}

			if (hit1 is CorpusHit && hit2 is CorpusHit)
			{
				return false;
			}

			if (hit1 is EmbeddedFuzzyHit && hit2 is EmbeddedFuzzyHit)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		///     First is <see cref="TMHit" /> and second is <see cref="CorpusHit" />
		/// </summary>
		/// <param name="fx"></param>
		/// <param name="fy"></param>
		/// <param name="tmRankInfoProvider"></param>
		/// <returns>
		///     This one is a little tricky, because the signs should be opposite. I will try to explain: Now we
		///     have the following 2 options, considering parameters above. Both of them have meaning 'Is the first one better?':
		///     We should "return" -1: If the first one's TmRank is smaller than the second one.
		///     We should "return" 1 : If the first one's TmRank is bigger than the second one.
		///     But we must return masters first, so we return the opposite values.
		/// </returns>
		private static int SortTmHitAndCorpusHit(TMHit fx, CorpusHit fy, ITMInfoProvider tmRankInfoProvider)
		{
			// A master-only TM puts the TM hit before the corpus hit, and any other known rank
			// puts the corpus hit first. Without rank info, the newer hit wins.
			var first = tmRankInfoProvider.GetTMRankInfo(fx.SourceResourceGuid);

			if (first != null)
			{
				if (first.IsMaster && !first.IsPrimary)
				{
					return -1;
				}

				return 1;
			}

			return -fx.LastModified.CompareTo(fy.LastModified);
		}
	}
}
