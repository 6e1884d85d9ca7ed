/*
 * Immutable pair of opening and closing quote strings, stored exactly as given.
 */
namespace RentaZo.Languages
{
    public class SmartQuote
    {
        public readonly string Opening;
        public readonly string Closing;

        public SmartQuote(string opening, string closing)
        {
            Opening = opening;
            Closing = closing;
        }
    }
}
