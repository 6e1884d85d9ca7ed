using System;
using System.Security.Cryptography;

namespace Bridarix.Utils.WsApi
{
	/// <summary>
	/// Makes the API keys of the server's web service interface: 32 random bytes as 64 hexadecimal digits.
	/// (In no part of the first commit: written from its callers, WsIfConfigurationContentControl and
	/// ApiKeyChangeConfirmForm.)
	/// </summary>
	public static class ApiKeyhelper
	{
		public static string GenerateApiKey()
		{
			byte[] bytes = new byte[32];
			using (var random = new RNGCryptoServiceProvider())
			{
				random.GetBytes(bytes);
			}
			return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
		}
	}

	/// <summary>String helpers of the web service interface page. (In no part of the first commit: written from its caller.)</summary>
	public static class WsApiStringExtensions
	{
		/// <summary>The text without the given prefix (compared as comparison says), or the text itself if it does not start with it.</summary>
		public static string TrimStart(this string text, string prefix, StringComparison comparison)
		{
			return text != null && text.StartsWith(prefix, comparison) ? text.Substring(prefix.Length) : text;
		}
	}
}
