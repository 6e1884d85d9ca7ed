using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.ClientBackup.Logic.Common.Models;

namespace RentaZo.ClientBackup.Logic.Common.History {
    /// <summary>
    /// Which items a job covered. The Has* and *Count members are computed from the lists, so a
    /// null list reads as false and zero.
    /// </summary>
    public class HistoryScope
    {
        /// <summary>
        /// Option files are recorded only as present or absent, with no per-file ids.
        /// </summary>
        public bool                     HasRentaZoOptions     { get; set; }
        public List<BackupItemId>       Corpora         { get; set; }
        public bool                     HasCorpora      => Corpora?.Any() == true;
        public int                      CorpusCount     => Corpora?.Count ?? 0;
        public List<BackupItemId>       TMs             { get; set; }
        public bool                     HasTMs          => TMs?.Any() == true;
        public int                      TMCount         => TMs?.Count ?? 0;
        public List<BackupItemId>       TBs             { get; set; }
        public bool                     HasTBs          => TBs?.Any() == true;
        public int                      TBCount         => TBs?.Count ?? 0;
        public List<BackupItemId>       Muses           { get; set; }
        public bool                     HasMuses        => Muses?.Any() == true;
        public int                      MuseCount       => Muses?.Count ?? 0;
        public List<BackupItemId>       LightResources  { get; set; }
        public bool                     HasLightResources   => LightResources?.Any() == true;
        public int                      LightResourceCount  => LightResources?.Count ?? 0;
        public List<BackupItemId>       Projects        { get; set; }
        public bool                     HasProjects     => Projects?.Any() == true;
        public int                      ProjectCount    => Projects?.Count ?? 0;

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
