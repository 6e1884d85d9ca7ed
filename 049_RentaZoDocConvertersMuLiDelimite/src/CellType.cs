/*
 * Classifies cell content; LengthLimitHelper parses differently when the type is String.
 */
namespace RentaZo.DocConverters.MuLiDelimited
{
    public enum CellType
    {
        Number,
        String,
        Formula,
        SharedFormula
    }
}
