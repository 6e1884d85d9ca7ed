/*
 * Extends the application interface with the current project and a heavy resource usage provider.
 */
using RentaZo.Common.Interfaces;
using RentaZo.Controls._AppFx_.AppSerives_;

namespace RentaZo.Common
{
    public interface IRentaZoApp : IApplication
    {
        IRentaZoProject CurrentProject { get; }
        IHeavyResourceUsageProvider HeavyResourceUsageProvider { get; }
    }
}
