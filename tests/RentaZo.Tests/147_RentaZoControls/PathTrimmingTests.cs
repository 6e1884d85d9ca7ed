using RentaZo.Controls;
using Xunit;

namespace RentaZo.Tests
{
    public class PathTrimmingTests
    {
        // A folder path (ending in a separator) in a label too narrow even for "...\": the label shows "..." instead of
        // failing while it paints.
        [Fact]
        public void FolderPathInNarrowSpaceBecomesEllipsis()
        {
            Assert.Equal("...", PathTrimming.GetTrimmedPath("/home/anna/Projects/", 3, text => text.Length));
        }
    }
}
