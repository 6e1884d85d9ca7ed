/*
 * Exports a project's transit documents into one package at a target path, then, when forwarding
 * is requested, rebuilds that package by merging it with the project's own transit zip. The export
 * job is prepared with a callback that moves every document's export path under the target
 * package, and it runs before the merge because the merge reads the finished package back from the
 * target path. The merge writes a temporary zip and then moves it over the target. Two helpers
 * split a path such as "pkg.ppf\doc.txt" into package and document, and look the document up in
 * the package's PRJ file list.
 */
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Project.TranslationDocImportExport;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

namespace RentaZo.Project
{
    /// <summary>
    /// GUI-related controller for exporting forwardable projects
    /// </summary>
    public class TransitPackageExportController
    {
        public static void ExecuteExportCompleteProject(ProjectDocument projectDoc, string targetPath, bool exportForForwarding)
        {
            // Create export job
            var tdis = projectDoc.TranslationInfos.Where(tdi => tdi.IsTransitDocument).ToList();
            // Only documents flagged as transit documents take part in the export.
            var exportController = new LocalExportController(projectDoc, tdis.ToArray());
            // If preparation returns false, the method returns at once, so neither the job nor the
            // forwarding merge runs.
            if (!exportController.PrepareNormalExport(
                (tdi) => {
                    // Keeps the part after the last ".txf" or ".tpf" and puts the target path in
                    // front of it. For example, "C:\p\proj.txf\a.txt" becomes targetPath +
                    // "\a.txt".
                    tdi.ExportPathForChecks = tdi.ExportPath = targetPath + tdi.ExportPath.Substring(Math.Max(tdi.ExportPath.LastIndexOf(".txf", StringComparison.OrdinalIgnoreCase), tdi.ExportPath.LastIndexOf(".tpf", StringComparison.OrdinalIgnoreCase)) + 4);
                }))
                return;
            
            ClientJobExecuter.ExecuteWithProgressForm(exportController, RentaZoApp.Instance.MainWindow, false);

            // Put PRJ from project on top of the result
            if (exportForForwarding)
            {
                ZipFile original = null;  
                ZipFile target = null;

                // The merged package is built in a temp file with the target's extension, because
                // the exported package at targetPath is still being read while the output is
                // written.
                string tmpFile = Path.ChangeExtension(TempPathHelper.GetTempFileNameC(), Path.GetExtension(targetPath));
                try
                {
                    // This is the project's own transit zip. Its non-target-language entries are
                    // carried into the forwarded package.
                    original = new ZipFile(Path.Combine(projectDoc.ProjectDirectory, @"Documents\transitproject.zip"));
                    
                    //determine the language pair from project.prj
                    string langpair = "";

                    using (ZipOutputStream output = new ZipOutputStream(new System.IO.FileStream(tmpFile, FileMode.Create)))
                    {
                        // Entries are written without Zip64 extensions.
                        output.UseZip64 = UseZip64.Off;

                        // The first pass reads only the first .prj entry, to learn the
                        // target-language suffix. The break stops the loop there.
                        foreach (ZipEntry entry in original)
                        {
                            if (entry.Name.EndsWith(".prj", StringComparison.OrdinalIgnoreCase))
                            {
                                TransitPRJ prj = new TransitPRJ();
                                Stream stream = original.GetInputStream(entry);
                                prj.ParseFromStream(stream);
                                stream.Close();
                                // Extensions containing "xf", such as ".pxf", use the Destination
                                // string as it stands. Others, such as ".ppf", map the numeric
                                // TargetLanguage through TransitLanguageMap.
                                if (Path.GetExtension(targetPath).IndexOf("xf", StringComparison.OrdinalIgnoreCase) > -1)
                                {
                                    langpair += prj["Languages"]["Destination"].Value;
                                }
                                else
                                {
                                    langpair += TransitLanguageMap.GetMSLangCode(Int32.Parse(prj["Languages"]["TargetLanguage"].Value));
                                }
                                break;
                            }
                        }
                        // If no .prj entry was found, langpair stays empty and every name ends
                        // with it. Then only the REF and _AEXTR entries come from the original.
                        foreach (ZipEntry entry in original)
                        {
                            // REF and _AEXTR entries always come from the original, even when
                            // their names end with the target-language suffix.
                            if ((entry.Name.EndsWith(langpair, StringComparison.OrdinalIgnoreCase) == false)||(entry.Name.StartsWith("REF")==true)||(entry.Name.StartsWith("_AEXTR")==true))                        
                            {
                                // Only the entry name is carried over. The data is copied through
                                // a 64 KB buffer and compressed again by the output stream.
                                ZipEntry newEntry = new ZipEntry(entry.Name);
                                output.PutNextEntry(newEntry);
                                Stream inflater = original.GetInputStream(entry);
                                byte[] buffer = new byte[64 * 1024];
                                int length;
                                while ((length = inflater.Read(buffer, 0, 64 * 1024)) > 0)
                                {
                                    output.Write(buffer, 0, length);
                                }
                                output.Flush();
                            }
                        }  
                        // Add target-language files to new ZIP from the exported package
                        target = new ZipFile(targetPath);

                        foreach (ZipEntry entry in target)
                        {
                            // This test is the exact negation of the original's filter, so no
                            // entry name is copied from both sources.
                            if ((entry.Name.EndsWith(langpair, StringComparison.OrdinalIgnoreCase))&&(entry.Name.StartsWith("REF") != true) && (entry.Name.StartsWith("_AEXTR") != true))
                            {
                                ZipEntry newEntry = new ZipEntry(entry.Name);
                                output.PutNextEntry(newEntry);
                                Stream inflater = target.GetInputStream(entry);
                                byte[] buffer = new byte[64 * 1024];
                                int length;
                                while ((length = inflater.Read(buffer, 0, 64 * 1024)) > 0)
                                {
                                    output.Write(buffer, 0, length);
                                }
                                output.Flush();
                            }
                        }  
                    }
                }
                finally
                {
                    // The output stream is already closed by its using block. Here both source
                    // zips are released, even if parsing or copying throws.
                    if (original != null)
                        original.Close();

                    if (target != null)
                        target.Close();
                }

                // Move and change extensions to make it look like a good ppf / pxf.
                if (System.IO.File.Exists(targetPath))
                    System.IO.File.Delete(targetPath);
                
                // The target was deleted just before, so the move puts the merged temp file in its
                // place.
                IOHelper.MoveFileRetry(tmpFile, targetPath);
            }
        }

        /// <summary>
        /// Extracts the path of the package file from a path that may include an internal relative path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileNameFromExportPath(string path)
        {
            // Search for the extension of the file
            int extEnd = Math.Max(path.LastIndexOf(".tpf", StringComparison.OrdinalIgnoreCase),
                Math.Max(path.LastIndexOf(".txf", StringComparison.OrdinalIgnoreCase),
                    Math.Max(path.LastIndexOf(".ppf", StringComparison.OrdinalIgnoreCase),
                        path.LastIndexOf(".pxf", StringComparison.OrdinalIgnoreCase))));
            
            // Throws if the path contains none of the four package extensions.
            if (extEnd == -1)
                throw new ArgumentException("path");

            // Cuts the path just after the last matching extension, so "C:\x\p.ppf\doc.txt" yields
            // "C:\x\p.ppf".
            return path.Substring(0, extEnd + 4);
        }

        /// <summary>
        /// Checks if the file exists at the path specified
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool ExistsDocumentInPackageByPath(string path)
        {
            string packagePath = GetFileNameFromExportPath(path);
            // Skips one separator after the package path. A path that ends right at the extension
            // makes this Substring throw.
            string documentName = path.Substring(packagePath.Length+1);

            // check if the package exists
            if (!File.Exists(packagePath))
                return false;

            ZipFile pkg = null;
            try
            {
                pkg = new ZipFile(packagePath);
                foreach (ZipEntry zipEntry in pkg)
                {
                    // Only the first .prj entry is consulted, and every branch inside returns, so
                    // later .prj entries are never read.
                    if (Path.GetExtension(zipEntry.Name).ToLower(CultureInfo.InvariantCulture) == ".prj")
                    {
                        // Open it up, find the information
                        TransitPRJ prjFile = new TransitPRJ();
                        prjFile.ParseFromStream(pkg.GetInputStream(zipEntry));
                        
                        // A PRJ without a Files section means the document cannot be listed, so
                        // the result is false.
                        if (!prjFile.HasSection("Files"))
                            return false;

                        foreach (TransitPRJ.PRJItem item in prjFile["Files"].Items)
                        {
                            // The eighth pipe-separated field is compared to the document name,
                            // case-sensitively. A value with fewer than eight fields throws
                            // IndexOutOfRangeException, which the ZipException handler does not
                            // catch.
                            if (item.Value.Split('|')[7] == documentName)
                                return true;
                        }
                        return false;
                    }
                }
                // A package without a .prj entry reports the document as absent.
                return false;
            }
            catch (ZipException)
            {
                // A corrupt or unreadable zip is reported as the document being absent rather than
                // as an error.
                return false;
            }
            finally
            {
                // The zip is closed on every early return as well as on exceptions.
                if (pkg != null)
                    pkg.Close();
            }
        }
    }
}
