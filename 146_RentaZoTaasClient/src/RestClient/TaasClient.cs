// Missing from the first commit (no part holds it): the plug-in's client of the TaaS term service's REST API, written from
// its callers (OptionsForm, TaasOperator, TaasSession). The API's root is the program's "TaasClient.ApiRootUrl" setting
// (SettingsHolder); each call carries the user's access key (the options form's) and answers JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace RentaZo.TaasClient.RestClient
{
    /// <summary>
    /// One connection to the service: languages, domains and collections for the options form, term lookups of a text,
    /// and the entries the user adds or changes.
    /// </summary>
    public class TaasClient : IDisposable
    {
        private readonly WebClient web = new WebClient { Encoding = Encoding.UTF8 };
        private readonly string root;

        public TaasClient()
        {
            root = SettingsHolder.Instance.ApiRootUrl ?? "";
            if (!root.EndsWith("/"))
                root += "/";
            web.Headers["X-TaaS-Key"] = SettingsHolder.Instance.Settings?.AccessKey ?? "";
            if (!string.IsNullOrEmpty(SettingsHolder.AuthorizationHeader))
                web.Headers[HttpRequestHeader.Authorization] = SettingsHolder.AuthorizationHeader;
        }

        public Language[] Languages() => get<Language[]>("languages");

        public Domain[] Domains() => get<Domain[]>("domains");

        public Collection[] Collections() => get<Collection[]>("collections");

        /// <summary>The terms found in <paramref name="text"/>, with the entries they stand in.</summary>
        public TermHit[] Lookup(string text, string sourceLang, string targetLang, string domainId, IEnumerable<string> collectionTypes)
        {
            string query = "terms?sourceLang=" + Uri.EscapeDataString(sourceLang) + "&targetLang=" + Uri.EscapeDataString(targetLang)
                + "&collections=" + Uri.EscapeDataString(string.Join(",", collectionTypes))
                + (string.IsNullOrEmpty(domainId) ? "" : "&domain=" + Uri.EscapeDataString(domainId))
                + "&text=" + Uri.EscapeDataString(text);
            return get<TermHit[]>(query);
        }

        /// <summary>Adds an entry with the terms of each language to a collection; answers its id.</summary>
        public int InsertEntry(IDictionary<string, string[]> termsOfLanguages, int collectionId, string domainId)
        {
            return send<EntryId>("POST", "entries", new EntryData { Collection = collectionId, Domain = domainId, Terms = termsOfLanguages }).Id;
        }

        public void UpdateEntry(int entryId, IDictionary<string, string[]> termsOfLanguages)
        {
            send<EntryId>("PUT", "entries/" + entryId, new EntryData { Terms = termsOfLanguages });
        }

        private T get<T>(string call)
        {
            web.Headers[HttpRequestHeader.Accept] = "application/json";
            return JsonConvert.DeserializeObject<T>(answer(() => web.DownloadString(root + call)));
        }

        private T send<T>(string method, string call, object body)
        {
            web.Headers[HttpRequestHeader.ContentType] = "application/json";
            return JsonConvert.DeserializeObject<T>(answer(() => web.UploadString(root + call, method, JsonConvert.SerializeObject(body))));
        }

        /// <summary>
        /// The service's answer; a refused key and an unreachable service fail as the options form tells them apart (the
        /// service's security and endpoint failures), with the cause's message.
        /// </summary>
        private static string answer(Func<string> call)
        {
            try
            {
                return call();
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new System.ServiceModel.Security.MessageSecurityException(ex.Message, ex);
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.ConnectFailure || ex.Status == WebExceptionStatus.NameResolutionFailure)
            {
                throw new System.ServiceModel.EndpointNotFoundException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            web.Dispose();
        }

        private class EntryData
        {
            [JsonProperty("collection")] public int Collection;
            [JsonProperty("domain")] public string Domain;
            [JsonProperty("terms")] public IDictionary<string, string[]> Terms;
        }

        private class EntryId
        {
            [JsonProperty("id")] public int Id;
        }
    }
}

// The service's answers, kept in the plug-in's settings (beside the options form that shows them).
namespace RentaZo.TaasClient
{
    /// <summary>A language the service holds terms of (two-letter code).</summary>
    public class Language
    {
        [JsonProperty("code")] public string Code { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
    }

    /// <summary>A subject domain; a domain with a parent is one of its sub-domains.</summary>
    public class Domain
    {
        [JsonProperty("id")] public string Id { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("parentId")] public string ParentId { get; set; }
    }

    /// <summary>A term collection; its type is "private" for the user's own, "public" or the term bank's otherwise.</summary>
    public class Collection
    {
        [JsonProperty("id")] public int Id { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("type")] public string Type { get; set; }
    }

    /// <summary>A term found in a looked up text: where it stands, and its entry's TBX markup (termEntry).</summary>
    public class TermHit
    {
        [JsonProperty("start")] public int Start { get; set; }
        [JsonProperty("length")] public int Length { get; set; }
        [JsonProperty("entry")] public string Entry { get; set; }
    }
}
