namespace RentaZo.Controls
{
	/// <summary>
	/// The language drop-down under the name that the newer callers give it (120's RentaZoApp registers it as the
	/// ILanguageControl; 048's, 134's and 209's designers place it): RentaZo.Common's LanguageControl, which the older
	/// callers name, does the work.
	/// </summary>
	public class LanguageControl : RentaZo.Common.LanguageControl
	{
		/// <summary>
		/// Whether choosing the separator line between the preferred languages and the rest raises SelectedLanguageChanged
		/// (022's, 048's, 197's and 209's designers set it). The list this control fills has no such line yet.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool SendSelectedChangedEventIfLangSeparatorIsSelected { get; set; }

		/// <summary>
		/// Whether the user's preferred languages are offered above the others (set by the same designers). The list this
		/// control fills offers the languages in the order it is given them.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool SupportPreferredLanguages { get; set; }
	}
}
