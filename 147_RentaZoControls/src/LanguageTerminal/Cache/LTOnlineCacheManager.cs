/*
 * Reads and writes three profile caches whose folder depends on a server address that is passed on
 * to the profile path. Each kind has one static field. Load re-reads into it and falls back to an
 * empty object, and Save rejects null before handing over the field and the new value. The class
 * is not static, but all of its members are.
 */
using RentaZo.Controls.LanguageTerminal.PersistedData;
using System;

namespace RentaZo.Controls.LanguageTerminal.Cache
{
  /// <summary>
  /// A convenient wrapper for reading and writing cached data that is bound
  /// to a Language Terminal server.
  /// </summary>
  public class LTOnlineCacheManager
  {
    #region Data caches

    private static readonly string filenameMiscellaneous = "LTOnlineMiscellaneousCache.xml";
    /// <summary>
    /// One field serves every server address, so it holds whatever the last load or save for any
    /// server left in it.
    /// </summary>
    private static LTOnlineMiscellaneousCache miscellaneous;

    private static readonly string filenameLanguages = "LTOnlineLanguagesCache.xml";
    private static LTOnlineLanguageCache languages;

    private static readonly string filenameProjectMeta = "LTOnlineProjectMetaCache.xml";
    private static LTOnlineProjectMetaCache projectMeta;


    public static LTOnlineLanguageCache LoadLanguages(string serverAddress)
    {
      // If the profile path is null because no user name is stored, the file is not read and the
      // field keeps data from an earlier call, possibly for another server.
      LTCacheManager.LoadProfileCacheData(filenameLanguages, ref languages, serverAddress);
      languages = languages ?? new LTOnlineLanguageCache();
      return languages;
    }


    public static LTOnlineMiscellaneousCache LoadMiscellaneous(string serverAddress)
    {
      LTCacheManager.LoadProfileCacheData(filenameMiscellaneous, ref miscellaneous, serverAddress);
      miscellaneous = miscellaneous ?? new LTOnlineMiscellaneousCache();
      return miscellaneous;
    }


    public static LTOnlineProjectMetaCache LoadProjectMeta(string serverAddress)
    {
      LTCacheManager.LoadProfileCacheData(filenameProjectMeta, ref projectMeta, serverAddress);
      projectMeta = projectMeta ?? new LTOnlineProjectMetaCache();
      return projectMeta;
    }


    #region Save methods


    public static void SaveLanguages(LTOnlineLanguageCache newLanguages, string serverAddress)
    {
      // Null throws before the path is built or any file is touched.
      if (newLanguages == null)
      {
        throw new ArgumentNullException("newLanguages");
      }
      LTCacheManager.SaveProfileCacheData(filenameLanguages, ref languages, newLanguages, serverAddress);
    }


    public static void SaveMiscellaneous(LTOnlineMiscellaneousCache newMiscellaneous, string serverAddress)
    {
      if (newMiscellaneous == null)
      {
        throw new ArgumentNullException("newMiscellaneous");
      }
      LTCacheManager.SaveProfileCacheData(filenameMiscellaneous, ref miscellaneous, newMiscellaneous, serverAddress);
    }


    public static void SaveProjectMeta(LTOnlineProjectMetaCache newProjectMeta, string serverAddress)
    {
      if (newProjectMeta == null)
      {
        throw new ArgumentNullException("newProjectMeta");
      }
      LTCacheManager.SaveProfileCacheData(filenameProjectMeta, ref projectMeta, newProjectMeta, serverAddress);
    }


    #endregion
    #endregion
  }
}
