using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;


namespace RentaZo.Project.TabDocuments.Dashboard.TPro
{
	/// <summary>
	/// View model (MVVM pattern) for the news list control.
	/// </summary>
	class NewsViewModel : RentaZo.Controls.WPF.Common.ViewModelBase
	{
		public ObservableCollection<NewsItem> Items { get; private set; }

		Visibility failedVisibility;
		/// <summary>
		/// Bindable property signaling if the the loading of the news failed
		/// </summary>
		public Visibility FailedVisibility
		{
			get { return this.failedVisibility; }
			private set { Set(() => FailedVisibility, ref failedVisibility, value); }
		}

		Visibility loadingVisibility;
		/// <summary>
		/// Bindable property signaling that the loading of the news is taking place
		/// </summary>
		public Visibility LoadingVisibility
		{
			get { return this.loadingVisibility; }
			private set { Set(() => LoadingVisibility, ref loadingVisibility, value); }
		}

		Visibility disabledVisibility;
		/// <summary>
		/// Bindable propert signaling that the user has disabled the loading of the news on the tproject landing page
		/// </summary>
		public Visibility DisabledVisibility
		{
			get { return this.disabledVisibility; }
			private set { Set(() => DisabledVisibility, ref disabledVisibility, value); }
		}

		Visibility noNewsTextVisibility;

		public Visibility NoNewsTextVisibility
		{
			get { return this.noNewsTextVisibility; }
			private set { Set(() => NoNewsTextVisibility, ref noNewsTextVisibility, value); }
		}

		/// <summary>
		/// When news is suppressed, the constructor returns before Items is created and before
		/// subscribing. Only the disabled message is shown, and no loader events reach this
		/// instance.
		/// </summary>
		public NewsViewModel()
		{
			NoNewsTextVisibility = Visibility.Collapsed;
			if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.SuppressNews)
			{
				showDisabledMessage();
				return;
			}

			DisabledVisibility = Visibility.Collapsed;
			FailedVisibility = Visibility.Collapsed;
			LoadingVisibility = Visibility.Visible;

			Items = new ObservableCollection<NewsItem>();

			// These subscriptions keep this instance referenced by the singleton loader until
			// UnsubscribeFromEvents or Cleanup runs.
			NewsLoader.Instance.NewsLoadedEvent += newsLoaded;
			NewsLoader.Instance.NewsLoadingFailedEvent += newsLoadingFailed;

			// The loader's current state is checked after subscribing because loading may already
			// have finished before this view model was created. In that case the events above would
			// never fire for it.
			if (NewsLoader.Instance.NewsLoaded)
			{
				updateNews();
			}
			else if (NewsLoader.Instance.NewsLoadingFailed)
			{
				showFailedMessage();
			}
		}

		void newsLoaded()
		{
			// The loader event may be raised off the UI thread, and bound properties and the
			// ObservableCollection are changed on the dispatcher thread.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(updateNews));
		}

		void newsLoadingFailed()
		{
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(showFailedMessage));
		}

		void updateNews()
		{
			DisabledVisibility = Visibility.Collapsed;
			FailedVisibility = Visibility.Collapsed;
			LoadingVisibility = Visibility.Collapsed;

			// An empty loader list shows the no-news text in place of an empty list.
			if (NewsLoader.Instance.Items.Count <= 0)
			{
				this.NoNewsTextVisibility = Visibility.Visible;
				return;
			}
			this.NoNewsTextVisibility = Visibility.Collapsed;

			// Items is cleared first, so each call shows the loader's whole list exactly once.
			Items.Clear();
			foreach (var item in NewsLoader.Instance.Items)
			{
				Items.Add(item);
			}
		}

		void showFailedMessage()
		{
			DisabledVisibility = Visibility.Collapsed;
			FailedVisibility = Visibility.Visible;
			LoadingVisibility = Visibility.Collapsed;
		}

		void showDisabledMessage()
		{
			DisabledVisibility = Visibility.Visible;
			FailedVisibility = Visibility.Collapsed;
			LoadingVisibility = Visibility.Collapsed;
		}

		/// <summary>
		/// The cleanup function is called when the parent element is closed
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();
			UnsubscribeFromEvents();
		}

		public void UnsubscribeFromEvents()
		{
			NewsLoader.Instance.NewsLoadedEvent -= newsLoaded;
			NewsLoader.Instance.NewsLoadingFailedEvent -= newsLoadingFailed;
		}
	}
}
