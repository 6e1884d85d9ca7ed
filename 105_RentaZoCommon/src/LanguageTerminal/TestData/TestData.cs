using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;

namespace RentaZo.Common.LanguageTerminal.TestData
{
    /// <summary>
    /// Data used for test purposes when a real connection to the Language Terminal service is not available.
    /// </summary>
    [XmlRoot("LanguageTerminalTestData")]
    public class TestData
    {
        /// <summary>
        /// Holds test data about a project (to be used by <see cref="TestData"/>).
        /// </summary>
        public class Project
        {
            #region Public members

            /// <summary>
            /// XmlAnyElement keeps elements this class does not know, so newer test files still
            /// load and those elements are written back on save.
            /// </summary>
            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;

            public projectActivity Activity;              // activity
            public string ClientProjectId;                // project reference
            public string ClientUUID;                     // +uuid of client
            public DateTime Deadline;                     // date of completion
            public List<TestDocument> Documents;          // documents
            public flatFee FlatFee;                       // +fixed costs
            public string LanguagePairUUID;               // +uuid of language pair
            public string Name;                           // project name
            public string PricingStrategyUUID;            // +uuid of pricing strategy
            public projectStatus Status;                  // status
            public string SubjectUUID;                    // +uuid of subject
            public string Uuid;                           // uuid

            #endregion
        }

        #region Public members

        /// <summary>
        /// Unknown top-level elements are kept across load and save.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// If the element is absent, the role deserializes to the enum's default value.
        /// </summary>
        public role UserRole;
        /// <summary>
        /// The lists start out empty, so missing elements give empty lists and the test proxy's Add
        /// calls never meet a null list.
        /// </summary>
        public List<client> Clients = new List<client>();
        public List<languagePair> LanguagePairs = new List<languagePair>();
        public List<string> Languages = new List<string>();
        public List<pricingStrategy> PricingStrategies = new List<pricingStrategy>();
        public List<Project> Projects = new List<Project>();
        public List<quote> Quotes = new List<quote>();
        public List<subject> Subjects = new List<subject>();
        #endregion
    }
}
