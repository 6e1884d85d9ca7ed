/*
 * Calls a SOAP translation gateway through the CLGatewayClient, signing each request with the user
 * name, a local timestamp and an HMAC-SHA1 of the two keyed by the password. Each public call
 * builds a new binding and client, choosing transport security from the URL scheme. TranslateFile
 * sends text as UTF-8 Base64 marked as HTML and decodes the reply the same way. TranslateBatch
 * wraps segments in numbered div elements, sends them through TranslateFile and reads the div text
 * back out of the translated markup.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.ValreLix.TorvarexGatewayService;
using System;
using System.Linq;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

namespace RentaZo.ValreLix
{
    class TorvarexGatewayServiceWrapper
    {
        /// <summary>
        /// Set once by a constructor and reused to sign and address every request.
        /// </summary>
        private string userName;
        private string password;
        private string gatewayUrl;

        public TorvarexGatewayServiceWrapper(string userName, string password, string gatewayUrl)
        {
            this.userName = userName;
            this.password = password;
            this.gatewayUrl = gatewayUrl;
        }

        /// <summary>
        /// Expects options and both its settings objects to be non-null, since each is dereferenced
        /// directly.
        /// </summary>
        public TorvarexGatewayServiceWrapper(TorvarexGatewayPluginOptions options)
        {
            this.userName = options.GeneralSettings.UserName;
            this.password = options.SecureSettings.Password;
            this.gatewayUrl = options.GeneralSettings.Uri;
        }

        /// <summary>
        /// Builds a timestamp such as "05-03-2024 14:07:09 +0530" for an offset of +05:30; an
        /// offset of -03:30 gives hours -3 and minutes -30, which Math.Abs turns into "-0330".
        /// </summary>
        private string getRequestTime()
        {
            var timeZone = DateTimeOffset.Now.Offset;
            var hours = timeZone.Hours;
            var minutes = timeZone.Minutes;
            string requesttime = "";
            if (timeZone.TotalMinutes > 0)
            {
                requesttime += "+" + hours.ToString().PadLeft(2, '0') +
                        minutes.ToString().PadLeft(2, '0');
            }
            else
            {
                requesttime += "-" + Math.Abs(hours).ToString().PadLeft(2, '0') +
                        Math.Abs(minutes).ToString().PadLeft(2, '0');
            }
            return DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + " " + requesttime;
        }

        private string decodeFrom64(string toDecode, Encoding enc)
        {
            var toEncodeAsBytes
                    = System.Convert.FromBase64String(toDecode);
            return enc.GetString(toEncodeAsBytes);
        }

        private string encodeTo64(string toEncode, Encoding enc)
        {
            return Convert.ToBase64String(enc.GetBytes(toEncode));
        }

        private string encodeTo64(byte[] toEncode)
        {
            return Convert.ToBase64String(toEncode);
        }

        private static string escapeMarkup(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            // Ampersands are replaced first so the entities added by the later replacements are
            // not escaped a second time. Null or empty text is returned unchanged.
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        /// <summary>
        /// Signs the ASCII string "userName#requesttime" with HMAC-SHA1 keyed by the ASCII password
        /// and returns the hash as Base64, so the gateway can check it against the same timestamp.
        /// </summary>
        private string generateSecret(string userName, string password, string requesttime)
        {
            var encoding = Encoding.ASCII;
            byte[] toEncodeAsBytes = encoding.GetBytes($"{userName}#{requesttime}");
            var hmac = new HMACSHA1(encoding.GetBytes(password));
            hmac.Initialize();

            byte[] Bytes = hmac.ComputeHash(toEncodeAsBytes);

            return encodeTo64(Bytes);
        }


        public engine[] GetEngines()
        {
            // One timestamp is taken and passed both to the signature and to the call; two
            // separate readings could differ and the signature would no longer match.
            string requesttime = this.getRequestTime();
            string secret = this.generateSecret(this.userName, this.password, requesttime);
            BasicHttpBinding binding = new BasicHttpBinding();
            // A malformed URL throws here, before any client is created.
            var uri = new Uri(gatewayUrl);
            if(uri.Scheme == "https")
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            else
                binding.Security.Mode = BasicHttpSecurityMode.None;

            // These ten-minute timeouts apply only to the engine query; TranslateFile keeps the
            // binding defaults.
            binding.SendTimeout     = new TimeSpan(0, 10, 0);
            binding.CloseTimeout    = new TimeSpan(0, 10, 0);
            binding.OpenTimeout     = new TimeSpan(0, 10, 0);
            EndpointAddress address = new EndpointAddress(gatewayUrl);
            using(CLGatewayClient client = new CLGatewayClient(binding, address))
            {
                return  client.getAvailableEngines(userName, requesttime, secret);
            }
        }

        public string[] TranslateBatch(string apiKey, Segment[] segments)
        {
            var batchWrapperBuilder = new StringBuilder("<div id=\"clg_rentazo_trans_root\">");
            for (var i = 0; i < segments.Length; i++)
            {
                // Segment ids are 1-based, so the third segment becomes clg_rentazo_trans_seg_3.
                batchWrapperBuilder.Append($"<div id=\"clg_rentazo_trans_seg_{i+1}\">");
                batchWrapperBuilder.Append($"{escapeMarkup(segments[i].PlainText)}</div>");
            }
            batchWrapperBuilder.Append("</div>");
            var translatedBatchContent = this.TranslateFile(apiKey, batchWrapperBuilder.ToString());
            // The reply must be well-formed XML, or XElement.Parse throws. The div elements are
            // read in document order.
            var root = XElement.Parse(translatedBatchContent);
            return root.XPathSelectElements("//div").Select(c => c.Value.ToString()).ToArray();
        }

        public string TranslateFile(string apiKey, string toTranslate)
        {
            string requesttime = this.getRequestTime();
            string secret = this.generateSecret(this.userName, this.password, requesttime);
            BasicHttpBinding binding = new BasicHttpBinding();
            var uri = new Uri(gatewayUrl);
            if (uri.Scheme == "https")
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            else
                binding.Security.Mode = BasicHttpSecurityMode.None;
            EndpointAddress address = new EndpointAddress(gatewayUrl);
            using (CLGatewayClient client = new CLGatewayClient(binding, address))
            {
                // The payload goes out as UTF-8 Base64 with the format "HTML".
                var translated = client.translateFile(apiKey,
                    userName, requesttime, secret,
                    encodeTo64(toTranslate, Encoding.UTF8),
                    "HTML");
                // Throws a FormatException if the reply is not valid Base64.
                return decodeFrom64(translated, Encoding.UTF8);
            }
        }
    }
}
