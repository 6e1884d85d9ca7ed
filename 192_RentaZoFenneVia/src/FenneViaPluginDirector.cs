/*
 * Entry point the host uses to query and configure the plugin: it reports capabilities, checks
 * language pairs, builds engines and runs the settings dialog. One PluginManager is shared by
 * every call and by every engine created here. Each method first loads the serialized settings it
 * receives into that PluginManager before using it. IsLanguagePairSupported and EditOptions
 * rethrow ApiException from the service as MTException.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.FenneVia.Core;
using RentaZo.FenneVia.Core.Api;
using RentaZo.FenneVia.UI;
using RentaZo.MTInterfaces;

namespace RentaZo.FenneVia;

public class FenneViaPluginDirector : PluginDirectorBase, IModule
{
    private IEnvironment environment;

    /// <summary>
    /// Created once per director with a null license key. CreateEngine and EditOptions replace its
    /// Settings later, and engines hold this same instance, so a later call changes what earlier
    /// engines and their sessions read.
    /// </summary>
    private readonly PluginManager pluginManager = new PluginManager(PluginInfoManager.Create(), new ProjectSettings(null));

    public FenneViaPluginDirector()
    {
    }

    public void Cleanup()
    {
    }

    public void Initialize(IModuleEnvironment env)
    {
    }

    public bool IsActivated => true;

    public override bool InteractiveSupported => true;

    public override bool BatchSupported => true;

    public override bool StoringTranslationSupported => true;

    public override string PluginID
    {
        get { return "FenneVia"; }
    }

    public override string FriendlyName
    {
        get { return "FenneVia plugin"; }
    }

    public override string CopyrightText
    {
        get { return "(C) FenneVia"; }
    }

    public override Image DisplayIcon
    {
        get { return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.FenneVia.Icon.bmp")); }
    }

    public override IEnvironment Environment
    {
        set { environment = value; }
    }

    public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
    {
        var sourceCode = Languages.GetSupportedCode(args.SourceLangCode, true);
        var targetCode = Languages.GetSupportedCode(args.TargetLangCode, true);
        // The address must be set before the check because the query goes through
        // pluginManager.Api. Only the address is loaded here, not the license key or memories.
        pluginManager.Api.ServiceUrl = new FenneViaOptions(args.PluginSettings).GeneralSettings.ServiceUrl;

        try
        {
            return pluginManager.SupportsLanguageDirection(sourceCode, targetCode);
        }
        catch (ApiException e)
        {
            throw new MTException(e.Message, e.Message, e);
        }
    }

    public override IEngine2 CreateEngine(CreateEngineParams args)
    {
        var options = new FenneViaOptions(args.PluginSettings);
        pluginManager.Settings = options.GetProjectSettings();
        pluginManager.Api.ServiceUrl = options.GeneralSettings.ServiceUrl;

        // Codes are resolved with false here but with true in IsLanguagePairSupported; the engine
        // keeps whatever this returns for all its sessions.
        var sourceCode = Languages.GetSupportedCode(args.SourceLangCode, false);
        var targetCode = Languages.GetSupportedCode(args.TargetLangCode, false);

        return new FenneViaEngine(sourceCode, targetCode, pluginManager);
    }

    public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
    {
        var options = new FenneViaOptions(settings);
        pluginManager.Settings = options.GetProjectSettings();
        pluginManager.Api.ServiceUrl = options.GeneralSettings.ServiceUrl;

        FenneViaSettingsForm form;
        try
        {
            form = new FenneViaSettingsForm(pluginManager, options.SecureSettings, ShowHelp);
        }
        catch (ApiException e)
        {
            throw new MTException(e.Message, e.Message, e);
        }

        // The form edits pluginManager.Settings directly. The dialog result is ignored, so
        // whatever the form left there is copied back into the options however the dialog was
        // closed.
        form.ShowDialog(parentForm);

        options.Update(pluginManager.Settings);
        // Tells the host that availability may have changed after the settings edit.
        environment.PluginAvailabilityChanged();

        return options.GetSerializedSettings();
    }

    /// <summary>
    /// Handed to the settings form as its help callback; opens the settings help page through the
    /// host environment.
    /// </summary>
    private void ShowHelp()
    {
        (environment as IEnvironment2).ShowHelp("fennevia-settings.html");
    }
}
