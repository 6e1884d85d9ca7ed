/*
 * Downloads clients, language pairs, subjects, pricing strategies and the user's role from the
 * Language Terminal user service, and uploads new clients, language pairs and subjects. It
 * translates between the service's generated types and the local LT* data classes. Every public
 * method gets an IUserServiceProxy from ProxyFactoryProvider.UserService for an app-level session,
 * makes one service call and converts the result with the private helpers. Whether the proxy is
 * disposed at the end depends on the factory's UseSingleProxyInstance flag. Uploads write the
 * identifier the service assigns back into the caller's local object.
 */
using System;
using RentaZo.Common.LanguageTerminal.Data;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    /// <summary>
    /// Provides static methods to access the language service through a proxy object.
    /// </summary>
    public static class UserServiceWrapper
    {
        #region Public methods

        /// <summary>
        /// Returns a list of all the clients from Language Terminal.
        /// </summary>
        /// <returns>The clients know to Language Terminal.</returns>
        public static List<LTClient> DownloadClients()
        {
            // Each call gets its own proxy for an app-level session, and the using block disposes
            // it when the call ends. Inside a ProxyConstructionTransaction the calls share the
            // factory's proxy, which the transaction disposes at its end. For the test proxy,
            // Dispose also commits the test data.
            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                // This is the single round trip to the service. With the real wrapper it is
                // bounded by that wrapper's operation timeout. Any exception propagates to the
                // caller, and the using block still disposes an owned proxy.
                client[] ltClients = userServiceProxy.getClients();
                // A null array from the proxy is passed on as null, while an empty array becomes
                // an empty list, so callers can tell "nothing returned" apart from "no clients".
                if (ltClients == null)
                {
                    return null;
                }

                // Each uuid must be in a form the Guid constructor accepts. A null or malformed
                // uuid throws and aborts the whole download rather than skipping that one entry.
                List<LTClient> localClients = ltClients.Select(c => new LTClient(new Guid(c.uuid), c.name)).ToList();
                return localClients;
            }
        }

        /// <summary>
        /// Returns a list of all the language pairs from Language Terminal.
        /// </summary>
        /// <returns>The language pairs know to Language Terminal.</returns>
        public static List<LTLanguagePair> DownloadLanguagePairs()
        {
            // The proxy is fetched before the using statement so that the using expression can
            // decide whether this method owns it.
            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            // A null resource in a using statement is legal and simply skips Dispose, which is how
            // the shared single instance stays open after this method returns.
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                languagePair[] ltLanguagePairs = userServiceProxy.getLanguagePairs();
                if (ltLanguagePairs == null)
                {
                    return null;
                }

                // The constructor takes its values positionally: uuid, experience, source
                // language, target language, then the nativeTarget flag. UploadLanguagePair maps
                // the same fields back when sending a pair.
                List<LTLanguagePair> localLanguagePairs = ltLanguagePairs.Select(l => new LTLanguagePair(new Guid(l.uuid), l.experience, l.sourceLanguage, l.targetLanguage, l.nativeTarget)).ToList();
                return localLanguagePairs;
            }
        }

        /// <summary>
        /// Returns a list of all the pricing strategies from Language Terminal.
        /// </summary>
        /// <returns>The pricing strategies know to Language Terminal.</returns>
        public static List<LTPricingStrategy> DownloadPricingStrategies()
        {
            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                pricingStrategy[] ltStrategies = userServiceProxy.getPricingStrategies();
                if (ltStrategies == null)
                {
                    return null;
                }

                // Each element goes through convertPricingStrategyToLocalFormat, so a null element
                // in the array becomes a null entry in the list rather than being dropped.
                List<LTPricingStrategy> localStrategies = ltStrategies.Select(s => convertPricingStrategyToLocalFormat(s)).ToList();
                return localStrategies;
            }
        }

        /// <summary>
        /// Gets the role of the current user.
        /// </summary>
        /// <returns>The role of the current user.</returns>
        public static RentaZo.Common.LanguageTerminal.Data.LTUserRoles DownloadRole()
        {
            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                // The role has no null check. It is switched on directly, and any value other than
                // ADMIN, PRIMARY_ADMIN or PROJECT_MANAGER comes back as Viewer.
                RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.role ltRole = userServiceProxy.getRole();
                return convertRoleToLocalRole(ltRole);
            }
        }

        /// <summary>
        /// Returns a list of all the subjects from Language Terminal.
        /// </summary>
        /// <returns>The subjects know to Language Terminal.</returns>
        public static List<LTSubject> DownloadSubjects()
        {
            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                subject[] ltSubjects = userServiceProxy.getSubjects();
                if (ltSubjects == null)
                {
                    return null;
                }

                // Subjects carry only a uuid and a display value, and the uuid is parsed into a
                // Guid exactly as for clients, with the same failure on malformed input.
                List<LTSubject> localSubjects = ltSubjects.Select(s => new LTSubject(new Guid(s.uuid), s.value)).ToList();
                return localSubjects;
            }
        }

        /// <summary>
        /// Downloads the specified pricing strategy from Language Terminal.
        /// </summary>
        /// <param name="id">Identifies the pricing strategy.</param>
        /// <returns>The specified pricing strategy.</returns>
        public static LTPricingStrategy DownloadPricingStrategy(Guid id)
        {
            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                // The Guid is sent in its default hyphenated lowercase text form. The test proxy
                // matches it with plain string equality, so a test strategy stored with another
                // casing or format is not found.
                pricingStrategy ltStrategy = userServiceProxy.getPricingStrategy(id.ToString());
                // A missing strategy arrives as null (the test proxy's FirstOrDefault yields null)
                // and is returned as null rather than as an exception.
                if (ltStrategy == null)
                {
                    return null;
                }

                LTPricingStrategy localStrategy = convertPricingStrategyToLocalFormat(ltStrategy);
                return localStrategy;
            }
        }

        /// <summary>
        /// Adds the specified client to Language Terminal.
        /// </summary>
        /// <param name="client">The client to add.</param>
        public static void UploadClient(LTClient client)
        {
            // The request object is built before any proxy is obtained. Guid.Empty marks a client
            // the service does not know yet and is sent as a null uuid so the service assigns one;
            // any other Id is sent as its string form.
            RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client ltClient = new client()
            {
                name = client.Name,
                uuid = client.Id == Guid.Empty ? (string)null : client.Id.ToString()
            };

            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                // The returned string is the uuid the service holds for this client. The test
                // proxy returns the uuid that was sent, or a freshly generated Guid when none was
                // sent.
                string ltClientId = userServiceProxy.addClient(ltClient);

                // Only a new client takes the returned id, written into the caller's own LTClient
                // instance; for an existing Id the return value is ignored. If the returned string
                // is not a Guid, the constructor throws after the service call has already
                // completed.
                if (client.Id == Guid.Empty)
                {
                    client.Id = new Guid(ltClientId);
                }
            }
        }

        /// <summary>
        /// Adds the specified language pair to Language Terminal.
        /// </summary>
        /// <param name="languagePair">The language pair to the add.</param>
        public static void UploadLanguagePair(LTLanguagePair languagePair)
        {
            // IsTargetNative maps to nativeTarget, the reverse of the mapping in
            // DownloadLanguagePairs. Guid.Empty again becomes a null uuid so that the service
            // assigns the id.
            languagePair ltLanguagePair = new languagePair()
            {
                experience = languagePair.Experience,
                nativeTarget = languagePair.IsTargetNative,
                sourceLanguage = languagePair.SourceLanguage,
                targetLanguage = languagePair.TargetLanguage,
                uuid = languagePair.Id == Guid.Empty ? (string)null : languagePair.Id.ToString()
            };

            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                string ltLanguagePairId = userServiceProxy.addLanguagePair(ltLanguagePair);

                // As with clients, the id is written back only for a pair that had none, so the
                // caller's LTLanguagePair afterwards carries the service's identifier.
                if (languagePair.Id == Guid.Empty)
                {
                    languagePair.Id = new Guid(ltLanguagePairId);
                }
            }
        }

        /// <summary>
        /// Adds the specified subject to Language Terminal.
        /// </summary>
        /// <param name="subject">The subject to the add.</param>
        public static void UploadSubject(LTSubject subject)
        {
            // Same shape as UploadClient: an empty Id is sent as a null uuid, otherwise the
            // existing Id is sent so the service can update that subject.
            RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.subject ltSubject = new subject()
            {
                uuid = subject.Id == Guid.Empty ? (string)null : subject.Id.ToString(),
                value = subject.Value
            };

            IUserServiceProxy userServiceProxy = ProxyFactoryProvider.UserService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.UserService.UseSingleProxyInstance ? null : userServiceProxy)
            {
                string ltSubjectId = userServiceProxy.addSubject(ltSubject);

                // Only subjects that started with Guid.Empty receive the returned id; a non-Guid
                // return string throws here.
                if (subject.Id == Guid.Empty)
                {
                    subject.Id = new Guid(ltSubjectId);
                }
            }
        }

        #endregion

        #region Private utility methods

        /// <summary>
        /// Converts a Language Terminal Activity to local format.
        /// </summary>
        /// <param name="ltActivity">The Language Terminal Activity to covert to local format.</param>
        /// <returns>The specified Activity converted to local format.</returns>
        private static LTPricingStrategy.Activities convertActivityToLocalFormat(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategyActivity ltActivity)
        {

            // Maps the five named service activities one to one onto the local Activities values.
            switch (ltActivity)
            {
                case (RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategyActivity.REVIEW):
                    return LTPricingStrategy.Activities.Review;
                case (RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategyActivity.REVIEW_1):
                    return LTPricingStrategy.Activities.Review1;
                case (RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategyActivity.REVIEW_2):
                    return LTPricingStrategy.Activities.Review2;
                case (RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategyActivity.TRANSLATION):
                    return LTPricingStrategy.Activities.Translation;
                case (RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategyActivity.TRANSLATION_AND_REVIEW):
                    return LTPricingStrategy.Activities.TranslationAndReview;
                // Any activity value not listed above maps to Any instead of failing.
                default:
                    return LTPricingStrategy.Activities.Any;
            }
        }

        /// <summary>
        /// Converts Analysis Settings to local format.
        /// </summary>
        /// <param name="ltAnalysisSettings">The Language Terminal Analysis Setting to covert to the local format.</param>
        /// <returns>The specified Analysis Settings converted to local format.</returns>
        private static LTAnalysisSettings convertAnalysisSettingsToLocalFormat(analysisOptions ltAnalysisSettings)
        {
            // Analysis options are optional on a strategy, so null yields null AnalysisSettings
            // rather than default settings.
            if (ltAnalysisSettings == null)
            {
                return null;
            }

            LTAnalysisSettings localAnalysisSettings = new LTAnalysisSettings()
            {
                Homogeneity = ltAnalysisSettings.homogenity,
                IncludeLockedRows = ltAnalysisSettings.includeLockedRows,
                IncludeSpacesInCharacterCounts = ltAnalysisSettings.includeSpacesInCharacterCount,
                TagCharWeight = Convert.ToDouble(ltAnalysisSettings.tagWeightCharacters),
                TagWordWeight = Convert.ToDouble(ltAnalysisSettings.tagWeightWords)
            };

            return localAnalysisSettings;
        }

        /// <summary>
        /// Converts Analysis Weights to local format.
        /// </summary>
        /// <param name="ltAnalysisWeights">The Language Terminal Analysis Weights to covert to local format.</param>
        /// <returns>The specified Analysis Weights converted to local format.</returns>
        private static List<LTAnalysisWeight> convertAnalysisWeightsToLocalFormat(fuzzyBand ltAnalysisWeights)
        {
            // A strategy without a fuzzy band gets null Weights, not an empty list.
            if (ltAnalysisWeights == null)
            {
                return null;
            }

            // When a band is present, this always produces nine weights in a fixed order, one per
            // band or match category, with values copied unchanged. For example, b75_84 becomes
            // the entry whose Key is "75_84".
            List<LTAnalysisWeight> localAnalysisWeights = new List<LTAnalysisWeight>()
                                                              {
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          // After conversion the key text is all that
                                                                          // identifies a band. Numeric band fields lose their
                                                                          // b prefix, and the match categories are reduced to
                                                                          // short names such as "Context" or "Exact".
                                                                          Key = "50_74",
                                                                          Value = ltAnalysisWeights.b50_74
                                                                      },
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          Key = "75_84",
                                                                          Value = ltAnalysisWeights.b75_84
                                                                      },
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          Key = "85_94",
                                                                          Value = ltAnalysisWeights.b85_94
                                                                      },
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          Key = "95_99",
                                                                          Value = ltAnalysisWeights.b95_99
                                                                      },
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          Key = "Context",
                                                                          Value = ltAnalysisWeights.contextMatch
                                                                      },
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          Key = "Exact",
                                                                          Value = ltAnalysisWeights.exactMatch
                                                                      },
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          Key = "NoMatch",
                                                                          Value = ltAnalysisWeights.noMatch
                                                                      },
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          Key = "Repetition",
                                                                          Value = ltAnalysisWeights.repetition
                                                                      },
                                                                  new LTAnalysisWeight()
                                                                      {
                                                                          Key = "XTranslated",
                                                                          Value = ltAnalysisWeights.XTranslated
                                                                      },
                                                              };

            return localAnalysisWeights;
        }

        /// <summary>
        /// Converts a Language Terminal Pricing Strategy to local format.
        /// </summary>
        /// <param name="ltPricingStrategy">The Language Terminal Pricing Strategy to covert to local format.</param>
        /// <returns>The specified Pricing Strategy converted to local format.</returns>
        private static LTPricingStrategy convertPricingStrategyToLocalFormat(pricingStrategy ltPricingStrategy)
        {
            // This guards both single downloads and the per-element calls from
            // DownloadPricingStrategies, so a null strategy never reaches the field accesses
            // below.
            if (ltPricingStrategy == null)
            {
                return null;
            }

            // The nested client and language pair are optional and become null when absent, but
            // the strategy's uuid and any nested uuid must parse as Guids or construction throws.
            // Unit is Character only for pricingUnit.CHARACTER and Word for every other value.
            // Without a price, UnitPrice is 0 and Currency is empty; otherwise amount is copied
            // and Currency is the text of currency.ToString(). Example: priceUnit CHARACTER with
            // amount 0.12 gives Unit Character and UnitPrice 0.12m.
            LTPricingStrategy localPricingStrategy = new LTPricingStrategy()
            {
                Activity = convertActivityToLocalFormat(ltPricingStrategy.activity),
                AnalysisSettings = convertAnalysisSettingsToLocalFormat(ltPricingStrategy.analysisOptions),
                Client = ltPricingStrategy.client == null ? (LTClient)null : new LTClient(new Guid(ltPricingStrategy.client.uuid), ltPricingStrategy.client.name),
                Description = ltPricingStrategy.shortDescription,
                Id = new Guid(ltPricingStrategy.uuid),
                LanguagePair = ltPricingStrategy.languagePair == null ? (LTLanguagePair)null : new LTLanguagePair(new Guid(ltPricingStrategy.languagePair.uuid), ltPricingStrategy.languagePair.experience, ltPricingStrategy.languagePair.sourceLanguage, ltPricingStrategy.languagePair.targetLanguage, ltPricingStrategy.languagePair.nativeTarget),
                Unit = (ltPricingStrategy.priceUnit == pricingUnit.CHARACTER ? LTPricingStrategy.Units.Character : LTPricingStrategy.Units.Word),
                UnitPrice = ltPricingStrategy.price == null ? 0m : ltPricingStrategy.price.amount,
                Currency = ltPricingStrategy.price == null ? string.Empty : ltPricingStrategy.price.currency.ToString(),
                Weights = convertAnalysisWeightsToLocalFormat(ltPricingStrategy.fuzzyband)
            };

            return localPricingStrategy;
        }

        /// <summary>
        /// Converts a Language Terminal Role to local format.
        /// </summary>
        /// <param name="ltRole">The Language Terminal Role to convert to local format.</param>
        /// <returns>The specified Role converted to local format.</returns>
        private static RentaZo.Common.LanguageTerminal.Data.LTUserRoles convertRoleToLocalRole(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.role ltRole)
        {
            // Only three service roles have local counterparts, matched by exact enum value.
            switch (ltRole)
            {
                case (RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.role.ADMIN):
                    return RentaZo.Common.LanguageTerminal.Data.LTUserRoles.Admin;
                case (RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.role.PRIMARY_ADMIN):
                    return RentaZo.Common.LanguageTerminal.Data.LTUserRoles.PrimaryAdmin;
                case (RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.role.PROJECT_MANAGER):
                    return RentaZo.Common.LanguageTerminal.Data.LTUserRoles.ProjectManager;
                // Every other role value, including any not named above, is reported as Viewer.
                default:
                    return RentaZo.Common.LanguageTerminal.Data.LTUserRoles.Viewer;
            }
        }

        #endregion
    }
}
