/*
 * Parses a trans-unit XML file into, for each segment marker, the list of g group tags open around
 * it. It then rewrites a section's source and target characters so each segment carries its own
 * open and close g tags. BuildContent fills sourceGroupTags, targetGroupTags and closingGroupTags
 * once, during construction. ApplyInlineFormattingOnSection reads them one trans-unit at a time
 * and records a SegmentGroupsHolder in SegmentGroups. FixGroups stands apart: it repairs g tags
 * that cross segment ends in sections that are already built, and throws once all sections are
 * scanned if any close had no opener.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.Common.Resources;

namespace RentaZo.DocConverters.SDLXLIFF
{
	public class GroupTagHelper
	{
		/// <summary>
		/// Keyed by filetagindex (-1 when the attribute is absent or not an integer), then by
		/// trans-unit id. Each inner list holds, for one seg marker in reading order, the g tags
		/// open around it, outermost first. targetGroupTags has the same shape.
		/// </summary>
		private Dictionary<int, Dictionary<string, List<List<SectionTag>>>> sourceGroupTags;
		private Dictionary<int, Dictionary<string, List<List<SectionTag>>>> targetGroupTags;
		/// <summary>
		/// Filled by ApplyInlineFormattingOnSection under the same keys; adding the same id twice
		/// under one index throws.
		/// </summary>
		private Dictionary<int, Dictionary<string, SegmentGroupsHolder>> segmentGroups;
		public Dictionary<int, Dictionary<string, SegmentGroupsHolder>> SegmentGroups
		{
			get { return this.segmentGroups; }
		}

		/// <summary>
		/// Has one entry per trans-unit that has seg-count, or lacks it but has unsegmented="true",
		/// in file order. ApplyInlineFormattingOnSection reads it by its index argument, so callers
		/// must number trans-units the same way. Each value ends as the target element's close
		/// count, because the target read overwrites the source value.
		/// </summary>
		private List<int> closingGroupTags = new List<int>();
		internal List<int> ClosingGroupTags
		{
			get { return this.closingGroupTags; }
		}

		private IProgressContext progressListener;
		private readonly System.IO.Abstractions.IFileSystem fileSystem;

		/// <summary>
		/// Reads the whole file here, so open and XML errors surface from the constructor.
		/// </summary>
		public GroupTagHelper(string transunitsXmlPath)
		{
			this.fileSystem = DocConverterFileSystem.Default;
			this.segmentGroups = new Dictionary<int, Dictionary<string, SegmentGroupsHolder>>();
			this.sourceGroupTags = new Dictionary<int, Dictionary<string, List<List<SectionTag>>>>();
			this.targetGroupTags = new Dictionary<int, Dictionary<string, List<List<SectionTag>>>>();
			BuildContent(transunitsXmlPath);
		}

		public GroupTagHelper(string transunitsXmlPath, IProgressContext progressListener)
			: this(transunitsXmlPath)
		{
			this.progressListener = progressListener;
		}

		/// <summary>
		/// Leaves the file system and all tag dictionaries unset; FixGroups uses only the progress
		/// listener, which may be null.
		/// </summary>
		public GroupTagHelper(IProgressContext progressListener)
		{
			this.progressListener = progressListener;
		}

		/// <summary>
		/// Source and target share one exception handler, so every unmatched closing g in every
		/// section is collected first and reported as a single error, logged when a listener is set
		/// and then thrown.
		/// </summary>
		public void FixGroups(List<TranslatableSection> sections)
		{
			ClosingTagExceptionHandler closingTagExceptionHandler = new ClosingTagExceptionHandler();
			foreach (var section in sections)
			{
				fixSectionTextGroups(section.Source, section.SourceSegEndPoints, section.MetaList, closingTagExceptionHandler);
				fixSectionTextGroups(section.Target, section.TargetSegEndPoints, section.MetaList, closingTagExceptionHandler);
			}
			if (closingTagExceptionHandler.ExceptionsFound)
			{
				string exceptionString = string.Format(RentaZoResourceManager.Instance.GetString("GroupTagHelper.ClosingTagException"), closingTagExceptionHandler.GetSectionList());

				if (progressListener != null)
				{
					progressListener.LogError(exceptionString);
				}

				throw new Exception(exceptionString);
			}
		}


		/// <summary>
		/// Edits text.Chars in place and finally overwrites segmentEndPoints with the shifted
		/// positions. A stack holds the g tags open so far. At each segment end, every open tag
		/// gets a close before the segment's trailing whitespace and a clone of its opener after
		/// the next segment's leading whitespace. The scan then reads those clones like any other
		/// char and pushes them again, so a group keeps crossing later segment ends.
		/// </summary>
		private void fixSectionTextGroups(SectionText text, List<int> segmentEndPoints, List<SectionMeta> metaList, ClosingTagExceptionHandler closingTagExceptionHandler)
		{
			var endPoints = new List<int>(segmentEndPoints);
			int cnt = 0;
			var tagStack = new Stack<SectionTag>();
			for (int i = 0; i < text.Chars.Count;)
			{
				if (i == endPoints[cnt])
				{
					int insertPoint = i;
					// ToList yields the innermost tag first. Trace end point 10, no whitespace, B
					// opened before A: A's opener and its close both go to 10, leaving the close
					// at 10 and A at 11. insertPoint becomes 11, so B's opener and its close both
					// go to 11. Positions 10 to 13 hold close, close, B, A, which nests correctly.
					foreach (SectionTag p in tagStack.ToList())
					{
						// The opener goes after the leading whitespace of the next segment, whose
						// meta is at cnt + 1.
						int idx = insertPoint + metaList[cnt + 1].StartingWsCount;
						text.Chars.Insert(idx, SectionChar.CreateITag(p.Clone()));
						text.ShiftChangeTrackData(idx, 1);
						
						var t = new SectionTag(SectionTag.Types.Close, "g");
						
						if (p.GetAttribute(SDLXLIFFContent.MmqSdlxliffCatalogValue) != null)
						{
							// MQ-5110 group tags require the mmq:catalogvalue attribute
							t.Attributes.Add(new SectionAttribute(SDLXLIFFContent.MmqSdlxliffCatalogValue, p.GetAttribute(SDLXLIFFContent.MmqSdlxliffCatalogValue)));
						}

						// The close goes before the current segment's trailing whitespace; the
						// opener inserted above lies after this index and moves one place right.
						idx = insertPoint - metaList[cnt].EndingWsCount;
						text.Chars.Insert(idx, SectionChar.CreateITag(t));
						text.ShiftChangeTrackData(idx, 1);
						insertPoint++;
					}
					// The current segment gains one close per tag; every later segment shifts by
					// one close plus one opener per tag.
					endPoints[cnt] += tagStack.Count;
					for (int j = cnt + 1; j < endPoints.Count; j++)
					{
						endPoints[j] += tagStack.Count * 2;
					}
					// Skips the inserted closes, so i lands on the first reopened tag, which the
					// scan below pushes back onto the cleared stack.
					i += tagStack.Count;
					tagStack.Clear();
					cnt++;
				}
				// After cnt advances, an end point equal to i means an empty segment, so no char
				// is read and the next pass handles that end point.
				if (i != endPoints[cnt])
				{
					SectionChar c = text.Chars[i];
					// Only g tags that open or close are tracked; plain chars, structural tags,
					// other inline tags and empty g tags are stepped over.
					if (c.Char != null || c.IsStructuralTag || c.ITag.Name != "g" || c.ITag.TagType == SectionTag.Types.Empty)
					{
						i++;
						continue;
					}
					if (c.ITag.TagType == SectionTag.Types.Open)
					{
						tagStack.Push(c.ITag);
					}
					else
					{
						// A close with nothing open is reported by the current segment's first
						// part label and stays in the text.
						if (tagStack.Count == 0)
						{
							closingTagExceptionHandler.AddClosingTagException(metaList[cnt].PartLabels[0].ToString());
						}
						else
						{
							tagStack.Pop();
						}
					}
					i++;
				}
			}

			// Groups still open at the end of the text get close tags appended after the last
			// char, and the last end point grows by one for each.
			while (tagStack.Count > 0)
			{
				tagStack.Pop();
				SectionTag tag = new SectionTag(SectionTag.Types.Close, "g");
				text.Chars.Add(SectionChar.CreateITag(tag));
				endPoints[endPoints.Count - 1]++;
			}

			segmentEndPoints.Clear();
			segmentEndPoints.AddRange(endPoints);
		}

		/// <summary>
		/// Disables XML resolution while reading. A trans-unit without seg-count adds no group
		/// data, and adds a closingGroupTags entry only when unsegmented="true".
		/// </summary>
		private void BuildContent(string transunitsXmlPath)
		{
			using (Stream stream = fileSystem.File.OpenRead(transunitsXmlPath))
			{
				using (XmlTextReader xmlReader = new XmlTextReader(stream))
				{
					xmlReader.XmlResolver = null;
					if (!xmlReader.ReadToFollowing("trans-unit"))
					{
						return;
					}

					do
					{
						// -1 is the shared key for a missing or non-numeric filetagindex;
						// ApplyInlineFormattingOnSection falls back to it.
						int fileTagIndex = -1;
						if (xmlReader.MoveToAttribute("filetagindex")) // MQ-5837 multiple content in file tags
						{
							if (!int.TryParse(xmlReader.Value, out fileTagIndex))
							{
								fileTagIndex = -1;
							}

							xmlReader.MoveToElement();
						}

						// A successful MoveToAttribute leaves the reader on the attribute, so it
						// is moved back to the element before searching for the next trans-unit.
						if (!xmlReader.MoveToAttribute("seg-count"))
						{
							if (xmlReader.MoveToAttribute("unsegmented") && xmlReader.Value == "true")
							{
								closingGroupTags.Add(0);
							}

							if (xmlReader.NodeType == XmlNodeType.Attribute)
							{
								xmlReader.MoveToElement();
							}

							xmlReader.ReadToFollowing("trans-unit");
							continue;
						}

						xmlReader.MoveToAttribute("id");
						string tuId = xmlReader.ReadContentAsString();
						closingGroupTags.Add(0);
						xmlReader.ReadToFollowing("seg-source");

						this.addSourceGroupTag(fileTagIndex, tuId, xmlReader);
						// The node right after the seg-source end tag is taken as the target
						// element, and its local name becomes the end marker for the second read.
						xmlReader.Read();
						this.addTargetGroupTag(fileTagIndex, tuId, xmlReader);

						xmlReader.ReadToFollowing("trans-unit");
					} while (xmlReader.Name == "trans-unit" && xmlReader.NodeType == XmlNodeType.Element);
				}
			}
		}

		private void addSourceGroupTag(int fileTagIndex, string id, XmlTextReader reader)
		{
			if (!this.sourceGroupTags.ContainsKey(fileTagIndex))
			{
				this.sourceGroupTags.Add(fileTagIndex, new Dictionary<string, List<List<SectionTag>>>());
			}

			this.sourceGroupTags[fileTagIndex].Add(id, readGroupTagsForMarkers(reader));
		}

		private void addTargetGroupTag(int fileTagIndex, string id, XmlTextReader reader)
		{
			if (!this.targetGroupTags.ContainsKey(fileTagIndex))
			{
				this.targetGroupTags.Add(fileTagIndex, new Dictionary<string, List<List<SectionTag>>>());
			}

			this.targetGroupTags[fileTagIndex].Add(id, readGroupTagsForMarkers(reader));
		}

		/// <summary>
		/// Called with the reader on the start tag of seg-source or of the target, and returns with
		/// the reader on that element's end tag. Each seg mrk stores a copy of the open list and
		/// its content is skipped, so only g tags outside markers count. A g opened around markers
		/// 1 and 2 and closed before marker 3 yields [[g],[g],[]].
		/// </summary>
		private List<List<SectionTag>> readGroupTagsForMarkers(XmlTextReader reader)
		{
			var closeGrpTag = 0;
			var res = new List<List<SectionTag>>();
			string endName = reader.LocalName;
			reader.Read();
			var list = new List<SectionTag>();
			var noTagCounter = 0;

			while (reader.LocalName != endName || reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == "g")
					{
						// mmq-nomarker: to avoid to store the nomarker group within the mmq_meta
						if (reader.MoveToAttribute("mmq-nomarker") && reader.Value == "true") 
						{
							// A non-empty g flagged mmq-nomarker is counted rather than stored, so
							// its end tag lowers the counter instead of popping list.
							reader.MoveToElement();
							if (!reader.IsEmptyElement)
							{
								noTagCounter++;
							}
						}
						else
						{
							// Otherwise the element and all its attributes become the innermost
							// open group.
							list.Add(convertXmlElement2SectionTag(reader));
						}

						if (reader.NodeType == XmlNodeType.Attribute)
						{
							reader.MoveToElement();
						}
					}
					else if (reader.LocalName == "mrk" && reader.GetAttribute("mtype") == "seg")
					{
						// The close count restarts at each marker, so only closes after the last
						// marker remain.
						closeGrpTag = 0;
						res.Add(list.ToList());
						reader.Skip();
						continue;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "g")
				{
					if (noTagCounter == 0)
					{
						list.RemoveAt(list.Count - 1);
						closeGrpTag++;
					}
					else
					{
						noTagCounter--;
					}
				}

				reader.Read();
			}
			// Writes into the newest entry, which BuildContent added just before the source read;
			// the target read then replaces it.
			closingGroupTags[closingGroupTags.Count - 1] = closeGrpTag;
			return res;
		}

		/// <summary>
		/// Open or empty type follows IsEmptyElement. Attributes are copied in document order,
		/// which matters because SectionTagComparer compares them by position. Any other node type
		/// throws ArgumentException.
		/// </summary>
		private SectionTag convertXmlElement2SectionTag(XmlTextReader reader)
		{
			List<SectionAttribute> attributes = null;
			SectionTag.Types type;
			if (reader.NodeType == XmlNodeType.Element)
			{
				type = reader.IsEmptyElement ? SectionTag.Types.Empty : SectionTag.Types.Open;

				while (reader.MoveToNextAttribute())
				{
					if (attributes == null)
					{
						attributes = new List<SectionAttribute>();
					}

					attributes.Add(new SectionAttribute(reader.Name, reader.Value));
				}

				reader.MoveToElement();
			}
			else if (reader.NodeType == XmlNodeType.EndElement)
			{
				type = SectionTag.Types.Close;
			}
			else throw new ArgumentException();

			SectionTag res = new SectionTag(type, reader.Name);
			if (attributes != null)
			{
				res.Attributes.AddRange(attributes);
			}

			return res;
		}

		/// <summary>
		/// Uses groups for tuIdx under fileTagIndex, or under -1 when that index was never seen;
		/// closingGroupTags[index] must belong to the same trans-unit. The section is rebuilt and
		/// its end points replaced. Only after that are the holder's lists post-processed, so
		/// formatting uses the unprocessed segment-wide tags.
		/// </summary>
		public void ApplyInlineFormattingOnSection(TranslatableSection section, string tuIdx, int index, int fileTagIndex)
		{
			List<List<SectionTag>> sourceGroups = sourceGroupTags.ContainsKey(fileTagIndex)
				? sourceGroupTags[fileTagIndex][tuIdx]
				: sourceGroupTags[-1][tuIdx];

			List<List<SectionTag>> targetGroups = targetGroupTags.ContainsKey(fileTagIndex)
				? targetGroupTags[fileTagIndex][tuIdx]
				: targetGroupTags[-1][tuIdx];

			var segmentGroupsHolder = SegmentGroupsHolder.Create(section, sourceGroups, targetGroups, closingGroupTags[index]);
			if (!segmentGroups.ContainsKey(fileTagIndex))
			{
				segmentGroups.Add(fileTagIndex, new Dictionary<string, SegmentGroupsHolder>());
			}

			segmentGroups[fileTagIndex].Add(tuIdx, segmentGroupsHolder);

			SectionText src = applyFormattingOnSegment(section.Source, sourceGroups, section.SourceSegEndPoints, segmentGroupsHolder.SourceSegmentGroupsToOpen, segmentGroupsHolder.SourceSegmentGroupsToClose, out List<int> newSrcEndPoints, section.MetaList);
			SectionText trg = applyFormattingOnSegment(section.Target, targetGroups, section.TargetSegEndPoints, segmentGroupsHolder.TargetSegmentGroupsToOpen, segmentGroupsHolder.TargetSegmentGroupsToClose, out List<int> newTrgEndPoints, section.MetaList);

			replaceContentOfSectionText(section.Source, src);
			replaceContentOfSectionText(section.Target, trg);

			section.SourceSegEndPoints.Clear();
			section.SourceSegEndPoints.AddRange(newSrcEndPoints);

			section.TargetSegEndPoints.Clear();
			section.TargetSegEndPoints.AddRange(newTrgEndPoints);

			segmentGroupsHolder.PostProcessContent();
		}

		/// <summary>
		/// Builds a new text. cnt indexes groups and advances at each structural tag; segIdx
		/// indexes meta and end points and advances at each segment end. Tags shared by all markers
		/// of a segment are left out. Example: groups [[g1],[g1,g2]] in one segment share [g1]; g2
		/// opens after the marker boundary and closes at the segment end, and nothing else is
		/// emitted.
		/// </summary>
		private SectionText applyFormattingOnSegment(SectionText text, List<List<SectionTag>> groups, List<int> endPoints,
			List<List<SectionTag>> SegmentGroupsToOpen, List<List<SectionTag>> SegmentGroupsToClose, out List<int> newEndPoints, List<SectionMeta> meta)
		{
			int cnt = 0;
			var segIdx = 0;
			var res = new SectionText();
			newEndPoints = new List<int>();
			bool groupsOpened = false;
			for (int i = 0; i < text.Chars.Count; ++i)
			{
				var groupTags = groups[cnt];
				// Start tags go on the first char after leading whitespace, either of the first
				// segment or of a segment that follows the previous end point.
				bool insStartTags = i == meta[0].StartingWsCount || (segIdx > 0 && segIdx < meta.Count && endPoints[segIdx - 1] == i - meta[segIdx].StartingWsCount);
				// End tags go on the last char before trailing whitespace: with end point 12 and 2
				// whitespace chars, that is i = 9.
				bool insEndTags = (segIdx < meta.Count && segIdx < endPoints.Count && endPoints[segIdx] == i + 1 + meta[segIdx].EndingWsCount);
				bool isStructTag = false;

				// Records the new position of each old end point, once per duplicate.
				if (endPoints.Contains(i))
				{
					// Iterate more times if there was more end points in the same position
					for (int k = 0; k < endPoints.Count(elem => elem == i); k++) 
					{
						newEndPoints.Add(res.Length);
					}
				}
				// Also opens at a marker boundary inside a segment, right after a structural tag
				// that is not at a segment end, adding only tags the previous marker lacked.
				if (insStartTags || (i > 0 && text.Chars[i - 1].IsStructuralTag))
				{
					if (insStartTags)
					{
						var specificOpenTags = groupTags
							.Where(p => !SegmentGroupsToOpen[segIdx].Contains(p, comparer))
							.ToList();
						openTags(res, specificOpenTags);
						groupsOpened = true;
					}
					else if (i != 0 && (segIdx == 0 || i != endPoints[segIdx - 1]))
					{
						var specificOpenTags = groupTags
							.Where(p => !groups[cnt - 1].Contains(p, comparer))
							.ToList();
						openTags(res, specificOpenTags);
						groupsOpened = true;
					}
				}
				if (insEndTags || text.Chars[i].IsStructuralTag)
				{
					var specificCloseTags = new List<SectionTag>();
					if (insEndTags)
					{
						// Nothing is closed if no tags were opened since the last close.
						if (groupsOpened)
						{
							specificCloseTags = groupTags
								.Where(p => !SegmentGroupsToClose[segIdx].Contains(p, comparer))
								.ToList();

							// Normally the current char is written before the closes; when the
							// char at the segment's final position, after trailing whitespace, is
							// structural, the closes come first.
							if (!text.Chars[i + meta[segIdx].EndingWsCount].IsStructuralTag)
							{
								isStructTag = true;
								res.Chars.Add(text.Chars[i]);
							}

							closeTags(res, specificCloseTags);
						}
						segIdx++;
					}
					else if (groupsOpened)
					{
						// At a structural tag inside a segment, closes the tags the next marker
						// does not keep.
						specificCloseTags = groupTags
							.Where(p => !groups[cnt + 1].Contains(p, comparer))
							.ToList();
						closeTags(res, specificCloseTags);
					}

					// Every structural tag advances cnt, including those at segment ends, so
					// groups stay aligned with markers.
					groupsOpened = false;
					if (text.Chars[i].IsStructuralTag)
					{
						cnt++;
					}
				}
				if (!isStructTag)
				{
					res.Chars.Add(text.Chars[i]);
				}
			}

			// End points never reached by the loop take the final length.
			while (newEndPoints.Count < endPoints.Count)
			{
				newEndPoints.Add(res.Length);
			}

			return res;
		}

		private void replaceContentOfSectionText(SectionText target, SectionText source)
		{
			target.Chars.Clear();
			foreach (SectionChar c in source.Chars)
			{
				target.Chars.Add(c);
			}
		}

		private readonly static SectionTagComparer comparer = new SectionTagComparer();

		private void closeTags(SectionText text, IEnumerable<SectionTag> tags)
		{
			foreach (SectionTag tag in tags)
			{
				text.AppendITag(new SectionTag(SectionTag.Types.Close, tag.Name));
			}
		}

		private void openTags(SectionText text, IEnumerable<SectionTag> tags)
		{
			foreach (SectionTag tag in tags)
			{
				text.AppendITag(tag);
			}
		}

		/// <summary>
		/// Holds per-segment g tags shared by every marker of the segment, separately for source
		/// and target. The open and close lists start identical, and PostProcessContent drops tags
		/// carried from one segment into the next.
		/// </summary>
		public class SegmentGroupsHolder
		{
			private List<List<SectionTag>> sourceSegmentGroupsToOpen;
			private List<List<SectionTag>> targetSegmentGroupsToOpen;
			private List<List<SectionTag>> sourceSegmentGroupsToClose;
			private List<List<SectionTag>> targetSegmentGroupsToClose;
			private int closeGroupTags;

			internal List<List<SectionTag>> SourceSegmentGroupsToOpen
			{
				get { return this.sourceSegmentGroupsToOpen; }
			}

			internal List<List<SectionTag>> SourceSegmentGroupsToClose
			{
				get { return this.sourceSegmentGroupsToClose; }
			}

			internal List<List<SectionTag>> TargetSegmentGroupsToClose
			{
				get { return this.targetSegmentGroupsToClose; }
			}

			internal List<List<SectionTag>> TargetSegmentGroupsToOpen
			{
				get { return this.targetSegmentGroupsToOpen; }
			}

			internal int CloseGroupTags
			{
				get { return this.closeGroupTags; }
			}

			private SegmentGroupsHolder()
			{
				this.sourceSegmentGroupsToOpen = new List<List<SectionTag>>();
				this.targetSegmentGroupsToOpen = new List<List<SectionTag>>();
				this.sourceSegmentGroupsToClose = new List<List<SectionTag>>();
				this.targetSegmentGroupsToClose = new List<List<SectionTag>>();
			}
			public static SegmentGroupsHolder Create(TranslatableSection section, List<List<SectionTag>> sourceGroups, List<List<SectionTag>> targetGroups, int closeGroupTags)
			{
				var res = new SegmentGroupsHolder();

				// Part labels of all segments, without repeats, in first-seen order; a segment's
				// first label position is used as the index of its first marker group.
				var partLabels = section.MetaList.SelectMany(s => s.PartLabels).Distinct().ToList();

				foreach (var sectionMeta in section.MetaList)
				{
					var firstIdx = partLabels.IndexOf(sectionMeta.PartLabels.First());

					var curSourceGroups = sourceGroups.Skip(firstIdx).Take(sectionMeta.PartLabels.Count).ToList();
					var curTargetGroups = targetGroups.Skip(firstIdx).Take(sectionMeta.PartLabels.Count).ToList();

					var srcOpenTags = intersection(curSourceGroups);
					var trgOpenTags = intersection(curTargetGroups);

					res.SourceSegmentGroupsToOpen.Add(srcOpenTags.ToList());
					res.SourceSegmentGroupsToClose.Add(srcOpenTags.ToList());
					res.TargetSegmentGroupsToOpen.Add(trgOpenTags.ToList());
					res.TargetSegmentGroupsToClose.Add(trgOpenTags.ToList());
				}

				res.closeGroupTags = closeGroupTags;
				return res;
			}

			/// <summary>
			/// Returns the tags present in every list under SectionTagComparer; empty input gives
			/// an empty list, and the loop stops once nothing is shared.
			/// </summary>
			private static List<SectionTag> intersection(List<List<SectionTag>> groups)
			{
				IEnumerable<SectionTag> list = null;
				foreach (var curList in groups)
				{
					if (list == null)
					{
						list = curList;
					}
					else
					{
						list = list.Intersect(curList, comparer);
					}

					if (list.Count() == 0)
					{
						break;
					}
				}

				if (list != null)
				{
					return list.ToList();
				}
				return new List<SectionTag>();
			}
			
			/// <summary>
			/// For each pair of neighbouring segments, a tag both closed at the end of the first
			/// and opened at the start of the second is removed from both lists. Example: close
			/// [g1] followed by open [g1,g2] becomes close [] and open [g2].
			/// </summary>
			private void postProcessList(List<List<SectionTag>> openList, List<List<SectionTag>> closeList)
			{
				for (int i = 0; i < openList.Count; ++i)
				{
					if (i > 0)
					{
						var intersection = openList[i].Intersect(closeList[i - 1], comparer).ToList();
						openList[i].RemoveAll(p => intersection.Contains(p, comparer));
						closeList[i - 1].RemoveAll(p => intersection.Contains(p, comparer));
					}
				}
			}

			internal void PostProcessContent()
			{
				postProcessList(sourceSegmentGroupsToOpen, sourceSegmentGroupsToClose);
				postProcessList(targetSegmentGroupsToOpen, targetSegmentGroupsToClose);
			}
		}

		internal class SectionTagComparer : IEqualityComparer<SectionTag>
		{
			/// <summary>
			/// Equal when names match and the attributes match one for one, by name and value, in
			/// the same order; the same attributes in another order compare unequal.
			/// </summary>
			public bool Equals(SectionTag x, SectionTag y)
			{
				if (x.Name != y.Name || x.Attributes.Count != y.Attributes.Count)
				{
					return false;
				}

				for (int i = 0; i < x.Attributes.Count; ++i)
				{
					SectionAttribute xAttr = x.Attributes[i];
					SectionAttribute yAttr = y.Attributes[i];
					if (xAttr.Name != yAttr.Name || xAttr.Value != yAttr.Value)
					{
						return false;
					}
				}

				return true;
			}

			public int GetHashCode(SectionTag obj)
			{
				return obj.GetHashCode();
			}
		}

		/// <summary>
		/// Collects the part labels of segments where a g close had no opener.
		/// </summary>
		internal class ClosingTagExceptionHandler
		{
			private List<string> sectionsWithExceptions = new List<string>();
			private readonly int maxNumberOfSectionsShown = 30;

			public bool ExceptionsFound
			{
				get
				{
					return sectionsWithExceptions.Count > 0;
				}
			}

			public void AddClosingTagException(string index)
			{
				sectionsWithExceptions.Add(index);
			}

			public string GetSectionList()
			{
				// Joins at most maxNumberOfSectionsShown labels with ", "; later labels are left
				// out of the text, though ExceptionsFound still reflects them.
				return string.Join(", ", sectionsWithExceptions.GetRange(0, Math.Min(sectionsWithExceptions.Count, this.maxNumberOfSectionsShown)).ToArray());
			}
		}
	}
}
