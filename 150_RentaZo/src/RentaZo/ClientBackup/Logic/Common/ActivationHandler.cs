/*
 * Reports the main product version by handing the call to the shared activation handler.
 */
using RentaZo.Common.ResFx;

namespace RentaZo.ClientBackup.Logic.Common
{
    using RentaZo.Activator.Common;
    using RentaZo.Common.Activation;

    public class ActivationHandler : IActivationHandler
    {
        public RentaZoVersion GetMainProductVersion() => global::RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion();
    }
}
