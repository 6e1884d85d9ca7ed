/*
 * Builds cache file paths under the user's application data folder and passes loading and saving
 * to a shared XML store. Global paths go to LanguageTerminalCache/Global under the client app
 * folder. Profile paths go to LanguageTerminalCache/Profile/<user folder>, and the user folder
 * comes from the stored Language Terminal user data. Profile load and save do nothing when that
 * path resolves to null, and each save that has a path creates the target folder before writing.
 */
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.Utils;
using System;
using System.IO;

namespace RentaZo.Controls.LanguageTerminal.Cache
{
  internal static class LTCacheManager
  {
    #region Cache access

    /// <summary>
    /// The caller's field is passed by reference, so the store receives the field itself rather
    /// than a copy of its current value.
    /// </summary>
    public static void LoadGlobalCacheData<T>(string relativePath, ref T data) where T : class, new()
    {
      string fullPath = getFullGlobalCachePath(relativePath);
      xmlStore.Load(fullPath, ref data);
    }


    /// <summary>
    /// Loads some cached data that is related to the profile. The
    /// default server address must be set in the Language Terminal
    /// option.
    /// </summary>
    /// <param name="serverAddress">This parameter is ignored when reading the local cache</param>
    public static void LoadProfileCacheData<T>(string relativePath, ref T data, string serverAddress = null) where T : class, new()
    {
      string fullPath = getFullProfileCachePath(relativePath, serverAddress);
      // A null path means no user name is stored; nothing is read and the caller's data is left as
      // it was.
      if (fullPath == null)
      {
        return;
      }
      xmlStore.Load(fullPath, ref data);
    }


    public static void SaveGlobalCacheData<T>(string relativePath, ref T data, T newData) where T : class, new()
    {
      string fullPath = getFullGlobalCachePath(relativePath);
      // The folder must exist before the store writes the file, and on a first save the Global
      // folder tree may not exist yet.
      createDirectoryIfDoesNotExist(fullPath);
      xmlStore.Save(fullPath, ref data, newData);
    }


    public static void SaveProfileCacheData<T>(string relativePath, ref T data, T newData, string serverAddress = null) where T : class, new()
    {
      string fullPath = getFullProfileCachePath(relativePath, serverAddress);
      if (fullPath == null)
      {
        return;
      }
      createDirectoryIfDoesNotExist(fullPath);
      xmlStore.Save(fullPath, ref data, newData);
    }

    #endregion


    private static void createDirectoryIfDoesNotExist(string fullPath)
    {
      string dirName = Path.GetDirectoryName(fullPath);
      if (!Directory.Exists(dirName))
      {
        Directory.CreateDirectory(dirName);
      }
    }


    private static readonly string cacheFolderName = "LanguageTerminalCache";
    private static XMLStoreManager xmlStore = new XMLStoreManager();


    #region Relative path building


    private static string getFullGlobalCachePath(string relativePath)
    {
      string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

      return Path.Combine(
        appDataDir, 
        AppDefines.ClientAppDirName,
        cacheFolderName,
        "Global",
        relativePath);
    }


    /// <summary>
    /// The default server address fallback must be set in Language Terminal
    /// options when we want to save or load data with profile scope.
    /// </summary>
    /// <returns>NULL if not authenticated, cache path otherwise.</returns>
    private static string getFullProfileCachePath(string relativePath, string serverAddress = null)
    {
      string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

      ILanguageTerminalUserData userData = UserDataStore.Load();
      if (userData == null)
      {
        // A missing user record throws, while a blank user name only makes the method return null
        // below.
        throw new ApplicationException("No Language Terminal user is registered.");
      }

      if (string.IsNullOrWhiteSpace(userData.UserName))
      {
        return null;
      }

      string sanitizedUserName = Bridarix.Utils.TextTools.RemoveInvalidChars(userData.UserName);
      // A server address that is not the local-computer URL adds a suffix to the folder name: user
      // name U with server S gives RemoveInvalidChars(U) + RemoveInvalidChars("+S").
      if (!Defines.IsMyComputerUrl(serverAddress))
      {
        sanitizedUserName += Bridarix.Utils.TextTools.RemoveInvalidChars("+" + serverAddress);
      }

      return Path.Combine(
        appDataDir, 
        AppDefines.ClientAppDirName,
        cacheFolderName,
        "Profile",
        sanitizedUserName,
        relativePath);
    }
    #endregion
  }
}
