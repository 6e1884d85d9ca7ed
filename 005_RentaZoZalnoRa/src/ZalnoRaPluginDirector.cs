using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.MTInterfaces;

namespace RentaZo.ZalnoRa
{
    /// <summary>
    /// The top level plugin object in the assembly. It instantiates <see cref="ZalnoRaEngine"/> instances
    /// on request and shows the options dialog.
    /// </summary>
    /// <remarks>The class must have a default constructor, otherwise rentaZo is not able to instantiate it. If the class implements <see cref="IDisposable"/>
    /// rentaZo calls the destructor when the plugin is uninstalled from the system. To make the plugin initialization faster derive the plugin
    /// class from <see cref="PluginDirectorBase"/>. This way the implementation of <see cref="RentaZo.MTInterfaces.IPlugin.PluginID"/> is automatic and
    /// the plugin will be discovered faster.</remarks>
    public class ZalnoRaPluginDirector : PluginDirectorBase, IModule
    {
		/// <summary>
		/// Provide public plugin ID, so others can find it in options
		/// </summary>
		public const string PluginId = "ZalnoRa";

        /// <summary>
        /// Assigned by the host through the Environment setter. EditOptions calls
        /// PluginAvailabilityChanged on it, so the setter must have run before the dialog is shown.
        /// </summary>
        private IEnvironment environment;

        #region IModule implementation
        /// <summary>
        /// The module is able to clean up its resources
        /// (at shutdown, plugin update or uninstalling, or if the plugin is just not activated and not used).
        /// </summary>
        public void Cleanup()
        {

        }

        /// <summary>
        /// Initialize your plugin module. Called when the plugin is loaded.
        /// </summary>
        /// <param name="env"></param>
        public void Initialize(IModuleEnvironment env)
        {

        }

        /// <summary>
        /// Indicates whether the module is activated or not. 
        /// <para>A module can be disabled for some reason or can be another 
        /// reason to differentiate the activated and not activated state.</para>
        /// </summary>
        public bool IsActivated
        {
            get
            {
                // The module never reports itself inactive.
                return true;
            }
        }
        #endregion  // IModule implementation


        #region IRentaZoPlugin implementation
        /// <summary>
        /// indicates whether the plugin supports user interaction.
        /// </summary>
        public override bool InteractiveSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// <see cref="!:IRentaZoPlugin.BatchSupported"/>
        /// </summary>
        public override bool BatchSupported
        {
            get { return true; }
        }

        /// <summary>
        /// This plugin dosn't supoort TM update
        /// <see cref="!:IRentaZoPlugin.StoringTranslationSupported"/>
        /// </summary>
        public override bool StoringTranslationSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Specifies a unique identifier for the plugin.
        /// </summary>
        public override string PluginID
        {
            get
            {
                // Returns the public constant so that others looking up the plugin by ID find the
                // same value.
                return PluginId;
            }
        }

        /// <summary>
        /// The friendly name of the plugin.
        /// </summary>
        /// <value>The friendly name of the plugin.</value>
        public override string FriendlyName
        {
            get
            {
                return "ZalnoRa Plugin";
            }
        }

        /// <summary>
        /// Provides a copyright notice.
        /// </summary>
        public override string CopyrightText
        {
            get
            {
                return "Copyright © Example Lingua Ltd.";
            }
        }

        /// <summary>
        /// Gets a small icon for the plugin.
        /// </summary>
        public override System.Drawing.Image DisplayIcon
        {
            get
            {
                // load icon from resource
                Stream iconStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.ZalnoRa.Icon.bmp");
                // GetManifestResourceStream returns null when the resource name does not match an
                // embedded resource, and Image.FromStream then throws. GDI+ needs the stream to
                // stay open for the image's lifetime, so it is not disposed here.
                return Image.FromStream(iconStream);
            }
        }
        #endregion

        #region IMTPLugin implementation
        /// <summary>
        /// <see cref="!:IRentaZoPlugin.Environment"/>
        /// </summary>
        public override IEnvironment Environment
        {
            set
            {
                environment = value;
                // The options form localizes its captions through this helper. The environment has
                // to be set before the dialog is created.
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        /// <summary>
        /// <see cref="!:IMTPlugin.IsLanguagePairSupported"/>
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            return ZalnoRaOptions.IsLanguagePairSupported(args.SourceLangCode, args.TargetLangCode);
        }

        /// <summary>
        /// <see cref="!:IMTPlugin.CreateEngine"/>
        /// </summary>
        public override MTInterfaces.IEngine2 CreateEngine(CreateEngineParams args)
        {
            // Each engine gets its own options object built from the settings passed with this
            // request.
            return new ZalnoRaEngine(args.SourceLangCode, args.TargetLangCode, new ZalnoRaOptions(args.PluginSettings));
        }

        /// <summary>
		/// Shows the options dialog. 
		/// <para>Two stage construction (<see cref="ZalnoRaOptions"/> and <see cref="ZalnoRaOptionsForm"/>) is used to make options DTO-type object
		/// and prevent direct UI access to the (partially) initialized plugin. </para>
        /// </summary>
        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            // Used only to prefill the dialog's text boxes.
            ZalnoRaOptions Options = new ZalnoRaOptions(settings);
            // The initializer runs after the constructor and assigns a separate options instance.
            // OK writes into that instance, and it is the one serialized below.
            ZalnoRaOptionsForm dlg = new ZalnoRaOptionsForm(Options, environment) { Options = new ZalnoRaOptions(settings) };
            using (ZalnoRaOptionsForm dialog = dlg)
            {
                // Availability is reported as changed only when the user confirms with OK.
                if (dialog.ShowDialog(parentForm) == DialogResult.OK)
                {
                    environment.PluginAvailabilityChanged();
                }
                // Settings are returned on Cancel too; they are then the unchanged input settings.
                // This runs inside the using block, before the dialog is disposed.
                return dialog.Options.GetSerializedSettings();
            }
        }
        #endregion  // IMTPlugin implementation
    }
}
