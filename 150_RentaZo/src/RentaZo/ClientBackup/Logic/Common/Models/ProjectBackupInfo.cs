using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Project;
using RentaZo.Project.LogicAndData;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    /// <summary>
    /// Per-project manifest entry. Memories and termbases are kept with their project-level
    /// settings; corpora, light resources and models are kept only by guid, pointing at entries in
    /// the top-level BackupInfo lists.
    /// </summary>
    public class ProjectBackupInfo {
        public ProjectAdminInfoBlock     ProjectInfo     { get; set; }
        public List<TMProjectInfo>       TranslationMemories { get; set; }
        public List<TBProjectInfo>       TermBases { get; set; }
        public List<Guid>                Corpora { get; set; }
        public List<Guid>                LightResources  { get; set; }
        public List<Guid>                Muses { get; set; }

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
