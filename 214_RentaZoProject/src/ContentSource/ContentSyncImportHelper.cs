/*
 * Base for importers that apply sync results: subclasses delete removed documents, import new
 * content and reimport changed content. The helpers here turn content descriptions into
 * CpImportSetting objects. An item gets a setting only when it has a filter config, template
 * settings, or a file extension among the supported types. The ForSupportedFiles methods run
 * without a template and record the local paths of items left out in FilesWithAnUnsupportedType.
 * Before going into a setting, filter configs have their header stripped and resource blocks are
 * cut out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RentaZo.Common.ResFx;
using RentaZo.Project.ImportExport;
using RentaZo.DocConverterFramework;
using RentaZo.Common.Job;

namespace RentaZo.Project.ContentSource
{
	public abstract class ContentSyncImportHelper
	{
		protected IJob embeddingJob;

		protected ContentSourceImportResult result = new ContentSourceImportResult();

		/// <summary>
		/// The helpers here only append to this list, so paths accumulate across calls.
		/// </summary>
		public List<string> FilesWithAnUnsupportedType = new List<string>();

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <value>
		/// The result.
		/// </value>
		public ContentSourceImportResult Result
		{
			get { return this.result; }
		}

		public ContentSyncImportHelper(IJob embeddingJob)
		{
			this.embeddingJob = embeddingJob;
		}
		/// <summary>
		/// Deletes the removed content.
		/// </summary>
		/// <param name="removedDocs">The removed docs.</param>
		public abstract void DeleteRemovedContent(Guid[] removedDocs);

		/// <summary>
		/// Imports the new content.
		/// </summary>
		/// <param name="newContentInfos">The new content infos.</param>
		/// <returns></returns>
		public abstract NewContentInfo[] ImportNewContent(NewContentInfo[] newContentInfos);

		/// <summary>
		/// Reimports the changed content.
		/// </summary>
		/// <param name="changedContentInfos">The changed content infos.</param>
		public abstract void ReimportChangedContent(ChangedContentInfo[] changedContentInfos);

		/// <summary>
		/// Gets the import and reimport settings for supported files.
		/// </summary>
		/// <param name="newContentInfos">The new content infos.</param>
		/// <param name="changedContentInfos">The changed content infos.</param>
		/// <returns></returns>
		protected IEnumerable<CpImportSetting> getImportAndReimportSettingsForSupportedFiles(NewContentInfo[] newContentInfos, ChangedContentInfo[] changedContentInfos)
		{
			var importSettings = this.getImportSettingsForSupportedFiles(newContentInfos);
			var reimportSettings = this.getReimportSettingsForSupportedFiles(changedContentInfos);
			// Union drops settings that compare equal and keeps import settings ahead of reimport
			// settings.
			return importSettings.Union(reimportSettings);
		}

		protected IEnumerable<CpImportSetting> getImportSettings(IEnumerable<NewContentInfo> contentInfos,
			ProjectTemplateFilterConfigHelperBase templateConfigHelper)
		{
			// Supported types are patterns of the form "*" plus an extension, matched below
			// without regard to case, so "Report.DOCX" matches "*.docx".
			var supportedFileTypes = DocumentConverterFactory.GetAllSupportedFileTypes(true, true);
			foreach (var contentInfo in contentInfos)
			{
				ProjectTemplateDocumentImportSettings importSettings = null;
				if (templateConfigHelper != null)
				{
					// The content id serves as the template's filter config item id.
					importSettings = templateConfigHelper.GetImportSettings(contentInfo.ContentId /*filterConfigItemID*/, null /*documentGuidMap*/);
				}
				// An item with no filter config, no template settings and no supported extension
				// gets no setting and is silently skipped here.
				if (contentInfo.FilterConfig != null || importSettings != null || supportedFileTypes.Any(
					f => f.Equals(string.Format("*{0}", Path.GetExtension(contentInfo.Name)), StringComparison.InvariantCultureIgnoreCase)))
				{
					// When template settings exist, they win: filter config and resource
					// information are left null, and the embedded object and image flags come from
					// the template. Otherwise all of these come from the content item.
					yield return new CpImportSetting(contentInfo.LocalPath,
						CoreStructures.CpPathHelper.GetImportPath(contentInfo.ContentId, contentInfo.Version),
					 contentInfo.Name, contentInfo.TargetLangCodes.ToList(),
					 importSettings != null ? null : getFilterConfig(contentInfo.FilterConfig),
					 importSettings != null ? null : getResourceInformation(contentInfo.FilterConfig),
					 importSettings != null ? importSettings.ImportEmbeddedObjects : contentInfo.ImportEmbeddedObjects,
					 importSettings != null ? importSettings.ImportEmbeddedImages : contentInfo.ImportEmbeddedImages);
				}
			}
		}

		protected List<CpImportSetting> getImportSettingsForSupportedFiles(NewContentInfo[] newContentInfos)
		{
			var importSettings = this.getImportSettings(newContentInfos, null).ToList();
			// An item counts as unsupported when no produced setting has its local path; the
			// template is null here, so only the filter config or the extension can qualify an
			// item.
			this.FilesWithAnUnsupportedType.AddRange(newContentInfos.Where(ci => !importSettings.Any(s => ci.LocalPath == s.LocalPath)).Select(ci => ci.LocalPath));
			return importSettings;
		}

		protected IEnumerable<CpImportSetting> getReimportSettings(IEnumerable<ChangedContentInfo> contentInfos,
			ProjectTemplateFilterConfigHelperBase templateConfigHelper)
		{
			// Mirrors getImportSettings for changed content, and also passes the item's document
			// Guids into each setting.
			var supportedFileTypes = DocumentConverterFactory.GetAllSupportedFileTypes(true, true);
			foreach (var contentInfo in contentInfos)
			{
				ProjectTemplateDocumentImportSettings importSettings = null;
				if (templateConfigHelper != null)
				{
					importSettings = templateConfigHelper.GetImportSettings(contentInfo.ContentId /*filterConfigItemID*/, null /* documentGuidMap*/);
				}
				if (contentInfo.FilterConfig != null || importSettings != null || supportedFileTypes.Any(
					f => f.Equals(string.Format("*{0}", Path.GetExtension(contentInfo.Name)), StringComparison.InvariantCultureIgnoreCase)))
				{
					yield return new CpImportSetting(contentInfo.LocalPath,
					 CoreStructures.CpPathHelper.GetImportPath(contentInfo.ContentId, contentInfo.Version),
					 contentInfo.Name, contentInfo.DocumentGuids, contentInfo.TargetLangCodes.ToList(),
					 importSettings != null ? null : getFilterConfig(contentInfo.FilterConfig),
					 importSettings != null ? null : getResourceInformation(contentInfo.FilterConfig),
					 importSettings != null ? importSettings.ImportEmbeddedObjects : contentInfo.ImportEmbeddedObjects,
					 importSettings != null ? importSettings.ImportEmbeddedImages : contentInfo.ImportEmbeddedImages);
				}
			}
		}

		protected List<CpImportSetting> getReimportSettingsForSupportedFiles(ChangedContentInfo[] changedContentInfos)
		{
			var reimportSettings = this.getReimportSettings(changedContentInfos, null).ToList();
			// Same unsupported-path bookkeeping as for new content, keyed on local path.
			this.FilesWithAnUnsupportedType.AddRange(changedContentInfos.Where(ci => !reimportSettings.Any(s => ci.LocalPath == s.LocalPath)).Select(ci => ci.LocalPath));
			return reimportSettings;
		}

		private string getResourceInformation(string resourceInformation)
		{
			if (string.IsNullOrEmpty(resourceInformation))
			{
				return null;
			}
			// Returns null unless both tags occur. Otherwise it returns the text from the first
			// "<Resource>" through the end of the first "</Resource>", tags included, so
			// "a<Resource>x</Resource>b" gives "<Resource>x</Resource>".
			if (!resourceInformation.Contains("<Resource>") || !resourceInformation.Contains("</Resource>"))
			{
				return null;
			}
			var resourceStart = resourceInformation.IndexOf("<Resource>");
			var resourceEnd = resourceInformation.IndexOf("</Resource>") + "</Resource>".Length;

			var result = resourceInformation.Substring(resourceStart, resourceEnd - resourceStart);
 			return resourceInformation = result;
		}

        private string getFilterConfig(string filterConfigXml)
        {
            if (string.IsNullOrEmpty(filterConfigXml))
            {
                return null;
            }

            // The text is written into a memory stream so that the resource manager can move past
            // its header and the remainder can be read back as the filter config.
            using (Stream filterConfigStream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(filterConfigStream))
                {
                    writer.Write(filterConfigXml);
                    writer.Flush();
                    // Rewinding is needed because writing leaves the position at the end; the
                    // header skip and the read must start from the beginning.
                    filterConfigStream.Seek(0, SeekOrigin.Begin);
                    ResourceManager.Instance.SetPositionAfterHeaderInStream(filterConfigStream, false); // set the position after header in the stream
                    using (StreamReader reader = new StreamReader(filterConfigStream))
                    {
                        filterConfigXml = reader.ReadToEnd();
                    }
                }
            }

            // Null or empty input gives null; otherwise the result is the text after the header.
            return filterConfigXml;
        }
	}
}
