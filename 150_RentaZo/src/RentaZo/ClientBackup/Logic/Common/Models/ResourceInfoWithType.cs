using System;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common.ResFx;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    /// <summary>
    /// In-memory pairing of a resource with its type name; both are required and read-only.
    /// </summary>
    public class ResourceInfoWithType
        {
            /// <summary>
            /// Has no parameterless constructor and only get-only properties, so XmlSerializer
            /// cannot read it back.
            /// </summary>
            public ResourceInfoWithType(string resourceType, ResourceInfo resourceInfo)
            {
                ResourceType = resourceType ?? throw new ArgumentNullException(nameof(resourceType));
                ResourceInfo = resourceInfo ?? throw new ArgumentNullException(nameof(resourceInfo));
            }

            public string ResourceType { get; }
            public ResourceInfo ResourceInfo { get; }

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
