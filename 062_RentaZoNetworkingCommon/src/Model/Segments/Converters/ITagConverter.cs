/*
 * Converts tag attributes and inline tag kinds between core model types and their serializable DTO
 * forms, in both directions, through overloads chosen by argument type.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Models.Segments.Symbols;
using RentaZo.Networking.Common.Models.Segments.Symbols.Tags;
using RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes;

namespace RentaZo.Networking.Common.Model.Segments.Converters
{
    public interface ITagConverter
    {
        AttributeDto ToDto(AttrValPair attribute);
        InlineTagTypeDto ToDto(InlineTagTypes type);

        AttrValPair FromDto(AttributeDto attributeDto);
        InlineTagTypes FromDto(InlineTagTypeDto inlineTagTypeDto);
    }
}
