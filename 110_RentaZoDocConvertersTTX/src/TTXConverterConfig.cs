/*
 * Holds the two TTX filter options and persists them as attributes of a single
 * RentaZoFilterConfiguration XML element. LoadDataContent checks the filter name and version
 * before reading the options. SaveDataContent writes the options back as "yes"/"no" together with
 * the fixed name and version V1, so a saved config loads back with the same values.
 */
using System;
using System.IO;
using System.Xml;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.TTX
{
    [Serializable]
    class TTXConverterConfig : ParagraphBasedConverterConfigBase
    {
        /// <summary>
        /// V1 is the only version, and loading rejects any other version string.
        /// </summary>
        public enum TtxConfigurationVersions
        {
            V1
        }

        /// <summary>
        /// Defaults to false, while the ITag conversion flag defaults to true.
        /// </summary>
        private bool importUnsegmentedContent;

        private const TtxConfigurationVersions currentVersion = TtxConfigurationVersions.V1;

        public const string Val_FilterName = "TTX Filter";

        private const string Att_Version = "version";
        private const string Att_ConvertUtsToITags = "convertutstoitags";
        private const string Att_ImportUnsegmentedContent = "importunsegmentedcontent";

        private const string Val_Yes = "yes";
        private const string Val_No = "no";

        public bool ImportUnsegmentedContent
        {
            get { return importUnsegmentedContent; }
            set { importUnsegmentedContent = value; }
        }

        /// <summary>
        /// This property is persisted under the "convertutstoitags" attribute.
        /// </summary>
        public bool ConvertITsToITags
        {
            get { return convertUTsToITags; }
            set { convertUTsToITags = value; }
        }
        private bool convertUTsToITags = true;

        public TTXConverterConfig()
        : base(true, true, true)
        {
        }

        public override ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(true, false, false, false, true, false, false);
            }  
        }

        /// <summary>
        /// A null or non-TTX config is ignored silently, leaving this instance unchanged. Otherwise
        /// both options are copied.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            TTXConverterConfig converterConfig = config as TTXConverterConfig;

            if (converterConfig == null)
                return;

            convertUTsToITags = converterConfig.convertUTsToITags;
            importUnsegmentedContent = converterConfig.importUnsegmentedContent;
        }

        /// <summary>
        /// Reads forward to the first RentaZoFilterConfiguration element. A missing element, a
        /// filtername other than "TTX Filter", or a missing or non-"V1" version each throws
        /// InvalidDataException.
        /// </summary>
        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.WhitespaceHandling = WhitespaceHandling.Significant;

                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (!reader.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (reader.Value != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (!reader.MoveToAttribute(Att_Version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                TtxConfigurationVersions filterConfigVersion;
                string strVersionEnum = reader.Value;
                if (strVersionEnum == "V1")
                {
                    filterConfigVersion = TtxConfigurationVersions.V1;
                }
                else
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (filterConfigVersion == TtxConfigurationVersions.V1)
                {
                    // A missing option attribute keeps the current value. Any value other than
                    // exactly "yes", such as "Yes" or "true", reads as false.
                    if (reader.MoveToAttribute(Att_ConvertUtsToITags))
                        convertUTsToITags = reader.Value == Val_Yes;

                    if (reader.MoveToAttribute(Att_ImportUnsegmentedContent))
                        importUnsegmentedContent = reader.Value == Val_Yes;

                }
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            using (var nonClosingStream = new Bridarix.Utils.NonClosingStream(stream))
            using (XmlTextWriter writer = new XmlTextWriter(nonClosingStream, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartElement("RentaZoFilterConfiguration");
                writer.WriteAttributeString("filtername", Val_FilterName);
                // The enum's ToString gives "V1", which is the exact string the loader accepts.
                writer.WriteAttributeString(Att_Version, TtxConfigurationVersions.V1.ToString());

                // Booleans are written as "yes"/"no" to match the loader's comparison with
                // Val_Yes.
                writer.WriteAttributeString(Att_ConvertUtsToITags, convertUTsToITags ? Val_Yes : Val_No);
                writer.WriteAttributeString(Att_ImportUnsegmentedContent, importUnsegmentedContent ? Val_Yes : Val_No);

                // Writes an explicit closing tag rather than a self-closed element.
                writer.WriteFullEndElement();
            }
        }
    }
}
