// The plug-in's director (in no part; written from the session, the service client and the texts beside them): a pair is
// supported when the service listed it for the account when its options form checked the login.
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.MTInterfaces;

namespace RentaZo.BrivaLor
{
    public class BrivaLorPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "BrivaLor";

        private IEnvironment environment;

        public void Initialize(IModuleEnvironment env)
        {
        }

        public void Cleanup()
        {
        }

        public bool IsActivated => true;

        public override bool InteractiveSupported => true;

        public override bool BatchSupported => true;

        public override bool StoringTranslationSupported => false;

        public override string PluginID => PluginId;

        public override string FriendlyName => "BrivaLor Plugin";

        public override string CopyrightText => "BrivaLor";

        public override Image DisplayIcon => Icon();

        /// <summary>The plug-in's icon (blank: none shipped).</summary>
        internal static Image Icon() => new Bitmap(16, 16);

        public override IEnvironment Environment
        {
            set
            {
                environment = value;
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            var settings = new BrivaLorSettings(args.PluginSettings);
            return settings.GeneralSettings.SupportedLanguagePairs.Contains(args.SourceLangCode + "-" + args.TargetLangCode);
        }

        public override IEngine2 CreateEngine(CreateEngineParams args) =>
            new BrivaLorEngine(args.SourceLangCode, args.TargetLangCode, new BrivaLorSettings(args.PluginSettings).SecureSettings.ApiKey);

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            using (var form = new BrivaLorOptionsForm(new BrivaLorSettings(settings), environment))
            {
                if (form.ShowDialog(parentForm) != DialogResult.OK)
                    return settings;
                environment.PluginAvailabilityChanged();
                return form.Settings.GetSerializedSettings();
            }
        }
    }
}
