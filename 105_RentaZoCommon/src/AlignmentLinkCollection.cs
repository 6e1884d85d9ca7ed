using System;
using System.Collections;

namespace RentaZo.Common
{
	[Serializable]
	public class AlignmentLinkCollection : CollectionBase
	{
		public void Add(AlignmentLink link)
		{
			List.Add (link);
		}

		// 225's alignment screen: removes one link; RemoveSegment undoes InsertSegmentBefore as segments are joined:
		// the link of the segment at row on that side goes, and later indices on that side move up by one.
		public void Remove(AlignmentLink link)
		{
			List.Remove (link);
		}

		public void RemoveSegment (int col, int row)
		{
			RemoveLinkFor (col, row);
			foreach (AlignmentLink link in this) {
				if (col == 1 && link.SourceIndex > row)
					link.SourceIndex--;
				if (col == 2 && link.TargetIndex > row)
					link.TargetIndex--;
			}
		}

		/// <summary>
		/// Easy access to the alignment link at the given position.
		/// </summary>
		public AlignmentLink this [int index]
		{
			get {
				return (AlignmentLink) List[index];
			}
			set {
				List[index] = value;
			}
		}

		/// <summary>
		/// Update the collection as a segment splitting operation is done.
		/// A segment is inserted before the currently indexed one:
		/// pseudo-links are needed that point to this new segment.
		/// </summary>
		public void InsertSegmentBefore (int col, int row)
		{
			for (int i = 0; i < Count; i++) {
				// The >= moves the link at row itself as well, since that segment now comes after
				// the new one; a col other than 1 or 2 changes nothing.
				if (col == 1 && this [i].SourceIndex >= row) {
					this [i].SourceIndex++;
				}
				if (col == 2 && this [i].TargetIndex >= row) {
					this [i].TargetIndex++;
				}
			}
		}

		/// <summary>
		/// Update the alignment link collection as a segment merge operation is done.
		/// The link for the target segment is removed, every other links are updated if
		/// they were bellow the removed link.
		/// </summary>
		public void RemoveLinkFor (int col, int row)
		{
			// Only the first matching link is removed, and any col other than 1 is treated as the
			// target side.
			for (int i = 0; i < Count; i++) {
				if (col == 1) {
					if (this[i].SourceIndex == row) { 
						RemoveAt(i); return;
					}
				} else {
					if (this[i].TargetIndex == row) {
						RemoveAt(i); return;
					}
				}
			}
		}

		/// <summary>
		/// Check if there are any corrupt links in the collection, using the given segment count values.
		/// </summary>
		public void CheckIndices (int sourceCount, int targetCount)
		{
			bool [] sourceIndices = new bool [sourceCount];
			bool [] targetIndices = new bool [targetCount];
			foreach (AlignmentLink link in this) {
				if (link.Type == AlignmentLinkType.KeepOrderUser) {
					if (link.SourceIndex == -1 || link.TargetIndex == -1) throw new Exception ("In KeepOrderUser type alignment links both source and target segment indices" +
						" must be set.");
				}
				// An index of -1 means the side is unlinked and is skipped, so any number of links
				// may leave a side at -1.
				if (link.SourceIndex != -1) {
					// The range check must come before the array lookup below, or a bad index
					// would throw IndexOutOfRangeException instead of this message.
					if (link.SourceIndex < -1 || link.SourceIndex >= sourceCount) throw new Exception ("Invalid source segment index in alignment link: " + link.SourceIndex);
					// Each segment may belong to at most one link; the flag arrays find the first
					// reuse.
					if (sourceIndices [link.SourceIndex]) throw new Exception ("Source segment index used in two or more alignment links: " + link.SourceIndex);
					sourceIndices [link.SourceIndex] = true;
				}
				if (link.TargetIndex != -1) {
					if (link.TargetIndex < -1 || link.TargetIndex >= targetCount) throw new Exception ("Invalid target segment index in alignment link: " + link.TargetIndex);
					if (targetIndices [link.TargetIndex]) throw new Exception ("Target segment index used in two or more alignment links: " + link.TargetIndex);
					targetIndices [link.TargetIndex] = true;
				}
			}
		}

		/// <summary>
		/// Make a human readable string out of this collection
		/// </summary>
		public override string ToString()
		{
			string ss = "";
			for (int i = 0; i < List.Count; i++) {
				ss += List[i].ToString() + "],\n [";
			}

			// An empty collection would otherwise reach Substring with a negative length and
			// throw.
			if (ss.Length == 0) return "{}";
			// With one link "X", ss is "X],\n [" and cutting its last 4 characters leaves "X]", so
			// the result is "{[X]}".
			return "{[" + ss.Substring (0, ss.Length-4) /*del last comma and newline*/ + "}";

		}
	}
}
