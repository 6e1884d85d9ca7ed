/*
 * Keeps one process-wide settings object, read from an XML file under the user's application data
 * folder, and a translation provider that is built only when first needed. The static instance
 * loads the settings once at creation; a missing or unreadable file gives default settings.
 * UpdateSettings stores and saves the new settings, then drops the provider so the next Provider
 * read rebuilds it from the new login and password. Saving creates the folder, writes the XML and
 * notifies the host through the director's static environment, which must already be set.
 */
namespace RentaZo.PelteTor.Legacy
{
  using System;
  using Bridarix.Utils;
  using System.IO;
  using RentaZo.Common;

  //------------------------------------------------------------------------------
  internal class PelteTorHelper
  {
    //========================================================
    #region attributes

    private static readonly PelteTorHelper instance = new PelteTorHelper();

    /// <summary>
    /// Null until Provider is first read; setting it back to null forces a rebuild with the current
    /// settings.
    /// </summary>
    private PelteTorTranslationProvider provider = null;

    private PelteTorSettings settings = null;

    #endregion



    //========================================================
    #region public parts

    public PelteTorTranslationProvider Provider
    {
      get
      {
        if (provider == null)
        {
          // The credential is the login and password joined by a tab, e.g. login "a" and password
          // "b" give "a\tb".
          provider = new PelteTorTranslationProvider(PelteTorHelper.Instance.Settings.Login + "\t" + PelteTorHelper.Instance.Settings.Password);
        }
        return provider;
      }
    }

    /// <summary>
    /// Replaces the provider without touching the settings; a later UpdateSettings or ResetProvider
    /// discards it.
    /// </summary>
    public void ReinitProvider(string credential)
    {
      this.provider = new PelteTorTranslationProvider(credential);
    }

    public void ResetProvider()
    {
      this.provider = null;
    }

    public PelteTorSettings Settings
    {
      get { return settings; }
    }
    public void UpdateSettings(PelteTorSettings newSettings)
    {
      settings = newSettings;
      SaveSettings();
      // reset provider to force reinit
      provider = null;
    }

    private static string configPath
    {
      get
      {
        return Path.Combine(configDir, "PelteTorSettings.xml");
      }
    }

    private static string configDir
    {
      get
      {
        // The resulting path is AppData, then ClientAppDirName, then "Plugins".
        string result = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        result = Path.Combine(result, AppDefines.ClientAppDirName);
        result = Path.Combine(result, "Plugins");
        return result;
      }
    }

    private void loadSettings()
    {
      try
      {
        this.settings = SerializationHelper.DeserializeXML<PelteTorSettings>(configPath);
      }
      catch (Exception)
      {
        // Any failure, including a missing file, falls back to defaults.
        this.settings = null;
      }
      finally
      {
        // This also covers a deserializer that returns null without throwing.
        if (this.settings == null)
        {
          this.settings = new PelteTorSettings();
        }
      }
    }

    public void SaveSettings()
    {
      // check access path
      if (!Directory.Exists(configDir))
      {
        // The folder must exist before the XML write, or the write fails.
        Directory.CreateDirectory(configDir);
      }
      SerializationHelper.SerializeXML(this.settings, configPath);
      // Throws if the host has not yet set the director's Environment.
      PelteTorPluginDirector.environment.PluginAvailabilityChanged();
    }

    public static PelteTorHelper Instance
    {
      get { return instance; }
    }
    #endregion

    #region Constructors
    private PelteTorHelper()
    {
      // Settings is non-null from creation onward unless UpdateSettings is passed null.
      loadSettings();
    }

    #endregion

    /// <summary>
    /// Checks only the file on disk, so this stays false after a fallback to defaults until
    /// SaveSettings writes the file.
    /// </summary>
    internal static bool DoesConfigFileExist()
    {
      return File.Exists(configPath);
    }
  }
}
