/*
 * Describes the outcome of a custom-code test run in one of three forms, each built by its own
 * factory because the constructor is private: a finished run with an exit code and optional output
 * directory, a timed-out run with no exit code, or a run with missing output that still carries
 * its exit code. Properties are set only at creation.
 */
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
  public class RunCustomCodeTestResult
  {
    /// <summary>
    /// Null only for a timed-out result.
    /// </summary>
    public int? ExitCode { get; private set; }
    public bool TimedOut { get; private set; }
    public bool MissingOutput { get; private set; }
    public string OutputDirectory { get; private set; }

    private RunCustomCodeTestResult() { }

    public static RunCustomCodeTestResult GetResult(int exitCode, string outputDirectory = null)
    {
      return new RunCustomCodeTestResult()
      {
        ExitCode = exitCode,
        TimedOut = false,
        MissingOutput = false,
        OutputDirectory = outputDirectory
      };
    }
    public static RunCustomCodeTestResult TimedOutResult()
    {
      return new RunCustomCodeTestResult()
      {
        ExitCode = null,
        TimedOut = true,
        MissingOutput = false,
        OutputDirectory = null
      };
    }
    public static RunCustomCodeTestResult MissingOutputResult(int exitCode)
    {
      return new RunCustomCodeTestResult()
      {
        ExitCode = exitCode,
        TimedOut = false,
        MissingOutput = true,
        OutputDirectory = null
      };
    }
  }
}
