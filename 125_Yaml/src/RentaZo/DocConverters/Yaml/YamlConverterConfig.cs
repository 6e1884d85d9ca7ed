/*
 * Holds a converter's encoding, byte-order-mark and multiline-scalar settings and moves them
 * between three forms: another instance (CopyData), an XML element read from and written to a
 * stream, and a settings DTO. SaveDataContent writes one RentaZoFilterConfiguration element
 * carrying the filter name, version "v1" and one attribute per setting; LoadDataContent requires
 * that same name and version and reads the attributes back, treating the multiline option as
 * optional. GetDataContent turns the stored code-page strings into integers, substituting the
 * default when a value is not in the supported set. UpdateDataContent runs all its checks before
 * assigning any field, so a rejected DTO throws and leaves the instance unchanged. The supported
 * set is built once, on first use, from EncodingHelper.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Server.Api.DocConverters.Model.Yaml;
using Bridarix.Utils;
using System;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;

namespace RentaZo.DocConverters.Yaml
{
    [Serializable]
    class YamlConverterConfig : ParagraphBasedConverterConfigBase, IDocumentConverterConfigSettings<YamlConverterSettingsDto>
    {
        /// <summary>
        /// autoEncoding is declared further down, but it is a const, so it is already available
        /// when this static initializer runs.
        /// </summary>
        private static readonly int DefaultCodePage = int.Parse(autoEncoding, CultureInfo.InvariantCulture);

        /// <summary>
        /// Lazy defers EncodingHelper.GenerateCodePages to the first lookup and runs it once. Only
        /// the second output list is kept. Membership is an exact string match, so "065001" would
        /// not match "65001".
        /// </summary>
        private static readonly Lazy<HashSet<string>> SupportedCodePages = new Lazy<HashSet<string>>(() =>
        {
            EncodingHelper.GenerateCodePages(out List<string> _, out List<string> values);
            return new HashSet<string>(values);
        });

        /// <summary>
        /// The same constant is the starting value for both inputEncoding and outputEncoding, and
        /// AutoEncoding exposes it.
        /// </summary>
        private const string autoEncoding = "65001";
        private bool autoDetectImportEncoding = true;
        private string inputEncoding = autoEncoding;
        private bool outputEncodingSameAsInput = true;
        private string outputEncoding = autoEncoding;
        private bool writeBom = true;
        /// <summary>
        /// OptionalField lets deserialization succeed when the serialized data lacks this field;
        /// the field then keeps its zero value, SeparateSegment.
        /// </summary>
        [OptionalField]
        private MultilineScalarBlockImportOption multiScalarBlockImportOption;

        public string AutoEncoding
        {
            get { return autoEncoding; }
            // The assigned value is discarded, so AutoEncoding always returns the constant.
            set { /* NOP */ }
        }
        public bool AutoDetectImportEncoding
        {
            get { return this.autoDetectImportEncoding; }
            set { this.autoDetectImportEncoding = value; }
        }
        public string InputEncoding
        {
            get { return this.inputEncoding; }
            set { this.inputEncoding = value; }
        }
        public bool OutputEncodingSameAsInput
        {
            get { return this.outputEncodingSameAsInput; }
            set { this.outputEncodingSameAsInput = value; }
        }
        public string OutputEncoding
        {
            get { return this.outputEncoding; }
            set { this.outputEncoding = value; }
        }
        public bool WriteBom
        {
            get { return this.writeBom; }
            set { this.writeBom = value; }
        }
        public MultilineScalarBlockImportOption MultiScalarBlockImportOption
        {
            get { return this.multiScalarBlockImportOption; }
            set { this.multiScalarBlockImportOption = value; }
        }

        private const string Att_Version = "version";
        private const string Att_AutoDetectImportEncoding = "autodetectimportencoding";
        private const string Att_InputEncoding = "inputencoding";
        private const string Att_OutputEncodingSameAsInput = "outputencodingsameasinput";
        private const string Att_OutputEncoding = "outputencoding";
        private const string Att_WriteBom = "writebom";
        private const string Att_MultilineScalarBlockImportOption = "multilinescalarblockimportoption";
        /// <summary>
        /// ToDto falls back to this value when it meets an enum value that is not defined.
        /// </summary>
        private const MultilineScalarBlockImportOption DefaultMultilineScalarBlockImportOption = MultilineScalarBlockImportOption.SeparateSegment;

        public YamlConverterConfig()
            : base(true, false, false)
        {
        }

        public override ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(true, true, true, false, true, false, false);
            }
        }

        /// <summary>
        /// Copies the data from the source to this instance.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            YamlConverterConfig o = config as YamlConverterConfig;

            // A config of another type makes the cast yield null, so the method returns without
            // copying and without throwing. Copying onto itself is skipped as well.
            if (o == null || object.ReferenceEquals(o, this))
            {
                return;
            }

            // Base-class state is copied before this class's own fields.
            this.baseCopyData(o);
            this.autoDetectImportEncoding = o.autoDetectImportEncoding;
            this.inputEncoding = o.inputEncoding;
            this.outputEncodingSameAsInput = o.outputEncodingSameAsInput;
            this.outputEncoding = o.outputEncoding;
            this.writeBom = o.writeBom;
            this.multiScalarBlockImportOption = o.multiScalarBlockImportOption;
        }

        public override void LoadDataContent(Stream stream)
        {
            using (var reader = new XmlTextReader(stream))
            {
                // With a null XmlResolver, references to external resources in the document are
                // not fetched.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                reader.XmlResolver = null;

                // ReadToFollowing moves to the first element with this name at any depth, skipping
                // anything before it.
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!reader.MoveToAttribute("filtername"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (reader.Value != "Yaml filter")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!reader.MoveToAttribute("version"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                string version = reader.Value;

                // Only "v1" gets past this check, so the switch below reads the v1 attribute
                // layout.
                if (version != "v1")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                switch (version)
                {
                    case "v1":
                        reader.MoveToAttribute(Att_AutoDetectImportEncoding);
                        // bool.Parse accepts "true"/"false" in any letter case, which covers the
                        // lowercase text that WriteValue(bool) produces in SaveDataContent.
                        this.autoDetectImportEncoding = bool.Parse(reader.Value);

                        reader.MoveToAttribute(Att_InputEncoding);
                        this.inputEncoding = reader.Value;

                        reader.MoveToAttribute(Att_OutputEncodingSameAsInput);
                        this.outputEncodingSameAsInput = bool.Parse(reader.Value);

                        reader.MoveToAttribute(Att_OutputEncoding);
                        this.outputEncoding = reader.Value;

                        reader.MoveToAttribute(Att_WriteBom);
                        this.writeBom = bool.Parse(reader.Value);

                        // Backward-compatible loads: the attribute may not be present,
                        // in this case only default behavior was possible
                        if (reader.MoveToAttribute(Att_MultilineScalarBlockImportOption))
                        {
                            // The name written by ToString in SaveDataContent is parsed
                            // case-insensitively. An unknown name throws ArgumentException, while
                            // a numeric string is accepted by Enum.Parse.
                            this.multiScalarBlockImportOption = (MultilineScalarBlockImportOption) Enum.Parse(typeof(MultilineScalarBlockImportOption), reader.Value, true);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            // The using blocks dispose the writer first, which flushes the XML into the wrapper
            // before the wrapper itself is disposed.
            using (NonClosingStream nonClosingStream = new NonClosingStream(stream))
            using (XmlTextWriter writer = new XmlTextWriter(nonClosingStream, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartElement("RentaZoFilterConfiguration");
                    writer.WriteAttributeString("filtername", "Yaml filter");
                    // The version string must stay equal to the "v1" that LoadDataContent
                    // requires, or the saved data cannot be loaded.
                    writer.WriteAttributeString(Att_Version, "v1");

                    writer.WriteStartAttribute(Att_AutoDetectImportEncoding);
                    writer.WriteValue(this.autoDetectImportEncoding);
                    writer.WriteEndAttribute();

                    writer.WriteStartAttribute(Att_InputEncoding);
                    writer.WriteValue(this.inputEncoding);
                    writer.WriteEndAttribute();

                    writer.WriteStartAttribute(Att_OutputEncodingSameAsInput);
                    writer.WriteValue(this.outputEncodingSameAsInput);
                    writer.WriteEndAttribute();

                    writer.WriteStartAttribute(Att_OutputEncoding);
                    writer.WriteValue(this.outputEncoding);
                    writer.WriteEndAttribute();

                    writer.WriteStartAttribute(Att_WriteBom);
                    writer.WriteValue(this.writeBom);
                    writer.WriteEndAttribute();

                    writer.WriteStartAttribute(Att_MultilineScalarBlockImportOption);
                    // The enum's name is stored, not its number, to match the name parsing in
                    // LoadDataContent.
                    writer.WriteValue(this.multiScalarBlockImportOption.ToString());
                    writer.WriteEndAttribute();

                    // WriteFullEndElement always writes an explicit closing tag, even though the
                    // element holds only attributes.
                    writer.WriteFullEndElement();
                }
        }

        /// <summary>
        /// Replaces the contents of first with clones of the items in second. The reference check
        /// stops the method from clearing the list it is about to iterate.
        /// </summary>
        private static void CopyClonableList<T>(BindingList<T> first, BindingList<T> second)
            where T : ICloneable
        {
            if (object.ReferenceEquals(first, second))
            {
                return;
            }

            first.Clear();

            foreach (var item in second)
            {
                first.Add((T)item.Clone());
            }
        }

        /// <summary>
        /// Stored strings map to integers through SupportedOrDefaultCodePage: a string in the
        /// supported set is parsed, and null or anything else becomes DefaultCodePage. The stored
        /// string itself is left unchanged.
        /// </summary>
        public YamlConverterSettingsDto GetDataContent()
        {
            return new YamlConverterSettingsDto
            {
                AutoDetectImportEncoding = this.AutoDetectImportEncoding,
                InputCodePage = SupportedOrDefaultCodePage(this.InputEncoding),
                OutputEncodingSameAsInput = this.OutputEncodingSameAsInput,
                OutputCodePage = SupportedOrDefaultCodePage(this.OutputEncoding),
                WriteBom = this.WriteBom,
                MultilineScalarBlockImportOption = ToDto(this.MultiScalarBlockImportOption)
            };
        }

        public void UpdateDataContent(YamlConverterSettingsDto setting)
        {
            // With auto-detection on, InputCodePage is neither validated nor stored, so the
            // previous input encoding stays as it was.
            string inputCodePage = setting.AutoDetectImportEncoding ? null : SupportedCodePage(setting.InputCodePage, nameof(setting.InputCodePage));
            // The output code page is checked only when output does not follow input.
            string outCodePage = setting.OutputEncodingSameAsInput ? null : SupportedCodePage(setting.OutputCodePage, nameof(setting.OutputCodePage));
            // Converting here, before any assignment, means an undefined DTO value throws while
            // the instance is still unchanged.
            MultilineScalarBlockImportOption multilineScalarBlockImportOption = FromDto(setting.MultilineScalarBlockImportOption);

            this.AutoDetectImportEncoding = setting.AutoDetectImportEncoding;

            // inputCodePage is null only when auto-detection is on; in that case the earlier
            // string is kept.
            if (inputCodePage != null)
            {
                this.InputEncoding = inputCodePage;
            }
            this.OutputEncodingSameAsInput = setting.OutputEncodingSameAsInput;

            // Likewise, outCodePage is null only when output follows input, and then the stored
            // output encoding is kept.
            if (outCodePage != null)
            {
                this.OutputEncoding = outCodePage;
            }

            this.WriteBom = setting.WriteBom;
            this.MultiScalarBlockImportOption = multilineScalarBlockImportOption;
        }

        private static int SupportedOrDefaultCodePage(string codePage)
        {
            // int.Parse runs only for strings found in the supported set; every other value,
            // including null, takes the default.
            return codePage == null || !SupportedCodePages.Value.Contains(codePage)
                ? DefaultCodePage
                : int.Parse(codePage, CultureInfo.InvariantCulture);
        }

        private static string SupportedCodePage(int codePage, string paramName)
        {
            // Invariant formatting makes the string compared with the set independent of the
            // current culture; for example, 1252 becomes "1252".
            string asString = codePage.ToString(CultureInfo.InvariantCulture);
            if (!SupportedCodePages.Value.Contains(asString))
            {
                // paramName carries the DTO property name (InputCodePage or OutputCodePage), so
                // the error identifies which value was rejected.
                throw new ArgumentException($"Unsupported code page: {codePage}.", paramName);
            }
            return asString;
        }

        private static MultilineScalarBlockImportOptionDto ToDto(MultilineScalarBlockImportOption option)
        {
            switch (option)
            {
                case MultilineScalarBlockImportOption.SeparateSegment: return MultilineScalarBlockImportOptionDto.SeparateSegment;
                case MultilineScalarBlockImportOption.SameSegmentWithMmQTag: return MultilineScalarBlockImportOptionDto.SameSegmentWithMmQTag;
                // An undefined value, such as an integer cast to the enum, maps to the DTO form of
                // SeparateSegment. The recursive call ends because that value is handled by a case
                // above.
                default: return ToDto(DefaultMultilineScalarBlockImportOption);
            }
        }

        private static MultilineScalarBlockImportOption FromDto(MultilineScalarBlockImportOptionDto option)
        {
            switch (option)
            {
                case MultilineScalarBlockImportOptionDto.SeparateSegment: return MultilineScalarBlockImportOption.SeparateSegment;
                case MultilineScalarBlockImportOptionDto.SameSegmentWithMmQTag: return MultilineScalarBlockImportOption.SameSegmentWithMmQTag;
                // Unlike ToDto, which falls back to the default on output, an undefined value
                // coming in is rejected.
                default: throw new ArgumentOutOfRangeException(nameof(option), option, "Undefined multiline scalar block import option.");
            }
        }
    }
}
