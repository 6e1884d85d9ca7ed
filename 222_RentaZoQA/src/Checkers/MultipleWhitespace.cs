/*
 * Reports runs of two or more whitespace positions in a segment's final target text. Enabled
 * caches the tag settings in fields that findWSRanges reads, so it must run before ProcessSegment.
 * findWSRanges returns each qualifying run, and ProcessSegment records one warning per run using
 * its start and length in the final text.
 */
using System;
using System.Collections.Generic;
using RentaZo.QA.Checkers;
using RentaZo.QAInterfaces;
using RentaZo.CoreStructures;

namespace RentaZo.QA.Checkers
{
    class MultipleWhitespace : QACheckerBase
    {
		private bool considerTagsAsWhiteSpaces;
		private List<string> tagsAsWhiteSpaces;
        public MultipleWhitespace(ProblemNameRegistry reg) 
		{
			reg.Add((int)QAIssueItem.Id.MultipleWhitespace, QADefaultSeverity.Warning_CanChange);
		}

		
		public override bool Enabled(QAConfigurations qaConfig)
		{
			considerTagsAsWhiteSpaces = qaConfig.ConsiderTagsAsWhiteSpace;
			tagsAsWhiteSpaces = qaConfig.TagsWhiteSpace;
			return qaConfig.CheckConsecutiveWhitespaces;
		}

		public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			QAConfigurations qaConfig = ie.Config;
			Segment sourceSeg = unit.Source;
			Segment targetSeg = unit.Target;

			
			if (!qaConfig.CheckConsecutiveWhitespaces)
			{
				return;
			}

			List<RangeInfo> rngInfos = findWSRanges(targetSeg);
			foreach (RangeInfo rngInfo in rngInfos)
			{
				SegmentBuilder sb = new SegmentBuilder();
				// The segment built here holds just the run's first character with its flags, or
				// nothing when that position is a marker, and is passed along with the warning.
				if (rngInfo.Length > 0 && !targetSeg.FinalText[rngInfo.Start].IsMarker)
				{
					sb.AppendChar(targetSeg.FinalText[rngInfo.Start].CharValue, targetSeg.FinalText[rngInfo.Start].Flags);
				}
				ErrorWarningRecorderHelper.AddWarningUsingFinalPosition(ewr, targetSeg, (int)QAIssueItem.Id.MultipleWhitespace, 5, null, true, rngInfo.Start, rngInfo.Length, targetSeg.GetHashCode(), false, sb.ToSegment(), false, false); 
			}
			
		}

		/// <summary>
		/// When considerTagsAsWhiteSpaces is set, inline tags named in tagsAsWhiteSpaces extend a
		/// run like whitespace; other tags and non-whitespace characters end it. allowFirst turns
		/// false once real whitespace joins the run and resets at every break, so a run is kept
		/// only if it has length 2 or more and contains real whitespace: space-space or tag-space
		/// qualifies, but two listed tags alone do not.
		/// </summary>
		private List<RangeInfo> findWSRanges(Segment s)
		{
			List<RangeInfo> rv = new List<RangeInfo>();
			RangeInfo curRange = null;
			int curPos = 0;
			bool allowFirst = true;
			for(; curPos != s.FinalText.Length; curPos++)
			{
				FormattedChar curCh = s.FinalText[curPos];
				bool isEligible = false;
				if (curCh.IsInlineTag && considerTagsAsWhiteSpaces)
				{
					InlineTag tag = s.FinalView.GetInlineTagAtPos(curPos);
					if (tagsAsWhiteSpaces.Contains(tag.Name))
					{
						isEligible = true;
					}
					else
					{
						isEligible = false;
					}
				}
				else if (curCh.IsStructuralTag || curCh.IsInlineTag)
				{
					isEligible = false;
				}
				else if(CharType.IsWhiteSpace(curCh.CharValue))
				{
					isEligible = true;
					allowFirst = false;
				}
				else
				{
					isEligible = false;
				}
				if(isEligible)
				{
					if(curRange != null)
					{
						++curRange.Length;
					}
					else
					{
						curRange = new RangeInfo(curPos, 1);
					}
				}
				else 
				{
					if(!allowFirst && curRange != null && curRange.Length >= 2)
					{
						rv.Add(curRange);
					}
					allowFirst = true;
					curRange = null;
				}
			}
			// A run reaching the end of the text is added with the same real-whitespace requirement
			// applied above.
			if (!allowFirst && curRange != null && curRange.Length >= 2)
			{
				rv.Add(curRange);
			}
			return rv;
		}
    }
}
