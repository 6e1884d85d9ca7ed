using System;
using System.Linq;

using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.Synchronization
{
    /// <summary>
    /// Parameters for the ServerProjectImportController.
    /// Also exists because checkout may be called from server-side.
    /// </summary>
    public class ServerProjectImportParams
    {
        /// <summary>
        /// Every getter reads straight from this object, so a null Data makes every property throw.
        /// </summary>
        private Data data;

        public ServerProjectImportParams(Data data)
        {
            this.data = data;
        }

        /// <summary>
        /// The heavy-resource arrays are kept only for servers older than 7.8.100 and may be empty
        /// with newer servers.
        /// </summary>
        [Obsolete("This property is only here for compatibility (used when importing from servers older than 7.8.100).")]
        public HeavyResourceInfo[] CorpusInfo
        {
            get { return data.CorpusInfo; }
        }

        public ServerProjectResourceInfo[] LightResourceInfo
        {
            get { return data.LightResourceInfo; }
        }

        /// <summary>
        /// The time when the resource list was last modified on the server.
        /// </summary>
        public DateTime ResourceLastChangedServerTimestamp
        {
            // The controller stores this value as the ResourceListChangeServerTimestamp of the new
            // local copy.
            get { return data.ResourceLastChangeServerTimestamp; }
        }

        public string ServerAddress
        {
            get { return data.ServerAddress; }
        }

        public ServerProjectInfo ServerProjectInfo
        {
            get { return data.ServerProjectInfo; }
        }

        public Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo ServerProjectResourceInfo
        {
            get { return data.ServerProjectResourceInfo; }
        }
        
        public TranslationMemory.Common.TMEntryMetadata TMMetaDefaultValues
        {
            get { return data.TMMetaDefaultValues; }
        }

        /// <summary>
        /// The change tracking settings of the server project
        /// when the server project and it's resource are cloned. 
        /// This is localized and persisted with the local copy of the project. 
        /// Note that this should never change once the server project is cloned locally.
        /// </summary>
        public CoreStructures.ChangeTrackingDocumentSettings ChangeTrackingSettings
        {
            // Never returns null; a missing value falls back to the default settings.
            get { return this.data.ChangeTrackingSettings ?? CoreStructures.ChangeTrackingDocumentSettings.Default; }
        }

        /// <summary>
        /// The weight configuration used when importing the Server Project.
        /// Null if we have imported from an older server.
        /// </summary>
        public Common.WeightConfig WeightConfig
        {
            get
            {
                return this.data.WeightConfig;
            }
        }

        [Obsolete("This property is only here for compatibility (used when importing from servers older than 7.8.100).")]
        public HeavyResourceInfo[] TermBaseInfo
        {
            get { return data.TermBaseInfo; }
        }

        [Obsolete("This property is only here for compatibility (used when importing from servers older than 7.8.100).")]
        public HeavyResourceInfo[] TranslationMemoryInfo
        {
            get { return data.TranslationMemoryInfo; }
        }

        /// <summary>
        /// All the values, including optional ones
        /// </summary>
        public class Data
        {
            public CoreStructures.ChangeTrackingDocumentSettings ChangeTrackingSettings;
            public HeavyResourceInfo[] CorpusInfo;

            public ServerProjectResourceInfo[] LightResourceInfo;
            public DateTime ResourceLastChangeServerTimestamp;
            public string ServerAddress;

            public ServerProjectInfo ServerProjectInfo;
            public Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo ServerProjectResourceInfo;

            public TranslationMemory.Common.TMEntryMetadata TMMetaDefaultValues;
            public HeavyResourceInfo[] TermBaseInfo;
            public HeavyResourceInfo[] TranslationMemoryInfo;

            public Common.WeightConfig WeightConfig;
            /// <summary>
            /// MuseInfo has no matching property on the outer class, so the import controller does
            /// not read it.
            /// </summary>
            public HeavyResourceInfo[] MuseInfo;
        }
    }
}
