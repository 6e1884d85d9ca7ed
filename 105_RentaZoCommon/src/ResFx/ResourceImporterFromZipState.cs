using System;
using RentaZo.Common.Job;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// The resumable side of the importer, written from the calls of 105's older
    /// RemoveResourceFromServerControllerBase&lt;ResourceInfoType, ResourceEntryType&gt; (built in 147, namespace
    /// RentaZo.Common.ResFx.Legacy): it keeps the importer's last reported state (ResourceImporterFromZipState) in its own
    /// job state and listens for it on ResumableJobStateChanged. The importer of this version runs as a plain JobBase and
    /// reports no intermediate state, so nothing raises the event here and a resumed remove imports the downloaded file
    /// again from its start.
    /// </summary>
    public abstract partial class ResourceImporterFromZip<T>
    {
        /// <summary>The saved state of a resumable import from a zip file (an importer that resumes derives its state from this).</summary>
        [Serializable]
        public abstract class ResourceImporterFromZipState : ResumableJobStateBase
        {
        }

        /// <summary>Raised by an importer that reports its resumable state; this importer reports none.</summary>
        public event ResumableJobStateChangedDelegate ResumableJobStateChanged;
    }
}
