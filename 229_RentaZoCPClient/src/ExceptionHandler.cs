/*
 * Central handler for exceptions in the client. Initialize creates the single instance and hooks
 * both the UI-thread and the AppDomain unhandled-exception events, and both route to Process.
 * Process first tries to recognise service faults and connection failures and show a short message
 * box. Anything else gets the detail dialog with the whole inner-exception chain. After either
 * path, ExceptionOccurred is raised for the processed exception.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using RentaZo.CP.Client.Forms;
using RentaZo.CP.Common.ContentInterface.Faults;
using ServerTooBusyException=System.ServiceModel.ServerTooBusyException;
using System.Diagnostics;

namespace RentaZo.CP.Client
{
	class ExceptionHandler
	{
		public delegate void ExceptionOccurredDelegate(Exception exception);
		/// <summary>
		/// Raised after the user has been shown a message, whether or not the exception was
		/// expected.
		/// </summary>
		public event ExceptionOccurredDelegate ExceptionOccurred;

		public static ExceptionHandler Instance { get; private set; }

		private ExceptionHandler()
		{
		}

		public static void Initialize()
		{
			Instance = new ExceptionHandler();

			// CatchException sends UI-thread exceptions to ThreadException instead of the default
			// unhandled path, so they reach Process.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

			Application.ThreadException += new ThreadExceptionEventHandler(Instance.Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Instance.CurrentDomain_UnhandledException);
		}

		public void Process(Exception ex)
		{
			if (!handleIfExpected(ex))
			{
				handleUnexpected(ex);
			}

            if(ExceptionOccurred != null)
			     ExceptionOccurred(ex);
		}

		/// <summary>
		/// Tries to handle an expected (it expects server to be unavailable or similar) Exception.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <returns><code>true</code> if the exception was expected and handled; <code>false</code> otherwise.</returns>
		private bool handleIfExpected(Exception exception)
		{
			//strip TargetInvocationException 
			Exception ex = (exception is TargetInvocationException) ? exception.InnerException : exception;

			bool isExpected = false;

			string message = null;

			// Only one TargetInvocationException layer is removed before these checks. The checks
			// run in order and the first matching type decides. Any other type stays unexpected
			// and shows no box here.
			if (ex is FaultException<ConnectionNotFoundFault>)
			{
				message = "The connection was not found, it probably has been deleted.";
				isExpected = true;
			}
			else if (ex is FaultException<ContentNotFoundFault>)
			{
				message = "The content was not found.";
				isExpected = true;
			}
			else if (ex is FaultException<ContentNotIncludedFault>)
			{
				message = "The content is not included.";
				isExpected = true;
			}
			else if (ex is FaultException<FilterConfigNotFoundFault>)
			{
				message = "The filter configuration was not found.";
				isExpected = true;
			}
			else if (ex is FaultException<InvalidAuthIdFault>)
			{
				message = "The auth ID is invalid.";
				isExpected = true;
			}
			else if (ex is FaultException<GenericFault>)
			{
				var faultException = (FaultException<GenericFault>)ex;
				var fault = faultException.Detail;

				// A GenericFault carries its own Expected flag and uses the fault's reason as its
				// text. Without a detail object it is treated as unexpected.
				if (fault != null)
				{
					message = faultException.Reason.ToString();
					isExpected = fault.Expected;
				}
				else
				{
					isExpected = false;
				}
			}
			else if (ex is EndpointNotFoundException)
			{
				message = "We cannot connect using the server address and API key you have provided. Click Settings in the Tools menu to correct it.";
				isExpected = true;
			}
			else if (ex is ServerTooBusyException)
			{
				message = "Could not connect to the server. Please try again later.";
				isExpected = true;
			}

			if (isExpected)
			{
				// Expected exceptions get only this box, and returning true keeps Process from
				// also opening the detail dialog.
				MessageBox.Show(message, "Error");
			}

			return isExpected;
		}

		private void handleUnexpected(Exception ex)
		{
			string messageSummary;
			string detailedMessage;

			// Unexpected cases receive the original exception, including any
			// TargetInvocationException wrapper, so that wrapper's inner chain appears in the
			// details.
			getMessageAndDetailedMessage(ex, out messageSummary, out detailedMessage);

			ExceptionHandlerForm form = new ExceptionHandlerForm(messageSummary, detailedMessage, false);
			form.ShowDialog();
		}

		private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Process(e.Exception);
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject need not derive from Exception. Such objects are wrapped in a new
			// Exception that names their type, so Process still gets an Exception.
			Exception ex = e.ExceptionObject as Exception;
			
			if (ex != null)
			{
				Process(ex);
			}
			else
			{
				ex = new Exception("Internal error of type: " + e.ExceptionObject.GetType().ToString());
				Process(ex);
			}
		}

		private void getMessageAndDetailedMessage(Exception e, out string msg, out string detailedMsg)
		{
			msg = e.Message;
			detailedMsg = assembleDetailedMessage(e);
		}

		/// <summary>
		/// Builds one block per exception along the InnerException chain, outermost first, with a
		/// separator before each inner block. For example, a wrapper around one inner exception
		/// yields two blocks, each with TYPE, MESSAGE, SOURCE and CALL STACK sections.
		/// </summary>
		private string assembleDetailedMessage(Exception internalEx)
		{
			string detailedMsg = string.Empty;
			bool isFirst = true;

			while (internalEx != null)
			{
				if (!isFirst)
				{
					detailedMsg += "\r\n";
					detailedMsg += "------------------ Inner exception ------------------\r\n";
					detailedMsg += "\r\n";
				}

				detailedMsg += "TYPE:\r\n" + internalEx.GetType().ToString();
				detailedMsg += "\r\n\r\nMESSAGE:\r\n" + internalEx.Message;

				// SOURCE is left out when the type is exactly SEHException, or when it is a
				// NullReferenceException or a subclass of it.
				if (internalEx.GetType() != typeof(SEHException) && !(internalEx is NullReferenceException))
				{
					detailedMsg += "\r\n\r\nSOURCE:\r\n" + internalEx.Source;
				}

				// When there is no stack trace, the CALL STACK section is omitted.
				if (internalEx.StackTrace != null)
				{
					// shorten the Server stack trace:
					if (internalEx.StackTrace.IndexOf("\nServer stack trace: \n") > -1)
					{
						// Removes the marker (22 characters) from wherever it first occurs in the
						// trace. Example: "\nServer stack trace: \nat
						// X" becomes "at X".
						detailedMsg += "\r\n\r\nCALL STACK:\r\n" + internalEx.StackTrace.Remove(internalEx.StackTrace.IndexOf("\nServer stack trace: \n"), "\nServer stack trace: \n".Length);
					}
					else
					{
						detailedMsg += "\r\n\r\nCALL STACK:\r\n" + internalEx.StackTrace;
					}
				}

				internalEx = internalEx.InnerException;
				isFirst = false;
			}
			return detailedMsg;
		}
	}
}
