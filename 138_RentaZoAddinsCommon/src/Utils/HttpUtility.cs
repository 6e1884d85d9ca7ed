namespace RentaZo.Addins.Common.Utils
{
	/// <summary>
	/// Helper class to work with HTTP.
	/// </summary>
	public class HttpUtility
	{
		/// <summary>
		/// Url-encodes the specified text.
		/// </summary>
		/// <param name="text">The text to encode.</param>
		/// <returns>Url-encoded text.</returns>
		public static string UrlEncode(string text)
		{
			return Bridarix.Utils.HttpUtility.UrlEncode(text);
		}
	}
}
