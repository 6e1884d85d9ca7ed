/*
 * Returns the given text with its placeholders replaced by resolved values.
 */
namespace RentaZo.Common.Utils.PlaceholderResolver
{
    public interface IPlaceholderResolver
    {
        string GetReplacedString(string textWithPlaceholders);
    }
}
