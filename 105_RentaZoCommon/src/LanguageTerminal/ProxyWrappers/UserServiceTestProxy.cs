using System;
using System.Linq;
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;
using RentaZo.Common.LanguageTerminal.TestData;
using RentaZo.Common.LanguageTerminal.Client;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    /// <summary>
    /// Test implementation of the service proxy.
    /// </summary>
    public class UserServiceTestProxy : IUserServiceProxy
    {
        #region Constructor, initialization

        /// <summary>
        /// Default constructor for testing purposes.
        /// </summary>
        /// <param name="testDataManager">Provides test data.</param>
        public UserServiceTestProxy(TestDataManager testDataManager, TestCallWrapperFactory testCallWrapperFactory = null)
        {
            // Data is read once here, and this proxy works on that object for its whole life.
            this.testDataManager = testDataManager;
            this.testData = testDataManager.Data;
            // Without a supplied factory, a default TestCallWrapperFactory is used.
            this.testCallWrapperFactory = testCallWrapperFactory ?? new TestCallWrapperFactory();
        }

        #endregion

        #region Public functions

        public void Dispose()
        {
            // Disposing commits the test data, so each using block in UserServiceWrapper saves any
            // adds it made; inside a ProxyConstructionTransaction they are saved when it ends.
            this.testDataManager.Commit();
        }

        /// <summary>
        /// Returns all the subjects details of a customer.
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.subject[] getSubjects()
        {
            RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.subject[] subjects;
            // Each data access runs inside a call wrapper, which is disposed before the result is
            // returned.
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
                // ToArray copies the list, so later adds do not change this array. The elements
                // are the same objects.
                subjects = this.testData.Subjects.ToArray();
            }
            return subjects;
        }

        /// <summary>
        /// Registers a new client. If a uuid is given in the client fields then update the existing client
        /// If a valid experience is given then the client is saved on experience level other wise the client is saved on usergroup
        /// level.
        /// </summary>
        public string addClient(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client client)
        {
            client testClient;
            string uuid;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
				// A supplied uuid is kept and a null uuid gets a new Guid. Nothing checks for
				// duplicates, so adding an existing uuid appends a second entry.
				testClient = new RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client() { name = client.name, uuid = client.uuid ?? Guid.NewGuid().ToString() };
				this.testData.Clients.Add(testClient);
                uuid = testClient.uuid;
            }
            return uuid;
        }

        /// <summary>
        /// Returns the pricing strategy for a specific tenant (usergroup) identified by the given uuid,
        /// If no strategy found an @UserServiceFaultType EXCEPTION_NOT_FOUND  is thrown
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategy getPricingStrategy(string uuid)
        {
            RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategy strategy;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
                // Matching is by exact string, and the first match wins. No match returns null
                // instead of a fault.
                strategy = this.testData.PricingStrategies.FirstOrDefault(s => s.uuid == uuid);
            }
            return strategy;
        }

        /// <summary>
        /// Registers a new subject. If a uuid is given in the subject fields then update the existing subject
        /// </summary>
        public string addSubject(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.subject subject)
        {
            subject testSubject;
            string uuid;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
				// Like addClient, this appends even when the uuid already exists.
				testSubject = new RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.subject() { uuid = subject.uuid ?? Guid.NewGuid().ToString(), value = subject.value };
				this.testData.Subjects.Add(testSubject);
                uuid = testSubject.uuid;
            }
            return uuid;
        }

        /// <summary>
        /// returns all supported currency codes
        /// SystemImpl: Returns all ISO 4217 codes
        /// </summary>
        public string[] getCurrencyCodes()
        {
			// A fixed list, returned without a call wrapper.
			return new[] { "EUR", "GBP", "HUF", "JPY", "USD" };
        }

        /// <summary>
        /// Returns the full name of the current user
        /// </summary>
        public string getUsername()
        {
            return "Test User";
        }

        /// <summary>
        /// Returns the quota size of user group in bytes
        /// </summary>
        public long getQuota()
        {
            long quota;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: false))
            {
				quota = 20971520;
            }
            return quota;
        }

        /// <summary>
        /// Returns a list of globally supported languages
        /// </summary>
        public string[] getLanguages()
        {
            string[] languages;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
                languages = this.testData.Languages.ToArray();
            }
            return languages;
        }

        /// <summary>
        /// Gives the roles of the user in the context of the current session
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.role getRole()
        {
            RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.role role;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: false))
            {
                // The role comes straight from the test data file.
                role = this.testData.UserRole;
            }
            return role;
        }

        /// <summary>
        /// Returns all clients from a specific tenant (usergroup) identified by the given uuid,
        /// if no client was found an empty list is returned. 
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client[] getClients()
        {
            RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client[] clients;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
				clients = this.testData.Clients.ToArray();
            }
            return clients;
        }

        public string getAuthenticatedLink(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.authenticatedLink link, RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.linkParam[] param)
        {
            string result;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: false))
            {
				result = @"https://www.translationportal.example/";
            }
            return result;
        }

        /// <summary>
        /// Register a new language pair. If the =name attribute is missing or empty then no new language pair is created.
        /// if the language pair is duplicate of language pair for the tenant or the experience then no new language pair is created.
        /// </summary>
        public string addLanguagePair(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair languagePair)
        {
            RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair testPair;
            string result;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
                // A copy is stored, so later changes to the caller's object do not affect the test
                // data.
                testPair = new RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair()
                    {
                        experience = languagePair.experience,
                        nativeTarget = languagePair.nativeTarget,
                        sourceLanguage = languagePair.sourceLanguage,
                        targetLanguage = languagePair.targetLanguage,
                        uuid = languagePair.uuid ?? Guid.NewGuid().ToString()
                    };
                this.testData.LanguagePairs.Add(testPair);
                result = testPair.uuid;
            }
            return result;
        }

        /// <summary>
        /// Sets the ticket to be used in the header even if the request does not contain any ticket.
        /// </summary>
        public void setTGT(string tgt)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Returns all language pair details of a customer.
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair[] getLanguagePairs()
        {
            RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair[] languagePairs;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
                languagePairs = this.testData.LanguagePairs.ToArray();
            }
            return languagePairs;
        }

        /// <summary>
        /// Returns all the pricing strategies of a tenant (usergroup),
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategy[] getPricingStrategies()
        {
            pricingStrategy[] strategies;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: true))
            {
                strategies = this.testData.PricingStrategies.ToArray();
            }
            return strategies;
        }

        /// <summary>
        /// Test case for the WS short circuit
        /// Reads the hello world message  from the DB
        /// </summary>
        public string hello()
        {
            string helloString;
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: false))
            {
                helloString = "hello";
            }
            return helloString;
        }
        #endregion

        #region Private members

        /// <summary>
        /// Provides test data.
        /// </summary>
        private TestDataManager testDataManager;

        /// <summary>
        /// Encapsulates call preparation operations.
        /// </summary>
        private TestCallWrapperFactory testCallWrapperFactory;

        /// <summary>
        /// The test data.
        /// </summary>
        private TestData.TestData testData;

        private static object classSyncRoot = new object();

        #endregion
    }
}
