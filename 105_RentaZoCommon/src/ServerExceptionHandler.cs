using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace RentaZo.Common
{
  /// <summary>
  /// Server-side exception handling: an exception that goes back to the client (e.g. in a JobInfo)
  /// must be serializable.
  /// </summary>
  public class ServerExceptionHandler
  {
    public static readonly ServerExceptionHandler Instance = new ServerExceptionHandler();

    /// <summary>
    /// Gives the exception itself if it serializes, else a plain Exception with its message.
    /// </summary>
    public Exception TranslateException(Exception e)
    {
      if (e == null)
        return null;
      try
      {
        new BinaryFormatter().Serialize(Stream.Null, e);
        return e;
      }
      catch (SerializationException)
      {
        return new Exception(e.Message);
      }
    }

    /// <summary>
    /// Logs an exception caught on the server (source: where, userName: whose request) and tells
    /// whether a batch may go on; the server shows nothing, so only the plain handler's logging is used.
    /// </summary>
    public Bridarix.Utils.Application.ContinueMode Process(Exception e, string source, bool userFriendly, string userName)
    {
      return plainHandler.ProcessException(e, null, source, userName, userFriendly);
    }

    private readonly Bridarix.Utils.Application.ExceptionHandler plainHandler = new Bridarix.Utils.Application.ExceptionHandler();
  }
}
