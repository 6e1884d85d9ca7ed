/*
 * Logs server-side WCF errors and turns any exception that isn't already a FaultException into a
 * FaultException carrying an MqFaultDetail. Added as a service behavior, ApplyDispatchBehavior
 * registers the single shared instance as an error handler on every channel dispatcher of the
 * host. WCF then calls ProvideFault to build the reply fault and HandleError afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Bridarix.Utils.Application;
using ExceptionHandler = Bridarix.Utils.Application.ExceptionHandler;
using RentaZo.Security.WCF;
using System.Runtime.Serialization;

namespace RentaZo.Security.Server.WCF
{
    public class WcfServerExceptionHandler : IErrorHandler, IServiceBehavior
    {
        public static readonly WcfServerExceptionHandler Instance = new WcfServerExceptionHandler();
        private WcfServerExceptionHandler()
        {
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message msg)
        {
            // Each error is logged first, whether or not it is replaced below.
            ExceptionHandler.Instance.ProcessException(error, "<Unknown>", UserNameForThread.Current, true);
            if (error is FaultException)
            {
                // already FaultException, no need to handle here
                return;
            }
            else
            {
                // The reply message is replaced by one built from the wrapped fault, using the
                // fault exception's Action and the caller's message version.
                var mqFaultDetail = new MqFaultDetail(error);

                var newFaultException = new FaultException<MqFaultDetail>(mqFaultDetail);

                var messageFault = newFaultException.CreateMessageFault();
                msg = Message.CreateMessage(version, messageFault, newFaultException.Action);
            }
        }

        public bool HandleError(Exception error)
        {
            // Only errors whose inner exception is a SerializationException are logged here.
            // Returning false reports the error as not handled, so WCF's default handling still
            // applies.
            if (error.InnerException is SerializationException)
                ExceptionHandler.Instance.ProcessException(error, "<Unknown>", UserNameForThread.Current, true);
            return false;
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, 
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (var channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                // The cast throws InvalidCastException if the host holds a dispatcher that isn't a
                // ChannelDispatcher.
                var channelDispatcher = (ChannelDispatcher)channelDispatcherBase;
                channelDispatcher.ErrorHandlers.Add(this);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
