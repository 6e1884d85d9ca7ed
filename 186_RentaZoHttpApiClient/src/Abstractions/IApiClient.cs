/*
 * Declares the client contract: GET, POST, PUT, DELETE, download and upload calls, plus both
 * init-action properties through the two inherited provider interfaces. Most calls take a URL
 * template with optional path-variable and query-parameter objects, and the overloads differ only
 * in how many of these optional arguments they take. POST and PUT each come in a form that returns
 * a deserialized T and one that only completes.
 */
using RentaZo.HttpApiClient.Models;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace RentaZo.HttpApiClient.Abstractions
{
    /// <summary>
    /// Inheriting both provider interfaces lets code holding an IApiClient set the client and
    /// request init actions directly.
    /// </summary>
    public interface IApiClient : IHttpClientInitActionProvider, IHttpRequestMessageInitActionProvider
    {
        Task<T> GetAsync<T>(string apiUrl);

        Task<T> GetAsync<T>(string apiUrl, object pathVariables);

        Task<T> GetAsync<T>(string apiUrl, object pathVariables, object queryParams);

        Task<T> PostAsync<T>(string apiUrl);

        Task<T> PostAsync<T>(string apiUrl, object postObject);

        Task<T> PostAsync<T>(string apiUrl, object postObject, object pathVariables);

        Task<T> PostAsync<T>(string apiUrl, object postObject, object pathVariables, object queryParams);

        /// <summary>
        /// Only POST offers a per-request action; the GET, PUT and DELETE members have no such
        /// parameter.
        /// </summary>
        Task<T> PostAsync<T>(string apiUrl, object postObject, object pathVariables, object queryParams, Action<HttpRequestMessage> perRequestAction);

        Task PostAsync(string apiUrl);

        Task PostAsync(string apiUrl, object postObject);

        Task PostAsync(string apiUrl, object postObject, object pathVariables);

        Task PostAsync(string apiUrl, object postObject, object pathVariables, object queryParams);

        Task PostAsync(string apiUrl, object postObject, object pathVariables, object queryParams, Action<HttpRequestMessage> perRequestAction);

        Task PutAsync(string apiUrl, object putObject);

        Task PutAsync(string apiUrl, object putObject, object pathVariables);

        Task PutAsync(string apiUrl, object putObject, object pathVariables, object queryParams);

        Task<T> PutAsync<T>(string apiUrl, object putObject);

        Task<T> PutAsync<T>(string apiUrl, object putObject, object pathVariables);

        Task<T> PutAsync<T>(string apiUrl, object putObject, object pathVariables, object queryParams);

        Task DeleteAsync(string apiUrl);

        Task DeleteAsync(string apiUrl, object pathVariables);

        Task DeleteAsync(string apiUrl, object pathVariables, object queryParams);

        /// <summary>
        /// Returns the response's file name together with an open body stream that the caller is
        /// responsible for disposing.
        /// </summary>
        Task<FileDownloadResult> DownloadAsync(string apiUrl);

        Task<FileDownloadResult> DownloadAsync(string apiUrl, object pathVariables);

        Task<FileDownloadResult> DownloadAsync(string apiUrl, object pathVariables, object queryParams);

        /// <summary>
        /// Takes no path variables or query parameters, so apiUrl is sent as given.
        /// </summary>
        Task UploadAsync(string apiUrl, Stream fileStreamToUpload, string filename);
    }
}
