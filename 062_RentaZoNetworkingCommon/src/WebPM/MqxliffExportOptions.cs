/*
 * Holds four fixed flags for an Mqxliff export, set once in the constructor in the order skeleton,
 * preview, major versions, compressed; DocumentExportOptions takes it to select Mqxliff mode.
 */
using System;

namespace RentaZo.Networking.Common.WebPM
{
	[Serializable]
	public class MqxliffExportOptions
	{
		public readonly bool IncludeSkeleton;
		public readonly bool IncludePreview;
		public readonly bool IncludeMajorVersions;
		public readonly bool SaveCompressed;
		public MqxliffExportOptions(bool includeSkeleton, bool includePreview, bool includeMajorVersions, bool saveCompressed)
		{
			IncludeSkeleton = includeSkeleton;
			IncludePreview = includePreview;
			IncludeMajorVersions = includeMajorVersions;
			SaveCompressed = saveCompressed;
		}
	}
}
