/*
 * Pairs a job id with a notification mode in one request record, so setting a job's notification
 * mode travels as a single value.
 */
using RentaZo.Common.Job;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Common.Job
{
    public record SetJobNotificationMode_guid_jobnotificationmodeenum_REQUEST
    (
        System.Guid jobId,
        RentaZo.Common.Job.JobNotificationModeEnum jobNotificationMode
    )
    {
        /// <summary>
        /// Gives callers that need a parameterless constructor an empty Guid and the enum's default
        /// member.
        /// </summary>
        public SetJobNotificationMode_guid_jobnotificationmodeenum_REQUEST()
            : this(default(System.Guid), default(RentaZo.Common.Job.JobNotificationModeEnum))
        {
        }
    }
}
