using System;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    /// <summary>
    /// Identifies a backed-up item in history and warnings. Identity is the Guid alone; Name is
    /// only for display.
    /// </summary>
    public class BackupItemId
    {
        public BackupItemId()
        {
        }

        /// <summary>
        /// Name defaults to an empty string rather than null.
        /// </summary>
        public BackupItemId(Guid id, string name = "")
        {
            Id   = id;
            Name = name;
        }

        public static BackupItemId FromGuid(Guid id) => new BackupItemId(id);

        public Guid Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Hashes on Id only, matching Equals, so two ids with the same Guid and different names
        /// collide in sets and dictionaries as one item.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Names are ignored, and a subclass instance with the same Id also compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return obj is BackupItemId id &&
                Id.Equals(id.Id);
        }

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
