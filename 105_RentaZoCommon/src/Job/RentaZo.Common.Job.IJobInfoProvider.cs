/*
 * Exposes the JobInfo that describes a job.
 */
namespace RentaZo.Common.Job
{
  public interface IJobInfoProvider
  {
    JobInfo JobInfo { get; }
  }
}
