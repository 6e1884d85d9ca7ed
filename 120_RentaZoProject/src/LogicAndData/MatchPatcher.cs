using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// Written from its callers (MatchPatchLookupProvider; no part holds it): patches the target of a
	/// TM or corpus match with the hits of the segment being translated. Where the match's source has
	/// a term, number, URL, acronym, non-translatable or auto-translatable that the lookup segment has
	/// in another form, the match target's translation of it is replaced with the lookup segment's.
	/// </summary>
	internal class MatchPatcher
	{
		private readonly Segment lookupSegment;
		private readonly string sourceLangCode;
		private readonly string targetLangCode;
		private readonly HitsForMatchPatch primaryHits;
		private readonly Bridarix.Utils.GeneralMetaValues metaValues;
		private readonly bool orderTBHitsPrimarilyByRank;
		private readonly bool useMT;

		public MatchPatcher(Segment lookupSegment, string sourceLangCode, string targetLangCode, HitsForMatchPatch primaryHits,
			Bridarix.Utils.GeneralMetaValues metaValues, bool orderTBHitsPrimarilyByRank, bool useMT)
		{
			this.lookupSegment = lookupSegment;
			this.sourceLangCode = sourceLangCode;
			this.targetLangCode = targetLangCode;
			this.primaryHits = primaryHits;
			this.metaValues = metaValues;
			this.orderTBHitsPrimarilyByRank = orderTBHitsPrimarilyByRank;
			this.useMT = useMT;
		}

		/// <summary>
		/// Returns the patched hit (PatchedTMHit or PatchedCorpusHit), or null when the match is of
		/// another kind, has no target, or nothing in its target could be patched.
		/// </summary>
		public IFuzzyHit PatchMatch(IFuzzyHit matchToPatch, HitsForMatchPatch secondaryHits)
		{
			if (matchToPatch == null || secondaryHits == null || matchToPatch.GetText1 == null || matchToPatch.GetText2 == null)
				return null;
			if (!(matchToPatch is TMHit) && !(matchToPatch is CorpusHit))
				return null;

			var pairs = new List<Tuple<ITextPairProvider, ITextPairProvider, UnitedHit.HitType>>();
			pairDifferingHits(orderTB(secondaryHits.TBHits), orderTB(primaryHits.TBHits), UnitedHit.HitType.Termbase, pairs);
			pairDifferingHits(secondaryHits.NumberHits, primaryHits.NumberHits, UnitedHit.HitType.Number, pairs);
			pairDifferingHits(secondaryHits.URLHits, primaryHits.URLHits, UnitedHit.HitType.URL, pairs);
			pairDifferingHits(secondaryHits.AcronymHits, primaryHits.AcronymHits, UnitedHit.HitType.Acronym, pairs);
			pairDifferingHits(secondaryHits.NonTransHits, primaryHits.NonTransHits, UnitedHit.HitType.NonTranslatable, pairs);
			pairDifferingHits(secondaryHits.VeldeVikHits, primaryHits.VeldeVikHits, UnitedHit.HitType.VeldeViklator, pairs);
			if (pairs.Count == 0)
				return null;

			SegmentFinalView target = matchToPatch.GetText2.FinalView;
			string targetPlain = target.PlainText;
			string patchedSourcePlain = matchToPatch.GetText1.FinalView.PlainText;

			// Replacements in the target, by plain-text position; overlapping ones are skipped.
			var replacements = new List<Tuple<int, int, ITextPairProvider, ITextPairProvider, UnitedHit.HitType>>();
			foreach (var pair in pairs)
			{
				string oldTarget = plain(pair.Item1.GetText2);
				string newTarget = plain(pair.Item2.GetText2);
				if (string.IsNullOrEmpty(oldTarget) || newTarget == null || oldTarget == newTarget)
					continue;
				int pos = findFree(targetPlain, oldTarget, replacements);
				if (pos < 0)
					continue;
				replacements.Add(Tuple.Create(pos, oldTarget.Length, pair.Item1, pair.Item2, pair.Item3));
				patchedSourcePlain = replaceFirst(patchedSourcePlain, plain(pair.Item1.GetText1), plain(pair.Item2.GetText1));
			}
			if (replacements.Count == 0)
				return null;
			replacements.Sort((a, b) => a.Item1.CompareTo(b.Item1));

			var builder = new SegmentBuilder();
			var options = new Dictionary<int, List<PatchedHit.Option>>();
			int copiedTo = 0;
			int patchedLength = 0;
			foreach (var r in replacements)
			{
				// Tags around the replaced text stay in place: the range starts after the tags before it
				// and ends before the tags after it.
				int start = target.FormattedTextPosFromPlain(r.Item1, true);
				int end = target.FormattedTextPosFromPlain(r.Item1 + r.Item2, false);
				builder.AppendSubsegment(target, copiedTo, start - copiedTo);
				int startInPatched = patchedLength + (start - copiedTo);
				byte flags = start < target.Length ? target[start].Flags : (byte)0;
				string newTarget = plain(r.Item4.GetText2);
				builder.AppendString(newTarget, flags);
				patchedLength = startInPatched + newTarget.Length;

				var original = new UnitedHit(r.Item3.GetText1, r.Item3.GetText2, start, end - start, r.Item5);
				original.StartPosInAssembledSegment = -1;
				var used = new UnitedHit(r.Item4.GetText1, r.Item4.GetText2, start, end - start, r.Item5);
				used.StartPosInAssembledSegment = startInPatched;
				used.LengthInAssembledSegment = newTarget.Length;
				options[start] = new List<PatchedHit.Option>
				{
					new PatchedHit.Option(PatchedHit.OptionTypes.Original, original),
					new PatchedHit.Option(PatchedHit.OptionTypes.Used, used)
				};
				copiedTo = end;
			}
			builder.AppendSubsegment(target, copiedTo, target.Length - copiedTo);
			Segment patched = builder.ToSegment();

			// The patched match counts as at least as good as the original; when the patched source
			// comes closer to the lookup segment, its similarity is the rate (a patch is never exact).
			double distance = EditDistanceCalculator.NormalizedEditDistanceOfStrings(patchedSourcePlain, lookupSegment.FinalView.PlainText);
			int patchedRate = Math.Max(matchToPatch.MatchRate, Math.Min(99, (int)Math.Round((1.0 - distance) * 100)));

			if (matchToPatch is TMHit tmHit)
				return new PatchedTMHit(tmHit, patched, patchedRate, options);
			return new PatchedCorpusHit((CorpusHit)matchToPatch, patched, patchedRate, options);
		}

		/// <summary>
		/// Term hits by rank first when the setting asks for it, so the best-ranked translation of a
		/// term is the one used.
		/// </summary>
		private IEnumerable<RentaZo.Termbase.Common.TBHit> orderTB(IEnumerable<RentaZo.Termbase.Common.TBHit> hits)
		{
			return orderTBHitsPrimarilyByRank ? hits.OrderBy(h => h.Rank) : hits;
		}

		/// <summary>
		/// Pairs, in order, the hits of the match's source whose source text the lookup segment lacks
		/// with the lookup segment's hits that the match's source lacks; only when both sides have the
		/// same number of them, so the pairing is unambiguous.
		/// </summary>
		private static void pairDifferingHits<T>(IEnumerable<T> secondary, IEnumerable<T> primary, UnitedHit.HitType type,
			List<Tuple<ITextPairProvider, ITextPairProvider, UnitedHit.HitType>> pairs) where T : ITextPairProvider
		{
			if (secondary == null || primary == null)
				return;
			List<T> sec = distinctBySource(secondary);
			List<T> prim = distinctBySource(primary);
			var secSources = new HashSet<string>(sec.Select(h => plain(h.GetText1)));
			var primSources = new HashSet<string>(prim.Select(h => plain(h.GetText1)));
			List<T> secOnly = sec.Where(h => !primSources.Contains(plain(h.GetText1))).ToList();
			List<T> primOnly = prim.Where(h => !secSources.Contains(plain(h.GetText1))).ToList();
			if (secOnly.Count == 0 || secOnly.Count != primOnly.Count)
				return;
			for (int i = 0; i < secOnly.Count; i++)
				pairs.Add(Tuple.Create((ITextPairProvider)secOnly[i], (ITextPairProvider)primOnly[i], type));
		}

		private static List<T> distinctBySource<T>(IEnumerable<T> hits) where T : ITextPairProvider
		{
			var seen = new HashSet<string>();
			var result = new List<T>();
			foreach (T h in hits)
			{
				if (h == null || h.GetText1 == null || h.GetText2 == null)
					continue;
				if (seen.Add(plain(h.GetText1)))
					result.Add(h);
			}
			return result;
		}

		private static int findFree(string text, string value, List<Tuple<int, int, ITextPairProvider, ITextPairProvider, UnitedHit.HitType>> taken)
		{
			int pos = text.IndexOf(value, StringComparison.Ordinal);
			while (pos >= 0)
			{
				int p = pos;
				if (!taken.Any(t => p < t.Item1 + t.Item2 && t.Item1 < p + value.Length))
					return pos;
				pos = text.IndexOf(value, pos + 1, StringComparison.Ordinal);
			}
			return -1;
		}

		private static string replaceFirst(string text, string oldValue, string newValue)
		{
			if (string.IsNullOrEmpty(oldValue))
				return text;
			int pos = text.IndexOf(oldValue, StringComparison.Ordinal);
			return pos < 0 ? text : text.Substring(0, pos) + newValue + text.Substring(pos + oldValue.Length);
		}

		private static string plain(Segment s)
		{
			return s == null ? null : s.FinalView.PlainText;
		}
	}
}
