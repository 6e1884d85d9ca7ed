using System;
using System.Threading;

namespace Bridarix.Utils.Application.ErrorHandling
{
  public static class ExceptionExtensions
  {
    /// <summary>
    /// Whether the exception leaves the process in a state no handler can recover from.
    /// </summary>
    public static bool IsCritical(this Exception e)
    {
      return e is OutOfMemoryException || e is StackOverflowException || e is AccessViolationException
        || e is ThreadAbortException;
    }
  }
}
