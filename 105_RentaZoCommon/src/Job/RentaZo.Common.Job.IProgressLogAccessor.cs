/*
 * Gives the progress log lines and the object to synchronize on while reading them.
 */
using System.Collections.Generic;

#nullable enable
namespace RentaZo.Common.Job
{
  public interface IProgressLogAccessor
  {
    object GetSyncObject();

    List<JobProgressLogLine> GetLines();
  }
}
