using System;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.FindReplace
{
	/// <summary>
	/// Defines a search both in range of an editable segment or all segments in a document
	/// </summary>
	public class DocumentSearchSettings
	{
		//first : 0-based segment position where search should start
		public int StartSegment;

		//store the position where we are in the search
		public CharIndex StartPosition;

		/// <summary>
		/// Store start position for search expanded to words, for example:
		/// if search text is "string", it can contain "String" and "strings"
		/// </summary>
		public int ExpandedStartPosition;

		/// <summary>
		/// Set true to require the letter case to match.
		/// </summary>
		public bool CaseSensitive;
		public FindMatchType MatchType;

        /// <summary>
        /// startSegment is 0-based; startPosition marks where the search resumes within that
        /// segment.
        /// </summary>
        public DocumentSearchSettings(int startSegment, CharIndex startPosition, int expandedStartPosition, bool caseSensitive, FindMatchType matchType)
        {
            this.StartSegment = startSegment;
            this.StartPosition = startPosition;
            this.ExpandedStartPosition = expandedStartPosition;
            this.CaseSensitive = caseSensitive;
            this.MatchType = matchType;
        }
	}
}
