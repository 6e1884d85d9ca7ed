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
  }
}
