using System;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Drives a chunked transfer: the caller's delegate moves one chunk (sends it to or fetches it
    /// from the server, at the given offset) and returns the number of bytes moved; the loop ends
    /// at the end of the data, on a chunk of 0 bytes, or when isCancelled returns true.
    /// </summary>
    public static class UploaderDownloader
    {
        private const int ChunkSize = 1048576;

        /// <summary>
        /// uploadChunk(buffer, numBytes, offset) sends up to numBytes from offset of the size bytes.
        /// </summary>
        public static void Upload(Func<byte[], int, long, int> uploadChunk, long size, Func<bool> isCancelled)
        {
            byte[] buffer = new byte[ChunkSize];
            long offset = 0;
            while (offset < size && !(isCancelled != null && isCancelled()))
            {
                int sent = uploadChunk(buffer, (int)Math.Min(ChunkSize, size - offset), offset);
                if (sent <= 0)
                    break;
                offset += sent;
            }
        }

        /// <summary>
        /// downloadChunk(buffer, getBytesSize, fileSize, offset) fetches the chunk at offset and
        /// returns its length; fileSize is 0 (the size is learned by the delegate from the server).
        /// </summary>
        public static void Download(Func<byte[], int, long, long, int> downloadChunk, Func<bool> isCancelled = null)
        {
            byte[] buffer = new byte[ChunkSize];
            long offset = 0;
            while (!(isCancelled != null && isCancelled()))
            {
                int read = downloadChunk(buffer, ChunkSize, 0, offset);
                if (read <= 0)
                    break;
                offset += read;
            }
        }
    }
}
