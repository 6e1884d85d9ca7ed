using System.Collections.Generic;
using RentaZo.Controls.WPF;
using Xunit;

namespace RentaZo.Tests
{
    public class HierarchicalListViewFolderIdentifierTests
    {
        // A folder is the same folder whatever the case of its path and language code, also as a key of a set.
        [Fact]
        public void FolderDifferingOnlyInCaseIsFoundInASet()
        {
            var folders = new HashSet<HierarchicalListViewFolderIdentifier> { new HierarchicalListViewFolderIdentifier(@"Manuals\Setup", "ger") };

            Assert.True(folders.Contains(new HierarchicalListViewFolderIdentifier(@"manuals\SETUP", "GER")));
        }
    }
}
