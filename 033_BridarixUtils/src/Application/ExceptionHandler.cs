using System;
using Bridarix.Utils.Application.ErrorHandling;

namespace Bridarix.Utils.Application
{
	/// <summary>
	/// The process-wide handler of exceptions that nobody up the call chain handles: logs them and tells
	/// whether the work may go on.
	/// </summary>
	public class ExceptionHandler
	{
		public static ExceptionHandler Instance { get; } = new ExceptionHandler();

		public ContinueMode ProcessException(Exception exception, string message)
		{
			ContinueMode continueMode = new ContinueMode();
			ExceptionHandlerHelper.CheckIfHasCritical(exception, message, ref continueMode);
			Log.WriteError(message, exception);
			return continueMode;
		}

		/// <summary>
		/// userFriendly: the message shown is the exception's own text.
		/// </summary>
		public ContinueMode ProcessException(Exception exception, bool userFriendly)
		{
			return ProcessException(exception, exception.Message);
		}

		public ContinueMode ProcessException(Exception exception, string message, bool userFriendly)
		{
			return ProcessException(exception, message);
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
			return ProcessException(exception, exception.Message, source, userName, userFriendly);
		}

		public ContinueMode ProcessException(Exception exception, string message, string source, string userName, bool userFriendly)
		{
			return ProcessException(exception, string.IsNullOrEmpty(source) ? message : source + ": " + message);
		}

		/// <summary>
		/// The message is the product's string of the given resource id.
		/// </summary>
		public ContinueMode ProcessExceptionWithResId(Exception exception, string resId, bool userFriendly)
		{
			return ProcessException(exception, ResourceMgr.Instance.GetStringFromDefaultSource(resId));
		}
	}
}
