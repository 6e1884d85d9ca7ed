using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.SpellCheck
{
	/// <summary>
	/// Turns a segment's split words into the words a spell checker checks: punctuation is dropped,
	/// and parts joined by an apostrophe or hyphen with no space ("don't", "well-known") are one word.
	/// </summary>
	public static class WordNormalizer
	{
		public static AnalyzedSegment.Word[] NormalizeWords(AnalyzedSegment analyzed)
		{
			string[] texts = analyzed.GetWordsAsStrings();
			AnalyzedSegment.Word[] words = analyzed.Words;
			var result = new List<AnalyzedSegment.Word>();
			for (int i = 0; i < words.Length; i++)
			{
				AnalyzedSegment.Word w = words[i];
				if (w.Punctuation)
					continue;
				while (!w.Asian && i + 2 < words.Length && isJoiner(texts[i + 1][0]) && words[i + 1].Punctuation
					&& words[i + 1].Start == w.Start + w.Length && words[i + 2].Start == words[i + 1].Start + 1
					&& !words[i + 2].Punctuation && !words[i + 2].Asian)
				{
					w.Length = words[i + 2].Start + words[i + 2].Length - w.Start;
					i += 2;
				}
				result.Add(w);
			}
			return result.ToArray();
		}

		private static bool isJoiner(char c)
		{
			return c == '\'' || c == '\u2019' || c == '-';
		}
	}
}
