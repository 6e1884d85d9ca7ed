using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older TranslationDocInfo is out, see 022's csproj)
using PackageDocInfo = RentaZo.Migration.Document.LegacyTranslationDocInfo; // the package's XML record (the older TranslationDocInfo layout, read by 018)
using System;
using Bridarix.Utils;
using System.Collections.Generic;
using System.Text;
using System.IO;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Project.Migration;
using RentaZo.Activator.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// Imports a document from a bilingual package.
	/// </summary>
	public class BiLingImporter : BilingualImporterSupportsUpdateBase, IDisposable
	{
		const int bufSize = 65536;
		public static string ConvertToUTF8String(string ANSIString)
		{
			return System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Default.GetBytes(ANSIString));
		}
		byte[] buffer = new byte[bufSize];

		TranslationDocInfo docInfo;
        bool hasMoreFiles = true;
		FileStream baseFileStream;
		ZipFile zipFile;
		RentaZo.Common.IProgressListener progressListener;
		int readBytes;
		public bool ImportSkeleton = true;
        public bool ImportPreview = true;
        string workingDir;
        string projectDirectory;
        string filename;
        /// <summary>
        /// Paths of the files extracted during the import
        /// </summary>
        public List<string> SkeletonFiles = new List<string>();

		public BiLingImporter()
		{
		}

		/// <summary>
		/// Base constructor
		/// </summary>
		/// <param name="biLingFileName">filename</param>
		/// <param name="targetDirectory">working directory</param>
		/// <param name="progressListener"></param>
		public BiLingImporter(string biLingFileName, string targetDirectory, RentaZo.Common.IProgressListener progressListener)
		{
            filename = biLingFileName;
            this.progressListener = progressListener;
            projectDirectory = targetDirectory;
            workingDir = Path.Combine(targetDirectory, "Translation Documents");

			if (!Directory.Exists(workingDir))
			{
				Directory.CreateDirectory(workingDir);
			}
		}
		/// <summary>
		/// Determines whether there are more documents in the current bilingual import file
		/// </summary>
		public override bool HasMoreFiles
		{
			get
			{
				return hasMoreFiles;
			}
		}
			
		/// <summary>
		/// Returns the opened doc info
		/// </summary>
		public override TranslationDocInfo TranslationDocInfo
		{
			get
			{
				return docInfo;
			}
		}

        public override void Import()
        {
            baseFileStream = File.OpenRead(filename);
            StartImport(baseFileStream, progressListener);
        }

        public override void ImportAsReferenceDocument(out string previewFilesBaseDirectory)
        {
            using (baseFileStream = File.OpenRead(filename))
            {
                try
                {
                    StartImport(baseFileStream, progressListener);
                    expandDirectory(".preview");
                    previewFilesBaseDirectory = workingDir;
                }
                finally
                {
                    hasMoreFiles = false;
                    if (zipFile != null) zipFile.Close();
                    zipFile = null;
                }
            }
        }

        //we cannot just set the new translation content on the old document based on the new one, 
        //there might be changes in the documents, so we need to use the drag-n-drop update routines
        public override bool PreferUpdateDocumentSegmentBySegment
        {
            get { return TranslationDocInfo.Document.NoSplitJoin; } // the package's document data (177's older document, built in 022)
        }

		/// <summary>
		/// Starts the import process
		/// </summary>
		/// <param name="inputStream">source stream</param>
		/// <param name="progressListener"></param>
		/// <returns>Information about the imported document</returns>
		public TranslationDocInfo StartImport(Stream inputStream, RentaZo.Common.IProgressListener progressListener)
		{
			this.progressListener = progressListener;
			if (progressListener != null)
			{
				progressListener.HandleProgressChange((int)ProgressListenerTaskId.UtilityTask, 0);
			}

			buffer = new byte[bufSize];
			ZipStrings.CodePage = System.Text.Encoding.Default.CodePage;
			zipFile = new ZipFile(inputStream);
			
			foreach (ZipEntry ent in zipFile)
			{
				//Read document info
				if (ent.Name.ToLower().EndsWith(".xml"))
				{
					if (docInfo != null) throw new ApplicationException();
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        using (Stream inpStream = zipFile.GetInputStream(ent))
                        {
                            while (true)
                            {
                                readBytes = inpStream.Read(buffer, 0, buffer.Length);
                                if (readBytes <= 0) break;
                                outputStream.Write(buffer, 0, readBytes);
                            }

                            outputStream.Seek(0, SeekOrigin.Begin);
                            // the package's XML record made the project's record, as the migration converts the older records (a document folder of its own under the project's Documents)
                            PackageDocInfo packageDocInfo = (PackageDocInfo)SerializationHelper.DeserializeXMLFromMemory(typeof(PackageDocInfo), outputStream);
                            // the record's target language is the one imported into (the document gets it below; the exporter writes no language pair)
                            if (!string.IsNullOrEmpty(ImportLang))
                                packageDocInfo.documentLanguagePair = new PackageDocInfo.__DocInfoLanguagePairForXmlSerialization(
                                    packageDocInfo.documentLanguagePair == null || packageDocInfo.documentLanguagePair.Source == null ? null : packageDocInfo.documentLanguagePair.Source.ShortName, ImportLang);
                            docInfo = ConverterFactory.ConvertProjectTranslationInfo(packageDocInfo, Path.Combine(projectDirectory, "Documents"), workingDir);
                        }
                    }
				}

				//Read the translation document data
				if (ent.Name.ToLower().EndsWith(".mtd"))
				{
					if (docInfo == null) throw new ApplicationException();
					if (docInfo.Document != null) throw new ApplicationException();
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        using (Stream inpStream = zipFile.GetInputStream(ent))
                        {
                            while (progressListener == null || !progressListener.IsCancelled)
                            {
                                readBytes = inpStream.Read(buffer, 0, buffer.Length);
                                if (readBytes <= 0) break;
                                outputStream.Write(buffer, 0, readBytes);
                            }
                            outputStream.Seek(0, SeekOrigin.Begin);
                            docInfo.Document = new TranslationDocument();
                            docInfo.Document.DeserializeDataFromMemory(outputStream);
                            docInfo.Document.Name = docInfo.Name;
                            docInfo.Document.TargetLangCode = ImportLang;
                            if (docInfo.DocumentGuid == Guid.Empty)
                                docInfo.DocumentGuid = DocumentGuid;
                            docInfo.Document._data.SetGuidOnFromPre40MigrationAndValidate(docInfo.DocumentGuid);
                            docInfo.Document.ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType.Relative); // in-memory relative indexes, as 018's MbdImporter reads the same package (older name AlwaysSeg)

                        }

                    }
				}

				if (ent.Name.StartsWith("RentaZo."))
				{
					creatorToolVersion = RentaZoVersion.TryParse(ent.Name.Remove(0, 6));
				}
			}

			return docInfo;
		}

		/// <summary>
		/// Must be called to finish the process after doing something with the new document.
		/// </summary>
		public override void FinishImportAfterNewDoc()
		{
            FinishImport();
		}

		public override void FinishImportAfterUpdatedDoc()
		{
            FinishImport();

		}

		public void FinishImport()
		{
			try
			{
				if (progressListener != null) 
				{
					progressListener.HandleProgressChange((int)ProgressListenerTaskId.UtilityTask, 1);
				}
			
				if (progressListener != null && progressListener.IsCancelled)
				{
					return;
				}

                //Extracting the skeleton files if needed.
                if (ImportSkeleton)
                {
                    string mrdFileName = ensureInsideWorkingDir(Path.Combine(workingDir, docInfo.Name) + ".mrd");
                    foreach (ZipEntry ent in zipFile)
                    {
						if (ent.Name.ToLower().EndsWith(".mrd"))
						{
                            SkeletonFiles.Add(mrdFileName);
							using(FileStream outputStream = File.Open(mrdFileName, FileMode.Create, FileAccess.Write))
							{
								using(Stream inpStream = zipFile.GetInputStream(ent))
								{
									while(progressListener == null || !progressListener.IsCancelled)
									{
										readBytes = inpStream.Read(buffer, 0, buffer.Length);
										if (readBytes <= 0) break;
										outputStream.Write(buffer, 0, readBytes);
									}
								}
							}
						}

						//the extension "." is included in any filename
                        if (!ent.Name.EndsWith(".preview")
							&& !ent.Name.EndsWith(".version")
							&& !ent.Name.EndsWith(".xml")
							&& !ent.Name.EndsWith(".mtd")	//already read by StartImport
							&& !ent.Name.EndsWith(".mrd"))	//extracted above
						{
							//let's see if it's "RentaZo.x" and x is a number
							int dummy;
							if (ent.Name.StartsWith("RentaZo.") && Path.HasExtension(ent.Name) && int.TryParse(Path.GetExtension(ent.Name).Substring(1), out dummy))
								continue; //it's a "RentaZo.40" style file, skipping it, it's not exported.

                            string fileName = ensureInsideWorkingDir(workingDir + "\\" + docInfo.Name + Path.GetExtension(ent.Name));
                            SkeletonFiles.Add(fileName);
                            using (FileStream outputStream = File.Open(fileName, FileMode.Create, FileAccess.Write))
							{
								using(Stream inpStream = zipFile.GetInputStream(ent))
								{
									while(progressListener == null || !progressListener.IsCancelled)
									{
										readBytes = inpStream.Read(buffer, 0, buffer.Length);
										if (readBytes <= 0) break;
										outputStream.Write(buffer, 0, readBytes);
									}
									outputStream.Close();
								}
							}
						}
					}
					FileInfo skelInfo = new FileInfo(mrdFileName);
					if(!skelInfo.Exists || (skelInfo.Length == 0 && docInfo.FilterName != "RentaZo.DocConverters.RESX.ResXConverter"))
						docInfo.IsAbstractDocument = true;
                }
                else
                {
                    docInfo.IsAbstractDocument = true;
                }

                if (ImportPreview)
                {
                    expandDirectory(".preview");
                }
				if (progressListener != null)
				{
					progressListener.HandleProgressChange((int)ProgressListenerTaskId.UtilityTask, 2);
				}
			}
			finally
			{
				hasMoreFiles = false;
				if (zipFile != null) zipFile.Close();
				zipFile = null;
				if (baseFileStream != null) baseFileStream.Close();
				baseFileStream = null;
			}
		}

        private string ensureInsideWorkingDir(string path)
        {
            string baseDir = Path.GetFullPath(workingDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("The package contains a path outside the working directory.");
            }
            return path;
        }

        void expandDirectory(string dirSuffix)
        {
            foreach (ZipEntry ent in zipFile)
            {
                if (ent.Name.EndsWith(dirSuffix)) //let's search "*.preview"
                {
                    string dirName = workingDir + "\\" + docInfo.Name + dirSuffix;
                    int cutLength = dirSuffix.Length;
                    //the name of the directory could be extended after the name same way as the filenames
                    //the extension has two tokens, @ and the size of the original extended name, both in characters
                    if (ent.Name.EndsWith("@" + dirSuffix))
                    {
                        int length = ent.Name.Length - dirSuffix.Length;
                        int firstat = ent.Name.IndexOf('@');
                        //ok, let's decode
                        string path = ent.Name.Substring(firstat, length - firstat);
                        cutLength = ent.Name.Length - firstat;
                        path = path.Replace('@', '/');
                        path = ConvertToUTF8String(path);

                        dirName += path;
                    }
                    ensureInsideWorkingDir(dirName);
                    if (!Directory.Exists(dirName)) //if the @-extension has decoded the name this way then here will be no more decoding needed.
                    {
                        Directory.CreateDirectory(dirName);
                    }
                    string fileName = ensureInsideWorkingDir(dirName + "\\" + ConvertToUTF8String(ent.Name.Remove(ent.Name.Length - cutLength)));
                    SkeletonFiles.Add(fileName);
                    using (FileStream outputStream = File.Open(fileName, FileMode.Create, FileAccess.Write))
						{
							using(Stream inpStream = zipFile.GetInputStream(ent))
							{
								while(progressListener == null || !progressListener.IsCancelled)
								{
									readBytes = inpStream.Read(buffer, 0, buffer.Length);
									if (readBytes <= 0) break;
									outputStream.Write(buffer, 0, readBytes);
								}
							}
						}
                }
            }
        }

		/// <summary>
		/// Implements IDisposable.Dispose
		/// </summary>
		public override void Dispose()
		{
			if (zipFile != null) zipFile.Close();
			zipFile = null;
			if (baseFileStream != null) baseFileStream.Close();
			baseFileStream = null;
		}

		/// <summary>
		/// Reads and deserializes a TranslationDocInfo from an *.mbd file given by its input stream.
		/// </summary>
		/// <param name="inputStream">The input stream that provides the *.mbd file's content.</param>
		/// <returns>The TranslationDocInfo of the *.mbd file, or null if the given *.mbd file does not contain
		/// TranslationDocInfo entries.</returns>
		/// <remarks>Does not leave the given inputStream open.</remarks>
		public static PackageDocInfo ReadTranslationDocInfoFromMbd(Stream inputStream)
		{
			try
			{
				ZipFile zipFile = new ZipFile(inputStream);
				foreach (ZipEntry ent in zipFile)
				{
					//Read document info
					if (ent.Name.ToLower().EndsWith(".xml"))
					{
						using (MemoryStream outputStream = new MemoryStream())
						{
							using (Stream inpStream = zipFile.GetInputStream(ent))
							{
								byte[] buffer = new byte[bufSize];
								while (true)
								{
									int readBytes = inpStream.Read(buffer, 0, buffer.Length);
									if (readBytes <= 0) break;
									outputStream.Write(buffer, 0, readBytes);
								}

								outputStream.Seek(0, SeekOrigin.Begin);
								return (PackageDocInfo)SerializationHelper.DeserializeXMLFromMemory(
									typeof(PackageDocInfo), outputStream);
							}
						}
					}
				}
			}
			finally
			{
				if (inputStream != null) inputStream.Close();
			}
			return null;
		}
	}
}
