/*
 * Shared base holding a formatting range and the start and end attribute names that subclasses
 * serialize.
 */
using Bridarix.Utils;

namespace RentaZo.DocConverters.MuLiDelimited;

internal abstract class FormattingRangeBase
{
	protected const string StartAttribute = "start";

	protected const string EndAttribute = "end";

	public readonly IntRange Range;

	public FormattingRangeBase(IntRange range)
	{
		Range = range;
	}
}
