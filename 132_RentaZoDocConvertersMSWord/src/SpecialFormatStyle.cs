/*
 * Declares six special format styles; TwoColumnRTFHelper warns on tags in text lacking mqInternal.
 */
namespace RentaZo.DocConverters.MSWord
{
    public enum SpecialFormatStyle
    {
        none,
        tw4winMark,
        tw4winExternal,
        tw4winInternal,
        mqInternal,
        irrevalant
    }
}
