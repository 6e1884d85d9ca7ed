using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.ApplicationFramework {
	/// <summary>
	/// Helper functions for Bold,Italic etc formattings.
	/// </summary>
	public class FormattingHelper {
		/// <summary>
		/// Applies the specified format type on the current selection.
		/// </summary>
		/// <param name="s">Segment, that contains the rtb. Used to calculate plaintext character positions.</param>
		/// <param name="rtb">RTB that contains the text</param>
		/// <param name="mergeFormat">Determines the character format. Supports Bold,Italic,Underline only.</param>
		/// <param name="turnon">true to turn on, false to turn off the specified format</param>
		public static void ModifyFormattingOfSegment(Segment s, RichTextBox rtb, CharFormatType mergeFormat, bool turnon) {
			// A read-only box is left untouched, both its font and the segment's formats.
			if (rtb.ReadOnly) return;
			int startindex = rtb.SelectionStart;
			int len = rtb.SelectionLength;
			// With no selection only the typing font changes; the segment's CharFormats are left
			// as they are.
			if (len == 0) {
				FontStyle fontStyle = rtb.SelectionFont.Style;

				// Any format other than Italic or Underline falls back to Bold here.
				FontStyle fontModifier = FontStyle.Bold;
				if (mergeFormat == CharFormatType.Italic) fontModifier = FontStyle.Italic;
				if (mergeFormat == CharFormatType.Underline) fontModifier = FontStyle.Underline;
				if (turnon) {
					if (rtb is RentaZoRichTextBox) {
						RentaZoRichTextBox mrtb = (RentaZoRichTextBox)rtb;
						if (mrtb.IsCCJK) {
							if (mrtb.CCJKLanguage == CCJKLanguage.Cht) {
								// The font tables are indexed by the FontStyle bits, so Bold (1)
								// added to Italic (2) picks entry 3.
								rtb.SelectionFont = RichTextAdapter.ChineseFonts[(int)(fontStyle | fontModifier)];
								return;
							} else if (mrtb.CCJKLanguage == CCJKLanguage.Ja) {
								rtb.SelectionFont = RichTextAdapter.JapaneseFonts[(int)(fontStyle | fontModifier)];
								return;
							} else if (mrtb.CCJKLanguage == CCJKLanguage.Ko) {
								rtb.SelectionFont = RichTextAdapter.KoreanFonts[(int)(fontStyle | fontModifier)];
								return;
							}
						} else {
							rtb.SelectionFont = RichTextAdapter.Fonts[(int)(fontStyle | fontModifier)];
							return;
						}
					} else {
						rtb.SelectionFont = RichTextAdapter.Fonts[(int)(fontStyle | fontModifier)];
						return;
					}
				} else {
					if (rtb is RentaZoRichTextBox) {
						RentaZoRichTextBox mrtb = (RentaZoRichTextBox)rtb;
						if (mrtb.IsCCJK) {
							if (mrtb.CCJKLanguage == CCJKLanguage.Cht) {
								// Clearing a bit that is not set leaves the style, and so the
								// chosen font, unchanged.
								rtb.SelectionFont = RichTextAdapter.ChineseFonts[(int)(fontStyle & ~fontModifier)];
								return;
							} else if (mrtb.CCJKLanguage == CCJKLanguage.Ja) {
								rtb.SelectionFont = RichTextAdapter.JapaneseFonts[(int)(fontStyle & ~fontModifier)];
								return;
							} else if (mrtb.CCJKLanguage == CCJKLanguage.Ko) {
								rtb.SelectionFont = RichTextAdapter.KoreanFonts[(int)(fontStyle & ~fontModifier)];
								return;
							}
						} else {
							rtb.SelectionFont = RichTextAdapter.Fonts[(int)(fontStyle & ~fontModifier)];
							return;
						}
					} else {
						rtb.SelectionFont = RichTextAdapter.Fonts[(int)(fontStyle & ~fontModifier)];
					}
				}
				return;
			}

			// The selection is measured in RTF positions, but CharFormats are stored in plaintext
			// positions.
			int start = s.RTFPosiotion2PlainTextPosition(startindex);
			int length = s.RTFPosiotion2PlainTextPosition(startindex + len) - start;
			// A selection that covers no plaintext characters adds or removes nothing.
			if (length == 0) return;

			CharFormat newf = new CharFormat(mergeFormat);
			newf.Start = start;
			newf.Length = length;

			// With no formats yet, the new range is stored only when turnon is true.
			if (s.CharFormats == null) {
				if (!turnon) return;
				s.CharFormats = new CharFormat[1];
				s.CharFormats[0] = newf;
				return;
			}

			ArrayList al = new ArrayList();

			foreach (CharFormat cf in s.CharFormats) {
				// Ranges of another format type, or ones that do not overlap the selection, are
				// kept as they are.
				if (cf.FormatType != mergeFormat) {
					al.Add(cf); continue;
				}
				if (cf.Start + cf.Length <= newf.Start) {
					al.Add(cf); continue;
				}
				if (cf.Start >= newf.Start + newf.Length) {
					al.Add(cf); continue;
				}
				// Each overlapping range is merged into newf, so [2,5) and [4,9) become [2,9), and
				// the original is dropped.
				if (turnon) {
					int minstart = cf.Start;
					if (newf.Start < minstart) minstart = newf.Start;
					int maxend = cf.Start + cf.Length;
					if (newf.Start + newf.Length > maxend) maxend = newf.Start + newf.Length;
					newf.Start = minstart;
					newf.Length = maxend - minstart;
				} else {
					// Turning off cuts the selection out of the range, e.g. [0,10) minus [3,5)
					// leaves [0,3) and [5,10).
					if (cf.Start < newf.Start) {
						if (cf.Start + cf.Length > newf.Start + newf.Length) {
							CharFormat nug = cf;
							nug.Length = newf.Start - cf.Start;
							al.Add(nug);
							nug = new CharFormat(cf.FormatType);
							nug.Start = newf.Start + newf.Length;
							nug.Length = cf.Start + cf.Length - nug.Start;
							al.Add(nug);
						} else {
							CharFormat nug = cf;
							nug.Length = newf.Start - cf.Start;
							if (nug.Length > 0) al.Add(nug);
						}
					} else {
						CharFormat nug = cf;
						nug.Length = cf.Start + cf.Length - (newf.Start + newf.Length);
						nug.Start = newf.Start + newf.Length;
						if (nug.Length > 0) al.Add(nug);
					}
				}
			}
			// The merged range goes in before the first kept range that starts after it, which
			// keeps a start-sorted list sorted.
			if (turnon) { // be carefull here, calculate and check order of nugs
				int index = 0;
				foreach (CharFormat cf in al) {
					if (cf.Start > newf.Start)
						break;
					index++;
				}
				al.Insert(index, newf);
			}

			s.CharFormats = (CharFormat[])al.ToArray(typeof(CharFormat));

			return;
		}


		// Replaces the specified part of the RTB content wiht a new string.
		/// <summary>
		/// Replaces the specified part of the RTB text with the new string.
		/// </summary>
		/// <param name="rtb">RTB</param>
		/// <param name="rtfpos">Is startpos RTF based or plaintext</param>
		/// <param name="startpos">Index of the first repalced char</param>
		/// <param name="length">Length of resulting string</param>
		/// <param name="newstring">String in plaintext, that will be inserted into the position to replace the specified part</param>
		public static void InsertTextToRTF(RichTextBox rtb, bool rtfpos, int startpos, int length, string newstring) {
			// The whole RTF is parsed, edited as a segment and written back, so formatting outside
			// the replaced part is rebuilt.
			Segment s = RichTextAdapter.RTF2Segment(rtb.Rtf);
			int diff = 0;
			if (rtfpos)
				startpos = s.RTFPosiotion2PlainTextPosition(startpos, ref diff);
			s.RemoveString(startpos, length);
			s.InsertString2(startpos, diff, newstring, false, false, false);
			TranslationSegmentStatus st = new TranslationSegmentStatus();
			// A plain RichTextBox is treated as non-CCJK and not source side.
			RentaZoRichTextBox rzrtb = rtb as RentaZoRichTextBox;
			bool sourceSide = rzrtb != null && rzrtb.SourceSide;
			rtb.Rtf = RichTextAdapter.Segment2RTF(s, st, rtb.RightToLeft, rzrtb != null && rzrtb.IsCCJK, sourceSide ? ProjectLanguageInfo.SourceLanguage : ProjectLanguageInfo.TargetLanguage, false, sourceSide, true);
			if (!(rtb is RentaZoRichTextBox)) RtbTweaker.UnTweakSpecialChars(rtb);
		}
	}
}
