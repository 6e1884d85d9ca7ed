using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
				return HashBytesToString(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
		}

		public static List<string> SortFilePathsForHashing(IEnumerable<string> filePaths)
		{
			return filePaths.OrderBy(p => p, StringComparer.OrdinalIgnoreCase).ToList();
		}

		/// <summary>
		/// One hash over the contents of the files, in the given order.
		/// </summary>
		public static byte[] HashFiles(HashAlgorithm hashAlgorithm, IEnumerable<string> filePaths)
		{
			foreach (string path in filePaths)
			{
				byte[] bytes = File.ReadAllBytes(path);
				hashAlgorithm.TransformBlock(bytes, 0, bytes.Length, null, 0);
			}
			hashAlgorithm.TransformFinalBlock(new byte[0], 0, 0);
			return hashAlgorithm.Hash;
		}

		/// <summary>
		/// The hash as upper-case hex text.
		/// </summary>
		public static string HashBytesToString(byte[] hash)
		{
			return BitConverter.ToString(hash).Replace("-", string.Empty);
		}

		/// <summary>
		/// Bytes as upper-case hex text (the form of a certificate thumbprint).
		/// </summary>
		public static string ByteArrayToHexString(byte[] bytes)
		{
			return HashBytesToString(bytes);
		}
	}
}
