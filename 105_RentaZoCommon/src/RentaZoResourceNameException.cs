using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
  /// <summary>
  /// An error about a named resource: the message source names the message, the arguments (the resource's name) fill it in.
  /// </summary>
  [Serializable]
  public class RentaZoResourceNameException : UserException
  {
    public RentaZoResourceNameException(ExceptionMessageSources messageSource, string[] arguments, Exception innerException)
      : base(messageSource, messageSource.ToString(), arguments, innerException)
    {
    }

    protected RentaZoResourceNameException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
