using System.ServiceModel;
using System.ServiceModel.Description;

namespace RentaZo.Security.Server.WCF
{
    public static class WcfServiceBehaviorHelper
    {
        /// <summary>
        /// This is a helper method, so we don't need to add new dependency to Bridarix.Utils.Server only because of these properties.
        /// </summary>
        public static void ApplyServiceBehavior(ServiceHost host, ConcurrencyMode? concurrencyMode, InstanceContextMode? instanceContextMode, bool useSynchronizationContext)
        {
            // Assumes the host description contains a ServiceBehaviorAttribute; otherwise Find
            // returns null and the assignments below throw.
            var serviceBehaviour = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            if (concurrencyMode.HasValue)
            {
                serviceBehaviour.ConcurrencyMode = concurrencyMode.Value;
            }
            if (instanceContextMode.HasValue)
            {
                serviceBehaviour.InstanceContextMode = instanceContextMode.Value;
            }
            // Unlike the nullable settings, this one is always overwritten.
            serviceBehaviour.UseSynchronizationContext = useSynchronizationContext;
        }
    }
}
