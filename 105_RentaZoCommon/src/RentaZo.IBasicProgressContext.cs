/*
 * Progress context with a global progress counter and its maximum, phase status text, and info,
 * warning and error log lines.
 */
using Bridarix.Utils;

namespace RentaZo.Common
{
  public interface IBasicProgressContext : ISimpleProgressContext
  {
    int MaxGlobalProgress { get; set; }

    int CurrentGlobalProgress { get; set; }

    void StatusNewPhase(string text);

    void LogInfo(string text);

    void LogWarning(string text);

    void LogError(string text);
  }
}
