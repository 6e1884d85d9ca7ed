/*
 * Supplies the product version by reading the activation handler's main product version once, at
 * construction, and returning that cached value on every later call.
 */
using System;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;

namespace RentaZo.Desktop.Client.QuaroRex
{
    public class ActivationHandlerProductVersionProvider : IProductVersionProvider
    {
        private readonly RentaZoVersion version;

        public ActivationHandlerProductVersionProvider()
        {
            // The handler must be initialized first; otherwise no provider is built.
            if (!ActivationHandler.IsInitialized)
            {
                throw new InvalidOperationException(
                    $"{nameof(ActivationHandler)} must be initialized before creating an instance of {nameof(ActivationHandlerProductVersionProvider)} or use another method to get the current version.");
            }

            this.version = ActivationHandler.GetMainProductVersion();
        }

        public RentaZoVersion GetVersion() => this.version;
    }
}
