using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HttpUtility = System.Web.HttpUtility;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.ETranslationMT
{
    /// <summary>
    /// Drives the service's web page for one account, as a user in a browser would: posts the login form, reads the
    /// page's domain and language lists (its select elements), picks a domain and a source language in the page and
    /// posts texts to its translation form. The page session (its cookie) is kept until <see cref="CloseDriver"/>.
    /// </summary>
    public class ETranslationWebDriver
    {
        /// <summary>The service's web page (the general settings' ServiceUrl sets it for an account's driver).</summary>
        public const string DefaultServiceUrl = "https://etranslation.service.example/";

        private readonly object pageLock = new object();
        private CookieContainer cookies = new CookieContainer();
        private string page;
        private string domain = "";
        private string source = "";

        public string ServiceUrl { get; set; } = DefaultServiceUrl;

        public LoginState LastLoginState { get; private set; } = LoginState.HasNeverBeenTried;

        /// <summary>
        /// Logs in with the page's login form. An account already logged in is not logged in again unless forced.
        /// </summary>
        public LoginState Login(string userName, string password, bool forceLogin)
        {
            lock (pageLock)
            {
                if (LastLoginState == LoginState.Succeeded && !forceLogin)
                    return LastLoginState;
                cookies = new CookieContainer();
                try
                {
                    page = Request("login", "username=" + HttpUtility.UrlEncode(userName) + "&password=" + HttpUtility.UrlEncode(password));
                    if (HasElement(page, "loginError"))
                        LastLoginState = LoginState.Faild;
                    else if (HasElement(page, "srcLangSelect"))
                        LastLoginState = LoginState.Succeeded;
                    else
                        LastLoginState = LoginState.UnexpectedPage;
                }
                catch (WebException)
                {
                    LastLoginState = LoginState.WebDriverStartingFailed;
                }
                return LastLoginState;
            }
        }

        /// <summary>Selects a domain in the page; the language lists then are the domain's.</summary>
        public void SelectADomain(string domainCode)
        {
            lock (pageLock)
            {
                domain = domainCode;
                source = "";
                page = Request("translate?domain=" + HttpUtility.UrlEncode(domain), null);
            }
        }

        /// <summary>Selects the source language (two-letter code, upper case) in the page; the target list then is the source's.</summary>
        public void SelcetSourceLanguages(string sourceLanguage)
        {
            lock (pageLock)
            {
                source = sourceLanguage;
                page = Request("translate?domain=" + HttpUtility.UrlEncode(domain) + "&source=" + HttpUtility.UrlEncode(source), null);
            }
        }

        /// <summary>The three-letter codes of the languages listed by the page's select of that name.</summary>
        public List<string> GetSupportedLangsByDomain(string selectName)
        {
            lock (pageLock)
            {
                return Options(page, selectName).Select(o => LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(o.Key.ToLowerInvariant()))
                    .Where(c => !string.IsNullOrEmpty(c)).ToList();
            }
        }

        /// <summary>The domains the page offers: code, description.</summary>
        public Dictionary<string, string> GetAvailabeDomains()
        {
            lock (pageLock)
            {
                var domains = new Dictionary<string, string>();
                foreach (var option in Options(page, "domainSelect"))
                    domains[option.Key] = option.Value;
                return domains;
            }
        }

        /// <summary>Posts the text to the page's translation form and reads the translation the page shows.</summary>
        public string Translate(string text, string sourceLanguage, string targetLanguage, string domainCode)
        {
            lock (pageLock)
            {
                page = Request("translate", "domain=" + HttpUtility.UrlEncode(domainCode) + "&source=" + HttpUtility.UrlEncode(sourceLanguage) +
                    "&target=" + HttpUtility.UrlEncode(targetLanguage) + "&text=" + HttpUtility.UrlEncode(text));
                var error = Regex.Match(page, "<div id=\"translationError\">(.*?)</div>", RegexOptions.Singleline);
                if (error.Success)
                    throw new InvalidOperationException(HttpUtility.HtmlDecode(error.Groups[1].Value));
                var result = Regex.Match(page, "<textarea id=\"targetText\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline);
                if (!result.Success)
                    throw new InvalidOperationException(ETranslationMTLocalizationHelper.Instance.GetResourceString("LoginError"));
                return HttpUtility.HtmlDecode(result.Groups[1].Value);
            }
        }

        /// <summary>Ends the page session.</summary>
        public void CloseDriver()
        {
            lock (pageLock)
            {
                cookies = new CookieContainer();
                page = null;
                LastLoginState = LoginState.HasNeverBeenTried;
            }
        }

        private string Request(string path, string form)
        {
            var request = (HttpWebRequest)WebRequest.Create(ServiceUrl.TrimEnd('/') + "/" + path);
            request.CookieContainer = cookies;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.UTF8.GetBytes(form);
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private static bool HasElement(string html, string id) => html != null && html.Contains("id=\"" + id + "\"");

        private static IEnumerable<KeyValuePair<string, string>> Options(string html, string selectId)
        {
            var select = Regex.Match(html ?? "", "<select id=\"" + Regex.Escape(selectId) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            foreach (Match option in Regex.Matches(select.Groups[1].Value, "<option value=\"([^\"]*)\"[^>]*>(.*?)</option>", RegexOptions.Singleline))
                yield return new KeyValuePair<string, string>(HttpUtility.HtmlDecode(option.Groups[1].Value), HttpUtility.HtmlDecode(option.Groups[2].Value));
        }
    }
}
