/*
 * Sends text to a remote machine-translation service over HTTP and turns its JSON replies into
 * strings, lists and language models. Single and batch translation each come in a GET form, with
 * the text in the query string, and a POST form, with a form-encoded body and optional per-segment
 * meta. Both forms go through the web service wrapper's GetResponse and read the result from
 * translation.translation.target_text. Credential checks, language lists and the language code map
 * call other endpoints under the same base address, and the code map is cached in a static field
 * that all instances share. Storing translations posts JSON through HttpClient instead, and every
 * failure inside a try block is rethrown as MTException built from the original message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Web.Script.Serialization;
using RentaZo.SymeTia;
using System.Xml.Serialization;
using RentaZo.Addins.Common.Utils;
using Newtonsoft.Json;

namespace RentaZo.SymeTia {
    public class YMTService : IRequestService {

        /// <summary>
        /// Base address for the GET translation, credential, qualification and language endpoints;
        /// relative paths such as "v2/?" are appended directly, so each base must end with '/'.
        /// </summary>
        string YmtUrl = "https://api.mt-provider.example/";
        string YmtUrlPost = "https://api.mt-provider.example/";
        string YmtUrlPostTesting = "https://api.mt-provider.example/";
        /// <summary>
        /// Base address for the adaptive-segment store endpoints used by both StoreTranslation
        /// overloads.
        /// </summary>
        string ai_online = "https://api.mt-provider.example/";

        /// <summary>
        /// Keeps the addresses from the field initializers.
        /// </summary>
        public YMTService() { }

        /// <summary>
        /// The service at the settings' address (ServiceUrl) in place of its own; an empty address keeps its own.
        /// </summary>
        public YMTService(string serviceUrl)
        {
            // The chained assignment gives all four bases the same address, so one custom address
            // must serve translation, verification and store paths alike.
            if (!string.IsNullOrEmpty(serviceUrl))
                YmtUrl = YmtUrlPost = YmtUrlPostTesting = ai_online = serviceUrl;
        }

        /// <summary>
        /// Static, so it is shared by every instance whatever address it was built with; it is
        /// filled on the first successful GetRentazoLangCodes and never cleared here.
        /// </summary>
        static Dictionary<string, Dictionary<string, string>> _rentazoLangCodesCache;

        /// <summary>
        /// POSTs one segment as a form body to YmtUrlPost + "v2/?" and returns target_text as a
        /// string; null arguments are sent as empty values rather than left out.
        /// </summary>
        public string TranslatePost(string credential, string textInput, MiteRen.Models.RentaZoSegmentMeta meta, string langFrom, string langTo, string projectId, string username)
        {
            string target = string.Empty;
            string langfrom = langFrom;
            string langto = langTo;
            string textinput;
            string sep = "&";
            string content = null;
            AlexaWebService webService = null;
            string webUrl = YmtUrlPost + "v2/?";
            try
            {
                // EscapeDataString turns '&' into %26 and '=' into %3D, so "a&b" becomes
                // "input=a%26b" and stays one field.
                textinput = "input=" + Uri.EscapeDataString(textInput ?? "");
                // Meta fields are added only when meta is given; a null field inside meta is still
                // sent, with an empty value.
                if (meta != null)
                {
                    textinput += sep + "rentazo_project_guid=" + Uri.EscapeDataString(meta.ProjectGuid ?? "");
                    textinput += sep + "rentazo_document_id=" + Uri.EscapeDataString(meta.DocumentId ?? "");
                    textinput += sep + "rentazo_segment_id=" + Uri.EscapeDataString(meta.SegmentId ?? "");
                    textinput += sep + "rentazo_segment_status=" + Uri.EscapeDataString(meta.SegmentStatus ?? "");
                }
                // The fixed fields come first and the input and meta fields last, e.g.
                // "source_type=RENTAZO&credential=...&project_id=...&from=en&to=fr&username=...&input=...".
                string post_parameter = "source_type=RENTAZO" + sep
                          + "credential=" + Uri.EscapeDataString(credential ?? "") + sep
                          + "project_id=" + Uri.EscapeDataString(projectId ?? "") + sep
                          + "from=" + Uri.EscapeDataString(langfrom ?? "") + sep
                          + "to=" + Uri.EscapeDataString(langto ?? "") + sep
                          + "username=" + Uri.EscapeDataString(username ?? "") + sep
                          + textinput;

                webService = new AlexaWebService(webUrl, "POST", post_parameter);
                content = webService.GetResponse();
                
                // A reply without the translation key path makes an indexer return null, and the
                // next indexing throws; the catch below wraps that.
                var json = JsonConvert.DeserializeObject<dynamic>(content);
                target = json["translation"]["translation"]["target_text"];
            }
            catch (Exception e)
            {
                // Any failure, from the network call to the JSON shape, reaches the caller as
                // MTException made from the original message.
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }
            return target;
        }

        /// <summary>
        /// GETs one segment with every parameter in the query string; the text is HTML-decoded
        /// before URL-encoding, and the reply is HTML-decoded again before it is returned.
        /// </summary>
        public string Translate(string credential, string textInput, string langFrom, string langTo, string username)
        {
            string target = string.Empty;
            string langfrom = langFrom;
            string langto = langTo;
            string text = textInput;
            string token = string.Empty;
            string sep = "&";
            string content = null;

            try
            {
                string webUrl = YmtUrl +
                            "v2/?source_type=RENTAZO" +
                            "&credential=" + Uri.EscapeDataString(credential ?? "") +
                            sep + "from=" + langfrom +
                            sep + "to=" + langto +
                            sep + "username=" + Uri.EscapeDataString(username ?? "") +
                            sep + "input=" + HttpUtility.UrlEncode(System.Net.WebUtility.HtmlDecode(text));
                AlexaWebService webService = new AlexaWebService(webUrl, "GET");
                content = webService.GetResponse();
                // The reply is parsed with Json.NET as a dynamic token tree, so a missing key only
                // fails when it is indexed.
                var res = JsonConvert.DeserializeObject<dynamic>(content);
                var translation = res["translation"]["translation"]["target_text"].ToString();
                // Decoding the reply turns entities that the service returns, such as "&amp;",
                // back into plain characters, mirroring the decoding done before sending.
                target = System.Net.WebUtility.HtmlDecode(translation);
            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }
            return target;
        }

        /// <summary>
        /// POSTs several segments in one form body, repeating "input=" once per segment, and
        /// returns one string per translated item from the reply.
        /// </summary>
        public List<string> TranslatesPost(string credential, List<string> textInputs, List<MiteRen.Models.RentaZoSegmentMeta> metas, string langFrom, string langTo, string projectId, string username)
        {
            List<string> target = null;
            string langfrom = langFrom;
            string langto = langTo;
            string textinput;
            string sep = "&";
            string content = null;
            AlexaWebService webService = null;
            string webUrl = YmtUrlPost + "v2/?";
            try
            {
                textinput = string.Empty;
                // A null textInputs throws here and is wrapped as MTException; an empty list
                // leaves textinput empty, so the body ends with "username=...&".
                for (var i = 0; i < textInputs.Count; i++)
                {
                    textinput += "input=" + Uri.EscapeDataString(textInputs[i] ?? "");
                    // Meta is attached right after its input only when metas has a non-null entry
                    // at the same index, so a shorter metas list simply leaves the later segments
                    // without meta.
                    if (metas != null && i < metas.Count && metas[i] != null)
                    {
                        textinput += sep + "rentazo_project_guid=" + Uri.EscapeDataString(metas[i].ProjectGuid ?? "");
                        textinput += sep + "rentazo_document_id=" + Uri.EscapeDataString(metas[i].DocumentId ?? "");
                        textinput += sep + "rentazo_segment_id=" + Uri.EscapeDataString(metas[i].SegmentId ?? "");
                        textinput += sep + "rentazo_segment_status=" + Uri.EscapeDataString(metas[i].SegmentStatus ?? "");
                    }
                    // The separator goes only between segments, e.g. two inputs give
                    // "input=a&...meta...&input=b".
                    if (i < textInputs.Count - 1)
                    {
                        textinput += sep;
                    }
                }

                // The body is form-encoded with every value escaped, so text containing '&' or '='
                // cannot split into extra fields; the GET variants escape credential and username
                // but put languages into the URL unescaped.
                string post_parameter = "source_type=RENTAZO" + sep
                          + "credential=" + Uri.EscapeDataString(credential ?? "") + sep
                          + "project_id=" + Uri.EscapeDataString(projectId ?? "") + sep
                          + "from=" + Uri.EscapeDataString(langfrom ?? "") + sep
                          + "to=" + Uri.EscapeDataString(langto ?? "") + sep
                          + "username=" + Uri.EscapeDataString(username ?? "") + sep
                          + textinput;

                webService = new AlexaWebService(webUrl, "POST", post_parameter);

                // The list is created before the request, but any failure throws, so no partial
                // list ever reaches the caller.
                target = new List<string>();
                content = webService.GetResponse();
                
                var json = JsonConvert.DeserializeObject<dynamic>(content);
                var translate = json["translation"]["translation"]["target_text"];
                // An array target_text yields one entry per element, and a single value yields one
                // entry; any other token type, such as an object, leaves the list empty.
                if (translate.GetType().Equals(typeof(Newtonsoft.Json.Linq.JArray)))
                {
                    foreach (var tr in translate)
                    {
                        // For a string value, ToString gives the raw text without JSON quotes.
                        target.Add(tr.ToString());
                    }
                }
                else if (translate.GetType().Equals(typeof(Newtonsoft.Json.Linq.JValue)))
                {
                    target.Add(translate.ToString());
                }
            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }
            return target;
        }

        /// <summary>
        /// GETs several segments in one query string, with one "input=" per segment; unlike
        /// Translate, the returned strings are not HTML-decoded.
        /// </summary>
        public List<string> Translates(string credential, List<string> textInputs, string langFrom, string langTo, string username)
        {
            List<string> target = null;
            string langfrom = langFrom;
            string langto = langTo;
            string text;
            string sep = "&";
            string content = null;
            MiteRenUtl utl = new MiteRenUtl();

            AlexaWebService webService = null;
            try
            {
                text = string.Empty;
                for (var i = 0; i < textInputs.Count; i++)
                {
                    // The last segment gets no trailing separator; an empty list leaves text
                    // empty, so the URL ends with "username=...&".
                    if (i == textInputs.Count - 1)
                    {
                        // Segment text is HTML-decoded before URL-encoding, so entities such as
                        // "&amp;" reach the service as the plain characters they stand for.
                        text = text + "input=" + HttpUtility.UrlEncode(System.Net.WebUtility.HtmlDecode(textInputs[i]));
                    }
                    else
                    {
                        text = text + "input=" + HttpUtility.UrlEncode(System.Net.WebUtility.HtmlDecode(textInputs[i])) + sep;
                    }
                }
                string webUrl = YmtUrl +
                            "v2/?source_type=RENTAZO" +
                            "&credential=" + Uri.EscapeDataString(credential ?? "") +
                            sep + "from=" + langfrom +
                            sep + "to=" + langto +
                            sep + "username=" + Uri.EscapeDataString(username ?? "") +
                            sep + text;
                webService = new AlexaWebService(webUrl, "GET");
                target = new List<string>();
                content = webService.GetResponse();
                
                var json = JsonConvert.DeserializeObject<dynamic>(content);
                var translate = json["translation"]["translation"]["target_text"];
                // An array yields one entry per element through a string cast; otherwise the
                // single token is cast, so a JSON null adds a null entry and an object token
                // throws and is wrapped.
                if (translate.GetType().Equals(typeof(Newtonsoft.Json.Linq.JArray)))
                {
                    foreach (var tr in translate)
                    {
                        var t = (string)tr;
                        target.Add(t);
                    }
                }
                else
                {
                    target.Add((string)translate);
                }
            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }

            return target;
        }

        /// <summary>
        /// GETs v2/languages/ and expects a top-level JSON array of objects carrying "name" and
        /// "language"; any other shape throws while indexing and surfaces as MTException.
        /// </summary>
        public List<SupportedLanguagesModel> SupportedLanguages(string credential)
        {
            string content = null;
            AlexaWebService webService = null;
            List<SupportedLanguagesModel> SupportedLang = new List<SupportedLanguagesModel>();
            try
            {
                string webUrl = YmtUrl + "v2/languages/?credential=" + Uri.EscapeDataString(credential ?? "");
                webService = new AlexaWebService(webUrl, "GET");
                content = webService.GetResponse();
                var res = JsonConvert.DeserializeObject<dynamic>(content);
                foreach (var lang in res)
                {
                    var supportedLanguagesmodel = new SupportedLanguagesModel();
                    supportedLanguagesmodel.name = lang["name"];
                    supportedLanguagesmodel.language = lang["language"];
                    SupportedLang.Add(supportedLanguagesmodel);
                }
            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }
            return SupportedLang;
        }

        /// <summary>
        /// Returns a fixed list of three languages, Chinese, French and English in that order,
        /// without any network call.
        /// </summary>
        public List<SupportedLanguagesModel> SupportedLanguages()
        {
            List<SupportedLanguagesModel> SupportedLang = new List<SupportedLanguagesModel>();

            SupportedLanguagesModel SupportedLanguagesModel2 = new SupportedLanguagesModel();
            SupportedLanguagesModel2.language = "zhs";
            SupportedLanguagesModel2.name = "Chinese";

            SupportedLanguagesModel SupportedLanguagesModel3 = new SupportedLanguagesModel();
            SupportedLanguagesModel3.language = "fra";
            SupportedLanguagesModel3.name = "French";

            SupportedLanguagesModel SupportedLanguagesModel4 = new SupportedLanguagesModel();
            SupportedLanguagesModel4.language = "eng";
            SupportedLanguagesModel4.name = "English";

            SupportedLang.Add(SupportedLanguagesModel2);
            SupportedLang.Add(SupportedLanguagesModel3);
            SupportedLang.Add(SupportedLanguagesModel4);

            return SupportedLang;
        }

        /// <summary>
        /// To determine valid request identity for translation
        /// </summary>
        /// <param name="credential"></param>
        /// <returns>true/false</returns> 
        public bool CheckCredential(string credential, string username)
        {
            // Runs the full verification, including the possible second request for languages, and
            // keeps only the validity flag.
            return VerifyCredentials(credential, username).IsValid;
        }

        /// <summary>
        /// POSTs the credential, and the username when it is not empty, to verify_credentials. The
        /// result is valid only when status is exactly "OK", and the languages come from the same
        /// reply when it carries them.
        /// </summary>
        public CredentialVerificationResult VerifyCredentials(string credential, string username)
        {
            CredentialVerificationResult credentialVerificationResult = new CredentialVerificationResult();
            AlexaWebService webService = null;
            try
            {
                string web_url = YmtUrl + "v2/verify_credentials/?";
                string post_parameter = "credential=" + Uri.EscapeDataString(credential ?? "") + "&username=" + Uri.EscapeDataString(username ?? "");
                // An empty username drops the username field entirely instead of sending
                // "username=".
                if (username.Length == 0)
                {
                    post_parameter = "credential=" + Uri.EscapeDataString(credential ?? "");
                }

                webService = new AlexaWebService(web_url, "POST", post_parameter);
                string content = webService.GetResponse();
                dynamic response_str = JsonConvert.DeserializeObject<dynamic>(content);
                string status = response_str["status"];
                // string.Equals is ordinal and case-sensitive here, so "ok" or a missing status
                // both give IsValid false.
                credentialVerificationResult.IsValid = status != null && status.Equals("OK");
                credentialVerificationResult.SupportedLanguages = ParseSupportedLanguages(response_str);
                // Only a valid credential whose reply lists no languages triggers the second
                // request to the languages endpoint; an invalid one never does.
                if (credentialVerificationResult.IsValid && credentialVerificationResult.SupportedLanguages.Count == 0)
                {
                    credentialVerificationResult.SupportedLanguages = SupportedLanguages(credential);
                }
            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }
            return credentialVerificationResult;
        }

        /// <summary>
        /// Reads the language array from "supported_languages", falling back to "languages"; with
        /// neither key present, the result is an empty list.
        /// </summary>
        private List<SupportedLanguagesModel> ParseSupportedLanguages(dynamic response)
        {
            List<SupportedLanguagesModel> supportedLang = new List<SupportedLanguagesModel>();
            var languages = response["supported_languages"];
            if (languages == null)
            {
                languages = response["languages"];
            }

            if (languages == null)
            {
                return supportedLang;
            }

            foreach (var lang in languages)
            {
                // The code comes from "language", else from "code"; an explicit JSON null under
                // "language" gives an empty string and does not fall back.
                string code = lang["language"]?.ToString() ?? lang["code"]?.ToString();
                string name = lang["name"]?.ToString();
                // An entry is kept when either its code or its name is non-blank, so a model may
                // carry a null or empty code.
                if (!string.IsNullOrWhiteSpace(code) || !string.IsNullOrWhiteSpace(name))
                {
                    supportedLang.Add(new SupportedLanguagesModel
                    {
                        language = code,
                        name = name
                    });
                }
            }

            return supportedLang;
        }

        /// <summary>
        /// To determine valid user for translation
        /// </summary>
        /// <param name="credential"></param>
        /// <returns>true/false</returns> 
        public bool CheckUserQualification(string credential)
        {
            // GETs the qualification endpoint with the credential appended to the path. It returns
            // true only for a status of exactly "OK"; a reply without status leaves resStatus
            // null, so Equals throws and the caller gets MTException.
            bool target = false;
            AlexaWebService webService = null;
            try
            {
                string web_url = YmtUrl + "customer/check_user_qualification/" + credential;
                webService = new AlexaWebService(web_url, "GET");
                string content = webService.GetResponse();
                dynamic responseStr = JsonConvert.DeserializeObject<dynamic>(content);
                string resStatus = responseStr["status"];
                if (resStatus.Equals("OK"))
                {
                    target = true;
                }
                else
                {
                    target = false;
                }
            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }
            return target;
        }

        /// <summary>
        /// Returns the cached map when present; otherwise it fetches it once and caches it. A
        /// failed fetch leaves the cache empty, so the next call tries again.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> GetRentazoLangCodes()
        {
            if (_rentazoLangCodesCache != null)
            {
                return _rentazoLangCodesCache;
            }

            string content = null;
            AlexaWebService webService = null;

            Dictionary<string, Dictionary<string, string>> response = new Dictionary<string, Dictionary<string, string>>();

            try
            {
                string web_url = YmtUrl + "v2/rentazo_lang_codes/";
                webService = new AlexaWebService(web_url, "GET");
                content = webService.GetResponse();
                // The reply must be an object of objects whose values are strings; a JSON "null"
                // reply returns null and leaves the cache unset.
                response = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(content);
                _rentazoLangCodesCache = response;
            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }

            return response;
        }

        /// <summary>
        /// POSTs one source/target pair as JSON to the adaptive-segment endpoint and returns the
        /// target_text the service echoes back, blocking on each async call with .Result.
        /// </summary>
        public string StoreTranslation(string credential, string source, string target, string langFrom, string langTo, string projectId, string username)
        {
            string storedSegment = string.Empty;
            string langTo_ = langTo;
            string langFrom_ = langFrom;

            string apiEndpoint = ai_online + "adaptive_translation/add_adaptive_segment";

            try
            {
                // JavaScriptSerializer uses these property names as JSON keys, so credential and
                // username are sent under those exact names.
                var data = new
                {
                    source_type = "RENTAZO",
                    credential,
                    project_id = projectId,
                    from = langFrom_,
                    to = langTo_,
                    input = source,
                    target_text = target,
                    username
                };

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string requestJson = serializer.Serialize(data);


                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpContent content = new StringContent(requestJson, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = client.PostAsync(apiEndpoint, content).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        string responseData = response.Content.ReadAsStringAsync().Result;

                        // JavaScriptSerializer yields nested dictionaries here, so a missing key
                        // throws KeyNotFoundException, and a non-string target_text fails the
                        // string assignment; both are wrapped below.
                        dynamic responseJson = serializer.Deserialize<dynamic>(responseData);
                        storedSegment = responseJson["translation"]["translation"]["target_text"];
                    }
                    else
                    {
                        // This MTException is itself caught by the catch below and rethrown from
                        // its message.
                        throw new RentaZo.MTInterfaces.MTException(string.Format("Error: {0}", response.StatusCode), response.ReasonPhrase);
                    }


                }

            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }

            return storedSegment;
        }

        /// <summary>
        /// POSTs lists of sources and targets as JSON arrays under "input" and "target_text" and
        /// returns ids. These are the prefilled indexes unless the reply supplies its own. A null
        /// source throws before the try block, so it is not wrapped as MTException.
        /// </summary>
        public int[] StoreTranslation(string credential, List<string> source, List<string> target, string langFrom, string langTo, string projectId, string username)
        {
            var logger = new Logger(@"C:\output.txt");
            int[] _addedIds = new int[source.Count];

            // With three sources, the default result is [0, 1, 2].
            for (int i = 0; i < source.Count; i++) {
                _addedIds[i] = i;
            }

            // Auto-generate between 0-source.Length

            string langTo_ = langTo;
            string langFrom_ = langFrom;

            string apiEndpoint = ai_online + "adaptive_translation/add_adaptive_segment";

            try
            {
                var data = new
                {
                    source_type = "RENTAZO",
                    credential,
                    project_id = projectId,
                    from = langFrom_,
                    to = langTo_,
                    input = source,
                    target_text = target,
                    username
                };

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string requestJson = serializer.Serialize(data);


                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpContent content = new StringContent(requestJson, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = client.PostAsync(apiEndpoint, content).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        string responseData = response.Content.ReadAsStringAsync().Result;

                        dynamic responseJson = serializer.Deserialize<dynamic>(responseData);
                        // An id array in the service's "stored_segments_count" replaces the
                        // prefilled indexes; a plain count keeps them.
                        object storedSegments = responseJson["stored_segments_count"];
                        // JavaScriptSerializer returns JSON arrays as object[], so the cast
                        // succeeds only for an array; a number yields null here and keeps the
                        // defaults, while a missing key throws and is wrapped.
                        object[] storedIds = storedSegments as object[];
                        if (storedIds != null)
                        {
                            // Each element goes through Convert.ToInt32, e.g. [12, 15] returns two
                            // ids even when three sources were sent; a non-numeric element throws
                            // and is wrapped.
                            _addedIds = Array.ConvertAll(storedIds, id => Convert.ToInt32(id));
                        }
                    }
                    else
                    {
                        throw new RentaZo.MTInterfaces.MTException(string.Format("Error: {0}", response.StatusCode), response.ReasonPhrase);
                    }
                }

            }
            catch (Exception e)
            {
                throw new RentaZo.MTInterfaces.MTException(e.Message, e.Message);
            }

            return _addedIds;
        }
    }
}
