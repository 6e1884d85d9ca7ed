/*
 * Describes how one imported delimited column is read, serialized with protobuf; Validate checks
 * that ForColumn and LanguageCode are present or absent as the chosen Meaning requires and throws
 * ArgumentException when they are not.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public record ColumnImportInfoDto
    {
        [ProtoMember(1)]
        public ColumnMeaningDto Meaning { get; init; }

        [ProtoMember(2)]
        public string? ForColumn { get; init; }

        [ProtoMember(3)]
        public string? LanguageCode { get; init; }

        [ProtoMember(4)]
        public List<string> ConditionStrings { get; init; }

        [ProtoMember(5)]
        public bool ShowInPreview { get; init; }

        /// <summary>
        /// Only the pairing of Meaning with ForColumn and LanguageCode is checked; ConditionStrings
        /// and ShowInPreview are never examined.
        /// </summary>
        public void Validate()
        {
            bool valid;
            switch (this.Meaning)
            {
                // These meanings stand alone: ForColumn must be null or empty and LanguageCode
                // must be null, so an empty-string LanguageCode fails here.
                case ColumnMeaningDto.NotImported:
                case ColumnMeaningDto.Context:
                case ColumnMeaningDto.SourceText:
                case ColumnMeaningDto.InPlaceTranslation:
                case ColumnMeaningDto.SubtitleStart:
                case ColumnMeaningDto.SubtitleEnd:
                    valid = (string.IsNullOrEmpty(this.ForColumn) && this.LanguageCode == null);
                    break;
                // Comment and Condition may name a column or not, but LanguageCode must still be
                // null.
                case ColumnMeaningDto.Comment:
                case ColumnMeaningDto.Condition:
                    valid = (this.LanguageCode == null);
                    break;
                // Translation needs a non-empty ForColumn and a non-null LanguageCode; an
                // empty-string LanguageCode passes this test.
                case ColumnMeaningDto.Translation:
                    valid = (!string.IsNullOrEmpty(this.ForColumn) && this.LanguageCode != null);
                    break;
                case ColumnMeaningDto.LengthLimit:
                    valid = (!string.IsNullOrEmpty(this.ForColumn) && this.LanguageCode == null);
                    break;
                // Any value not listed, such as an undefined enum number read from serialized
                // data, is rejected.
                default:
                    valid = false;
                    break;
            }

            if (!valid)
            {
                throw new ArgumentException($"Invalid ColumnImportInfo: Meaning='{this.Meaning}', ForColumn='{this.ForColumn}', LanguageCode='{this.LanguageCode}'.");
            }
        }

        public ColumnImportInfoDto()
        {
            this.ConditionStrings = new List<string>();
        }
    }
}
