using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// A tag found in a segment, offered for insertion into the target (022's TranslationHitData and APHitProcessor
    /// read it). Positions are in the final text, as in URLHit.
    /// </summary>
    public class TagHit
    {
        public TagHit(Segment sourceSubSegment, Segment targetSubSegment, int startPosInSegment, int lengthInSegment)
        {
            GetText1 = sourceSubSegment;
            GetText2 = targetSubSegment;
            StartPosInSegment = startPosInSegment;
            LengthInSegment = lengthInSegment;
        }

        public Segment GetText1 { get; }
        public Segment GetText2 { get; }
        public int StartPosInSegment { get; }
        public int LengthInSegment { get; }
    }
}
