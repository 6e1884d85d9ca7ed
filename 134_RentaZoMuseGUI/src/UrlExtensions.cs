using RentaZo.Common;

namespace RentaZo.Muse.GUI
{
	/// <summary>
	/// The "is this the local computer" question asked of a URL string, as the Muse list and the Muse
	/// properties dialog ask it (written from those callers; no part holds it). Same answer as
	/// Defines.IsMyComputerUrl: null, empty, "local client" and the localized name all count as local.
	/// </summary>
	internal static class UrlExtensions
	{
		public static bool IsMyComputerUrl(this string url)
		{
			return Defines.IsMyComputerUrl(url);
		}
	}
}
