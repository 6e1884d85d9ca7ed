// Written for the build (no part held it): the fragment assembler that 022's results control and auto-insert and
// 214's pre-translation and number-only jobs call, behind 183's IFragmentAssembler.
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment
{
    /// <summary>
    /// Builds a suggested target from the pieces the lookups found in a source segment: every source range a piece
    /// covers is replaced by the piece's target, the rest of the source is kept as it is (dropped, but for one space
    /// between two pieces, when FragAssSettings.ExcludeSource: 120's "exclude uncovered" box). Of overlapping pieces the
    /// longer one wins; on equal length non-translatables, numbers, URLs, auto-translatables, termbase hits and TM/corpus
    /// fragments come in this order (termbase hits by rank before length when OrderTBHitsPrimarilyByRank is set).
    /// Coverage is the share of the source's letters and digits covered by the pieces used.
    /// </summary>
    public class FragmentAssembler : IFragmentAssembler
    {
        public static FragmentAssembler Instance { get; } = new FragmentAssembler();

        public bool OrderTBHitsPrimarilyByRank { get; set; }

        private class Piece
        {
            public IntRange Range;
            public Segment Target;
            public UnitedHit.HitType Type;
            public int Rank;
        }

        public Segment AssembleSegmentFromFragments(Segment sourceseg, List<VeldeViklatableHit> atHits, List<IFuzzyHit> tmcorpusHits, List<TBHit> tbHits,
            List<NumberHit> numHits, List<NonTranslatableHit> ntHits, FragAssSettings fragAssSettings, string sourceLangCode, string targetLangCode,
            out List<UnitedHit> FragInfos, out double coverage, out MatchCoverageType coverageType)
        {
            return AssembleSegmentFromFragments(sourceseg, atHits, tmcorpusHits, tbHits, numHits, ntHits, fragAssSettings, null,
                sourceLangCode, targetLangCode, out FragInfos, out coverage, out coverageType);
        }

        public Segment AssembleSegmentFromFragments(Segment sourceseg, List<VeldeViklatableHit> atHits, List<IFuzzyHit> tmcorpusHits, List<TBHit> tbHits,
            List<NumberHit> numHits, List<NonTranslatableHit> ntHits, FragAssSettings fragAssSettings, GeneralMetaValues projectMetaValues,
            string sourceLangCode, string targetLangCode, out List<UnitedHit> FragInfos, out double coverage, out MatchCoverageType coverageType)
        {
            var pieces = new List<Piece>();
            if (fragAssSettings.IncludeNT)
                addPieces(pieces, sourceseg, ntHits, UnitedHit.HitType.NonTranslatable);
            if (fragAssSettings.IncludeNum)
                addPieces(pieces, sourceseg, numHits, UnitedHit.HitType.Number);
            if (fragAssSettings.IncludeAT)
                addPieces(pieces, sourceseg, atHits, UnitedHit.HitType.VeldeViklator);
            if (fragAssSettings.IncludeTB)
                addPieces(pieces, sourceseg, tbHits?.Where(h => !string.IsNullOrEmpty(h.TargetTerm)), h => h.StartPosInSegment, h => h.LengthInSegment,
                    h => SegmentBuilder.CreateFromString(h.TargetTerm), UnitedHit.HitType.Termbase, h => h.Rank);
            if (fragAssSettings.IncludeFrag && tmcorpusHits != null)
                foreach (IFuzzyHit h in tmcorpusHits.Where(h => h.FragmentHit && h.FragmentLength > 0))
                    pieces.Add(new Piece { Range = sourceseg.FinalPlainTextRange2FinalRange(h.FragmentStart, h.FragmentLength), Target = h.GetText2,
                        Type = h is CorpusHit ? UnitedHit.HitType.Corpus : UnitedHit.HitType.TM });

            Segment result = assemble(sourceseg, pieces, fragAssSettings.ChangeCase, fragAssSettings.ExcludeSource, out FragInfos, out int words, out int covered, out _);
            coverage = words == 0 ? (FragInfos.Count > 0 ? 1.0 : 0.0) : (double)covered / words;
            coverageType = covered < words || FragInfos.Count == 0 ? MatchCoverageType.NotFull
                : FragInfos.Count == 1 ? MatchCoverageType.FullSingleHit : MatchCoverageType.FullMultipleHits;
            return result;
        }

        /// <summary>
        /// The target of a segment that holds nothing to translate but numbers (and auto-translatables, non-translatables
        /// and URLs): an empty segment when letters or digits stay uncovered, when there is more than one number and
        /// segmentsWithMultipleNumbers is off, or when other text stays uncovered and segmentsWithNonAlfaExtra is off.
        /// </summary>
        public Segment AssembleSegmentFromNumbers(Segment sourceSeg, List<NumberHit> numhits, List<VeldeViklatableHit> atHits, List<NonTranslatableHit> ntHits,
            List<URLHit> urlHits, GeneralMetaValues projectMetaValues, bool segmentsWithMultipleNumbers, bool segmentsWithNonAlfaExtra)
        {
            var pieces = new List<Piece>();
            addPieces(pieces, sourceSeg, ntHits, UnitedHit.HitType.NonTranslatable);
            addPieces(pieces, sourceSeg, numhits, UnitedHit.HitType.Number);
            addPieces(pieces, sourceSeg, urlHits, UnitedHit.HitType.URL);
            addPieces(pieces, sourceSeg, atHits, UnitedHit.HitType.VeldeViklator);

            Segment result = assemble(sourceSeg, pieces, false, false, out List<UnitedHit> used, out int words, out int covered, out int otherUncovered);
            if (used.Count == 0 || covered < words
                || (!segmentsWithMultipleNumbers && used.Count(u => u.OriginalHitType == UnitedHit.HitType.Number) > 1)
                || (!segmentsWithNonAlfaExtra && otherUncovered > 0))
                return new SegmentBuilder().ToSegment();
            return result;
        }

        private static void addPieces<T>(List<Piece> pieces, Segment source, IEnumerable<T> hits, UnitedHit.HitType type) where T : RentaZo.CoreStructures.Lookup.IPositionTransformableHit, ITextPairProvider
            => addPieces(pieces, source, hits, h => h.StartPosInSegment, h => h.LengthInSegment, h => h.GetText2, type);

        private static void addPieces<T>(List<Piece> pieces, Segment source, IEnumerable<T> hits, Func<T, CharIndex> start, Func<T, int> length,
            Func<T, Segment> target, UnitedHit.HitType type, Func<T, int> rank = null)
        {
            if (hits == null)
                return;
            foreach (T h in hits)
            {
                IntRange r = source.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartLength(start(h), length(h)));
                if (r.Length > 0)
                    pieces.Add(new Piece { Range = r, Target = target(h), Type = type, Rank = rank == null ? 0 : rank(h) });
            }
        }

        private int compare(Piece a, Piece b)
        {
            if (OrderTBHitsPrimarilyByRank && a.Type == UnitedHit.HitType.Termbase && b.Type == UnitedHit.HitType.Termbase && a.Rank != b.Rank)
                return a.Rank.CompareTo(b.Rank);
            if (a.Range.Length != b.Range.Length)
                return b.Range.Length.CompareTo(a.Range.Length);
            return a.Type != b.Type ? order(a.Type).CompareTo(order(b.Type)) : a.Rank.CompareTo(b.Rank);
        }

        private static int order(UnitedHit.HitType t)
        {
            switch (t)
            {
                case UnitedHit.HitType.NonTranslatable: return 0;
                case UnitedHit.HitType.Number: return 1;
                case UnitedHit.HitType.URL: return 2;
                case UnitedHit.HitType.VeldeViklator: return 3;
                case UnitedHit.HitType.Termbase: return 4;
                default: return 5;
            }
        }

        /// <summary>
        /// Picks the pieces that do not overlap a better one, writes the source with each picked range replaced by its
        /// target and counts the source's letters/digits (words), those covered, and the other non-blank text left uncovered.
        /// </summary>
        private Segment assemble(Segment source, List<Piece> pieces, bool changeCase, bool excludeUncovered, out List<UnitedHit> used, out int words, out int covered, out int otherUncovered)
        {
            var picked = new List<Piece>();
            pieces.Sort(compare);
            foreach (Piece p in pieces)
                if (!picked.Any(q => q.Range.Intersect(p.Range)))
                    picked.Add(p);
            picked.Sort((a, b) => a.Range.Start.CompareTo(b.Range.Start));

            SegmentFinalView src = source.FinalView;
            words = covered = otherUncovered = 0;
            for (int i = 0; i < src.Length; i++)
            {
                FormattedChar c = src[i];
                if (c.IsInlineTag || c.IsStructuralTag)
                    continue;
                bool isCovered = picked.Any(p => i >= p.Range.Start && i < p.Range.End);
                if (char.IsLetterOrDigit(c.CharValue))
                {
                    words++;
                    if (isCovered)
                        covered++;
                }
                else if (!isCovered && !char.IsWhiteSpace(c.CharValue))
                    otherUncovered++;
            }

            used = new List<UnitedHit>();
            var sb = new SegmentBuilder();
            int pos = 0;
            foreach (Piece p in picked)
            {
                if (!excludeUncovered)
                    sb.AppendSubsegment(src, pos, p.Range.Start - pos);
                else if (used.Count > 0 && Enumerable.Range(pos, p.Range.Start - pos).Any(i => char.IsWhiteSpace(src[i].CharValue)))
                    sb.AppendString(" ");
                Segment target = changeCase && p.Type != UnitedHit.HitType.NonTranslatable ? adaptCase(source, p, p.Target) : p.Target;
                int start = sb.Length;
                sb.AppendSubsegment(target.FinalView, 0, target.FinalView.Length);
                used.Add(new UnitedHit(SegmentBuilder.Subsegment(src, p.Range.Start, p.Range.Length), target, p.Range.Start, p.Range.Length, p.Type)
                {
                    StartPosInAssembledSegment = start,
                    LengthInAssembledSegment = sb.Length - start
                });
                pos = p.Range.End;
            }
            if (used.Count == 0 || excludeUncovered)
                return sb.ToSegment();
            sb.AppendSubsegment(src, pos, src.Length - pos);
            return sb.ToSegment();
        }

        /// <summary>
        /// An all-capitals source range gets its (tag-free) target in capitals; a capitalized range at the start of the
        /// segment gets the target's first letter raised.
        /// </summary>
        private static Segment adaptCase(Segment source, Piece p, Segment target)
        {
            string text = target.FinalView.PlainText;
            if (target.FinalView.NumberOfTags > 0 || text.Length == 0)
                return target;
            IntRange r = source.FinalRange2FinalPlainTextRange(p.Range);
            string plain = source.FinalView.PlainText;
            CaseType ct = CaseTransformer.GetCaseTypeForRange(plain, r.Start, r.Length, out _);
            if (ct == CaseType.AllUpper && plain.Substring(r.Start, r.Length).Count(char.IsLetter) > 1)
                return SegmentBuilder.CreateFromString(text.ToUpperInvariant());
            if ((ct == CaseType.FirstCapital || ct == CaseType.AllFirstCapital) && plain.Substring(0, r.Start).Trim().Length == 0)
                return SegmentBuilder.CreateFromString(char.ToUpperInvariant(text[0]) + text.Substring(1));
            return target;
        }
    }
}
