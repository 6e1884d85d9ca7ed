/*
 * Extends the basic progress context with a summary, phases named by CommonProgressTexts, and log
 * lines given as string IDs with format arguments, the ID looked up in an ExceptionMessageSources
 * table.
 */
using Bridarix.Utils;

namespace RentaZo.Common
{
  public interface IProgressContext : IBasicProgressContext, ISimpleProgressContext
  {
    string ProgressSummary { get; set; }

    void StatusNewPhase(CommonProgressTexts t);

    void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args);

    void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args);
  }
}
