/*
 * Caches, per set of connection settings, the names of terminologies that the Amazon Translate
 * account lists, and filters them down to those the options mark active. Each cache key is a
 * string built from region, access key and secret key, so changing any one of the three starts a
 * separate entry. GetAllTerminologiesAsync and UpdateAllTerminologiesSync fill an entry from
 * AmazonMTCommunicationHelper.ListTerminologies. AddTerminology and RemoveTerminology only edit an
 * entry that is already loaded, so the cached list follows imports and deletes without another
 * list request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RentaZo.AmazonMT
{
    class ActiveTeminologies
    {

        /// <summary>
        /// Shared by every method below and by all callers in the process; each value is the list
        /// from the last fetch for that key, later edited in place.
        /// </summary>
        static Dictionary<string, List<string>> allAvailableTerminologiesByOptions = new Dictionary<string, List<string>>();

        public async static Task<List<string>> GetAllTerminologiesAsync(Options options, bool forcedRequest)
        {
            String optionAsString = $"region-{options.GeneralSettings.Region}-accessKey-{options.SecureSettings.AccessKey}-secretKey-{options.SecureSettings.SecretKey}";

            // A forced request refetches even when an entry exists; otherwise the service is
            // called only on the first lookup for a key.
            if (forcedRequest || !allAvailableTerminologiesByOptions.ContainsKey(optionAsString))
            {
                IEnumerable<String> unorderedTerminologyList = Enumerable.Empty<String>();

                unorderedTerminologyList = await AmazonMTCommunicationHelper.ListTerminologies(options);

                List<string> orderedTerminologyList = unorderedTerminologyList.ToList();

                allAvailableTerminologiesByOptions[optionAsString] = orderedTerminologyList;
            }

            return allAvailableTerminologiesByOptions[optionAsString];
        }

        public static void UpdateAllTerminologiesSync(Options options)
        {
            String optionAsString = $"region-{options.GeneralSettings.Region}-accessKey-{options.SecureSettings.AccessKey}-secretKey-{options.SecureSettings.SecretKey}";

            IEnumerable<String> unorderedTerminologyList = Enumerable.Empty<String>();

            // Blocks the calling thread until the list arrives; translate calls this from its
            // error path, which runs inside a lock.
            unorderedTerminologyList = Task.Run(() => AmazonMTCommunicationHelper.ListTerminologies(options)).Result;

            List<string> orderedTerminologyList = unorderedTerminologyList.ToList();

            allAvailableTerminologiesByOptions[optionAsString] = orderedTerminologyList;
        }

        public async static Task<List<string>> GetActiveTerminologiesAsync(Options options)
        {
            List<string> allAvailableTerminologies = await GetAllTerminologiesAsync(options, false);

            // Intersect keeps only names the service still lists, in cached order, and drops
            // duplicates; for example cached [A, B, C] with active [C, X] gives [C].
            return allAvailableTerminologies.Intersect(options.GeneralSettings.ActiveTerminologies).ToList();
        }

        public static void AddTerminology(string newTerminoloyName, Options options)
        {
            String optionAsString = $"region-{options.GeneralSettings.Region}-accessKey-{options.SecureSettings.AccessKey}-secretKey-{options.SecureSettings.SecretKey}";

            // We do not need to request the available terminologies from AWS, 
            // because we can expect that the new terminology will be there upon the next request.
            if (allAvailableTerminologiesByOptions.ContainsKey(optionAsString) 
                && !allAvailableTerminologiesByOptions[optionAsString].Contains(newTerminoloyName))
            {
                allAvailableTerminologiesByOptions[optionAsString].Add(newTerminoloyName);
            }
        }

        /// <summary>
        /// Mirrors AddTerminology: the name is removed only from an already loaded entry, so an
        /// unloaded key or an unknown name leaves the cache unchanged.
        /// </summary>
        public static void RemoveTerminology(string removedTerminologyName, Options options)
        {
            String optionAsString = $"region-{options.GeneralSettings.Region}-accessKey-{options.SecureSettings.AccessKey}-secretKey-{options.SecureSettings.SecretKey}";

            if (allAvailableTerminologiesByOptions.ContainsKey(optionAsString) 
                && allAvailableTerminologiesByOptions[optionAsString].Contains(removedTerminologyName))
            {
                allAvailableTerminologiesByOptions[optionAsString].Remove(removedTerminologyName);
            }
        }
    }
}
