using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// One piece a hit was assembled from: its source and target texts, where it stands in the source segment and
    /// where its translation stands in the assembled (patched) segment (-1 and 0 when not used there).
    /// </summary>
    public class UnitedHit : ITextPairProvider
    {
        public Segment GetText1 { get; set; }
        public Segment GetText2 { get; set; }
        public string Description { get; set; }
        public int StartPosInSourceSegment { get; set; }
        public int LengthInSourceSegment { get; set; }
        public int StartPosInAssembledSegment { get; set; }
        public int LengthInAssembledSegment { get; set; }

        public UnitedHit Clone()
        {
            return (UnitedHit)MemberwiseClone();
        }
    }
}
