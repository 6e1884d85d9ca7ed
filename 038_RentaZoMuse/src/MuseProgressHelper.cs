/*
 * Maps a local step count onto a fixed range of overall progress, reports it to a progress context
 * or prints it to the console when there is none, and tells the caller whether that context was
 * cancelled.
 */
using System;

using RentaZo.Common;

namespace RentaZo.Muse
{
  internal class MuseProgressHelper
  {
    private IBasicProgressContext progressContext;
    private int min;
    private int max;

    public MuseProgressHelper(IBasicProgressContext myProgressContext, int rangeMin, int rangeMax)
    {
      min = rangeMin;
      max = rangeMax;

      this.progressContext = myProgressContext;
    }

    /// <summary>
    /// Static, so every instance shares it; it holds the last value sent to a context, and only
    /// higher values, or a step of 0, are sent again.
    /// </summary>
    static int progTemp = 0;

    public bool CheckCancelAndSetProgress(int currentLocalProgress, int maxLocalProgress)
    {
      // Example: range 20 to 60 at step 5 of 10 gives 40 * 5 / 10 + 20 = 40; a maxLocalProgress of
      // zero throws DivideByZeroException.
      int myCurrentTotalProgress = (max - min) * currentLocalProgress / maxLocalProgress + min;

      if (this.progressContext == null)
      {
        // This branch never updates progTemp, so it prints each value above the last one sent to a
        // context.
        if(currentLocalProgress == 0 || progTemp < myCurrentTotalProgress)
        {
          Console.WriteLine(myCurrentTotalProgress);
        }
        return false;
      }
      else if ((((Bridarix.Utils.ISimpleProgressContext)this.progressContext)).IsCancelled)
        return true;

      if (currentLocalProgress > maxLocalProgress)
        currentLocalProgress = maxLocalProgress;

      if (currentLocalProgress == 0 || progTemp < myCurrentTotalProgress)
      {
        progTemp = myCurrentTotalProgress;
        ((Bridarix.Utils.ISimpleProgressContext)this.progressContext).CurrentProgress = myCurrentTotalProgress;
      }
      return false;
    }
  }
}
