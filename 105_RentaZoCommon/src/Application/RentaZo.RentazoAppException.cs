/*
 * Application exception whose message ExceptionHandlerHelper shows as it is, followed by the
 * localized text of its inner cause. The protected constructor lets the serializable type be
 * rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

#nullable enable
namespace RentaZo.Common.Application
{
  [Serializable]
  public class RentazoAppException : ApplicationException
  {
    public RentazoAppException(string message)
      : base(message)
    {
    }

    public RentazoAppException(string message, Exception internalexception)
      : base(message, internalexception)
    {
    }

    protected RentazoAppException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
