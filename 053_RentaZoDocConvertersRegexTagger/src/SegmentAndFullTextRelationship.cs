using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.RegexTagger
{
    /// <summary>
    /// Class holding the ralationship between the index of the currently examined segment
    /// and the full text to which the segment belongs.
    /// WE NEED TO DO THIS, BECAUSE THE EVALUATED SEGMENT CAN BE NOT THE LAST, BUT THE MIDDLE PART OF THE FULLTEXT!
    /// So, indeces in the middle will be incorrect.
    /// </summary>
    public class SegmentAndFullTextRelationship
    {
        /// <summary>
        /// Position of the character within the segment being examined.
        /// </summary>
        public CharIndex IndexInOriginalSegment;
        /// <summary>
        /// Position of the same character within the whole text the segment belongs to.
        /// </summary>
        public CharIndex IndexInFullText;
        public FormattedChar Character;

        public SegmentAndFullTextRelationship(CharIndex indexInOriginalSegment, CharIndex indexInFullText, FormattedChar character)
        {
            this.IndexInOriginalSegment = indexInOriginalSegment;
            this.IndexInFullText = indexInFullText;
            this.Character = character;
        }
    }
}
