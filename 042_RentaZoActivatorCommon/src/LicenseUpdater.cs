/*
 * Sends a set of form fields to a server URL as one POST and returns a Result that holds either
 * the response body or the exception and the stage where it failed. The events let a caller follow
 * progress: SendingRequest, ReceivingResponse and CommunicationFinished fire in that order. A
 * failure returns at once, so the later events are not raised. A thread abort is rethrown rather
 * than turned into a failure.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

using Bridarix.Utils.Net.Proxy;

namespace RentaZo.Activator.Common
{
    public class LicenseUpdater
    {
        /// <summary>
        /// Built only through GetSuccess or GetFailure, so a true Success comes with a Response and
        /// a null Exception and FailureType, and a false one with the reverse.
        /// </summary>
        public class Result
        {
            // Just for convenience.
            public readonly bool Success;
            // null on failure.
            public readonly string Response;
            // Just for convenience.
            public readonly Exception Exception;
            // null on success
            public readonly FailureTypes? FailureType;

            private Result(bool success, string response, Exception exception, FailureTypes? failureType)
            {
                Success = success;
                Response = response;
                Exception = exception;
                FailureType = failureType;
            }

            public static Result GetSuccess(string response)
            {
                return new Result(true, response, null, null);
            }

            public static Result GetFailure(Exception exception, FailureTypes failureType)
            {
                return new Result(false, null, exception, failureType);
            }
        }

        public enum FailureTypes
        {
            InvalidUrl,
            SendRequestFailed,
            ReceiveResponseFailed
        }

        private readonly string url;
        private readonly Hashtable queryParams;

        // If there was some GUI on the client and we want to show the step the connection is.
        public event EventHandler SendingRequest;
        public event EventHandler ReceivingResponse;
        public event EventHandler CommunicationFinished;

        /// <summary>
        /// Nothing is checked here; a bad URL surfaces as InvalidUrl when UpdateLicenses runs.
        /// </summary>
        public LicenseUpdater(string url, Hashtable queryParams)
        {
            this.url = url;
            this.queryParams = queryParams;
        }

        /// <summary>
        /// Sends the query parameters to the activator server and returns its response.
        /// </summary>
        public Result UpdateLicenses()
        {
            // Joins the pairs as key=value with & between them. Only values are URL-encoded and
            // keys go in as they are, and both must be strings or the casts throw. Hashtable order
            // is not fixed. For example, {id: "a b"} gives "id=a+b", and an empty table gives an
            // empty body.
            var restParam = "";
            var dict = queryParams.GetEnumerator();
            bool isFirst = true;
            while(dict.MoveNext())
            {
                if (!isFirst)
                    restParam += "&";
                restParam += (string) dict.Key;
                restParam += "=";
                restParam += HttpUtility.UrlEncode((string) dict.Value);
                isFirst = false;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(restParam);

            HttpWebRequest webRequest;

            try
            {
                // A URL whose scheme does not give an HttpWebRequest leaves the cast null, so the
                // next line throws and the failure is reported as InvalidUrl.
                webRequest = WebRequest.Create(url) as HttpWebRequest;
                // Sends the body straight away instead of first waiting for a 100-Continue reply.
                webRequest.ServicePoint.Expect100Continue = false;
            }
            catch (Exception ex)
            {
                return Result.GetFailure(ex, FailureTypes.InvalidUrl);
            }

            webRequest.Credentials = CredentialCache.DefaultCredentials;
            webRequest.Method = "POST";
            webRequest.ContentLength = bytes.Length;
            webRequest.ContentType = "application/x-www-form-urlencoded";
            // The 30000 ms limit applies to both GetRequestStream and GetResponse.
            webRequest.Timeout = 30000; // 30 second

            SendingRequest?.Invoke(this, EventArgs.Empty);

            try
            {
                // Disposing the stream finishes the body before GetResponse is called.
                using (var requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                return Result.GetFailure(ex, FailureTypes.SendRequestFailed);
            }

            ReceivingResponse?.Invoke(this, EventArgs.Empty);

            string response;
            try
            {
                var httpWebResponse = webRequest.GetResponse() as HttpWebResponse;
                if (Bridarix.Utils.Log.IsInitialized)
                    Bridarix.Utils.Log.WriteVerbose(ProxyHelper.GetLogForWebRequest(webRequest));
                using (var stream = httpWebResponse.GetResponseStream())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        response = streamReader.ReadToEnd();
                    }
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // A non-success HTTP status also arrives here as a WebException. Only
                // WebExceptions are logged, and only when the log is initialized.
                var webException = ex as WebException;
                if (webException != null && Bridarix.Utils.Log.IsInitialized)
                    Bridarix.Utils.Log.WriteError(ProxyHelper.GetLogForWebRequestError(webRequest, webException));
                return Result.GetFailure(ex, FailureTypes.ReceiveResponseFailed);
            }

            // Reached only when the whole response body was read.
            CommunicationFinished?.Invoke(this, EventArgs.Empty);

            return Result.GetSuccess(response);
        }
    }
}
