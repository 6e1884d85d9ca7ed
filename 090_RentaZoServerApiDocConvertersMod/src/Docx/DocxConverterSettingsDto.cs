/*
 * Holds the Word document converter's options as a protobuf-net subtype of the shared settings
 * base, with its excluded-style entries serialized inside it.
 */
using System;
using RentaZo.Server.Api.DocConverters.Model.Common;
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Docx
{
    [ProtoContract]
    public record DocxConverterSettingsDto : FilterConfigurationSettingsBaseDto
    {
        /// <summary>
        /// Fixes Type to Docx and makes ExcludedStyles an empty array, so a new instance never
        /// starts with a null list. Every other option starts at its type's default.
        /// </summary>
        public DocxConverterSettingsDto()
        {
            Type = FilterTypes.Docx;
            ExcludedStyles = Array.Empty<ExcludedStyle>();
        }

        /// <summary>
        /// Each option's field number is its identity on the wire, so renumbering one stops
        /// previously serialized settings from reading back correctly.
        /// </summary>
        [ProtoMember(1)]
        public override FilterTypes Type { get; init; }

        [ProtoMember(2)]
        public bool ImportHiddenText { get; init; }

        [ProtoMember(3)]
        public bool ImportTableOfContents { get; init; }

        [ProtoMember(4)]
        public bool ImportAltText { get; init; }

        [ProtoMember(5)]
        public bool ImportIndex { get; init; }

        [ProtoMember(6)]
        public bool ImportIndexEntries { get; init; }

        [ProtoMember(7)]
        public OfficeCompatibility Compatibility { get; init; }

        [ProtoMember(8)]
        public SpecialCharacterImportType SoftBreakHandling { get; init; }

        [ProtoMember(9)]
        public SpecialCharacterImportType TabHandling { get; init; }

        [ProtoMember(10)]
        public MarkupType ImportMarkup { get; init; }

        /// <summary>
        /// Record equality compares this array by reference, so two settings holding the same
        /// styles in different arrays are not equal.
        /// </summary>
        [ProtoMember(11)]
        public ExcludedStyle[] ExcludedStyles { get; init; }

        [ProtoMember(12)]
        public TrackChangesImportType ImportTrackChanges { get; init; }

        [ProtoMember(13)]
        public TrackChangesExportType ExportTrackChanges { get; init; }

        [ProtoMember(14)]
        public bool UpdateFields { get; init; }

        [ProtoMember(15)]
        public CommentsImportOption ImportComments { get; init; }

        [ProtoMember(16)]
        public CommentType CommentType { get; init; }

        [ProtoMember(17)]
        public NumberingFormatType ImportNumberingFormats { get; init; }

        [ProtoMember(18)]
        public bool IgnoreScriptBasedFormatting { get; init; }

        [ProtoMember(19)]
        public bool IgnoreMinorFormatting { get; init; }
    }

    /// <summary>
    /// Being a class rather than a record, an entry also compares by reference. Name has no default
    /// and stays null unless set.
    /// </summary>
    [ProtoContract]
    public class ExcludedStyle
    {
        [ProtoMember(1)]
        public string Name { get; init; }

        [ProtoMember(2)]
        public StyleType Type { get; init; }
    }
}
