/*
 * Remembers the search and common filter text for each server address. All my-computer addresses
 * share the "local client" entry. The constructor seeds that entry from the saved local common
 * filter. A remote address seen for the first time takes the saved online common filter when one
 * is set. Each SetFilters call writes both filters, copies the common filter into the user
 * preferences and saves the user data.
 */
using System;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.ProjectList
{
	/// <summary>
	/// Holds temporary search and common filter values for all server addresses.
	/// </summary>
	public class FilterMemory
	{
		public class Memo
		{
			public string CommonFilter;
			public string SearchFilter;

			public Memo()
			{
			}

			public Memo(string searchExpression, string commonFilter)
			{
				this.SearchFilter = searchExpression;
				this.CommonFilter = commonFilter;
			}
		}

		private AutoValueDictionary<string, Memo> memos = new AutoValueDictionary<string, Memo>();

		public FilterMemory()
		{
			this.memos["local client"].CommonFilter = UserApplicationData.Instance.DashboardPreferences.CommonFilter;
		}

		public string GetCommonFilter(string serverAddress)
		{
			Memo memo;
			// The address is looked up as given, without the "local client" mapping that
			// SetFilters applies.
			if (this.memos.TryGetValue(serverAddress, out memo))
			{
				return memo.CommonFilter;
			}
			if (!Defines.IsMyComputerUrl(serverAddress) && !String.IsNullOrEmpty(UserApplicationData.Instance.DashboardPreferences.CommonFilterForOnlineProjects))
			{
				this.memos[serverAddress].CommonFilter = UserApplicationData.Instance.DashboardPreferences.CommonFilterForOnlineProjects;
				return UserApplicationData.Instance.DashboardPreferences.CommonFilterForOnlineProjects;
			}
			// Returns null for an unknown my-computer address, or when no online filter is saved.
			return null;
		}

		public Memo GetMemo(string serverAddress)
		{
			// A null, empty or whitespace address gets no memo.
			if (string.IsNullOrWhiteSpace(serverAddress))
			{
				return null;
			}
			Memo result;
			if (!this.memos.TryGetValue(serverAddress, out result))
			{
				if (!Defines.IsMyComputerUrl(serverAddress) && !String.IsNullOrEmpty(UserApplicationData.Instance.DashboardPreferences.CommonFilterForOnlineProjects))
				{
					this.memos[serverAddress].CommonFilter = UserApplicationData.Instance.DashboardPreferences.CommonFilterForOnlineProjects;
				}
				// The indexer supplies the memo for an address that TryGetValue did not find.
				result = this.memos[serverAddress];
			}
			return result;
		}

		public void SetFilters(string serverAddress, string searchExpression, string commonFilter)
		{
			if (Defines.IsMyComputerUrl(serverAddress))
			{
				serverAddress = "local client";
			}
			this.memos[serverAddress].SearchFilter = searchExpression;
			this.memos[serverAddress].CommonFilter = commonFilter;
			this.saveCommonFilter(serverAddress);
		}

		private void saveCommonFilter(string serverAddress)
		{
			// The check decides whether the filter goes to the local or the online preference; the
			// user data is then saved.
			if (Defines.IsMyComputerUrl(serverAddress))
			{
				UserApplicationData.Instance.DashboardPreferences.CommonFilter = this.memos[serverAddress].CommonFilter;
			}
			else
			{
				UserApplicationData.Instance.DashboardPreferences.CommonFilterForOnlineProjects = this.memos[serverAddress].CommonFilter;
			}
			UserApplicationData.Instance.saveUserAppData();
		}
	}
}
