/*
 * Shows a configuration form for a document converter configuration against the given server URL,
 * and returns the resulting FilterConfiguration.
 */
using System.Windows;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.PackageImport.Models.ImportSettings;

namespace RentaZo.Project.PackageImport.Wizard.ConfirmPackage.SDL
{
    internal interface ISDLConfigurationControl
    {
        FilterConfiguration ShowConfigurationForm(DocumentConverterConfigurationBase docConverterConfig, string serverUrl);
    }
}
