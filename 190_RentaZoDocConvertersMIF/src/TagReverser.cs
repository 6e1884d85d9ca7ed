using RentaZo.DocConverters.XML;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.MIF
{
	/// <summary>
	/// Class reverses tags.
	/// </summary>
	internal class TagReverser
	{
		//Font catalog.
		FormatCatalog fontCatalog;
		//Paragraph font catalog.
		FormatCatalog pgfFontCatalog;
		//ArrayList that contains open Para-Line groups. Para-Line groups shouldn't be so deep, and if the tag containing them is closed and the Para-Line group is opened, then Para-Line group must be closed.
		ArrayList paraLineOpened = new ArrayList();
		//Current paragraphs encoding.
		string actPgfEncoding;
		//Current encoding.
		string actEncoding;
		//Version of MIF. Needed for delimiting some of the character coding functions with different algorithm.
        private MifConverter.MifVersion ver = MifConverter.MifVersion.NotSupported;
		//Number of current nested Paras.
		int inPara;
		//TextLine exists.
		bool inTextLine;
		//Structures.
		StructureCatalog structureCatalog;

		//=========================================================================================================================================

		/// <summary>
		/// .ctor, makes the orig file back into original.
		/// </summary>
		/// <param name="origFile">Original file.</param>
		/// <param name="dest">Destination file.</param>
		/// <param name="fontCatalog">Catalog of fonts with encoding.</param>
		/// <param name="pgfFontCatalog">Catalog of fonts with encoding in special format needed in paragraphs without text.</param>
		/// <param name="structureCatalog">Catalog of structures.</param>
		public TagReverser(StreamReader origFile, StreamWriter dest, FormatCatalog fontCatalog, FormatCatalog pgfFontCatalog, StructureCatalog structureCatalog)
		{
			this.fontCatalog = fontCatalog;
			this.pgfFontCatalog = pgfFontCatalog;
			this.structureCatalog = structureCatalog;

			// The reader is built over the caller's stream, and the writer is flushed at the end
			// but not closed, so the caller keeps ownership of both streams.
			XmlTextReader xr = new XmlTextReader(origFile);
			// With no resolver, DTDs and external entities named in the intermediate XML are not
			// fetched while reading.
			xr.XmlResolver = null;

			// List that contains text with special tag nesting, that must be processed differently from ordinary texts.
			List<string> notChangedTypes = new List<string> { "VariableFormats", "XRefFormats" };

			//if in a text of above given types
			bool doNotChange = false;

			//read orig file 
			while (!xr.EOF)
			{
				// Read is called before the EOF check, so the last pass sees NodeType None and
				// falls through to the default case.
				xr.Read();

				//orig is mif xml
				switch (xr.NodeType)
				{
					//The node is an element
					case XmlNodeType.Element:

						switch (xr.Name)
						{
							//mif xml opening tag
							case "MIFFile":
								dest.Write("<MIFFile val=\"");
								xr.MoveToAttribute("val");
								//retrieve mif version
								if (xr.Value.IndexOf("7.0") == 0)
								{
									ver = MifConverter.MifVersion.v7;
								}
								if (xr.Value.IndexOf("8.0") == 0)
								{
									ver = MifConverter.MifVersion.v8;
								}
								if (xr.Value.IndexOf("9.0") == 0)
								{
									ver = MifConverter.MifVersion.v9;
								}
								if (xr.Value.IndexOf("10.0") == 0)
								{
									ver = MifConverter.MifVersion.v10;
								}
								if (xr.Value.IndexOf("11.0") == 0)
								{
									ver = MifConverter.MifVersion.v11;
								}
								if (xr.Value.IndexOf("12.0") == 0)
								{
									ver = MifConverter.MifVersion.v12;
								}
								if (xr.Value.IndexOf("2015") == 0)
								{
									ver = MifConverter.MifVersion.v2015;
								}
								//write orig value
								dest.Write(xr.Value);
								dest.Write("\"/>");
								break;

							//these elements must not be processed and written out
							case "HardReturnCharBreak":
								break;

							//XRef def is present for different processes, needs deep element reversion
							case "XRefDef":
								// processXRefDef reads on to the matching end tag, so the reader
								// is left on that end tag. The end tag is then handled as an
								// ordinary EndElement on the next loop pass.
								dest.Write(processXRefDef(xr));
								break;

							//VariableDef is present for different processes, needs deep element reversion
							case "VariableDef":
								dest.Write(processVariableDef(xr));
								break;

							//PgfNumFormat is present for different processes, needs deep element reversion
							case "PgfNumFormat":
								dest.Write(processPgfNumFormat(xr));
								break;

							//Xref is present for different processes, needs deep element reversion
							case "XRef":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								//cut old markup or read formated wrapper, close TextLine, open Para-Line groups and write the element orig value
								dest.Write(processXRef(xr));
								break;

							//Font is present for different processes, needs deep element reversion
							case "Font":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								//cut old markup or read formated wrapper, close TextLine, open Para-Line groups and write the element orig value
								dest.Write(processFont(xr));
								break;

							//Structure elements must not be processed (or they are inner elements that shouldn't be processed).
							case "Conditional":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								//cut old markup or read formated wrapper, close TextLine, open Para-Line groups and write the element orig value
								dest.Write(processDeepElement(xr));
								break;
							case "Marker":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								dest.Write(processMarker(xr));
								break;
							case "Variable":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								//cut old markup or read formated wrapper, close TextLine, open Para-Line groups and write the element orig value
								dest.Write(processDeepElement(xr));
								break;

							//char element must skip the specific character code processing.
							case "Char":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								// Only the first attribute is used, whatever it is named, so the
								// Char element is assumed to carry exactly one attribute.
								xr.MoveToFirstAttribute();
								dest.Write("<Char val=\"" + xr.Value + "\"/>");
								break;
							case "DiscHyphen":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								dest.Write("<Char val=\"DiscHyphen\"/>");
								break;
							case "HardRet":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								dest.Write("<Char val=\"HardReturn\"/>");
								// A hard return ends the current ParaLine and starts a new one.
								// The open-group bookkeeping in paraLineOpened is left unchanged,
								// because a ParaLine stays open at the same depth.
								dest.Write("</ParaLine><ParaLine>");
								break;

							//FNoteID processing
							case "FNoteID":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								xr.MoveToFirstAttribute();
								dest.Write("<FNote val=\"" + xr.Value + "\"/>");
								break;
							case "Frame":
								// A frame outside any Para must not open a Para-Line group,
								// because paraLineOpened is keyed by Para depth and depth 0 has no
								// closing Para to close it.
								if (inPara > 0)
								{
									//open Para-Line group if needed
									dest.Write(openParaLineIfNecessary());
								}
								dest.Write("<Frame>");
								break;
							case "AFrame":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								xr.MoveToFirstAttribute();
								dest.Write("<AFrame val=\"" + xr.Value + "\"/>");
								break;
							case "iaf":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								xr.MoveToFirstAttribute();
								dest.Write("<AFrame val=\"" + xr.Value + "\"/>");
								break;

							//Table processing
							case "Tbl":
								//open Para-Line group if needed
								dest.Write(openParaLineIfNecessary());
								xr.MoveToFirstAttribute();
								// The attribute move has no effect on output. Only the bare Tbl
								// opening tag is written, and its content follows as ordinary
								// nodes.
								dest.Write("<Tbl>");
								break;

							//<PgfTag> precesssing
							default:
								if (xr.Name == "PgfTag")
								{
									string ptg = "<PgfTag val=\"";
									xr.MoveToFirstAttribute();
									string act = xr.Value;

									if (act != null)
									{
										act = act.Replace("&", "&amp;");
										act = act.Replace("\"", "&quot;");
										act = act.Replace("<", "&lt;");
										act = act.Replace(">", "&gt;");
									}

									ptg = ptg + act + "\"/>";
									string pgf = xr.Value;
									// The value is assumed to be wrapped in one quote pair, as in
									// "`Body'", which is stripped to "Body" for the catalog
									// lookup. A value shorter than two characters throws here.
									pgf = pgf.Remove(0, 1);
									pgf = pgf.Remove(pgf.Length - 1);
									dest.Write(ptg);
									// A paragraph tag resets both the paragraph encoding and the
									// current character encoding to that paragraph's font.
									actPgfEncoding = pgfFontCatalog.getEncoding(pgf);
									actEncoding = actPgfEncoding;
								}

								//<FEncoding> processing
								else if (xr.Name == "FEncoding")
								{
									string ptg = "<FEncoding val=\"";
									xr.MoveToFirstAttribute();
									string act = xr.Value;

									if (act != null)
									{
										act = act.Replace("&", "&amp;");
										act = act.Replace("\"", "&quot;");
										act = act.Replace("<", "&lt;");
										act = act.Replace(">", "&gt;");
									}

									ptg = ptg + act + "\"/>";
									string pgf = xr.Value;
									pgf = pgf.Remove(0, 1);
									pgf = pgf.Remove(pgf.Length - 1);
									dest.Write(ptg);
									// The stripped FEncoding value is the encoding name itself.
									actPgfEncoding = pgf;
									actEncoding = actPgfEncoding;

								}
								//All other elements and element values.
								else
								{
									//check if it is the beginning of a not changeable text
									if (!xr.IsEmptyElement && notChangedTypes.Contains(xr.Name))
									{
										// Only a non-empty element sets the flag. An empty element
										// has no end tag that would clear it again.
										doNotChange = true;
									}

									//Count up the number of nested para tags.
									if (xr.Name == "Para")
										inPara++;
									if (xr.Name == "TextLine")
										inTextLine = true;

									//Open Para-Line groups.
									if (xr.Name == "ElementBegin" || xr.Name == "TextRectID" || xr.Name == "SpclHyphenation" || xr.Name == "Unconditional" || xr.Name == "ElementEnd" || xr.Name == "TextInset" || xr.Name == "TextInsetEnd")
									{
										// These elements occur inline in paragraph text, so they
										// must sit inside a ParaLine just as text does.
										dest.Write(openParaLineIfNecessary());
									}

									// The flag is captured before the attribute loop, because
									// after MoveToAttribute the reader is on an attribute and
									// IsEmptyElement no longer describes the element.
									bool empty = xr.IsEmptyElement;

									//Write element.
									dest.Write("<" + xr.Name);
									int num_att = xr.AttributeCount;
									//Process all attributes.
									for (int i = 0; i < num_att; i++)
									{
										xr.MoveToAttribute(i);
										dest.Write(" " + xr.Name + "=\"");

										//Original text.
										string value = xr.Value;

										//Encode special characters.
										char c;
										for (int j = 0; j < value.Length; j++)
										{
											c = value[j];
											switch (c)
											{
												case '&':
													dest.Write("&amp;");
													break;
												case '\"':
													dest.Write("&quot;");
													break;
												case '<':
													dest.Write("&lt;");
													break;
												case '>':
													dest.Write("&gt;");
													break;
												default:
													dest.Write(c);
													break;
											}
										}
										dest.Write("\"");
									}
									if (empty)
										dest.Write("/");
									// For an empty element, the "/" and ">" produce "<Name
									// a=\"v\"/>", so no later EndElement is expected.
									dest.Write(">");
								}
								break;
						}
						break;

					//End tags
					case XmlNodeType.EndElement:

						//check if it is the end of a not changeable text
						if (notChangedTypes.Contains(xr.Name))
						{
							doNotChange = false;
						}

						//No text in textlines.
						if (xr.Name == "TextLine")
						{
							inTextLine = false;
						}

						//Need to close Para-Line group before closing Para tag.
						//Check if it is the close tag of Para and write out closing off Para-Line group.
						if (xr.Name == "Para")
						{
							// The ParaLine must be closed while inPara still holds this Para's
							// depth, because the open set is keyed by that depth. The decrement
							// comes after.
							dest.Write(colseParaLineIfNecessary());
							inPara--;
						}

						//Font close tags get the font reset from processFont before the end element.
						if (xr.Name == "Font")
						{
							// For a Font end tag, processFont returns an opening Font with a reset
							// FTag, and the line below closes it.
							dest.Write(processFont(xr));
						}
						dest.Write("</" + xr.Name + ">");
						break;

					//White and significant whitespaces should be put in Charaters tags to save them in the file.
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						if (!doNotChange)
						{
							//Tagreversion must not be done in case of the above mentioned texts.
							dest.Write(openParaLineIfNecessary());
							// Whitespace is written raw inside the backquote and quote delimiters,
							// without the character escaping that processText applies to text.
							dest.Write("<String val=\"`" + xr.Value + "'\"/>");
						}
						break;

					//Content. Simple text. (Can be element content only).
					case XmlNodeType.Text:
						if (!doNotChange)
						{
							//Tagreversion must not be done in case of the above mentioned texts.
							dest.Write(openParaLineIfNecessary());

							//Special character processing..
							string str = processText(xr.Value);

							//Write out string tags and special characters.
							dest.Write("<String val=\"`");
							foreach (char c in str)
							{
								switch (c)
								{
									case '&':
										dest.Write("&amp;");
										break;
									case '\"':
										dest.Write("&quot;");
										break;
									case '<':
										dest.Write("&lt;");
										break;

									// processText has already turned U+2011 into "\x15 ", so this
									// case matches only if that replacement changes.
									case '\u2011':
										dest.Write("'\"/><Char val=\"HardHyphen\"/><String val=\"`");
										break;

									case '\xA0':
										dest.Write("'\"/><Char val=\"HardSpace\"/><String val=\"`");
										break;

									default:
										dest.Write(c);
										break;
								}
							}
							dest.Write("'\"/>");

						}
						break;

					default:
						break;
				}
			}
			xr.Close();
			dest.Flush();
		}

		/// <summary>
		/// Closes the para-line group opened by the paragraph or writes out an empty para-line group if it is not open already. (Needed if there was no text in the paragraph).
		/// </summary>
		/// <returns>String representing an empty or closeing tag.</returns>
		private string colseParaLineIfNecessary()
		{
			//If the paraLine is opened. (open and close tags were in not Text elements).
			if (paraLineOpened.Contains(this.inPara))
			{
				//Remove it from the open group list.
				paraLineOpened.Remove(inPara);
				//Return closing tag.
				return "</ParaLine>";
			}
			//If there was no text in the paragraph.
			else
			{
				//Return an empty para-line group. (open and close tags will be generated).
				return "<ParaLine></ParaLine>";
			}
		}

		/// <summary>
		/// Opens Para-Line group if it is supported in actual position and if it is not open yet.
		/// </summary>
		/// <returns>String representing the opening tag of a Para-Line group or empty if it is not needed to open.</returns>
		private string openParaLineIfNecessary()
		{
			//ParaLind group can be opened only in para elements
			if (!inTextLine)
			{
				//Check if it is opened already.
				if (!paraLineOpened.Contains(this.inPara))
				{
					// At most one open ParaLine is recorded per Para depth, so repeated calls
					// within the same Para produce only one opening tag.
					paraLineOpened.Add(inPara);
					return "<ParaLine>";
				}
			}

			//The Para-Line is already open, or there is no need to open it.
			return "";
		}

		/// <summary>
		/// Changes element Font. The old markup comes from original element class="o" and class="c". Font tags are used in Marker elements and when the change is in the beginning of a Para element.
		/// </summary>
		/// <param name="orig">Element Font.</param>
		/// <returns>Output xml.</returns>
		private string processFont(XmlTextReader orig)
		{
			//The old markup comes from original element class="o" and class="c". Font tags are used in Marker elements and when the change is in the beginning of a Para element.
			if (orig.NodeType == XmlNodeType.Element && orig.IsEmptyElement && orig.MoveToAttribute("tagtype"))
			{
				// The reader is moved back to the element so that processDeepElement sees the
				// element's name and attributes.
				string tagType = orig.Value;
				orig.MoveToElement();
				switch (tagType)
				{
					case "o":
						List<string> toIgnore = new List<string>();
						toIgnore.Add("name");
						toIgnore.Add("tagtype");
						// An opening marker is rebuilt from the element's attributes, without the
						// bookkeeping attributes "name" and "tagtype".
						return processDeepElement(orig, toIgnore);
					case "c":
						// A closing marker becomes a self-contained Font that resets the tag to
						// the empty value "`'".
						return "<Font><FTag val=\"`'\"/></Font>";
					case "oc":
						// The combined open-close form is rejected, and so is any Font in an
						// unexpected state.
						throw new Exception("Something is wrong, Font tags shoud be present only in open and close tag form.");
					default:
						break;
				}
			}

			//The old markup comes from original element class="o" and class="c"
			if (orig.NodeType == XmlNodeType.Element)
			{
				List<string> toIgnore = new List<string>();
				toIgnore.Add("name");
				// An element Font without a usable tagtype also drops the "name" attribute, but
				// keeps "tagtype" if it is present.
				return processDeepElement(orig, toIgnore);
			}

			//At the end element of a Font the FTag is reset; the caller writes the closing Font tag.
			else if (orig.NodeType == XmlNodeType.EndElement)
			{
				return "<Font><FTag val=\"`'\"/>";
			}

			//There is a possibility to return manipulate Font tags only in the above mentioned cases.
			else
			{
				throw new Exception("Something is wrong, Font tags shoud be present only in open and close tag form.");
			}
		}

		/// <summary>
		/// Makes a wrapper that was processed by the marker reader back into orig form. It is only used with Marker elements, that has only Conditional elements and String BuildingBlock markup.
		/// </summary>
		/// <param name="orig">The Marker element.</param>
		/// <returns>The normal form Marker element.</returns>
		private string processMarker(XmlTextReader orig)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string node = orig.Name;
			sb.Append("<" + orig.Name + ">");

			int numOfAttributes = orig.AttributeCount;
			for (int i = 0; i < numOfAttributes; i++)
			{
				// This assumes the reader is on the element, so the first MoveToNextAttribute
				// lands on attribute 0.
				orig.MoveToNextAttribute();
				string attributum = orig.Value;
				bool shouldEncode = true;

				//Processing the identation of MText elements.
				if (orig.Name == "IText")
				{
					sb.Append("<MText val=\"");
					// IText text goes through the same character escaping as string content and is
					// wrapped in backquote and quote delimiters. It is written back as MText.
					attributum = processText(attributum);
					attributum = "`" + attributum + "'";
				}
				else if (orig.Name == "strucId0")
				{
					shouldEncode = false;
					// The catalog entry is written as is, with no added val wrapper or closing.
					// This works only if the stored string is already complete markup.
					sb.Append(structureCatalog[attributum]);
				}
				else
				//Normal write.
				{
					sb.Append("<" + orig.Name + " val=\"");
				}

				if (shouldEncode)
				{
					attributum = attributum.Replace("&", "&amp;");
					attributum = attributum.Replace("\"", "&quot;");
					attributum = attributum.Replace("<", "&lt;");
					attributum = attributum.Replace(">", "&gt;");
					sb.Append(attributum);
					sb.Append("\"/>");
				}
			}

			sb.Append("</" + node + ">");

			return sb.ToString();
		}

		/// <summary>
		/// Makes a branched structure back into orig form.
		/// </summary>
		/// <param name="orig">The element.</param>
		/// <returns>The normal form element.</returns>
		private string processDeepElement(XmlTextReader orig)
		{
			return processDeepElement(orig, new List<string>());
		}
		/// <summary>
		/// Makes a branched structure back into orig form. Different version with String list of attribute names to not to reverse.
		/// </summary>
		/// <param name="orig">The element.</param>
		/// <param name="attnamesToIgnore">List with the attribute names to not to reverse.</param>
		/// <returns>The normal form element.</returns>
		private string processDeepElement(XmlTextReader orig, List<string> attnamesToIgnore)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string node = orig.Name;
			sb.Append("<" + orig.Name + ">");

			int numOfAttributes = orig.AttributeCount;
			for (int i = 0; i < numOfAttributes; i++)
			{
				orig.MoveToNextAttribute();
				if (!(attnamesToIgnore.Contains(orig.Name)))
				{
					bool isNum = false;
					// Attributes named InCondition followed by a number, such as InCondition3, all
					// turn back into a repeated InCondition element. The numeric suffix only keeps
					// the attribute names unique.
					if (orig.Name.IndexOf("InCondition") == 0)
					{
						try
						{
							// Substring(11) is the text after the 11-character "InCondition". If
							// it parses as an int, the attribute counts as numbered. An empty or
							// non-numeric suffix throws, is caught, and the name is kept as is.
							int.Parse(orig.Name.Substring(11));
							isNum = true;
						}
						catch (Exception)
						{
						}
					}

					if (isNum)
					{
						sb.Append("<InCondition val=\"");
					}
					else
					{
						sb.Append("<" + orig.Name + " val=\"");
					}

					string act = orig.Value;
					if (orig.Name == "FTag")
					{
						// "`'" is the empty font tag, which means falling back to the paragraph
						// encoding.
						if (act != "`'")
						{
							// The one or two characters of quoting are removed before the
							// comparison. The default-font name maps to the paragraph encoding
							// instead of a catalog lookup.
							if (act.Remove(act.Length - 1).Remove(0, 1) != "Default \\xa6  Font")
							{
								actEncoding = fontCatalog.getEncoding(act.Remove(act.Length - 1).Remove(0, 1));
							}
							else
							{
								actEncoding = actPgfEncoding;
							}
						}
						else
						{
							actEncoding = actPgfEncoding;
						}
					}

					if (orig.Name == "FEncoding")
						actEncoding = act.Remove(act.Length - 1).Remove(0, 1);

					if (act != null)
					{
						act = act.Replace("&", "&amp;");
						act = act.Replace("\"", "&quot;");
						act = act.Replace("<", "&lt;");
						act = act.Replace(">", "&gt;");
					}

					sb.Append(act);
					sb.Append("\"/>");
				}
			}

			sb.Append("</" + node + ">");

			return sb.ToString();
		}

		/// <summary>
		/// Processes the xref wrapper back to XRef element and write out the close XRef element.
		/// </summary>
		/// <param name="orig">The xref element.</param>
		/// <returns>The processed element and the close element.</returns>
		private string processXRef(XmlTextReader orig)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("<XRef>");

			int numOfAttributes = orig.AttributeCount;
			for (int i = 0; i < numOfAttributes; i++)
			{
				orig.MoveToNextAttribute();

				//The text attribute is not written out.
				if (orig.Name == "text")
				{
				}

				//The old markup comes from original element class="o" and class="c"
				else if (orig.Name == "Element")
				{
					// The Element attribute holds ready-made markup and is appended without
					// escaping.
					sb.Append(orig.Value);
				}

				//The old markup comes from original element class="o" and class="c"
				else
				{
					sb.Append("<" + orig.Name + " val=\"");
					string attributum = orig.Value;

					//Attribute values must be encoded to xml.
					attributum = attributum.Replace("&", "&amp;");
					attributum = attributum.Replace("\"", "&quot;");
					attributum = attributum.Replace("<", "&lt;");
					attributum = attributum.Replace(">", "&gt;");
					sb.Append(attributum);
					sb.Append("\"/>");
				}
			}

			// Every XRef is followed by an XRefEnd, so callers must not write one themselves.
			sb.Append("</XRef><XRefEnd val=\"\"/>");
			return sb.ToString();
		}

		/// <summary>
		/// Processes the PgfNumFormat element back to string and write out the element.
		/// </summary>
		/// <param name="orig">The PgfNumFormat element.</param>
		/// <returns>The processed element.</returns>
		private string processPgfNumFormat(XmlTextReader orig)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// This moves past the start tag. The loop ends on the first node named PgfNumFormat,
			// normally its end tag. This also assumes the start element is not empty.
			orig.Read();

			while (orig.Name != "PgfNumFormat")
			{
				switch (orig.NodeType)
				{
					case XmlNodeType.Text:
						sb.Append(processWhiteSpace(processText(orig.Value)));
						break;
					case XmlNodeType.Element:
						switch (orig.Name)
						{
							case "Char":
								// The doubled backslash in the literal yields the two characters
								// "\\" followed by t in the output.
								sb.Append("\\\\t");
								break;
							default:
								sb.Append(changeTagToPgfNumFormatElement(orig.Name));
								break;
						}
						break;
					case XmlNodeType.Whitespace:
						sb.Append(processWhiteSpace(orig.Value));
						break;
					default:
						// Comments, processing instructions and other node kinds inside the format
						// abort the conversion.
						throw new Exception("Invalid element in PgfNumFormat!");
				}
				orig.Read();
			}

			// Escaping happens last, over the whole buffer, so the "<" and ">" of the building
			// blocks end up as entities inside the val attribute.
			sb = sb.Replace("&", "&amp;");
			sb = sb.Replace("<", "&lt;");
			sb = sb.Replace("\"", "&quot;");
			sb = sb.Replace(">", "&gt;");

			return "<PgfNumFormat val=\"`" + sb.ToString() + "'\"/>";
		}

		/// <summary>
		/// Changes the element tags back to their string versions.
		/// </summary>
		/// <param name="tag">The tag element name.</param>
		/// <returns>The tag element string form.</returns>
		private string changeTagToPgfNumFormatElement(string tag)
		{
			switch (tag)
			{
				case "b":
					return "\\\\b";
				case "t":
					return "\\\\t";
				case "n":
					return "<n\\>";
				case "nplus":
					return "<n+\\>";
				case "n1":
					return "<n=1\\>";
				case "a":
					return "<a\\>";
				case "aplus":
					return "<a+\\>";
				case "a1":
					return "<a=1\\>";
				case "A":
					return "<A\\>";
				case "Aplus":
					return "<A+\\>";
				case "A1":
					return "<A=1\\>";
				case "r":
					return "<r\\>";
				case "rplus":
					return "<r+\\>";
				case "r1":
					return "<r=1\\>";
				case "R":
					return "<R\\>";
				case "Rplus":
					return "<R+\\>";
				case "R1":
					return "<R=1\\>";
				case "volnum":
					return "<$volnum\\>";
				case "chapnum":
					return "<$chapnum\\>";
				case "empty":
					return "< \\>";
				default:
					throw new Exception("Invalid PgfNumFormatElement!");
			}
		}

		/// <summary>
		/// Processes the VariableDef element back to string and write out the element.
		/// </summary>
		/// <param name="orig">The VariableDef element.</param>
		/// <returns>The processed element.</returns>
		private string processVariableDef(XmlTextReader orig)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			orig.Read();

			while (orig.Name != "VariableDef")
			{
				switch (orig.NodeType)
				{
					case XmlNodeType.Text:
						sb.Append(processWhiteSpace(processText(orig.Value)));
						break;
					case XmlNodeType.Element:
						switch (orig.Name)
						{
							case "Font":
								orig.MoveToFirstAttribute();
								string font = orig.Value;
								//Make encoding attribute reversion.
								font = font.Replace(">", "\\>");
								sb.Append("<" + font + "\\>");
								break;
							case "Char":
								sb.Append("\\\\t");
								break;
							default:
								sb.Append(changeTagToBildingBlock(orig));
								break;
						}
						break;
					case XmlNodeType.Whitespace:
						sb.Append(processWhiteSpace(orig.Value));
						break;
					default:
						throw new Exception("Invalid element in VariableDef");
				}
				orig.Read();
			}

			sb = sb.Replace("&", "&amp;");
			sb = sb.Replace("<", "&lt;");
			sb = sb.Replace("\"", "&quot;");
			sb = sb.Replace(">", "&gt;");

			return "<VariableDef val=\"`" + sb.ToString() + "'\"/>";
		}

		/// <summary>
		/// Processes special characters back and read in inner element parts.
		/// </summary>
		/// <param name="text">The original text data after special tag reversion.</param>
		/// <returns>Manipulated text data.</returns>
		private string processText(string text)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			//addindg the necessery special chars
			text = text.Replace("\\", "\\\\");
			text = text.Replace(">", "\\>");
			text = text.Replace("'", "\\q");

			// The trailing space ends the hexadecimal escape, as in "\x15 ".
			text = text.Replace("\u2011", "\\x15 ");
			text = text.Replace("\u00A0", "\\x11 ");
            // em space
            text = text.Replace("\u2003", "\\x14 ");

			//if MIF version 7
			for (int i = 0; i < text.Length; i++)
			{
				int ch = 0;
                // Only for version 7 is each character mapped through
                // CharConverter.convertToAscii. A negative result there means the character needs
                // encoding.
                if (ver == MifConverter.MifVersion.v7)
				{
					ch = CharConverter.convertToAscii(text[i]);
				}
				else
				{
					ch = text[i];
				}

				if (ch >= 0)
				{
					// Control characters other than tab, newline and carriage return are written
					// as uppercase hex escapes. For example, char 7 becomes "\x7 ".
					if (ch >= 32 || ch == '\t' || ch == '\n' || ch == '\r')
					{
						sb.Append(text[i]);
					}
					else
					{
						sb.Append("\\x" + ch.ToString("X") + " ");
					}
				}
				else
				{
					// The escape uses the byte from the current encoding, which the latest
					// paragraph tag, FTag or FEncoding set. Its hex here is lowercase.
					sb.Append("\\x" + CharConverter.encode(text[i], actEncoding).ToString("x") + " ");
				}
			}

			//return reverted form of text
			return sb.ToString();
		}

		/// <summary>
		/// Process white spaces back.
		/// </summary>
		/// <param name="text">Text to process whitespaces.</param>
		/// <returns>Manipulated text data.</returns>
		private string processWhiteSpace(string text)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\t')
				{
					// A tab becomes the two-backslash-t sequence, which is the same form Char
					// elements produce in these definitions.
					sb.Append("\\\\t");
				}
				else
				{
					sb.Append(text[i]);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Processes the xrefDef element back to string and write out the element.
		/// </summary>
		/// <param name="orig">The VariableDef element.</param>
		/// <returns>The processed element.</returns>
		private string processXRefDef(XmlTextReader orig)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			orig.Read();

			while (orig.Name != "XRefDef")
			{
				switch (orig.NodeType)
				{
					case XmlNodeType.Text:
						sb.Append(processWhiteSpace(processText(orig.Value)));
						break;
					case XmlNodeType.Element:
						switch (orig.Name)
						{
							case "Font":
								orig.MoveToFirstAttribute();
								string font = orig.Value;
								//The encoding attribute must not be written out.
								sb.Append("<" + font + "\\>");
								break;
							case "Char":
								sb.Append("\\\\t");
								break;
							default:
								sb.Append(changeTagToBildingBlock(orig));
								break;
						}
						break;
					case XmlNodeType.Whitespace:
						sb.Append(processWhiteSpace(orig.Value));
						break;
					default:
						throw new Exception("Invalid element is XRefDef");
				}
				orig.Read();
			}
			sb = sb.Replace("&", "&amp;");
			sb = sb.Replace("<", "&lt;");
			sb = sb.Replace("\"", "&quot;");
			sb = sb.Replace(">", "&gt;");
			return "<XRefDef val=\"`" + sb.ToString() + "'\"/>";
		}

		/// <summary>
		/// Reverses element tags representing a building block back to orog form.
		/// </summary>
		/// <param name="orige">The element.</param>
		/// <returns>The orig form of the building blocks.</returns>
		private string changeTagToBildingBlock(XmlTextReader orige)
		{
			string tag = orige.Name;

			//Reverting building block parameters.
			string par = "";
			// The optional par attribute becomes a bracketed suffix. For example, par="x" on
			// pagenumber gives "<$pagenum[x]\>".
			if (orige.MoveToAttribute("par"))
			{
				par = "[" + orige.Value + "]";
			}

			switch (tag)
			{
				//Numeric Documents
				case "pagenumber":
					return "<$pagenum" + par + "\\>";
				case "paratext":
					return "<$paratext" + par + "\\>";
				case "paratag":
					return "<$paratag" + par + "\\>";
				case "paranum":
					return "<$paranum" + par + "\\>";
				case "paranumonly":
					return "<$paranumonly" + par + "\\>";
				case "fullfilename":
					return "<$fullfilename" + par + "\\>";
				case "filename":
					return "<$filename" + par + "\\>";
				case "volnum":
					return "<$volnum" + par + "\\>";
				case "chapnum":
					return "<$chapnum" + par + "\\>";
				case "pagenumber-paratag-":
					// These compound names have no reverse form, so meeting one aborts the
					// conversion.
					throw new Exception("Invalid building block to change back!");
				case "paratag-paratag-":
					throw new Exception("Invalid building block to change back!");
				case "paratext-paratag-":
					throw new Exception("Invalid building block to change back!");
				case "paranum-paratag-":
					throw new Exception("Invalid building block to change back!");
				case "paranumonly-paratag-":
					throw new Exception("Invalid building block to change back!");
				//Numeric now documents
				case "lastpagenumber":
					return "<$lastpagenum" + par + "\\>";
				case "curpagenumber":
					return "<$curpagenum" + par + "\\>";
				//Time documents
				case "second":
					return "<$second" + par + "\\>";
				case "second00":
					return "<$second00" + par + "\\>";
				case "minute":
					return "<$minute" + par + "\\>";
				case "minute00":
					return "<$minute00" + par + "\\>";
				case "hour":
					return "<$hour" + par + "\\>";
				case "hour01":
					return "<$hour01" + par + "\\>";
				case "hour24":
					return "<$hour24" + par + "\\>";
				case "ampm":
					return "<$ampm" + par + "\\>";
				case "AMPM":
					return "<$AMPM" + par + "\\>";
				case "daynum":
					return "<$daynum" + par + "\\>";
				case "daynum01":
					return "<$daynum01" + par + "\\>";
				case "dayname":
					return "<$dayname" + par + "\\>";
				case "shortdayname":
					return "<$shortdayname" + par + "\\>";
				case "monthnum":
					return "<$monthnum" + par + "\\>";
				case "monthnum01":
					return "<$monthnum01" + par + "\\>";
				case "monthname":
					return "<$monthname" + par + "\\>";
				case "shortmonthname":
					return "<$shortmonthname" + par + "\\>";
				case "year":
					return "<$year" + par + "\\>";
				case "shortyear":
					return "<$shortyear" + par + "\\>";
				case "currenttime":
					return "<$currenttime" + par + "\\>";
				case "modificationtime":
					return "<$modificationtime" + par + "\\>";
				case "creationtime":
					return "<$creationtime" + par + "\\>";
				//Synthetic documents
				case "tblsheetnum":
					return "<$tblsheetnum" + par + "\\>";
				case "tblsheetcount":
					return "<$tblsheetcount" + par + "\\>";
				//Icon Documents
				case "paratext-Title-":
					throw new Exception("Invalid building block to change back!");
				case "paratext-Heading1-":
					throw new Exception("Invalid building block to change back!");
				//Other types of documents.
				case "SystemBB":
					// SystemBB writes its name attribute directly after "$" and ignores any par
					// value.
					orige.MoveToAttribute("name");
					return "<$" + orige.Value + "\\>";
				default:
					throw new Exception("Invalid building block during tagReversion");
			}
		}
	}
}
