using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// Picks one of a server term base's filters (held by no part; written from its caller, TBResourceControl, which
	/// offers the filters when a term base is added to a project). OK needs a filter chosen.
	/// </summary>
	public class SelectTBFilterForm : Form
	{
		private readonly ListBox lbFilters = new ListBox { Name = "lbFilters", DisplayMember = "Name" };

		public SelectTBFilterForm(TBFilterInfo[] filters)
		{
			lbFilters.Items.AddRange(filters);
			Button btnOK = DialogButtons.Add(this, lbFilters);
			btnOK.Enabled = false;
			lbFilters.SelectedIndexChanged += (s, e) => btnOK.Enabled = lbFilters.SelectedItem != null;
			lbFilters.DoubleClick += (s, e) => { if (lbFilters.SelectedItem != null) DialogResult = DialogResult.OK; };
			if (filters.Length > 0)
			{
				lbFilters.SelectedIndex = 0;
			}
			Name = "SelectTBFilterForm";
			Text = "Select filter";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public TBFilterInfo GetSelectedFilter()
		{
			return lbFilters.SelectedItem as TBFilterInfo;
		}
	}
}
