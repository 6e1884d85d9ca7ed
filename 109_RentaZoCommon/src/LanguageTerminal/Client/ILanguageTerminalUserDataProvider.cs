/*
 * Declares a contract to get one ILanguageTerminalUserData instance and to save one back.
 */
namespace RentaZo.Common.LanguageTerminal.Client
{
    public interface ILanguageTerminalUserDataProvider
    {
        ILanguageTerminalUserData GetUserData();

        void Save(ILanguageTerminalUserData userData);
    }
}
