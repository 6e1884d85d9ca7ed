/*
 * Talks to a CAS server over HTTP in a fixed sequence: GetTgt trades a user name and password for
 * a ticket-granting ticket (TGT), GetSt trades that TGT for a service ticket, and GetJWT trades
 * the service ticket for a JWT read from a Set-Cookie header. ValidateST checks a service ticket
 * and returns the user name. RefreshJWT and GetPage reuse an existing JWT or session cookie
 * instead of a ticket. Every request has automatic redirects turned off. Failure status codes the
 * code recognizes become CAS-specific exceptions, and all other web errors are rethrown unchanged.
 * The class keeps no state between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.Cas;
using RentaZo.Common.LanguageTerminal.ContentService;

namespace RentaZo.Common.LanguageTerminal.Cas
{
    public class CasHelper : ICasHelper
	{
        /// <summary>
        /// XML namespace of the CAS response elements; ValidateST must qualify every element name
        /// with it, or the lookups return null.
        /// </summary>
        private const string casNamespace = "http://www.yale.edu/tp/cas";

        /// <summary>
        /// Looked up again on every get; no address is cached here.
        /// </summary>
        public static string CasUrl
        {
            get { return LTUrlRepository.Instance.GetRemoteAddress(LTServiceEndpoints.CAS_TICKETSTORE); }
        }

        private static HttpWebRequest createGetRequest(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Method = "GET";
            // Redirects are not followed, so the caller gets the server's own response with its
            // Location and Set-Cookie headers intact.
            request.AllowAutoRedirect = false;

            return request;
        }

        private static HttpWebRequest createPostRequest(string url, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Method = "POST";
            request.AllowAutoRedirect = false;
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] postData = Encoding.UTF8.GetBytes(body);
            // ContentLength has to be set before the request stream is opened. The body is then
            // written and the stream closed, so GetResponse can be called straight away; an empty
            // body writes zero bytes.
            request.ContentLength = postData.Length;

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(postData, 0, postData.Length);
            }

            return request;
        }

        public string GetTgt(string casUrl, string userName, string password)
        {
            try
            {
                // Both values are URL-encoded so that characters such as & or = in a password
                // cannot split the form fields.
                string post = String.Format(
                    "username={0}&password={1}",
                    HttpUtility.UrlEncode(userName),
                    HttpUtility.UrlEncode(password));

                using (HttpWebResponse resp = (HttpWebResponse)createPostRequest(casUrl, post).GetResponse())
                {
                    string location = resp.Headers["location"];
                    // The TGT is the last path segment of the Location header: a Location ending
                    // in /tickets/TGT-1 gives TGT-1. With no slash, LastIndexOf gives -1, so the
                    // whole header value is returned.
                    return location.Substring(location.LastIndexOf("/") + 1);
                }
            }
            catch (WebException ex)
            {
                // GetResponse throws WebException for error status codes. Only 400 and 401 count
                // as bad credentials; errors without an HTTP response, such as connection
                // failures, are rethrown.
                if (statusCodeIs(ex, HttpStatusCode.BadRequest, HttpStatusCode.Unauthorized))
                {
                    Log.WriteVerbose(String.Format("CAS login failed. Failed to request a TGT. Url: {0}, user: {1}", casUrl, userName));
                    throw new InvalidCredentialCasException();
                }

                throw;
            }
        }

        /// <summary>
        /// Returns false when the exception carries no HTTP response, so callers fall through to
        /// rethrowing.
        /// </summary>
        private static bool statusCodeIs(WebException ex, params HttpStatusCode[] statusCodes)
        {
            var webResponse = ex.Response as HttpWebResponse;

            if (webResponse == null)
                return false;

            return statusCodes.Any(sc => webResponse.StatusCode == sc);
        }

        public string GetSt(string casUrl, string tgt, string serviceUrl)
        {
            try
            {
                // The service ticket is requested from the TGT's own resource (casUrl, then /,
                // then the TGT), and the response body is the ticket text itself.
                string tgtLocation = String.Format("{0}/{1}", casUrl, tgt);
                string post = String.Format(
                    "service={0}",
                    HttpUtility.UrlEncode(serviceUrl));

                using (HttpWebResponse resp = (HttpWebResponse)createPostRequest(tgtLocation, post).GetResponse())
                {
                    return getResponseBody(resp);
                }
            }
            catch (WebException ex)
            {
                if (// Bad Request
                    statusCodeIs(ex, HttpStatusCode.BadRequest) ||
                    // Not Found
                    statusCodeIs(ex, HttpStatusCode.NotFound) ||
                    // Internal server error happens if TGT is timed out (cas bug?)
                    statusCodeIs(ex, HttpStatusCode.InternalServerError)
                    )
                {
                    throw new InvalidTgtException("Service ticket request failed. TGT is invalid or has probably timed-out.", ex);
                }

                throw;
            }
        }

        /// <summary>
        /// Returns the Java Web Token from the Server with the Service Ticket
        /// </summary>
        public string GetJWT(string serviceUrl, string st)
        {
            // The service ticket travels in the query string and the POST body is empty; the JWT
            // comes back only as a cookie, not in the body.
            string post = String.Format("{0}?ticket={1}", serviceUrl, st);

            using (HttpWebResponse resp = (HttpWebResponse)createPostRequest(post, "").GetResponse())
            {
                return getJWTFromResponseHeaders(resp);
            }
        }
        
        public static string RefreshJWT(string serviceUrl, JWTStore jwt)
        {
            HttpWebRequest request = createGetRequest(serviceUrl);            
            // Authenticates with the current JWT as a bearer token; the new token is again read
            // from Set-Cookie.
            request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + jwt.JWT);
            using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
            {
                return getJWTFromResponseHeaders(resp);
            }
        }

        private static string getJWTFromResponseHeaders(HttpWebResponse resp)
        {
            // Headers are scanned by index and each key is compared exactly with "Set-Cookie". The
            // first cookie text containing "JWT" wins, and CasException is thrown if none does.
            for (int i = 0; i < resp.Headers.Count; i++)
            {
                if (resp.Headers.GetKey(i) == "Set-Cookie")
                {
                    string cookie = resp.Headers.Get(i);

                    if (cookie != null)
                    {
                        int idx = cookie.IndexOf("JWT");
                        if (idx != -1)
                        {
                            // Takes the text from the first '=' after "JWT" up to the character
                            // before the next ';' or the end of the cookie, e.g. "JWT=abc; Path=/" gives "abc".
                            int start = cookie.IndexOf("=", idx) + 1;
                            int semi = cookie.IndexOf(";", idx);
                            int end = (semi == -1 ? cookie.Length : semi) - 1;
                            return cookie.Substring(start, end - start + 1);
                        }
                    }
                }
            }
            throw new CasException("Set-Cookie JWT not found");
        }

        private static string getResponseBody(HttpWebResponse resp)
        {
            // Disposing the reader also closes the response stream; the text is decoded as UTF-8
            // unless a byte order mark says otherwise.
            using (Stream stream = resp.GetResponseStream())
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public static string GetPage(string url, string sessionId)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.AllowAutoRedirect = false;
            // Sends an existing server session as a JSESSIONID cookie; otherwise the request is
            // built like createGetRequest.
            request.Headers["Cookie"] = "JSESSIONID=" + sessionId;
            using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
            {
                return getResponseBody(resp);
            }
        }

        public string ValidateST(string casValidateUrl, string st, string serviceUrl)
        {
            // The service URL is URL-encoded because it is itself a URL placed inside this query
            // string.
            string validateUrl = String.Format("{0}?ticket={1}&service={2}", casValidateUrl, st, HttpUtility.UrlEncode(serviceUrl));

            using (HttpWebResponse resp = (HttpWebResponse)createGetRequest(validateUrl).GetResponse())
            {
                using (Stream stream = resp.GetResponseStream())
                {
                    XElement authSuccessEl = XDocument.Load(stream)
                        .Element(XName.Get("serviceResponse", casNamespace))
                        .Element(XName.Get("authenticationSuccess", casNamespace));

                    // Null means the response had no authenticationSuccess element; otherwise the
                    // text of the user element is the authenticated name.
                    if (authSuccessEl != null)
                        return authSuccessEl.Element(XName.Get("user", casNamespace)).Value;

                    return null;
                }
            }
        }
	}
}
