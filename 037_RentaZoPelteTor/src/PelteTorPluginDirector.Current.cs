/*
 * Presents the plugin to the host: it says which language pair it handles, describes itself, shows
 * the options dialog and creates engines. Its answers come from the shared PelteTorHelper
 * settings, so a change saved through UpdateSettings or PluginEnabled shows in later calls. The
 * environment the host supplies is kept in a static field, both so the helper's SaveSettings can
 * notify the host and so each new engine receives it.
 */
namespace RentaZo.PelteTor
{
  using RentaZo.Addins.Common.Framework;
  using RentaZo.MTInterfaces;
  using Bridarix.Utils;
  using System.Windows.Forms;
  using System;
  using System.Reflection;
  using System.Drawing;


  /// <summary>
  /// Entry point the host uses to query language pairs, create engines and show options; settings
  /// come from the shared PelteTorHelper instance.
  /// </summary>
  public class PelteTorPluginDirector : IPluginDirector, IModule, IModuleEx
  {
    /// <summary>
    /// Static so PelteTorHelper.SaveSettings can report availability changes; it stays null until the
    /// host sets Environment.
    /// </summary>
    internal static IEnvironment environment;

    #region IPluginDirector Members
    public IEnvironment Environment
    {
      set { environment = value;  }
    }

    public bool IsLanguagePairSupported(string srcLangName, string trgLangName)
    {
      // The profile names a single pair as two codes joined by a hyphen, e.g. "en-de"; each part
      // is mapped from a two-letter to a three-letter code before comparison.
      string langPair = PelteTorHelper.Instance.Settings.Profile;
      if (string.IsNullOrEmpty(langPair))
      {
        // profile is not set
        return false;
      }
      string[] lpSplit = langPair.Split(new char[] { '-' });
      // A profile without a hyphen gives one part and "en-de-x" gives three; both are rejected.
      if (lpSplit.Length != 2)
      {
        // profile setting is incorrect
        return false;
      }
      string srcPluginLang = lpSplit[0].Trim();
      string trgPluginLang = lpSplit[1].Trim();
      // The != comparison is ordinal and case-sensitive, so the host name must match the mapped
      // code exactly.
      if (srcLangName != LanguageCodeMapper.GetIsoCode3LetterFromIsoCode2Letter(srcPluginLang))
      {
        // src language doesn't match
        return false;
      }
      if (trgLangName != LanguageCodeMapper.GetIsoCode3LetterFromIsoCode2Letter(trgPluginLang))
      {
        // trg language doesn't match
        return false;
      }

      return true;
    }

    public Image DisplayIcon
    {
      get
      {
        Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
        // load embedded Let's MT! Icon
        string resName = "RentaZo.PelteTor.PelteTorIcon.bmp";
        // A new Image is built from the embedded resource on every read; the name must match the
        // embedded resource exactly.
        return Image.FromStream(thisExe.GetManifestResourceStream(resName));
      }
    }

    public string FriendlyName
    {
      get { return "Let'sMT! plugin"; }
    }

    public string PluginID
    {
      get { return "PelteTor"; }
    }

    public string CopyrightText
    {
      get { return "(C) Example Localization Group 2012"; }
    }

    public bool BatchSupported
    {
      get { return true; }
    }

    public bool InteractiveSupported
    {
      get { return true; }
    }

    public void ShowOptionsForm(Form parentForm)
    {
      // The using block disposes the form after the modal dialog closes.
      using (Form optionsForm = new PelteTorOptionsForm())
      {
        optionsForm.ShowDialog(parentForm);
      }
    }

    public IEngine CreateEngine(string srcLangName, string trgLangName)
    {
      // Passes the static environment, which is still null if the host has not set Environment.
      return new PelteTorEngine(srcLangName, trgLangName, environment);
    }
    #endregion

    #region IModuleEx Members
    public bool IsActivated
    {
      get { return true; }
    }

    public void Initialize(IModuleEnvironment env)
    {
    }

    public void Cleanup()
    {
    }
    #endregion

    #region IModule Members
    public bool PluginConfigured
    {
      get
      {
        // True once the settings file exists, whatever values it holds.
        return PelteTorHelper.DoesConfigFileExist();
      }
    }

    public bool PluginEnabled
    {
      get
      {
        return PelteTorHelper.Instance.Settings.PluginEnabled;
      }
      set
      {
        // Saves only when the value changes, so setting the same value again skips the disk write
        // and the host notification.
        if (PelteTorHelper.Instance.Settings.PluginEnabled != value)
        {
          PelteTorHelper.Instance.Settings.PluginEnabled = value;
          PelteTorHelper.Instance.SaveSettings();
        }
      }
    }
    #endregion
  }
}
