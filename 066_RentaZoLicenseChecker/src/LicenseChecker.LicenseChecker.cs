/*
 * Decides whether locally held licenses cover the version being installed and builds a display
 * name for the best licensed version. Initialize must be called exactly once before Instance is
 * read: reading Instance earlier throws, and a second Initialize also throws. TryCheckLicenses
 * scans the activator's valid licenses for the highest unexpired client version, names it through
 * getVersionName, and compares it with the version being installed.
 */
using System;
using RentaZo.Activator.Common;
using RentaZo.Activator;
using Microsoft.Win32;
using Bridarix.Utils;

namespace RentaZo.LicenseChecker
{
    class LicenseChecker
    {
        private static LicenseChecker instance = null;

        public static LicenseChecker Instance { get { return getInstance(); } }

        private readonly Activator.Activator activator;
        private readonly RentaZoVersion versionBeingInstalled;
        
        private LicenseChecker(Activator.Activator activator, RentaZoVersion versionBeingInstalled)
        {
            this.activator = activator;
            this.versionBeingInstalled = versionBeingInstalled;
        }


        public static void Initialize(Activator.Activator activator, RentaZoVersion versionBeingInstalled)
        {
            if (instance != null)
                throw new Exception("The singleton instance has already been initialized.");

            instance = new LicenseChecker(activator, versionBeingInstalled);
        }


        private static LicenseChecker getInstance()
        {
            if (instance == null)
                throw new Exception("Singleton instance has not been initialized yet.");

            return instance;
        }


        /// <summary>
        /// Verifies locally available licenses.
        /// </summary>
        public bool TryCheckLicenses(out bool licenseAvaibale, out string eligibleVersionName)
        {
            licenseAvaibale = false;
            eligibleVersionName = null;

            try
            {
                // The best version starts at 0.0.0 and is replaced by each unexpired client
                // license that passes IsPointVersionGratherThan against the current best. If no
                // license qualifies it stays 0.0.0, and getVersionName then returns the n/a name.
                RentaZoVersion eligibleVersion = new RentaZoVersion(0, 0, 0);

                LicenseInfo[] licenseInfos = activator.GetValidLicenses();
                foreach (var license in licenseInfos)
                {
                    if (license.LicProduct.ProductType != Product.ProductTypes.Client)
                        continue;

                    if (!license.LicVersion.IsPointVersionGratherThan(eligibleVersion))
                        continue;

                    if (license.LicExpiry.HasValue && license.LicExpiry <= DateTime.UtcNow)
                        continue;

                    eligibleVersion = license.LicVersion;
                }

                eligibleVersionName = getVersionName(eligibleVersion);

                // The result is true when the version being installed is, by point version, not
                // above the best licensed one. Otherwise licenseAvaibale keeps the false value set
                // at the start.
                if (versionBeingInstalled.IsPointVersionEqualOrLessThan(eligibleVersion))
                    licenseAvaibale = true;

                return true;
            }
            catch
            {
                // False means the check itself failed, not that no license exists. licenseAvaibale
                // is false, but eligibleVersionName may already be set if the exception came after
                // the name lookup.
                return false;
            }
        }


        private string getVersionName(RentaZoVersion version)
        {
            string fallbackVersionName;

            // The version that grants a zero version only has licenses for products 'rentaZo Server' and 'rentaZo Trados Server'.
            if (version.IsSameVersion(new RentaZoVersion(0, 0, 0)))
                return "rentaZo (n/a)";


            // Versions below 7.8.0 always use this generated name, so 7.5.x gives "rentaZo 7.5".
            fallbackVersionName = string.Format("rentaZo {0}.{1}", version.Major, version.Minor);

            if (version.IsPointVersionLessThan(new RentaZoVersion(7, 8, 0)))
                return fallbackVersionName;

            // For 7.8.0 and above, a registry value overrides the generated name when it exists.
            // The value's name ends in the major and minor digits run together, so 7.8 looks up a
            // name ending in 78.
            RegistryKey key = RegistryHelper.OpenSoftwareBridarix();

            object nameObj = key.GetValue(string.Format("MemoQSWName{0}{1}", version.Major, version.Minor));
            if (nameObj != null)
                 return nameObj.ToString();

            return fallbackVersionName;
        }
    }
}
