/*
 * Supplies the user agent string through one parameterless method.
 */
namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    public interface ILTUserAgentProvider
    {
        string GetUserAgent();
    }
}
