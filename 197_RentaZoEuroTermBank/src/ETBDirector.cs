using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.TBInterfaces;
using RentaZo.Common;
using System.Reflection;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common.Application;

namespace RentaZo.EuroTermBank
{
    /// <summary>
    /// Plugin entry point: owns the single settings object and web service client shared by the
    /// options form, engines and manual lookup control.
    /// </summary>
    public class ETBDirector : PluginDirectorBase
    {
        private Settings settings;
        private RentaZo.EuroTermBank.ETBWebService.Service service = new RentaZo.EuroTermBank.ETBWebService.Service();
        private bool pluginEnabled = true;

        #region Public methods and properties
        public ETBDirector()
        {
            //Loads settings from config file
            settings = Settings.Load();
            // Url is read from a static member, while the instance settings come from Load.
            service.Url = Settings.Url;
        }

        public override bool IsActivated
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes the director
        /// </summary>
        /// <param name="env">Environment class for host communication</param>
        public override void Initialize(IModuleEnvironment env)
        {
        }

        /// <summary>
        /// Called when closes.
        /// </summary>
        public override void Cleanup()
        {
            //Settings are saved on closing
            settings.Save();
        }

        public override bool PluginConfigured
        {
            get { return true; }
        }

        public override bool PluginEnabled
        {
            get
            {
                return pluginEnabled;
            }
            set
            {
                if (this.pluginEnabled != value)
                {
                    this.pluginEnabled = value;
                    // Notifies the host only on a real change, so setting the same value twice
                    // raises no event.
                    this.environment.PluginAvailabilityChanged();
                }
            }
        }

        /// <summary>
        /// Determines if language pair is supported.
        /// </summary>
        /// <param name="srcLangName">Source language.</param>
        /// <param name="trgLangName">Target language.</param>
        /// <returns>Supported or not.</returns>
        public override bool IsLanguagePairSupported(string srcLangName, string trgLangName)
        {
            // Names with a hyphen carry a regional variant, as "en-GB"; only plain language names
            // on both sides are supported.
            return (srcLangName.IndexOf('-') == -1 && trgLangName.IndexOf('-') == -1);
        }

        /// <summary>
        /// ETB icon (see interface).
        /// </summary>
        public override Image DisplayIcon
        {
            get
            {
                // The resource name must match the embedded file's namespace and name, or the
                // stream is null and loading fails.
                return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.EuroTermBank.ETBPluginIcon.bmp"));
            }
        }

        /// <summary>
        /// ETB name (see interface)
        /// </summary>
        public override string FriendlyName
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("EuroTermBank.FriendlyName");
            }
        }

        /// <summary>
        /// Gets the plugin ID.
        /// </summary>
        public override string PluginID
        {
            get
            {
                return "EuroTermBank";
            }
        }

        /// <summary>
        /// Gets the copyright text for the term base.
        /// </summary>
        public override string CopyrightText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("EuroTermBank.CopyrightText");
            }
        }

        /// <summary>
        /// Shows the options form
        /// </summary>
        /// <param name="parentForm">Main form off the application</param>
        public override void ShowOptionsForm(Form parentForm)
        {
            // The form gets the shared settings and service, so edits in it affect engines created
            // afterward.
            using (Form optionsForm = new ETBOptionsForm(this.settings, service))
            {
                optionsForm.ShowDialog(parentForm);
            }
        }

        /// <summary>
        /// Creates an engine to work with the plugin
        /// </summary>
        /// <param name="srcLangName">Language of the source files</param>
        /// <param name="trgLangName">Language of the target files</param>
        /// <returns></returns>
        public override IEngine CreateEngine(string srcLangName, string trgLangName)
        {
            // Each engine shares the same service and settings rather than copying them.
            return new ETBEngine(service, settings, srcLangName, trgLangName);
        }

        /// <summary>
        /// Plugin doesn't support adding new terms.
        /// </summary>
        public override bool SupportsAddingNewTerms { get { return false; } }
        /// <summary>
        /// Plugin doesn't support modifying existing terms.
        /// </summary>
        public override bool SupportsModifyingExistingTerms { get { return false; } }
        #endregion

        /// <summary>
        /// The control is wired to the shared service and settings, so it looks up with current
        /// options.
        /// </summary>
        public ManualLookupControl GetManualLookupControl(bool searchInTerm, string searchTerm)
        {
            ManualLookupControl manualLookupControl = new ManualLookupControl(searchInTerm, searchTerm);
            manualLookupControl.Service = service;
            manualLookupControl.Settings = settings;
            manualLookupControl.PluginName = PluginID;
            return manualLookupControl;
        }

        public override RentaZo.TBInterfaces.IEnvironment Environment
        {
            set
            {
                base.Environment = value;
                // Also published statically so code without a director reference can reach the
                // host environment.
                EnvironmentProvider.Environment = value;
            }
        }
    }
}
