/*
 * Pairs formatted text with StartPos, its offset in the segment's final text.
 */
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class NoTagRange
    {
		public readonly int StartPos;
		public readonly FormattedString RangeText;

	    public NoTagRange(int startPos, FormattedString rangeText)
	    {
		    StartPos = startPos;
		    RangeText = rangeText;
	    }
	}
}
