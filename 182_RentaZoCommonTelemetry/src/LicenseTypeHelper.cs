/*
 * Maps the strongest activated edition of product type 1 to a short license label for telemetry.
 * The label is empty when activation isn't initialized or no edition is found.
 */
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;

namespace RentaZo.Common.Telemetry
{
    public static class LicenseTypeHelper
    {
        public static string GetLicenseType()
        {
            var edition = ActivationHandler.IsInitialized ? ActivationHandler.GetStrongestEdition(new Product((Product.ProductTypes)1)) : null;
            // Edition types above 3 give "PM" and 3 or below give "TPro"; for example, type 4
            // gives "PM".
            var isProfessionalBool = edition != null && (int)edition.EditionType > 3;

            if (edition == null)
            {
                return "";
            }

            return !isProfessionalBool ? "TPro" : "PM";
        }
    }
}
