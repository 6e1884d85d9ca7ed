using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using System.Linq;

#pragma warning disable 618, 168

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Provides tools to get the newest version from the server.
    /// </summary>
    public static class UpgradeHelper
    {
        /// <summary>
        /// Gets the server response containing the newest version of the rentaZo product the serial belongs to.
        /// </summary>
        /// <param name="upgradeUrl">The url to connect to.</param>
        /// <param name="stc">The data holder for that is sent to the server.</param>
        /// <param name="logRequest">If a functions is given it will be called to log the server request and response.</param>
        /// <returns>The response xml containing the newest version as plain text.</returns>
        public static string GetUpgradeInfo(string upgradeUrl, StringAndCrc stc, Action<HttpWebRequest> logRequest)
        {
            // Encodes like LicenseUpdater, but any failure here propagates as an exception instead
            // of a Result.
            var restParam = "";
            var dict = new Hashtable
                       {
                           {"crc", stc.crcS},
                           {"data", stc.str}
                       }.GetEnumerator();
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

            var webRequest = WebRequest.Create(upgradeUrl) as HttpWebRequest;
            webRequest.ServicePoint.Expect100Continue = false;
            webRequest.Credentials = CredentialCache.DefaultCredentials;
            webRequest.Method = "POST";
            webRequest.ContentLength = bytes.Length;
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.Timeout = 30000; // 30 second

            using (var requestStream = webRequest.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
            }

            // The logger is called only after a response arrives; a failing request throws before
            // logging.
            HttpWebResponse httpWebResponse = webRequest.GetResponse() as HttpWebResponse;
            if(logRequest != null)
                logRequest(webRequest);
            using (var stream = httpWebResponse.GetResponseStream())
            {
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    string response = streamReader.ReadToEnd();
                    return response;
                }
            }
        }

        /// <summary>
        /// Processes the raw response given by the activator server when request the upgrade server.
        /// </summary>
        /// <param name="serverResponse">The raw upgrade response.</param>
        /// <returns>An upgrade version info instance is success, null otherwise.</returns>
        public static UpgradeVersionInfo GetUpgradeVersionInfo(string serverResponse)
        {
            RentaZoVersion newestVer = null;
            string newestVersionName = null;
            RentaZoVersion eligibleVer = null;
            string eligibleVersionName = null;
            // Disabling the resolver stops the parser from loading external entities or DTDs.
            var reply = new XmlDocument { XmlResolver = null };
            try
            {
                reply.LoadXml(serverResponse);
            }
            catch (XmlException e)
            {
                string message = "Loading the following server response threw an exception:"+
                                    Environment.NewLine+
                                    serverResponse;
                if (Bridarix.Utils.Log.IsInitialized)
                    Bridarix.Utils.Log.WriteError(message, e);
                // Parse errors are logged, when logging is ready, and then rethrown to the caller.
                throw;
            }
            // Assumes the second top-level node, typically after the XML declaration, is the root
            // element; a response with no declaration breaks this.
            foreach (XmlNode node in reply.ChildNodes[1].ChildNodes)
            {
                // Unknown elements are skipped and missing ones stay null; a malformed version
                // number throws ArgumentException.
                if (node.Name == "newestVersionNumber")
                    newestVer = new RentaZoVersion(node.InnerText);
                else if (node.Name == "eligibleVersionNumber")
                    eligibleVer = new RentaZoVersion(node.InnerText);
                else if (node.Name == "newestVersionDisplayName")
                    newestVersionName = node.InnerText;
                else if (node.Name == "eligibleVersionDisplayName")
                    eligibleVersionName = node.InnerText;
                else if (node.Name == "failure")
                {
                    // Failure is returned if no update is needed or data is invalid, anyway we are not going further.
                    // The *caller* will know what has happened.
                    return null;
                }
            }
            return new UpgradeVersionInfo(newestVer, newestVersionName, eligibleVer, eligibleVersionName);
        }

        /// <summary>
        /// Contacts the activator server for the newest version of the used serial number and returns a preprocessed
        /// version information object.
        /// </summary>
        /// <param name="upgradeUrl">The url to connect to.</param>
        /// <param name="stc">The serial data holder.</param>
        /// <param name="logRequest">If given a function, it will be called to log the request and the response.</param>
        /// <returns>The version info object containing the newest and eligible versions and their user-readable names.</returns>
        public static UpgradeVersionInfo GetUpgradeVersionInfo(string upgradeUrl, StringAndCrc stc, Action<HttpWebRequest> logRequest)
        {
            return GetUpgradeVersionInfo(GetUpgradeInfo(upgradeUrl, stc, logRequest));
        }

        /// <summary>
        /// Simple holder of the newest and eligible versions and their names.
        /// </summary>
        public class UpgradeVersionInfo
        {
            // The newest possible version ever
            public readonly RentaZoVersion NewestVersion;
            // The name for the newest version
            public readonly string NewestVersionName;
            // The eligible version with the currently owned serial number
            public readonly RentaZoVersion EligibleVersion;
            // the name for the eligible version
            public readonly string EligibleVersionName;

            /// <summary>
            /// Initilizes the version info.
            /// </summary>
            /// <param name="newestVersion">The newest possible version.</param>
            /// <param name="newestVersionName">The name of the newest possible version</param>
            /// <param name="eligibleVersion">The eligible version with the actual serial number.</param>
            /// <param name="eligibleVersionName">The name of the eligible version.</param>
            public UpgradeVersionInfo(RentaZoVersion newestVersion, string newestVersionName, RentaZoVersion eligibleVersion, string eligibleVersionName)
            {
                NewestVersion = newestVersion;
                NewestVersionName = newestVersionName;
                EligibleVersion = eligibleVersion;
                EligibleVersionName = eligibleVersionName;
            }
        }
    }
}
