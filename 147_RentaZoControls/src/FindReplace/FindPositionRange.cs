/*
 * Describes one found span within a row as a tag-free CharRange and an IntRange that counts tag
 * openers and closers, and turns its ends into FindPosition objects on demand.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Controls.FindReplace
{
    public class FindPositionRange
    {
        #region Properties

        public int RowIx { get; set; }
        public int SearchableIndex { get; set; }
        /// <summary>
        /// Position in string, regardless of tags.
        /// </summary>
        public CharRange CharRange { get; set; }
        /// <summary>
        /// Position in string, extended with openers and closers of the tags.
        /// </summary>
        public IntRange ExpandedCharRange { get; set; }

        #endregion

        #region Extra readonly properties

        /// <summary>
        /// A new FindPosition is built on each read from the current properties, so changing the
        /// returned object leaves the range untouched; the same holds for EndPosition.
        /// </summary>
        public FindPosition StartPosition
        {
            get { return new FindPosition(RowIx, SearchableIndex, CharRange.Start, ExpandedCharRange.Start); }
        }

        public FindPosition EndPosition
        {
            get
            {
                CharIndex charPos = !ExpandedCharRange.IsInvalid ? CharRange.Start : CharRange.End;

                return new FindPosition(RowIx, SearchableIndex, charPos, ExpandedCharRange.End);
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// As in FindPosition, the location argument becomes SearchableIndex.
        /// </summary>
        public FindPositionRange(int rowIx, int location, CharRange charRange, IntRange expandedCharRange)
        {
            RowIx = rowIx;
            SearchableIndex = location;
            CharRange = charRange;
            ExpandedCharRange = expandedCharRange;
        }

        #endregion
    }
}
