/*
 * Stores the SRT converter's settings and moves them between three forms: the in-memory fields, an
 * XML element written by SaveDataContent and read by LoadDataContent, and the API settings DTO
 * handled by GetDataContent and UpdateDataContent. The load path parses each attribute by hand and
 * falls back to a fixed default when a value cannot be parsed. The DTO path checks code pages
 * against a lazily built set of supported code pages, the same set used in both directions.
 * CopyData copies every field from another instance of this class after the base class copies its
 * own data.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Runtime.Serialization;
using RentaZo.DocConverterFramework.Sdk;
using System.Linq;
using System.Text;
using System;
using Bridarix.Utils;
using Api = RentaZo.Server.Api.DocConverters.Model.Srt;

namespace RentaZo.DocConverters.SRT
{
    /// <summary>
    /// Configuration data for SRT converter.
    /// </summary>
    [Serializable]
    public class SRTConverterConfiguration : ParagraphBasedConverterConfigBase, IDocumentConverterConfigSettings<Api.SrtConverterSettingsDto>
    {
        #region Class fields

        /// <summary>
        /// Data format version. NEVER CHANGE THIS IN ANY BUILD.
        /// </summary>
        private const string Att_Version = "version";

        /// <summary>
        /// These strings are the attribute names in the saved XML, and SaveDataContent and
        /// LoadDataContent must use the same ones, so renaming one makes values saved under the old
        /// name load as defaults.
        /// </summary>
        private const string Att_LineLengthLimit = "linelengthlimit";
        private const string Att_PreviewWpm = "previewwpm";
        private const string Att_PreviewCps = "previewcps";
        private const string Att_PreviewWebBaseUrl = "previewurl";
        private const string Att_AutoDetectImportEncoding = "autodetectimportencoding";
        private const string Att_InputEncoding = "inputencoding";
        private const string Att_OutputEncodingSameAsInput = "outputencodingsameasinput";
        private const string Att_OutputEncoding = "outputencoding";
        private const string Att_WriteBom = "writebom";
        private const string Att_NewlineHandlingMode = "newlinehandlingmode";
        private const string Att_RegexBasedSegmentationMode = "regexbasedsegmentationmode";

        /// <summary>
        /// Default value for LineLengthLimit.
        /// </summary>
        private const int defaultLineLengthLimit = 31;

        /// <summary>
        /// Max line length in characters.
        /// </summary>
        private int lineLengthLimit = defaultLineLengthLimit;

        /// <summary>
        /// Words per minute for preview.
        /// </summary>
        [OptionalField]
        private int? previewWpm = null;

        /// <summary>
        /// Characters per second for preview.
        /// </summary>
        [OptionalField]
        private int? previewCps = null;

        /// <summary>
        /// Base of preview URL.  May be <c>null</c> or empty for "no preview".
        /// </summary>
        [OptionalField]
        private string previewWebBaseUrl = null;

        /// <summary>
        /// Controls whether to auto-detect encoding.
        /// </summary>
        [OptionalField]
        private bool autoDetectImportEncoding = true;

        /// <summary>
        /// Encoding used for input.
        /// </summary>
        [OptionalField]
        private int inputEncoding = autoEncoding;

        /// <summary>
        /// When true, the output uses the input encoding; outputEncoding is still stored, saved and
        /// copied separately.
        /// </summary>
        [OptionalField]
        private bool outputEncodingSameAsInput = true;

        /// <summary>
        /// Encoding used for output.
        /// </summary>
        [OptionalField]
        private int outputEncoding = autoEncoding;

        /// <summary>
        /// Controls if a BOM should be written to the output.
        /// </summary>
        [OptionalField]
        private WriteBomMode writeBom = WriteBomMode.SameAsImport;

        /// <summary>
        /// Controls how newlines are handled in segments.
        /// </summary>
        [OptionalField]
        private NewlineHandlingMode newlineHandlingMode = NewlineHandlingMode.InlineTags;

        /// <summary>
        /// <para>Controls if regex based segmentation should use language rules or no segmentation.</para>
        /// <para>Note: Default entered for users before adding this to SRT filter LanguageRules.</para>
        /// </summary>
        [OptionalField]
        private RegexBasedSegmentationMode regexBasedSegmentationMode = RegexBasedSegmentationMode.LanguageRules;

        /// <summary>
        /// Starting value for inputEncoding and outputEncoding, the value used on load when an
        /// encoding attribute cannot be parsed, and the code page SupportedOrDefaultCodePage
        /// returns for unsupported ones.
        /// </summary>
        private const int autoEncoding = 65001;

        #endregion Class fields

        /// <summary>
        /// Creates an instance of the SRTConverterConfiguration class.
        /// </summary>
        public SRTConverterConfiguration()
            : base(true, true, false)
        {
        }

        /// <summary>
        /// Gets and sets the maximum allowed line length in characters.
        /// </summary>
        public int LineLengthLimit
        {
            get { return lineLengthLimit; }
            set { lineLengthLimit = value; }
        }

        public int? PreviewWpm
        {
            get { return previewWpm; }
            set { previewWpm = value; }
        }

        public int? PreviewCps
        {
            get { return previewCps; }
            set { previewCps = value; }
        }

        public string PreviewWebBaseUrl
        {
            get { return previewWebBaseUrl; }
            set { previewWebBaseUrl = value; }
        }

        public NewlineHandlingMode NewlineHandlingMode
        {
            get { return newlineHandlingMode; }
            set { newlineHandlingMode = value; }
        }

        public RegexBasedSegmentationMode RegexBasedSegmentationMode
        {
            get { return regexBasedSegmentationMode; }
            set { regexBasedSegmentationMode = value; }
        }

        /// <summary>
        /// Exposes the constant so the DTO fallback in SupportedOrDefaultCodePage reads it through
        /// the instance.
        /// </summary>
        public int AutoEncoding => autoEncoding;

        public bool AutoDetectImportEncoding
        {
            get { return autoDetectImportEncoding; }
            set { autoDetectImportEncoding = value; }
        }

        public int InputEncoding
        {
            get { return inputEncoding; }
            set { inputEncoding = value; }
        }

        public bool OutputEncodingSameAsInput
        {
            get { return outputEncodingSameAsInput; }
            set { outputEncodingSameAsInput = value; }
        }

        public int OutputEncoding
        {
            get { return outputEncoding; }
            set { outputEncoding = value; }
        }

        public WriteBomMode WriteBom
        {
            get { return writeBom; }
            set { writeBom = value; }
        }

        /// <summary>
        /// The seven flags are passed through as they stand; their meaning is defined by
        /// ChainingInformation.
        /// </summary>
        public override ChainingInformation ChainingInformation => new ChainingInformation(true, true, true, false, true, false, true);

        /// <summary>
        /// Loads this configuration's data content.
        /// </summary>
        /// <param name="stream">The stream to read the data content.</param>
        public override void LoadDataContent(Stream stream)
        {
            // The reader is disposed at the end of this block together with the stream it was
            // given.
            using (XmlTextReader xreader = new XmlTextReader(stream))
            {
                xreader.WhitespaceHandling = WhitespaceHandling.Significant;
                // With no resolver, the reader does not fetch external resources such as DTDs or
                // entities named in the data.
                xreader.XmlResolver = null;

                // Skips forward to the first element with this name anywhere in the stream, so
                // content before it is ignored; the filtername and version checks below all raise
                // the same InvalidDataException.
                bool readed = xreader.ReadToFollowing("RentaZoFilterConfiguration");
                if (!readed)
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                else
                {
                    if (!xreader.MoveToAttribute("filtername"))
                    {
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    }
                    else if (xreader.Value != "SRT Filter")
                    {
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    }
                }

                // MoveToAttribute searches the current element's attributes by name in any order,
                // so each lookup below works no matter where the reader was left by the one
                // before.
                if (!xreader.MoveToAttribute(Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                else
                {
                    // Only "v1" is accepted; any other value, including an empty one, throws
                    // below.
                    string version = xreader.Value;

                    // section contains new format -> load data
                    if (version == "v1")
                    {

                        // Each attribute below is optional: a missing attribute, and for most of
                        // them an empty value, leaves the field as it was, which for a new
                        // instance is the field's initializer.
                        if (xreader.MoveToAttribute(Att_LineLengthLimit))
                        {
                            //#14299 - accept empty value for line length limit but store default:
                            if (!string.IsNullOrEmpty(xreader.Value) && !int.TryParse(xreader.Value, out lineLengthLimit))
                            {
                                // int.TryParse writes 0 to the field when it fails, so the default
                                // must be written back; for example "abc" gives 0 and then 31.
                                lineLengthLimit = defaultLineLengthLimit;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_PreviewWpm))
                        {
                            // SaveDataContent writes an empty string for a null preview value, and
                            // that fails to parse here, so a null saved value stays null on
                            // reload, assuming the field started as null.
                            if (int.TryParse(xreader.Value, out int value))
                            {
                                previewWpm = value;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_PreviewCps))
                        {
                            if (int.TryParse(xreader.Value, out int value))
                            {
                                previewCps = value;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_PreviewWebBaseUrl))
                        {
                            // Any value is taken as it is, including an empty string.
                            previewWebBaseUrl = xreader.Value;
                        }

                        if (xreader.MoveToAttribute(Att_AutoDetectImportEncoding))
                        {
                            // as before, default if the attribute's missing (or unknown enum value)
                            if (!string.IsNullOrEmpty(xreader.Value) && !bool.TryParse(xreader.Value, out autoDetectImportEncoding))
                            {
                                // bool.TryParse leaves false in the field on failure, so true is
                                // restored; for example "yes" would otherwise turn auto-detection
                                // off.
                                autoDetectImportEncoding = true;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_InputEncoding))
                        {
                            if (!string.IsNullOrEmpty(xreader.Value) && !int.TryParse(xreader.Value, out inputEncoding))
                            {
                                // A non-numeric value such as "x" becomes 0 inside TryParse and is
                                // then replaced with autoEncoding; a numeric value is kept even if
                                // it is not a supported code page.
                                inputEncoding = autoEncoding;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_OutputEncodingSameAsInput))
                        {
                            if (!string.IsNullOrEmpty(xreader.Value) && !bool.TryParse(xreader.Value, out outputEncodingSameAsInput))
                            {
                                outputEncodingSameAsInput = true;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_OutputEncoding))
                        {
                            if (!string.IsNullOrEmpty(xreader.Value) && !int.TryParse(xreader.Value, out outputEncoding))
                            {
                                outputEncoding = autoEncoding;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_WriteBom))
                        {
                            // as before, default if the attribute's missing (or unknown enum value)
                            if (!string.IsNullOrEmpty(xreader.Value) && !Enum.TryParse(xreader.Value, out writeBom))
                            {
                                // Enum.TryParse matches member names as written by
                                // SaveDataContent, such as "Write", and on failure leaves the
                                // enum's first member in the field before the explicit default is
                                // assigned.
                                writeBom = WriteBomMode.SameAsImport;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_NewlineHandlingMode))
                        {
                            // as before, default if the attribute's missing (or unknown enum value)
                            if (!string.IsNullOrEmpty(xreader.Value) && !Enum.TryParse(xreader.Value, out newlineHandlingMode))
                            {
                                newlineHandlingMode = NewlineHandlingMode.InlineTags;
                            }
                        }

                        if (xreader.MoveToAttribute(Att_RegexBasedSegmentationMode))
                        {
                            // as before, default if the attribute's missing (or unknown enum value)
                            if (!string.IsNullOrEmpty(xreader.Value) && !Enum.TryParse(xreader.Value, out regexBasedSegmentationMode))
                            {
                                regexBasedSegmentationMode = RegexBasedSegmentationMode.LanguageRules;
                            }
                        }
                    }
                    else
                    {
                        // version not recognised, throw exception
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    }
                }
            }
        }

        /// <summary>
        /// Saves a configuration's data content.
        /// </summary>
        /// <param name="stream">The stream to write the data content.</param>
        public override void SaveDataContent(Stream stream)
        {
            // The writer is disposed at the end of this block, which flushes the element to the
            // stream through the wrapper.
            using (NonClosingStream wrappedNcs = new NonClosingStream(stream))
            using (XmlTextWriter xwriter = new XmlTextWriter(wrappedNcs, Encoding.UTF8))
            {
                // Attributes are written in a fixed order, but LoadDataContent looks each one up
                // by name, so order does not matter when reading.
                xwriter.Formatting = Formatting.Indented;

                xwriter.WriteStartElement("RentaZoFilterConfiguration");

                // These two values must match the checks in LoadDataContent exactly, or the saved
                // data cannot be loaded.
                xwriter.WriteAttributeString("filtername", "SRT Filter");

                xwriter.WriteAttributeString(Att_Version, "v1");
                xwriter.WriteAttributeString(Att_LineLengthLimit, LineLengthLimit.ToString());
                // A null int? gives an empty string from ToString, so the attribute is present but
                // empty.
                xwriter.WriteAttributeString(Att_PreviewWpm, PreviewWpm.ToString());
                xwriter.WriteAttributeString(Att_PreviewCps, PreviewCps.ToString());
                xwriter.WriteAttributeString(Att_PreviewWebBaseUrl, PreviewWebBaseUrl);
                xwriter.WriteAttributeString(Att_AutoDetectImportEncoding, autoDetectImportEncoding.ToString());
                xwriter.WriteAttributeString(Att_InputEncoding, inputEncoding.ToString());
                xwriter.WriteAttributeString(Att_OutputEncodingSameAsInput, outputEncodingSameAsInput.ToString());
                xwriter.WriteAttributeString(Att_OutputEncoding, outputEncoding.ToString());
                // Enums are written by member name, so renaming a member of WriteBomMode,
                // NewlineHandlingMode or RegexBasedSegmentationMode stops older saved values from
                // parsing; they then load as their defaults.
                xwriter.WriteAttributeString(Att_WriteBom, writeBom.ToString());
                xwriter.WriteAttributeString(Att_NewlineHandlingMode, newlineHandlingMode.ToString());
                xwriter.WriteAttributeString(Att_RegexBasedSegmentationMode, regexBasedSegmentationMode.ToString());
                xwriter.WriteFullEndElement();
            }
        }

        /// <summary>
        /// Copies the configuration of an SRT configuration to this one.
        /// </summary>
        /// <param name="config">The configuration to copy.</param>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            // null or same? nothing to do
            if (!(config is SRTConverterConfiguration conf) || conf == this)
            {
                // Returns without any change when config is null, of another type, or this same
                // object, so the base data is also left alone.
                return;
            }

            // The base class's data is copied first, then every field of this class, each read
            // from the source's field or property of the same value.
            baseCopyData(config);

            lineLengthLimit = conf.lineLengthLimit;
            PreviewWpm = conf.PreviewWpm;
            PreviewCps = conf.PreviewCps;
            PreviewWebBaseUrl = conf.PreviewWebBaseUrl;
            autoDetectImportEncoding = conf.autoDetectImportEncoding;
            inputEncoding = conf.inputEncoding;
            outputEncodingSameAsInput = conf.outputEncodingSameAsInput;
            outputEncoding = conf.outputEncoding;
            writeBom = conf.writeBom;
            newlineHandlingMode = conf.newlineHandlingMode;
            regexBasedSegmentationMode = conf.regexBasedSegmentationMode;
        }

        /// <summary>
        /// Code pages not in the supported set are reported as AutoEncoding rather than their
        /// stored value; for example, a stored output code page missing from the set comes back as
        /// 65001 while the field keeps its value.
        /// </summary>
        public Api.SrtConverterSettingsDto GetDataContent()
        {
            // The enum casts go by numeric value, so each pair of enums (WriteBomMode and
            // WriteBomModeDto, and the two others) must list members in the same order.
            return new Api.SrtConverterSettingsDto
            {
                AutoDetectImportEncoding = AutoDetectImportEncoding,
                InputCodePage = SupportedOrDefaultCodePage(InputEncoding),
                OutputEncodingSameAsInput = OutputEncodingSameAsInput,
                OutputCodePage = SupportedOrDefaultCodePage(OutputEncoding),
                WriteBom = (RentaZo.Server.Api.DocConverters.Model.Common.WriteBomModeDto)WriteBom,
                CharacterLimitForLineLength = LineLengthLimit,
                WordsPerMinute = PreviewWpm,
                CharactersPerSecond = PreviewCps,
                NewlineHandling = (Api.NewlineHandlingDto)NewlineHandlingMode,
                RegexBasedSegmentation = (Api.RegexBasedSegmentationDto)RegexBasedSegmentationMode,
            };
        }

        /// <summary>
        /// All checks run before any assignment, so an invalid DTO throws and leaves every setting
        /// unchanged.
        /// </summary>
        public void UpdateDataContent(Api.SrtConverterSettingsDto setting)
        {
            EnsureSupportedCodePage(setting.InputCodePage, nameof(setting.InputCodePage));
            EnsureSupportedCodePage(setting.OutputCodePage, nameof(setting.OutputCodePage));
            // A null value passes each check because a lifted comparison with null is false; the
            // line length allows 0, while words and characters per minute need at least 1.
            EnsureEmptyOrPositive(setting.CharacterLimitForLineLength, nameof(setting.CharacterLimitForLineLength), 0);
            EnsureEmptyOrPositive(setting.WordsPerMinute, nameof(setting.WordsPerMinute), 1);
            EnsureEmptyOrPositive(setting.CharactersPerSecond, nameof(setting.CharactersPerSecond), 1);

            AutoDetectImportEncoding = setting.AutoDetectImportEncoding;
            InputEncoding = setting.InputCodePage;
            OutputEncodingSameAsInput = setting.OutputEncodingSameAsInput;
            OutputEncoding = setting.OutputCodePage;
            WriteBom = (WriteBomMode)setting.WriteBom;
            // A null line length keeps the current LineLengthLimit, while null words or characters
            // per minute below clear those preview values.
            if (setting.CharacterLimitForLineLength is { } characterLimitForLineLength)
            {
                LineLengthLimit = characterLimitForLineLength;
            }

            PreviewWpm = setting.WordsPerMinute;
            PreviewCps = setting.CharactersPerSecond;
            // The casts do not check whether the number names a defined member, so an out-of-range
            // DTO value is stored as that number.
            NewlineHandlingMode = (NewlineHandlingMode)setting.NewlineHandling;
            RegexBasedSegmentationMode = (RegexBasedSegmentationMode)setting.RegexBasedSegmentation;
        }

        /// <summary>
        /// The set is built once, on first use, from the code page strings EncodingHelper
        /// generates, and is then shared by all instances for both validation and fallback.
        /// </summary>
        private static readonly Lazy<HashSet<int>> supportedCodePages = new(() =>
        {
            EncodingHelper.GenerateCodePages(out _, out List<string> cpaStrings);
            return new HashSet<int>(cpaStrings.Select(int.Parse));
        });

        /// <summary>
        /// Used only when building the DTO, where an unsupported stored code page is replaced
        /// instead of rejected.
        /// </summary>
        private int SupportedOrDefaultCodePage(int codePage) => supportedCodePages.Value.Contains(codePage)
            ? codePage
            : AutoEncoding;

        private static void EnsureSupportedCodePage(int codePage, string paramName)
        {
            // Used only when applying a DTO, where an unsupported code page throws
            // ArgumentException naming the DTO property instead of being replaced.
            if (!supportedCodePages.Value.Contains(codePage))
            {
                throw new ArgumentException(string.Format("Unsupported code page: {0}.", codePage), paramName);
            }
        }

        private static void EnsureEmptyOrPositive(int? value, string paramName, int minValue)
        {
            // For value 0 with minValue 1 this throws; for value 0 with minValue 0, or for null,
            // it returns normally.
            if (value < minValue)
            {
                throw new ArgumentOutOfRangeException(paramName, value, "The value must be empty or a positive integer.");
            }
        }
    }
}
