using System;

namespace RentaZo.Common.Interfaces
{
  /// <summary>
  /// The exception handler service that RentaZo.Framework's GlobalServiceManager hands out; the module
  /// managers pass it the exceptions of modules that fail to load, with the resource id of the message.
  /// </summary>
  public interface IExceptionHandler
  {
    void ProcessException(Exception e, string messageId);
  }
}
