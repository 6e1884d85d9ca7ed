/*
 * Stands in for the Language Terminal user service by answering its calls from an in-memory
 * FakeData object instead of the network. Reads convert the fake lists into the service's wire
 * types, such as client, subject and pricingStrategy. The add calls convert the wire object back
 * into a local one and append it to the same lists, so later reads return it. Most calls run
 * inside a disposable scope taken from the call wrapper factory. Dispose saves through the data
 * manager, so additions are written out only once the proxy is disposed.
 */
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Common.LanguageTerminal.Simulation;
using RentaZo.Controls.LanguageTerminal.Simulation;
using RentaZo.Networking.Common;
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;
using System;
using System.Linq;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// Language terminal proxy object.
    /// </summary>
    public class UserServiceTestProxy : IUserServiceProxy, IDisposable
    {
        /// <summary>
        /// Supplies the per-call scopes; when the constructor is given none, a default
        /// FakeCallWrapperFactory is created, so this field is never null after construction.
        /// </summary>
        private FakeCallWrapperFactory testCallWrapperFactory;
        /// <summary>
        /// Read once from the data manager in the constructor, so every call on this proxy reads
        /// and appends to this same object.
        /// </summary>
        private FakeData testData;
        /// <summary>
        /// Kept only so that Dispose can save the data that the calls have changed.
        /// </summary>
        private FakeDataManager testDataManager;

        public UserServiceTestProxy(FakeDataManager testDataManager, FakeCallWrapperFactory testCallWrapperFactory = null)
        {
            this.testDataManager = testDataManager;
            testData = testDataManager.Data;
            this.testCallWrapperFactory = testCallWrapperFactory ?? new FakeCallWrapperFactory();
        }

        static object classSyncRoot = new object();

        /// <summary>
        /// Saves the fake data through the data manager, including anything appended by addClient,
        /// addSubject or addLanguagePair since construction.
        /// </summary>
        public void Dispose()
        {
            testDataManager.Save();
        }

        public subject[] getSubjects()
        {
            // The using block disposes the scope whether the call returns or throws; the flag
            // passed to FactoryMethod differs from call to call, and its effect is decided by the
            // factory.
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                return convertToLTSubjects(testData.Subjects);
            }
        }

        public string addClient(client client)
        {
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                // A supplied uuid is kept and only a null one is replaced with a new Guid; either
                // way convertToLocalClient passes it to the Guid constructor, so a supplied uuid
                // must parse as a Guid. No duplicate check is made, so adding the same client
                // twice stores two entries.
                var newClient = new client { name = client.name, uuid = client.uuid ?? Guid.NewGuid().ToString() };
                testData.Clients.Add(convertToLocalClient(newClient));
                return newClient.uuid;
            }
        }

        public pricingStrategy getPricingStrategy(string uuid)
        {
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                // The Guid is parsed inside the lambda, once per stored strategy compared: an
                // empty list never parses it, while a null or malformed uuid throws at the first
                // comparison. When nothing matches, FirstOrDefault gives null and the converter
                // returns null.
                return convertToLTPricingStrategy(testData.PricingStrategies.FirstOrDefault(s => s.Id == new Guid(uuid)));
            }
        }

        public string addSubject(subject subject)
        {
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                // Same rules as addClient: a null uuid is replaced with a new Guid, a supplied one
                // must parse, and duplicates are appended without a check.
                var newSubject = new subject { value = subject.value, uuid = subject.uuid ?? Guid.NewGuid().ToString() };
                testData.Subjects.Add(convertToLocalSubject(newSubject));
                return newSubject.uuid;
            }
        }

        public string[] getCurrencyCodes()
        {
            // Fixed list built without a scope or the fake data, so it is the same on every call
            // and is unaffected by added data.
            return new string[]{"EUR", "GBP", "HUF", "JPY", "USD"};
        }

        public string getUsername()
        {
            return "Test User";
        }

        public long getQuota()
        {
            using (testCallWrapperFactory.FactoryMethod(false))
            {
                // Returns a constant; unlike most calls it does not read testData, but it still
                // runs inside a scope.
                return 20971520L;
            }
        }

        public string[] getLanguages()
        {
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                // ToArray returns a new array, so a caller changing it does not change the stored
                // languages.
                return testData.Languages.ToArray();
            }
        }

        public role getRole()
        {
            using (testCallWrapperFactory.FactoryMethod(false))
            {
                // The stored local role is translated into the wire role enum by
                // convertToLTUserRole.
                return convertToLTUserRole(testData.UserRole);
            }
        }

        public client[] getClients()
        {
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                return convertToLTClients(testData.Clients);
            }
        }

        public string getAuthenticatedLink(authenticatedLink link, linkParam[] param)
        {
            using (testCallWrapperFactory.FactoryMethod(false))
            {
                return "https://www.languageterminal.com/";
            }
        }

        public string addLanguagePair(languagePair languagePair)
        {
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                // When the incoming pair has no uuid, the converter generates one, and that Guid
                // is what the caller receives as a string. A pair sent with a uuid keeps it and
                // gets it back unchanged.
                LTLanguagePair newLanguagePair = convertToLocalLanguagePair(languagePair);
                testData.LanguagePairs.Add(newLanguagePair);
                return newLanguagePair.Id.ToString();
            }
        }

        public void setTGT(string tgt)
        {
        }

        public languagePair[] getLanguagePairs()
        {
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                return converToLTLanguagePairs(testData.LanguagePairs);
            }
        }

        public pricingStrategy[] getPricingStrategies()
        {
            using (testCallWrapperFactory.FactoryMethod(true))
            {
                return convertToLTPricingStrategies(testData.PricingStrategies);
            }
        }

        public string hello()
        {
            using (testCallWrapperFactory.FactoryMethod(false))
            {
                return "hello";
            }
        }



        #region private methods for converting local data to LT API data

        /// <summary>
        /// Every converter in this region returns null for null input, so a missing nested object,
        /// such as a strategy's client, stays null instead of throwing.
        /// </summary>
        private LTClient convertToLocalClient(client client)
        {
            if (client == null)
            {
                return null;
            }
            return new LTClient(new Guid(client.uuid), client.name);
        }

        private LTLanguagePair convertToLocalLanguagePair(languagePair languagePair)
        {
            if (languagePair == null)
            {
                return null;
            }
            // A null uuid gets a fresh Guid, while a non-null one must parse; experience and
            // nativeTarget are copied as they are.
            LTLanguagePair resultLanguagePair = new LTLanguagePair(languagePair.uuid == null ? Guid.NewGuid() :
 new Guid(languagePair.uuid), languagePair.experience, languagePair.sourceLanguage,
            languagePair.targetLanguage, languagePair.nativeTarget);
            return resultLanguagePair;
        }

        private LTSubject convertToLocalSubject(subject subject)
        {
            if (subject == null)
            {
                return null;
            }
            return new LTSubject(new Guid(subject.uuid), subject.value);
        }

        private pricingStrategyActivity converToLTActivity(LTPricingStrategy.Activities localActivity)
        {
            // Local activities outside the five listed cases map to ANY.
            switch (localActivity)
            {
                case LTPricingStrategy.Activities.Review:
                    return pricingStrategyActivity.REVIEW;
                case LTPricingStrategy.Activities.Review1:
                    return pricingStrategyActivity.REVIEW_1;
                case LTPricingStrategy.Activities.Review2:
                    return pricingStrategyActivity.REVIEW_2;
                case LTPricingStrategy.Activities.Translation:
                    return pricingStrategyActivity.TRANSLATION;
                case LTPricingStrategy.Activities.TranslationAndReview:
                    return pricingStrategyActivity.TRANSLATION_AND_REVIEW;
                default:
                    return pricingStrategyActivity.ANY;
            }
        }

        private analysisOptions convertToLTAnalysisOptions(LTAnalysisSettings localAnalysisSettings)
        {
            if (localAnalysisSettings == null)
            {
                return null;
            }
            // Each tag weight is converted to decimal only when present; a null weight stays null,
            // so the option is left unset.
            return new analysisOptions
            {
                homogenity = localAnalysisSettings.Homogeneity,
                includeLockedRows = localAnalysisSettings.IncludeLockedRows,
                includeSpacesInCharacterCount = localAnalysisSettings.IncludeSpacesInCharacterCounts,
                tagWeightCharacters = localAnalysisSettings.TagCharWeight == null ? (decimal?)null :
 Convert.ToDecimal(localAnalysisSettings.TagCharWeight),
                tagWeightWords = localAnalysisSettings.TagWordWeight == null ? (decimal?)null :
 Convert.ToDecimal(localAnalysisSettings.TagWordWeight)
            };
        }

        private fuzzyBand convertToLTAnalysisWeights(System.Collections.Generic.List<LTAnalysisWeight> localWeights)
        {
            if (localWeights == null)
            {
                return null;
            }
            // Each band is filled by looking up its fixed key in the local weight list; for
            // example, b75_84 takes the weight whose Key is "75-84".
            return new fuzzyBand
            {
                b50_74 = getValueFromWeights(localWeights, "50-74"),
                b75_84 = getValueFromWeights(localWeights, "75-84"),
                b85_94 = getValueFromWeights(localWeights, "85-94"),
                b95_99 = getValueFromWeights(localWeights, "95-99"),
                contextMatch = getValueFromWeights(localWeights, "Context"),
                exactMatch = getValueFromWeights(localWeights, "Exact"),
                noMatch = getValueFromWeights(localWeights, "NoMatch"),
                repetition = getValueFromWeights(localWeights, "Repetition"),
                XTranslated = getValueFromWeights(localWeights, "XTranslated")
            };
        }

        private client convertToLTClient(LTClient localClient)
        {
            if (localClient == null)
            {
                return null;
            }
            return new client
            {
                name = localClient.Name,
                uuid = localClient.Id.ToString()
            };
        }

        private client[] convertToLTClients(System.Collections.Generic.List<LTClient> localClients)
        {
            if (localClients == null)
            {
                return null;
            }
            // The result has the same length and order as the input list, and a null element stays
            // null at the same index.
            client[] resultLTClients = new client[localClients.Count];
            for (int i = 0; i < resultLTClients.Length; i++)
            {
                resultLTClients[i] = convertToLTClient(localClients[i]);
            }
            return resultLTClients;
        }

        private languagePair convertToLTLanguagePair(LTLanguagePair localLanguagePair)
        {
            if (localLanguagePair == null)
            {
                return null;
            }
            languagePair resultLanguagePair = new languagePair
            {
                experience = localLanguagePair.Experience,
                nativeTarget = localLanguagePair.IsTargetNative,
                sourceLanguage = localLanguagePair.SourceLanguage,
                targetLanguage = localLanguagePair.TargetLanguage,
                uuid = localLanguagePair.Id.ToString()
            };
            return resultLanguagePair;
        }

        private languagePair[] converToLTLanguagePairs(System.Collections.Generic.List<LTLanguagePair> localLanguagePairs)
        {
            if (localLanguagePairs == null)
            {
                return null;
            }
            // Same shape as convertToLTClients: equal length, same order, and null elements are
            // preserved.
            languagePair[] resultLanguagePairs = new languagePair[localLanguagePairs.Count];
            for (int i = 0; i < resultLanguagePairs.Length; i++)
            {
                resultLanguagePairs[i] = convertToLTLanguagePair(localLanguagePairs[i]);
            }
            return resultLanguagePairs;
        }

        private pricingStrategy[] convertToLTPricingStrategies(System.Collections.Generic.List<LTPricingStrategy> localPricingStrategies)
        {
            if (localPricingStrategies == null)
            {
                return null;
            }
            // Each strategy is converted one by one in order, so an element's index is the same in
            // the input and the output.
            pricingStrategy[] resultPricingStrategies = new pricingStrategy[localPricingStrategies.Count];
            for (int i = 0; i < resultPricingStrategies.Length; i++)
            {
                resultPricingStrategies[i] = convertToLTPricingStrategy(localPricingStrategies[i]);
            }
            return resultPricingStrategies;
        }

        private pricingStrategy convertToLTPricingStrategy(LTPricingStrategy localPricingStrategy)
        {
            if (localPricingStrategy == null)
            {
                return null;
            }
            // The Specified flags are set to true so that the value-typed activity, priceUnit and
            // amount count as present when the object is serialized. Unit maps to CHARACTER only
            // for Character; any other unit becomes WORD.
            pricingStrategy resultStrategy = new pricingStrategy
            {
                activity = converToLTActivity(localPricingStrategy.Activity),
                activitySpecified = true,
                analysisOptions = convertToLTAnalysisOptions(localPricingStrategy.AnalysisSettings),
                client = convertToLTClient(localPricingStrategy.Client),
                shortDescription = localPricingStrategy.Description,
                uuid = localPricingStrategy.Id.ToString(),
                languagePair = convertToLTLanguagePair(localPricingStrategy.LanguagePair),
                priceUnit = (localPricingStrategy.Unit == LTPricingStrategy.Units.Character) ?
                                pricingUnit.CHARACTER : pricingUnit.WORD,
                price = new price
                {
                    amount = localPricingStrategy.UnitPrice,
                    amountSpecified = true,
                    currency = localPricingStrategy.Currency
                },
                priceUnitSpecified = true,
                fuzzyband = convertToLTAnalysisWeights(localPricingStrategy.Weights)
            };
            return resultStrategy;
        }

        private subject convertToLTSubject(LTSubject localSubject)
        {
            if (localSubject == null)
            {
                return null;
            }
            return new subject
            {
                uuid = localSubject.Id.ToString(),
                value = localSubject.Value
            };
        }

        private subject[] convertToLTSubjects(System.Collections.Generic.List<LTSubject> localSubjects)
        {
            if (localSubjects == null)
            {
                return null;
            }
            // Same shape as the other array converters: equal length, same order, and null
            // elements are preserved.
            subject[] resultLTSubjects = new subject[localSubjects.Count];
            for (int i = 0; i < resultLTSubjects.Length; i++)
            {
                resultLTSubjects[i] = convertToLTSubject(localSubjects[i]);
            }
            return resultLTSubjects;
        }

        private role convertToLTUserRole(LTUserRoles localRole)
        {
            // Only Admin, PrimaryAdmin and ProjectManager have their own cases; every other local
            // role becomes VIEWER.
            switch (localRole)
            {
                case LTUserRoles.Admin:
                    return role.ADMIN;
                case LTUserRoles.PrimaryAdmin:
                    return role.PRIMARY_ADMIN;
                case LTUserRoles.ProjectManager:
                    return role.PROJECT_MANAGER;
                default:
                    return role.VIEWER;
            }
        }

        private int getValueFromWeights(System.Collections.Generic.List<LTAnalysisWeight> weights, string key)
        {
            // Takes the first weight whose Key equals the given key, so when keys are repeated,
            // the earliest entry in the list wins.
            return weights.FirstOrDefault(w => w.Key == key).Value;
        }

        #endregion
    }
}
