namespace RentaZo.Common.Job
{
    /// <summary>
    /// A job that can save its state and be rebuilt from it later.
    /// </summary>
    public interface IResumableJob : IJobInfoProvider
    {
        /// <summary>
        /// A state object from which the job can be rebuilt at its current point.
        /// </summary>
        ResumableJobStateBase CreateJobState();

        ResumableContext ResumableContext { get; set; }
    }
}
