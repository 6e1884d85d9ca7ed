using System;
using System.IO;

namespace Bridarix.Utils
{
	/// <summary>
	/// A file stream that never leaves a half-written file behind. Writing goes to a temporary file that
	/// replaces the target only after Complete (called before or after the stream is closed); a stream
	/// closed without Complete leaves the old file as it was. The old file is kept as a backup while it
	/// is replaced, and readers fall back to it if the replacement was interrupted.
	/// </summary>
	public class SafeSaveLoadFileStream : Stream
	{
		private readonly FileStream inner;
		private readonly string path;
		private readonly string tempPath;
		private bool completed;
		private bool closed;

		private SafeSaveLoadFileStream(FileStream inner, string path, string tempPath)
		{
			this.inner = inner;
			this.path = path;
			this.tempPath = tempPath;
		}

		private static string backupPath(string path) { return path + ".bak"; }

		/// <summary> True if the file, or its backup left by an interrupted save, exists. </summary>
		public static bool FileExists(string path)
		{
			return File.Exists(path) || File.Exists(backupPath(path));
		}

		public static SafeSaveLoadFileStream CreateForReading(string path, FileMode mode, FileAccess access, FileShare share)
		{
			if (!File.Exists(path) && File.Exists(backupPath(path)))
				File.Move(backupPath(path), path);
			return new SafeSaveLoadFileStream(new FileStream(path, mode, access, share), path, null);
		}

		public static SafeSaveLoadFileStream CreateForWriting(string path, FileMode mode, FileAccess access, FileShare share)
		{
			string tempPath = path + ".tmp";
			return new SafeSaveLoadFileStream(new FileStream(tempPath, mode, access, share), path, tempPath);
		}

		/// <summary> Marks the written content as whole: the target file is replaced by it. </summary>
		public void Complete()
		{
			completed = true;
			if (closed)
				commit();
		}

		private void commit()
		{
			if (tempPath == null || !File.Exists(tempPath))
				return;
			string backup = backupPath(path);
			if (File.Exists(path))
			{
				if (File.Exists(backup))
					File.Delete(backup);
				File.Move(path, backup);
			}
			File.Move(tempPath, path);
			if (File.Exists(backup))
				File.Delete(backup);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !closed)
			{
				closed = true;
				inner.Dispose();
				if (tempPath != null)
				{
					if (completed)
						commit();
				}
			}
			base.Dispose(disposing);
		}

		public override bool CanRead { get { return inner.CanRead; } }
		public override bool CanSeek { get { return inner.CanSeek; } }
		public override bool CanWrite { get { return inner.CanWrite; } }
		public override long Length { get { return inner.Length; } }
		public override long Position { get { return inner.Position; } set { inner.Position = value; } }
		public override void Flush() { inner.Flush(); }
		public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
		public override long Seek(long offset, SeekOrigin origin) { return inner.Seek(offset, origin); }
		public override void SetLength(long value) { inner.SetLength(value); }
		public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
	}
}
