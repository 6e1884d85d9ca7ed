using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text;

namespace Bridarix.Utils.Application.ErrorHandling
{
	/// <summary>
	/// Rates exceptions through the registered exception type handlers and describes them.
	/// </summary>
	public static class ExceptionHandlerHelper
	{
		private static readonly List<IExceptionTypeHandler> exceptionTypeHandlers = new List<IExceptionTypeHandler>();

		public static void AddExceptionTypeHandler(IExceptionTypeHandler handler)
		{
			lock (exceptionTypeHandlers)
				exceptionTypeHandlers.Add(handler);
		}

		/// <summary>
		/// Asks the handlers about the exception and then its inner exceptions; the first handler that claims
		/// one decides. Critical exceptions (out of memory and the like) are Critical whatever the handlers say.
		/// </summary>
		public static ErrorSeverity CheckIfHasCritical(Exception exception, string message, ref ContinueMode continueMode, string source = null)
		{
			ErrorSeverity severity = ErrorSeverity.Unknown;
			IExceptionTypeHandler[] handlers;
			lock (exceptionTypeHandlers)
				handlers = exceptionTypeHandlers.ToArray();
			for (Exception e = exception; e != null; e = e.InnerException)
			{
				if (e.IsCritical())
					return ErrorSeverity.Critical;
				foreach (IExceptionTypeHandler handler in handlers)
				{
					if (handler.GetErrorSeverity(e, ref severity, ref continueMode))
						return severity;
				}
			}
			return severity;
		}

		/// <summary>
		/// The type, message and stack trace of the exception and of each inner exception.
		/// </summary>
		public static string AssembleDetailedMessage(Exception exception)
		{
			StringBuilder sb = new StringBuilder();
			for (Exception e = exception; e != null; e = e.InnerException)
			{
				if (sb.Length > 0)
					sb.AppendLine("---- Inner exception ----");
				sb.AppendLine(e.GetType().FullName + ": " + e.Message);
				if (e.StackTrace != null)
					sb.AppendLine(e.StackTrace);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Keeps the exception's stack trace when it is thrown again (or wrapped and thrown) from another place.
		/// </summary>
		public static void PreserveStackTrace(Exception exception)
		{
			typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(exception, null);
		}

		public static bool IsServerTimeoutError(Exception exception)
		{
			for (Exception e = exception; e != null; e = e.InnerException)
			{
				if (e is TimeoutException || (e is WebException we && we.Status == WebExceptionStatus.Timeout))
					return true;
			}
			return false;
		}
	}
}
