/*
 * Turns the files embedded in a document into child import tasks, filters and disposes them
 * according to the import options, and copies each embedded file into a separate temporary folder
 * before import. CreateImportTasksForEmbeddedObjects asks the examiner for relative paths, keeps
 * only those that pass an extension filter and stores the resulting tasks on the parent's
 * EmbeddedObjects. One of the two copy methods then rewrites each task's original path to point at
 * its copied file. combineInsideFolder resolves every relative path and throws if the result falls
 * outside the base folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework.Sdk
{

	public static class EmbeddedObjectsHelper
	{
		/// <summary>
		/// Returns false without changes for a task that is itself an embedded-object task, so
		/// embedded files are not expanded through this method a second time.
		/// </summary>
		public static bool CreateImportTasksForEmbeddedObjects(ImportTask origDocImportTask, IDocumentExaminer examiner, bool displayHierarchy, CommonStorage commonStorage = null, bool removeNonImportableForZip = false)
		{
			if (origDocImportTask.IsEmbeddedObjectsImportTask)
			{
				return false;
			}

			List<string>  embeddedFilesRelativePaths = examiner.GetEmbeddedFilesRelativePathList(origDocImportTask.ImportOptions.OriginalPath);
			List<ImportTask> importTasksForEmbeds = new List<ImportTask>();
            List<string> extensionList = new List<string>();
            // The zip mode removes the listed bilingual and package extensions and keeps every
            // other path; the normal mode keeps only paths ending in an extension a registered
            // converter supports for embedded documents or images.
            if (removeNonImportableForZip)
            {
                List<string> embeddedFilesRelativePathsAfterZipDocDetection = new List<string>() { ".mbd",".mqxliff", ".mqxlz", ".po", ".sdlxliff", ".tmx", ".ttx", ".txml", ".wsxz", ".xlz", ".xlf", ".xlif", ".xliff", ".xliffdoc", ".zip", ".pxf",".ppf", ".mqout" };
                
                // Removes entries from the list returned by the examiner in place and returns that
                // same list.
                extensionList = filterUnsupportedEmbeddedObjects(embeddedFilesRelativePaths, embeddedFilesRelativePathsAfterZipDocDetection.ToArray());
            }
            else
            {
                List<string> supportedExtensions = new List<string>();
                supportedExtensions.AddRange(DocumentConverterFactoryProvider.Instance.GetSupportedExtensionsForEmbeddedDocuments());
                supportedExtensions.AddRange(DocumentConverterFactoryProvider.Instance.GetSupportedExtensionsForEmbeddedImages());
                
                extensionList = filterSupportedEmbeddedObjects(embeddedFilesRelativePaths, supportedExtensions.ToArray());
            }
           
			var converterPool = DocumentConverterFactoryProvider.Instance.CreateConverterPool();
            
			foreach (string file in extensionList)
			{
				DocumentConverterConfigurationBase importFilterSetting = null;

				// A task gets a configuration and a filter name only when a converter exists for
				// the path and asks for special settings for embedded documents; otherwise
				// FilterName stays null.
				IDocumentConverter converterForCurrentExtension = DocumentConverterFactoryProvider.Instance.GetConverter(file);

				if ((converterForCurrentExtension != null) && (converterForCurrentExtension.HasSpetialConfigForEmbeddedDocs))
				{
					importFilterSetting = converterForCurrentExtension.GetDefaultConfigurationForEmbeddedDocs();

				}

				ImportOptions importOptions = new ImportOptions(file,
					Path.GetFileName(file), origDocImportTask.ImportOptions.TargetLangCodes, null, null);
				importOptions.SetImportConfigAndMetaData(importFilterSetting, new ImportMetaData(MetaDataType.Default, null), true);

                // With displayHierarchy, "embeddings/demo.vsdx" stays as it is; without it, the
                // task shows only "demo.vsdx".
                importOptions.DocumentRelativePath = displayHierarchy ? file : Path.GetFileName(file);//keep the embeded hierarchy

				ImportTask t = new ImportTask(origDocImportTask.SourceLangCode, importOptions, true)
				{
					FilterName = importFilterSetting == null ? null : importFilterSetting.ConverterName,
					CommonStorageFolder = commonStorage,
				};

				importTasksForEmbeds.Add(t);

			}

			// Tasks already attached to the parent are placed before the new ones and are kept as
			// they are.
			if (origDocImportTask.EmbeddedObjects != null && origDocImportTask.EmbeddedObjects.Length>0)
			{
				//if the embed objects (where are embeded, like: embedded rtf) contain
				//again embeded officedocument within.
				importTasksForEmbeds.InsertRange(0, origDocImportTask.EmbeddedObjects);
			}
			origDocImportTask.EmbeddedObjects = importTasksForEmbeds.ToArray();

			// Counts only paths found in this call; tasks that were already attached do not make
			// the result true.
			return extensionList.Count>0;
		}

		/// <summary>
		/// When embedded objects are off, only image-filter tasks survive; when images are off,
		/// those are removed; when both are off, the array ends up empty. Tasks that drop out are
		/// disposed here.
		/// </summary>
		public static void FilterEmbeddedObjectsAccordingToImportOptions(ImportTask input)
		{
			var originalEmbeddedObjects = input.EmbeddedObjects;
			if (!input.ImportOptions.ImportEmbeddedObjects)
			{
				input.EmbeddedObjects = input.EmbeddedObjects.Where(em => em.FilterName == "RentaZo.DocConverters.Images.ImagesConverter").ToArray();
			}
			if (!input.ImportOptions.ImportEmbeddedImages)
			{
				input.EmbeddedObjects = input.EmbeddedObjects.Where(em => em.FilterName != "RentaZo.DocConverters.Images.ImagesConverter").ToArray();
			}

			// dispose the removed ImportTask
			foreach (var deletedTask in originalEmbeddedObjects.Except(input.EmbeddedObjects))
			{
				deletedTask.Dispose();
			}
		}

		/// <summary>
		/// Runs one pass per extension, so results are grouped by extension order, and a path
		/// matching several extensions is added once per match until Distinct removes the copies.
		/// Only the path is lowercased, so the extensions are expected in lower case.
		/// </summary>
		private static List<string> filterSupportedEmbeddedObjects(List<string> embeddedFilesRelativePaths, string[] supportedExtensions)
		{
			List<string> objectsToImport = new List<string>();
			foreach (string supFExt in supportedExtensions)
			{
				string[] arr = (from file in embeddedFilesRelativePaths where file.ToLower().EndsWith(supFExt) select file).ToArray();
				objectsToImport.AddRange(arr);
			}
			objectsToImport = objectsToImport.Distinct().ToList();
			return objectsToImport;
		}
        
        private static List<string> filterUnsupportedEmbeddedObjects(List<string> embeddedFilesRelativePaths, string[] unsupportedExtensions)
        {
            foreach (string unsupExt in unsupportedExtensions)
            {
                embeddedFilesRelativePaths.RemoveAll(file => file.ToLower().EndsWith(unsupExt));
            }
            return embeddedFilesRelativePaths; 
        }

		public static void CopyEmbeddedFilesToTheirOwnTempFolder(IEnumerable<ImportTask> embeddedObjectsImportTasks, string parentDocTempFolder, IProgressContext progressContext = null)
		{
			// Once a Visio-style extension is seen, found stays true; this check is
			// case-sensitive, and the warning is logged once after the loop, only when a progress
			// context is given.
			var postfixesCopyToSubDir = new List<string> { ".vsd", ".vst", ".vdx", ".vss", ".vst", ".vtx", ".vdw", ".vsx" };
			bool found = false;
			foreach (ImportTask embeddedImpTask in embeddedObjectsImportTasks)
			{
				if (!found)
				{
					found = postfixesCopyToSubDir.Any(item => embeddedImpTask.ImportOptions.OriginalPath.EndsWith(item));
				}

				//  say parentDocTempFolder is: temp\word.docx.aadfas
				//and the original path is: embeddings/demo.vsdx
				//then
				//the new path _origPath= temp\word.docx.aadfas\demo.vsdx
				var _origPath = combineInsideFolder(parentDocTempFolder, embeddedImpTask.ImportOptions.OriginalPath);


                // Each task gets its own temporary folder and its file is copied there under its
                // bare file name, so files with the same name from different folders do not
                // collide.
                var newFolderPath = TempPathHelper.GetTempFolderForScope(out var tempFolder);
                var destFilePath = Path.Combine(tempFolder, Path.GetFileName(embeddedImpTask.ImportOptions.OriginalPath));
				embeddedImpTask.FileSystem.File.Copy(_origPath, destFilePath);

				// Called after the copy, so from then on the task reads the copy rather than the
				// file inside the parent's temporary folder.
				embeddedImpTask.ImportOptions.ResetOriginalFilePath(destFilePath, Path.GetFileName(destFilePath));
				embeddedImpTask.EmbeddedObjectPathGuard = newFolderPath;

			}
			if ((progressContext != null) && found)
			{
				progressContext.LogWarning(RentaZoResourceManager.Instance.GetString("DocxConverter.VSDWarning"));
			}
		}

		/// <summary>
		/// Tasks without a common storage folder are skipped unchanged. For "embeddings/sub/a.xlsx"
		/// the copy goes to tempFolder\embeddings\sub\a.xlsx, so the relative layout is kept.
		/// </summary>
		public static void CopyEmbeddedObjectsAndKeepRelativePath(IEnumerable<ImportTask> embeddedObjectsImportTasks)
		{
			foreach (var task in embeddedObjectsImportTasks)
			{
				if (task.CommonStorageFolder != null)
				{
					var srcPathFinal = combineInsideFolder(task.CommonStorageFolder.Folder, task.ImportOptions.OriginalPath);

					
                    var newFolderPath = TempPathHelper.GetTempFolderForScope(out var newFolder);
                    // Called only for its check: it throws before any directory is created if the
                    // relative path would leave the new temporary folder.
                    combineInsideFolder(newFolder, task.ImportOptions.OriginalPath);
                    newFolder = Path.Combine(newFolder, Path.GetDirectoryName(task.ImportOptions.OriginalPath));
					task.FileSystem.Directory.CreateDirectory(newFolder);
					newFolder = Path.Combine(newFolder, Path.GetFileName(task.ImportOptions.OriginalPath));
					task.FileSystem.File.Copy(srcPathFinal, newFolder);
					task.ImportOptions.ResetOriginalFilePath(newFolder, Path.GetFileName(newFolder));
					task.EmbeddedObjectPathGuard = newFolderPath;
				}
			}
		}

		/// <summary>
		/// Comparing against the full base path plus a trailing separator rejects "..\x", absolute
		/// paths elsewhere and siblings such as "temp\abcd" for the base "temp\abc". An empty base
		/// folder means the current directory, and the match ignores case.
		/// </summary>
		private static string combineInsideFolder(string baseFolder, string relativePath)
		{
			var combined = Path.Combine(baseFolder, relativePath);
			var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
			var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
			if (!Path.GetFullPath(combined).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidDataException("Embedded object path points outside its folder: " + relativePath);
			}
			return combined;
		}
	}
}
