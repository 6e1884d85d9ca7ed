/*
 * Converts translation segments to and from RTF, and keeps cached Font arrays in step with the
 * font settings stored in UserApplicationData.Instance. Each font setter saves the new value and
 * then rebuilds the matching arrays. Segment2RTF builds the arrays on first use and passes the
 * Latin array, together with colours from ExtendedAppearanceOptions40, to
 * RTFSegmentConverter.Instance. Segment2RTF3 cuts one segment into three pieces, moves its char
 * formats and right-to-left runs into the right piece, and renders each piece. The RichTextBox
 * helpers read symbols through selection colour: a symbol is a run in SymbolColor that ends at
 * '}'. Some private helpers share the static textBox's text.
 */
using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using RentaZo.Common.Application;
using RentaZo.Languages;

namespace RentaZo.Common
{
	/// <summary>
	/// Every member is static, so the font arrays, the event handlers and the helper RichTextBox
	/// are shared by all callers in the process.
	/// </summary>
	public class RichTextAdapter
	{
		/// <summary>
		/// Takes no arguments; handlers are called only when
		/// SignalTranslationResultsFontSizeChanged is invoked.
		/// </summary>
		public delegate void TranslationResultsFontSizeChanged();

		/// <summary>
		/// Holds eight fonts, one per index 0 to 7, where the index is the FontStyle bit mask (Bold
		/// = 1, Italic = 2, Underline = 4); for example, index 5 is Bold | Underline.
		/// </summary>
		private static Font[] fonts;
		/// <summary>
		/// Chinese, Japanese and Korean arrays use the same indexing and are always rebuilt
		/// together by CreateCcjkFonts.
		/// </summary>
		private static Font[] chineseFonts;
		private static Font[] japaneseFonts;
		private static Font[] koreanFonts;

		private static RichTextBox richTextBox = new RichTextBox();

		private static RichTextAdapter.TranslationResultsFontSizeChanged dx;

		/// <summary>
		/// Read by getSymbolLengthAtPos and getFormatIntervals(ArrayList), so those helpers depend
		/// on whatever text this box currently holds.
		/// </summary>
		private static RichTextBox textBox = new RichTextBox();

		/// <summary>
		/// In designer mode this builds the Latin fonts from the fixed design defaults (Tahoma,
		/// 10). At runtime the arrays stay null until a setter or Segment2RTF builds them.
		/// </summary>
		static RichTextAdapter()
		{
			if(DesignHelper.IsDesigning())
			{
				CreateFonts(TextFontFamily, TextFontSize);
			}
		}

		/// <summary>
		/// The getter returns a fixed family in designer mode. The setter saves the family and
		/// rebuilds the Latin fonts using the stored size.
		/// </summary>
		public static string TextFontFamily
		{
			get 
			{
				if(DesignHelper.IsDesigning())
				{
					return "Tahoma";
				}
				return RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamily;
			}

			set
			{
				RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamily = value;
				CreateFonts(value, RentaZo.Common.Application.UserApplicationData.Instance.TextFontSize);
			}
		}

		/// <summary>
		/// Setting any one CJK family rebuilds all three CJK arrays, because CreateCcjkFonts reads
		/// every family through these getters.
		/// </summary>
		public static string TextFontFamilyChinese
		{
			get 
			{
				if(DesignHelper.IsDesigning())
				{
					return "SimSun";
				}
				return RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamilyChinese;
			}

			set
			{
				RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamilyChinese = value;
				CreateCcjkFonts(RentaZo.Common.Application.UserApplicationData.Instance.CcjkTextFontSize);
			}
		}

		public static string TextFontFamilyJapanese
		{
			get 
			{
				if(DesignHelper.IsDesigning())
				{
					return "Arial Unicode MS";
				}
				return RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamilyJapanese;
			}

			set
			{
				RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamilyJapanese = value;
				CreateCcjkFonts(RentaZo.Common.Application.UserApplicationData.Instance.CcjkTextFontSize);
			}
		}

		public static string TextFontFamilyKorean
		{
			get 
			{
				if(DesignHelper.IsDesigning())
				{
					return "Batang";
				}
				return RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamilyKorean;
			}

			set
			{
				RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamilyKorean = value;
				CreateCcjkFonts(RentaZo.Common.Application.UserApplicationData.Instance.CcjkTextFontSize);
			}
		}

		/// <summary>
		/// The setter rebuilds the fonts but does not raise TranslationResultsFontSizeChangedEvent;
		/// callers must call SignalTranslationResultsFontSizeChanged themselves.
		/// </summary>
		public static float TextFontSize
		{
			get 
			{
				if(DesignHelper.IsDesigning())
				{
					return 10f;
				}
				return RentaZo.Common.Application.UserApplicationData.Instance.TextFontSize;
			}

			set
			{
				RentaZo.Common.Application.UserApplicationData.Instance.TextFontSize = value;
				CreateFonts(RentaZo.Common.Application.UserApplicationData.Instance.TextFontFamily, value);
			}
		}

        /// <summary>
        /// The custom accessors keep handlers in the static dx delegate, so each subscriber stays
        /// referenced until it removes itself.
        /// </summary>
        public static event RichTextAdapter.TranslationResultsFontSizeChanged TranslationResultsFontSizeChangedEvent
        {
            add
            {
                RichTextAdapter.dx += value;
            }
            remove
            {
                RichTextAdapter.dx -= value;
            }
        }

		public static void SignalTranslationResultsFontSizeChanged()
		{
			// If no handlers are attached, dx is null and the call does nothing.
			if (RichTextAdapter.dx != null)
			{
				RichTextAdapter.dx();
			}
		}

		/// <summary>
		/// Unlike the other font settings, this one has no designer-mode fallback and always reads
		/// UserApplicationData.Instance.
		/// </summary>
		public static float CcjkTextFontSize
		{
			get 
			{
				return RentaZo.Common.Application.UserApplicationData.Instance.CcjkTextFontSize;
			}

			set
			{
				RentaZo.Common.Application.UserApplicationData.Instance.CcjkTextFontSize = value;
				CreateCcjkFonts(value);
			}
		}

		public static Font[] Fonts
		{
			get
			{
				return fonts;
			}
		}

		public static Font[] ChineseFonts
		{
			get
			{
				return chineseFonts;
			}
		}

		public static Font[] JapaneseFonts
		{
			get
			{
				return japaneseFonts;
			}
		}

		public static Font[] KoreanFonts
		{
			get
			{
				return koreanFonts;
			}
		}

		/// <summary>
		/// Casting the loop index to FontStyle produces every combination of Bold, Italic and
		/// Underline; for example, i = 3 gives Bold | Italic and i = 7 gives all three. The array
		/// is replaced, not updated in place, so arrays handed out earlier keep the old fonts.
		/// </summary>
		public static void CreateFonts(string fontFamily, float fontSize)
		{
			fonts = new Font[8];

			for(int i = 0; i < 8; ++i)
			{
				fonts[i] = new Font(fontFamily, fontSize, (FontStyle)i);
			}
		}

		/// <summary>
		/// The families come from the properties, so designer defaults apply when designing. All
		/// three arrays share one size.
		/// </summary>
		public static void CreateCcjkFonts(float fontSize)
		{
			chineseFonts = new Font[8];
			for(int i = 0; i < 8; ++i)
			{
				chineseFonts[i] = new Font(TextFontFamilyChinese, fontSize, (FontStyle)i);
			}

			japaneseFonts = new Font[8];
			for(int i = 0; i < 8; ++i)
			{
				japaneseFonts[i] = new Font(TextFontFamilyJapanese, fontSize, (FontStyle)i);
			}

			koreanFonts = new Font[8];
			for(int i = 0; i < 8; ++i)
			{
				koreanFonts[i] = new Font(TextFontFamilyKorean, fontSize, (FontStyle)i);
			}
		}

		/// <summary>
		/// Always uses the converter path; the overload below takes the flag.
		/// </summary>
		public static Segment RTF2Segment(string rtfText, Segment original, TranslationSegmentStatus status, System.Guid prevId)
		{
			return RTF2Segment(true, rtfText, original, status, prevId);
		}

		/// <summary>
		/// Only useNewConverter = true produces a result. Passing false always throws
		/// ApplicationException.
		/// </summary>
		public static Segment RTF2Segment(bool useNewConverter, string rtfText, Segment original, TranslationSegmentStatus status, System.Guid prevId)
		{
			if(useNewConverter)
			{
				return RTFSegmentConverter.Instance.RTF2Segment(rtfText, original, status, prevId);
			}
			else
			{
				throw new System.ApplicationException("Use only with 'useNewConverter' = true, old way conversion is not working!");
			}
		}

		/// <summary>
		/// Parses RTF without an original segment, status or previous id. CountFormattingTags and
		/// KeepFirstKFormattingTags use this overload.
		/// </summary>
		public static Segment RTF2Segment(string rtfText)
		{
			return RTFSegmentConverter.Instance.RTF2Segment(rtfText);
		}

		/// <summary>
		/// Measures the symbol that starts at pos in the shared textBox. If the character three
		/// places on is '}', the symbol is four characters long (such as "{10}"); otherwise it is
		/// taken as three (such as "{1}").
		/// </summary>
		private static int getSymbolLengthAtPos(int pos)
		{
			textBox.Select(pos + 3, 1); //this is necessary because of deep negative tag position values
			if(textBox.SelectedText == "}")
			{
				return 4;
			}
			return 3;
		}

		/// <summary>
		/// Sums the widths of the symbols that come before text position pos. The first nine
		/// symbols count 3 each and later ones count 4; for example, a pos past eleven symbols
		/// gives 9*3 + 2*4 = 35. The loop stops at the first position at or after pos, so
		/// symbolPositions must be in ascending order.
		/// </summary>
		private static int getOffsetForTextPos(int pos, int[] symbolPositions)
		{
			int offset = 0;
			for(int i = 0; i < symbolPositions.Length; i++)
			{
				if(pos <= symbolPositions[i])
				{
					break;
				}
				if(i < 9)
				{
					offset += 3;
				}
				else
				{
					offset += 4;
				}
			}
			return offset;
		}

		/// <summary>
		/// Replaces each '\n', '\r' and '\t' with one space, so the length stays the same; for
		/// example, "a\r\nb" becomes "a  b". A null s throws at ToCharArray.
		/// </summary>
		public static string RemoveInvalidSymbols(string s)
		{
			StringBuilder sb = new StringBuilder();

			char c;
			foreach (char ch3 in s.ToCharArray())
			{
				c = ch3;
				// In the default case the character is appended and continue skips the space; the
				// break cases fall through to the space append below the switch.
				switch (c)
				{
					case '\n':
					case '\r':
					case '\t':
						break;

					default:
						sb.Append(c);
						continue;
				}

				// converted '\n', '\r' and '\t' to space
				sb.Append(' ');
			}
			return sb.ToString();
		}

		/// <summary>
		/// Works in two phases. First it deletes line breaks and tabs outright, unlike the string
		/// overload, which turns them into spaces. Then it deletes SymbolColor runs that are not
		/// short "{...}" symbols. Every step moves the box's selection.
		/// </summary>
		public static void RemoveInvalidSymbols(RichTextBox textBox)
		{
			char ch2;
			char ch3 = ' ';
			int start;
			int pos = 0;
			// The foreach walks the Text string taken when the loop started, while the deletions
			// shrink the box. pos advances only for kept characters, so it stays a valid index
			// into the current box text.
			foreach (char ch in textBox.Text)
			{
				ch2 = ch;
				switch (ch2)
				{
					case '\n':
					case '\r':
					case '\t':
						textBox.Select(pos, 1);
						textBox.SelectedText = "";
						continue;
				}
				pos++;
			}
			// After each deletion the scan starts over, because the text and the positions have
			// shifted; the loop ends after a full pass with no deletion, which leaves pos equal to
			// the text length.
			do
			{
				start = -1;
				pos = 0;
				foreach (char ch in textBox.Text)
				{
					ch2 = ch;
					textBox.Select(pos, 1);
					if(start > -1)
					{
						// A coloured run ends at the first character that is not in SymbolColor,
						// or at a '}'.
						if(textBox.SelectionColor.ToArgb() != UserApplicationData.Instance.SymbolColor.ToArgb() || ch2 == System.Convert.ToChar("}"))
						{
							// A run is kept when it begins with '{' and ends at a '}' no more than
							// four places on. For "ab{3}c", start = 2 and pos = 4, so 4 - 2 = 2
							// and "{3}" stays; any other run is deleted, up to but not including
							// the current character.
							if(!(pos-start <= 4 && ch2 == System.Convert.ToChar("}") && ch3 == System.Convert.ToChar("{")))
							{
								textBox.Select(start, pos - start);
								// The protection is cleared first so that protected symbol text
								// can be deleted.
								textBox.SelectionProtected = false;
								textBox.SelectedText = "";
								start = -1;
								// Setting pos to -1 makes the while condition true, so a new pass
								// runs after the break.
								pos = -1;
								break;
							}
							else
							{
								start = -1;
							}
						}
					}
					else
					{
						if(textBox.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb())
						{
							start = pos;
							ch3 = ch2;
						}
					}
					pos++;
				}
			}
			while(pos < textBox.Text.Length);
			// A coloured run that reaches the end of the text is never closed inside the loop, so
			// it is deleted here.
			if(start > -1)
			{
				textBox.Select(start, pos - start);
				textBox.SelectionProtected = false;
				textBox.SelectedText = "";
			}
		}

		/// <summary>
		/// Returns the start index of each SymbolColor run. A run ends at a character that is not
		/// in SymbolColor or at '}', and the character that ends it is not checked as the start of
		/// a new run. For example, "a{1}{2}" with the braces coloured gives [1, 4]. Each Select
		/// call moves the box's selection.
		/// </summary>
		public static int[] GetSymbolPositions(RichTextBox textBox)
		{
			ArrayList aps = new ArrayList();
			int pos = 0;
			bool skip = false;
			foreach (char ch in textBox.Text)
			{
				textBox.Select(pos, 1);
				if(skip)
				{
					if(textBox.SelectionColor.ToArgb() != UserApplicationData.Instance.SymbolColor.ToArgb() || ch == System.Convert.ToChar("}"))
					{
						skip = false;
					}
				}
				else
				{
					if(textBox.SelectionColor.ToArgb() == UserApplicationData.Instance.SymbolColor.ToArgb())
					{
						skip = true;
						aps.Add(pos);
					}
				}
				pos++;
			}
			int[] result = new int[aps.Count];
			aps.CopyTo(result);
			return (result);
		}

		/// <summary>
		/// Rebuilds the text without its symbols by copying the pieces between the symbol
		/// positions. The width of each symbol comes from getSymbolLengthAtPos, which reads the
		/// shared textBox, not textBoxText. Example: "ab{1}cd" with positions [2] appends "ab",
		/// then skips 3 and appends "cd", giving "abcd".
		/// </summary>
		private static string getTextWithoutSymbols(string textBoxText, int[] symbolPositions)
		{
			StringBuilder text = new StringBuilder();
			string t;
			int lastTagPos = 0;
			int remove = 0;
			for(int i = 0; i < symbolPositions.Length; i++)
			{
				if(i != 0)
				{
					// Each piece starts just after the previous symbol, at its position plus the
					// measured length.
					lastTagPos = symbolPositions[i - 1] + remove;
				}
				t = textBoxText.Substring(lastTagPos, symbolPositions[i] - lastTagPos);
				text.Append(t);
				remove = getSymbolLengthAtPos(symbolPositions[i]);
			}
			if(symbolPositions.Length > 0)
			{
				int pos = symbolPositions[symbolPositions.Length - 1];
				lastTagPos = pos + remove;
			}
			t = textBoxText.Substring(lastTagPos, textBoxText.Length - Math.Min(lastTagPos, textBoxText.Length));
			text.Append(t);
			return text.ToString();
		}

		/// <summary>
		/// Only RightToLeft.Yes maps to true; No and Inherit both render left to right.
		/// </summary>
		public static string Segment2RTF(
			Segment segment, 
			TranslationSegmentStatus status, 
			RightToLeft rightToLeft, 
			bool isCCJK, 
			Language language, 
			bool inTransDoc,
			bool sourceSide,
			bool tweakSpecialChars)
		{
			return Segment2RTF(segment, status, rightToLeft == RightToLeft.Yes, isCCJK, 
				language, inTransDoc, sourceSide, tweakSpecialChars);
		}

		public static string Segment2RTF(
			Segment segment,
			TranslationSegmentStatus status,
			bool rightToLeft,
			bool isCCJK,
			Language language,
			bool inTransDoc,
			bool sourceSide,
			bool tweakSpecialChars)
		{
			// Only the Latin array is checked, but the CJK arrays are built at the same time, so a
			// first call leaves every array filled.
			if(fonts == null)
			{
				CreateFonts(TextFontFamily, TextFontSize);
				CreateCcjkFonts(CcjkTextFontSize);
			}

			RentaZo.Common.Application.ExtendedAppearanceOptions40 opts =
				UserApplicationData.Instance.ExtendedAppearanceOptions40;

			// Only the Latin fonts array is passed here. status is passed through unchanged and
			// may be null, as KeepFirstKFormattingTags passes it.
			return RTFSegmentConverter.Instance.Segment2RTF(
				segment, status, fonts, 
				opts.TMHitColorLite, opts.AutoHitColorLite, opts.NonTransColorLite,
				opts.TBHitColorLite, rightToLeft, isCCJK, language,
				UserApplicationData.Instance.InlineTagShowState, 
				inTransDoc, sourceSide, tweakSpecialChars);
		}

		/// <summary>
		/// Encodes each character's formatting as a product of primes: 1 for none, 2 for bold, 3
		/// for italic and 5 for underline. For example, bold plus underline gives 10. Other format
		/// types multiply by 1, and formats that run past the text are clipped by the Math.Min
		/// bound.
		/// </summary>
		private static int[] getFormatIntervals(Segment segment)
		{
			int[] formatIntervals = new int[segment.Text.Length];
			for(int i = 0; i < formatIntervals.Length; i++)
			{
				formatIntervals[i] = 1;
			}
			foreach (CharFormat charFormat in segment.CharFormats)
			{
				int num2 = 1;
				switch (charFormat.FormatType)
				{
					case CharFormatType.Bold:
						num2 = 2;
						break;

					case CharFormatType.Italics:
						num2 = 3;
						break;

					case CharFormatType.Underline:
						num2 = 5;
						break;
				}
				for(int b = charFormat.Start; b < Math.Min(charFormat.Start + charFormat.Length, formatIntervals.Length); b++)
				{
					if(b < (charFormat.Start + charFormat.Length))
					{
						formatIntervals[b] *= num2;
					}
				}
			}
			return formatIntervals;
		}

		/// <summary>
		/// Turns a product from getFormatIntervals back into a FontStyle bit mask that indexes the
		/// fonts arrays; for example, 30 becomes 7 (bold, italic and underline). A product not in
		/// the table, such as 4 from two overlapping bold ranges, gives 0.
		/// </summary>
		private static int getStyleForInt(int num)
		{
			int style = 0;
			switch (num)
			{
				case 2:
					style = 1;		//bold
					break;
				case 3:
					style = 2;		//italic
					break;
				case 5:
					style = 4;		//underline
					break;
				case 6:
					style = 3;		//italic bold
					break;
				case 10:
					style = 5;		//underline bold
					break;
				case 15:
					style = 6;		//underline italic
					break;
				case 30:
					style = 7;		//underline italic bold
					break;
			}
			return style;
		}

		/// <summary>
		/// Works like the Segment overload, but the array is sized by the shared textBox's text,
		/// not by a segment.
		/// </summary>
		private static int[] getFormatIntervals(ArrayList charFormats)
		{
			int[] formatIntervals = new int[textBox.Text.Length];
			for(int i = 0; i < formatIntervals.Length; i++)
			{
				formatIntervals[i] = 1;
			}
			foreach (CharFormat charFormat in charFormats)
			{
				int num2 = 1;
				switch (charFormat.FormatType)
				{
					case CharFormatType.Bold:
						num2 = 2;
						break;

					case CharFormatType.Italics:
						num2 = 3;
						break;

					case CharFormatType.Underline:
						num2 = 5;
						break;
				}
				for(int b = charFormat.Start; b < Math.Min(charFormat.Start + charFormat.Length, formatIntervals.Length); b++)
				{
					formatIntervals[b] *= num2;
				}
			}
			return formatIntervals;
		}
		
		/// <summary>
		/// Cuts TextWithTags at pos1 and pos2 into three segments and renders each one. Substring
		/// throws unless 0 &lt;= pos1 &lt;= pos2 &lt;= length. A char format or right-to-left run
		/// can be split across two or all three pieces. Example: a format with Start 3 and Length
		/// 6, with pos1 = 5 and pos2 = 7, becomes (3, 2), (0, 2) and (0, 2).
		/// </summary>
		public static void Segment2RTF3(Segment segment, int pos1, int pos2, 
			ref string resultRTF1, ref string resultRTF2, ref string resultRTF3,
			bool inTransDoc, bool tweakSpecialChars)
		{
			//preparing segments with same contents
			Segment segment1 = Segment.CreateSegmentWithText(segment.TextWithTags.Substring(0, pos1));
			Segment segment2 = Segment.CreateSegmentWithText(segment.TextWithTags.Substring(pos1, pos2 - pos1));
			Segment segment3 = Segment.CreateSegmentWithText(segment.TextWithTags.Substring(pos2));

			//formatting
			foreach (CharFormat charFormat in segment.CharFormats)
			{
				if(charFormat.Start < pos1)
				{
					if(charFormat.Start + charFormat.Length - 1 < pos1)
					{
						CharFormat newCharFormat = new CharFormat();
						newCharFormat.FormatType = charFormat.FormatType;
						newCharFormat.Start = charFormat.Start;
						newCharFormat.Length = charFormat.Length;
						// CharFormats is an array property, so every addition copies it into an
						// ArrayList, appends, and assigns a new array.
						System.Collections.ArrayList tempCharFormats = new System.Collections.ArrayList(segment1.CharFormats);
						tempCharFormats.Add(newCharFormat);
						CharFormat[] charFormats1 = new CharFormat[tempCharFormats.Count];
						tempCharFormats.CopyTo(charFormats1);
						segment1.CharFormats = charFormats1;
					}
					else
					{
						CharFormat newCharFormat = new CharFormat();
						newCharFormat.FormatType = charFormat.FormatType;
						newCharFormat.Start = charFormat.Start;
						// Clipped to end just before pos1.
						newCharFormat.Length = pos1 - charFormat.Start;
						System.Collections.ArrayList tempCharFormats = new System.Collections.ArrayList(segment1.CharFormats);
						tempCharFormats.Add(newCharFormat);
						CharFormat[] charFormats1 = new CharFormat[tempCharFormats.Count];
						tempCharFormats.CopyTo(charFormats1);
						segment1.CharFormats = charFormats1;
					}
				}
				// This test is true for any format that covers at least one character in [pos1,
				// pos2).
				if(charFormat.Start < pos2 && charFormat.Start + charFormat.Length - 1 >= pos1)
				{
					if(charFormat.Start >= pos1 && charFormat.Start + charFormat.Length - 1 < pos2)
					{
						CharFormat newCharFormat = new CharFormat();
						newCharFormat.FormatType = charFormat.FormatType;
						newCharFormat.Start = charFormat.Start - pos1;
						newCharFormat.Length = charFormat.Length;
						System.Collections.ArrayList tempCharFormats = new System.Collections.ArrayList(segment2.CharFormats);
						tempCharFormats.Add(newCharFormat);
						CharFormat[] charFormats1 = new CharFormat[tempCharFormats.Count];
						tempCharFormats.CopyTo(charFormats1);
						segment2.CharFormats = charFormats1;
					}
					else
					{
						CharFormat newCharFormat = new CharFormat();
						newCharFormat.FormatType = charFormat.FormatType;
						newCharFormat.Start = Math.Max(0, charFormat.Start - pos1);
						// The length is the overlap between [Start, end] and [pos1, pos2 - 1], and
						// the start is rebased to the middle piece.
						newCharFormat.Length = Math.Min(pos2 - 1, charFormat.Start + charFormat.Length - 1) - Math.Max(pos1, charFormat.Start) + 1;
						System.Collections.ArrayList tempCharFormats = new System.Collections.ArrayList(segment2.CharFormats);
						tempCharFormats.Add(newCharFormat);
						CharFormat[] charFormats1 = new CharFormat[tempCharFormats.Count];
						tempCharFormats.CopyTo(charFormats1);
						segment2.CharFormats = charFormats1;
					}
				}
				if(charFormat.Start + charFormat.Length - 1 >= pos2)
				{
					if(charFormat.Start >= pos2)
					{
						CharFormat newCharFormat = new CharFormat();
						newCharFormat.FormatType = charFormat.FormatType;
						newCharFormat.Start = charFormat.Start - pos2;
						newCharFormat.Length = charFormat.Length;
						System.Collections.ArrayList tempCharFormats = new System.Collections.ArrayList(segment3.CharFormats);
						tempCharFormats.Add(newCharFormat);
						CharFormat[] charFormats1 = new CharFormat[tempCharFormats.Count];
						tempCharFormats.CopyTo(charFormats1);
						segment3.CharFormats = charFormats1;
					}
					else
					{
						CharFormat newCharFormat = new CharFormat();
						newCharFormat.FormatType = charFormat.FormatType;
						newCharFormat.Start = Math.Max(0, charFormat.Start - pos2);
						// Keeps the part at or after pos2, so its start in the third piece is 0.
						newCharFormat.Length = charFormat.Length - (pos2 - charFormat.Start);
						System.Collections.ArrayList tempCharFormats = new System.Collections.ArrayList(segment3.CharFormats);
						tempCharFormats.Add(newCharFormat);
						CharFormat[] charFormats1 = new CharFormat[tempCharFormats.Count];
						tempCharFormats.CopyTo(charFormats1);
						segment3.CharFormats = charFormats1;
					}
				}
			}
			
			// Right-to-left runs are split by the same rules as the char formats above.
			foreach (RightToLeftRun rightToLeftRun in segment.RightToLeftRuns)
			{
				if(rightToLeftRun.Start < pos1)
				{
					if(rightToLeftRun.Start + rightToLeftRun.Length - 1 < pos1)
					{
						RightToLeftRun newRightToLeftRun = new RightToLeftRun();
						newRightToLeftRun.Start = rightToLeftRun.Start;
						newRightToLeftRun.Length = rightToLeftRun.Length;
						System.Collections.ArrayList tempRightToLeftRuns = new System.Collections.ArrayList(segment1.RightToLeftRuns);
						tempRightToLeftRuns.Add(newRightToLeftRun);
						RightToLeftRun[] rightToLeftRuns1 = new RightToLeftRun[tempRightToLeftRuns.Count];
						tempRightToLeftRuns.CopyTo(rightToLeftRuns1);
						segment1.RightToLeftRuns = rightToLeftRuns1;
					}
					else
					{
						RightToLeftRun newRightToLeftRun = new RightToLeftRun();
						newRightToLeftRun.Start = rightToLeftRun.Start;
						newRightToLeftRun.Length = pos1 - rightToLeftRun.Start;
						System.Collections.ArrayList tempRightToLeftRuns = new System.Collections.ArrayList(segment1.RightToLeftRuns);
						tempRightToLeftRuns.Add(newRightToLeftRun);
						RightToLeftRun[] rightToLeftRuns1 = new RightToLeftRun[tempRightToLeftRuns.Count];
						tempRightToLeftRuns.CopyTo(rightToLeftRuns1);
						segment1.RightToLeftRuns = rightToLeftRuns1;
					}
				}
				if(rightToLeftRun.Start < pos2 && rightToLeftRun.Start + rightToLeftRun.Length - 1 >= pos1)
				{
					if(rightToLeftRun.Start >= pos1 && rightToLeftRun.Start + rightToLeftRun.Length - 1 < pos2)
					{
						RightToLeftRun newRightToLeftRun = new RightToLeftRun();
						newRightToLeftRun.Start = rightToLeftRun.Start - pos1;
						newRightToLeftRun.Length = rightToLeftRun.Length;
						System.Collections.ArrayList tempRightToLeftRuns = new System.Collections.ArrayList(segment2.RightToLeftRuns);
						tempRightToLeftRuns.Add(newRightToLeftRun);
						RightToLeftRun[] rightToLeftRuns1 = new RightToLeftRun[tempRightToLeftRuns.Count];
						tempRightToLeftRuns.CopyTo(rightToLeftRuns1);
						segment2.RightToLeftRuns = rightToLeftRuns1;
					}
					else
					{
						RightToLeftRun newRightToLeftRun = new RightToLeftRun();
						newRightToLeftRun.Start = Math.Max(0, rightToLeftRun.Start - pos1);
						newRightToLeftRun.Length = Math.Min(pos2 - 1, rightToLeftRun.Start + rightToLeftRun.Length - 1) - Math.Max(pos1, rightToLeftRun.Start) + 1;
						System.Collections.ArrayList tempRightToLeftRuns = new System.Collections.ArrayList(segment2.RightToLeftRuns);
						tempRightToLeftRuns.Add(newRightToLeftRun);
						RightToLeftRun[] rightToLeftRuns1 = new RightToLeftRun[tempRightToLeftRuns.Count];
						tempRightToLeftRuns.CopyTo(rightToLeftRuns1);
						segment2.RightToLeftRuns = rightToLeftRuns1;
					}
				}
				if(rightToLeftRun.Start + rightToLeftRun.Length - 1 >= pos2)
				{
					if(rightToLeftRun.Start >= pos2)
					{
						RightToLeftRun newRightToLeftRun = new RightToLeftRun();
						newRightToLeftRun.Start = rightToLeftRun.Start - pos2;
						newRightToLeftRun.Length = rightToLeftRun.Length;
						System.Collections.ArrayList tempRightToLeftRuns = new System.Collections.ArrayList(segment3.RightToLeftRuns);
						tempRightToLeftRuns.Add(newRightToLeftRun);
						RightToLeftRun[] rightToLeftRuns1 = new RightToLeftRun[tempRightToLeftRuns.Count];
						tempRightToLeftRuns.CopyTo(rightToLeftRuns1);
						segment3.RightToLeftRuns = rightToLeftRuns1;
					}
					else
					{
						RightToLeftRun newRightToLeftRun = new RightToLeftRun();
						newRightToLeftRun.Start = Math.Max(0, rightToLeftRun.Start - pos2);
						newRightToLeftRun.Length = rightToLeftRun.Length - (pos2 - rightToLeftRun.Start);
						System.Collections.ArrayList tempRightToLeftRuns = new System.Collections.ArrayList(segment3.RightToLeftRuns);
						tempRightToLeftRuns.Add(newRightToLeftRun);
						RightToLeftRun[] rightToLeftRuns1 = new RightToLeftRun[tempRightToLeftRuns.Count];
						tempRightToLeftRuns.CopyTo(rightToLeftRuns1);
						segment3.RightToLeftRuns = rightToLeftRuns1;
					}
				}
			}	

			RentaZo.Common.Application.ExtendedAppearanceOptions40 opts =
				UserApplicationData.Instance.ExtendedAppearanceOptions40;

			// Each piece is rendered as source-side text with a fresh status. The cached fonts
			// field is used without the lazy build that Segment2RTF does.
			resultRTF1 = RTFSegmentConverter.Instance.Segment2RTF(
				segment1, new TranslationSegmentStatus(), fonts, opts.TMHitColorLite, 
				opts.AutoHitColorLite, opts.NonTransColorLite, opts.TBHitColorLite, 
				ProjectLanguageInfo.RTLSource, ProjectLanguageInfo.CCJKSource, 
				ProjectLanguageInfo.SourceLanguage, 
				UserApplicationData.Instance.InlineTagShowState, inTransDoc, true, tweakSpecialChars);
			resultRTF2 = RTFSegmentConverter.Instance.Segment2RTF(
				segment2, new TranslationSegmentStatus(), fonts, opts.TMHitColorLite, 
				opts.AutoHitColorLite, opts.NonTransColorLite, opts.TBHitColorLite, 
				ProjectLanguageInfo.RTLSource, ProjectLanguageInfo.CCJKSource, 
				ProjectLanguageInfo.SourceLanguage, 
				UserApplicationData.Instance.InlineTagShowState, inTransDoc, true, tweakSpecialChars);
			resultRTF3 = RTFSegmentConverter.Instance.Segment2RTF(
				segment3, new TranslationSegmentStatus(), fonts, opts.TMHitColorLite,
				opts.AutoHitColorLite, opts.NonTransColorLite, opts.TBHitColorLite, 
				 ProjectLanguageInfo.RTLSource, ProjectLanguageInfo.CCJKSource, 
				 ProjectLanguageInfo.SourceLanguage, 
				 UserApplicationData.Instance.InlineTagShowState, inTransDoc, true, tweakSpecialChars);
		}

		/// <summary>
		/// Splits formats at charPos. Formats ending at or before charPos go to resultFormats1
		/// unchanged. Formats that cross charPos are split; for example, Start 2, Length 5 with
		/// charPos 4 becomes (2, 2) on the left and (0, 3) on the right. Formats that start after
		/// charPos are rebased in place, so the caller's CharFormat objects are changed.
		/// </summary>
		private static void cuttingCharFormats(ArrayList charFormats, int charPos, 
			ref ArrayList resultFormats1, ref ArrayList resultFormats2)
		{
			resultFormats1.Clear();
			resultFormats2.Clear();

			for(int i = 0; i < charFormats.Count; i++)
			{
				CharFormat charFormat = (CharFormat)charFormats[i];
				if(charFormat.Start + charFormat.Length - 1 <= charPos)
				{
					resultFormats1.Add(charFormat);
				}
				else 
				{
					if(charFormat.Start <= charPos && charFormat.Start + charFormat.Length - 1 > charPos)
					{
						CharFormat newLeft = new CharFormat();
						CharFormat newRight = new CharFormat();
						newLeft.FormatType = charFormat.FormatType;
						newRight.FormatType = charFormat.FormatType;
						newLeft.Start = charFormat.Start;
						newLeft.Length = charPos - charFormat.Start;
						newRight.Start = 0;
						newRight.Length = charFormat.Length - newLeft.Length;
						resultFormats1.Add(newLeft);
						resultFormats2.Add(newRight);
					}
					else 
					{
						if(charFormat.Start > charPos)
						{
							charFormat.Start = charFormat.Start - charPos;
							resultFormats2.Add(charFormat);
						}
					}
				}
			}
		}
   
		/// <summary>
		/// Returns the number of SegmentParts in the parsed segment, which includes all parts, not
		/// only formatting ones.
		/// </summary>
		public static int CountFormattingTags(string rtf)
		{
			return RTF2Segment(rtf).SegmentParts.Length;
		}

		/// <summary>
		/// Keeps every tag that implements ITag, plus only the first k other tags in their original
		/// order; k &lt;= 0 drops all the other tags. The result is rendered again with the RTL,
		/// CJK and language settings for the chosen side.
		/// </summary>
		public static string KeepFirstKFormattingTags(int k, string rtf, 
			bool inTransDoc, bool sourceSide, bool tweakSpecialChars)
		{
			Segment segment = RTF2Segment(rtf);

			Tag[] tags = new Tag[segment.Tags.Count];
			segment.Tags.CopyTo(tags);
            // Tags is cleared so that AddTag rebuilds the list from the copy saved just above.
            segment.Tags = null;

			int countOfFormattings = 0;
			for(int i = 0; i < tags.Length; i++)
			{
				if(tags[i] is ITag)
				{
					segment.AddTag(tags[i]);
				}
				else if(countOfFormattings < k)
				{
					segment.AddTag(tags[i]);
					countOfFormattings++;
				}
			}

			return Segment2RTF(segment, null, 
				sourceSide ? ProjectLanguageInfo.RTLSource : ProjectLanguageInfo.RTLTarget, 
				sourceSide ? ProjectLanguageInfo.CCJKSource : ProjectLanguageInfo.CCJKTarget, 
				sourceSide ? ProjectLanguageInfo.SourceLanguage : ProjectLanguageInfo.TargetLanguage,
				inTransDoc, sourceSide, tweakSpecialChars);
		}
	}
}

namespace RentaZo.Common.Application
{
	/// <summary>
	/// A parameterless ApplicationException subclass that carries the base default message.
	/// </summary>
	public class RentazoDemoException : System.ApplicationException 
	{
		public RentazoDemoException() : base()
		{
		}
	}
}
