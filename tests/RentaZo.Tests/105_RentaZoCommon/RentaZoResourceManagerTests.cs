using RentaZo.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class RentaZoResourceManagerTests
    {
        [Fact]
        public void StringsComeFromRentaZoResourcesAndMissingKeysGiveTheirName()
        {
            ProgramStart.Resources();
            var rm = RentaZoResourceManager.Instance;
            Assert.Equal("Yes", rm.GetYesNo(true));
            Assert.Equal("The field 'Local' is empty.", rm.GetFieldEmptyString("Common.Local"));
            Assert.Equal("No.Such.Key", rm.GetString("No.Such.Key"));
        }
    }
}
