/*
 * Base service whose IsActivated always returns true and which holds no state.
 */
using RentaZo.Common.Interfaces;

namespace RentaZo.Common.Framework.Services
{
  public class ServiceBase : IService
  {
    public ServiceBase()
    {
    }

    public bool IsActivated()
    {
      return true;
    }
  }
}
