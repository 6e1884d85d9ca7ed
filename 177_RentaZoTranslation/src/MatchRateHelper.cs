/*
 * Picks the next row's match rate by checking conditions in a fixed order: propagating first, then
 * previous propagation, then a negative previous commit rate, then the row's translation state,
 * and otherwise the row's own rate.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	public static class MatchRateHelper
	{
		public static int GetNextMatchRate(TranslationRow row, bool propagating, bool previousPropagated, int previousTranslatorCommitMatchRate)
		{
			if (propagating)
			{
				return -200;
			}
			else if (previousPropagated)
			{
				return -100;
			}
			else
			{
				if (previousTranslatorCommitMatchRate < 0)
				{
					return -150;
				}
				else if (row.Decoration.TranslationState == 4000)
				{
					return -300;
				}
				else
				{
					return row.Decoration.MatchRate;
				}
			}
		}
	}
}
