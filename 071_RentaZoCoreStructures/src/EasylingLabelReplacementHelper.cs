/*
 * Turns the preview text of one structural label back into an XML-style markup string. It gets the
 * label's segment parts from DocumentPreviewDataProvider with the default side choice, target
 * falling back to source. For each part it writes the leading whitespace, then the characters and
 * inline tags, then the trailing whitespace.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;
using RentaZo.CoreStructures;

namespace RentaZo.CoreStructures
{
	public class EasylingLabelReplacementHelper
	{
		private readonly DocumentPreviewDataProvider dataProvider;

		public EasylingLabelReplacementHelper(DocumentPreviewDataProvider dataProvider)
		{
			this.dataProvider = dataProvider;
		}

		public string GetReplacementForStructuralLabel(int structuralLabel)
		{
			StringBuilder sb = new StringBuilder();
			List<SegmentPartForPreview> spfpList = this.dataProvider.GetSegmentPartsForStructuralLabel(structuralLabel);
			foreach (SegmentPartForPreview spfp in spfpList)
			{
				sb.Append(spfp.StartingWhitespaces.ToString());
				for (int i = 0; i < spfp.SegmentPart.FinalText.Length; i++) 
				{
					FormattedChar c = spfp.SegmentPart.FinalText[i];
					if (c.IsInlineTag)
					{
						InlineTag tag = spfp.SegmentPart.FinalView.GetInlineTagAtPos(i);
						// An mq:ch tag writes its val attribute as escaped text rather than as
						// markup.
						if (tag.Name == "mq:ch")
						{
							sb.Append(escapeXml(tag.GetAttr("val").ValueString));
							continue;
						}
						// A pt tag becomes bpt when open and ept when close. Its val becomes the
						// element content and its other attributes stay attributes. Example: an
						// open pt with id 1 and val "<b>" gives <bpt id="1">&lt;b&gt;</bpt>.
						if(tag.Name == "pt")
						{
							string tagName = string.Empty;
							if(tag.TagType == InlineTagTypes.Open)
							{
								tagName = "bpt";
							}
							else if(tag.TagType == InlineTagTypes.Close)
							{
								tagName = "ept";
							}
							else
							{
								throw new ApplicationException("Unexpected case.");
							}
							sb.Append(string.Format("<{0}", tagName));
							string content = string.Empty;
							foreach(AttrValPair avp in tag.Attributes)
							{
								if(avp.Name != "val")
								{
									sb.Append(string.Format(" {0}=\"{1}\"", avp.Name, escapeXml(avp.ValueString)));
								}
								else
								{
									content = escapeXml(avp.ValueString);
								}
							}
							if(String.IsNullOrEmpty(content))
							{
								sb.Append(" />");
							}
							else
							{
								sb.Append(">");
								sb.Append(content);
								sb.Append(string.Format("</{0}>", tagName));
							}
							continue;
						}

						// Any other tag is rebuilt by name. A close tag gives </name>, an empty
						// tag gives <name ... /> and an open tag gives <name ...>.
						if (tag.TagType == InlineTagTypes.Close)
						{
							sb.Append(string.Format("</{0}>", tag.Name));
							continue;
						}
						sb.Append(string.Format("<{0}", tag.Name));
						foreach (AttrValPair avp in tag.Attributes)
						{
							sb.Append(string.Format(" {0}=\"{1}\"", avp.Name, escapeXml(avp.ValueString)));
						}
						if (tag.TagType == InlineTagTypes.Empty)
						{
							sb.Append(" />");
						}
						else
						{
							sb.Append(">");
						}
						continue;
					}
					// Plain characters, like tag attributes and values, pass through escapeXml.
					sb.Append(escapeXml(c.CharValue.ToString()));
				}
				sb.Append(spfp.EndingWhitespaces.ToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Replacing "&amp;" first keeps the entities added by the later replacements from being
		/// escaped twice. Example: "&lt;" becomes "&amp;lt;" rather than "&amp;amp;lt;".
		/// </summary>
		private static string escapeXml(string str)
		{
			str = str.Replace("&", "&amp;");
			str = str.Replace("<", "&lt;");
			str = str.Replace(">", "&gt;");
			str = str.Replace("\"", "&quot;");
			str = str.Replace("'", "&apos;");
			return str;
		}
	}
}
