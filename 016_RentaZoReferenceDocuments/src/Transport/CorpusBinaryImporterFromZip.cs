using Bridarix.Utils;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common.Utils;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>Imports a corpus from a zip file.</summary>
	public class CorpusBinaryImporterFromZip : JobBase, IResourceExclusivelyLockedHandler, IWorkUnitJob
	{

		public string JobTypeId
		{
			get { return JobTypeIds.ImportLiveDocs; }
		}

		private IJobInfoProvider masterJobInfo;
		protected Guid corpusGuid;
		protected string corpusDirectory;
		protected int currentZipEntryInFile;
		protected string filePathToImportFrom;
		protected Stream zippedStream;

		public event EventHandler ResourceReleased;
		public event EventHandler<Guid> ImportFinished;

		protected override void doDispose()
		{
			if (this.zippedStream != null)
			{
				zippedStream.Close();
			}

			// The source file is deleted on disposal whether or not the import succeeded.
			if (File.Exists(filePathToImportFrom)) IOHelper.DeleteFileRetry(filePathToImportFrom);
			if (ResourceReleased != null)
				ResourceReleased(this, null);
		}

		private CorpusBinaryImporterFromZip(Guid corpusGuid, string corpusDirectory, IJobInfoProvider masterJobInfoProvider)
			: base(null)
		{
			this.masterJobInfo = masterJobInfoProvider;
			this.corpusDirectory = corpusDirectory;
			this.corpusGuid = corpusGuid;

			this.JobInfo.JobTypeId = RentaZo.Common.Job.JobTypeIds.ImportLiveDocs;
		}

		/// <summary>Initiates this importer.</summary>
		/// <param name="corpusGuid">The corpus GUID.</param>
		/// <param name="corpusDirectory">The directory where this corpus should be restored.</param>
		/// <param name="filePathToImportFrom">From which file the corpus will be restored.
		/// The file will be attempted to be deleted after restoring it!</param>
		public CorpusBinaryImporterFromZip(Guid corpusGuid, string corpusDirectory, string filePathToImportFrom, IJobInfoProvider masterJobInfoProvider) 
			: this (corpusGuid, corpusDirectory, masterJobInfoProvider)
		{
			if (string.IsNullOrEmpty(filePathToImportFrom))
			{
				throw new ArgumentNullException();
			}

			if (!File.Exists(filePathToImportFrom))
			{
				throw new ArgumentException("No file exists at the specified path.");
			}

			this.filePathToImportFrom = filePathToImportFrom;
		}

		/// <summary>Initiates this importer.</summary>
		/// <param name="corpusGuid">The corpus GUID.</param>
		/// <param name="corpusDirectory">The directory where this corpus should be restored.</param>
		/// <param name="streamToReadFrom">What stream the corpus will be restored from. The stream
		/// will be closed upon finished restore.</param>
		public CorpusBinaryImporterFromZip(Guid corpusGuid, string corpusDirectory, Stream streamToReadFrom, IJobInfoProvider masterJobInfoProvider) 
			: this (corpusGuid, corpusDirectory, masterJobInfoProvider)
		{
			this.zippedStream = streamToReadFrom;
		}


		/// <summary>Implements JobBase's DoJob method.</summary>
		/// <remarks>Implements JobBase's DoJob method. After this method has finished (synchronous import) or
		/// ImportFinished has been called (asynchronous import), the corpus has to be reopened, because of
		/// the newly imported content.
		/// </remarks>
		public override void DoJob()
		{
			// The backup name is the folder path with a new Guid appended, e.g.
			// "C:\docs\Corp_<guid>", so it sits beside the original.
			string tmpDirname = string.Format("{0}_{1}", corpusDirectory, Guid.NewGuid());

			// Throws if the folder does not exist; this happens before the try block, so nothing
			// is rolled back at that point.
			Directory.Move(corpusDirectory, tmpDirname);

			// e.g. the ScanOrPerform process deadlocks on removal while it's been removed 
			//   by ReferenceDocumentsManager.RemoveCorpus and calls DeleteOldFilesFromCorpus 
			//   from UpdateIndexDatabaseIfNeeded.
			if (Directory.Exists(corpusDirectory)) IOHelper.DeleteDirectoryRetry(corpusDirectory, true);

			// Recreated empty so entries are restored into a clean folder rather than mixed with
			// old files.
			Directory.CreateDirectory(corpusDirectory);

			ZipFile zipFile = null;
			try
			{
				if (this.zippedStream == null)
				{
					this.zippedStream = new FileStream(this.filePathToImportFrom, FileMode.Open, FileAccess.Read);
				}

				zipFile = new ZipFile(this.zippedStream);

				List<ZipEntry> entriesList = new List<ZipEntry>();
				foreach(ZipEntry entry in zipFile)
				{
					entriesList.Add(entry);
				}

				JobInfo.MaxProgress = entriesList.Count;
				// currentZipEntryInFile still holds any earlier value at this point, and is reset
				// only on the line that follows.
				JobInfo.CurrentProgress = currentZipEntryInFile;

				if (this.masterJobInfo != null)
				{
					this.masterJobInfo.JobInfo.MaxProgress = this.JobInfo.MaxProgress;
					this.masterJobInfo.JobInfo.CurrentProgress = this.JobInfo.CurrentProgress;
				}

				currentZipEntryInFile = 0;
				while(currentZipEntryInFile < entriesList.Count)
				{
					// A cancel returns without restoring the backup, leaving a partly restored
					// folder and the backup folder in place.
					if (JobInfo.IsCancelled || (this.masterJobInfo != null && this.masterJobInfo.JobInfo.IsCancelled)) return;

					string slashPath = entriesList[currentZipEntryInFile].Name;

					// Entries written by the exporter start with a backslash. On Windows it is the
					// separator char, so "\sub\a.txt.dummyext" becomes "sub\a.txt.dummyext".
					string entryRelPath = DeleteDirectorySeparatorCharsAtTheBeginning(slashPath);
					string entryPath = ZipEntryPathResolver.Resolve(corpusDirectory, entryRelPath);
					// The subfolder is created from the path that still has the extension;
					// stripping it does not change the folder part.
					if (!Directory.Exists(Path.GetDirectoryName(entryPath))) 
					{
						Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
					}

					// Drops the ".dummyext" suffix added on export, e.g. "sub\a.txt.dummyext"
					// becomes "sub\a.txt". Math.Max keeps a shorter name from giving a negative
					// length.
					string relPath = entryRelPath.Substring(0, Math.Max(0, entryRelPath.Length - ".dummyext".Length));
					entryPath = ZipEntryPathResolver.Resolve(corpusDirectory, relPath);

					using (FileStream fileStream = new FileStream(entryPath, FileMode.Create, FileAccess.Write, FileShare.None))
					using (Stream zipEntryStream = zipFile.GetInputStream(entriesList[currentZipEntryInFile]))
					{
						Stream streamToWriteFrom = zipEntryStream;

						// The settings file is rewritten so the restored collection takes the
						// target folder's name and this job's Guid instead of the values stored in
						// the archive.
						if (Path.GetFileName(entryPath).Equals(Corpus.PropertiesFileName, StringComparison.InvariantCultureIgnoreCase))
						{
							CorpusProperties cp = (CorpusProperties) SerializationHelper.DeserializeXMLFromMemory(typeof(CorpusProperties), zipEntryStream);
							cp.Name = Path.GetFileName(corpusDirectory);
							cp.Guid = corpusGuid;

							streamToWriteFrom = SerializationHelper.SerializeXMLToMemory(cp);
							// The serialized copy must be rewound, or the copy loop below would
							// read nothing from it.
							streamToWriteFrom.Seek(0, SeekOrigin.Begin);
						}

						int bytesRead;
						byte[] buffer = new byte[128 * 1024];
						while ((bytesRead = streamToWriteFrom.Read(buffer, 0, buffer.Length)) > 0)
						{
							fileStream.Write(buffer, 0, bytesRead);
						}

						zipEntryStream.Close();
					}
					JobInfo.CurrentProgress++;
					if (this.masterJobInfo != null) this.masterJobInfo.JobInfo.CurrentProgress++;
					currentZipEntryInFile++;
				}

				// The backup folder is deleted only after every entry is written, so it is
				// available to the catch block until this point.
				IOHelper.DeleteDirectoryRetry(tmpDirname, true);

				if (ImportFinished != null)
				{
					ImportFinished(this, corpusGuid);
				}
			}
			catch
			{
				// restoring original directory if the import fails.
				if (Directory.Exists(corpusDirectory))
				{
					IOHelper.DeleteDirectoryRetry(corpusDirectory, true);
				}
				Directory.Move(tmpDirname, corpusDirectory);
			}
			finally
			{
				if (zipFile != null) zipFile.Close();
				if (this.zippedStream != null)
				{
					this.zippedStream.Close();
				}
			}
		}

		private static string DeleteDirectorySeparatorCharsAtTheBeginning(string path)
		{
			return path.TrimStart(System.IO.Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// Gets the corpus GUID of the resource that will be imported.
		/// </summary>
		public Guid ResourceGuid
		{
			get
			{
				return corpusGuid;
			}
		}
	}
}
