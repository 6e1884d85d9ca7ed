/*
 * Holds an opening and a closing ODTElement as one pair whose members cannot be reassigned.
 */
using System;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class OpenCloseTagPair
	{
		internal ODTElement OpenTag { get; private set; }
		internal ODTElement CloseTag { get; private set; }

		public OpenCloseTagPair(ODTElement openTag, ODTElement closeTag)
		{
			OpenTag = openTag;
			CloseTag = closeTag;
		}
	}
}
