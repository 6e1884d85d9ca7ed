/*
 * Holds the filter settings of a user availability calendar and turns them into a predicate over
 * UserAvailabilityDataContext rows. It also defines the option items shown in multi-select filter
 * lists, a comparer that sorts the "all" option first, and two read-only data carriers for a
 * user's tasks and their progress and size. Each notifying setter raises PropertyChanged only when
 * the new value differs from the stored one. The delegate from GetUserFilter reads the properties
 * each time it runs, so filter changes made after it is built still take effect.
 */
#region using ======================================================
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using RentaZoForms = RentaZo.Controls;
using System.Linq;
using RentaZo.Controls.EditBox;
using moQCtrl = RentaZo.Controls;
using MQCtrl = RentaZo.Controls;
using RentaZo.Controls;
using RentaZo.Utils;
#endregion

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.FilterControl
{
	#region Entire Class ===================
	/// <summary>
	/// View model for the availability calendar filter control
	/// </summary>
	public class FilterControlViewModel : INotifyPropertyChanged
	{
		// --------------------------------------------------------------------------------
		#region string userNameFilter
		private string _userNameFilter = string.Empty;
		/// <summary>
		/// Free text matched against a user's login or full name; an empty string turns name
		/// filtering off.
		/// </summary>
		public string UserNameFilter
		{
			get { return _userNameFilter; }
			set
			{
				if (_userNameFilter != value)
				{
					_userNameFilter = value;
					OnPropertyChanged("UserNameFilter");
				}
			}
		}
		#endregion string userNameFilter
		// --------------------------------------------------------------------------------
		#region bool listOnlyOverloadedUsers
		private bool _listOnlyOverloadedUsers;
		/// <summary>
		/// When true, the predicate keeps only users whose IsOverloaded() returns true.
		/// </summary>
		public bool ListOnlyOverloadedUsers
		{
			get { return _listOnlyOverloadedUsers; }
			set
			{
				if (_listOnlyOverloadedUsers != value)
				{
					_listOnlyOverloadedUsers = value;
					OnPropertyChanged("ListOnlyOverloadedUsers");
				}
			}
		}
		#endregion bool listOnlyOverloadedUsers
		// --------------------------------------------------------------------------------
		public List<MultiSelectFilterViewModel> SourceLanguages { get; set; }
		// --------------------------------------------------------------------------------
		#region List<string> _selectedSourceLangs
		private List<string> _selectedSourceLangs;
		/// <summary>
		/// List setters compare references, so adding or removing items in the current list raises
		/// no notification. Assigning a new list raises one even when its contents are the same.
		/// </summary>
		public List<string> SelectedSourceLangs
		{
			get { return _selectedSourceLangs; }
			set
			{
				if (_selectedSourceLangs != value)
				{
					_selectedSourceLangs = value;
					OnPropertyChanged("SelectedSourceLangs");
				}
			}
		}
		#endregion List<string> _selectedSourceLangs
		// --------------------------------------------------------------------------------
		public List<MultiSelectFilterViewModel> TargetLanguages { get; set; }
		// --------------------------------------------------------------------------------
		#region List<string> _selectedTargetLangs
		private List<string> _selectedTargetLangs;
		public List<string> SelectedTargetLangs
		{
			get { return _selectedTargetLangs; }
			set
			{
				if (_selectedTargetLangs != value)
				{
					_selectedTargetLangs = value;
					OnPropertyChanged("SelectedTargetLangs");
				}
			}
		}
		#endregion List<string> _selectedTargetLangs
		// --------------------------------------------------------------------------------
		public List<MultiSelectFilterViewModel> Groups { get; set; }
		// --------------------------------------------------------------------------------
		#region string _groupFilter
		private string _groupFilter = string.Empty;
		/// <summary>
		/// Search text held for the group list; GetUserFilter does not read it, only
		/// SelectedGroups.
		/// </summary>
		public string GroupsSearchText
		{
			get { return _groupFilter; }
			set
			{
				if (value == _groupFilter)
				{
					return;
				}

				_groupFilter = value;
				OnPropertyChanged("GroupsSearchText");
			}
		}
		#endregion string _groupFilter
		// --------------------------------------------------------------------------------
		#region List<Guid> _selectedGroups
		private List<Guid> _selectedGroups;
		/// <summary>
		/// Group ids a user must share at least one of; a null or empty list means no group
		/// restriction.
		/// </summary>
		public List<Guid> SelectedGroups
		{
			get { return _selectedGroups; }
			set
			{
				if (_selectedGroups != value)
				{
					_selectedGroups = value;
					OnPropertyChanged("SelectedGroups");
				}
			}
		}
		#endregion List<Guid> _selectedGroups
		// --------------------------------------------------------------------------------
		#region DateTime endDate
		private DateTime _endDate;
		/// <summary>
		/// The setter stores any value and does not check it against MinEndDate or MaxEndDate.
		/// </summary>
		public DateTime EndDate
		{
			get { return _endDate; }
			set
			{
				if (_endDate != value)
				{
					_endDate = value;
					OnPropertyChanged("EndDate");
				}
			}
		}

		/// <summary>
		/// MinEndDate and MaxEndDate are set only in the constructor and stay fixed for the life of
		/// the instance.
		/// </summary>
		public DateTime MinEndDate { get; private set; }
		public DateTime MaxEndDate { get; private set; }
		#endregion DateTime
		// --------------------------------------------------------------------------------
		public FilterControlViewModel(DateTime startDate)
		{
			// The end date starts at its earliest allowed value. For a start date on day 0,
			// EndDate and MinEndDate are day 13 and MaxEndDate is day 299, which allows a span of
			// 14 to 300 calendar days.
			_endDate = MinEndDate = startDate.AddDays(13);
			MaxEndDate = startDate.AddDays(299);
		}
		// --------------------------------------------------------------------------------
		public Func<UserAvailabilityDataContext, bool> GetUserFilter()
		{
			// The lambda captures this instance rather than copies of the values, so it reflects
			// whatever the properties hold when it is invoked.
			return dc =>
			{
				// Apply user name filter
				if (!string.IsNullOrEmpty(UserNameFilter))
				{
					// A user is rejected only when the text is found in neither field. With the
					// filter "abc", the login "xABCy" matches because the comparison ignores case.
					// A null or empty full name counts as a miss.
					if (
						// Search in user login
						dc.UserName.IndexOf(UserNameFilter, StringComparison.OrdinalIgnoreCase) < 0 &&
						// Search in full name
						(string.IsNullOrEmpty(dc.FullName) || dc.FullName.IndexOf(UserNameFilter, StringComparison.OrdinalIgnoreCase) < 0)
					)
					{
						return false;
					}
				}
				// When only overloaded users are to be listed
				if ((ListOnlyOverloadedUsers && !dc.IsOverloaded()))
				{
					// Checks run in a fixed order and stop at the first failure, so IsOverloaded()
					// is only called for users who passed the name check.
					return false;
				}
				// Apply source language filter
				if (SelectedSourceLangs != null && SelectedSourceLangs.Count > 0)
				{
					// Intersect uses default string equality, which is ordinal and case-sensitive.
					// A selection of "de" therefore does not match a user language "DE". A user
					// whose language list is null is rejected whenever any language is selected.
					if (dc.SourceLanguages == null ||
						!dc.SourceLanguages.Intersect(SelectedSourceLangs).Any())
					{
						return false; // no source language matches
					}
				}
				// Apply target language filter
				if (SelectedTargetLangs != null && SelectedTargetLangs.Count > 0)
				{
					// Works like the source language check but on the user's target languages: a
					// null or empty selection lets every user through.
					if (dc.TargetLanguages == null ||
						!dc.TargetLanguages.Intersect(SelectedTargetLangs).Any())
					{
						return false; // no target language matches
					}
				}
				// Apply group filter
				if (SelectedGroups != null && SelectedGroups.Count > 0)
				{
					// Guids are compared by value. One shared group id is enough to keep the user.
					if (dc.Groups == null ||
						!dc.Groups.Intersect(SelectedGroups).Any())
					{
						return false; // no group matches
					}
				}
				// Reached only when every active criterion passed; with all filters empty or off,
				// every user is kept.
				return true;
			};
		}
		// --------------------------------------------------------------------------------
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The setters in this class pass the property name explicitly, so CallerMemberName fills
		/// the name only when the method is called without an argument.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		// --------------------------------------------------------------------------------
	}
	#endregion Entire Class ===================

	/// <summary>
	/// One entry in a multi-select filter list, pairing the shown text with the key that identifies
	/// it. Of its members, only IsHidden raises change notifications.
	/// </summary>
	public class MultiSelectFilterViewModel : INotifyPropertyChanged
	{
		private bool _isHidden;

		// --------------------------------------------------------------------------------
		public MultiSelectFilterViewModel(string displayName, string key, bool allSelector)
		{
			DisplayName = displayName;
			Key = key;
			AllSelector = allSelector;
			// The "all" entry starts checked and ordinary entries start unchecked.
			IsSelected = AllSelector;
			// _isHidden is already false here, so the setter returns early and raises no event.
			IsHidden = false;
		}

		// --------------------------------------------------------------------------------
		public string DisplayName { get; set; }

		// --------------------------------------------------------------------------------
		public string Key { get; set; }

		// --------------------------------------------------------------------------------
		public bool AllSelector { get; set; }

		// --------------------------------------------------------------------------------
		public bool IsSelected { get; set; }

		// --------------------------------------------------------------------------------
		public bool IsHidden
		{
			get { return _isHidden; }
			set
			{
				// Returning early on an equal value keeps bound views from being told about
				// changes that did not happen.
				if (_isHidden == value)
				{
					return;
				}

				_isHidden = value;
				OnPropertyChanged("IsHidden");
			}
		}

		// --------------------------------------------------------------------------------
		public event PropertyChangedEventHandler PropertyChanged;

		// --------------------------------------------------------------------------------
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// Orders filter entries so that entries with AllSelector come first and the rest follow by
	/// DisplayName. For example, [B, All, A] sorts to [All, A, B].
	/// </summary>
	public class MultiSelectFilterViewModelComparison : IComparer<MultiSelectFilterViewModel>
	{
		// --------------------------------------------------------------------------------
		public int Compare(MultiSelectFilterViewModel x, MultiSelectFilterViewModel y)
		{
			if (x.AllSelector)
			{
				// Two "all" entries compare equal, so their relative order is left to the sort
				// algorithm.
				return y.AllSelector ? 0 : -1;
			}

			if (y.AllSelector)
			{
				return 1;
			}

			// string.CompareTo uses culture-sensitive comparison under the current culture, so the
			// order of names can differ between locales.
			return x.DisplayName.CompareTo(y.DisplayName);
		}
	}
}

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data
{
	#region Entire Class ===================
	/// <summary>
	/// Read-only pair of a task's progress and size, set once in the constructor.
	/// </summary>
	public class UserTaskProgressAndSize
	{
		// --------------------------------------------------------------------------------
		#region int Progress { get; private set; }
		public int Progress { get; private set; }
		#endregion int Progress
		// --------------------------------------------------------------------------------
		#region double Size { get; private set; }
		public double Size { get; private set; }
		#endregion double Size
		// --------------------------------------------------------------------------------
		#region // C0NSTRUCT0R
		public UserTaskProgressAndSize(int progress, double size)
		{
			Progress = progress;
			// Negative sizes are clamped to zero: -5 becomes 0, while 3.5 stays 3.5. Progress is
			// stored unchanged.
			Size = Math.Max(size, 0);
		}
		#endregion // C0NSTRUCT0R
		// --------------------------------------------------------------------------------
	}
	#endregion Entire Class ===================
}

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data
{
	#region Entire Class ===================
	/// <summary>
	/// Read-only description of a task assigned to one user in one project, including its timing,
	/// status flags and apply state. All properties have private setters and are filled during
	/// construction.
	/// </summary>
	public class UserTask
	{
		// --------------------------------------------------------------------------------
		#region string ProjectName { get; private set; }
		public string ProjectName { get; private set; }
		#endregion string ProjectName
		// --------------------------------------------------------------------------------
		#region System.Guid ProjectGuid { get; private set; }
		public Guid ProjectGuid { get; private set; }
		#endregion System.Guid ProjectGuid
		// --------------------------------------------------------------------------------
		#region string UserName { get; private set; }
		public string UserName { get; private set; }
		#endregion string UserName
		// --------------------------------------------------------------------------------
		#region System.Guid UserGuid { get; private set; }
		public Guid UserGuid { get; private set; }
		#endregion System.Guid UserGuid
		// --------------------------------------------------------------------------------
		#region ushort Role { get; private set; }

		public ushort Role { get; private set; }
		#endregion ushort Role
		// --------------------------------------------------------------------------------
		#region string TargetLang { get; private set; }
		public string TargetLang { get; private set; }
		#endregion string TargetLang
		// --------------------------------------------------------------------------------
		#region DateTime Deadline { get; private set; }
		public DateTime Deadline { get; private set; }
		#endregion DateTime Deadline
		// --------------------------------------------------------------------------------
		#region DateTime StartTime { get; private set; }
		public DateTime StartTime { get; private set; }
		#endregion DateTime StartTime
		// --------------------------------------------------------------------------------
		#region // C0NSTRUCT0R
		public UserTask(
			string projectName, Guid projectGuid,
			string userName, Guid userGuid, ushort role,
			string targetLang,
			DateTime deadline, DateTime startTime,
			bool statusDelivered, bool statusNotStarted,
			UserTaskProgressAndSize progressAndSize,
			TaskApplyState applyState
		)
			: this(projectName, projectGuid, userName, userGuid, role, targetLang, deadline, startTime, statusDelivered, statusNotStarted, applyState)
		{
			// Runs after the chained private constructor has set every other property, so the
			// object is complete when this line finishes.
			OverallProgressAndSize = progressAndSize;
		}

		/// <summary>
		/// Can only be reached through the public constructor's chain. It leaves
		/// OverallProgressAndSize null until the caller sets it.
		/// </summary>
		private UserTask(
			string projectName, Guid projectGuid,
			string userName, Guid userGuid, ushort role,
			string targetLang,
			DateTime deadline, DateTime startTime,
			bool statusDelivered, bool statusNotStarted,
			TaskApplyState applyState
		)
		{
			ProjectName = projectName;
			ProjectGuid = projectGuid;
			UserName = userName;
			UserGuid = userGuid;
			Role = role;
			TargetLang = targetLang;
			Deadline = deadline;
			StartTime = startTime;
			// The delivered and not-started flags are stored as given; the constructor does not
			// check them against each other or against the dates.
			StatusDelivered = statusDelivered;
			StatusNotStarted = statusNotStarted;
			ApplyState = applyState;
		}
		#endregion // C0NSTRUCT0R
		// --------------------------------------------------------------------------------
		#region UserTaskProgressAndSize OverallProgressAndSize { get; private set; }
		public UserTaskProgressAndSize OverallProgressAndSize { get; private set; }
		#endregion UserTaskProgressAndSize OverallProgressAndSize
		// --------------------------------------------------------------------------------
		#region bool StatusDelivered { get; private set; }
		public bool StatusDelivered { get; private set; }
		#endregion bool StatusDelivered
		// --------------------------------------------------------------------------------
		#region bool StatusNotStarted { get; private set; }
		public bool StatusNotStarted { get; private set; }
		#endregion bool StatusNotStarted
		// --------------------------------------------------------------------------------
		#region TaskApplyState ApplyState { get; private set; }
		public TaskApplyState ApplyState { get; private set; }
		#endregion TaskApplyState ApplyState
		// --------------------------------------------------------------------------------
		private static Random random = new Random();
		// --------------------------------------------------------------------------------
	}
	#endregion Entire Class ===================
}
