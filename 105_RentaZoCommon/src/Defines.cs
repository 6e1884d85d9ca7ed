using System;

namespace RentaZo.Common
{
	public static class Defines
	{
		/// <summary> "My computer" as a URL. </summary>
		public const String MyComputerUrl = "local client";
		/// <summary>
		/// Loaded once from resources in the static constructor; failure there breaks every use of
		/// Defines.
		/// </summary>
		public static readonly String MyComputerLocalized;

		static Defines()
		{
			MyComputerLocalized = Common.RentaZoResourceManager.Instance.GetResFxString("Location.MyComputer");
		}

		public static bool IsMyComputerUrl(string url)
		{
			// Null and empty URLs also count as the local computer, and both names are compared
			// ignoring case.
			return string.Equals(url, MyComputerUrl, StringComparison.InvariantCultureIgnoreCase) || 
				(string.IsNullOrEmpty(url)) || 
				string.Equals(url, MyComputerLocalized, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// The Language Terminal stands in the server lists (147's ServerConnectHelper, 120's dashboard) under this name.
		/// </summary>
		public static bool IsLanguageTerminalUrl(string url)
		{
			return string.Equals(url, "Language Terminal", StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
