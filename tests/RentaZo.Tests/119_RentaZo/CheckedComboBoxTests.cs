using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Utils.Gui.CommonControls;
using Xunit;

namespace RentaZo.Tests
{
	public class CheckedComboBoxTests
	{
		[Fact]
		public void CheckingItemsRaisesItemCheckAndShowsTheCheckedItems()
		{
			using (var box = new CheckedComboBox { EmptyText = "none", CanUnselectAllItems = false })
			{
				box.Items.AddRange(new object[] { "Mon", "Tue", "Wed" });
				var seen = new List<int>();
				box.ItemCheck += (s, e) => { Assert.Same(box, s); seen.Add(e.Index); };
				box.SetItemChecked(2, true);
				box.SetItemChecked(0, true);
				Assert.Equal("Mon, Wed", box.Text);
				Assert.Equal(new[] { 0, 2 }, box.CheckedIndices.Cast<int>());
				box.SetItemChecked(0, false);
				box.SetItemChecked(2, false); // the last checked item stays checked
				Assert.Equal("Wed", box.Text);
				Assert.Equal(new[] { 2, 0, 0, 2 }, seen);
			}
		}
	}
}
