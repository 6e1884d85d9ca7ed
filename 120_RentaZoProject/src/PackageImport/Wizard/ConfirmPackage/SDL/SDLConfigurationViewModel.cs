/*
 * Settings panel model for SDL packages: it holds the chosen filter configuration, lets the user
 * edit it through the control's configuration form, and writes it into the wizard state on save.
 * The command parameter must be the ISDLConfigurationControl that shows the form.
 */
using System;
using GalaSoft.MvvmLight.Command;
using RentaZo.DocConverterFramework;
using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Models.Package.SDL;

namespace RentaZo.Project.PackageImport.Wizard.ConfirmPackage.SDL
{
    internal class SDLConfigurationViewModel : ConfigurationViewModel
    {
        private readonly SDLPackageInfo packageInfo;
        private readonly string serverUrl;
        private FilterConfiguration filterConfiguration;

        public SDLConfigurationViewModel(SDLPackageInfo packageInfo, string serverUrl, FilterConfiguration filterConfiguration)
        {
            this.packageInfo = packageInfo ?? throw new ArgumentNullException(nameof(packageInfo));
            this.serverUrl = serverUrl;
            this.filterConfiguration = filterConfiguration;
            ConfigureFilterCommand = new RelayCommand<ISDLConfigurationControl>(ConfigureFilter);
        }

        public override void SaveState(WizardState wizardState)
        {
            // Stores null when no configuration was passed in and the user never confirmed one.
            wizardState.FilterConfiguration = filterConfiguration;
        }

        public RelayCommand<ISDLConfigurationControl> ConfigureFilterCommand { get; }

        private void ConfigureFilter(ISDLConfigurationControl control)
        {
            // Starts from the current configuration or, if there is none, from the SDLXLIFF
            // converter's default configuration for the package path.
            var config = filterConfiguration?.DocConverterConfiguration
                ?? DocumentConverterFactory
                    .GetConverterByFilterName("RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter", null)
                    .GetDefaultConfiguration(packageInfo.PackagePath);

            var newConfig = control.ShowConfigurationForm(config, serverUrl);
            // A cancelled form returns null, which keeps the previous choice.
            if (newConfig != null)
            {
                filterConfiguration = newConfig;
            }
        }
    }
}
