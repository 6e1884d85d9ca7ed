using System;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    /// <summary>
    /// Wraps a resource description with its last-modified time; LastModified is nullable, so a
    /// missing value stays distinct from any real time.
    /// </summary>
    public class ExtendedResourceInfo<TResource>
        where TResource : class
    {
        public DateTime? LastModified { get; set; }
        public TResource ResourceInfo { get; set; }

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
