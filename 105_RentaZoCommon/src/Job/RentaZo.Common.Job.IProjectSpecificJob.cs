/*
 * Legacy job tied to one project through its GUID; it is also disposable.
 */
using System;

#nullable enable
namespace RentaZo.Common.Job.Legacy
{
  public interface IProjectSpecificJob : IJob, IJobInfoProvider, IDisposable
  {
    Guid ProjectGuid { get; }
  }
}
