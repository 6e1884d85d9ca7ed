using System.Collections.Generic;
using System.Linq;
using RentaZo.VelroDex.Helpers;

namespace RentaZo.VelroDex.LorvalorAPI
{
    /// <summary>
    /// The lorvalor REST service's calls (in no part: written from its callers, the service helper and the options form, on
    /// the request URLs of <see cref="ApiReference"/>): the domains of a server, a text's translation and storing a
    /// translation. A reply whose status is not OK is an <see cref="MTInterfaces.MTException"/> with the service's message.
    /// </summary>
    public static class ApiConnecter
    {
        public static List<Domain> GetDomains(string serviceUrl)
        {
            return new DomainCollection(RestHelper.DownloadUTF8String(ApiReference.BuildGetDomainsWithoutSessionUrl(serviceUrl))).Domains;
        }

        public static TranslationData Translate(string text, VelroDexSessionInformation sessionInfo)
        {
            return checkStatus(new TranslationData(RestHelper.DownloadUTF8String(ApiReference.BuildGetTranslationUrl(text, sessionInfo))));
        }

        public static TranslationData[] Translate(string[] texts, VelroDexSessionInformation sessionInfo)
        {
            return texts.Select(t => Translate(t, sessionInfo)).ToArray();
        }

        public static void UpdateTranslation(string text, string translation, VelroDexSessionInformation sessionInfo)
        {
            checkStatus(new TranslationData(RestHelper.DownloadUTF8String(ApiReference.BuildStoreTranslationUrl(text, translation, sessionInfo))));
        }

        public static void UpdateTranslation(string[] texts, string[] translations, VelroDexSessionInformation sessionInfo)
        {
            for (int i = 0; i < texts.Length; i++)
                UpdateTranslation(texts[i], translations[i], sessionInfo);
        }

        private static TranslationData checkStatus(TranslationData data)
        {
            if (data.Status != "OK")
                throw new MTInterfaces.MTException(string.Format(LocalizationHelper.Instance.GetResourceString("GenericError"), data.Message),
                    "The lorvalor service refused the request: " + data.Message);
            return data;
        }
    }
}
