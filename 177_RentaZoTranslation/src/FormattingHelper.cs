/*
 * Applies bold, italic or underline changes from a RichTextBox selection to a Segment, and
 * rebuilds a box's RTF after a text replacement. With an empty selection only the box's current
 * font is swapped, so nothing in the segment changes; otherwise the selection is mapped to
 * plain-text positions and merged into the segment's CharFormats list. InsertTextToRTF parses the
 * box's RTF into a segment, edits it there and writes the RTF back.
 */
using System.Drawing;
using RentaZo.Common;
using RentaZo.Controls;
using System.Windows.Forms;
using System.Collections;

namespace RentaZo.Translation
{
	public class FormattingHelper
	{
		/// <summary>
		/// Returns at once for a read-only box. For a selection, formats of other types are kept,
		/// while those of mergeFormat are merged with or cut around the selected range.
		/// </summary>
		public static void ModifyFormattingOfSegment(Segment s, System.Windows.Forms.RichTextBox rtb, CharFormatType mergeFormat, bool turnon)
		{
            if (rtb.ReadOnly)
            {
                return;
            }
            int selStart = rtb.SelectionStart;
			int selLength = rtb.SelectionLength;
            // Nothing is selected, so only SelectionFont is replaced; that sets the style of text
            // typed next and leaves s untouched.
            if (selLength == 0)
            {
                FontStyle original = rtb.SelectionFont.Style;
                // Any mergeFormat other than Italic or Underline is handled as Bold.
                FontStyle change = FontStyle.Bold;
                if (mergeFormat == CharFormatType.Italic)
                {
                    change = FontStyle.Italic;
                }
                if (mergeFormat == CharFormatType.Underline)
                {
                    change = FontStyle.Underline;
                }
                // The font tables are indexed by the integer value of the FontStyle flags: on ORs
                // the flag in, off masks it out. Example: Bold (1) with Italic turned on gives
                // index 3.
                if (turnon)
                {
                    if (rtb is RentaZo.Controls.RentaZoRichTextBox)
                    {
                        RentaZo.Controls.RentaZoRichTextBox rentazoRTB = (RentaZo.Controls.RentaZoRichTextBox)rtb;
                        // A CCJK box whose language is none of the three below keeps its font.
                        if (rentazoRTB.IsCCJK)
                        {
                            if (rentazoRTB.CCJKLanguage == CCJKLanguage.Chinese)
                            {
                                rtb.SelectionFont = RichTextAdapter.ChineseFonts[(int)(original | change)];
                            }
                            if (rentazoRTB.CCJKLanguage == CCJKLanguage.Japanese)
                            {
                                rtb.SelectionFont = RichTextAdapter.JapaneseFonts[(int)(original | change)];
                            }
							if (rentazoRTB.CCJKLanguage == CCJKLanguage.Korean)
							{
								rtb.SelectionFont = RichTextAdapter.KoreanFonts[(int)(original | change)];
							}
						}
						else
						{
							rtb.SelectionFont = RichTextAdapter.Fonts[(int)(original | change)];
						}
					}
					else
					{
						rtb.SelectionFont = RichTextAdapter.Fonts[(int)(original | change)];
					}
				}
				else
				{
					if (rtb is RentaZo.Controls.RentaZoRichTextBox)
					{
						RentaZo.Controls.RentaZoRichTextBox rentazoRTB = (RentaZo.Controls.RentaZoRichTextBox)rtb;
						if (rentazoRTB.IsCCJK)
						{
							if (rentazoRTB.CCJKLanguage == CCJKLanguage.Chinese)
							{
								rtb.SelectionFont = RichTextAdapter.ChineseFonts[(int)(original & ~change)];
							}
							if (rentazoRTB.CCJKLanguage == CCJKLanguage.Japanese)
							{
								rtb.SelectionFont = RichTextAdapter.JapaneseFonts[(int)(original & ~change)];
							}
							if (rentazoRTB.CCJKLanguage == CCJKLanguage.Korean)
							{
								rtb.SelectionFont = RichTextAdapter.KoreanFonts[(int)(original & ~change)];
							}
						}
						else
						{
							rtb.SelectionFont = RichTextAdapter.Fonts[(int)(original & ~change)];
						}
					}
					else
					{
						rtb.SelectionFont = RichTextAdapter.Fonts[(int)(original & ~change)];
					}
				}
				return;
			}

			// Both ends are mapped separately, so length counts plain-text characters rather than
			// RTF positions.
			int firstPos = s.RTFPosiotion2PlainTextPosition(selStart);
			int lastPos = s.RTFPosiotion2PlainTextPosition(selStart + selLength);
			int length = lastPos - firstPos;

			// create new format
			CharFormat newFormat = new CharFormat(mergeFormat);
			newFormat.Start = firstPos;
			newFormat.Length = length;

			// modify existing format
			if (s.CharFormats == null)
			{
				// no format -> simple; turning off leaves the segment without formats
				if (!turnon)
				{
					return;
				}
				s.CharFormats = new CharFormat[1];
                s.CharFormats[0] = newFormat;
			}
			else
			{
				// have to merge: 1. intersection of selected and existing area of given type
				//				  2. create 1-2 new formats from all others

				ArrayList al = new ArrayList();
				// Each format of mergeFormat that overlaps the selection is either absorbed into
				// newFormat or cut, and is never added unchanged.
				foreach (CharFormat f in s.CharFormats)
				{
					if (f.FormatType == mergeFormat)
					{
						// overlap?
						if (f.Start + f.Length <= newFormat.Start) // comes before
						{
							al.Add(f);
						}
						else if (f.Start >= newFormat.Start + newFormat.Length) // comes after
						{
							al.Add(f);
						}
                        else if (turnon) // wanted to turn on the formatting in this segment,
                            // there is some part of the existing format that overlaps with the new one
                        {
							// Turning on widens newFormat to the union. Example: existing Start 2,
							// Length 4 (2 to 6) with a selection of 4 to 10 gives 2 to 10.
							int newStart = f.Start;
							if (newFormat.Start < newStart)
							{
								newStart = newFormat.Start;
							}

							int newEnd = f.Start + f.Length;
							if (newFormat.Start + newFormat.Length > newEnd)
							{
								newEnd = newFormat.Start + newFormat.Length;
							}

							newFormat.Start = newStart;
							newFormat.Length = newEnd - newStart;
                        }
                        else // turnon==false, so wanted to turn the formatting off
                            // there is some part of the existing format that overlaps with the new one
                        {
							// Turning off keeps what lies outside the selection. Example: a format
							// from 0 to 10 with 3 to 5 selected splits into 0 to 3 and 5 to 10,
							// while one from 0 to 4 keeps only 0 to 3.
							if (f.Start < newFormat.Start)
							{
								if (f.Start + f.Length > newFormat.Start + newFormat.Length)
								{
									// first part until start of changed area left as-is
									CharFormat part2 = f;
									part2.Length = newFormat.Start - f.Start;
									al.Add(part2);

									// second part from change end to end of range
									part2 = new CharFormat(f.FormatType);
									part2.Start = newFormat.Start + newFormat.Length;
									part2.Length = f.Start + f.Length - part2.Start;
									al.Add(part2);
								}
								else
								{
									// part1 only
									CharFormat part1 = f;
									part1.Length = newFormat.Start - f.Start;
									if (part1.Length > 0)
										al.Add(part1);
								}
							}
							else
							{
								//part2 only
								CharFormat part2 = f;
								// The format starts inside the selection, so only its tail past
								// the selection end survives, if any.
								part2.Length = (f.Start + f.Length) - (newFormat.Start + newFormat.Length);
								part2.Start = newFormat.Start + newFormat.Length;
                                if (part2.Length > 0)
								{
									al.Add(part2);
								}
							}
						}
					}
					else // other type
					{
						al.Add(f);
					}
				} // end of foreach

				// The widened newFormat is placed before the first entry whose Start is greater
				// than its own.
				if (turnon)
				{
					int i = 0;
					foreach (CharFormat f in al)
					{
						if (f.Start > newFormat.Start)
						{
							break;
						}
						i++;
					}
					al.Insert(i, newFormat);
				}

				// convert back
				s.CharFormats = (CharFormat[]) al.ToArray(typeof (CharFormat));
			}
		}


		/// <summary>
		/// Rebuilds the segment from the box's RTF, then removes length characters at startpos and
		/// inserts newstring there. When rtfpos is true, startpos is first converted from an RTF
		/// position to a plain-text one; otherwise startpliabspos stays 0.
		/// </summary>
		public static void InsertTextToRTF(System.Windows.Forms.RichTextBox rtb, bool rtfpos, int startpos, int length, 
			string newstring, bool inTransDoc)
		{
			Segment insSegment = RichTextAdapter.RTF2Segment(rtb.Rtf);
			int startpliabspos = 0;
			if (rtfpos)
			{
				startpos = insSegment.RTFPosiotion2PlainTextPosition(startpos, ref startpliabspos);
			}
			insSegment.RemoveString(startpos, length);
			insSegment.InsertString2(startpos, startpliabspos, newstring, false, false, false);
			TranslationSegmentStatus stats2 = new TranslationSegmentStatus();
			// A plain RichTextBox is treated as non-CCJK and not source side, and its special
			// characters are untweaked after the RTF is set.
			RentaZoRichTextBox rentazoRTB = rtb as RentaZoRichTextBox;
			bool isCCJK = rentazoRTB != null && rentazoRTB.IsCCJK;
			bool sourceSide = rentazoRTB != null && rentazoRTB.SourceSide;
			// The source or target language is chosen by the box's SourceSide flag.
			rtb.Rtf = RichTextAdapter.Segment2RTF(insSegment, stats2, rtb.RightToLeft, isCCJK,
				sourceSide ? ProjectLanguageInfo.SourceLanguage : ProjectLanguageInfo.TargetLanguage, 
				inTransDoc,sourceSide,true
				);
			if (!(rtb is RentaZoRichTextBox))
			{
				RentaZo.Common.RtbTweaker.UnTweakSpecialChars(rtb);
			}
        }
    }
}
