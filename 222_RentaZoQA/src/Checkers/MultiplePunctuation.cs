/*
 * Flags runs of consecutive punctuation marks in a segment's target text that the target
 * language's rules reject. ProcessSegment picks that language's punctuation options and sorts
 * their marks by type into a MultiplePunctuationContext. It then passes the plain target text to
 * getPunctuationSequences, which returns every run of two or more marks. isPunctSequenceOK
 * normalises each run and tests it against length, bracket or quote pairing, neighbour and
 * separator-count rules. Each rejected run is recorded as a warning at its position in the
 * formatted text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using RentaZo.QA.Checkers;
using RentaZo.QAInterfaces;

namespace RentaZo.QA.Checkers
{
	internal class MultiplePunctuation : QACheckerBase
	{
		/// <summary>
		/// One run found by getPunctuationSequences: startIdx is inclusive and endIdx exclusive in
		/// the plain text, so endIdx - startIdx equals punctSeq.Length, which is always at least 2.
		/// </summary>
		internal class punctSequence
		{
			public int startIdx;
			public int endIdx;
			public string punctSeq;

			public punctSequence(int startIndex, int endIndex, string punctSequence)
			{
				startIdx = startIndex;
				endIdx = endIndex;
				punctSeq = punctSequence;
			}
		}
		
		public MultiplePunctuation(ProblemNameRegistry reg) 				
		{
			reg.Add((int)QAIssueItem.Id.MultiplePunctuation, QADefaultSeverity.Warning_CanChange);
		}
		
		public override bool Enabled(QAConfigurations qaConfig)
		{
			return qaConfig.CheckConsecutivePunctuation;
		}
		
		public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			QAConfigurations qaConfig = ie.Config;
			var trgSegment = unit.Target;
			var targetLang = ie.LanguagePair.Target;
			if(trgSegment.FinalView.IsEmptyText)
			{
				return;
			}

			bool specificPunctOverrideFound = false;
			PunctuationOptions punctOptions = new PunctuationOptions();

			// The loop does not break, so when several overrides share the target language code
			// the last one wins; with none, the language's default options are used.
			foreach (PunctuationOptions elem in qaConfig.PunctuationOverrides)
			{
				if (elem.LangCode.Equals(targetLang.LangCode))
				{
					specificPunctOverrideFound = true;
					punctOptions = elem;
				}
			}

			if (!specificPunctOverrideFound)
			{
				punctOptions = PunctuationOptions.GetDefaultPunctuationOptions(targetLang.LangCode);
			}

			// Each mark goes into AllPunctuationMarks and into the one typed list its MarkType
			// selects; a mark type outside these cases throws and ends processing of the segment.
			var context = new MultiplePunctuationContext();
			foreach (var punctMark in punctOptions.PunctuationMarks)
			{
				context.AllPunctuationMarks.Add(punctMark.Mark);
				switch (punctMark.MarkType)
				{
					case Languages.PunctuationMarkTypes.LeftQuestionMark:
						context.LeftQMs.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.LeftBracket:
						context.LeftBrackets.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.RightQuestionMark:
						context.RightQMs.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.RightBracket:
						context.RightBrackets.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.NeutralQuestionMark:
						context.NeutralQMs.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.Separator:
						context.Separators.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.Period:
						context.Periods.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.Dash:
						context.Dashes.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.Hyphen:
						context.Hyphens.Add(punctMark.Mark);
						break;
					case Languages.PunctuationMarkTypes.Ellipsis:
						context.Ellipses.Add(punctMark.Mark);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			if (qaConfig.CheckConsecutivePunctuation)
			{
				List<punctSequence> l = getPunctuationSequences(trgSegment.FinalView.PlainText, context.AllPunctuationMarks);
				foreach (var punctSequence in l)
				{
					var isOK = isPunctSequenceOK(punctSequence, trgSegment.FinalView.PlainText, context, qaConfig);
					if (!isOK)
					{

						var formattedPos = unit.Target.FinalView.FormattedTextPosFromPlain(punctSequence.startIdx, true);
						// startIdx + (endIdx - startIdx) is just endIdx, the exclusive end; the
						// length is the difference of the two mapped positions, so it is measured
						// in formatted positions rather than plain characters.
						var formattedLength = unit.Target.FinalView.FormattedTextPosFromPlain(punctSequence.startIdx + (punctSequence.endIdx - punctSequence.startIdx), false) - formattedPos;
						ErrorWarningRecorderHelper.AddWarningUsingFinalPosition(ewr, trgSegment, (int) QAIssueItem.Id.MultiplePunctuation,
							5, new[] {punctSequence.punctSeq}, true, formattedPos,
							formattedLength, trgSegment.GetHashCode(), false, null, true, false);
					}
				}
			}
		}

		/// <summary>
		/// Scans left to right and extends a run while each character is in marks; a run of two or
		/// more is recorded and skipped whole, otherwise the scan moves one character. If '?', '!'
		/// and '.' are marks, "Hi?!. x" yields "?!." with start 2 and end 5; an empty string yields
		/// an empty list.
		/// </summary>
		private List<punctSequence> getPunctuationSequences(string s, List<char> marks)
		{
			List<punctSequence> sequences = new List<punctSequence>();
			int pos = 0;
			while (pos < s.Length)
			{
				StringBuilder run = new StringBuilder();
				int end = pos;
				while (end < s.Length && marks.Contains(s[end]))
				{
					run.Append(s[end]);
					end++;
				}

				if (run.Length > 1)
				{
					sequences.Add(new punctSequence(pos, pos + run.Length, run.ToString()));
					pos += run.Length;
				}
				else
				{
					pos++;
				}
			}
			return sequences;
		}

		private static bool isOpening(char ch, MultiplePunctuationContext context)
		{
			return context.LeftBrackets.Contains(ch) || context.LeftQMs.Contains(ch);
		}

		private static bool isClosing(char ch, MultiplePunctuationContext context)
		{
			return context.RightBrackets.Contains(ch) || context.RightQMs.Contains(ch);
		}

		private static bool isClosingOrNeutral(char ch, MultiplePunctuationContext context)
		{
			return context.RightBrackets.Contains(ch) || context.NeutralQMs.Contains(ch) || context.RightQMs.Contains(ch);
		}

		private static bool mayFollowDash(char ch, MultiplePunctuationContext context)
		{
			return context.Separators.Contains(ch) || isClosingOrNeutral(ch, context) || context.Periods.Contains(ch);
		}

		/// <summary>
		/// Returns false when the run must be reported. After normalising, the first rule that
		/// fails decides: length over 4 fails, under 2 passes, then come bracket or quote pairing,
		/// the end rules, a cap of one separator or period, and the inner-character rules.
		/// </summary>
		private bool isPunctSequenceOK(punctSequence punctSequence, string segmentText, MultiplePunctuationContext context, QAConfigurations qaConfig)
		{
			bool ignoreEllipsis = qaConfig.CheckConsecutivePunctuationIgnoreEllipsis;
			bool ignoreMultiplePeriods = qaConfig.CheckConsecutivePunctuationIgnoreMultiplePeriods;
			int ignorePeriodNum = qaConfig.CheckConsecutivePunctuationIgnorePeriodNum;
			string seq = punctSequence.punctSeq;

			// A period right after a letter and followed by a non-period is dropped, so with '.'
			// as a period mark, "end.)" reduces to ")" and passes as a single mark; seq[1] always
			// exists because runs have at least two characters.
			if (context.Periods.Contains(seq[0]) && punctSequence.startIdx > 0
				&& CharType.IsAlphabetic(segmentText[punctSequence.startIdx - 1])
				&& !context.Periods.Contains(seq[1]))
			{
				seq = seq.Remove(0, 1);
			}

			if (ignoreMultiplePeriods)
			{
				// Only literal '.' counts here, not other Periods entries; runs longer than
				// ignorePeriodNum are deleted, so with 3 the pattern is \.{4,} and "...." vanishes
				// while "..." stays.
				Regex periodRun = new Regex("\\.{" + (ignorePeriodNum + 1).ToString() + ",}");
				seq = periodRun.Replace(seq, "");
			}
			if (ignoreEllipsis)
			{
				// Runs after the period removal, so with ignorePeriodNum of 2 a "..." is already
				// gone; exactly three periods with no period on either side become the single
				// character "…", which is then checked like any other mark.
				Regex threePeriods = new Regex("(?<!\\.)\\.\\.\\.(?!\\.)");
				seq = threePeriods.Replace(seq, "…");
			}
			// Replacements go left to right without overlap, so "?!?" becomes "??" and is judged
			// as two marks.
			seq = seq.Replace("?!", "?");
			seq = seq.Replace("!?", "!");

			if (seq.Length > 4)
			{
				return false;
			}
			if (seq.Length < 2)
			{
				return true;
			}
			if (containsBothLeftAndRightQuotesBrackets(seq, context))
			{
				return false;
			}

			char first = seq[0];
			char last = seq[seq.Length - 1];
			char second = seq[1];
			char beforeLast = seq[seq.Length - 2];

			if (isOpening(first, context) && !isOpening(second, context))
			{
				return false;
			}
			if (isClosing(first, context) && context.Hyphens.Contains(second))
			{
				return false;
			}
			if (isClosing(last, context) && context.Hyphens.Contains(beforeLast))
			{
				return false;
			}
			// A dash in second or last place must be preceded by a period or a literal comma, and
			// a dash in first or next-to-last place must be followed by a mark that mayFollowDash
			// accepts.
			if (context.Dashes.Contains(last) && !context.Periods.Contains(beforeLast) && beforeLast != ',')
			{
				return false;
			}
			if (context.Dashes.Contains(second) && !context.Periods.Contains(first) && first != ',')
			{
				return false;
			}
			if (context.Dashes.Contains(first) && !mayFollowDash(second, context))
			{
				return false;
			}
			if (context.Dashes.Contains(beforeLast) && !mayFollowDash(last, context))
			{
				return false;
			}
			if (context.Hyphens.Contains(first) && second != ',')
			{
				return false;
			}
			if (context.Hyphens.Contains(last) && beforeLast != ',')
			{
				return false;
			}
			if (context.Ellipses.Contains(first) && !context.Separators.Contains(second))
			{
				return false;
			}
			if (context.Ellipses.Contains(last) && !isClosingOrNeutral(beforeLast, context))
			{
				return false;
			}

			// Separators and periods together may appear at most once; if ',' and ';' were both
			// separators, ",;" would fail here.
			int separatorCount = 0;
			foreach (char ch in seq)
			{
				if (context.Separators.Contains(ch) || context.Periods.Contains(ch))
				{
					separatorCount++;
				}
			}
			if (separatorCount > 1)
			{
				return false;
			}

			// Only inner characters, which have a neighbour on each side, are checked here: an
			// opening mark needs openings on both sides, a hyphen needs commas on both sides, and
			// a dash or ellipsis gets the same neighbour rules as at the ends.
			for (int i = 1; i < seq.Length - 1; i++)
			{
				char current = seq[i];
				char previous = seq[i - 1];
				char next = seq[i + 1];

				if (isOpening(current, context) && (!isOpening(next, context) || !isOpening(previous, context)))
				{
					return false;
				}
				if (isClosing(current, context) && (context.Hyphens.Contains(next) || context.Hyphens.Contains(previous)))
				{
					return false;
				}
				if (context.Dashes.Contains(current) && !context.Periods.Contains(previous) && previous != ',')
				{
					return false;
				}
				if (context.Dashes.Contains(next) && !context.Periods.Contains(current) && current != ',')
				{
					return false;
				}
				if (context.Dashes.Contains(current) && !mayFollowDash(next, context))
				{
					return false;
				}
				if (context.Dashes.Contains(previous) && !mayFollowDash(current, context))
				{
					return false;
				}
				if (context.Hyphens.Contains(current) && (next != ',' || previous != ','))
				{
					return false;
				}
				if (context.Ellipses.Contains(current) && !context.Separators.Contains(next))
				{
					return false;
				}
				if (context.Ellipses.Contains(current) && !isClosingOrNeutral(previous, context))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Tracks brackets and quotes separately and returns true as soon as one family has shown
		/// both a left and a right mark in either order, so "()" and ")(" both count while a left
		/// bracket with a right quote does not.
		/// </summary>
		private bool containsBothLeftAndRightQuotesBrackets(string strToCheck, MultiplePunctuationContext context)
		{
			// Bit 2 marks an opening character, bit 1 a closing one; both together means a pair was found
			int bracketState = 0;
			int quoteState = 0;
			foreach (char ch in strToCheck)
			{
				if (bracketState != 2 && context.LeftBrackets.Contains(ch))
				{
					bracketState += 2;
				}
				else if (bracketState != 1 && context.RightBrackets.Contains(ch))
				{
					bracketState++;
				}
				if (bracketState == 3)
				{
					return true;
				}

				if (quoteState != 2 && context.LeftQMs.Contains(ch))
				{
					quoteState += 2;
				}
				else if (quoteState != 1 && context.RightQMs.Contains(ch))
				{
					quoteState++;
				}
				if (quoteState == 3)
				{
					return true;
				}
			}
			return false;
		}
	}
}
