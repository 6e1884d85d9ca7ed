/*
 * Pairs a JobInfo with a session Guid, both settable only from inside.
 */
using System;

namespace RentaZo.Common.Job
{
   public class JobExecutionInfo
   {
      public JobInfo JobInfo { get; private set; }
      public Guid SessionKey { get; private set; }
   }
}
