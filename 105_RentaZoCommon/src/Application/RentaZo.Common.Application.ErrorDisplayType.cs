/*
 * Tells callers how to present an error; ExceptionHandlerHelper.GetErrorDisplayType returns these
 * values.
 */
namespace RentaZo.Common.Application
{
  public enum ErrorDisplayType
  {
    NoDisplay,
    MessageBox,
    Suppressable,
    WithDetails,
    ServerIsNotaccessbleForm,
  }
}
