/*
 * Gives each language element an ID and Priority, settable only by subclasses.
 */
namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	public abstract class LanguageElement
	{
		public string ID { get; protected set; }

		public int Priority { get; protected set; }
	}
}
