using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.ClientBackup.Logic.Common.History {
    /// <summary>
    /// Job history log. Jobs starts out empty, so a new instance can be appended to without a null
    /// check.
    /// </summary>
    public class BackupHistory
    {
        public List<HistoryItem> Jobs { get; set; } = new List<HistoryItem>();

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
