// Missing from the first commit (no part holds it): the TaaS termbase plug-in's director, which 209's termbase add-in
// manager finds by this name (TBAddinManager.Taas.cs) and asks for its operator; written from the termbase plug-in base
// (023) and its callers. Its settings are the options form's (SettingsHolder), kept in the plug-in settings folder.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.TBInterfaces;
using RentaZo.TBInterfaces.Taas;

namespace RentaZo.TaasClient
{
    public class TaasDirector : PluginDirectorBase, ITaasDirector
    {
        private bool pluginEnabled = true;
        private TaasOperator taasOperator;

        public override bool IsActivated
        {
            get { return true; }
        }

        public override void Initialize(IModuleEnvironment env)
        {
            SettingsHolder.Instance.Load(env.PluginSettingsDirectory);
        }

        public override void Cleanup()
        {
        }

        /// <summary>The options form's check of the access key succeeded (it records the outcome).</summary>
        public override bool PluginConfigured
        {
            get { return SettingsHolder.Instance.Settings != null && SettingsHolder.Instance.Settings.IsLoginOk; }
        }

        public override bool PluginEnabled
        {
            get { return pluginEnabled; }
            set
            {
                if (pluginEnabled != value)
                {
                    pluginEnabled = value;
                    environment.PluginAvailabilityChanged();
                }
            }
        }

        /// <summary>Both languages (three-letter names of the host) are among the service's languages.</summary>
        public override bool IsLanguagePairSupported(string srcLangName, string trgLangName)
        {
            string[] codes = getOperator().GetSupportedLangCodes();
            return codes.Contains(TaasOperator.ServiceCode(srcLangName)) && codes.Contains(TaasOperator.ServiceCode(trgLangName));
        }

        /// <summary>The picture of the options form.</summary>
        public override Image DisplayIcon
        {
            get { return (Image)new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm)).GetObject("pictureBox1.Image"); }
        }

        public override string FriendlyName
        {
            get { return RentaZoResourceManager.Instance.GetString("TaasPlugin.FriendlyName"); }
        }

        public override string PluginID
        {
            get { return "TaaS"; }
        }

        public override string CopyrightText
        {
            get { return RentaZoResourceManager.Instance.GetString("TaasPlugin.CopyrightText"); }
        }

        public override void ShowOptionsForm(Form parentForm)
        {
            using (var optionsForm = new OptionsForm())
            {
                optionsForm.ShowDialog(parentForm);
            }
        }

        public override IEngine CreateEngine(string srcLangName, string trgLangName)
        {
            return new TaasEngine(srcLangName, trgLangName);
        }

        public override bool SupportsAddingNewTerms { get { return true; } }

        public override bool SupportsModifyingExistingTerms { get { return true; } }

        public ITaasOperator GetOperator()
        {
            return getOperator();
        }

        private TaasOperator getOperator()
        {
            return taasOperator ?? (taasOperator = new TaasOperator());
        }
    }
}
