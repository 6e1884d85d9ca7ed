/*
 * Writes exported documents into one zip, each under a path derived from its document info.
 * definePathsInZipForDocs first computes a unique in-zip path for each document Guid and can strip
 * the longest common prefix. ZipExportedFiles then streams each exported file into an entry under
 * that path. Both walk the same exported-files dictionary, so every exported file has a computed
 * path.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace RentaZo.Project.ImportExport
{
    public static class ZipExportedFilesInHierarchy
    {
        /// <summary>
        /// targetZipFilePath is created or overwritten; documentsByDocGuid must hold every Guid
        /// found in currentExportedFilesByDocGuid, whose values are the exported files on disk.
        /// </summary>
        public static void ZipExportedFiles(string targetZipFilePath, IDictionary<Guid, DocumentInfo> documentsByDocGuid,
            Dictionary<Guid, string> currentExportedFilesByDocGuid, ExportModes exportMode, bool? isXliffCompressed, bool removeLongestPrefixInPath = true)
        {
            Dictionary<Guid, string> zipPaths = definePathsInZipForDocs(documentsByDocGuid, currentExportedFilesByDocGuid, exportMode, isXliffCompressed, removeLongestPrefixInPath);

            using (FileStream zipToCreate = new FileStream(targetZipFilePath, FileMode.Create, FileAccess.Write))
            {
                using (ZipOutputStream zipStream = new ZipOutputStream(zipToCreate))
                {
                    foreach (KeyValuePair<Guid, string> exportedFileByDocGuid in currentExportedFilesByDocGuid)
                    {
                        ZipEntry newEntry = new ZipEntry(zipPaths[exportedFileByDocGuid.Key]);
                        // Marks the entry name as UTF-8 in the zip header, so non-ASCII paths keep
                        // their characters.
                        newEntry.IsUnicodeText = true;

                        zipStream.PutNextEntry(newEntry);

                        using (FileStream fileToAdd = new FileStream(exportedFileByDocGuid.Value, FileMode.Open, FileAccess.Read))
                        {
                            fileToAdd.CopyTo(zipStream);
                        }
                    }

                    // Finish writes the zip central directory before the streams are disposed.
                    zipStream.Finish();
                }
            }
        }

        private static Dictionary<Guid, string> definePathsInZipForDocs(IDictionary<Guid, DocumentInfo> documentsByDocGuid, Dictionary<Guid, string> currentExportedFilesByDocGuid, ExportModes exportMode, bool? isXliffCompressed, 
            bool removeLongestPrefixInPath = true)
        {
            // Paths are built in the order of this key list, and actualZipPaths is matched back to
            // the Guids by the same index.
            List<Guid> docGuids = currentExportedFilesByDocGuid.Keys.ToList();
            List<string> originalZipPaths = new List<string>();
            HashSet<string> pathsInZip = new HashSet<string>();

            for (int i = 0; i < docGuids.Count; i++)
            {
                DocumentInfo docInfo = documentsByDocGuid[docGuids[i]];
                string exportedDocPath;

                // XLIFF, two-column RTF and table DOCX exports are named
                // '<Name>_<TargetLangCode>.<ext>', placed under the export path's directory only
                // when that path is relative. Other modes use the export path itself, or the
                // document name when it is empty.
                if (exportMode == ExportModes.XLIFF || exportMode == ExportModes.TwoColumnRTF || exportMode == ExportModes.TableDocx)
                {
                    string filename = docInfo.Name + "_" + docInfo.TargetLangCode + "." + ExportFileExtensionHelper.GetExtensionForExportedFile(exportMode, docInfo, isXliffCompressed);

                    // If the export path was relative, let's keep the hierarchy.
                    exportedDocPath = (String.IsNullOrEmpty(docInfo.ExportPath) || Path.IsPathRooted(docInfo.ExportPath)) ? 
                        filename 
                        : 
                        Path.Combine(Path.GetDirectoryName(docInfo.ExportPath), filename);
                }
                else
                {
                    exportedDocPath = String.IsNullOrEmpty(docInfo.ExportPath) ? docInfo.Name : docInfo.ExportPath;
                }

                // Duplicates are detected after IOHelper.GetFilePathInZip, on the form that is
                // written to the zip.
                exportedDocPath = IOHelper.GetFilePathInZip(exportedDocPath);

                // A repeated path gets the first free counter, starting at 2, before its
                // extension: a second 'dir/a.xlf' becomes 'dir/a(2).xlf' and a third
                // 'dir/a(3).xlf'. The set compares case-sensitively.
                if (!pathsInZip.Add(exportedDocPath))
                {
                    string ext = Path.GetExtension(exportedDocPath);
                    string filenameBase = exportedDocPath.Substring(0, exportedDocPath.Length - ext.Length);
                    string newNameformat = "{0}({1}){2}";
                    int j = 2;
                    while (!pathsInZip.Add(string.Format(newNameformat, filenameBase, j, ext)))
                    {
                        j++;
                    }
                    exportedDocPath = string.Format(newNameformat, filenameBase, j, ext);
                }
                originalZipPaths.Add(exportedDocPath);
            }

            string[] actualZipPaths = originalZipPaths.ToArray();

            // Prefix removal runs after deduplication, and its result is read back by index.
            if (removeLongestPrefixInPath)
            {
                actualZipPaths = IOHelper.GetRelativePathsUsingLongestCommonPrefix(actualZipPaths);
            }
            
            // Associate relative path with the docguids.
            Dictionary<Guid, string> zipPaths = new Dictionary<Guid, string>();
            for (int i = 0; i < docGuids.Count; i++)
            {
                zipPaths.Add(docGuids[i], actualZipPaths[i]);
            }

            return zipPaths;
        }
    }
}
