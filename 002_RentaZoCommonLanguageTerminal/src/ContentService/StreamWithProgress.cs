/*
 * Wraps another stream so that reading it reports progress and can be cancelled. Writes, seeks and
 * length changes pass straight through and never touch the counters. Each Read first asks the
 * cancel callback and returns 0 if it says yes, which readers take as end of stream. Disposing
 * this wrapper disposes the wrapped stream as well.
 */
using System;
using System.IO;

namespace RentaZo.Common.LanguageTerminal.ContentService
{
    /// <summary>
    /// A simple wrapper over the original <code>Stream</code> that calls the pass in progressCallback 
    /// after every <code>const nBytesReadWhenUpdateProgress</code>->reads. Use this when 
    /// uploading files to the ContentService to ensure feedback for the user.
    /// </summary>
    public class StreamWithProgress : Stream
    {
        private readonly Stream wrappedStream;
        private readonly Action<int> progressCallback;
        private int nAllBytesRead ;
        /// <summary>
        /// Progress is reported only once more than this many bytes have been read since the last
        /// report.
        /// </summary>
        private const int nBytesReadWhenUpdateProgress = 25000;
        private int nBytesReadSinceLastProgressUpdate;
        private readonly Object progressCallbackParam;
        private readonly Func<bool> isCancelledCalback;

        public StreamWithProgress(Stream wrappedStream, Action<int> progressCallback, Func<bool> isCancelledCalback)
        {
            if (wrappedStream == null)
                throw new ArgumentNullException("wrappedStream");

            // The cancel callback may be null, in which case reading is never cancelled; the
            // progress callback may not be null.
            if (progressCallback == null)
                throw new ArgumentNullException("progressCallback");

            this.wrappedStream = wrappedStream;
            this.progressCallback = progressCallback;
            this.progressCallbackParam = progressCallback;
            this.isCancelledCalback = isCancelledCalback;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                wrappedStream.Dispose();
            }

            base.Dispose(disposing);
        }

        public override void Flush()
        {
            wrappedStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return wrappedStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            wrappedStream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (isCancelled())
                return 0;
            int readBytes = wrappedStream.Read(buffer, offset, count);

            nAllBytesRead += readBytes;
            nBytesReadSinceLastProgressUpdate += readBytes;

            // With 10000-byte reads, the third read brings the interval count to 30000, which
            // exceeds 25000. The callback then gets the running total of 30000 and the interval
            // count resets. Exactly 25000 would not trigger it, and bytes read after the last
            // report are never reported here.
            if(progressCallback != null && nBytesReadSinceLastProgressUpdate > nBytesReadWhenUpdateProgress)
            {
                progressCallback(nAllBytesRead);
                nBytesReadSinceLastProgressUpdate = 0;
            }
            
            return readBytes;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            wrappedStream.Write(buffer, offset, count);
        }

        public override bool CanRead
        {
            get { return wrappedStream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return wrappedStream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return wrappedStream.CanWrite; }
        }

        public override long Length
        {
            get { return wrappedStream.Length; }
        }

        public override long Position
        {
            get { return wrappedStream.Position; }
            set { wrappedStream.Position = value; }
        }

        private bool isCancelled()
        {
            if (isCancelledCalback == null)
                return false;
            return isCancelledCalback();
        }
    }
}
