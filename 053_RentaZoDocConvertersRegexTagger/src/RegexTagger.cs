/*
 * Replaces regular-expression matches inside a segment with inline tags named "mq:rxt" or
 * "mq:rxt-req", applying every rule in turn to the output of the previous one. For each rule,
 * insertTagsCore cuts the segment into chunks at change-tracking borders. For each chunk it builds
 * a plain text and an index map, then hands them to tagAndProcessText. That method copies the
 * original content into a SegmentBuilder, emits one tag per accepted match, and shifts the
 * caller's ranges so they still cover the same content. The caller's range list is rewritten in
 * place after every rule, so it always points at the newest segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text.RegularExpressions;

using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.DocConverters.RegexTagger
{
	/// <summary>
	/// Holds the rules in the order they are applied; a later rule sees the tags produced by
	/// earlier ones.
	/// </summary>
	public class RegexTagger
	{
		#region members
		/// <summary>
		/// Stored by reference as passed in; the array is not copied.
		/// </summary>
		TaggerRule[] rules;
		#endregion
		#region constructors
		public RegexTagger(TaggerRule[] rules)
		{
			this.rules = rules;
		}
		#endregion
		#region public methods
		/// <summary>
		/// Rules run in array order, each receiving the previous result. The segmentRanges list is
		/// updated after each rule. The flag chooses whether matching runs on per-chunk text in
		/// which existing regex tags are expanded back to their "val" text, or on the whole
		/// segment's stored text.
		/// </summary>
		public Segment InsertTags(Segment segment, List<SegmentRange> segmentRanges, bool enableAlreadyTaggedTextSeeingAsText = false)
		{
			Segment retVal = segment;
			foreach(TaggerRule rule in rules)
			{
				retVal = insertTagsCore(retVal, segmentRanges, rule, enableAlreadyTaggedTextSeeingAsText);
			}
			// After tagging, any remaining tab, carriage return or line feed makes the call fail
			// with a localized message that embeds the final text.
			if(retVal.FinalText.StoredText.Contains("\t") || retVal.FinalText.StoredText.Contains("\r") || retVal.FinalText.StoredText.Contains("\n"))
			{
				var c = RentaZo.Common.RentaZoResourceManager.Instance.GetString("RegexTagger.BreakingCharsRemained"); 
				c = string.Format(c, retVal.FinalText.StoredText);
				throw new Exception(c);
			}
			return retVal;
				
			
		}
		/// <summary>
		/// Ranges are copied out as CharRange values, adjusted per match, then written back into
		/// segmentRanges with the new segment.
		/// </summary>
		private Segment insertTagsCore(Segment segment, List<SegmentRange> segmentRanges, TaggerRule rule, bool enableAlreadyTaggedTextSeeingAsText = false)
		{
			SegmentBuilder retVal = new SegmentBuilder();
			var ranges = segmentRanges.Select(r => r.Range).ToList();
			var LocalSB = new SegmentBuilder();

			// A chunk is closed just before each index in this set, so each chunk lies wholly
			// inside or outside one change-tracking region.
			HashSet<CharIndex> changeTrackingBorders = getChangeTrackingBorders(segment);
			List<SegmentAndFullTextRelationship> segmentAndFullTextRelationshipList = new List<SegmentAndFullTextRelationship>();
			CharIndex indexInFullText = new CharIndex(0);
			// Builds LocalSB and the index map together. For a segment "a", tag(val "bc"), "d",
			// the map gets a→0, the tag→1 and 2 (both from segment index 1) and d→3.
			for(CharIndex indexInSegment = new CharIndex(0);indexInSegment < segment.Text.Length;indexInSegment++)
			{
				SegmentBuilder.ChangeTrackInfo changeTrackInfo = segment.GetChangeTrackInfoAtPosition(indexInSegment);
				FormattedChar charInSegment = segment.Text[indexInSegment];
				if(charInSegment.IsMarker)
				{
					if(charInSegment.IsInlineTag)
					{
						InlineTag tag = segment.GetInlineTagAtPos(indexInSegment);
						// Existing regex tags are expanded to their stored "val" text, so the
						// regex sees the text they replaced.
						if(tag.Name == "mq:rxt-req" || tag.Name == "mq:rxt")
						{
							var valAttribute = tag.GetAttr("val");
							string valueString = valAttribute.ValueString;

							LocalSB.AppendString(valueString, changeTrackInfo);
							for(int index = 0;index < valueString.Length;index++)
							{
								segmentAndFullTextRelationshipList.Add(new SegmentAndFullTextRelationship(indexInSegment, new CharIndex(index) + indexInFullText, new FormattedChar(valueString[index], charInSegment.Flags)));
							}
							indexInFullText += valueString.Length;
						}
						else
						{
							// Other tags add nothing to the chunk text; full-text index -1 marks
							// them as positions a match may not use.
							segmentAndFullTextRelationshipList.Add(new SegmentAndFullTextRelationship(indexInSegment, new CharIndex(-1), charInSegment));
						}
					}
					else if(charInSegment.IsStructuralTag)
					{
						segmentAndFullTextRelationshipList.Add(new SegmentAndFullTextRelationship(indexInSegment, new CharIndex(-1), charInSegment));
					}
				}
				else
				{
					// Plain characters map one-to-one, and the full-text counter advances by one.
					LocalSB.AppendFormattedChar(charInSegment, changeTrackInfo);
					segmentAndFullTextRelationshipList.Add(new SegmentAndFullTextRelationship(indexInSegment, indexInFullText, charInSegment));
					indexInFullText ++;
				}
				// A border at the next index ends the current chunk. The chunk is processed, and
				// the builder, map and full-text counter restart from zero.
				if(changeTrackingBorders.Contains(indexInSegment + 1))
				{
					tagAndProcessText(LocalSB.ToSegment(), segment, segmentAndFullTextRelationshipList, ranges, retVal, rule, enableAlreadyTaggedTextSeeingAsText);
					LocalSB = new SegmentBuilder();
					indexInFullText = new CharIndex(0);
					segmentAndFullTextRelationshipList = new List<SegmentAndFullTextRelationship>();
				}
			}
			// Flushes the last chunk; tagAndProcessText returns at once if its map is empty.
			tagAndProcessText(LocalSB.ToSegment(), segment, segmentAndFullTextRelationshipList, ranges, retVal, rule, enableAlreadyTaggedTextSeeingAsText);	

			Segment retValNotChanged = retVal.ToSegment();

			// Relies on ranges and segmentRanges having the same count and order, as built from
			// the Select above.
			for(int i=0; i<ranges.Count; i++)
			{
				segmentRanges[i] = new SegmentRange(segmentRanges[i].OwnerGuid, ranges[i], retValNotChanged);
			}
			return retValNotChanged;
			
		}
		#endregion
		
		#region private methods
		/// <summary>
		/// Collects the start and end of every non-empty insertion and deletion.
		/// </summary>
		private HashSet<CharIndex> getChangeTrackingBorders(Segment segment)
		{
			HashSet<CharIndex> retVal = new HashSet<CharIndex>();
			addBorders(segment.Insertions, retVal);
			addBorders(segment.Deletions, retVal);
			return retVal;
		}
		private void addBorders(ChangeTrackRange[] ranges, HashSet<CharIndex> indeces)
		{
			foreach(var range in ranges)
			{
				// Zero-length ranges add no border, so they do not split a chunk.
				if(range.Length == 0)
				{
					continue;
				}
				indeces.Add(range.Start);
				indeces.Add(range.Range.End);
			}
			
		}
		/// <summary>
		/// Appends the chunk to sb with accepted matches replaced by tags, copying skipped and
		/// unmatched content unchanged from the original segment. localStartPosition is the last
		/// original index already copied; -1 means nothing from this chunk has been copied yet.
		/// </summary>
		private void tagAndProcessText(Segment text, Segment segment, List<SegmentAndFullTextRelationship> segmentAndFullTextRelationshipList, List<CharRange> ranges, SegmentBuilder sb, TaggerRule rule, bool enableAlreadyTaggedTextSeeingAsText = false)
		{
			
			// With the flag set, match indexes are positions in the chunk text; otherwise they are
			// positions in the whole segment's stored text.
			string storedText = enableAlreadyTaggedTextSeeingAsText ? text.Text.StoredText : segment.Text.StoredText;
			if(segmentAndFullTextRelationshipList == null || segmentAndFullTextRelationshipList.Count == 0)
			{
				return ;
			}
			// Sets the original-segment index from which copying of this chunk begins.
			CharIndex indexOfFirstSegmentAndFullTextRelationshipList = enableAlreadyTaggedTextSeeingAsText ? segmentAndFullTextRelationshipList.First().IndexInOriginalSegment : new CharIndex(sb.Length);
			MatchCollection matches = rule.Expression.Matches(storedText); 
			
			CharIndex localStartPosition = new CharIndex(-1);
			
			
			// Match borders are adjusted before use; the adjusted descriptions give the index,
			// length, groups and an optional leading extension character.
			List<AdjustedMatchDescription> adjustedMatches = RegexMatchesBordersAdjuster.AdjustRegexMatchesBorders(storedText, matches, rule.Expression.GetGroupNumbers());
			
			foreach(var match in adjustedMatches)
			{
				// Empty matches are ignored and copy nothing.
				if(match.MatchLength == 0)
				{
					continue;
				}
				
				SegmentAndFullTextRelationship startSegAndRelation;
				SegmentAndFullTextRelationship endSegAndRelation;
				if(enableAlreadyTaggedTextSeeingAsText)
				{
					startSegAndRelation = segmentAndFullTextRelationshipList.First(x => x.IndexInFullText == match.MatchIndex);
					endSegAndRelation = segmentAndFullTextRelationshipList.First(x => x.IndexInFullText == match.MatchIndex + match.MatchLength - 1);
				}
				else
				{
					startSegAndRelation = segmentAndFullTextRelationshipList.First(x => x.IndexInOriginalSegment == match.MatchIndex);
					endSegAndRelation = segmentAndFullTextRelationshipList.First(x => x.IndexInOriginalSegment == match.MatchIndex + match.MatchLength - 1);
				}
				// A match is rejected when its first or last character maps to a tag or to no
				// full-text position. Everything up to and including its last character is then
				// copied unchanged.
				if(startSegAndRelation.IndexInFullText == -1 || endSegAndRelation.IndexInFullText == -1 || (startSegAndRelation.IndexInOriginalSegment == endSegAndRelation.IndexInOriginalSegment && startSegAndRelation.Character.IsMarker)
				   || startSegAndRelation.Character.IsMarker || endSegAndRelation.Character.IsMarker)
				{
					appendContentToSegmentBuilder(sb, segment, localStartPosition == -1 ? indexOfFirstSegmentAndFullTextRelationshipList : localStartPosition + 1, endSegAndRelation.IndexInOriginalSegment + 1);
					localStartPosition = endSegAndRelation.IndexInOriginalSegment;
					continue;
				}
				// Rejects a match whose original-segment span differs from its length, which
				// happens when it covers an expanded tag. For example, full-text 0..3 mapping to
				// segment 0..2 gives 0+4-1=3, not 2.
				if(startSegAndRelation.IndexInOriginalSegment + match.MatchLength - 1 != endSegAndRelation.IndexInOriginalSegment)
				{	
					appendContentToSegmentBuilder(sb, segment, localStartPosition == -1 ? indexOfFirstSegmentAndFullTextRelationshipList : localStartPosition + 1, endSegAndRelation.IndexInOriginalSegment + 1);
					localStartPosition = endSegAndRelation.IndexInOriginalSegment;
					continue;
				}
				
				List<AttrValPair> attributeList = new List<AttrValPair>();
				AddDisplayTextAttributeToAttributeList(rule.DisplayedText, match.AdjustedGroupDescriptionList, attributeList);
				AddValAttributeToAttributeList(storedText, match, attributeList);

				// Copies the text between the previous match and this one before the extension
				// check and the tag.
				appendContentToSegmentBuilder(sb, segment, localStartPosition == -1 ? indexOfFirstSegmentAndFullTextRelationshipList : localStartPosition + 1, startSegAndRelation.IndexInOriginalSegment);
				// When the match carries a leading extension character and the builder ends with
				// that same character, the character is dropped so the tag replaces it.
				if(match.HasRegexExtensionAtTheBeginnigOfMatch && sb.Length > 0 && sb.GetElementAt(sb.Length - 1).CharValue == match.RegexExtensionAtTheBeginnigOfMatch)
				{
					sb.RemoveAt(sb.Length - 1);
				}
				// Formatting and change-tracking are read from a fresh copy of whichever text the
				// match indexes refer to.
				Segment tempText;
				if(enableAlreadyTaggedTextSeeingAsText)
				{
					SegmentBuilder tempSb = new SegmentBuilder();
					tempSb.AppendSegment(text);
					tempText = tempSb.ToSegment();
				}
				else
				{
					SegmentBuilder tempSb = new SegmentBuilder();
					tempSb.AppendSegment(segment);
					tempText = tempSb.ToSegment();
				}
				CharIndex indexOfMatch = new CharIndex(match.MatchIndex);
				
				CharIndex lastPositionOfMatch = indexOfMatch + match.MatchLength - 1;
				
				// Flag attributes are added only when the five formatting bits (mask 31) are not
				// uniform across the match.
				bool formattingFlagsAreDifferentInTheRegexMatch = formattingFlagsAreDifferent(tempText, indexOfMatch, lastPositionOfMatch);
				if(formattingFlagsAreDifferentInTheRegexMatch)
				{
					addToAttributeListNewFlagIfNecesarry(attributeList, tempText, indexOfMatch, lastPositionOfMatch, "fmt_b", 1);
					addToAttributeListNewFlagIfNecesarry(attributeList, tempText, indexOfMatch, lastPositionOfMatch, "fmt_i", 2);
					addToAttributeListNewFlagIfNecesarry(attributeList, tempText, indexOfMatch, lastPositionOfMatch, "fmt_u", 4);
					addToAttributeListNewFlagIfNecesarry(attributeList, tempText, indexOfMatch, lastPositionOfMatch, "fmt_sup", 8);
					addToAttributeListNewFlagIfNecesarry(attributeList, tempText, indexOfMatch, lastPositionOfMatch, "fmt_sub", 16);
				}

				// The tag name records whether the rule is required; attributes are displaytext,
				// val and any fmt_ flags.
				var	inlineTag = new InlineTag(rule.TagType, rule.Required ? "mq:rxt-req" : "mq:rxt", attributeList.ToArray());
				SegmentBuilder.ChangeTrackInfo changeTrackInfo = tempText.GetChangeTrackInfoAtPosition(indexOfMatch);
				// The tag takes the formatting flags and change-tracking state of the match's
				// first character.
				sb.AppendInlineTag(inlineTag, tempText[indexOfMatch].Flags, changeTrackInfo);
				CharIndex beginPos = startSegAndRelation.IndexInOriginalSegment;
				CharIndex endPos = endSegAndRelation.IndexInOriginalSegment;
				// The match collapses into one tag, so later positions move left by MatchLength-1.
				// Ranges ending before the match are left unchanged.
				for(int rIndex = 0; rIndex < ranges.Count; rIndex++)
				{
					CharIndex range_startPos = ranges[rIndex].Start;
					CharIndex range_endPos = ranges[rIndex].End - 1;

					if(range_startPos > endPos)
					{
						ranges[rIndex] = CharRange.CreateFromStartLength(ranges[rIndex].Start - (match.MatchLength - 1), ranges[rIndex].Length);
					} 
					else if (beginPos <= range_endPos)
					{
						// A range that starts or ends inside the match is widened to the whole
						// match before shrinking. For a match at 5..8, range 6..12 becomes start
						// 5, length 12-5+1-3=5.
						if (range_startPos > beginPos && range_startPos <= endPos)
						{
							range_startPos = beginPos;
						}
					
						if (range_endPos >= beginPos && range_endPos < endPos)
						{
							range_endPos = endPos;
						}
						ranges[rIndex] = CharRange.CreateFromStartLength(range_startPos, range_endPos.Value - range_startPos.Value + 1 - (match.MatchLength - 1));
					}
				}
				localStartPosition.Value = endSegAndRelation.IndexInOriginalSegment.Value;
			}
			// If no match was handled, copying starts at the chunk's first index.
			if(localStartPosition == -1)
			{
				localStartPosition = indexOfFirstSegmentAndFullTextRelationshipList - 1;
			}
			// Copies the rest of the chunk through the last mapped original index.
			appendContentToSegmentBuilder(sb, segment, localStartPosition + 1, segmentAndFullTextRelationshipList.Last().IndexInOriginalSegment + 1);
		}
		/// <summary>
		/// Copies original positions [startPosition, endPosition), keeping tags, formatting and
		/// change-tracking. An empty or reversed interval copies nothing.
		/// </summary>
		private static void appendContentToSegmentBuilder(SegmentBuilder sb, Segment segment, CharIndex startPosition, CharIndex endPosition)
		{
			for(CharIndex indexInSegment = startPosition;indexInSegment < endPosition;indexInSegment++)
			{
				SegmentBuilder.ChangeTrackInfo changeTrackInfo = segment.GetChangeTrackInfoAtPosition(indexInSegment);
				FormattedChar charInSegment = segment.Text[indexInSegment];
				if(charInSegment.IsMarker)
				{
					if(charInSegment.IsInlineTag)
					{
						sb.AppendInlineTag(segment.GetInlineTagAtPos(indexInSegment), charInSegment.Flags, changeTrackInfo);
					}
					else if(charInSegment.IsStructuralTag)
					{
						sb.AppendStructuralTag(changeTrackInfo);
					}
				}
				else
				{
					sb.AppendFormattedChar(charInSegment, changeTrackInfo);
				}
			}
		}
							
		/// <summary>
		/// The val attribute holds the raw text covered by the adjusted match.
		/// </summary>
		private static void AddValAttributeToAttributeList(string storedText, AdjustedMatchDescription adjustedMatchDescription, List<AttrValPair> attributeList)
		{
			string valueOfMatch = storedText.Substring(adjustedMatchDescription.MatchIndex, adjustedMatchDescription.MatchLength);
			attributeList.Add(new AttrValPair("val", valueOfMatch, false));
		}
		private static void AddDisplayTextAttributeToAttributeList(string displayTextValue, List<AdjustedGroupDescription> adjustedGroupDescriptionList, List<AttrValPair> attributeList)
		{
			for(int index = adjustedGroupDescriptionList.Count - 1;index >= 0;index--)
			{
				// Each "$n" in the display text becomes the display value of group n. Groups go in
				// descending order, so "$10" is replaced before "$1".
				displayTextValue = displayTextValue.Replace("$" + index.ToString(), adjustedGroupDescriptionList[index].DisplayTextValue);
			}
			attributeList.Add(new AttrValPair("displaytext", displayTextValue, false));
		}


		/// <summary>
		/// Adds the named attribute only when at least one matched character carries the flag.
		/// </summary>
		private void addToAttributeListNewFlagIfNecesarry(List<AttrValPair> attributeList, Segment text, CharIndex firstPositionOfMatch, CharIndex lastPositionOfMatch, string attrName, byte flagType)
		{
			int flag = findIndexesOfGivenFlag(text, firstPositionOfMatch, lastPositionOfMatch, flagType);
			
			if(flag != -1)
			{
				attributeList.Add(new AttrValPair(attrName, flag.ToString(), false));
			}
		}
		/// <summary>
		/// Encodes which matched characters carry the flag as a bitmask, with the first character
		/// as the highest bit. For three characters where only the first is bold, the result is
		/// 1*4+0*2+0*1=4. It returns -1 when no character has the flag.
		/// </summary>
		private int findIndexesOfGivenFlag(Segment text, CharIndex firstPositionOfMatch, CharIndex lastPositionOfMatch, byte flagType)
		{
			int retVal = 0;
			int matchSize = lastPositionOfMatch.Value - firstPositionOfMatch.Value + 1;
			
			int[] idx = new int[matchSize];
			int i = 0;
			for(CharIndex j = firstPositionOfMatch; j <= lastPositionOfMatch; j++)
			{				
				bool flagFound = formattingContainsFlagType(text[j], flagType);
				
				if(flagFound)
				{
					idx[i] = 1;
				}
				else
				{
					idx[i] = 0;
				}
				i++;
			}
			for(int j = 0; j < idx.Length; j++)
			{
				retVal += idx[j] * (int)Math.Pow(2, idx.Length - (1 + j));
			}
			
			if(retVal != 0)
			{
				return retVal;
			}
			return -1;
		}
		/// <summary>
		/// Any common bit between the character's flags and the flag mask counts as present.
		/// </summary>
		private bool formattingContainsFlagType(FormattedChar formattedChar, byte flagType)
		{
			return (formattedChar.Flags & flagType) > 0;
		}
		/// <summary>
		/// Compares only the low five flag bits of each character against those of the first.
		/// </summary>
		private bool formattingFlagsAreDifferent(Segment text, CharIndex firstPositionOfMatch, CharIndex lastPositionOfMatch)
		{
			int baseFlags = text[firstPositionOfMatch].Flags & 31;
			for(CharIndex index = firstPositionOfMatch + 1; index <= lastPositionOfMatch; index++)
			{	
				if((text[index].Flags & 31) != baseFlags)
				{
					return true;
				}
			}
			return false;
		}	
		#endregion
	}
		
}
