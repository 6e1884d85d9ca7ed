/*
 * Keeps an ordered list of alignment links and edits their indices in place. The edit methods
 * shift or remove links when a segment is inserted or dropped on one side, with column 1 meaning
 * source. CheckIndices validates the whole set against the segment counts of both sides. The
 * indexer, Add, RemoveAt and the enumerator work directly on the inner list, which the constructor
 * fills with a copy of the given links.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.Common
{
	public class AlignmentLinkCollection : IEnumerable<AlignmentLink>, IEnumerable
	{
		private List<AlignmentLink> alignmentLinkCollection;

		public AlignmentLink this[int index]
		{
			get
			{
				return alignmentLinkCollection[index];
			}
			set
			{
				alignmentLinkCollection[index] = value;
			}
		}

		public AlignmentLinkCollection(IEnumerable<AlignmentLink> coll)
		{
			alignmentLinkCollection = new List<AlignmentLink>(coll);
		}

		public void Add(AlignmentLink link)
		{
			alignmentLinkCollection.Add(link);
		}

		/// <summary>
		/// Shifts every index at or after row on the chosen side up by one; e.g. inserting before
		/// row 2 on the source side turns source 2 into 3 and leaves source 1 alone. With row 0 or
		/// greater, a -1 index is never shifted.
		/// </summary>
		public void InsertSegmentBefore(int col, int row)
		{
			for (int i = 0; i < alignmentLinkCollection.Count; i++)
			{
				if (col == 1 && this[i].SourceIndex >= row)
				{
					this[i].SourceIndex++;
				}
				if (col == 2 && this[i].TargetIndex >= row)
				{
					this[i].TargetIndex++;
				}
			}
		}

		/// <summary>
		/// Removes only the first link whose index on the chosen side equals row. Column 1 means
		/// source, and any other value means target.
		/// </summary>
		public void RemoveLinkFor(int col, int row)
		{
			for (int i = 0; i < alignmentLinkCollection.Count; i++)
			{
				if (col == 1)
				{
					if (this[i].SourceIndex == row)
					{
						alignmentLinkCollection.RemoveAt(i);
						break;
					}
				}
				else if (this[i].TargetIndex == row)
				{
					alignmentLinkCollection.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// Throws on the first broken rule it finds. Every index that is not -1 must lie in [0,
		/// count), and no index may appear in two links on the same side; e.g. two links with
		/// source 4 throw.
		/// </summary>
		public void CheckIndices(int sourceCount, int targetCount)
		{
			// Track which source and target indices have already been seen.
			bool[] array = new bool[sourceCount];
			bool[] array2 = new bool[targetCount];
			foreach (AlignmentLink alignmentLinkCollection in this.alignmentLinkCollection)
			{
				if (alignmentLinkCollection.Type == AlignmentLinkType.Confirmed && (alignmentLinkCollection.SourceIndex == -1 || alignmentLinkCollection.TargetIndex == -1))
				{
					throw new Exception("In KeepOrderUser type alignment links both source and target segment indices must be set.");
				}
				if (alignmentLinkCollection.SourceIndex != -1)
				{
					if (alignmentLinkCollection.SourceIndex < -1 || alignmentLinkCollection.SourceIndex >= sourceCount)
					{
						throw new Exception("Invalid source segment index in alignment link: " + alignmentLinkCollection.SourceIndex);
					}
					if (array[alignmentLinkCollection.SourceIndex])
					{
						throw new Exception("Source segment index used in two or more alignment links: " + alignmentLinkCollection.SourceIndex);
					}
					array[alignmentLinkCollection.SourceIndex] = true;
				}
				if (alignmentLinkCollection.TargetIndex == -1)
				{
					continue;
				}
				if (alignmentLinkCollection.TargetIndex < -1 || alignmentLinkCollection.TargetIndex >= targetCount)
				{
					throw new Exception("Invalid target segment index in alignment link: " + alignmentLinkCollection.TargetIndex);
				}
				if (array2[alignmentLinkCollection.TargetIndex])
				{
					throw new Exception("Target segment index used in two or more alignment links: " + alignmentLinkCollection.TargetIndex);
				}
				array2[alignmentLinkCollection.TargetIndex] = true;
			}
		}

		/// <summary>
		/// Each link is followed by "],\n [", and the last four characters are cut off, so one link
		/// gives "{[s: 0,  t: 1,  l: Confirmed]}" and an empty collection gives "{}".
		/// </summary>
		public override string ToString()
		{
			string text = "";
			for (int i = 0; i < alignmentLinkCollection.Count; i++)
			{
				text = text + alignmentLinkCollection[i].ToString() + "],\n [";
			}
			if (text.Length == 0)
			{
				return "{}";
			}
			return "{[" + text.Substring(0, text.Length - 4) + "}";
		}

		public IEnumerator<AlignmentLink> GetEnumerator()
		{
			return alignmentLinkCollection.GetEnumerator();
		}

		public void RemoveAt(int i)
		{
			alignmentLinkCollection.RemoveAt(i);
		}

		public int Count
		{
			get { return alignmentLinkCollection.Count; }
		}

		public void Clear()
		{
			alignmentLinkCollection.Clear();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
