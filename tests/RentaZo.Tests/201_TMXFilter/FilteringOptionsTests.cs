using System;
using RentaZo.DocConverters.TMXFilter;
using Xunit;

namespace RentaZo.Tests
{
    public class FilteringOptionsTests
    {
        [Fact]
        public void NewOptionsTakeWhiteListEntriesWithNoDateFilter()
        {
            var o = new FilteringOptions();
            o.ClientWhiteList.Add("ACME");
            Assert.Equal(new[] { "ACME" }, o.ClientWhiteList);
            Assert.Empty(o.ChangedByWhiteList);
            Assert.Empty(o.DomainWhiteList);
            Assert.Empty(o.ProjectWhiteList);
            Assert.Empty(o.SubjectWhiteList);
            Assert.Equal(DateTime.MinValue, o.Date);
        }
    }
}
