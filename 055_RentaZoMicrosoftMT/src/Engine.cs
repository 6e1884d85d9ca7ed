/*
 * Sends translation requests to a web translation service and resolves which category each session
 * should use. Engine keeps the source and target codes it was built with and an optional category
 * set through SetProperty, and CreateSession turns that category into the value handed to each
 * Session. MSMTHelper does the HTTP work. Every call first gets an access token through
 * GetTokenString, which caches it in Options.Instance.Token and Options.Instance.TokenReceived, so
 * all requests share one token until it expires. TranslateSegment sends one text in a query
 * string, while TranslateSegments posts an XML batch and maps the response back by position.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Drawing;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using Bridarix.Utils;
using System.IO;
using System.Security;
using RentaZo.MTInterfaces;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Linq;

namespace RentaZo.MicrosoftMT.Legacy
{
    /// <summary>
    /// MS MT engine actually sends translation queries.
    /// </summary>
    public class Engine : IEngine
    {
        /// <summary>
        /// Key compared with == in SetProperty, so only an exact, case-sensitive match sets the
        /// category.
        /// </summary>
        public static readonly string CategoryIdPropertyName = "MicrosoftMTCategoryId";

        private readonly string srcLangCode;
        private readonly string trgLangCode;

        /// <summary>
        /// Three states: null means nothing was set and Options decides, empty means no category
        /// was explicitly chosen, and any other value is used as given; only SetProperty writes it.
        /// </summary>
        public string CategoryId { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal Engine(string srcLangCode, string trgLangCode)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
        }
        #region IEngine Members

        public bool SupportsFuzzyCorrection
        {
            get { return false; }
        }

        public Image SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// With CategoryId null and Options.CategoryID "abc", the session gets "abc". With
        /// CategoryId "" it gets null whatever Options holds. With CategoryId "xyz" it gets "xyz".
        /// </summary>
        public ISession CreateSession()
        {
            string categoryIdCleanVal;
            if (CategoryId == null)
            {
                //not set in the TMProperties, avialable in the Options
                if (!String.IsNullOrEmpty(Options.Instance.CategoryID))
                {
                    categoryIdCleanVal = Options.Instance.CategoryID;
                }
                else
                {
                    categoryIdCleanVal = null;
                }
            }
            else if (CategoryId == string.Empty)
            {
                //explicitly stated none
                categoryIdCleanVal = null;
            }
            else
            {
                //there is some value given by the Resource or by the query string
                categoryIdCleanVal = CategoryId;
            }
            return new Session(srcLangCode, trgLangCode, categoryIdCleanVal);
        }


        /// <summary>
        /// Other property names are ignored without error, and passing null here brings back the
        /// Options fallback.
        /// </summary>
        public void SetProperty(string name, string value)
        {
            if (name == CategoryIdPropertyName)
            {
                CategoryId = value;
            }
        }
        #endregion
        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
    }


    /// <summary>
    /// Generic helper functions.
    /// </summary>
    static class MSMTHelper
    {
        /// <summary>
        /// Returns the access token, requesting a new one if the stored one has expired.
        /// </summary>
        /// <param name="id">Client Id.</param>
        /// <param name="secret">Client secret key</param>
        public static string GetTokenString(string id, string secret)
        {
            // TokenReceived starts at DateTime.MinValue, so the first call always fetches. After
            // that a token is reused for Options.Expire: one received at 10:00 is reused at 10:04
            // and replaced at 10:06.
            if (Options.Instance.TokenReceived + Options.Expire < DateTime.Now)
            {
                string authUrl = "https://datamarket.accesscontrol.windows.net/v2/OAuth2-13";
                WebRequest authRequest = WebRequest.Create(authUrl);
                authRequest.ContentType = "application/x-www-form-urlencoded";
                authRequest.Method = "POST";
                // Id and secret are URL-encoded so that a '&' or '=' inside them cannot split or
                // add form fields.
                string body = string.Format("grant_type=client_credentials&client_id={0}&client_secret={1}&scope=http://api.microsofttranslator.com",
                    HttpUtility.UrlEncode(id), HttpUtility.UrlEncode(secret));
                // UrlEncode output is plain ASCII, so ASCII encoding loses nothing here.
                byte[] bytes = Encoding.ASCII.GetBytes(body);
                // ContentLength has to be set before the request stream is opened.
                authRequest.ContentLength = bytes.Length;
                using (Stream requestStream = authRequest.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }
                // A non-success HTTP status, such as rejected credentials, makes GetResponse throw
                // a WebException with ProtocolError status, which the options dialog catches.
                using (WebResponse response = authRequest.GetResponse())
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(TokenDC));
                    TokenDC token = (TokenDC)serializer.ReadObject(response.GetResponseStream());
                    Options.Instance.Token = token.access_token;
                    // The timestamp is updated only after the token parsed, so a failed request
                    // keeps the old token and its time.
                    Options.Instance.TokenReceived = DateTime.Now;
                }
            }
            return Options.Instance.Token;
        }

        /// <summary>
        /// Get the list of suported languages.
        /// </summary>
        /// <param name="id">Client Id.</param>
        /// <param name="secret">Client secret key</param>
        /// <returns></returns>
        public static List<string> GetSupportedLanguages(string id, string secret)
        {
            //Force a new token for the given credentials.
            Options.Instance.TokenReceived = DateTime.MinValue;
            // Because TokenReceived was just reset, this always asks the server, so the
            // credentials typed in the dialog are tested rather than a token cached for earlier
            // ones.
            string token = GetTokenString(id, secret);
            string URl = "https://api.microsofttranslator.com/V2/Http.svc/GetLanguagesForTranslate";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URl);
            request.Headers.Add("Authorization", "Bearer " + token);

            using (Stream responseStream = request.GetResponse().GetResponseStream())
            {
                // The service answers with a serialized array of strings, read here as a
                // List<string>.
                DataContractSerializer serializer = new DataContractSerializer(typeof(List<string>));
                List<string> languages = (List<string>)serializer.ReadObject(responseStream);
                return languages;
            }
        }

        /// <summary>
        /// Translates a single segment.
        /// </summary>
        public static string TranslateSegment(Segment segment, string srcLang, string trgLang,
            string categoryId)
        {
            // The text is URL-encoded because it travels in the query string; spaces and '&' would
            // otherwise break the URL.
            string text = HttpUtility.UrlEncode(segment.PlainText);
            string token = GetTokenString(Options.Instance.Id, Options.Instance.Secret);
            HttpWebRequest request;

            // The category parameter is added only when a non-empty category was resolved;
            // otherwise the URL leaves it out.
            if (!string.IsNullOrEmpty(categoryId))
            {
                string uri = "https://api.microsofttranslator.com/v2/Http.svc/Translate?text={0}&from={1}&to={2}&category={3}&contentType=text/plain";
                request = (HttpWebRequest)WebRequest.Create(string.Format(uri, text, srcLang, trgLang, categoryId));
            }
            else
            {
                string uri = "https://api.microsofttranslator.com/v2/Http.svc/Translate?text={0}&from={1}&to={2}&contentType=text/plain";
                request = (HttpWebRequest)WebRequest.Create(string.Format(uri, text, srcLang, trgLang));
            }
            request.Headers.Add("Authorization", "Bearer " + token);

            // The body is a single serialized string element holding the translation.
            using (Stream responseStream = request.GetResponse().GetResponseStream())
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(string));
                return (string)serializer.ReadObject(responseStream);
            }
        }

        /// <summary>
        /// Translates several segments at once.
        /// </summary>
        public static string[] TranslateSegments(Segment[] segments, string srcLang, string trgLang,
            string categoryId)
        {
            // One slot per input segment. A slot with no matching response element stays null, and
            // an empty input gives an empty array, although the request is still sent.
            string[] resultArr = new string[segments.Length];

            // Each segment becomes one string element in the serialization arrays namespace, and
            // these are concatenated into the Texts element below.
            string textIn = @"<string xmlns=""http://schemas.microsoft.com/2003/10/Serialization/Arrays"">{0}</string>" + Environment.NewLine;

            string texts = "";

            //Assemble the xml string.
            for (int i = 0; i < segments.Length; i++)
            {
                // Escape turns <, >, &, quotes and apostrophes into entities so segment text
                // cannot break the XML. For example, "a<b" becomes "a&lt;b".
                texts += String.Format(textIn, SecurityElement.Escape(segments[i].PlainText));
            }

            //Hard coded, it doesn't change.
            string url = "https://api.microsofttranslator.com/V2/Http.svc/TranslateArray";
            string token = GetTokenString(Options.Instance.Id, Options.Instance.Secret);

            //assemble request
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Headers.Add("Authorization", "Bearer " + token);
            request.ContentType = "text/xml; charset=UTF-8";
            request.Method = "POST";

            // Placeholders are {0} From, {1} To and {2} Texts. {3} appears only inside the
            // Category element, which is included only for a non-empty categoryId. So the
            // three-argument Format below never sees a {3}.
            string textOut =
                @"<?xml version=""1.0"" encoding=""UTF-8"" ?><TranslateArrayRequest>"
             + Environment.NewLine +
             "<AppId />" + Environment.NewLine +
             "<From>{0}</From>" + Environment.NewLine +
             "<Options>" + Environment.NewLine +
            (!string.IsNullOrEmpty(categoryId) ? "<Category xmlns=\"http://schemas.datacontract.org/2004/07/Microsoft.MT.Web.Service.V2\" >{3}</Category>" : "")
             + Environment.NewLine +
             "<ContentType xmlns=" + "\"http://schemas.datacontract.org/2004/07/Microsoft.MT.Web.Service.V2\"" + ">" + "text/plain" + "</ContentType>" +
             Environment.NewLine +
             "</Options>" + Environment.NewLine +
             "<Texts>{2}</Texts>" + Environment.NewLine +
             "<To>{1}</To>" + Environment.NewLine +
             "</TranslateArrayRequest>";

            // The body must be fully written before GetResponse is called below.
            using (Stream requestStream = request.GetRequestStream())
            {
                //Assemble the request.
                string requestBody;
                //If no category id set
                if (string.IsNullOrEmpty(categoryId))
                {
                    requestBody = string.Format(textOut, srcLang, trgLang, texts);
                }
                else //If categoryId is not empty string and not null
                {
                    requestBody = string.Format(textOut, srcLang, trgLang, texts, categoryId);
                }

                // UTF-8 matches both the declared content type charset and the XML declaration.
                byte[] bytes = Encoding.UTF8.GetBytes(requestBody);
                //send request
                requestStream.Write(bytes, 0, bytes.Length);
            }

            //read results
            using (Stream responseStream = request.GetResponse().GetResponseStream())
            {
                using (var reader = new StreamReader(responseStream, Encoding.UTF8))
                {
                        String sOutput = reader.ReadToEnd();

                        XDocument document = XDocument.Parse(sOutput);

                        //Spaghetti code that fetches the translated string nodes form the XML.
                        XNamespace d2Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.MT.Web.Service.V2";
                        // The counter pairs the nth TranslateArrayResponse, in document order,
                        // with the nth segment, so the reply must keep request order. More
                        // responses than segments would throw IndexOutOfRangeException.
                        int innerLoopIndex = 0;
                        foreach (XElement rootName in
                            document.Descendants(d2Namespace + "TranslateArrayResponse"))
                        {
                            // If one response held several TranslatedText elements, the last would
                            // win; none leaves the slot null.
                            foreach (XElement sandBox in rootName.Elements(d2Namespace + "TranslatedText"))
                            {
                                resultArr[innerLoopIndex] = sandBox.Value;
                            }

                            innerLoopIndex += 1;
                        }
                }
            }
            return resultArr;
        }
    }
}
