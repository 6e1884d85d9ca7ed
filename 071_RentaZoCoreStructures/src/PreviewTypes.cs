/*
 * Kinds of preview, numbered explicitly from zero.
 */
namespace RentaZo.CoreStructures
{
    public enum PreviewTypes
    {
        RentaZo = 0,
        Easyling = 1,
    }
}
