/*
 * Supplies the product name and version that the telemetry layer asks for through
 * IProductInformationProvider. Both are read straight from ActivationHandler on every call, with
 * nothing cached.
 */
using RentaZo.Common.Activation;
using RentaZo.Telemetry;

namespace RentaZo.Common.Telemetry
{
    public class ActivationHandlerProductInformationProvider : IProductInformationProvider
    {
        public string GetProductName()
        {
            string mainProductName = ActivationHandler.GetMainProductName();
            return mainProductName;
        }

        public string GetProductVersion()
        {
            // The version object is rendered to text with its own ToString each time this is
            // asked.
            string mainProductVersion = ActivationHandler.GetMainProductVersion().ToString();
            return mainProductVersion;
        }
    }
}
