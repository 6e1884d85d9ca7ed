using Bridarix.Utils.WCF;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    internal static class ServiceProviderExtensions
    {
        /// <summary>
        /// Get an ICompatibilityServiceProvider in order to consume API request over Desktop API.
        /// </summary>
        /// <typeparam name="TContract">The WCF contract interface representing a Desktop API request SDK Class.</typeparam>
        /// <param name="serviceProvider">The serviceProvider.</param>
        /// <param name="serverAddress">The server full qualified address without trailing slash.</param>
        /// <param name="clientType">The type of the client.</param>
        /// <param name="messageProperties">Some extra message properties.</param>
        /// <returns>An ICompatibilityServiceProvider.</returns>
        public static TContract GetCompatibilityService<TContract>(
            this IServiceProvider serviceProvider, 
            string serverAddress,
            AuthorizationClientType clientType,
            IReadOnlyDictionary<string, object>? messageProperties = null)
        {
            // Throws if no compatibility service is registered for the contract.
            var httpApiServiceProvider = serviceProvider.GetRequiredService<ICompatibilityService<TContract>>();

            // Set initialization methods, so the HttpClient could be fully configured later.
            httpApiServiceProvider.SetHttpClientInitAction(httpClient =>
                {
                    httpClient.BaseAddress = new Uri(serverAddress);
                });
            httpApiServiceProvider.SetHttpRequestMessageInitAction(message =>
                {
                    AddMessageProperties(messageProperties, clientType, message);
                });

            return httpApiServiceProvider.Service;
        }

        private static void AddMessageProperties(IReadOnlyDictionary<string, object>? messageProperties, AuthorizationClientType clientType, HttpRequestMessage message)
        {
            // Written first, so a caller property with the same key replaces the client type.
            message.Properties["AuthorizationClientType"] = clientType;
            if (messageProperties is not null)
            {
                foreach (var item in messageProperties)
                {
                    message.Properties[item.Key] = item.Value;
                }
            }
        }
    }
}
