/*
 * Settable action that AbstractApiClient runs on every outgoing HttpRequestMessage before sending.
 */
using System;
using System.Net.Http;

namespace RentaZo.HttpApiClient
{
    public interface IHttpRequestMessageInitActionProvider
    {
        Action<HttpRequestMessage> HttpRequestMessageInitAction { get; set; }
    }
}
