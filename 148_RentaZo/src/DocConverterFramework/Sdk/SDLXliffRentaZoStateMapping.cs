/*
 * Pairs a numeric RentaZo state with an SDLXLIFF state string.
 */
namespace RentaZo.DocConverterFramework.Sdk
{
    public class SDLXliffRentaZoStateMapping
    {
        public ushort RentaZoState { get; set; }
        public string SDLXliffState { get; set; }
    }
}
