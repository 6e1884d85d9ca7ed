using System.IO;
using Bridarix.Utils;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its callers (the local copy sync jobs, the server document import and HTML export jobs; no part holds it):
	/// a read-write file stream on a temporary file that is deleted when the stream is closed.
	/// </summary>
	public class TempFileStream : FileStream
	{
		private TempFileStream(string path, FileAccess access)
			: base(path, FileMode.Create, access, FileShare.None, 4096, FileOptions.DeleteOnClose)
		{
		}

		public static TempFileStream Create(string path)
		{
			return Create(path, FileAccess.ReadWrite);
		}

		public static TempFileStream Create(FileAccess access)
		{
			return Create(TempPathHelper.GetTempFileNameC(), access);
		}

		public static TempFileStream Create(string path, FileAccess access)
		{
			return new TempFileStream(path, access);
		}
	}
}
