using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    /// <summary>
    /// One option file in the backup; only its name is serialized, and the full local path exists
    /// only in memory.
    /// </summary>
    public class RentaZoOption
    {
        /// <summary>
        /// Fixed identifier shared by every instance.
        /// </summary>
        public static readonly Guid BuiltInGuid = new Guid("{A4C6AFEC-A42C-4F54-B188-24927CE22FB2}");

        public RentaZoOption()
        {
        }

        public RentaZoOption(string filePath, RentaZoOptionType optionType)
        {
            FilePath    = filePath;
            // Keeps only the last path segment, so two files with the same name in different
            // folders cannot be told apart once serialized.
            FileName    = Path.GetFileName(filePath);
            OptionType  = optionType;
        }

        [XmlIgnore]
        public string FilePath { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Nullable, so a manifest without this element still deserializes.
        /// </summary>
        public RentaZoOptionType? OptionType { get; set; }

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
