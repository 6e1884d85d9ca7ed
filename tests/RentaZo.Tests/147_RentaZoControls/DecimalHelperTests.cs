using RentaZo.Controls.WPF.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class DecimalHelperTests
    {
        // A negative whole number has no decimal separator, so its zeros stay: minus one hundred is not shown as minus one.
        [Fact]
        public void NegativeWholeNumber_KeepsItsZeros()
        {
            Assert.Equal((-100m).ToString(), DecimalHelper.ToStringWithoutLeadingZeros(-100m));
        }
    }
}
