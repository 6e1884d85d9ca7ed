/*
 * Holds the results of comparing a current text with a memory text. It has byte codes for the
 * kinds of difference, parallel color and underline arrays for each side, and three segments.
 */
namespace RentaZo.Common {
    public class TextCompareData {
        public const byte memdelete = 0;
        public const byte currdelete = 1;
        public const byte change = 2;
        public const byte common = 3;
        public const byte caseInsensitiveCommon = 4;
        public byte[] currColors;
        public byte[] memColors;
        public bool[] currUnderlines;
        public bool[] memUnderlines;
        public Segment currSegment;
        public Segment memSegment;
        public Segment targetSegment;
        public TextCompareData() {
        }
    }
}
