/*
 * Holds the server-side singleton service container, created at type initialization, plus two
 * fixed slots for the performance counter manager and the dynamic license manager. Each slot is
 * filled by its Set method and read back unchanged, and it stays null until set.
 */
using RentaZo.Common.Framework.Services;
using RentaZo.Common.Interfaces;
using RentaZo.Common.PerformanceCounters;

namespace RentaZo.Common.Framework
{
    public class ServerServiceManager : ServiceContainer
    {
        private static ServerServiceManager theInstance = new ServerServiceManager();
        private IPerformanceCounterManager performanceCounterManager;
        private IDynamicLicenseManager dynamicLicenseManager;

        public static ServerServiceManager Instance { get { return theInstance; } }

        private ServerServiceManager()
        {
        }

        /// <summary>
        /// Overwrites any earlier manager; no lock is taken.
        /// </summary>
        public void SetPerformanceCounterManager(IPerformanceCounterManager performanceCounterManager)
        {
            this.performanceCounterManager = performanceCounterManager;
        }

        public void SetDynamicLicenseManager(IDynamicLicenseManager dynamicLicenseManager)
        {
            this.dynamicLicenseManager = dynamicLicenseManager;
        }

        public IPerformanceCounterManager PerformanceCounterManager { get { return performanceCounterManager; } }

        public IDynamicLicenseManager DynamicLicenseManager { get { return dynamicLicenseManager; } }
    }
}
