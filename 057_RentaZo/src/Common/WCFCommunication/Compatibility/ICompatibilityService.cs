/*
 * Non-generic part of an HTTP contract client; ServiceProviderExtensions uses the two init actions
 * to set the base address and the request properties.
 */
using Bridarix.Utils.WCF.Server;
using System;
using System.Net.Http;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public interface ICompatibilityService
    {
        ContractWithAddress ContractWithAddress { get; }

        void SetHttpClientInitAction(Action<HttpClient> initHttpClientAction);

        void SetHttpRequestMessageInitAction(Action<HttpRequestMessage> initHttpRequestMessageAction);

        Type GetServiceContractType();
    }
}
