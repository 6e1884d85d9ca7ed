using System.IO;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Stream helper of the older offline termbase download (in no part; written from its caller,
	/// TBDownloader).
	/// </summary>
	internal static class StreamConverter
	{
		/// <summary>
		/// Writes the stream, from its start, into a new temporary file and returns the file's path;
		/// the caller deletes the file.
		/// </summary>
		public static string MemoryStream2TempFile(Stream stream)
		{
			string path = Path.GetTempFileName();
			if (stream.CanSeek)
				stream.Seek(0, SeekOrigin.Begin);
			using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write))
				stream.CopyTo(file);
			return path;
		}
	}
}
