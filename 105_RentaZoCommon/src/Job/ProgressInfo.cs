/*
 * Reports step and overall progress as current/max pairs, with a status message and a log, all set
 * only within the class.
 */
namespace RentaZo.Common.Job
{
   internal class ProgressInfo
   {
      public int MaxProgress { get; private set; }
      public int CurrentProgress { get; private set; }
      public int MaxGlobalProgress { get; private set; }
      public int CurrentGlobalProgress { get; private set; }
      public string StatusMessage { get; private set; }
      public string Log { get; private set; }
   }
}
