/*
 * Reports whether license expiry should be hidden, using the HideExpiry flag of the shared
 * CustomConfig instance.
 */
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;

namespace RentaZo.ActivatorGUI
{
    public class HideExpiryConfig : IHideExpiryConfig
    {
        public bool ShouldHideExpiry() => ConfigBase<CustomConfig>.Instance.HideExpiry;
    }
}
