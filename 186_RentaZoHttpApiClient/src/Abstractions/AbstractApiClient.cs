/*
 * Shared HTTP plumbing for clients that differ only in wire format: a subclass supplies a named
 * factory client and a Serialize/Deserialize pair, and every public verb method ends in the one
 * private SendAsync. Short overloads pass null for the arguments they lack down to the fullest
 * overload. That overload expands the URL template with AddUrlParams, logs it at trace level,
 * serializes any body and sends. Typed results are read through DeserializeFromStreamAsync while
 * the response is still alive, and the response is disposed afterwards. The two init-action
 * properties are instance state applied to each request, while downloads hand the open body stream
 * to the caller.
 */
using RentaZo.HttpApiClient.Common;
using RentaZo.HttpApiClient.Models;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace RentaZo.HttpApiClient.Abstractions
{
    /// <summary>
    /// Abstract so that each concrete client fixes both the wire format and the named HttpClient
    /// configuration its requests go through.
    /// </summary>
    public abstract class AbstractApiClient : IApiClient
    {
        /// <summary>
        /// Asked for a new HttpClient on every request, so header changes made to a client in
        /// SendAsync stay with that one call.
        /// </summary>
        private readonly IHttpClientFactory httpClientFactory;
        /// <summary>
        /// Created with the base class as its category, so trace output from every subclass is
        /// logged under the same category.
        /// </summary>
        private readonly ILogger<AbstractApiClient> logger;

        /// <summary>
        /// Name handed to IHttpClientFactory.CreateClient on each send, so the base address and
        /// handlers registered under it apply to every call; relative URLs given to the verb
        /// methods resolve against that base address.
        /// </summary>
        protected abstract string ClientName { get; }

        /// <summary>
        /// Turns a request body into HttpContent for POST and PUT; the POST overloads without a
        /// body pass null here, so implementations must accept null.
        /// </summary>
        protected abstract HttpContent Serialize(object obj);

        /// <summary>
        /// Reads a T from the response body; DeserializeFromStreamAsync disposes the stream
        /// afterwards, so implementations need not keep it open.
        /// </summary>
        protected abstract T Deserialize<T>(Stream stream);

        protected AbstractApiClient(IHttpClientFactory httpClientFactory, ILoggerFactory loggerFactory)
        {
            this.httpClientFactory = httpClientFactory;
            this.logger = loggerFactory.CreateLogger<AbstractApiClient>();
        }

        /// <summary>
        /// This and the other shorter overloads pass null for each missing argument, and
        /// AddUrlParams leaves the URL unchanged for null path variables or query parameters.
        /// </summary>
        public async Task<T> GetAsync<T>(string apiUrl)
        {
            return await GetAsync<T>(apiUrl, pathVariables: null);
        }

        public async Task<T> GetAsync<T>(string apiUrl, object pathVariables)
        {
            return await GetAsync<T>(apiUrl, pathVariables, queryParams: null);
        }

        /// <summary>
        /// Virtual so a subclass can change GET handling in one place, because the shorter GetAsync
        /// overloads reach this one through virtual dispatch. A non-success status throws inside
        /// SendAsync before anything is deserialized.
        /// </summary>
        public virtual async Task<T> GetAsync<T>(string apiUrl, object pathVariables, object queryParams)
        {
            var url = apiUrl.AddUrlParams(pathVariables, queryParams);
            logger.LogTrace("GetAsync - Request path: {ApiUrl}", url);            

            // The using disposes the response only after DeserializeFromStreamAsync has finished
            // reading its content.
            using var response = await SendAsync(url, HttpMethod.Get);
            return await DeserializeFromStreamAsync<T>(response);
        }

        public async Task<T> PostAsync<T>(string apiUrl)
        {
            return await PostAsync<T>(apiUrl, postObject: null);
        }

        public async Task<T> PostAsync<T>(string apiUrl, object postObject)
        {
            return await PostAsync<T>(apiUrl, postObject, pathVariables: null);
        }

        public async Task<T> PostAsync<T>(string apiUrl, object postObject, object pathVariables)
        {
            return await PostAsync<T>(apiUrl, postObject, pathVariables, queryParams: null);
        }

        public async Task<T> PostAsync<T>(string apiUrl, object postObject, object pathVariables, object queryParams)
        {
            return await PostAsync<T>(apiUrl, postObject, pathVariables, queryParams, perRequestAction: null);
        }

        /// <summary>
        /// The fullest typed POST; perRequestAction runs after HttpRequestMessageInitAction, so its
        /// changes to the request take precedence for this call only.
        /// </summary>
        public async Task<T> PostAsync<T>(string apiUrl, object postObject, object pathVariables, object queryParams, Action<HttpRequestMessage> perRequestAction)
        {
            using var response = await PostInternalAsync(apiUrl, postObject, pathVariables, queryParams, perRequestAction).ConfigureAwait(false);
            return await DeserializeFromStreamAsync<T>(response);
        }

        public async Task PostAsync(string apiUrl)
        {
            await PostAsync(apiUrl, postObject: null);
        }

        public async Task PostAsync(string apiUrl, object postObject)
        {
            await PostAsync(apiUrl, postObject, pathVariables: null);
        }

        public async Task PostAsync(string apiUrl, object postObject, object pathVariables)
        {
            await PostAsync(apiUrl, postObject, pathVariables, queryParams: null);
        }

        public async Task PostAsync(string apiUrl, object postObject, object pathVariables, object queryParams)
        {
            await PostAsync(apiUrl, postObject, pathVariables, queryParams, perRequestAction: null);
        }

        public async Task PostAsync(string apiUrl, object postObject, object pathVariables, object queryParams, Action<HttpRequestMessage> perRequestAction)
        {
            // The response is disposed once the call completes in this void overload.
            using var response = await PostInternalAsync(apiUrl, postObject, pathVariables, queryParams, perRequestAction);
        }

        /// <summary>
        /// Shared by both POST families: expands the URL, serializes the body (null included) and
        /// returns the unread response, leaving its disposal to the caller.
        /// </summary>
        private async Task<HttpResponseMessage> PostInternalAsync(string apiUrl, object postObject, object pathVariables, object queryParams, Action<HttpRequestMessage> perRequestAction = null)
        {
            var url = apiUrl.AddUrlParams(pathVariables, queryParams);
            logger.LogTrace("PostAsync - Request path: {ApiUrl}", url);
            var content = Serialize(postObject);

            return await SendAsync(url, HttpMethod.Post, content, perRequestAction: perRequestAction);
        }

        public async Task<T> PutAsync<T>(string apiUrl, object putObject)
        {
            return await PutAsync<T>(apiUrl, putObject, pathVariables: null);
        }

        public async Task<T> PutAsync<T>(string apiUrl, object putObject, object pathVariables)
        {
            return await PutAsync<T>(apiUrl, putObject, pathVariables, queryParams: null);
        }

        public async Task<T> PutAsync<T>(string apiUrl, object putObject, object pathVariables, object queryParams)
        {
            using var response = await PutInternalAsync(apiUrl, putObject, pathVariables, queryParams);
            return await DeserializeFromStreamAsync<T>(response);
        }

        public async Task PutAsync(string apiUrl, object putObject)
        {
            await PutAsync(apiUrl, putObject, pathVariables: null);
        }

        public async Task PutAsync(string apiUrl, object putObject, object pathVariables)
        {
            await PutAsync(apiUrl, putObject, pathVariables, queryParams: null);
        }

        public async Task PutAsync(string apiUrl, object putObject, object pathVariables, object queryParams)
        {
            using var response = await PutInternalAsync(apiUrl, putObject, pathVariables, queryParams);
        }

        /// <summary>
        /// Same steps as PostInternalAsync but with the PUT method and no per-request action.
        /// </summary>
        private async Task<HttpResponseMessage> PutInternalAsync(string apiUrl, object putObject, object pathVariables, object queryParams)
        {
            var url = apiUrl.AddUrlParams(pathVariables, queryParams);
            logger.LogTrace("PutAsync - Request path: {ApiUrl}", url);
            var content = Serialize(putObject);

            return await SendAsync(url, HttpMethod.Put, content);
        }

        public async Task DeleteAsync(string apiUrl)
        {
            await DeleteAsync(apiUrl, pathVariables: null);
        }

        public async Task DeleteAsync(string apiUrl, object pathVariables)
        {
            await DeleteAsync(apiUrl, pathVariables, queryParams: null);
        }
        /// <summary>
        /// Virtual for the same reason as the full GetAsync, since the shorter DeleteAsync
        /// overloads dispatch through it.
        /// </summary>
        public virtual async Task DeleteAsync(string apiUrl, object pathVariables, object queryParams)
        {
            var url = apiUrl.AddUrlParams(pathVariables, queryParams);
            logger.LogTrace("DeleteAsync - Request path: {ApiUrl}", url);

            // The response to DELETE is discarded and disposed.
            using var response = await SendAsync(url, HttpMethod.Delete);
        }

        /// <summary>
        /// The single send path, and its order matters: the per-call client action runs before
        /// HttpClientInitAction, then the content is attached, then HttpRequestMessageInitAction
        /// and finally perRequestAction run, so each later action sees what earlier ones set.
        /// Unless skipEnsureSuccessStatusCode is true, any status outside 200-299 throws
        /// HttpRequestException and the caller gets no response. With the default
        /// ResponseContentRead the body is fully buffered before the task completes, while
        /// ResponseHeadersRead returns as soon as the headers arrive.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(
            string apiPath,
            HttpMethod httpMethod,
            HttpContent content = null,
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
            Action<HttpClient> additionalClientInitAction = null,
            bool skipEnsureSuccessStatusCode = false,
            Action<HttpRequestMessage> perRequestAction = null)
        {
            var client = httpClientFactory.CreateClient(ClientName);
            additionalClientInitAction?.Invoke(client);
            HttpClientInitAction?.Invoke(client);

            // apiPath may be relative, in which case HttpClient combines it with the named
            // client's BaseAddress.
            var request = new HttpRequestMessage(httpMethod, apiPath);
            try
            {
                if (content != null)
                {
                    request.Content = content;
                }

                HttpRequestMessageInitAction?.Invoke(request);

                perRequestAction?.Invoke(request);

                var response = await client.SendAsync(request, completionOption).ConfigureAwait(false);
                if (!skipEnsureSuccessStatusCode)
                {
                    response.EnsureSuccessStatusCode();
                }

                return response;
            }
            finally
            {
                // Disposing the request also disposes its content, such as a serialized body or an
                // upload's StreamContent; the returned response is not affected.
                request?.Dispose();
            }
        }

        public async Task<FileDownloadResult> DownloadAsync(string apiUrl)
        {
            return await DownloadAsync(apiUrl, pathVariables: null);
        }

        public async Task<FileDownloadResult> DownloadAsync(string apiUrl, object pathVariables)
        {
            return await DownloadAsync(apiUrl, pathVariables, queryParams: null);
        }

        /// <summary>
        /// Unlike the other verbs, does not throw on an error status and does not dispose the
        /// response: the result carries whatever body the server sent, and the caller owns
        /// FileStream and must dispose it. Only the headers are awaited, so a large body is
        /// streamed rather than buffered.
        /// </summary>
        public virtual async Task<FileDownloadResult> DownloadAsync(string apiUrl, object pathVariables, object queryParams)
        {
            var url = apiUrl.AddUrlParams(pathVariables, queryParams);
            logger.LogTrace("DownloadAsync - Request path: {ApiUrl}", url);

            // The Accept header goes on this call's own client, so it does not reach other
            // requests.
            var response = await SendAsync(url, HttpMethod.Get,
                                            additionalClientInitAction: client =>
                                            {
                                                client.DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/octet-stream"));
                                            },
                                            skipEnsureSuccessStatusCode: true,
                                            completionOption: HttpCompletionOption.ResponseHeadersRead)
                                            .ConfigureAwait(false);

            // The filename is null when the response has no Content-Disposition header.
            // Surrounding quotes are removed from the filename.
            var filename = response.Content.Headers.ContentDisposition?.FileName?.Trim('"');
            // Because only headers were awaited, this stream pulls the body from the connection as
            // the caller reads it.
            var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);

            return new FileDownloadResult
            {
                FileName = filename,
                FileStream = stream
            };
        }

        /// <summary>
        /// Posts the stream as the raw request body with a form-data Content-Disposition that
        /// carries filename; no multipart envelope and no Content-Type are added. The stream must
        /// be seekable, since Length and Position are used, and it is closed when SendAsync
        /// disposes the request. An error status throws.
        /// </summary>
        public async Task UploadAsync(string apiUrl, Stream fileStreamToUpload, string filename)
        {
            if (fileStreamToUpload.Length == 0)
            {
                byte[] buffer = new byte[4096];
                int bytesRead;
                do
                {
                    bytesRead = await fileStreamToUpload.ReadAsync(buffer, 0, 4096).ConfigureAwait(false);
                } while (bytesRead != 0);
            }
            // Rewinds so the whole stream is sent even if the caller left it positioned at the end
            // after writing.
            fileStreamToUpload.Position = 0;

            var content = new StreamContent(fileStreamToUpload)
            {
                Headers =
                {
                    ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        FileName = filename
                    }
                }
            };
            using var response = await SendAsync(apiUrl, HttpMethod.Post, content).ConfigureAwait(false);
        }

        /// <summary>
        /// Read at send time on every request, after any per-call client action, so assigning it
        /// changes all later calls made by this instance.
        /// </summary>
        public Action<HttpClient> HttpClientInitAction { get; set; }

        /// <summary>
        /// Read at send time and run on every outgoing request before any perRequestAction.
        /// </summary>
        public Action<HttpRequestMessage> HttpRequestMessageInitAction { get; set; }

        /// <summary>
        /// Reads the body through the subclass Deserialize, disposes the body stream, then logs the
        /// result's ToString at trace level; a null result is logged as null instead of throwing.
        /// </summary>
        private async Task<T> DeserializeFromStreamAsync<T>(HttpResponseMessage response)
        {
            T result;
            using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
            {
                result = this.Deserialize<T>(stream);
            }

            logger.LogTrace("Deserialized: {Result}", result?.ToString());
            return result;
        }
    }
}
