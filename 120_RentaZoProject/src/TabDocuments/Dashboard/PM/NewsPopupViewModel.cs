using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace RentaZo.Project.TabDocuments.Dashboard.PM
{
	public class NewsPopupViewModel : RentaZo.Controls.WPF.Common.ViewModelBase
	{
		public ObservableCollection<NewsItem> Items { get; private set; }

		public RelayCommand ShowMoreCommand { get; private set; }

		Visibility showMoreVisibility;
		/// <summary>
		/// Bindable property showing the option to list all news, not only the ones newer than 14 days
		/// </summary>
		public Visibility ShowMoreVisibility
		{
			get { return this.showMoreVisibility; }
			private set { Set(() => ShowMoreVisibility, ref showMoreVisibility, value); }
		}

		Visibility noNewsTextVisibility;
		/// <summary>
		/// Bindable property showing the "There are no news posts" on the no-news-no-showmore state
		/// </summary>
		public Visibility NoNewsTextVisibility
		{
			get { return this.noNewsTextVisibility; }
			private set { Set(() => NoNewsTextVisibility, ref noNewsTextVisibility, value); }
		}
		
		Visibility failedVisibility;
		/// <summary>
		/// Bindable property showing the "Loading of the news from the web failed" error message
		/// </summary>
		public Visibility FailedVisibility
		{
			get { return this.failedVisibility; }
			private set { Set(() => FailedVisibility, ref failedVisibility, value); }
		}

		Visibility disabledVisibility;
		/// <summary>
		/// Bindable property showing the "The download of the news from the web is disabled" message
		/// </summary>
		public Visibility DisabledVisibility
		{
			get { return this.disabledVisibility; }
			private set { Set(() => DisabledVisibility, ref disabledVisibility, value); }
		}

		/// <param name="newpieces">Whether there is a new piece of news and the NewsPopup was opened by clicking the notifier button</param>
		public NewsPopupViewModel(bool newpieces)
		{
			DisabledVisibility = Visibility.Collapsed;
			FailedVisibility = Visibility.Collapsed;
			// When disabled, this returns before Items and ShowMoreCommand are created.
			if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.SuppressNews)
			{
				showDisabledMessage();
				return;
			}

			Items = new ObservableCollection<NewsItem>();
			ShowMoreCommand = new RelayCommand(ShowMore);
			ShowMoreVisibility = Visibility.Visible;

			if (NewsLoader.Instance.NewsLoaded)
			{
				if (newpieces == true)
				{
					// With new items, only those dated strictly after the loader's LastDate are
					// listed, so an item dated exactly at LastDate is left out.
					var last = NewsLoader.Instance.LastDate;
					foreach (var item in NewsLoader.Instance.Items)
					{
						if (item.Date > last)
						{
							Items.Add(item);
						}
					}
				}
				else
				{
					// Otherwise only the last 14 days before now are listed. For example, opened
					// on the 20th, an item from the 7th stays hidden until Show more.
					foreach (var item in NewsLoader.Instance.Items)
					{
						if (item.Date > DateTime.Now.AddDays(-14))
						{
							Items.Add(item);
						}
					}
				}
				// Show more is hidden when the filter leaves nothing, so the no-news text is shown
				// instead.
				if (Items.Count == 0)
				{
					NoNewsTextVisibility = Visibility.Visible;
					ShowMoreVisibility = Visibility.Collapsed;
				}
				else
				{
					NoNewsTextVisibility = Visibility.Collapsed;
					ShowMoreVisibility = Visibility.Visible;
				}
			}
			else if (NewsLoader.Instance.NewsLoadingFailed)
			{
				showFailedMessage();
			}
		}

		/// <summary>
		/// Replaces the filtered list with every loaded item and hides the option, since nothing
		/// more remains to show.
		/// </summary>
		void ShowMore()
		{
			NoNewsTextVisibility = Visibility.Collapsed;
			ShowMoreVisibility = Visibility.Collapsed;
			Items.Clear();
			if (NewsLoader.Instance.NewsLoaded)
			{
				foreach (var item in NewsLoader.Instance.Items)
				{
					Items.Add(item);
				}
			}
		}
		

		void showFailedMessage()
		{
			DisabledVisibility = Visibility.Collapsed;
			FailedVisibility = Visibility.Visible;
			ShowMoreVisibility = Visibility.Collapsed;
			NoNewsTextVisibility = Visibility.Collapsed;
		}

		void showDisabledMessage()
		{
			DisabledVisibility = Visibility.Visible;
			FailedVisibility = Visibility.Collapsed;
			ShowMoreVisibility = Visibility.Collapsed;
			NoNewsTextVisibility = Visibility.Collapsed;
		}
	}
}
