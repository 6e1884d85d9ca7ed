/*
 * Serializable settings for a content source connection. It holds the provider address, guid,
 * connector prefix, name, description, source and target language codes, and an auth id. It also
 * holds an automatic pre-translation flag, three option objects and two flags about changed and
 * deleted documents. Every property reads or writes its protected field directly, with no
 * validation or change tracking, so subclasses can also reach the fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class SourceConnectionInfo
    {
        protected string providerAddress;
        protected Guid guid;
        protected String connectorPrefix;
        protected String name;
        protected String description;
        protected string sourceLangCode;
        protected List<String> targetLangCodes;
        protected string authId;
        /// <summary>
        /// Field initializers run before either constructor body, so new instances start with
        /// pre-translation enabled and all three option objects created.
        /// </summary>
        protected bool autoPreTranslation = true;
        /// <summary>
        /// Each instance gets its own option objects, so their getters return non-null values
        /// unless a caller assigns null.
        /// </summary>
        protected ContentSourcePreTransOptions preTransOptions = new ContentSourcePreTransOptions();
        protected ContentSourceXTransOptions xTransOptions = new ContentSourceXTransOptions();
        protected ContentSourceReportOptions reportOptions = new ContentSourceReportOptions();       

        /// <summary>
        /// OptionalField lets formatter deserialization accept data without this field. Formatter
        /// deserialization skips field initializers, so a missing value arrives as false, not true.
        /// </summary>
        [OptionalField]
        protected bool reimportChangedDocs = true;
        [OptionalField]
        protected bool removeDeletedFiles = true;

        /// <summary>
        /// Leaves every string and the language list null and keeps only the initializer defaults.
        /// </summary>
        public SourceConnectionInfo()
        {
        }
        /// <summary>
        /// Stores every argument as given, with no null checks; the target language list is kept by
        /// reference, so later changes to the caller's list show up here.
        /// </summary>
        public SourceConnectionInfo(string providerAddress, Guid guid, String connectorPrefix, String name, String description, string sourceLangCode, List<String> targetLangCodes, string authId)
        {
            this.providerAddress = providerAddress;
            this.guid = guid;
            this.connectorPrefix = connectorPrefix;
            this.name = name;
            this.description = description;
            this.sourceLangCode = sourceLangCode;
            this.targetLangCodes = targetLangCodes;
            this.authId = authId;
        }

        public string ProviderAddress
        {
            get
            {
                return this.providerAddress;
            }
            set
            {
                this.providerAddress = value;
            }
        }

        public Guid Guid
        {
            get
            {
                return this.guid;
            }
            set
            {
                this.guid = value;
            }
        }

        public String ConnectorPrefix
        {
            get
            {
                return this.connectorPrefix;
            }
            set
            {
                this.connectorPrefix = value;
            }
        }

        public String Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public String Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public string SourceLangCode
        {
            get
            {
                return this.sourceLangCode;
            }
            set
            {
                this.sourceLangCode = value;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so callers who modify it change this instance.
        /// </summary>
        public List<String> TargetLangCodes
        {
            get
            {
                return this.targetLangCodes;
            }
            set
            {
                this.targetLangCodes = value;
            }
        }

        public string AuthId
        {
            get { return this.authId; }
            set { this.authId = value; }
        }

        public bool AutoPreTranslation
        {
            get
            {
                return this.autoPreTranslation;
            }
            set
            {
                this.autoPreTranslation = value;
            }
        }

        public ContentSourcePreTransOptions PreTransOptions
        {
            get
            {
                return this.preTransOptions;
            }
            set
            {
                this.preTransOptions = value;
            }
        }

        public ContentSourceXTransOptions XTransOptions
        {
            get
            {
                return this.xTransOptions;
            }
            set
            {
                this.xTransOptions = value;
            }
        }

        public ContentSourceReportOptions ReportOptions
        {
            get
            {
                return this.reportOptions;
            }
            set
            {
                this.reportOptions = value;
            }
        }

        public bool ReimportChangedDocs
        {
            get
            {
                return this.reimportChangedDocs;
            }
            set
            {
                this.reimportChangedDocs = value;
            }
        }
        
        public bool RemoveDeletedFiles
        {
            get
            {
                return this.removeDeletedFiles;
            }
            set
            {
                this.removeDeletedFiles = value;
            }
        }
    }
}
