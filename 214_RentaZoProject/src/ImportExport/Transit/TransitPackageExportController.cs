/*
 * Static helpers for exported Transit packages, opened as zip archives described by a PRJ entry.
 * GetFileNameFromExportPath finds the package file at the start of a path.
 * ExistsDocumentInPackageByPath uses it and then looks for the rest of the path in the PRJ Files
 * section. createPackage merges an original package with the package already at the target path
 * into a temporary file, then moves that file over the target.
 */
using System;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.DocConverterFramework.Sdk;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using System.Globalization;
using System.Linq;

namespace RentaZo.Project.ImportExport.Transit
{
    public class TransitPackageExportController
    {
        /// <summary>
        /// Get the package name from an exported file path (tpf/ppf/txf/pxf file path). Throws an ArgumentException exception if the path is not supported
        /// </summary>
        /// <param name="path">Transit path that contains the package name</param>
        /// <returns>The package name</returns>
        public static string GetFileNameFromExportPath(string path)
        {
            // Takes the last occurrence of any of the four extensions anywhere in the path,
            // ignoring case; the Math.Max nesting gives -1 only when none occurs. For
            // 'C:\p\job.ppf\doc\a.txt', the position of '.ppf' is taken and the substring keeps
            // those four characters, giving 'C:\p\job.ppf'.
            int extensionPosition = Math.Max(path.LastIndexOf(".tpf", StringComparison.OrdinalIgnoreCase), 
                Math.Max(path.LastIndexOf(".txf", StringComparison.OrdinalIgnoreCase), Math.Max(path.LastIndexOf(".ppf", StringComparison.OrdinalIgnoreCase),path.LastIndexOf(".pxf", StringComparison.OrdinalIgnoreCase))));
            if (extensionPosition == -1) {
                throw new ArgumentException("path");
            }
            return path.Substring(0, extensionPosition + 4);
        }
        /// <summary>
        /// Checks an exported transit package so see if it was told to contain a document (by checking the "[Files]" section of the PRJ file) 
        /// and actually contains the file (by searching the list of archive items). Throws an ArgumentException exception if the path is not supported by GetFileNameFromExportPath.
        /// </summary>
        /// <param name="path">Path of the document in the package</param>
        /// <returns>True if the document is present in the package, false otherwise</returns>
        public static bool ExistsDocumentInPackageByPath(string path)
        {
            string packagePath = GetFileNameFromExportPath(path);
            // Skips the one separator character after the package path, so the example gives
            // 'doc\a.txt'; that is compared exactly, case included, with the Files item field.
            string docPath = path.Substring(packagePath.Length + 1);

            // A missing package file is reported as absent without being opened.
            if (!File.Exists(packagePath))
            {
                return false;
            }
            ZipFile package = null;            
            try {
                package = new ZipFile(packagePath);
                foreach (ZipEntry entry in package)
                {
                    // Only the first PRJ entry is read, since the method returns from inside this
                    // loop; an archive without a PRJ entry gives false.
                    if (Path.GetExtension(entry.Name).ToLower(CultureInfo.InvariantCulture) == ".prj")
                    {
                        TransitPRJ prj = new TransitPRJ();
                        prj.ParseFromStream(package.GetInputStream(entry));
                        if (!prj.HasSection("Files"))
                        {
                            return false;
                        }
                        foreach (TransitPRJ.PRJItem item in prj["Files"].Items)
                        {
                            // Field 7 of a Files item is the document path. An item with fewer
                            // fields is skipped.
                            string[] fields = item.Value.Split('|');
                            if (fields.Length > 7 && fields[7] == docPath)
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                }
                return false;
            } catch (ICSharpCode.SharpZipLib.Zip.ZipException)
            {
                return false;
            } finally {
                // Runs on every return path, including the returns inside the loop, so the archive
                // is always closed.
                if (package != null)
                {
                    package.Close();
                }
            }
        }
        /// <summary>
        /// Create a new or existing package. Throws an exception if the targetPath already exists.
        /// </summary>
        protected static void createPackage(string originalPackagePath, string targetPath)
        {
            // Copies every entry of the original package except its target-language files, then
            // only the target-language files of the package at targetPath. targetPath must already
            // be a readable archive; it is replaced by the merged result.
            ZipFile original = null, target = null;

            // https://stackoverflow.com/questions/46019412/how-to-change-the-file-extension-from-file-tmp-to-some-other-extension
            string tempPath = Path.ChangeExtension(TempPathHelper.GetTempFileNameC(null), Path.GetExtension(targetPath));

            try
            {
                original = new ZipFile(originalPackagePath);

                string extension = "";
                using (ZipOutputStream zipStream = new ZipOutputStream(new FileStream(tempPath, FileMode.Create)))
                {
                    // Zip64 is turned off, so entries are written with plain zip headers.
                    zipStream.UseZip64 = UseZip64.Off;

                    //Write file from original package
                    foreach (ZipEntry entry in original)
                    {
                        // The first PRJ entry of the original decides the suffix that marks a
                        // target-language file; without a PRJ entry the suffix stays empty and
                        // every name ends with it.
                        if (entry.Name.EndsWith(".prj", StringComparison.OrdinalIgnoreCase))
                        {
                            TransitPRJ prj = new TransitPRJ();
                            Stream inputStream = original.GetInputStream(entry);
                            prj.ParseFromStream(inputStream);
                            inputStream.Close();
                            // A target extension containing 'xf' (txf, pxf) uses the Destination
                            // value as is; others (tpf, ppf) map the TargetLanguage culture id to
                            // an extension.
                            if (Path.GetExtension(targetPath).IndexOf("xf", StringComparison.OrdinalIgnoreCase) > -1)
                            {
                                extension = prj["Languages"]["Destination"].Value;
                            }
                            else
                            {
                                var transitCultreId = TransitPackageLanguageExtensionHelper.MapTransitSpecificCultureIdToMicrosoftLanguageCode(prj["Languages"]["TargetLanguage"].Value);
                                extension = TransitPackageLanguageExtensionHelper.GetExtensionFromCultureId(transitCultreId);
                            }

                            break;
                        }
                    }

                    foreach (ZipEntry entry in original)
                    {
                        // REF and _AEXTR entries are kept from the original even when they end
                        // with the suffix; these StartsWith checks are case-sensitive.
                        if (!entry.Name.EndsWith(extension, StringComparison.OrdinalIgnoreCase) || entry.Name.StartsWith("REF") || entry.Name.StartsWith("_AEXTR"))
                        {
                            ZipEntry newEntry = new ZipEntry(entry.Name);
                            zipStream.PutNextEntry(newEntry);

                            Stream stream = original.GetInputStream(entry);

                            byte[] buffer = new byte[65536];
                            int read;

                            while ((read = stream.Read(buffer, 0, 65536)) > 0)
                            {
                                zipStream.Write(buffer, 0, read);
                            }

                            zipStream.Flush();
                        }
                    }
                    

                    //Write file from created package
                    target = new ZipFile(targetPath);

                    foreach (ZipEntry entry in target)
                    {
                        if (entry.Name.EndsWith(extension, StringComparison.OrdinalIgnoreCase) && !entry.Name.StartsWith("REF") && !entry.Name.StartsWith("_AEXTR"))
                        {
                            ZipEntry newEntry = new ZipEntry(entry.Name);
                            zipStream.PutNextEntry(newEntry);

                            Stream stream = target.GetInputStream(entry);
                            byte[] buffer = new byte[65536];
                            int read;

                            while ((read = stream.Read(buffer, 0, 65536)) > 0)
                            {
                                zipStream.Write(buffer, 0, read);                                
                            }

                            zipStream.Flush();
                        }
                    }
                }
            }
            catch
            {
                // On failure the partial temporary file is deleted and the exception rethrown,
                // leaving targetPath as it was.
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                throw;
            }
            finally
            {
                if (original != null)
                {
                    original.Close();
                }

                if (target != null)
                {
                    target.Close();
                }
            }

            // Runs only after the finally block has closed both archives, so targetPath is no
            // longer held open when it is deleted and replaced.
            if (File.Exists(targetPath))
            {
                File.Delete(targetPath);
            }

            IOHelper.MoveFileRetry(tempPath, targetPath);
        }
    }
}
