using System;

namespace RentaZo.CP.Common.ContentInterface
{
	/// <summary>
	/// Result of an export: the uploaded file's GUID along with its version and import options.
	/// </summary>
	public class ExportResultInfo
	{
		public Guid FileGuid;
		public string Version;
		public string FilterConfig;
		public bool ImportEmbeddedObjects;
		public bool ImportEmbeddedImages;
	}
}
