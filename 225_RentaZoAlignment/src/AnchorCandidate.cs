/*
 * Holds parallel lists of source and target text unit indices and positions for an anchor
 * candidate, plus one text-and-position pair.
 */
using System.Collections;

namespace RentaZo.Alignment
{
	/// <summary>
	/// Summary description for AnchorCandidate.
	/// </summary>
	public class AnchorCandidate
	{
		public ArrayList STextUnitIndexV = new ArrayList();
		public ArrayList TTextUnitIndexV = new ArrayList();
		public ArrayList SPositionV      = new ArrayList();
		public ArrayList TPositionV      = new ArrayList();
	}

	public class AnchorCandidatePoint
	{
		public string Text;
		public int    Position;
	}
}
