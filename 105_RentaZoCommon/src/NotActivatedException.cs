using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
  /// <summary>
  /// Thrown where a function is used that the activator does not license (AuthCodeHandler.CheckAuthCode:
  /// GetAuthCode other than 1); ExceptionHandlerHelper shows it in a message box.
  /// </summary>
  [Serializable]
  public class NotActivatedException : Exception
  {
    public NotActivatedException()
      : base("This function is not activated: no licence covers it.")
    {
    }

    protected NotActivatedException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
