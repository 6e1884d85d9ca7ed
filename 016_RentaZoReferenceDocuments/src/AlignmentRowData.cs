/*
 * Represents one grid row of an alignment view as indices into its owning document's source
 * segments, target segments and links, where -1 means the row has no entry of that kind. Every
 * other value, such as segments, link type, confidence and partner row, is looked up through the
 * document on each access, so it follows later changes to the document. The row itself stores only
 * the three indices, the section-head flag and the Dirty and Updated flags.
 */
using RentaZo.Common;
using System;
using System.Security.Cryptography;
using AlignmentLinkType = RentaZo.Common.AlignmentLinkType;


namespace RentaZo.ReferenceDocuments.Legacy
{
	[Serializable]
	public class AlignmentRowData
	{
		/// <summary>
		/// All three indices start at -1, so a new row refers to no segment and no link until the
		/// caller sets SIx, TIx or LIx.
		/// </summary>
		public AlignmentRowData(AlignmentDocument doc, bool sectionHead)
		{
			this.doc = doc;
			this.sIx = -1;
			this.tIx = -1;
			this.lIx = -1;
			this.sectionHead = sectionHead;
		}

		bool sectionHead;
		private int sIx = -1;
		private int tIx = -1;
		private int lIx = -1;
		public bool Dirty;
		public bool Updated;

		private AlignmentDocument doc;
		
		public int SIx
		{
			get { return sIx; }
			set { sIx = value; }
		}

		public int TIx
		{
			get { return tIx; }
			set { tIx = value; }
		}

		public int LIx
		{
			get { return lIx; }
			set { lIx = value; }
		}

		/// <summary>
		/// Grid row of this row's partner. A row with no link gives -1. For a cross-segment link, a
		/// row without a source uses the link's source side, and any other row uses the link's
		/// target side, giving -1 if that side is missing. For example, with LIx 4, SIx -1 and link
		/// source 7, the result is GridRowFromSource[7]. An Auto link missing either side gives -1,
		/// and any other case maps SIx through GridRowFromSource.
		/// </summary>
		public int CrossPair
		{
			get
			{
				if (LIx == -1)
					return -1;
				else if (Type == AlignmentLinkType.CrossSegmentLink)
				{
					if (SIx == -1)
					{
						if (doc.Links[LIx].SourceIndex != -1)
							return doc.GridRowFromSource[doc.Links[LIx].SourceIndex];
						else
							return -1;
					}
					else if (doc.Links[LIx].TargetIndex != -1)
						return doc.GridRowFromTarget[doc.Links[LIx].TargetIndex];
					else
						return -1;
				}
				else if (Type == AlignmentLinkType.Auto)
				{
					if (SIx == -1 || TIx == -1)
						return -1;
				}
				return doc.GridRowFromSource[SIx];
			}

		}

		/// <summary>
		/// A row without a link reports Auto here and 0 from Confidence, so callers can read both
		/// without checking LIx first.
		/// </summary>
		public AlignmentLinkType Type
		{
			get 
			{
				if (LIx == -1)
					return AlignmentLinkType.Auto;
				else
					return doc.Links[LIx].Type;
			}
		}

		public float Confidence
		{
			get 
			{
				if (LIx == -1)
					return 0.0f;
				else
					return doc.Links[LIx].Confidence;
			}
		}

		public Segment SourceSegment
		{
			get { if (sIx != -1) return doc.Source[sIx]; else return null; }
			set { doc.Source[sIx] = value; }
		}

		public Segment TargetSegment
		{
			get { if (tIx != -1) return doc.Target[tIx]; else return null; }
			set { doc.Target[tIx] = value; }
		}

		public bool SectionHead
		{
			get { return sectionHead; }
		}
	}
}
