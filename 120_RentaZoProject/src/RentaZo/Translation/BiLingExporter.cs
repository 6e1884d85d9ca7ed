/*
 * Packs one translation document into a zip package. The package holds an XML status record, the
 * document's serialized data (.mtd), its .mrd file, the other files named after the document in
 * its working directory, the files of its preview directory, and a final empty entry named after
 * the product version. Execute drives all of it and copies every source through one 64 KiB buffer,
 * and CalculateProgress sizes the progress bar in the same buffer units that the file copy loops
 * step by. The document is switched to global text-holder addressing for the export and back to
 * relative addressing in finally, and a cancelled or failed export deletes the partial package.
 */
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older DocumentInfo is out, see 022's csproj)
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the same record (177's older TranslationDocInfo is out, see 022's csproj)
using PackageDocInfo = RentaZo.Migration.Document.LegacyTranslationDocInfo; // the package's XML record (the older TranslationDocInfo layout, read back by 018's MbdImporter and 120's BiLingImporter)
using DocumentConverterConfigurationBase = RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase; // the SDK's filter configuration (082's copy is out)
using System;
using Bridarix.Utils;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.DocConverterFramework;
using RentaZo.ApplicationFramework;
using RentaZo.DocConverterConfiguration;
using RentaZo.TranslationMemory;
using RentaZo.Activator.Common;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Translation
{
	/// <summary>
	/// Exports a document in BiLing format.
	/// </summary>
	public class BiLingExporter
	{
        /// <summary>
        /// Size of the shared copy buffer and also the unit of progress: the file copy loops step
        /// the progress bar once per buffer read, and CalculateProgress divides byte totals by this
        /// value.
        /// </summary>
        private const int bufSize = 65536;

        /// <summary>
        /// Encodes the string as UTF-8 and decodes those bytes with Encoding.Default, which gives
        /// the zip entry names. ASCII names pass through unchanged. Where the default is a
        /// single-byte code page, each non-ASCII character comes back as one character per UTF-8
        /// byte, so a two-byte character becomes two characters.
        /// </summary>
        public static string ConvertToANSIString(string unicodeString)
        {
            return System.Text.Encoding.Default.GetString(System.Text.Encoding.UTF8.GetBytes(unicodeString));
        }

        /// <summary>
        /// Requires docInfo.Document to be non-null, and throws ApplicationException otherwise.
        /// progForm may be null, and a form is then created only when createProgressForm is set and
        /// the application is interactive. Cancelling through the form stops the copy at the next
        /// buffer read and deletes the package file.
        /// </summary>
        public void Execute(string exportFilePath, ProgressForm progForm, string projectDir, DocumentInfo docInfo, bool createProgressForm)
		{
            progressForm = progForm;
			
            if (docInfo.Document == null)
				throw new ApplicationException("Cannot access the document data.");
            docInfo.Document.ConvertTextHolderAddressing(RentaZo.Common.SegmentCollection.TextHolderAddressingType.Global); // the package's global tag-holder indexes (older name Id)

            bool isView = docInfo.Document.IsView;
            DocumentConverterConfigurationBase tempCommonConfig = docInfo.Document.CommonConfiguration;

            MemoryStream mtdStream = null;
            FileStream mrdStream = null;
            FileStream xmlStream = null;
            ZipOutputStream zos = null;

			string documentWorkingDir = AppBase.Instance.DocTypeManager.GetDocumentTypeMapping(docInfo.GetDocType().ToTypeName()).WorkingDirectory;
			// The working directory comes from the document type's mapping and sits under
			// projectDir; every disk file read below is looked up here.
			string workPath = projectDir+@"\"+documentWorkingDir;

            // Records that the form was created here, so that finally disposes only a form this
            // method owns and never one the caller passed in.
            bool createdProgressForm = false;

            try
			{
                mrdFile = workPath + @"\" + docInfo.Name + ".mrd";
                // Only transit documents, and documents that are neither views nor abstract, have
                // an .mrd to read; the MRD copy further down tests the same condition, so the
                // stream is open whenever it is read.
                if (docInfo.IsTransitDocument || (!isView && !docInfo.IsAbstractDocument))
                    mrdStream = File.OpenRead(mrdFile);

                // For a view, the view source info is detached while the data is serialized into
                // memory and reattached right after, so the MTD bytes are written without it.
                ViewSourceInfo tempViewInfo = docInfo.Document.DataViewInfo;
				if (isView) 
                    docInfo.Document.DataViewInfo = null;
                mtdStream = docInfo.Document.SerializeDataToMemory();
				if (isView) 
                    docInfo.Document.DataViewInfo = tempViewInfo;

                // In a non-interactive run no form is set up, so IsCancelled stays false and the
                // export cannot be cancelled.
                if (!GlobalApplicationData.RunningInNonInteractiveEnvironment)
                {
                    if (progressForm == null)
                    {
                        if (createProgressForm)
                        {
                            progressForm = new ProgressForm();
                            createdProgressForm = true;
                        }
                    }
                    if (progressForm != null)
                    {
                        // The maximum is counted in buffer units; for example, 200,000 bytes of
                        // files gives 200000 / 65536 = 3, plus 1, so 4 steps.
                        progressForm.SafeSetMaxProgress((int)CalculateProgress(workPath, docInfo.Name));
                        progressForm.SafeResetProgress(false);
                    }
                }

				byte[] buffer = new byte[bufSize];
                zos = new ZipOutputStream(File.Create(exportFilePath));
				// Level 9 is the highest compression level ZipOutputStream accepts.
				zos.SetLevel(9); 

                // XML
                string name = ConvertToANSIString(docInfo.Name);
                
                // create a TranslationDocInfo because the corresponding ctor is not public
                PackageDocInfo copyDocInfo = new PackageDocInfo() { DocumentGuid = docInfo.DocumentGuid }; // keeps its own record layout Version (2)
                // The package record receives the segment counts, status percent, paths, name,
                // filter and last-changed time from the project record.
                copyDocInfo.AllSegmentCount = docInfo.AllSegmentCount;
                copyDocInfo.CompletedSegmentCount = docInfo.CompletedSegmentCount;
                copyDocInfo.ProofreadSegmentCount = docInfo.ProofreadSegmentCount;
                copyDocInfo.LockedSegmentCount = docInfo.LockedSegmentCount;
                copyDocInfo.StatusPercent = docInfo.StatusPercent;
                // the document status is not copied: the package record keeps none it writes (018's is internal, not in its XML)
                copyDocInfo.SourceFilePath = docInfo is TranslationDocInfo ? (docInfo as TranslationDocInfo).SourceFilePath : docInfo.Name;
                copyDocInfo.ExportPath = docInfo.ExportPath;
                copyDocInfo.Name = docInfo.Name;
                // The last-changed time is taken as UTC before it is wrapped in the package's
                // timestamp type.
                copyDocInfo.LastChanged = new RentaZo.Migration.Document.LegacyTimeStamp(docInfo.LastChanged.AsUtcDateTime());
                copyDocInfo.FilterName = docInfo is TranslationDocInfo ? (docInfo as TranslationDocInfo).FilterName : "";
                if (isView || docInfo.IsTransitDocument || docInfo.IsAbstractDocument)
                    copyDocInfo.IsAbstractDocument = true; // Workaround: Name of DocumentView is lost during SerializeXML (therefore we make the doc Abstract)

                // The record is written as a file in the working directory and then streamed into
                // the zip; it stays on disk, and the extension filter below keeps it from being
                // added a second time.
                SerializationHelper.SerializeXML(copyDocInfo, workPath + @"\" + docInfo.Name + ".xml");
				xmlStream = File.OpenRead(workPath + @"\" + docInfo.Name + ".xml");
                ZipEntry ze1 = new ZipEntry(name + ".xml");
				zos.PutNextEntry(ze1);
				
				int read;
				// Read returns 0 at the end of the file. This loop neither checks for cancellation
				// nor steps the progress bar.
				while (true) 
				{
					read = xmlStream.Read(buffer,0,buffer.Length);
					if (read <= 0)
						break;

					zos.Write(buffer,0,read);
				}

                // MTD
                ZipEntry ze2 = new ZipEntry(name + ".mtd");
                zos.PutNextEntry(ze2);

                // copy header of MTD which was saved in memory, so we avoid document array changing in a different thread!
                mtdStream.Seek(0, SeekOrigin.Begin);
	            while (!IsCancelled)
				{
					read = mtdStream.Read(buffer,0,buffer.Length);
					if (read <= 0)
						break;

					zos.Write(buffer,0,read);
				}

                // Returning here still runs finally, which closes the streams and deletes the
                // incomplete package because IsCancelled is true.
                if (IsCancelled)
                    return;

                // MRD
                ZipEntry ze3 = new ZipEntry(name + ".mrd");
                // The .mrd entry is always added; it stays empty for views and abstract documents
                // that are not transit documents.
                zos.PutNextEntry(ze3);
				if (docInfo.IsTransitDocument || !(isView || docInfo.IsAbstractDocument))
				{
					while (!IsCancelled)
					{
						read = mrdStream.Read(buffer,0,buffer.Length);
						if (read <= 0)
							break;

						zos.Write(buffer,0,read);

						if (progressForm != null)
							progressForm.SafeStepProgress(true);
					}
				}
					
                if (IsCancelled)
                    return;

                // additional files and preview directories
                DirectoryInfo dirinf = new DirectoryInfo(workPath);
				if (dirinf.Exists)
				{
					FileInfo[] foundFiles;
					
					// additional files
					foundFiles = dirinf.GetFiles(docInfo.Name + ".*");
					foreach (FileInfo fi in foundFiles)
					{
						// The extension comparison is exact and case-sensitive, so only lower-case
						// .mrd, .mtd and .xml files are excluded; every other match of name.* is
						// added under its converted file name.
						if (fi.Extension != ".mrd" && fi.Extension != ".mtd" && fi.Extension != ".xml")
						{
                            ze1 = new ZipEntry(ConvertToANSIString(fi.Name));
							zos.PutNextEntry(ze1);
                            // The using block closes each file even when the loop stops early on
                            // cancellation.
                            using (FileStream additionalInfoStream = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read))
							while (!IsCancelled)
							{
								read = additionalInfoStream.Read(buffer,0,buffer.Length);
								if (read <= 0)
									break;

								zos.Write(buffer, 0, read);

                                if (progressForm != null)
                                    progressForm.SafeStepProgress(true);
							}					
						}
					}
				}

				// preview
                DirectoryInfo[] ddd = dirinf.GetDirectories(docInfo.Name + ".preview");
				// The preview is added only when exactly one directory matches name.preview; its
				// whole tree is written as flat entries.
				if (ddd.Length == 1)
					AddAllFilesFromDirectory(zos, buffer, ddd[0], "");

                if (IsCancelled)
                    return;

                // finish up with version info
                RentaZoVersion version = RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion();
				// An empty entry whose name encodes the product version, e.g. "RentaZo.5.2.100".
				// It is written last, so it exists only in a package that was fully written.
				ZipEntry zeVersion = new ZipEntry(string.Format("RentaZo.{0}.{1}.{2}", version.Major, version.Minor, version.Build));
				zos.PutNextEntry(zeVersion);
				// Finish writes the zip's central directory. CloseStreams in finally repeats
				// Finish and Close, and swallows any error from doing so.
				zos.Finish();
				zos.Close();
			}
            catch
            {
                // The zip's file handle has to be closed before CleanUp can delete the package;
                // the bare throw then rethrows the original exception.
                CloseStreams(zos, xmlStream, mrdStream, mtdStream);
                CleanUp(exportFilePath);
                throw;
            }
            finally
            {
                // This restore and the configuration restore run on success, on failure and on
                // cancellation alike.
                docInfo.Document.ConvertTextHolderAddressing(RentaZo.Common.SegmentCollection.TextHolderAddressingType.Relative); // back to the in-memory relative indexes (older name Address)
                docInfo.Document.CommonConfiguration = tempCommonConfig;

                CloseStreams(zos, xmlStream, mrdStream, mtdStream);

                if (IsCancelled)
                    CleanUp(exportFilePath);

                // A form passed in by the caller is left open for the caller to dispose.
                if (createdProgressForm && progressForm != null)
                    progressForm.Dispose();
            }
		}

		void AddAllFilesFromDirectory(ZipOutputStream zos, byte[] buffer, DirectoryInfo dirinf, string subdirname)
		{
			FileInfo[] foundFiles = dirinf.GetFiles();
			foreach (FileInfo fi in foundFiles)
			{
                string extdir = ".preview";
                if (subdirname != "")
                    extdir = subdirname + @"@.preview";

                ZipEntry zeDir = new ZipEntry(ConvertToANSIString(fi.Name + extdir));
				zos.PutNextEntry(zeDir);
                using (FileStream extraPv = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read))
                while (!IsCancelled)
				{
					int read = extraPv.Read(buffer,0,buffer.Length);
					if (read <= 0)
						break;

					zos.Write(buffer,0,read);

                    if (progressForm != null)
                        progressForm.SafeStepProgress(true);
				}
			}

            DirectoryInfo[] dirs = dirinf.GetDirectories();
			foreach (DirectoryInfo di in dirs)			
			{
                AddAllFilesFromDirectory(zos, buffer, di, subdirname + @"@" + di.Name);
			}
		}

        /// <summary>
        /// Each close sits in its own try so that one failure cannot keep the others from closing;
        /// this lets the method run twice on the error path, once in catch and again in finally.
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
            catch { }

            try
            {
                if (xmlStream != null)
                    xmlStream.Close();
            }
            catch { }

            try
            {
                if (mrdStream != null)
                    mrdStream.Close();
            }
            catch { }

            try
            {
                if (mtdStream != null)
                    mtdStream.Close();
            }
            catch { }
        }

        /// <summary>
        /// Errors are swallowed, so a package that cannot be deleted does not replace the exception
        /// or cancellation that triggered the cleanup.
        /// </summary>
        private void CleanUp(string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            catch { }
        }

        /// <summary>
        /// Adds up the byte sizes of every name.* file, and of the files directly inside a single
        /// name.preview directory but not its subdirectories, then divides by bufSize and adds 1. A
        /// missing directory gives 0, and otherwise the result is at least 1.
        /// </summary>
        public static long CalculateProgress(string workingDir, string name)
        {
            long progress = 0;
            DirectoryInfo dirinf = new DirectoryInfo(workingDir);
            if (!dirinf.Exists)
                return 0;
            FileInfo[] files = dirinf.GetFiles(name + ".*");
            for (int i = 0; i < files.Length; i++)
                progress += files[i].Length;
            DirectoryInfo[] ddd = dirinf.GetDirectories(name + ".preview");
            if (ddd.Length == 1)
            {
                files = ddd[0].GetFiles();
                for (int i = 0; i < files.Length; i++)
                    progress += files[i].Length;
            }
            return progress / bufSize + 1;
        }

        /// <summary>
        /// Always false when no progress form exists.
        /// </summary>
        private bool IsCancelled { get { return progressForm != null && progressForm.IsCancelled; } }

        /// <summary>
        /// Path of the document's .mrd in the working directory, set on each Execute call.
        /// </summary>
        private string mrdFile;
        /// <summary>
        /// Either the form the caller passed in or one created by Execute.
        /// </summary>
        private ProgressForm progressForm;
    }
}
