/*
 * Channel factories for one-way and duplex contracts that adjust the endpoint description before
 * any channel is built. Every operation's data contract serializer gets the shared surrogate, and
 * each operation gets the common fault contracts from FaultHelper, so requests, replies and faults
 * are serialized the same way on both kinds of channel.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security.WCF;
using ClientGeneric = Bridarix.Utils.WCF.Client;

namespace RentaZo.Security.Client.WCF
{
    internal class MqChannelFactoryEx<T> : ClientGeneric.ChannelFactoryEx<T>
    {
        public MqChannelFactoryEx(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Runs when the base factory builds its endpoint description, so changes here apply to
        /// every channel the factory later opens.
        /// </summary>
        protected override ServiceEndpoint CreateDescription()
        {
            var mqServiceEndpoint = base.CreateDescription();
            foreach (var ep in mqServiceEndpoint.Contract.Operations)
            {
                var dcs = ep.Behaviors.Find<DataContractSerializerOperationBehavior>();

                dcs.DataContractSurrogate = TheDataContractSurrogate.Instance;
                FaultHelper.AddCommonFaultContracts(ep);
            }

            return mqServiceEndpoint;

        }
    }
    internal class MqDuplexChannelFactoryEx<T> : ClientGeneric.DuplexChannelFactoryEx<T>
    {
        public MqDuplexChannelFactoryEx(InstanceContext instanceContext, Binding binding, EndpointAddress remoteAddress) : base(instanceContext, binding, remoteAddress)
        {
        }

        /// <summary>
        /// Same per-operation setup as the one-way factory, so duplex calls serialize the same way.
        /// </summary>
        protected override ServiceEndpoint CreateDescription()
        {
            var mqServiceEndpoint = base.CreateDescription();
            foreach (var ep in mqServiceEndpoint.Contract.Operations)
            {
                var dcs = ep.Behaviors.Find<DataContractSerializerOperationBehavior>();

                dcs.DataContractSurrogate = TheDataContractSurrogate.Instance;
                FaultHelper.AddCommonFaultContracts(ep);
            }

            return mqServiceEndpoint;

        }
    }
}
