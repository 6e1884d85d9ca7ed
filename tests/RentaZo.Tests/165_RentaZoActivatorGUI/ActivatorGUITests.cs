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
        }
    }
}
