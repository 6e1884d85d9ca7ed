/*
 * Sends an HTTP request with a JSON content type through WebRequest and returns the response
 * status code, optionally with the response body. When a request parameter is given, its
 * correlation id, part count and last-part flag go in custom headers and its payload is written as
 * the body. Otherwise no body is sent. Error status responses are read and returned like successes
 * instead of being thrown.
 */
using System.Net;
using System.IO;
using System.Net.Http;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    static class CallbackHelper
    {
        private static readonly string MessageCorrelationIdHttpHeaderName = "MESSAGE-CORRELATION-ID";
        private static readonly string NumberOfMessagePartsHttpHeaderName = "NUMBER-OF-MESSAGE-PARTS";
        private static readonly string LastMessageHttpHeaderName = "LAST-MESSAGE";

        public static HttpStatusCode SendRequest(string url, HttpMethod httpMethod, RequestParameter requestParameter)
        {
            string responseContent;

            // The response body is read but dropped, so callers get only the status code.
            return SendRequest(url, httpMethod, requestParameter, out responseContent);
        }

        public static HttpStatusCode SendRequest(string url, HttpMethod httpMethod, RequestParameter requestParameter,
            out string responseContent)
        {
            var request = WebRequest.Create(url);
            request.Method = httpMethod.Method;
            request.ContentType = "application/json";

            HttpWebResponse httpWebResponse;

            if (requestParameter != null)
            {
                request.Headers.Add(string.Format("{0}:{1}", MessageCorrelationIdHttpHeaderName,
                    requestParameter.MessageCorrelationId));
                request.Headers.Add(string.Format("{0}:{1}", NumberOfMessagePartsHttpHeaderName,
                    requestParameter.NumberOfMessageParts));
                request.Headers.Add(string.Format("{0}:{1}", LastMessageHttpHeaderName, requestParameter.LastMessagePart));

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(requestParameter.Parameter);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            else
            {
                // No request stream is opened in this branch, so a zero body length is set
                // explicitly.
                request.ContentLength = 0;
            }

            try
            {
                httpWebResponse = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // GetResponse throws for HTTP error statuses such as 404 or 500, and this turns
                // them into a normal result. A failure with no HTTP response, such as a connection
                // error, is rethrown.
                httpWebResponse = ex.Response as HttpWebResponse;

                if (httpWebResponse == null)
                    throw;
            }

            using (var streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
            {
                responseContent = streamReader.ReadToEnd();
            }

            return httpWebResponse.StatusCode;
        }
    }
}
