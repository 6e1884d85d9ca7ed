using System;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.Managers.Local;

namespace RentaZo.Tests
{
    /// <summary>
    /// An MT plug-in as the program runs it: in a new program (application domain), the module manager started as 050's
    /// mainCore starts it loads the plug-ins the build landed in the Addins folder (unsigned plug-ins pass by the
    /// developer switch the program's approval reads), and the program's MT manager (210's ClientMTManager on its
    /// registry) sets the pair up with the plug-in's stored settings and looks the segments up. Gives each segment's
    /// translation (null: none) and the errors' messages, one line each.
    /// </summary>
    [Serializable]
    internal class MTPluginRun
    {
        public string PluginId, GeneralSettings, SecureSettings, Source = "eng", Target = "ger";
        public string[] Segments;
        /// <summary>The plug-in translates bundles (rich lookup) rather than segments.</summary>
        public bool Rich;
        public string[] Translations, Errors;

        /// <summary>A type of a landed plug-in (for its settings classes), loaded from where the build landed it.</summary>
        public static Type PluginType(string assembly, string type) =>
            System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", assembly + ".dll")).GetType(type, true);

        public MTPluginRun Run() => PluginHost.WithLandedPlugins(() =>
        {
            var domain = AppDomain.CreateDomain("program", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("run", this);
                domain.DoCallBack(InDomain);
                return (MTPluginRun)domain.GetData("run");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        });

        private static void InDomain()
        {
            var run = (MTPluginRun)AppDomain.CurrentDomain.GetData("run");
            try
            {
                run.Lookup();
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
            AppDomain.CurrentDomain.SetData("run", run);
        }

        private void Lookup()
        {
            ProgramStart.Resources();
            var devConfig = RentaZo.Project.Services.ClientDevConfig.Instance;
            devConfig.LoadUnsignedPlugins = true;
            RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.SetClientDevConfig(devConfig);
            RentaZo.Common.Framework.Modules.ModuleManager.Initialize(new RentaZo.Controls.UnsignedPluginApprove(), new RentaZo.Common.Framework.Modules.ModuleEnvironmentClient());

            var manager = new ClientMTManager(ClientMTRegistry.Instance);
            var pair = new LanguagePair(Source, Target);
            manager.Setup(pair, new MTSettingsData { PreTranslationPluginId = PluginId, MTSettings = { new MTSettingsData.MTSetting { PluginId = PluginId,
                PluginSettings = new MTSettingsData.PluginSettings { GeneralSettings = GeneralSettings, SecureSettings = SecureSettings } } } }, null);
            if (Rich)
            {
                var bundles = Segments.Select(s => new RentaZo.MTInterfaces.TranslationBundle { Source = RentaZo.TranslationEnvironment.Common.AddinAdapters.SegmentConverter.Convert(SegmentBuilder.CreateFromString(s)) }).ToList();
                var results = manager.RichLookupAsync(new MTRichLookupOptions(pair, PluginId), bundles, System.Threading.CancellationToken.None).Result ?? new RentaZo.MTInterfaces.TranslationResult[Segments.Length];
                Translations = results.Select(r => r?.Exception == null ? r?.Translation?.PlainText : null).ToArray();
                Errors = results.Where(r => r?.Exception != null).Select(r => r.Exception.Message).ToArray();
                return;
            }
            var hits = manager.Lookup(new MTLookupOptions(pair, Segments.Select(s => SegmentBuilder.CreateFromString(s)).ToArray(), PluginId), out Exception[] errors);
            Translations = hits == null ? new string[Segments.Length] : hits.Select(h => h?.GetText2.FinalView.PlainText).ToArray();
            Errors = (errors ?? new Exception[0]).Select(e => e.Message + (e.InnerException == null ? "" : " | " + e.InnerException.Message)).ToArray();
        }
    }
}
