/*
 * Maintains the list of server projects a user can check out, building one OnlineProjectViewModel
 * per project in Update and sharing the open, checkout and path-change delegates with each.
 * Sorting is driven by three combo box items, one per column; choosing an item through OrderBy or
 * clicking the current item replaces Projects with a newly sorted collection and stores the column
 * and direction in user settings. Filtering is delayed by a timer and works by toggling each
 * item's IsVisible rather than removing items. Update must run before filtering, sorting or key
 * handling, since Projects stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows.Input;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project
{
	public class OnlineProjectsForUserViewModel : ViewModelBase
	{
		private readonly OpenExistingLocalCopyDelegate openExistingLocalCopy;
		private readonly CheckoutOnlineProjectDelegate checkoutOnlineProject;
		private readonly ChangeProjectPathDelegate changeProjectPath;
		private OnlineProjectViewModel selectedProject;
		private SortedByComboBoxItemViewModel orderBy;
		private string filter;
		/// <summary>
		/// A 300 ms timer restarted by every Filter change, so filtering waits until typing pauses.
		/// </summary>
		private readonly Timer filterTimer;

		public ObservableCollection<OnlineProjectViewModel> Projects { get; private set; }
		public RelayCommand<KeyEventArgs> PreviewKeyDownCommand { get; private set; }
		public ObservableCollection<SortedByComboBoxItemViewModel> OrderByItems { get; private set; }
		public OnlineProjectViewModel SelectedProject
		{
			get { return this.selectedProject; }
			set
			{
				this.selectedProject = value;
				RaisePropertyChanged("SelectedProject");
			}
		}
		public SortedByComboBoxItemViewModel OrderBy
		{
			get { return orderBy; }
			set
			{
				// Switching to another column clears the old item's arrow; re-selecting the same
				// item keeps its state so the switch below can flip it.
				if (this.orderBy != null && this.orderBy != value)
				{
					this.orderBy.SortDirection = SortDirection.None;
				}
				// Cycles the chosen item: None becomes Ascending, Ascending becomes Descending and
				// Descending becomes Ascending, so repeated selection toggles the order.
				switch (value.SortDirection)
				{
					case SortDirection.None:
						value.SortDirection = SortDirection.Ascending;
						break;
					case SortDirection.Ascending:
						value.SortDirection = SortDirection.Descending;
						break;
					case SortDirection.Descending:
						value.SortDirection = SortDirection.Ascending;
						break;
				}
				this.orderBy = value;
				RaisePropertyChanged("OrderBy");
				this.Sort();
			}
		}
		public string Filter
		{
			get { return this.filter; }
			set
			{
				this.filter = value;
				this.filterTimer.Stop();
				this.filterTimer.Start();
			}
		}
		public bool IsInitialized
		{
			// Projects is only assigned in Update, so null here means no project list has been
			// loaded yet.
			get { return this.Projects != null; }
		}

		public OnlineProjectsForUserViewModel(OpenExistingLocalCopyDelegate openExistingLocalCopy, CheckoutOnlineProjectDelegate checkoutOnlineProject, ChangeProjectPathDelegate changeProjectPath)
		{
			this.openExistingLocalCopy = openExistingLocalCopy;
			this.checkoutOnlineProject = checkoutOnlineProject;
			this.changeProjectPath = changeProjectPath;
			this.filter = null;

			this.filterTimer = new Timer(300);
			this.filterTimer.Elapsed += new ElapsedEventHandler(this.FilterTimer_Elapsed);

			this.PreviewKeyDownCommand = new RelayCommand<KeyEventArgs>(this.PreviewKeyDownExecute, this.PreviewKeyDownCanExecute);
		}

		public void Update(string serverUrl, IEnumerable<ServerProjectInfoForCheckout> projectInfos, string userName, LocalCopyCreator localCopyCreator, UserPackageWorkflowType userPackageWorkflowType, bool readOnlyCheckOut = false)
		{
			// A new collection replaces the old one, so earlier items and their filter visibility
			// are dropped.
			Projects = new ObservableCollection<OnlineProjectViewModel>();
			foreach (ServerProjectInfoForCheckout projectInfo in projectInfos)
			{
				Projects.Add(new OnlineProjectViewModel(serverUrl, projectInfo, userName, localCopyCreator, userPackageWorkflowType, this.openExistingLocalCopy, this.checkoutOnlineProject, this.changeProjectPath, readOnlyCheckOut));
			}

			OrderByItems = new ObservableCollection<SortedByComboBoxItemViewModel>();

			// The stored direction is inverted because assigning OrderBy below flips it once more:
			// a saved Ascending creates the item as Descending, which the setter turns back into
			// Ascending.
			SortDirection direction = UserApplicationData.Instance.SortDirectionForCheckoutOnlineProject == ListSortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;

			// Only the saved column's item starts with a direction; the others start at None. Any
			// other saved index, including the -1 that Sort stores for an unmatched column, falls
			// back to name, which the setter turns from None into Ascending.
			if (UserApplicationData.Instance.SortColumnIndexForCheckoutOnlineProject == 0)
			{
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.Name, direction, this.Sort));
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.CreationTime, SortDirection.None, this.Sort));
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.Deadline, SortDirection.None, this.Sort));
				this.OrderBy = this.OrderByItems[0];
			}
			else if (UserApplicationData.Instance.SortColumnIndexForCheckoutOnlineProject == 1)
			{
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.Name, SortDirection.None, this.Sort));
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.CreationTime, direction, this.Sort));
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.Deadline, SortDirection.None, this.Sort));
				this.OrderBy = this.OrderByItems[1];
			}
			else if (UserApplicationData.Instance.SortColumnIndexForCheckoutOnlineProject == 2)
			{
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.Name, SortDirection.None, this.Sort));
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.CreationTime, SortDirection.None, this.Sort));
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.Deadline, direction, this.Sort));
				this.OrderBy = this.OrderByItems[2];
			}
			else
			{
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.Name, SortDirection.None, this.Sort));
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.CreationTime, SortDirection.None, this.Sort));
				this.OrderByItems.Add(new SortedByComboBoxItemViewModel(SortColumn.Deadline, SortDirection.None, this.Sort));
				this.OrderBy = this.OrderByItems[0];
			}
			// An empty name refreshes every binding, including the newly created OrderByItems
			// collection.
			RaisePropertyChanged(string.Empty);
		}

		public void SelectProject(Guid projectGuid)
		{
			if (Projects != null)
			{
				// SingleOrDefault yields null when no project has the guid, clearing the
				// selection, and throws if two projects share it.
				this.SelectedProject = Projects.SingleOrDefault(p => p.ProjectGuid.Equals(projectGuid));
			}

		}

		private void FilterTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			foreach (OnlineProjectViewModel item in this.Projects)
			{
				// Case-insensitive substring match on name or description; a null or empty filter
				// shows every project.
				item.IsVisible = (string.IsNullOrEmpty(this.filter) || item.Name.ToLower().Contains(this.filter.ToLower())) || item.Description.ToLower().Contains(this.filter.ToLower());
			}
			RaisePropertyChanged("Projects");
		}

		private void Sort()
		{
			int sortColumn = -1;

			switch (this.orderBy.SortColumn)
			{
				case SortColumn.Name:
					// Any direction other than Ascending, including None, sorts descending.
					if (this.orderBy.SortDirection == SortDirection.Ascending)
					{
						// Each branch builds a new sorted collection rather than reordering in
						// place, so the "Projects" notification at the end is what updates the
						// list.
						this.Projects = new ObservableCollection<OnlineProjectViewModel>(this.Projects.OrderBy(p => p.Name));
					}
					else
					{
						this.Projects = new ObservableCollection<OnlineProjectViewModel>(this.Projects.OrderByDescending(p => p.Name));
					}
					sortColumn = 0;
					break;
				case SortColumn.CreationTime:
					if (this.orderBy.SortDirection == SortDirection.Ascending)
					{
						this.Projects = new ObservableCollection<OnlineProjectViewModel>(this.Projects.OrderBy(p => p.CreationTime));
					}
					else
					{
						this.Projects = new ObservableCollection<OnlineProjectViewModel>(this.Projects.OrderByDescending(p => p.CreationTime));
					}
					sortColumn = 1;
					break;
				case SortColumn.Deadline:
					if (this.orderBy.SortDirection == SortDirection.Ascending)
					{
						this.Projects = new ObservableCollection<OnlineProjectViewModel>(this.Projects.OrderBy(p => p.Deadline));
					}
					else
					{
						this.Projects = new ObservableCollection<OnlineProjectViewModel>(this.Projects.OrderByDescending(p => p.Deadline));
					}
					sortColumn = 2;
					break;
				default:
					break;
			}
			// Persists the choice for the next Update: column index 0, 1 or 2, or -1 if the column
			// was not matched.
			UserApplicationData.Instance.SortColumnIndexForCheckoutOnlineProject = sortColumn;
			UserApplicationData.Instance.SortDirectionForCheckoutOnlineProject = (this.orderBy.SortDirection == SortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
			RaisePropertyChanged("Projects");
		}

		private void PreviewKeyDownExecute(KeyEventArgs e)
		{
			// Marks Up on the first visible project and Down on the last visible one as handled,
			// so arrow keys do not move past the ends of the filtered list; hidden projects are
			// ignored when finding the ends.
			if ((e.Key == Key.Up && this.Projects.Where(p => p.IsVisible).ToList().IndexOf(this.selectedProject) == 0)
				|| (e.Key == Key.Down && this.Projects.Where(p => p.IsVisible).ToList().IndexOf(this.selectedProject) == (this.Projects.Count(p => p.IsVisible) - 1)))
			{
				e.Handled = true;
			}
		}

		private bool PreviewKeyDownCanExecute(KeyEventArgs e)
		{
			return true;
		}

		internal void SetLinkVisibility(bool showCheckoutIfPoss, bool showOpenIfPoss, bool showDownloadIfPoss)
		{
			// Only the currently selected project is changed; with no selection the call has no
			// effect.
			if (selectedProject != null)
			{
				selectedProject.ShowCheckoutLink = showCheckoutIfPoss;
				selectedProject.ShowOpenLink = showOpenIfPoss;
				selectedProject.ShowDownloadLink = showDownloadIfPoss;
			}
		}
	}
}
