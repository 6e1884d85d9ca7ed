using RentaZo.Common.Application;

namespace RentaZo.Security;
/// <summary>
/// Use this class to check exceptions thrown by client communication with the rentaZo Server
/// </summary>
public static class ClientConnectionHelper {

  public static bool IsCommunicationError(System.Exception ex) {
    // The two false flags are passed through unchanged to the shared handler.
    return ExceptionHandlerHelper.IsServerCommunicationError(ex, false, false);
  }

}
