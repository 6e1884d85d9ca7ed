using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk.ParagraphBased;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Representation of a text that has smart tags and is a segment.
	/// Can be a simplified segment: segment that has smart tags, but does not have inline or structural tags.
	/// </summary>
	[DebuggerDisplay("{ddt}")]
	public class SectionText : IEquatable<SectionText>
	{
		/// <summary>
		/// Chars that the text has.
		/// </summary>
		public IList<SectionChar> Chars { get { return chars; } }

		/// <summary>
		/// Length of the text.
		/// </summary>
		public int Length { get { return chars.Count; } }

		/// <summary>
		/// Each entry is one position: a plain character, an inline tag or a structural tag, so
		/// change-track ranges count tags as one position each.
		/// </summary>
		private List<SectionChar> chars = new List<SectionChar>();

		/// <summary>
		/// Constructor of this class.
		/// </summary>
		public SectionText()
		{
		}

		/// <summary>
		/// Shared empty result for texts without change-track data; callers must not write into it.
		/// </summary>
		internal static readonly ChangeTrackSection[] EmptyTrackChangeRangeArray = new ChangeTrackSection[0];

		/// <summary>
		/// Ranges that are inserted compared to the original text.
		/// </summary>
		public ChangeTrackSection[] Insertions
		{
			get
			{
				if (changeTrackData == null)
					return EmptyTrackChangeRangeArray;

				return changeTrackData.Insertions;
			}
		}

		/// <summary>
		/// Ranges that are deleted compared to the original text.
		/// </summary>
		public ChangeTrackSection[] Deletions
		{
			get
			{
				if (changeTrackData == null)
					return EmptyTrackChangeRangeArray;

				return changeTrackData.Deletions;
			}
		}

		/// <summary>
		/// Associated changetrack data.
		/// </summary>
		private ChangeTrackSectionData changeTrackData;

		/// <summary>
		/// Determines whether the text has change track info.
		/// </summary>
		public bool HasChangeTrackInfo
		{
			get
			{
				return Insertions.Length != 0 || Deletions.Length != 0;
			}
		}

		/// <summary>
		/// Gets the change track info for a substring defined by the given start and end position.
		/// </summary>
		/// <param name="startPos">Start of the substring.</param>
		/// <param name="endPos">End of the substring</param>
		/// <returns>Array of ranges that belongs to the substring.</returns>
		public ChangeTrackSectionData GetChangeTrackDataForSegment(int startPos, int endPos, bool startsWithStructuralTag = false)
		{
			List<ChangeTrackSection> newInsertions = new List<ChangeTrackSection>();
			List<ChangeTrackSection> newDeletions = new List<ChangeTrackSection>();

			// A leading structural tag is not part of the segment, so ranges are moved back one
			// more position. For example, with startPos 10 and the flag set, an insertion at 14
			// becomes 3.
			int correction = startsWithStructuralTag ? 1 : 0;

			// Only the start of a range is tested; a range that starts inside the substring but
			// runs past endPos is cut at endPos.
			foreach (var ins in Insertions.ToList().FindAll(ins => ins.Start.Value >= startPos && ins.Start.Value < endPos))
			{
				newInsertions.Add(new ChangeTrackSection(
												ins.Start - startPos - correction,
												ins.Start.Value + ins.Length > endPos ? endPos - ins.Start.Value : ins.Length,
												ins.Author,
												ins.TimeStamp));
			}

			foreach (var del in Deletions.ToList().FindAll(ins => ins.Start.Value >= startPos && ins.Start.Value < endPos))
			{
				newDeletions.Add(new ChangeTrackSection(
											 del.Start - startPos - correction,
											 del.Start.Value + del.Length > endPos ? endPos - del.Start.Value : del.Length,
											 del.Author,
											 del.TimeStamp));
			}

			return new ChangeTrackSectionData(newInsertions.ToArray(), newDeletions.ToArray());
		}

		/// <summary>
		/// Gets the ranges that belongs to insertions.
		/// </summary>
		/// <returns>List of ranges of insertions.</returns>
		public List<CharRange> GetInsertionRanges()
		{
			List<CharRange> res = new List<CharRange>();

			foreach (ChangeTrackSection ins in Insertions)
			{
				res.Add(ins.Range);
			}

			return res;
		}

		/// <summary>
		/// Gets the ranges that belongs to deletions.
		/// </summary>
		/// <returns>List of ranges of deletions.</returns>
		public List<CharRange> GetDeletionRanges()
		{
			List<CharRange> res = new List<CharRange>();

			foreach (ChangeTrackSection del in Deletions)
			{
				res.Add(del.Range);
			}

			return res;
		}

		/// <summary>
		/// Sets the track change data with the given ranges.
		/// </summary>
		/// <param name="changeTrackData">Change track data holding insertions and deletions.</param>
		public void SetChangeTrackData(ChangeTrackSectionData changeTrackData)
		{
			if (changeTrackData != null)
			{
				SetChangeTrackData(changeTrackData.Insertions, changeTrackData.Deletions);
			}
		}

		/// <summary>
		/// Sets the track change data with the given ranges.
		/// </summary>
		/// <param name="insertions">Insertions.</param>
		/// <param name="deletions">Deletions.</param>
		public void SetChangeTrackData(ChangeTrackSection[] insertions, ChangeTrackSection[] deletions)
		{
			// Ranges are checked against the current Length, so chars must be filled before
			// change-track data is set.
			verifyRanges(insertions);
			verifyRanges(deletions);
			this.changeTrackData = new ChangeTrackSectionData(insertions, deletions);
		}

		private void verifyRanges(ChangeTrackSection[] changeTrackSectionArray)
		{
			foreach (ChangeTrackSection ctr in changeTrackSectionArray)
			{
				verifyRange(ctr.Range);
			}
		}

		private void verifyRange(CharRange range)
		{
			// A range may end exactly at Length; a zero-length range is accepted.
			if (range.Start < 0 || range.Length < 0 || range.End > Length)
				throw new Exception("Track change range is out of bounds!");
		}

		/// <summary>
		/// Modifies the track change data around a position.
		/// </summary>
		/// <param name="position">Position that should be modified.</param>
		/// <param name="length">Length of the modification, can be negative.</param>
		public void ShiftChangeTrackData(int position, int length)
		{
			// Texts without ranges are left untouched and keep a null changeTrackData.
			if (!HasChangeTrackInfo)
				return;

			var newInsertions = new List<ChangeTrackSection>();
			var newDeletions = new List<ChangeTrackSection>();

			foreach (var ins in Insertions)
			{
				// Ranges that end before the position are kept as they are. A range ending exactly
				// at the position counts as containing it and grows.
				if (ins.End.Value < position)
				{
					newInsertions.Add(ins);
				}
				else if (ins.Start.Value < position)
				{
					newInsertions.Add(
						new ChangeTrackSection(
							ins.Start,
							ins.Length + length,
							ins.Author,
							ins.TimeStamp));
				}
				else
				{
					newInsertions.Add(
						new ChangeTrackSection(
							ins.Start + length,
							ins.Length,
							ins.Author,
							ins.TimeStamp));
				}
			}

			foreach (var del in Deletions)
			{
				if (del.End.Value < position)
				{
					newDeletions.Add(del);
				}
				else if (del.Start.Value < position)
				{
					newDeletions.Add(
						new ChangeTrackSection(
							del.Start,
							del.Length + length,
							del.Author,
							del.TimeStamp));
				}
				else
				{
					newDeletions.Add(
						new ChangeTrackSection(
							del.Start + length,
							del.Length,
							del.Author,
							del.TimeStamp));
				}
			}

			// The shifted ranges are checked against the current Length, so chars must already
			// hold the changed content or this throws.
			this.SetChangeTrackData(new ChangeTrackSectionData(newInsertions.ToArray(), newDeletions.ToArray()));
		}

		/// <summary>
		/// Adds change track information for a segment.
		/// </summary>
		/// <param name="insertionRanges">Insertion ranges of the segment.</param>
		/// <param name="deletionRanges">Deletion ranges of the segment.</param>
		/// <param name="startPos">Start position of the given segment.</param>
		public void AddChangeTrackDataForSegment(ChangeTrackRange[] insertionRanges, ChangeTrackRange[] deletionRanges, int startPos)
		{
			List<ChangeTrackSection> newInsertions = new List<ChangeTrackSection>();
			List<ChangeTrackSection> newDeletions = new List<ChangeTrackSection>();

			if (this.changeTrackData != null)
			{
				newInsertions.AddRange(this.changeTrackData.Insertions.ToList());
				newDeletions.AddRange(this.changeTrackData.Deletions.ToList());
			}

			foreach (var ins in insertionRanges)
			{
				newInsertions.Add(
					new ChangeTrackSection(
						ins.Start + startPos,
						ins.Length,
						ins.Author,
						ins.TimeStamp));
			}

			foreach (var del in deletionRanges)
			{
				newDeletions.Add(
					new ChangeTrackSection(
						del.Start + startPos,
						del.Length,
						del.Author,
						del.TimeStamp));
			}

			// Throws if a shifted range runs past the current Length, so the segment's chars must
			// be appended first.
			this.SetChangeTrackData(newInsertions.ToArray(), newDeletions.ToArray());
		}

		/// <summary>
		/// Adds change track information for a segment.
		/// </summary>
		/// <param name="insertionRanges">Insertion ranges of the segment.</param>
		/// <param name="deletionRanges">Deletion ranges of the segment.</param>
		/// <param name="startPos">Start position of the given segment.</param>
		public void AddChangeTrackDataForSegment(ChangeTrackSection[] insertionRanges, ChangeTrackSection[] deletionRanges, int startPos)
		{
			List<ChangeTrackSection> newInsertions = new List<ChangeTrackSection>();
			List<ChangeTrackSection> newDeletions = new List<ChangeTrackSection>();

			if (changeTrackData != null)
			{
				newInsertions.AddRange(changeTrackData.Insertions.ToList());
				newDeletions.AddRange(changeTrackData.Deletions.ToList());
			}

			foreach (var ins in insertionRanges.ToList())
			{
				newInsertions.Add(
					new ChangeTrackSection(
						ins.Start + startPos,
						ins.Length,
						ins.Author,
						ins.TimeStamp));
			}

			foreach (var del in deletionRanges.ToList())
			{
				newDeletions.Add(
					new ChangeTrackSection(
						del.Start + startPos,
						del.Length,
						del.Author,
						del.TimeStamp));
			}

			SetChangeTrackData(newInsertions.ToArray(), newDeletions.ToArray());
		}

		/// <summary>
		/// Determines whether the character has track change info.
		/// </summary>
		/// <param name="index">Index of the character.</param>
		/// <returns>Result.</returns>
		public bool CharHasTrackChangeInfo(int index)
		{
			if (!HasChangeTrackInfo)
				return false;

			// A position is inside a range when Start <= index < Start + Length, so the end is
			// exclusive.
			return Insertions.Any(ins => ins.Range.Start.Value <= index && (ins.Range.Start + ins.Range.Length) > index) ||
					Deletions.Any(del => del.Range.Start.Value <= index && (del.Range.Start + del.Range.Length) > index);
		}

		/// <summary>
		/// Converts a section text to a formatted string.
		/// </summary>
		/// <returns></returns>
		public FormattedString ToNormalFormattedString()
		{
			var sb = new SegmentBuilder();

			foreach (SectionChar chr in Chars)
			{
				if (chr.Char.HasValue)
				{
					sb.AppendChar(chr.Char.Value,
						chr.FmtBold, chr.FmtItalic,
						chr.FmtUnderline, chr.FmtSuper,
						chr.FmtSub, null);
				}
				else
				{
					// Only plain characters can be converted. Any tag throws, and the caller must
					// filter tags out first.
					throw new Exception("Inline and structural tag found.");
				}
			}

			return sb.ToSegment().FinalText;
		}

		/// <summary>
		/// Appends a character.
		/// </summary>
		/// <param name="chr">Character to append.</param>
		/// <param name="fmtBold">Is bold.</param>
		/// <param name="fmtItalic">Is italic</param>
		/// <param name="fmtUnderline">Is underline</param>
		/// <param name="fmtSuper">Is super.</param>
		/// <param name="fmtSub">Is sub.</param>
		public void AppendString(char chr, bool fmtBold = false, bool fmtItalic = false, bool fmtUnderline = false,
			bool fmtSuper = false, bool fmtSub = false)
		{
			Chars.Add(SectionChar.CreateChar(chr, fmtBold, fmtItalic, fmtUnderline, fmtSuper, fmtSub));
		}

		/// <summary>
		/// Appends a string.
		/// </summary>
		/// <param name="str">String to append.</param>
		/// <param name="fmtBold">Is bold.</param>
		/// <param name="fmtItalic">Is italic</param>
		/// <param name="fmtUnderline">Is underline</param>
		/// <param name="fmtSuper">Is super.</param>
		/// <param name="fmtSub">Is sub.</param>
		public void AppendString(string str, bool fmtBold = false, bool fmtItalic = false, bool fmtUnderline = false,
			bool fmtSuper = false, bool fmtSub = false)
		{
			foreach (char chr in str)
			{
				Chars.Add(SectionChar.CreateChar(chr, fmtBold, fmtItalic, fmtUnderline, fmtSuper, fmtSub));
			}
		}

		/// <summary>
		/// Appends an inline tag.
		/// </summary>
		/// <param name="it">Inline tag to append.</param>
		/// <param name="fmtBold">Is bold.</param>
		/// <param name="fmtItalic">Is italic</param>
		/// <param name="fmtUnderline">Is underline</param>
		/// <param name="fmtSuper">Is super.</param>
		/// <param name="fmtSub">Is sub.</param>
		public void AppendITag(SectionTag it, bool fmtBold = false, bool fmtItalic = false, bool fmtUnderline = false,
			bool fmtSuper = false, bool fmtSub = false)
		{
			Chars.Add(SectionChar.CreateITag(it, fmtBold, fmtItalic, fmtUnderline, fmtSuper, fmtSub));
		}

		/// <summary>
		/// Appends a structural tag.
		/// </summary>
		/// <param name="fmtBold">Is bold.</param>
		/// <param name="fmtItalic">Is italic</param>
		/// <param name="fmtUnderline">Is underline</param>
		/// <param name="fmtSuper">Is super.</param>
		/// <param name="fmtSub">Is sub.</param>
		public void AppendStructuralTag(bool fmtBold = false, bool fmtItalic = false, bool fmtUnderline = false,
			bool fmtSuper = false, bool fmtSub = false)
		{
			Chars.Add(SectionChar.CreateStructuralTag(fmtBold, fmtItalic, fmtUnderline, fmtSuper, fmtSub));
		}

		/// <summary>
		/// Appends a formatted string.
		/// </summary>
		/// <param name="formattedString">Formatted string.</param>
		public void AppendFormattedString(FormattedString formattedString)
		{
			foreach (FormattedChar formattedChar in formattedString)
			{
				if (formattedChar.IsMarker)
				{
					// Markers have no SectionChar form, so a string that contains one is rejected
					// rather than silently shortened.
					throw new Exception("This is not supported for markers.");
				}

				chars.Add(SectionChar.CreateChar(formattedChar));
			}
		}

		/// <summary>
		/// Appends a section text.
		/// </summary>
		/// <param name="toAppend">Section text to append.</param>
		public void AppendSectionText(SectionText toAppend)
		{
			if (toAppend != null)
			{
				// Change-track data of the appended text is not carried over; only its chars are
				// added.
				foreach (SectionChar sChar in toAppend.Chars)
				{
					Chars.Add(sChar);
				}
			}
		}

		/// <summary>
		/// Checks whether the text equals to a segment.
		/// </summary>
		/// <param name="segment">Segment to check.</param>
		/// <returns>Equality of the section text and the segment.</returns>
		public bool Equals(Segment segment)
		{
			if (segment == null)
				return false;

			// Lengths are compared first, so the indexed loop below never reads past either side.
			if (chars.Count != segment.FinalText.Length)
				return false;

			for (int i = 0; (i < chars.Count); i++)
			{
				SectionChar chr = chars[i];
				FormattedChar formattedChr = segment.FinalText[i];

				if (chr.FmtBold != formattedChr.IsFmtBold ||
					chr.FmtItalic != formattedChr.IsFmtItalic ||
					chr.FmtSub != formattedChr.IsFmtSub ||
					chr.FmtSuper != formattedChr.IsFmtSuper ||
					chr.FmtUnderline != formattedChr.IsFmtUnderline)
				{
					return false;
				}

				if (chr.IsStructuralTag != formattedChr.IsStructuralTag)
				{
					return false;
				}

				// Structural tags on both sides compare equal here once their formatting matches;
				// only other entries have their tag or character compared.
				if (!chr.IsStructuralTag || !formattedChr.IsStructuralTag)
				{
					if ((chr.ITag != null) != formattedChr.IsInlineTag)
					{
						return false;
					}
					else
					{
						if (chr.ITag != null && formattedChr.IsInlineTag)
						{
							if (chr.ITag.Name != segment.FinalView.GetInlineTagAtPos(i).Name
								|| chr.ITag.TagType.ToString()
								!= segment.FinalView.GetInlineTagAtPos(i).TagType.ToString()
								|| chr.ITag.Attributes.Count != segment.FinalView.GetInlineTagAtPos(i).AttrCount)
							{
								return false;
							}

							for (int it = 0; it < chr.ITag.Attributes.Count; it++)
							{
								AttrValPair inlineTagAttribute
									= segment.FinalView.GetInlineTagAtPos(i).GetAttr(chr.ITag.Attributes[it].Name);

								// Attributes are matched by name, not by order, so a reordered
								// attribute list still compares equal.
								if (inlineTagAttribute == null
								|| inlineTagAttribute.ValueString != chr.ITag.Attributes[it].Value)
								{
									return false;
								}
							}
						}
						else
						{
							if (chr.Char.Value != formattedChr.CharValue)
							{
								return false;
							}
						}
					}
				}
			}

			// The count check plus containment in both directions treats the ranges as a set, so
			// their order does not matter.
			if (Insertions.Count() != segment.Insertions.Count())
			{
				return false;
			}

			foreach (ChangeTrackSection sectionInsertion in Insertions)
			{
				bool equal = false;

				foreach (ChangeTrackRange segmentInsertion in segment.Insertions)
				{
					if (sectionInsertion.Equals(segmentInsertion))
					{
						equal = true;
					}
				}

				if (!equal)
				{
					return false;
				}
			}

			foreach (ChangeTrackRange segmentInsertion in segment.Insertions)
			{
				bool equal = false;

				foreach (ChangeTrackSection sectionInsertion in Insertions)
				{
					if (segmentInsertion.Equals(sectionInsertion))
					{
						equal = true;
					}
				}

				if (!equal)
				{
					return false;
				}
			}


			if (Deletions.Count() != segment.Deletions.Count())
			{
				return false;
			}

			foreach (ChangeTrackSection sectionInsertion in Deletions)
			{
				bool equal = false;

				foreach (ChangeTrackRange segmentInsertion in segment.Deletions)
				{
					if (sectionInsertion.Equals(segmentInsertion))
					{
						equal = true;
					}
				}

				if (!equal)
				{
					return false;
				}
			}

			foreach (ChangeTrackRange segmentInsertion in segment.Deletions)
			{
				bool equal = false;

				foreach (ChangeTrackSection sectionInsertion in Deletions)
				{
					if (segmentInsertion.Equals(sectionInsertion))
					{
						equal = true;
					}
				}

				if (!equal)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the sub text with no ending structural tag.
		/// </summary>
		/// <param name="stPos">Start position.</param>
		/// <param name="enPos">End position</param>
		/// <param name="startingWs">Number of starting white spaces.</param>
		/// <param name="endingWs">Number of ending white spaces.</param>
		public SectionText GetSubTextWithNoEndingStrTag(int stPos, int enPos, int startingWs, int endingWs)
		{
			var sub = new SectionText();

			if (this.Length > 0)
			{
				// A structural tag in the last position of the range is cut off. This reads
				// chars[enPos - 1], so enPos must be at least 1.
				int correction = chars[enPos - 1].IsStructuralTag ? 1 : 0;

				int start = stPos + startingWs;
				// For example, stPos 0, enPos 10, startingWs 1, endingWs 2 and a trailing
				// structural tag give the span 1..7.
				int end = enPos - endingWs - correction;

				for (int j = start; j < end; j++)
				{
					sub.chars.Add(chars[j]);
				}

				// Ranges are re-based to the start of the sub text; ranges that only begin inside
				// the trimmed whitespace are dropped.
				sub.SetChangeTrackData(GetChangeTrackDataForSegment(start, end));
			}
			else
			{
				sub.SetChangeTrackData(changeTrackData);
			}

			return sub;
		}

		/// <summary>
		/// Determines whether the section text consists only of structural tags and white spaces.
		/// </summary>
		/// <returns>Result.</returns>
		public bool IsOnlyStructuralTagAndWs()
		{
			foreach (SectionChar chr in Chars)
			{
				if (!chr.IsStructuralTag)
				{
					// A null Char here means an inline tag, so any inline tag makes the result
					// false.
					if (chr.Char != null && CharType.IsWhiteSpace(chr.Char.Value))
						continue;
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Clones this object.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public SectionText Clone()
		{
			SectionText st = new SectionText();

			foreach (SectionChar chr in chars)
			{
				if (chr.ITag != null)
				{
					// Inline tags are cloned so the copy does not share tag objects with this
					// text; plain and structural entries are rebuilt from their values.
					st.chars.Add(SectionChar.CreateITag(chr.ITag.Clone(),
						chr.FmtBold, chr.FmtItalic,
						chr.FmtUnderline, chr.FmtSuper,
						chr.FmtSub));
				}
				else if (chr.IsStructuralTag)
				{
					st.chars.Add(SectionChar.CreateStructuralTag(chr.FmtBold, chr.FmtItalic,
						chr.FmtUnderline, chr.FmtSuper,
						chr.FmtSub));
				}
				else
				{
					st.chars.Add(SectionChar.CreateChar(chr.Char.Value, chr.FmtBold, chr.FmtItalic,
						chr.FmtUnderline, chr.FmtSuper,
						chr.FmtSub));
				}
			}

			// This runs after the chars are added because the ranges are checked against the
			// copy's Length.
			st.SetChangeTrackData(this.changeTrackData);
			return st;
		}

		/// <summary>
		/// Determines whether two arrays of objects are equal.
		/// </summary>
		/// <param name="a1">First object array.</param>
		/// <param name="a2">Second object array.</param>
		/// <returns>True is they are, false otherwise.</returns>
		public static bool ObjectArrayEquals(object[] a1, object[] a2)
		{
			// Two null arrays count as equal; one null array does not.
			if ((a1 == null && a2 != null)
			|| (a1 != null && a2 == null))
			{
				return false;
			}

			if (a1 != null)
			{
				if (a1.Length != a2.Length)
				{
					return false;
				}

				for (int i = 0; (i != a1.Length); i++)
				{
					// Elements are compared with Equals on a1, so a null element in a1 throws.
					if (!a1[i].Equals(a2[i]))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Gets a calculated hash code.
		/// </summary>
		/// <returns>Hash code.</returns>
		public override int GetHashCode()
		{
			// Each entry's hash code is appended as text and the whole string is hashed, so the
			// result depends on the order of entries.
			StringBuilder hashString = new StringBuilder();

			foreach (SectionChar chr in chars)
			{
				hashString.Append(chr.GetHashCode());
			}

			foreach (ChangeTrackSection ins in Insertions)
				hashString.Append(ins.GetHashCode());

			foreach (ChangeTrackSection del in Deletions)
				hashString.Append(del.GetHashCode());

			return hashString.ToString().GetHashCode();
		}

		private string ddt
		{
			get
			{
				string ret = "[";
				ret = ret + chars.Count.ToString();
				ret = ret + "] ";

				foreach (SectionChar c in chars)
				{
					if (c.Char != null)
					{
						ret = ret + c.Char.Value.ToString();
					}
					else if (c.IsStructuralTag)
					{
						ret = ret + "{}";
					}
					else if (c.ITag.TagType == SectionTag.Types.Close)
					{
						ret = ret + "<]";
					}
					else if (c.ITag.TagType == SectionTag.Types.Empty)
					{
						ret = ret + "[>";
					}
					else
					{
						ret = ret + "<>";
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Gets a range of the section text.
		/// </summary>
		/// <param name="beginIndex">Begin index.</param>
		/// <param name="length">Length.</param>
		/// <returns>Subset of this section text.</returns>
		public SectionText GetRange(int beginIndex, int length)
		{
			SectionText subsetOfSectionText = new SectionText();

			for (int i = beginIndex; i < beginIndex + length; ++i)
			{
				subsetOfSectionText.Chars.Add(this.chars[i]);
			}

			return subsetOfSectionText;
		}

		/// <summary>
		/// Save the section text into an xml file.
		/// </summary>
		/// <param name="dest">Destination.</param>
		public void SaveDataContent(XmlWriter dest)
		{
			dest.WriteStartElement(Tag_SectionText);

			foreach (SectionChar chr in Chars)
			{
				chr.SaveDataContent(dest);
			}

			dest.WriteEndElement();
		}

		/// <summary>
		/// A tag of a section text in an xml file.
		/// </summary>
		public const string Tag_SectionText = "SectionText";

		/// <summary>
		/// Load the XML content.
		/// </summary>
		/// <param name="orig">phrase XMLDocument with a pointer pointing to a node, whose "Name" == SectionText.</param>
		/// <returns>The loaded SectionText.</returns>
		public static SectionText LoadDataContent(XmlReader orig)
		{
			SectionText sectionText = new SectionText();

			// The reader must be on the opening SectionText element; after this returns it is on
			// the closing element, or still on the start element if the element was empty.
			if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_SectionText)
			{
				throw new XmlException("Tag SectionText not found, while loading XML!");
			}

			if (!orig.IsEmptyElement)
			{
				orig.Read();

				while (orig.Name != Tag_SectionText && !orig.EOF)
				{
					// Nodes other than SectionChar elements are skipped.
					if (orig.Name == "SectionChar" && orig.NodeType == XmlNodeType.Element)
					{
						SectionChar sChr = SectionChar.LoadDataContent(orig);
						sectionText.Chars.Add(sChr);
					}
					orig.Read();
				}
			}

			// Running out of input before the closing tag ends up here and throws.
			if (orig.Name != Tag_SectionText)
			{
				throw new XmlException("Closing SectionText not found!");
			}

			// Change-track data is not saved or loaded, so a loaded text has no ranges.
			return sectionText;
		}

		/// <summary>
		/// Determines whether two section texts are equal.
		/// </summary>
		/// <param name="other">Section text to check this section text against.</param>
		/// <returns>Results.</returns>
		public bool Equals(SectionText other)
		{
			if (Length != other.Length)
			{
				return false;
			}

			for (int i = 0; i < Length; ++i)
			{
				SectionChar chr = Chars[i];
				SectionChar secondChr = other.Chars[i];

				if (chr.IsStructuralTag != secondChr.IsStructuralTag)
				{
					return false;
				}

				// The same reference, or null on both sides, skips the tag comparison; otherwise
				// name and attributes are compared in order.
				if (chr.ITag != secondChr.ITag)
				{
					if (chr.ITag != null && secondChr.ITag == null)
					{
						return false;
					}

					if (chr.ITag == null && secondChr.ITag != null)
					{
						return false;
					}

					if (chr.ITag.Name != secondChr.ITag.Name || chr.ITag.TagType != secondChr.ITag.TagType)
					{
						return false;
					}

					if (chr.ITag.Attributes.Count != secondChr.ITag.Attributes.Count)
					{
						return false;
					}

					for (int j = 0; j < chr.ITag.Attributes.Count; ++j)
					{
						if (chr.ITag.Attributes[j].Name != secondChr.ITag.Attributes[j].Name)
						{
							return false;
						}

						if (chr.ITag.Attributes[j].Value != secondChr.ITag.Attributes[j].Value)
						{
							return false;
						}
					}
				}

				// Nullable comparison: tag entries have no Char on either side and compare equal
				// here.
				if (chr.Char != secondChr.Char)
				{
					return false;
				}
			}

			if (!ObjectArrayEquals(Insertions, other.Insertions) || !ObjectArrayEquals(Deletions, other.Deletions))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Converts this object to a segment.
		/// </summary>
		/// <returns>Converted segment.</returns>
		public Segment ConvertToSegment()
		{
			SegmentBuilder sb = new SegmentBuilder();

			foreach (SectionChar sectionChar in Chars)
			{
				if (sectionChar.IsStructuralTag)
				{
					sb.AppendStructuralTag();
				}
				else if (sectionChar.ITag != null)
				{
					sb.AppendInlineTag(new InlineTag(
												SectionTag.ToCoreStruct(sectionChar.ITag.TagType),
												sectionChar.ITag.Name,
												sectionChar.ITag.Attributes.Select(att => new AttrValPair(att.Name, att.Value, false)).ToArray()),
												sectionChar.FmtBold,
												sectionChar.FmtItalic,
												sectionChar.FmtUnderline,
												sectionChar.FmtSuper,
												sectionChar.FmtSub);
				}
				else
				{
					sb.AppendChar(sectionChar.Char.Value, sectionChar.FmtBold, sectionChar.FmtItalic,
						sectionChar.FmtUnderline, sectionChar.FmtSuper, sectionChar.FmtSub);
				}
			}

			return sb.ToSegment();
		}
	}
}
