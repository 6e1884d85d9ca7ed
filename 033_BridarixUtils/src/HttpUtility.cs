using System.Net;

namespace Bridarix.Utils
{
	/// <summary>
	/// Helper class to work with HTTP.
	/// </summary>
	public static class HttpUtility
	{
		/// <summary>
		/// Url-encodes the specified text: "a#b c" gives "a%23b+c".
		/// </summary>
		public static string UrlEncode(string text)
		{
			return WebUtility.UrlEncode(text);
		}
	}
}
