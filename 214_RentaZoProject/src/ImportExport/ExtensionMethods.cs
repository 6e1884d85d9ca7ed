using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ImportExport
{
	/// <summary>
	/// Extension methods specific to the ImportExport namespace.
	/// </summary>
	public static class ExtensionMethods
	{
		/// <summary>
		/// Transform documents into document matches for reimport, suitable for a LocalImportTask.
		/// </summary>
		public static IEnumerable<DocumentMatchForReimport> GetDocumentMatchesForReimport
		(
			this IEnumerable<ServerProjectTranslationDocInfo2> docs, 
			string sourceFile, 
            IReimportConfigProvider reimportFilterConfigHelper,
			bool fallbackToNameCheck = false
		)
		{
			// The query runs lazily, so Count() below and the grouping each enumerate docs again.
			var matchingDocAndSubtitleDocs = from doc in docs
											 where doc.SourceFilePath != null && doc.SourceFilePath.Equals(sourceFile, StringComparison.InvariantCultureIgnoreCase)
											 where !doc.PackageId.HasValue // Exclude docs from packages because we want to re-import the source file,
																			// and not the files from or for back-translation packages.
											 select doc;

			// The name fallback does not exclude package documents, unlike the path match above.
			if (fallbackToNameCheck && matchingDocAndSubtitleDocs.Count() == 0)
			{
				// Some subtitle document and "header" CSV documents can have a source filepath not matching the source file
				// for reimporting. In that case we fall back to checking the name of the doc.
				matchingDocAndSubtitleDocs = from doc in docs
											 where doc.Name != null
											   && doc.Name.Equals(sourceFile, StringComparison.InvariantCultureIgnoreCase)
											 select doc;
			}

			// The second ordering replaces the version order instead of refining it, so groups end
			// up ordered by the last change of their first document. Within a group, the first
			// document stands for the whole group.
			var docsGroupedByMultidocGroup = matchingDocAndSubtitleDocs
				.GroupBy(doc => doc.DocumentInfo.StaticInfo.MultiDocGroupId)										// Group split (but not .sdlxliff) files together.
				.OrderBy(doc => doc.First().MajorVersion * 1000 + doc.First().MinorVersion)							// Order by version, then by last change,
				.OrderByDescending(doc => doc.First().DocumentInfo.LastChanged);									// so we get the latest version of the latest file.

			// Each multidoc group becomes one match carrying the distinct target languages of all
			// its documents.
			var results = from doc in docsGroupedByMultidocGroup
						  select new DocumentMatchForReimport(
							doc.First().DocumentGuid,
							doc.First().Name,
							doc.First().DocumentInfo.SourceFilePath,
							doc.First().DocumentInfo.StaticInfo.MultiDocGroupId,
							doc.First().DocumentInfo.StaticInfo.LangIndependentGroupId,
							doc.Select(x=>x.TargetLangCode).Distinct().ToArray(),
							false,
                            reimportFilterConfigHelper
							);

			return results;
		}

		/// <summary>
		/// Transform documents into document matches for reimport, suitable for an import task of an embedded document in a parent. Requires a parent import task
		/// to determine what docs should be loaded.
		/// </summary>
		public static IEnumerable<DocumentMatchForReimport> GetDocumentMatchForEmbeddedReimport
			(this IEnumerable<ServerProjectTranslationDocInfo2> docs, 
			ImportTask embeddedImportTask, 
			ImportTask parentImportTask,
            IReimportConfigProvider reimportFilterConfigHelper)
		{
			// First, find the documents of the parent, then their children whose source file path matches the embedded import task's DocumentRelativePath.
			// The matching children are grouped by their multidoc group.

			var results = from doc in docs
						  where ImportTaskExtensions.GetTranslationDocAspect(parentImportTask).MatchesForReimport.Any(m => m.MultiDocGroupId == doc.DocumentInfo.StaticInfo.MultiDocGroupId) // The doc is the parent - we did find it in the parent import task as a match.
						  let parent = doc
						  from possibleChild in docs
						  where possibleChild.DocumentInfo.StaticInfo.ParentDocumentBirthId == parent.DocumentInfo.StaticInfo.BirthId && possibleChild.SourceFilePath.Equals(embeddedImportTask.ImportOptions.DocumentRelativePath, StringComparison.InvariantCultureIgnoreCase)
						  group possibleChild by possibleChild.DocumentInfo.StaticInfo.MultiDocGroupId into childGroup
						  select new DocumentMatchForReimport(childGroup.First().DocumentGuid, childGroup.First().Name, childGroup.First().DocumentInfo.SourceFilePath, childGroup.First().DocumentInfo.StaticInfo.MultiDocGroupId, childGroup.First().DocumentInfo.StaticInfo.LangIndependentGroupId, childGroup.Select(x => x.TargetLangCode).Distinct().ToArray(), false, reimportFilterConfigHelper);

			return results;
		}

        /// <summary>
        /// Whether this export mode requires skeletons.
        /// </summary>
        public static bool ExportModeRequiresSkeletons(this ExportModes exportMode, ExportControllerOptions options)
        {
            // These modes are built without skeletons.
            if (exportMode == ExportModes.TwoColumnRTF || exportMode == ExportModes.TableDocx)
                return false;
            if (exportMode == ExportModes.XLIFF && !options.BilingOptions.Xliff.IncludeSkeleton)
                return false;
            return true;
        }

        /// <summary>
        /// Whether this export mode can work with skeletons that were stripped down to remove duplicate content
        /// for improved performance and use less hard drive space for extended periods (like for backtranslation).
        /// </summary>
        public static bool ExportModeCanWorkWithReducesSkeletons(this ExportModes exportMode, ExportControllerOptions options)
        {
            // Reduced skeletons only fail for XLIFF when the skeleton is embedded in the output.
            if (exportMode == ExportModes.XLIFF && options.BilingOptions.Xliff.IncludeSkeleton)
                return false;
            return true;
        }

        /// <summary>
        /// Specifies if this export mode requires a preview.
        /// </summary>
        /// <param name="exportMode"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static bool ExportModeRequiresPreview(this ExportModes exportMode, ExportControllerOptions options)
        {
            if (exportMode == ExportModes.XLIFF && options.BilingOptions.Xliff.IncludePreview)
                return true;
            return false;
        }

        /// <summary>
        /// Specifies if this export mode requires the version store in the background.
        /// </summary>
        /// <param name="exportMode"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static bool ExportModeRequiresVersionStore(this ExportModes exportMode, ExportControllerOptions options)
        {
            // The version store is needed only when XLIFF exports major or minor version history.
            if (exportMode == ExportModes.XLIFF)
            {
                if (options.BilingOptions.Xliff.ExportMajorVersionHistory
                    || options.BilingOptions.Xliff.ExportMinorVersionHistory)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
