using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// One piece a hit was assembled from: its source and target texts, where it stands in the source segment and
    /// where its translation stands in the assembled (patched) segment (-1 and 0 when not used there).
    /// </summary>
    public class UnitedHit : ITextPairProvider
    {
        /// <summary>What kind of hit the piece came from.</summary>
        public enum HitType
        {
            VeldeViklator,
            Termbase,
            NonTranslatable,
            Acronym,
            URL,
            Number,
            TM,
            Corpus,
            MT,
            MachineTranslation = MT,
            // Names other generations of the callers use (022 TextCompareCtrl, Lookup/SegmentCompareControl).
            // The kind is never saved by name (protobuf keeps the number), so the same kinds are aliases.
            VeldeVik = VeldeViklator,
            VeldeViklatable = VeldeViklator,
            TB = Termbase,
            Term = Termbase,
            NonTrans = NonTranslatable,
            // 147's old TextCompareCtrl: auto-translatable hits and project termbase hits.
            AT = VeldeViklator,
            PTB = Termbase,
            Fragment_finder,
            FragmentFinderHit,
            Substitution,
            CombinedMatch,
            TMIdentical100,
            TMIdenticalPerfect,
            TMContext,
            TMFuzzy,
            TMCustom
        }

        public UnitedHit()
        {
        }

        public UnitedHit(Segment text1, Segment text2, int startPosInSourceSegment, int lengthInSourceSegment, HitType originalHitType)
        {
            GetText1 = text1;
            GetText2 = text2;
            StartPosInSourceSegment = startPosInSourceSegment;
            LengthInSourceSegment = lengthInSourceSegment;
            OriginalHitType = originalHitType;
        }

        public HitType OriginalHitType { get; set; }
        /// <summary>Plain texts of the source and target pieces.</summary>
        public string S1 => GetText1.FinalView.PlainText;
        public string S2 => GetText2.FinalView.PlainText;
        public Segment GetText1 { get; set; }
        public Segment GetText2 { get; set; }
        public string Description { get; set; }
        public int StartPosInSourceSegment { get; set; }
        public int LengthInSourceSegment { get; set; }
        public int StartPosInAssembledSegment { get; set; }
        public int LengthInAssembledSegment { get; set; }
        /// <summary>Match rate of the hit the piece came from (022's SegmentCompareControl shows TM and term pieces with it).</summary>
        public int MatchRate { get; set; }

        public UnitedHit Clone()
        {
            return (UnitedHit)MemberwiseClone();
        }
    }
}
