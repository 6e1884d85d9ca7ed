/*
 * Builds the remoting pieces a server needs: a GenuineChannels TCP channel configured from a
 * ChannelConfiguration, plus server-side and client-side formatter sink providers for binary or
 * SOAP. CreateChannel checks its arguments, gathers the channel properties into a ListDictionary
 * and hands them, together with the sink providers already set on the configuration, to the
 * channel constructor. The connect timeout comes from the ServerConfig singleton, while the
 * invocation timeout comes from the caller.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using System.Collections.Specialized;
using Belikov.GenuineChannels.GenuineTcp;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ServerConfig;

namespace RentaZo.Networking.Common.Remoting
{
    public class ServerRemotingHelper
    {
        public static IChannel CreateChannel(ChannelConfiguration channelConfiguration, int timeOutSec, int channelNum)
        {
            if (timeOutSec <= 0)
            {
                throw new ArgumentException("timeOutSec should be greater than 0");
            }

            if (channelNum < 0 || channelNum > 1)
            {
                throw new ArgumentException("channelNum constraint:  0 <= channelNum <= 1");
            }

            ListDictionary di = new ListDictionary();

            // Channel 0 gets priority 1 and channel 1 gets priority 0, so the first channel ranks
            // higher when both are registered.
            int p = 1 - channelNum;
            di.Add("priority", p);

            // The interface and port keys are added only when configured; otherwise they stay
            // absent and the channel uses its own defaults.
            if (channelConfiguration.IPAddress != null)
            {
                di.Add("interface", channelConfiguration.IPAddress);
            }

            if (channelConfiguration.UsePort)
            {
                di.Add("port", channelConfiguration.Port);
            }

            // Both timeouts are given in milliseconds, so a timeOutSec of 30 becomes 30000.
            di["InvocationTimeout"] = timeOutSec * 1000;
            di["ConnectTimeout"] = ServerConfig.ServerConfig.Instance.RemotingShortTimeoutSec * 1000;

            // Only channel 1 gets an explicit name, gtcp1, while channel 0 gets no name key, which
            // keeps two channels from sharing a name when registered together.
            if (channelNum > 0)
            {
                di["name"] = "gtcp" + channelNum.ToString();
            }

            if (channelConfiguration.ChannelType == RemotingChannelType.Tcp)
            {
                GenuineTcpChannel gtcpChannel = new GenuineTcpChannel(di, channelConfiguration.ClientChannelSinkProvider, channelConfiguration.ServerChannelSinkProvider);
                return gtcpChannel;
            }

            throw new NotSupportedException("Currently only TCP channel is supported");
        }

        /// <summary>
        /// Create the server-side formatter sink privider.
        /// </summary>
        public static IServerFormatterSinkProvider CreateServerFormatterSinkProvider(RemotingFormatterType formatterType)
        {
            switch (formatterType)
            {
                case RemotingFormatterType.Binary:
                    BinaryServerFormatterSinkProvider binProvder = new BinaryServerFormatterSinkProvider();
                    binProvder.TypeFilterLevel = TypeFilterLevel.Full;
                    return binProvder;


                case RemotingFormatterType.Soap:
                    SoapServerFormatterSinkProvider soapProvider = new SoapServerFormatterSinkProvider();
                    soapProvider.TypeFilterLevel = TypeFilterLevel.Full;
                    return soapProvider;
                // An unknown formatter type yields null here, unlike the client-side method, which
                // falls back to binary; callers must handle null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Create the client-side formatter sink privider.
        /// </summary>
        public static IClientFormatterSinkProvider CreateClientFormatterSinkProvider(RemotingFormatterType formatterType)
        {
            switch (formatterType)
            {
                case RemotingFormatterType.Binary:
                    BinaryClientFormatterSinkProvider binProvider = new BinaryClientFormatterSinkProvider();

                    return binProvider;

                case RemotingFormatterType.Soap:
                    SoapClientFormatterSinkProvider soapProvider = new SoapClientFormatterSinkProvider();

                    return soapProvider;

                default:
                    // always fall back to binary
                    return new BinaryClientFormatterSinkProvider();
            }
        }
    }
}
