/*
 * Fetches a per-language table of portal URLs from the activator server and picks the entry for
 * the current UI language, falling back to the neutral language entry and then to a fixed URL.
 * GetMyRentaZoUrl is the only entry point: it downloads the table, has the route key chosen from
 * the flag, and turns any failure, including a timeout or a missing neutral entry, into the fixed
 * fallback URL.
 */
using System;
using System.Threading.Tasks;
using Bridarix.Utils;
using RentaZo.Common.Activation;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json;
using RentaZo.Common;
using System.Linq;
using RentaZo.Activator.Common;

namespace RentaZo.Controls.Subscription
{
    public class SubscriptionURLManager
    {
        #region Methods - public

        public SubscriptionURLManager()
        {
            var currentRentaZoVersion = ActivationHandler.GetMainProductVersion();

            // Sent as the User-Agent, for example "RentaZo/9.2" for version 9.2.
            _rentaZoCurrentEdition = $"{_rentaZoEditionPrefix}/{currentRentaZoVersion.Major}.{currentRentaZoVersion.Minor}";
        }

        public async Task<string> GetMyRentaZoUrl(bool isSubscription)
        {
            try
            {
                IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> urlCollection = await GetLanguagesMyRentaZoUrls();

                // FindMyMatchingUrl receives the negated flag, and that value picks its route key.
                string myRentaZoUrl = FindMyMatchingUrl(!isSubscription, urlCollection);

                // A null or blank match, such as a route missing from both language tables, yields
                // the fallback URL.
                return string.IsNullOrWhiteSpace(myRentaZoUrl) ? _fallbackUrl : myRentaZoUrl;
            }
            catch (Exception ex)
            {
                Log.WriteError($"Error while requesting the MyRentaZoUrl-s : {ex}");
                return _fallbackUrl;
            }
        }

        #endregion

        #region Methods - private

        private async Task<IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>>> GetLanguagesMyRentaZoUrls()
        {
            int requestTimeoutInSeconds = 5;

            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Add("User-Agent", _rentaZoCurrentEdition);
                // After five seconds the request is cancelled, and the resulting exception reaches
                // the caller's catch block.
                httpClient.Timeout = System.TimeSpan.FromSeconds(requestTimeoutInSeconds);
                // GetStringAsync throws on a non-success status code, which the caller also turns
                // into the fallback URL.
                string response = await httpClient.GetStringAsync(_activatorServerUrl + _endpoint);

                // The JSON must be an object of language keys, each mapping route key names to
                // URLs.
                return JsonConvert.DeserializeObject<IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>>>(response);
            }
        }

        private string FindMyMatchingUrl(bool isSubscription, IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> urlCollection)
        {
            string myRentazoUrl = string.Empty;

            bool containsLanguage = urlCollection.Any(x => x.Key == _rentaZoLanguage);
            string urlRoute = isSubscription ? _goToWithSerialUrlKeyName : _manageExistingWithoutSerialUrlKeyName;

            if (containsLanguage)
            {
                // If the language exists but lacks the route, FirstOrDefault yields an empty pair
                // whose Value is null, so the neutral table is tried next.
                myRentazoUrl = urlCollection.First(x => x.Key == _rentaZoLanguage).Value.FirstOrDefault(y => y.Key == urlRoute).Value;
            }

            if (!string.IsNullOrWhiteSpace(myRentazoUrl))
            {
                return myRentazoUrl;
            }

            // First throws when there is no neutral entry; that exception and a null result both
            // end in the fallback URL.
            return urlCollection.First(x => x.Key == _neutralLanguageKeyName).Value.FirstOrDefault(y => y.Key == urlRoute).Value;
        }

        #endregion

        #region Properties

        private readonly string _activatorServerUrl = DefaultUrls.DefaultActivatorBaseUrl;
        private readonly string _endpoint = "/api/strings";
        private readonly string _rentaZoLanguage = RentaZoResourceManager.Instance.ResLanguage;
        private readonly string _rentaZoCurrentEdition;
        private const string _rentaZoEditionPrefix = "RentaZo";
        private const string _fallbackUrl = "http://portal.example/";
        private const string _goToWithSerialUrlKeyName = "mymemoq_subscription_url";
        private const string _manageExistingWithoutSerialUrlKeyName = "rentazo_manage_perpetual_url";
        private const string _neutralLanguageKeyName = "neutral";


        #endregion
    }
}
