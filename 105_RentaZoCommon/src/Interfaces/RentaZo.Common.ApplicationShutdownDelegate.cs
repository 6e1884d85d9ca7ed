/*
 * Callback type for IApplication's ApplicationShutdown event; it takes no arguments and returns
 * nothing.
 */
namespace RentaZo.Common.Interfaces
{
  public delegate void ApplicationShutdownDelegate();
}
