using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace RentaZo.TexTraMT
{
    /// <summary>
    /// The TexTra server's API as the plug-in calls it: an OAuth 2 token for the API key and secret (client credentials,
    /// "oauth2/token.php" on the server of the settings), then a form POST of the request bean's parameters (its public
    /// string and number properties: user name, key, type and the call's own) with the token to the bean's URL. The
    /// answer is the server's XML result set: its code ("0": done) and message, the request echoed and the result.
    /// At most the settings' connection number of calls run at once (<see cref="_que_api_connect"/>).
    /// </summary>
    internal static class ServerAccessor
    {
        /// <summary>One call's answer: the code and message, the raw XML, its result element and the converted value.</summary>
        internal class APIResponseBean
        {
            public string code;
            public string code_message;
            public string error_message;
            public bool is_error;
            /// <summary>The server's XML answer as it came.</summary>
            public string response;
            /// <summary>The answer's result element, as a document of its own (its root is "result").</summary>
            public XmlDocument result;
            /// <summary>The result converted for the caller (a list of dictionaries, a translation, ...).</summary>
            public object value;
        }

        /// <summary>The running calls of each settings object: a bounded collection, one element a call.</summary>
        internal static readonly Dictionary<CommonInfo.Settings, BlockingCollection<int>> _que_api_connect = new Dictionary<CommonInfo.Settings, BlockingCollection<int>>();

        private static readonly string[] notParameters = { "url", "proxy", "proxy_port", "proxy_url", "proxy_id", "proxy_password" };

        /// <summary>
        /// Whether the user name, API key and secret are set; without them (unless <paramref name="silent"/>) the user is
        /// told to enter them.
        /// </summary>
        internal static bool check_setting_api_info(CommonInfo.Settings settings, bool silent)
        {
            bool set = !string.IsNullOrWhiteSpace(settings.API_USER) && !string.IsNullOrWhiteSpace(settings.API_KEY) && !string.IsNullOrWhiteSpace(settings.API_SECRET);
            if (!set && !silent)
                MessageBox.Show(ModuleUtils.get_message(307), ModuleUtils.get_message(1229), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return set;
        }

        internal static APIResponseBean split_sentence(string text, ModuleConstants.Language language, CommonInfo.Settings settings)
        {
            var bean = new ModuleBean.SplitSentenceInfo(settings) { language = language, text = text };
            var response = request(bean, settings);
            if (!response.is_error)
                response.value = ModuleBean.SplitSentenceInfo.convert_from_server_response(response);
            return response;
        }

        /// <summary>The bilingual dictionaries of the bean's language pair (value: a list of them).</summary>
        internal static APIResponseBean search_dic_taiyaku(ModuleBean.SearchTaiyakuDicInfo bean, CommonInfo.Settings settings)
        {
            var response = request(bean, settings);
            if (!response.is_error)
                response.value = ModuleBean.SearchTaiyakuDicInfo.convert_from_server_response(response);
            return response;
        }

        internal static APIResponseBean regist_taiyaku(ModuleBean.RegistTaiyaku bean, CommonInfo.Settings settings) => request(bean, settings);

        /// <summary>A translation by the bean's engine (value: the translation).</summary>
        internal static APIResponseBean get_veldevik(ModuleBean.GetVeldeVikInfo bean, CommonInfo.Settings settings)
        {
            var response = request(bean, settings);
            if (!response.is_error)
                response.value = ModuleBean.GetVeldeVikInfo.convert_from_server_response(response, bean, settings);
            return response;
        }

        private static APIResponseBean request(ModuleBean.ServerInfoBean bean, CommonInfo.Settings settings)
        {
            _que_api_connect.TryGetValue(settings, out BlockingCollection<int> queue);
            queue?.Add(0);
            try
            {
                var parameters = bean.GetType().GetProperties()
                    .Where(p => (p.PropertyType == typeof(string) || p.PropertyType == typeof(int)) && p.GetIndexParameters().Length == 0 && !notParameters.Contains(p.Name))
                    .ToDictionary(p => p.Name, p => Convert.ToString(p.GetValue(bean, null)) ?? string.Empty);
                parameters["access_token"] = get_token(bean, settings);
                return parse(post(bean, bean.url, parameters));
            }
            catch (WebException e)
            {
                return new APIResponseBean { is_error = true, code = e.Response is HttpWebResponse r ? ((int)r.StatusCode).ToString() : null, error_message = e.Message };
            }
            finally
            {
                queue?.Take();
            }
        }

        private static string get_token(ModuleBean.ServerInfoBean bean, CommonInfo.Settings settings)
        {
            string answer = post(bean, CommonInfo.get_server_url(settings) + "oauth2/token.php", new Dictionary<string, string>
            {
                { "grant_type", "client_credentials" },
                { "client_id", settings.API_KEY ?? string.Empty },
                { "client_secret", settings.API_SECRET ?? string.Empty },
            });
            return (string)JObject.Parse(answer)["access_token"];
        }

        private static string post(ModuleBean.ServerInfoBean bean, string url, Dictionary<string, string> parameters)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
            if (!string.IsNullOrWhiteSpace(bean.proxy))
            {
                var proxy = new WebProxy(bean.proxy_url);
                if (!string.IsNullOrEmpty(bean.proxy_id))
                    proxy.Credentials = new NetworkCredential(bean.proxy_id, bean.proxy_password);
                request.Proxy = proxy;
            }
            byte[] body = Encoding.UTF8.GetBytes(string.Join("&", parameters.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value))));
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private static APIResponseBean parse(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var bean = new APIResponseBean
            {
                response = xml,
                code = doc.SelectSingleNode("/resultset/code")?.InnerText,
                code_message = doc.SelectSingleNode("/resultset/message")?.InnerText,
            };
            bean.error_message = bean.code_message;
            bean.is_error = bean.code != "0";
            var result = doc.SelectSingleNode("/resultset/result");
            if (result != null)
            {
                bean.result = new XmlDocument();
                bean.result.AppendChild(bean.result.ImportNode(result, true));
            }
            return bean;
        }
    }
}
