/*
 * An XmlTextWriter that checks each closing tag against the element it closes. Every
 * WriteStartElement overload pushes the local name onto a TagStack, with the namespace map from
 * the last SetNamespaceList call. WriteEndElement(name) and WriteFullEndElement(name) pop only
 * when the name matches the top and throw otherwise. The parameterless overrides throw unless
 * Close has set isClosing. WriteRaw does not copy its text as it is: it wraps it in a helper
 * element that carries the open namespace declarations, reparses it with XmlTextReader and replays
 * each node through these same checked methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

namespace RentaZo.Common
{
	public class CloseTagValidatingXmlTextWriter : XmlTextWriter
	{
		/// <summary>
		/// Name of the wrapper element that WriteRaw adds; its start and end nodes are skipped when
		/// replaying, so it never reaches the output.
		/// </summary>
		private static String writerawAddedTag = "writerawaddedtag";

		TagStack tagStack = new TagStack();
		/// <summary>
		/// Set only in Close, letting the parameterless end-element overrides run once closing has
		/// begun.
		/// </summary>
		bool isClosing;
		/// <summary>
		/// Each pushed TagElement keeps a reference to this dictionary, so SetNamespaceList
		/// replaces it with a new one rather than clearing it.
		/// </summary>
		Dictionary<String, String> lastOpenTagNameSpaces = new Dictionary<string, string>();

		public CloseTagValidatingXmlTextWriter(StringWriter stringWriter)
			: base(stringWriter)
		{

		}

		public CloseTagValidatingXmlTextWriter(StreamWriter streamWriter)
			: base(streamWriter)
		{

		}

		public CloseTagValidatingXmlTextWriter(Stream w, Encoding encoding)
			: base(w, encoding)
		{

		}

		public CloseTagValidatingXmlTextWriter(string filename, Encoding encoding)
			: base(filename, encoding)
		{

		}

		/// <summary>
		/// Hides the base one-argument overload, which is not virtual, so the push happens only
		/// when called through this type.
		/// </summary>
		public void WriteStartElement(String localName)
		{
			this.tagStack.AddToStack(localName, lastOpenTagNameSpaces);
			base.WriteStartElement(null, localName, null);
		}

		public void WriteStartElement(String localName, String ns)
		{
			this.tagStack.AddToStack(localName, lastOpenTagNameSpaces);
			base.WriteStartElement(null, localName, ns);
		}

		public override void WriteStartElement(String prefix, String localName, String ns)
		{
			this.tagStack.AddToStack(localName, lastOpenTagNameSpaces);
			base.WriteStartElement(prefix, localName, ns);
		}

		public override void WriteEndElement()
		{
			if (!this.isClosing)
				throw new NotSupportedException(); // WriteEndElement shouldn't be used as it should be hidden
			base.WriteEndElement();
		}

		public override void WriteFullEndElement()
		{
			if (!this.isClosing)
				throw new NotSupportedException(); // WriteFullEndElement shouldn't be used as it should be hidden
			base.WriteFullEndElement();
		}

		/// <summary>
		/// Pops only when the name matches the top of the stack; on a mismatch the stack is
		/// unchanged and nothing is written.
		/// </summary>
		public void WriteEndElement(String localName)
		{
			if (!this.tagStack.TryToRemoveFromStack(localName))
				throw new Exception("Closing tag mismatch.");
			else
				base.WriteEndElement();
		}

		public void WriteFullEndElement(String name)
		{
			if (!this.tagStack.TryToRemoveFromStack(name))
				throw new Exception("Closing tag mismatch.");
			else
				base.WriteFullEndElement();
		}

		public override void WriteRaw(String data)
		{
			// Example: with xmlns:a="u" declared on an open ancestor, "<a:b/>" becomes
			// "<writerawaddedtag xmlns:a="u"><a:b/></writerawaddedtag>", so prefixes used in the
			// fragment resolve while it is reparsed.
			data = "<" + writerawAddedTag + this.tagStack.GetNecessaryNameSpaceDeclaration() + ">" + data + "</" + writerawAddedTag + ">";
			using (MemoryStream ms = new MemoryStream())
			{
				using (StreamWriter streamWriter = new StreamWriter(ms))
				{
					streamWriter.Write(data);
					streamWriter.Flush();
					ms.Position = 0;


					using (XmlTextReader reader = new XmlTextReader(new StreamReader(ms)))
					{
						// With no resolver, external DTDs or entities named in the fragment are
						// not fetched.
						reader.XmlResolver = null;
						while (!reader.EOF)
						{
							reader.Read();

							switch (reader.NodeType)
							{
								case XmlNodeType.XmlDeclaration: // "<?xml " <name> "version'="1.0">";
								case XmlNodeType.ProcessingInstruction:  // "<?" <name> <value> "?>";
									this.WriteProcessingInstruction(reader.Name, reader.Value);
									break;
								case XmlNodeType.EndElement:
									//Skip Added Tag
									if (reader.LocalName != CloseTagValidatingXmlTextWriter.writerawAddedTag)
									{
										// Replayed through the checked overload, so a fragment
										// that closes an element it did not open throws the
										// mismatch exception.
										this.WriteFullEndElement(reader.Name);
									}
									break;
								case XmlNodeType.EntityReference: // <name>;
								case XmlNodeType.Entity: // <NAME> "SYSTEM "<sysid> "PUBLIC "<pubid> "NDATA "<name>">
									this.WriteEntityRef(reader.Name);
									break;
								case XmlNodeType.CDATA:
									this.WriteCData(reader.Value);
									break;
								case XmlNodeType.Comment:
									this.WriteComment(reader.Value);
									break;
								case XmlNodeType.None:
									break;
								case XmlNodeType.DocumentType:
									String pubid = null;
									String sysid = null;
									String name = null;
									String subset = null;

									name = reader.Name;
									if (reader.MoveToAttribute("PUBLIC"))
										pubid = reader.Value;
									if (reader.MoveToAttribute("SYSTEM"))
										sysid = reader.Value;
									reader.MoveToElement();
									this.WriteDocType(name, pubid, sysid, subset);
									break;
								case XmlNodeType.Whitespace: // WhitespaceChars, created by XmlValidatingReader.WhitespaceHandling = None
								case XmlNodeType.SignificantWhitespace: // SignificantWhitespaceChars, created by XmlValidatingReader.WhitespaceHandling = None
									this.WriteWhitespace(reader.Value);
									break;
								case XmlNodeType.Text: // TextChars
									this.WriteString(reader.Value);
									break;
								case XmlNodeType.Element:
									String tagName = reader.Name;

									//Skip Added Tag
									if (tagName != (CloseTagValidatingXmlTextWriter.writerawAddedTag))
									{
										{
											// Must run before WriteStartElement so that the pushed
											// entry records this element's own xmlns attributes.
											this.SetNamespaceList(reader);
											this.WriteStartElement(tagName);
											while (reader.MoveToNextAttribute())
											{
												this.WriteAttributeString(reader.Name, reader.Value);
											}
											reader.MoveToElement();
											if (reader.IsEmptyElement)
											{
												// An empty element yields no EndElement node from
												// the reader, so it is closed here.
												this.WriteEndElement(tagName);
											}
										}
									}
									break;
								default:
									// Any node type not handled above throws.
									throw new ArgumentOutOfRangeException();
							}
						}
					}
				}
			}
		}

		public override void Close()
		{
			this.isClosing = true;
			base.Close();
		}

		public String GetNecessaryNameSpaceDeclaration()
		{
			return this.tagStack.GetNecessaryNameSpaceDeclaration();
		}

		public void SetNamespaceList(XmlTextReader orig)
		{
			lastOpenTagNameSpaces = new Dictionary<string, string>();
			if (orig.NodeType != XmlNodeType.Element)
				return;
			while (orig.MoveToNextAttribute())
			{
				if (orig.Name == "xmlns")
				{
					// The default namespace is stored under the empty key, which TagStack writes
					// back as a bare xmlns attribute.
					lastOpenTagNameSpaces.Add("", orig.Value);
				}
				else if (orig.Prefix == "xmlns")
				{
					lastOpenTagNameSpaces.Add(orig.LocalName, orig.Value);
				}
			}
			orig.MoveToElement();
		}

		public void SetDefaultNameSpaceListValues()
		{
			this.lastOpenTagNameSpaces = new Dictionary<string, string>();
		}
	}
}
