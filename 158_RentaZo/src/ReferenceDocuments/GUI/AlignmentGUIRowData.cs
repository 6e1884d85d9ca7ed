using RentaZo.CoreStructures;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// One row of the alignment grid (the newer form of 016's AlignmentRowData): the source unit,
	/// target unit and link it shows; -1 where the row has none.
	/// </summary>
	public class AlignmentGUIRowData
	{
		private readonly AlignmentDocument doc;
		private readonly bool sectionHead;
		private readonly int lIx;
		private readonly int sIx;
		private readonly int tIx;
		public bool Updated;

		public AlignmentGUIRowData(AlignmentDocument doc, bool sectionHead, int lIx, int sIx, int tIx)
		{
			this.doc = doc;
			this.sectionHead = sectionHead;
			this.lIx = lIx;
			this.sIx = sIx;
			this.tIx = tIx;
		}

		public int SIx { get { return sIx; } }

		public int TIx { get { return tIx; } }

		public int LIx { get { return lIx; } }

		public bool SectionHead { get { return sectionHead; } }

		/// <summary>
		/// The grid row of the other end of a cross link; -1 when there is none.
		/// </summary>
		public int CrossPair
		{
			get
			{
				if (lIx == -1 || Type != AlignmentLinkType.CrossLink)
					return -1;
				if (sIx == -1)
					return doc.Links[lIx].SourceIndex != -1 ? doc.GridRowFromSource[doc.Links[lIx].SourceIndex] : -1;
				return doc.Links[lIx].TargetIndex != -1 ? doc.GridRowFromTarget[doc.Links[lIx].TargetIndex] : -1;
			}
		}

		/// <summary>
		/// The link's type; Auto (the grid's "unknown" link, drawn only with a link) when the row has none.
		/// </summary>
		public AlignmentLinkType Type
		{
			get { return lIx == -1 ? AlignmentLinkType.Auto : doc.Links[lIx].Type; }
		}

		public float Confidence
		{
			get { return lIx == -1 ? 0.0f : doc.Links[lIx].Confidence; }
		}

		/// <summary>Setting writes an edited segment back into the document's unit (the row must have one).</summary>
		public Segment SourceSegment
		{
			get { return sIx != -1 ? doc.Source[sIx].Segment : null; }
			set { doc.Source[sIx].Segment = value; }
		}

		public Segment TargetSegment
		{
			get { return tIx != -1 ? doc.Target[tIx].Segment : null; }
			set { doc.Target[tIx].Segment = value; }
		}
	}
}
