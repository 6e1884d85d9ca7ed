using System.Security.Cryptography;
using System.Text;

namespace Bridarix.Utils
{
	/// <summary>
	/// Hashing helpers.
	/// </summary>
	public static class CryptoHelper
	{
		/// <summary>
		/// The hash a password is stored and compared by: SHA-256 of its UTF-8 bytes, as hex text.
		/// </summary>
		public static string HashPassword(string password)
		{
			using (var sha = SHA256.Create())
			{
				var sb = new StringBuilder();
				foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(password)))
					sb.Append(b.ToString("X2"));
				return sb.ToString();
			}
		}
	}
}
