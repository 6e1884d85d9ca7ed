/*
 * Lists translation glossaries over HTTP for every location in the given endpoint list except
 * "global", and returns them keyed by short id. GetAllGlossaries asks GetGlossariesForLocation for
 * each location. That method follows page tokens through the injected wrapper's synchronous Get
 * and passes each page to ConvertToGoogleGlossary, which turns the raw JSON entries into
 * GoogleCloudGlossary objects. The URLs are relative ("us-central1/glossaries"), so the client
 * behind the wrapper must resolve them against a base address. A failing location is logged and
 * does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Bridarix.Utils;
using RentaZo.GoogleAdvancedMT.Models;
using Newtonsoft.Json;

namespace RentaZo.GoogleAdvancedMT.Glossaries
{
    public class GlossaryLoader
    {
        private readonly IHttpClientWrapper _httpClientWrapper;

        public GlossaryLoader(IHttpClientWrapper httpClientWrapper)
        {
            _httpClientWrapper = httpClientWrapper;
        }

        /// <summary>
        /// Gets all glossaries in Google Cloud Platform 
        /// The glossaries are loaded from every listed location except the global one
        /// </summary>
        public Dictionary<string, GoogleCloudGlossary> GetAllGlossaries(RegionalEndpoints regionalEndpoints)
        {
            var glossaries = new Dictionary<string, GoogleCloudGlossary>();

            foreach (var location in regionalEndpoints.Locations)
            {
                // The comparison ignores case, so "Global" and "GLOBAL" are skipped as well.
                if (string.Equals(location.LocationId, "global", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var locationGlossaries = this.GetGlossariesForLocation(location.LocationId);
                foreach (var locationGlossary in locationGlossaries)
                {
                    // Ids can repeat across locations, and the first location listed wins. If
                    // "terms" exists in both us-central1 and europe-west1 and us-central1 comes
                    // first, only its entry is kept and later ones are dropped without a log line.
                    if (glossaries.ContainsKey(locationGlossary.Id))
                    {
                        continue;
                    }

                    glossaries.Add(locationGlossary.Id, locationGlossary);
                }
            }

            return glossaries;
        }

        private List<GoogleCloudGlossary> GetGlossariesForLocation(string locationId)
        {
            // Builds the relative URL for one page. A null or whitespace token gives
            // "us-central1/glossaries", and token "a b" gives
            // "us-central1/glossaries?pageToken=a%20b" after escaping.
            string BuildGlossariesRequestUrl(string nextPageToken)
            {
                return $"{locationId}/glossaries" +
                    $"{(string.IsNullOrWhiteSpace(nextPageToken) ? string.Empty : $"?pageToken={Uri.EscapeDataString(nextPageToken)}")}";
            }

            var allGlossaries = new List<GoogleCloudGlossary>();
            string nextPageToken = null;
            // A do-while loop makes the first request run with a null token, and it repeats while
            // the response carries a non-blank next token.
            do
            {
                var url = BuildGlossariesRequestUrl(nextPageToken);

                var response = this._httpClientWrapper.Get(url);
                // The body is read before the status check so that the error text the service sent
                // can go into the log.
                var responseBody = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    Log.WriteError($"Error loading glossaries from location: '{locationId}': {responseBody}");
                    // On a failed page the loop stops and the method returns the pages already
                    // collected, without throwing, so a caller cannot tell a partial list from a
                    // complete one.
                    break;
                }

                GlossariesResponse googleCloudGlossaryResponse = JsonConvert.DeserializeObject<GlossariesResponse>(responseBody);
                // A null deserialized body or a missing "glossaries" array counts as an empty
                // page. Conversion runs here, because AddRange enumerates the lazy iterator.
                allGlossaries.AddRange(ConvertToGoogleGlossary(googleCloudGlossaryResponse?.Glossaries ?? new List<GlossaryResponse>(), locationId));

                nextPageToken = googleCloudGlossaryResponse?.NextPageToken;
            }
            while (!string.IsNullOrWhiteSpace(nextPageToken));

            return allGlossaries;
        }

        
        /// <summary>
        /// A yield iterator that produces one glossary per entry, in the order the response lists
        /// them.
        /// </summary>
        private IEnumerable<GoogleCloudGlossary> ConvertToGoogleGlossary(List<GlossaryResponse> response, string location)
        {
            foreach(var glossary in response)
            {
                var languageCodeList = new List<string>();
                bool isUnidirectional;
                string sourceLanguage = string.Empty;
                string targetLanguage = string.Empty;

                // A languagePair marks a one-way glossary: the list holds source then target and
                // both language fields are set. Otherwise the languageCodesSet list is used as it
                // is, and source and target stay empty strings.
                if (glossary.LanguagePair != null)
                {
                    sourceLanguage = glossary.LanguagePair.SourceLanguageCode;
                    targetLanguage = glossary.LanguagePair.TargetLanguageCode;
                    languageCodeList.Add(sourceLanguage);
                    languageCodeList.Add(targetLanguage);
                    isUnidirectional = true;
                }
                else
                {
                    languageCodeList = glossary.LanguageCodesSet.Codes;
                    isUnidirectional = false;
                }

                // Id is the short form taken from the full resource name by the helper, while Name
                // keeps the full name.
                string glossaryid = GoogleAdvancedCommunicationHelper.GetIdFromFullName(glossary.Name, "glossaries");

                yield return new GoogleCloudGlossary(glossaryid, glossary.Name, languageCodeList, isUnidirectional, sourceLanguage, targetLanguage, location);
            }
        }
    }
}
