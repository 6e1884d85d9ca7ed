namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Container for machine-created reimport arguments.
	/// In fact, it is an extended version of this information created by the server portion of PFM.
	/// </summary>
	public class DocumentReimportInfo
	{
		public readonly string DocumentName, TargetLang, OrigFilePath, SkeletonPath, OrigExportPath;

		/// <summary>
		/// Container for machine-created reimport arguments.
		/// In fact, it is an extended version of this information created by the server portion of PFM.
		/// </summary>
		public DocumentReimportInfo(string documentName, string targetLang, string origFilePath, string skeletonPath, string origExportPath)
		{
			this.DocumentName = documentName;
			this.TargetLang = targetLang;
			this.OrigFilePath = origFilePath;
			this.SkeletonPath = skeletonPath;
			this.OrigExportPath = origExportPath;
		}
	}
}
