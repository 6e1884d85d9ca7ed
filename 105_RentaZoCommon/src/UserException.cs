using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
  /// <summary>
  /// An error the user can act on: its Message is the localized text of a string ID (formatted with the
  /// arguments), shown as is by ExceptionHandlerHelper instead of a generic failure text.
  /// </summary>
  [Serializable]
  public class UserException : Exception
  {
    public UserException(string message)
      : base(message)
    {
    }

    public UserException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// A message already localized, with its English form kept for the log.
    /// </summary>
    public UserException(string message, string englishMessage, Exception innerException = null)
      : base(message, innerException)
    {
    }

    public UserException(ExceptionMessageSources messageSource, string stringID, params string[] arguments)
      : this(messageSource, stringID, arguments, null)
    {
    }

    public UserException(ExceptionMessageSources messageSource, string stringID, Exception innerException)
      : this(messageSource, stringID, null, innerException)
    {
    }

    public UserException(ExceptionMessageSources messageSource, string stringID, string[] arguments, Exception innerException)
      : base(GetLocalizedMessage(messageSource, stringID, arguments), innerException)
    {
    }

    /// <summary>
    /// With a message given by the caller; the string ID names the text for the client.
    /// </summary>
    public UserException(string message, ExceptionMessageSources messageSource, string stringID, params string[] arguments)
      : base(message ?? GetLocalizedMessage(messageSource, stringID, arguments))
    {
    }

    protected UserException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    private static string GetLocalizedMessage(ExceptionMessageSources messageSource, string stringID, string[] arguments)
    {
      string text = RentaZoResourceManager.Instance.GetLocalizedMessengerExceptionString(messageSource, stringID);
      if (string.IsNullOrEmpty(text))
        text = RentaZoResourceManager.Instance.GetString(stringID);
      if (arguments != null && arguments.Length > 0)
        text = string.Format(text, arguments);
      return text;
    }
  }
}
