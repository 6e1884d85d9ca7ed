/*
 * Lets the user set up a package import by binding two checkboxes to the import flags of a
 * ServerSDLPackageImportController and by offering a dialog to change the SDLXLIFF filter
 * configuration. Initialize must run after construction and before any user interaction, because
 * every handler writes through ctrlr, which is set only there. Initialize sets both flags to true,
 * looks up the SDLXLIFF filter and stores its default configuration for the package path. It
 * throws ApplicationException if the filter cannot be found.
 */
using System;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Project.ServerProject.SDLPackage;
using RentaZo.DocConverterFramework;
using RentaZo.Common.Framework;
using RentaZo.Controls;
using RentaZo.TranslationMemory.GUI;
using RentaZo.DocConverterConfiguration;

namespace RentaZo.Project.ServerProject.SDLPackage
{
    public partial class SDLPackageImportControl : UserControl
    {
        public SDLPackageImportControl()
        {            
            InitializeComponent();
            // Localization runs after InitializeComponent so that the controls whose texts it sets
            // already exist.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        public void Initialize(ServerSDLPackageImportController sdlCtrlr)
        {
            this.ctrlr = sdlCtrlr;
            // ctrlr is assigned first because this change fires cbImportTM_CheckedChanged, which
            // writes ctrlr.ImportTM. The designer leaves cbImportTM unchecked, so the event does
            // fire here.
            cbImportTM.Checked = true;
            // cbImportTB is already checked by the designer, so setting it to true fires no event,
            // and ImportTBs has to be set directly.
            ctrlr.ImportTBs = cbImportTB.Checked = true;
            this.sdlxliffDocConverter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter", null);
            if (this.sdlxliffDocConverter == null)
            {
                throw new ApplicationException("Cannot find SDLXLIFF filter.");
            }
            this.ctrlr.SetConfigAndImportMetaData(this.sdlxliffDocConverter.GetDefaultConfiguration(sdlCtrlr.SdlppxPath, null), new ImportMetaData(MetaDataType.Default, null));
        }
        private void cbImportTM_CheckedChanged(object sender, EventArgs e)
        {
            ctrlr.ImportTM = cbImportTM.Checked;
        }
        private void llConverterConfig_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The dialog is seeded with the controller's current Config through a repository for
            // the server selected in the main window. Cancelling leaves the controller unchanged.
            using (DocConverterConfigForm f = new DocConverterConfigForm(
                null,
                null,
                new ImportConfigRepository(GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow, ctrlr.Config),
                null,
                true))
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // A custom or default configuration is recorded by metadata type only. A named
                    // stored configuration instead passes its Guid, name, description and URL as
                    // metadata.
                    if (f.Config.IsCustom || f.Config.IsDefault)
                    {
                        ctrlr.SetConfigAndImportMetaData(f.Config.Config, new ImportMetaData(f.Config.IsDefault ? MetaDataType.Default : MetaDataType.Custom, null));
                    }
                    else
                    {
                        ctrlr.SetConfigAndImportMetaData(
                            f.Config.Config,
                            new ImportMetaData(
                                f.Config.ResourceInfo.Guid,
                                f.Config.Name,
                                f.Config.ResourceInfo.Description,
                                f.Config.ResourceInfo.Url));
                    }
                }
            }
        }

        private void cbImportTB_CheckedChanged(object sender, EventArgs e)
        {
            ctrlr.ImportTBs = cbImportTB.Checked;
        }

    }
}
