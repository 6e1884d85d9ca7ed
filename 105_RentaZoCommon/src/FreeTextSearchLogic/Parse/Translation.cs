/*
 * Pairs a localized text with its language; the constructor takes the language first.
 */
namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
	public class Translation
	{
		public string Text { get; set; }

		public string Language { get; set; }

		public Translation(string lang, string localizedString)
		{
			Text = localizedString;
			Language = lang;
		}
	}
}
