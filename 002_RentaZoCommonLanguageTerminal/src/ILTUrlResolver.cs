/*
 * Maps an LTServiceEndpoints value to the URL string for that endpoint.
 */
namespace RentaZo.Common.LanguageTerminal
{
    public interface ILTUrlResolver
    {
        string ResolveUrl(LTServiceEndpoints serviceEndpoint);
    }
}
