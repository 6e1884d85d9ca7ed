using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;

using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Translation;
using RentaZo.Translation.Versioning;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Takes a legacy document to a current document,
	/// intended for use only on document migration.
	/// </summary>
	public static class DocumentMigrator
	{
		/// <summary>
		/// Upgrades the input parameters to a <see cref="TranslationDocumentCore"/> instance and a <see cref="TagDefinition"/> instance.
		/// </summary>
		public static TranslationDocumentCore MigrateDocument(LegacyTranslationDocData legacyData, DocumentInfo docInfo, string newProjectDir, string projectDirForVersions, out TagDefinition tagDef, ViewMemberDocumentContainer viewsSourceDocuments, bool sourceIsRtl, bool targetIsRtl)
		{
			// Filled by each call to UpgradeTranslationRowCollection, and overwritten again by
			// every version loaded below, so the current document's table must be saved before the
			// version loop runs.
			LabelTransformationDictionary tableToFill;
			TranslationDocumentCore newData = new TranslationDocumentCore(docInfo, LegacyMigrater.UpgradeTranslationRowCollection(legacyData, out tableToFill, sourceIsRtl, targetIsRtl, true, true), viewsSourceDocuments);
			// We want the current version to be saved to file, and we want the preview data to be converted as well.
			newData.FullSaveNeeded = true;

			string newDocDir = docInfo.GetDocumentStorageDirectoryPath(newProjectDir);
			string newPreviewDir = docInfo.GetPreviewDirectoryPath(newProjectDir);

			// These documents get no extractable skeleton: no skeleton flag, the TTX or Transit
			// filters, a missing legacy configuration, or a chained converter. Such documents keep
			// an empty storage directory and lose any preview directory.
			if (!docInfo.HasSkeleton || docInfo.FilterName == "RentaZo.DocConverters.TTX.TTXConverter" || docInfo.FilterName == "RentaZo.DocConverters.StarTransit.TransitConverter" || legacyData.commonConfiguration == null || legacyData.commonConfiguration.ConverterName == "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
			{
				// we must create an empty skeleton dir to mark that the document does not have an extractible skeleton
				if (Directory.Exists(newDocDir))
				{
					IOHelper.DeleteDirectoryRetry(newDocDir, true);
				}

				// The empty directory is the marker itself, so it has to exist even when nothing
				// is written into it.
				Directory.CreateDirectory(newDocDir);
				// No preview directory
				if (Directory.Exists(newPreviewDir))
				{
					IOHelper.DeleteDirectoryRetry(newPreviewDir, true);
				}
			}
			else
			{
				// We save the doc version and cont extension data of the lab tags (AKA tableToFill)
				// and the old config file, and the previews.
				tableToFill.Save(newDocDir, "LabConversionTable.dat");
				// Create truncates any existing doc.config, so no trailing bytes of an older,
				// longer file remain after the new content.
				using (Stream s = new FileStream(Path.Combine(newDocDir, "doc.config"), FileMode.Create))
				{
					legacyData.commonConfiguration.SaveDataContent(s);
				}

				// Paths of storage files: v8.2-and-older: target.mrd and reference.mrd; current vesion: doc.mrd and reference.mrd.
				// Older ETX docs (up to 8.0): source.mrd, and no old bitmap folder.
				// We need to rename them for the migration, because otherwise the NextUniquePreviewFileName() function screws up the
				// naming of the new bitmaps.
				string targetMrdFilePath = Directory.GetFiles(newDocDir, "*.mrd").FirstOrDefault(f => !string.Equals(Path.GetFileName(f), "reference.mrd", StringComparison.OrdinalIgnoreCase));
				// Only the first file of each extension is renamed. The reference store keeps its
				// name, since it is reference.mrd in both layouts.
				if (targetMrdFilePath != null) IOHelper.MoveFileRetry(targetMrdFilePath, Path.Combine(Path.GetDirectoryName(targetMrdFilePath), "doc.mrd"));
				string targetMedFilePath = Directory.GetFiles(newDocDir, "*.med").FirstOrDefault();
				if (targetMedFilePath != null) IOHelper.MoveFileRetry(targetMedFilePath, Path.Combine(Path.GetDirectoryName(targetMedFilePath), "doc.med"));
				string targetIedFilePath = Directory.GetFiles(newDocDir, "*.ied").FirstOrDefault();
				if (targetIedFilePath != null) IOHelper.MoveFileRetry(targetIedFilePath, Path.Combine(Path.GetDirectoryName(targetIedFilePath), "doc.ied"));

				// Runs after the renames so that the preview converter sees the storage files
				// under their current names.
				PreviewConverter.ConvertPreviewFiles(newPreviewDir, tableToFill);
			}

			// Now for the tagdefinition... 
			if (legacyData.commonConfiguration == null)
			{
				// For simple text files.
				tagDef = new TagDefinition(new List<TagDefinitionElement>(), true, true, true, false, false, null, null, false, false, null);
			}
			else
			{
				// The null-configuration case above gets an empty tag definition. Here the filter
				// name picks the upgrade path.
				tagDef = LegacyMigrater.UpgradeTagDefinitions(legacyData.commonConfiguration, docInfo.FilterName);
			}

			// We're done, if there's no version data.
			try
			{
				// Any exception in the version migration is caught below and leaves the document
				// without version history rather than failing the migration.
				if (legacyData.DocVersion != null)
				{
					TranslationDocumentCore lastVersionDocument = null;
					// Kept as a fallback before LoadMinorVersion is called for each stored
					// version.
					legacyData.fallBackDocVersion = legacyData.DocVersion;
					// Major versions run from 1 up to and including the current one. For example,
					// a current major of 3 replays versions 1, 2 and 3, each one followed by its
					// minor versions.
					for (int major = 1; major <= legacyData.DocVersion.MajorVersion; major++)
					{
						// Minor 0 is the base snapshot of each major version.
						LegacyTranslationDocData lastLoadedVersion = legacyData.LoadMinorVersion(projectDirForVersions, major, 0);
						// A missing snapshot is treated as an incomplete history. The version
						// numbers are set to -1 and chaining is skipped.
						if (lastLoadedVersion == null)
						{
							// This version was incomplete!
							docInfo.MajorVersion = -1; docInfo.MinorVersion = -1;
							lastVersionDocument = null;
							break; 
						}
						lastVersionDocument = new TranslationDocumentCore(docInfo, LegacyMigrater.UpgradeTranslationRowCollection(lastLoadedVersion, out tableToFill, sourceIsRtl, targetIsRtl, true, true), viewsSourceDocuments);
						var minorData = lastLoadedVersion.DocVersion.GetMinorVersionInfo(0);
						var createParams = LegacyMigrater.UpgradeMinorVersionCreateParams(minorData);
						// Each replayed version is registered in order so that the new store grows
						// the same way the legacy one did.
						LocalVersionHandler.IncreaseMajorVersion(newProjectDir, lastVersionDocument, createParams, tagDef);
						string versionStoreFileName = LocalVersionHandler.GetVersionStoreFileName(newProjectDir, lastVersionDocument.DocumentGuid, lastVersionDocument.DocVersion.MajorVersion);
						// Only the directory of the store file is needed, because the conversion
						// table and the auxiliary files go next to it.
						versionStoreFileName = Path.GetDirectoryName(versionStoreFileName);
						tableToFill.Save(versionStoreFileName, "LabConversionTable.dat");

						// As well as the preview data!
						string oldVersionDir = LegacyTranslationDocData.GetVersionStoreFileName(projectDirForVersions, legacyData.DocumentGuid, legacyData.TargetLangCode, major);
						oldVersionDir = Path.GetDirectoryName(oldVersionDir);
						// Moves every non-store file, such as previews, into the new version
						// directory before the old store is deleted.
						copyAuxiliaryFilesToVersionDir(oldVersionDir, versionStoreFileName);

						// Minor versions
						for (int minor = lastLoadedVersion.DocVersion.CurrentMinorVersion, minor1 = 1; minor1 <= minor; minor1++)
						{
							// This load is not null-checked, unlike the base load, so a missing
							// minor throws and ends up in the catch below.
							lastLoadedVersion = legacyData.LoadMinorVersion(projectDirForVersions, major, minor1);
							lastVersionDocument = new TranslationDocumentCore(docInfo, LegacyMigrater.UpgradeTranslationRowCollection(lastLoadedVersion, out tableToFill, sourceIsRtl, targetIsRtl, true, true), viewsSourceDocuments);
							minorData = lastLoadedVersion.DocVersion.GetMinorVersionInfo(minor1);
							createParams = LegacyMigrater.UpgradeMinorVersionCreateParams(minorData);
							LocalVersionHandler.IncreaseMinorVersion(newProjectDir, lastVersionDocument, createParams);
						}

						// Delete the whole store 
						Directory.Delete(oldVersionDir, true);
					}

					if (lastVersionDocument != null)
					{
						// Links the rows of the current document to the last migrated version, so
						// per-row version info carries over from it.
						FixVersionChaining(lastVersionDocument, newData);
					}
				}
			}
			catch
			{
				// Versioning was probably a fiasco...
				docInfo.DynamicInfo.MajorVersion = docInfo.DynamicInfo.MinorVersion = -1;
				// Clears every row's store position so that no row points into a version store
				// that was only partly written.
				foreach (TranslationRowImpl row in newData.Rows)
				{
					row.__Decoration.MinorVersionStorePos = -1;
				}
			}

			return newData;
		}

		/// <summary>
		/// Moves every file except the legacy major version store files. Existing targets are
		/// overwritten.
		/// </summary>
		private static void copyAuxiliaryFilesToVersionDir(string oldVersionDir, string versionStoreDir)
		{
			DirectoryInfo oldVersionDirInfo = new DirectoryInfo(oldVersionDir);
			foreach (FileInfo file in oldVersionDirInfo.GetFiles())
			{
				// Major versionstore string
				if (file.Name.Length <= 16
					|| file.Name.Substring(0, 17) != "majorVersionStore")
				{
					string targetFileName = Path.Combine(versionStoreDir, Path.GetFileName(file.FullName));
					if (File.Exists(targetFileName)) File.Delete(targetFileName);
					IOHelper.MoveFileRetry(file.FullName, targetFileName);
				}
			}
		}

		/// <summary>
		/// Rows are matched by RowID rather than by position, so rows that were inserted or removed
		/// between versions are still paired up correctly. New rows with no old counterpart keep
		/// their own version info.
		/// </summary>
		public static void FixVersionChaining(TranslationDocumentCore oldData, TranslationDocumentCore newData)
		{
			Dictionary<Guid, int> dict = new Dictionary<Guid, int>();
			// Indexes up to AllSegmentCount of oldData. If a RowID appears twice, the last index
			// wins.
			for (int i = 0; i != oldData.DocumentInfo.AllSegmentCount; i++)
			{
				dict[oldData[i].RowID] = i;
			}
			for (int i = 0; i != newData.Length; i++)
			{
				if (dict.ContainsKey(newData[i].RowID))
				{
					TranslationRow oldRow = oldData[dict[newData[i].RowID]];
					(newData[i].Decoration as IRowDecorationVersionEdit).CopyVersionInfoFromPreviousRowDecoration(oldRow.Decoration as RowDecorationImpl);
				}
			}
		}
	}
}
