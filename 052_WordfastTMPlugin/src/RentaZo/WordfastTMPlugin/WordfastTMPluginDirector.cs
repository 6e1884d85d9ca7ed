/*
 * Connects the Wordfast TM plugin to its host. Initialize loads WordfastSettings from the host's
 * plugin settings directory and subscribes to its change event, Cleanup removes that subscription,
 * and the handler tells the host that availability may have changed. The host is handed over
 * through the Environment setter, which stores it in the base-class environment field that the
 * handler and ShowOptionsForm both call into. CreateEngine builds one engine per language pair,
 * and the remaining properties report localized about-data, an embedded icon and the enabled and
 * configured state held by the settings singleton.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.DataStructures;

using RentaZo.TMInterfaces;
using RentaZo.WordfastCommon;

namespace RentaZo.WordfastTMPlugin
{
  public class WordfastTMPluginDirector: PluginDirectorBase
  {
    public const string PluginId = "WordfastTM";

    #region PluginManagerBase

    #region Initialization and cleanup

    public override void Initialize(IModuleEnvironment env)
    {
      // Settings are loaded before the subscription on the next line reads
      // WordfastSettings.Instance.
      WordfastSettings.Initialize(env.PluginSettingsDirectory);
      WordfastSettings.Instance.SettingsChanged += settingsChangedHandler;
    }

    public override void Cleanup()
    {
      // Removes the exact handler added in Initialize, so the settings singleton stops calling
      // into this director.
      WordfastSettings.Instance.SettingsChanged -= settingsChangedHandler;
    }

    public override IEngine CreateEngine(string srcLangName, string trgLangName)
    {
      // The language names are passed through unchanged and become the engine's language codes.
      return new WordfastTMEngine(srcLangName, trgLangName);
    }

    #endregion

    #region "About" data

    public override string CopyrightText
    {
      get { return LocalizationHelper.Instance.GetResourceString("CopyrightText"); }
    }

    public override Image DisplayIcon
    {
      // Each read opens the embedded resource and builds a new Image, and the name must match the
      // manifest resource name including its namespace prefix.
      get { return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.WordfastTMPlugin.WFPlugin.png")); }
    }

    public override string FriendlyName
    {
      get { return LocalizationHelper.Instance.GetResourceString("TMPluginFriendlyName"); }
    }

    public override bool IsActivated
    {
      get { return true; }
    }

    public override bool IsLanguagePairSupported(string srcLangName, string trgLangName)
    {
      // Every pair is accepted, so the host never filters this plugin by language.
      return true;
    }

    public override bool PluginConfigured
    {
      get { return WordfastSettings.Instance.TMPluginIsConfigured; }
    }

    public override bool PluginEnabled
    {
      get { return WordfastSettings.Instance.TMPluginEnabled; }
      set
      {
        // SaveSettings runs only when the value actually changes, so setting the current value
        // writes nothing.
        if (WordfastSettings.Instance.TMPluginEnabled != value)
        {
          WordfastSettings.Instance.TMPluginEnabled = value;
          WordfastSettings.Instance.SaveSettings();
        }
      }
    }

    public override string PluginID
    {
      get { return PluginId; }
    }

    public override void ShowOptionsForm(Form parentForm)
    {
      using (WordfastOptionsForm wordfastOptionsForm = new WordfastOptionsForm(true))
      {
        // Only an OK result notifies the host, so cancelling the dialog leaves availability
        // unannounced.
        if (wordfastOptionsForm.ShowDialog(parentForm) == DialogResult.OK)
          environment.PluginAvailabilityChanged();
      }
    }

    public override bool SupportsSegmentLookup
    {
      get { return true; }
    }

    public override bool SupportsConcordance
    {
      get { return true; }
    }

    #endregion

    #region Host environment related

    public override IEnvironment Environment
    {
      set
      {
        environment = value;
        // The same host is passed to LocalizationHelper, which serves all the GetResourceString
        // lookups above.
        LocalizationHelper.Instance.SetTMEnvironment(value);
      }
    }

    private void settingsChangedHandler(object sender, EventArgs e)
    {
      // Tell host that our availability likely changed.
      environment.PluginAvailabilityChanged();
    }

    #endregion

    #endregion
  }
}
