using Bridarix.Utils;

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Holds an optional override of the activator server base address, read through ConfigBase.
    /// </summary>
    public class DevActivatorConfig : ConfigBase<DevActivatorConfig>
    {
        public string ActivatorServerUrl;
    }
}
