using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model, as 120's built BiLingImporter (177's older TranslationDocInfo is out, see 022's csproj)
using PackageDocInfo = RentaZo.Migration.Document.LegacyTranslationDocInfo; // the package's XML record (the older TranslationDocInfo layout, read by 018), as 120's built BiLingImporter
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using System;
using System.IO;
using System.Text;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationMemory.Common;
using RentaZo.Translation;

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// bilingual importer version 1.0
	/// </summary>
	public class BiLingImporter : BilingualImporterSupportsUpdateBase, IDisposable
	{
		#region Fields

		TranslationDocInfo docInfo = null;

		FileStream baseFileStream = null;

		// It seemed to be problematic to read from an other thread, an even 
		// cannot write/read in the same time to a memory stream, so need this
		// member instead of local variable. Dissllowing multithreaded access
		// for now!
		MemoryStream mtdStream = null;
		FileStream mrdFile = null;
		ZipInputStream zis = null;
		IProgressListener progressListener = null;
		int readBytes = 0;
		
		// do NOT convert to local variable!
		byte[] buffer = null;

		string workingDir;
		private int bufSize=65536;

		private string filename;
		private string projectDir; // for the project record's document folder (see StartImport)
		private bool hasMoreFiles = true;

		#endregion

		// Method converts an ANSI(like EUC)string to UTF8
		public static string ConvertToUTF8String(string ANSIString)
		{
			// make sure string gets converted to correct format
			return Encoding.UTF8.GetString(Encoding.Default.
										   GetBytes(ANSIString));
		}

		public override bool HasMoreFiles
		{
			get
			{
				return hasMoreFiles;
			}
		}
		public override TranslationDocInfo TranslationDocInfo
		{
			get
			{
				return docInfo;
			}
		}
		public BiLingImporter()
		{
		}
		public BiLingImporter(string biLingFileName,string projectDir,IProgressListener progressListener)
		{
			filename = biLingFileName;
			this.progressListener = progressListener;

            string docTypeWD = AppBase.Instance.DocTypeManager.GetDocumentTypeMapping(typeof(TranslationDocument).ToTypeName()).WorkingDirectory;
			workingDir = projectDir + "\\" + docTypeWD;
			this.projectDir = projectDir;

			if (!Directory.Exists(workingDir))
				Directory.CreateDirectory(workingDir);
		}

        public override void BeginImport()
        {
            baseFileStream = File.OpenRead(filename);
            StartImport(baseFileStream, progressListener);
        }

		/// <summary>
		/// Entry order inside the package is fixed: the document info XML first, then the .mtd
		/// translation data. Everything after these is read in FinishImport, so the same zis stays
		/// open in between.
		/// </summary>
		public TranslationDocInfo StartImport(Stream inputStream, IProgressListener progressListener)
		{
            this.progressListener = progressListener;

            if (progressListener != null)
                progressListener.HandleProgressChange((int)ProgressListenerTaskId.UtilityTask, 0);

            buffer = new byte[bufSize];

			zis = new ZipInputStream(inputStream);

			// first: get document info
			ZipEntry theEntry = zis.GetNextEntry();
			// An empty archive is rejected before anything is deserialized.
			if (theEntry == null)
			{
				throw new System.Exception();
			}

				// make XmlSerializer and create TranslationDocInfo here
				MemoryStream mws = new MemoryStream();

				while ((readBytes = zis.Read(buffer, 0, buffer.Length)) > 0)
				{
					mws.Write(buffer, 0, readBytes);
				}

				// deserialize mws
				mws.Seek(0, SeekOrigin.Begin);
				docInfo = RentaZo.Project.Migration.ConverterFactory.ConvertProjectTranslationInfo((PackageDocInfo) SerializationHelper.DeserializeXMLFromMemory(typeof(PackageDocInfo), mws), Path.Combine(projectDir, "Documents"), workingDir); // the package's record made the project's record, as 120's built importer does
				mws.Close();

				// zis.GetNextEntry -> MTD
				theEntry = zis.GetNextEntry();

			if (theEntry == null || !theEntry.Name.EndsWith(".mtd"))
			{
				throw new Exception("Cannot find translation document data inside exported bilingual.");
			}

			mtdStream = new MemoryStream();

			// Cancelling stops the copy part way, and the truncated data is then not deserialized.
			while (((progressListener == null) || !progressListener.IsCancelled) && (readBytes = zis.Read(buffer, 0, buffer.Length)) > 0)
			{
				mtdStream.Write(buffer, 0, readBytes);
			}
			if ((progressListener != null) && progressListener.IsCancelled)
				return docInfo;

			mtdStream.Seek(0, SeekOrigin.Begin);
			docInfo.Document = new TranslationDocument();
			docInfo.Document.DeserializeDataFromMemory(mtdStream);
			docInfo.Document.Name = docInfo.Name;

            // Both sides are switched to ordinal text-holder addressing, presumably so the
            // imported segments can be matched against existing documents.
            docInfo.Document._data._source.ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType.Relative); // in-memory relative indexes, as 120's built importer and 018's MbdImporter read the same package
            docInfo.Document._data._target.ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType.Relative);

			return docInfo;
		}//end of StartImport method

		public override void FinishImportAfterNewDoc()
		{
			FinishImport();
		}

		public override void FinishImportAfterUpdatedDoc()
		{
			FinishImport();
		}

        /// <summary>
        /// Reads the remaining entries in order: an optional .mrd, then resource files, then
        /// .preview entries. Whatever the outcome, the finally block closes every stream and sets
        /// HasMoreFiles to false.
        /// </summary>
        public void FinishImport()
        {
			try
			{
				if (progressListener != null) progressListener.HandleProgressChange((int)ProgressListenerTaskId.UtilityTask, 1);
				if ((progressListener != null) && progressListener.IsCancelled)
				{
					return;
				}

				// The .mrd path is computed even when the entry is absent. In that case the
				// FileInfo below points at a file this import never wrote.
				string mrdFileName = GetPathInsideWorkingDir(Path.Combine(workingDir,docInfo.Name) + ".mrd");
				// we should dump everything here to disk as well, the directory is known, the rest was serialized
				// in StartImport
				ZipEntry theEntry = zis.GetNextEntry();
				if (theEntry != null && theEntry.Name.EndsWith(".mrd"))
				{
					using (mrdFile = File.Open(mrdFileName, FileMode.Create, FileAccess.Write))
					{
						while (((progressListener == null) || !progressListener.IsCancelled) && (readBytes = zis.Read(buffer, 0, buffer.Length)) > 0)
						{
							mrdFile.Write(buffer, 0, readBytes);
						}
					}
					theEntry = zis.GetNextEntry();
				}

				FileInfo mrdFileInfo = new FileInfo(mrdFileName);
				// A missing or empty resource file marks the document as abstract, meaning it is shown from
				// its previews only.
				if (!mrdFileInfo.Exists || mrdFileInfo.Length == 0)
				{
					// can suppose, there should be a preview file as well!
					docInfo.IsAbstractDocument = true;
				}

				while (theEntry != null && !theEntry.Name.EndsWith(".preview"))
				{
					int itest;
					// this is an trans memory revision - we don't want to save it!
					if (theEntry.Name.StartsWith("RentaZo.") && Path.HasExtension(theEntry.Name) && int.TryParse(Path.GetExtension(theEntry.Name).Substring(1), out itest)) break;

					// Entry names are re-decoded from the default ANSI code page as UTF-8, and
					// every target path is checked to lie under workingDir before it is opened.
					using (FileStream ifs = File.Open(GetPathInsideWorkingDir(workingDir+"\\"+ConvertToUTF8String(theEntry.Name)), FileMode.Create, FileAccess.Write))
					{
						while (((progressListener == null) || !progressListener.IsCancelled) && (readBytes = zis.Read(buffer, 0, buffer.Length)) > 0)
						{
							ifs.Write(buffer, 0, readBytes);
						}
						ifs.Close();
					}
					theEntry = zis.GetNextEntry();
				}

				while (theEntry != null && theEntry.Name.EndsWith(".preview"))
				{
					string unzippedPreviewDirectory = workingDir + "\\" + docInfo.Name + ".preview";
					int previewSuffixLength = ".preview".Length;

					// this is an inserted document. Observe the "@.preview" suffix!!!
					if (theEntry.Name.EndsWith("@.preview"))
					{
						int posOfEndingAt = theEntry.Name.Length - "@.preview".Length;
						int posOfStartingAt = theEntry.Name.IndexOf('@');
						string pathPart = theEntry.Name.Substring(posOfStartingAt, posOfEndingAt - posOfStartingAt);
						previewSuffixLength = theEntry.Name.Length - posOfStartingAt;
						// replace @ character
						pathPart = pathPart.Replace('@', '/');

						unzippedPreviewDirectory += "/" + pathPart;
					}

					// Only the check matters here; it throws if the preview directory would leave
					// workingDir.
					GetPathInsideWorkingDir(unzippedPreviewDirectory);
					if (!Directory.Exists(unzippedPreviewDirectory))
						Directory.CreateDirectory(unzippedPreviewDirectory);

					using (FileStream ifs = File.Open(GetPathInsideWorkingDir(unzippedPreviewDirectory + "\\" + ConvertToUTF8String(theEntry.Name.Remove(theEntry.Name.Length - previewSuffixLength))), FileMode.Create, FileAccess.Write))
					{
						while (((progressListener == null) || !progressListener.IsCancelled) && (readBytes = zis.Read(buffer, 0, buffer.Length)) > 0)
						{
							ifs.Write(buffer, 0, readBytes);
						}
						ifs.Close();
					}
					theEntry = zis.GetNextEntry();

				}


				if (progressListener != null) progressListener.HandleProgressChange((int)ProgressListenerTaskId.UtilityTask, 2);
				if ((progressListener != null) && progressListener.IsCancelled)
				{
					return;
				}
			}
			finally
			{
                hasMoreFiles = false; // means that there is no other (atg) file to be copied
				if (mtdStream != null) mtdStream.Close();
				mtdStream = null;
				if (mrdFile != null) mrdFile.Close();
				mrdFile = null;
				if (zis != null) zis.Close();
				zis = null;
				if (baseFileStream != null) baseFileStream.Close();
				baseFileStream = null;                
            }
        }

        /// <summary>
        /// Throws when the resolved path does not start with the full workingDir plus a separator,
        /// compared case-insensitively. Otherwise the path is returned unchanged.
        /// </summary>
        private string GetPathInsideWorkingDir(string path)
        {
            string baseDir = Path.GetFullPath(workingDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("Exported bilingual contains an entry outside the working directory.");
            }
            return path;
        }

        public override void Dispose()
        {
            if (mtdStream != null) mtdStream.Close();
            mtdStream = null;
            if (mrdFile != null) mrdFile.Close();
            mrdFile = null;
            if (zis != null) zis.Close();
            zis = null;
            if (baseFileStream != null) baseFileStream.Close();
            baseFileStream = null;
        }

        public override bool PreferUpdateDocumentSegmentBySegment
        {
            get { return false; }
        }
	}//end of BiLingImporter class

}//end of namespace
