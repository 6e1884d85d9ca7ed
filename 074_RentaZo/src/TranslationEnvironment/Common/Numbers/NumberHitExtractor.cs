/*
 * Runs one regex match through a chain of checks and returns no hit, one hit, or one hit per digit
 * run for a match that contains a word. The order is: drop repetitions, optionally infer the
 * source format from the match, and split word-containing matches. Then it checks the characters
 * around the match, corrects the type and builds the hit. Last, it rejects a hit that has both a
 * currency and an after-number part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
	internal class NumberHitExtractor : INumberHitExtractor
    {
		private IWordInNumberRecognizer wordInNumberRecognizer;
		private ICcjkChecker ccjkChecker;
		private INumberHitDeterminator hitDeterminator;
		private INumberTypeCorrector typeCorrector;
		private IMatchToNumberHitMaker hitMaker;

		public NumberHitExtractor(IWordInNumberRecognizer wordInNumberRecognizer, ICcjkChecker ccjkChecker, INumberHitDeterminator hitDeterminator, INumberTypeCorrector typeCorrector, IMatchToNumberHitMaker hitMaker)
		{
			this.wordInNumberRecognizer = wordInNumberRecognizer;
			this.ccjkChecker = ccjkChecker;
			this.hitDeterminator = hitDeterminator;
			this.typeCorrector = typeCorrector;
			this.hitMaker = hitMaker;
		}

		public IEnumerable<INumberHit> GetHitsByRegexMatch(Segment sourceSegment, NoTagRange ntr, Match match, NumberHit.NumberType type, ImmersiveNumberSettings sourceNumberSettings, ImmersiveNumberSettings targetNumberSettings, INumberRecognizerRepetitionChecker repetitionChecker, bool inferSourceFormatFromMatch = false)
		{
			if (repetitionChecker.IsRepetition(match.Value, type))
			{
				return new INumberHit[0];
			}

			if (inferSourceFormatFromMatch)
			{
				sourceNumberSettings = SourceNumberFormat.ResolveForMatch(match.Value, type, sourceNumberSettings);
			}

			// Word-containing matches skip the boundary and type checks and are always built as
			// UnGrouped with the source decimal symbol.
			if (this.wordInNumberRecognizer.ContainsWord(match.Value, type))
			{
				return this.hitMaker.CreateNumberHitFromWordContainingHit(sourceSegment, match, NumberHit.NumberType.UnGrouped, ntr, sourceNumberSettings.DecimalSymbol, targetNumberSettings);
			}

			// For CCJK source languages the boundary check applies only to matches that start with
			// a sign char; for all other languages it applies to every match.
			var isCCJK = this.ccjkChecker.IsCCJK(sourceNumberSettings.LanguageCode);
			if (!isCCJK && !this.hitDeterminator.IsNumberHit(ntr, new ValueTuple<int, int>(match.Index, match.Length), type))
			{
				return new INumberHit[0];
			}

			if (isCCJK && NumberRecognizerPunctuationConstants.SignChars.Contains(match.Value[0]) && !this.hitDeterminator.IsNumberHit(ntr, new ValueTuple<int, int>(match.Index, match.Length), type))
			{
				return new INumberHit[0];
			}

			// Tells the type corrector whether the match reaches exactly the end of the range
			// text.
			var noTagRangeMatchesEndAtRangeEnd = match.Index + match.Length == ntr.RangeText.Length;
			var correctType = this.typeCorrector.CorrectType(type, match.Value, sourceNumberSettings, noTagRangeMatchesEndAtRangeEnd);
			var numberHit = this.hitMaker.MakeNumberHitFromMatch(sourceSegment, match, correctType, ntr, sourceNumberSettings.DecimalSymbol , targetNumberSettings);

			return numberHit != null && HitWithBothCurrencyAndMeasurement(numberHit) == false ? new List<INumberHit>()
			{
				numberHit
			} : new INumberHit[0];
		}

		/// <summary>
		/// True when the currency char is set and AfterNumber is not empty, and such a hit is
		/// returned as no hit.
		/// </summary>
		private static bool HitWithBothCurrencyAndMeasurement(INumberHit hit)
		{
			return hit.NumberStructure.Currency.CharValue != 0 && hit.NumberStructure.AfterNumber != FormattedString.Empty;
		}
	}
}
