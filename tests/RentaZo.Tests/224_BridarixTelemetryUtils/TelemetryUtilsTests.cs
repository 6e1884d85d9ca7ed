using System;
using System.Linq;
using Bridarix.Telemetry.Utils;
using Xunit;

namespace RentaZo.Tests
{
    public class TelemetryUtilsTests
    {
        [Fact]
        public void BatchAndHashRules()
        {
            Assert.Equal(new[] { 3, 3, 1 }, Enumerable.Range(0, 7).Batch(3).Select(b => b.Count()));
            Assert.Equal(new[] { 6 }, Enumerable.Range(0, 7).Batch(3).Last());
            Assert.Equal("unknown", HashHelper.ComputeHash(Guid.Empty));
            Assert.Equal(HashHelper.ComputeHash(Guid.Empty.ToString()), HashHelper.ComputeHash(Guid.Empty, allowEmpty: true));
        }
    }
}
