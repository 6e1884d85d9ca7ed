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
            // No serial is stored: no edition is active (the start-up's activation check refuses), and the activation window shows none.
            var activator = new RentaZo.Activator.Activator(ProductGroups.prgRentaZo);
            Assert.False(activator.IsSerialStored());
            Assert.Empty(activator.GetValidLicenses() ?? new LicenseInfo[0]);
            Edition edition = activator.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
            Assert.Null(edition);
            string shown = RentaZoEditionTranslator.GetEditionString(edition);
            Assert.Equal(RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.None"), shown);
            Assert.NotEqual(RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Corporate"), shown);
            Assert.NotEqual(1, activator.GetAuthCode(0));
        }
    }
}
