using System;
using System.IO;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	/// <summary>
	/// Written from its callers (no part holds it): copies a stream that may not seek (a package
	/// entry) into a TempFileStream and reads it from there; the file is deleted on dispose.
	/// </summary>
	public sealed class TemporaryInputStream : Stream
	{
		private readonly TempFileStream fileStream;

		public TemporaryInputStream(Stream source)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));

			fileStream = TempFileStream.Create(FileAccess.ReadWrite);
			source.CopyTo(fileStream);
			fileStream.Flush();
			fileStream.Seek(0, SeekOrigin.Begin);
		}

		public override bool CanRead => true;
		public override bool CanSeek => true;
		public override bool CanWrite => false;
		public override long Length => fileStream.Length;

		public override long Position
		{
			get { return fileStream.Position; }
			set { fileStream.Position = value; }
		}

		public override int Read(byte[] buffer, int offset, int count) => fileStream.Read(buffer, offset, count);
		public override long Seek(long offset, SeekOrigin origin) => fileStream.Seek(offset, origin);
		public override void Flush() { }
		public override void SetLength(long value) => throw new NotSupportedException();
		public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				fileStream.Dispose();
			base.Dispose(disposing);
		}
	}
}
