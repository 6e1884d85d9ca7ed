/*
 * Builds Google Cloud Translation v3 and AutoML clients from a service-account JSON string.
 * Without a certificate, the JSON goes straight to the client builder. With a certificate, the
 * gRPC channel uses it for TLS. A per-call interceptor then adds a bearer token taken from the
 * same JSON. Each BuildAsync runs on a pool thread and is awaited by blocking on Result, so
 * callers get a finished client synchronously and build failures arrive wrapped in an
 * AggregateException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.XPath;
using Google.Api.Gax.Grpc;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.AutoML.V1;
using Google.Cloud.Translate.V3;
using Google.LongRunning;
using Grpc.Core;
using Bridarix.Utils;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.GoogleAdvancedMT.Glossaries;
using RentaZo.GoogleAdvancedMT.Models;
using RentaZo.MTInterfaces;
using Newtonsoft.Json;


namespace RentaZo.GoogleAdvancedMT
{
    public static class GoogleAdvancedAuthenticationHelper
    {
        public static TranslationServiceClient GenerateTranslationClient(string credential, string certificate)
        {
            
            // A null or empty certificate skips to the plain JSON-credential path at the end.
            if (!string.IsNullOrEmpty(certificate))
            {
                var credentialData = GoogleCredential.FromJson(credential);

                // The certificate string is passed as PEM root certificates, which the server's
                // TLS certificate must chain to.
                var sslCredentials = new SslCredentials(certificate);
                // The interceptor runs for each call. It requests an access token for that call's
                // service URL and adds it as an Authorization Bearer header.
                var tokenRefreshInterceptor = new AsyncAuthInterceptor(async (context, metadata) =>
                {
                    var token = await ((ITokenAccess)credentialData).GetAccessTokenForRequestAsync(context.ServiceUrl).ConfigureAwait(false);
                    metadata.Add(new Metadata.Entry("Authorization", "Bearer " + token));
                });

                if (sslCredentials != null)
                {
                    // The TLS settings and the per-call token are joined into one channel
                    // credential, so this builder gets no JsonCredentials.
                    var credentials2 = ChannelCredentials.Create(sslCredentials, CallCredentials.FromInterceptor(tokenRefreshInterceptor));

                    // Running BuildAsync inside Task.Run keeps its continuations off the caller's
                    // synchronization context, so blocking on Result from a UI thread does not
                    // wait on itself.
                    return Task.Run(() =>
                    {
                        var builder = new TranslationServiceClientBuilder
                        {
                            ChannelCredentials = credentials2,
                        };
                        return builder.BuildAsync();
                    }).Result;
                }

            }
            // Default path: the builder reads the service-account JSON itself.
            return Task.Run(() => {
                var builder = new TranslationServiceClientBuilder
                {
                    JsonCredentials = credential
                };
                return builder.BuildAsync();
            }).Result;
        }

        /// <summary>
        /// Same construction as GenerateTranslationClient, producing an AutoML client instead.
        /// </summary>
        public static AutoMlClient GenerateAutoMlClient(string credential, string certificate)
        {
            
            if (!string.IsNullOrEmpty(certificate))
            {
                var credentialData = GoogleCredential.FromJson(credential);

                var sslCredentials = new SslCredentials(certificate);
                var tokenRefreshInterceptor = new AsyncAuthInterceptor(async (context, metadata) =>
                {
                    var token = await ((ITokenAccess)credentialData).GetAccessTokenForRequestAsync(context.ServiceUrl).ConfigureAwait(false);
                    metadata.Add(new Metadata.Entry("Authorization", "Bearer " + token));
                });

                if (sslCredentials != null)
                {
                    var credentials2 = ChannelCredentials.Create(sslCredentials, CallCredentials.FromInterceptor(tokenRefreshInterceptor));

                    return Task.Run(() =>
                    {
                        var builder = new AutoMlClientBuilder
                        {
                            ChannelCredentials = credentials2,
                        };
                        return builder.BuildAsync();
                    }).Result;
                }
            }
            
            return Task.Run(() => {
                var builder = new AutoMlClientBuilder
                {
                    JsonCredentials = credential
                };
                return builder.BuildAsync();
            }).Result;
            
        }
    }
}
