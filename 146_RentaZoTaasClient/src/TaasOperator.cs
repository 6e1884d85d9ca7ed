// Missing from the first commit (no part holds it): what 209's termbase add-in manager asks the TaaS plug-in for outside a
// segment's lookup (TBAddinManager.Taas.cs): the service's languages, domains and the user's private collections as the
// options form stored them (refreshed from the service on request), the manual lookup, and the entries the user adds or
// changes. Written from 023's ITaasOperator and its callers.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Addins.Common.Utils;
using RentaZo.TBInterfaces.Taas;

namespace RentaZo.TaasClient
{
    internal class TaasOperator : ITaasOperator
    {
        /// <summary>The service's two-letter code of a host language name (three letters; a two-letter code stays).</summary>
        internal static string ServiceCode(string langName)
        {
            return langName != null && langName.Length == 3 ? LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(langName) : langName;
        }

        private static Settings settings
        {
            get { return SettingsHolder.Instance.Settings; }
        }

        public string[] GetSupportedLangCodes()
        {
            // A file saved before the languages were fetched holds none (the options form fetches them when it opens).
            return (settings.SupportedLanguages ?? new List<Language>()).Select(l => l.Code).ToArray();
        }

        public TaasDomainTree GetDomains()
        {
            return settings.DomainTree;
        }

        public Task RefreshDomains()
        {
            return Task.Factory.StartNew(() =>
            {
                using (var client = new RestClient.TaasClient())
                    settings.DomainTree = DomainHelper.CreateDomainTree(client.Domains());
                SettingsHolder.Instance.Save();
            });
        }

        public TaasCollection[] GetPrivateCollections()
        {
            return (settings.PrivateCollections ?? new List<Collection>()).Select(c => new TaasCollection()).ToArray();
        }

        public Task RefreshPrivateCollections()
        {
            return Task.Factory.StartNew(() =>
            {
                using (var client = new RestClient.TaasClient())
                    settings.PrivateCollections = client.Collections().Where(c => c.Type.Equals("private", System.StringComparison.InvariantCultureIgnoreCase)).ToList();
                SettingsHolder.Instance.Save();
            });
        }

        /// <summary>Looks the text up as a segment of the language searched in.</summary>
        public TaasTerminologyResult[] ManualLookup(string text, string srcLang, string trgLang, bool lookupInTargetLang,
            string domainId, TaasCollectionType[] collections, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var session = lookupInTargetLang ? new TaasSession(trgLang, srcLang) : new TaasSession(srcLang, trgLang);
            return session.Lookup(RentaZo.Addins.Common.DataStructures.SegmentBuilder.CreateFromString(text), domainId, collections);
        }

        public Task InsertEntry(IDictionary<string, string[]> termsOfLanguages, int targetCollectionId, string domainId)
        {
            return Task.Factory.StartNew(() =>
            {
                using (var client = new RestClient.TaasClient())
                    client.InsertEntry(byServiceCode(termsOfLanguages), targetCollectionId, domainId);
            });
        }

        public Task UpdateEntry(int entryId, IDictionary<string, string[]> termsOfLanguages)
        {
            return Task.Factory.StartNew(() =>
            {
                using (var client = new RestClient.TaasClient())
                    client.UpdateEntry(entryId, byServiceCode(termsOfLanguages));
            });
        }

        private static IDictionary<string, string[]> byServiceCode(IDictionary<string, string[]> termsOfLanguages)
        {
            return termsOfLanguages.ToDictionary(l => ServiceCode(l.Key), l => l.Value);
        }
    }
}
