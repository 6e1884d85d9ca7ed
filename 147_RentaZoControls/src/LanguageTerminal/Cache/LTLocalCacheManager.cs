/*
 * Keeps one static field for each of four cached kinds and reads or writes each through the
 * profile cache with no server address. Each Load call re-reads the file into its field, replaces
 * a null result with an empty object and returns that same instance, so callers share it. Each
 * Save rejects null, then hands the field and the new value to the profile cache.
 */
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using System;

namespace RentaZo.Controls.LanguageTerminal.Cache
{
  /// <summary>
  /// A convenient wrapper for reading and writing cached data that is not
  /// bound to a Language Terminal server.
  /// </summary>
  public static class LTLocalCacheManager
  {
    #region Cached data

    /// <summary>
    /// These file names differ from the online caches' names, which keeps the two sets apart even
    /// within the same profile folder scheme.
    /// </summary>
    private static readonly string filenameLanguages = "LTLocalLanguagesCache.xml";
    private static LTLocalLanguageCache languages;

    private static readonly string filenameMiscellaneous = "LTLocalMiscellaneousCache.xml";
    private static LTLocalMiscellaneousCache miscellaneous;

    private static readonly string filenamePricingStrategies = "LTLocalPricingStrategyCache.xml";
    private static LTLocalPricingStrategyCache pricingStrategies;

    private static readonly string filenameProjectMetaData = "LTLocalProjectMetaCache.xml";
    private static LTLocalProjectMetaCache projectMeta;

    
    public static LTLocalLanguageCache LoadLanguages()
    {
      // When no user name is stored, the profile path is null and nothing is read, so the field
      // keeps whatever an earlier call left there. If that is null, the next line supplies an
      // empty cache.
      LTCacheManager.LoadProfileCacheData(filenameLanguages, ref languages);
      languages = languages ?? new LTLocalLanguageCache();
      return languages;
    }


    public static LTLocalMiscellaneousCache LoadMiscellaneous()
    {
      LTCacheManager.LoadProfileCacheData(filenameMiscellaneous, ref miscellaneous);
      miscellaneous = miscellaneous ?? new LTLocalMiscellaneousCache();
      return miscellaneous;
    }


    public static LTLocalPricingStrategyCache LoadPricingStrategies()
    {
      LTCacheManager.LoadProfileCacheData(filenamePricingStrategies, ref pricingStrategies);
      pricingStrategies = pricingStrategies ?? new LTLocalPricingStrategyCache();
      return pricingStrategies;
    }


    public static LTLocalProjectMetaCache LoadProjectMeta()
    {
      LTCacheManager.LoadProfileCacheData(filenameProjectMetaData, ref projectMeta);
      // A fresh project metadata cache comes with empty Clients and Subjects lists, while a fresh
      // language cache from above has LanguagePairs null.
      projectMeta = projectMeta ?? new LTLocalProjectMetaCache();
      return projectMeta;
    }


    #region Save methods


    public static void SaveLanguages(LTLocalLanguageCache newLanguages)
    {
      // Null is rejected before any path is built, so the profile cache never receives a null new
      // value.
      if (newLanguages == null)
      {
        throw new ArgumentNullException("newLanguages");
      }
      LTCacheManager.SaveProfileCacheData(filenameLanguages, ref languages, newLanguages);
    }


    public static void SaveMiscellaneous(LTLocalMiscellaneousCache newMiscellaneous)
    {
      if (newMiscellaneous == null)
      {
        throw new ArgumentNullException("newMiscellaneous");
      }
      LTCacheManager.SaveProfileCacheData(filenameMiscellaneous, ref miscellaneous, newMiscellaneous);
    }


    public static void SavePricingStrategies(LTLocalPricingStrategyCache newPricingStrategies)
    {
      if (newPricingStrategies == null)
      {
        throw new ArgumentNullException("newPricingStrategies");
      }
      LTCacheManager.SaveProfileCacheData(filenamePricingStrategies, ref pricingStrategies, newPricingStrategies);
    }


    public static void SaveProjectMeta(LTLocalProjectMetaCache newProjectMetaData)
    {
      if (newProjectMetaData == null)
      {
        throw new ArgumentNullException("newProjectMetaData");
      }
      LTCacheManager.SaveProfileCacheData(filenameProjectMetaData, ref projectMeta, newProjectMetaData);
    }


    #endregion
    #endregion
  }
}
