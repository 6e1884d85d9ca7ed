using System.Collections.Generic;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	/// <summary>
	/// Document wrapper for language terminal file
	/// </summary>
	public class DownloadedLTDocument
	{
		public string Path;
		/// <summary>
		/// Created empty, so it can be filled without a null check.
		/// </summary>
		public Dictionary<string, string> LanguageIdMapping = new Dictionary<string, string>();
	}
}
