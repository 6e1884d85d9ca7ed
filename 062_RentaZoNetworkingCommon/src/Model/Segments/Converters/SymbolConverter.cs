/*
 * Translates segment text into symbol DTOs and converts character formatting in both directions.
 * ToSymbolDtos walks the formatted characters in order and emits one symbol for each: inline tag
 * markers take their name, type and attributes from the segment's inline tag list, structural
 * markers become empty structural tags, and everything else becomes a character. A counter passed
 * by reference pairs the n-th inline marker with the n-th entry of that list. Formats are a list
 * of flags on the DTO side and a bit mask on the decoding side.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.Networking.Common.Models.Segments;
using RentaZo.Networking.Common.Models.Segments.Symbols;
using RentaZo.Networking.Common.Models.Segments.Symbols.Characters;
using RentaZo.Networking.Common.Models.Segments.Symbols.Tags;
using RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes;

namespace RentaZo.Networking.Common.Model.Segments.Converters
{
    internal class SymbolConverter : ISymbolConverter
    {
        private readonly ITagConverter _tagConverter;

        public SymbolConverter(ITagConverter tagConverter)
        {
            _tagConverter = tagConverter;
        }

        public List<Models.Segments.Symbols.SymbolDto> ToSymbolDtos(Segment segment)
        {
            //Map the formatted char array to market segment dto
            var markedSegmentDto = new List<Models.Segments.Symbols.SymbolDto>(segment.Text.Length);
            // Passed by ref so that only inline tag markers advance it; the tag list is therefore
            // read strictly in text order.
            int iTagIndex = 0;
            foreach (FormattedChar formattedChar in segment.Text)
            {
                Models.Segments.Symbols.SymbolDto symbolDto = ToSymbolDto(segment, ref iTagIndex, formattedChar);
                // Set after creation so tags and characters alike carry their formatting.
                symbolDto.Format = ToFormatDto(formattedChar);
                markedSegmentDto.Add(symbolDto);
            }

            return markedSegmentDto;
        }

        private Models.Segments.Symbols.SymbolDto ToSymbolDto(Segment segment, ref int iTagIndex, FormattedChar formattedChar)
        {
            switch (formattedChar)
            {
                case { IsInlineTag: true }:
                {
                    // The segment must hold at least as many inline tags as inline markers in its
                    // text, in the same order, or this lookup goes out of range.
                    InlineTag inlineTag = segment.ITags[iTagIndex];
                    TagDisplayInfo? tagDisplayInfoOrNull =
                        TagDisplayInfoProvider.GetDisplayInfoOrNull(null, inlineTag, InlineTagShowState.ShowAsSimple);
                    // Attributes become null instead of an empty list when the tag has none.
                    var inlineTagDto = new InlineTagDto
                    {
                        Name = inlineTag.Name,
                        InlineTagType = _tagConverter.ToDto(inlineTag.TagType),
                        Attributes = inlineTag.Attributes.Any()
                            ? inlineTag.Attributes.Select(_tagConverter.ToDto).ToList()
                            : null,
                    };
                    ++iTagIndex;
                    return inlineTagDto;
                }
                // Structural markers carry no data beyond their format.
                case { IsStructuralTag: true }:
                    return new StructuralTagDto();
            }

            return ToCharacterDto(formattedChar);
        }

        /// <summary>
        /// Unlike ToSymbolDtos, markers are skipped, so only plain characters come out and the
        /// result can be shorter than the string.
        /// </summary>
        public IReadOnlyList<CharacterDto> ToCharacterDtos(FormattedString formattedString)
        {
            var symbolDtos = new List<CharacterDto>(formattedString.Length);
            foreach (FormattedChar formattedChar in formattedString)
            {
                if (!formattedChar.IsMarker)
                {
                    CharacterDto characterDto = ToCharacterDto(formattedChar);
                    characterDto.Format = ToFormatDto(formattedChar);
                    symbolDtos.Add(characterDto);
                }
            }

            return symbolDtos;
        }

        private CharacterDto ToCharacterDto(FormattedChar formattedChar) => new CharacterDto
        {
            Value = formattedChar.CharValue
        };

        /// <summary>
        /// Returns null, not an empty list, for an unformatted character; otherwise the flags are
        /// listed in the fixed order Bold, Italic, Sub, Super, Underline.
        /// </summary>
        public List<FormatTypeDto> ToFormatDto(FormattedChar formattedChar)
        {
            List<FormatTypeDto>? availableFormatList = null;
            if (formattedChar.IsFormatted)
            {
                availableFormatList = new List<FormatTypeDto>();

                if (formattedChar.IsFmtBold)
                {
                    availableFormatList.Add(FormatTypeDto.Bold);
                }

                if (formattedChar.IsFmtItalic)
                {
                    availableFormatList.Add(FormatTypeDto.Italic);
                }

                if (formattedChar.IsFmtSub)
                {
                    availableFormatList.Add(FormatTypeDto.Sub);
                }

                if (formattedChar.IsFmtSuper)
                {
                    availableFormatList.Add(FormatTypeDto.Super);
                }

                if (formattedChar.IsFmtUnderline)
                {
                    availableFormatList.Add(FormatTypeDto.Underline);
                }
            }

            return availableFormatList;
        }

        /// <summary>
        /// Reverses ToFormatDto into a bit mask: Bold 1, Italic 2, Underline 4, Super 8, Sub 16. A
        /// null or empty list gives 0, and Bold with Underline gives 1 | 4 = 5. Duplicate flags in
        /// the list add nothing.
        /// </summary>
        public byte FromFormatDto(IReadOnlyList<FormatTypeDto>? formatTypes)
        {
            byte format = 0;
            if (formatTypes != null && formatTypes.Any())
            {
                if (formatTypes.Contains(FormatTypeDto.Bold))
                {
                    format |= 1;
                }

                if (formatTypes.Contains(FormatTypeDto.Italic))
                {
                    format |= 2;
                }

                if (formatTypes.Contains(FormatTypeDto.Sub))
                {
                    format |= 16;
                }

                if (formatTypes.Contains(FormatTypeDto.Super))
                {
                    format |= 8;
                }

                if (formatTypes.Contains(FormatTypeDto.Underline))
                {
                    format |= 4;
                }
            }

            return format;
        }
    }
}
