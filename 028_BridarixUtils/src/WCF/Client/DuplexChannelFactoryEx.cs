/*
 * A duplex channel factory that lifts the DataContractSerializer item limit on every contract
 * operation. It does this to the endpoint description it builds, so channels from this factory
 * accept object graphs of any item count.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel;

namespace Bridarix.Utils.WCF.Client
{
    public class DuplexChannelFactoryEx<T> : DuplexChannelFactory<T>
    {
        public DuplexChannelFactoryEx(InstanceContext instanceContext, Binding binding, EndpointAddress remoteAddress)
            : base(instanceContext, binding, remoteAddress)
        {
        }

        protected override ServiceEndpoint CreateDescription()
        {
            var endpoint = base.CreateDescription();
            foreach (var op in endpoint.Contract.Operations)
            {
                // Operations without this behavior keep their own serializer settings.
                var srzBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (srzBehavior != null)
                {
                    // Unlimited obj graph size is actually restricted by `MaxReceivedMessageSize` in `CustomBinding`
                    srzBehavior.MaxItemsInObjectGraph = int.MaxValue;
                }
            }

            return endpoint;
        }
    }
}
