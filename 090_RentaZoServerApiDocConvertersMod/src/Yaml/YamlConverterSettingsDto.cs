namespace RentaZo.Server.Api.DocConverters.Model.Yaml
{
    using System;
    using global::RentaZo.Server.Api.DocConverters.Model.Common;
    using ProtoBuf;

    /// <summary>
    /// Protobuf field numbers 1 to 7 are the wire contract; renumbering or reusing one breaks
    /// settings already stored or sent by other services.
    /// </summary>
    [ProtoContract]
    public record YamlConverterSettingsDto : FilterConfigurationSettingsBaseDto
    {
        /// <summary>
        /// The type of the filter configuration.
        /// </summary>
        [ProtoMember(1)]
        public override FilterTypes Type { get; init; } = FilterTypes.Yaml;

        /// <summary>
        /// A flag indicating whether the import encoding should be detected automatically.
        /// </summary>
        [ProtoMember(2)]
        public bool AutoDetectImportEncoding { get; init; }

        /// <summary>
        /// The input code page from the code page list. (valid only if automatic encoding detection is disabled)
        /// </summary>
        [ProtoMember(3)]
        public int InputCodePage { get; init; }

        /// <summary>
        /// A flag indicating whether the output encoding should be same as the input encoding.
        /// </summary>
        [ProtoMember(4)]
        public bool OutputEncodingSameAsInput { get; init; }

        /// <summary>
        /// The output code page from the code page list. (valid only if the output encoding setting is not 'Same as input text')
        /// </summary>
        [ProtoMember(5)]
        public int OutputCodePage { get; init; }

        /// <summary>
        /// Add byte order marker flag (valid when UTF-16, UTF-32 or UTF-8 encoding is used)
        /// </summary>
        [ProtoMember(6)]
        public bool WriteBom { get; init; }

        /// <summary>
        /// The option to process multiline scalar blocks
        /// </summary>
        [ProtoMember(7)]
        public MultilineScalarBlockImportOptionDto MultilineScalarBlockImportOption { get; init; }
    }
}
