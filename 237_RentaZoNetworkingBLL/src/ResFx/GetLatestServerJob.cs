/*
 * Fetches the latest data for a resource type and a guid-with-timestamp from the server resource
 * manager. It serializes that data into an in-memory stream, which it exposes as ResultStream. The
 * job owns that stream and disposes it when the job itself is disposed.
 */
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;

namespace RentaZo.Networking.BLL.ResFx
{
    public class GetLatestServerJob : JobBase, ISupportDownloadableResult
    {
        private string resourceTypeName;
        private GuidWithTimestamp guidWithTimestamp;
        private bool isForced;

        public Stream ResultStream { get; private set; }

        public GetLatestServerJob(string resourceTypeName, GuidWithTimestamp guidWithTimestamp, bool isForced)
        {
            this.resourceTypeName = resourceTypeName;
            this.guidWithTimestamp = guidWithTimestamp;
            this.isForced = isForced;
        }

        public override void UpdateResourceLastUsedTime()
        {
            // this has no effect in such a job
        }

        public override void DoJob()
        {
            // The isForced flag is passed through unchanged, so its meaning is decided entirely by
            // the server resource manager.
            IDataWithTimestamp result = ServerResourceManager.Instance.GetLatest(resourceTypeName, guidWithTimestamp, isForced);

            // When nothing is returned, ResultStream stays null, so callers must check for null
            // before reading a result.
            if (result == null)
            {
                ResultStream = null;
                return;
            }

            ResultStream = SerializationHelper.SerializeToMemory(result);
        }

        /// <summary>
        /// Because the job disposes the stream, a caller must finish reading ResultStream before
        /// the job is disposed.
        /// </summary>
        protected override void doDispose()
        {
            if (ResultStream != null)
            {
                ResultStream.Dispose();
            }
        }
    }
}
