/*
 * Static gateway between the plugin and the translation service proxy. Every call takes one shared
 * proxy from getNewProxy, and the options-based calls first log in through GetTokenCode with the
 * token and endpoint from QuavaFenOptions. A single segment goes out in one request, while
 * BatchTranslatev2 cuts its input into slices of 24 and joins the replies in order. Each
 * GetTokenCode call performs a fresh Login and overwrites the shared TokenCode field, so a batch
 * of n slices logs in n times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.IO.Compression;
namespace IxviRix
{
    class GalnoTroHelper
    {
        /// <summary>
        /// Holds the token from the latest GetTokenCode call; every login overwrites it, and no
        /// method here reads it back.
        /// </summary>
        static string TokenCode;
        static GalnoTro.MTService service = null;

        /// <summary>
        /// The first call creates the proxy, and every later call returns that same instance from
        /// the static field.
        /// </summary>
        public static CyvoTix.IMTService getNewProxy()
        {
            if(service == null)
            {
                service = new GalnoTro.MTService();
            }
            return service;
        }

        public static string GetTokenCode(QuavaFenOptions options)
        {
            var serviceClient = (CyvoTix.IMTService)GalnoTroHelper.getNewProxy();
            // The 'as IDisposable' cast yields null when the proxy does not implement IDisposable,
            // and a using block accepts null, so in that case nothing is disposed.
            using (serviceClient as IDisposable)
            {
                TokenCode = serviceClient.Login(options.SecureSettings.Password, options.GeneralSettings.APIEndpoint);
            }
            return TokenCode;
        }

        public static string Login(string password, string endpoint)
        {
            var serviceClient = (CyvoTix.IMTService)getNewProxy();
            using (serviceClient as IDisposable)
            {
                return serviceClient.Login(password, endpoint);
            }
        }

        /// <summary>
        /// Logs in first, then lists the pairs with the fresh token at the configured endpoint.
        /// </summary>
        public static List<string[][]> ListSupportedLanguages(QuavaFenOptions options)
        {
            return ListSupportedLanguages(GetTokenCode(options), options.GeneralSettings.APIEndpoint);
        }

        public static List<string[][]> ListSupportedLanguages(string tokenCode, string endpoint)
        {
            var serviceClient = (CyvoTix.IMTService)getNewProxy();
            using (serviceClient as IDisposable)
            {
                var supportedLangs = serviceClient.ListSupportedLanguagePairs(tokenCode, endpoint);
                return supportedLangs;
            }
        }

        public static GalnoTro.Storage.TranslationResultModel Translatev2(QuavaFenOptions options, string input, string srcLangCode, string trgLangCode, string model)
        {
            var serviceClient = (CyvoTix.IMTService)getNewProxy();
            using (serviceClient as IDisposable)
            {
                // GetTokenCode runs while the arguments are evaluated, so the login completes
                // before the translate request is sent on the same proxy.
                var output = serviceClient.Translatev2(GetTokenCode(options), input, srcLangCode, trgLangCode, model, options.GeneralSettings.APIEndpoint);
                return output;
            }
        }

        public static List<GalnoTro.Storage.TranslationResultModel> BatchTranslatev2(QuavaFenOptions options, List<string> input, string srcLangCode, string trgLangCode, string model)
        {
            // Example: 50 inputs give i = 0, 24 and 48, and batches of 24, 24 and 2. An empty list
            // sends no request, performs no login and returns an empty list.
            int batchSize = 24;
            var serviceClient = (CyvoTix.IMTService)getNewProxy();
            using (serviceClient as IDisposable)
            {
                List<GalnoTro.Storage.TranslationResultModel> allOutputs = new List<GalnoTro.Storage.TranslationResultModel>();
                for (int i = 0; i < input.Count; i = i + batchSize)
                {
                    List<string> inputBatch = input.Skip(i).Take(batchSize).ToList();
                    // A new token is fetched for every batch. The replies are appended in batch
                    // order, so they follow the input order as long as each reply keeps the order
                    // of its batch.
                    var outputs = serviceClient.BatchTranslatev2(GetTokenCode(options), inputBatch, srcLangCode, trgLangCode, model, options.GeneralSettings.APIEndpoint);
                    allOutputs.AddRange(outputs);
                }
                return allOutputs;
            }
        }


    }
}
