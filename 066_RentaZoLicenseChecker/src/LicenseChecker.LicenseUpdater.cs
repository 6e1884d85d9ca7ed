/*
 * Sends the activator's local license data to an activation web service and feeds a successful
 * reply back into the activator. Initialize must run once before Instance is used.
 * TryUpdateLicensesOnline reads the local data, posts it form-encoded, reads the XML reply, and
 * passes it through tryGetStringAndCrc and parseActivationResponse to get the license text and its
 * checksum before calling UpdateLicenses. Each stage catches its own exceptions and reports false.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Net;
using System.Xml;
using RentaZo.Activator;
using RentaZo.Activator.Common;

namespace RentaZo.LicenseChecker
{
    class LicenseUpdater
    {
        private static LicenseUpdater instance = null;

        public static LicenseUpdater Instance { get { return getInstance(); } }

        private readonly Activator.Activator activator;

        /// <summary>
        /// The Activator constructor updates the licenses from a local data file.
        /// These may be ignored. Therefore, we use this method only to get the local data.
        /// </summary>
        private LicenseUpdater(Activator.Activator activator)
        {
            this.activator = activator;
        }


        public static void Initialize(Activator.Activator activator)
        {
            if (instance != null)
                throw new Exception("The singleton instance has already been initialized.");

            instance = new LicenseUpdater(activator);
        }


        private static LicenseUpdater getInstance()
        {
            if (instance == null)
                throw new Exception("Singleton instance has not been initialized yet.");

            return instance;
        }


        /// <summary>
        /// Returns true only after the local data is read, the request is sent, the reply parses as
        /// a positive activation and the activator accepts the licenses.
        /// </summary>
        public bool TryUpdateLicensesOnline()
        {
            Activator.Common.StringAndCrc localData;

            try
            {
                localData = activator.GetLocalData();
            }
            catch
            {
                return false;
            }

            // Both values are URL-encoded because the body is sent as form data. ContentLength
            // below is the UTF-8 byte count of this string, not its character count.
            string postData = "crc=" + HttpUtility.UrlEncode(localData.crcS) + "&data=" + HttpUtility.UrlEncode(localData.str);
            byte[] bytesToWrite = Encoding.UTF8.GetBytes(postData);

            HttpWebRequest postRequest;

            try
            {
                postRequest = WebRequest.Create("https://tm.vendor.example/activator/activate") as HttpWebRequest;
                // With Expect: 100-continue turned off, the body goes out with the headers instead
                // of waiting for an interim server reply.
                postRequest.ServicePoint.Expect100Continue = false;
            }
            catch
            {
                return false;
            }

            postRequest.Credentials = CredentialCache.DefaultCredentials;

            postRequest.Method = "POST";

            postRequest.ContentLength = bytesToWrite.Length;
            postRequest.ContentType = "application/x-www-form-urlencoded";
            // This 30 000 ms limit applies to obtaining the request stream and to waiting for the
            // response.
            postRequest.Timeout = 30 * 1000;

            try
            {
                using (var outStream = postRequest.GetRequestStream())
                    outStream.Write(bytesToWrite, 0, bytesToWrite.Length);
            }
            catch
            {
                return false;
            }

            string response;

            try
            {
                var responseGetter = postRequest.GetResponse() as HttpWebResponse;
                var resStream = responseGetter.GetResponseStream();

                // will raise exception on HTTP error response (404 for instance)
                using (StreamReader streamReader = new StreamReader(resStream))
                    response = streamReader.ReadToEnd();
            }
            catch
            {
                return false;
            }

            int crc = 0;
            string responseTxt = null;
            if (!tryGetStringAndCrc(response, out responseTxt, out crc))
                return false;

            // The text is trimmed, CRLF becomes LF, and one LF is added at the end. For example,
            // "a CRLF b CRLF " becomes "a LF b LF" before it is passed on with the parsed
            // checksum.
            responseTxt = responseTxt.Trim();
            responseTxt = responseTxt.Replace("\r\n", "\n");
            responseTxt += "\n"; // rentazo appends with a newline

            try
            {
                activator.UpdateLicenses(responseTxt, crc, "");
                // integrate the new license
            }
            catch
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns true only when the parser reports a positive reply and the failure code is still
        /// -1. A parse exception counts as not positive.
        /// </summary>
        private static bool tryGetStringAndCrc(string responseXml, out string responseTxt, out int crc)
        {
            bool positive = false;
            crc = 0;
            responseTxt = null;
            int code = 0;

            try
            {
                responseTxt = parseActivationResponse(responseXml, ref positive, ref crc, ref code);
            }
            catch
            {
                positive = false;
            }

            if (!positive)
                return false;

            if (code != -1)
                return false;

            return true;
        }


        /// <summary>
        /// Reads the document forward and handles data, failure, code and crc elements only after
        /// an activation element has been seen. Each element's text is taken with ReadString, so a
        /// repeated data element leaves the last value.
        /// </summary>
        private static string parseActivationResponse(string response, ref bool positive, ref int crc, ref int failureCode)
        {
            string str = null;
            XmlTextReader reader = new XmlTextReader(response, XmlNodeType.Document, null);
            // With a null resolver, the reader does not fetch external DTDs or entities named in
            // the reply.
            reader.XmlResolver = null;
            bool activationNode = false;
            bool dataNode = false;
            bool crcNode = false;
            bool failureNode = false;
            // -1 means no failure. A failure element sets 0 and a later code element overwrites
            // it, so failure followed by code 5 leaves 5.
            failureCode = -1;
            while (reader.Read())
            {
                XmlNodeType type = reader.NodeType;
                if (type == XmlNodeType.Element)
                {
                    if (reader.Name == "activation")
                        activationNode = true;
                    if (activationNode && (reader.Name == "data"))
                    {
                        dataNode = true;
                        str = reader.ReadString();
                    }
                    if (activationNode && (reader.Name == "failure"))
                    {
                        failureNode = true;
                        failureCode = 0;
                        reader.ReadString();
                    }
                    if (activationNode && (reader.Name == "code"))
                    {
                        string s = reader.ReadString();
                        try
                        {
                            failureCode = int.Parse(s);
                        }
                        catch { }
                    }
                    if (activationNode && (reader.Name == "crc"))
                    {
                        crcNode = true;
                        string s = reader.ReadString();
                        try
                        {
                            // The checksum is parsed with en-US culture. If the text does not
                            // parse, crc keeps its previous value (0 from the caller) even though
                            // crcNode is true.
                            crc = int.Parse(s, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                        }
                        catch { }
                    }
                }
            }

            // A reply is positive when activation, data and crc elements are all present, or when
            // any failure element is present. A failure reply is then left to the caller's code
            // check.
            positive = (activationNode && dataNode && crcNode) || failureNode;
            if (!failureNode && dataNode && !crcNode)
                str = null;

            return str;
        }
    }
}
