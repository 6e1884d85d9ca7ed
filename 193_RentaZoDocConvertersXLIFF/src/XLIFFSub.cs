/*
 * Parses a sub element from an XmlSpaceStack whose reader sits on the sub start tag, and leaves
 * the reader after the element. Each child becomes an entry in parts, and its serialized form is
 * appended to val at the same time, so Value stays in step with what WriteToXmlStream writes
 * later. WriteToXmlStream re-emits the element, its attributes and every part in order.
 * GetInnerXLIFFTextValue joins the parts' text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using RentaZo.DocConverterFramework;
using System.IO;
using RentaZo.Common;

namespace RentaZo.DocConverters.XLIFF
{
	class XLIFFSub : XLIFFTag
	{
		/// <summary>
		/// Set once any inline tag or composite markup child is parsed; it stays false for a sub
		/// holding only text.
		/// </summary>
		private bool containsOtherThanText = false;
		public bool ContainsOtherThanText
		{
			get
			{
				return containsOtherThanText;
			}
		}
		public XLIFFSub(XmlSpaceStack spaceStack) : base (spaceStack)
		{
			val = new StringBuilder();
			parts = new List<XLIFFElement>();
			// Returns the reader from any attribute to the element node, so IsEmptyElement reports
			// on the sub element itself.
			spaceStack.XmlReader.MoveToElement();
			if (!spaceStack.XmlReader.IsEmptyElement)
			{
				spaceStack.Read();
				// Ends at the closing sub tag or at end of input; every pass must leave the reader
				// on a new node, or the loop never ends.
				while (!spaceStack.XmlReader.EOF && (spaceStack.XmlReader.NodeType != XmlNodeType.EndElement || spaceStack.XmlReader.Name != "sub"))
				{
					switch (spaceStack.XmlReader.NodeType) 
					{
						case XmlNodeType.Text:
						case XmlNodeType.CDATA:		
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							// The text is kept as a part and also written through a throwaway
							// writer, so val gets its serialized form.
							parts.Add(new XLIFFText(spaceStack.XmlReader.Value, spaceStack.Normalize, false));
							using (StringWriter sw = new StringWriter())
							{
								using (CloseTagValidatingXmlTextWriter xtw = new CloseTagValidatingXmlTextWriter(sw))
								{
									(parts[parts.Count-1] as XLIFFText).WriteToXmlStream(xtw);
								}
								val.Append(sw.ToString());
							}
							spaceStack.Read();
							break;
						case XmlNodeType.Element:								
						case XmlNodeType.EndElement:
							// End tags also reach this switch. The processing-specific name picks
							// the wrapper type, and any other name aborts the parse.
							string foo = XLIFFConverter.GetProcessingSpecificName(spaceStack.XmlReader);
							switch (foo)
							{
								case "g":
								case "x":
                                case "mrk":
                                case "ex":
                                case "bx":
                                    this.containsOtherThanText = true;
                                    parts.Add(new XLIFFTag(spaceStack));
                                    val.Append((parts[parts.Count-1] as XLIFFTag).ToString());
									spaceStack.Read();
									break;
								case "it":
								case "ph":
								case "bpt":
								case "ept":
									this.containsOtherThanText = true;
                                    // No Read follows, so the reader stays where the
                                    // XLIFFCompositeMarkup constructor left it.
                                    parts.Add(new XLIFFCompositeMarkup(spaceStack));
                                    using (StringWriter sw = new StringWriter())
									{
										using (CloseTagValidatingXmlTextWriter xtw = new CloseTagValidatingXmlTextWriter(sw))
										{
											(parts[parts.Count-1] as XLIFFCompositeMarkup).WriteToXmlStream(xtw);
										}
										val.Append(sw.ToString());
									}							
									break;
								default:
									throw new Exception("Unexpected tag!");
							}
							break;
						default:
							throw new Exception("Unexpected tag!");
					}
				}
				// Consumes the closing sub tag.
				spaceStack.Read();
			}
			else
			{
				// An empty sub has no end tag, so one Read moves past it and leaves parts and val
				// empty.
				spaceStack.Read();
			}

		}

		private StringBuilder val;
		public string Value 
		{
			get
			{
				return val.ToString();
			}
		}

		private List<XLIFFElement> parts;
		public override void WriteToXmlStream(CloseTagValidatingXmlTextWriter dest)
		{
			dest.SetDefaultNameSpaceListValues();	
			dest.WriteStartElement(Name);
			foreach (XLIFFAtt att in Attributes)
			{
				dest.WriteAttributeString(att.Name, att.Value);
			}
			foreach (XLIFFElement element in parts)
			{
				element.WriteToXmlStream(dest);
			}
			dest.WriteFullEndElement(Name);
		}
		public string GetInnerXLIFFTextValue()
		{
			// Text parts add their raw Value, so the result is plain text, unlike Value, which
			// holds the serialized parts.
			StringBuilder sb = new StringBuilder();
			foreach (XLIFFElement part in parts)
			{
				if (part is XLIFFText)
				{
					sb.Append((part as XLIFFText).Value);
				}
				else if (part is XLIFFCompositeMarkup)
				{
					sb.Append((part as XLIFFSub).GetInnerXLIFFTextValue());
				}
			}
			return sb.ToString();
		}
	}
}
