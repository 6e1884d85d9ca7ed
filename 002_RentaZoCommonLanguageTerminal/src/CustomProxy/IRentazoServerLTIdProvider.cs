/*
 * Supplies two server identifiers as strings: its LT id and its UUID.
 */
namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    public interface IRentazoServerLTIdProvider
    {
        string GetRentazoServerLTId();

        string GetRentazoServerUuid();
    }
}
