/*
 * Holds one downloaded file's path and a string-to-string language mapping.
 */
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	public class DownloadedLTDocument
	{
		public string Path;
		public Dictionary<string, string> LanguageIdMapping = new Dictionary<string, string>();
	}
}
