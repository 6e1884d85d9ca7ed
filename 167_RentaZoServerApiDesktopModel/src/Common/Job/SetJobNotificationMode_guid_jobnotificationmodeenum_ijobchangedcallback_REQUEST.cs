/*
 * Holds the job id, the notification mode and a client callback object in one request record, so
 * these three arguments travel as a single value.
 */
using RentaZo.Common.Job;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Common.Job
{
    public record SetJobNotificationMode_guid_jobnotificationmodeenum_ijobchangedcallback_REQUEST
    (
        System.Guid jobId,
        RentaZo.Common.Job.JobNotificationModeEnum jobNotificationMode,
        RentaZo.Common.Job.IJobChangedCallback jobChangedClientCallback
    )
    {
        /// <summary>
        /// A parameterless instance starts with an empty Guid, the enum's default member and a null
        /// callback.
        /// </summary>
        public SetJobNotificationMode_guid_jobnotificationmodeenum_ijobchangedcallback_REQUEST()
            : this(default(System.Guid), default(RentaZo.Common.Job.JobNotificationModeEnum), null)
        {
        }
    }
}
