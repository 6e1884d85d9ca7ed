/*
 * Enumerates three ways to represent an entity: character, RentaZo tag or inline tag.
 */
namespace RentaZo.DocConverters.XML
{
    public enum EntityRepresentationType
    {
        Character,
        RentaZoTag,
        InlineTag
    }
}
