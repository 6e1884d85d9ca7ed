using System;
using System.Threading;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;

namespace RentaZo.Common.Application
{
	/// <summary>
	/// The application's exception handler: the process's one handler (see Bridarix.Utils.Application.ExceptionHandler),
	/// with the product's messages (ExceptionHandlerHelper), resource ids of RentaZoResourceManager and the events.
	/// Shows nothing itself: a UI subclass (RentaZo.Controls) overrides ShowError.
	/// </summary>
	public class ExceptionHandler : Bridarix.Utils.Application.ExceptionHandler
	{
		/// <summary>
		/// The installed handler; one of this class is installed when none is yet.
		/// </summary>
		public static new ExceptionHandler Instance
		{
			get
			{
				Interlocked.CompareExchange(ref instance, new ExceptionHandler(), null);
				return (ExceptionHandler)instance;
			}
		}

		public event ExceptionOccuredDelegate ExceptionOccured;

		public event CloseApplicationDelegate CloseApplication;

		public static bool IsServerUnavaliableException(Exception ex)
		{
			return ExceptionHandlerHelper.IsServerUnavailableException(ex);
		}

		/// <summary>
		/// server: the exception happened on the server (the messages meant for clients are not used).
		/// </summary>
		public ContinueMode Process(Exception exception, bool userFriendly = true, bool server = false)
		{
			return process(exception, null, null, null, userFriendly, server);
		}

		public override ContinueMode ProcessException(Exception exception, string message, string source, string userName, bool userFriendly)
		{
			return process(exception, message, source, userName, userFriendly, false);
		}

		/// <summary>
		/// The exception is wrapped in a RentazoAppException with the message, which then heads the text shown.
		/// </summary>
		public ContinueMode WrapAndProcess(Exception exception, string message, bool userFriendly = true)
		{
			return ProcessException(new RentazoAppException(message, exception), userFriendly);
		}

		private ContinueMode process(Exception exception, string message, string source, string userName, bool userFriendly, bool server)
		{
			string msg, detailedMsg;
			Exception innermost;
			ExceptionHandlerHelper.GetMessageAndDetailedMessage(exception, message, out msg, out detailedMsg, out innermost, server);
			ContinueMode continueMode = new ContinueMode();
			ErrorSeverity severity = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.CheckIfHasCritical(exception, msg, ref continueMode, source);
			Log.WriteError(msg + "\r\n" + detailedMsg, null, source, userName);
			ShowError(exception, msg, detailedMsg, userFriendly);
			ExceptionOccured?.Invoke(exception);
			if (severity == ErrorSeverity.Critical || severity == ErrorSeverity.Fatal)
				CloseApplication?.Invoke();
			return continueMode;
		}

		/// <summary>
		/// Shows the processed exception to the user; nothing here (no UI in this assembly).
		/// </summary>
		protected virtual void ShowError(Exception exception, string message, string detailedMessage, bool userFriendly)
		{
		}

		protected override string GetResourceString(string resId)
		{
			return RentaZoResourceManager.Instance.GetString(resId);
		}

		public override void GetMessageAndDetailedMessage(Exception exception, string errorMessage, out string message, out string detailedMessage, out Exception innermost)
		{
			ExceptionHandlerHelper.GetMessageAndDetailedMessage(exception, errorMessage, out message, out detailedMessage, out innermost, false);
		}

		public void GetMessageAndDetailedMessage(Exception exception, out string message, out string detailedMessage, out Exception innermost)
		{
			GetMessageAndDetailedMessage(exception, null, out message, out detailedMessage, out innermost);
		}

		/// <summary>
		/// As GetMessageAndDetailedMessage, without details for the errors shown as a plain message.
		/// </summary>
		public void GetMessageAndDetailedMessage_DetailOnlyIfSevereError(Exception exception, out string message, out string detailedMessage, out Exception innermost)
		{
			ExceptionHandlerHelper.GetMessageAndDetailedMessage_DetailOnlyIfSevereError(exception, null, out message, out detailedMessage, out innermost);
		}
	}
}
