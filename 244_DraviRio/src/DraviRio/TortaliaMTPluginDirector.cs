using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.MTInterfaces;

namespace DraviRio
{
    /// <summary>
    /// The Tortalia MT plug-in: a pair is supported when one of the account's engines (in the settings, as the options
    /// form loaded them) translates it; engines translate with the service client.
    /// </summary>
    public class TortaliaMTPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "TortaliaMT";

        private IEnvironment environment;

        internal static Image Icon() => Image.FromStream(typeof(TortaliaMTPluginDirector).Assembly.GetManifestResourceStream("DraviRio.Tortalia.bmp"));

        public bool IsActivated => true;

        public void Initialize(IModuleEnvironment env)
        {
        }

        public void Cleanup()
        {
        }

        public override bool InteractiveSupported => true;

        public override bool BatchSupported => true;

        public override bool StoringTranslationSupported => false;

        public override string PluginID => PluginId;

        public override string FriendlyName => "Tortalia MT plugin";

        public override string CopyrightText => "(C) rentaZo";

        public override Image DisplayIcon => Icon();

        public override IEnvironment Environment
        {
            set { environment = value; }
        }

        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args) => TortaliaMTLanguageHelper.IsLanguagePairSupported(args);

        public override IEngine2 CreateEngine(CreateEngineParams args) =>
            new TortaliaMTEngine(args.SourceLangCode, args.TargetLangCode, new TortaliaMTOptions(args.PluginSettings));

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            using (var form = new TortaliaMTOptionsForm(new TortaliaMTOptions(settings)))
            {
                if (form.ShowDialog(parentForm) != DialogResult.OK)
                    return settings;
                environment?.PluginAvailabilityChanged();
                return form.Options.GetSerializedSettings();
            }
        }
    }
}
