using RentaZo.Common.Activation;
using Bridarix.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Security;
using Bridarix.Utils.Application.ErrorHandling;
using System.Text;

#nullable enable

namespace RentaZo.Common.Application
{
	/// <summary>
	/// Helper functions for exception handling; as such restricted to non-critical (i.e. non-COM) exceptions
	/// </summary>
	public static class ExceptionHandlerHelper
	{
		/// <summary>
		/// Registers an exception transformation. This will be applied when turning exceptions into messages.
		/// </summary>
		/// <param name="exceptionTransformation">The transformation to be applied.</param>
		public static void AddExceptionTransformation(IExceptionTransformation exceptionTransformation)
		{
			// A null transformation is silently ignored rather than stored, so the loop in
			// transformException never has to check for null.
			if (exceptionTransformation != null)
			{
				exceptionTransformations.Add(exceptionTransformation);
			}
		}

		/// <summary>
		/// Applies all registered transformations to the specified exception; used for error message composition.
		/// </summary>
		/// <param name="exception">The exception to be transformed.</param>
		/// <returns>The (potentially) transformed exception.</returns>
		private static Exception transformException(Exception exception)
		{
			// The set is walked in its own enumeration order, which is not registration order;
			// when two transformations both change an exception, which one wins is not fixed.
			foreach (IExceptionTransformation transformation in exceptionTransformations)
			{
				Exception transformed = transformation.Transform(exception);
				// Comparison is by reference: a transformation signals "not mine" by returning the
				// very same instance, and the first one that returns anything else ends the
				// search.
				if (exception != transformed) // the input acts as a shortcut, if any transformation claims it can transform the exception, that is what will be returned
				{
					return transformed;
				}
			}

			return exception;
		}

		/// <summary>
		/// Registers an additional exception type as suppressed - i.e. it shouldn't display the "Send Crash Report" dialog.
		/// </summary>
		/// <param name="exception"></param>
		public static void AddSuppressedException(Exception exception)
		{
			// Only the runtime type name is kept, so any instance, with any message, suppresses
			// every later exception of that exact type; subclasses are not covered.
			string name = exception.GetType().ToString();
			// TryAdd leaves an existing key untouched, so registering the same type again is
			// harmless.
			suppressedExceptions.TryAdd(name, true);
			suppressedExceptions.TryAdd(name, true);
		}

		/// <summary>
		/// Whether the exception is an expected one, i.e. no internal error occurred which should be sent to us. 
		/// As in, it doesn't show the send crash report dialog, it shows a generic error message.
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		static public bool IsExpectedException(Exception e)
		{
			// Types from other assemblies are matched by full type name, so this assembly needs no
			// reference to them; a renamed or moved type stops matching without any compile error.
			string eTypeStr = e.GetType().ToString();

			bool expected =
				eTypeStr == "RentaZo.TranslationMemory.Common.TMExclusionException" ||
				eTypeStr == "RentaZo.TranslationMemory.Common.TMReadOnlyException" ||
				eTypeStr == "RentaZo.Termbase.Common.TBExclusionException" ||
				eTypeStr == "RentaZo.Termbase.Common.TBReadOnlyException" ||
				eTypeStr == "RentaZo.ReferenceDocuments.Common.DocReadOnlyException" ||
				e is ExclusionException ||
				e is SecurityException ||
				e is MinRequiredVersionNotMetException;

			return expected;
		}
		
		/// <summary>
		/// Get the error message and detailed message from an exception. Works not only for simpler
		/// exceptions, but also for aggregated ones: recursive inner exceptions are inspected to
		/// get the real problem description.
		/// </summary>
		/// <param name="e">The exception being handled.</param>
		/// <param name="errorMessage">A prefix to the error message.</param>
		/// <param name="msg">The message normally shown in the error dialog.</param>
		/// <param name="detailedMsg">A wroth of detailed error information which can later be presented on request.</param>
		/// <param name="outInternalEx">The last inner exception, whose information is included in both <c>msg</c> and <c>detailedMsg</c>; 
		/// if no such exception, <c>outInternalEX == e</c>.</param>
		/// <param name="server">Whether the server where the exception occurred. For example TranslationMemoryNotRegisteredException (derived from TMIdentifiedException) has
		/// different error message on client, or on server.</param>
		public static void GetMessageAndDetailedMessage(Exception? e, String? errorMessage, out String msg, out String detailedMsg, out Exception? outInternalEx, bool server)
		{
			// Transformations run before any unwrapping, so they see the outermost exception, not
			// the one reported.
			e = transformException(e);
			msg = errorMessage ?? string.Empty;
			if (msg.Length > 0)
				msg += "\r\n";
			// chain ends up as the exception whose details are assembled and returned as
			// outInternalEx; it starts as the transformed outer exception.
			Exception? chain = e;
			if (e is System.Reflection.TargetInvocationException)
				e = e.InnerException;
			if (e is RentazoAppException) //meaningful message
			{
				msg += e.Message;
				// For an app exception its own message is already in msg, so the description
				// continues from its inner exception; without one, the details describe the app
				// exception itself.
				chain = e.InnerException;
				if (chain is IdentifiedException)
				{
					// An identified (TM/TB) inner exception contributes its url and source name,
					// not just its type text.
					handleCompositeException(chain as IdentifiedException, ref msg, server);
					// Details then come from the exception under the identified one if there is
					// one, otherwise from the identified exception itself.
					if (chain.InnerException != null)
						chain = chain.InnerException;
				}
				else
				{
					if (chain is System.Reflection.TargetInvocationException)
						chain = chain.InnerException;
					if (chain != null)
					{
						msg += "\r\n";
						msg += GetLocalizedExceptionInfoBasedOnType(chain);
					}
					else
						chain = e;
				}
			}
			else if (e is IdentifiedException)
			{
				handleCompositeException(e as IdentifiedException, ref msg, server);
				if (e.InnerException != null)
					chain = chain.InnerException;
			}
			else if (e.GetType().ToString() == "System.AggregateException")
			{
				// Only the first inner exception of an aggregate is described; any others appear
				// only through the details of the aggregate if chain stays on it.
				if (e.InnerException != null)
					chain = chain.InnerException;
				msg += GetLocalizedExceptionInfoBasedOnType(chain);
			}
			else
			{
				msg += GetLocalizedExceptionInfoBasedOnType(e);
			}
			// Details are built from chain, the deepest exception reached, so they may omit outer
			// wrappers whose text is already in msg.
			detailedMsg = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.AssembleDetailedMessage(chain);
			outInternalEx = chain;
		}

		/// <summary>
		/// The smaller version of GetMessageAndDetailedMessage, with one difference. Only send the detailed message to support if the exception is not of the specified three.
		/// </summary>
		public static void GetMessageAndDetailedMessage_DetailOnlyIfSevereError(Exception? e, String? errorMessage, out String msg, out String detailedMsg, out Exception? outInternalEx)
		{
			GetMessageAndDetailedMessage(e, errorMessage, out msg, out detailedMsg, out outInternalEx, false);

			// The display type is computed from the original e, not the transformed one, although
			// GetErrorDisplayType transforms each level itself.
			ErrorDisplayType errorDisplayType = GetErrorDisplayType(e);
			// For expected errors shown as a plain box or not at all, the technical details are
			// dropped, so nothing is reported to support.
			if (errorDisplayType == ErrorDisplayType.NoDisplay || errorDisplayType == ErrorDisplayType.MessageBox)
			{
				// from the details clear everything up
				detailedMsg = String.Empty;
			}
		}


		/// <summary>
		/// Get a localized descriptive message from an exception type. Not all known exceptions are handled here, but the commone ones are. 
		/// </summary>
		/// <param name="e">the exception the message is generated for</param>
		/// <returns>String the localized exception message</returns>
		public static string GetLocalizedExceptionInfoBasedOnType(Exception e)
		{
			// Called recursively and from GetMessageAndDetailedMessage, so an exception may pass
			// through the transformations more than once.
			e = transformException(e);
			string errongFromExc = string.Empty;
			string sExcTye = e.GetType().ToString();
			// Branch order matters: the first match wins, so more general types such as
			// SecurityException must stay below the specific names that would also match them.
			if(e is ArgumentException)
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.InternalError");
			}
			else if(e is EntryDeletedException)
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.EntryHasBeenDeletedException");
			}
			else if ( e is ExclusionException )
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.ExclusionException");
			}
			else if ( e is TimeoutException)
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.RemotingTimeout");
			}
			else if (sExcTye == "RentaZo.Controls.Async.RentaZo.Common.Application.ProcessingNoncriticalException")
			{
				string innerErrMsg = (e.InnerException == null ? string.Empty : GetLocalizedExceptionInfoBasedOnType(e.InnerException));
				errongFromExc = e.Message;
				if(innerErrMsg != string.Empty)
					errongFromExc = errongFromExc + "\r\n" + innerErrMsg;
			}
			else if (sExcTye == "RentaZo.MTInterfaces.MTException")
			{
				errongFromExc = e.Message;
			}
			else if (sExcTye == "RentaZo.TranslationMemory.Common.TMCorruptIndexException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMMaintenanceNeeded");
			}
			else if (sExcTye == "RentaZo.TranslationMemory.Common.TMExclusionException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMExclusiveOpen");
			}
			else if (sExcTye == "RentaZo.TranslationMemory.Common.TMReadOnlyException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMReadonly");
			}
			else if (sExcTye == "RentaZo.TranslationMemory.TMNotLoadedException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMNotLoadedException");
			}
			else if (sExcTye == "RentaZo.TranslationMemory.Common.TMException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMError");
			}
			else if (sExcTye == "RentaZo.Termbase.Common.TBExclusionException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBExclusiveOpen");
			}
			else if (sExcTye == "RentaZo.Termbase.TBNotLoadedException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBNotLoadedException");
			}
			else if (sExcTye == "RentaZo.Termbase.Common.TBReadOnlyException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBReadonly");
			}
			else if (sExcTye == "RentaZo.Termbase.TBException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBError");
			}
			else if (sExcTye == "RentaZo.Termbase.Common.TBCorruptIndexException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBMaintenanceNeeded");
			}
			else if (sExcTye == "RentaZo.Security.InvalidSessionException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.InvalidSessionException");
			}
			else if (sExcTye == "RentaZo.TranslationMemory.TMAlreadyDirectEditedException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("TranslationMemory.AlreadyDirectEdited");
			}
			else if (sExcTye == "RentaZo.Common.ResouceAlreadyExists")
			{
				errongFromExc = e.Message;
			}
			else if (sExcTye == "RentaZo.Alignment.AlignerException")
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.AlignmentError");
			}
			else if( sExcTye == "System.Data.SqlServerCe.SqlCeException" )
			{
				// Reads NativeError by reflection so no SqlServerCe reference is needed; it
				// assumes the property exists on that type.
				errongFromExc = string.Format( RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.SqlCeException"), e.GetType().GetProperty( "NativeError" ).GetValue( e, null ) );
			}
			else if ( e is SecurityException)
			{
				// Compared against a fixed English text, so this only matches when the runtime
				// produces that exact message.
				if ( e.Message == "Request for principal permission failed." ) 
				{ 
					errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.NotEnoughRights");
				}
				else if(sExcTye == "RentaZo.Security.InvalidSessionException")
				{
					errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.InvalidSession");
				}
				else if (sExcTye == "RentaZo.Security.NotAuthenticatedSecurityException")
				{
					errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.NotAuthenticated");
				} 
				else if ( sExcTye == "RentaZo.Security.UnAuthorizedAccessException" )
				{
					errongFromExc = RentaZoResourceManager.Instance.GetString( "Common.ExceptionHandler.UnAuthorizedAccessException" );
				}
				else
					errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.SecurityError");
			}
			else if ( e is SecurityAccessDeniedException || isAccessDeniedFault(e))
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.UnAuthorizedAccessException");
			}
			else if (e is WebException)
			{
				WebException webEx =(WebException) e;
				errongFromExc = GetLocalizedWebExceptionMessage(webEx);
			}
			else if (e is IOException )
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.IOError");
			}
			else if (e is ResourceNotFoundException)
			{
				errongFromExc = e.Message;
			}
			else if (e is ResourceMissingException)
			{
				errongFromExc = e.Message;
			}
			else if (e is ResourceCorruptException)
			{
				errongFromExc = e.Message;
			}
			else if (e is RemoteResourceMissingException)
			{
				errongFromExc = e.Message;
			}
			else if (e is RemoteResourceNotFoundException)
			{
				errongFromExc = e.Message;	
			}
			else if (e is MessageSecurityException)
			{
				errongFromExc = RentaZoResourceManager.Instance.GetString("Generic.CertificateError");
			}
			else if (e is CommunicationException && !(e is FaultException))
			{
				if (e.InnerException is System.Net.Sockets.SocketException socket)
				{
					if (socket.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionReset)
					{
						// Returns directly, so these two socket cases skip the shared assignment
						// to errongFromExc below.
						return RentaZoResourceManager.Instance.GetString("Generic.ConnectionReset");
					}
					else if (socket.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionRefused)
					{
						return RentaZoResourceManager.Instance.GetString("Generic.ConnectionRefused");
					}
				}

				errongFromExc = RentaZoResourceManager.Instance.GetString("Generic.NetworkError");
			}
			else if (e is UserException)
			{
				errongFromExc = e.Message;
			}
			else if (sExcTye == "RentaZo.Addins.Common.Framework.AddinLocalizedException")
			{
				errongFromExc = e.Message;	
			}
			else if (sExcTye == "RentaZo.Networking.Common.ServerProject.DocumentExclusionException")
			{
				errongFromExc = e.Message;
			}
			else if (e is MinRequiredVersionNotMetException)
			{
				errongFromExc = e.Message;
			}
			else
			{
				errongFromExc  = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.GenAppFailure");
			}
			return errongFromExc ;
		}
		/// <summary>
		/// Gets the localized web exception message.
		/// </summary>
		/// <param name="webex">The webex.</param>
		/// <returns>Message</returns>
		public static string GetLocalizedWebExceptionMessage(WebException webex)
		{
			if(webex.Status == WebExceptionStatus.ConnectionClosed)
			{
				return RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.ConnectionClosed");
			}
			if(webex.Status == WebExceptionStatus.ConnectFailure ||
				webex.Status == WebExceptionStatus.NameResolutionFailure)
				return RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.ConnectFailedTitle") + "%" +RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.ConnectFailedMessaege");
			else if(webex.Status == WebExceptionStatus.Timeout)
			{
				return RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.RemotingTimeout");
			}
			else
				return RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.CommError") + webex.Status.ToString();
		}
		
		/// <summary>
		/// Gets the type of the display for the error.
		/// </summary>
		/// <param name="e">The e.</param>
		/// <returns>ErrorDisplayType</returns>
		public static ErrorDisplayType GetErrorDisplayType(Exception? e)
		{
            // Walks the chain outward to inward; the first level that matches any rule decides,
            // and only if none matches is the full report shown.
            for (Exception ex = e; ex != null; ex = ex.InnerException) //aggregated exceptions support
            {
                // Assigning the transformed exception to the loop variable means the walk
                // continues from the transformed exception's inner exception.
                ex = transformException(ex);
                string sExcTye = ex.GetType().ToString();
                // Only key presence matters; a missing key means not suppressed.
                if (!suppressedExceptions.TryGetValue(sExcTye, out bool suppressed))
                {
                    suppressed = false;
                }
                // Suppressed types and these plugin/auth errors are hidden entirely, even when an
                // outer level would otherwise get a box.
                if (suppressed ||          
                    sExcTye == "RentaZo.Security.NotAuthenticatedSecurityException" || sExcTye == "RentaZo.MTInterfaces.MTException" || sExcTye == "RentaZo.TBInterfaces.TBAddinException" || sExcTye == "RentaZo.TMInterfaces.TMPluginException")
                {
                    return ErrorDisplayType.NoDisplay;
                } 
                else if ( ex is WebException webEx)
                {					
				    // Unreachable-host failures get the dedicated server form; other web failures
				    // get a plain box.
				    if (webEx.Status == WebExceptionStatus.ConnectFailure || webEx.Status == WebExceptionStatus.NameResolutionFailure)
					    return ErrorDisplayType.ServerIsNotaccessbleForm;
				    else
					    // it's something else, we'll need the details
					    return ErrorDisplayType.MessageBox;
			    }
			else if (	ex is OptimisticConcurrencyException  ||  
						ex is EntryDeletedException		 ||
						ex is ExclusionException				 || 
						ex is UserException					 ||
						sExcTye == "RentaZo.Addins.Common.Framework.AddinLocalizedException"||
						ex is SecurityException					 ||
						( ex is CommunicationException && !(ex is FaultException) ) ||
						ex is TimeoutException ||
						ex is NotActivatedException )
				{
					return ErrorDisplayType.MessageBox;
				}
			else if ( ex is NoLicenseIsAvailableException || 
						sExcTye == "RentaZo.Security.UnAuthorizedAccessException" ||
						sExcTye == "RentaZo.Security.InvalidSessionException" ||
						sExcTye == "RentaZo.TranslationMemory.TMAlreadyDirectEditedException" ||
						sExcTye == "RentaZo.Common.ResouceAlreadyExists" ||
						sExcTye == "RentaZo.Termbase.Common.TBExclusionException" ||
						sExcTye == "RentaZo.TranslationMemory.Common.TMExclusionException" ||
						sExcTye == "RentaZo.TranslationMemory.Common.TMReadOnlyException" ||
						sExcTye == "RentaZo.TranslationMemory.Common.TMCorruptIndexException" ||
						sExcTye == "RentaZo.Termbase.Common.TBReadOnlyException" || 
						sExcTye == "RentaZo.Common.UserException" || 
						ex is TMNotRegisteredOnServerException || 
						ex is TBNotRegisteredOnServerException || 
						sExcTye == "MiroNex.Areas.webpm.Logic.CreateProjectException" ||
						sExcTye == "RentaZo.Networking.Common.ServerProject.DocumentExclusionException" ||
                        ex is MinRequiredVersionNotMetException
						)
				{
					return ErrorDisplayType.MessageBox;			
				}

			}
			// Reached when no level in the chain matched, including a null argument.
			return ErrorDisplayType.WithDetails;
		}

		/// <summary>
		/// Returns true if specified exception should mean that server coudln't be reached. Note that if you are using WCF, it is recommended
		/// to throw in wrong url and wcf timeout, and then catch the exception and inspect it using this method (applying ToString maybe).
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static bool IsServerUnavailableException(Exception? ex)
		{
			return IsServerCommunicationError(ex, false);
		}

		/// <summary>
		/// Returns true if the specified exception should mean that the server couldn't be reached. Note that if you are using WCF, it is recommended to throw in wrong host and wcf timeout, and then catch
		/// the exception and inspect it using this method (applying ToString maybe).
		/// </summary>
		/// <param name="ex">The exception to study.</param>
		/// <param name="includeNotAuthenticated">Whether the server is considered unavailable if the underlying cause for it is a NotAuhenticatedSecurityException.</param>
		/// <param name="includeNotAuthorized">Whether the server is considered unavailable if the underlying cause for it is not having access to it.</param>
		/// <returns></returns>
		// 147's RemoteResourceUpdater asks with the exception alone: login and access errors do not count.
		public static bool IsServerCommunicationError(Exception? ex) => IsServerCommunicationError(ex, false);

		public static bool IsServerCommunicationError(Exception? ex, bool includeNotAuthenticated, bool includeNotAuthorized = false)
		{
			// A single exception is treated as a one-item list so the same loop covers both cases;
			// a null ex yields one null cause, which fails every check.
			IEnumerable<Exception?> causes = new[] { ex };
			if (ex is AggregateException aggregate)
			{
				// Flatten unwraps nested aggregates, so a network error anywhere inside counts.
				causes = aggregate.Flatten().InnerExceptions;
			}

			foreach (Exception? cause in causes)
			{
				if (cause is WebException)
					return true;

				// Faults mean the server replied, so they never count as unreachable.
				if (cause is CommunicationException && cause is not FaultException)
				{
					// even if we aren't authorized to be here, the server is up, it just won't talk to us
					if (includeNotAuthorized || cause is not SecurityAccessDeniedException)
					{
						return true;
					}
				}

				// Reached only when the earlier checks did not return, so the auth names are
				// checked last.
				string? sExcTye = cause?.GetType().ToString();
				if (includeNotAuthenticated && sExcTye == "RentaZo.Security.NotAuthenticatedSecurityException")
				{
					return true;
				}

				if (includeNotAuthorized && sExcTye == "RentaZo.Security.UnAuthorizedAccessException")
				{
					return true;
				}
			}

			return false;
		}

		public static bool IsServerTimeoutError(Exception e)
		{
			return Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.IsServerTimeoutError(e);
		}

		/// <summary>
		/// Appends the description of an identified (TM or TB related) exception to the message, including
		/// the inner exception's localized info, the url and the source name.
		/// </summary>
		/// <param name="e">The identified exception.</param>
		/// <param name="msg">The message being composed.</param>
		/// <param name="server">Whether the message is composed on the server.</param>
		private static void handleCompositeException(IdentifiedException? e, ref string msg, bool server)
		{
			// On the client these exceptions get a dedicated localized text with source and url,
			// and return before the generic url/source lines are appended.
			if (server == false && e is TMNotRegisteredOnServerException tmNot)
			{
				if(tmNot.RegisteredButDeleted)
					msg += string.Format( RentaZoResourceManager.Instance.GetString( "TM.RegisteredByDeletedOnServer.Msg" ), (e as TMNotRegisteredOnServerException).Src, (e as TMNotRegisteredOnServerException).Url );
				else
					msg += string.Format( RentaZoResourceManager.Instance.GetString( "TM.NoLongerRegisteredOnServer.Msg" ), (e as TMNotRegisteredOnServerException).Src, (e as TMNotRegisteredOnServerException).Url );
				return;
			}
			else if (server == false && e is TBNotRegisteredOnServerException tbNot)
			{
				msg += string.Format(RentaZoResourceManager.Instance.GetString("TB.NoLongerRegisteredOnServer.Msg"), (e as TBNotRegisteredOnServerException).Src, (e as TBNotRegisteredOnServerException).Url);
				return;
			}
			else if (string.IsNullOrEmpty(e.Message)) 
			{
				// With no message nothing is added, keeping msg as it is.
				msg ??= "";
			}
			else
			{
				if (msg.Length > 0)
					msg += "\r\n";
				msg += e.Message;
			}
			if (e.InnerException != null)
			{
				if (msg.Length > 0)
					msg += "\r\n";
				msg += GetLocalizedExceptionInfoBasedOnType(e.InnerException);
			}
			msg += "\r\nUrl: ";
			msg += e.Url == null ? "n/a" : e.Url;
			msg += "\r\n";
			// Only TB exceptions get the term base label; every other identified exception is
			// labelled as a translation memory.
			msg += e is TBIdentifiedException ? RentaZoResourceManager.Instance.GetString("TB.TermBaseCap") : RentaZoResourceManager.Instance.GetString("TM.TranslationMemoryCap");
			msg += ": ";
			msg += e.Src == null ? "n/a" : e.Src;
		}
		/// <summary>
		/// Not synchronized: registration is expected to finish before exceptions are translated
		/// concurrently.
		/// </summary>
		private static HashSet<IExceptionTransformation> exceptionTransformations = new ();
		/// <summary>
		/// Contains pairs of exception name and a bool value like:
		/// KeyValuePair(ExcName, true)
		/// If the exception is in this list, there will be no crash report dialog.
		/// The name should have the same form as what you would get from the "Type.ToString()" function.
		/// Note: the bool value will be ignored, a potential TryGetValue should check for the presence of the key only.
		/// </summary>
		private static ConcurrentDictionary<string, bool> suppressedExceptions = new();

#nullable disable
        private static bool isAccessDeniedFault(Exception e)
        {
            FaultException fe = e as FaultException;

            // Each link is null-checked because fault codes from a server may omit the subcode.
            return
                fe != null &&
                fe.Code != null &&
                fe.Code.SubCode != null &&
                fe.Code.SubCode.Namespace == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd" &&
                fe.Code.SubCode.Name == "FailedAuthentication";
        }
    }
#nullable restore
}
