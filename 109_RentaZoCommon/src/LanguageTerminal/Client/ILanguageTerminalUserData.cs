/*
 * Declares a user's name, password and role string as settable properties, plus ClearCredentials
 * and a boolean IsSet.
 */
namespace RentaZo.Common.LanguageTerminal.Client
{
    public interface ILanguageTerminalUserData
    {
        string Password { get; set; }

        string RoleString { get; set; }

        string UserName { get; set; }

        void ClearCredentials();

        bool IsSet();
    }
}
