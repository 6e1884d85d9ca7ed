using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Net.Proxy;

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Fetches usage credentials by POSTing a signed request to the credential endpoint and passes
    /// the checked reply to a callback.
    /// </summary>
    public static class CredentialHelper
    {
        public delegate Credential GetCredentialForClientDelegate();
        public delegate StringAndCrc GetCredentialRequestDelegate(string serverUrl, string secondaryServerUrl,
            string miroNexUsageDescriptor, bool isCAL);
        public delegate void ProcessCredentialResponseDelegate(String str, int crc);

        public static Credential GetCredentialForServer(
            GetCredentialForClientDelegate getCredentialForClient)
        {
            // Any exception from the delegate is swallowed and yields null.
            Credential credential = null;

            try
            {
                credential = getCredentialForClient();
            }
            catch
            {
            }

            return credential;
        }

        /// <summary>
        /// Returns false on any network, parse or server-denial failure. The callback runs only for
        /// a reply with no failure code.
        /// </summary>
        public static bool UpdateCredential(
            String serverUrl,
            string secondaryServerUrl,
            string miroNexUsageDescriptor,
            bool isCAL,
            RentaZoVersion version,
            string logLevel,
            string dbVersion,
            GetCredentialRequestDelegate getCredentialRequest,
            ProcessCredentialResponseDelegate processCredentialResponse)
        {
            StringAndCrc stc = getCredentialRequest(serverUrl, secondaryServerUrl, miroNexUsageDescriptor, isCAL);

            Hashtable parameters = new Hashtable();
            parameters["crc"] = stc.crcS;
            parameters["data"] = stc.str;
            parameters["version"] = version.ToString();
            parameters["loglevel"] = logLevel;
            parameters["dbversion"] = dbVersion;

            // The request always goes to DefaultCredentialUrl. serverUrl only affects the request
            // payload built by the delegate.
            string response = makeHttpRequest(parameters, DefaultUrls.DefaultCredentialUrl);

            if (response == null)
                return false;

            StringAndCrc rsp = processResponse(response);
            if (rsp == null)
                return false;

            processCredentialResponse(rsp.str, rsp.crc);

            return true;
        }

        public static void ProcessCredentialResponse(StringAndCrc response,
                ProcessCredentialResponseDelegate processCredentialResponse)
        {
            processCredentialResponse(response.str, response.crc);
        }

        private static string makeHttpRequest(Hashtable queryParams, string url)
        {
            // Builds a form-encoded body such as "crc=12&data=a%3db". Hashtable order is
            // unspecified, so the parameter order can vary between calls.
            string query = "";
            IDictionaryEnumerator i = queryParams.GetEnumerator();
            bool first = true;
            while (i.MoveNext())
            {
                if (!first)
                    query += "&";

                query += i.Key;
                query += "=";
                query += System.Web.HttpUtility.UrlEncode((string)i.Value);

                first = false;
            }
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(query);

            HttpWebRequest request;

            try
            {
                request = WebRequest.Create(url) as HttpWebRequest;
                // Sends the body straight away instead of waiting for a 100-Continue reply from
                // the server.
                request.ServicePoint.Expect100Continue = false;
            }
            catch (Exception ex)
            {
                Log.WriteError("CredentialHelper.makeHttpRequest error (WebRequest.Create)\r\n" + ex.ToString());
                return null;
            }

            // Uses the Windows identity of the process for servers or proxies that require
            // authentication.
            request.Credentials = CredentialCache.DefaultCredentials;
            request.Method = "POST";
            request.ContentLength = bytes.Length;
            request.ContentType = "application/x-www-form-urlencoded";
            // The timeout is 30 seconds, covering both getting the request stream and getting the
            // response.
            request.Timeout = 30 * 1000;

            try
            {
                Stream os = request.GetRequestStream();
                Log.WriteVerbose(ProxyHelper.GetLogForWebRequest(request));
                os.Write(bytes, 0, bytes.Length);
                os.Close();
            }
            catch (Exception ex)
            {
                WebException exAsWebException = ex as WebException;
                if (exAsWebException != null)
                    Log.WriteError(ProxyHelper.GetLogForWebRequestError(request, exAsWebException));
                Log.WriteError("CredentialHelper.makeHttpRequest error (writing to request stream)\r\n" + ex.ToString());
                return null;
            }

            string str;

            try
            {
                // An HTTP error status surfaces as a WebException here and is logged, and the
                // method returns null.
                Stream rs = (request.GetResponse() as HttpWebResponse).GetResponseStream();
                StreamReader sr = new StreamReader(rs);
                str = sr.ReadToEnd();
                rs.Close();
                sr.Close();
            }
            catch (Exception ex)
            {
                Log.WriteError("CredentialHelper.makeHttpRequest error (get response)\r\n" + ex.ToString());
                return null;
            }

            return str;
        }

        /// <summary>
        /// Returns null on a parse error or on any failure code. Unlike the ActivationFormatter
        /// version, any parse that does not throw is treated as positive.
        /// </summary>
        private static StringAndCrc processResponse(string responseXml)
        {
            bool positive = false;
            int crc = 0;
            string responseTxt = null;
            int failureCode = 0;

            try
            {
                responseTxt = parseActivationResponse(responseXml, ref positive, ref crc, ref failureCode);
                positive = true;
            }
            catch (Exception x)
            {
                Log.WriteError("CredentialHelper.processResponse error\r\n" + x.ToString());
                positive = false;
            }

            if (!positive)
                return null;

            if (failureCode != -1)
            {
                return null;
            }

            // Applies the same LF normalisation and trailing newline as ProcessActivationResponse.
            responseTxt = responseTxt.Trim();
            responseTxt = responseTxt.Replace("\r\n", "\n");
            responseTxt += "\n";

            return new StringAndCrc(responseTxt, crc);
        }

        /// <summary>
        /// Accepts either a credential or an activation root element. Unlike the formatter's
        /// version, the crc is parsed with the current culture and parse errors are logged.
        /// </summary>
        private static string parseActivationResponse(string response, ref bool positive, ref int crc, ref int failureCode)
        {
            string responseTxt = null;
            XmlTextReader textReader = new XmlTextReader(response, XmlNodeType.Document, null);
            textReader.XmlResolver = null;

            bool activation = false;
            bool dataFound = false;
            bool crcFound = false;
            bool failure = false;

            failureCode = -1;

            while (textReader.Read())
            {
                if (textReader.NodeType == XmlNodeType.Element)
                {
                    if (textReader.Name == "credential")
                        activation = true;
                    if (textReader.Name == "activation")
                        activation = true;

                    if (activation && textReader.Name == "data")
                    {
                        dataFound = true;
                        responseTxt = textReader.ReadString();
                    }

                    if (activation && textReader.Name == "failure")
                    {
                        failure = true;
                        failureCode = 0;
                        // There should not be a failure at all
                        textReader.ReadString();
                    }

                    if (activation && textReader.Name == "code")
                    {
                        string failureCodeStr = textReader.ReadString();
                        try
                        {
                            failureCode = Int32.Parse(failureCodeStr);
                        }
                        catch (Exception)
                        {
                            Log.WriteError(
                                "CredentialHelper.parseActivationResponse: could not parse failure code: " + failureCodeStr);
                        }
                    }

                    if (activation && textReader.Name == "crc")
                    {
                        crcFound = true;
                        string crcStr = textReader.ReadString();
                        try
                        {
                            crc = Int32.Parse(crcStr);
                        }
                        catch (Exception)
                        {
                            Log.WriteError("CredentialHelper.parseActivationResponse: could not parse crc: " + crcStr);
                        }
                    }
                }
            }

            positive = (((activation && dataFound) && crcFound) || failure);
            if (!failure && dataFound && !crcFound)
                responseTxt = null;

            return responseTxt;
        }
    }
}
