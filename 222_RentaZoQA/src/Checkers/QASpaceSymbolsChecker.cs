/*
 * Checks the spacing around punctuation in a segment's target text against per-language rules and
 * records a warning, with a proposed replacement, for each breach. The rule set is the last
 * configured override for the target language that lists at least one mark, or else the language's
 * defaults; it is folded into a per-character lookup. One pass over the target checks the space
 * before each mark and a second pass checks the space after it. Both passes skip characters inside
 * recognised URLs and decimal separators between digits. ReplaceKeepingFormatting builds the
 * no-break-space fixes.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.GCInterfaces;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers
{
	internal class QASpaceSymbolsChecker : QACheckerBase
	{
		public QASpaceSymbolsChecker(ProblemNameRegistry reg)
		{
			reg.Add(71, QADefaultSeverity.Warning_CanChange);
			reg.Add(72, QADefaultSeverity.Warning_CanChange);
			reg.Add(73, QADefaultSeverity.Warning_CanChange);
			reg.Add(74, QADefaultSeverity.Warning_CanChange);
			reg.Add(75, QADefaultSeverity.Warning_CanChange);
			reg.Add(76, QADefaultSeverity.Warning_CanChange);
		}

		public override bool Enabled(QAConfigurations qaConfig)
		{
			return qaConfig.CheckForSpacesAroundSymbol;
		}

		public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			QAConfigurations config = ie.Config;
			Segment source = unit.Source;
			Segment target = unit.Target;
			Language targetLanguage = ie.LanguagePair.Target;
			PunctuationOptions punctuationOptions = new PunctuationOptions();

			ConcurrentDictionary<char, QAPunctuationMark> puncMarks = new ConcurrentDictionary<char, QAPunctuationMark>();

			bool langIsFound = false;
			if (config.PunctuationOverridesCount != 0)
			{
				foreach (PunctuationOptions item in config.PunctuationOverrides)
				{
					if (item.LangCode.Equals(targetLanguage.LangCode) && item.PunctuationMarksCount > 0)
					{
						langIsFound = true;
						punctuationOptions = item;
					}
				}
			}

			if (!langIsFound)
			{
				punctuationOptions = PunctuationOptions.GetDefaultPunctuationOptions(targetLanguage.LangCode);
			}


			if (punctuationOptions.PunctuationMarksCount > 0)
			{
				QAPunctuationMark[] punctuationMarks = punctuationOptions.PunctuationMarks;
				foreach (QAPunctuationMark mark in punctuationMarks)
				{
					// A mark listed twice with the same spacing rules keeps its first entry. With
					// conflicting rules it becomes NoMatter on both sides, and then none of the
					// checks below fire for it.
					puncMarks.AddOrUpdate(mark.Mark, mark, (key, value) =>
					{
						if (value.SpaceAfter == mark.SpaceAfter && value.SpaceBefore == mark.SpaceBefore)
							return value;
						else
							return new QAPunctuationMark(mark.Mark, mark.MarkType, SpaceUsage.NoMatter, SpaceUsage.NoMatter);
					});
				}
			}

			// URL hits are consumed in order by urlhitIndex in both passes. They are read in
			// segment positions and converted to final-text positions before being compared with
			// i.
			var urlhits = URLRecognizer.Lookup(target, false);
			int urlhitIndex = 0;
			IntRange? containingURL = null;

			// Starts at 1 because each step compares a character with the one before it.
			for (int i = 1; i < target.FinalText.Length; i++)
			{
				if (urlhits != null && urlhits.Length > urlhitIndex)
				{
					// URL containing range
					if (!containingURL.HasValue)
					{
						var currentURLHit = urlhits[urlhitIndex];
						// The final-text range of the current URL is computed once and cached in
						// containingURL until the scan passes its end.
						containingURL = target.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartLength(currentURLHit.StartPosInSegment, currentURLHit.LengthInSegment));
					}

					if (i >= containingURL.Value.Start && i < containingURL.Value.End)
						continue;

					// Past the current URL the same character is looked at again against the next one; a
					// character outside every URL is still checked against the rules below.
					if (i >= containingURL.Value.End)
					{
						urlhitIndex++;
						containingURL = null;
						// The decrement cancels the loop's increment, so the same character is
						// tested again against the next URL hit. Once every hit is used up, no
						// further characters are skipped.
						i--;
						continue;
					}
				}

				char currentChar = target.FinalText[i].CharValue;
				char previousChar = target.FinalText[i - 1].CharValue;

				char ch = ' ';
				// The character after the current one defaults to a space at the end of the text,
				// so a trailing '.' or ',' is never treated as a decimal separator.
				if ((i + 1) < target.FinalView.PlainText.Length)
					ch = target.FinalView.PlainText[i + 1];

				//Allow Digital numbers 34,58
				if (Char.IsDigit(previousChar) && Char.IsDigit(ch) && (currentChar == '.' || currentChar == ','))
					continue;

				bool isPrevFormattingTag = false;
				// Markers (formatting tags) occupy positions in FinalText, so a mark directly
				// after a tag is not asked for a space before it.
				isPrevFormattingTag = i > 0 && target.FinalText[i - 1].IsMarker;

				QAPunctuationMark mark;
				if (puncMarks.TryGetValue(currentChar, out mark))
				{

					//SpaceBefore
					if (mark.SpaceBefore == SpaceUsage.MustBeOnlyOne && !CharType.IsWhiteSpace(previousChar) && !CharType.IsPrePunctuation(previousChar) && !isPrevFormattingTag)
					{
						// The fix is a space plus the mark, both in the mark's formatting. For
						// example, "Oui!" under a must-have-space rule for '!' is reported at the
						// '!' with the fix " !".
						SegmentBuilder b = new SegmentBuilder();
						b.AppendString(" ", target.FinalText[i].IsFmtBold, target.FinalText[i].IsFmtItalic, target.FinalText[i].IsFmtUnderline, target.FinalText[i].IsFmtSuper, target.FinalText[i].IsFmtSub, null);
						b.AppendChar(currentChar, target.FinalText[i].IsFmtBold, target.FinalText[i].IsFmtItalic, target.FinalText[i].IsFmtUnderline, target.FinalText[i].IsFmtSuper, target.FinalText[i].IsFmtSub, null);
						Segment newSeg = b.ToSegment();

						ewr.AddWarningUsingFinalPosition(target, 71, 5, new string[] { currentChar.ToString() }, true, i, 1, target.GetHashCode(), false, newSeg, false, false);
						continue;
					}

					if (mark.SpaceBefore == SpaceUsage.HasToBeNoSpace && CharType.IsWhiteSpace(previousChar))
					{
						// Reported at the space itself (i - 1) with an empty fix segment, i.e. the
						// proposed fix removes that space.
						ewr.AddWarningUsingFinalPosition(target, 72, 5, new string[] { currentChar.ToString() }, true, i - 1, 1, target.GetHashCode(), false, Segment.Empty, false, false);
						continue;
					}

					// NBSP between character and previous
					if (mark.SpaceBefore == SpaceUsage.PreferConjoiningSpace && !CharType.IsPrePunctuation(previousChar) && !previousChar.Equals('\u00A0'))
					{
						// An ordinary space before the mark is replaced in place by a no-break
						// space. If there is no space, the no-break space is inserted with the
						// mark at the mark's position.
						if (CharType.IsWhiteSpace(previousChar))
						{

							SegmentBuilder b = new SegmentBuilder();

							if (!target.FinalView[i - 1].IsMarker)
								b.AppendChar(target.FinalView[i - 1].CharValue, target.FinalText[i - 1].IsFmtBold, target.FinalText[i - 1].IsFmtItalic, target.FinalText[i - 1].IsFmtUnderline, target.FinalText[i - 1].IsFmtSuper, target.FinalText[i - 1].IsFmtSub, null);

							Segment fixSegment = b.ToSegment();
							string text = "\u00A0";
							// The fix segment holds only the space, so ReplaceKeepingFormatting
							// returns just the no-break space, carrying the space's bold, italic
							// and underline.
							fixSegment = ReplaceKeepingFormatting(fixSegment, unit.TargetSubSegmentLookupInfos, fixSegment.FinalView.PlainText, text);
							ewr.AddWarningUsingFinalPosition(target, 75, 5, new string[] { currentChar.ToString() }, true, i - 1, 1, target.GetHashCode(), false, fixSegment, false, false);
						}
						else
						{
							SegmentBuilder b = new SegmentBuilder();
							if (!target.FinalView[i].IsMarker)
								b.AppendChar(target.FinalView[i].CharValue, target.FinalText[i].IsFmtBold, target.FinalText[i].IsFmtItalic, target.FinalText[i].IsFmtUnderline, target.FinalText[i].IsFmtSuper, target.FinalText[i].IsFmtSub, null);

							Segment fixSegment = b.ToSegment();
							string text = "\u00A0" + fixSegment.FinalText;
							fixSegment = ReplaceKeepingFormatting(fixSegment, unit.TargetSubSegmentLookupInfos, fixSegment.FinalView.PlainText, text);
							ewr.AddWarningUsingFinalPosition(target, 75, 5, new string[] { currentChar.ToString() }, true, i, 1, target.GetHashCode(), false, fixSegment, false, false);
						}
					}
				}


			}

			urlhitIndex = 0;
			// Stops one short of the end so that i + 1 is always a valid index for the following
			// character.
			for (int i = 0; i < target.FinalText.Length - 1; i++)
			{

				if (urlhits != null && urlhits.Length > urlhitIndex)
				{
					// URL containing range
					var currentURLHit = urlhits[urlhitIndex];
					// Unlike the first pass, the URL range here is recomputed on every iteration
					// rather than cached.
					var recentContainingURL = target.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartLength(currentURLHit.StartPosInSegment, currentURLHit.LengthInSegment));
					if (i >= recentContainingURL.Start && i < recentContainingURL.End)
						continue;

					// Past the current URL the same character is looked at again against the next one.
					if (i >= recentContainingURL.End)
					{
						urlhitIndex++;
						i--;
						continue;
					}
				}

				char currentChar = target.FinalText[i].CharValue;
				char ch = target.FinalText[i + 1].CharValue;
				// At the start of the text the previous character defaults to a space, which is
				// not a digit.
				char previousChar = ' ';
				if (i > 0)
					previousChar = target.FinalText[i - 1].CharValue;

				//Allow Digital numbers 34,58
				if (Char.IsDigit(previousChar) && Char.IsDigit(ch) && (currentChar == '.' || currentChar == ','))
					continue;

				// For the listed characters, a following number means no spacing rule is applied.
				if (currentChar == '\u2010' || currentChar == '\u2011' || currentChar == 'B')
				{
					if (Char.IsNumber(ch))
						continue;
				}

				bool isNextFormattingTag = false;
				isNextFormattingTag = i < target.FinalText.Length - 1 && target.FinalText[i + 1].IsMarker;

				QAPunctuationMark mark;
				if (puncMarks.TryGetValue(currentChar, out mark))
				{

					//SpaceAfter
					if (mark.SpaceAfter == SpaceUsage.MustBeOnlyOne && !CharType.IsPostPunctuation(ch) && !CharType.IsWhiteSpace(ch) && !isNextFormattingTag)
					{
						// The fix is the mark followed by a space, in the mark's formatting, and
						// it replaces the mark. For example, "a,b" under a must-have-space rule
						// for ',' gets the fix ", ".
						SegmentBuilder b = new SegmentBuilder();

						if (!target.FinalView[i].IsMarker)
							b.AppendChar(target.FinalView[i].CharValue, target.FinalText[i].IsFmtBold, target.FinalText[i].IsFmtItalic, target.FinalText[i].IsFmtUnderline, target.FinalText[i].IsFmtSuper, target.FinalText[i].IsFmtSub, null);

						b.AppendString(" ", target.FinalText[i].IsFmtBold, target.FinalText[i].IsFmtItalic, target.FinalText[i].IsFmtUnderline, target.FinalText[i].IsFmtSuper, target.FinalText[i].IsFmtSub, null);
						Segment newSeg = b.ToSegment();

						ewr.AddWarningUsingFinalPosition(target, 73, 5, new string[] { currentChar.ToString() }, true, i, 1, target.GetHashCode(), false, newSeg, false, false);
						continue;
					}
					if (mark.SpaceAfter == SpaceUsage.HasToBeNoSpace && CharType.IsWhiteSpace(ch))
					{
						// Reported at the space after the mark, with an empty fix that removes it.
						ewr.AddWarningUsingFinalPosition(target, 74, 5, new string[] { currentChar.ToString() }, true, i + 1, 1, target.GetHashCode(), false, Segment.Empty, false, false);
						continue;
					}

					if (mark.SpaceAfter == SpaceUsage.PreferConjoiningSpace && !CharType.IsPostPunctuation(ch) && !ch.Equals('\u00A0'))

					{
						if (CharType.IsWhiteSpace(ch))
						{
							// The segment is built from the mark, so the no-break space replacing
							// the following space (at i + 1) takes the mark's formatting.
							SegmentBuilder b = new SegmentBuilder();
							if (!target.FinalView[i].IsMarker)
								b.AppendChar(target.FinalView[i].CharValue, target.FinalText[i].IsFmtBold, target.FinalText[i].IsFmtItalic, target.FinalText[i].IsFmtUnderline, target.FinalText[i].IsFmtSuper, target.FinalText[i].IsFmtSub, null);
							Segment fixSegment = b.ToSegment();

							string text = "\u00A0";
							fixSegment = ReplaceKeepingFormatting(fixSegment, unit.TargetSubSegmentLookupInfos, fixSegment.FinalView.PlainText, text);

							ewr.AddWarningUsingFinalPosition(target, 76, 5, new string[] { currentChar.ToString() }, true, i + 1, 1, target.GetHashCode(), false, fixSegment, false, false);
						}
						else
						{
							SegmentBuilder b = new SegmentBuilder();
							if (!target.FinalView[i].IsMarker)
								b.AppendChar(target.FinalView[i].CharValue, target.FinalText[i].IsFmtBold, target.FinalText[i].IsFmtItalic, target.FinalText[i].IsFmtUnderline, target.FinalText[i].IsFmtSuper, target.FinalText[i].IsFmtSub, null);

							// With no space after the mark, the fix is the mark followed by a
							// no-break space, replacing the mark's position.
							string text = currentChar.ToString() + "\u00A0";
							Segment fixSegment = b.ToSegment();
							fixSegment = ReplaceKeepingFormatting(fixSegment, unit.TargetSubSegmentLookupInfos, fixSegment.FinalView.PlainText, text);
							ewr.AddWarningUsingFinalPosition(target, 76, 5, new string[] { currentChar.ToString() }, true, i, 1, target.GetHashCode(), false, fixSegment, false, false);
						}

					}

				}

			}

		}

		// This method is used to clean up segment following punctuation normalization,
		// while only replacing the total plain text, but keep the formatting.

		private Segment ReplaceKeepingFormatting(Segment s, SubSegmentLookupInfo[] subSegmentLookupInfos, string num, string corrected)
		{
			bool isBold = false;
			bool isItalic = false;
			bool isUnderline = false;
			// Bold, italic and underline are set for the corrected text if any position of s has
			// them.
			for (int i = 0; i < s.FinalText.Length; i++)
			{
				if (s.FinalView[i].IsFmtBold)
				{
					isBold = true;
				}
				if (s.FinalView[i].IsFmtItalic)
				{
					isItalic = true;
				}
				if (s.FinalView[i].IsFmtUnderline)
				{
					isUnderline = true;
				}
			}
			SegmentBuilder segmentBuilder = new SegmentBuilder();
			for (int j = 0; j < corrected.Length; j++)
			{
				segmentBuilder.AppendChar(corrected[j], isBold, isItalic, isUnderline, superscript: false, subscript: false);
			}
			int inlineTagIndex = 0;
			for (int k = 1; k < s.FinalText.Length; k++)
			{
				if (!s.FinalView[k].IsMarker)
				{
					segmentBuilder.AppendChar(s.FinalView[k].CharValue, s.FinalView[k].Flags);
					continue;
				}
				if (s.FinalView[k].IsInlineTag)
				{
					// Inline tags are taken from the view in order of appearance, so the running
					// index stays aligned with the markers met in the scan.
					segmentBuilder.AppendInlineTag(s.FinalView.GetInlineTagAtPos(inlineTagIndex++), s.FinalView[k].Flags);
					continue;
				}
				if (s.FinalView[k].IsStructuralTag)
				{
					segmentBuilder.AppendStructuralTag();
					continue;
				}
			}
			return segmentBuilder.ToSegment();
		}
	}
}
