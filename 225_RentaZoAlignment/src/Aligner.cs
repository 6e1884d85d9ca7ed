/*
 * Aligns a source and a target segment collection group by group, where a group is every segment
 * sharing one Comment value. Groups found on only one side are copied to the result with one-sided
 * links. Groups found on both sides are aligned on their own and appended to new source and target
 * collections, with their links shifted into those collections' index space. Run and RunEmbedded
 * start doStructuralAlignment on a background delegate, rethrow any captured exception, then
 * replace Source, Target and Links with the assembled results. While the loop runs, Source, Target
 * and Links point at the current group, so they hold partial state until a run returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Alignment
{
	public class Aligner : AsyncProcessingBase
	{
		/// <summary>
		/// Replaced by the current comment group during doStructuralAlignment and by sourceMiniDoc
		/// when a run returns.
		/// </summary>
		public SegmentCollection Source;

		public SegmentCollection Target;

		/// <summary>
		/// Snapshot of Source taken by createStructuralDict; checkSynchroLinks resolves the indices
		/// of original links against it.
		/// </summary>
		public SegmentCollection OriginalSource;

		public SegmentCollection OriginalTarget;

		/// <summary>
		/// Source segments grouped by Comment, keeping their relative order inside each group;
		/// allTheCommentsInOrder walks its Keys.
		/// </summary>
		private Dictionary<string, SegmentCollection> sourceSegmentsPairedAlongComment;

		private Dictionary<string, SegmentCollection> targetSegmentsPairdeAlongComment;

		/// <summary>
		/// Filled by createStructuralDict with an empty collection for every comment seen on either
		/// side.
		/// </summary>
		private Dictionary<string, AlignmentLinkCollection> linksToComment;

		/// <summary>
		/// Input links that are not AutoOrdinary, filed under the Comment of the segment they point
		/// to, with the source side taking precedence.
		/// </summary>
		private Dictionary<string, AlignmentLinkCollection> preservedLinks;

		/// <summary>
		/// Result source collection, built group by group; it becomes Source when a run returns.
		/// </summary>
		private SegmentCollection sourceMiniDoc;

		private SegmentCollection targetMiniDoc;

		public AlignmentLinkCollection Links;

		private AlignmentLinkCollection originalLinks;

		/// <summary>
		/// Result links, indexed into sourceMiniDoc and targetMiniDoc rather than into any single
		/// group.
		/// </summary>
		private AlignmentLinkCollection globalLinks;

		/// <summary>
		/// Counts of shared, source-only and target-only groups; Align adds all three to allSteps.
		/// </summary>
		private int numberOfAllStructures;

		private int numberOfAloneSourceStructures;

		private int numberOfAloneTargetStructures;

		public AlignerConfig config;

		private AlignerCore alignerCore;

		private bool embeddedProgressMode;

		private AnchorFilter anchorFilter;

		/// <summary>
		/// Progress scale used in embedded mode, where each logical step advances SourceDocSize /
		/// allSteps units.
		/// </summary>
		public long SourceDocSize;

		private int allSteps;

		/// <summary>
		/// Every collection and dictionary is created here, so none of them is null before the
		/// first run.
		/// </summary>
		public Aligner(Form owner)
			: base(owner)
		{
			config = new AlignerConfig();
			Links = new AlignmentLinkCollection();
			alignerCore = new AlignerCore(this);
			anchorFilter = new AnchorFilter(this);
			sourceSegmentsPairedAlongComment = new Dictionary<string, SegmentCollection>();
			targetSegmentsPairdeAlongComment = new Dictionary<string, SegmentCollection>();
			linksToComment = new Dictionary<string, AlignmentLinkCollection>();
			preservedLinks = new Dictionary<string, AlignmentLinkCollection>();
			globalLinks = new AlignmentLinkCollection();
			originalLinks = new AlignmentLinkCollection();
			sourceMiniDoc = new SegmentCollection();
			targetMiniDoc = new SegmentCollection();
		}

		/// <summary>
		/// Takes Source, Target and Links as the originals and resets all grouping and result
		/// state, so each run starts from empty collections. It must run before
		/// allTheCommentsInOrder and the grouping loops in doStructuralAlignment. A segment with a
		/// null Comment throws InvalidProgramException, and segments already filed by then stay in
		/// the dictionaries.
		/// </summary>
		public void createStructuralDict()
		{
			OriginalSource = Source;
			OriginalTarget = Target;
			originalLinks = Links;
			globalLinks = new AlignmentLinkCollection();
			sourceMiniDoc = new SegmentCollection();
			targetMiniDoc = new SegmentCollection();
			sourceSegmentsPairedAlongComment = new Dictionary<string, SegmentCollection>();
			targetSegmentsPairdeAlongComment = new Dictionary<string, SegmentCollection>();
			linksToComment = new Dictionary<string, AlignmentLinkCollection>();
			preservedLinks = new Dictionary<string, AlignmentLinkCollection>();
			// Groups need not be contiguous: comments A, B, A give A holding segments 0 and 2 and
			// B holding segment 1.
			foreach (Segment item in (CollectionBase)Source)
			{
				if (item.Comment != null)
				{
					if (sourceSegmentsPairedAlongComment.ContainsKey(item.Comment))
					{
						sourceSegmentsPairedAlongComment[item.Comment].Add(item);
					}
					else
					{
						SegmentCollection segmentCollection = new SegmentCollection();
						segmentCollection.Add(item);
						sourceSegmentsPairedAlongComment.Add(item.Comment, segmentCollection);
					}
					if (!linksToComment.ContainsKey(item.Comment))
					{
						linksToComment.Add(item.Comment, new AlignmentLinkCollection());
					}
					continue;
				}
				throw new InvalidProgramException("Segments with null comment");
			}
			foreach (Segment item2 in (CollectionBase)Target)
			{
				if (item2.Comment != null)
				{
					if (targetSegmentsPairdeAlongComment.ContainsKey(item2.Comment))
					{
						targetSegmentsPairdeAlongComment[item2.Comment].Add(item2);
					}
					else
					{
						SegmentCollection segmentCollection2 = new SegmentCollection();
						segmentCollection2.Add(item2);
						targetSegmentsPairdeAlongComment.Add(item2.Comment, segmentCollection2);
					}
					if (!linksToComment.ContainsKey(item2.Comment))
					{
						linksToComment.Add(item2.Comment, new AlignmentLinkCollection());
					}
					continue;
				}
				throw new InvalidProgramException("Segments with null comments");
			}
		}

		/// <summary>
		/// Orders links for a group's result list. Links with both sides compare by SourceIndex,
		/// and a one-sided link is compared on the side it has. Later checks override earlier ones.
		/// Traced: source-only (2,-1) against target-only (-1,5) gives -1, and the reverse pair
		/// gives 1, so source-only links sort before target-only ones. Two links with both indices
		/// -1 match no case and compare as 0.
		/// </summary>
		private int compareLinks(AlignmentLink link1, AlignmentLink link2)
		{
			int result = 0;
			if (link1.SourceIndex != -1 && link1.TargetIndex != -1 && link2.SourceIndex != -1 && link2.TargetIndex != -1)
			{
				result = compareAlignmentLinksSourceSide(link1, link2);
			}
			else
			{
				if (link1.SourceIndex == -1 && link2.SourceIndex != -1 && link2.TargetIndex != -1)
				{
					result = compareAlignmentLinkTargetSide(link1, link2);
				}
				if (link1.TargetIndex == -1 && link2.SourceIndex != -1 && link2.TargetIndex != -1)
				{
					result = compareAlignmentLinksSourceSide(link1, link2);
				}
				if (link2.SourceIndex == -1 && link1.SourceIndex != -1 && link1.TargetIndex != -1)
				{
					result = compareAlignmentLinkTargetSide(link2, link1);
				}
				if (link2.TargetIndex == -1 && link1.SourceIndex != -1 && link1.TargetIndex != -1)
				{
					result = compareAlignmentLinksSourceSide(link2, link1);
				}
				if (link1.SourceIndex == -1 && link2.SourceIndex == -1)
				{
					result = compareAlignmentLinkTargetSide(link1, link2);
				}
				if (link1.TargetIndex == -1 && link2.TargetIndex == -1)
				{
					result = compareAlignmentLinksSourceSide(link1, link2);
				}
				if (link1.SourceIndex == -1 && link2.TargetIndex == -1)
				{
					result = 1;
				}
				if (link1.TargetIndex == -1 && link2.SourceIndex == -1)
				{
					result = -1;
				}
			}
			return result;
		}

		/// <summary>
		/// Three-way comparison on SourceIndex; a null link throws.
		/// </summary>
		private int compareAlignmentLinksSourceSide(AlignmentLink link1, AlignmentLink link2)
		{
			if (link1 != null && link2 != null)
			{
				if (link1.SourceIndex < link2.SourceIndex)
				{
					return -1;
				}
				if (link1.SourceIndex == link2.SourceIndex)
				{
					return 0;
				}
				return 1;
			}
			throw new Exception("Unexpected link");
		}

		private int compareAlignmentLinkTargetSide(AlignmentLink link1, AlignmentLink link2)
		{
			if (link1 != null && link2 != null)
			{
				if (link1.TargetIndex < link2.TargetIndex)
				{
					return -1;
				}
				if (link1.TargetIndex == link2.TargetIndex)
				{
					return 0;
				}
				return 1;
			}
			throw new Exception("Unexpected link");
		}

		private AlignmentLinkCollection checkInsertions(SegmentCollection sourceSegmm, SegmentCollection targetSegm, AlignmentLinkCollection links)
		{
			AlignmentLinkCollection alignmentLinkCollection = new AlignmentLinkCollection();
			foreach (AlignmentLink item in (CollectionBase)links)
			{
				if (item.Type == AlignmentLinkType.AutoInsertion && (item.SourceIndex == -1 || item.TargetIndex == -1))
				{
					AlignmentLink value = new AlignmentLink(item.SourceIndex, item.TargetIndex, AlignmentLinkType.AutoInsertion, item.Confidence);
					alignmentLinkCollection.Add(value);
				}
			}
			return alignmentLinkCollection;
		}

		/// <summary>
		/// Takes the KeepOrderUser links in SourceIndex order. For each one it records the link
		/// type and the positions in the current Source and Target of the segments it points to in
		/// OriginalSource and OriginalTarget, matching by Id.
		/// </summary>
		private void checkSynchroLinks(SegmentCollection sourceSegm, SegmentCollection targetSegm, AlignmentLinkCollection links, ref List<int> synchroLinkSourceIndeces, ref List<int> synchroLinkTargetIndeces, ref List<AlignmentLinkType> linkTypes)
		{
			List<AlignmentLink> list = new List<AlignmentLink>();
			foreach (AlignmentLink item in (CollectionBase)links)
			{
				if (item.Type == AlignmentLinkType.KeepOrderUser)
				{
					list.Add(item);
				}
			}
			list.Sort(compareAlignmentLinksSourceSide);
			foreach (AlignmentLink item2 in list)
			{
				linkTypes.Add(item2.Type);
				// Only positions inside the current group are found, so an index list can end up
				// shorter than linkTypes. A repeated Id adds more than one entry.
				for (int i = 0; i < ((CollectionBase)Source).Count; i++)
				{
					if (OriginalSource[item2.SourceIndex].Id == Source[i].Id)
					{
						synchroLinkSourceIndeces.Add(i);
					}
				}
				for (int j = 0; j < ((CollectionBase)Target).Count; j++)
				{
					if (OriginalTarget[item2.TargetIndex].Id == Target[j].Id)
					{
						synchroLinkTargetIndeces.Add(j);
					}
				}
			}
		}

		/// <summary>
		/// Creates a new ProgressForm only when an owner is given. It then runs
		/// doStructuralAlignment in the background and waits for the form to close. An exception
		/// captured from the worker is rethrown before any result is published. Returns false when
		/// the run was cancelled.
		/// </summary>
		public bool Run(Form ownerForm, AlignmentOptions ao)
		{
			if (ownerForm != null)
			{
				progressForm = new ProgressForm();
				progressForm.Owner = ownerForm;
			}
			string mainText = RentaZoResourceManager.Instance.GetString("Alignment.Aligning");
			alignerCore.AlignOptions = ao;
			numberOfAllStructures = 0;
			numberOfAloneSourceStructures = 0;
			numberOfAloneTargetStructures = 0;
			execInBackgroundWithProgress(doStructuralAlignment, mainText);
			waitForClosingProgressForm();
			if (processingException != null)
			{
				throw processingException;
			}
			// Publishes the assembled collections; the group-level values left in these fields by
			// the loop are discarded.
			Source = sourceMiniDoc;
			Target = targetMiniDoc;
			Links = globalLinks;
			waitForClosingProgressForm();
			return !cancelled;
		}

		public int GetWarningCount()
		{
			return warningCount;
		}

		/// <summary>
		/// Merges the source and target comment keys into one list without duplicates, using a
		/// cursor on each key list. A source key missing on the target side is emitted and advances
		/// the source cursor. A target key missing on the source side is emitted and advances the
		/// target cursor. A target key present on both sides is emitted and advances both cursors.
		/// Traced: source A,B,C and target A,X,C give A,B,X,C. Keys left on either side are
		/// appended afterwards.
		/// </summary>
		private List<string> allTheCommentsInOrder()
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			List<string> list3 = new List<string>();
			foreach (string key in sourceSegmentsPairedAlongComment.Keys)
			{
				list2.Add(key);
			}
			foreach (string key2 in targetSegmentsPairdeAlongComment.Keys)
			{
				list3.Add(key2);
			}
			int sourceIndex = 0;
			int targetIndex = 0;
			// Each pass advances at least one cursor, because the current target key either is or
			// is not among the source keys, so the loop ends.
			while (sourceIndex < list2.Count && targetIndex < list3.Count)
			{
				if (sourceIndex < list2.Count && !list3.Contains(list2[sourceIndex]))
				{
					if (!list.Contains(list2[sourceIndex]))
					{
						list.Add(list2[sourceIndex]);
					}
					sourceIndex++;
				}
				if (targetIndex < list3.Count && !list2.Contains(list3[targetIndex]))
				{
					if (!list.Contains(list3[targetIndex]))
					{
						list.Add(list3[targetIndex]);
					}
					targetIndex++;
				}
				if (targetIndex < list3.Count && list2.Contains(list3[targetIndex]))
				{
					if (!list.Contains(list3[targetIndex]))
					{
						list.Add(list3[targetIndex]);
					}
					targetIndex++;
					sourceIndex++;
				}
			}
			while (sourceIndex < list2.Count)
			{
				if (!list.Contains(list2[sourceIndex]))
				{
					list.Add(list2[sourceIndex]);
				}
				sourceIndex++;
			}
			for (; targetIndex < list3.Count; targetIndex++)
			{
				if (!list.Contains(list3[targetIndex]))
				{
					list.Add(list3[targetIndex]);
				}
			}
			return list;
		}

		/// <summary>
		/// num and num2 count the segments already appended to sourceMiniDoc and targetMiniDoc.
		/// num3 and num4 count the pre-alignment segments of shared groups already processed, and
		/// are used to rebase preserved link indices.
		/// </summary>
		private void doStructuralAlignment()
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			createStructuralDict();
			List<string> list = new List<string>();
			list = allTheCommentsInOrder();
			List<int> synchroLinkSourceIndeces = new List<int>();
			List<int> synchroLinkTargetIndeces = new List<int>();
			int num5 = 0;
			int num6 = 0;
			bool flag = true;
			// A group counts as shared when its comment has segments on both sides. Target-only
			// groups are counted only when every source group has a match; otherwise num6 stays 0.
			foreach (string key in sourceSegmentsPairedAlongComment.Keys)
			{
				if (!targetSegmentsPairdeAlongComment.ContainsKey(key))
				{
					flag = false;
					num5++;
				}
				else
				{
					numberOfAllStructures++;
				}
			}
			numberOfAloneSourceStructures = num5;
			if (flag)
			{
				foreach (string key2 in targetSegmentsPairdeAlongComment.Keys)
				{
					if (!sourceSegmentsPairedAlongComment.ContainsKey(key2))
					{
						flag = false;
						num6++;
					}
				}
			}
			numberOfAloneTargetStructures = num6;
			if (!flag)
			{
				double num7 = 0.0;
				if (((CollectionBase)Source).Count + ((CollectionBase)Target).Count > 0)
				{
					// num5 + num6 counts groups, while the divisor counts segments. For example, 2
					// unmatched groups over 10 + 10 segments give 0.1, which is below 0.5 and
					// shows the feedback line.
					num7 = (double)(num5 + num6) / (double)(((CollectionBase)Source).Count + ((CollectionBase)Target).Count);
				}
				if (num7 < 0.5)
				{
					setProgressLastLineText(RentaZoResourceManager.Instance.GetString("Aligner.BigDifferenceinStructureFeedback"), System.Drawing.Color.Blue);
					progressForm.SafeAppendLine("");
				}
			}
			// Source and Target still hold the full originals here, so link indices are looked up
			// in the whole documents. A link with both indices -1 is not filed.
			foreach (AlignmentLink item2 in (CollectionBase)Links)
			{
				if (item2.Type != AlignmentLinkType.AutoOrdinary)
				{
					if (item2.SourceIndex != -1)
					{
						if (!preservedLinks.ContainsKey(Source[item2.SourceIndex].Comment))
						{
							AlignmentLinkCollection alignmentLinkCollection = new AlignmentLinkCollection();
							alignmentLinkCollection.Add(item2);
							preservedLinks.Add(Source[item2.SourceIndex].Comment, alignmentLinkCollection);
						}
						else
						{
							preservedLinks[Source[item2.SourceIndex].Comment].Add(item2);
						}
					}
					else if (item2.TargetIndex != -1)
					{
						if (!preservedLinks.ContainsKey(Target[item2.TargetIndex].Comment))
						{
							AlignmentLinkCollection alignmentLinkCollection2 = new AlignmentLinkCollection();
							alignmentLinkCollection2.Add(item2);
							preservedLinks.Add(Target[item2.TargetIndex].Comment, alignmentLinkCollection2);
						}
						else
						{
							preservedLinks[Target[item2.TargetIndex].Comment].Add(item2);
						}
					}
				}
			}
			// Groups are handled in merged comment order. A group found on one side only is copied
			// through with one AutoOrdinary link per segment, indexed by its position in the mini
			// document.
			foreach (string item3 in list)
			{
				if (!targetSegmentsPairdeAlongComment.ContainsKey(item3) && sourceSegmentsPairedAlongComment.ContainsKey(item3))
				{
					foreach (Segment item4 in (CollectionBase)sourceSegmentsPairedAlongComment[item3])
					{
						sourceMiniDoc.Add(item4);
						AlignmentLink value = new AlignmentLink();
						value.SourceIndex = sourceMiniDoc.IndexOf(item4);
						value.TargetIndex = -1;
						value.Type = AlignmentLinkType.AutoOrdinary;
						globalLinks.Add(value);
					}
					num += ((CollectionBase)sourceSegmentsPairedAlongComment[item3]).Count;
				}
				if (!sourceSegmentsPairedAlongComment.ContainsKey(item3) && targetSegmentsPairdeAlongComment.ContainsKey(item3))
				{
					foreach (Segment item5 in (CollectionBase)targetSegmentsPairdeAlongComment[item3])
					{
						targetMiniDoc.Add(item5);
						AlignmentLink value2 = new AlignmentLink();
						value2.SourceIndex = -1;
						value2.TargetIndex = targetMiniDoc.IndexOf(item5);
						value2.Type = AlignmentLinkType.AutoOrdinary;
						globalLinks.Add(value2);
					}
					num2 += ((CollectionBase)targetSegmentsPairdeAlongComment[item3]).Count;
				}
				if (!targetSegmentsPairdeAlongComment.ContainsKey(item3) || !sourceSegmentsPairedAlongComment.ContainsKey(item3))
				{
					continue;
				}
				// The group collections hold the same Segment objects as the originals. Align, its
				// merges and restoreCommentForEverySegment therefore act on them through Source
				// and Target.
				Source = sourceSegmentsPairedAlongComment[item3];
				Target = targetSegmentsPairdeAlongComment[item3];
				List<int> synchroLinkSourceIndeces2 = new List<int>();
				List<int> synchroLinkTargetIndeces2 = new List<int>();
				List<AlignmentLinkType> linkTypes = new List<AlignmentLinkType>();
				checkSynchroLinks(Source, Target, originalLinks, ref synchroLinkSourceIndeces2, ref synchroLinkTargetIndeces2, ref linkTypes);
				new SegmentCollection();
				new SegmentCollection();
				Links = new AlignmentLinkCollection();
				// Preserved links are rebased by subtracting the size of the shared groups already
				// processed. Links under the comment "N/A" keep their indices unchanged, and -1
				// stays -1.
				if (preservedLinks.ContainsKey(item3))
				{
					foreach (AlignmentLink item6 in (CollectionBase)preservedLinks[item3])
					{
						AlignmentLink alignmentLink = new AlignmentLink();
						if (item6.SourceIndex == -1)
						{
							alignmentLink.SourceIndex = item6.SourceIndex;
						}
						else if (item3 != "N/A")
						{
							alignmentLink.SourceIndex = item6.SourceIndex - num3;
						}
						else
						{
							alignmentLink.SourceIndex = item6.SourceIndex;
						}
						if (item6.TargetIndex == -1)
						{
							alignmentLink.TargetIndex = item6.TargetIndex;
						}
						else if (item3 != "N/A")
						{
							alignmentLink.TargetIndex = item6.TargetIndex - num4;
						}
						else
						{
							alignmentLink.TargetIndex = item6.TargetIndex;
						}
						alignmentLink.Type = item6.Type;
						alignmentLink.Confidence = item6.Confidence;
						Links.Add(alignmentLink);
					}
				}
				// These are the group sizes before Align, which can shrink Source and Target by
				// merging segments.
				num3 += ((CollectionBase)Source).Count;
				num4 += ((CollectionBase)Target).Count;
				// The group comment is captured before Align so that every segment, including
				// merged ones, can be given it again afterwards.
				string text = "";
				if (((CollectionBase)Source).Count > 0)
				{
					text = Source[0].Comment;
				}
				else if (((CollectionBase)Target).Count > 0)
				{
					text = Target[0].Comment;
				}
				Align();
				List<AlignmentLink> list2 = new List<AlignmentLink>();
				foreach (AlignmentLink item7 in (CollectionBase)Links)
				{
					list2.Add(item7);
				}
				// Links are sorted into a stable order with compareLinks before they are shifted
				// into globalLinks.
				list2.Sort(compareLinks);
				((CollectionBase)Links).Clear();
				foreach (AlignmentLink item8 in list2)
				{
					Links.Add(item8);
				}
				restoreCommentForEverySegment(text);
				// Shifts the group's links past the segments already appended. For example, with 7
				// source and 4 target segments already in the mini documents, a group link (0,1)
				// becomes (7,5).
				foreach (AlignmentLink item9 in (CollectionBase)Links)
				{
					updateLinks(num, num2, item9);
				}
				foreach (Segment item10 in (CollectionBase)Source)
				{
					sourceMiniDoc.Add(item10);
				}
				for (int i = num; i < num + ((CollectionBase)Source).Count; i++)
				{
					sourceMiniDoc[i].Comment = text;
				}
				// The cursors advance by the post-merge counts, matching what was just appended.
				num += ((CollectionBase)Source).Count;
				foreach (Segment item11 in (CollectionBase)Target)
				{
					targetMiniDoc.Add(item11);
				}
				for (int j = num2; j < num2 + ((CollectionBase)Target).Count; j++)
				{
					targetMiniDoc[j].Comment = text;
				}
				num2 += ((CollectionBase)Target).Count;
			}
		}

		private AlignmentLinkCollection getActualLinksFromOriginalLinks(int startSource, int endSource, int startTarget, int endTarget, AlignmentLinkCollection origiLinks)
		{
			AlignmentLinkCollection alignmentLinkCollection = new AlignmentLinkCollection();
			for (int i = 0; i < ((CollectionBase)originalLinks).Count; i++)
			{
				if (originalLinks[i].SourceIndex >= startSource && originalLinks[i].SourceIndex <= endSource && originalLinks[i].TargetIndex >= startTarget && originalLinks[i].TargetIndex <= endTarget)
				{
					alignmentLinkCollection.Add(originalLinks[i]);
				}
				if (originalLinks[i].SourceIndex == -1 && originalLinks[i].TargetIndex >= startTarget && originalLinks[i].TargetIndex <= endTarget)
				{
					alignmentLinkCollection.Add(originalLinks[i]);
				}
				if (originalLinks[i].TargetIndex == -1 && originalLinks[i].SourceIndex >= startSource && originalLinks[i].SourceIndex <= endSource)
				{
					alignmentLinkCollection.Add(originalLinks[i]);
				}
			}
			return alignmentLinkCollection;
		}

		private void getInsertionIndeces(AlignmentLinkCollection insertions, ref List<int> sourceSegmentIndeces, ref List<int> targetSegmentIndeces)
		{
			foreach (AlignmentLink insertion in (CollectionBase)insertions)
			{
				if (insertion.SourceIndex != -1)
				{
					sourceSegmentIndeces.Add(insertion.SourceIndex);
				}
				else
				{
					targetSegmentIndeces.Add(insertion.TargetIndex);
				}
			}
			sourceSegmentIndeces.Sort();
			targetSegmentIndeces.Sort();
		}

		private void restoreCommentForEverySegment(string actualComment)
		{
			for (int i = 0; i < ((CollectionBase)Source).Count; i++)
			{
				Source[i].Comment = actualComment;
			}
			for (int j = 0; j < ((CollectionBase)Target).Count; j++)
			{
				Target[j].Comment = actualComment;
			}
		}

		private void addSynchroLink(SegmentCollection sourceMiniDoc, SegmentCollection targetMiniDoc, ref int sourceSegmentCount, ref int targetSegmentCount, List<int> synchroLinkSourceIndeces, List<int> synchroLinkTargetIndeces, SegmentCollection tempSource, SegmentCollection tempTarget, int synchroIndex, AlignmentLinkType actualType)
		{
			sourceMiniDoc.Add(tempSource[synchroLinkSourceIndeces[synchroIndex]]);
			targetMiniDoc.Add(tempTarget[synchroLinkTargetIndeces[synchroIndex]]);
			AlignmentLink value = new AlignmentLink(sourceSegmentCount, targetSegmentCount, actualType);
			globalLinks.Add(value);
			sourceSegmentCount++;
			targetSegmentCount++;
		}

		private void updateLinks(int sourceSegmentCount, int targetSegmentCount, AlignmentLink aLink)
		{
			AlignmentLink alignmentLink = new AlignmentLink();
			if (aLink.SourceIndex != -1 && aLink.TargetIndex != -1)
			{
				alignmentLink.Type = aLink.Type;
				alignmentLink.Confidence = aLink.Confidence;
				alignmentLink.SourceIndex = aLink.SourceIndex + sourceSegmentCount;
				alignmentLink.TargetIndex = aLink.TargetIndex + targetSegmentCount;
			}
			else if (aLink.SourceIndex == -1 && aLink.TargetIndex != -1)
			{
				alignmentLink.Type = aLink.Type;
				alignmentLink.Confidence = aLink.Confidence;
				alignmentLink.SourceIndex = -1;
				alignmentLink.TargetIndex = aLink.TargetIndex + targetSegmentCount;
			}
			else if (aLink.SourceIndex != -1 && aLink.TargetIndex == -1)
			{
				alignmentLink.Type = aLink.Type;
				alignmentLink.Confidence = aLink.Confidence;
				alignmentLink.SourceIndex = aLink.SourceIndex + sourceSegmentCount;
				alignmentLink.TargetIndex = -1;
			}
			globalLinks.Add(alignmentLink);
		}

		/// <summary>
		/// Reuses a caller's progress form across several documents. embeddedProgressMode stops
		/// this aligner from finishing the form, and lastDocument decides whether it may close the
		/// form. Afterwards it publishes results as Run does and reports cancellation from the
		/// form.
		/// </summary>
		public bool RunEmbedded(ProgressForm progressForm, string docName, bool lastDocument, AlignmentOptions ao)
		{
			embeddedProgressMode = true;
			this.progressForm = progressForm;
			isLastOperation = lastDocument;
			simpleProgressMode = false;
			appendProgressLine("");
			appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString("Alignment.AligningDoc"), docName));
			appendProgressLine(RentaZoResourceManager.Instance.GetString("Alignment.Aligning") + "...");
			alignerCore.AlignOptions = ao;
			embeddedExecInBackgroundWithProgress(doStructuralAlignment);
			if (processingException != null)
			{
				throw processingException;
			}
			Source = sourceMiniDoc;
			Target = targetMiniDoc;
			Links = globalLinks;
			return !progressForm.IsCancelled;
		}

		/// <summary>
		/// Marshals onto the progress form's thread when needed, so the core always runs on the
		/// form's thread.
		/// </summary>
		private void embeddedExecInBackgroundWithProgress(SimpleProcessingDelegate dlgt)
		{
			if (progressForm.InvokeRequired)
			{
				progressForm.Invoke((SimpleDelegate)delegate
				{
					embeddedExecInBackgroundWithProgressCore(dlgt);
				});
			}
			else
			{
				embeddedExecInBackgroundWithProgressCore(dlgt);
			}
		}

		/// <summary>
		/// A true result from prepareOperationInMainThreadWithProgressFormShown is treated as a
		/// cancel request.
		/// </summary>
		private void embeddedExecInBackgroundWithProgressCore(SimpleProcessingDelegate dlgt)
		{
			cancelled = false;
			if (simpleProgressMode)
			{
				progressForm.MainText = "";
			}
			progressForm.Start();
			try
			{
				progressForm.OnCancel += handleCancel;
				if (ProgressVisible && !progressForm.Visible)
				{
					progressForm.Show();
				}
				if (prepareOperationInMainThreadWithProgressFormShown())
				{
					throw new ProcessingCancelledException();
				}
				// The delegate runs through BeginInvoke while this thread polls every 100 ms and
				// pumps messages with DoEvents, so the form stays responsive and a cancel click
				// can set cancelled. EndInvoke rethrows any worker exception into the catch blocks
				// below.
				IAsyncResult asyncResult = dlgt.BeginInvoke(null, null);
				while (!asyncResult.IsCompleted)
				{
					System.Threading.Thread.Sleep(100);
					System.Windows.Forms.Application.DoEvents();
				}
				if (!cancelled)
				{
					dlgt.EndInvoke(asyncResult);
				}
				else
				{
					handleCancel();
				}
			}
			catch (ProcessingCancelledException)
			{
				handleCancel();
			}
			catch (Exception e)
			{
				// In interactive mode the error is shown on the form's thread and not rethrown.
				// Otherwise it is logged and rethrown as a new Exception that carries only the
				// message.
				hasError = true;
				if (!RentaZo.Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment)
				{
					ProgressForm form = progressForm;
					SimpleProcessingDelegate showError = delegate
					{
						if (!(e is ProcessingNoncriticalException) || ((ProcessingNoncriticalException)e).ShowCommonExceptionDialog)
						{
							RentaZo.Common.Application.ExceptionHandler.Instance.Process(e.InnerException ?? e, true, false);
						}
						else
						{
							MessageBox.Show(progressForm, e.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					};
					form.Invoke(showError);
				}
				else
				{
					Bridarix.Utils.Log.WriteError("Error occured during processing: " + e.Message);
					throw new Exception(e.Message);
				}
			}
			finally
			{
				progressForm.OnCancel -= handleCancel;
				// The form is closed only after the last operation, and only when auto-close is
				// set or the run ended cleanly with CloseOnFinish and no warnings. Otherwise a
				// non-embedded run finishes the form, and an embedded run leaves it open for the
				// next document.
				if ((autoProgressFormCloseOnFinish || (!cancelled && !hasError && progressForm.CloseOnFinish && warningCount == 0)) && isLastOperation)
				{
					progressForm.Close();
					progressForm = null;
				}
				else if (!embeddedProgressMode)
				{
					if (simpleProgressMode)
					{
						progressForm.Finish(finalMessage, hasError);
					}
					else
					{
						progressForm.Finish2(hasError, warningCount > 0, true);
					}
				}
				handleFinish();
			}
		}

		/// <summary>
		/// Aligns the current group. The progress budget is Count / 32 + 1 twice plus Count + 1
		/// plus one, plus the structure counts. For example, 64 source segments give 3 + 65 + 3 + 1
		/// = 72 before the structure counts are added.
		/// </summary>
		private void Align()
		{
			int num = ((CollectionBase)Source).Count / 32 + 1;
			int num2 = ((CollectionBase)Source).Count / 32 + 1;
			int num3 = ((CollectionBase)Source).Count + 1;
			allSteps = num + num3 + num2 + 1;
			allSteps += numberOfAllStructures + numberOfAloneSourceStructures + numberOfAloneTargetStructures;
			if (!embeddedProgressMode)
			{
				setMaxProgress(allSteps);
				setMaxProgressForAll(allSteps);
			}
			else
			{
				setProgressesAndMaxProgress(Convert.ToInt32(SourceDocSize), 0, true);
				setProgressForAll(progressForm.ValueForAll, true);
			}
			// Validation must come before the arrays below are indexed by link indices. Removing
			// AutoOrdinary links leaves only user links to shape the partitioning.
			CheckLinkIndices();
			RemoveAutoLinks();
			// Maps each segment position to its user link. A null entry marks a free segment that
			// the core aligns.
			AlignmentLink[] array = new AlignmentLink[((CollectionBase)Source).Count];
			AlignmentLink[] array2 = new AlignmentLink[((CollectionBase)Target).Count];
			foreach (AlignmentLink item in (CollectionBase)Links)
			{
				if (item.SourceIndex != -1)
				{
					array[item.SourceIndex] = item;
					stepProgress(false);
				}
				if (item.TargetIndex != -1)
				{
					array2[item.TargetIndex] = item;
				}
			}
			CheckCancellation();
			CheckCrossingLinks(array);
			TextUnit[] textUnits = CreateTextUnits(Source, array);
			CheckCancellation();
			TextUnit[] textUnits2 = CreateTextUnits(Target, array2);
			CheckCancellation();
			ArrayList partitions = PartitionInput(textUnits, array);
			CheckCancellation();
			ArrayList partitions2 = PartitionInput(textUnits2, array2);
			CheckCancellation();
			// CheckLinkIndices requires KeepOrderUser links to have both ends, so each one opens
			// one cut on each side. The counts therefore match unless other input breaks that
			// rule.
			if (partitions.Count != partitions2.Count)
			{
				throw new AlignerException("Source and target segment partitions have different number of cuts");
			}
			StepProgressAndCheckCancellation(num);
			ArrayList arrayList = new ArrayList();
			// The core appends the results of every partition pair to one list, in partition
			// order, and ProcessResults consumes that list.
			for (int i = 0; i < partitions.Count; i++)
			{
				ArrayList arrayList2 = (ArrayList)partitions[i];
				ArrayList arrayList3 = (ArrayList)partitions2[i];
				anchorFilter.SetAnchors(arrayList2, arrayList3);
				alignerCore.Align(arrayList2, arrayList3, arrayList);
			}
			ProcessResults(array, array2, arrayList);
			StepProgressAndCheckCancellation(num2);
			CheckLinkIndicesAfterAlignment();
			if (embeddedProgressMode)
			{
				stepProgressValue();
			}
			else
			{
				stepProgress(true);
			}
			stepProgress(true);
			if (embeddedProgressMode)
			{
				setProgressesAndMaxProgress(allSteps, allSteps, true);
			}
		}

		private void CheckLinkIndicesAfterAlignment()
		{
			CheckLinkIndices();
		}

		public void StepProgressAndCheckCancellation()
		{
			StepProgressAndCheckCancellation(1);
		}

		/// <summary>
		/// In embedded mode each count becomes SourceDocSize / allSteps units, using integer
		/// division. For example, 1000 / 72 gives 13 per count, and a SourceDocSize smaller than
		/// allSteps gives no visible step. It throws if a cancel was requested.
		/// </summary>
		public void StepProgressAndCheckCancellation(int count)
		{
			long num = embeddedProgressMode ? count * (SourceDocSize / allSteps) : count;
			for (long i = 0; i < num; i++)
			{
				stepProgress(false);
			}
			if (cancelled)
			{
				throw new ProcessingCancelledException();
			}
		}

		private void stepProgressValue()
		{
			long num = embeddedProgressMode ? SourceDocSize / allSteps : 1;
			for (long i = 0; i < num; i++)
			{
				stepProgressValue(true);
			}
		}

		public void CheckCancellation()
		{
			if (cancelled)
			{
				throw new ProcessingCancelledException();
			}
		}

		/// <summary>
		/// Keeps every link except AutoOrdinary ones and replaces Links with the new collection.
		/// </summary>
		private void RemoveAutoLinks()
		{
			AlignmentLinkCollection alignmentLinkCollection = new AlignmentLinkCollection();
			foreach (AlignmentLink item in (CollectionBase)Links)
			{
				if (item.Type != AlignmentLinkType.AutoOrdinary)
				{
					alignmentLinkCollection.Add(item);
				}
			}
			Links = alignmentLinkCollection;
		}

		/// <summary>
		/// Only free segments get a TextUnit, so linked positions stay null. index2Link must be at
		/// least as long as segments.
		/// </summary>
		private TextUnit[] CreateTextUnits(SegmentCollection segments, AlignmentLink[] index2Link)
		{
			TextUnit[] array = new TextUnit[((CollectionBase)segments).Count];
			for (int i = 0; i < array.Length; i++)
			{
				if (index2Link[i] == null)
				{
					array[i] = new TextUnit();
					array[i].Index = i;
					array[i].Length = segments[i].Text.Length;
					AddCognateCandidates(segments[i], array[i].AnchorCandidatePoints);
				}
			}
			return array;
		}

		/// <summary>
		/// A word becomes an anchor candidate when it has at least 3 characters and its first one
		/// to four characters contain an upper-case letter or a digit. The candidate's text is
		/// those characters and its position is the word's middle. Text offsets use Start - 1 while
		/// Position uses Start. For example, a word Start 5, Length 6 starting with an upper-case
		/// letter gives its first four characters and Position 8.
		/// </summary>
		private void AddCognateCandidates(Segment input, ArrayList CandidatePoints)
		{
			input.BuildWords();
			foreach (Word word in input.Words)
			{
				if (word.Length >= 3)
				{
					char[] array = input.Text.ToCharArray(word.Start - 1, Math.Min(word.Length, 4));
					bool flag = false;
					char[] array2 = array;
					foreach (char c in array2)
					{
						if (char.IsUpper(c) || char.IsDigit(c))
						{
							flag = true;
							break;
						}
					}
					if (flag)
					{
						AnchorCandidatePoint anchorCandidatePoint = new AnchorCandidatePoint();
						anchorCandidatePoint.Text = new string(array);
						anchorCandidatePoint.Position = word.Start + word.Length / 2;
						CandidatePoints.Add(anchorCandidatePoint);
					}
				}
			}
		}

		/// <summary>
		/// Splits the free units into partitions. A KeepOrderUser link starts a new partition, and
		/// any other user link only marks the next unit as having no previous unit. For example,
		/// free, free, KeepOrderUser, free, other link, free gives [u0,u1] and [u3,u5], with
		/// NoPrevUnit true for u0, u3 and u5. The result always has at least one partition, which
		/// may be empty.
		/// </summary>
		private ArrayList PartitionInput(TextUnit[] textUnits, AlignmentLink[] index2Link)
		{
			ArrayList arrayList = new ArrayList();
			arrayList.Add(new ArrayList());
			bool noPrevUnit = true;
			for (int i = 0; i < textUnits.Length; i++)
			{
				if (index2Link[i] == null)
				{
					textUnits[i].NoPrevUnit = noPrevUnit;
					((ArrayList)arrayList[arrayList.Count - 1]).Add(textUnits[i]);
					noPrevUnit = false;
				}
				else if (index2Link[i].Type == AlignmentLinkType.KeepOrderUser)
				{
					arrayList.Add(new ArrayList());
					noPrevUnit = true;
				}
				else
				{
					noPrevUnit = true;
				}
			}
			return arrayList;
		}

		/// <summary>
		/// Scanning in source order, the target indices of KeepOrderUser links must not decrease;
		/// any decrease throws.
		/// </summary>
		private void CheckCrossingLinks(AlignmentLink[] sIndex2Link)
		{
			int num = -1;
			AlignmentLink[] array = sIndex2Link;
			foreach (AlignmentLink alignmentLink in array)
			{
				if (alignmentLink != null && alignmentLink.Type == AlignmentLinkType.KeepOrderUser)
				{
					if (alignmentLink.TargetIndex < num)
					{
						throw new AlignerException("Crossing alignment links");
					}
					num = alignmentLink.TargetIndex;
				}
			}
		}

		/// <summary>
		/// Enforces the link rules: KeepOrderUser links need both ends, every set index must lie
		/// inside its collection, and no segment index may appear in two links. Any breach throws
		/// AlignerException.
		/// </summary>
		private void CheckLinkIndices()
		{
			bool[] array = new bool[((CollectionBase)Source).Count];
			bool[] array2 = new bool[((CollectionBase)Target).Count];
			foreach (AlignmentLink item in (CollectionBase)Links)
			{
				if (item.Type == AlignmentLinkType.KeepOrderUser && (item.SourceIndex == -1 || item.TargetIndex == -1))
				{
					throw new AlignerException("In KeepOrderUser type alignment links both source and target segment indices must be set.");
				}
				if (item.SourceIndex != -1)
				{
					if (item.SourceIndex < -1 || item.SourceIndex >= ((CollectionBase)Source).Count)
					{
						throw new AlignerException("Invalid source segment index in alignment link: " + item.SourceIndex);
					}
					if (array[item.SourceIndex])
					{
						throw new AlignerException("Source segment index used in two or more alignment links: " + item.SourceIndex);
					}
					array[item.SourceIndex] = true;
				}
				if (item.TargetIndex != -1)
				{
					if (item.TargetIndex < -1 || item.TargetIndex >= ((CollectionBase)Target).Count)
					{
						throw new AlignerException("Invalid target segment index in alignment link: " + item.TargetIndex);
					}
					if (array2[item.TargetIndex])
					{
						throw new AlignerException("Target segment index used in two or more alignment links: " + item.TargetIndex);
					}
					array2[item.TargetIndex] = true;
				}
			}
		}

		/// <summary>
		/// Core links refer to segment positions before any merge. num3 and num4 count how many
		/// segments have merged away on each side, and they are subtracted to give post-merge
		/// indices. num and num2 mark how far user links have been shifted. This relies on
		/// autoLinks arriving in increasing index order. For example, a C1_2 link at target 0
		/// merges targets 0 and 1, and a later core target index 2 becomes 1.
		/// </summary>
		private void ProcessResults(AlignmentLink[] sUserIndex2Link, AlignmentLink[] tUserIndex2Link, ArrayList autoLinks)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			foreach (InternalAlignmentLink autoLink in autoLinks)
			{
				AlignmentLink alignmentLink = new AlignmentLink();
				if (autoLink.SourceIndex1 != -1)
				{
					alignmentLink.SourceIndex = autoLink.SourceIndex1 - num3;
				}
				else
				{
					alignmentLink.SourceIndex = -1;
				}
				if (autoLink.TargetIndex1 != -1)
				{
					alignmentLink.TargetIndex = autoLink.TargetIndex1 - num4;
				}
				else
				{
					alignmentLink.TargetIndex = -1;
				}
				alignmentLink.Type = AlignmentLinkType.AutoOrdinary;
				alignmentLink.Confidence = CalculateConfidence(autoLink);
				Links.Add(alignmentLink);
				if (autoLink.SourceIndex1 != -1)
				{
					for (int i = num; i < autoLink.SourceIndex1; i++)
					{
						if (sUserIndex2Link[i] != null && sUserIndex2Link[i].SourceIndex != -1)
						{
							sUserIndex2Link[i].SourceIndex -= num3;
						}
					}
					num = autoLink.SourceIndex1;
				}
				if (autoLink.TargetIndex1 != -1)
				{
					for (int j = num2; j < autoLink.TargetIndex1; j++)
					{
						if (tUserIndex2Link[j] != null && tUserIndex2Link[j].TargetIndex != -1)
						{
							tUserIndex2Link[j].TargetIndex -= num4;
						}
					}
					num2 = autoLink.TargetIndex1;
				}
				// Each merge of two segments into one lowers every later index on that side by
				// one.
				switch (autoLink.CorrespType)
				{
				case CorrespondenceType.C1_2:
				{
					Target.MergeSegments(alignmentLink.TargetIndex, 2, out int _);
					num4++;
					break;
				}
				case CorrespondenceType.C2_1:
				{
					Source.MergeSegments(alignmentLink.SourceIndex, 2, out int _);
					num3++;
					break;
				}
				case CorrespondenceType.C2_2:
				{
					Source.MergeSegments(alignmentLink.SourceIndex, 2, out int _);
					num3++;
					Target.MergeSegments(alignmentLink.TargetIndex, 2, out int _);
					num4++;
					break;
				}
				}
			}
			// User links after the last core link are shifted by the full merge counts.
			for (int k = num; k < sUserIndex2Link.Length; k++)
			{
				if (sUserIndex2Link[k] != null && sUserIndex2Link[k].SourceIndex != -1)
				{
					sUserIndex2Link[k].SourceIndex -= num3;
				}
			}
			for (int l = num2; l < tUserIndex2Link.Length; l++)
			{
				if (tUserIndex2Link[l] != null && tUserIndex2Link[l].TargetIndex != -1)
				{
					tUserIndex2Link[l].TargetIndex -= num4;
				}
			}
		}

		/// <summary>
		/// Maps the core score to the range 0 to 1 as (Score + 10) / (AnchorWeight + 10), clamped
		/// at both ends. For example, AnchorWeight 20 with Score 5 gives 0.5, and Score -15 gives
		/// 0.
		/// </summary>
		private float CalculateConfidence(InternalAlignmentLink link)
		{
			float num = (link.Score + 10f) / (config.AnchorWeight + 10f);
			if (num < 0f)
			{
				return 0f;
			}
			if (num > 1f)
			{
				return 1f;
			}
			return num;
		}

		/// <summary>
		/// Adds inline tag counts from segments with more than one tag into the caller's dict,
		/// which keeps its counts across calls. It returns the first theNumberOfElements entries
		/// after TagStatistics' own sort, and a zero or negative limit gives an empty list.
		/// </summary>
		public List<TagStatistics> FillInlineTagStatistics(SegmentCollection segments, Dictionary<string, TagStatistics> dict, int theNumberOfElements)
		{
			foreach (Segment segment in (CollectionBase)segments)
			{
				if (segment.Tags.Count <= 1)
				{
					continue;
				}
				// An InvalidCastException stops counting for that segment only. Counts already
				// added for it are kept.
				try
				{
					foreach (ITag iTag in segment.ITags)
					{
						if (dict.ContainsKey(iTag.Name))
						{
							dict[iTag.Name].Frequency++;
							continue;
						}
						TagStatistics value = new TagStatistics
						{
							TagName = iTag.Name,
							Frequency = 1u
						};
						dict.Add(iTag.Name, value);
					}
				}
				catch (InvalidCastException)
				{
				}
			}
			List<TagStatistics> list = new List<TagStatistics>();
			foreach (TagStatistics value2 in dict.Values)
			{
				list.Add(value2);
			}
			list.Sort();
			List<TagStatistics> list2 = new List<TagStatistics>();
			int num = ((theNumberOfElements > list.Count) ? list.Count : theNumberOfElements);
			for (int i = 0; i < num; i++)
			{
				list2.Add(list[i]);
			}
			return list2;
		}

		protected override void handleFinish()
		{
			base.handleFinish();
		}
	}
}
