/*
 * Reads a zip produced by RefDocBinaryExporter back into objects. Import walks every entry and
 * dispatches on its name: the info, tag definition and preview info are deserialized into
 * properties, and the rows entry becomes DocumentRows plus a matching Document. The binary data is
 * copied to BinaryDocumentPath, and each ".preview" entry is written as a file under
 * pathForPreview. The rows entry needs DocInfo to be set already, which holds for the exporter's
 * output because the info entry comes first. Temporary files and folders created along the way are
 * deleted if any step throws.
 */
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.ReferenceDocuments
{
    public class RefDocBinaryImporter
    {
        /// <summary>
        /// Filled by Import. Each property stays null when its entry is missing, and a second
        /// Import on the same instance overwrites only the properties whose entries it finds.
        /// </summary>
        public CorpusDocumentBase Document { get; private set; }
        public TagDefinition TagDefinition { get; private set; }
        public RentaZo.CoreStructures.ExternalPreviewInfo ExternalPreviewInfo { get; private set; }
        public DocumentRow[] DocumentRows { get; private set; }
        public RefDocInfo DocInfo { get; private set; }
        /// <summary>
        /// Path to temporary binary file
        /// </summary>
        public string BinaryDocumentPath { get; set; }

        public RefDocBinaryImporter()
        {
        }

        /// <summary>
        /// Opens the file read-only and delegates to the stream overload; the file is closed when
        /// the import ends, whether it succeeds or throws.
        /// </summary>
        public void Import(string sourceFilePath, string pathForPreview)
        {
            if (String.IsNullOrEmpty(sourceFilePath))
                throw new ArgumentNullException();

            using (FileStream fs = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Import(fs, pathForPreview);
            }
        }
        
        /// <summary>
        /// Copies from the stream's current position to its end into a new array, so each entry is
        /// held in memory in full.
        /// </summary>
        private static byte[] StreamToByteArray(Stream input)
        {

            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Decompresses one entry completely and wraps the bytes in a ByteBuffer for the
        /// deserializing constructors.
        /// </summary>
        private ByteBuffer GetByteBufferFromZipFile(ZipFile zipFile, ZipEntry zipEntry)
        {
            using (Stream zipByteStream = zipFile.GetInputStream(zipEntry))
            {
                var res = new ByteBuffer(StreamToByteArray(zipByteStream));

                return res;
            }
        }

        /// <summary>
        /// Entries are handled in the archive's directory order, and names that match none of the
        /// branches are ignored.
        /// </summary>
        public void Import(Stream sourceStream, string pathForPreview)
        {
            if (null == sourceStream)
                throw new ArgumentNullException();
            // Only what this call creates is recorded, so the catch block removes it without
            // touching existing folders or a caller-chosen BinaryDocumentPath.
            List<String> tempDirectories = new List<String>();
            List<String> tempFiles = new List<String>();
            try
            {
                // One 512 KiB copy buffer is shared by the binary and preview copy loops.
                byte[] bfer = new byte[512 * 1024];
                using (ZipFile zf = new ZipFile(sourceStream))
                {
                    foreach (ZipEntry entry in zf)
                    {  
                        if (entry.Name == RefDocBinaryExporter.ZipEntryNameForRefDocInfo)
                        {
                            ByteBuffer infoBuf = GetByteBufferFromZipFile(zf, entry);
                            this.DocInfo = new RefDocInfo(infoBuf);
                        }
                        else if (Path.GetFileNameWithoutExtension(entry.Name) == RefDocBinaryExporter.ZipEntryNameForBinaryData)
                        {
                            // The match ignores the extension, so "BinaryData.pdf" qualifies; that
                            // extension is not applied to the destination path.
                            if (String.IsNullOrEmpty(BinaryDocumentPath))
                            {
                                BinaryDocumentPath = TempPathHelper.GetTempFileNameC(null);
                                tempFiles.Add(BinaryDocumentPath);
                            }

                            // FileMode.Create truncates an existing file, so a caller-supplied
                            // path is overwritten.
                            using (FileStream binOut = new FileStream(BinaryDocumentPath, FileMode.Create,
                                    FileAccess.Write, FileShare.None))
                            {
                                using (Stream st = zf.GetInputStream(entry))
                                {
                                    int rdSz;
                                    while ((rdSz = st.Read(bfer, 0, bfer.Length)) > 0)
                                        binOut.Write(bfer, 0, rdSz);
                                }
                            }
                        }
                        else if (entry.Name == RefDocBinaryExporter.ZipEntryNameForRows)
                        {
                            // documentrows
                            ByteBuffer rawData = GetByteBufferFromZipFile(zf, entry);

                            // initialize flags
                            CompactSerializationHelper helper = new CompactSerializationHelper(rawData);

                            // read number of document rows
                            int ndocrows = rawData.ReadCompactNumber();

                            // every serialized row takes at least one byte of the remaining data
                            if (ndocrows < 0 || ndocrows > rawData.GetRawBuffer().Length - rawData.Position)
                                throw new InvalidDataException("Invalid number of document rows.");

                            // read the document rows
                            this.DocumentRows = new DocumentRow[ndocrows];
                            // Rows are read after the flags and the count, in the exporter's
                            // order. DocInfo must already hold the info entry, otherwise reading
                            // DocInfo.DocType throws a NullReferenceException; the exporter's
                            // entry order ensures it does.
                            for (int i = 0; i < ndocrows; i++)
                            {
                                // Alignment documents are read as AlignmentDocumentRow, and the
                                // Cast in the Alignment branch below works only because of this.
                                bool aligment = DocInfo.DocType == RefDocType.Alignment;
                                if (aligment)
                                {
                                    this.DocumentRows[i] = new AlignmentDocumentRow(rawData);
                                }
                                else
                                {
                                    this.DocumentRows[i] = new DocumentRow(rawData);
                                }
                            }


                            // After the rows, if the flags read at the start report a skip-byte
                            // region, the helper moves past the end of that region.
                            if (helper.GetSkipBytes())
                                helper.SkipToEndOfSkipRegion();

                            // create a matching corpusdocumentbase instance
                            if (DocInfo.DocType == RefDocType.Alignment)
                            {
                                this.Document = new AlignmentDocumentCore(this.DocInfo, this.DocumentRows.Cast<AlignmentDocumentRow>().ToList());
                            }
                            else if (DocInfo.DocType == RefDocType.Bilingual)
                            {
                                // Bilingual and monolingual rows are each wrapped in their own
                                // row-data type before the document is built.
                                this.Document = new BiLingDocumentCore(this.DocInfo, this.DocumentRows.Select(r => new BiLingRowData(r)).ToList());
                            }
                            else if (DocInfo.DocType == RefDocType.Monolingual)
                            {
                                this.Document = new MonoLingDocumentCore(this.DocInfo, this.DocumentRows.Select(r => new MonoLingRowData(r)).ToList());
                            }
                            else
                            {
                                // A rows entry whose info says Binary or any other type throws
                                // here; the catch block removes temporary output and rethrows.
                                throw new NotImplementedException();
                            }
                        }
                        else if (entry.Name == RefDocBinaryExporter.ZipEntryNameForTagDefinition)
                        {
                            ByteBuffer tagDefBuf = GetByteBufferFromZipFile(zf, entry);
                            this.TagDefinition = new TagDefinition(tagDefBuf);
                        }
                        else if (entry.Name == RefDocBinaryExporter.ZipEntryNameForExternalPreviewInfo)
                        {
                            ByteBuffer tagDefBuf = GetByteBufferFromZipFile(zf, entry);
                            this.ExternalPreviewInfo = new RentaZo.CoreStructures.ExternalPreviewInfo(tagDefBuf);
                        }
                        else if (entry.Name.EndsWith(".preview"))
                        {
                            // Top-level entries such as "a.png.preview" keep pathForPreview as
                            // their folder and only lose the 8-character ".preview", which gives
                            // a.png.
                            string targetDir = pathForPreview; // default

                            int suffparts = ".preview".Length;
                            if (entry.Name.EndsWith("@.preview"))
                            {
                                // Example: "a.png@x@.preview" gives endindex at the final "@".
                                // startindex finds the "@" after "a.png", subdir "@x" becomes
                                // "x", and suffparts strips everything from that "@" on, leaving
                                // "a.png". Deeper folders repeat their parents after "@@" (see
                                // RefDocBinaryExporter): "a.png@x@y@@x@.preview" ends the subdir
                                // "@x@y" at the first "@@".
                                int startindex = entry.Name.IndexOf('@');
                                int endindex = entry.Name.IndexOf("@@", startindex);
                                if (endindex < 0)
                                    endindex = entry.Name.Length - "@.preview".Length;
                                string subdir = entry.Name.Substring(startindex, endindex - startindex);
                                suffparts = entry.Name.Length - startindex;
                                // Turns "@x@y" into "/x/y"; the leading separator is trimmed
                                // before the path is resolved under pathForPreview.
                                subdir = subdir.Replace('@', '/');
                                targetDir = RentaZo.Common.Utils.ZipEntryPathResolver.Resolve(pathForPreview, subdir.TrimStart(new char[] { '/', '\\' }));
                            }

                            // The file name, with the whole encoded suffix removed, is resolved
                            // under targetDir in the same way.
                            string target = RentaZo.Common.Utils.ZipEntryPathResolver.Resolve(targetDir, entry.Name.Remove(entry.Name.Length - suffparts));
                            // Only folders this call creates are recorded for cleanup; preview
                            // files written into folders that already existed stay after a
                            // failure.
                            if (!Directory.Exists(targetDir))
                            {
                                Directory.CreateDirectory(targetDir);
                                tempDirectories.Add(targetDir);
                            }
                            // An existing file at the target path is overwritten.
                            using (FileStream o = File.Open(target, FileMode.Create, FileAccess.Write))
                            using (Stream st = zf.GetInputStream(entry))
                            {
                                int rdSz;
                                while ((rdSz = st.Read(bfer, 0, bfer.Length)) > 0)
                                    o.Write(bfer, 0, rdSz);
                            }
                        }
                    }
                }
            }
            catch
            { //clean temp dirs and files if exception occurs
                // Deletes the recorded folders recursively and the temp files, then rethrows the
                // original exception. Properties set before the failure keep their values.
                foreach (String td in tempDirectories)
                {
                    if (Directory.Exists(td))
                        IOHelper.DeleteDirectoryRetry(td, true);
                }
                foreach (String tf in tempFiles)
                {
                    if (File.Exists(tf))
                        IOHelper.DeleteFileRetry(tf);
                }
                throw;
            }
        }
    }
}
