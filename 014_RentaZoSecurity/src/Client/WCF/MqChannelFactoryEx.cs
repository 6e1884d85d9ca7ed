/*
 * Channel factory that adjusts the endpoint description while building it. On each contract
 * operation, it sets the shared data contract surrogate on the serializer behavior and adds the
 * common fault contracts. Channels created from this factory then serialize and fault with those
 * settings.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Runtime.Serialization;

using Bridarix.Utils.WCF.Client;

namespace RentaZo.Security.Client.WCF
{
    /// <summary>
    /// Factory for services, to be used exclusively with RentaZo's endpoints.
    /// </summary>
    internal class MqChannelFactoryEx<T> : ChannelFactoryEx<T>
    {
        public MqChannelFactoryEx(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        protected override ServiceEndpoint CreateDescription()
        {
            var description = base.CreateDescription();

            foreach (var op in description.Contract.Operations)
            {
                var dcsOB = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                dcsOB.DataContractSurrogate =
                    RentaZo.Security.WCF.TheDataContractSurrogate.Instance as IDataContractSurrogate;

                RentaZo.Security.WCF.FaultHelper.AddCommonFaultContracts(op);
            }

            return description;
        }
    }
}
