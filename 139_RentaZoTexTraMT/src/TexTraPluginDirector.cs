using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.MTInterfaces;

namespace RentaZo.TexTraMT
{
    /// <summary>
    /// The TexTra plug-in's director: a pair is supported when the account is set and one of the settings' engines
    /// translates it; its engine, and the settings form (FormProperty) on the host's settings.
    /// </summary>
    public class TexTraPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "TexTraMT";

        private string uiLang = "eng";

        public void Initialize(IModuleEnvironment env) { }

        public void Cleanup() { }

        public bool IsActivated => true;

        public override bool InteractiveSupported => true;

        public override bool BatchSupported => true;

        public override bool StoringTranslationSupported => false;

        public override string PluginID => PluginId;

        public override string FriendlyName => "TexTra";

        public override string CopyrightText => "(C) rentaZo";

        public override Image DisplayIcon => null;

        public override IEnvironment Environment
        {
            set
            {
                uiLang = value?.UILang ?? "eng";
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            using (var settings = CommonInfo.Settings.get_settings(args))
            {
                if (settings == null || !ServerAccessor.check_setting_api_info(settings, true))
                    return false;
                return ModuleBean.GetVeldeVikInfo.get_all_veldevik_info("", TexTraSession.Language(args.SourceLangCode), TexTraSession.Language(args.TargetLangCode), settings).Count > 0;
            }
        }

        public override IEngine2 CreateEngine(CreateEngineParams args) => new TexTraEngine(args.SourceLangCode, args.TargetLangCode, new TexTraOptions(args.PluginSettings));

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            var options = new TexTraOptions(settings);
            using (var common = new CommonInfo.Settings(options))
            using (var form = new FormProperty(options, common, uiLang))
            {
                if (form.ShowDialog(parentForm) != DialogResult.OK)
                    return settings;
                common.Save();
                return options.GetSerializedSettings();
            }
        }
    }
}
