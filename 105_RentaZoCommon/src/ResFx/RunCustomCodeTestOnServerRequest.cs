/*
 * Holds a request to run a command with arguments under a timeout, linked to an uploaded file by
 * its Guid and marked for whether output is expected, and the result that comes back. The result's
 * setters are private, so outcomes other than all-defaults come from its static factories, each
 * fixing one outcome. Only SuccessResult sets Success to true or can carry an OutputFileGuid.
 */
using System;

namespace RentaZo.Common.ResFx
{
	[Serializable]
	public class RunCustomCodeTestOnServerRequest
	{
		public readonly string Command;
		public readonly string Arguments;
		public readonly int Timeout;
		public readonly Guid UploadedFileGuid;
		public readonly bool ShouldHaveOutput;

		/// <summary>
		/// Leaves every readonly field at its default value, since readonly fields can only be set
		/// in a constructor.
		/// </summary>
		public RunCustomCodeTestOnServerRequest()
		{
		}

		public RunCustomCodeTestOnServerRequest(string command, string arguments, int timeout, Guid uploadedFileGuid, bool shouldHaveOutput)
		{
			this.Command = command;
			this.Arguments = arguments;
			this.Timeout = timeout;
			this.UploadedFileGuid = uploadedFileGuid;
			this.ShouldHaveOutput = shouldHaveOutput;
		}
	}

	[Serializable]
	public class RunCustomCodeTestOnServerResult
	{
		public bool Success { get; private set; }
		public bool CustomCodeNotAllowed { get; private set; }
		/// <summary>
		/// Null when no exit code is known: the parameterless FailedResult, TimedOutResult and
		/// CustomExecutableNotAllowed leave it unset.
		/// </summary>
		public int? ExitCode { get; private set; }
		public bool TimedOut { get; private set; }
		public bool MissingOutput { get; private set; }
		/// <summary>
		/// Set only by SuccessResult, and null even there unless a Guid is passed.
		/// </summary>
		public Guid? OutputFileGuid { get; private set; }

		public RunCustomCodeTestOnServerResult()
		{
		}

		public static RunCustomCodeTestOnServerResult SuccessResult(int exitCode, Guid? outputFileGuid = null)
		{
			return new RunCustomCodeTestOnServerResult { Success = true, CustomCodeNotAllowed = false, ExitCode = exitCode, TimedOut = false, MissingOutput = false, OutputFileGuid = outputFileGuid };
		}

		/// <summary>
		/// Failure with a known exit code; the parameterless overload below records failure without
		/// one.
		/// </summary>
		public static RunCustomCodeTestOnServerResult FailedResult(int exitCode)
		{
			return new RunCustomCodeTestOnServerResult { Success = false, CustomCodeNotAllowed = false, ExitCode = exitCode, TimedOut = false, MissingOutput = false, OutputFileGuid = null };
		}

		public static RunCustomCodeTestOnServerResult FailedResult()
		{
			return new RunCustomCodeTestOnServerResult { Success = false, CustomCodeNotAllowed = false, ExitCode = null, TimedOut = false, MissingOutput = false, OutputFileGuid = null };
		}

		public static RunCustomCodeTestOnServerResult TimedOutResult()
		{
			return new RunCustomCodeTestOnServerResult { Success = false, CustomCodeNotAllowed = false, ExitCode = null, TimedOut = true, MissingOutput = false, OutputFileGuid = null };
		}

		/// <summary>
		/// The run gave an exit code but the expected output was missing, so Success stays false.
		/// </summary>
		public static RunCustomCodeTestOnServerResult MissingOutputResult(int exitCode)
		{
			return new RunCustomCodeTestOnServerResult { Success = false, CustomCodeNotAllowed = false, ExitCode = exitCode, TimedOut = false, MissingOutput = true, OutputFileGuid = null };
		}

		public static RunCustomCodeTestOnServerResult CustomExecutableNotAllowed()
		{
			return new RunCustomCodeTestOnServerResult { Success = false, CustomCodeNotAllowed = true, ExitCode = null, TimedOut = false, MissingOutput = false, OutputFileGuid = null };
		}
	}
}
