using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using Xunit;

namespace RentaZo.Tests
{
    public class CompositeConfigPageTests
    {
        private class SubPage : ConfigPageBase2
        {
            private readonly bool valid;
            public SubPage(bool valid) { this.valid = valid; }
            public override bool IsValid => valid;
        }

        private class Composite : CompositeConfigPage
        {
            public Composite(params IConfigPage2[] pages) { foreach (var page in pages) addPage(page); }
        }

        // A settings page made of two pages (as the TM settings and user information page is), one of which holds invalid
        // input: the page is invalid, so the settings dialog's Apply stops at it instead of applying it.
        [Fact]
        public void OneInvalidSubPage_MakesThePageInvalid()
        {
            using (var valid = new SubPage(true))
            using (var invalid = new SubPage(false))
            using (var page = new Composite(valid, invalid))
                Assert.False(page.IsValid);
        }
    }
}
