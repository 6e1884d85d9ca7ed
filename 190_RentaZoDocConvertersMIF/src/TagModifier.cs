using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.IO;
using RentaZo.Common;

namespace RentaZo.DocConverters.MIF {
	#region TagModifier class

	/// <summary>
	/// A megfelelő mif tagok linearizálását végzi el. 
	/// Ez csak akkor szükséges ha az adott mif tagnak van tartalma, ugyanugy mintha xml lenne,
	/// azaz van nyitó tag, tartalma, ez szükséges, ha a tartalom fontos információ.
	/// Ott kell alkalmazni, ahonnan ki akarjuk szedni a szöveget, vagy ahol a szöveg befolyásolja a kinyert adatot.
	/// Operates with streams of characters instead of tags. So all the processXXX functions take an <code> XmlTextReader </code> as 
	/// parameter and the section to process will be read from it.
	/// </summary>
	internal class TagModifier
	{
		/// <summary>
		/// One flag per open Para or TextLine, innermost last: true while a named font (written
		/// with tagtype "o") is open in that container, so the next font change first emits a
		/// closing font tag and the end of a Para closes it.
		/// </summary>
		private ArrayList fontOpened = new ArrayList();
		/// <summary>
		/// Looked up by FTag name for encodings, and walked by index to find the font switches
		/// written inside definition strings.
		/// </summary>
		private FormatCatalog fontCatalog;
		/// <summary>
		/// Keyed by paragraph tag name without its quote pair; gives each paragraph format's
		/// encoding and locked flag.
		/// </summary>
		private FormatCatalog pgfFontCatalog;
		/// <summary>
		/// Encoding from the latest PgfTag or FEncoding; a Font whose FTag is empty or the default
		/// font name falls back to it.
		/// </summary>
		private string actPgfEncoding;
		/// <summary>
		/// Encoding handed to the character converter for \x references; paragraph tags and fonts
		/// overwrite it as they are read, so the result depends on reading order.
		/// </summary>
		private string actEncoding;
		/// <summary>
		/// Set from PgfTag through the paragraph catalog and from PgfLocked elements.
		/// </summary>
		private bool actLocked;
		/// <summary>
		/// Decides what a HardHyphen character turns into in processChar.
		/// </summary>
		private MifConverterConfiguration.ForcedHyphenImportOptions fhie;
		StructureCatalog structureCatalog;

		/// <summary>
		/// Only the Framemaker7_5 value turns on \x conversion inside String text and index-marker
		/// text; definitions convert for every version.
		/// </summary>
		MifConverter.MifVersion ver = MifConverter.MifVersion.NotSupported;

		/// <summary>
		/// Shared list that messages are appended to; processDeepElement adds its message only if
		/// the list does not hold it yet.
		/// </summary>
		List<string> warnings;

		/// <summary>
		/// Class constructor.
		/// Linearization time.
		/// Operates on the file.
		/// </summary>
		/// <param name="origFile">Reader for the original file</param>
		/// <param name="modified">Write for the modified file</param>
		/// <param name="fontCatalog">Stores the names of the fonts</param>
		/// <param name="pgfFontCatalog">Stores the pgf code ids of the pgf fonts</param>
		public TagModifier(StreamReader origFile, StreamWriter modified, FormatCatalog fontCatalog, FormatCatalog pgfFontCatalog, bool breakBeforeHardReturn, MifConverter.MifVersion ver, MifConverterConfiguration.ForcedHyphenImportOptions fhie, StructureCatalog structureCatalog, List<string> warnings)
		{
			// All work is done here: the reader is drained to EOF and everything is written to
			// modified, so the catalogs and the warnings list must be ready before construction.
			this.fontCatalog = fontCatalog;
			this.pgfFontCatalog = pgfFontCatalog;
			this.ver = ver;
			this.warnings = warnings;
			this.fhie = fhie;

			this.structureCatalog = structureCatalog;

			// Every MIF value is expected to sit in attributes; loose text nodes abort the run
			// below.
			XmlTextReader orig = new XmlTextReader(origFile);
			// Keeps the reader from resolving external references found in the input.
			orig.XmlResolver = null;
			// True between a ParaLine start and its end; only then is an FNote turned into an
			// FNoteID reference.
			bool inScope = false;

			// paraOpened, processedElements, structure, anyParas and anyParaWriter are parallel
			// stacks with the innermost Para at index 0; the bottom entry (false, 0, 0, null,
			// modified) stands for the top level outside every Para and is never popped.
			List<bool> paraOpened = new List<bool>();
			paraOpened.Insert(0, false);

			//the number of processed elements(tags, characters) in the current paragraph
			List<int> processedElements = new List<int>();
			processedElements.Insert(0, 0);

			// Structure check per paragraph: 0 means nothing counted yet, -1 means a named font
			// came first and only tags followed, -2 means that font was then closed with nothing
			// after it; positive values mean something other than a font came first and values
			// below -2 mean something followed the closing font. Only -2 at the Para end renames
			// the font tags.
			List<int> structure = new List<int>();
			structure.Insert(0, 0);
			//this stack stores the paragraphs that are opened and
			//might contain a struct- tag in odd places if there are processedTypes in itn
			List<MemoryStream> anyParas = new List<MemoryStream>();
			// The bottom level needs no buffer, because top-level output goes straight to
			// modified.
			anyParas.Insert(0, null);
			List<StreamWriter> anyParaWriter = new List<StreamWriter>();
			anyParaWriter.Insert(0, modified);
			while (!orig.EOF) {
				orig.Read();
				StreamWriter actWrite;
				// Inside a Para, output goes to its buffer only once its first ParaLine has
				// started; before that the Para start tag and its format children such as PgfTag
				// go to the enclosing writer at index 1. At top level the stack holds one entry
				// and index 0 is the final output. The writer is picked before the node is
				// handled, so a Para start tag still lands in the enclosing writer.
				if (paraOpened[0] || paraOpened.Count == 1) {
					actWrite = anyParaWriter[0];
				}
				else {
					actWrite = anyParaWriter[1];
				}
				switch (orig.NodeType) {
					case XmlNodeType.Element:
						// Counting for the current paragraph skips ParaLine and TextRectID; String
						// is counted here too, and Font and String adjust structure in their own
						// cases. A counter of -1 means non-empty text was seen and counting has
						// stopped.
						if (paraOpened[0] && orig.Name != "ParaLine" && orig.Name != "TextRectID") {
							if (processedElements[0] != -1)
								processedElements[0]++;
							if (orig.Name != "Font" && orig.Name != "String") {
								if (structure[0] >= 0)
									structure[0]++;
								if (structure[0] <= -2)
									structure[0] -= 5;
							}
						}
						switch (orig.Name) {
							// Definition elements are replaced by the markup their helper builds
							// from the element's value.
							case "XRefDef":
								actWrite.Write(processXRefDef(orig));
								break;
							case "VariableDef":
								actWrite.Write(processVariableDef(orig));
								break;
							case "PgfNumFormat":
								actWrite.Write(processPgfNumFormat(orig));
								break;
							// ParaLine tags are never written, so the lines of a paragraph are
							// joined; setting paraOpened[0] sends the rest of this Para into its
							// buffer.
							case "ParaLine":
								//possible FNote placement
								inScope = true;
								paraOpened[0] = true;
								break;
							// Non-empty text in a started paragraph stops element counting and
							// moves structure out of the marked states, e.g. -1 becomes -6, so a
							// font that wraps text is never marked.
							case "String": {
									string str = processString(orig);
									actWrite.Write(str);
									if (string.IsNullOrEmpty(str) || !paraOpened[0])
										break;
									processedElements[0] = -1;
									if (structure[0] >= 0)
										structure[0]++;
									else
										structure[0] -= 5;
									break;
								}
							case "XRef":
								actWrite.Write(processXRef(orig));
								break;
							// processFont returns "", an opening tag, a lone closing tag, or a
							// closing tag followed by an opening one. A lone close after -1 gives
							// -2; a result without the closing tag while structure is still 0
							// gives -1; every other combination gives 5, so only one font around
							// nothing but tags can stay marked.
							case "Font": {
									string str = processDeepElement(orig);
									if (str.Contains("<Font tagtype=\"c\"/>")) {
										if (str.Length > "<Font tagtype=\"c\"/>".Length) {
											structure[0] = 5;
										}
										else if (structure[0] == -1) {
											structure[0] = -2;
										}
										else
											structure[0] = 5;
									}
									else {
										if (structure[0] < 0)
											structure[0] = 5;
										else if (structure[0] > 0)
											structure[0] = 5;
										else
											structure[0] = -1;
									}
									actWrite.Write(str);
								}
								break;
							// Conditional, Marker and Variable each come back as one empty element
							// built from their children.
							case "Conditional":
								actWrite.Write(processDeepElement(orig));
								break;
							case "Marker":
								actWrite.Write(processDeepElement(orig));
								break;
							case "Variable":
								actWrite.Write(processDeepElement(orig));
								break;
							// The flag decides whether a HardReturn is preceded by a break marker
							// tag.
							case "Char":
								actWrite.Write(processChar(orig, breakBeforeHardReturn));
								break;
							default:
								//PgfTag, FEncoding and PgfLocked are not processed in the processDeepElement function...
								if (orig.Name == "PgfTag") {
									//<PgfTag val="`ParagraphII'"/>
									string newPgfTag = "<PgfTag val=\"";
									orig.MoveToFirstAttribute();
									string aString = orig.Value; // `ParagraphII'
									aString = aString.Replace("&", "&amp;");
									aString = aString.Replace("\"", "&quot;");
									aString = aString.Replace("<", "&lt;");
									aString = aString.Replace(">", "&gt;");
									newPgfTag += aString + "\"/>";

									// The value is written escaped again, then its first and last
									// characters (the quote pair shown above) are cut off to give
									// the catalog key; the paragraph encoding becomes both the
									// fallback and the current encoding.
									string pgfCodeId = orig.Value; // `ParagraphII'
									pgfCodeId = pgfCodeId.Remove(0, 1);
									pgfCodeId = pgfCodeId.Remove(pgfCodeId.Length - 1); // ParagraphII
									actWrite.Write(newPgfTag);
									actPgfEncoding = pgfFontCatalog.getEncoding(pgfCodeId);
									actEncoding = actPgfEncoding;
									actLocked = pgfFontCatalog.getLocked(pgfCodeId);
								}
								else if (orig.Name == "FEncoding") {
									string newTag = "<FEncoding val=\"";
									orig.MoveToFirstAttribute();
									string aString = orig.Value; // \\xbe
									aString = aString.Replace("&", "&amp;");
									aString = aString.Replace("\"", "&quot;");
									aString = aString.Replace("<", "&lt;");
									aString = aString.Replace(">", "&gt;");
									newTag += aString + "\"/>";

									// Same handling as PgfTag, but only the encoding is taken from
									// the paragraph catalog for the stripped value.
									string codeId = orig.Value; // \\xbe
									codeId = codeId.Remove(0, 1);
									codeId = codeId.Remove(codeId.Length - 1);
									actWrite.Write(newTag);
									actPgfEncoding = pgfFontCatalog.getEncoding(codeId);
									actEncoding = actPgfEncoding;
								}
								else if (orig.Name == "PgfLocked") {
									string newPgfTag = "<PgfLocked val=\"";
									orig.MoveToFirstAttribute();
									string aString = orig.Value; // `Yes'
									aString = aString.Replace("&", "&amp;");
									aString = aString.Replace("\"", "&quot;");
									aString = aString.Replace("<", "&lt;");
									aString = aString.Replace(">", "&gt;");
									newPgfTag += aString + "\"/>";

									string pgfCodeId = orig.Value; // `Yes'
									actWrite.Write(newPgfTag);
									actLocked = pgfCodeId == "Yes" ? true : false;
								}
								else if (inScope && orig.Name == "FNote" && orig.MoveToFirstAttribute()) {
									actWrite.Write("<FNoteID val=\"" + orig.Value + "\"/>");
								}
								else {
									// A Para start pushes a fresh entry on every paragraph stack;
									// its buffer starts receiving content once its ParaLine
									// starts.
									if (orig.Name == "Para") {
										paraOpened.Insert(0, false);
										anyParas.Insert(0, new MemoryStream());
										anyParaWriter.Insert(0, new StreamWriter(anyParas[0]));
										processedElements.Insert(0, 0);
										structure.Insert(0, 0);
									}
									// Para and TextLine each get their own font-open flag, so a
									// font left open in one does not carry into the next.
									if (orig.Name == "Para" || orig.Name == "TextLine") {
										fontOpened.Add(false);
									}
									// IsEmptyElement is read before the attribute loop, because
									// after MoveToAttribute the reader sits on an attribute node.
									bool isEmptyTag = orig.IsEmptyElement;
									actWrite.Write("<" + orig.Name);
									int l = orig.AttributeCount;
									for (int i = 0; i < l; i++) {
										orig.MoveToAttribute(i);
										actWrite.Write(" " + orig.Name + "=\"");
										string aString = orig.Value;
										// The reader hands back decoded values, so &, ", < and >
										// are escaped again to keep the output well formed.
										for (int charCount = 0; charCount < aString.Length; charCount++) {
											char c = aString[charCount];
											switch (c) {
												case '&':
													actWrite.Write("&amp;");
													break;
												case '\"':
													actWrite.Write("&quot;");
													break;
												case '<':
													actWrite.Write("&lt;");
													break;
												case '>':
													actWrite.Write("&gt;");
													break;
												default:
													actWrite.Write(c);
													break;
											}
										}
										actWrite.Write("\"");
									}
									if (isEmptyTag) {
										actWrite.Write("/");
									}
									actWrite.Write(">");
								}
								break;
						}
						break;
					case XmlNodeType.Whitespace:
						actWrite.Write(orig.Value);
						break;
					case XmlNodeType.SignificantWhitespace:
						actWrite.Write(orig.Value);
						break;
					// Loose text means the input is not in the expected attribute-only form, so
					// the conversion stops.
					case XmlNodeType.Text:
						throw new Exception("Error in mif linearization");
					case XmlNodeType.EndElement:
						// An end tag inside a started paragraph also counts as an element; a Font
						// end after -1 gives -2, any other end tag moves -2 or lower to 5 and
						// leaves -1 unchanged.
						if (paraOpened[0] && orig.Name != "Para" && orig.Name != "ParaLine") {
							if (processedElements[0] != -1)
								processedElements[0] += 1;
							if (orig.Name == "Font") {
								if (structure[0] == -1) {
									structure[0] = -2;
								}
							}
							else {
								if (structure[0] >= 0)
									structure[0]++;
								if (structure[0] <= -2)
									structure[0] = 5;
							}
						}
						switch (orig.Name) {
							case "ParaLine":
								inScope = false;
								break;
							default:
								string fin = null; int tmp;
								// The buffer is flushed and read back into fin before the writer
								// and stream are disposed; removing the top entries first makes
								// anyParaWriter[0] the enclosing writer that receives fin below.
								if (orig.Name == "Para") {
									paraOpened.RemoveAt(0);
									StreamWriter set = anyParaWriter[0];
									set.Flush();
									anyParaWriter.RemoveAt(0);
									MemoryStream set1 = anyParas[0];
									set1.Position = 0;
									anyParas.RemoveAt(0);
									fin = new StreamReader(set1).ReadToEnd();
									set.Dispose();
									set1.Dispose();
								}
								// A font still open when a Para ends is closed inside fin, counted
								// as one more element and treated as a closing font for the
								// structure check; for a TextLine only its flag is popped.
								if (orig.Name == "Para" || orig.Name == "TextLine") {
									if ((bool)fontOpened[fontOpened.Count - 1] == true && orig.Name == "Para") {
										//the default fonttag cannot be opened at the end of a paragraph or textline.
										fin += "<Font tagtype=\"c\"/>";
										if (processedElements[0] != -1)
											processedElements[0]++;
										if (structure[0] == -1) {
											structure[0] = -2;
										}
										else
											structure[0] = 5;
									}
									fontOpened.RemoveAt(fontOpened.Count - 1);
								}

								if (orig.Name == "Para") {
									// Exactly one counted element and no text: the first tag in
									// fin gets the struct- prefix, skipping one leading
									// TextRectID, so "<TextRectID val=\"3\"/><Marker .../>"
									// becomes "<TextRectID val=\"3\"/><struct-Marker .../>".
									if (processedElements[0] == 1) {
										//if only a fonttag and a marker is contained
										tmp = fin.IndexOf('<');
										if (fin.IndexOf("<TextRectID") == tmp)//TextRectID
											tmp = fin.IndexOf('<', tmp + 1);
										fin = fin.Insert(tmp + 1, "struct-");
									}
									if (structure[0] == -2) {
										//Use Dagger Fonttags to mark structures
										tmp = fin.IndexOf("<Font");
										int end = fin.LastIndexOf("<Font tagtype=\"c\"/>");
										// The later position is changed first so that tmp, which
										// lies before it, still points at the first font tag; both
										// tags then read <struct-Font ...>.
										fin = fin.Insert(end + 1, "struct-");
										fin = fin.Insert(tmp + 1, "struct-");
									}
									// The buffered content and the Para end tag go to the
									// enclosing writer, then the counter and structure entries of
									// this paragraph are popped.
									anyParaWriter[0].Write(fin);
									processedElements.RemoveAt(0);
									structure.RemoveAt(0);
									anyParaWriter[0].Write("</" + orig.Name + ">");
								}
								else {
									// Other end tags go to the writer chosen for this node.
									actWrite.Write("</" + orig.Name + ">");
								}
								break;
						}
						break;
					case XmlNodeType.None:
					case XmlNodeType.EndEntity:
					case XmlNodeType.XmlDeclaration:
						break;
				}
			}
			// Flushes the final writer; the paragraph buffers were already written into it and
			// disposed at their Para ends.
			modified.Flush();
			orig.Close();
		}

		/// <summary>
		/// Processes an element that contains a character.
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string processChar(XmlTextReader orig, bool breakBeforeHardReturn)
		{
			// The first attribute holds the character name; named symbols become numeric character
			// references and HardReturn becomes an empty HardRet tag.
			string ret = "";
			orig.MoveToFirstAttribute();
			switch (orig.Value) {
				case "Cent":
					ret = "&#x00a2;";
					break;
				case "Pound":
					ret = "&#x00a3;";
					break;
				case "Yen":
					ret = "&#x00a5;";
					break;
				case "EnDash":
					ret = "&#x2013;";
					break;
				case "EmDash":
					ret = "&#x2014;";
					break;
				case "Dagger":
					ret = "&#x2020;";
					break;
				case "DoubleDagger":
					ret = "&#x2021;";
					break;
				case "Bullet":
					ret += "&#x2022;";
					break;
				case "HardReturn":
					if (breakBeforeHardReturn) {
						ret += "<HardReturnCharBreak/>";
					}
					ret += "<HardRet/>";
					break;
				// Names without Hyphen pass through as a Char tag. Of the names with Hyphen,
				// DiscHyphen becomes a tag and HardHyphen follows the import option, where none
				// leaves the empty string; any other name containing Hyphen also yields an empty
				// string.
				default:
					if (orig.Value.IndexOf("Hyphen") < 0)
						ret = "<Char val=\"" + orig.Value + "\"/>";
					else
						if (orig.Value.IndexOf("DiscHyphen") >= 0)
							ret = "<DiscHyphen/>";
						else if (orig.Value.IndexOf("HardHyphen") >= 0) {
							switch (fhie) {
								case (MifConverterConfiguration.ForcedHyphenImportOptions.none):
									break;
								case (MifConverterConfiguration.ForcedHyphenImportOptions.AsNormalHyphen):
									ret = MIFCommon.HardHyphenChar.ToString();
									break;
								case (MifConverterConfiguration.ForcedHyphenImportOptions.AsTag):
									ret = "<Char val=\"HardHyphen\"/>";
									break;
							}
						}
					break;
			}
			return ret;
		}
		/// <summary>
		/// Processes an element that contains a section in a defined language
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string processFont(XmlTextReader orig, bool maintinFontOpenedCatalog = true)
		{
			// Stays "dummy" unless an FTag child is read, so a Font without FTag is written with
			// name="dummy".
			string langName = "dummy";
			// count is the number of children read; locked and pageFontCode record whether FLocked
			// and FTag were among them.
			int count = 0;
			bool locked = false, pageFontCode = false;
			StringBuilder retB = new StringBuilder();
			string elementName = orig.Name;
			retB.Append("<" + orig.Name);

			// An empty Font element has no children, so only the font-open handling below applies
			// and it is written as an opening font named "dummy".
			if (!orig.IsEmptyElement) {
				orig.Read(); //reading the next attribute or the next tag in empty font tags

				// Each child must carry exactly one attribute, which becomes an attribute on the
				// single output tag; the loop stops on the Font end element and the main loop's
				// next Read moves past it.
				while (orig.Name != elementName && ! /*possible infinit loop*/ orig.EOF) {
					string attName = orig.Name;
					string temp = " ";
					temp += attName;
					temp += "=\"";
					if (orig.AttributeCount == 1) //in case of 2 or more attribute we let it run into exeption or infinit loop
					{
						orig.MoveToFirstAttribute();
						string aString = orig.Value;

						// The FTag value loses its quote pair to give the font name, e.g.
						// `Emphasis' gives Emphasis, while empty quotes give an empty name.
						if (attName == "FTag") {
							pageFontCode = true;
							langName = aString.Remove(aString.Length - 1).Remove(0, 1);
						}
						if (attName == "FLocked") {
							locked = true;
						}
						// The encoding follows the font: an empty tag or the default font name
						// fall back to the paragraph encoding, any other name is looked up in
						// fontCatalog.
						if (attName == "FTag") {
							if (aString != "`'") {
								if (aString.Remove(aString.Length - 1).Remove(0, 1) != "Default \\xa6  Font") {
									actEncoding = fontCatalog.getEncoding(aString.Remove(aString.Length - 1).Remove(0, 1));
								}
								else {
									actEncoding = actPgfEncoding;
								}
							}
							else {
								actEncoding = actPgfEncoding;
							}
						}
						// FEncoding sets the encoding directly from its unquoted value; with both
						// FTag and FEncoding present, the later child wins.
						if (attName == "FEncoding") {
							actEncoding = aString.Remove(aString.Length - 1).Remove(0, 1);
						}
						aString = aString.Replace("&", "&amp;");
						aString = aString.Replace("\"", "&quot;");
						aString = aString.Replace("<", "&lt;");
						aString = aString.Replace(">", "&gt;");
						temp += aString;
					}
					else
						throw new Exception("To many attributes of a deep element tag in MIF!");
					temp += "\"";
					count++;
					retB.Append(temp);
					orig.Read();
				}
			}
			if (orig.EOF) {
				throw new CorruptedMifException();
			}
			// An empty FTag plus FLocked and nothing else is a return to the paragraph font: it
			// becomes a lone closing tag, or nothing at all when no named font is open.
			if (langName == "" && count == 2 && locked && pageFontCode) {
				//it is valid
				//but it is a waste to write
				if (!(bool)fontOpened[fontOpened.Count - 1])
					return "";
				if (maintinFontOpenedCatalog)
					fontOpened[fontOpened.Count - 1] = false;
				return "<Font tagtype=\"c\"/>";
			} //special tags


			// Opening a named font while one is open closes the old one first, so at most one
			// stays open per container; after an open font, <Font><FTag val="`Bold'"/></Font>
			// yields <Font tagtype="c"/><Font FTag="`Bold'" name="Bold" tagtype="o"/>.
			if ((bool)fontOpened[fontOpened.Count - 1]== true) {
				retB.Insert(0, "<Font tagtype=\"c\"/>");
			}

			langName = langName.Replace("&", "&amp;");
			langName = langName.Replace("\"", "&quot;");
			langName = langName.Replace("<", "&lt;");
			langName = langName.Replace(">", "&gt;");
			retB.Append(" name=\"" + langName + "\"");
			retB.Append(" tagtype=\"o\"");
			retB.Append("/>");
			// With maintinFontOpenedCatalog false, used for fonts inside an XRef, the flag stays
			// as it was and only the encoding change remains.
			if (maintinFontOpenedCatalog)
				fontOpened[fontOpened.Count - 1] = true;
			//fontname needed instead of the content of Ftag
			return retB.ToString();
		}

		/// <summary>
		/// Processes an element that contains a section with a marker
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string processMarker(XmlTextReader orig)
		{
			string markerType = ""; //modifications are needed to index markers

			StringBuilder retB = new StringBuilder();
			string elementName = orig.Name;
			retB.Append("<" + orig.Name);
			// Reads the first child; children with one attribute become attributes, an Element
			// child of a Marker is stored in structureCatalog and referenced by its id, and
			// anything else throws.
			orig.Read(); //reading the next attribute or the next tag in empty tags

			while (orig.Name != elementName && ! /*possible infinit loop*/ orig.EOF) {
				bool containsStruct = false;

				if (orig.AttributeCount == 1) //in case of 2 or more attribute we let it run into exeption or infinit loop
				{
					string attName = orig.Name;
					string temp = " ";
					temp += attName;
					temp += "=\"";
					orig.MoveToFirstAttribute();
					string aString = orig.Value;
					if (attName == "MTypeName")
						markerType = aString.Remove(aString.Length - 1).Remove(0, 1); // \`<FontName>str' -> str

					aString = aString.Replace("&", "&amp;");
					aString = aString.Replace("\"", "&quot;");
					aString = aString.Replace("<", "&lt;");
					aString = aString.Replace(">", "&gt;");

					temp += aString;
					temp += "\"";

					retB.Append(temp);
				} else if (elementName == "Marker" && orig.Name == "Element") {
					// The loop skips its own Read after this call, so the next test uses wherever
					// CatalogizeStructure leaves the reader.
					string id = structureCatalog.CatalogizeStructure(orig);
					containsStruct = true;
					retB.Append(" strucId0=\"" + id + "\"");
				} else
					throw new Exception("To many attributes of a deep element tag in MIF!");

				if (!containsStruct)
					orig.Read();
			}
			if (orig.EOF) {
				throw new CorruptedMifException();
			}
			retB.Append("/>");
			// For index markers, MText is renamed IText and its quoted text, from the first
			// backquote after it to the next apostrophe, is unquoted and gets \x references and
			// escapes resolved; tags cannot sit inside an attribute, so tabs become plain tab
			// characters.
			if (markerType == "Index" || markerType == "IndxMainRef") {
				retB.Replace(" MText=\"", " IText=\"");
				string tempString = retB.ToString();
				int key1 = tempString.IndexOf('`', tempString.IndexOf(" IText=\""));
				int key2 = tempString.IndexOf('\'', key1);
				string textToReplace = tempString.Substring(key1, key2 - key1 + 1);

				string replacedText = textToReplace.Remove(textToReplace.Length - 1).Remove(0, 1);
				// removing the quotes
				replacedText = replaceFrameRomanEntities(replacedText);
				replacedText = replaceEscapeSequences(replacedText, false); // at second call remain the character references (if any)

				//finally replace them with this modified index marker's text
				retB = retB.Replace(textToReplace, replacedText);
			}
			return retB.ToString();
		}

		/// <summary>
		/// Processes an element that contains a section with a deep element, e.g Conditional, Marker
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string processDeepElement(XmlTextReader orig)
		{
			if (orig.Name == "Font") {
				return processFont(orig);
			}
			if (orig.Name == "Marker") {
				return processMarker(orig);
			}

			int count = 0; //font elements in conditional are named to InCondition1 InCondition2
			StringBuilder retB = new StringBuilder();
			string elementName = orig.Name;
			retB.Append("<" + orig.Name);
			orig.Read(); //reading the next attribute or the next tag in empty tags

			// Children with one attribute become attributes; InCondition children are numbered
			// InCondition1, InCondition2 and so on so that no attribute name repeats.
			while (orig.Name != elementName && ! /*possible infinit loop*/ orig.EOF) {
				string attName = orig.Name;
				string temp = " ";
				if (attName == "InCondition") {
					count++;
					temp = temp + attName + count.ToString();
				} else
					temp += attName;
				temp += "=\"";
				if (orig.AttributeCount == 1)
				{
					orig.MoveToFirstAttribute();
					string aString = orig.Value;
					// Same encoding rule as in processFont: empty tag or default font name fall
					// back to the paragraph encoding, other names go through fontCatalog.
					if (attName == "FTag") {
						if (aString != "`'") {
							if (aString.Remove(aString.Length - 1).Remove(0, 1) != "Default \\xa6  Font") {
								actEncoding = fontCatalog.getEncoding(aString.Remove(aString.Length - 1).Remove(0, 1));
							}
							else {
								actEncoding = actPgfEncoding;
							}
						}
						else {
							actEncoding = actPgfEncoding;
						}
					}
					if (attName == "FEncoding") {
						actEncoding = aString.Remove(aString.Length - 1).Remove(0, 1);
					}

					aString = aString.Replace("&", "&amp;");
					aString = aString.Replace("\"", "&quot;");
					aString = aString.Replace("<", "&lt;");
					aString = aString.Replace(">", "&gt;");

					temp += aString;
					temp += "\"";

					retB.Append(temp);
					orig.Read();
				}
				else {
					// A child with no or several attributes is skipped whole; ReadOuterXml already
					// leaves the reader on the following node, so no Read follows, and the warning
					// goes into the list only if it is not there yet.
					orig.ReadOuterXml();
					var modifiedMif2WarningText = RentaZoResourceManager.Instance.GetString("DocConverters.MIF.ContentModifiedSuggestMIF2");
					if (!warnings.Contains(modifiedMif2WarningText)) {
						warnings.Add(modifiedMif2WarningText);
					}
				}
			}
			if (orig.EOF) {
				throw new CorruptedMifException();
			}
			retB.Append("/>");
			return retB.ToString();
		}

		/// <summary>
		/// Processes an element that contains a string
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string processString(XmlTextReader orig)
		{
			// The first attribute's value loses its quote pair, e.g. `abc' becomes abc, before the
			// text processing.
			orig.MoveToNextAttribute();
			string ret = orig.Value;
			ret = ret.Remove(0, 1);
			ret = ret.Remove(ret.Length - 1);
			return processText(ret);
		}

		/// <summary>
		/// Processes the text of a string
		/// </summary>
		/// <param name="ret">the text of the string</param>
		/// <returns>the text with the modifications</returns>
		private string processText(string ret)
		{
			// Escaping runs first so that the &# references added by the \x conversion are not
			// escaped again; quotes are left alone because the result is element content.
			ret = ret.Replace("&", "&amp;");
			ret = ret.Replace("<", "&lt;");
			ret = ret.Replace(">", "&gt;");

			ret = replaceFrameRomanEntities(ret);
			ret = replaceEscapeSequences(ret, true);

			// Escape handling turns \> back into a raw >, so any ]]> that forms is broken up by
			// writing its second bracket as a reference, since ]]> may not appear in XML content.
			ret = ret.Replace("]]>", "]&#x005d;>");

			return ret;
		}

		/// <summary>
		/// Turns each unescaped \x hex reference into a decimal character reference through
		/// CharConverter with the current encoding, only for the Framemaker7_5 version; other
		/// versions get the text back unchanged.
		/// </summary>
		private string replaceFrameRomanEntities(string ret) {
			if (ver == MifConverter.MifVersion.Framemaker7_5) {
				//Framemaker 7.x roman conversion
				for (int key = ret.IndexOf("\\x"); key >= 0; key = ret.IndexOf("\\x", key + 1)) {
					// Counts the backslashes right before the \x; an odd count means its backslash
					// is itself escaped. In the three characters \\x the match is at index 1 with
					// one backslash before it, so it is left for the backslash collapse later. A
					// match at index 0 skips the count.
					int slashCount = 0;
					if (key - slashCount != 0)
						while (ret[key - (slashCount + 1)] == '\\') {
							slashCount++;
							if (key - slashCount == 0)
								break;
						}
					if (slashCount % 2 == 0) {
						// The hex digits run from after \x up to the next space; that space
						// belongs to the reference and is removed with it, and the search resumes
						// after the inserted reference.
						int result = int.Parse(ret.Substring(key + 2, ret.IndexOf(' ', key) - (key + 2)), NumberStyles.HexNumber);
						int utf8 = CharConverter.convert(result, actEncoding);
						ret = ret.Remove(key, ret.IndexOf(' ', key) - key + 1);
						ret = ret.Insert(key, "&#" + utf8.ToString() + ";");
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Resolves MIF backslash escapes in order: \&gt; (already turned into \&amp;gt; by the
		/// callers' escaping), then \q and \Q, then a doubled backslash into one; quotes come
		/// before the collapse so their backslash counting still sees the original pairs. Tabs
		/// become a Char tag when tags are allowed, otherwise a tab character.
		/// </summary>
		private string replaceEscapeSequences(string ret, bool canUseTags) {
			ret = ret.Replace("\\&gt;", ">"); //&gt;
			ret = replaceEscapedQuotationMarks(ret);
			ret = ret.Replace("\\\\", "\\"); //Backslash

			if (canUseTags) {
				ret = ret.Replace("\\t", "<Char val=\"Tab\"/>"); //Tabulation
			} else {
				ret = ret.Replace("\\t", "\t"); //Tabulation
			}
			return ret;
		}

		/// <summary>
		/// \q becomes an apostrophe and \Q a backquote.
		/// </summary>
		private string replaceEscapedQuotationMarks(string text) {
			text = replaceEscapedQuotationMarks(text, "\\q", "'");
			text = replaceEscapedQuotationMarks(text, "\\Q", "`");
			return text;
		}

		/// <summary>
		/// Splits on the escape and joins the pieces again: if the piece on the left ends in an odd
		/// number of backslashes, the escape's backslash is itself escaped and the sequence is
		/// kept. For x\\qy the pieces are x\ and y; the one trailing backslash keeps \q, giving
		/// x\\qy unchanged.
		/// </summary>
		private string replaceEscapedQuotationMarks(string text, string escapedValue, string replacedValue) {
			if (!text.Contains(escapedValue))
				return text;

			StringBuilder result = new StringBuilder();
			string[] aux = text.Split(new string[] { escapedValue }, StringSplitOptions.None);

			if (aux.Length < 1)
				result.Append(replacedValue);
			else {
				result.Append(aux[0]);
				for (int i = 1; i < aux.Length; i++) {
					if (oddNumberOfBackSlashesAtEnd(aux[i - 1]))
						result.Append(escapedValue);
					else
						result.Append(replacedValue);

					result.Append(aux[i]);
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Counts the run of backslashes at the end; empty text gives zero, which is even.
		/// </summary>
		private bool oddNumberOfBackSlashesAtEnd(string text) {
			int backSlashCount = 0;
			for (int i = text.Length - 1; i >= 0; i--) {
				if (text[i] != '\\')
					break;
				else
					backSlashCount++;
			}
			return backSlashCount%2 != 0;
		}

		/// <summary>
		/// Processes XRefs
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string processXRef(XmlTextReader orig)
		{
			// ret gathers attributes and txt the displayed text while the loop walks the XRef
			// content up to the XRefEnd element; the result is one empty XRef tag with the text
			// attribute first.
			string ret = "";
			string txt = "";
			orig.Read();

			while (orig.Name != "XRefEnd" && ! /*infinit loop*/ orig.EOF) {
				switch (orig.Name) {
					case "Unique":
					case "XRefName":
					case "XRefLastUpdate":
					case "XRefLocked":
					case "XRefSrcText":
					case "XRefSrcFile":
					case "XRefSrcIsElem":
						// These children pass their first attribute on as an attribute of the same
						// name.
						ret = ret + " " + orig.Name + "=\"";
						orig.MoveToNextAttribute();
						string aString = orig.Value;
						aString = aString.Replace("&", "&amp;");
						aString = aString.Replace("\"", "&quot;");
						aString = aString.Replace("<", "&lt;");
						aString = aString.Replace(">", "&gt;");
						ret = ret + aString + "\"";
						break;
					case "Element":
						// An Element child is serialized as markup and then escaped so it fits
						// inside one attribute value.
						ret = ret + " " + orig.Name + "=\"";
						aString = getWholeTagInString(orig);
						aString = aString.Replace("&", "&amp;");
						aString = aString.Replace("\"", "&quot;");
						aString = aString.Replace("<", "&lt;");
						aString = aString.Replace(">", "&gt;");
						ret = ret + aString + "\"";
						break;
					case "String":
						txt += processString(orig);
						break;
					case "Char":
						// Passing false means a HardReturn never gets the break marker inside
						// cross-reference text.
						txt += processChar(orig, false);
						break;
					case "Font":
						// The returned tag is dropped; the call only updates the encoding used by
						// the following String and Char conversions and leaves the font-open flags
						// alone.
						processFont(orig, false);
						break;
				}
				orig.Read();
			}
			if (orig.EOF) {
				throw new CorruptedMifException();
			}

			string escapedText = txt;
			// processString output is escaped a second time because it now sits inside an
			// attribute value, e.g. "&amp;" becomes "&amp;amp;".
			escapedText = escapedText.Replace("&", "&amp;");
			escapedText = escapedText.Replace("\"", "&quot;");
			escapedText = escapedText.Replace("<", "&lt;");
			escapedText = escapedText.Replace(">", "&gt;");
			// Inserting at position 0 twice puts the tag name before the text attribute, giving
			// <XRef text="..." followed by the other attributes.
			ret = ret.Insert(0, " text=\"" + escapedText + "\"");
			ret = ret.Insert(0, "<XRef");
			ret = ret + "/>";
			return ret;
		}

		/// <summary>
		/// Handles a unsupported deep element by returning the original text between the openning tag and
		/// the coresponding closing tag
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string getWholeTagInString(XmlTextReader orig)
		{
			// The start tag is written without its attributes; descendants are copied with
			// re-escaped attributes until the reader reaches a node with the same name, which
			// closes the string.
			StringBuilder ret = new StringBuilder();
			ret.Append("<" + orig.Name + ">");
			string stTagName = orig.Name;
			orig.Read();
			while (orig.Name != stTagName) {
				switch (orig.NodeType) {
					case XmlNodeType.Element:
						bool isEmptyTag = orig.IsEmptyElement;
						string aString = "<" + orig.Name;
						int l = orig.AttributeCount;
						for (int i = 0; i < l; i++) {
							orig.MoveToAttribute(i);
							aString = aString + " " + orig.Name + "=\"";
							string temp = orig.Value;
							temp = temp.Replace("&", "&amp;");
							temp = temp.Replace("\"", "&quot;");
							temp = temp.Replace("<", "&lt;");
							temp = temp.Replace(">", "&gt;");
							aString = aString + temp + "\"";
						}
						if (isEmptyTag) {
							aString += "/";
						}
						aString += ">";
						ret.Append(aString);
						break;
					case XmlNodeType.EndElement:
						ret.Append("</" + orig.Name + ">");
						break;
					case XmlNodeType.SignificantWhitespace:
						ret.Append(orig.Value);
						break;
					case XmlNodeType.Text:
						throw new Exception("Error in mif linearization");
					case XmlNodeType.Whitespace:
						ret.Append(orig.Value);
						break;
					case XmlNodeType.None:
					case XmlNodeType.EndEntity:
					case XmlNodeType.XmlDeclaration:
						break;
				}
				orig.Read();
			}
			ret.Append("</" + orig.Name + ">");
			return ret.ToString();
		}

		/// <summary>
		/// Returns the position of the first "&lt;$" in def: every listed prefix begins with
		/// "&lt;$" and the last check finds the earliest one; with none it returns def.Length + 1,
		/// which the callers read as not found.
		/// </summary>
		private int containsMoreBuildingBlock(string def)
		{
			int retKey = def.Length + 1; //not true...
			int builtInType;
			//in the right order must be changed for some reson
			builtInType = def.IndexOf("<$pagenum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paratext");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paratag");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paranum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paranumonly");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$fullfilename");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$filename");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$volnum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$chapnum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$pagenum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paratag");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paratext");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paranum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paranumonly");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$lastpagenum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$curpagenum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$second");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$second00");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$minute");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$minute00");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$hour");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$hour01");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$hour24");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$ampm");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$AMPM");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$daynum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$daynum01");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$dayname");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$shortdayname");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$monthnum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$monthnum01");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$monthname");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$shortmonthname");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$year");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$shortyear");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$currenttime");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$modificationtime");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$creationtime");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$currenttime");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$modificationtime");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$creationtime");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$tblsheetnum");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$tblsheetcount");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paratext");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$paratext");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			return retKey;
		}

		/// <summary>
		/// Takes a building block from "&lt;$" through its first "&gt;", such as &lt;$paranum\&gt;
		/// or &lt;$paratext[Title]\&gt;, and returns an empty tag; the bracketed part becomes a par
		/// attribute, and an opening bracket without a closing one returns the whole text escaped
		/// instead.
		/// </summary>
		private string changeBuildingBlockToTag(string tag)
		{
			string origTag = tag, param = "";
			if (tag.IndexOf('[') >= 0) {
				if (tag.IndexOf(']') == -1) {
					tag = tag.Replace("&", "&amp;");
					tag = tag.Replace("<", "&lt;");
					tag = tag.Replace(">", "&gt;");
					return tag;
				}
				string aString = tag.Substring(tag.IndexOf('[') + 1, tag.IndexOf(']') - tag.IndexOf('[') - 1);
				aString = aString.Replace("&", "&amp;");
				aString = aString.Replace("<", "&lt;");
				aString = aString.Replace(">", "&gt;");
				aString = aString.Replace("\"", "&quot;");
				param = " par=\"" + aString + "\"";
			}
			// Without a parameter the trailing \> is cut off; with one, everything from [ on is
			// cut, so <$paratext[Title]\> gives <$paratext with par="Title" and ends as <paratext
			// par="Title"/>.
			if (param == "")
				tag = tag.Remove(tag.Length - 2); //remove "\>";
			else
				tag = tag.Remove(tag.IndexOf('['));
			switch (tag) {
				case "<$pagenum":
					return "<pagenumber" + param + "/>";
				case "<$paratext":
					return "<paratext" + param + "/>";
				case "<$paratag":
					return "<paratag" + param + "/>";
				case "<$paranum":
					return "<paranum" + param + "/>";
				case "<$paranumonly":
					return "<paranumonly" + param + "/>";
				case "<$fullfilename":
					return "<fullfilename" + param + "/>";
				case "<$filename":
					return "<filename" + param + "/>";
				case "<$volnum":
					return "<volnum" + param + "/>";
				case "<$chapnum":
					return "<chapnum" + param + "/>";
				case "<$lastpagenum":
					return "<lastpagenumber" + param + "/>";
				case "<$curpagenum":
					return "<curpagenumber" + param + "/>";
				case "<$second":
					return "<second" + param + "/>";
				case "<$second00":
					return "<second00" + param + "/>";
				case "<$minute":
					return "<minute" + param + "/>";
				case "<$minute00":
					return "<minute00" + param + "/>";
				case "<$hour":
					return "<hour" + param + "/>";
				case "<$hour01":
					return "<hour01" + param + "/>";
				case "<$hour24":
					return "<hour24" + param + "/>";
				case "<$ampm":
					return "<ampm" + param + "/>";
				case "<$AMPM":
					return "<AMPM" + param + "/>";
				case "<$daynum":
					return "<daynum" + param + "/>";
				case "<$daynum01":
					return "<daynum01" + param + "/>";
				case "<$dayname":
					return "<dayname" + param + "/>";
				case "<$shortdayname":
					return "<shortdayname" + param + "/>";
				case "<$monthnum":
					return "<monthnum" + param + "/>";
				case "<$monthnum01":
					return "<monthnum01" + param + "/>";
				case "<$monthname":
					return "<monthname" + param + "/>";
				case "<$shortmonthname":
					return "<shortmonthname" + param + "/>";
				case "<$year":
					return "<year" + param + "/>";
				case "<$shortyear":
					return "<shortyear" + param + "/>";
				case "<$currenttime":
					return "<currenttime" + param + "/>";
				case "<$modificationtime":
					return "<modificationtime" + param + "/>";
				case "<$creationtime":
					return "<creationtime" + param + "/>";
				case "<$tblsheetnum":
					return "<tblsheetnum" + param + "/>";
				case "<$tblsheetcount":
					return "<tblsheetcount" + param + "/>";
				default:
					// Unknown names keep the text between <$ and \>, parameter included, as a
					// SystemBB name, with $ written as a reference; <$foo\> gives <SystemBB
					// name="foo"/>.
					tag = origTag;
					tag = tag.Remove(0, 2);
					tag = tag.Remove(tag.Length - 2);
					tag = tag.Replace("&", "&amp;");
					tag = tag.Replace("<", "&lt;");
					tag = tag.Replace(">", "&gt;");
					tag = tag.Replace("\"", "&quot;");
					tag = tag.Replace("$", "&#36;");
					return "<SystemBB name=\"" + tag + "\"/>";
			}
		}
		/// <summary>
		/// Builds XRefDef content from the quoted definition value: plain text is escaped and has
		/// \x references converted with the current encoding, building blocks become tags and font
		/// switches become Font tags, all kept in their original order.
		/// </summary>
		private string processXRefDef(XmlTextReader orig)
		{
			string xrefDef = "<XRefDef>";
			orig.MoveToNextAttribute();
			string xrefDefName = orig.Value;
			string defracio = orig.Value;
			defracio = defracio.Remove(defracio.Length - 1);
			defracio = defracio.Remove(0, 1);
			// keyBuild and keyFont are the positions of the earliest building block and font
			// switch; each is at least the text length when nothing is found, which ends the loop.
			int keyBuild = containsMoreBuildingBlock(defracio);
			int keyFontdef = -1; //it will be set in next function;
			int keyFont = containsMoreFont(defracio, out keyFontdef);
			while (keyBuild < defracio.Length || keyFont < defracio.Length) {
				// The earlier of the two is handled first; a font switch wins only on a tie.
				if (keyBuild < keyFont) //Building Block has to be changed to RentaZo Buit in type
				{
					//all the text will changed to Char Reference
					string toChReferenceChange = defracio.Substring(0, keyBuild);
					defracio = defracio.Remove(0, keyBuild);
					toChReferenceChange = toChReferenceChange.Replace("&", "&amp;");
					toChReferenceChange = toChReferenceChange.Replace("<", "&lt;");
					toChReferenceChange = toChReferenceChange.Replace(">", "&gt;");
					toChReferenceChange = changeCharReferneces(toChReferenceChange, actEncoding);
					// A block with no > anywhere after it is malformed: the warning names the
					// definition and one character is dropped, so the search moves past this <$.
					if (defracio.IndexOf(">") >= 0) {
						string restrFrench = defracio.Substring(0, defracio.IndexOf(">") + 1);
						defracio = defracio.Remove(0, restrFrench.Length);
						xrefDef += toChReferenceChange;
						xrefDef += changeBuildingBlockToTag(restrFrench);
					}
					else {
						xrefDef += toChReferenceChange;
						var error = RentaZoResourceManager.Instance.GetString("MifConverter.MalformedBuildingBlockInDefinition");
						error = string.Format(error, xrefDefName);
						warnings.Add(error);
						defracio = defracio.Remove(0, 1);
					}
				}
				else {
					//all text will be changed to Char Reference
					string toChReferenceChange = defracio.Substring(0, keyFont);
					defracio = defracio.Remove(0, keyFont);
					// The font switch is "<" + name + "\>", the name length plus three characters;
					// for the catalog name Bold that is the seven characters <Bold\>.
					string restrFrench = defracio.Substring(0, 1 + fontCatalog.getName(keyFontdef).Length + 2);
					defracio = defracio.Remove(0, 1 + fontCatalog.getName(keyFontdef).Length + 2);
					toChReferenceChange = toChReferenceChange.Replace("&", "&amp;");
					toChReferenceChange = toChReferenceChange.Replace("<", "&lt;");
					toChReferenceChange = toChReferenceChange.Replace(">", "&gt;");
					toChReferenceChange = changeCharReferneces(toChReferenceChange, actEncoding);
					xrefDef += toChReferenceChange;
					string name = fontCatalog.getName(keyFontdef);
					name = name.Replace("&", "&amp;");
					name = name.Replace("\"", "&quot;");
					name = name.Replace("<", "&lt;");
					name = name.Replace(">", "&gt;");
					xrefDef += "<Font name=\"" + name + "\"/>";
				}
				keyBuild = containsMoreBuildingBlock(defracio);
				keyFont = containsMoreFont(defracio, out keyFontdef);
			}
			// Whatever is left after the last block or switch is plain text.
			defracio = defracio.Replace("&", "&amp;");
			defracio = defracio.Replace("<", "&lt;");
			defracio = defracio.Replace(">", "&gt;");
			defracio = changeCharReferneces(defracio, actEncoding);
			xrefDef += defracio + "</XRefDef>";
			// Escapes are resolved over the whole result, tags included, so tabs become Char tags.
			xrefDef = replaceEscapeSequences(xrefDef, true);
			// Any escaped copy of the tab tag in the result is turned into the real tab tag.
			xrefDef = xrefDef.Replace("&lt;Char val=\"Tab\"/&gt;", "<Char val=\"Tab\"/>");
			return xrefDef;
		}

		/// <summary>
		/// Same \x conversion as replaceFrameRomanEntities but for every version and with the
		/// encoding passed in; definition text always goes through it.
		/// </summary>
		private string changeCharReferneces(string ret, string enc)
		{
			for (int key = ret.IndexOf("\\x"); key >= 0; key = ret.IndexOf("\\x", key + 1)) {
				int slashCount = 0;
				if (key - slashCount != 0)
					while (ret[key - (slashCount + 1)] == '\\') {
						slashCount++;
						if (key - slashCount == 0)
							break;
					}
				if (slashCount % 2 == 0) {
					int result = int.Parse(ret.Substring(key + 2, ret.IndexOf(' ', key) - (key + 2)), NumberStyles.HexNumber);
					int utf8 = CharConverter.convert(result, enc);
					ret = ret.Remove(key, ret.IndexOf(' ', key) - key + 1);
					ret = ret.Insert(key, "&#" + utf8.ToString() + ";");
				}
			}
			return ret;
		}

		/// <summary>
		/// Looks in def for each catalog font written as &lt;name\&gt; and returns the earliest
		/// position with that font's index in fontID; ties keep the lower index, and with no match
		/// it returns def.Length and -1. For "see &lt;Bold\&gt;x" with Bold at index 2 it returns 4
		/// and sets fontID to 2.
		/// </summary>
		private int containsMoreFont(string def, out int fontID)
		{
			int retKey = def.Length; //not true...
			fontID = -1; //out error...
			for (int i = 0; i < fontCatalog.Count; i++)
			{
				string temp = "<" + fontCatalog.getName(i) + "\\>";
				if (def.IndexOf(temp) >= 0) //if it found at least one times
				{
					if (def.IndexOf(temp) < retKey) {
						retKey = def.IndexOf(temp);
						fontID = i;
					}
				}
			}
			return retKey;
		}

		/// <summary>
		/// Processes VariableDefs
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string processVariableDef(XmlTextReader orig)
		{
			// Same walk as processXRefDef, wrapped in VariableDef, with the variable's value named
			// in the malformed-block warning.
			string xrefDef = "<VariableDef>";
			orig.MoveToNextAttribute();
			string variableDefName = orig.Value;
			string defracio = orig.Value;
			defracio = defracio.Remove(defracio.Length - 1);
			defracio = defracio.Remove(0, 1);
			int keyBuild = containsMoreBuildingBlock(defracio);
			int keyFontdef = -1; //it will be set in next function;
			int keyFont = containsMoreFont(defracio, out keyFontdef);
			while (keyBuild < defracio.Length || keyFont < defracio.Length) {
				if (keyBuild < keyFont) //Building Block has to be changed to RentaZo Buit in type
				{
					string toChReferenceChange = defracio.Substring(0, keyBuild);
					defracio = defracio.Remove(0, keyBuild);
					toChReferenceChange = toChReferenceChange.Replace("&", "&amp;");
					toChReferenceChange = toChReferenceChange.Replace("<", "&lt;");
					toChReferenceChange = toChReferenceChange.Replace(">", "&gt;");
					toChReferenceChange = changeCharReferneces(toChReferenceChange, actEncoding);
					if (defracio.IndexOf(">") >= 0) {
						string restrFrench = defracio.Substring(0, defracio.IndexOf(">") + 1);
						defracio = defracio.Remove(0, restrFrench.Length);
						xrefDef += toChReferenceChange;
						xrefDef += changeBuildingBlockToTag(restrFrench);
					}
					else {
						xrefDef += toChReferenceChange;
						var error = RentaZoResourceManager.Instance.GetString("MifConverter.MalformedBuildingBlockInDefinition");
						error = string.Format(error, variableDefName);
						warnings.Add(error);
						defracio = defracio.Remove(0, 1);
					}
				}
				else {
					string toChReferenceChange = defracio.Substring(0, keyFont);
					defracio = defracio.Remove(0, keyFont);
					string restrFrench = defracio.Substring(0, 1 + fontCatalog.getName(keyFontdef).Length + 2);
					defracio = defracio.Remove(0, 1 + fontCatalog.getName(keyFontdef).Length + 2);
					toChReferenceChange = toChReferenceChange.Replace("&", "&amp;");
					toChReferenceChange = toChReferenceChange.Replace("<", "&lt;");
					toChReferenceChange = toChReferenceChange.Replace(">", "&gt;");
					toChReferenceChange = changeCharReferneces(toChReferenceChange, actEncoding);
					xrefDef += toChReferenceChange;
					string name = fontCatalog.getName(keyFontdef);
					name = name.Replace("&", "&amp;");
					name = name.Replace("\"", "&quot;");
					name = name.Replace("<", "&lt;");
					name = name.Replace(">", "&gt;");
					xrefDef += "<Font name=\"" + name + "\"/>";
				}
				keyBuild = containsMoreBuildingBlock(defracio);
				keyFont = containsMoreFont(defracio, out keyFontdef);
			}
			defracio = defracio.Replace("&", "&amp;");
			defracio = defracio.Replace("<", "&lt;");
			defracio = defracio.Replace(">", "&gt;");
			defracio = changeCharReferneces(defracio, actEncoding);
			xrefDef += defracio + "</VariableDef>";
			xrefDef = replaceEscapeSequences(xrefDef, true);
			xrefDef = xrefDef.Replace("&lt;Char val=\"Tab\"/&gt;", "<Char val=\"Tab\"/>");

			return xrefDef;
		}
		/// <summary>
		/// Returns the earliest numbering token in def, or def.Length + 1 when there is none; the
		/// two tokens with a doubled backslash are three characters long and all others end in
		/// \&gt;.
		/// </summary>
		private int containsMorePgfNumFormatElement(string def)
		{
			int retKey = def.Length + 1; //not true...
			int builtInType;
			//in the right order must be changed for some reson
			builtInType = def.IndexOf("\\\\b");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("\\\\t");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<n\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<n+\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<n=1\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<a\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<a+\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<a=1\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<A\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<A+\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<A=1\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<r\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<r+\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<r=1\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<R\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<R+\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<R=1\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$volnum\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("<$chapnum\\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			builtInType = def.IndexOf("< \\>");
			if (builtInType >= 0)
				retKey = (retKey > builtInType) ? builtInType : retKey;
			return retKey;
		}

		/// <summary>
		/// Maps one token to its empty tag; any other text throws, so the caller must pass exactly
		/// the matched token.
		/// </summary>
		private string changePgfNumFormatElementToTag(string tag)
		{
			switch (tag) {
				case @"\\b":
					return "<b/>";
				case @"\\t":
					return "<t/>";
				case @"<n\>":
					return "<n/>";
				case @"<n+\>":
					return "<nplus/>";
				case @"<n=1\>":
					return "<n1/>";
				case @"<a\>":
					return "<a/>";
				case @"<a+\>":
					return "<aplus/>";
				case @"<a=1\>":
					return "<a1/>";
				case @"<A\>":
					return "<A/>";
				case @"<A+\>":
					return "<Aplus/>";
				case @"<A=1\>":
					return "<A1/>";
				case @"<r\>":
					return "<r/>";
				case @"<r+\>":
					return "<rplus/>";
				case @"<r=1\>":
					return "<r1/>";
				case @"<R\>":
					return "<R/>";
				case @"<R+\>":
					return "<Rplus/>";
				case @"<R=1\>":
					return "<R1/>";
				case @"<$volnum\>":
					return "<volnum/>";
				case @"<$chapnum\>":
					return "<chapnum/>";
				case @"< \>":
					return "<empty/>";
			}
			throw new Exception("Invalid PgfNumFormatElement!");
		}

		/// <summary>
		/// Processes PgfNumFormats
		/// </summary>
		/// <param name="orig">reader for the orig file</param>
		/// <returns>the orig string with the modifications</returns>
		private string processPgfNumFormat(XmlTextReader orig)
		{
			string pgfNum = "<PgfNumFormat>";
			orig.MoveToNextAttribute();
			string defracio = orig.Value;
			defracio = defracio.Remove(defracio.Length - 1);
			defracio = defracio.Remove(0, 1);
			// Each pass splits off the text before the earliest token and then the token: one
			// starting with < runs to its first >, one starting with a backslash is three
			// characters. For "Chapter <n+\>" the text is "Chapter " and the token becomes
			// <nplus/>.
			while (containsMorePgfNumFormatElement(defracio) < defracio.Length) {
				int keyBuild = containsMorePgfNumFormatElement(defracio);
				string restrFrench = defracio.Substring(0, keyBuild);
				defracio = defracio.Remove(0, keyBuild);
				string toModify_ToTag;
				if (defracio[0] != '\\') {
					toModify_ToTag = defracio.Substring(0, defracio.IndexOf(">") + 1);
					defracio = defracio.Remove(0, toModify_ToTag.Length);
				}
				else {
					toModify_ToTag = defracio.Substring(0, 3);
					defracio = defracio.Remove(0, 3);
				}
				// Text between tokens is escaped and has \x references converted with the current
				// encoding.
				restrFrench = restrFrench.Replace("&", "&amp;");
				restrFrench = restrFrench.Replace("<", "&lt;");
				restrFrench = restrFrench.Replace(">", "&gt;");
				restrFrench = changeCharReferneces(restrFrench, actEncoding);
				pgfNum += restrFrench;
				pgfNum += changePgfNumFormatElementToTag(toModify_ToTag);
			}
			defracio = defracio.Replace("&", "&amp;");
			defracio = defracio.Replace("<", "&lt;");
			defracio = defracio.Replace(">", "&gt;");
			defracio = changeCharReferneces(defracio, actEncoding);
			pgfNum += defracio + "</PgfNumFormat>";
			// The tokens were removed before escape handling runs here, so their doubled
			// backslashes are never collapsed into single ones.
			pgfNum = replaceEscapeSequences(pgfNum, true);
			pgfNum = pgfNum.Replace("&lt;Char val=\"Tab\"/&gt;", "<Char val=\"Tab\"/>");

			return pgfNum;
		}
	}
	#endregion
}
