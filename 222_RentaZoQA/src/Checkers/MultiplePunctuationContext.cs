/*
 * Holds one target language's punctuation marks grouped by mark type, filled per segment by
 * MultiplePunctuation.ProcessSegment; each mark goes into AllPunctuationMarks plus one typed list,
 * and repeated marks are not filtered out.
 */
using System.Collections.Generic;


namespace RentaZo.QA.Checkers
{
	internal class MultiplePunctuationContext
	{
		public readonly List<char> AllPunctuationMarks = new List<char>();

		public readonly List<char> LeftBrackets = new List<char>();
		public readonly List<char> RightBrackets = new List<char>();
		public readonly List<char> LeftQMs = new List<char>();
		public readonly List<char> RightQMs = new List<char>();
		public readonly List<char> NeutralQMs = new List<char>();
		public readonly List<char> Dashes = new List<char>();
		public readonly List<char> Hyphens = new List<char>();
		public readonly List<char> Periods = new List<char>();
		public readonly List<char> Ellipses = new List<char>();
		public readonly List<char> Separators = new List<char>();
	}
}
