/*
 * Packs a reference document into a zip that is written to a file or a stream. One of three
 * constructors picks the source: a corpus document whose rows are converted, a ready row array
 * with its info, or a binary file on disk with its info. Each constructor stores what Export needs
 * in fields, and Export only reads them. Export writes the document info entry first, then either
 * the raw binary file, or the serialized rows followed by the optional tag definition, preview
 * info and every file under the preview folder. The public entry-name constants are shared with
 * RefDocBinaryImporter, which matches entries against them.
 */
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using System;
using System.IO;
using System.Linq;

namespace RentaZo.ReferenceDocuments
{
    public class RefDocBinaryExporter
    {
        /// <summary>
        /// RefDocBinaryImporter compares entry names against these constants, so both sides must
        /// use the same values; BinaryData is the only one that gets an extension appended.
        /// </summary>
        public const string ZipEntryNameForBinaryData = "BinaryData";
        public const string ZipEntryNameForRefDocInfo = "RefDocInfo";
        public const string ZipEntryNameForRows = "DocumentRows";
        public const string ZipEntryNameForTagDefinition = "TagDefinition";
        public const string ZipEntryNameForExternalPreviewInfo = "ExternalPreviewInfo";
        /// <summary>
        /// Set only by the constructors. A non-empty binaryFileFullPath selects binary mode, and in
        /// that mode docRows, previewFilesDirectory, tagDefinition and externalPreviewInfo stay
        /// null.
        /// </summary>
        RefDocInfo refDocInfo;
        TagDefinition tagDefinition;
        ExternalPreviewInfo externalPreviewInfo;
        DocumentRow[] docRows;
        string previewFilesDirectory;
        string binaryFileFullPath;

        /// <summary>
        /// Takes the info from doc and converts its rows. Monolingual and bilingual rows go through
        /// CreateDocumentRow(0), alignment rows are already DocumentRow values and are only copied
        /// into a new array, and any other document type throws NotImplementedException. The
        /// preview folder, tag definition and preview info may be null; Export then leaves out the
        /// matching entries.
        /// </summary>
        public RefDocBinaryExporter(CorpusDocumentBase doc, string previewFilesDirectory, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo)
        {
            if (null == doc) throw new ArgumentNullException("doc");

            refDocInfo = doc.DocInfo;
            this.previewFilesDirectory = previewFilesDirectory;
            tagDefinition = tagDef;
            this.externalPreviewInfo = externalPreviewInfo;
            binaryFileFullPath = null;

            // convert rows to internal data
            if (doc is MonoLingDocumentCore)
                docRows = ((MonoLingDocumentCore)doc).Data.Select(r => r.CreateDocumentRow(0)).ToArray();
            else if (doc is BiLingDocumentCore)
                docRows = ((BiLingDocumentCore)doc).Data.Select(r => r.CreateDocumentRow(0)).ToArray();
            else if (doc is AlignmentDocumentCore)
                docRows = ((AlignmentDocumentCore)doc).Data.ToArray();
            else throw new NotImplementedException();
        }

        /// <summary>
        /// Keeps the given array itself rather than a copy, so changes the caller makes to it
        /// before Export appear in the output. Null rows or a null info throw; the optional
        /// arguments follow the same null rules as the other row constructor.
        /// </summary>
        public RefDocBinaryExporter(DocumentRow[] docRow, RefDocInfo docInfo, string previewFilesDirectory, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo)
        {
            if (null == docRow) throw new ArgumentNullException("docRow");
            if (null == docInfo) throw new ArgumentNullException("docInfo");

            this.refDocInfo = docInfo;
            this.docRows = docRow;
            this.previewFilesDirectory = previewFilesDirectory;
            tagDefinition = tagDef;
            this.externalPreviewInfo = externalPreviewInfo;
            binaryFileFullPath = null;
        }

        /// <summary>
        /// Prepares binary mode. The info must describe a Binary document and the file must exist
        /// at construction, or this throws. The file is opened only later in Export, so it must
        /// still exist at that point.
        /// </summary>
        public RefDocBinaryExporter(RefDocInfo refDocInfo, string binaryFileFullPath)
        {
            if (null == refDocInfo || String.IsNullOrEmpty(binaryFileFullPath))
                throw new ArgumentNullException();

            if (!File.Exists(binaryFileFullPath))
                throw new ApplicationException("No file is present at the specified path.");

            if (refDocInfo.DocType != RefDocType.Binary)
                throw new ArithmeticException("Binary reference document expected.");

            docRows = null;
            previewFilesDirectory = null;
            tagDefinition = null;
            externalPreviewInfo = null;
            this.refDocInfo = refDocInfo;
            this.binaryFileFullPath = binaryFileFullPath;
        }

        /// <summary>
        /// True only for instances built by the binary-file constructor; Export uses it to choose
        /// between copying the file and writing rows.
        /// </summary>
        bool isBinaryFile
        {
            get { return !String.IsNullOrEmpty(binaryFileFullPath); }
        }

        /// <summary>
        /// Creates or truncates targetFilePath and writes the zip into it. If anything throws, the
        /// half-written file is deleted before the exception is rethrown, so a failed export leaves
        /// no truncated archive at that path.
        /// </summary>
        public void Export(string targetFilePath)
        {
            if (String.IsNullOrEmpty(targetFilePath))
                throw new ArgumentNullException();

            try
            {
                using (FileStream fs = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // The skip-byte region is written only when the current session's client
                    // version meets the RentaZo103 minimum, so this overload depends on
                    // Session.Current being available.
                    bool exportWithSkipByteRegion = RentaZo.Security.Server.Session.Current.ClientVersion.IsVersionMinimum(RentaZo.Common.ServerMinVersions.RentaZo103);
                    Export(fs, exportWithSkipByteRegion);
                }
            }
            catch
            {
                // remove partial file
                if (File.Exists(targetFilePath))
                    IOHelper.DeleteFileRetry(targetFilePath);
                throw;
            }
        }

        /// <summary>
        /// Writes the entries in a fixed order: info, then either binary data or rows, tag
        /// definition, preview info and preview files. The importer needs the info before the rows
        /// because it picks the row type from DocInfo.DocType. exportWithSkipByteRegion affects
        /// only the info entry.
        /// </summary>
        public void Export(Stream targetStream, bool exportWithSkipByteRegion)
        {
            if (null == targetStream)
                throw new ArgumentNullException();

            ZipOutputStream zipOs = new ZipOutputStream(targetStream);
            // Keeps the classic zip format without Zip64 extensions; level 9 asks for the
            // strongest deflate compression.
            zipOs.UseZip64 = UseZip64.Off;
            zipOs.SetLevel(9);

            // One buffer serves every serialized entry. Each use starts with Reset and only bytes
            // 0 to Position are written, so leftovers from an earlier, longer entry do not reach
            // the zip.
            ByteBuffer buf = new ByteBuffer(84975);

            // refdoc info - byte buffer through which the serialization runs
            zipOs.PutNextEntry(new ZipEntry(ZipEntryNameForRefDocInfo));
            buf.Reset();
            if (exportWithSkipByteRegion)
                refDocInfo.CompactSave(buf);
            else
                refDocInfo.CompactSaveWithoutSkipByteRegion(buf);
            zipOs.Write(buf.GetRawBuffer(), 0, buf.Position);

            // separate branches for binary and non-binary reference documents
            if (isBinaryFile)
            {
                // docRows are null; raw binary file is copied inside the zipstream
                byte[] bfer = new byte[512 * 1024];
                // The entry name takes the source file's extension, for example a source spec.pdf
                // gives "BinaryData.pdf"; the importer recognizes it by its name without the
                // extension.
                zipOs.PutNextEntry(new ZipEntry(Path.ChangeExtension(ZipEntryNameForBinaryData, Path.GetExtension(binaryFileFullPath))));
                using (FileStream fs = new FileStream(binaryFileFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    int len;
                    // Copies in 512 KiB chunks until Read returns 0, so the file is not loaded
                    // into memory as a whole.
                    while ((len = fs.Read(bfer, 0, bfer.Length)) > 0)
                        zipOs.Write(bfer, 0, len);
                };
            }
            else
            {
                // rowdata
                if (docRows != null)
                {
                    // Row layout is the flags, then the row count as a compact number, then each
                    // row's CompactSave; RefDocBinaryImporter reads them back in exactly this
                    // order.
                    zipOs.PutNextEntry(new ZipEntry(ZipEntryNameForRows));
                    // byte buffer through which the serialization runs
                    buf.Reset();
                    // register the presence of standard flags
                    CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
                    helper.SaveFlags();
                    // write DocumentRows count
                    buf.WriteCompactNumber(docRows.Length);
                    // write DocumentRows itself
                    for (int i = 0; i < docRows.Length; i++)
                    {
                        docRows[i].CompactSave(buf);
                    }
                    // All rows are serialized into the buffer first and written to the zip in one
                    // call, so the whole row set is held in memory at once.
                    zipOs.Write(buf.GetRawBuffer(), 0, buf.Position);
                }
                else
                    throw new ApplicationException("either the doc or the docrows should not be null");
                //tag definition if present
                if (null != tagDefinition)
                {
                    // Optional entries are written only when the constructor received a non-null
                    // value; without them the importer leaves the matching properties null.
                    zipOs.PutNextEntry(new ZipEntry(ZipEntryNameForTagDefinition));
                    buf.Reset();
                    tagDefinition.CompactSave(buf);
                    zipOs.Write(buf.GetRawBuffer(), 0, buf.Position);
                }
                //externalpreviewinfo if present
                if (null != externalPreviewInfo)
                {
                    zipOs.PutNextEntry(new ZipEntry(ZipEntryNameForExternalPreviewInfo));
                    buf.Reset();
                    externalPreviewInfo.CompactSave(buf);
                    zipOs.Write(buf.GetRawBuffer(), 0, buf.Position);
                }
                // external preview files if present (and exist)
                if (!String.IsNullOrEmpty(previewFilesDirectory) && Directory.Exists(previewFilesDirectory))
                {
                    // Preview files are added only if the folder exists at export time; a missing
                    // folder is skipped without an error.
                    addAllFilesFromDirectory(zipOs, new DirectoryInfo(previewFilesDirectory), "");
                }
            }
            // finish up
            zipOs.Finish();
            // Finish writes the zip directory and Flush pushes it to targetStream. The
            // ZipOutputStream is not disposed, so targetStream stays open and remains the caller's
            // to close.
            zipOs.Flush();
        }
        /// <summary>
        /// Starts the folder walk with an empty subfolder path and the plain ".preview" suffix.
        /// </summary>
        private void addAllFilesFromDirectory(ZipOutputStream targetStream, DirectoryInfo dirinf, string subdirname)
        {
            addAllFilesFromDirectory(targetStream, dirinf, subdirname, ".preview");
        }
        private void addAllFilesFromDirectory(ZipOutputStream targetStream, DirectoryInfo dirinf, string subdirname, string suffix)
        {

            byte[] bfer = new byte[512 * 1024];
            if (subdirname != "")
            {
                suffix = subdirname + "@" + suffix;
            }

            foreach (FileInfo finf in dirinf.GetFiles())
            {
                targetStream.PutNextEntry(new ZipEntry(finf.Name + suffix));
                using (FileStream fs = new FileStream(finf.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    int len;
                    while ((len = fs.Read(bfer, 0, bfer.Length)) > 0)
                        targetStream.Write(bfer, 0, len);
                }
            }

            foreach (DirectoryInfo dinf in dirinf.GetDirectories())
            {
                // Passes the parent's already extended suffix down, so entries at any depth still
                // end in "@.preview" and the importer routes them by that ending.
                addAllFilesFromDirectory(targetStream, dinf, subdirname + "@" + dinf.Name, suffix);
            }
        }
    }
}
