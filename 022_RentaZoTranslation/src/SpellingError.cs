/*
 * Holds one misspelled word with the segment, word range and position where it was found, plus its
 * spelling suggestions.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Translation
{
	public class SpellingError
	{
		public String wrongWord;
		public Segment activeSegment;
		public IntRange activeWordRange;
		public int activeSegmentPos;
		
		public List<String> suggestions;
		
		public SpellingError( string wrongWord, Segment activeSegment,
		                     IntRange activeWordRange,
		                     int activeSegmentPos, IEnumerable<string> suggestions)
		{
			this.wrongWord = wrongWord;
			this.activeSegment = activeSegment;
			this.activeWordRange = activeWordRange;
			this.activeSegmentPos = activeSegmentPos;
			// Copies the suggestions into a new list, so later changes to the caller's sequence
			// don't reach this error; a null sequence throws ArgumentNullException.
			this.suggestions = new List<string>( suggestions );
		}
	}
}
