using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.ClientBackup.Logic.Common.Models;

namespace RentaZo.ClientBackup.Logic.Common.History {
    /// <summary>
    /// One finished job. Both flags are derived and not set directly; HasError depends only on
    /// whether Error is set.
    /// </summary>
    public class HistoryItem
    {
        public List<JobIssue>       Warnings    { get; set; }
        public bool                 HasWarnings => Warnings?.Any() == true;
        public bool                 IsCanceled  { get; set; }
        public JobType              JobType     { get; set; }
        /// <summary>
        /// Nullable, so entries written without an id still load.
        /// </summary>
        public Guid?                Id          { get; set; }
        public string               FilePath    { get; set; }
        public DateTime             StartedAt   { get; set; }
        public DateTime             FinishedAt  { get; set; }
        public bool                 HasError => Error != null;
        public JobIssue Error { get; set; }
        public HistoryScope         Scope       { get; set; }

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
