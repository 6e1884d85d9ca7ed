using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.CoreStructures.RowDecorations;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.Interfaces;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.NonTranslation
{
	/// <summary>
	/// offline Lookup stuff no changeSet needed
	/// </summary>
	public class NonTranslationHandler
	{
		/// <summary>
		/// Suffix limit for patterns longer than shortWordLengthMax characters.
		/// </summary>
		private const int defaultSuffixLimit = 3;
		private const int shortWordLengthMax = 6;

		private readonly NonTranslatableData nonTranslationData;

		/// <summary>
		/// Set when loaded via a resource file.
		/// </summary>
		public readonly Guid? ResourceId;

		public NonTranslationHandler()
		{
			this.nonTranslationData = new NonTranslatableData();
		}

		public NonTranslationHandler(NonTranslatableData nonTranslationData)
		{
			this.nonTranslationData = nonTranslationData;
		}

		public NonTranslationHandler(Guid resourceId, NonTranslatableData nonTranslationData)
			: this(nonTranslationData)
		{
			this.ResourceId = resourceId;
		}

		private string filePath;

		/// <summary>The texts of the entries not deleted (the global option page's list); setting it replaces the entries.</summary>
		public System.Collections.ArrayList NonTranslatables
		{
			get
			{
				System.Collections.ArrayList texts = new System.Collections.ArrayList();
				foreach (NonTranslatableDataItem item in nonTranslationData)
					if (!((IIncrementalResourceDataItem)item).Deleted)
						texts.Add(item.Data);
				return texts;
			}
			set
			{
				nonTranslationData.Clear();
				foreach (object text in value)
					nonTranslationData.Add(new NonTranslatableDataItem((string)text));
			}
		}

		/// <summary>
		/// Loads the global list of a language (the global option page's language choice) from the language's
		/// NonTranslationData configuration file, where GlobalSettingsSave writes it; no file gives an empty list.
		/// </summary>
		public void LoadNonTranslationData(RentaZo.Languages.Language language)
		{
			filePath = ConfigManager.ConfigItems["NonTranslationData"].GetFilePath(language);
			NonTranslatables = System.IO.File.Exists(filePath)
				? (System.Collections.ArrayList)SerializationHelper.DeserializeBinary(typeof(System.Collections.ArrayList), filePath)
				: new System.Collections.ArrayList();
		}

		/// <summary>Saves the list to the language's file (the global option page's Apply); nothing before a load.</summary>
		public void GlobalSettingsSave()
		{
			if (filePath != null)
				SerializationHelper.SerializeBinary(NonTranslatables, filePath);
		}

		public List<NonTranslatableHit> Lookup(Segment input, ref List<Highlight> highLights, NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions)
		{
			// The delegate searches each segment text, and the executer turns the hits into
			// highlights, using the original view when the options ask for it.
			return new List<NonTranslatableHit>(ChangeTrackedLookupExecuter.Instance.LookupAndCreateHighlights<NonTranslatableHit>(input,
				x => Lookup(x, nonVeldeVikLookUpOptions),
				nonVeldeVikLookUpOptions.PerformOnOriginalView,
				ref highLights));
		}

		private List<NonTranslatableHit> Lookup(Segment lookupSegment, NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions)
		{
			List<NonTranslatableHit> nonTranslatableHits = new List<NonTranslatableHit>();

			string text = lookupSegment.FinalPlainText;

			foreach (NonTranslatableDataItem nonTranslatableDataItem in nonTranslationData)
			{
				if (!((IIncrementalResourceDataItem)nonTranslatableDataItem).Deleted)
				{
					// Whitespace around non-translatables is irrelevant so trimming it on find. 
					string pattern = (!string.IsNullOrWhiteSpace(nonTranslatableDataItem.Data)) ? nonTranslatableDataItem.Data.Trim() : nonTranslatableDataItem.Data;
					List<IntRange> matchRanges = FindMatchRanges(text, pattern, nonVeldeVikLookUpOptions);
					foreach (IntRange matchRange in matchRanges)
					{
						// Match positions are found in the plain text and mapped back to the
						// segment's final range before the hit is stored.
						IntRange matchRangeInFinalRange = SegmentExtensions.FinalPlainTextRange2FinalRange(
								lookupSegment, 
								IntRange.CreateFromStartLength(matchRange.Start, matchRange.Length));
						nonTranslatableHits.Add(new NonTranslatableHit(nonTranslatableDataItem, (CharIndex)matchRangeInFinalRange.Start, this.ResourceId));
					}
				}
			}

			return nonTranslatableHits;
		}

		/// <summary>
		/// Returns every occurrence of pattern in text that meets the word-boundary rules; an empty
		/// or null pattern yields no ranges.
		/// </summary>
		private List<IntRange> FindMatchRanges(string text, string pattern, NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions)
		{
			List<IntRange> ret = new List<IntRange>();

			if (string.IsNullOrEmpty(pattern))
			{
				return ret;
			}

			// Ordinal search, so match positions and lengths line up with the pattern length.
			int pos = text.IndexOf(pattern, StringComparison.Ordinal);

			while (pos != -1)
			{
				bool isMatch = false;

				// tagfree plain match
				if (nonVeldeVikLookUpOptions.IsCCJKLanguage.GetValueOrDefault())
				{
					isMatch = true;
				}
				else
				{
					// Text edges count as spaces, so a match at the start or end passes the
					// boundary check.
					char charBefore = ' ', charAfter = ' ';

					if (pos > 0)
					{
						charBefore = text[pos - 1];
					}

					if (pos + pattern.Length < text.Length)
					{
						charAfter = text[pos + pattern.Length];
					}

					// Exact mode rejects any letter or digit right after the match; otherwise a
					// short suffix is allowed.
					bool suffixIsOverLimit = nonVeldeVikLookUpOptions.UseExactMatches.GetValueOrDefault() ? char.IsLetterOrDigit(charAfter) : IsSuffixOverLimit(text, pattern.Length, pos);

					if (!char.IsLetterOrDigit(charBefore) && !suffixIsOverLimit)
					{
						isMatch = true;
					}
				}

				if (isMatch)
				{
					ret.Add(IntRange.CreateFromStartLength(pos, pattern.Length));
				}

				// The search resumes after the current match, so overlapping occurrences are not
				// reported.
				pos = text.IndexOf(pattern, Math.Min(pos + pattern.Length, text.Length), StringComparison.Ordinal);
			}

			return ret;
		}

		/// <summary>
		/// Check for non-term suffixes. 
		/// The term is typically a stem, in our context, some letters at the end of a word.
		/// Text pieces can follow the stem but the suffix length is limited.
		/// This is useful when looking for sub words inside a word, as in german.
		/// </summary>
		/// <param name="text">tagfree text</param>
		/// <param name="patternLength">length of suffix in question</param>
		/// <param name="pos">position of term in tagfree text</param>
		/// <returns>is the suffix of the term too long.</returns>
		private bool IsSuffixOverLimit(string text, int patternLength, int pos)
		{
			if (pos + patternLength >= text.Length)
			{
				return false; // we are at the end of the text, so no silly stuff afterwards
			}

			int suffixLimitChars;
			// Short patterns allow half their length: a 5-letter pattern allows a 2-character
			// suffix; longer ones allow 3.
			if (patternLength <= shortWordLengthMax)
			{
				suffixLimitChars = patternLength / 2;
			}
			else
			{
				suffixLimitChars = defaultSuffixLimit;
			}

			// It loops limit+1 times, so the match is rejected only when more than the limit of
			// letters or digits follow; with a limit of 2, three following letters reject it.
			for (int i = 0; i <= suffixLimitChars; i++)
			{
				if (pos + patternLength + i >= text.Length || !char.IsLetterOrDigit(text[pos + patternLength + i]))
				{
					return false;
				}
			}

			return true;
		}
	}
}
