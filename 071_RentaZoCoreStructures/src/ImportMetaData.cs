using System;
using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.CoreStructures
{
    public enum MetaDataType
    {
        Default,
        Custom,
        Stored
    }

    public class ImportMetaData
    {
        private const string fileName = "importmetadata.xml";

        private const string tagName = "MetaData";
        private const string nameAttribute = "name";
        private const string guidAttribute = "guid";
        private const string descriptionAttribute = "description";
        private const string urlAttribute = "url";
        private const string typeAttribute = "type";

        public Guid Guid { get; private set; }

        private string name;
        public string Name
        {
            get
            {
                // Only Stored returns the loaded or constructed name; Custom returns a fixed label
                // and Default always throws, so callers needing a name for Default must use
                // GetNonLocalizedConfigName.
                switch (type)
                {
                    case MetaDataType.Stored:
                        return name;
                    case MetaDataType.Custom:
                        return "Custom";
                    case MetaDataType.Default:
                        throw new Exception("Cannot access RentaZoResourceManager for localized default name.");
                    default:
                        throw new Exception("Unknown metadata type.");
                }
            }
            private set { name = value; }
        }

        public string Description { get; private set; }
        public string Url { get; private set; }

        private MetaDataType type;
        public MetaDataType Type
        {
            get { return type; }
            private set { type = value; }
        }

        /// <summary>
        /// Leaves Guid as Guid.Empty and the name, Description and Url as null, which is what
        /// Default and Custom instances keep after loading as well.
        /// </summary>
        public ImportMetaData(MetaDataType type)
        {
            this.type = type;
        }

        public ImportMetaData(Guid guid, string name, string description, string url) //stored type
        {
            Guid = guid;
            Name = name;
            Description = description;
            Url = url;
            type = MetaDataType.Stored;
        }

        public ImportMetaData Clone()
        {
            // Copies the name field instead of reading Name, because the getter would throw for
            // Default and would turn Custom into the literal "Custom".
            return new ImportMetaData(type) { Guid = Guid, Name = name, Description = Description, Url = Url };
        }

        public void SaveImportMetaData(string path)
        {
            // File.Create overwrites any existing metadata file in the folder, so each save
            // replaces the previous one with a single MetaData element.
            using (var writer = new XmlTextWriter(File.Create(Path.Combine(path, fileName)), Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();

                writer.WriteStartElement(tagName);
                // Only the Stored type writes guid, name, description and url; Default and Custom
                // write just the type attribute, which is all LoadImportMetaData reads back for
                // them.
                if (type == MetaDataType.Stored)
                {
                    saveStoredMetaData(writer);

                }
                else
                    saveType(writer);
                writer.WriteEndElement();

                writer.WriteEndDocument();
                writer.Close();
            }
        }

        private void saveStoredMetaData(XmlTextWriter writer)
        {
            writer.WriteAttributeString(guidAttribute, Guid.ToString());
            // Writes the backing field rather than Name, so the attribute is never the "Custom"
            // text or the exception that the Name getter produces for other types.
            writer.WriteAttributeString(nameAttribute, name);
            writer.WriteAttributeString(descriptionAttribute, Description);
            writer.WriteAttributeString(urlAttribute, Url);
            saveType(writer);
        }

        private void saveType(XmlTextWriter writer)
        {
            writer.WriteAttributeString(typeAttribute, Type.ToString());
        }

        public static ImportMetaData LoadImportMetaData(string path)
        {
            // A missing file yields null, while a file that exists but lacks required parts throws
            // InvalidDataException, so callers can tell "nothing saved" from "bad file".
            if (!File.Exists(Path.Combine(path, fileName)))
                return null;

            ImportMetaData metaData = new ImportMetaData(MetaDataType.Default);
            using (XmlTextReader reader = new XmlTextReader(Path.Combine(path, fileName)))
            {
                // With no resolver, the reader does not fetch external DTDs or entities referenced
                // by the file.
                reader.XmlResolver = null;

                if (!reader.ReadToFollowing(tagName))
                    throw new InvalidDataException("Filter configuration metadata file is corrupt.");

                // The type attribute is read first because it decides whether the remaining four
                // attributes are required; MoveToAttribute looks them up by name, so their order
                // in the file does not matter.
                if (!reader.MoveToAttribute(typeAttribute))
                    throw new InvalidDataException("Filter configuration metadata file is corrupt.");

                metaData.type = getType(reader.Value);
                if (metaData.Type == MetaDataType.Stored)
                {
                    if (!reader.MoveToAttribute(nameAttribute))
                        throw new InvalidDataException("Filter configuration metadata file is corrupt.");

                    metaData.name = reader.Value;

                    if (!reader.MoveToAttribute(guidAttribute))
                        throw new InvalidDataException("Filter configuration metadata file is corrupt.");

                    // A guid attribute that is not a valid Guid string makes the Guid constructor
                    // throw a FormatException rather than InvalidDataException.
                    metaData.Guid = new Guid(reader.Value);

                    if (!reader.MoveToAttribute(descriptionAttribute))
                        throw new InvalidDataException("Filter configuration metadata file is corrupt.");

                    metaData.Description = reader.Value;

                    if (!reader.MoveToAttribute(urlAttribute))
                        throw new InvalidDataException("Filter configuration metadata file is corrupt.");

                    metaData.Url = reader.Value;
                }
            }
            return metaData;
        }

        /// <summary>
        /// Matching is exact and case-sensitive against the enum names that saveType writes, so
        /// "Stored" round-trips while "stored" throws as corrupt.
        /// </summary>
        private static MetaDataType getType(string typeName)
        {
            if (MetaDataType.Default.ToString() == typeName) return MetaDataType.Default;
            if (MetaDataType.Custom.ToString() == typeName) return MetaDataType.Custom;
            if (MetaDataType.Stored.ToString() == typeName) return MetaDataType.Stored;

            throw new InvalidDataException("Filter configuration metadata file is corrupt.");
        }

        /// <summary>
        /// Unlike Name, this never throws for Default and returns lowercase "custom", so the two
        /// methods give different text for the same Custom instance.
        /// </summary>
        public string GetNonLocalizedConfigName()
        {
            switch (type)
            {
                case MetaDataType.Default:
                    return "default";
                case MetaDataType.Custom:
                    return "custom";
                case MetaDataType.Stored:
                    return name;
                default:
                    throw new ArgumentOutOfRangeException("Unknown import metadata type");
            }
        }
    }
}
