using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.INX.Import
{
	/// <summary>
	/// Writes a story (cflo) of the INX document as the XML the XML filter imports: the text of its text contents
	/// (pcnt elements holding a "c_" string) as text, with the special characters as the list says (the paragraph
	/// separator a segment break, the line separator an inline tag); everything else of the story (text style ranges,
	/// other contents, tables' markup) in NonTextData inline tags that hold it as it was, or NonTextBlock tags (not
	/// inline) where it stands at the start or end of a paragraph, out of the rows. StoryInxWriter writes it back.
	/// </summary>
	internal class StoryXmlWriter
	{
		private readonly StreamWriter xml;
		private readonly SpecialCharList specialChars;
		// At the story's start or after a paragraph break: markup here is no part of a row.
		private bool paragraphStart;

		internal StoryXmlWriter(StreamWriter xml, SpecialCharList specialChars)
		{
			this.xml = xml;
			this.specialChars = specialChars;
		}

		/// <summary>The reader on the cflo start element (not empty); it is left after the story's end tag.</summary>
		internal void WriteStory(XmlTextReader orig)
		{
			InxCommon.WriteOpenTagToStream(orig, this.xml, "cflo", orig.AttributeCount, false);
			var nonText = new StringBuilder();
			this.paragraphStart = true;
			orig.Read();
			while (!(orig.NodeType == XmlNodeType.EndElement && orig.Name == "cflo"))
			{
				if (orig.EOF)
					throw new CorruptFileException();
				switch (orig.NodeType)
				{
					case XmlNodeType.Element:
						if (orig.Name == "pcnt" && !orig.IsEmptyElement)
						{
							orig.Read();
							if (orig.NodeType == XmlNodeType.Text && orig.Value.StartsWith("c_"))
							{
								string text = orig.Value.Substring(2);
								this.Flush(nonText, text.Length > 0 && this.IsParagraphBreak(text[0]));
								this.WriteText(text);
								orig.Read();
								if (orig.NodeType != XmlNodeType.EndElement)
									throw new CorruptFileException();
							}
							else
							{
								nonText.Append("<pcnt>");
								InxCommon.WriteContentBeforeTagToStringBuilder(orig, nonText, "", "pcnt", false, true);
							}
						}
						else
						{
							bool empty = orig.IsEmptyElement;
							InxCommon.WriteOpenTagToStringBuilder(orig, nonText, orig.Name, orig.AttributeCount, empty);
						}
						break;
					case XmlNodeType.EndElement:
						nonText.Append("</" + orig.Name + ">");
						break;
					case XmlNodeType.Text:
						nonText.Append(InxCommon.replaceXmlTextProhibitedChars(orig.Value));
						break;
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						nonText.Append(orig.Value);
						break;
					case XmlNodeType.CDATA:
						nonText.Append("<![CDATA[" + orig.Value + "]]>");
						break;
					case XmlNodeType.Comment:
						nonText.Append("<!--" + orig.Value + "-->");
						break;
					case XmlNodeType.ProcessingInstruction:
						nonText.Append("<?" + orig.Name + " " + orig.Value + "?>");
						break;
				}
				orig.Read();
			}
			this.Flush(nonText, true);
			this.xml.Write("</cflo>");
			orig.Read();
		}

		private void Flush(StringBuilder nonText, bool paragraphEnd)
		{
			if (nonText.Length == 0)
				return;
			this.xml.Write((this.paragraphStart || paragraphEnd ? "<NonTextBlock" : "<NonTextData")
				+ " val=\"" + InxCommon.replaceXmlAttProhibitedChars(nonText.ToString()) + "\"/>");
			nonText.Length = 0;
		}

		private void WriteText(string text)
		{
			foreach (char c in text)
				this.xml.Write(this.specialChars.GetReplacementForChar(c) ?? InxCommon.replaceXmlTextProhibitedChars(c.ToString()));
			if (text.Length > 0)
				this.paragraphStart = this.IsParagraphBreak(text[text.Length - 1]);
		}

		private bool IsParagraphBreak(char c)
		{
			return this.specialChars.GetReplacementForChar(c)?.StartsWith("<SegBreakSpecialChar") == true;
		}
	}
}
