using RentaZo.Activator.Common;
using RentaZo.ActivatorGUI;
using RentaZo.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class ActivatorGUITests
    {
        [Fact]
        public void UnactivatedCopyShowsNoEditionAndNoLicence()
        {
            // No serial is stored: the activation window shows the unknown edition, never a paid one.
            var activator = new RentaZo.Activator.Activator(ProductGroups.prgRentaZo);
            Assert.False(activator.IsSerialStored());
            Assert.Empty(activator.GetValidLicenses() ?? new LicenseInfo[0]);
            Edition edition = activator.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
            string shown = RentaZoEditionTranslator.GetEditionString(edition);
            Assert.Equal(RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Unknown"), shown);
            Assert.NotEqual(RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Corporate"), shown);
            Assert.NotEqual(1, activator.GetAuthCode(0));
            // Nor does a server project give it a licence: one is required, and the request is refused.
            Assert.True(ClientCALManager.Instance.ShouldRequireProjectCALLicense());
            Assert.False(ClientCALManager.Instance.GetProjectCALLicense("http://127.0.0.1:1", System.Guid.NewGuid()).Success);
            Assert.False(RentaZo.Controls.Application.ActivationChecker.EditionIsStrongEnough(e => e != null));
        }
    }
}
