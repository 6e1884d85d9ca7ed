namespace Bridarix.Utils.WCF.Client;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

/// <summary>
/// The request/reply counterpart of DuplexChannelFactoryEx: policies derive from it to adjust the endpoint description.
/// </summary>
public class ChannelFactoryEx<T> : ChannelFactory<T>
{
    public ChannelFactoryEx(Binding binding, EndpointAddress remoteAddress)
        : base(binding, remoteAddress)
    {}

    protected override ServiceEndpoint CreateDescription()
    {
        var se = base.CreateDescription();

        foreach (var operation in se.Contract.Operations)
        {
            var serializer = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
            // Mono's contract description leaves out the serializer behavior that .NET gives each operation (its policies set it up):
            // added as .NET adds it.
            if (serializer == null && operation.Behaviors.Find<XmlSerializerOperationBehavior>() == null)
                operation.Behaviors.Add(serializer = new DataContractSerializerOperationBehavior(operation));

            if (serializer != null)
            {
                // Same limit as on duplex clients, so large replies are not rejected.
                serializer.MaxItemsInObjectGraph = int.MaxValue;
            }
        }

        return se;
    }
}
