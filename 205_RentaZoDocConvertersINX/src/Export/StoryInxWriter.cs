using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.INX.Export
{
	/// <summary>
	/// Writes the stories of the translated XML (StoryXmlWriter's form, translated by the XML filter) back as INX
	/// stories: each NonTextData and NonTextBlock tag's markup as it was, each run of text (with the special characters the tags stand
	/// for) as a text content, a pcnt element with a "c_" string. INXCreator puts the stories into the IED.
	/// </summary>
	internal static class StoryInxWriter
	{
		internal static void Write(XmlTextReader xml, StreamWriter stories)
		{
			xml.XmlResolver = null;
			xml.WhitespaceHandling = WhitespaceHandling.All;
			stories.Write("<inx>");
			var text = new StringBuilder();
			bool inStory = false;
			while (xml.Read())
			{
				switch (xml.NodeType)
				{
					case XmlNodeType.Element:
						if (xml.Name == "cflo")
						{
							InxCommon.WriteOpenTagToStream(xml, stories, "cflo", xml.AttributeCount, false);
							inStory = true;
						}
						else if (inStory && (xml.Name == "NonTextData" || xml.Name == "NonTextBlock"))
						{
							Flush(text, stories);
							xml.MoveToAttribute("val");
							stories.Write(xml.Value);
						}
						else if (inStory)
							text.Append(SpecialCharList.GetCharvalueForXmlTag(xml));
						break;
					case XmlNodeType.EndElement:
						if (xml.Name == "cflo")
						{
							Flush(text, stories);
							stories.Write("</cflo>");
							inStory = false;
						}
						break;
					case XmlNodeType.Text:
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						if (inStory)
							text.Append(xml.Value);
						break;
				}
			}
			stories.Write("</inx>");
			stories.Flush();
		}

		private static void Flush(StringBuilder text, StreamWriter stories)
		{
			if (text.Length == 0)
				return;
			stories.Write("<pcnt>c_" + InxCommon.replaceXmlTextProhibitedChars(text.ToString()) + "</pcnt>");
			text.Length = 0;
		}
	}
}
