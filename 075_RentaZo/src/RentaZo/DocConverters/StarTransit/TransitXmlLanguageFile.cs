/*
 * Loads a Transit XML language file into an XmlDocument and builds one SegmentDataXml per Body/Seg
 * node. Each segment's text and whitespace children form its content, and other child elements
 * become st:it inline tags placed at content offsets. Each segment keeps its XML node, so
 * WriteToExport and WriteToMrd change the same loaded document before saving it. ParseFromStream
 * must run first, because it creates the document and the segment list that every other member
 * reads.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.StarTransit;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using Bridarix.Utils;

namespace RentaZo.DocConverters.StarTransit {

	class TransitXmlLanguageFile : ITransitLanguageFile {
		XmlDocument xmlDocument;
		List<SegmentDataXml> segmentDataList;
		string fileFormatGuid;
		bool sourceSide;

		string documentName;
		TransitConverterConfig config;

		/// <summary>
		/// sourceSide is only a starting value: ParseFromStream replaces it with the flag byte when
		/// it reads an MRD file.
		/// </summary>
		public TransitXmlLanguageFile(string documentName, TransitConverterConfig config, bool sourceSide) {
			this.documentName = documentName;
			this.config = config;
			this.sourceSide = sourceSide;
		}

		#region ItransitLanguageFile Members
		public SegmentData this[int idx] {
			get { return segmentDataList[idx]; }
		}

		public int SegmentDataCount {
			get { return segmentDataList.Count; }
		}

		public bool SourceSide {
			get { return sourceSide; }
		}

		public string FileFormatGuid {
			get { return fileFormatGuid; }
		}

		/// <summary>
		/// Appends each segment's ImportedAsLabel text to its live node, so a second call appends
		/// the labels again. The first byte written is 1 for the target side and 0 for the source
		/// side; ParseFromStream reads it back when mqCreatedMrd is set. The two progress steps
		/// each use integer halves, so an odd maximum of 7 advances 3 + 3.
		/// </summary>
		public void WriteToMrd(string path, IProgressContext progress, int maxProgressForPhase) {
			IFileSystem fs = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;

			foreach (SegmentDataXml sdx in segmentDataList) {
				sdx.Node.AppendChild(xmlDocument.CreateTextNode(sdx.ImportedAsLabel));
			}
			progress.CurrentProgress += maxProgressForPhase / 2;

			using (Stream writeStream = fs.File.Create(path)) {
				writeStream.WriteByte((byte)(!SourceSide ? 1 : 0));
				xmlDocument.PreserveWhitespace = true;
				xmlDocument.Save(writeStream);
			}
			progress.CurrentProgress += maxProgressForPhase / 2;
		}

		public void WriteToExport(Stream outputStream, IProgressContext progress, int maxProgressForPhase) {
			// Guards against dividing by zero when there are no segments; with a maximum of 100
			// and 4 segments, each segment adds 100 / 2 / 4 = 12.
			int progressForSegment = segmentDataList.Count == 0 ? 0 : maxProgressForPhase / 2 / SegmentDataCount;
			foreach (SegmentDataXml sdx in segmentDataList) {
				progress.CurrentProgress += progressForSegment;
				// Only segments that are editable and were edited are rebuilt; all others keep
				// their nodes exactly as loaded.
				if (!sdx.Readonly && sdx.Editted) {
					sdx.Node.Attributes["Data"].Value = sdx.Data;
					// Children are copied to a list before removal because ChildNodes is live and
					// would shift while it is being enumerated.
					List<XmlNode> nodeListToRemove = new List<XmlNode>();
					foreach (XmlNode node in sdx.Node.ChildNodes) {
						nodeListToRemove.Add(node);
					}
					foreach (XmlNode node in nodeListToRemove) {
						sdx.Node.RemoveChild(node);
					}

					// One writer and one fragment are reused for the whole segment; clearing the
					// StringBuilder before each use keeps earlier markup out of the next fragment.
					StringWriter stringwriter = new StringWriter();
					XmlTextWriter xmlTextWriter = new XmlTextWriter(stringwriter);
					XmlDocumentFragment xmlDFrag = xmlDocument.CreateDocumentFragment();

					// Runs to Content.Length inclusive so tags placed after the last character are
					// still written. The break relies on ITags being ordered by ascending pos.
					for (int i = 0; i <= sdx.Content.Length; i++) {
						foreach (ExITag tag in sdx.Segment.ITags) {
							if (tag.pos > i) {
								break;
							}
							if (tag.pos == i) {
								if (tag.Name != "st:it") {
									throw new ApplicationException("The ITags in this document should be st:it tag.");
								}
								stringwriter.GetStringBuilder().Length = 0; // this should delete existing contents
								foreach (ExAttr attr in tag.Attributes) {
									// Attributes named tag* hold raw markup and are written
									// unescaped, while val* attributes hold text and are escaped.
									// For example, tag0 "<EC DA=\"x\">", val0 "ab" and tag1
									// "</EC>" rebuild one element. Only the fragment's first
									// top-level node is appended.
									if (attr.Name.StartsWith("tag")) {
										xmlTextWriter.WriteRaw(attr.Value);
									}
									else if (attr.Name.StartsWith("val")) {
										xmlTextWriter.WriteString(attr.Value);
									}
								}
								xmlDFrag.InnerXml = stringwriter.ToString();
								sdx.Node.AppendChild(xmlDFrag.FirstChild);
							}
						}
						// Each character becomes its own text node, and a surrogate pair is kept
						// in one node. A '\n' is written as a <WS type="n"/> element instead of
						// text.
						if (i < sdx.Content.Length) {
							if (sdx.Content[i] != '\n') {
								string text = sdx.Content[i].ToString();
								if (char.IsHighSurrogate(sdx.Content[i]) && i + 1 < sdx.Content.Length && char.IsLowSurrogate(sdx.Content[i + 1])) {
									text += sdx.Content[++i].ToString();
								}
								sdx.Node.AppendChild(xmlDocument.CreateTextNode(text));
							}
							else {
								stringwriter.GetStringBuilder().Length = 0;
								xmlTextWriter.WriteRaw("<WS type=\"n\"/>");
								xmlDFrag.InnerXml = stringwriter.ToString();
								sdx.Node.AppendChild(xmlDFrag.FirstChild);
							}
						}
					}
				}
			}
			// CloseOutput is false so the caller's stream stays open, and the writer is flushed
			// explicitly because it is never disposed. UnicodeEncoding writes UTF-16.
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Reset();
			settings.CloseOutput = false;
			settings.Encoding = new UnicodeEncoding();
			XmlWriter myXml = XmlWriter.Create(outputStream, settings);
			xmlDocument.PreserveWhitespace = true;
			xmlDocument.Save(myXml);
			myXml.Flush();
			progress.CurrentProgress += maxProgressForPhase / 2;
		}

		/// <summary>
		/// Progress is split into one third for loading the XML and two thirds spread over the
		/// segments: with a maximum of 90 and 3 segments, it adds 30 after loading, then 20 per
		/// segment.
		/// </summary>
		public void ParseFromStream(Stream stream, bool mqCreatedMrd, IProgressContext progress, int maxProgressForPhase, long streamLength) {
			double oldValue = progress.CurrentProgress;
			double progressForParsingSegments = (double)maxProgressForPhase / 3;
			double progressForCreatingSegmentData = 2 * progressForParsingSegments;
			try {
				xmlDocument = new XmlDocument();
				// With null resolvers, loading does not fetch external entities or DTDs referenced
				// by the file.
				xmlDocument.XmlResolver = null;
				segmentDataList = new List<SegmentDataXml>();
				if (mqCreatedMrd) {
					// For an MRD file, the flag byte written by WriteToMrd is consumed before the
					// XML parser sees the stream.
					sourceSide = (stream.ReadByte() == 0);
				}
				// Preserving whitespace keeps Whitespace nodes, which are appended to segment
				// content like text.
				xmlDocument.PreserveWhitespace = true;
				XmlTextReader xmlReader = new XmlTextReader(stream);
				xmlReader.XmlResolver = null;
				xmlDocument.Load(xmlReader);
				oldValue += progressForParsingSegments;
				progress.CurrentProgress = (int)oldValue;
				// A missing FFD node or GUID attribute throws, and the catch below reports that as
				// an invalid file.
				fileFormatGuid = xmlDocument.SelectSingleNode("Transit/Header/FFD").Attributes["GUID"].Value;
				XmlNodeList transitSegmentNodes = xmlDocument.SelectNodes("Transit/Body/Seg");
				double tempOld = (double)progressForCreatingSegmentData / transitSegmentNodes.Count;
				// One instance is created here and passed to SetData for every segment.
				TransitPXFLanguageFile tempStatusMetaParser = new TransitPXFLanguageFile(documentName, config, sourceSide);
				foreach (XmlNode segmentNode in transitSegmentNodes) {
					segmentDataList.Add(new SegmentDataXml { SegID = int.Parse(segmentNode.Attributes["SegID"].Value), Node = segmentNode });
					BridarixStringBuilder content = new BridarixStringBuilder();
					List<ExITag> tags = new List<ExITag>();
					XmlNode lastNode = null;
					// Text and whitespace children build the content. SegHiB and SegHiE elements
					// are skipped with neither text nor tag. Any other element becomes a tag, and
					// other node kinds such as comments or CDATA abort the import.
					foreach (XmlNode childNode in segmentNode) {
						if (childNode.NodeType == XmlNodeType.Text) {
							content.Append(childNode.InnerText);
							lastNode = childNode;
						}
						else if (childNode.NodeType == XmlNodeType.Whitespace) {
							content.Append(childNode.InnerText);
							lastNode = childNode;
						}
						else if (childNode.NodeType == XmlNodeType.Element) {
							if (childNode.Name != "SegHiB" && childNode.Name != "SegHiE") {
								// Both counters restart for each top-level element, so every tag's
								// attributes are numbered from tag0 and val0.
								int tagCounterForVal = 0;
								int tagCounterForTag = 0;
								ExITagType tagType = ExITagType.OpenClose;
								// A pos attribute of begin or end, in any case, makes an Open or
								// Close tag; without either value the tag stays OpenClose.
								foreach (XmlAttribute attribute in childNode.Attributes) {
									if (attribute.Name == "pos") {
										if (attribute.Value.Equals("begin", StringComparison.OrdinalIgnoreCase)) {
											tagType = ExITagType.Open;
											break;
										}
										else if (attribute.Value.Equals("end", StringComparison.OrdinalIgnoreCase)) {
											tagType = ExITagType.Close;
											break;
										}
									}
								}
								// The tag's position is the number of content characters before
								// it: in "ab<x/>c" the tag sits at 2.
								ExITag tag = new ExITag(tagType, content.Length);
								tag.Name = "st:it";
								tag.NotEditable = true;
								tag.Attributes = GetITagAttributesFromElementNode(childNode as XmlElement, ref tagCounterForVal, ref tagCounterForTag).ToArray();
								tags.Add(tag);
							}
						}
						else {
							throw new ApplicationException(string.Format("Unexpected node in Transit language file '{0}'.", documentName));
						}
					}
					segmentDataList[segmentDataList.Count - 1].SetData(segmentNode.Attributes["Data"].Value, content, tags, progress, tempStatusMetaParser, mqCreatedMrd);
					// The trim runs after SetData has already received the content, so it changes
					// only the stored node: the last text child is cut from its final 'L' to the
					// end.
					if (mqCreatedMrd && lastNode != null) {
						int pos = lastNode.Value.LastIndexOf('L');
						if (pos != -1) {
							lastNode.Value = lastNode.Value.Remove(pos);
						}
					}
					// On cancellation the method returns with a partly filled segment list.
					if (progress.IsCancelled) return;
					oldValue += tempOld;
					progress.CurrentProgress = (int)oldValue;
				}
			}
			catch (Exception ex) {
				throw new TransitInvalidFileException(string.Format("The language file '{0}' seems to be invalid, it cannot be imported.", documentName), ex);
			}

		}

		/// <summary>
		/// Flattens an element into ordered attributes. A childless element becomes one tag
		/// attribute holding its OuterXml. Otherwise its start tag, its text pieces, its nested
		/// elements (flattened recursively) and its end tag are emitted in document order. The ref
		/// counters keep numbering continuous through recursion. For example, &lt;EC
		/// DA="x"&gt;ab&lt;B/&gt;&lt;/EC&gt; gives tag0, val0 "ab", tag1 "&lt;B /&gt;" and tag2
		/// "&lt;/EC&gt;".
		/// </summary>
		private List<RentaZo.DocConverterFramework.Sdk.ExAttr> GetITagAttributesFromElementNode(XmlElement tagNode, ref int tagCounterForVal, ref int tagCounterForTag) {
			List<ExAttr> attrs = new List<ExAttr>();
			ExAttr attr;
			if (!tagNode.HasChildNodes) {
				attr = new ExAttr();
				attr.TextHolderSegment = -1;
				attr.Name = string.Format("tag{0}", tagCounterForTag++);
				attr.Value = tagNode.OuterXml;
				attrs.Add(attr);
			}
			else {
				XmlNode clone = tagNode.Clone();
				// remove all children ('pretend'fake' the start tag without its children)
				while (clone.ChildNodes.Count > 0) {
					clone.RemoveChild(clone.ChildNodes[0]);
				}
				string emptyTagOuterXml = clone.OuterXml;
				// the below code gives us "<EC DA="-g27L7m2m2m27um39">"
				int openingTagLastCharIndex = emptyTagOuterXml.LastIndexOf('<');
				attr = new ExAttr();
				attr.TextHolderSegment = -1;
				attr.Name = string.Format("tag{0}", tagCounterForTag++);
				attr.Value = emptyTagOuterXml.Substring(0, openingTagLastCharIndex);
				attrs.Add(attr);
				// Only text that is a direct child of a SubSeg element gets TextHolderSegment 0;
				// nested elements are judged again in their own recursive call.
				bool isSubSeg = tagNode.NodeType == XmlNodeType.Element && tagNode.Name == "SubSeg";
				foreach (XmlNode childNode in tagNode) {
					if (childNode.NodeType == XmlNodeType.Text) {
						attr = new ExAttr();
						attr.TextHolderSegment = isSubSeg ? 0 : -1;// TextHolderSegment "may be greater than 0 only if the tag is inside a SubSeg tag."
						attr.Filtered = true;
						attr.Name = string.Format("val{0}", tagCounterForVal++);
						attr.Value = childNode.InnerText;
						attrs.Add(attr);
					}
					else if (childNode.NodeType == XmlNodeType.Whitespace) {
						attr = new ExAttr();
						attr.TextHolderSegment = isSubSeg ? 0 : -1;// TextHolderSegment "may be greater than 0 only if the tag is inside a SubSeg tag."
						attr.Filtered = true;
						attr.Name = string.Format("val{0}", tagCounterForVal++);
						attr.Value = childNode.InnerText;
						attrs.Add(attr);
					}
					else if (childNode.NodeType == XmlNodeType.Element) {
						attrs.AddRange(GetITagAttributesFromElementNode(childNode as XmlElement, ref tagCounterForVal, ref tagCounterForTag));
					}
					else {
						throw new ApplicationException(string.Format("Unexpected node in Transit language file '{0}'.", documentName));
					}
				}
				attr = new ExAttr();
				attr.TextHolderSegment = -1;
				attr.Name = string.Format("tag{0}", tagCounterForTag++);
				attr.Value = emptyTagOuterXml.Substring(openingTagLastCharIndex);
				attrs.Add(attr);
			}
			return attrs;
		}
		#endregion

	}
}
