/*
 * Turns segment content into transfer objects: a segment into symbols, a formatted string into
 * characters, and a character's formatting into format types. FromFormatDto folds a list of format
 * types back into one byte.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Models.Segments.Symbols;
using RentaZo.Networking.Common.Models.Segments.Symbols.Characters;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Model.Segments
{
    public interface ISymbolConverter
    {
        List<SymbolDto> ToSymbolDtos(Segment segment);
        IReadOnlyList<CharacterDto> ToCharacterDtos(FormattedString formattedString);
        List<FormatTypeDto> ToFormatDto(FormattedChar formattedChar);
        byte FromFormatDto(IReadOnlyList<FormatTypeDto> formatTypes);
    }
}
