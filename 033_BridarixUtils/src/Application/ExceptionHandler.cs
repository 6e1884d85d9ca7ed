using System;
using Bridarix.Utils.Application.ErrorHandling;

namespace Bridarix.Utils.Application
{
	/// <summary>
	/// The process-wide handler of exceptions that nobody up the call chain handles: logs them and tells
	/// whether the work may go on. A product installs its own subclass at start (InitializeInstance); until
	/// then Instance is a plain handler that only logs.
	/// </summary>
	public class ExceptionHandler
	{
		/// <summary>The installed handler; null until InitializeInstance.</summary>
		protected static ExceptionHandler instance;

		private static readonly ExceptionHandler plain = new ExceptionHandler();

		public static ExceptionHandler Instance
		{
			get { return instance ?? plain; }
		}

		public static bool IsInitialized
		{
			get { return instance != null; }
		}

		public static void InitializeInstance(ExceptionHandler exceptionHandler)
		{
			instance = exceptionHandler;
		}

		public ContinueMode ProcessException(Exception exception)
		{
			return ProcessException(exception, null, null, null, true);
		}

		public ContinueMode ProcessException(Exception exception, string message)
		{
			return ProcessException(exception, message, null, null, true);
		}

		/// <summary>
		/// userFriendly: the user is shown the short message (a UI subclass decides how); the message is
		/// made from the exception.
		/// </summary>
		public ContinueMode ProcessException(Exception exception, bool userFriendly)
		{
			return ProcessException(exception, null, null, null, userFriendly);
		}

		public ContinueMode ProcessException(Exception exception, string message, bool userFriendly)
		{
			return ProcessException(exception, message, null, null, userFriendly);
		}

		/// <summary>
		/// source: where the exception was caught (module, class or operation), logged with the message.
		/// </summary>
		public ContinueMode ProcessException(Exception exception, string message, string source)
		{
			return ProcessException(exception, message, source, null, false);
		}

		public ContinueMode ProcessException(Exception exception, string source, string userName, bool userFriendly)
		{
			return ProcessException(exception, null, source, userName, userFriendly);
		}

		/// <summary>
		/// Every overload ends here. Logs the message (the exception's own when none is given) with the
		/// exception, source and user, and returns what the exception type handlers allow to go on with.
		/// </summary>
		public virtual ContinueMode ProcessException(Exception exception, string message, string source, string userName, bool userFriendly)
		{
			ContinueMode continueMode = new ContinueMode();
			ExceptionHandlerHelper.CheckIfHasCritical(exception, message, ref continueMode, source);
			Log.WriteError(message ?? exception.Message, exception, source, userName);
			return continueMode;
		}

		/// <summary>
		/// The message is the product's string of the given resource id; none when the id is empty.
		/// </summary>
		public ContinueMode ProcessExceptionWithResId(Exception exception, string resId = null, bool userFriendly = true)
		{
			return ProcessException(exception, string.IsNullOrEmpty(resId) ? null : GetResourceString(resId), userFriendly);
		}

		protected virtual string GetResourceString(string resId)
		{
			return ResourceMgr.Instance.GetStringFromDefaultSource(resId);
		}

		/// <summary>
		/// The text for the user (errorMessage, if any, over the exception's message), the technical details
		/// and the exception the details describe.
		/// </summary>
		public virtual void GetMessageAndDetailedMessage(Exception exception, string errorMessage, out string message, out string detailedMessage, out Exception innermost)
		{
			message = string.IsNullOrEmpty(errorMessage) ? exception.Message : errorMessage + "\r\n" + exception.Message;
			detailedMessage = ExceptionHandlerHelper.AssembleDetailedMessage(exception);
			innermost = exception;
		}
	}
}
