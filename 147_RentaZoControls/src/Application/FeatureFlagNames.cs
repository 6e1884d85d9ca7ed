/*
 * Names the feature flag key for the remote debugging port.
 */
namespace RentaZo.Controls.Application
{
    public class FeatureFlagNames
    {
        public static readonly string RemoteDebuggingPortEnabled = "RemoteDebuggingPortEnabled";
    }
}
