using System;

namespace Bridarix.Utils.Application.ErrorHandling
{
	/// <summary>
	/// Rates the exceptions of one kind; returns true when it claims the exception.
	/// </summary>
	public interface IExceptionTypeHandler
	{
		bool GetErrorSeverity(Exception e, ref ErrorSeverity severity, ref ContinueMode continueMode);
	}
}
