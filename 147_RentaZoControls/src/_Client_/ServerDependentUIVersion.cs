/*
 * A layout factory alternative that carries, alongside its control type, the minimum required
 * version given at construction; both are read-only.
 */
using RentaZo.Common;

namespace RentaZo.Controls._Client_
{
    public class ServerDependentUIVersion : LayoutFactoryRuleItem
    {
        public ServerDependentUIVersion(MinRequiredVersion version, System.Type control) : base(control)
        {
            Version = version;
        }

        public MinRequiredVersion Version { get; }
    }
}
