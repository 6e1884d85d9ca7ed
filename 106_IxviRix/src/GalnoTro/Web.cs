// The HTTP helper the GalnoTro service client (MTService) sends its requests through; not in the first commit, written
// from its callers: a request (method, address, "token" header, JSON or empty body) sent with a timeout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace GalnoTro
{
    public static class Web
    {
        public enum RequestMethod { GET, POST }

        public enum RequestPayloadType { EMPTY, JSON }

        public class Request
        {
            public RequestMethod method;
            public string url;
            public RequestPayloadType payloadType;
            public string payloadJson;
            public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        }

        /// <summary>The reply's body; a reply with an error status gives its body too (the service's error text).</summary>
        public static string SendRequest(Request request, TimeSpan timeout) => SendRequest2(request, timeout).Value;

        /// <summary>The reply's status ("OK" for 200) and its body.</summary>
        public static KeyValuePair<string, string> SendRequest2(Request request, TimeSpan timeout)
        {
            var web = (HttpWebRequest)WebRequest.Create(request.url);
            web.Method = request.method.ToString();
            web.Timeout = (int)Math.Min(int.MaxValue, timeout.TotalMilliseconds);
            foreach (var header in request.Headers)
                web.Headers.Add(header.Key, header.Value);
            if (request.payloadType == RequestPayloadType.JSON)
            {
                byte[] body = Encoding.UTF8.GetBytes(request.payloadJson ?? "");
                web.ContentType = "application/json";
                web.ContentLength = body.Length;
                using (Stream stream = web.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)web.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return new KeyValuePair<string, string>(response.StatusCode.ToString(), reader.ReadToEnd());
        }
    }
}
