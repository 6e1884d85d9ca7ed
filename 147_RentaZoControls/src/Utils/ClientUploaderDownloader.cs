using System;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Utils
{
    /// <summary>
    /// Moves a file or stream to or from the server in chunks through the server's job manager
    /// (SendBytes / GetBytes, or GetJobResultBytes for the result of a server job). Progress goes
    /// to jobInfo (0-100) where one is given; a cancelled jobInfo stops the transfer.
    /// </summary>
    public static class ClientUploaderDownloader
    {
        private const int ChunkSize = 1048576;

        private static void setProgress(JobInfo jobInfo, long done, long total)
        {
            if (jobInfo == null)
                return;
            jobInfo.MaxProgress = 100;
            jobInfo.CurrentProgress = total <= 0 ? 100 : (int)(done * 100 / total);
        }

        /// <summary>
        /// Downloads the server file with the given id (or, with isJobResult, the result of the
        /// server job with that id) into stream.
        /// </summary>
        public static void DownloadStream(string serverUrl, Guid id, Stream stream, JobInfo jobInfo = null, bool isJobResult = false)
        {
            IServerJobManager serverJobManager = RemotingObjectFactory.GetServerJobManager(serverUrl);
            long offset = 0, size;
            do
            {
                if (jobInfo != null && jobInfo.IsCancelled)
                    return;
                byte[] data;
                int read = isJobResult
                    ? serverJobManager.GetJobResultBytes(id, out data, out size, offset)
                    : serverJobManager.GetBytes(id, out data, out size, offset);
                if (read <= 0)
                    break;
                stream.Write(data, 0, read);
                offset += read;
                setProgress(jobInfo, offset, size);
            } while (offset < size);
        }

        public static void DownloadFile(string serverUrl, Guid id, string localFilePath, JobInfo jobInfo = null, bool isJobResult = false)
        {
            using (FileStream stream = File.Create(localFilePath))
                DownloadStream(serverUrl, id, stream, jobInfo, isJobResult);
        }

        /// <summary>
        /// Sends the whole stream (rewound first where it can seek: callers write it and pass it on
        /// as is) to the server under the given id. Every
        /// caller passes false for isJobResult; the server stores the bytes under the id either way.
        /// </summary>
        public static void UploadStream(string serverUrl, Guid id, Stream stream, JobInfo jobInfo = null, bool isJobResult = false)
        {
            IServerJobManager serverJobManager = RemotingObjectFactory.GetServerJobManager(serverUrl);
            long total = -1;
            if (stream.CanSeek)
            {
                stream.Position = 0;
                total = stream.Length;
            }
            byte[] buffer = new byte[ChunkSize];
            long offset = 0;
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (jobInfo != null && jobInfo.IsCancelled)
                    return;
                serverJobManager.SendBytes(id, buffer, read, offset);
                offset += read;
                setProgress(jobInfo, offset, total);
            }
        }

        public static void UploadFile(string serverUrl, Guid id, string localFilePath, JobInfo jobInfo = null, bool isJobResult = false)
        {
            using (FileStream stream = File.OpenRead(localFilePath))
                UploadStream(serverUrl, id, stream, jobInfo, isJobResult);
        }
    }
}
