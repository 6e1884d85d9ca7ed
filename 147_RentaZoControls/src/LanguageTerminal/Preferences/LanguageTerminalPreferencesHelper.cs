using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.LanguageTerminal.Preferences
{
    /// <summary>
    /// Helper class that helps processing data on Preference pages.
    /// </summary>
    public class LanguageTerminalPreferencesHelper
    {
        /// <summary>
        /// Throws an exception with the specified error message if the current user is not Admin or PrimaryAdmin.
        /// </summary>
        public static void CheckIfUserIsAdmin(string errorMessage)
        {
            // The cast throws if the store holds a different user data type.
            LanguageTerminalUserData userData = (LanguageTerminalUserData)UserDataStore.Load();
            if (!userData.IsSet())
            {
                throw new ApplicationException("Cannot load Language Terminal user data.");
            }
            // Only Admin and PrimaryAdmin pass; ProjectManager and Viewer are rejected with the
            // caller's message.
            if (userData.Role != LTUserRoles.Admin && userData.Role != LTUserRoles.PrimaryAdmin)
            {
                throw new ApplicationException(errorMessage);
            }
        }

        /// <summary>
        /// Finds and returns the local pricing strategy that has the specified id.
        /// </summary>
        public static LTPricingStrategy GetPricingStrategyById(Guid id)
        {
            LTLocalPricingStrategyCache localCache = LTLocalCacheManager.LoadPricingStrategies();
            // A cache that has never been filled has a null list, which returns null instead of
            // throwing.
            if (localCache.PricingStrategies == null)
            {
                return null;
            }
            return localCache.PricingStrategies.Where(s => s.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Sets the last used time of the given currency to the current time, and saves it.
        /// </summary>
        public static void RefreshLocalCurrencyLastUsedTime(string currencyCode)
        {
            LTLocalMiscellaneousCache localCache = LTLocalCacheManager.LoadMiscellaneous();
            // The cache is saved only when a currency with exactly this name exists, so an unknown
            // or null code leaves the file untouched.
            if (tryRefreshCurrencyLastUsedTime(currencyCode, localCache.Currencies))
            {
                LTLocalCacheManager.SaveMiscellaneous(localCache);
            }
        }

        /// <summary>
        /// Sets the last used time of the given currency to the current time, and saves it.
        /// </summary>
        public static void RefreshOnlineCurrencyLastUsedTime(string currencyCode, string serverUrl)
        {
            LTOnlineMiscellaneousCache localCache = LTOnlineCacheManager.LoadMiscellaneous(serverUrl);
            if (tryRefreshCurrencyLastUsedTime(currencyCode, localCache.Currencies))
            {
                LTOnlineCacheManager.SaveMiscellaneous(localCache, serverUrl);
            }
        }

        /// <summary>
        /// Sets the last used time of the given currency to the current time, and saves it.
        /// </summary>
        private static bool tryRefreshCurrencyLastUsedTime(string currencyCode, List<LTCurrency> currencies)
        {
            LTCurrency localCurrency = (currencies != null)
                ? currencies.Where(c => c.Name == currencyCode).FirstOrDefault()
                : null;
            if (localCurrency == null)
            {
                return false;
            }
            // Local time is stored, not UTC.
            localCurrency.LastUsedTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Downloads currencies from Language Terminal and merges them with the currencies we
        /// already have, preserving their timestamps.
        /// </summary>
        public static List<LTCurrency> UpdateCurrencies()
        {
            // A missing cache file starts from an empty cache so the download can still be stored.
            var localData = LTLocalCacheManager.LoadMiscellaneous() ?? new LTLocalMiscellaneousCache();
            var downloadedCurrencies = UserServiceWrapper.DownloadCurrencies();
            // Stored currencies that are not in the download are dropped, keeping only what the
            // server still offers.
            localData.Currencies = MergeCurrenciesWithKeepingTimestamps(localData.Currencies, downloadedCurrencies);
            LTLocalCacheManager.SaveMiscellaneous(localData);
            return localData.Currencies;
        }

        /// <summary>
        /// Makes sure each downloaded currency becomes a local currency with its timestamp preserved
        /// (if already existed) or a timestamp of minimum value (otherwise).
        /// </summary>
        public static List<LTCurrency> MergeCurrenciesWithKeepingTimestamps(List<LTCurrency> storedCurrencies, string[] downloadedCurrencies)
        {
            var result = new List<LTCurrency>();
            if (downloadedCurrencies == null)
            {
                // A failed or empty download returns the stored list unchanged instead of wiping
                // it.
                return storedCurrencies;
            }
            foreach (var ltCurrency in downloadedCurrencies)
            {
                if (storedCurrencies == null)
                {
                    // DateTime.MinValue marks a currency that was never used, so it sorts behind
                    // any used one by last-used time.
                    result.Add(new LTCurrency(ltCurrency, DateTime.MinValue));
                }
                else
                {
                    LTCurrency storedCurrency = storedCurrencies.Where(c => c.Name == ltCurrency).FirstOrDefault();
                    // The stored object itself is reused, so its LastUsedTime carries over. For
                    // example, stored USD used yesterday plus downloaded USD and JPY gives USD
                    // with yesterday's time and JPY with MinValue.
                    result.Add(storedCurrency ?? new LTCurrency(ltCurrency, DateTime.MinValue));
                }
            }
            return result;
        }

        /// <summary>
        /// Refreshes the local copy of pricing strategies with data downloaded from Language Terminal.
        /// </summary>
        public static void UpdatePricingStrategies()
        {
            var downloadedList = UserServiceWrapper.DownloadPricingStrategies();
            var localCache = LTLocalCacheManager.LoadPricingStrategies();
            // The downloaded list replaces the local one wholesale; nothing local is merged in.
            localCache.PricingStrategies = downloadedList;
            LTLocalCacheManager.SavePricingStrategies(localCache);
        }

        /// <summary>
        /// Downloads the latest user role from Language Terminal.
        /// </summary>
        public static void UpdateUserRole()
        {
            LanguageTerminalUserData userData = (LanguageTerminalUserData)UserDataStore.Load();
            // Without a signed-in user there is nothing to update, so this returns quietly instead
            // of throwing as CheckIfUserIsAdmin does.
            if (!userData.IsSet())
            {
                return;
            }
            // A failed download demotes the stored role to Viewer, which then blocks admin-only
            // uploads until a later refresh succeeds.
            LTUserRoles role = downloadUserRoleFallbackToViewer();
            userData.Role = role;
            UserDataStore.Save(userData);
        }

        /// <summary>
        /// Uploads the specified client - if given - if LT does not know it yet. Returns the new client or null.
        /// </summary>
        public static LTClient UploadClientIfUnknownByLT(string client)
        {
            if (string.IsNullOrWhiteSpace(client))
            {
                return null;
            }
            LTLocalProjectMetaCache localMeta = LTLocalCacheManager.LoadProjectMeta();
            if (localMeta.Clients == null)
            {
                localMeta.Clients = new List<LTClient>();
            }
            // The match is on exact, case-sensitive name.
            LTClient newClient = localMeta.Clients.FirstOrDefault(c => c.Name == client);
            if (newClient == null)
            {
                // The admin check runs only when a new client would be created, so non-admins can
                // still use clients that already exist.
                CheckIfUserIsAdmin("You are not allowed to create new clients on Language Terminal.");
                newClient = new LTClient(Guid.NewGuid(), client);
                // Upload happens before the local add and save, so if the upload throws the cache
                // is not changed and a retry will try again.
                UserServiceWrapper.UploadClient(newClient);
                localMeta.Clients.Add(newClient);
                LTLocalCacheManager.SaveProjectMeta(localMeta);
            }
            return newClient;
        }

        /// <summary>
        /// Uploads the specified subject - if given - if LT does not know it yet. Returns the new subject or null.
        /// </summary>
        public static LTSubject UploadSubjectIfUnknownByLT(string subject)
        {
            if (string.IsNullOrWhiteSpace(subject))
            {
                return null;
            }
            LTLocalProjectMetaCache localMeta = LTLocalCacheManager.LoadProjectMeta();
            if (localMeta.Subjects == null)
            {
                localMeta.Subjects = new List<LTSubject>();
            }
            // The match is on exact, case-sensitive value.
            LTSubject newSubject = localMeta.Subjects.FirstOrDefault(s => s.Value == subject);
            if (newSubject == null)
            {
                CheckIfUserIsAdmin("You are not allowed to create new subjects on Language Terminal.");
                newSubject = new LTSubject(Guid.NewGuid(), subject);
                // Same order as for clients: upload first, then cache only after the upload
                // succeeds.
                UserServiceWrapper.UploadSubject(newSubject);
                localMeta.Subjects.Add(newSubject);
                LTLocalCacheManager.SaveProjectMeta(localMeta);
            }
            return newSubject;
        }

        /// <summary>
        /// Uploads the language pair if LT does not know it yet.
        /// </summary>
        public static LTLanguagePair UploadLanguagePairIfUnknownByLT(string source, string target)
        {
            // Empty strings are accepted here, unlike the whitespace check used for clients and
            // subjects.
            if (source == null || target == null)
            {
                return null;
            }
            LTLocalLanguageCache localLanguages = LTLocalCacheManager.LoadLanguages();
            if (localLanguages.LanguagePairs == null)
            {
                localLanguages.LanguagePairs = new List<LTLanguagePair>();
            }
            LTLanguagePair pair = localLanguages.LanguagePairs.FirstOrDefault(l => l.SourceLanguage == source && l.TargetLanguage == target);
            if (pair == null)
            {
                CheckIfUserIsAdmin("You are not allowed to create new language pairs on Language Terminal.");
                // New pairs get experience 3 and a non-native target.
                pair = new LTLanguagePair(Guid.NewGuid(), 3, source, target, false);
                UserServiceWrapper.UploadLanguagePair(pair);
                localLanguages.LanguagePairs.Add(pair);
                LTLocalCacheManager.SaveLanguages(localLanguages);
            }
            return pair;
        }

        /// <summary>
        /// Downloads the role from Language Terminal, returning Viewer if something went wrong.
        /// </summary>
        private static LTUserRoles downloadUserRoleFallbackToViewer()
        {
            try
            {
                // Any exception, including a network failure, is logged and turned into Viewer
                // rather than passed to the caller.
                return UserServiceWrapper.DownloadRole();
            }
            catch (Exception e)
            {
                Log.WriteWarning("Failed to get user role from Language Terminal. " + e);
                return LTUserRoles.Viewer;
            }
        }
    }
}
