/*
 * Units a text amount can be counted in: word, segment or whole document.
 */
namespace RentaZo.CoreStructures
{
    public enum TextUnitType
    {
        Word,
        Segment,
        Document
    }
}
