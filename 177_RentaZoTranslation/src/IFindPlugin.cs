/*
 * Defines a plugin whose Trigger receives the TranslationControl to act on.
 */
using RentaZo.Translation;

namespace RentaZo.Translation
{
	public interface IFindPlugin
	{
		void Trigger(TranslationControl translationControl);
	}
}
