/*
 * Duplex counterpart of MqChannelFactoryEx. It passes the InstanceContext that hosts callbacks to
 * the base factory. While creating the endpoint description, it gives every contract operation the
 * shared data contract surrogate and the common fault contracts.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Runtime.Serialization;

using Bridarix.Utils.WCF.Client;
using RentaZo.Security.WCF;

namespace RentaZo.Security.Client.WCF
{
    internal class MqDuplexChannelFactoryEx<T> : DuplexChannelFactoryEx<T>
    {
        public MqDuplexChannelFactoryEx(InstanceContext instanceContext, Binding binding, EndpointAddress remoteAddress)
            : base(instanceContext, binding, remoteAddress)
        {
        }

        protected override ServiceEndpoint CreateDescription()
        {
            var description = base.CreateDescription();

            foreach (var op in description.Contract.Operations)
            {
                var dcsOB = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                dcsOB.DataContractSurrogate = TheDataContractSurrogate.Instance as IDataContractSurrogate;

                FaultHelper.AddCommonFaultContracts(op);
            }

            return description;
        }
    }
}
