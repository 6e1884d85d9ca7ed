/*
 * Declares a delegate type that takes no parameters and returns nothing.
 */
namespace RentaZo.DocConverters.XML
{
    public delegate void SimpleEventHandler();
}
