/*
 * Supplies the single process-wide pool of PowerPoint applications, built on the shared Office
 * application pool base class. The factory below creates a new interop application and hands it
 * back already wrapped. That is the type PowerPointComAppHolder.EnsureApp casts the pool's result
 * to.
 */
using Bridarix.Utils;

namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class PowerPointApplicationPool : RentaZo.DocConverterFramework.Sdk.OfficeApplicationPool
    {
        private static PowerPointApplicationPool _instance;
        private static readonly object _instanceLock = new object();
        /// <summary>
        /// Lazy creation under a lock, so only one pool is built.
        /// </summary>
        public static PowerPointApplicationPool Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    // The check runs inside the lock, so two threads reading Instance at once
                    // cannot both build a pool.
                    if (_instance == null)
                    {
                        _instance = new PowerPointApplicationPool();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get a pool; it passes the name "powerpnt" to the
        /// base pool.
        /// </summary>
        private PowerPointApplicationPool() : base("powerpnt")
        {
        }

        protected override object createOfficeApplicationClass()
        {
            return new ApplicationClassWrapper(new MsPPT9.Interop.ApplicationClass());
        }
    }
}
