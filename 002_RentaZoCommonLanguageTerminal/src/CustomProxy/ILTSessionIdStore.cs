/*
 * Holds a session identifier string that callers can read and replace.
 */
namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    public interface ILTSessionIdStore
    {
        string SessionId { get; set; }
    }
}
