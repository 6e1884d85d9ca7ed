/*
 * Immutable record of a run's outcome: a success flag, an optional exit code and whether the run
 * timed out or produced no output. Only the static factories create it, and each factory fixes one
 * combination of these values.
 */
namespace RentaZo.DocConverterFramework
{
    public class ImportExportCustomCodeExecutionResult
    {
        public readonly bool Success;
        /// <summary>
        /// Null when no exit code was available, as with TimedOutResult and the FailedResult
        /// overload that takes no arguments.
        /// </summary>
        public readonly int? ExitCode;
        public readonly bool TimedOut;
        public readonly bool MissingOutput;

        /// <summary>
        /// Private, so only the factory combinations below can exist; for example, TimedOut and
        /// Success are never both true.
        /// </summary>
        private ImportExportCustomCodeExecutionResult(
            bool success,
            int? exitCode,
            bool timedOut,
            bool missingOutput)
        {
            Success = success;
            ExitCode = exitCode;
            TimedOut = timedOut;
            MissingOutput = missingOutput;
        }

        public static ImportExportCustomCodeExecutionResult SuccessResult(int exitCode)
        {
            return new ImportExportCustomCodeExecutionResult(true, exitCode, false, false);
        }

        public static ImportExportCustomCodeExecutionResult FailedResult(int exitCode)
        {
            return new ImportExportCustomCodeExecutionResult(false, exitCode, false, false);
        }

        public static ImportExportCustomCodeExecutionResult FailedResult()
        {
            return new ImportExportCustomCodeExecutionResult(false, default(int?), false, false);
        }

        public static ImportExportCustomCodeExecutionResult TimedOutResult()
        {
            return new ImportExportCustomCodeExecutionResult(false, default(int?), true, false);
        }

        /// <summary>
        /// Reports failure even though an exit code is present, so callers must not infer success
        /// from ExitCode alone.
        /// </summary>
        public static ImportExportCustomCodeExecutionResult MissingOutputResult(int exitCode)
        {
            return new ImportExportCustomCodeExecutionResult(false, exitCode, false, true);
        }
    }
}
