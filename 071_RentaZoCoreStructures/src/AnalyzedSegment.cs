using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// A segment split into words. Positions of words and tags are in the plain text (the text
	/// without marker characters); a run of letters, digits or marks is one word, any other
	/// non-space character is a punctuation word of its own, and so is each Asian character.
	/// </summary>
	public class AnalyzedSegment
	{
		public struct Word
		{
			public int Start;
			public int Length;
			public bool Punctuation;
			public bool Asian;
		}

		/// <summary>
		/// A marker character (inline or structural tag): Pos in the plain text, FormattedPos in the
		/// segment's text.
		/// </summary>
		public struct Tag
		{
			public int Pos;
			public int FormattedPos;
			// 177's DocxDiffExporter: the inline tag of the marker (null for a structural tag)
			public InlineTag InlineTag;
		}

		public SegmentFinalView Segment { get; private set; }

		public Word[] Words { get; private set; }

		public Tag[] Tags { get; private set; }

		private readonly string plainText;
		private readonly string formattedText;

		/// <summary>
		/// The text with one marker character for each tag (147's old TextCompareCtrl shows it).
		/// </summary>
		public string FormattedText => formattedText;

		private AnalyzedSegment(SegmentFinalView segment)
		{
			Segment = segment;
			var plain = new StringBuilder();
			var formatted = new StringBuilder();
			var tags = new List<Tag>();
			int itagNo = 0;
			foreach (FormattedChar c in segment.Text)
			{
				if (c.IsMarker)
				{
					tags.Add(new Tag { Pos = plain.Length, FormattedPos = formatted.Length, InlineTag = c.IsInlineTag ? segment.ITags[itagNo++] : null });
				}
				else
				{
					plain.Append(c.CharValue);
				}
				formatted.Append(c.CharValue);
			}
			plainText = plain.ToString();
			formattedText = formatted.ToString();
			Tags = tags.ToArray();
			Words = splitWords(plainText).ToArray();
		}

		public static AnalyzedSegment BuildWords(SegmentFinalView segment)
		{
			return new AnalyzedSegment(segment);
		}

		/// <summary>
		/// The entity type of each word (same index as Words); NotEntity for plain words. Set by
		/// BuildWordsForTM only.
		/// </summary>
		public EntityWordInfo[] EntityWordInfos { get; private set; }

		/// <summary>
		/// The words as BuildWords splits them, with each word's entity type: numbers (a four-digit
		/// number from 1800 to 2100 is a year) and number codes (digits with one letter after them;
		/// an upper-case letter with upper-case letters and digits).
		/// </summary>
		public static AnalyzedSegment BuildWordsForTM(SegmentFinalView segment)
		{
			AnalyzedSegment result = new AnalyzedSegment(segment);
			result.EntityWordInfos = result.Words.Select(w => w.Punctuation || w.Asian ? EntityWordInfo.NotEntity
				: getEntityWordInfo(result.plainText.Substring(w.Start, w.Length))).ToArray();
			return result;
		}

		private static readonly System.Text.RegularExpressions.Regex reDigitsLetter = new System.Text.RegularExpressions.Regex(@"^\d+[a-zA-Z]$");
		private static readonly System.Text.RegularExpressions.Regex reULettersDigits = new System.Text.RegularExpressions.Regex(@"^[\p{Lu}][\d\p{Lu}]*\d[\d\p{Lu}]*$");

		private static EntityWordInfo getEntityWordInfo(string word)
		{
			if (word.All(char.IsDigit))
			{
				switch (word.Length)
				{
					case 1: return EntityWordInfo.Simple1;
					case 2: return EntityWordInfo.Simple2;
					case 3: return EntityWordInfo.Simple3;
					case 4:
						int year = (int)word.Aggregate(0.0, (n, c) => n * 10 + char.GetNumericValue(c));
						return year < 1800 || year > 2100 ? EntityWordInfo.Simple4 : EntityWordInfo.Year;
					default: return EntityWordInfo.SimpleLong;
				}
			}
			if (reDigitsLetter.IsMatch(word))
				return EntityWordInfo.DigitsLetter;
			if (reULettersDigits.IsMatch(word))
				return EntityWordInfo.ULettersDigits;
			return EntityWordInfo.NotEntity;
		}

		/// <summary>
		/// Hiragana, katakana, CJK ideographs and Hangul.
		/// </summary>
		public static bool IsAsianCharacter(char c)
		{
			return (c >= '\u3040' && c <= '\u30FF') || (c >= '\u3400' && c <= '\u4DBF') || (c >= '\u4E00' && c <= '\u9FFF')
				|| (c >= '\uAC00' && c <= '\uD7AF') || (c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFF66' && c <= '\uFF9F');
		}

		private static bool isWordChar(char c)
		{
			return char.IsLetterOrDigit(c) || char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.NonSpacingMark;
		}

		private static IEnumerable<Word> splitWords(string text)
		{
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
				}
				else if (IsAsianCharacter(c) || !isWordChar(c))
				{
					yield return new Word { Start = i, Length = 1, Asian = IsAsianCharacter(c), Punctuation = !IsAsianCharacter(c) };
					i++;
				}
				else
				{
					int start = i;
					while (i < text.Length && isWordChar(text[i]) && !IsAsianCharacter(text[i]))
					{
						i++;
					}
					yield return new Word { Start = start, Length = i - start };
				}
			}
		}

		public AnalyzedSegmentElement[] GetWordsAsElements()
		{
			return Words.Select(w => new AnalyzedSegmentElement(w.Start, plainText.Substring(w.Start, w.Length), false)).ToArray();
		}

		/// <summary>
		/// Words and tags in the order of the segment's text, at their positions in it.
		/// </summary>
		public AnalyzedSegmentElement[] GetWordsAndTagsAsElements()
		{
			var elements = new List<AnalyzedSegmentElement>();
			int tagIx = 0;
			foreach (Word w in Words)
			{
				for (; tagIx < Tags.Length && Tags[tagIx].Pos <= w.Start; tagIx++)
				{
					elements.Add(new AnalyzedSegmentElement(Tags[tagIx].FormattedPos, formattedText.Substring(Tags[tagIx].FormattedPos, 1), true));
				}
				elements.Add(new AnalyzedSegmentElement(w.Start + tagIx, plainText.Substring(w.Start, w.Length), false));
			}
			for (; tagIx < Tags.Length; tagIx++)
			{
				elements.Add(new AnalyzedSegmentElement(Tags[tagIx].FormattedPos, formattedText.Substring(Tags[tagIx].FormattedPos, 1), true));
			}
			return elements.ToArray();
		}

		public string[] GetWordsAsStrings()
		{
			return GetWordsAsElements().Select(e => e.Text).ToArray();
		}

		public string[] GetWordsAndTagsAsStrings()
		{
			return GetWordsAndTagsAsElements().Select(e => e.Text).ToArray();
		}
	}
}
