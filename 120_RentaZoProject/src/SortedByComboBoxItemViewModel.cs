/*
 * One sort option in the order-by combo box: it holds a column, its localized label and the
 * current arrow direction, and calls back into the owning list's sort when clicked.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
	public class SortedByComboBoxItemViewModel : ViewModelBase
	{
		private readonly string name;
		private readonly SortColumn sortColumn;
		private readonly SortDelegate sort;
		private SortDirection sortDirection;

		public RelayCommand MouseUpCommand { get; private set; }		
		public string Name { get { return this.name; } }
		public SortColumn SortColumn { get { return this.sortColumn; } }
		public SortDirection SortDirection
		{
			get { return this.sortDirection; }
			set
			{
				this.sortDirection = value;
				RaisePropertyChanged("SortDirection");
			}
		}
		
		public SortedByComboBoxItemViewModel(SortColumn sortColumn, SortDirection sortDirection, SortDelegate sort)
		{
			this.sortColumn = sortColumn;
			this.sort = sort;
			this.sortDirection = sortDirection;

			// Labels come from one resource key per column; an unlisted column leaves the name
			// null.
			switch (sortColumn)
			{
				case SortColumn.Name:
					this.name = RentaZoResourceManager.Instance.GetTrickyString("OnlineProjectsForUserView.OrderBy.Name");
					break;
				case SortColumn.CreationTime:
					this.name = RentaZoResourceManager.Instance.GetTrickyString("OnlineProjectsForUserView.OrderBy.CreationTime");
					break;
				case SortColumn.Deadline:
					this.name = RentaZoResourceManager.Instance.GetTrickyString("OnlineProjectsForUserView.OrderBy.Deadline");
					break;
				default:
					break;
			}

			this.MouseUpCommand = new RelayCommand(this.mouseUpExecute, this.mouseUpCanExecute);
		}

		private void mouseUpExecute()
		{
			// A click only flips an item that is already sorted and then re-sorts; an item at None
			// does nothing here, since choosing it goes through the owner's OrderBy setter.
			if (this.sortDirection == SortDirection.Ascending)
			{
				this.SortDirection = SortDirection.Descending;
				this.sort();
			}
			else if (this.sortDirection == SortDirection.Descending)
			{
				this.SortDirection = SortDirection.Ascending;
				this.sort();
			}
		}

		private bool mouseUpCanExecute()
		{
			return true;
		}
	}
}
