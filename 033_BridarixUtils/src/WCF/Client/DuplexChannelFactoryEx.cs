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
            // Mono's contract description leaves out the serializer behavior that .NET gives each operation (its policies set it up):
            // added as .NET adds it.
            if (serializer == null && operation.Behaviors.Find<XmlSerializerOperationBehavior>() == null)
                operation.Behaviors.Add(serializer = new DataContractSerializerOperationBehavior(operation));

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
