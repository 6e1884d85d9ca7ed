using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>Exports a corpus to a zip file that can be restored to scan for references.</summary>
	public class CorpusBinaryExporterToZip : JobBase, IResourceExclusivelyLockedHandler
	{
		protected Guid corpusGuid;
		protected string corpusDirectory;
		protected string filePathToExportTo;
		protected System.IO.Stream zippedStream;

		protected bool finishedExport;

		public event EventHandler ResourceReleased;
		public event EventHandler<Guid> ExportFinished;

		/// <summary>True if we should not close <see cref="zippedStream"/>.</summary>
		public bool DontCloseStream;

		IJobInfoProvider masterJobInfo;

		/// <summary>
		/// Runs on disposal, so a partial output file is deleted whenever DoJob never reached the
		/// point of setting finishedExport, including after a cancellation or an exception.
		/// </summary>
		protected override void doDispose()
		{
			if (zippedStream != null)
			{
				if (!this.DontCloseStream)
				{
					zippedStream.Close();
				}
				else
				{
					zippedStream.Flush();
				}
			}

			// Only the file path is cleaned up; a caller-given stream is never deleted, only
			// closed or flushed.
			if (!finishedExport && File.Exists(filePathToExportTo)) IOHelper.DeleteFileRetry(filePathToExportTo);

			if (ResourceReleased != null)
				ResourceReleased(this, null);
		}

		private CorpusBinaryExporterToZip(Guid corpusGuid, string corpusDirectory, IJobInfoProvider masterJobInfoProvider) : base(null)
		{
			this.masterJobInfo = masterJobInfoProvider;
			this.corpusGuid = corpusGuid;
			this.corpusDirectory = corpusDirectory;

			this.JobInfo.JobTypeId = JobTypeIds.ExportLiveDocs;
		}

		/// <summary>Initiation.</summary>
		/// <param name="corpusGuid">The corpus GUID.</param>
		/// <param name="corpusDirectory">The directory where this corpus resides.</param>
		/// <param name="folderToExportTo">Destination folder.</param>
		/// <param name="fileName">File name to export to. If the file name is empty, a temporary name will be used (the job Id).</param>
		public CorpusBinaryExporterToZip(Guid corpusGuid, string corpusDirectory, string folderToExportTo, string fileName) 
			: this (corpusGuid, corpusDirectory, folderToExportTo, fileName, null)
		{
		}
		/// <summary>Initiation.</summary>
		/// <param name="corpusGuid">The corpus GUID.</param>
		/// <param name="corpusDirectory">The directory where this corpus resides.</param>
		/// <param name="folderToExportTo">Destination folder.</param>
		/// <param name="fileName">File name to export to. If the file name is empty, a temporary name will be used (the job Id).</param>
		/// <param name="masterJobInfoProvider">If not null, the progress will be reported to this too.</param>
		public CorpusBinaryExporterToZip(Guid corpusGuid, string corpusDirectory, string folderToExportTo, string fileName, IJobInfoProvider masterJobInfoProvider)
			: this (corpusGuid, corpusDirectory, masterJobInfoProvider)
		{
			// Both folderToExportTo and fileName are combined into the output path, so the folder
			// must be non-empty.
			if (string.IsNullOrEmpty(folderToExportTo))
			{
				throw new ArgumentNullException();
			}

			if (string.IsNullOrEmpty(fileName))
			{
				// With no file name the job id becomes the name, so the archive has no extension.
				this.filePathToExportTo = Path.Combine(folderToExportTo, JobInfo.JobId.ToString());
			}
			else
			{
				this.filePathToExportTo = Path.Combine(folderToExportTo, fileName);
			}
		}

		/// <summary>Exports the corpus into a stream, which will be closed upon the export finished.</summary>
		/// <param name="corpusGuid">The corpus GUID.</param>
		/// <param name="corpusDirectory">The directory where this corpus resides.</param>
		/// <param name="streamToWriteTo">The stream to write to.</param>
		public CorpusBinaryExporterToZip(Guid corpusGuid, string corpusDirectory, Stream streamToWriteTo) 
			: this (corpusGuid, corpusDirectory, (IJobInfoProvider)null)
		{
			// The stream constructor leaves filePathToExportTo null, so cleanup on disposal has no
			// file to delete.
			if (streamToWriteTo == null)
			{
				throw new ArgumentNullException();
			}

			this.zippedStream = streamToWriteTo;
		}
		/// <summary>Implements JobBase's DoJob method.</summary>
		/// <remarks>Implements JobBase's DoJob method. The target stream is closed after the export
		/// unless <see cref="DontCloseStream"/> is set, in which case it is only flushed.
		/// </remarks>
		public override void DoJob()
		{
			ZipOutputStream exportStream = null;
			// Reset first so a run that throws or is cancelled leaves the flag false and the
			// disposal step removes the unfinished output.
			finishedExport = false;

			try
			{
				if (zippedStream == null)
				{
					// FileMode.Create truncates any existing file with the same name.
					this.zippedStream = new FileStream(this.filePathToExportTo, FileMode.Create, FileAccess.Write);
				}

				exportStream = new ZipOutputStream(this.zippedStream);
				// With Zip64 off, an entry or archive beyond the classic 4 GB zip limits cannot be
				// written.
				exportStream.UseZip64 = UseZip64.Off;
				exportStream.SetLevel(9);


				// Progress is counted in bytes of file content, matching the byte counts added in
				// addToZip.
				int maxProgress = getFileSizes(new DirectoryInfo(corpusDirectory));
				this.JobInfo.MaxProgress = maxProgress;
				if (this.masterJobInfo != null) this.masterJobInfo.JobInfo.MaxProgress = maxProgress;

				addToZip(new DirectoryInfo(corpusDirectory), null, exportStream);
				if (JobInfo.IsCancelled || (masterJobInfo != null && masterJobInfo.JobInfo.IsCancelled)) return;

				exportStream.Flush();
				exportStream.Finish();
				if (ExportFinished != null)
				{
					ExportFinished(this, corpusGuid);
				}

				// A cancelled addToZip returns normally, so cancellation is checked again above and
				// this flag stays false when only part of the folder was written.
				finishedExport = true;
			}
			finally
			{
				if (exportStream != null)
				{
					// Closing ZipOutputStream also closes the underlying stream, so with
					// DontCloseStream set neither is closed.
					if (!this.DontCloseStream)
					{
						exportStream.Close();
					}
				}
				exportStream = null;

				if (zippedStream != null)
				{
					if (!this.DontCloseStream)
					{
						zippedStream.Close();
					}
					else
					{
						zippedStream.Flush();
					}
				}
				// Cleared so the later disposal step does not close or flush the stream a second
				// time.
				zippedStream = null;
			}
		}

		/// <summary>
		/// Sums the lengths of all files below the folder. The total is cast to int, so past
		/// int.MaxValue bytes it wraps and the progress maximum is wrong.
		/// </summary>
		private int getFileSizes(DirectoryInfo directoryInfo)
		{
			long progress = 0;
			foreach (FileInfo file in directoryInfo.GetFiles())
			{
				progress += file.Length;
			}
			foreach (DirectoryInfo directory in directoryInfo.GetDirectories())
			{
				progress += getFileSizes(directory);
			}

			return (int)progress;
		}

		/// <summary>
		/// Writes files before subfolders. subDir is null at the root, so root entries are named
		/// like "\a.txt.dummyext" and nested ones like "\sub\b.txt.dummyext".
		/// </summary>
		private void addToZip(DirectoryInfo directoryInfo, string subDir, ZipOutputStream zip)
		{
			// Add all files in directory.
			foreach (FileInfo file in directoryInfo.GetFiles())
			{
				// Cancellation is checked per file and per buffer, so the current entry may be
				// left truncated.
				if (JobInfo.IsCancelled || (masterJobInfo != null && masterJobInfo.JobInfo.IsCancelled)) return;

				ZipEntry ze = new ZipEntry(subDir + "\\" + file.Name + ".dummyext");
				zip.PutNextEntry(ze);

				using (FileStream readStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					byte[] buffer = new byte[256 * 1024];
					int bytesRead;
					while ((bytesRead = readStream.Read(buffer, 0, buffer.Length)) > 0)
					{						
						if (JobInfo.IsCancelled || (masterJobInfo != null && masterJobInfo.JobInfo.IsCancelled)) return;
						zip.Write(buffer, 0, bytesRead);

						JobInfo.CurrentProgress += bytesRead;
						if (masterJobInfo != null) masterJobInfo.JobInfo.CurrentProgress += bytesRead;
					}
				}
			}

			// Recursively add subdirectories.
			foreach (DirectoryInfo dir in directoryInfo.GetDirectories())
			{
				addToZip(dir, subDir + "\\" + dir.Name, zip);
			}
		}

		/// <summary>
		/// Gets the corpus GUID of the resource that will be exported.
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
