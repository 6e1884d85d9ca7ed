/*
 * Minimal IService implementation whose IsActivated always returns true.
 */
using RentaZo.Common.Interfaces;

namespace RentaZo.Common.Framework.Services
{
    public class ServiceBase : IService
    {
        public bool IsActivated()
        {
            return true;
        }
    }
}
