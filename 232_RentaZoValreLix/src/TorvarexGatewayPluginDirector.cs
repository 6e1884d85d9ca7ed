using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using RentaZo.ValreLix.TorvarexGatewayService;

namespace RentaZo.ValreLix
{
    /// <summary>
    /// The Torvarex gateway MT plug-in: a pair is supported when the gateway offers the account an engine of it; the
    /// engine's key translates the pair.
    /// </summary>
    public class TorvarexGatewayPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "ValreLix";

        private IEnvironment environment;

        internal static Image Icon() => Image.FromStream(typeof(TorvarexGatewayPluginDirector).Assembly.GetManifestResourceStream("RentaZo.ValreLix.ValreLix.bmp"));

        /// <summary>The account's engine of the pair (three-letter codes), null when there is none.</summary>
        internal static engine FindEngine(TorvarexGatewayPluginOptions options, string srcLangCode, string trgLangCode)
        {
            string source = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(srcLangCode);
            string target = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(trgLangCode);
            return new TorvarexGatewayServiceWrapper(options).GetEngines()?.FirstOrDefault(e =>
                string.Equals(e.sourceLanguage, source, StringComparison.OrdinalIgnoreCase) && string.Equals(e.targetLanguage, target, StringComparison.OrdinalIgnoreCase));
        }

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

        public override string FriendlyName => "Torvarex Gateway MT plugin";

        public override string CopyrightText => "(C) rentaZo";

        public override Image DisplayIcon => Icon();

        public override IEnvironment Environment
        {
            set { environment = value; }
        }

        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            var options = new TorvarexGatewayPluginOptions(args.PluginSettings);
            if (string.IsNullOrEmpty(options.GeneralSettings.UserName) || string.IsNullOrEmpty(options.SecureSettings.Password))
                return false;
            return FindEngine(options, args.SourceLangCode, args.TargetLangCode) != null;
        }

        public override IEngine2 CreateEngine(CreateEngineParams args) =>
            new TorvarexGatewayEngine(args.SourceLangCode, args.TargetLangCode, new TorvarexGatewayPluginOptions(args.PluginSettings));

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            using (var form = new TorvarexGatewayOptionsForm(new TorvarexGatewayPluginOptions(settings)))
            {
                if (form.ShowDialog(parentForm) != DialogResult.OK)
                    return settings;
                environment?.PluginAvailabilityChanged();
                return form.Options.GetSerializedSettings();
            }
        }
    }
}
