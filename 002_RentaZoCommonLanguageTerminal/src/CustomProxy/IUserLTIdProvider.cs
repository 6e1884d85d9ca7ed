/*
 * Supplies the LT id associated with the current session, as a string.
 */
namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    public interface IUserLTIdProvider
    {
        string GetLTIdOfSession();
    }
}
