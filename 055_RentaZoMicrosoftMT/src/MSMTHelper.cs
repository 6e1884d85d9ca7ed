/*
 * Wraps the HTTP calls to the Microsoft Translator V2 service: getting an OAuth bearer token,
 * listing supported languages, and translating one segment or many as plain text. The token and
 * the time it was received live in the Options singleton, so all calls share one cached token,
 * which GetTokenString renews once it is older than Options.Expire. Translation calls read their
 * credentials from Options, while GetSupportedLanguages takes them as arguments and forces a new
 * token first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Text;
using System.Xml.Linq;

using Bridarix.Utils;
using Bridarix.Utils.GUI;

using RentaZo.Addins.Common.DataStructures;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using RentaZo.Common;

namespace RentaZo.MicrosoftMT
{
    internal static class MSMTHelper
    {
        /// <summary>
        /// Returns the cached token unless TokenReceived plus Expire lies in the past. With five
        /// minutes, a token received at 10:00 is reused until 10:05 and replaced by the next call
        /// after that. A refresh posts the client credentials as a form and reads the JSON reply
        /// into TokenDC.
        /// </summary>
        public static string GetTokenString(string id, string secret)
        {
            //Request a new token if necessary
            if (Options.Instance.TokenReceived + Options.Expire < DateTime.Now)
            {
                string url = "https://datamarket.accesscontrol.windows.net/v2/OAuth2-13";
                // The id and secret are URL-encoded so that characters such as & or = in them stay
                // inside their own form fields.
                string urlParameters = $"grant_type=client_credentials&client_id={HttpUtility.UrlEncode(id)}&client_secret={HttpUtility.UrlEncode(secret)}&scope=http://api.microsofttranslator.com";
                WebRequest request = WebRequest.Create(url);

                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";

                byte[] bytes = Encoding.ASCII.GetBytes(urlParameters);
                request.ContentLength = bytes.Length;

                using (Stream reqStr = request.GetRequestStream())
                {
                    reqStr.Write(bytes, 0, bytes.Length);
                }
                using (WebResponse response = request.GetResponse())
                {
                    TokenDC tokenDc = (TokenDC)new DataContractJsonSerializer(typeof(TokenDC)).ReadObject(response.GetResponseStream());
                    Options.Instance.Token = tokenDc.access_token;
                    Options.Instance.TokenReceived = DateTime.Now;
                };
            };

            return Options.Instance.Token;
        }

        public static List<string> GetSupportedLanguages(string id, string secret)
        {

            //To get a new token.
            Options.Instance.TokenReceived = DateTime.MinValue;

            string tokenString = GetTokenString(id, secret);

            string url = "https://api.microsofttranslator.com/V2/Http.svc/GetLanguagesForTranslate";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Headers.Add("Authorization", "Bearer " + tokenString);

            using (Stream responseStream = request.GetResponse().GetResponseStream())
            {
                // The XML reply is read by the data contract serializer as a serialized list of
                // language code strings.
                DataContractSerializer dcs = new DataContractSerializer(typeof(List<string>));
                List<string> list = (List<string>)dcs.ReadObject(responseStream);
                return list;
            };

        }

        /// <summary>
        /// Sends one segment's PlainText in the query string of a GET request and reads the reply
        /// as a single serialized string. Only the text is URL-encoded; the language codes go in as
        /// given.
        /// </summary>
        public static string TranslateSegment(Segment segment, string srcLang, string trgLang)
        {
            string url = @"https://api.microsofttranslator.com/v2/Http.svc/Translate?text={0}&from={1}&to={2}&contentType=text/plain";
            string urlWithParams = string.Format(url, HttpUtility.UrlEncode(segment.PlainText), srcLang, trgLang);

            string tokenString = GetTokenString(Options.Instance.Id, Options.Instance.Secret);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urlWithParams);

            request.Headers.Add("Authorization", "Bearer " + tokenString);

            string translation;
            using (Stream responseStream = request.GetResponse().GetResponseStream())
            {
                var dcs = new DataContractSerializer(typeof(string));
                translation = (string)dcs.ReadObject(responseStream);
            }

            return translation;
        }

        /// <summary>
        /// Translates all segments in one POST request. Each PlainText is wrapped in a string
        /// element of the serialization arrays namespace, these are joined into the Texts element
        /// of a TranslateArrayRequest, and the returned array has the same length as the input.
        /// </summary>
        public static string[] TranslateSegments(Segment[] segments, string srcLang, string trgLang)
        {
            string[] translations = new string[segments.Length];

            string arraysnamespace = "<string xmlns=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\">{0}</string>" + Environment.NewLine;
            string requestBodyContent = "";

            for (int i = 0; i < segments.Length; i++)
                requestBodyContent += string.Format(arraysnamespace, SecurityElement.Escape(segments[i].PlainText));

            string url = @"https://api.microsofttranslator.com/V2/Http.svc/TranslateArray";

            string tokenString = GetTokenString(Options.Instance.Id, Options.Instance.Secret);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Headers.Add("Authorization", "Bearer " + tokenString);
            request.ContentType = "text/xml; charset=UTF-8";
            request.Method = "POST";

            // In the format placeholders, {0} is the source code, {1} is the target code and {2}
            // is the joined string elements. They are filled in when the bytes are written below.
            string requestBody = "<?xml version=\"1.0\" " + "encoding=\"UTF-8\" ?>"
            + "<TranslateArrayRequest>" + Environment.NewLine
            + "<AppId />" + Environment.NewLine
            + "<From>{0}</From>" + Environment.NewLine
            + "<Options>" + Environment.NewLine
            + "<ContentType xmlns=\"http://schemas.datacontract.org/2004/07/Microsoft.MT.Web.Service.V2\">text/" + "plain</ContentType>" + Environment.NewLine
            + "</Options>" + Environment.NewLine
            + "<Texts>{2}</Texts>" + Environment.NewLine
            + "<To>{1}</To>" + Environment.NewLine
            + "</TranslateArrayRequest>";

            using (Stream requestStream = request.GetRequestStream())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(string.Format(requestBody, srcLang, trgLang, requestBodyContent));
                requestStream.Write(bytes, 0, bytes.Length);
            }

            using (Stream responseStream = request.GetResponse().GetResponseStream())
            using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
            {
                string responseBody = streamReader.ReadToEnd();

                XDocument xDocument = XDocument.Parse(responseBody);
                XNamespace xNamespace = "http://schemas.datacontract.org/2004/07/Microsoft.MT.Web.Service.V2";
                // The i-th TranslateArrayResponse element is stored in translations[i], so results
                // match segments by position. An entry stays null if no response element arrives
                // for it.
                int i = 0;
                foreach (var item in xDocument.Descendants(xNamespace + "TranslateArrayResponse"))
                {
                    foreach (var node in item.Elements(xNamespace + "TranslatedText"))
                    {
                        translations[i] = node.Value;
                    }
                    i++;
                }
            }

            return translations;
        }
    }
}
