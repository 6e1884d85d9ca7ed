/*
 * Packs one translation document from a project's working directory into a single zip archive. The
 * archive holds an XML record of the document's counts and paths, its translation data serialized
 * in memory, the .mrd file, any other files named after the document, the flattened contents of
 * its preview folder, and a final empty entry whose name carries the product version. Execute runs
 * the whole export: it switches the document's segment collections to global text-holder
 * addressing for the duration, and its finally block switches them back and restores the
 * configuration. A progress form, either passed in or created in interactive sessions, gets its
 * step count from CalculateProgress and is polled through IsCancelled between buffer copies. After
 * an exception or a cancellation the partial archive is closed and deleted.
 */
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model, as 120's built BiLingExporter (177's older DocumentInfo is out, see 022's csproj)
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the same record (177's older TranslationDocInfo is out)
using PackageDocInfo = RentaZo.Migration.Document.LegacyTranslationDocInfo; // the package's XML record (the older TranslationDocInfo layout), as 120's built BiLingExporter
using DocumentConverterConfigurationBase = RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase; // the SDK's filter configuration, as 120's built BiLingExporter
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Interfaces;
using RentaZo.DocConverterFramework;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;

namespace RentaZo.Translation.Legacy
{
    public class BiLingExporter
    {
        /// <summary>
        /// Encodes the text as UTF-8 and reads those bytes back with the system default code page,
        /// so a non-ASCII character becomes whatever that code page makes of its UTF-8 bytes;
        /// ASCII-only text comes back unchanged on an ASCII-compatible code page. Used for the
        /// entry names built from document and file names.
        /// </summary>
        public static string ConvertToANSIString(string unicodeString)
        {
            byte[] tempBytes;
            tempBytes = System.Text.Encoding.UTF8.GetBytes(unicodeString);
            string asciiString = System.Text.Encoding.Default.GetString(tempBytes);
            return asciiString;
        }

        /// <summary>
        /// Size of the shared copy buffer, and also the divisor in CalculateProgress, so one
        /// progress step stands for one full buffer read.
        /// </summary>
        private const int bufSize = 65536;

        /// <summary>
        /// Full path of the document's .mrd file in the working directory, set at the start of each
        /// Execute.
        /// </summary>
        private string mrdFile;

        /// <summary>
        /// Either the form handed to Execute or one it creates; it stays null in a non-interactive
        /// run without a caller form, and then no progress is shown and IsCancelled stays false.
        /// </summary>
        ProgressForm progressForm;

        /// <summary>
        /// The document's files are found in projectDir plus the working-directory name mapped to
        /// TranslationDocument, and share docInfo.Name as their base name; exportFilePath becomes
        /// the archive.
        /// </summary>
        public void Execute(string exportFilePath, ProgressForm progForm, 
            string projectDir,
            DocumentInfo docInfo)
        {
            this.progressForm = progForm;
            // This check runs before the addressing switch and outside the try, so a missing
            // document leaves the segments untouched and writes no archive.
            if (docInfo.Document == null)
            {
                throw new ApplicationException("Cannot access the document data.");
            }

            // Make sure the document is text-based 
            docInfo.Document._data._target.ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType.Global); // global indexes in the package, as 120's built exporter
            docInfo.Document._data._source.ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType.Global);

            // Save the view state 
            bool isView = docInfo.Document.IsView;

            // Captured before serialization so the finally block can put this same instance back
            // on the document.
            DocumentConverterConfigurationBase originalCommonConfiguration = 
                docInfo.Document.CommonConfiguration;

            MemoryStream mtdStream = null;
            FileStream mrdStream = null;
            FileStream xmlStream = null;
            ZipOutputStream zos = null;

            // Paths are joined with backslashes: projectDir "P" and mapped folder "W" give "P\W".
            string DirName = AppBase.Instance.DocTypeManager.GetDocumentTypeMapping(typeof(TranslationDocument).ToTypeName()).WorkingDirectory;
            string workingDir = projectDir + "\\" + DirName;

            try
            {
                this.mrdFile = workingDir + "\\" + docInfo.Name + ".mrd";

                // For a view no .mrd stream is opened, and the MRD entry below receives no bytes.
                if (!isView)
                {
                    // Open undo / MRD stream 
                    mrdStream = File.OpenRead(this.mrdFile);
                }

                // Save view data 
                ViewSourceInfo viewInfo = docInfo.Document.DataViewInfo;
                // The view info is detached so the serialized data is produced with DataViewInfo
                // null, then reattached right after.
                if (isView)
                {
                    docInfo.Document.DataViewInfo = null;
                }

                // Save translation data 
                mtdStream = docInfo.Document.SerializeDataToMemory();

                // Restore view data 
                if (isView)
                {
                    docInfo.Document.DataViewInfo = viewInfo;
                }
                
                // Start progress
                if (!GlobalApplicationData.RunningInNonInteractiveEnvironment)
                {
                    if (this.progressForm == null)
                    {
                        this.progressForm = new ProgressForm();
                    }

                    // The maximum is CalculateProgress's estimate: files totalling 200,000 bytes
                    // give 200000 / 65536 + 1 = 4 steps.
                    this.progressForm.SafeSetMaxProgress((int)CalculateProgress(workingDir, docInfo.Name));
                    this.progressForm.SafeResetProgress(false);
                }

                byte[] buffer = new byte[bufSize];

                // File.Create replaces any existing file at exportFilePath; level 9 is the
                // strongest Deflate compression.
                zos = new ZipOutputStream(File.Create(exportFilePath));
                zos.SetLevel(9);
                int bytesRead = 0;

                // Base name for the XML, MTD and MRD entries; the other files keep their own
                // converted names.
                string OldName = ConvertToANSIString(docInfo.Name);

                PackageDocInfo tdi = new PackageDocInfo(); // the package's XML record, as 120's built exporter writes it

                // tdi.Version = docInfo.Version: the package record keeps its own layout Version (2), as in 120's built exporter (the current record has none)
                tdi.AllSegmentCount = docInfo.AllSegmentCount;   
                tdi.CompletedSegmentCount = docInfo.CompletedSegmentCount;           
                tdi.StatusPercent = docInfo.StatusPercent;
                if (docInfo is TranslationDocInfo)
                {
                    // tdi.DocumentStatus = ((TranslationDocInfo)docInfo).DocumentStatus: not copied, as in 120's built exporter (018's package record keeps it internal, not in its XML)
                }
                // DocumentInfo and TranslationDocInfo alias the same type, and docInfo is non-null
                // here, so this test holds and SourceFilePath and FilterName both come from the
                // record.
                tdi.SourceFilePath = docInfo is TranslationDocInfo ? ((TranslationDocInfo)docInfo).SourceFilePath : docInfo.Name;
                tdi.ExportPath = docInfo.ExportPath;
                tdi.Name = docInfo.Name;
                tdi.FilterName = docInfo is TranslationDocInfo ? ((TranslationDocInfo)docInfo).FilterName : "";
                // Views and transit documents are marked abstract; for other documents the flag
                // keeps the record's default.
                if (isView || docInfo.IsTransitDocument)
                {
                    tdi.IsAbstractDocument = true;
                }
                // Write the document info XML
                SerializationHelper.SerializeXML(tdi, workingDir + "\\" + docInfo.Name + ".xml");

                // The record is first written to disk in the working directory, replacing any file
                // of that name, and then reread for the archive; this first copy loop neither
                // checks cancellation nor steps progress.
                xmlStream = File.OpenRead(workingDir + "\\" + docInfo.Name + ".xml");
                
                // First the XML
                ZipEntry newEntryXML = new ZipEntry(OldName + ".xml");
                zos.PutNextEntry(newEntryXML);

                while (true)
                {
                    bytesRead = xmlStream.Read(buffer, 0, buffer.Length);

                    if (bytesRead <= 0)
                    {
                        break;
                    }
                    zos.Write(buffer, 0, bytesRead);
                }

                // Then the MTD
                ZipEntry newEntryMTD = new ZipEntry(OldName + ".mtd");
                zos.PutNextEntry(newEntryMTD);

                // Rewinds the in-memory data before copying it; this loop stops on cancellation
                // but does not step progress.
                mtdStream.Seek(0, SeekOrigin.Begin);
                while (!IsCancelled)
                {
                    bytesRead = mtdStream.Read(buffer, 0, buffer.Length);

                    if (bytesRead <= 0)
                    {
                        break;
                    }
                    zos.Write(buffer, 0, bytesRead);
                }
                // Returning here still runs finally, which sees IsCancelled and deletes the
                // partial archive.
                if (IsCancelled)
                {
                    return;
                }

                // Then the MRD
                ZipEntry newEntryMRD = new ZipEntry(OldName + ".mrd");
                zos.PutNextEntry(newEntryMRD);
                
                if (!isView)
                {
                    while (!IsCancelled)
                    {
                        bytesRead = mrdStream.Read(buffer, 0, buffer.Length);

                        if (bytesRead <= 0)
                        {
                            break;
                        }

                        zos.Write(buffer, 0, bytesRead);

                        // Each buffer copied from the MRD, the other files and the preview files
                        // counts as one step, matching CalculateProgress's per-buffer estimate.
                        if (this.progressForm != null)
                        {
                            this.progressForm.SafeStepProgress(true);
                        }
                    }
                }
                if (IsCancelled)
                {
                    return;
                }

                // Then the other files and the preview directory
                DirectoryInfo Dir = new DirectoryInfo(workingDir);
                // The pattern name.* also matches the .mrd and .xml files (and any .mtd) already
                // handled above, so those extensions are skipped and every other match is copied.
                FileInfo[]    fi  = Dir.GetFiles(docInfo.Name + ".*");
                for (int i = 0; i < fi.Length; ++i)
                {
                    if ((fi[i].Extension != ".mrd") && (fi[i].Extension != ".mtd") && (fi[i].Extension != ".xml") )
                    {
                        ZipEntry newEntry = new ZipEntry(ConvertToANSIString(fi[i].Name));

                        zos.PutNextEntry(newEntry);
                        // Each source file is closed in finally even when a copy throws or stops
                        // on cancellation.
                        FileStream fileStream = new FileStream(fi[i].FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        try
                        {

                        while (!IsCancelled)
                        {
                            bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                            if (bytesRead <= 0)
                            {
                                break;
                            }

                            zos.Write(buffer, 0, bytesRead);

                            if (this.progressForm != null)
                            {
                                this.progressForm.SafeStepProgress(true);
                            }
                        }
                        }
                        finally
                        {
                            fileStream.Close();
                        }
                    }
                }
                // The preview folder is added only when exactly one directory named name.preview
                // is found.
                DirectoryInfo[] diall = Dir.GetDirectories(docInfo.Name + ".preview");
                if (diall.Length == 1)
                {
                    AddAllFilesFromDirectory(zos, buffer, diall[0], "");
                }
                if (IsCancelled)
                {
                    return;
                }
                // And finally the version entry
                RentaZoVersion currentVersion = RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion(); // as 120's built exporter
                // An empty entry named "RentaZo." followed by the major, minor and build numbers
                // joined by dots; unlike the other entry names it is not passed through
                // ConvertToANSIString.
                ZipEntry entryVersion = new ZipEntry(String.Format("RentaZo.{0}.{1}.{2}",
                                                                   currentVersion.Major,
                                                                   currentVersion.Minor,
                                                                   currentVersion.Build));
                zos.PutNextEntry(entryVersion);
                // Finish writes the zip's central directory before the stream is closed; the later
                // CloseStreams call on the closed stream is harmless because it ignores every
                // exception.
                zos.Finish();
                zos.Close();
            }
            catch
            {
                // Streams are closed first so the archive file is no longer held open when CleanUp
                // deletes it; the original exception is then rethrown, and finally still runs.
                CloseStreams(zos, xmlStream, mrdStream, mtdStream);
                CleanUp(exportFilePath);
                throw;
            }
            finally
            {
                docInfo.Document._data._target.ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType.Relative); // back to the in-memory relative indexes
                docInfo.Document._data._source.ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType.Relative);
                // Puts back the configuration captured before the export, whatever serialization
                // did to it.
                docInfo.Document.CommonConfiguration = originalCommonConfiguration;

                CloseStreams(zos, xmlStream, mrdStream, mtdStream);

                // A cancellation seen at any point, even after the version entry was written,
                // discards the archive here.
                if (IsCancelled)
                {
                    CleanUp(exportFilePath);
                }
            }
        }

        /// <summary>
        /// Writes every file of dirinf and its subfolders, depth first, as flat entries. Each name
        /// gets the folder path joined by '@' plus ".preview": a.png at the top gives
        /// "a.png.preview", in subfolder img it gives "a.png@img@.preview", and in img/x it gives
        /// "a.png@img@x@.preview".
        /// </summary>
        private void AddAllFilesFromDirectory(ZipOutputStream zos, byte[] buffer, DirectoryInfo dirinf, string subdirname)
        {
            FileInfo[] fi = dirinf.GetFiles();
            for (int i = 0; i < fi.Length; ++i)
            {
                string Suffix = ".preview";
                if (subdirname != "")
                {
                    Suffix = subdirname + "@.preview";
                }

                ZipEntry newEntry = new ZipEntry(ConvertToANSIString(fi[i].Name + Suffix));

                zos.PutNextEntry(newEntry);
                FileStream fileStream = new FileStream(fi[i].FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                try
                {

                while (!IsCancelled)
                {
                    int bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                    if (bytesRead <= 0)
                    {
                        break;
                    }

                    zos.Write(buffer, 0, bytesRead);

                    if (this.progressForm != null)
                    {
                        this.progressForm.SafeStepProgress(true);
                    }
                }
                }
                finally
                {
                    fileStream.Close();
                }
            }
            foreach (DirectoryInfo subdir in dirinf.GetDirectories())
            {
                AddAllFilesFromDirectory(zos, buffer, subdir, subdirname + "@" + subdir.Name);
            }
        }

        /// <summary>
        /// Each stream is closed in its own try with all exceptions ignored, so one failure does
        /// not stop the rest and null streams are skipped.
        /// </summary>
        private void CloseStreams(ZipOutputStream zos, FileStream xmlStream, FileStream mrdStream, MemoryStream mtdStream)
        {
            try
            {
                if (zos != null)
                {
                    zos.Finish();
                    zos.Close();
                }
            }
            catch
            {
            }
            
            try
            {
                if (xmlStream != null)
                {
                    xmlStream.Close();
                }
            }
            catch
            {
            }
 
            try
            {
                if (mrdStream != null)
                {
                    mrdStream.Close();
                }
            }
            catch
            {
            }

            try
            {
                if (mtdStream != null)
                {
                    mtdStream.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletion failures are ignored, so from the catch block the original exception is the one
        /// that propagates.
        /// </summary>
        private void CleanUp(string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds up the sizes of the name.* files and of the files directly inside name.preview (not
        /// its subfolders), then divides by the buffer size with integer division and adds one, so
        /// the result is at least 1: 70,000 bytes give 1 + 1 = 2.
        /// </summary>
        public static long CalculateProgress(string workingDir, string name)
        {
            long count = 0;
            DirectoryInfo Dir = new DirectoryInfo(workingDir);
            FileInfo[] fi = Dir.GetFiles(name + ".*");


            for (int i = 0; i < fi.Length; ++i)
            {
                count += fi[i].Length;
            }

            DirectoryInfo[] diall = Dir.GetDirectories(name + ".preview");
            if (diall.Length == 1)
            {
                fi = diall[0].GetFiles();

                for (int i = 0; i < fi.Length; ++i)
                {
                    count += fi[i].Length;
                }
            }
            return count / BiLingExporter.bufSize + 1;
        }

        /// <summary>
        /// True only while a progress form exists and reports cancellation; the copy loops poll it
        /// between buffers.
        /// </summary>
        private bool IsCancelled
        {
            get { return (this.progressForm != null) && this.progressForm.IsCancelled; }
        }
     
    }
}
