/*
 * Keeps the Language Terminal user preferences in a static field backed by
 * Preferences-LanguageTerminal.xml in the client app's application data folder. It raises
 * UserDataChanged when the credentials change. Load re-reads the file into the field on each call,
 * and Save compares credentials, carries over unknown XML elements and writes.
 */
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls.Utils;
using System;
using System.IO;

namespace RentaZo.Controls.LanguageTerminal.Preferences
{
  public static class UserDataStore
  {
    public delegate void UserDataChangedDelegate();


    public static event UserDataChangedDelegate UserDataChanged;


    private static readonly string filename = "Preferences-LanguageTerminal.xml";
    private static LanguageTerminalUserData userData;
    private static XMLStoreManager xmlStore = new XMLStoreManager();


    public static void ClearCredentials()
    {
      LanguageTerminalUserData newUserData = (LanguageTerminalUserData)Load();
      newUserData.ClearCredentials();
      Save(newUserData);
      // The event fires here whether or not Save raised it, so subscribers may receive it twice.
      UserDataChanged?.Invoke();
    }


    public static ILanguageTerminalUserData Load()
    {
      xmlStore.Load(getFullDataPath(filename), ref userData);
      return userData;
    }


    public static void Save(LanguageTerminalUserData newUserData)
    {
      // Save reads the cached userData, so a Load that filled it must have run first, or this line
      // throws.
      bool credentialsChanged = (userData.UserName != newUserData.UserName) || (userData.Password != newUserData.Password);

      newUserData.__forwardCompatibleElements = userData.__forwardCompatibleElements;
      xmlStore.Save(getFullDataPath(filename), ref userData, newUserData);

      if (credentialsChanged && UserDataChanged != null)
      {
        UserDataChanged();
      }
    }


    private static string getFullDataPath(string relativePath)
    {
      string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      return Path.Combine(appDataDir, AppDefines.ClientAppDirName, relativePath);
    }
  }
}
