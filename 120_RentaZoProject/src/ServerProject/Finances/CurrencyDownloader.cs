/*
 * Returns the currencies a server supports, downloading them at most once an hour per server URL
 * and otherwise serving the per-server cached copy. The public method checks the last-success time
 * for the URL. If it is stale or missing, the private method runs the remote query on a task,
 * merges the result into the cached miscellaneous data, saves it, and only then records the
 * success time. Empty results and exceptions come back as null, and the public method then falls
 * back to whatever is cached. The constructor is private, so callers share the single Instance and
 * its timestamps.
 */
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.Preferences;
using Bridarix.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RentaZo.Project.ServerProject.Finances
{
    public class CurrencyDownloader
    {
        /// <summary>
        /// Keyed by server URL and written only after a save succeeds, so failed or empty downloads
        /// are retried on the very next call; the concurrent dictionary lets calls for several
        /// servers overlap.
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTime> lastSuccessfulAttempt = new ConcurrentDictionary<string, DateTime>();
        
        private CurrencyDownloader()
        {
        }

        public async Task<List<LTCurrency>> DownloadCurrenciesAsync(string serverUrl)
        {
            // Example: a success at 10:00 UTC means a call at 10:59 reads the cache and a call at
            // 11:01 downloads again.
            if (lastSuccessfulAttempt.TryGetValue(serverUrl, out DateTime lastTime) && lastTime.AddHours(1) > DateTime.UtcNow)
            {
                return LTOnlineCacheManager.LoadMiscellaneous(serverUrl).Currencies;
            }

            var downloaded = await downloadCurrenciesAsync(serverUrl);

            return downloaded ?? LTOnlineCacheManager.LoadMiscellaneous(serverUrl)?.Currencies;
        }

        private async Task<List<LTCurrency>> downloadCurrenciesAsync(string serverUrl)
        {
            try
            {
                var ltManager = RemotingObjectFactory.GetServerLTManager(serverUrl);

                // The remote call blocks, so it runs on a pool task and the caller can await it.
                var supported = await Task.Factory.StartNew(() => ltManager.GetSupportedCurrencies());
                if (supported == null || !supported.Any())
                {
                    Log.WriteWarning("No supported currency was download from server " + serverUrl);
                    return null;
                }

                // Starts from an empty cache object when nothing is cached yet, so the merge and
                // save still work on a first download.
                var cachedMiscellaneous = LTOnlineCacheManager.LoadMiscellaneous(serverUrl) ?? new RentaZo.Controls.LanguageTerminal.PersistedData.LTOnlineMiscellaneousCache();

                var merged = LanguageTerminalPreferencesHelper.MergeCurrenciesWithKeepingTimestamps(cachedMiscellaneous.Currencies, supported);
                cachedMiscellaneous.Currencies = merged;
                LTOnlineCacheManager.SaveMiscellaneous(cachedMiscellaneous, serverUrl);

                // Recorded after the save, so the one-hour window only opens when the cache really
                // holds fresh data.
                lastSuccessfulAttempt.AddOrUpdate(serverUrl, DateTime.UtcNow, (url, oldTime) => DateTime.UtcNow);

                return merged;
            }
            catch (Exception ex)
            {
                // Swallowed and turned into null so the public method can fall back to the cache.
                Log.WriteWarning($"Failed to download supported currencies from server {serverUrl} - {ex}");
                return null;
            }
        }

        public static CurrencyDownloader Instance { get; } = new CurrencyDownloader();
    }
}
