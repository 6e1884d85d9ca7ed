/*
 * Connects a translation service to a host program, which reads its capability flags, hands it an
 * environment, asks whether a language pair is supported, creates engines and opens an options
 * dialog. Checking a language pair, creating an engine and editing options each rebuild the
 * options from the host's plugin settings and first copy the service URL into a static field on
 * the service helper, so later helper calls use the most recently read URL. The environment the
 * host supplies is kept in a field and also passed to the localization helper; the options dialog
 * uses it after the user confirms.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.WelvoTia
{
    public class WelvoTiaPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "WelvoTia";

        #region Private fields

        /// <summary>
        /// Null until the host calls the Environment setter; only EditOptions reads it.
        /// </summary>
        private IEnvironment environment;

        #endregion

        public WelvoTiaPluginDirector()
            : base()
        { }

        public static void LogMessage(string errorMessage, string fileName = null, bool time = true, string thread = "")
        {
           
        }

        public void Cleanup()
        {
            LogMessage("----- WelvoTiaPluginDirector.Cleanup -----");
        }

        public void Initialize(IModuleEnvironment env)
        {
            LogMessage("----- WelvoTiaPluginDirector.Initialize -----");
        }

        public bool IsActivated
        {
            get
            {
                LogMessage("----- WelvoTiaPluginDirector.IsActivated -----");
                // Reports activation unconditionally, with no licence or connection check.
                return true;
            }
        }

        public override bool InteractiveSupported
        {
            get
            {
                LogMessage("----- WelvoTiaPluginDirector.InteractiveSupported -----");
                return true;
            }
        }

        public override bool BatchSupported
        {
            get
            {
                LogMessage("----- WelvoTiaPluginDirector.BatchSupported -----");
                return true;
            }
        }

        public override bool StoringTranslationSupported
        {
            get
            {
                LogMessage("----- WelvoTiaPluginDirector.StoringTranslationSupported -----");
                return false;
            }
        }

        public override string PluginID
        {
            get { return PluginId; }
        }

        public override string FriendlyName
        {
            get { return "WelvoTia plugin"; }
        }

        public override string CopyrightText
        {
            // The year comes from the local clock on every read, so the text follows the system
            // date.
            get { return "(C) Ralvotia Machine Translations Ltd. " + DateTime.Now.Year; }
        }

        public override System.Drawing.Image DisplayIcon
        {
            // Loads the embedded icon again on each read and returns a new image; the resource
            // name must match the namespace-qualified name of the embedded file.
            get { return System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.WelvoTia.WelvoTia.png")); }
        }

        public override IEnvironment Environment
        {
            set
            {
                this.environment = value;
                // The localization helper gets the same environment, so localized strings come
                // from the host.
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            LogMessage("----- WelvoTiaPluginDirector.IsLanguagePairSupported -----");
            // The helper reads its static ServiceUrl rather than anything in args, so the URL has
            // to be set before the query.
            WelvoTiaPluginServiceHelper.ServiceUrl = new WelvoTiaPluginOptions(args.PluginSettings).GeneralSettings.ServiceUrl;
            return WelvoTiaPluginServiceHelper.IsLanguagePairSupported(args);
        }

        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            LogMessage("----- WelvoTiaPluginDirector.CreateEngine -----");
            var options = new WelvoTiaPluginOptions(args.PluginSettings);
            WelvoTiaPluginServiceHelper.ServiceUrl = options.GeneralSettings.ServiceUrl;
            // The engine shares the same options object that supplied the URL.
            return new WelvoTiaEngine(args.SourceLangCode, args.TargetLangCode, options);
        }

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            LogMessage("----- WelvoTiaPluginDirector.EditOptions -----");

            // Relies on the Environment setter having run first, since the stored environment is
            // used after OK.
            var options = new WelvoTiaPluginOptions(settings);
            WelvoTiaPluginServiceHelper.ServiceUrl = options.GeneralSettings.ServiceUrl;
            using (var d = new WelvoTiaPluginOptionsForm(options))
            {
                if (d.ShowDialog(parentForm) == DialogResult.OK)
                {
                    // The host is told that availability may have changed only when the user
                    // confirms with OK.
                    environment.PluginAvailabilityChanged();
                }

                // The dialog's settings are serialized and returned whether the dialog was
                // confirmed or cancelled.
                return d.Settings.GetSerializedSettings();
            }
        }
    }
}
