/*
 * Hosts the SDL settings panel and opens the document converter configuration form on request,
 * turning the user's choice into a FilterConfiguration that holds the converter configuration and
 * metadata about where it came from.
 */
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.PackageImport.Models.ImportSettings;

namespace RentaZo.Project.PackageImport.Wizard.ConfirmPackage.SDL
{
    internal partial class SDLConfigurationControl : System.Windows.Controls.UserControl, ISDLConfigurationControl
    {
        public SDLConfigurationControl()
        {
            InitializeComponent();
            
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }

        public FilterConfiguration ShowConfigurationForm(DocumentConverterConfigurationBase docConverterConfig, string serverUrl)
        {
            var repository = new ImportConfigRepository(serverUrl, docConverterConfig);

            // The WinForms form is modal and is disposed when the block ends; any outcome other
            // than OK returns null, which the SDL configuration model treats as no change.
            using (var form = new DocConverterConfigForm(null, null, repository, null, true))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                ImportMetaData metadata;
                // Default and custom configurations carry only their kind, with Default winning if
                // both flags are set; any other choice is a stored resource, recorded by its guid,
                // name, description and URL.
                if (form.Config.IsCustom || form.Config.IsDefault)
                {
                    metadata = new ImportMetaData(
                        form.Config.IsDefault ? MetaDataType.Default : MetaDataType.Custom, 
                        null);
                }
                else
                {
                    metadata = new ImportMetaData(
                        form.Config.ResourceInfo.Guid, 
                        form.Config.Name,
                        form.Config.ResourceInfo.Description,
                        form.Config.ResourceInfo.Url);
                }

                return new FilterConfiguration(form.Config.Config, metadata);
            }
        }
    }
}
