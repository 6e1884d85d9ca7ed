/*
 * Lazily builds and caches one LTChannelFactory for a service interface and attaches an
 * LTCallMessageInspector configured with the providers given at construction. The first
 * constructor uses the address from the endpoint configuration and a caller-supplied user-agent
 * provider. The second uses DefaultLTUserAgentProvider and, unless an address is passed, resolves
 * one from LTUrlRepository for the given service endpoint the first time the factory is requested.
 * After the first access, the same factory is returned for the lifetime of the provider.
 */
using System;

namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    /// <summary>
    /// General provider generating a channel factory for calling WCF services
    /// protected by authentication and authorization mechanisms (i.e. using JWT tokens).
    /// </summary>
    /// <typeparam name="T">The WCF service interface.</typeparam>
    public class LTChannelFactoryProvider<T>
    {
        private LTChannelFactory<T> channelFactory;
        private readonly string endpointConfigName;
        private readonly IRentazoServerLTIdProvider rentazoServerLtIdProvider;
        private readonly IUserLTIdProvider ltIdProvider;
        private readonly ILTUserAgentProvider ltUserAgentProvider;
        private readonly LTServiceEndpoints? serviceEndpoint;
        private string remoteAddress;

        /// <summary>
        /// Determines if the channel factory expects and is ready to provide
        /// authentication details: e.g. JWT token, authorization key.
        /// </summary>
        private bool authenticationNeeded;
        
        /// <summary>
        /// Serialises creation of channelFactory so that concurrent first calls build only one
        /// factory.
        /// </summary>
        private object syncRoot = new object();

        public LTChannelFactoryProvider(string endpointConfigName, bool authenticationNeeded, IRentazoServerLTIdProvider rentazoServerLtIdProvider, IUserLTIdProvider ltIdProvider, ILTUserAgentProvider ltUserAgentProvider)
        {
            // Only this constructor checks for a null argument; the id providers may be null, in
            // which case the inspector adds no id headers.
            if(ltUserAgentProvider == null)
            {
                throw new ArgumentException(@"ltUserAgentProvider cannot be null.");
            }
            this.authenticationNeeded = authenticationNeeded;
            this.endpointConfigName = endpointConfigName;
            this.rentazoServerLtIdProvider = rentazoServerLtIdProvider;
            this.ltIdProvider = ltIdProvider;
            this.ltUserAgentProvider = ltUserAgentProvider;
        }

        /// <summary>
        /// Leaving remoteAddress null or empty defers the address lookup until ChannelFactory is
        /// first read.
        /// </summary>
        public LTChannelFactoryProvider(string endpointConfigName, bool authenticationNeeded, IRentazoServerLTIdProvider rentazoServerLtIdProvider, IUserLTIdProvider ltIdProvider, LTServiceEndpoints serviceEndpoint, string remoteAddress = null)
        {
            this.authenticationNeeded = authenticationNeeded;
            this.endpointConfigName = endpointConfigName;
            this.rentazoServerLtIdProvider = rentazoServerLtIdProvider;
            this.ltIdProvider = ltIdProvider;
            this.serviceEndpoint = serviceEndpoint;
            this.remoteAddress = remoteAddress;
            ltUserAgentProvider = new DefaultLTUserAgentProvider();
        }

        public LTChannelFactory<T> ChannelFactory
        {
            get
            {
                // The first check avoids taking the lock once the factory exists, and the second,
                // inside the lock, stops a thread that waited on the lock from creating another
                // one.
                if (channelFactory == null)
                {
                    lock (syncRoot)
                    {
                        if (channelFactory == null)
                        {
                            LTCallMessageInspector interceptor = new LTCallMessageInspector(authenticationNeeded, ltUserAgentProvider, rentazoServerLtIdProvider, ltIdProvider);
                            LTChannelFactory<T> factory;
                            if (serviceEndpoint.HasValue)
                            {
                                // The looked-up address is written back to the field, so it is
                                // resolved at most once.
                                if (string.IsNullOrEmpty(remoteAddress))
                                {
                                    remoteAddress = LTUrlRepository.Instance.GetRemoteAddress(serviceEndpoint.Value);
                                }
                                // The named argument selects the three-parameter constructor, with
                                // a null reset handler.
                                factory = new LTChannelFactory<T>(endpointConfigName, remoteAddress: remoteAddress);
                            }
                            else
                            {
                                // Two arguments bind to the two-parameter constructor, which keeps
                                // the configured address and passes no reset handler.
                                factory = new LTChannelFactory<T>(endpointConfigName, null);
                            }

                            // The factory is published only after the inspector is attached, so
                            // the returned factory already carries the inspector.
                            factory.Endpoint.Behaviors.Add(interceptor);
                            channelFactory = factory;
                        }
                    }
                }

                return channelFactory;
            }
        }
    }
}
