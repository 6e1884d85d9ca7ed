using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RentaZo.Telemetry.Sender
{
    /// <summary>
    /// Talks to one ingestion server over HTTP; measurements are posted to the server URL as one JSON array.
    /// </summary>
    public class TelemetrySenderAgent : ITelemetrySenderAgent
    {
        private readonly string userAgent;

        public TelemetrySenderAgent(string serverUrl, string senderApplicationName, string senderApplicationVersion)
        {
            ServerUrl = serverUrl;
            userAgent = $"{senderApplicationName}/{senderApplicationVersion}";
        }

        public string ServerUrl { get; }

        public DateTime CurrentTimeUtc => DateTime.UtcNow;

        public IngestionServerStatus GetServerStatus()
        {
            try
            {
                return IsSuccess(call("GET", null, null)) ? IngestionServerStatus.Available : IngestionServerStatus.Unavailable;
            }
            catch (WebException)
            {
                return IngestionServerStatus.Unavailable;
            }
        }

        public HttpStatusCode SendMeasurements(IEnumerable<JObject> measurements, IMeasurementCompressor compressor)
            => call("POST", Encoding.UTF8.GetBytes(new JArray(measurements).ToString(Formatting.None)), compressor);

        internal static bool IsSuccess(HttpStatusCode status) => (int)status >= 200 && (int)status < 300;

        // Throws WebException only when no HTTP answer came back; an error status is returned.
        private HttpStatusCode call(string method, byte[] body, IMeasurementCompressor compressor)
        {
            var request = (HttpWebRequest)WebRequest.Create(ServerUrl);
            request.Method = method;
            request.UserAgent = userAgent;
            if (body != null)
            {
                request.ContentType = "application/json";
                if (compressor != null)
                    request.Headers[HttpRequestHeader.ContentEncoding] = compressor.EncodingName;
                using (var stream = request.GetRequestStream())
                {
                    if (compressor != null)
                        compressor.CompressBytesToStream(body, stream);
                    else
                        stream.Write(body, 0, body.Length);
                }
            }
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                    return response.StatusCode;
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                using (response)
                    return response.StatusCode;
            }
        }
    }
}
