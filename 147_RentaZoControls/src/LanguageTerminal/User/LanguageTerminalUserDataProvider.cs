/*
 * Adapts the user-data provider interface to UserDataStore. Save casts to
 * LanguageTerminalUserData, so any other implementation throws InvalidCastException.
 */
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls.LanguageTerminal.Preferences;
namespace RentaZo.Controls.LanguageTerminal.User
{
	public class LanguageTerminalUserDataProvider : ILanguageTerminalUserDataProvider
	{
		public void Save( ILanguageTerminalUserData userData )
		{
			UserDataStore.Save( (LanguageTerminalUserData)userData );
		}

		ILanguageTerminalUserData ILanguageTerminalUserDataProvider.GetUserData()
		{
			return UserDataStore.Load();
		}
	}
}
