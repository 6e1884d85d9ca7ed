/*
 * Represents alignment rows that pair a source and a target segment of an AlignmentDocument by
 * index, with -1 marking a missing side. The constructor derives the row's LinkType from the
 * optional AlignmentLink and from whether both indices are present. The segment properties read
 * and write through the document's Source and Target collections. SelState is a plain value
 * holding six integers.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Alignment
{
	#region AlignmentRowData

	public class AlignmentRowData {
		public enum LinkType { none, auto, synchro, cross, insertion }

		/// <summary>
		/// Shared instance returned for a missing side, so callers get a Segment instead of null;
		/// every row shares this one object.
		/// </summary>
		public static Segment Dummy = new Segment();

		public bool NeedsUpdate = false;
		LinkType type;
		float confidence;

		AlignmentDocument doc;
		int sIx = -1, tIx = -1;
		int crossPair = -1;

		public AlignmentRowData(AlignmentDocument doc, int ix, int s, int t, RentaZo.Common.AlignmentLink link) {
			// A null link counts as link type 0 with confidence 0.
			AlignmentLinkType linktype = link == null ? 0 : link.Type;
			float linkconfidence = link == null ? 0.0f : link.Confidence;
			this.doc = doc;
			this.sIx = s;
			this.tIx = t;
			if (s != -1 && t != -1) {
				// Only complete pairs record the row index as their cross pair; one-sided rows get
				// -1.
				this.crossPair = ix;
				switch (linktype) {
					case AlignmentLinkType.CrossSegmentLink:
						break;
					case AlignmentLinkType.UnalignedSegment:
						type = LinkType.auto;
						break;
					case AlignmentLinkType.UserDefinedLink:
						type = LinkType.synchro;
						break;
				}
			} else {
				this.crossPair = -1;
				switch (linktype) {
					case AlignmentLinkType.UnalignedSegment:
						type = LinkType.none;
						break;
					case AlignmentLinkType.CrossSegmentLink:
						type = LinkType.insertion;
						break;
				}
			}
			this.confidence = linkconfidence;
		}

		public void MakePair(int other) {
			// Fills the source side if it is empty, otherwise writes the target side, replacing
			// any target index already set.
			if (sIx == -1) sIx = other;
			else tIx = other;
		}

		public int SIx { get { return sIx; } }
		public int TIx { get { return tIx; } }
		public int CrossPair { get { return crossPair; } set { crossPair = value; } }
		public LinkType Type { get { return type; } set { type = value;} }
		public float Confidence { get { return confidence; } }

		public Segment SourceSegment {
			get {
				if (sIx != -1) return doc.Source[sIx];
				return Dummy;
			}
			set {
				doc.Source[sIx] = value;
			}
		}
		public Segment TargetSegment {
			get {
				if (tIx != -1) return doc.Target[tIx];
				return Dummy;
			}
			set {
				doc.Target[tIx] = value;
			}
		} 
	}
	#endregion	// AlignmentRowData

	#region SelState

	public struct SelState {
		public int sa, sb, si, ta, tb, ti;
		public SelState(int sa, int sb, int si, int ta, int tb, int ti) {
			this.sa = sa; this.sb = sb; this.si = si;
			this.ta = ta; this.tb = tb; this.ti = ti;
		}
	}
	#endregion	// SelState
}
