using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Linq;

using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using Segment = RentaZo.CoreStructures.Segment;
using AlignmentLink = RentaZo.ReferenceDocuments.Common.AlignmentLink;
using AlignmentLinkCollection = RentaZo.ReferenceDocuments.Common.AlignmentLinkCollection;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;

namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// Aligner is a class that implements the algorithm that performs the alignment. 
	/// </summary>
	public class Aligner : JobBaseWithExecutionContext<IGuiContext>
	{
		#region Private members

		/// <summary>
		/// Largest absolute index difference between a source and a review unit that monolingual
		/// review still compares; farther candidates are skipped by the resegmentation check and by
		/// both similarity searches, which bounds how many distances each source unit costs.
		/// </summary>
		private const int maxIndexDistForMR = 500;
		private AlignmentOptions	alignOptions;		// the alignment options, e.g. whether to use a translation dictionary, base segmentation on structure, paragraph, etc.

		/// <summary>
		/// doStructuralAlignment reassigns this to each shared group's collection in turn, so
		/// Align, CurrentCost and checkSynchroLinks see only the current group; after structural
		/// DoJob it points at sourceMiniDoc, and in monolingual review it is split and merged in
		/// place.
		/// </summary>
		private AlignerUnitCollection source;			// The source "document"
		private AlignerUnitCollection target;			// The target "document"
		/// <summary>
		/// Holds the current group's links during structural alignment, where Align replaces it
		/// through RemoveAutoLinks and ProcessResults appends to it; DoJob finally sets it to
		/// globalLinks.
		/// </summary>
		private AlignmentLinkCollection links;			// The alignment links
		/// <summary>
		/// Penalties, weights, thresholds and the diagonal band width read by RunDPAlgorithm,
		/// CurrentCost and CalculateConfidence; being public, it can be tuned between construction
		/// and DoJob.
		/// </summary>
		public AlignerConfig config;					// The configuration for an alignment run

		/// <summary>
		/// Receives this aligner at construction; Align calls SetAnchors on it for every partition
		/// before the DP search, and CurrentCost then reads the Anchors lists of the text units.
		/// </summary>
		AnchorFilter		anchorFilter;				// to check whether an anchor is valid

		/// <summary>
		/// Both mini-documents grow one whole group at a time in the order returned by
		/// allTheCommentsInOrder, and every index in the globalLinks produced by structural
		/// alignment points into them.
		/// </summary>
		private AlignerUnitCollection sourceMiniDoc;	// The source mini doc. Stores the processed Source segments.
		private AlignerUnitCollection targetMiniDoc;	// The target mini doc. Stores the processed Target segments.
		/// <summary>
		/// Passed to every StructuralPositionForAlignment call and to every AlignerUnitCollection
		/// created here, so grouping keys and collection behaviour follow the same flag.
		/// </summary>
		private bool forStructuralAlignment;
		/// <summary>
		/// Selects otherJobInfo instead of JobInfo for progress, logging and cancellation in the
		/// helpers below, and is the only state in which OtherJobInfo may be set.
		/// </summary>
		private readonly bool isInitialAlignment; //it is true, if it is the first time we call this alignment algorithm//DocReview
		/// <summary>
		/// Must be assigned through OtherJobInfo before DoJob when isInitialAlignment is true,
		/// since the progress and cancellation paths then use it without a further check.
		/// </summary>
		private JobInfo otherJobInfo; //job info tied to the another View--DocReview
		private bool monolingualReview; //indicating if this is a monolingual review//DocReview
		/// <summary>
		/// These four lists keep at most five sample segments and their structure keys per side for
		/// the warning log; countStructuresWithourPair fills each segment list in step with its key
		/// list so logDifference can read both at the same position.
		/// </summary>
		List<Segment> sourceSegmentsWithoutMatchingContextOnTargetSide = new List<Segment>();
		List<string> sourceSegmentAloneContextIds = new List<string>();
		List<Segment> targetSegmentsWithoutMatchingContextOnSourceSide = new List<Segment>();
		List<string> targetSegmentsAloneContextIds = new List<string>();

		//--DocReview
		public HashSet<AlignmentLink> PreviousUserLinks = null; //the old user links
		/// <summary>
		/// Full input collections saved by createStructuralDict before the fields are swapped to
		/// groups; checkSynchroLinks resolves global link indices against them.
		/// </summary>
		private AlignerUnitCollection originalSource;
		private AlignerUnitCollection originalTarget;
		/// <summary>
		/// Structure key to that side's units in input order, built by createStructuralDict; a key
		/// present in only one of the two dictionaries is a structure without a counterpart.
		/// </summary>
		private Dictionary<string, AlignerUnitCollection> sourceSegmentsPairedAlongComment; //key field language comment
		private Dictionary<string, AlignerUnitCollection> targetSegmentsPairedAlongComment;
		private Dictionary<string, AlignmentLinkCollection> linksToComment;
		/// <summary>
		/// Non-automatic input links grouped by the structure key of their source unit, or of their
		/// target unit when the source side is -1; their indices stay global until
		/// doStructuralAlignment rebases them for the group.
		/// </summary>
		private Dictionary<string, AlignmentLinkCollection> preservedLinks;
		/// <summary>
		/// Input links saved by createStructuralDict; checkSynchroLinks takes its KeepOrderUser
		/// links from here.
		/// </summary>
		private AlignmentLinkCollection originalLinks;

		/// <summary>
		/// Result of the run: in structural mode its indices point into the mini-documents, in
		/// monolingual review into the split and merged source and target collections.
		/// </summary>
		private AlignmentLinkCollection globalLinks;

		/// <summary>
		/// Handed to GetHashForMonolingualReview for both sides, so two segments can form a hard
		/// link only when they hash equally under the same tag definition.
		/// </summary>
		public TagDefinition TagDefinition; //the current tag definition

		/// <summary>
		/// Filled by sortInsertions with the crossing links it replaces by a pair of one-sided
		/// links.
		/// </summary>
		public List<AlignmentLink> FutureCrossLinks; //cross links to be rendered later

		//to calculate progress bar
		private int numberOfAllStructures;
		/// <summary>
		/// Structure counts set by countStructuresWithourPair and doStructuralAlignment; Align adds
		/// them, together with numberOfAllStructures, to its allSteps estimate.
		/// </summary>
		private int numberOfAloneSourceStructures;
		private int numberOfAloneTargetStructures;
		/// <summary>
		/// Total number of source and target units at construction; in initial alignment it is the
		/// maximum progress, and step sizes are scaled by SourceDocSize / allSteps.
		/// </summary>
		private long SourceDocSize;
		/// <summary>
		/// Progress estimate set by Align; StepProgressAndCheckCancellation and stepProgressValue
		/// divide SourceDocSize by it in initial alignment, and Align sets it before the calls made
		/// from Align and RunDPAlgorithm.
		/// </summary>
		private int allSteps;

		//merge joint review segm
		Dictionary<Guid, List<int>> mergabeableSrcIndices;
		/// <summary>
		/// Maps a Guid to source indices that alignIsles may join; getReverseDictForMergeables
		/// inverts it, so it must be assigned before a monolingual DoJob and each index may appear
		/// under one Guid only, otherwise Dictionary.Add throws.
		/// </summary>
		public Dictionary<Guid, List<int>> MergabeableSrcIndices { get { return mergabeableSrcIndices; } set { mergabeableSrcIndices = value; } }

		#endregion //Private members

		#region Properties

		/// <summary>
		/// Enumerators over the current field values; read after DoJob they return the
		/// mini-documents and globalLinks in structural mode, or the resegmented collections and
		/// final links in monolingual review.
		/// </summary>
		public IEnumerator<AlignerUnit> Source
		{
			get { return source.GetEnumerator(); }
		}

		public IEnumerator<AlignerUnit> Target
		{
			get { return target.GetEnumerator(); }
		}

		public IEnumerator<AlignmentLink> Links
		{
			get { return links.GetEnumerator(); }
		}

		public JobInfo OtherJobInfo
		{
			// Write-only: the value is accepted only while isInitialAlignment is true, otherwise
			// the setter throws.
			set
			{
				if (isInitialAlignment)
				{
					otherJobInfo = value;
					return;
				}
				throw new Exception("The other JobInfo only at the initial alignment can be set.");
			}
		}

		public bool MonolingualReview
		{
			get { return monolingualReview; }
		}

		#endregion //Properties

		#region Methods
		/// <summary>
		/// The constructor of the Aligner class.
		/// </summary>
		/// <param name="sourceAUs">The enumerator of source alignment units</param>
		/// <param name="targetAUs">The enumerator of target alignment units</param>
		/// <param name="newLinks">The collection of user links</param>
		/// <param name="alignmentOptions"></param>
		/// <param name="structural"></param>
		/// <param name="isInitAlignment"></param>
		/// <param name="monolingual"></param>
		public Aligner(IEnumerator<AlignerUnit> sourceAUs, IEnumerator<AlignerUnit> targetAUs, AlignmentLinkCollection newLinks, AlignmentOptions alignmentOptions, bool structural, bool isInitAlignment, bool monolingual)
		{
			// The collections wrap the incoming enumerators with the structural flag, and newLinks
			// becomes the initial links value that createStructuralDict later saves as
			// originalLinks.
			source = new AlignerUnitCollection(sourceAUs, structural);
			target = new AlignerUnitCollection(targetAUs, structural);
			links = newLinks;
			this.alignOptions = alignmentOptions;
			this.forStructuralAlignment = structural;

			// Counted before any merge or split; for example 120 source and 130 target units give
			// 250, which becomes MaxProgress in initial alignment.
			SourceDocSize = source.Count + target.Count;

			this.config = new AlignerConfig();

			anchorFilter = new AnchorFilter(this);
			
			// Created here as well as in createStructuralDict, so monolingual review, which never
			// calls createStructuralDict, starts with empty containers and a usable globalLinks.
			sourceSegmentsPairedAlongComment = new Dictionary<string, AlignerUnitCollection>();//DocReview
			targetSegmentsPairedAlongComment = new Dictionary<string, AlignerUnitCollection>();
			linksToComment = new Dictionary<string, AlignmentLinkCollection>();
			preservedLinks = new Dictionary<string, AlignmentLinkCollection>();
			globalLinks = new AlignmentLinkCollection(new List<AlignmentLink>());
			originalLinks = new AlignmentLinkCollection(new List<AlignmentLink>());

			// Start empty; doStructuralAlignment appends each group after aligning it, and
			// structural DoJob then exposes them as source and target.
			this.sourceMiniDoc = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment); //DocReview
			this.targetMiniDoc = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
			isInitialAlignment = isInitAlignment;
			monolingualReview = monolingual;
		}

		/// <summary>
		/// Create the dictionaries, on which the structural alignment is based
		/// </summary>
		public void createStructuralDict()
		{
			// Must run before the loop in doStructuralAlignment replaces source, target and links
			// with a group; checkSynchroLinks later compares against these saved references.
			originalSource = this.source; //use it later, restore input alignment units at the end
			originalTarget = this.target;
			originalLinks = this.links;
			// Resetting every container makes a second call start from empty groups instead of
			// adding units twice.
			globalLinks = new AlignmentLinkCollection(new List<AlignmentLink>());
			sourceSegmentsPairedAlongComment = new Dictionary<string, AlignerUnitCollection>();
			targetSegmentsPairedAlongComment = new Dictionary<string, AlignerUnitCollection>();
			linksToComment = new Dictionary<string, AlignmentLinkCollection>();
			preservedLinks = new Dictionary<string, AlignmentLinkCollection>();

			// Units are appended to their key's collection in input order, so each group keeps the
			// relative order of the original sequence; a unit whose key is null aborts the run
			// with InvalidProgramException.
			for (int i = 0; i < source.Count; i++)
			{
				if (source[i].Meta.StructuralPositionForAlignment(forStructuralAlignment) != null)
				{
					if (sourceSegmentsPairedAlongComment.ContainsKey(source[i].Meta.StructuralPositionForAlignment(forStructuralAlignment)))
					{
						sourceSegmentsPairedAlongComment[source[i].Meta.StructuralPositionForAlignment(forStructuralAlignment)].Add(source[i]);
					}
					else
					{
						var temp = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
						temp.Add(source[i]);
						sourceSegmentsPairedAlongComment.Add(source[i].Meta.StructuralPositionForAlignment(forStructuralAlignment), temp);
					}

					// Every key seen on either side gets an empty link collection here, whether or
					// not the other side has it.
					if (!linksToComment.ContainsKey(source[i].Meta.StructuralPositionForAlignment(forStructuralAlignment)))
					{
						linksToComment.Add(source[i].Meta.StructuralPositionForAlignment(forStructuralAlignment), new AlignmentLinkCollection(new List<AlignmentLink>()));
					}
				}
				else
				{
					throw new System.InvalidProgramException("Segments with null comment");
				}
			}
			// Same grouping for the target side, with its own dictionary but the shared
			// linksToComment.
			for (int i = 0; i < target.Count; i++)
			{
				if (target[i].Meta.StructuralPositionForAlignment(forStructuralAlignment) != null)
				{
					if (targetSegmentsPairedAlongComment.ContainsKey(target[i].Meta.StructuralPositionForAlignment(forStructuralAlignment)))
					{
						targetSegmentsPairedAlongComment[target[i].Meta.StructuralPositionForAlignment(forStructuralAlignment)].Add(target[i]);
					}
					else
					{
						var temp = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
						temp.Add(target[i]);
						targetSegmentsPairedAlongComment.Add(target[i].Meta.StructuralPositionForAlignment(forStructuralAlignment), temp);
					}

					if (!linksToComment.ContainsKey(target[i].Meta.StructuralPositionForAlignment(forStructuralAlignment)))
					{
						linksToComment.Add(target[i].Meta.StructuralPositionForAlignment(forStructuralAlignment), new AlignmentLinkCollection(new List<AlignmentLink>()));
					}
				}
				else
				{
					throw new System.InvalidProgramException("Segments with null comments");
				}
			}
		}

		/// <summary>
		/// Merges the key sequences of both sides into one list in which every key appears once.
		/// Source-only keys are taken when the source walk meets them, target-only keys when the
		/// target walk does, and a shared source key lets the current target key be added, so
		/// shared keys follow the target order. For source keys [A, C] and target keys [B, C] the
		/// result is [A, B, C]. The key collections are read in the order their dictionaries
		/// enumerate them.
		/// </summary>
		private List<string> allTheCommentsInOrder()
		{
			Dictionary<string, int> containsCheck = new Dictionary<string, int>();
			List<string> sourceCommentKeys = new List<string>();
			List<string> targetCommentKeys = new List<string>();


			foreach (string key in sourceSegmentsPairedAlongComment.Keys)
			{
				sourceCommentKeys.Add(key);
			}
			foreach (string key in targetSegmentsPairedAlongComment.Keys)
			{
				targetCommentKeys.Add(key);
			}

			int sourceCounter = 0;
			int targetCounter = 0;
			while (sourceCounter < sourceCommentKeys.Count && targetCounter < targetCommentKeys.Count)
			{
				if (!targetSegmentsPairedAlongComment.ContainsKey(sourceCommentKeys[sourceCounter])) //Check if the comment belongs just to source yet
				{
					if (!containsCheck.ContainsKey(sourceCommentKeys[sourceCounter]))
					{
						containsCheck.Add(sourceCommentKeys[sourceCounter], 1);
					}
					sourceCounter++;
				}
				else if (!sourceSegmentsPairedAlongComment.ContainsKey(targetCommentKeys[targetCounter])) //Check if the comment belongs just to target yet
				{
					if (!containsCheck.ContainsKey(targetCommentKeys[targetCounter]))
					{
						containsCheck.Add(targetCommentKeys[targetCounter], 1);
					}
					targetCounter++;
				}
				else
				{
					// Both current keys exist on both sides: the target key is added and both
					// walks advance; the source key is a target key too, so it is added when the
					// target walk reaches it.
					if (!containsCheck.ContainsKey(targetCommentKeys[targetCounter]))
					{
						containsCheck.Add(targetCommentKeys[targetCounter], 1);
					}
					targetCounter++;
					sourceCounter++;
				}
			}
			// Whatever one walk has left after the other ends is appended; containsCheck drops
			// keys already taken.
			while (sourceCounter < sourceCommentKeys.Count)
			{
				if (!containsCheck.ContainsKey(sourceCommentKeys[sourceCounter]))
				{
					containsCheck.Add(sourceCommentKeys[sourceCounter], 1);
				}
				sourceCounter++;
			}
			while (targetCounter < targetCommentKeys.Count)
			{
				if (!containsCheck.ContainsKey(targetCommentKeys[targetCounter]))
				{
					containsCheck.Add(targetCommentKeys[targetCounter], 1);
				}
				targetCounter++;
			}


			List<string> allComments = new List<string>();
			foreach (string key in containsCheck.Keys)
			{
				allComments.Add(key);
			}
			return allComments;
		}

		/// <summary>
		/// counting the structures which are present only on one side for statistical reasons
		/// </summary>
		/// <param name="nrOfSourceSideStructuresWithourPair"></param>
		/// <param name="nrOfTargetSideStructuresWithoutPair"></param>
		/// <returns>true if all the structures have pairs</returns>
		private bool countStructuresWithourPair(ref int nrOfSourceSideStructuresWithourPair, ref int nrOfTargetSideStructuresWithoutPair)
		{
			// Counts structure keys without a counterpart. Source-only keys are counted first; the
			// target side is examined only when every source key was paired, so with source keys
			// {A, B} and target keys {B, C} the result is false with one source structure, and C
			// is not counted. Shared keys increment numberOfAllStructures, which is a field and
			// keeps growing if this runs again.
			bool difference = true;

			foreach (string key in sourceSegmentsPairedAlongComment.Keys)
			{

				if (!targetSegmentsPairedAlongComment.ContainsKey(key))
				{
					difference = false;
					nrOfSourceSideStructuresWithourPair++;
					// Sampling stops at five; each sampled unit adds its key alongside, one key
					// per unit.
					if (sourceSegmentsWithoutMatchingContextOnTargetSide.Count < 5)
					{
						foreach (AlignerUnit item in sourceSegmentsPairedAlongComment[key])
						{
							if (sourceSegmentsWithoutMatchingContextOnTargetSide.Count < 5)
							{
								sourceSegmentsWithoutMatchingContextOnTargetSide.Add(item.Segment);
							}
							if (sourceSegmentAloneContextIds.Count < 5)
							{
								sourceSegmentAloneContextIds.Add(key);
							}
						}
					}
					
				}
				else
				{
					numberOfAllStructures++;
				}
			}
			numberOfAloneSourceStructures = nrOfSourceSideStructuresWithourPair;
			if (difference) //if all the structures have pairs, we look for structures without pairs on the target side
			{
				foreach (string key in targetSegmentsPairedAlongComment.Keys)
				{

					if (!sourceSegmentsPairedAlongComment.ContainsKey(key))
					{
						difference = false;
						nrOfTargetSideStructuresWithoutPair++;
						if (targetSegmentsWithoutMatchingContextOnSourceSide.Count < 5)
						{
							foreach (AlignerUnit item in targetSegmentsPairedAlongComment[key])
							{
								if (targetSegmentsWithoutMatchingContextOnSourceSide.Count < 5)
								{
									targetSegmentsWithoutMatchingContextOnSourceSide.Add(item.Segment);
								}
								if (targetSegmentsAloneContextIds.Count < 5)
								{
									targetSegmentsAloneContextIds.Add(key);
								}
							}
						}
					}
				}
			}
			return difference;
		}



		/// <summary>
		/// we look for synchro links on the document side
		/// </summary>
		private void checkSynchroLinks(AlignerUnitCollection sourceAUs, AlignerUnitCollection targetAUs, AlignmentLinkCollection links, ref List<int> synchroLinkSourceIndeces, ref List<int> synchroLinkTargetIndeces, ref List<AlignmentLinkType> linkTypes)
		{
			//get all synchrolinks
			var synchroLinks = new List<AlignmentLink>();
			// Only KeepOrderUser links from the passed collection count; the caller passes
			// originalLinks, so their indices refer to the full input rather than to the group.
			foreach (var link in links)
			{
				if (link.Type == AlignmentLinkType.KeepOrderUser)
				{
					synchroLinks.Add(link);
				}
			}
			// sort them on the source side
			synchroLinks.Sort(compareAlignmentLinksSourceSide);

			// go through these links in the order of the source indices. In parallel check if there is the same synchro link in the mini-documents.
			foreach (var link in synchroLinks)
			{
				linkTypes.Add(link.Type);
				// Each global index is turned into a position in the current group by comparing
				// unit Ids; an index is appended only when the unit is in the group, so the index
				// lists can be shorter than linkTypes. The loops read the source and target
				// fields, which the caller has just set to the group.
				for (int i = 0; i < source.Count; i++)
				{
					if (originalSource[link.SourceIndex].Id == source[i].Id)
					{
						synchroLinkSourceIndeces.Add(i);
					}
				}
				for (int i = 0; i < target.Count; i++)
				{
					if (originalTarget[link.TargetIndex].Id == target[i].Id)
					{
						synchroLinkTargetIndeces.Add(i);
					}
				}
			}
		}

		private void CheckLinkIndices()
		{
			// Validates the current links against the current collections: KeepOrderUser links
			// need both sides, every other index is -1 or in range, and no unit index appears in
			// two links. A violation throws AlignerException, and Align relies on these rules
			// before it fills its index-to-link arrays.
			bool[] sourceSegUsed = new bool[source.Count];
			bool[] targetSegUsed = new bool[target.Count];

			foreach (AlignmentLink link in links)
			{
				if (link.Type == AlignmentLinkType.KeepOrderUser)
				{
					if (link.SourceIndex == -1 || link.TargetIndex == -1)
					{
						throw new AlignerException("In KeepOrderUser type alignment links both source and target segment indices must be set.");
					}
				}
				
					if (link.SourceIndex != -1)
					{
						// -1 marks an empty side; any other value must lie in [0, Count).
						if (link.SourceIndex < -1 || link.SourceIndex >= source.Count)
						{
							throw new AlignerException("Invalid source segment index in alignment link: " + link.SourceIndex);
						}
						// A second link on the same unit is rejected here, so each unit owns at
						// most one link in Align's lookup arrays.
						if (sourceSegUsed[link.SourceIndex])
						{
							throw new AlignerException("Source segment index used in two or more alignment links: " + link.SourceIndex);
						}
						sourceSegUsed[link.SourceIndex] = true;
					}

					if (link.TargetIndex != -1)
					{
						if (link.TargetIndex < -1 || link.TargetIndex >= target.Count)
						{
							throw new AlignerException("Invalid target segment index in alignment link: " + link.TargetIndex);
						}
						if (targetSegUsed[link.TargetIndex])
						{
							throw new AlignerException("Target segment index used in two or more alignment links: " + link.TargetIndex);
						}
						targetSegUsed[link.TargetIndex] = true;
					}
				
			}
		}

		private void CheckLinkIndicesAfterAlignment()
		{

				// Repeats the checks after ProcessResults has shifted user link indices for
				// merges, so an index moved out of range or onto an already used unit surfaces as
				// AlignerException.
				CheckLinkIndices();

		}

		private void CheckCrossingLinks(AlignmentLink[] sIndex2Link)
		{
			// Walks links in source order and requires the target indices of KeepOrderUser links
			// never to decrease; for example (2->5) followed by (4->3) throws, because
			// PartitionInput cuts both sides at these links and Align pairs the cuts in order.
			int maxTargetIndex = -1;
			foreach (AlignmentLink link in sIndex2Link)
			{
				if (link != null && link.Type == AlignmentLinkType.KeepOrderUser)
				{
					if (link.TargetIndex < maxTargetIndex)
					{
						throw new AlignerException("Crossing alignment links");
					}
					maxTargetIndex = link.TargetIndex;
				}
			}
		}

		private int compareAlignmentLinksSourceSide(AlignmentLink link1, AlignmentLink link2)
		{
			// Orders links by SourceIndex for List.Sort; equal indices compare as 0 and a null
			// link throws.
			if (link1 != null && link2 != null)
			{
				if (link1.SourceIndex < link2.SourceIndex)
				{
					return -1;
				}
				else if (link1.SourceIndex == link2.SourceIndex)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}
			else
			{
				throw new System.Exception("Unexpected link");
			}
		}

		private int compareAlignmentLinkTargetSide(AlignmentLink link1, AlignmentLink link2)
		{
			// Same ordering by TargetIndex.
			if (link1 != null && link2 != null)
			{
				if (link1.TargetIndex < link2.TargetIndex)
				{
					return -1;
				}
				else if (link1.TargetIndex == link2.TargetIndex)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}
			else
			{
				throw new System.Exception("Unexpected link");
			}
		}

		private void ProcessResults(AlignmentLink[] sUserIndex2Link, AlignmentLink[] tUserIndex2Link, ArrayList autoLinks)
		{
			// Turns the DP links into automatic links and applies the merges they imply. DP
			// indices refer to positions before any merge, and each successful merge removes one
			// unit, so sDiff and tDiff count the merges so far and are subtracted from later
			// indices: if the link at source 3 is C2_1, units 3 and 4 merge, sDiff becomes 1 and a
			// later link at source 5 becomes 4. autoLinks must be in ascending order, which
			// ProcessDPResults and the partition loop in Align provide.
			int sUserIndex2LinkIndex = 0;
			int tUserIndex2LinkIndex = 0;

			int sDiff = 0;
			int tDiff = 0;

			foreach (InternalAlignmentLink link in autoLinks)
			{
				AlignmentLink finalLink = new AlignmentLink();
				if (link.SourceIndex1 != -1)
				{
					finalLink.SourceIndex = link.SourceIndex1 - sDiff;
				}
				else
				{
					finalLink.SourceIndex = -1;
				}

				if (link.TargetIndex1 != -1)
				{
					finalLink.TargetIndex = link.TargetIndex1 - tDiff;
				}
				else
				{
					finalLink.TargetIndex = -1;
				}

				finalLink.Type = AlignmentLinkType.Automatic;
				finalLink.Confidence = CalculateConfidence(link);

				links.Add(finalLink);

				// User links lying between the previous and the current DP source index get the
				// shift accumulated so far, so they move by the same amount as their automatic
				// neighbours.
				if (link.SourceIndex1 != -1)
				{
					for (int j = sUserIndex2LinkIndex; j < link.SourceIndex1; j++)
					{
						if (sUserIndex2Link[j] != null && sUserIndex2Link[j].SourceIndex != -1)
						{
							sUserIndex2Link[j].SourceIndex -= sDiff;
						}
					}
					sUserIndex2LinkIndex = link.SourceIndex1;
				}

				if (link.TargetIndex1 != -1)
				{
					for (int j = tUserIndex2LinkIndex; j < link.TargetIndex1; j++)
					{
						if (tUserIndex2Link[j] != null && tUserIndex2Link[j].TargetIndex != -1)
						{
							tUserIndex2Link[j].TargetIndex -= tDiff;
						}
					}
					tUserIndex2LinkIndex = link.TargetIndex1;
				}

				switch (link.CorrespType)
				{
					// For two-unit correspondences the link points at the first unit of the pair,
					// so the merge joins that already shifted index and the next; a merge that
					// returns false leaves the counters unchanged.
					case CorrespondenceType.C1_2:
						List<int> mergeIndices = new List<int>();
						mergeIndices.Add(finalLink.TargetIndex);
						mergeIndices.Add(finalLink.TargetIndex + 1);
						if (target.MergeAlignerUnits(mergeIndices, false))
						{
							tDiff++;
						}
						break;

					case CorrespondenceType.C2_1:
						List<int> mergeIndices1 = new List<int>();
						mergeIndices1.Add(finalLink.SourceIndex);
						mergeIndices1.Add(finalLink.SourceIndex + 1);
						if (source.MergeAlignerUnits(mergeIndices1, false))
						{
							sDiff++;
						}
						break;

					case CorrespondenceType.C2_2:
						List<int> mergeIndices2 = new List<int>();
						mergeIndices2.Add(finalLink.SourceIndex);
						mergeIndices2.Add(finalLink.SourceIndex + 1);
						if (source.MergeAlignerUnits(mergeIndices2, false))
						{
							sDiff++;
						}
						List<int> mergeIndices3 = new List<int>();
						mergeIndices3.Add(finalLink.TargetIndex);
						mergeIndices3.Add(finalLink.TargetIndex + 1);
						if (target.MergeAlignerUnits(mergeIndices3, false))
						{
							tDiff++;
						}
						break;
				}
			}
			// User links after the last DP link receive the full merge count.
			for (int j = sUserIndex2LinkIndex; j < sUserIndex2Link.Length; j++)
			{
				if (sUserIndex2Link[j] != null && sUserIndex2Link[j].SourceIndex != -1)
				{
					sUserIndex2Link[j].SourceIndex -= sDiff;
				}
			}

			for (int j = tUserIndex2LinkIndex; j < tUserIndex2Link.Length; j++)
			{
				if (tUserIndex2Link[j] != null && tUserIndex2Link[j].TargetIndex != -1)
				{
					tUserIndex2Link[j].TargetIndex -= tDiff;
				}
			}
		}

		private float CalculateConfidence(InternalAlignmentLink link)
		{
			// Score is the negated step cost from ProcessDPResults; it is shifted by 10, divided
			// by AnchorWeight + 10 and clamped to [0, 1]. With an AnchorWeight of 10, a score of 5
			// gives 15 / 20 = 0.75 and any score of -10 or below gives 0.
			var confidence = (link.Score + 10.0f) / (config.AnchorWeight + 10.0f);
			if (confidence < 0.0f) return 0.0f;
			else if (confidence > 1.0f) return 1.0f;
			else return confidence;
		}

		public List<TagStatistics> FillInlineTagStatistics(AlignerUnitCollection aus, Dictionary<string, TagStatistics> dict, int theNumberOfElements)
		{

			// Counts tag names of inline tags, but only in units with more than one inline tag,
			// adding to the caller's dictionary so counts can accumulate across calls; the list,
			// sorted by TagStatistics' own comparison, is cut to theNumberOfElements entries, and
			// a count of zero or less gives an empty result.
			foreach (AlignerUnit au in aus)
			{
				if (au.Segment.FinalView.NumberOfInlineTags > 1)
				{
					for (int i = 0; i < au.Segment.FinalText.Length; i++)
					{
						if (au.Segment.FinalText[i].IsInlineTag)
						{
							string tName = au.Segment.FinalView.GetInlineTagAtPos(i).Name;

							if (dict.ContainsKey(tName))
							{
								dict[tName].Frequency++;
							}
							else
							{
								TagStatistics tStat = new TagStatistics();
								tStat.TagName = tName;
								tStat.Frequency = 1;

								dict.Add(tName, tStat);
							}
						}
					}
				}
			}

			List<TagStatistics> tagStat = new List<TagStatistics>();

			foreach (TagStatistics t in dict.Values)
			{

				tagStat.Add(t);
			}
			tagStat.Sort();
			List<TagStatistics> result = new List<TagStatistics>();
			int stop = theNumberOfElements > tagStat.Count ? tagStat.Count : theNumberOfElements;
			for (int i = 0; i < stop; i++)
			{
				result.Add(tagStat[i]);
			}

			return result;
		}




		/// <summary>
		/// The procedure for structural alignment, based on comments in the sequence of segments
		/// </summary>
		private void doStructuralAlignment()
		{
			// Until createStructuralDict runs, the fields still hold the full input; the progress
			// bar gets a maximum of 100 and is advanced in fixed slices of 5, 10 and 3 during
			// preparation, then by the group steps and a final jump to the maximum.
			if (isInitialAlignment) //DocReview - the initial alignment is handled differently from the others because it is executed when the main editor window is open, so it refers to the main job info, not on the additional temporary job info
			{
				otherJobInfo.MaxProgress = 100;
			}
			else
			{
				JobInfo.MaxProgress = 100;
			}
			int sourceSegmentCount = 0;
			int targetSegmentCount = 0;

			int sourceStructureSegmentCount = 0;
			int targetStructureSegmentCount = 0;

			createStructuralDict(); //inicialize the ductionaries
			stepCurrentProgress(5);
			List<string> allComments = new List<string>();
			allComments = allTheCommentsInOrder();

			//DocReview
			stepCurrentProgress(10);

			//checking, that the two sides have the same number of structures
			int nrOfSourceStructWithoutPair = 0;
			int nrOfTargetStructWithoutPair = 0;

			// difference is true only when every structure has a counterpart; the target-side
			// count stays 0 whenever a source-only structure exists.
			bool difference = countStructuresWithourPair(ref nrOfSourceStructWithoutPair, ref nrOfTargetStructWithoutPair);
			numberOfAloneTargetStructures = nrOfTargetStructWithoutPair;

			if (!difference) //if there is any difference on the two sides
			{
				double structDiffPercentage = 0.0;

				// The ratio divides unpaired structures by units, not by structures; for example 3
				// unpaired structures over 200 units give 0.015 and are logged, and the guard
				// avoids dividing by zero for empty input.
				if (source.Count + target.Count > 0)
				{
					structDiffPercentage = (nrOfSourceStructWithoutPair + nrOfTargetStructWithoutPair) / (double)(source.Count + target.Count);
				}

				if (structDiffPercentage < 0.5) //log only lower difference than 50%
				{
					if (isInitialAlignment)
					{
						logDifference(otherJobInfo, nrOfSourceStructWithoutPair, nrOfTargetStructWithoutPair);
					}
					else
					{
						logDifference(JobInfo, nrOfSourceStructWithoutPair, nrOfTargetStructWithoutPair);
					}
				}

			}

			// Must run while source and target still hold the full input, because it maps global
			// link indices to structure keys; the group loop below replaces both fields.
			collectLinksToBePreserved();
			stepCurrentProgress(3);

			int progressUpdateStep;
			int progressIncreaseStep;
			int alignedPartCnt = 0;
			// Each group triggers a progress update when alignedPartCnt is a multiple of
			// progressUpdateStep. For 164 keys an update of 1 comes every 2 keys; with fewer than
			// 82 keys every key triggers an update of floor(count / 82), which is 0.
			if ((allComments.Count / 82.0) < 1.0) //It fills 82% of the progress bar after setting allSteps
			{
				progressUpdateStep = 1;
				progressIncreaseStep = (int)Math.Floor(allComments.Count / 82.0);
			}
			else
			{
				progressUpdateStep = (int)Math.Floor(allComments.Count / 82.0);
				progressIncreaseStep = 1;
			}

			foreach (string item in allComments)
			{
				
				// A group present only in the source is appended whole to sourceMiniDoc, each unit
				// with a source-only link at its mini-document position; sourceSegmentCount grows
				// so later groups are offset past it.
				if (!targetSegmentsPairedAlongComment.ContainsKey(item) && sourceSegmentsPairedAlongComment.ContainsKey(item))
				{
					foreach (var au in sourceSegmentsPairedAlongComment[item])
					{
						sourceMiniDoc.Add(au);
						var a_link = new AlignmentLink();
						a_link.SourceIndex = sourceMiniDoc.IndexOf(au);
						a_link.TargetIndex = -1;
						a_link.Type = AlignmentLinkType.Automatic;
						globalLinks.Add(a_link);
					}
					sourceSegmentCount = sourceSegmentCount + sourceSegmentsPairedAlongComment[item].Count;
				}
				if (!sourceSegmentsPairedAlongComment.ContainsKey(item) && targetSegmentsPairedAlongComment.ContainsKey(item))
				{
					foreach (var au in targetSegmentsPairedAlongComment[item])
					{
						targetMiniDoc.Add(au);
						var a_link = new AlignmentLink();
						a_link.SourceIndex = -1;
						a_link.TargetIndex = targetMiniDoc.IndexOf(au);
						a_link.Type = AlignmentLinkType.Automatic;
						globalLinks.Add(a_link);
					}
					targetSegmentCount = targetSegmentCount + targetSegmentsPairedAlongComment[item].Count;
				}
				// Shared group: the fields are swapped to the group so Align works on it alone,
				// with a fresh link collection seeded from the preserved user links of this key.
				if (targetSegmentsPairedAlongComment.ContainsKey(item) && sourceSegmentsPairedAlongComment.ContainsKey(item))
				{
					source = sourceSegmentsPairedAlongComment[item];
					target = targetSegmentsPairedAlongComment[item];
					var pairSourceIndices = new List<int>();
					var pairTargetIndices = new List<int>();
					var linktypes = new List<AlignmentLinkType>();

					checkSynchroLinks(source, target, originalLinks, ref pairSourceIndices, ref pairTargetIndices, ref linktypes);
					
					links = new AlignmentLinkCollection(new List<AlignmentLink>());
					if (preservedLinks.ContainsKey(item))
					{
						foreach (AlignmentLink item2 in preservedLinks[item])
						{
							AlignmentLink tempLink = new AlignmentLink();
							if (item2.SourceIndex == -1)
							{
								tempLink.SourceIndex = item2.SourceIndex;
							}
							else if (item != "")
							{
								// Global indices become group-local by subtracting the units of
								// shared groups processed so far, which holds when the group's
								// units follow those groups contiguously in the input; links of
								// the empty key are taken unchanged.
								tempLink.SourceIndex = item2.SourceIndex - sourceStructureSegmentCount;
							}
							else
							{
								tempLink.SourceIndex = item2.SourceIndex;
							}
							if (item2.TargetIndex == -1)
							{
								tempLink.TargetIndex = item2.TargetIndex;
							}
							else if (item != "")
							{
								tempLink.TargetIndex = item2.TargetIndex - targetStructureSegmentCount;
							}
							else
							{
								tempLink.TargetIndex = item2.TargetIndex;
							}
							tempLink.Type = item2.Type;
							tempLink.Confidence = item2.Confidence;
							links.Add(tempLink);
						}
					}

					
					// Advanced only after the rebasing above, so that rebasing used the count of
					// the groups before this one.
					sourceStructureSegmentCount += source.Count;
					targetStructureSegmentCount += target.Count;
					
					// Align may merge units, so the mini-documents and counters below use the
					// collection sizes after alignment.
					Align(); //an the setment level alignment on the "isles" (in the everyday sense of the word)

					// updateLinks copies each group link into globalLinks shifted by the
					// mini-document sizes before this group; local (2->1) becomes (12->9) after 10
					// source and 8 target units.
					foreach (AlignmentLink link in links)
					{
						updateLinks(sourceSegmentCount, targetSegmentCount, link);
					}
					foreach (var au in source)
					{
						sourceMiniDoc.Add(au);
					}
					sourceSegmentCount += source.Count;

					foreach (var au in target)
					{
						targetMiniDoc.Add(au);
					}
					targetSegmentCount += target.Count;
				}

				if (alignedPartCnt % progressUpdateStep == 0)
				{
					stepCurrentProgress(progressIncreaseStep);
				}
				alignedPartCnt++;
			}
			stepCurrentProgressToMax();
		}

		private void logDifference(JobInfo jInfo, int nrOfSourceSideStructuresWithourPair, int nrOfTargetSideStructuresWithoutPair)
		{
			// Writes a warning header, then per side the unpaired count and up to five sample
			// segments with their structure keys, reading the parallel lists position by position,
			// and ends with an empty line.
			jInfo.ProgressLog.Append(RentaZoResourceManager.Instance.GetString("Aligner.BigDifferenceinStructureFeedback"), ProgressLogColor.Warning);

			if (sourceSegmentsWithoutMatchingContextOnTargetSide.Count > 0)
			{
				jInfo.ProgressLog.Append(string.Format(RentaZoResourceManager.Instance.GetString("Aligner.BigDifferenceInStructureSourceStructures"), nrOfSourceSideStructuresWithourPair), ProgressLogColor.Warning);
				for (int i = 0; i < sourceSegmentsWithoutMatchingContextOnTargetSide.Count; i++)
				{
					jInfo.ProgressLog.Append(string.Format(RentaZoResourceManager.Instance.GetString("Aligner.BigDifferenceInStructureSegmentAndContextId"), sourceSegmentsWithoutMatchingContextOnTargetSide[i].ToString(), sourceSegmentAloneContextIds[i]), ProgressLogColor.Warning);
				}
			}
			if (targetSegmentsWithoutMatchingContextOnSourceSide.Count > 0)
			{
				jInfo.ProgressLog.Append(string.Format(RentaZoResourceManager.Instance.GetString("Aligner.BigDifferenceInStructureTargetStructures"), nrOfTargetSideStructuresWithoutPair), ProgressLogColor.Warning);
				for (int i = 0; i < targetSegmentsWithoutMatchingContextOnSourceSide.Count; i++)
				{
					jInfo.ProgressLog.Append(string.Format(RentaZoResourceManager.Instance.GetString("Aligner.BigDifferenceInStructureSegmentAndContextId"), targetSegmentsWithoutMatchingContextOnSourceSide[i].ToString(), targetSegmentsAloneContextIds[i]), ProgressLogColor.Warning);
				}
			}

			jInfo.ProgressLog.Append("");
		}
		
		/// <summary>
		/// performs alignment on segment level and save the result to class variables
		/// </summary>
		private void Align()
		{
			// Estimate max progress
			int findAnchorStepCount = source.Count / 32 + 1;
			// Progress estimate for one group; with 100 source units it is 100/32+1 = 4 anchor
			// steps, 101 text-unit steps, 4 procedure steps and 1, so 110 before the structure
			// counts are added.
			int alignmentPrecedureCount = source.Count / 32 + 1;
			int textUnitsCreationCount = source.Count + 1;
			allSteps = findAnchorStepCount + textUnitsCreationCount + alignmentPrecedureCount + 1;
			allSteps += numberOfAllStructures + numberOfAloneSourceStructures + numberOfAloneTargetStructures; //DocReview
			// In initial alignment the maximum is the whole input size and steps are scaled in
			// StepProgressAndCheckCancellation; otherwise the group's step count is the maximum.
			if (!isInitialAlignment)
			{
				JobInfo.MaxProgress = allSteps;
				JobInfo.MaxGlobalProgress = allSteps;
			}
			else
			{
				otherJobInfo.MaxProgress = Convert.ToInt32(SourceDocSize);
			}

			// Validation runs over all links, automatic ones included, before RemoveAutoLinks
			// keeps only the user links that constrain the search.
			CheckLinkIndices();
			RemoveAutoLinks();

			// Get pointer links
			AlignmentLink[] sIndex2Link = new AlignmentLink[source.Count];
			AlignmentLink[] tIndex2Link = new AlignmentLink[target.Count];

			// Index-to-link lookups: a non-null entry marks a unit fixed by a user link, which
			// CreateTextUnits and PartitionInput leave out of the search; CheckLinkIndices has
			// ensured no entry is written twice.
			foreach (AlignmentLink link in links)
			{
				if (link.SourceIndex != -1)
				{
					sIndex2Link[link.SourceIndex] = link;
				}
				if (link.TargetIndex != -1)
				{
					tIndex2Link[link.TargetIndex] = link;
				}
			}

			CheckCancellation();
			CheckCrossingLinks(sIndex2Link);

			// Create text units
			TextUnit[] sTU = CreateTextUnits(source, sIndex2Link);
			CheckCancellation();
			TextUnit[] tTU = CreateTextUnits(target, tIndex2Link);
			CheckCancellation();

			// Split results into parts
			List<List<TextUnit>> sParts = PartitionInput(sTU, sIndex2Link);
			CheckCancellation();
			List<List<TextUnit>> tParts = PartitionInput(tTU, tIndex2Link);
			CheckCancellation();
			// Each KeepOrderUser link cuts one partition on both sides, so equal counts follow
			// from CheckLinkIndices; the check guards the pairing of sParts[i] with tParts[i]
			// below.
			if (sParts.Count != tParts.Count)
			{
				throw new AlignerException("Source and target segment partitions have different number of cuts");
			}
			StepProgressAndCheckCancellation(findAnchorStepCount);

			// go on...
			ArrayList dpResult = new ArrayList();
			// Partitions are aligned independently and their DP links are appended in order, so
			// dpResult stays ascending for ProcessResults.
			for (int i = 0; i < sParts.Count; i++)
			{
				List<TextUnit> s = sParts[i];
				List<TextUnit> t = tParts[i];
				anchorFilter.SetAnchors(s, t);
				Align(s, t, dpResult);
			}

			// Converts the DP links, applies the merges and shifts the user links held in the
			// lookup arrays, which are the link objects stored in links.
			ProcessResults(sIndex2Link, tIndex2Link, dpResult);
			StepProgressAndCheckCancellation(alignmentPrecedureCount);

			CheckLinkIndicesAfterAlignment();

			// Final step: initial alignment advances otherJobInfo by one scaled step and then sets
			// it to JobInfo.MaxProgress, while JobInfo gets one extra unit in both modes.
			if (isInitialAlignment)
			{
				stepProgressValue();
			}
			else
			{
				JobInfo.CurrentProgress += 1;
			}
			JobInfo.CurrentProgress += 1;
			if (isInitialAlignment)
			{
				otherJobInfo.CurrentProgress = JobInfo.MaxProgress;
			}
		}

		/// <summary>
		/// aligns one partition of source and target text units with dynamic programming
		/// </summary>
		public void Align(List<TextUnit> sUnits, List<TextUnit> tUnits, ArrayList alignmentLinks)
		{
			// Cell [s, t] holds the best cost of aligning the first s source and t target units of
			// the partition; below 100 units in total a dense (s+1) by (t+1) matrix is used,
			// otherwise LargeDPMatrix, which is created without sizes. The backtrack appends this
			// partition's links to alignmentLinks.
			IDPMatrix dpMatrix;
			if (sUnits.Count + tUnits.Count < 100)
			{
				dpMatrix = new SmallDPMatrix(sUnits.Count + 1, tUnits.Count + 1);
			}
			else
			{
				dpMatrix = new LargeDPMatrix();
			}
			RunDPAlgorithm(config, sUnits, tUnits, dpMatrix);
			ProcessDPResults(sUnits, tUnits, dpMatrix, alignmentLinks);
			CheckCancellation();
		}

		private void RunDPAlgorithm(AlignerConfig config, List<TextUnit> sUnits, List<TextUnit> tUnits, IDPMatrix dpm)
		{
			int sCount = sUnits.Count;
			int tCount = tUnits.Count;

			// With one side empty every unit of the other side is an insertion or deletion at cost
			// 0; cell [0, 0] is not written, and the backtrack stops before reaching it.
			if (sCount == 0)
			{
				for (int t = 1; t <= tCount; t++)
				{
					dpm[0, t].CorrespType = CorrespondenceType.C0_1;
					dpm[0, t].Cost = 0.0;
				}
				StepProgressAndCheckCancellation();
				return;
			}
			if (tCount == 0)
			{
				for (int s = 1; s <= sCount; s++)
				{
					dpm[s, 0].CorrespType = CorrespondenceType.C1_0;
					dpm[s, 0].Cost = 0.0;
				}
				StepProgressAndCheckCancellation(sCount);
				return;
			}

			// only a band around the diagonal of the matrix is calculated
			int sMaxDist = Math.Min(config.MaxDistFromDPMDiagonal, sCount / 10 + 4);
			// Only cells inside a band around the scaled diagonal are filled; each band half-width
			// is a tenth of that side's length plus 4, capped by MaxDistFromDPMDiagonal.
			int tMaxDist = Math.Min(config.MaxDistFromDPMDiagonal, tCount / 10 + 4);
			float ratio = (float)sCount / (float)tCount;

			for (int s = 0; s <= sCount; s++)
			{
				for (int t = 0; t <= tCount; t++)
				{
					// For 50 source and 100 target units (ratio 0.5, widths 9 and 14 when the cap
					// is larger) cell (10, 40) fails the second test, 40 < 34, and is skipped;
					// cells outside the band are never written here.
					if (s < (int)(ratio * t) + sMaxDist && t < (int)(s / ratio) + tMaxDist)
					{
						if (s != 0 || t != 0)
						{
							double minCost = double.MaxValue;
							CorrespondenceType bestType = CorrespondenceType.None;

							// Candidates are tried in the order 1-0, 0-1, 1-1, 2-1, 1-2, 2-2, and
							// only a strictly lower cost replaces the best, so on a tie the
							// earlier type wins.
							if (s != 0)
							{
								double cost = dpm[s - 1, t].Cost;
								cost += CurrentCost(CorrespondenceType.C1_0, s, t, sUnits, tUnits);
								if (cost < minCost)
								{
									minCost = cost;
									bestType = CorrespondenceType.C1_0;
								}
							}
							if (t != 0)
							{
								double cost = dpm[s, t - 1].Cost;
								cost += CurrentCost(CorrespondenceType.C0_1, s, t, sUnits, tUnits);
								if (cost < minCost)
								{
									minCost = cost;
									bestType = CorrespondenceType.C0_1;
								}
							}
							if (s != 0 && t != 0)
							{
								double cost = dpm[s - 1, t - 1].Cost;
								cost += CurrentCost(CorrespondenceType.C1_1, s, t, sUnits, tUnits);
								if (cost < minCost)
								{
									minCost = cost;
									bestType = CorrespondenceType.C1_1;
								}
							}
							// A two-unit step is allowed only when the second unit directly
							// follows the first in the same run (NoPrevUnit false) and neither
							// unit was split or joined by the user; the units are looked up in the
							// group by TextUnit.Index.
							if (s > 1 && t > 0 && !sUnits[s - 1].NoPrevUnit && !source[sUnits[s - 2].Index].SplitJoinByUser && !source[sUnits[s - 1].Index].SplitJoinByUser)
							{
								double cost = dpm[s - 2, t - 1].Cost;
								cost += CurrentCost(CorrespondenceType.C2_1, s, t, sUnits, tUnits);
								if (cost < minCost)
								{
									minCost = cost;
									bestType = CorrespondenceType.C2_1;
								}
							}
							if (s > 0 && t > 1 && !tUnits[t - 1].NoPrevUnit && !target[tUnits[t - 2].Index].SplitJoinByUser && !target[tUnits[t - 1].Index].SplitJoinByUser)
							{
								double cost = dpm[s - 1, t - 2].Cost;
								cost += CurrentCost(CorrespondenceType.C1_2, s, t, sUnits, tUnits);
								if (cost < minCost)
								{
									minCost = cost;
									bestType = CorrespondenceType.C1_2;
								}
							}
							if (s > 1 && t > 1 && !sUnits[s - 1].NoPrevUnit && !tUnits[t - 1].NoPrevUnit && !source[sUnits[s - 2].Index].SplitJoinByUser && !source[sUnits[s - 1].Index].SplitJoinByUser && !target[tUnits[t - 2].Index].SplitJoinByUser && !target[tUnits[t - 1].Index].SplitJoinByUser)
							{
								double cost = dpm[s - 2, t - 2].Cost;
								cost += CurrentCost(CorrespondenceType.C2_2, s, t, sUnits, tUnits);
								if (cost < minCost)
								{
									minCost = cost;
									bestType = CorrespondenceType.C2_2;
								}
							}

							DPMatrixElement element = dpm[s, t];
							element.Cost = minCost;
							element.CorrespType = bestType;
						}
					}
				}
				// One progress step per source row, sCount in total, each with a cancellation
				// check.
				if (s != 0)
				{
					StepProgressAndCheckCancellation();
				}
			}
		}

		private float CurrentCost(CorrespondenceType correspType, int lastSourceUnit, int lastTargetUnit, List<TextUnit> sUnits, List<TextUnit> tUnits)
		{
			// lastSourceUnit and lastTargetUnit are 1-based matrix coordinates, so sIdx and tIdx
			// are the 0-based last units of the step. The cost is a type penalty plus the length
			// cost, minus weighted feature terms and an anchor bonus, so well-matching candidates
			// get lower, possibly negative, costs.
			int sIdx = lastSourceUnit - 1;
			int tIdx = lastTargetUnit - 1;
			float cost = 0f;

			switch (correspType)
			{
				case CorrespondenceType.C0_1:
					cost += config.Pen0_1;
					cost += CharLengthDiffCost(0, tUnits[tIdx].Length);
					break;

				case CorrespondenceType.C1_0:
					cost += config.Pen1_0;
					cost += CharLengthDiffCost(sUnits[sIdx].Length, 0);
					break;

				// A 1-1 step adds no type penalty, only the length cost and the optional terms.
				case CorrespondenceType.C1_1:
					{
						cost += CharLengthDiffCost(sUnits[sIdx].Length, tUnits[tIdx].Length);
						// Each optional term builds feature vectors for the units of the step and
						// subtracts its weight times the value returned by the vector comparison;
						// a disabled option leaves the cost untouched.
						if (alignOptions.FmtAnchors)
						{
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx]);
							FormatVector sourceFormat = new FormatVector();
							sourceFormat.calculateFromSegment(sourceAUs);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx]);
							FormatVector targetFormat = new FormatVector();
							targetFormat.calculateFromSegment(targetAUs);
							float formatDist = targetFormat.differenceBasedDistance(sourceFormat, config.FormatThreshold);
							cost -= config.FormatWeight * formatDist;
						}
						if (alignOptions.ITagAnchors)
						{
							var sourceTagDict = new Dictionary<string, TagStatistics>();
							var targetTagDict = new Dictionary<string, TagStatistics>();
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx]);
							TagStatisticsVector sourceTags = new TagStatisticsVector(FillInlineTagStatistics(sourceAUs, sourceTagDict, config.NumberOfInlineTags), config.NumberOfInlineTags);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx]);
							TagStatisticsVector targetTags = new TagStatisticsVector(FillInlineTagStatistics(targetAUs, targetTagDict, config.NumberOfInlineTags), config.NumberOfInlineTags);
							float tagDist = sourceTags.differeceBasedDistance(targetTags, config.InlineTagWeight);
							cost -= config.InlineTagWeight * tagDist;
						}
						// Term vectors are normalised and sorted only when they found any IDs, and
						// the term applies only when both sides have entries.
						if (alignOptions != null && alignOptions.PerformTBBasedAlignment)
						{
							var sourceTerms = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
							var targetTerms = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
							sourceTerms.updateFormSegment2(source[sIdx]);
							targetTerms.updateFormSegment2(target[tIdx]);
							if (sourceTerms.IDs.Count > 0)
							{
								sourceTerms.calculateRelativeFreqs();
								sourceTerms.sortTheList();
							}
							if (targetTerms.IDs.Count > 0)
							{
								targetTerms.calculateRelativeFreqs();
								targetTerms.sortTheList();
							}
							if (sourceTerms.LookupInfoStatVector.Count > 0 && targetTerms.LookupInfoStatVector.Count > 0)
							{
								float termDist = sourceTerms.distance(targetTerms, config.TBThreshold);
								cost -= termDist * config.TBWeight;
							}
						}
						// Anchor bonus: the share of anchors on the involved units that point at
						// the other involved units. If the source unit has two anchors, both to
						// tIdx, and the target unit one to sIdx, the share is 3 / 3 and the full
						// AnchorWeight is subtracted.
						int anchorCount = sUnits[sIdx].Anchors.Count + tUnits[tIdx].Anchors.Count;
						if (anchorCount != 0)
						{
							int matchingAnchors = 0;
							foreach (Anchor anchor in sUnits[sIdx].Anchors)
							{
								if (anchor.TTextUnitIndex == tIdx)
								{
									matchingAnchors++;
								}
							}
							foreach (Anchor anchor in tUnits[tIdx].Anchors)
							{
								if (anchor.STextUnitIndex == sIdx)
								{
									matchingAnchors++;
								}
							}
							cost -= config.AnchorWeight * matchingAnchors / anchorCount;
						}
						break;
					}

				// For 1-2 the target units tIdx-1 and tIdx are treated as one: their lengths are
				// summed and their features pooled.
				case CorrespondenceType.C1_2:
					{
						cost += config.Pen1_2;
						cost += CharLengthDiffCost(sUnits[sIdx].Length, tUnits[tIdx - 1].Length + tUnits[tIdx].Length);
						if (alignOptions.FmtAnchors)
						{
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx]);
							FormatVector sourceFormat = new FormatVector();
							sourceFormat.calculateFromSegment(sourceAUs);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx]);
							targetAUs.Add(target[tIdx - 1]);
							FormatVector targetFormat = new FormatVector();
							targetFormat.calculateFromSegment(targetAUs);
							float formatDist = targetFormat.differenceBasedDistance(sourceFormat, config.FormatThreshold);
							cost -= config.FormatWeight * formatDist;
						}
						if (alignOptions.ITagAnchors)
						{
							var sourceTagDict = new Dictionary<string, TagStatistics>();
							var targetTagDict = new Dictionary<string, TagStatistics>();
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx]);
							TagStatisticsVector sourceTags = new TagStatisticsVector(FillInlineTagStatistics(sourceAUs, sourceTagDict, config.NumberOfInlineTags), config.NumberOfInlineTags);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx]);
							targetAUs.Add(target[tIdx - 1]);
							TagStatisticsVector targetTags = new TagStatisticsVector(FillInlineTagStatistics(targetAUs, targetTagDict, config.NumberOfInlineTags), config.NumberOfInlineTags);
							float tagDist = sourceTags.differeceBasedDistance(targetTags, config.InlineTagWeight);
							cost -= config.InlineTagWeight * tagDist;
						}
						if (alignOptions != null && alignOptions.PerformTBBasedAlignment)
						{
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx]);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx]);
							targetAUs.Add(target[tIdx - 1]);
							var sourceTerms = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
							var targetTerms = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
							sourceTerms.updateFromSegment(sourceAUs);
							targetTerms.updateFromSegment(targetAUs);
							if (sourceTerms.IDs.Count > 0)
							{
								sourceTerms.calculateRelativeFreqs();
								sourceTerms.sortTheList();
							}
							if (targetTerms.IDs.Count > 0)
							{
								targetTerms.calculateRelativeFreqs();
								targetTerms.sortTheList();
							}
							if (sourceTerms.LookupInfoStatVector.Count > 0 && targetTerms.LookupInfoStatVector.Count > 0)
							{
								float termDist = sourceTerms.distance(targetTerms, config.TBThreshold);
								cost -= termDist * config.TBWeight;
							}
						}
						int anchorCount = sUnits[sIdx].Anchors.Count + tUnits[tIdx].Anchors.Count + tUnits[tIdx - 1].Anchors.Count;
						if (anchorCount != 0)
						{
							int matchingAnchors = 0;
							foreach (Anchor anchor in sUnits[sIdx].Anchors)
							{
								if (anchor.TTextUnitIndex == tIdx || anchor.TTextUnitIndex == tIdx - 1)
								{
									matchingAnchors++;
								}
							}
							foreach (Anchor anchor in tUnits[tIdx].Anchors)
							{
								if (anchor.STextUnitIndex == sIdx)
								{
									matchingAnchors++;
								}
							}
							foreach (Anchor anchor in tUnits[tIdx - 1].Anchors)
							{
								if (anchor.STextUnitIndex == sIdx)
								{
									matchingAnchors++;
								}
							}
							// The three-unit anchor share is divided by 1.5; the four-unit 2-2
							// share below is divided by 2.
							cost -= config.AnchorWeight * matchingAnchors / anchorCount / 1.5f;
						}
						break;
					}

				case CorrespondenceType.C2_1:
					{
						// Mirror of 1-2: the source units sIdx-1 and sIdx are pooled against one
						// target unit.
						cost += config.Pen2_1;
						cost += CharLengthDiffCost(sUnits[sIdx - 1].Length + sUnits[sIdx].Length, tUnits[tIdx].Length);
						if (alignOptions.FmtAnchors)
						{
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx - 1]);
							sourceAUs.Add(source[sIdx]);
							FormatVector sourceFormat = new FormatVector();
							sourceFormat.calculateFromSegment(sourceAUs);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx]);
							FormatVector targetFormat = new FormatVector();
							targetFormat.calculateFromSegment(targetAUs);
							float formatDist = targetFormat.differenceBasedDistance(sourceFormat, config.FormatThreshold);
							cost -= config.FormatWeight * formatDist;
						}
						if (alignOptions.ITagAnchors)
						{
							var sourceTagDict = new Dictionary<string, TagStatistics>();
							var targetTagDict = new Dictionary<string, TagStatistics>();
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx - 1]);
							sourceAUs.Add(source[sIdx]);
							TagStatisticsVector sourceTags = new TagStatisticsVector(FillInlineTagStatistics(sourceAUs, sourceTagDict, config.NumberOfInlineTags), config.NumberOfInlineTags);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx]);
							TagStatisticsVector targetTags = new TagStatisticsVector(FillInlineTagStatistics(targetAUs, targetTagDict, config.NumberOfInlineTags), config.NumberOfInlineTags);
							float tagDist = sourceTags.differeceBasedDistance(targetTags, config.InlineTagWeight);
							cost -= config.InlineTagWeight * tagDist;
						}
						if (alignOptions != null && alignOptions.PerformTBBasedAlignment)
						{
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx - 1]);
							sourceAUs.Add(source[sIdx]);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx]);
							var sourceTerms = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
							var targetTerms = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
							sourceTerms.updateFromSegment(sourceAUs);
							targetTerms.updateFromSegment(targetAUs);
							if (sourceTerms.IDs.Count > 0)
							{
								sourceTerms.calculateRelativeFreqs();
								sourceTerms.sortTheList();
							}
							if (targetTerms.IDs.Count > 0)
							{
								targetTerms.calculateRelativeFreqs();
								targetTerms.sortTheList();
							}
							if (sourceTerms.LookupInfoStatVector.Count > 0 && targetTerms.LookupInfoStatVector.Count > 0)
							{
								float termDist = sourceTerms.distance(targetTerms, config.TBThreshold);
								cost -= termDist * config.TBWeight;
							}
						}
						int anchorCount = sUnits[sIdx].Anchors.Count + sUnits[sIdx - 1].Anchors.Count + tUnits[tIdx].Anchors.Count;
						if (anchorCount != 0)
						{
							int matchingAnchors = 0;
							foreach (Anchor anchor in sUnits[sIdx].Anchors)
							{
								if (anchor.TTextUnitIndex == tIdx)
								{
									matchingAnchors++;
								}
							}
							foreach (Anchor anchor in sUnits[sIdx - 1].Anchors)
							{
								if (anchor.TTextUnitIndex == tIdx)
								{
									matchingAnchors++;
								}
							}
							foreach (Anchor anchor in tUnits[tIdx].Anchors)
							{
								if (anchor.STextUnitIndex == sIdx || anchor.STextUnitIndex == sIdx - 1)
								{
									matchingAnchors++;
								}
							}
							cost -= config.AnchorWeight * matchingAnchors / anchorCount / 1.5f;
						}
						break;
					}

				case CorrespondenceType.C2_2:
					{
						// Both sides contribute two units, whose lengths and features are pooled
						// as in the 1-2 and 2-1 cases.
						cost += config.Pen2_2;
						cost += CharLengthDiffCost(sUnits[sIdx - 1].Length + sUnits[sIdx].Length, tUnits[tIdx - 1].Length + tUnits[tIdx].Length);
						if (alignOptions.FmtAnchors)
						{
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx - 1]);
							sourceAUs.Add(source[sIdx]);
							FormatVector sourceFormat = new FormatVector();
							sourceFormat.calculateFromSegment(sourceAUs);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx - 1]);
							targetAUs.Add(target[tIdx]);
							FormatVector targetFormat = new FormatVector();
							targetFormat.calculateFromSegment(targetAUs);
							float formatDist = targetFormat.differenceBasedDistance(sourceFormat, config.FormatThreshold);
							cost -= config.FormatWeight * formatDist;
						}
						if (alignOptions.ITagAnchors)
						{
							var sourceTagDict = new Dictionary<string, TagStatistics>();
							var targetTagDict = new Dictionary<string, TagStatistics>();
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx - 1]);
							sourceAUs.Add(source[sIdx]);
							TagStatisticsVector sourceTags = new TagStatisticsVector(FillInlineTagStatistics(sourceAUs, sourceTagDict, config.NumberOfInlineTags), config.NumberOfInlineTags);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx - 1]);
							targetAUs.Add(target[tIdx]);
							TagStatisticsVector targetTags = new TagStatisticsVector(FillInlineTagStatistics(targetAUs, targetTagDict, config.NumberOfInlineTags), config.NumberOfInlineTags);
							float tagDist = sourceTags.differeceBasedDistance(targetTags, config.InlineTagWeight);
							cost -= config.InlineTagWeight * tagDist;
						}
						if (alignOptions != null && alignOptions.PerformTBBasedAlignment)
						{
							var sourceAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							sourceAUs.Add(source[sIdx - 1]);
							sourceAUs.Add(source[sIdx]);
							var targetAUs = new AlignerUnitCollection(new List<AlignerUnit>(), forStructuralAlignment);
							targetAUs.Add(target[tIdx - 1]);
							targetAUs.Add(target[tIdx]);
							var sourceTerms = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
							var targetTerms = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
							sourceTerms.updateFromSegment(sourceAUs);
							targetTerms.updateFromSegment(targetAUs);
							if (sourceTerms.IDs.Count > 0)
							{
								sourceTerms.calculateRelativeFreqs();
								sourceTerms.sortTheList();
							}
							if (targetTerms.IDs.Count > 0)
							{
								targetTerms.calculateRelativeFreqs();
								targetTerms.sortTheList();
							}
							if (sourceTerms.LookupInfoStatVector.Count > 0 && targetTerms.LookupInfoStatVector.Count > 0)
							{
								float termDist = sourceTerms.distance(targetTerms, config.TBThreshold);
								cost -= termDist * config.TBWeight;
							}
						}
						int anchorCount = sUnits[sIdx].Anchors.Count + sUnits[sIdx - 1].Anchors.Count + tUnits[tIdx].Anchors.Count + tUnits[tIdx - 1].Anchors.Count;
						if (anchorCount != 0)
						{
							int matchingAnchors = 0;
							foreach (Anchor anchor in sUnits[sIdx].Anchors)
							{
								if (anchor.TTextUnitIndex == tIdx || anchor.TTextUnitIndex == tIdx - 1)
								{
									matchingAnchors++;
								}
							}
							foreach (Anchor anchor in sUnits[sIdx - 1].Anchors)
							{
								if (anchor.TTextUnitIndex == tIdx || anchor.TTextUnitIndex == tIdx - 1)
								{
									matchingAnchors++;
								}
							}
							foreach (Anchor anchor in tUnits[tIdx].Anchors)
							{
								if (anchor.STextUnitIndex == sIdx || anchor.STextUnitIndex == sIdx - 1)
								{
									matchingAnchors++;
								}
							}
							foreach (Anchor anchor in tUnits[tIdx - 1].Anchors)
							{
								if (anchor.STextUnitIndex == sIdx || anchor.STextUnitIndex == sIdx - 1)
								{
									matchingAnchors++;
								}
							}
							cost -= config.AnchorWeight * matchingAnchors / anchorCount / 2f;
						}
						break;
					}
			}
			return cost;
		}

		/// <summary>
		/// cost of the length difference of two text portions, based on the normal distribution
		/// </summary>
		private float CharLengthDiffCost(int len1, int len2)
		{
			// Cost of two lengths under a normal model of their difference: delta = (len1 - len2)
			// / sqrt(6.8 * mean), the polynomial is a standard approximation of the normal
			// distribution function, and the result is -ln of the two-tailed probability. Equal
			// lengths give delta 0, probability 1 and cost 0; lengths 120 and 80 give delta about
			// 1.53, probability about 0.125 and cost about 2.1. Two zero lengths return 0 at once.
			if (len1 == 0 && len2 == 0)
			{
				return 0f;
			}
			// len2 / 1f only converts to float; mean is the plain average of the two lengths.
			float mean = (len1 + len2 / 1f) / 2f;
			float delta = (1f * len1 - len2) / (float)Math.Sqrt(6.8f * mean);
			if (delta < 0f)
			{
				delta = -delta;
			}
			float t = 1f / (1f + 0.2316419f * delta);
			float normalDist = 1f - 0.3989423f * (float)Math.Exp(-delta * delta / 2f) * ((((1.3302745f * t - 1.8212559f) * t + 1.7814779f) * t - 0.35656378f) * t + 0.31938154f) * t;
			float probability = 2f * (1f - normalDist);
			if (probability > 0f)
			{
				return -(float)Math.Log(probability);
			}
			// When normalDist rounds to 1 for a large difference the probability is 0 and the
			// fixed cost 25 is returned instead of an infinite logarithm.
			return 25f;
		}

		private void ProcessDPResults(List<TextUnit> sUnits, List<TextUnit> tUnits, IDPMatrix dpm, ArrayList alignmentLinks)
		{
			// Backtracks from the last cell to the origin, emitting one link per step and moving
			// back by the units the step's type consumed. Each link names the group-wide
			// TextUnit.Index of the first unit on each side (-1 for an empty side), and Score is
			// the predecessor's cost minus this cell's, the step cost negated. The links come out
			// last-to-first and are reversed before being appended.
			ArrayList foundLinks = new ArrayList();
			int s = sUnits.Count - 1;
			int t = tUnits.Count - 1;

			while (s >= 0 || t >= 0)
			{
				InternalAlignmentLink link = new InternalAlignmentLink();
				double prevCost;
				switch (dpm[s + 1, t + 1].CorrespType)
				{
					case CorrespondenceType.C0_1:
						link.SourceIndex1 = -1;
						link.TargetIndex1 = tUnits[t].Index;
						link.CorrespType = CorrespondenceType.C0_1;
						prevCost = dpm[s + 1, t + 1].Cost;
						t--;
						link.Score = (float)(dpm[s + 1, t + 1].Cost - prevCost);
						break;

					case CorrespondenceType.C1_0:
						link.SourceIndex1 = sUnits[s].Index;
						link.TargetIndex1 = -1;
						link.CorrespType = CorrespondenceType.C1_0;
						prevCost = dpm[s + 1, t + 1].Cost;
						s--;
						link.Score = (float)(dpm[s + 1, t + 1].Cost - prevCost);
						break;

					case CorrespondenceType.C1_1:
						link.SourceIndex1 = sUnits[s].Index;
						link.TargetIndex1 = tUnits[t].Index;
						link.CorrespType = CorrespondenceType.C1_1;
						prevCost = dpm[s + 1, t + 1].Cost;
						s--;
						t--;
						link.Score = (float)(dpm[s + 1, t + 1].Cost - prevCost);
						break;

					case CorrespondenceType.C1_2:
						link.SourceIndex1 = sUnits[s].Index;
						link.TargetIndex1 = tUnits[t - 1].Index;
						link.CorrespType = CorrespondenceType.C1_2;
						prevCost = dpm[s + 1, t + 1].Cost;
						s--;
						t -= 2;
						link.Score = (float)(dpm[s + 1, t + 1].Cost - prevCost);
						break;

					case CorrespondenceType.C2_1:
						link.SourceIndex1 = sUnits[s - 1].Index;
						link.TargetIndex1 = tUnits[t].Index;
						link.CorrespType = CorrespondenceType.C2_1;
						prevCost = dpm[s + 1, t + 1].Cost;
						s -= 2;
						t--;
						link.Score = (float)(dpm[s + 1, t + 1].Cost - prevCost);
						break;

					case CorrespondenceType.C2_2:
						link.SourceIndex1 = sUnits[s - 1].Index;
						link.TargetIndex1 = tUnits[t - 1].Index;
						link.CorrespType = CorrespondenceType.C2_2;
						prevCost = dpm[s + 1, t + 1].Cost;
						s -= 2;
						t -= 2;
						link.Score = (float)(dpm[s + 1, t + 1].Cost - prevCost);
						break;
				}
				foundLinks.Add(link);
			}
			foundLinks.Reverse();
			alignmentLinks.AddRange(foundLinks);
		}

		/// <summary>
		/// removes all but user specified links
		/// </summary>
		private void RemoveAutoLinks()
		{
			// Keeps every non-automatic link in its order and replaces links, so only user links
			// steer Align's lookups and partitions.
			AlignmentLinkCollection linksTmp = new AlignmentLinkCollection(new List<AlignmentLink>());

			foreach (AlignmentLink link in links)
			{
				if (link.Type != AlignmentLinkType.Automatic)
				{
					linksTmp.Add(link);
				}
			}
			links = linksTmp;
		}

		private TextUnit[] CreateTextUnits(AlignerUnitCollection aus, AlignmentLink[] index2Link)
		{
			// Only units without a link get a TextUnit, holding its position, plain-text length
			// and cognate anchor candidates; linked positions stay null, and PartitionInput skips
			// them.
			TextUnit[] textUnits = new TextUnit[aus.Count];

			for (int i = 0; i < textUnits.Length; i++)
			{
				if (index2Link[i] == null)
				{
					textUnits[i] = new TextUnit();
					textUnits[i].Index = i;
					textUnits[i].Length = aus[i].Segment.FinalView.PlainText.Length;
					AddCognateCandidates(aus[i].Segment, textUnits[i].AnchorCandidatePoints);
				}
			}

			return textUnits;
		}

		private void AddCognateCandidates(Segment input, List<AnchorCandidatePoint> CandidatePoints)
		{
			// Collects anchor candidates from words of at least three characters whose first up to
			// four characters contain an uppercase letter or digit; the candidate text is those
			// characters and its position the word's middle. For the word Berlin starting at 10
			// the candidate is Berl at 13.
			var words = AnalyzedSegment.BuildWords(input.FinalView);
			foreach (AnalyzedSegment.Word word in words.Words)
			{
				if (word.Length >= 3)
				{
					char[] beginning = input.FinalView.PlainText.ToCharArray(word.Start, Math.Min(word.Length, 4));
					bool valid = false;
					foreach (char ch in beginning)
					{
						if (Char.IsUpper(ch) || Char.IsDigit(ch))
						{
							valid = true;
							break;
						}
					}
					if (valid)
					{
						AnchorCandidatePoint location = new AnchorCandidatePoint();
						location.Text = new String(beginning);
						location.Position = word.Start + (word.Length / 2);
						CandidatePoints.Add(location);
					}
				}
			}
		}

		private List<List<TextUnit>> PartitionInput(TextUnit[] textUnits, AlignmentLink[] index2Link)
		{
			// Cuts the unlinked units into runs: a KeepOrderUser link starts a new partition,
			// other linked units only break the run. For units 0 and 1 free, 2 KeepOrderUser, 3
			// free, 4 linked, 5 free the result is [[0, 1], [3, 5]], with NoPrevUnit true on 0, 3
			// and 5, so no two-unit step spans a linked unit. n KeepOrderUser links give n + 1
			// partitions.
			List<List<TextUnit>> partitions = new List<List<TextUnit>>();
			partitions.Add(new List<TextUnit>());

			bool prevHasNo = true;

			for (int i = 0; i < textUnits.Length; i++)
			{
				if (index2Link[i] == null)
				{
					textUnits[i].NoPrevUnit = prevHasNo;
					partitions[partitions.Count - 1].Add(textUnits[i]);
					prevHasNo = false;
				}
				else if (index2Link[i].Type == AlignmentLinkType.KeepOrderUser)
				{
					partitions.Add(new List<TextUnit>());
					prevHasNo = true;
				}
				else
				{
					prevHasNo = true;
				}
			}
			return partitions;
		}

		private void collectLinksToBePreserved()
		{
			// Groups every non-automatic link by the structure key of its source unit, or of its
			// target unit when the source side is empty; links empty on both sides are dropped,
			// and the indices still refer to the full input.
			foreach (AlignmentLink item in links)
			{
				if (item.Type != AlignmentLinkType.Automatic)
				{
					if (item.SourceIndex != -1)
					{
						if (!preservedLinks.ContainsKey(source[item.SourceIndex].Meta.StructuralPositionForAlignment(forStructuralAlignment)))
						{
							AlignmentLinkCollection tempA = new AlignmentLinkCollection(new List<AlignmentLink>());
							tempA.Add(item);
							preservedLinks.Add(source[item.SourceIndex].Meta.StructuralPositionForAlignment(forStructuralAlignment), tempA);
						}
						else
						{
							preservedLinks[source[item.SourceIndex].Meta.StructuralPositionForAlignment(forStructuralAlignment)].Add(item);
						}
					}
					else if (item.TargetIndex != -1)
					{
						if (!preservedLinks.ContainsKey(target[item.TargetIndex].Meta.StructuralPositionForAlignment(forStructuralAlignment)))
						{
							AlignmentLinkCollection tempA = new AlignmentLinkCollection(new List<AlignmentLink>());
							tempA.Add(item);
							preservedLinks.Add(target[item.TargetIndex].Meta.StructuralPositionForAlignment(forStructuralAlignment), tempA);
						}
						else
						{
							preservedLinks[target[item.TargetIndex].Meta.StructuralPositionForAlignment(forStructuralAlignment)].Add(item);
						}
					}
				}
			}
		}
		private void updateLinks(int sourceSegmentCount, int targetSegmentCount, AlignmentLink aLink) 
		{
			// Copies a group link into globalLinks with each non-empty index offset by the
			// mini-document size before the group, leaving the group link itself unchanged.
			AlignmentLink link = new AlignmentLink();
			if (aLink.SourceIndex != -1 && aLink.TargetIndex != -1)
			{
				link.Type = aLink.Type;
				link.Confidence = aLink.Confidence;
				link.SourceIndex = aLink.SourceIndex + sourceSegmentCount;
				link.TargetIndex = aLink.TargetIndex + targetSegmentCount;
			}
			else if (aLink.SourceIndex == -1 && aLink.TargetIndex != -1)
			{
				link.Type = aLink.Type;
				link.Confidence = aLink.Confidence;
				link.SourceIndex = -1;
				link.TargetIndex = aLink.TargetIndex + targetSegmentCount;
			}
			else if (aLink.SourceIndex != -1 && aLink.TargetIndex == -1)
			{
				link.Type = aLink.Type;
				link.Confidence = aLink.Confidence;
				link.SourceIndex = aLink.SourceIndex + sourceSegmentCount;
				link.TargetIndex = -1;
			}
			globalLinks.Add(link);
		}
		public void CheckCancellation()
		{
			// Throws ProcessingCancelledException when the job info used in this mode reports
			// cancellation; called between phases so a cancel stops the run at the next check.
			if (isInitialAlignment)
			{
				if (otherJobInfo.IsCancelled)
				{
					throw new ProcessingCancelledException();
				}
			}
			else
			{
				if (JobInfo.IsCancelled)
				{
					throw new ProcessingCancelledException();
				}
			}
		}
		#endregion //Methods

		#region Monolingual review
		public override void DoJob()
		{
			// Monolingual review works on the full collections: hard links from equal hashes, then
			// review splits where a source text is contained in a review segment, then the
			// remaining isles, followed by crossing-link handling, ordering and restoring earlier
			// user links. PreviousUserLinks, TagDefinition and MergabeableSrcIndices are read
			// along the way.
			if (monolingualReview)
			{
				var unalignedTransIndeces = new List<int>();
				var unalignedRevIndices = new List<int>();
				var hLinks = new List<AlignmentLink>();
				// The bar is first filled, then its maximum is reset to 100, and the phases below
				// set or step absolute percentages.
				stepCurrentProgressToMax();
				setMaxProgress(100);

				string logA = RentaZoResourceManager.Instance.GetString("MonolingualReview.Preparation");
				logDuringMR(logA);
				CheckCancellation();
				FutureCrossLinks = new List<AlignmentLink>();
				// Clears globalLinks and refills it with one-sided links for every unit,
				// collecting the hard links and the indices left unaligned.
				prepareHardLinksForMonolingualReview(unalignedTransIndeces, unalignedRevIndices, hLinks);
				
				string logHD = RentaZoResourceManager.Instance.GetString("MonolingualReview.HardLinks");
				logDuringMR(logHD);
				// May split review units, which shifts every later target index, so it runs before
				// the hard links are written into globalLinks.
				checkPossibleLinksFromResegmentation(unalignedTransIndeces, unalignedRevIndices, hLinks);
				updateGlobalLinksWithHardLinks(hLinks);

				// alignIsles reports its own progress from 0 to 100, so the bar is reset first.
				setCurrentProgress(0);
				CheckCancellation();

				string logI = RentaZoResourceManager.Instance.GetString("MonolingualReview.AligIsles");
				logDuringMR(logI);
				CheckCancellation();

				// 0.4 is the largest cosine distance at which an isle pair is accepted.
				alignIsles(unalignedTransIndeces, unalignedRevIndices, 0.4, hLinks);
				checkForPossibleCrossLinks();

				// Ordering comes after the crossing-link marking, because sortInsertions turns the
				// remaining crossing links into pairs of one-sided links.
				sortInsertions();
				if (PreviousUserLinks != null)
				{
					restoreUserLinks();
				}

				links = globalLinks;
				stepCurrentProgressToMax();

			}
			else
			{
				// Structural mode: afterwards the mini-documents and globalLinks replace the
				// input, so the Source, Target and Links properties return the aligned result.
				this.doStructuralAlignment();
				source = sourceMiniDoc;
				target = targetMiniDoc;
				links = globalLinks;
			}
		}
		private void changeFalseCrossLinks()
		{
			// Works on a list of the same link objects, so a type change is visible in
			// globalLinks; a CrossingUser link that crosses no two-sided non-crossing link is
			// turned back into an automatic link.
			List<AlignmentLink> temporaryLinkListForCheck = new List<AlignmentLink>();
			foreach (var item in globalLinks)
			{
				temporaryLinkListForCheck.Add(item);
			}
			for (int i = 0; i < temporaryLinkListForCheck.Count; i++)
			{
				if (temporaryLinkListForCheck[i].Type == AlignmentLinkType.CrossingUser)
				{
					int currSrcIdx = temporaryLinkListForCheck[i].SourceIndex;
					int currTrgIdx = temporaryLinkListForCheck[i].TargetIndex;
					var found = temporaryLinkListForCheck.FindAll(link => link.SourceIndex != -1 && link.TargetIndex != -1 && ((link.SourceIndex < currSrcIdx && link.TargetIndex > currTrgIdx) || (link.SourceIndex > currSrcIdx && link.TargetIndex < currTrgIdx)) && link.Type != AlignmentLinkType.CrossingUser);
					if (found.Count == 0)
					{
						temporaryLinkListForCheck[i].Type = AlignmentLinkType.Automatic;
					}
				}
			}
		}
		private void checkForPossibleCrossLinks()
		{
			// An automatic two-sided link crossing any KeepOrderUser link, such as (3->7) against
			// a user link (5->5), is marked CrossingUser.
			List<AlignmentLink> userLinks = new List<AlignmentLink>(); //Type = 1
			foreach (var item in globalLinks)
			{
				if (item.Type == AlignmentLinkType.KeepOrderUser) { userLinks.Add(item); }
			}
			for (int i = 0; i < globalLinks.Count; i++)
			{
				if (globalLinks[i].Type == AlignmentLinkType.Automatic && globalLinks[i].SourceIndex != -1 && globalLinks[i].TargetIndex != -1)
				{
					foreach (var link in userLinks)
					{
						if (globalLinks[i].SourceIndex < link.SourceIndex && globalLinks[i].TargetIndex > link.TargetIndex || globalLinks[i].SourceIndex > link.SourceIndex && globalLinks[i].TargetIndex < link.TargetIndex)
						{ globalLinks[i].Type = AlignmentLinkType.CrossingUser; }
					}
				}
			}
		}

		private void restoreUserLinks()
		{

			// For each earlier user link the first global link on the same source index with an
			// empty target takes over its target and type; a user link without such a source link
			// is not restored.
			foreach (var oldUserLink in PreviousUserLinks)
			{
				foreach (var globalLink in globalLinks)
				{

					if (globalLink.SourceIndex == oldUserLink.SourceIndex && globalLink.TargetIndex == -1)
					{

						globalLink.TargetIndex = oldUserLink.TargetIndex;
						globalLink.Type = oldUserLink.Type;
						break;
					}
				}
			}
			if (PreviousUserLinks != null)
			{
				if (PreviousUserLinks.Count > 0) //if there were any links previously, then the target indeces have to be checked, because we have inserted new targets (previously they had no counterparts)
				{
					// Target-only links whose index now belongs to a restored user link are
					// dropped, and the kept links are rebuilt as new AlignmentLink objects.
					var targetIdcsFromUserList = new HashSet<int>();
					foreach (var userLink in PreviousUserLinks)
					{
						if (!targetIdcsFromUserList.Contains(userLink.TargetIndex))
						{
							targetIdcsFromUserList.Add(userLink.TargetIndex);
						}
					}
					List<AlignmentLink> resultGlobalLinks = new List<AlignmentLink>();
					foreach (var item in globalLinks)
					{
						if (item.SourceIndex != -1 || !targetIdcsFromUserList.Contains(item.TargetIndex))
						{
							resultGlobalLinks.Add(new AlignmentLink(item.SourceIndex, item.TargetIndex, item.Type, item.Confidence));
						}
					}
					globalLinks = new AlignmentLinkCollection(resultGlobalLinks);
				}
			}
		}
		/// <summary>
		/// The target insertions are at the end of the globalLinks list - their original position has to be restored
		/// </summary>
		private void sortInsertions()
		{
			// After changeFalseCrossLinks, each remaining CrossingUser link is replaced by a
			// source-only and a target-only link and stored in FutureCrossLinks. Then links with a
			// source side are sorted by source and target index, and target-only links are slotted
			// in before the first of them whose target index is not smaller. For (0->0), (1->-1),
			// (2->2) and the insertion (-1->1) the order becomes (0->0), (1->-1), (-1->1), (2->2).
			var tempListA = new List<AlignmentLink>();
			var tempListB = new List<AlignmentLink>();
			var resultList = new List<AlignmentLink>();

			changeFalseCrossLinks(); //cross links with length 1
			foreach (var item in globalLinks)
			{ 
				if (item.Type == AlignmentLinkType.CrossingUser) //crosslinks originating from editing joined source document segments and splitting joined source segments
				{ 
					resultList.Add(new AlignmentLink(item.SourceIndex, -1, AlignmentLinkType.Automatic));
					resultList.Add(new AlignmentLink(-1, item.TargetIndex, AlignmentLinkType.Automatic));
					FutureCrossLinks.Add(item);
				}
				else
				{
					resultList.Add(item);
				}
				globalLinks = new AlignmentLinkCollection(resultList);
			}
			foreach (var item in globalLinks) //ordering links
			{
				if (item.SourceIndex == -1)
				{
					tempListA.Add(item);
				}
				else
				{
					tempListB.Add(item);
				}
			}
			
			tempListB.Sort(compareLinksSourceSide);
			tempListA.Sort(compareLinksSourceSide);
			if (tempListB.Count > 0)
			{
				List<AlignmentLink> sortedLinks = new List<AlignmentLink>();
				
				int j = 0;
				foreach (var itemA in tempListA)
				{
					// Source-only links have target -1 and are therefore emitted before the next
					// insertion.
					for (; j < tempListB.Count && tempListB[j].TargetIndex < itemA.TargetIndex; j++)
					{
						sortedLinks.Add(tempListB[j]);
					}
					
					sortedLinks.Add(itemA);
				}

				for (; j < tempListB.Count; j++)
				{
					sortedLinks.Add(tempListB[j]);
				}
				globalLinks = new AlignmentLinkCollection(sortedLinks);
			}
			else
			{
				// Without any link on the source side only the sorted insertions remain.
				globalLinks = new AlignmentLinkCollection(tempListA);
			}


		}

		private void logDuringMR(string s)
		{
			// These helpers route logging and progress to otherJobInfo in initial alignment and to
			// the job's own info otherwise.
			if (isInitialAlignment)
			{
				otherJobInfo.LogInfo(s);
			}
			else
			{
				JobInfo.LogInfo(s);
			}
		}
		private void setMaxProgress(int value)
		{
			if (isInitialAlignment)
			{
				otherJobInfo.MaxProgress = value;
			}
			else
			{
				this.jobInfo.MaxProgress = value;
			}
		}
		private void setCurrentProgress(int value)
		{
			if (isInitialAlignment)
			{
				otherJobInfo.CurrentProgress = value;
			}
			else
			{
				this.jobInfo.CurrentProgress = value;
			}
		}
		private void stepCurrentProgress(int value)
		{
			if (isInitialAlignment)
			{
				// Adds value but never goes past the maximum; 95 + 10 with a maximum of 100 gives
				// 100.
				if (otherJobInfo.CurrentProgress + value > otherJobInfo.MaxProgress)
				{
					otherJobInfo.CurrentProgress = otherJobInfo.MaxProgress;
				}
				else
				{
					otherJobInfo.CurrentProgress = otherJobInfo.CurrentProgress + value;
				}
			}
			else
			{
				if (jobInfo.CurrentProgress + value > jobInfo.MaxProgress)
				{
					jobInfo.CurrentProgress = jobInfo.MaxProgress;
				}
				else
				{
					jobInfo.CurrentProgress = jobInfo.CurrentProgress + value;
				}
			}
		}
		private void stepCurrentProgressToMax()
		{
			if (isInitialAlignment)
			{
				otherJobInfo.CurrentProgress = otherJobInfo.MaxProgress;
			}
			else
			{
				this.jobInfo.CurrentProgress = this.jobInfo.MaxProgress;
			}
		}
		#endregion //Monolingual review

		#region Monolingual review isles
		public void StepProgressAndCheckCancellation()
		{
			// Single-step overload.
			this.StepProgressAndCheckCancellation(1);
		}
		public void StepProgressAndCheckCancellation(int count)
		{
			// In initial alignment a step is worth SourceDocSize / allSteps units in integer
			// division, e.g. 250 / 110 = 2, so count 4 advances by 8 and a document smaller than
			// allSteps advances by 0. Progress is raised one unit at a time, then cancellation is
			// checked.
			long forInitialAlignment = isInitialAlignment ? count * (SourceDocSize / allSteps) : count; //DocReview
			if (!isInitialAlignment)
			{
				for (long c = 0; c < forInitialAlignment; c++)
				{
					this.JobInfo.CurrentProgress = this.JobInfo.CurrentProgress + 1;
				}
				if (this.JobInfo.IsCancelled)
				{
					throw new ProcessingCancelledException();
				}
			}
			else
			{
				for (long c = 0; c < forInitialAlignment; c++)
				{
					otherJobInfo.CurrentProgress = otherJobInfo.CurrentProgress + 1;
				}
				if (otherJobInfo.IsCancelled)
				{
					throw new ProcessingCancelledException();
				}
			}
		}
		private void stepProgressValue()
		{
			// Same scaling as StepProgressAndCheckCancellation for a single step, without a
			// cancellation check.
			long forInitialAlignment = isInitialAlignment ? SourceDocSize / (allSteps) : 1; //DocReview
			if (!isInitialAlignment)
			{
				for (long c = 0; c < forInitialAlignment; c++)
				{
					this.JobInfo.CurrentProgress = this.JobInfo.CurrentProgress + 1;
				}
			}
			else
			{
				for (long c = 0; c < forInitialAlignment; c++)
				{
					otherJobInfo.CurrentProgress = otherJobInfo.CurrentProgress + 1;
				}
			}
		}
		/// <summary>
		/// Try to put in place alignment links between hard equavalences--progress: 25%
		/// </summary>
		private int prepareHardLinksForMonolingualReview(List<int> unalingedTranslatedIndices, List<int> unalignedreviewedIndices, List<AlignmentLink> finalHardLinks)
		{
			// Hard links are pairs of a source and a review unit whose hash is unique on each
			// side, whose indices are not used by earlier user links and whose leading and
			// trailing whitespace hash alike. A hard link becomes CrossingUser when either of its
			// indices is below one already used, e.g. (1->1) after (0->2). Afterwards globalLinks
			// holds one one-sided link per unit and the unaligned lists name the units without a
			// hard link; units of earlier user links stay in those lists and are filtered by
			// alignIsles.
			int hardLinksCount = 0;
			int stepCounter = 0;
			// Progress runs up to 25 * source count / allSteps; with 100 units per side allSteps
			// is 500 and the loop ends at 5, and the guard keeps the division valid for empty
			// input.
			int allSteps = 3 * source.Count + 2 * target.Count;
			if (allSteps == 0) { allSteps = 1; }

			Dictionary<int, int> translateSegmentIndecesFromHashcode = new Dictionary<int, int>();
			Dictionary<int, int> reviewSegmentIndecesFromHashcode = new Dictionary<int, int>();
			globalLinks.Clear();

			calculateHashCodesDictionaries(source, translateSegmentIndecesFromHashcode);
			calculateHashCodesDictionaries(target, reviewSegmentIndecesFromHashcode);
			var translateIndecesToReviewIndeces = new Dictionary<int, int>();
			var reviewIndecesToTranslateIndeces = new Dictionary<int, int>();
			int maxTransIdx = -1;
			int maxRevIdx = -1;
			var usedTransIndices = new HashSet<int>();
			var usedRevIndices = new HashSet<int>();
			if (PreviousUserLinks != null)
			{
				foreach (var userLink in PreviousUserLinks)
				{
					if (userLink.SourceIndex != -1) 
					{ 
						usedTransIndices.Add(userLink.SourceIndex);
					}
					if (userLink.TargetIndex != -1)
					{
						usedRevIndices.Add(userLink.TargetIndex);
					}
				}
			}
			for (int i = 0; i < source.Count; i++)
			{
				// For source unit i, a unique hash maps back to i itself in the source dictionary,
				// and -1 marks a hash seen twice on that side.
				int hasHashCode = source[i].Segment.GetHashForMonolingualReview(TagDefinition);
				if (translateSegmentIndecesFromHashcode.ContainsKey(hasHashCode)) //signing the hard links' indeces (new links only)
				{
					if(translateSegmentIndecesFromHashcode[hasHashCode] != -1 && reviewSegmentIndecesFromHashcode.ContainsKey(hasHashCode) 
						&& reviewSegmentIndecesFromHashcode[hasHashCode] != -1 && !usedTransIndices.Contains(translateSegmentIndecesFromHashcode[hasHashCode])
						&& !usedRevIndices.Contains(reviewSegmentIndecesFromHashcode[hasHashCode]) 
						&& source[translateSegmentIndecesFromHashcode[hasHashCode]].Meta.StartingWhitespaces.GetHashCode() 
						== target[reviewSegmentIndecesFromHashcode[hasHashCode]].Meta.StartingWhitespaces.GetHashCode()
						&& source[translateSegmentIndecesFromHashcode[hasHashCode]].Meta.EndingWhitespaces.GetHashCode()
						== target[reviewSegmentIndecesFromHashcode[hasHashCode]].Meta.EndingWhitespaces.GetHashCode() )
					{
						hardLinksCount++;
						translateIndecesToReviewIndeces.Add(translateSegmentIndecesFromHashcode[hasHashCode], reviewSegmentIndecesFromHashcode[hasHashCode]);
						reviewIndecesToTranslateIndeces.Add(reviewSegmentIndecesFromHashcode[hasHashCode], translateSegmentIndecesFromHashcode[hasHashCode]);
						AlignmentLinkType alignmentType = AlignmentLinkType.KeepOrderUser;
						if (maxTransIdx > translateSegmentIndecesFromHashcode[hasHashCode] || maxRevIdx > reviewSegmentIndecesFromHashcode[hasHashCode])
						{ alignmentType = AlignmentLinkType.CrossingUser; }
						maxTransIdx = Math.Max(maxTransIdx, translateSegmentIndecesFromHashcode[hasHashCode]);
						maxRevIdx = Math.Max(maxRevIdx, reviewSegmentIndecesFromHashcode[hasHashCode]);
						finalHardLinks.Add(new AlignmentLink(translateSegmentIndecesFromHashcode[hasHashCode], reviewSegmentIndecesFromHashcode[hasHashCode], alignmentType));

					}
				}
				stepCounter++;
				setCurrentProgress((int)Math.Floor((double)(25 * stepCounter) / allSteps));
			}
			// Every source unit gets a source-only link, hard-linked or not;
			// updateGlobalLinksWithHardLinks later fills in the targets.
			for (int i = 0; i < source.Count; i++) //signing the rest of source segments, what's not aligned
			{
				globalLinks.Add(new AlignmentLink(i, -1, AlignmentLinkType.Automatic));
				if (!translateIndecesToReviewIndeces.ContainsKey(i))
				{
					unalingedTranslatedIndices.Add(i);	
				}
			}
			for (int i = 0; i < target.Count; i++) //signing the rest of target segments, what's not aligned
			{
				globalLinks.Add(new AlignmentLink(-1, i, AlignmentLinkType.Automatic));
				if (!reviewIndecesToTranslateIndeces.ContainsKey(i))
				{
					unalignedreviewedIndices.Add(i);
				}
			}
			return hardLinksCount;
		}



		/// <summary>
		/// Checking, whether it is possible to use the resegmentation algorithm
		/// </summary>
		private void checkPossibleLinksFromResegmentation(List<int> unalingedTranslatedIndices, List<int> unalignedReviewedIndices, List<AlignmentLink> finalHardLinks)
		{
			// For each unaligned source unit longer than five characters, looks for the first
			// unaligned, not yet handled review unit within maxIndexDistForMR that contains the
			// source text and is longer. That review unit is split at the end of the match when
			// the match starts at 0, otherwise where the match begins: with source Hello world.
			// the review Hello world. Thanks. is split at 12, and Note: Hello world. at 6.
			var handledTargetIds = new HashSet<int>();
			var handledReviewedIndices = new HashSet<int>();
			int minLengthForSplitting = 5;
			for (int i = 0; i < unalingedTranslatedIndices.Count; i++)
			{
				if (!handledTargetIds.Contains(unalingedTranslatedIndices[i]))
				{
					string translateStr = source[unalingedTranslatedIndices[i]].Segment.FinalText.ToString();
					int translateStrLength = source[unalingedTranslatedIndices[i]].Segment.FinalView.PlainText.Length;
					if (translateStr.Length > minLengthForSplitting && translateStrLength > minLengthForSplitting)
					{
						for (int j = 0; j < unalignedReviewedIndices.Count; j++)
						{
							if (!handledReviewedIndices.Contains(unalignedReviewedIndices[j]) && Math.Abs(unalingedTranslatedIndices[i] - unalignedReviewedIndices[j]) < maxIndexDistForMR)
							{
								string reviewStr = target[unalignedReviewedIndices[j]].Segment.FinalText.ToString();
								int firstAppearance = reviewStr.IndexOf(translateStr, StringComparison.InvariantCulture);
								if (firstAppearance != -1 && reviewStr.Length > translateStr.Length)
								{
									handledTargetIds.Add(unalingedTranslatedIndices[i]);
									handledReviewedIndices.Add(unalignedReviewedIndices[j]);
									// A failed split ends the search for this source unit; both
									// indices stay marked as handled.
									if (!target.SplitAlignerUnitCollection(unalignedReviewedIndices[j], (firstAppearance == 0 ? translateStr.Length : firstAppearance)))//handle segments which come from the same original document segment //DocReview
									{
										break;//the spliting failed - try next element from the translated list
									}
									// A successful split inserts a unit after the split one, so
									// every later target index and the unaligned list are updated
									// before the next search.
									updateExistingLinks(j, unalignedReviewedIndices[j], unalignedReviewedIndices, finalHardLinks);
									break;
								}
							}
						}
					}
				}
			}
		}

		private void updateExistingLinks(int posInUnalignesReviewIndecesList, int indexOfSplitReviewSegment, List<int> unalignedReviewedIndices, List<AlignmentLink> finalHardLinks)
		{
			// Order matters: the existing index lists are shifted first, so the new piece's index,
			// inserted right after the split one, is not shifted itself. Splitting review 7 with
			// unaligned [3, 7, 9] gives [3, 7, 10] and then [3, 7, 8, 10].
			updateHardLinks(indexOfSplitReviewSegment, finalHardLinks);
			updateLinks(indexOfSplitReviewSegment);
			updateGlobalLinksAfterSplitInReview(indexOfSplitReviewSegment);
			updateUnalignedIsles(indexOfSplitReviewSegment, unalignedReviewedIndices);
			unalignedReviewedIndices.Insert(posInUnalignesReviewIndecesList + 1, indexOfSplitReviewSegment + 1);
		}
		private void updateGlobalLinksAfterSplitInReview(int revIdx)
		{
			// Shifts target indices after the split unit and adds a target-only link for the new
			// piece at the end; sortInsertions later moves it into place.
			foreach (var link in this.globalLinks.Where(x => x.TargetIndex > revIdx))
			{
				link.TargetIndex++;
			}
			this.globalLinks.Add(new AlignmentLink(-1, revIdx + 1, AlignmentLinkType.Automatic));
		}
		private void updateLinks(int revIdx)
		{
			// Same shift for the links field, so user links keep pointing at the units they had
			// before the split.
			for (int i = 0; i < links.Count; i++)
			{
				if (links[i].TargetIndex > revIdx)
				{
					links[i].TargetIndex += 1;
				}
			}
		}
		private void updateHardLinks(int splitIdx, List<AlignmentLink> hardLinks)
		{
			// Same shift for the hard links.
			for (int i = 0; i < hardLinks.Count; i++)
			{ 
				if(hardLinks[i].TargetIndex > splitIdx)
				{
					hardLinks[i].TargetIndex += 1;
				}
			}
		}
		private void updateUnalignedIsles(int splitIdx, List<int> unalignedIsles)
		{
			// Same shift for the unaligned review indices.
			for (int i = 0; i < unalignedIsles.Count; i++)
			{
				if (unalignedIsles[i] > splitIdx)
				{
					unalignedIsles[i] += 1;
				}
			}
		}

		private void updateGlobalLinksWithHardLinks(List<AlignmentLink> hardLinks)
		{
			// Writes each hard link into the first source-only global link with its source index,
			// then drops target-only links whose target is hard-linked, leaving one two-sided link
			// per hard pair. Each progress call adds floor(25 * stepCounter / allSteps) to the
			// current value, clamped at the maximum.
			int stepCounter = 0;
			int allSteps = 2 * hardLinks.Count + globalLinks.Count;
			if (allSteps == 0) { allSteps = 1; }
			foreach (AlignmentLink item in hardLinks)
			{
				for (int j = 0; j < globalLinks.Count; j++)
				{
					if (globalLinks[j].SourceIndex == item.SourceIndex && globalLinks[j].TargetIndex == -1)
					{

						globalLinks[j].TargetIndex = item.TargetIndex;
						globalLinks[j].Type = item.Type;
						break;
					}
				}
				stepCounter++;
				stepCurrentProgress((int)Math.Floor((double)(25 * stepCounter) / allSteps));

			}
			var globalLinksToReturn = new List<AlignmentLink>();
			// sourceIdcsToSkip holds the target indices of the hard links.
			var sourceIdcsToSkip = new HashSet<int>();
			foreach (var hardLink in hardLinks)
			{
				sourceIdcsToSkip.Add(hardLink.TargetIndex);
				stepCounter++;
				stepCurrentProgress((int)Math.Floor((double)(25 * stepCounter) / allSteps));

			}
			foreach (var item in globalLinks)
			{
				// Links with a source side are always kept; only target-only links on a
				// hard-linked target are removed.
				if (!sourceIdcsToSkip.Contains(item.TargetIndex) || item.SourceIndex != -1)
				{
					globalLinksToReturn.Add(item);
				}
				stepCounter++;
				stepCurrentProgress((int)Math.Floor((double)(25 * stepCounter) / allSteps));
			}
			globalLinks = new AlignmentLinkCollection(globalLinksToReturn);
		}

		/// <summary>
		/// Handles the local pieces between the aligned hard equivalences--progress: 5%
		/// </summary>
		private void alignIsles(List<int> unalignedTransIndices, List<int> unalignedReviewIndices, double threshold, List<AlignmentLink> hLinks)
		{
			// Pairs each remaining unaligned source unit with the review unit or adjacent review
			// pair of lowest n-gram cosine distance below threshold. When the next unaligned
			// source unit directly follows, their merged copy is also compared, and if it fits
			// better and both indices are listed as mergeable, the two are recorded for a later
			// source merge and the next one is skipped. Afterwards review insertions that got a
			// partner are removed, review pairs are merged, source pairs are merged from the
			// highest index down, and globalLinks is rebuilt.
			int stepCounter = 0;
			int allSteps = unalignedTransIndices.Count;
			if (allSteps == 0) { allSteps = 1; }
			var alreadyFoundIndices = new Dictionary<int, int>();
			// Units of earlier user links are removed from both candidate lists, so they are
			// neither paired nor used as partners.
			if (PreviousUserLinks != null) //segments of the previous user links are not aligned again
			{
				var userSrcIndices = new HashSet<int>();
				foreach (var userLink in PreviousUserLinks)
				{
					if (userLink.SourceIndex != -1)
					{
						userSrcIndices.Add(userLink.SourceIndex);
					}
				}
				var filteredTransIndices = new List<int>();
				for (int i = 0; i < unalignedTransIndices.Count; i++)
				{
					if (!userSrcIndices.Contains(unalignedTransIndices[i]))
					{
						filteredTransIndices.Add(unalignedTransIndices[i]);
					}
				}
				unalignedTransIndices = filteredTransIndices;

				var userTrgIndices = new HashSet<int>();
				foreach (var userLink in PreviousUserLinks)
				{
					if (userLink.TargetIndex != -1)
					{
						userTrgIndices.Add(userLink.TargetIndex);
					}
				}
				var filteredReviewIndices = new List<int>();
				for (int i = 0; i < unalignedReviewIndices.Count; i++)
				{
					if (!userTrgIndices.Contains(unalignedReviewIndices[i]))
					{
						filteredReviewIndices.Add(unalignedReviewIndices[i]);
					}
				}
				unalignedReviewIndices = filteredReviewIndices;
			}
			// Source index to its Guid; only indices listed here may be joined on the source side.
			var keyIsOriginal = getReverseDictForMergeables();

			var pairsFromIsles = new Dictionary<int, List<int>>();
			var indicesPairsForMerging = new Dictionary<int, List<int>>(); //split source
			bool hasProgressedOneStep = false;
			// Every candidate source index starts with a null entry;
			// updateMatchedSegmentsFromIsles replaces it with its review partner list or removes
			// it.
			initIsleLinks(unalignedTransIndices, pairsFromIsles);
			int minIdx1 = -1;
			int minIdx2 = -1;
			int helperIdx = -1;
			int helperIdxForMergable = -1;
			bool trAusJoined = false;
			bool revAusJoined = false;
			// 2.0 lies above any distance ngramOverlapCosineDistanceOptimized returns, so the
			// first eligible candidate becomes the best.
			double minDist = 2.0;
			double minDistForMergeableCase = 2.0;
			
			for (int i = 0; i < unalignedTransIndices.Count; i++)
			{
				CheckCancellation();
				int actSrcIdx1 = unalignedTransIndices[i];
				int actSrcIdx2 = -1;
				minIdx1 = -1;
				minIdx2 = -1;
				helperIdx = -1;
				helperIdxForMergable = -1;
				trAusJoined = false;
				revAusJoined = false;
				minDistForMergeableCase = 2.0;
				minDist = 2.0;
				hasProgressedOneStep = false;

				AlignerUnit coreAUtoCompare = source[actSrcIdx1];
				findMatchingPairForSourceAU(unalignedReviewIndices, threshold, alreadyFoundIndices, ref minIdx1, ref minIdx2, ref trAusJoined, ref minDist, coreAUtoCompare, actSrcIdx1); //find the most similar review segment object or the sum of the next one for merging procedure
				
				// The merge test applies only when the next unaligned source index is adjacent and
				// neither unit was split or joined by the user.
				if (i < unalignedTransIndices.Count - 1 && !source[actSrcIdx1].SplitJoinByUser && !source[unalignedTransIndices[i + 1]].SplitJoinByUser && Math.Abs(unalignedTransIndices[i + 1] - actSrcIdx1) == 1)
				{

					actSrcIdx2 = unalignedTransIndices[i + 1];
					var auCollectionToMerge = new List<AlignerUnit>();
					// The test merge runs on new AlignerUnit objects in a separate collection
					// rather than on source.
					auCollectionToMerge.Add(new AlignerUnit(source[actSrcIdx1].Segment, source[actSrcIdx1].Meta, source[actSrcIdx1].Id, source[actSrcIdx1].SplitJoinByUser, source[actSrcIdx1].SplitPosList, source[actSrcIdx1].SubSegmentLookupInfos));
					auCollectionToMerge.Add(new AlignerUnit(source[actSrcIdx2].Segment, source[actSrcIdx2].Meta, source[actSrcIdx2].Id, source[actSrcIdx2].SplitJoinByUser, source[actSrcIdx2].SplitPosList, source[actSrcIdx2].SubSegmentLookupInfos));

					var alignUnitTestCollection = new AlignerUnitCollection(auCollectionToMerge, false);
					// If the units cannot be merged, the single-unit result is recorded at once
					// and the loop moves on.
					if (!alignUnitTestCollection.MergeAlignerUnits(new List<int> { 0, 1 }, false))
					{
						updateMatchedSegmentsFromIsles(threshold, alreadyFoundIndices, pairsFromIsles, minIdx1, minIdx2, trAusJoined, minDist, actSrcIdx1, actSrcIdx2, revAusJoined, hasProgressedOneStep);
						stepCounter++;
						setCurrentProgress((int)Math.Floor((double)(stepCounter * 100) / allSteps));
						continue;
					}
					coreAUtoCompare = alignUnitTestCollection[0];
					// When either index is not mergeable, only single review units are searched
					// for the merged copy, with fresh variables.
					if (!keyIsOriginal.ContainsKey(actSrcIdx1) || !keyIsOriginal.ContainsKey(actSrcIdx2))
					{
						int searchedRev1 = -1;
						int searchedRev2 = -1;
						bool searchedJoined = false;
						double searchedMinDistMerge = 2.0;

						findTheMostSimilarReview(unalignedReviewIndices, alreadyFoundIndices, ref searchedRev1, ref searchedRev2, ref searchedJoined, ref searchedMinDistMerge, coreAUtoCompare, actSrcIdx1);
						helperIdx = searchedRev1;
						helperIdxForMergable = searchedRev2;
						minDistForMergeableCase = searchedMinDistMerge;
					}
					else
					{
						findMatchingPairForSourceAU(unalignedReviewIndices, threshold, alreadyFoundIndices, ref helperIdx, ref helperIdxForMergable, ref trAusJoined, ref minDistForMergeableCase, coreAUtoCompare, actSrcIdx1);
					}
					// The merged copy wins only when it is strictly closer than the best match
					// found so far and below threshold.
					if (minDist > minDistForMergeableCase && minDistForMergeableCase < threshold)
					{
						double tempMinDist = minDist;
						minDist = minDistForMergeableCase;
						// Both mergeable: the merged copy's match is taken, the pair is queued for
						// sourceSideJoins and i++ skips the second source unit.
						if (keyIsOriginal.ContainsKey(actSrcIdx1) && keyIsOriginal.ContainsKey(actSrcIdx2))
						{
							revAusJoined = true;
							minIdx1 = helperIdx;
							minIdx2 = helperIdxForMergable;
							hasProgressedOneStep = false;
							indicesPairsForMerging.Add(actSrcIdx1, new List<int> { actSrcIdx1, actSrcIdx2 });
							i++;
						}
						else
						{
							// Not both mergeable: the source unit keeps its own match and distance
							// but is flagged possMerge, so its best review index is reserved
							// without recording a pair.
							revAusJoined = false;
							hasProgressedOneStep = true;
							minDist = tempMinDist;
							revAusJoined = false;
						}
					}
					else
					{
						revAusJoined = false;
						// When the search for the merged copy found nothing, trAusJoined is
						// cleared.
						if (helperIdx == -1)
						{
							trAusJoined = false;
						}
					}
				}
				updateMatchedSegmentsFromIsles(threshold, alreadyFoundIndices, pairsFromIsles, minIdx1, minIdx2, trAusJoined, minDist, actSrcIdx1, actSrcIdx2, revAusJoined, hasProgressedOneStep);
				stepCounter++;
				setCurrentProgress((int)Math.Floor((double)(stepCounter * 100) / allSteps));
			}
			
			//removing target insertions
			var targetInsertionsToRemove = new Dictionary<int, int>();
			
			// Review units that received a partner are collected and their target-only links
			// removed.
			removeTargetSideInsertions(pairsFromIsles, targetInsertionsToRemove);
			CheckCancellation();
			// Single matches fill the source's link; review pairs are merged on the target side.
			targetSideJoins(pairsFromIsles, hLinks, targetInsertionsToRemove);
			CheckCancellation();
			List<int> sortedSrcIdx = new List<int>();
			foreach (var item in indicesPairsForMerging.Keys)
			{
				sortedSrcIdx.Add(item);
			}
			sortedSrcIdx.Sort();
			Dictionary<int, List<int>> indicesPairsForMergingRev = new Dictionary<int, List<int>>();
			// Keys are inserted from highest to lowest so that sourceSideJoins can merge from the
			// end and keep earlier indices valid.
			for (int i = sortedSrcIdx.Count - 1; i >= 0; i--)
			{
				indicesPairsForMergingRev.Add(sortedSrcIdx[i], indicesPairsForMerging[sortedSrcIdx[i]]);
			}
			sourceSideJoins(indicesPairsForMergingRev, hLinks);

			// Target-only links still listed for removal are filtered out, then progress gains 5.
			var newGlobalLinks = getFinalAlignmentLinks(targetInsertionsToRemove);
			globalLinks = new AlignmentLinkCollection(newGlobalLinks);
			stepCurrentProgress(5);
		}
		private Dictionary<int, System.Guid> getReverseDictForMergeables()
		{
			var result = new Dictionary<int, Guid>();
			foreach (var item in mergabeableSrcIndices)
			{
				foreach (var listItem in item.Value)
				{
					result.Add(listItem, item.Key);
				}
			}
			return result;
		}

		private void findMatchingPairForSourceAU(List<int> unalignedReviewIndices, double threshold, Dictionary<int, int> alreadyPairedReviewIdx, ref int minIdx1, ref int minIdx2, ref bool joinedTargetAUs, ref double minDist, AlignerUnit actSourceAU, int actSrcIdx1)
		{
			// The single search runs first and the pair search continues from its minimum, so a
			// review pair replaces the best single unit only when strictly closer.
			findTheMostSimilarReview(unalignedReviewIndices, alreadyPairedReviewIdx, ref minIdx1, ref minIdx2, ref joinedTargetAUs, ref minDist, actSourceAU, actSrcIdx1);
			findTheMostSimilarreviewPair(unalignedReviewIndices, alreadyPairedReviewIdx, ref minIdx1, ref minIdx2, ref joinedTargetAUs, ref minDist, actSourceAU, actSrcIdx1);
		}

		private void findTheMostSimilarreviewPair(List<int> unalignedReviewIndices, Dictionary<int, int> alreadyPairedReviewIdx, ref int minIdx1, ref int minIdx2, ref bool joinedAus, ref double minDist, AlignerUnit actSourceAU, int actSrcIdx)
		{
			// Considers each pair of neighbouring entries in the list whose values differ by one,
			// whose first lies within maxIndexDistForMR of the source and neither of which is
			// reserved; the pair is merged into a temporary unit and measured as one. The last
			// list entry has no partner and ends the scan.
			for (int j = 0; j < unalignedReviewIndices.Count; j++)
			{
				var actTrgIdx1 = unalignedReviewIndices[j];
				if (j == unalignedReviewIndices.Count - 1)
				{
					return;//There's no more pair to compare
				}
				else
				{

					var actTrgIdx2 = unalignedReviewIndices[j + 1];
					if (Math.Abs(actSrcIdx - actTrgIdx1) < maxIndexDistForMR && actTrgIdx2 - actTrgIdx1 == 1 && !alreadyPairedReviewIdx.ContainsKey(actTrgIdx1) && !alreadyPairedReviewIdx.ContainsKey(actTrgIdx2))
					{
						var auCollectionToMerge = new List<AlignerUnit>();
						auCollectionToMerge.Add(new AlignerUnit(target[actTrgIdx1].Segment, target[actTrgIdx1].Meta, target[actTrgIdx1].Id, target[actTrgIdx1].SplitJoinByUser, target[actTrgIdx1].SplitPosList, target[actTrgIdx1].SubSegmentLookupInfos));
						auCollectionToMerge.Add(new AlignerUnit(target[actTrgIdx2].Segment, target[actTrgIdx2].Meta, target[actTrgIdx2].Id, target[actTrgIdx2].SplitJoinByUser, target[actTrgIdx2].SplitPosList, target[actTrgIdx2].SubSegmentLookupInfos));
						var alignUnitTestCollection = new AlignerUnitCollection(auCollectionToMerge, false);
						// The merge result is not checked; the first unit of the collection is
						// measured either way.
						alignUnitTestCollection.MergeAlignerUnits(new List<int>() { 0, 1 }, false);
						var auFromCollection = alignUnitTestCollection[0];
						double actMindDist = ngramOverlapCosineDistanceOptimized(3, actSourceAU, auFromCollection, true); //ngramm overlap dist

						if (actMindDist < minDist && !alreadyPairedReviewIdx.ContainsKey(actTrgIdx1) && !alreadyPairedReviewIdx.ContainsKey(actTrgIdx2))
						{
							minDist = actMindDist;
							minIdx1 = actTrgIdx1;
							minIdx2 = actTrgIdx2;
							joinedAus = true;
						}

					}
				}
			}
		}

		private void findTheMostSimilarReview(List<int> unalignedReviewIndices, Dictionary<int, int> alreadyPairedReviewIdx, ref int minIdx1, ref int minIdx2, ref bool joinedAus, ref double minDist, AlignerUnit actSourceAU, int actSrcIdx)
		{
			// Scans unaligned review units within maxIndexDistForMR and keeps the unreserved one
			// of lowest distance, clearing any pair. On an equal distance the candidate whose
			// relative position, index over count, is nearer the source's wins: for source 50 of
			// 100 and 100 review units, candidate 48 (0.02 away) replaces an earlier 70 (0.2
			// away).
			for (int j = 0; j < unalignedReviewIndices.Count; j++)
			{
				var actTrgIdx = unalignedReviewIndices[j];


				var actTargetAU = target[actTrgIdx];
				if (Math.Abs(actSrcIdx - actTrgIdx) < maxIndexDistForMR)
				{
					double actMindDist = ngramOverlapCosineDistanceOptimized(3, actSourceAU, actTargetAU, true); //ngramm overlap dist

					if (actMindDist < minDist && !alreadyPairedReviewIdx.ContainsKey(actTrgIdx))
					{
						minDist = actMindDist;
						minIdx1 = actTrgIdx;
						minIdx2 = -1;
						joinedAus = false;
					}
					else if (actMindDist == minDist && !alreadyPairedReviewIdx.ContainsKey(actTrgIdx) && source.Count > 0 && target.Count > 0 && Math.Abs((double)actSrcIdx / source.Count - (double)minIdx1 / target.Count) > Math.Abs((double)actSrcIdx / source.Count - (double)actTrgIdx / target.Count)) //if they are the same and it makes closer line (cross line than the found previous best)
					{
						minDist = actMindDist;
						minIdx1 = actTrgIdx;
						minIdx2 = -1;
						joinedAus = false;
					}
				}
			}
		}

		/// <summary>
		/// create the final list of link indices
		/// </summary>
		/// <param name="targetSideInsToRemove"></param>
		/// <returns></returns>
		private List<AlignmentLink> getFinalAlignmentLinks(Dictionary<int, int> targetSideInsToRemove)
		{
			// Keeps every link with a source side and every target-only link whose index is not
			// listed for removal.
			var finalAlignmentLinks = new List<AlignmentLink>();
			for (int i = 0; i < globalLinks.Count; i++) //tagetside insertions should be removed now
			{
				if (globalLinks[i].SourceIndex != -1 || !targetSideInsToRemove.ContainsKey(globalLinks[i].TargetIndex))
				{
					finalAlignmentLinks.Add(globalLinks[i]);  //copy the nonempty alignment links
				}
			}
			return finalAlignmentLinks;
		}

		private void targetSideJoins(Dictionary<int, List<int>> pairsFormIsles, List<AlignmentLink> hLinks, Dictionary<int, int> targetSideIns)
		{
			// Single review matches: the source-only link of the key takes the review index, and
			// is marked CrossingUser when some two-sided non-crossing link has a smaller source
			// and a larger target index.
			foreach (var item in pairsFormIsles)
			{
				if (item.Value != null && item.Value.Count == 1) //join target side segment insertions if extended links were found
				{
					for (int l = 0; l < globalLinks.Count; l++)
					{
						if (globalLinks[l].SourceIndex == item.Key && globalLinks[l].TargetIndex == -1) //setting extened cross links for later rendering
						{ //crossing links are saved only locally; no user feedback regarding to these links can be saved
							bool isCrossLink = false;
							foreach (AlignmentLink itemC in globalLinks)
							{
								if (itemC.SourceIndex != -1 && itemC.TargetIndex != -1 && itemC.Type != AlignmentLinkType.CrossingUser && (itemC.SourceIndex < globalLinks[l].SourceIndex && itemC.TargetIndex > item.Value[0]))
								{
									isCrossLink = true;
									break;
								}
							}
							if (isCrossLink)
							{
								globalLinks[l].TargetIndex = item.Value[0];
								globalLinks[l].Type = AlignmentLinkType.CrossingUser;
								if (targetSideIns.ContainsKey(item.Value[0]))
								{
									targetSideIns.Remove(item.Value[0]);
								}
							}
							else
							{
								globalLinks[l].TargetIndex = item.Value[0];
								if (targetSideIns.ContainsKey(item.Value[0]))
								{
									targetSideIns.Remove(item.Value[0]);
								}
							}
						}
					}
				}
			}
			// Review pairs: both review indices map back to their source key, and the pairs are
			// processed from the highest index down so a merge does not move indices still to
			// come.
			var joinedReviewIndsToOriginal = new Dictionary<int, int>();
			foreach (var item in pairsFormIsles)
			{
				if (item.Value != null && item.Value.Count > 1) //join target side segment insertions IF NEEDED, which are result of spliting source segments  - this type of splitting is new - has to be done in the reverse load order
				{
					foreach (int it in item.Value)
					{
						joinedReviewIndsToOriginal.Add(it, item.Key);
					}
				}
			}
			//sorting reverse order
			var keys = new List<int>();
			var helperHset = new HashSet<int>();
			foreach (var item in joinedReviewIndsToOriginal.Keys)
			{
				keys.Add(item);
			}
			keys.Sort();
			for (int i = keys.Count - 1; i >= 0; i--)
			{
				// helperHset marks both indices of a merged pair so the partner is skipped when
				// the loop reaches it.
				if (!helperHset.Contains(keys[i])) //the merged pairs are skipped, both indices of a pair come up here
				{
					List<int> indicesToMerge = pairsFormIsles[joinedReviewIndsToOriginal[keys[i]]];
					indicesToMerge.Sort();
					// After merging k and k+1 the smaller index k stays; earlier user links at or
					// above k and cross, hard and global links above k move down by one.
					target.MergeAlignerUnits(indicesToMerge, false); //merge the two segments on target side
														//remove one of the inserted target side segments

					

					var removedTargetSegmentIdx = indicesToMerge[0] < indicesToMerge[1] ? indicesToMerge[0] : indicesToMerge[1];
					if (targetSideIns.ContainsKey(removedTargetSegmentIdx))
					{
						targetSideIns.Remove(removedTargetSegmentIdx);
					}
					//////save user feedback and change sourceside link, reset hardlinks
					if (PreviousUserLinks != null && indicesToMerge.Count != 0) //change user links, and future cross links based on the merging steps
					{
						int thresholdForUser = removedTargetSegmentIdx;
						foreach (var userLink in PreviousUserLinks)
						{
							if (userLink.TargetIndex >= thresholdForUser)
							{
								userLink.TargetIndex--;
							}
						}
					}
					if (FutureCrossLinks != null && indicesToMerge.Count != 0)
					{
						int thresholdForUser = removedTargetSegmentIdx;
						foreach (var crossLink in FutureCrossLinks)
						{
							if (crossLink.TargetIndex > thresholdForUser)
							{
								crossLink.TargetIndex--;
							}
						}
					}
					foreach (var itemIdx in indicesToMerge)
					{
						helperHset.Add(itemIdx);
					}

					for (int hl = 0; hl < hLinks.Count; hl++)
					{
						if (hLinks[hl].TargetIndex > removedTargetSegmentIdx)
						{
							hLinks[hl].TargetIndex = hLinks[hl].TargetIndex - 1;
						}
					}
					for (int hl = 0; hl < globalLinks.Count; hl++)
					{
						if (globalLinks[hl].TargetIndex > removedTargetSegmentIdx)
						{
							globalLinks[hl].TargetIndex = globalLinks[hl].TargetIndex - 1;
						}
					}

					for (int hl = 0; hl < globalLinks.Count; hl++)
					{
						// The source-only link of the pair's source takes the merged unit k.
						if (globalLinks[hl].SourceIndex == joinedReviewIndsToOriginal[removedTargetSegmentIdx] && globalLinks[hl].TargetIndex == -1) //there's no null link on the source side!
						{
							globalLinks[hl].TargetIndex = removedTargetSegmentIdx;
							break;
						}
					}

					// Every remaining target-only link to k is dropped, which after the shift also
					// covers a target-only link that pointed at k+1.
					var tempLinks = new List<AlignmentLink>();
					foreach (var link in globalLinks)
					{
						if (!(link.SourceIndex == -1 && link.TargetIndex == removedTargetSegmentIdx))
						{
							tempLinks.Add(link);
						}
					}
					globalLinks = new AlignmentLinkCollection(tempLinks);


				}
			}
		}

		private void sourceSideJoins(Dictionary<int, List<int>> srcIndicesToMerge, List<AlignmentLink> hLinks)
		{
			// Merges each queued source pair, highest first, keeping the first unit's RowID: the
			// merged unit is rebuilt with a new RowMeta that copies the other metadata from the
			// merged result. User links beyond the second index and cross links beyond the first
			// move down by one.
			foreach (var item in srcIndicesToMerge)
			{
				Guid saveId = source[item.Value[0]].Meta.RowID;
				// A failed merge throws and ends the run.
				bool successfulMerge = source.MergeAlignerUnits(new List<int> { item.Value[0], item.Value[1] }, false);
				if (!successfulMerge)
				{
					throw new Exception("Unable to merge");
				}
				if (PreviousUserLinks != null)
				{
					if (item.Value.Count > 1)
					{
						foreach (var userLink in PreviousUserLinks)
						{
							if (userLink.SourceIndex > item.Value[1])
							{
								userLink.SourceIndex--;
							}
						}
					}
				}
				if (FutureCrossLinks != null)
				{
					if (item.Value.Count > 1)
					{
						foreach (var crossLink in FutureCrossLinks)
						{
							if (crossLink.SourceIndex > item.Value[0])
							{
								crossLink.SourceIndex--;
							} 
						}
					}
				}
				RowMeta rm = new RowMeta(saveId, source[item.Value[0]].Meta.ContextId, source[item.Value[0]].Meta.StructuralPosition, source[item.Value[0]].Meta.StartingWhitespaces, source[item.Value[0]].Meta.EndingWhitespaces, source[item.Value[0]].Meta.FirstStructuralTagLabel, source[item.Value[0]].Meta.LastStructuralTagLabel);
				AlignerUnit au = new AlignerUnit(source[item.Value[0]].Segment, rm, source[item.Value[0]].Id, source[item.Value[0]].SplitJoinByUser, source[item.Value[0]].SplitPosList, source[item.Value[0]].SubSegmentLookupInfos);
				source[srcIndicesToMerge[item.Key][0]] = au;
			}
			// Then the source-only link of each second index is removed and hard links beyond it
			// shift, going from the highest index down; a second pass moves every global source
			// index at or above each removed index down by one. Merging [3, 4] removes (4->-1) and
			// turns (5->x) into (4->x).
			var sourceSideIns = new List<int>();
			foreach (var item in srcIndicesToMerge)
			{
				sourceSideIns.Add(item.Value[1]);
			}
			sourceSideIns.Sort();
			for (int i = sourceSideIns.Count - 1; i >= 0; i--) //restoring the indices after the merge
			{
				//remove insertions from globallinks
				for (int j = 0; j < globalLinks.Count; j++)
				{
					if (globalLinks[j].SourceIndex == sourceSideIns[i] && globalLinks[j].TargetIndex == -1)
					{
						globalLinks.RemoveAt(j);
						break;
					}
				}
				for (int hl = 0; hl < hLinks.Count; hl++)
				{
					if (hLinks[hl].SourceIndex > sourceSideIns[i])
					{
						hLinks[hl].SourceIndex = hLinks[hl].SourceIndex - 1;
					}
				}
			}
			for (int i = sourceSideIns.Count - 1; i >= 0; i--)
			{
				for (int gl = 0; gl < globalLinks.Count; gl++)
				{
					if (globalLinks[gl].SourceIndex >= sourceSideIns[i])
					{
						globalLinks[gl].SourceIndex = globalLinks[gl].SourceIndex - 1;
					}
				}

			}
		}
		private void removeTargetSideInsertions(Dictionary<int, List<int>> pairsFormIsles, Dictionary<int, int> targetSideInsToRemove)
		{
			// Lists the first review index of each recorded match, single or pair, and removes one
			// target-only link per listed index, from the highest down.
			foreach (var item in pairsFormIsles) //for reference: which segments are joined segments, which are insertions on the target side
			{
				if (item.Value != null && item.Value.Count == 1)
				{
					targetSideInsToRemove.Add(item.Value[0], item.Value[0]);	//null link on target side without joined source segments
				}
				else if (item.Value != null && item.Value.Count == 2)
				{
					targetSideInsToRemove.Add(item.Value[0], item.Value[0]);  //null target side segment joining source side segments
				}
			}

			var toRemove = new List<int>();
			foreach (var item in targetSideInsToRemove.Keys)
			{
				toRemove.Add(item);
			}


			toRemove.Sort();
			for (int i = toRemove.Count - 1; i >= 0; i--)
			{
				for (int l = 0; l < globalLinks.Count; l++)
				{
					if (globalLinks[l].SourceIndex == -1 && globalLinks[l].TargetIndex == toRemove[i])
					{
						globalLinks.RemoveAt(l);
						break;
					}
				}
			}
		}

		private void updateMatchedSegmentsFromIsles(double threshold, Dictionary<int, int> alreadyPairedReviewIdx, Dictionary<int, List<int>> pairsFormIsles, int minIdx1, int minIdx2, bool joinedTargetAUs, double minDist, int trIsleIdx1, int trIsleIdx2, bool joinedSrcAUs, bool possMerge)
		{
			// Records one isle result. A joined source pair drops the placeholder of its second
			// unit; a review pair or single unit is recorded under the first source index only
			// while its entry is still a placeholder, the needed indices are set and the distance
			// is below threshold. When recording applies the review indices are reserved, and with
			// possMerge they are reserved but no pair is stored.
			if (joinedSrcAUs) //we have to remove the later joined splitted segment from the target
			{
				if (trIsleIdx2 != -1 && pairsFormIsles.ContainsKey(trIsleIdx2) && pairsFormIsles[trIsleIdx2] == null)
				{
					pairsFormIsles.Remove(trIsleIdx2);
				}
			}
			if (joinedTargetAUs)
			{
				if (pairsFormIsles.ContainsKey(trIsleIdx1) && pairsFormIsles[trIsleIdx1] == null)
				{
					pairsFormIsles.Remove(trIsleIdx1);
				}
				if (!pairsFormIsles.ContainsKey(trIsleIdx1) && minIdx1 != -1 && minIdx2 != -1 && minDist < threshold)
				{
					if (!possMerge)
					{
						pairsFormIsles.Add(trIsleIdx1, new List<int> { minIdx1, minIdx2 }); //translate segment 2 targetsidedes segments to insert, otherwise they would be be only one alignmenttype=0 link to the targetside

					}
					alreadyPairedReviewIdx.Add(minIdx1, minIdx1);
					alreadyPairedReviewIdx.Add(minIdx2, minIdx2);
				}
			}
			else
			{
				if (pairsFormIsles.ContainsKey(trIsleIdx1) && pairsFormIsles[trIsleIdx1] == null)
				{
					pairsFormIsles.Remove(trIsleIdx1);
				}
				if (!pairsFormIsles.ContainsKey(trIsleIdx1) && minIdx1 != -1 && minDist < threshold)
				{
					if (!possMerge)
					{
						pairsFormIsles.Add(trIsleIdx1, new List<int> { minIdx1 });
					}
					
					alreadyPairedReviewIdx.Add(minIdx1, minIdx1);
				}
			}
		}
		private void initIsleLinks(List<int> unalignedTranslatedIndices, Dictionary<int, List<int>> pairsFormIsles)
		{
			// Adds a null placeholder for each unaligned source index; repeated indices are added
			// once.
			for (int i = 0; i < unalignedTranslatedIndices.Count; i++)
			{
				if (!pairsFormIsles.ContainsKey(unalignedTranslatedIndices[i]))
				{
					pairsFormIsles.Add(unalignedTranslatedIndices[i], null);
				}
			}
		}

		private void calculateHashCodesDictionaries(AlignerUnitCollection aus, Dictionary<int, int> dict)
		{
			// Maps each hash to the index of its unit, or to -1 once the hash occurs a second
			// time; hashes [h1, h2, h1] give {h1: -1, h2: 1}.
			for (int i = 0; i < aus.Count; i++)
			{
				var segmentHash = aus[i].Segment.GetHashForMonolingualReview(TagDefinition);
				if (dict.ContainsKey(segmentHash))
				{
					dict[segmentHash] = -1;
				}
				else
				{
					dict.Add(segmentHash, i);
				}
			}
		}
		private static int compareLinksSourceSide(AlignmentLink a1, AlignmentLink a2)
		{
			// Orders by source index, then by target index; used by sortInsertions.
			int returnValue = 0;
			if (a1.SourceIndex < a2.SourceIndex)
			{
				returnValue = -1;
			}
			if (a1.SourceIndex > a2.SourceIndex)
			{
				returnValue = 1;
			}
			if (a1.SourceIndex == a2.SourceIndex)
			{
				returnValue = a1.TargetIndex.CompareTo(a2.TargetIndex);
			}
			return returnValue;
		}

		/// <summary>
		/// Calculates the length of a letter vector (used for the cosine distance)  
		/// </summary>
		/// <typeparam name="T">Letter vector type</typeparam>
		/// <param name="letterVector">Letter vector, key value pairs</param>
		private double vectorLength<T>(Dictionary<T, int> letterVector)
		{
			// Euclidean length of the count vector.
			double vectorLength = 0;
			foreach (int id in letterVector.Values)
			{
				vectorLength += id * id;
			}
			return Math.Sqrt(vectorLength);
		}

		/// <summary>
		/// Prepares letter vectors of two alignment unit objects
		/// </summary>
		private void prepareLetterVectors(AlignerUnit source, AlignerUnit target, Dictionary<char, int> letterVectorSource, Dictionary<char, int> letterVectorTarget)
		{
			// Counts characters of both plain texts and adds zero entries for characters found
			// only on the other side, so both dictionaries end with the same key set.
			string sourceSeg = source.Segment.FinalView.PlainText;
			for (int i = 0; i < sourceSeg.Length; i++)
			{
				char charSource = sourceSeg[i];
				if (!letterVectorSource.ContainsKey(charSource))
				{
					letterVectorSource.Add(charSource, 1);
				}
				else
				{
					letterVectorSource[charSource]++;
				}
				if (!letterVectorTarget.ContainsKey(charSource))
				{
					letterVectorTarget.Add(charSource, 0);
				}
			}
			string targetSeg = target.Segment.FinalView.PlainText;
			for (int i = 0; i < targetSeg.Length; i++)
			{
				char charTarget = targetSeg[i];
				if (!letterVectorTarget.ContainsKey(charTarget))
				{
					letterVectorTarget.Add(charTarget, 1);
				}
				else
				{
					letterVectorTarget[charTarget]++;
				}
				if (!letterVectorSource.ContainsKey(charTarget))
				{
					letterVectorSource.Add(charTarget, 0);
				}
			}
			if (letterVectorSource.Keys.Count != letterVectorTarget.Keys.Count)
			{
				throw new Exception("Invalid cardinality, please review the letter preparation phase");
			}
		}

		private void prepareWordVectors(AlignerUnit source, AlignerUnit target, Dictionary<string, int> wordVectorSource, Dictionary<string, int> wordVectorTarget, bool countPunctuationMarks)
		{
			// Word counts of both segments over their stored text, optionally skipping
			// punctuation, with zero entries for words missing on the other side.
			AnalyzedSegment aSeg = AnalyzedSegment.BuildWords(source.Segment);
			AnalyzedSegment bSeg = AnalyzedSegment.BuildWords(target.Segment);
			foreach (AnalyzedSegment.Word myWord in aSeg.Words)
			{
				if (myWord.Punctuation && countPunctuationMarks || !myWord.Punctuation)
				{
					string mySubStr = aSeg.Segment.Text.StoredText.Substring(myWord.Start, myWord.Length);
					if (wordVectorSource.ContainsKey(mySubStr))
						wordVectorSource[mySubStr]++;
					else
						wordVectorSource.Add(mySubStr, 1);
					if (!wordVectorTarget.ContainsKey(mySubStr))
						wordVectorTarget.Add(mySubStr, 0);
				}
			}
			foreach (AnalyzedSegment.Word myWord in bSeg.Words)
			{
				if (myWord.Punctuation && countPunctuationMarks || !myWord.Punctuation)
				{
					string mySubStr = bSeg.Segment.Text.StoredText.Substring(myWord.Start, myWord.Length);
					if (wordVectorTarget.ContainsKey(mySubStr))
						wordVectorTarget[mySubStr]++;
					else
						wordVectorTarget.Add(mySubStr, 1);
					if (!wordVectorSource.ContainsKey(mySubStr))
						wordVectorSource.Add(mySubStr, 0);
				}
			}
			if (wordVectorSource.Keys.Count != wordVectorTarget.Keys.Count)
			{
				throw new Exception("Invalid cardinality, please review the letter preparation phase");
			}
		}

		/// <summary>
		/// Counts the words that occur in both alignment unit objects
		/// </summary>
		private int wordOverlap(AlignerUnit source, AlignerUnit target)
		{

			// Size of the multiset intersection of the two word lists: for a b b and b b b c it is
			// min(2, 3) = 2.
			int wordOverlap = 0;
			Dictionary<string, int> sourceVector = new Dictionary<string, int>();
			Dictionary<string, int> targetVector = new Dictionary<string, int>();

			AnalyzedSegment aSeg = AnalyzedSegment.BuildWords(source.Segment);
			AnalyzedSegment bSeg = AnalyzedSegment.BuildWords(target.Segment);
			foreach (AnalyzedSegment.Word myWord in aSeg.Words)
			{
				string mySubStr = aSeg.Segment.Text.StoredText.Substring(myWord.Start, myWord.Length);
				if (sourceVector.ContainsKey(mySubStr))
					sourceVector[mySubStr]++;
				else
					sourceVector.Add(mySubStr, 1);
			}
			foreach (AnalyzedSegment.Word myWord in bSeg.Words)
			{
				string mySubStr = bSeg.Segment.Text.StoredText.Substring(myWord.Start, myWord.Length);
				if (targetVector.ContainsKey(mySubStr))
					targetVector[mySubStr]++;
				else
					targetVector.Add(mySubStr, 1);
			}
			foreach (string myStr in sourceVector.Keys)
			{
				if (targetVector.ContainsKey(myStr))
				{
					wordOverlap += Math.Min(sourceVector[myStr], targetVector[myStr]);
				}
			}
			return wordOverlap;
		}

		private void prepareNGramVectors(int n, AlignerUnit source, AlignerUnit target, Dictionary<string, int> nGramVectorSource, Dictionary<string, int> nGramVectorTarget, bool specChar)
		{
			// Counts n-grams of the trimmed final texts; the optional newline at each end lets the
			// first and last characters start and end n-grams of their own.
			string sourceSegment = source.Segment.FinalText.StoredText.Trim();
			string targetSegment = target.Segment.FinalText.StoredText.Trim();
			if (specChar)
			{
				sourceSegment = "\n" + sourceSegment + "\n";
				targetSegment = "\n" + targetSegment + "\n";
			}
			
			for (int i = 0; i < sourceSegment.Length - n + 1; i++)
			{
				if (nGramVectorSource.ContainsKey(sourceSegment.Substring(i, n))){ nGramVectorSource[sourceSegment.Substring(i, n)]++; }
				else { nGramVectorSource.Add(sourceSegment.Substring(i, n), 1); }

				if (!nGramVectorTarget.ContainsKey(sourceSegment.Substring(i, n))){ nGramVectorTarget.Add(sourceSegment.Substring(i, n), 0); }
			}
			
			for (int i = 0; i < targetSegment.Length - n + 1; i++)
			{
				if (nGramVectorTarget.ContainsKey(targetSegment.Substring(i, n))) { nGramVectorTarget[targetSegment.Substring(i, n)]++; }
				else { nGramVectorTarget.Add(targetSegment.Substring(i, n), 1); }
			}

			if (nGramVectorSource.Keys.Count != nGramVectorTarget.Keys.Count) { throw new Exception("Invalid cardinality, please review the letter preparation phase"); }
		}

		/// <summary>
		/// Optimized ngramoverlap cosine distance for segments
		/// </summary>
		/// <param name="n"></param>
		/// <param name="source"></param>
		/// <param name="target"></param>
		/// <param name="specCharAtBeginEnd"></param>
		/// <returns></returns>
		private double ngramOverlapCosineDistanceOptimized(int n, AlignerUnit source, AlignerUnit target, bool specCharAtBeginEnd)
		{
			// Returns 1 minus the cosine similarity of the two texts' character n-gram counts, 0
			// for identical vectors and 1 when none are shared, after two cheap checks that can
			// return 1 first. n must be at most 4 because each character takes 16 bits of a 64-bit
			// n-gram key.
			if (n > 4) { throw new NotSupportedException("This distance supports n smaller than 5 values"); }

			int minLen = Math.Min(source.Segment.FinalView.Length, target.Segment.FinalView.Length);
			int maxLen = Math.Max(source.Segment.FinalView.Length, target.Segment.FinalView.Length);

			// A length ratio above 2.5, such as 10 against 30 characters, is treated as no match;
			// an empty side skips this check.
			if (minLen > 0 && (double)maxLen / minLen > 2.5) { return 1; }

			// Histogram of the two bytes of each character's value over 256 bins; a byte-level
			// cosine distance above 0.5 also counts as no match.
			int[] sourceSegmentCharNr = new int[256];
			int[] targetSegmentCharNr = new int[256];
			for (int i = 0; i < source.Segment.FinalView.Length; i++)
			{
				byte[] sourceCharAsByteArray = BitConverter.GetBytes(source.Segment.FinalView[i].CharValue);
				sourceSegmentCharNr[(int)sourceCharAsByteArray[0]]++;
				sourceSegmentCharNr[(int)sourceCharAsByteArray[1]]++;
			}

			for (int i = 0; i < target.Segment.FinalView.Length; i++)
			{
				byte[] targetCharAsByteArray = BitConverter.GetBytes(target.Segment.FinalView[i].CharValue);
				targetSegmentCharNr[(int)targetCharAsByteArray[0]]++;
				targetSegmentCharNr[(int)targetCharAsByteArray[1]]++;
			}
			double vecLenthSource = 0.0;
			double vecLenthTarget = 0.0;
			for (int i = 0; i < 256; i++)
			{
				vecLenthSource += sourceSegmentCharNr[i] * sourceSegmentCharNr[i];
				vecLenthTarget += targetSegmentCharNr[i] * targetSegmentCharNr[i];
			}

			vecLenthSource = Math.Sqrt(vecLenthSource);
			vecLenthTarget = Math.Sqrt(vecLenthTarget);
			if (vecLenthSource > 0.0 && vecLenthTarget > 0.0)
			{
				int scalar = 0;
				for (int i = 0; i < 256; i++)
				{
					scalar += sourceSegmentCharNr[i] * targetSegmentCharNr[i];
				}
				if ((1 - (scalar / (vecLenthSource * vecLenthTarget))) > 0.5)
				{
					return 1;
				}
			}

			
			Dictionary<long, int> sourceVector = new Dictionary<long, int>();
			Dictionary<long, int> targetVector = new Dictionary<long, int>();
			double scalarValue = 0.0;


			string sourceSegment = "";
			string targetSegment = "";
			if (specCharAtBeginEnd)
			{
				sourceSegment = "\n" + source.Segment.FinalText.StoredText + "\n";
				targetSegment = "\n" + target.Segment.FinalText.StoredText + "\n";
			}
			else
			{
				sourceSegment = source.Segment.FinalText.StoredText;
				targetSegment = target.Segment.FinalText.StoredText;
			}
			// The source n-gram vector is cached on the unit and reused on later calls for the
			// same unit, so comparing one source against many review units counts its n-grams
			// once.
			if(source.VectorCache == null)
			{
				for (int i = 0; i < sourceSegment.Length - n + 1; i++)
				{
					
					{
						long nGramStrAsLong = 0;
						for (int j = i; j < i + n; j++)
						{
							// Packs the n characters as base-65536 digits, so for n = 3 the text
							// abc becomes (97 * 65536 + 98) * 65536 + 99.
							nGramStrAsLong = nGramStrAsLong * (1L << (2 * 8)) + sourceSegment[j];
						}
						if (sourceVector.ContainsKey(nGramStrAsLong)) { sourceVector[nGramStrAsLong]++; }
						else { sourceVector.Add(nGramStrAsLong, 1); }
					}

				}
				source.VectorCache = sourceVector;
			}
			else
			{
				sourceVector = source.VectorCache;
			}
			// The target vector is cached as well; its n-grams are still walked to build the dot
			// product.
			if (target.VectorCache != null)
			{
				targetVector = target.VectorCache;
			}
			
			for (int i = 0; i < targetSegment.Length - n + 1; i++)
			{
				long nGramStrAsLong = 0;
				for (int j = i; j < i + n; j++)
				{
					nGramStrAsLong = nGramStrAsLong * (1L << (2 * 8)) + targetSegment[j];
				}
				if (target.VectorCache == null)
				{
					if (targetVector.ContainsKey(nGramStrAsLong)) { targetVector[nGramStrAsLong]++; }
					else { targetVector.Add(nGramStrAsLong, 1); }
				}
				int actInt = 0;
				// Adding the source count once per target occurrence sums to the dot product of
				// the two count vectors.
				if (sourceVector.TryGetValue(nGramStrAsLong, out actInt))
				{
					scalarValue += actInt;
				}
			}
			if(target.VectorCache == null)
			{
				target.VectorCache = targetVector;
			}
			
			double vectorLengthSrc = vectorLength(sourceVector);
			double vectorLengthTrg = vectorLength(targetVector);
			// An empty vector, as for text shorter than n, gives distance 1.
			if (vectorLengthSrc != 0 && vectorLengthTrg != 0)
			{
				scalarValue = scalarValue / (vectorLengthSrc * vectorLengthTrg);
			}
			else
			{
				scalarValue = 0;
			}

			return (1 - scalarValue);
		}
		#endregion //Monolingual review isles

	}


}
