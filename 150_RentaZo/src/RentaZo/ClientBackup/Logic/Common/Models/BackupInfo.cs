using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Backup.ArchiveLib;
using RentaZo.Project;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    /// <summary>
    /// Root of the backup manifest. Every list may be null after deserialization, so readers test
    /// for null as well as for emptiness, as HasContent does.
    /// </summary>
    public class BackupInfo
    {
        public List<ProjectBackupInfo>                   Projects        { get; set; }
        public List<ExtendedResourceInfo<TMGlobalInfo>>  TranslationMemories { get; set; }
        public List<ExtendedResourceInfo<TBGlobalInfo>>  TermBases       { get; set; }
        public List<ExtendedResourceInfo<CorpusInfo>>    Corpora         { get; set; }
        public List<ExtendedResourceInfo<MuseInfo>>      Muses           { get; set; }
        public List<ExtendedResourceInfo<LightResourceInfo>>      LightResources  { get; set; }
        public List<RentaZoOption>                         RentaZoOptions    { get; set; }

        /// <summary>
        /// Derived from the lists and not stored, so it is kept out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool HasContent
        {
            get
            {
                // True when at least one list is non-null and has an item; a manifest whose lists
                // are all null or all empty counts as having no content.
                return (
                    Projects != null && Projects.Count > 0
                    || TranslationMemories != null && TranslationMemories.Count > 0
                    || TermBases != null && TermBases.Count > 0
                    || Corpora != null && Corpora.Count > 0
                    || LightResources != null && LightResources.Count > 0
                    || Muses != null && Muses.Count > 0
                    || RentaZoOptions != null && RentaZoOptions.Count > 0
                );
            }
        }

        /// <summary>
        /// Records the client version that wrote the manifest.
        /// </summary>
        public RentaZoVersion ClientVersion { get; set; }

        /// <summary>
        /// See https://docs.microsoft.com/en-us/dotnet/framework/xml-and-soap/specifying-forward-compatible-schemas?view=netframework-4.8-
        /// for more details on how this works.
        ///
        /// This made it necessary to create our own serializer as well, because the default one generates an
        /// exception when deserializing an unknown XML element. For the details, see the implementation of 
        /// <see cref="Utils.ManualSerializer.Deserialize{TData}"/>.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
