using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// The file-hashing members CustomCodeExecutionSettings calls on Bridarix.Utils.CryptoHelper (033), which
	/// does not hold them; they belong there once 033 takes them.
	/// </summary>
	internal static class CryptoHelper
	{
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

		public static string HashBytesToString(byte[] hash)
		{
			return BitConverter.ToString(hash).Replace("-", string.Empty);
		}
	}
}
