/*
 * Registers the plugin with the host. It reports fixed capabilities (interactive and batch use, no
 * storing of translations), identity strings and an icon, and it builds engines and the settings
 * dialog from the host's PluginSettings. The host sets Environment, which is kept here for the
 * options form and also passed to the LocalizationHelper singleton, so localized texts depend on
 * that setter having run. Every language pair is reported as supported; the check against the
 * configured pairs happens later, when a session translates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.DataStructures;
using System.Runtime;
using System.ServiceModel;
using Newtonsoft.Json;
using IxviRix.Properties;
using System.Net.Http;
using System.Security.Policy;
using System.Net.Http.Headers;
using System.ComponentModel.Design;
using Newtonsoft.Json.Linq;
using static GalnoTro.Storage;

namespace IxviRix
{
    public class IxviRixDirector : PluginDirectorBase, IModule
    {
        /// <summary>
        /// The same text that LocalizationHelper passes as the resource group when it looks up
        /// localized strings.
        /// </summary>
        public const string PluginId = "QuavaFen";
        IEnvironment environment;

        /// <summary>
        /// Cleanup and Initialize have no work to do; the environment used elsewhere arrives
        /// through the Environment setter instead.
        /// </summary>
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

        public override bool InteractiveSupported
        {
            get { return true; }
        }

        public override bool BatchSupported
        {
            get { return true; }
        }

        public override bool StoringTranslationSupported
        {
            get { return false; }
        }

        public override string PluginID
        {
            get { return PluginId; }
        }

        public override string FriendlyName
        {
            get { return "QuavaFen Plugin"; }
        }

        public override string CopyrightText
        {
            get { return "QuavaFen"; }
        }

        public override Image DisplayIcon
        {
            // A new Bitmap copy is made on every read, so each caller gets its own image; the
            // bitmap that the resource getter builds for the copy is disposed.
            get
            {
                using (var resourceIcon = Properties.Resources.iconsmall)
                {
                    return new System.Drawing.Bitmap(resourceIcon);
                }
            }
        }



        public override IEnvironment Environment
        {
            set
            {
                this.environment = value;
                // This forwarding is what gives LocalizationHelper its environment. Resource
                // lookups in the options form and in GetOption during translation depend on it
                // having happened.
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }
        /// <summary>
        /// Returns true for any pair. A pair that is not configured is reported as an error result
        /// by QuavaFenSession at translation time.
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            return true;
        }
        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            // Options are parsed again from the host's serialized plugin settings each time an
            // engine is created.
            return new QuavaFenEngine(args.SourceLangCode, args.TargetLangCode, new QuavaFenOptions(args.PluginSettings));
        }
        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            // The environment must already be set, because the form receives it and the OK path
            // calls PluginAvailabilityChanged on it.
            using (QuavaFenOptionsForm form = new QuavaFenOptionsForm(this.environment))
            {
                form.Options = new QuavaFenOptions(settings);
                if (form.ShowDialog(parentForm) == DialogResult.OK)
                {
                    this.environment.PluginAvailabilityChanged();
                }
                // Returns the form's Options serialized, whether or not the dialog closed with OK.
                // Only the OK path tells the host that availability may have changed.
                return form.Options.GetSerializedSettings();
            }
        }
    }

}
