/*
 * Keeps one process-wide service container that also holds a performance counter manager and a
 * dynamic license manager. Each manager is stored by its setter and returned by its property, and
 * stays null until set. A later call to a setter replaces the earlier value. Named services come
 * from the base container.
 */
using RentaZo.Common.Framework.Services;
using RentaZo.Common.Interfaces;
using RentaZo.Common.PerformanceCounters;

namespace RentaZo.Common.Framework
{
  public class ServerServiceManager : ServiceContainer
  {
    /// <summary>
    /// Created by the static initializer, and the private constructor means this is the only
    /// instance.
    /// </summary>
    private static ServerServiceManager theInstance = new ServerServiceManager();

    private IPerformanceCounterManager performanceCounterManager;
    private IDynamicLicenseManager dynamicLicenseManager;

    public static ServerServiceManager Instance => theInstance;

    private ServerServiceManager()
    {
    }

    public void SetPerformanceCounterManager(IPerformanceCounterManager performanceCounterManager)
    {
      this.performanceCounterManager = performanceCounterManager;
    }

    public void SetDynamicLicenseManager(IDynamicLicenseManager dynamicLicenseManager)
    {
      this.dynamicLicenseManager = dynamicLicenseManager;
    }

    public IPerformanceCounterManager PerformanceCounterManager => performanceCounterManager;
    public IDynamicLicenseManager DynamicLicenseManager => dynamicLicenseManager;
  }
}
