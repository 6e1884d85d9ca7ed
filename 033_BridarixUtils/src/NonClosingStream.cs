using System;
using System.IO;

namespace Bridarix.Utils
{
    /// <summary>
    /// Passes everything on to another stream, except that closing or disposing it leaves that stream open
    /// (it is only flushed).
    /// </summary>
    public class NonClosingStream : Stream
    {
        public Stream ProxiedStream { get; }

        public NonClosingStream(Stream proxiedStream)
        {
            ProxiedStream = proxiedStream ?? throw new ArgumentNullException(nameof(proxiedStream));
        }

        public override bool CanRead => ProxiedStream.CanRead;
        public override bool CanSeek => ProxiedStream.CanSeek;
        public override bool CanWrite => ProxiedStream.CanWrite;
        public override long Length => ProxiedStream.Length;

        public override long Position
        {
            get => ProxiedStream.Position;
            set => ProxiedStream.Position = value;
        }

        public override void Flush() => ProxiedStream.Flush();
        public override int Read(byte[] buffer, int offset, int count) => ProxiedStream.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => ProxiedStream.Seek(offset, origin);
        public override void SetLength(long value) => ProxiedStream.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => ProxiedStream.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing && ProxiedStream.CanWrite)
                ProxiedStream.Flush();
            base.Dispose(disposing);
        }
    }
}
