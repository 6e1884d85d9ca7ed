/*
 * Flags target segments whose length is out of bounds, with up to three independent checks. One is
 * proportional to the source, by characters, by words or by both. The others are against the
 * unit's own maximum length and against a user-set absolute limit. Character length is either the
 * plain-text length or, when full-width characters count as two, a marker-free count that weights
 * them double. An empty target is never checked.
 */
using System;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;

namespace RentaZo.QA.Checkers
{
	internal class TargetSegmentLength : QACheckerBase
	{
		public TargetSegmentLength(ProblemNameRegistry reg)
		{
			reg.Add(81, QADefaultSeverity.Warning_CanChange);
			reg.Add(82, QADefaultSeverity.Warning_CanChange);
			reg.Add(83, QADefaultSeverity.Warning_CanChange);
			reg.Add(84, QADefaultSeverity.Warning_CanChange);
		}

		public override bool Enabled(QAConfigurations qaConfig)
		{
			// The checker runs if any of the three length checks is switched on.
			if (!qaConfig.CheckTargetSegmentLengthProportional && !qaConfig.CheckTargetSegmentLengthAbsolute)
			{
				return qaConfig.CheckTargetSegmentLengthAbsUser;
			}
			return true;
		}

		public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			QAConfigurations config = ie.Config;
			Segment source = unit.Source;
			Segment target = unit.Target;
			Segment sourceSegment = source;
			Segment targetSegment = target;
			int sourceLength;
			int targetLength;
			if (config.FullWidthAsTwo)
			{
				sourceLength = calculateFullwidthLength(sourceSegment.FinalText);
				targetLength = calculateFullwidthLength(targetSegment.FinalText);
			}
			else
			{
				sourceLength = sourceSegment.FinalView.PlainText.Length;
				targetLength = targetSegment.FinalView.PlainText.Length;
			}
			if (!targetSegment.FinalView.IsEmptyText)
			{
				if (config.CheckTargetSegmentLengthProportional)
				{
					AnalyzedSegment.Word[] sourceWords = AnalyzedSegment.BuildWords(sourceSegment.FinalView).Words;
					AnalyzedSegment.Word[] targetWords = AnalyzedSegment.BuildWords(targetSegment.FinalView).Words;
					bool tooLong = false;
					bool tooShort = false;
					if (config.TargetSegmentLengthCheckMode == QAConfigurations.CheckLengthMode.Characters || config.TargetSegmentLengthCheckMode == QAConfigurations.CheckLengthMode.CharactersAndWords)
					{
						// The allowed band is the configured percentage times the expected value.
						// For example, with minimum 50, maximum 150 and expected 1, a 20-character
						// source flags targets shorter than 10 or longer than 30.
						double minCharRatio = (double)config.TargetSegmentLengthMinimumCharacters / 100.0 * (double)config.TargetSegmentLengthExpectedChars;
						double maxCharRatio = (double)config.TargetSegmentLengthMaximumCharacters / 100.0 * (double)config.TargetSegmentLengthExpectedChars;
						if ((double)targetLength < (double)sourceLength * minCharRatio)
						{
							tooShort = true;
						}
						if ((double)targetLength > (double)sourceLength * maxCharRatio)
						{
							tooLong = true;
						}
					}
					// In the combined mode a breach in either characters or words sets the flag,
					// and too short and too long can both be reported for the same unit.
					if (config.TargetSegmentLengthCheckMode == QAConfigurations.CheckLengthMode.Words || config.TargetSegmentLengthCheckMode == QAConfigurations.CheckLengthMode.CharactersAndWords)
					{
						double minWordRatio = (double)config.TargetSegmentLengthMinimumWords / 100.0 * (double)config.TargetSegmentLengthExpectedWords;
						double maxWordRatio = (double)config.TargetSegmentLengthMaximumWords / 100.0 * (double)config.TargetSegmentLengthExpectedWords;
						if ((double)targetWords.Length < (double)sourceWords.Length * minWordRatio)
						{
							tooShort = true;
						}
						if ((double)targetWords.Length > (double)sourceWords.Length * maxWordRatio)
						{
							tooLong = true;
						}
					}
					if (tooShort)
					{
						ewr.Add(81, 6, null, true, CharIndex.Invalid, 0, 0, false, null, false, false);
					}
					if (tooLong)
					{
						ewr.Add(82, 6, null, true, CharIndex.Invalid, 0, 0, false, null, false, false);
					}
				}
				if (config.CheckTargetSegmentLengthAbsolute)
				{
					int maxLength = unit.MaxLength;
					// A maximum of zero or less means the unit has no limit.
					if (maxLength > 0 && targetLength > maxLength)
					{
						// The warning spans the whole target and passes the measured length and
						// the limit as parameters.
						ewr.AddWarningUsingFinalPosition(target, 83, 6, new string[2]
						{
							targetLength.ToString(),
							maxLength.ToString()
						}, true, 0, target.FinalText.Length, target.GetHashCode(), false, null, true, false);
					}
				}
				if (config.CheckTargetSegmentLengthAbsUser)
				{
					decimal targetSegmentLengthMaxCharsAbsUser = config.TargetSegmentLengthMaxCharsAbsUser;
					// The comparison is done in decimal, so a fractional user limit is respected;
					// for example, a limit of 40.5 lets 40 characters pass and flags 41.
					if ((decimal)targetLength > targetSegmentLengthMaxCharsAbsUser)
					{
						ewr.AddWarningUsingFinalPosition(target, 84, 6, new string[2]
						{
							targetLength.ToString(),
							targetSegmentLengthMaxCharsAbsUser.ToString()
						}, true, 0, target.FinalText.Length, target.GetHashCode(), false, null, true, false);
					}
				}
			}
		}

		private int calculateFullwidthLength(FormattedString text)
		{
			// Markers are excluded, and each full-width character is counted once more in the
			// second term. For example, "ABＣ" gives 3 + 1 = 4.
			return Enumerable.Where(text, (FormattedChar c) => !c.IsMarker).Count() + Enumerable.Where(text, (FormattedChar c) => !c.IsMarker && CJK.IsFullWidth(c.CharValue)).Count();
		}
	}
}
