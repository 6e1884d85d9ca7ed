using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Application;
using Xunit;

namespace RentaZo.Tests
{
    public class ActivationHandlerTests
    {
        [Fact]
        public void WithNoSerialStored_FunctionsAreNotActivated()
        {
            ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(ProductGroups.prgRentaZo));
            Assert.False(ActivationHandler.IsSerialStored());
            Assert.Throws<NotActivatedException>(() => AuthCodeHandler.CheckAuthCode(1));
        }
    }
}
