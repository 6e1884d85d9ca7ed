using System;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// Structure representing a text unit in a document.
	/// </summary>
	public class TextUnit
	{
		/// <summary>0-based index.</summary>
		public int Index;
		/// <summary>
		/// Length and NoPrevUnit are plain fields with no validation; the alignment code sets them.
		/// </summary>
		public int Length;
		public bool NoPrevUnit;
		
		public List<AnchorCandidatePoint> AnchorCandidatePoints = new List<AnchorCandidatePoint>();
		public List<Anchor> Anchors = new List<Anchor>();
	}
}
