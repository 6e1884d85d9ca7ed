/*
 * Warns once per unit when the target merely repeats the source. This requires identical plain
 * text, identical bold, italic and underline at every final position, and a source with at least
 * one word made only of letters, ideographs or hyphens that contains a letter. Identical segments
 * of only numbers or symbols are therefore not reported.
 */
using System;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;

namespace RentaZo.QA.Checkers
{
	internal class TargetEqualsSource : QACheckerBase
	{
		/// <summary>
		/// Hyphen variants count as word characters, so a hyphenated word like "e-mail" still
		/// qualifies as alphabetic.
		/// </summary>
		private static readonly char[] hyphens = new char[5] { '-', '‐', '–', '−', '—' };

		public TargetEqualsSource(ProblemNameRegistry reg)
		{
			reg.Add(40, QADefaultSeverity.Warning_CanChange);
		}

		public override bool Enabled(QAConfigurations qaConfig)
		{
			return qaConfig.CheckTargetSegmentEqualSource;
		}

		public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			QAConfigurations config = ie.Config;
			Segment source = unit.Source;
			Segment target = unit.Target;
			if (!config.CheckTargetSegmentEqualSource)
			{
				return;
			}
			Segment sourceSegment = source;
			Segment targetSegment = target;
			bool sameFormatting = true;
			// Different lengths mean the formatting cannot match position by position, so the
			// per-index comparison is skipped.
			if (sourceSegment.FinalText.Length != targetSegment.FinalText.Length)
			{
				sameFormatting = false;
			}
			if (sameFormatting)
			{
				for (int i = 0; i < sourceSegment.FinalText.Length; i++)
				{
					if (sourceSegment.FinalView[i].IsFmtBold != targetSegment.FinalView[i].IsFmtBold || sourceSegment.FinalView[i].IsFmtItalic != targetSegment.FinalView[i].IsFmtItalic || sourceSegment.FinalView[i].IsFmtUnderline != targetSegment.FinalView[i].IsFmtUnderline)
					{
						sameFormatting = false;
						break;
					}
				}
			}
			// All three conditions must hold. For example, a target "OK" equal to the source "OK"
			// is reported, but "42" equal to "42" is not, because it has no letter.
			if (string.Equals(sourceSegment.FinalView.PlainText, targetSegment.FinalView.PlainText, StringComparison.Ordinal) & sameFormatting && containsOnlyAphabeticWord(sourceSegment))
			{
				ewr.Add(40, 6, null, true, CharIndex.Invalid, 0, 0, false, null, false, false);
			}
		}

		private bool containsOnlyAphabeticWord(Segment s)
		{
			AnalyzedSegment.Word[] words = AnalyzedSegment.BuildWords(s.FinalView).Words;
			foreach (AnalyzedSegment.Word word in words)
			{
				bool onlyLetters = true;
				bool hasLetter = false;
				// A word made only of hyphens passes the letter test but never sets hasLetter, so
				// it does not count.
				for (int j = word.Start; j < word.Start + word.Length; j++)
				{
					char c = s.FinalView.PlainText[j];
					if (!CharType.IsAlphabetic(c) && !CharType.IsIdeograph(c) && !hyphens.Contains(c))
					{
						onlyLetters = false;
						break;
					}
					if (!hasLetter && (CharType.IsAlphabetic(c) || CharType.IsIdeograph(c)))
					{
						hasLetter = true;
					}
				}
				// The first qualifying word is enough.
				if (onlyLetters && hasLetter)
				{
					return true;
				}
			}
			return false;
		}
	}
}
