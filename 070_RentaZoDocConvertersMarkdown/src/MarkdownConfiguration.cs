/*
 * Holds the Markdown converter's import settings and moves them between three forms: an XML
 * element with one attribute per setting, another instance of this class, and a
 * MarkdownConverterSettingsDto. SaveDataContent writes a RentaZoFilterConfiguration element with
 * the filter name, the version and every setting. LoadDataContent checks the name and version,
 * then passes the reader to ReadSettingsFromV1Version, which assigns only the settings whose
 * attributes are present. CopyData copies the base settings and then each field from another
 * instance. GetDataContent and UpdateDataContent map to and from the DTO, and UpdateDataContent
 * clears the two embedded-object flags when the import option they depend on is not
 * ImportAsTranslatable.
 */
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using RentaZo.Server.Api.DocConverters.Model.Markdown;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Options for importing paragraphs based on the existence of YAML frontmatter.
    /// </summary>
    public enum YamlFrontmatterImportOptions
    {
        /// <summary>
        /// YAML frontmatter paragraphs are not imported to the translatables list.
        /// </summary>
        DoNotImport,
        /// <summary>
        /// YAML frontmatter paragraphs are imported as an atomic translatable string.
        /// </summary>
        ImportAsTranslatable,
    }

    /// <summary>
    /// Configuration for the Markdown filter.
    /// </summary>
    [Serializable]
    public class MarkdownConfiguration : ParagraphBasedConverterConfigBase, IDocumentConverterConfigSettings<MarkdownConverterSettingsDto>
    {
        #region options

        /// <summary>
        /// Written as the filtername attribute on save. On load, any other value makes
        /// LoadDataContent throw InvalidDataException, so a configuration saved under a different
        /// filter name is rejected.
        /// </summary>
        private const string Val_FilterName = "Markdown Filter";

        /// <summary>
        /// Known configuration versions.
        /// </summary>
        internal enum MarkdownConfigurationVersions
        {
            /// <summary>
            /// The single known version. CurrentVersion.ToString() writes it as "V1", which is the
            /// only string DetectVersion accepts, so renaming this member stops stored
            /// configurations from loading.
            /// </summary>
            V1,
        }
        /// <summary>
        /// Always V1, and it is what SaveDataContent stamps into the version attribute.
        /// </summary>
        private MarkdownConfigurationVersions CurrentVersion => MarkdownConfigurationVersions.V1;

        private const string Att_Version = "version";

        /// <summary>
        /// Should formatting be interpreted and an inline tag be generated.
        /// </summary>
        public bool InterpretFormattingAsInlineTag { get; set; }
        /// <summary>
        /// Saved with bool.ToString(), which gives "True" or "False", and read back with
        /// bool.Parse. Any other text makes loading throw FormatException.
        /// </summary>
        private const string Att_InterpretFormattingAsInlineTag = "interpretFormattingAsInlineTag";

        /// <summary>
        /// How should the soft line break be imported.
        /// </summary>
        public SoftLineBreakOptions SoftLineBreakOptions { get; set; }
        private const string Att_SoftLineBreakOptions = "softLineBreakOptions";
        /// <summary>
        /// Each Val_ string must equal the matching enum member name. SaveDataContent writes the
        /// value with ToString(), while ReadSettingsFromV1Version matches these literals, so a
        /// mismatch would produce a file that cannot be loaded again.
        /// </summary>
        private const string Val_Import = "Import";
        private const string Val_DoNotImport = "DoNotImport";
        private const string Val_DoNotImportButGenerateAverageLength = "DoNotImportButGenerateAverageLength";

        /// <summary>
        /// How should the hard line break be imported.
        /// </summary>
        public HardLineBreakOptions HardLineBreakOptions { get; set; }
        private const string Att_HardLineBreakOptions = "hardLineBreakOptions";
        private const string Val_StartNewSegment = "StartNewSegment";
        private const string Val_ImportAsInlineTagAndStartNewSegment = "ImportAsInlineTagAndStartNewSegment";
        private const string Val_ImportAsInlineTag = "ImportAsInlineTag";
        /// <summary>
        /// Same text as Val_DoNotImport. The two never collide because each is matched in a
        /// separate switch over its own attribute.
        /// </summary>
        private const string Val_HardDoNotImport = "DoNotImport";

        /// <summary>
        /// How should the fenced code blocks be imported.
        /// </summary>
        public CodeBlocksImportOptions CodeBlocksImportOptions { get; set; }
        private const string Att_CodeBlocksImportOptions = "codeBlocksImportOptions";
        private const string Val_CodeBlocksDoNotImport = "DoNotImport";
        private const string Val_CodeBlocksImportAsTranslatable = "ImportAsTranslatable";

        /// <summary>
        /// Indicates if code blocks of known types are imported as embedded objects.
        /// </summary>
        public bool ImportKnownTypesAsEmbeddedObjects { get; set; }
        private const string Att_ImportKnownTypesAsEmbeddedObjects = "importKnownTypesAsEmbeddedObjects";

        /// <summary>
        /// [OptionalField] lets formatter deserialization succeed on data that lacks this field.
        /// Such objects skip the constructor, so the field stays at its type default, which is
        /// DoNotImport because it is the enum's first member with value zero.
        /// </summary>
        [OptionalField]
        private YamlFrontmatterImportOptions yamlFrontmatterImportOptions;

        /// <summary>
        /// How should the YAML frontmatter be imported.
        /// </summary>
        public YamlFrontmatterImportOptions YamlFrontmatterImportOptions
        {
            get => yamlFrontmatterImportOptions;
            set => yamlFrontmatterImportOptions = value;
        }
        private const string Att_YamlFrontmatterImportOptions = "yamlFrontmatterImportOptions";
        private const string Val_YamlFrontmatterDoNotImport = "DoNotImport";
        private const string Val_YamlFrontmatterImportAsTranslatable = "ImportAsTranslatable";

        /// <summary>
        /// Also [OptionalField]. When it is absent from formatter-serialized data it is false,
        /// unlike the constructor default of true.
        /// </summary>
        [OptionalField]
        private bool importYamlFrontmatterAsEmbeddedObject;

        /// <summary>
        /// Indicates if YAML frontmatter is imported as an embedded document.
        /// </summary>
        public bool ImportYamlFrontmatterAsEmbeddedObject
        {
            get => importYamlFrontmatterAsEmbeddedObject;
            set => importYamlFrontmatterAsEmbeddedObject = value;
        }
        private const string Att_ImportYamlFrontmatterAsEmbeddedObject = "importYamlFrontmatterAsEmbeddedObject";

        /// <summary>
        /// Indicates if top level HTML comments are imported.
        /// </summary>
        public bool ImportTopLevelHtmlComments { get; set; }
        private const string Att_ImportTopLevelHtmlComments = "importTopLevelHtmlComments";

        /// <summary>
        /// Also [OptionalField]. When it is absent from formatter-serialized data it holds the zero
        /// value of EscapeOptions, which is not necessarily the constructor's FineTunedEscape.
        /// </summary>
        [OptionalField]
        private EscapeOptions escapeOptions;

        /// <summary>
        /// Escape options in unimported preview text.
        /// </summary>
        public EscapeOptions EscapeOptions
        {
            get => escapeOptions;
            set => escapeOptions = value;
        }
        private const string Att_EscapeOptions = "escapeOptions";
        private const string Val_FineTunedEscape = "FineTunedEscape";
        private const string Val_ForcedEscape = "ForcedEscape";
        private const string Val_DoNotUnescape = "DoNotUnescape";

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkdownConfiguration" /> class.
        /// </summary>
        public MarkdownConfiguration() : base(true, true, true)
        {
            // When a fresh instance is loaded, these defaults remain for every setting whose
            // attribute is absent, because ReadSettingsFromV1Version assigns only the attributes
            // it finds.
            InterpretFormattingAsInlineTag = false;
            SoftLineBreakOptions = SoftLineBreakOptions.DoNotImport;
            HardLineBreakOptions = HardLineBreakOptions.StartNewSegment;
            CodeBlocksImportOptions = CodeBlocksImportOptions.ImportAsTranslatable;
            ImportKnownTypesAsEmbeddedObjects = false;
            ImportTopLevelHtmlComments = true;
            EscapeOptions = EscapeOptions.FineTunedEscape;
            YamlFrontmatterImportOptions = YamlFrontmatterImportOptions.ImportAsTranslatable;
            ImportYamlFrontmatterAsEmbeddedObject = true;
        }

        /// <summary>
        /// Content chaining information.
        /// </summary>
        public override ChainingInformation ChainingInformation => new ChainingInformation(true, true, true, false, true, false, true);

        /// <summary>
        /// Deserializes configuration data.
        /// </summary>
        /// <param name="stream">stream to load from</param>
        public override void LoadDataContent(Stream stream)
        {
            using (var configReader = new XmlTextReader(stream))
            {
                // Only significant whitespace nodes are reported. DTD declarations are skipped
                // instead of being processed or raising an error.
                configReader.WhitespaceHandling = WhitespaceHandling.Significant;
                configReader.DtdProcessing = DtdProcessing.Ignore;

                // ReadToFollowing passes over any declaration or earlier nodes and stops on the
                // first element with this name. If there is no such element, the data is rejected.
                if (!configReader.ReadToFollowing("RentaZoFilterConfiguration"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                // Assert settings container and filter name
                if (!configReader.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                // MoveToAttribute leaves the reader on the attribute, so Value holds the attribute
                // text here. The string comparison is ordinal and case-sensitive.
                if (configReader.Value != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                // Assert settings version
                if (!configReader.MoveToAttribute(Att_Version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                // The reader is still on the version attribute, and DetectVersion reads that
                // attribute's text through Value.
                var configurationVersion = DetectVersion(configReader);

                switch (configurationVersion)
                {
                    case MarkdownConfigurationVersions.V1:
                        // The V1 reader keeps using the same reader and moves by name between the
                        // attributes of the configuration element.
                        ReadSettingsFromV1Version(configReader); break;
                    default:
                        throw new InvalidDataException("Filter configuration version is not expected.");
                }
            }
        }

        /// <summary>
        /// Maps the current attribute's text to a version. The match is exact, so "v1" or " V1" is
        /// rejected with InvalidDataException.
        /// </summary>
        MarkdownConfigurationVersions DetectVersion(XmlTextReader reader)
        {
            var valVersion = reader.Value;

            switch (valVersion)
            {
                case "V1": return MarkdownConfigurationVersions.V1;
                default: throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
        }

        /// <summary>
        /// Each setting is looked up by attribute name, so the order of attributes in the file does
        /// not matter. A missing attribute leaves the current value untouched, and unknown enum
        /// text or non-boolean text throws. Attributes are applied one at a time, so a throw midway
        /// leaves the earlier ones already assigned.
        /// </summary>
        private void ReadSettingsFromV1Version(XmlTextReader reader)
        {
            if (reader.MoveToAttribute(Att_InterpretFormattingAsInlineTag))
                InterpretFormattingAsInlineTag = bool.Parse(reader.Value);

            if (reader.MoveToAttribute(Att_SoftLineBreakOptions))
            {
                var options = reader.Value;
                switch (options)
                {
                    case Val_Import:
                        SoftLineBreakOptions = SoftLineBreakOptions.Import; break;
                    case Val_DoNotImport:
                        SoftLineBreakOptions = SoftLineBreakOptions.DoNotImport; break;
                    case Val_DoNotImportButGenerateAverageLength:
                        SoftLineBreakOptions = SoftLineBreakOptions.DoNotImportButGenerateAverageLength; break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }

            if (reader.MoveToAttribute(Att_HardLineBreakOptions))
            {
                var options = reader.Value;
                switch (options)
                {
                    case Val_StartNewSegment:
                        HardLineBreakOptions = HardLineBreakOptions.StartNewSegment; break;
                    case Val_ImportAsInlineTagAndStartNewSegment:
                        HardLineBreakOptions = HardLineBreakOptions.ImportAsInlineTagAndStartNewSegment; break;
                    case Val_ImportAsInlineTag:
                        HardLineBreakOptions = HardLineBreakOptions.ImportAsInlineTag; break;
                    case Val_HardDoNotImport:
                        HardLineBreakOptions = HardLineBreakOptions.DoNotImport; break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }

            // Only the two code-block names are accepted. Any other text, including an empty
            // value, reaches the default branch and throws.
            if (reader.MoveToAttribute(Att_CodeBlocksImportOptions))
            {
                var options = reader.Value;
                switch (options)
                {
                    case Val_CodeBlocksDoNotImport:
                        CodeBlocksImportOptions = CodeBlocksImportOptions.DoNotImport; break;
                    case Val_CodeBlocksImportAsTranslatable:
                        CodeBlocksImportOptions = CodeBlocksImportOptions.ImportAsTranslatable; break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }

            // Read independently of CodeBlocksImportOptions, so a stored True is kept even when
            // code blocks are set to DoNotImport. UpdateDataContent is the only method here that
            // ties the two together.
            if (reader.MoveToAttribute(Att_ImportKnownTypesAsEmbeddedObjects))
                ImportKnownTypesAsEmbeddedObjects = bool.Parse(reader.Value);

            if (reader.MoveToAttribute(Att_ImportTopLevelHtmlComments))
                ImportTopLevelHtmlComments = bool.Parse(reader.Value);

            // Three escape names are recognised, and any other text throws InvalidDataException
            // like the other enum attributes.
            if (reader.MoveToAttribute(Att_EscapeOptions))
            {
                var options = reader.Value;
                switch (options)
                {
                    case Val_FineTunedEscape:
                        EscapeOptions = EscapeOptions.FineTunedEscape; break;
                    case Val_ForcedEscape:
                        EscapeOptions = EscapeOptions.ForcedEscape; break;
                    case Val_DoNotUnescape:
                        EscapeOptions = EscapeOptions.DoNotUnescape; break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }

            if (reader.MoveToAttribute(Att_YamlFrontmatterImportOptions))
            {
                var options = reader.Value;
                switch (options)
                {
                    case Val_YamlFrontmatterDoNotImport:
                        YamlFrontmatterImportOptions = YamlFrontmatterImportOptions.DoNotImport; break;
                    case Val_YamlFrontmatterImportAsTranslatable:
                        YamlFrontmatterImportOptions = YamlFrontmatterImportOptions.ImportAsTranslatable; break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }

            // Read without regard to YamlFrontmatterImportOptions, in the same way as the
            // code-block flag above.
            if (reader.MoveToAttribute(Att_ImportYamlFrontmatterAsEmbeddedObject))
                ImportYamlFrontmatterAsEmbeddedObject = bool.Parse(reader.Value);
        }

        /// <summary>
        /// Serializes configuration data.
        /// </summary>
        /// <param name="stream">stream to save to</param>
        public override void SaveDataContent(Stream stream)
        {
            // Disposing an XmlTextWriter closes the stream it was given. Here that stream is the
            // NonClosingStream wrapper rather than the caller's stream.
            using (var nonClosingStream = new NonClosingStream(stream))
            {
                using (var configWriter = new XmlTextWriter(nonClosingStream, System.Text.Encoding.UTF8))
                {
                    // Indenting only changes the layout. No XML declaration is written because
                    // WriteStartDocument is never called, and ReadToFollowing on load does not
                    // need one.
                    configWriter.Formatting = Formatting.Indented;
                    configWriter.WriteStartElement("RentaZoFilterConfiguration");
                    configWriter.WriteAttributeString("filtername", Val_FilterName);
                    configWriter.WriteAttributeString(Att_Version, CurrentVersion.ToString());
                    configWriter.WriteAttributeString(Att_InterpretFormattingAsInlineTag, InterpretFormattingAsInlineTag.ToString());
                    // Enum values are written by name through ToString(). For example,
                    // SoftLineBreakOptions.DoNotImport becomes "DoNotImport", which matches
                    // Val_DoNotImport on load.
                    configWriter.WriteAttributeString(Att_SoftLineBreakOptions, SoftLineBreakOptions.ToString());
                    configWriter.WriteAttributeString(Att_HardLineBreakOptions, HardLineBreakOptions.ToString());
                    configWriter.WriteAttributeString(Att_CodeBlocksImportOptions, CodeBlocksImportOptions.ToString());
                    configWriter.WriteAttributeString(Att_ImportKnownTypesAsEmbeddedObjects, ImportKnownTypesAsEmbeddedObjects.ToString());
                    configWriter.WriteAttributeString(Att_ImportTopLevelHtmlComments, ImportTopLevelHtmlComments.ToString());
                    configWriter.WriteAttributeString(Att_EscapeOptions, EscapeOptions.ToString());
                    configWriter.WriteAttributeString(Att_YamlFrontmatterImportOptions, YamlFrontmatterImportOptions.ToString());
                    configWriter.WriteAttributeString(Att_ImportYamlFrontmatterAsEmbeddedObject, ImportYamlFrontmatterAsEmbeddedObject.ToString());
                    // WriteFullEndElement emits an explicit closing tag instead of a self-closing
                    // one. Leaving the using block then flushes and disposes the writer.
                    configWriter.WriteFullEndElement();
                }
            }
        }

        /// <summary>
        /// Copies connfiguration settings.
        /// </summary>
        /// <param name="config">config</param>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            // A null argument or any other configuration type throws InvalidDataException. Copying
            // an instance onto itself returns before anything is touched.
            MarkdownConfiguration mc = config as MarkdownConfiguration;
            if (mc == null) throw new InvalidDataException("Filter configuration resource data file does not match filter.");
            if (mc == this) return;

            // Base-class settings are copied first. Each Markdown-specific property is then copied
            // as-is, including both embedded-object flags, with no coupling to their parent
            // options.
            base.baseCopyData(mc);

            InterpretFormattingAsInlineTag = mc.InterpretFormattingAsInlineTag;
            SoftLineBreakOptions = mc.SoftLineBreakOptions;
            HardLineBreakOptions = mc.HardLineBreakOptions;
            CodeBlocksImportOptions = mc.CodeBlocksImportOptions;
            ImportKnownTypesAsEmbeddedObjects = mc.ImportKnownTypesAsEmbeddedObjects;
            ImportTopLevelHtmlComments = mc.ImportTopLevelHtmlComments;
            EscapeOptions = mc.EscapeOptions;
            YamlFrontmatterImportOptions = mc.YamlFrontmatterImportOptions;
            ImportYamlFrontmatterAsEmbeddedObject = mc.ImportYamlFrontmatterAsEmbeddedObject;
        }

        /// <summary>
        /// Gets the serialized data from the configuration instance.
        /// </summary>
        /// <returns>The serialized data from the configuration instance.</returns>
        public MarkdownConverterSettingsDto GetDataContent()
        {
            // Most enums are converted by casting, which carries the underlying integer, so each
            // DTO enum must give its members the same values as its counterpart for the mapping to
            // hold. The formatting flag maps true to InlineTag and false to FormattedText. Any
            // YAML option other than DoNotImport becomes ImportAsTranslatable.
            return new MarkdownConverterSettingsDto
            {
                FormattingImportOption = InterpretFormattingAsInlineTag ? FormattingImportOptionDto.InlineTag : FormattingImportOptionDto.FormattedText,
                SoftLineBreakOption = (SoftLineBreakOptionDto)SoftLineBreakOptions,
                HardLineBreakOption = (HardLineBreakOptionDto)HardLineBreakOptions,
                CodeBlocksImportOption = (CodeBlocksImportOptionDto)CodeBlocksImportOptions,
                ImportKnownTypesAsEmbeddedObjects = ImportKnownTypesAsEmbeddedObjects,
                ImportTopLevelHtmlComments = ImportTopLevelHtmlComments,
                EscapeOption = (EscapeOptionDto)EscapeOptions,
                YamlFrontmatterImportOption = YamlFrontmatterImportOptions == YamlFrontmatterImportOptions.DoNotImport ? YamlFrontmatterImportOptionDto.DoNotImport : YamlFrontmatterImportOptionDto.ImportAsTranslatable,
                ImportYamlFrontmatterAsEmbeddedObject = ImportYamlFrontmatterAsEmbeddedObject,
            };
        }

        /// <summary>
        /// Updates the configuration instance with data.
        /// </summary>
        /// <param name="setting">The serialized data.</param>
        public void UpdateDataContent(MarkdownConverterSettingsDto setting)
        {
            // Each DTO value is mapped by name, and an unlisted value throws
            // ArgumentOutOfRangeException. Properties are assigned in sequence, so a throw at
            // EscapeOption leaves the formatting, line-break, code-block and HTML-comment settings
            // already updated.
            InterpretFormattingAsInlineTag = setting.FormattingImportOption switch
            {
                FormattingImportOptionDto.FormattedText => false,
                FormattingImportOptionDto.InlineTag => true,
                _ => throw new ArgumentOutOfRangeException(nameof(setting), setting.FormattingImportOption, null),
            };

            SoftLineBreakOptions = setting.SoftLineBreakOption switch
            {
                SoftLineBreakOptionDto.Import => SoftLineBreakOptions.Import,
                SoftLineBreakOptionDto.DoNotImport => SoftLineBreakOptions.DoNotImport,
                SoftLineBreakOptionDto.DoNotImportButGenerateAverageLength => SoftLineBreakOptions.DoNotImportButGenerateAverageLength,
                _ => throw new ArgumentOutOfRangeException(nameof(setting), setting.SoftLineBreakOption, null),
            };

            HardLineBreakOptions = setting.HardLineBreakOption switch
            {
                HardLineBreakOptionDto.StartNewSegment => HardLineBreakOptions.StartNewSegment,
                HardLineBreakOptionDto.ImportAsInlineTagAndStartNewSegment => HardLineBreakOptions.ImportAsInlineTagAndStartNewSegment,
                HardLineBreakOptionDto.ImportAsInlineTag => HardLineBreakOptions.ImportAsInlineTag,
                HardLineBreakOptionDto.DoNotImport => HardLineBreakOptions.DoNotImport,
                _ => throw new ArgumentOutOfRangeException(nameof(setting), setting.HardLineBreakOption, null),
            };

            CodeBlocksImportOptions = setting.CodeBlocksImportOption switch
            {
                CodeBlocksImportOptionDto.DoNotImport => CodeBlocksImportOptions.DoNotImport,
                CodeBlocksImportOptionDto.ImportAsTranslatable => CodeBlocksImportOptions.ImportAsTranslatable,
                _ => throw new ArgumentOutOfRangeException(nameof(setting), setting.CodeBlocksImportOption, null),
            };

            // A plain bool, copied directly with no mapping.
            ImportTopLevelHtmlComments = setting.ImportTopLevelHtmlComments;

            EscapeOptions = setting.EscapeOption switch
            {
                EscapeOptionDto.FineTunedEscape => EscapeOptions.FineTunedEscape,
                EscapeOptionDto.ForcedEscape => EscapeOptions.ForcedEscape,
                EscapeOptionDto.DoNotUnescape => EscapeOptions.DoNotUnescape,
                _ => throw new ArgumentOutOfRangeException(nameof(setting), setting.EscapeOption, null),
            };

            YamlFrontmatterImportOptions = setting.YamlFrontmatterImportOption switch
            {
                YamlFrontmatterImportOptionDto.DoNotImport => YamlFrontmatterImportOptions.DoNotImport,
                YamlFrontmatterImportOptionDto.ImportAsTranslatable => YamlFrontmatterImportOptions.ImportAsTranslatable,
                _ => throw new ArgumentOutOfRangeException(nameof(setting), setting.YamlFrontmatterImportOption, null),
            };

            // These two assignments run last so they test the option values just assigned above.
            // For example, a setting with CodeBlocksImportOption DoNotImport and
            // ImportKnownTypesAsEmbeddedObjects true stores false.
            ImportKnownTypesAsEmbeddedObjects = CodeBlocksImportOptions == CodeBlocksImportOptions.ImportAsTranslatable && setting.ImportKnownTypesAsEmbeddedObjects;
            // The YAML flag is cleared the same way. With YamlFrontmatterImportOption DoNotImport
            // it becomes false whatever the DTO carries, and with ImportAsTranslatable it takes
            // the DTO value.
            ImportYamlFrontmatterAsEmbeddedObject = YamlFrontmatterImportOptions == YamlFrontmatterImportOptions.ImportAsTranslatable && setting.ImportYamlFrontmatterAsEmbeddedObject;
        }
    }
}
