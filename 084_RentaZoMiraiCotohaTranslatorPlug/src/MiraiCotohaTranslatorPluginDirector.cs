using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    /// <summary>
    /// The plug-in's director: the language pair its settings name, its engine and its settings dialog.
    /// </summary>
    public class MiraiCotohaTranslatorPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "MiraiCotohaTranslator";

        private IEnvironment environment;

        public void Initialize(IModuleEnvironment env) { }

        public void Cleanup() { }

        public bool IsActivated => true;

        public override bool InteractiveSupported => true;

        public override bool BatchSupported => true;

        public override bool StoringTranslationSupported => false;

        public override string PluginID => PluginId;

        public override string FriendlyName => LocalizationHelper.Instance.GetResourceString("FriendlyName");

        public override string CopyrightText => "(C) rentaZo";

        public override Image DisplayIcon =>
            Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.MiraiCotohaTranslatorPlugin.MiraiPlugin.RentaZo.MiraiCotohaTranslatorPlugin.check_mark-2.png"));

        public override IEnvironment Environment
        {
            set
            {
                environment = value;
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        /// <summary>
        /// The pair is supported when the service is set up (address and key) and the settings' languages are the pair's
        /// (by two-letter codes, as the service names them).
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            var options = new MiraiCotohaTranslatorOptions(args.PluginSettings);
            if (string.IsNullOrEmpty(options.SecureSettings?.Url) || string.IsNullOrEmpty(options.SecureSettings.ApiKey))
                return false;
            return Same(args.SourceLangCode, options.GeneralSettings.LangFrom) && Same(args.TargetLangCode, options.GeneralSettings.LangTo);
        }

        private static bool Same(string langCode, string serviceCode) =>
            string.Equals(LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(langCode) ?? langCode, serviceCode, StringComparison.OrdinalIgnoreCase);

        public override IEngine2 CreateEngine(CreateEngineParams args) => new MiraiCotohaTranslatorEngine(new MiraiCotohaTranslatorOptions(args.PluginSettings));

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            using (var form = new MiraiCotohaTranslatorOptionsForm(new MiraiCotohaTranslatorOptions(settings), environment))
                return form.ShowDialog(parentForm) == DialogResult.OK ? form.Options.GetSerializedSettings() : settings;
        }
    }
}
