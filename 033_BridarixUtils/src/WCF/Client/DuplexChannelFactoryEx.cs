namespace Bridarix.Utils.WCF.Client;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

public class DuplexChannelFactoryEx<T>: DuplexChannelFactory<T>
{
    public DuplexChannelFactoryEx(InstanceContext instanceContext, Binding binding,
		System.ServiceModel.EndpointAddress remoteAddress)
		: base(instanceContext, binding, remoteAddress)
    {}

    protected override ServiceEndpoint CreateDescription()
    {
        var se = base.CreateDescription();

		foreach( var operation in se.Contract.Operations)
        {
            var serializer = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();

            if( serializer != null)
            {
                // Lifts the object-graph size limit for every operation on duplex clients so large
                // replies are not rejected.
                serializer.MaxItemsInObjectGraph = int.MaxValue;
            }
        }

		return se;
    }
}
