/*
 * Normalizes the extracted XML parts of an Open XML package in place before conversion.
 * FixMarkupInDirectory takes every non-empty .xml file under a directory and runs three streaming
 * passes on it in a fixed order. DropNonImportantWSFromFiles strips whitespace-only nodes.
 * CheckForNonFixableIssuesInMarkup scans for markup that the fixes cannot repair. FixMarkupInFile
 * wraps drawings, pictures, objects and alternate content in runs or paragraphs and cleans up
 * namespace declarations. The rewriting passes copy nodes through an XmlTextReader/XmlTextWriter
 * pair into a temp file that replaces the original, with TagStack tracking the open elements and
 * their prefix bindings; results are reported as localized warnings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.OpenXML.Framework
{
	class SchemataValidationPreprocessor
	{
		/// <summary>
		/// Holds the currently open elements. Start tags of non-empty elements push and end tags
		/// pop, so the stack holds the ancestors and, once pushed, the current element.
		/// </summary>
		internal class TagStack
		{
			private readonly Stack<Tag> tags;

			public TagStack()
			{
				tags = new Stack<Tag>();
			}

			public void Push(Tag tag)
			{
				tags.Push(tag);
			}

			public Tag Pop()
			{
				return tags.Pop();
			}

			/// <summary>
			/// Returns null instead of throwing when the stack is empty, which DetermineTagFixType
			/// reads as "no parent" for the root element.
			/// </summary>
			public Tag Peek()
			{
				return tags.Any() ? tags.Peek() : null;
			}

			/// <summary>
			/// Compares against the "namespaceURI:localName" keys the passes build, so the prefix
			/// used in the file does not matter.
			/// </summary>
			public bool Contains(string name)
			{
				return tags.Any(t => t.Name == name);
			}

			public string GetCurrentValueOfNamespaceAbbreviation(string abbrev)
			{
				// Stack<T> enumerates from the top, so the walk goes from the innermost tag
				// outward. The first match wins, so an inner binding of the prefix takes precedence
				// over an outer one.
				foreach (var tag in tags)
				{
					foreach (var pair in tag.Namespaces)
					{
						if (pair.Key == abbrev)
							return pair.Value;
					}
				}
				return null;
			}

			public IEnumerable<KeyValuePair<string, string>> GetReversedNamespaces()
			{
				// The order is innermost tag first, the same as
				// GetCurrentValueOfNamespaceAbbreviation. For example, if the root binds "a" to X
				// and a child binds "a" to Y, Y comes first. The ContainsKey check in
				// FixMarkupInFile then keeps Y and ignores X.
				return tags.AsEnumerable().SelectMany(t => t.Namespaces);
			}
		}

		/// <summary>
		/// Name is "namespaceURI:localName". CheckForNonFixableIssuesInMarkup pushes null for
		/// Namespaces, so the namespace lookups of TagStack only work on stacks built by
		/// FixMarkupInFile.
		/// </summary>
		internal class Tag
		{
			public readonly string Name;
			public readonly Dictionary<string, string> Namespaces;

			public Tag(string name, Dictionary<string, string> namespaces)
			{
				Name = name;
				Namespaces = namespaces;
			}
		}

		/// <summary>
		/// FixMarkupInDirectory treats ExportWillFail as the strongest result: once any file yields
		/// it, later files cannot replace it.
		/// </summary>
		private enum NonFixableIssueType
		{
			ExportWillFail,
			ImportMightFail,
			None
		}

		/// <summary>
		/// InsertRun wraps the element in w:r; InsertParagraph wraps it in w:p and w:r.
		/// </summary>
		private enum TagFixType
		{
			InsertParagraph,
			InsertRun,
			None
		}

		private const string SpreadsheetMLNSURI = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
		private const string WordProcessingMLNSURI = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
		private const string PresentationMLNSURI = "http://schemas.openxmlformats.org/presentationml/2006/main";
		private const string DrawingMLChartNSURI = "http://schemas.openxmlformats.org/drawingml/2006/chart";

		private const string XmlSchemaNSURI = "http://www.w3.org/2001/XMLSchema";

		/// <summary>
		/// Entries use the same "namespaceURI:localName" form as elementName in the passes.
		/// </summary>
		private static readonly List<string> contentTagsToFix = new List<string>
																{
																	"http://schemas.openxmlformats.org/wordprocessingml/2006/main:pict",
																	"http://schemas.openxmlformats.org/wordprocessingml/2006/main:drawing",
																	"http://schemas.openxmlformats.org/wordprocessingml/2006/main:object",
																	"http://schemas.openxmlformats.org/markup-compatibility/2006:AlternateContent"
																};

		private static readonly List<string> containerTags = new List<string>
		                                                     	{
		                                                     		"http://schemas.openxmlformats.org/wordprocessingml/2006/main:body",
		                                                     		"http://schemas.openxmlformats.org/wordprocessingml/2006/main:hdr",
		                                                     		"http://schemas.openxmlformats.org/wordprocessingml/2006/main:ftr",
		                                                     		"http://schemas.openxmlformats.org/wordprocessingml/2006/main:comment"
																};

		private const string paragraphTag = "http://schemas.openxmlformats.org/wordprocessingml/2006/main:p";

		/// <summary>
		/// Decides from the element and its direct parent only. Example: w:drawing under w:p gives
		/// InsertRun and w:drawing under w:body gives InsertParagraph. mc:AlternateContent under
		/// w:p gives None, because it is excluded from runs and w:p is not a container, while
		/// mc:AlternateContent under w:hdr gives InsertParagraph.
		/// </summary>
		private static TagFixType DetermineTagFixType(string name, Tag parent)
		{
			if (parent == null)
				return TagFixType.None;
			if (contentTagsToFix.Contains(name))
			{
				if (parent.Name == paragraphTag && name != "http://schemas.openxmlformats.org/markup-compatibility/2006:AlternateContent")
					return TagFixType.InsertRun;
				if (containerTags.Contains(parent.Name))
					return TagFixType.InsertParagraph;
			}
			return TagFixType.None;
		}

		/// <summary>
		/// The per-file order matters. Whitespace is dropped first so that adjacent content tags in
		/// FixMarkupInFile are real siblings, with no whitespace node between them to end the
		/// grouping loop. Files of length zero are skipped.
		/// </summary>
		internal static void FixMarkupInDirectory(string baseDirectory, IProgressContext progressContext, List<string> standardNamespaceURIs, List<string> linearizableTags)
		{
			var fileSystem = DocConverterFileSystem.Default;
			var extractedFiles = fileSystem.Directory.GetFiles(baseDirectory, "*.xml",  SearchOption.AllDirectories);
			NonFixableIssueType issueType = NonFixableIssueType.None;
			var someFilesWereFixed = false;
			foreach (string filePath in extractedFiles)
			{
				if (fileSystem.FileInfo.New(filePath).Length > 0)
				{
					DropNonImportantWSFromFiles(filePath, fileSystem);
					var fileIssue = CheckForNonFixableIssuesInMarkup(filePath, standardNamespaceURIs, fileSystem);
					// Example: files yielding ImportMightFail, ExportWillFail, ImportMightFail end
					// with ExportWillFail; a later issue only replaces None or ImportMightFail.
					if (fileIssue != NonFixableIssueType.None && issueType != NonFixableIssueType.ExportWillFail)
						issueType = fileIssue;
					if (FixMarkupInFile(filePath, linearizableTags, fileSystem))
						someFilesWereFixed = true;
				}
			}
			// At most one issue warning is logged for the whole directory, plus one more if any
			// file got structural fixes.
			if (issueType == NonFixableIssueType.ExportWillFail)
				progressContext.LogWarningLocalized(ExceptionMessageSources.Default, "OpenXmlFramework.FileNonFixable.ExportWillFail");
			else if (issueType == NonFixableIssueType.ImportMightFail)
				progressContext.LogWarningLocalized(ExceptionMessageSources.Default, "OpenXmlFramework.FileNonFixable.ImportMightFail");
			if (someFilesWereFixed)
				progressContext.LogWarningLocalized(ExceptionMessageSources.Default, "OpenXmlFramework.FileFixupWasDone");
		}

		/// <summary>
		/// Gets the encoding of a file by checking the BOM.
		/// </summary>
		/// <param name="filePath">The path to the file.</param>
		/// <returns>Returns the encoding of the file.</returns>
		public static Encoding GetEncodingOfFileBomHasPriority(string filePath)
		{
			// A BOM, when present, decides the encoding. Only without one does the second
			// detection run, and UTF-8 is the fallback when that also finds nothing.
			Encoding encoding;
			var hasBOM = false;
			string encodingName;
			using (var xmlPartStream = DocConverterFileSystem.Default.File.OpenRead(filePath))
			{
				encodingName = RentaZoXmlReader.DetermineEncodingByBOM(xmlPartStream);
			}
			if (encodingName != null)
			{
				hasBOM = true;
			}
			else
			{
				// The file is reopened because the BOM check consumed bytes from the first stream.
				using (var xmlPartStream = DocConverterFileSystem.Default.File.OpenRead(filePath))
				{
					encodingName = RentaZoXmlReader.DetermineEncoding(xmlPartStream, false);
				}
				if (encodingName == null)
					encodingName = Encoding.UTF8.BodyName;
			}
			encoding = System.Text.Encoding.GetEncoding(encodingName);
			// The BOM flag is passed on because the same encoding object is later used by the
			// writers that rewrite the file.
			return EncodingHelper.GetEncoding(encoding.CodePage, hasBOM);
		}

		/// <summary>
		/// Copies the file node by node into a temp file, dropping whitespace-only nodes, then
		/// replaces the original. Text in t elements of WordprocessingML, SpreadsheetML, Office
		/// Math and DrawingML is copied raw, so spaces inside text stay intact. Significant
		/// whitespace is not of type Whitespace and passes through the default branch.
		/// </summary>
		private static void DropNonImportantWSFromFiles(string filePath, IFileSystem fileSystem)
		{
			// Set when a call has already moved the reader onto the next unprocessed node, so the
			// next iteration must not call Read again and skip that node.
			var forceReadLastNode = false;
			var encoding = GetEncodingOfFileBomHasPriority(filePath);
			using var tempFileScope = TempPathHelper.GetTempFileForScope(out var tempFilePath);
			using (var reader = new XmlTextReader(new StreamReader(fileSystem.File.OpenRead(filePath), encoding)))
			using (var writer = new XmlTextWriter(fileSystem.File.Create(tempFilePath), encoding))
			{
				reader.XmlResolver = null;
				// All is needed so whitespace nodes are reported separately and can be skipped on
				// purpose.
				reader.WhitespaceHandling = WhitespaceHandling.All;
				while (!reader.EOF)
				{
					if (!forceReadLastNode)
					{
						reader.Read();
					}
					else
					{
						forceReadLastNode = false;
					}
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							var elementName = String.Format("{0}:{1}", reader.NamespaceURI, reader.LocalName);
							writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
							while (reader.MoveToNextAttribute())
							{
								writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
							}
							// Returns from the attributes to the element so that IsEmptyElement
							// and LocalName refer to the element.
							reader.MoveToElement();
							if (reader.IsEmptyElement)
							{
								writer.WriteEndElement();
							}
							else if (reader.LocalName == "t" && (reader.NamespaceURI == WordProcessingMLNSURI || reader.NamespaceURI == SpreadsheetMLNSURI || reader.NamespaceURI == "http://schemas.openxmlformats.org/officeDocument/2006/math" || reader.NamespaceURI == "http://schemas.openxmlformats.org/drawingml/2006/main"))
							{
								// ReadInnerXml leaves the reader on the node after the element's
								// end tag, so the end tag is written here and never reaches the
								// EndElement case.
								var innerXml = reader.ReadInnerXml();
								writer.WriteRaw(innerXml);
								writer.WriteFullEndElement();
								// when we read the whole inner xml, we need to fast forward one tag in the writer
								forceReadLastNode = true;
							}
							break;
						case XmlNodeType.EndElement:
							writer.WriteFullEndElement();
							break;
						case XmlNodeType.Whitespace:
							// don't do anything
							break;
						default:
							// WriteNode copies text, comments, declarations and similar nodes and
							// moves the reader to the node that follows.
							writer.WriteNode(reader, false);
							// when we read the whole node by writer,
							// we need to fast forward one tag in the reader
							forceReadLastNode = true;
							break;
					}
				}
			}

			// The original is deleted and the temp file moved into its place even when nothing was
			// dropped.
			fileSystem.File.Delete(filePath);
			IOHelper.MoveFileRetry(tempFilePath, filePath);
		}

		/// <summary>
		/// A read-only scan that returns at the first issue found. A file whose first problem is
		/// ImportMightFail reports that, even if a wps:wsp outside mc:Choice appears later.
		/// </summary>
		private static NonFixableIssueType CheckForNonFixableIssuesInMarkup(string filePath, List<string> standardNamespaceURIs, IFileSystem fileSystem)
		{
			var tagStack = new TagStack();
			// Grows with the namespaces listed in mc:Ignorable. Entries are never removed when
			// their element closes, so they apply to the rest of the file.
			var ignorableNamespaces = new List<string> { "http://schemas.openxmlformats.org/markup-compatibility/2006" };

			var encoding = GetEncodingOfFileBomHasPriority(filePath);
			using (var reader = new XmlTextReader(new StreamReader(fileSystem.File.OpenRead(filePath), encoding)))
			{
				reader.XmlResolver = null;
				while (!reader.EOF)
				{
					reader.Read();
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							var elementName = String.Format("{0}:{1}", reader.NamespaceURI, reader.LocalName);

							// Empty elements have no EndElement, so pushing them would unbalance
							// the Pop below. A pushed element is on the stack during the checks
							// that follow, so an extLst element counts as being inside extLst.
							if (!reader.IsEmptyElement)
								tagStack.Push(new Tag(elementName, null));

							if (reader.MoveToAttribute("Ignorable", "http://schemas.openxmlformats.org/markup-compatibility/2006"))
							{
								// mc:Ignorable is a space-separated prefix list, and empty items
								// from repeated spaces are skipped. Each prefix is resolved only
								// through an xmlns declaration on this same element, so a prefix
								// declared on an ancestor adds nothing.
								var nsAttrs = reader.Value.Split(' ').ToList();
								foreach (var nsAttr in nsAttrs)
								{
									if (string.IsNullOrEmpty(nsAttr))
										continue;
									if (reader.MoveToAttribute(string.Format("xmlns:{0}", nsAttr)))
									{
										var attrValue = reader.Value;
										if (!ignorableNamespaces.Contains(attrValue))
											ignorableNamespaces.Add(attrValue);
									}
								}
							}
							reader.MoveToElement();

							if (reader.LocalName == "wsp" && reader.NamespaceURI == "http://schemas.microsoft.com/office/word/2010/wordprocessingShape" && !tagStack.Contains("http://schemas.openxmlformats.org/markup-compatibility/2006:Choice"))
								return NonFixableIssueType.ExportWillFail;

							// LocalName differing from Name means the worksheet element carries a
							// prefix.
							if (reader.LocalName == "worksheet" && reader.LocalName != reader.Name && reader.NamespaceURI == SpreadsheetMLNSURI) // nonstandard namespace!
								return NonFixableIssueType.ImportMightFail;

							// An unknown namespace yields an issue only inside w:p and outside
							// mc:Choice or extLst; anywhere else it is passed over.
							if (!standardNamespaceURIs.Contains(reader.NamespaceURI) && !ignorableNamespaces.Contains(reader.NamespaceURI))
							{
								// an ignorable namespace is not a bad thing
								// but we will skip the markup compatible tags since they are not important

								if (InsideMarkupCompatibleTag(tagStack))
								{
									// nothing to do here
								}
								else if (InsideRelevantTranslatableTag(tagStack))
								{
									return NonFixableIssueType.ImportMightFail;
								}
							}
							break;
						case XmlNodeType.EndElement:
							tagStack.Pop();
							break;
					}
				}
				return NonFixableIssueType.None;
			}
		}

		private static bool InsideMarkupCompatibleTag(TagStack tagStack)
		{
			return tagStack.Contains("http://schemas.openxmlformats.org/markup-compatibility/2006:Choice")
			       || tagStack.Contains("http://schemas.openxmlformats.org/drawingml/2006/main:extLst")
			       || tagStack.Contains("http://schemas.openxmlformats.org/drawingml/2006/diagram:extLst")
			       || tagStack.Contains("http://schemas.openxmlformats.org/spreadsheetml/2006/main:extLst")
			       || tagStack.Contains("http://schemas.openxmlformats.org/presentationml/2006/main:extLst")
			       || tagStack.Contains("http://schemas.openxmlformats.org/drawingml/2006/chart:extLst");
		}

		private static bool InsideRelevantTranslatableTag(TagStack tagStack)
		{
			return tagStack.Contains(paragraphTag);
		}

		/// <summary>
		/// Copies the file into a temp file while wrapping loose content tags, dropping repeated
		/// namespace declarations and, for linearizableTags, redeclaring every prefix bound by
		/// enclosing elements. The original is replaced when either kind of change happened. Only
		/// wrapping is returned, so namespace-only changes do not trigger the fixup warning.
		/// </summary>
		private static bool FixMarkupInFile(string filePath, List<string> linearizableTags, IFileSystem fileSystem)
		{
			var tagStack = new TagStack();
			var fixup = false;
			var namespaceFixup = false;
			var forceReadLastNode = false;
			var encoding = GetEncodingOfFileBomHasPriority(filePath);

			using var tempFileScope = TempPathHelper.GetTempFileForScope(out var tempFilePath);
			using (var reader = new XmlTextReader(new StreamReader(fileSystem.File.OpenRead(filePath), encoding)))
			using (var writer = new XmlTextWriter(fileSystem.File.Create(tempFilePath), encoding))
			{
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.All;
				while (!reader.EOF)
				{
					if (!forceReadLastNode)
					{
						reader.Read();
					}
					else
					{
						forceReadLastNode = false;
					}
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							var elementName = String.Format("{0}:{1}", reader.NamespaceURI, reader.LocalName);
							var nodeNamespace = reader.NamespaceURI;

							var localNamespaces = new Dictionary<string, string>();
							var namespacesToRemove = new List<string>();
							// This first walk over the attributes only collects bindings and marks
							// duplicates; the element is written once the fix type is known.
							while (reader.MoveToNextAttribute())
							{
								// Only prefixed declarations are handled; a default xmlns
								// declaration is neither tracked nor removed.
								if (reader.Name.StartsWith("xmlns:")) // namespace declaration
								{
									var abbrev = reader.Name.Substring("xmlns:".Length);
									// Elements in the XML Schema namespace keep all their
									// declarations.
									if (nodeNamespace != XmlSchemaNSURI && IsNamespaceDeclarationDuplication(tagStack, localNamespaces, abbrev, reader.Value))
									{
										namespacesToRemove.Add(reader.Name);
										namespaceFixup = true;
									}
									else
									{
										localNamespaces[abbrev] = reader.Value;
									}
								}
							}
							reader.MoveToElement();

							// The parent is the top of the stack because the current element has
							// not been pushed yet.
							var fixType = DetermineTagFixType(elementName, tagStack.Peek());
							if (fixType != TagFixType.None)
							{
								if (fixType == TagFixType.InsertParagraph)
									writer.WriteStartElement("w", "p", WordProcessingMLNSURI);
								writer.WriteStartElement("w", "r", WordProcessingMLNSURI);
								// WriteNode copies each whole element and moves the reader to its
								// next sibling, so consecutive siblings that need wrapping share
								// one w:r. Example: two w:pict directly under w:p become
								// w:p/w:r/(w:pict, w:pict).
								while (DetermineTagFixType(reader.NamespaceURI + ":" + reader.LocalName, tagStack.Peek()) != TagFixType.None)
								{
									writer.WriteNode(reader, false);
								}
								writer.WriteEndElement(); // </w:r>
								if (fixType == TagFixType.InsertParagraph)
									writer.WriteEndElement(); // </w:p>
								fixup = true;
								// The reader already sits on the node after the last wrapped
								// sibling.
								forceReadLastNode = true;
							}
							else
							{
								writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
								while (reader.MoveToNextAttribute())
								{
									// namespaces that are declared earlier in the outer tags can not be declared again
									// these namespaces are duplications
									if (!namespacesToRemove.Contains(reader.Name))
										writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
								}

								// we should add previously declared namespaces
								if (linearizableTags != null && linearizableTags.Contains(elementName))
								{
									// Innermost bindings come first, and localNamespaces is
									// updated as they are written, so each prefix is declared once
									// with its nearest value. Because these bindings are stored on
									// the pushed tag, descendants that repeat them are then
									// dropped as duplicates.
									foreach (var kvPair in tagStack.GetReversedNamespaces())
									{
										if (!localNamespaces.ContainsKey(kvPair.Key))
										{
											writer.WriteAttributeString("xmlns", kvPair.Key, null, kvPair.Value);
											localNamespaces[kvPair.Key] = kvPair.Value;
											namespaceFixup = true;
										}
									}
								}

								reader.MoveToElement();
								// Empty elements are closed at once and not pushed, because no
								// EndElement follows them.
								if (reader.IsEmptyElement)
								{
									writer.WriteEndElement();
									// not appending it to the tag stack
								}
								else
								{
									tagStack.Push(new Tag(elementName, localNamespaces));
								}
							}
							break;
						case XmlNodeType.EndElement:
							// Wrapped elements were written whole by WriteNode, so their end tags
							// never reach this case and the pops stay in step with the pushes.
							tagStack.Pop();
							writer.WriteFullEndElement();
							break;
						default:
							writer.WriteNode(reader, false);
							// when we read the whole node by writer,
							// we need to fast forward one tag in the reader
							forceReadLastNode = true;
							break;
					}
				}
			}

			// Without any change the temp file is discarded and the original is left as it was.
			if (namespaceFixup || fixup)
			{
				fileSystem.File.Delete(filePath);
				IOHelper.MoveFileRetry(tempFilePath, filePath);
			}

			return fixup;
		}

		/// <summary>
		/// A declaration duplicates when its prefix is already bound to the same URI, first among
		/// earlier declarations on this element, else in the nearest enclosing binding. Example: an
		/// outer element binds a to X, so an inner xmlns:a="X" is removed and xmlns:a="Y" is kept.
		/// An unbound prefix gives null, which never equals an attribute value.
		/// </summary>
		private static bool IsNamespaceDeclarationDuplication(TagStack tagStack, Dictionary<string, string> localNamespaces, string abbrev, string value)
		{
			if (localNamespaces.ContainsKey(abbrev))
			{
				return localNamespaces[abbrev] == value;
			}

			return tagStack.GetCurrentValueOfNamespaceAbbreviation(abbrev) == value;
		}
	}
}
