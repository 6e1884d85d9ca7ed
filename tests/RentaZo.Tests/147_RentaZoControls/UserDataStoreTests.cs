using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls.LanguageTerminal.Preferences;
using Xunit;

namespace RentaZo.Tests
{
    public class UserDataStoreTests
    {
        // Saving the preferences with the user's full name but the same user name and password is no change of
        // credentials, so the listeners (who log in again on a change) hear nothing.
        [Fact]
        public void SavingTheSameCredentialsWithAFullNameRaisesNoChange()
        {
            ProgramStart.Resources();
            var stored = (LanguageTerminalUserData)UserDataStore.Load();
            int changes = 0;
            UserDataStore.UserDataChangedDelegate count = () => changes++;
            UserDataStore.UserDataChanged += count;
            try
            {
                UserDataStore.Save(new LanguageTerminalUserData
                {
                    UserNameEncrypted = stored.UserNameEncrypted,
                    PasswordEncrypted = stored.PasswordEncrypted,
                    UserFullName = "Anna Smith"
                });
                Assert.Equal(0, changes);
            }
            finally
            {
                UserDataStore.UserDataChanged -= count;
                UserDataStore.Save(stored);
            }
        }
    }
}
