using System.Collections;

namespace RentaZo.DocConverters.TTX
{
	/// <summary>
	/// This class is used, when there are more translations for the same label.
	/// </summary>
	public class TranslationsForALabel
	{
		/// <summary>
		/// Holds several source and target translations that share one label.
		/// </summary>
		public string label;
		public ArrayList targets;
		public ArrayList sources;

		public TranslationsForALabel()
		{
			label = string.Empty;
			sources = new ArrayList();
			targets = new ArrayList();
		}
	}
}
