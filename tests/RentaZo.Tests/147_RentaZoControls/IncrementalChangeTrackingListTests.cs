using System.Collections.Generic;
using RentaZo.Controls.ResFx;
using Xunit;

namespace RentaZo.Tests
{
    public class IncrementalChangeTrackingListTests
    {
        // A row inserted and then removed again leaves no change: it is no delete of a starting row.
        [Fact]
        public void InsertedThenRemovedRow_LeavesNoChange()
        {
            var list = new IncrementalChangeTrackingList<string>(new List<string> { "a" });
            list.Insert(0, "b");
            list.Remove("b");
            Assert.Empty(list.DeleteList);
            Assert.Empty(list.NewList);
        }
    }
}
