using System.Linq;

namespace RentaZo.Project.ContentSource
{
	/// <summary>
	/// To hold content informations coming from the CP newcontent notification
	/// Name is the localized name, LocalPath is the path in the local file system
	/// </summary>
	public class NewContentInfo : ContentInfo
	{
		/// <summary>
		/// The target languages of the project from the remote side
		/// </summary>
		public readonly string[] TargetLangCodes;
	
		/// <summary>
		/// Constructs a NewContentInfo from the given parameters
		/// </summary>
		public NewContentInfo(ContentInfo contentInfo, string [] targetLangCodes) : base(contentInfo.ContentId, contentInfo.Version, contentInfo.Name, contentInfo.LocalPath, contentInfo.FilterConfig, contentInfo.ImportEmbeddedObjects, contentInfo.ImportEmbeddedImages)
		{
			// The array is stored as given, not copied, so later changes by the caller show
			// through here.
			this.TargetLangCodes = targetLangCodes;
		}
		
		public NewContentInfo(string contentId,
			string version,
			string name,
			string localPath,
			string[] targetLangCodes,
			string filterConfig,
			bool importEmbeddedObjects,
			bool importEmbeddedImages) : base(contentId, version, name, localPath, filterConfig, importEmbeddedObjects, importEmbeddedImages)
		{
			this.TargetLangCodes = targetLangCodes;
		}

		public override string ToString()
		{
			// string.Join treats a null array as an error, so ToString throws if TargetLangCodes
			// was left null.
			return string.Format("{0}, TargetLangCodes: {1}", base.ToString(), string.Join(",", TargetLangCodes));
		}
	}
}
