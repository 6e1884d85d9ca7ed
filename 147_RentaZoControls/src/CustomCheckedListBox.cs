/*
 * Checked list box that reports each item three pixels taller than the height it stores.
 */
using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls
{
	[NonLocalized]
	public class CustomCheckedListBox : CheckedListBox
	{
		public override int ItemHeight
		{
			get
			{
				return base.ItemHeight + 3;
			}
			set
			{
				base.ItemHeight = value;
			}
		}
	}
}
