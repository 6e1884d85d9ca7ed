/*
 * Reports how a run of import or export custom code ended. The constructor is private, so results
 * come only from the factory methods, and only SuccessResult sets Success to true. TimedOut and
 * MissingOutput are each set by a single factory and never both at once.
 */
namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Result of execution of an import/export custom code.
	/// </summary>
	public class ImportExportCustomCodeExecutionResult
	{
		public readonly bool Success;
		public readonly int? ExitCode;
		public readonly bool TimedOut;
		public readonly bool MissingOutput;

		private ImportExportCustomCodeExecutionResult(bool success, int? exitCode, bool timedOut, bool missingOutput)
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

		/// <summary>
		/// ExitCode stays null here and in TimedOutResult, so callers must handle a null ExitCode
		/// on those failures.
		/// </summary>
		public static ImportExportCustomCodeExecutionResult FailedResult()
		{
			return new ImportExportCustomCodeExecutionResult(false, null, false, false);
		}

		public static ImportExportCustomCodeExecutionResult TimedOutResult()
		{
			return new ImportExportCustomCodeExecutionResult(false, null, true, false);
		}

		public static ImportExportCustomCodeExecutionResult MissingOutputResult(int exitCode)
		{
			return new ImportExportCustomCodeExecutionResult(false, exitCode, false, true);
		}
	}
}
