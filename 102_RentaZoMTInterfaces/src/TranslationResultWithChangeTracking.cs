/*
 * Internal TranslationResult extended with the translated Segment for change-tracking sessions.
 */
using RentaZo.CoreStructures;

namespace RentaZo.MTInterfaces
{
    internal class TranslationResultWithChangeTracking : TranslationResult
	{
		public Segment Translation;
	}
}
