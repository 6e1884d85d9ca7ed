/*
 * Holds plain descriptions of content items. ContentInfo is a read-only record of one item and its
 * import options. ChangedContentInfo extends NewContentInfo with the Guids of the documents that
 * belong to the item. ConnectionHeaderInfo carries a connection's settings.
 */
using System;

namespace RentaZo.Project.ContentSource
{
	public class ChangedContentInfo : NewContentInfo
	{
		public readonly Guid[] DocumentGuids;
		public ChangedContentInfo(string contentId, string version, string name, string localPath, Guid[] documentGuids, string[] targetLangCodes, string filterConfig, bool importEmbeddedObjects, bool importEmbeddedImages)
			: base(contentId, version, name, localPath, targetLangCodes, filterConfig, importEmbeddedObjects, importEmbeddedImages)
		{
			this.DocumentGuids = documentGuids;
		}
		/// <summary>
		/// Copies each field of an existing ContentInfo but takes the target languages and document
		/// Guids from the caller; contentInfo must not be null, because its fields are read in the
		/// base call.
		/// </summary>
		public ChangedContentInfo(ContentInfo contentInfo, Guid[] documentGuids, string[] targetLangCodes)
			: base(contentInfo.ContentId, contentInfo.Version, contentInfo.Name, contentInfo.LocalPath, targetLangCodes, contentInfo.FilterConfig, contentInfo.ImportEmbeddedObjects, contentInfo.ImportEmbeddedImages)
		{
			this.DocumentGuids = documentGuids;
		}
	}
	/// <summary>
	/// Connection settings without a content list; ConnectionContentInfo has the same fields plus
	/// the Content array.
	/// </summary>
	public class ConnectionHeaderInfo
	{
		public string Name;

		public string Description;

		public string[] TargetLangsInProject;

		public UpdateMethod UpdateMethod;

		public string FilterConfigXML;

		public string FilterConfigVersion;
	}
	public class ContentInfo
	{
		public readonly string ContentId;
		public readonly string Version;
		public readonly string Name;
		public readonly string LocalPath;
		public readonly string FilterConfig;
		public readonly bool ImportEmbeddedObjects;
		public readonly bool ImportEmbeddedImages;

		public ContentInfo(string contentId, string version, string name, string localPath, string filterConfig, bool importEmbeddedObjects, bool importEmbeddedImages)
		{
			this.ContentId = contentId;
			this.Version = version;
			this.Name = name;
			this.FilterConfig = filterConfig;
			this.LocalPath = localPath;
			this.ImportEmbeddedObjects = importEmbeddedObjects;
			this.ImportEmbeddedImages = importEmbeddedImages;
		}

		/// <summary>
		/// Long filter configs are shortened for logging: a 120-character config prints as its
		/// first 50 characters plus "...", while a 99-character one prints whole; a null path or
		/// config prints as "null".
		/// </summary>
		public override string ToString()
		{
			return string.Format("ContentId: {0}, Version: {1}, Name: {2}, LocalPath: {3}, FilterConfig: {4}", new object[]
			{
				this.ContentId,
				this.Version,
				this.Name,
				this.LocalPath ?? "null",
				(this.FilterConfig == null) ? "null" : ((this.FilterConfig.Length < 100) ? this.FilterConfig : (this.FilterConfig.Substring(0, 50) + "..."))
			});
		}
	}
}
