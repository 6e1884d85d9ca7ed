/*
 * Holds the preview data for one inline tag: a private clone of the tag, a text key built from it,
 * a formatting flag and its HTML text. The constructor derives numbered start and end markers from
 * a counter, and CompactSave writes the key and the cleaned HTML to a byte buffer.
 */
using System;
using System.Text;
using Bridarix.Utils.Serialization;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class ExITagPreviewInfo
	{
		ExITag tag;
		string tagKeyValue = "";
		bool formating;
		string value;
		public const string DelimiterStart = "MMQITP";
		public const string DelimiterEnd = "PTIQMM";
		string replacementStringStart;
		string replacementStringEnd;

		public ExITag Tag
		{
			get
			{
				// Returns a copy, so callers cannot change the stored tag.
				return this.tag.Clone();
			}
		}
		public string TagKeyValue
		{
			get
			{
				return this.tagKeyValue;
			}
		}
		public bool Formating
		{
			get
			{
				return this.formating;
			}
		}
		public string HTMLValue
		{
			get
			{
				return value;
			}
			set
			{
				this.value = this.cleanNewLinesForHTML(value);
			}
		}

		/// <summary>
		/// Spaces, CR and LF become one space, and runs of them collapse, so "a \r\n b" becomes "a
		/// b".
		/// </summary>
		private string cleanNewLinesForHTML(string s)
		{
			StringBuilder buffer = new StringBuilder();
			char old = '_';

			for (int i = 0; i < s.Length; ++i)
			{
				char current = s[i];
				if ((current == ' ' || current == '\n' || current == '\r'))
				{
					if (old == ' ')
					{
						continue;
					}
					current = ' ';
				}
				old = current;
				buffer.Append(current);
			}

			return buffer.ToString();
		}

		public string StartDelimiter
		{
			get { return replacementStringStart; }
		}
		public string EndDelimiter
		{
			get { return replacementStringEnd; }
		}

		public ExITagPreviewInfo(ExITag tag, bool formating, int tagcounter)
		{
			this.tag = tag.Clone();
			this.tagKeyValue = GetPreviewKeyForInlineTag(tag);
			this.formating = formating;
			// A counter of 3 gives "MMQITP3|" and "|3PTIQMM".
			replacementStringStart = DelimiterStart + tagcounter.ToString() + "|";
			replacementStringEnd = "|" + tagcounter.ToString() + DelimiterEnd;
		}

		/// <summary>
		/// Writes the key first and then the HTML, with a null HTML written as an empty string and
		/// footnote-reference class markers removed.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			buf.WriteString(tagKeyValue);
			var target = HTMLValue;
			if (target != null)
			{
				target = target.Replace("class=MsoFootnoteReference", "");
			}
			else
			{
				target = "";
			}
			buf.WriteString(target);
		}

		/// <summary>
		/// Includes only attributes whose TextHolderSegment is -1 or less, escapes quotes and
		/// always adds a space before the end: an open tag gives &lt;b x="1" &gt;, a close tag
		/// &lt;/b &gt; and a self-closing tag &lt;b x="1" /&gt;.
		/// </summary>
		private static string GetPreviewKeyForInlineTag(ExITag iTag)
		{
			StringBuilder buff = new StringBuilder();
			buff.Append("<");
			if (iTag.Type == ExITagType.Close)
				buff.Append("/");
			buff.Append(iTag.Name);

			foreach (ExAttr a in iTag.Attributes)
			{
				if (a.TextHolderSegment <= -1)
				{
					buff.Append(" " + a.Name);
					buff.Append("=\"" + a.Value.Replace("\"", "&quot;") + "\"");
				}
			}

			buff.Append(" ");
			if (iTag.Type == ExITagType.OpenClose)
				buff.Append("/");
			buff.Append(">");

			return buff.ToString();
		}
	}
}
