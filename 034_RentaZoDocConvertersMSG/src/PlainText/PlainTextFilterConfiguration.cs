using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.PlainText
{
    /// <summary>
    /// Modes for writing BOMs for UTF-8, UTF-16 and UTF-32 output encodings.
    /// </summary>
    public enum WriteBomMode
    {
        /// <summary>Writes a BOM if and only if the input file also begins with a BOM.</summary>
        SameAsImport,
        /// <summary>Always writes a BOM for an encoding where BOM is an option.</summary>
        Write,
        /// <summary>Never writes a BOM for an encoding where BOM is an option.</summary>
        DoNotWrite
    }

    /// <summary>
    /// Settings of the plain-text filter (input and output encoding, BOM); the MSG filter imports
    /// plain-text mail bodies through it.
    /// Written from its callers (034's MSGConfiguration and SubFileImporter, 025, 030's settings UI,
    /// 090's PlainTextConverterSettingsDto): no part holds it.
    /// </summary>
    [Serializable]
    public class PlainTextFilterConfiguration : DocumentConverterConfigurationBase
    {
        private const string FilterName = "Plain Text Filter";
        private const string Att_Version = "version";
        private const string Att_AutoDetectImportEncoding = "autoDetectImportEncoding";
        private const string Att_ImportCodePage = "importCodePage";
        private const string Att_OutputCodePage = "outputCodePage";
        private const string Att_OutputEncodingSameAsInput = "outputEncodingSameAsInput";
        private const string Att_WriteBom = "writeBom";

        // Code pages rather than Encoding objects, so the settings serialise with the MSG settings
        // that hold them.
        private bool autoDetectImportEncoding = true;
        private int importCodePage = Encoding.UTF8.CodePage;
        private int outputCodePage = Encoding.UTF8.CodePage;
        private bool outputEncodingSameAsInput = true;
        private WriteBomMode writeBom = WriteBomMode.SameAsImport;

        public PlainTextFilterConfiguration()
            : base(false, false, false)
        {
        }

        /// <summary>
        /// The configuration is in the MSG filter's assembly, so the name is given here rather than
        /// read from the assembly's converter attribute.
        /// </summary>
        public override string ConverterName
        {
            get { return DocConverterNames.PlainText; }
        }

        /// <summary>
        /// Whether the import encoding is taken from the file's BOM when it has one.
        /// </summary>
        public bool AutoDetectImportEncoding
        {
            get { return autoDetectImportEncoding; }
            set { autoDetectImportEncoding = value; }
        }

        /// <summary>
        /// The encoding the input is read with (when no BOM decides it).
        /// </summary>
        public Encoding CurrentEncoding
        {
            get { return Encoding.GetEncoding(importCodePage); }
            set { importCodePage = value.CodePage; encodingIsSet = true; }
        }

        // The code page list of 030's settings UI: the encodings' names and, in the same order, their code pages.
        private static readonly EncodingInfo[] encodings = Encoding.GetEncodings().OrderBy(e => e.DisplayName).ToArray();
        private bool encodingIsSet;

        /// <summary>The names of the code page list (030's settings UI lists them).</summary>
        public List<string> CodePageKeys
        {
            get { return encodings.Select(e => e.DisplayName).ToList(); }
        }

        /// <summary>The code pages of the list, as strings, in the order of <see cref="CodePageKeys"/>.</summary>
        public List<string> CodePageValues
        {
            get { return encodings.Select(e => e.CodePage.ToString(CultureInfo.InvariantCulture)).ToList(); }
        }

        private static string keyOf(int codePage)
        {
            return encodings.Where(e => e.CodePage == codePage).Select(e => e.DisplayName).FirstOrDefault();
        }

        private static int codePageOf(string key, int current)
        {
            EncodingInfo info = encodings.FirstOrDefault(e => e.DisplayName == key);
            return info == null ? current : info.CodePage;
        }

        /// <summary>Whether an input encoding was chosen (the settings UI then starts from it, else from UTF-8).</summary>
        public bool EncodingIsSet
        {
            get { return encodingIsSet; }
        }

        /// <summary>The input encoding's name in the code page list; null while none was chosen.</summary>
        public string CurrentEncodingString
        {
            get { return encodingIsSet ? keyOf(importCodePage) : null; }
            set { importCodePage = codePageOf(value, importCodePage); encodingIsSet = value != null; }
        }

        public void SetCurrentEncoding(Encoding encoding)
        {
            importCodePage = encoding.CodePage;
            encodingIsSet = true;
        }

        /// <summary>The output encoding's name in the code page list.</summary>
        public string OutputEncodingString
        {
            get { return keyOf(outputCodePage); }
            set { outputCodePage = codePageOf(value, outputCodePage); }
        }

        /// <summary>
        /// The encoding the output is written with when it is not the input's.
        /// </summary>
        public Encoding OutputEncoding
        {
            get { return Encoding.GetEncoding(outputCodePage); }
            set { outputCodePage = value.CodePage; }
        }

        public bool OutputEncodingSameAsInput
        {
            get { return outputEncodingSameAsInput; }
            set { outputEncodingSameAsInput = value; }
        }

        public WriteBomMode WriteBom
        {
            get { return writeBom; }
            set { writeBom = value; }
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            PlainTextFilterConfiguration configuration = config as PlainTextFilterConfiguration;
            if (configuration == null || configuration == this) return;

            this.autoDetectImportEncoding = configuration.autoDetectImportEncoding;
            this.importCodePage = configuration.importCodePage;
            this.encodingIsSet = configuration.encodingIsSet;
            this.outputCodePage = configuration.outputCodePage;
            this.outputEncodingSameAsInput = configuration.outputEncodingSameAsInput;
            this.writeBom = configuration.writeBom;
        }

        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream) { WhitespaceHandling = WhitespaceHandling.Significant, XmlResolver = null })
            {
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration")
                    || !reader.MoveToAttribute("filtername") || reader.Value != FilterName
                    || !reader.MoveToAttribute(Att_Version) || reader.Value != "v1")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // A missing attribute keeps the current value.
                if (reader.MoveToAttribute(Att_AutoDetectImportEncoding))
                {
                    this.autoDetectImportEncoding = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute(Att_ImportCodePage))
                {
                    this.importCodePage = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                    this.encodingIsSet = true;
                }
                if (reader.MoveToAttribute(Att_OutputCodePage))
                {
                    this.outputCodePage = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                }
                if (reader.MoveToAttribute(Att_OutputEncodingSameAsInput))
                {
                    this.outputEncodingSameAsInput = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute(Att_WriteBom))
                {
                    this.writeBom = (WriteBomMode)Enum.Parse(typeof(WriteBomMode), reader.Value);
                }
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            using (NonClosingStream ncs = new NonClosingStream(stream))
            using (XmlTextWriter writer = new XmlTextWriter(ncs, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;

                writer.WriteStartElement("RentaZoFilterConfiguration");
                writer.WriteAttributeString("filtername", FilterName);
                writer.WriteAttributeString(Att_Version, "v1");
                writer.WriteAttributeString(Att_AutoDetectImportEncoding, this.autoDetectImportEncoding.ToString());
                writer.WriteAttributeString(Att_ImportCodePage, this.importCodePage.ToString("G", CultureInfo.InvariantCulture));
                writer.WriteAttributeString(Att_OutputCodePage, this.outputCodePage.ToString("G", CultureInfo.InvariantCulture));
                writer.WriteAttributeString(Att_OutputEncodingSameAsInput, this.outputEncodingSameAsInput.ToString());
                writer.WriteAttributeString(Att_WriteBom, this.writeBom.ToString());
                writer.WriteFullEndElement();
            }
        }
    }
}
