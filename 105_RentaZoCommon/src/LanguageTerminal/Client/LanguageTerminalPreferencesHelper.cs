/*
 * Keeps the locally cached Language Terminal data in step with the remote user service, and allows
 * changes only after an admin check. Update methods load a cached object from
 * LanguageTerminalPreferencesManager, fill it from the service and save it back. The
 * Upload*IfUnknownByLT methods first look the item up in the cache. Only when it is missing do
 * they require an administrator role, create the item with a new Guid, upload it, and then add it
 * to the cache and save.
 */
using System;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.ProxyWrappers;

namespace RentaZo.Common.LanguageTerminal.Client
{
    public class LanguageTerminalPreferencesHelper
    {
        /// <summary>
        /// Throws ApplicationException with a fixed message when no user data is set, and with the
        /// caller's message when the role is neither Administrator nor PrimaryAdmin.
        /// </summary>
        public static void CheckIfUserIsAdmin(string errorMessage)
        {
            LanguageTerminalUserData data = LanguageTerminalPreferencesManager.LoadUserData();
            if (!data.IsSet())
            {
                throw new System.ApplicationException("Cannot load Language Terminal user data.");
            }

            if (data.Role != LanguageTerminalUserData.Roles.Administrator && data.Role != LanguageTerminalUserData.Roles.PrimaryAdmin)
            {
                throw new System.ApplicationException(errorMessage);
            }
        }

        /// <summary>
        /// Returns null both when no strategies are cached and when none has the given id; with
        /// duplicate ids the first in list order wins.
        /// </summary>
        public static LTPricingStrategy GetPricingStrategyById(Guid id)
        {
            LanguageTerminalPricingStrategies languages = LanguageTerminalPreferencesManager.LoadPricingStrategies();
            if (languages.PricingStrategies == null)
            {
                return null;
            }
            return languages.PricingStrategies.Where(s => s.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// The saved list holds exactly the service's codes in the service's order. Cached codes
        /// keep their entry and its LastUsedTime, new codes get DateTime.MinValue, and codes the
        /// service no longer returns are dropped. Example: cache [EUR with a stored time, GBP] and
        /// response [USD, EUR] give [USD with MinValue, EUR with its stored time].
        /// </summary>
        public static void UpdateCurrencies()
        {
            using (IUserServiceProxy proxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel))
            {
                string[] responseCurrencyCodes = proxy.getCurrencyCodes();

                LanguageTerminalMiscellaneous miscellaneous = LanguageTerminalPreferencesManager.LoadMiscellaneous();
                var currentCurrencies = miscellaneous.Currencies;

                var mergedCurrency = new System.Collections.Generic.List<LTCurrency>();
                foreach (var ltCurrency in responseCurrencyCodes)
                {
                    if (currentCurrencies == null)
                    {
                        mergedCurrency.Add(new LTCurrency(ltCurrency, DateTime.MinValue));
                    }
                    else
                    {
                        // Names are compared exactly and case-sensitively; if the cache holds a
                        // name twice, the first entry is reused.
                        var curr = currentCurrencies.FirstOrDefault(c => c.Name == ltCurrency);
                        if (curr == null)
                        {
                            mergedCurrency.Add(new LTCurrency(ltCurrency, DateTime.MinValue));
                        }
                        else
                        {
                            mergedCurrency.Add(curr);
                        }
                    }
                }

                miscellaneous.Currencies = mergedCurrency;
                LanguageTerminalPreferencesManager.SaveMiscellaneous(miscellaneous);
            }
        }

        /// <summary>
        /// Replaces the cached list wholesale with the downloaded one, keeping the loaded container
        /// so its forward-compatible elements are written back.
        /// </summary>
        public static void UpdatePricingStrategies()
        {
            var strategies = UserServiceWrapper.DownloadPricingStrategies();

            LanguageTerminalPricingStrategies pricingStrategies = LanguageTerminalPreferencesManager.LoadPricingStrategies();
            pricingStrategies.PricingStrategies = strategies;
            LanguageTerminalPreferencesManager.SavePricingStrategies(pricingStrategies);
        }

        public static void UpdateUserRole()
        {
            LanguageTerminalUserData data = LanguageTerminalPreferencesManager.LoadUserData();

            // Can't update data if there are missing credentials.
            if (!data.IsSet())
            {
                return;
            }

            // Because a failed download yields Viewer, a service error lowers the saved role to
            // Viewer instead of keeping the previous one.
            LanguageTerminalUserData.Roles role = downloadUserRoleFallbackToViewer();

            data.Role = role;
            LanguageTerminalPreferencesManager.SaveUserData(data);
        }

        /// <summary>
        /// Gets the LT client. If it is not yet know by LT, it will upload it (new Client).
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>LT client for the specified client name.</returns>
        public static LTClient UploadClientIfUnknownByLT(string client)
        {
            // Null, empty and whitespace names return null before the cache or the service is
            // touched.
            if (string.IsNullOrWhiteSpace(client))
            {
                return null;
            }

            LanguageTerminalProjectMetaData metaData = LanguageTerminalPreferencesManager.LoadProjectMetaData();

            LTClient ltClient = metaData.Clients.Where(c => c.Name == client).FirstOrDefault();
            if (ltClient == null)
            {
                // The admin check throws before anything is created, so a non-admin leaves both
                // the service and the cache unchanged.
                CheckIfUserIsAdmin("You are not allowed to create new clients on Language Terminal.");

                ltClient = new LTClient(Guid.NewGuid(), client);
                // Uploading comes before the cache update, so if the upload throws, the client is
                // not added locally.
                LanguageTerminal.ProxyWrappers.UserServiceWrapper.UploadClient(ltClient);

                metaData.Clients.Add(ltClient);
                LanguageTerminalPreferencesManager.SaveProjectMetaData(metaData);
            }

            return ltClient;
        }

        public static LTSubject UploadSubjectIfUnknownByLT(string subject)
        {
            if (string.IsNullOrWhiteSpace(subject))
            {
                return null;
            }

            LanguageTerminalProjectMetaData metaData = LanguageTerminalPreferencesManager.LoadProjectMetaData();

            LTSubject ltSubject = metaData.Subjects.Where(s => s.Value == subject).FirstOrDefault();
            if (ltSubject == null)
            {
                CheckIfUserIsAdmin("You are not allowed to create new subjects on Language Terminal.");

                ltSubject = new LTSubject(Guid.NewGuid(), subject);
                UserServiceWrapper.UploadSubject(ltSubject);

                metaData.Subjects.Add(ltSubject);
                LanguageTerminalPreferencesManager.SaveProjectMetaData(metaData);
            }

            return ltSubject;
        }

        public static LTLanguagePair UploadLanguagePairIfUnknownByLT(string source, string target)
        {
            // Only null is rejected here; empty source or target strings go on to the lookup and
            // may be uploaded.
            if (source == null || target == null)
            {
                return null;
            }

            LanguageTerminalLanguages languages = LanguageTerminalPreferencesManager.LoadLanguages();
            // A fresh cache object has no list, so one is created here so that the new pair can be
            // added.
            if (languages.LanguagePairs == null)
            {
                languages.LanguagePairs = new System.Collections.Generic.List<LTLanguagePair>();
            }

            LTLanguagePair ltLanguagePair = languages.LanguagePairs.Where(l => l.SourceLanguage == source && l.TargetLanguage == target).FirstOrDefault();
            if (ltLanguagePair == null)
            {
                CheckIfUserIsAdmin("You are not allowed to create new language pairs on Language Terminal.");

                // New pairs are created with an experience value of 3 and IsTargetNative false.
                ltLanguagePair = new LTLanguagePair(Guid.NewGuid(), 3, source, target, false);
                UserServiceWrapper.UploadLanguagePair(ltLanguagePair);

                languages.LanguagePairs.Add(ltLanguagePair);
                LanguageTerminalPreferencesManager.SaveLanguages(languages);
            }

            return ltLanguagePair;
        }

        /// <summary>
        /// Any exception is logged as a warning and turned into Viewer, so callers never see it.
        /// </summary>
        private static LanguageTerminalUserData.Roles downloadUserRoleFallbackToViewer()
        {
            try
            {
                return UserServiceWrapper.DownloadRole();
            }
            catch(Exception e)
            {
                Log.WriteWarning("Failed to get user role from Language Terminal. " + e);
                return LanguageTerminalUserData.Roles.Viewer;
            }
        }
    }
}
