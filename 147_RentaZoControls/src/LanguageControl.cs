namespace RentaZo.Controls
{
	/// <summary>
	/// The language drop-down under the name that the newer callers give it (120's RentaZoApp registers it as the
	/// ILanguageControl; 048's, 134's and 209's designers place it): RentaZo.Common's LanguageControl, which the older
	/// callers name, does the work.
	/// </summary>
	public class LanguageControl : RentaZo.Common.LanguageControl
	{
	}
}
