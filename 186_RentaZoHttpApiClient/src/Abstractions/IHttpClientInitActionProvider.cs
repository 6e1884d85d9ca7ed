/*
 * Settable action that AbstractApiClient runs on every HttpClient it creates.
 */
using System;
using System.Net.Http;

namespace RentaZo.HttpApiClient.Abstractions
{
    public interface IHttpClientInitActionProvider
    {
        Action<HttpClient> HttpClientInitAction { get; set; }
    }
}
