using System.IO;
using System.Security.Cryptography;

namespace Bridarix.Utils.Security
{
	/// <summary>
	/// MD5 hashes of files (an image document keeps the hash of its source file).
	/// </summary>
	public static class MD5Helper
	{
		public static byte[] GetMD5HashOfFile(string path)
		{
			using (var md5 = MD5.Create())
			using (var stream = File.OpenRead(path))
				return md5.ComputeHash(stream);
		}
	}
}
