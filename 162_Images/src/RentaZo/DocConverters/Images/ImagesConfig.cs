/*
 * Reads and writes the XML header that marks a stored configuration as belonging to the Image
 * filter. The class stores no settings of its own. SaveDataContent writes one
 * RentaZoFilterConfiguration element with filtername "Image" and version "v1". LoadDataContent
 * reads that element back and throws InvalidDataException unless the element, the filter name and
 * the version "v1" are all present. ChainingInformation reports every flag as false.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.IO;
using System.Text;
using System.Xml;
using RentaZo.Common;
using Bridarix.Utils;


namespace RentaZo.DocConverters.Images
{
    [Serializable()]
    public class ImagesConfig : ParagraphBasedConverterConfigBase
    {
        /// <summary>
        /// Save and load both use this attribute name, so the version that is written is the same
        /// one that is checked.
        /// </summary>
        private const string Att_Version = "version";

        public ImagesConfig()
            : base(false, true, true)
        {

        }

        public override ChainingInformation ChainingInformation
        {

            get
            {
                // Each get builds a new instance, and all seven arguments are false.
                return new ChainingInformation(false, false, false, false, false, false, false);
            }
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            ImagesConfig exportConfig = config as ImagesConfig;
        }

        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.WhitespaceHandling = WhitespaceHandling.Significant;

                // ReadToFollowing moves forward to the first element with this name anywhere in
                // the stream, so content before it is skipped rather than rejected.
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // MoveToAttribute places the reader on the attribute, which is what lets
                // reader.Value on the next check return the filter name.
                if (!reader.MoveToAttribute("filtername"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (reader.Value != "Image")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!reader.MoveToAttribute(Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                string versionString = reader.Value;

                // Only "v1" is accepted, and any other version string fails the load with the same
                // exception as a missing element.
                switch (versionString)
                {
                    case "v1":
                        break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            // The two using blocks dispose the XML writer before the wrapping stream, so the
            // writer's output is flushed while the wrapper is still open.
            using (NonClosingStream stm = new NonClosingStream(stream))
            {
                using (XmlTextWriter writer = new XmlTextWriter(stm, Encoding.UTF8))
                {
                    // WriteFullEndElement writes an explicit closing tag even though the element
                    // has attributes only and no children.
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartElement("RentaZoFilterConfiguration");
                    writer.WriteAttributeString("filtername", "Image");
                    writer.WriteAttributeString(Att_Version, "v1");
                    writer.WriteFullEndElement();
                }
            }
        }
    }
}
