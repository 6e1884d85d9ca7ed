/*
 * Mutable record of one found position in a row: the row index, the searchable index, the tag-free
 * character position and the position counted with tag openers and closers.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Controls.FindReplace
{
    public class FindPosition
    {
        #region Properties

        public int RowIx { get; set; }
        public int SearchableIndex { get; set; }
        /// <summary>
        /// Position in string, regardless of tags.
        /// </summary>
        public CharIndex CharPos { get; set; }
        /// <summary>
        /// Position in string, extended with openers and closers of the tags.
        /// </summary>
        public int ExpandedCharPos { get; set; }

        #endregion

        #region Construction
        
        /// <summary>
        /// The location argument is stored as SearchableIndex, and ExpandedCharPos is set to -1
        /// when no expanded position is given.
        /// </summary>
        public FindPosition(int rowIx, int location, CharIndex charPos)
        {
            RowIx = rowIx;
            SearchableIndex = location;
            CharPos = charPos;
            ExpandedCharPos = -1;
        }

        public FindPosition(int rowIx, int location, CharIndex charPos, int expandedCharPos)
            : this(rowIx, location, charPos)
        {
            ExpandedCharPos = expandedCharPos;
        }
        #endregion

        #region Cloning

        /// <summary>
        /// Builds a new instance from the four current values, so later setter calls on either
        /// object do not affect the other.
        /// </summary>
        public FindPosition Clone()
        {
            return new FindPosition(RowIx, SearchableIndex, CharPos, ExpandedCharPos);
        }

        #endregion
    }
 }
