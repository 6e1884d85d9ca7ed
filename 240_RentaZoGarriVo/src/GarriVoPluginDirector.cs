// Missing from the first commit (no part holds it): the GarriVo MT plug-in's director, written from 102's MT plug-in base and
// the plug-ins beside it: a language pair is supported when the settings chose a system for it; the client ID is the
// user's account at the service.
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.GarriVo
{
    public class GarriVoPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "GarriVo";

        public void Cleanup()
        {
        }

        public void Initialize(IModuleEnvironment env)
        {
        }

        public bool IsActivated
        {
            get { return true; }
        }

        public override bool InteractiveSupported { get { return true; } }

        public override bool BatchSupported { get { return true; } }

        public override bool StoringTranslationSupported { get { return false; } }

        public override string PluginID { get { return PluginId; } }

        public override string FriendlyName { get { return "GarriVo"; } }

        public override string CopyrightText { get { return "GarriVo"; } }

        public override Image DisplayIcon
        {
            get { return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.GarriVo.GarriVo.bmp")); }
        }

        public override IEnvironment Environment
        {
            set { }
        }

        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            return new GarriVoOptions(args.PluginSettings).SystemFor(GarriVoEngine.ServiceCode(args.SourceLangCode), GarriVoEngine.ServiceCode(args.TargetLangCode)) != null;
        }

        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            return new GarriVoEngine(args.SourceLangCode, args.TargetLangCode, new GarriVoOptions(args.PluginSettings));
        }

        /// <summary>The options window (WPF) on the settings; OK gives the edited settings, else they stay.</summary>
        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            var options = new OptionsViewModel(new GarriVoOptions(settings));
            var window = new GarriVoOptionsWindow(options);
            if (parentForm != null)
                new System.Windows.Interop.WindowInteropHelper(window).Owner = parentForm.Handle;
            options.CloseRequested += result => window.DialogResult = result;
            return window.ShowDialog() == true ? options.Options.GetSerializedSettings() : settings;
        }
    }
}
