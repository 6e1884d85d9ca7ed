using System;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectHeavyResourceListTests
    {
        // A project's termbases for one target language, read from the project with the rank the project gives each (the
        // one ranked 2 read first) and read back by the termbase list to compare the languages' rankings: each keeps its rank.
        [Fact]
        public void FirstResourceOfALanguageKeepsItsRank()
        {
            var list = new ProjectHeavyResourceList();
            Guid second = Guid.NewGuid(), first = Guid.NewGuid();
            list.AddResource("ger", second, ResourceType.Local, 2);
            list.AddResource("ger", first, ResourceType.Local, 1);
            Assert.Equal(new[] { 2, 1 }, list.GetResourceList("ger").Select(r => r.Rank).ToArray());
        }
    }
}
