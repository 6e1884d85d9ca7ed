/*
 * Holds an inline tag together with its order number, its pair status and a reference to its
 * partner tag, plus a flag for whether it was inserted.
 */
using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.Addins.Common.Utils
{
	internal class NumberedInlineTag
	{
		public enum PairStatus
		{
			HasNoPair,
			HasPair,
			Empty,
		}

		public int OrderNumber;
		public InlineTag InlineTag;
		public PairStatus Status;
		public NumberedInlineTag TagPair;
		public bool AlreadyInserted;

		public NumberedInlineTag(int orderNumber, InlineTag inlineTag, PairStatus pairStatus)
		{
			OrderNumber = orderNumber;
			InlineTag = inlineTag;
			Status = pairStatus;
		}
	}
}
