using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.Languages;

namespace RentaZo.Common
{
	/// <summary>
	/// Converts a segment to the RTF its rich text box shows and back (RichTextAdapter and the old
	/// grid's rich text box hand on to it). Written from those callers (no part holds it), in its
	/// plainest working form: the segment's text in the side's font, bold/italic/underline from its
	/// character formats, right-to-left by the side; back, the box's plain text.
	/// </summary>
	public class RTFSegmentConverter
	{
		private static RTFSegmentConverter instance;

		public static RTFSegmentConverter Instance => instance ?? (instance = new RTFSegmentConverter());

		/// <summary>
		/// Called after the fonts change (appearance page): drops the converter so the next use builds it afresh.
		/// </summary>
		public static void InitDrawingObjects()
		{
			instance = null;
		}

		public Segment RTF2Segment(string rtfText)
		{
			return RTF2Segment(rtfText, null, null, Guid.Empty);
		}

		public Segment RTF2Segment(string rtfText, Segment original, TranslationSegmentStatus status, Guid prevId)
		{
			string text;
			using (RichTextBox box = new RichTextBox())
			{
				box.Rtf = rtfText;
				text = box.Text;
			}
			Segment segment = original != null && original.Text == text ? original.Clone() : new Segment();
			segment.resetText(text);
			return segment;
		}

		public string Segment2RTF(Segment segment, TranslationSegmentStatus status, Font[] fonts,
			Color tmHitColor, Color autoHitColor, Color nonTransColor, Color tbHitColor,
			bool rightToLeft, bool isCCJK, Language language, InlineTagShowState inlineTagShowState,
			bool inTransDoc, bool sourceSide, bool tweakSpecialChars)
		{
			string text = segment == null || segment.Text == null ? string.Empty : segment.Text;
			string fontName = fonts != null && fonts.Length > 0 ? fonts[0].Name : SystemFonts.DefaultFont.Name;
			float fontSize = fonts != null && fonts.Length > 0 ? fonts[0].Size : SystemFonts.DefaultFont.Size;

			int[] styles = new int[text.Length];
			if (segment != null)
			{
				foreach (CharFormat f in segment.CharFormats)
				{
					for (int i = Math.Max(0, f.Start); i < Math.Min(text.Length, f.Start + f.Length); i++)
						styles[i] |= f.FormatType == CharFormatType.Bold ? 1 : f.FormatType == CharFormatType.Italics ? 2 : 4;
				}
			}

			StringBuilder rtf = new StringBuilder();
			rtf.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 ").Append(fontName).Append(";}}");
			rtf.Append(rightToLeft ? "\\rtlpar" : "\\ltrpar").Append("\\f0\\fs").Append((int)Math.Round(fontSize * 2)).Append(' ');
			int style = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (styles[i] != style)
				{
					rtf.Append((styles[i] & 1) != 0 ? "\\b" : "\\b0").Append((styles[i] & 2) != 0 ? "\\i" : "\\i0")
						.Append((styles[i] & 4) != 0 ? "\\ul" : "\\ulnone").Append(' ');
					style = styles[i];
				}
				char c = text[i];
				if (c == '\\' || c == '{' || c == '}')
					rtf.Append('\\').Append(c);
				else if (c == '\n')
					rtf.Append("\\line ");
				else if (c > 127)
					rtf.Append("\\u").Append((int)(short)c).Append('?');
				else
					rtf.Append(c);
			}
			rtf.Append('}');
			return rtf.ToString();
		}

		/// <summary>
		/// The RTF of a segment part (tag) image: the image of GetSegmentPartBitmap as a picture.
		/// </summary>
		public static string makeSegmentPartImageAsRTF(int segmentPart)
		{
			using (Bitmap bmp = GetSegmentPartBitmap(segmentPart))
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{
				bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				StringBuilder rtf = new StringBuilder("{\\pict\\pngblip\\picw").Append(bmp.Width).Append("\\pich").Append(bmp.Height).Append(' ');
				foreach (byte b in ms.ToArray())
					rtf.Append(b.ToString("x2"));
				return rtf.Append('}').ToString();
			}
		}

		/// <summary>
		/// A black and white image of the segment part with the given number.
		/// </summary>
		public static Bitmap GetSegmentPartBitmap(int i)
		{
			string label = i.ToString();
			Bitmap bmp = new Bitmap(8 + 7 * label.Length, 14);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				g.DrawRectangle(Pens.Black, 0, 0, bmp.Width - 1, bmp.Height - 1);
				using (Font f = new Font(FontFamily.GenericSansSerif, 7f))
					g.DrawString(label, f, Brushes.Black, 2, 1);
			}
			return bmp;
		}
	}
}
