/*
 * Turns a regex match found in a text range into a number hit that holds the source span, a
 * formatted copy of the match and a breakdown of the number. MakeNumberHitFromMatch first copies
 * the match with BuildSubSegmentFromMatch. For grouped or ungrouped numbers with target formatting
 * on, it then splits off a sign, a leading symbol, a trailing unit, the integer digits and the
 * decimals. Every other case gives a hit whose structure is the whole match.
 * CreateNumberHitFromWordContainingHit splits a match into its digit runs and makes one hit per
 * run through MakeNumberHitFromMatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
	internal class MatchToNumberHitMaker : IMatchToNumberHitMaker
	{
		public INumberHit MakeNumberHitFromMatch(Segment sourceSegment, Match match, NumberHit.NumberType type, NoTagRange noTagRange, char sourceDecChar, ImmersiveNumberSettings targetNumberSettings)
		{
			FormattedChar signChar = new FormattedChar('\0', 0);
			FormattedChar affix = new FormattedChar('\0', 0);
			// Positions below index this copy, so they are offsets into the match, while
			// startInSegment is an offset into the segment's final text.
			Segment subSegment = BuildSubSegmentFromMatch(match, noTagRange.RangeText, 0);
			FormattedString noTagRange2 = subSegment.FinalText;

			int startInSegment = noTagRange.StartPos + match.Index;
			int matchLength = match.Length;
			int originalMatchLength = matchLength;

			if (type == NumberHit.NumberType.Grouped || type == NumberHit.NumberType.UnGrouped)
			{
				if (targetNumberSettings.FormatNumbers)
				{
					int posInMatch = 0;
					// A leading sign becomes signChar only when no digit comes right before the
					// match. After a digit, as in the "-55" of "44-55", the sign is kept out of
					// the source span by moving its start one place right and shortening it by
					// one; in both cases parsing goes on after the sign.
					if (!char.IsNumber(noTagRange2[0].CharValue) &&
					    NumberRecognizerPunctuationConstants.SignChars.Contains(noTagRange2[0].CharValue))
					{
						if (match.Index == 0 || !Char.IsNumber(sourceSegment.FinalText[noTagRange.StartPos + match.Index - 1].CharValue))
						{
							signChar = noTagRange2[0];
						}
						else if (match.Index != 0)
						{
							startInSegment += 1;
							matchLength -= 1;
						}

						posInMatch += 1;
					}

					affix = new FormattedChar('\0', 0);
					if (!char.IsNumber(noTagRange2[posInMatch].CharValue) &&
					    NumberRecognizerPunctuationConstants.PreNumberSymbols.Contains(noTagRange2[posInMatch].CharValue))
					{
						affix = noTagRange2[posInMatch];
						posInMatch += 1;
					}

					// startPosOfNumber keeps where the digits begin, after any sign and symbol,
					// and is used to cut numberText below.
					int startPosOfNumber = posInMatch;
					// Walks back to the last digit, and if a letter comes before that digit, skips
					// it as part of a unit: for "12 m2" the last digit is at 4, the "m" at 3 moves
					// it back to the "2" at 1.
					int posOfLastNumber = (originalMatchLength - 1);
					while (posOfLastNumber >= 0 && !char.IsNumber(noTagRange2[posOfLastNumber].CharValue))
					{
						--posOfLastNumber;
					}

					if (posOfLastNumber > 1 && char.IsLetter(noTagRange2[posOfLastNumber - 1].CharValue))
					{
						--posOfLastNumber;
						while (posOfLastNumber >= 0 && !char.IsNumber(noTagRange2[posOfLastNumber].CharValue))
						{
							--posOfLastNumber;
						}
					}


					FormattedString postfix = FormattedString.Empty;
					// A unit postfix is taken only when there is no leading symbol, and one
					// whitespace after the last digit is skipped, so "12 m2" gives postfix "m2"
					// from position 3; with nothing after the digits the postfix is empty.
					if (affix.CharValue == 0)
					{
						var isCurrencyMissingSpaceAfterNumber = posOfLastNumber != noTagRange2.Length - 1 && CharType.IsWhiteSpace(noTagRange2[posOfLastNumber + 1].CharValue);
						var startPosOfPostfix = isCurrencyMissingSpaceAfterNumber ? posOfLastNumber + 2 : (posOfLastNumber + 1);
						Segment postFixSegment = BuildSubSegmentFromMatch(match, noTagRange.RangeText, startPosOfPostfix);
						postfix = postFixSegment.FinalText;
					
					}

					// Remembers the last digit, then backs up over the final digit run so that
					// posOfLastNumber ends on the character before it, which may be a decimal
					// separator.
					int posOfLastDigitInsideNumber = posOfLastNumber;
					while (posOfLastNumber >= posInMatch)
					{
						if (char.IsNumber(noTagRange2[posOfLastNumber].CharValue))
						{
							--posOfLastNumber;
						}
						else
						{
							break;
						}
					}
					SegmentBuilder groupedNumberBuilder = new SegmentBuilder();

					var trailing1 = FormattedString.Empty;
					if (type == NumberHit.NumberType.Grouped)
					{
						// For grouped numbers the final run counts as decimals only after the
						// source decimal char, and the integer part keeps only digits, dropping
						// group separators: "1,234.56" with '.' stops at 5, trailing1 is "56", and
						// positions 0 to 4 give "1234".
						if (posOfLastNumber > 0 && noTagRange2[posOfLastNumber].CharValue == sourceDecChar)
						{
							trailing1 = subSegment.Subsegment(posOfLastNumber + 1, posOfLastDigitInsideNumber - posOfLastNumber).FinalText;
							--posOfLastNumber;
						}
						else
						{
							posOfLastNumber = posOfLastDigitInsideNumber;
						}

						while (posInMatch <= posOfLastNumber)
						{
							if (char.IsNumber(noTagRange2[posInMatch].CharValue))
							{
								groupedNumberBuilder.AppendFormattedChar(noTagRange2[posInMatch]);
							}

							++posInMatch;
						}
					}
					else
					{
						// Ungrouped numbers accept any of four separators, ASCII or full-width,
						// before the final run and copy the integer part as it is; a match
						// starting with '.', such as ".5", has no integer part and all its digits
						// go to trailing1.
						if (posOfLastNumber > 0 && (noTagRange2[posOfLastNumber].CharValue == ',' || noTagRange2[posOfLastNumber].CharValue == '.' || noTagRange2[posOfLastNumber].CharValue == '，' || noTagRange2[posOfLastNumber].CharValue == '．'))
						{
							trailing1 = subSegment.Subsegment(posOfLastNumber + 1, posOfLastDigitInsideNumber - posOfLastNumber).FinalText;
							--posOfLastNumber;
						}
						else if (posOfLastNumber == 0 && noTagRange2[posOfLastNumber].CharValue == '.')
						{
							trailing1 = subSegment.Subsegment(1, posOfLastDigitInsideNumber).FinalText;
							posOfLastNumber = -1;
						}
						else
						{
							posOfLastNumber = posOfLastDigitInsideNumber;
						}

						if (posOfLastNumber != -1)
						{
							groupedNumberBuilder.AppendSegment(subSegment.Subsegment(posInMatch, posOfLastNumber - posInMatch + 1));
						}
					}

					// numberText runs from the first digit through the last digit inside the
					// number, so sign, symbol and unit are left out of it.
					var rangeInTargetFound = sourceSegment.FinalPlainTextRange2FinalRange(
						IntRange.CreateFromStartLength(startInSegment, matchLength));
					var numberText = match.Value.Substring(startPosOfNumber, posOfLastDigitInsideNumber + 1 - startPosOfNumber);

					return new NumberHit(textInSource: sourceSegment.Subsegment(rangeInTargetFound.Start, rangeInTargetFound.Length),
						textInTarget: subSegment,
						rewrittenTextInSource: numberText,
						rewrittenTextInTarget: numberText,
						startPosInSegment: new CharIndex(rangeInTargetFound.Start),
						lengthInSegment: rangeInTargetFound.Length,
						numberStructure: new NumberStructure(groupedNumberBuilder.ToSegment().FinalText, trailing1, signChar, affix,
							postfix, type));
				}
			}

			// Reached when formatting is off or the type is neither grouped nor ungrouped; with
			// formatting off, grouped and ungrouped matches are reported as Other.
			if (!targetNumberSettings.FormatNumbers)
			{
				if (type == NumberHit.NumberType.Grouped || type == NumberHit.NumberType.UnGrouped)
				{
					type = NumberHit.NumberType.Other;
				}
			}

			var rangeInSource = sourceSegment.FinalPlainTextRange2FinalRange(
				IntRange.CreateFromStartLength(startInSegment, matchLength));

			var sourcePredecessor = sourceSegment.Subsegment(rangeInSource.Start, rangeInSource.Length);
			// Here the whole match is the number, with no decimals, sign, symbol or postfix, and
			// the rewritten texts are the plain text of the source span and of the copy.
			return new NumberHit(
				textInSource: sourcePredecessor,
				textInTarget: subSegment,
				rewrittenTextInSource: sourcePredecessor.FinalView.PlainText,
				rewrittenTextInTarget: subSegment.FinalView.PlainText,
				startPosInSegment: new CharIndex(rangeInSource.Start),
				lengthInSegment: rangeInSource.Length,
				numberStructure: new NumberStructure(noTagRange2, FormattedString.Empty, null, null, FormattedString.Empty, type));
		}

		/// <summary>
		/// Copies the match from positionInMatch to its end, one char at a time, taking each char's
		/// flags from the range text at match.Index plus the offset; a start at or past the match
		/// length gives an empty segment.
		/// </summary>
		public static Segment BuildSubSegmentFromMatch(Match matchInRange, FormattedString noTagRangeText, int positionInMatch)
		{
			SegmentBuilder segmentBuilder = new SegmentBuilder();
			for (int j = positionInMatch; j < matchInRange.Value.Length; j++)
			{
				segmentBuilder.AppendChar(matchInRange.Value[j], noTagRangeText[matchInRange.Index + j].Flags);
			}

			Segment subSegment = segmentBuilder.ToSegment();
			return subSegment;
		}

		public IEnumerable<INumberHit> CreateNumberHitFromWordContainingHit(Segment sourceSegment, Match match, NumberHit.NumberType newType, NoTagRange ntr, char decimalSymbol, ImmersiveNumberSettings targetNumberSettings)
		{
			// Digit runs are also searched in the whole range, and only a run that starts at the
			// same absolute index is used, so the hit maker gets a Match whose Index is relative
			// to the range; hits are produced lazily as the caller enumerates.
			var matchNumberRegex = new Regex(NumberLookupPatternConstants.NumericCharacters + "+");
			var matchesInSegment = matchNumberRegex.Matches(ntr.RangeText.ToString());

			var matchesInMatch = matchNumberRegex.Matches(match.Value);
			foreach (Match matchInWord in matchesInMatch)
			{
				var matchedInSegment =
					matchesInSegment.Cast<Match>().Where(m => m.Index == (matchInWord.Index + match.Index)).FirstOrDefault();
				if (matchedInSegment != null)
				{
					var isNumberHit = this.MakeNumberHitFromMatch(sourceSegment, matchedInSegment, newType, ntr, decimalSymbol, targetNumberSettings);
					if (isNumberHit != null)
					{
						yield return isNumberHit;
					}
				}
			}
		}
	}
}
