/*
 * Wraps a SectionText built from a string, and reports whether any character carries an inline tag
 * or formatting flag and what its text is with tags dropped.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.MuLiDelimited
{
	public class CellText
	{
		public SectionText Text
		{
			get
			{
				return this.text;
			}
		}

		SectionText text = new SectionText();

		public CellText(string s)
		{
			// The initial string is appended with all five formatting flags off.
			text.AppendString(s, false, false, false, false, false);
		}

		public bool HasInlineFormatting
		{
			get
			{
				return this.text.Chars.Any(c => c.ITag != null || c.FmtAny);
			}
		}

		public bool IsEmpty
		{
			get
			{
				return text.Length == 0;
			}
		}

		public string PlainText
		{
			get
			{
				var sb = new StringBuilder();
				// Only entries with a character value are kept, so inline tags add nothing to
				// PlainText.
				foreach (var curr in this.text.Chars)
					if (curr.Char.HasValue)
						sb.Append(curr.Char);
				return sb.ToString();
			}
		}

		internal void AppendString(string s, FormattingFlags flags)
		{
			// Superscript and subscript both come from the single VertAlign value, so at most one
			// of them is passed as true.
			text.AppendString(s, flags.Bold, flags.Italic, flags.Underlined, flags.VertAlign == FormattingFlags.VertAlignType.Superscript, flags.VertAlign == FormattingFlags.VertAlignType.Subscript);
		}

		internal void AppendITag(SectionTag tag)
		{
			text.AppendITag(tag, false, false, false, false, false);
		}

	}
}
