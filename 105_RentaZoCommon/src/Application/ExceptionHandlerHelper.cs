/*
 * Turns exceptions into user-facing text and decides how each is presented.
 * GetMessageAndDetailedMessage unwraps reflection, application, identified and aggregate wrappers,
 * puts the caller's text first, and asks GetLocalizedExceptionInfoBasedOnType for a localized line
 * about the cause. GetErrorDisplayType walks the inner-exception chain to choose how the error is
 * shown. Both depend on process-wide state: optional transformations, applied before
 * classification, and exact type names registered as suppressed. Many checks compare the runtime
 * type name as a string, which matches only that exact type, while the is checks also match
 * subclasses; the IsServer predicates classify network and access failures separately.
 */
using RentaZo.Common.LanguageTerminal.Cas;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Security;

#nullable enable
namespace RentaZo.Common.Application
{
  /// <summary>
  /// Holds only static members, so anything registered through the two Add methods lasts for the
  /// process and applies to every later call.
  /// </summary>
  public static class ExceptionHandlerHelper
  {
    /// <summary>
    /// Registered transformations; adding an equal instance again keeps one entry. A HashSet
    /// promises no enumeration order, so when two transformations would both change an exception,
    /// registration order does not decide which one applies.
    /// </summary>
    private static HashSet<IExceptionTransformation> exceptionTransformations = new HashSet<IExceptionTransformation>();
    /// <summary>
    /// Exact type names, as returned by Type.ToString, of exceptions that must not be shown. The
    /// value is always true and only the keys matter, so a subclass of a registered type is not
    /// suppressed.
    /// </summary>
    private static ConcurrentDictionary<string, bool> suppressedExceptions = new ConcurrentDictionary<string, bool>();

    public static void AddExceptionTransformation(IExceptionTransformation exceptionTransformation)
    {
      // A null transformation is ignored rather than stored.
      if (exceptionTransformation == null)
        return;
      ExceptionHandlerHelper.exceptionTransformations.Add(exceptionTransformation);
    }

    /// <summary>
    /// Applies at most one transformation: the first one in set order that returns a different
    /// instance wins, and no other transformation sees its result. A transformation signals no
    /// change by returning its argument, and with none registered the input comes back unchanged.
    /// </summary>
    private static Exception transformException(Exception exception)
    {
      foreach (IExceptionTransformation transformation in ExceptionHandlerHelper.exceptionTransformations)
      {
        Exception exception1 = transformation.Transform(exception);
        if (!object.ReferenceEquals((object) exception, (object) exception1))
          return exception1;
      }
      return exception;
    }

    public static void AddSuppressedException(Exception exception)
    {
      // Only the exception's type is used, and TryAdd makes registering the same type twice a
      // no-op. Afterwards GetErrorDisplayType returns NoDisplay when it reaches this exact type in
      // a chain.
      string fullName = exception.GetType().ToString();
      ExceptionHandlerHelper.suppressedExceptions.TryAdd(fullName, true);
    }

    public static bool IsExpectedException(Exception e)
    {
      // Checks only the given exception, with no transformation and no walk through inner
      // exceptions. It accepts five exact type names, plus ExclusionException, SecurityException
      // and MinRequiredVersionNotMetException including their subclasses.
      string fullName = e.GetType().ToString();
      bool flag = fullName == "RentaZo.TranslationMemory.Common.TMExclusionException" || fullName == "RentaZo.TranslationMemory.Common.TMReadOnlyException" || fullName == "RentaZo.Termbase.Common.TBExclusionException" || fullName == "RentaZo.Termbase.Common.TBReadOnlyException" || fullName == "RentaZo.ReferenceDocuments.Common.DocReadOnlyException" || e is ExclusionException || e is SecurityException || e is MinRequiredVersionNotMetException;
      return flag;
    }

    /// <summary>
    /// Builds msg as the caller's text, a CRLF, then the localized description of the cause;
    /// detailedMsg and outInternalEx both come from the exception picked as the cause. With server
    /// true, handleCompositeException skips the client-only texts for memories and termbases no
    /// longer registered on a server. Example: "Save failed" with a RentazoAppException "Cannot
    /// save" wrapping an IOException gives "Save failed", CRLF, "Cannot save", CRLF, the IOError
    /// text, and the IOException as outInternalEx.
    /// </summary>
    public static void GetMessageAndDetailedMessage(
      Exception e,
      string errorMessage,
      out string msg,
      out string detailedMsg,
      out Exception outInternalEx,
      bool server)
    {
      // The outer exception is transformed here once; GetLocalizedExceptionInfoBasedOnType
      // transforms inner exceptions itself later.
      e = ExceptionHandlerHelper.transformException(e);
      // A null caller text counts as empty, and the separator follows only non-empty text, so the
      // message never starts with a blank line.
      msg = errorMessage ?? string.Empty;
      if (msg.Length != 0)
        msg += "\r\n";
      // outEx starts as the outer exception, reflection wrapper included, and keeps that value in
      // the last branch below; the other branches move it inward.
      Exception outEx = e;
      // Unwraps one reflection level only, and its InnerException is taken to be non-null.
      if (e is TargetInvocationException)
        e = e.InnerException!;
      if (e is RentazoAppException)
      {
        // This wrapper's own message is shown as it is, not localized, and its inner cause
        // supplies the next line.
        msg += e.Message;
        Exception ex = e.InnerException!;
        if (ex is IdentifiedException)
        {
          ExceptionHandlerHelper.handleCompositeException(ex as IdentifiedException, ref msg, server);
          // For the detail, go one level deeper when the identified exception itself wraps a
          // cause.
          if (ex.InnerException != null)
            ex = ex.InnerException;
        }
        else
        {
          if (ex is TargetInvocationException)
            ex = ex.InnerException!;
          // Without an inner exception only the wrapper's message is shown, and outEx falls back
          // to the wrapper.
          if (ex != null)
          {
            msg += "\r\n";
            msg += ExceptionHandlerHelper.GetLocalizedExceptionInfoBasedOnType(ex);
          }
        }
        // detailedMsg then describes the inner cause, when there is one, not the wrapper.
        outEx = ex ?? e;
      }
      else if (e is IdentifiedException)
      {
        ExceptionHandlerHelper.handleCompositeException(e as IdentifiedException, ref msg, server);
        // outEx moves one level inward from the outer exception when the identified exception has
        // a cause.
        if (e.InnerException != null)
          outEx = outEx.InnerException!;
      }
      else if (e.GetType().ToString() == "System.AggregateException")
      {
        // Matches only the exact AggregateException type. Without a reflection wrapper, outEx
        // becomes its InnerException, which is the first of its inner exceptions, so any further
        // ones appear neither in the text nor in the detail.
        if (e.InnerException != null)
          outEx = outEx.InnerException!;
        msg += ExceptionHandlerHelper.GetLocalizedExceptionInfoBasedOnType(outEx);
      }
      else
        msg += ExceptionHandlerHelper.GetLocalizedExceptionInfoBasedOnType(e);
      // Built from outEx, the cause chosen above, which need not be the exception passed in.
      detailedMsg = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.AssembleDetailedMessage(outEx);
      outInternalEx = outEx;
    }

    /// <summary>
    /// Returns one localized line for the exception through an if/else chain in which the first
    /// matching branch wins, so order matters. The is checks also catch subclasses, so
    /// ArgumentNullException gets the internal-error text through ArgumentException, while the
    /// type-name checks catch only the exact type. Exceptions that match nothing get the generic
    /// application-failure text.
    /// </summary>
    public static string GetLocalizedExceptionInfoBasedOnType(Exception e)
    {
      // The transformation runs on every call, including the recursive call for an inner exception
      // below.
      e = ExceptionHandlerHelper.transformException(e);
      string empty = string.Empty;
      string fullName = e.GetType().ToString();
      // This check comes first, so any ArgumentException subclass gets the internal-error text
      // before the later checks are tried.
      if (e is ArgumentException)
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.InternalError");
      else if (e is EntryDeletedException)
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.EntryHasBeenDeletedException");
      else if (e is ExclusionException)
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.ExclusionException");
      else if (e is TimeoutException)
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.RemotingTimeout");
      else if (fullName == "RentaZo.Controls.Async.RentaZo.Common.Application.ProcessingNoncriticalException")
      {
        // The recursive call describes the inner exception, and a non-empty result goes on its own
        // line after this exception's message.
        string str = e.InnerException == null ? string.Empty : ExceptionHandlerHelper.GetLocalizedExceptionInfoBasedOnType(e.InnerException);
        empty = e.Message;
        if (str != string.Empty)
          empty = empty + "\r\n" + str;
      }
      else if (fullName == "RentaZo.MTInterfaces.MTException")
        empty = e.Message;
      else if (fullName == "RentaZo.TranslationMemory.Common.TMCorruptIndexException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMMaintenanceNeeded");
      else if (fullName == "RentaZo.TranslationMemory.Common.TMExclusionException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMExclusiveOpen");
      else if (fullName == "RentaZo.TranslationMemory.Common.TMReadOnlyException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMReadonly");
      else if (fullName == "RentaZo.TranslationMemory.TMNotLoadedException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMNotLoadedException");
      else if (fullName == "RentaZo.TranslationMemory.Common.TMException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMError");
      else if (fullName == "RentaZo.Termbase.Common.TBExclusionException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBExclusiveOpen");
      else if (fullName == "RentaZo.Termbase.TBNotLoadedException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBNotLoadedException");
      else if (fullName == "RentaZo.Termbase.Common.TBReadOnlyException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBReadonly");
      else if (fullName == "RentaZo.Termbase.TBException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBError");
      else if (fullName == "RentaZo.Termbase.Common.TBCorruptIndexException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBMaintenanceNeeded");
      else if (fullName == "RentaZo.Security.InvalidSessionException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.InvalidSessionException");
      else if (fullName == "RentaZo.TranslationMemory.TMAlreadyDirectEditedException")
        empty = RentaZoResourceManager.Instance.GetString("TranslationMemory.AlreadyDirectEdited");
      else if (fullName == "RentaZo.Common.ResouceAlreadyExists")
        empty = e.Message;
      else if (fullName == "RentaZo.Alignment.AlignerException")
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.AlignmentError");
      else if (fullName == "System.Data.SqlServerCe.SqlCeException")
        empty = string.Format(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.SqlCeException"), e.GetType().GetProperty("NativeError").GetValue((object) e, (object[]) null));
      else if (e is SecurityException)
      {
        // Exact, case-sensitive comparison with the message text; any other message falls through
        // to the type-name checks.
        if (e.Message == "Request for principal permission failed.")
          empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.NotEnoughRights");
        else if (fullName == "RentaZo.Security.InvalidSessionException")
          empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.InvalidSession");
        else if (fullName == "RentaZo.Security.NotAuthenticatedSecurityException")
          empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.NotAuthenticated");
        else if (fullName == "RentaZo.Security.UnAuthorizedAccessException")
          empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.UnAuthorizedAccessException");
        else
          empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.SecurityError");
      }
      else if (e is SecurityAccessDeniedException || ExceptionHandlerHelper.isAccessDeniedFault(e))
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.UnAuthorizedAccessException");
      else if (e is WebException)
      {
        WebException webex = (WebException) e;
        empty = ExceptionHandlerHelper.GetLocalizedWebExceptionMessage(webex);
      }
      else if (e is IOException)
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.IOError");
      else if (e is ResourceNotFoundException)
        empty = e.Message;
      else if (e is ResourceMissingException)
        empty = e.Message;
      else if (e is ResourceCorruptException)
        empty = e.Message;
      else if (e is RemoteResourceMissingException)
        empty = e.Message;
      else if (e is RemoteResourceNotFoundException)
        empty = e.Message;
      else if (e is InvalidCredentialCasException)
        empty = RentaZoResourceManager.Instance.GetString("LanguageTerminal.InvalidUserNameOrPassword");
      else if (e is DeprecatedLTOperationException)
        empty = RentaZoResourceManager.Instance.GetString("LanguageTerminal.Exceptions.DeprecatedOperation") + Environment.NewLine + Environment.NewLine + e.Message;
      else if (e is LTUnavailableException)
        empty = RentaZoResourceManager.Instance.GetString("LanguageTerminal.Exceptions.Unavailable") + Environment.NewLine + Environment.NewLine + e.Message;
      else if (e is LTRegistrationException)
        empty = RentaZoResourceManager.Instance.GetString("LanguageTerminal.RegistrationFailed");
      else if (e is MessageSecurityException)
        empty = RentaZoResourceManager.Instance.GetString("Generic.CertificateError");
      else if (e is CommunicationException && !(e is FaultException))
      {
        // FaultException derives from CommunicationException and is excluded here; only a direct
        // SocketException inner cause can refine the text.
        if (e.InnerException != null)
        {
          SocketException? innerException = e.InnerException as SocketException;
          if (innerException != null)
          {
            // These two socket errors return at once with their own text instead of the general
            // network error.
            if (innerException.SocketErrorCode == SocketError.ConnectionReset)
              return RentaZoResourceManager.Instance.GetString("Generic.ConnectionReset");
            if (innerException.SocketErrorCode == SocketError.ConnectionRefused)
              return RentaZoResourceManager.Instance.GetString("Generic.ConnectionRefused");
          }
        }
        empty = RentaZoResourceManager.Instance.GetString("Generic.NetworkError");
      }
      else if (e is UserException)
        empty = e.Message;
      else if (fullName == "RentaZo.Addins.Common.Framework.AddinLocalizedException")
        empty = e.Message;
      else if (fullName == "RentaZo.Networking.Common.ServerProject.DocumentExclusionException")
        empty = e.Message;
      else if (e is TMIdentifiedException && e.InnerException != null)
      {
        // The text is chosen by the exact type name of the inner cause; a TMIdentifiedException
        // without an inner cause goes on to the later branches.
        string fullName1 = e.InnerException.GetType().ToString();
        if (fullName1 == "RentaZo.Common.LTTranslationMemoryNotAvailable")
          empty = RentaZoResourceManager.Instance.GetString("LanguageTerminal.Exceptions.TM.NotAvailable");
        else if (fullName1 == "RentaZo.Common.NoLTCredentialAvailableException")
          empty = RentaZoResourceManager.Instance.GetString("LanguageTerminal.Exceptions.TM.NoCredential");
        else if (fullName1 == "RentaZo.Common.LanguageTerminal.Cas.InvalidCredentialCasException")
          empty = RentaZoResourceManager.Instance.GetString("LanguageTerminal.Exceptions.TMTB.InvalidCredential");
        else
          empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.GenAppFailure");
      }
      else if (e is MinRequiredVersionNotMetException)
        empty = e.Message;
      else
        empty = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.GenAppFailure");
      return empty;
    }

    /// <summary>
    /// Connect and name-resolution failures return a title text and a message text joined by a '%'
    /// character. A timeout gets the remoting-timeout text. Any other status appends its enum name
    /// to the communication-error text, so ProtocolError yields that text followed by
    /// "ProtocolError".
    /// </summary>
    public static string GetLocalizedWebExceptionMessage(WebException webex)
    {
      if (webex.Status == WebExceptionStatus.ConnectionClosed)
        return RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.ConnectionClosed");
      if (webex.Status == WebExceptionStatus.ConnectFailure || webex.Status == WebExceptionStatus.NameResolutionFailure)
        return RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.ConnectFailedTitle") + "%" + RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.ConnectFailedMessaege");
      return webex.Status == WebExceptionStatus.Timeout ? RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.RemotingTimeout") : RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.CommError") + webex.Status.ToString();
    }

    /// <summary>
    /// Walks from the outer exception inward, and at each level the first rule that matches
    /// decides: NoDisplay, then Suppressable, then web errors, then the MessageBox list. Example:
    /// for a RentazoAppException wrapping a WebException with ConnectFailure, nothing matches at
    /// the outer level and the inner one yields ServerIsNotaccessbleForm. A null exception, or a
    /// chain where nothing matches, yields WithDetails.
    /// </summary>
    public static ErrorDisplayType GetErrorDisplayType(Exception e)
    {
      for (Exception exception = e; exception != null; exception = exception.InnerException)
      {
        // The loop variable is replaced by the transformed exception, so the walk continues from
        // the transformed exception's InnerException.
        exception = ExceptionHandlerHelper.transformException(exception);
        string fullName = exception.GetType().ToString();
        bool flag1;
        // A type not registered as suppressed reads as false.
        if (!ExceptionHandlerHelper.suppressedExceptions.TryGetValue(fullName, out flag1))
          flag1 = false;
        if (flag1 || fullName == "RentaZo.Security.NotAuthenticatedSecurityException" || fullName == "RentaZo.MTInterfaces.MTException" || fullName == "RentaZo.TBInterfaces.TBAddinException" || fullName == "RentaZo.TMInterfaces.TMPluginException")
          return ErrorDisplayType.NoDisplay;
        if (exception is DeprecatedLTOperationException || exception is LTUnavailableException)
          return ErrorDisplayType.Suppressable;
        if (exception is WebException)
        {
          WebException webException = (WebException) exception;
          // Every other web status still gives a MessageBox, so a web exception always ends the
          // walk.
          return webException.Status == WebExceptionStatus.ConnectFailure || webException.Status == WebExceptionStatus.NameResolutionFailure ? ErrorDisplayType.ServerIsNotaccessbleForm : ErrorDisplayType.MessageBox;
        }
        // The is checks here include subclasses, so any SecurityException subclass not matched
        // earlier gets a MessageBox.
        bool flag2 = exception is OptimisticConcurrencyException || exception is EntryDeletedException || exception is ExclusionException || exception is UserException || fullName == "RentaZo.Addins.Common.Framework.AddinLocalizedException" || exception is SecurityException || exception is CommunicationException && !(exception is FaultException) || exception is TimeoutException || exception is NotActivatedException || exception is NoLicenseIsAvailableException || fullName == "RentaZo.Security.UnAuthorizedAccessException" || fullName == "RentaZo.Security.InvalidSessionException" || fullName == "RentaZo.TranslationMemory.TMAlreadyDirectEditedException" || fullName == "RentaZo.Common.ResouceAlreadyExists" || fullName == "RentaZo.Termbase.Common.TBExclusionException" || fullName == "RentaZo.TranslationMemory.Common.TMExclusionException" || fullName == "RentaZo.TranslationMemory.Common.TMReadOnlyException" || fullName == "RentaZo.TranslationMemory.Common.TMCorruptIndexException" || fullName == "RentaZo.Termbase.Common.TBReadOnlyException" || fullName == "RentaZo.Common.UserException" || exception is TMNotRegisteredOnServerException || exception is TBNotRegisteredOnServerException || exception is InvalidCredentialCasException || exception is LTRegistrationException || fullName == "MiroNex.Areas.webpm.Logic.CreateProjectException" || fullName == "RentaZo.Networking.Common.ServerProject.DocumentExclusionException" || exception is NoLTCredentialAvailableException || exception is LTTranslationMemoryNotAvailable || exception is MinRequiredVersionNotMetException;
        if (flag2)
          return ErrorDisplayType.MessageBox;
      }
      return ErrorDisplayType.WithDetails;
    }

    /// <summary>
    /// Counts network failures only: authentication and authorization failures both return false
    /// here.
    /// </summary>
    public static bool IsServerUnavailableException(Exception ex) => ExceptionHandlerHelper.IsServerCommunicationError(ex, false);

    /// <summary>
    /// Returns true when any exception it examines is a communication failure. An
    /// AggregateException is flattened so the leaves of nested aggregates are checked; any other
    /// exception is checked alone, with no inner-exception walk and no transformation.
    /// SecurityAccessDeniedException, a CommunicationException, counts only when
    /// includeNotAuthorized is true, and the two security type names count only when their flags
    /// are set.
    /// </summary>
    public static bool IsServerCommunicationError(
      Exception? ex,
      bool includeNotAuthenticated,
      bool includeNotAuthorized = false)
    {
      IEnumerable<Exception> source;
      // A null exception is never a communication error.
      if (ex == null)
        return false;
      if (ex is AggregateException aggregateException)
        source = (IEnumerable<Exception>) aggregateException.Flatten().InnerExceptions;
      else
        source = (IEnumerable<Exception>) new Exception[1]
        {
          ex!
        };
      foreach (Exception e1 in source)
      {
        if (e1 is WebException)
          return true;
        if (e1 is CommunicationException && !(e1 is FaultException) && (includeNotAuthorized || !(e1 is SecurityAccessDeniedException)))
          return true;
        string fullName = e1.GetType().ToString();
        if (includeNotAuthenticated && fullName == "RentaZo.Security.NotAuthenticatedSecurityException")
          return true;
        if (includeNotAuthorized && fullName == "RentaZo.Security.UnAuthorizedAccessException")
          return true;
      }
      return false;
    }

    public static bool IsServerTimeoutError(Exception e) => Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.IsServerTimeoutError(e);

    /// <summary>
    /// Checks only the given exception; UnauthorizedAccessException is counted along with the path
    /// errors.
    /// </summary>
    public static bool IsExceptionUserErrorDueToPathProblem(Exception ex) => ex is DirectoryNotFoundException || ex is PathTooLongException || ex is DriveNotFoundException || ex is UnauthorizedAccessException;

    /// <summary>
    /// Same output as GetMessageAndDetailedMessage with server false, except that detailedMsg is
    /// emptied when the error would be hidden or shown in a plain message box. Suppressable,
    /// WithDetails and ServerIsNotaccessbleForm keep the detail.
    /// </summary>
    public static void GetMessageAndDetailedMessage_DetailOnlyIfSevereError(
      Exception e,
      string errorMessage,
      out string msg,
      out string detailedMsg,
      out Exception outInternalEx)
    {
      ExceptionHandlerHelper.GetMessageAndDetailedMessage(e, errorMessage, out msg, out detailedMsg, out outInternalEx, false);
      // The display type is computed from the original exception, not from the unwrapped cause
      // returned in outInternalEx.
      ErrorDisplayType errorDisplayType = ExceptionHandlerHelper.GetErrorDisplayType(e);
      if (errorDisplayType == ErrorDisplayType.NoDisplay || errorDisplayType == ErrorDisplayType.MessageBox)
        detailedMsg = string.Empty;
    }

    /// <summary>
    /// Appends an identified exception's text to msg. On the client, a memory or termbase no longer
    /// registered on a server gets one formatted text with its Src and Url, and for a memory
    /// RegisteredButDeleted picks the deleted wording. Otherwise it appends the message, the
    /// localized inner cause, a "Url:" line and a label line with Src, writing "n/a" for a null Url
    /// or Src.
    /// </summary>
    private static void handleCompositeException(IdentifiedException e, ref string msg, bool server)
    {
      if (!server && e is TMNotRegisteredOnServerException notRegisteredOnServerException)
      {
        if (notRegisteredOnServerException.RegisteredButDeleted)
          msg += string.Format(RentaZoResourceManager.Instance.GetString("TM.RegisteredByDeletedOnServer.Msg"), (object) (e as TMNotRegisteredOnServerException).Src, (object) (e as TMNotRegisteredOnServerException).Url);
        else
          msg += string.Format(RentaZoResourceManager.Instance.GetString("TM.NoLongerRegisteredOnServer.Msg"), (object) (e as TMNotRegisteredOnServerException).Src, (object) (e as TMNotRegisteredOnServerException).Url);
      }
      else if (!server && e is TBNotRegisteredOnServerException)
      {
        msg += string.Format(RentaZoResourceManager.Instance.GetString("TB.NoLongerRegisteredOnServer.Msg"), (object) (e as TBNotRegisteredOnServerException).Src, (object) (e as TBNotRegisteredOnServerException).Url);
      }
      else
      {
        // A null or empty message adds nothing, and a null msg becomes empty so the appends below
        // work.
        if (e.Message == null || e.Message == string.Empty)
          msg = msg ?? "";
        else
        {
          if (msg.Length != 0)
            msg += "\r\n";
          msg += e.Message;
        }
        // The inner cause is described through GetLocalizedExceptionInfoBasedOnType, on its own
        // line after any text already present.
        if (e.InnerException != null)
        {
          if (msg!.Length > 0)
            msg += "\r\n";
          msg += ExceptionHandlerHelper.GetLocalizedExceptionInfoBasedOnType(e.InnerException);
        }
        msg += "\r\nUrl: ";
        msg += e.Url == null ? "n/a" : e.Url;
        msg += "\r\n";
        // Only a TBIdentifiedException gets the termbase label; every other identified exception
        // is labelled as a translation memory.
        msg += e is TBIdentifiedException ? RentaZoResourceManager.Instance.GetString("TB.TermBaseCap") : RentaZoResourceManager.Instance.GetString("TM.TranslationMemoryCap");
        msg += ": ";
        msg += e.Src == null ? "n/a" : e.Src;
      }
    }

    /// <summary>
    /// True only for a FaultException whose code has a subcode named FailedAuthentication in the
    /// WS-Security 1.0 extension namespace, the standard WS-Security fault for failed
    /// authentication. A missing code or subcode gives false.
    /// </summary>
    private static bool isAccessDeniedFault(Exception e) => e is FaultException faultException && faultException.Code != null && faultException.Code.SubCode != null && faultException.Code.SubCode.Namespace == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd" && faultException.Code.SubCode.Name == "FailedAuthentication";
  }
}
