/*
 * Describes one content item with its size and its target languages, which can be given as an
 * array or as one comma-separated string.
 */
using System;

namespace RentaZo.Project.ContentSource
{
	public class ContentLangInfo
	{
		public string ContentId;

		public string Version;

		public string Name;

		public int Size;

		public string[] TargetLangCodes;

		public ContentLangInfo(string contentId, string version, string name, int size, string[] targetLangCodes)
		{
			this.ContentId = contentId;
			this.Version = version;
			this.Name = name;
			this.Size = size;
			this.TargetLangCodes = targetLangCodes;
		}

		public ContentLangInfo(string contentId, string version, string name, int size, string targetLangCodes)
		{
			this.ContentId = contentId;
			this.Version = version;
			this.Name = name;
			this.Size = size;
			// Splits on commas without trimming, so "en,de" gives two codes but "en, de" gives "
			// de" with a leading space; an empty string gives one empty code, and null throws.
			this.TargetLangCodes = targetLangCodes.Split(new char[]
			{
				','
			});
		}
	}
}
