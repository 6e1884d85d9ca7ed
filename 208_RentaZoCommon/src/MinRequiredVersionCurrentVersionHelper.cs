/*
 * Keeps one process-wide RentaZo version. It is either set once through Init or fetched from the
 * activation handler on the first read of CurrentRentaZoVersion, and once cached it is never
 * replaced.
 */
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;

namespace RentaZo.Common
{
    public class MinRequiredVersionCurrentVersionHelper
    {
        /// <summary>
        /// Null means not yet set, which is what triggers the lazy fetch in the getter.
        /// </summary>
        private static RentaZoVersion currentRentaZoVersion;
        public static RentaZoVersion CurrentRentaZoVersion
        {
            get
            {
                if (currentRentaZoVersion == null)
                {
                    initToActivatorVersion();
                }
                return currentRentaZoVersion;
            }
        }

        private static void initToActivatorVersion()
        {
            if (!Activation.ActivationHandler.IsInitialized)
            {
                throw new System.InvalidOperationException("Activator not available in current context; use static Init method to set version.");
            }
            // If this yields null, the field stays null and the next read asks the activation
            // handler again.
            currentRentaZoVersion = Activation.ActivationHandler.GetMainProductVersion();
        }

        /// <summary>
        /// Must run before the first read of CurrentRentaZoVersion, because that read caches a
        /// value and a later Init then throws.
        /// </summary>
        public static void Init(RentaZoVersion ver)
        {
            // This check runs before the null check, so passing null after a value is set still
            // reports already set.
            if (currentRentaZoVersion != null)
            {
                throw new System.InvalidOperationException("Version has already been set.");
            }
            if (ver == null)
            {
                throw new System.ArgumentNullException();
            }
            currentRentaZoVersion = ver;
        }
    }
}
