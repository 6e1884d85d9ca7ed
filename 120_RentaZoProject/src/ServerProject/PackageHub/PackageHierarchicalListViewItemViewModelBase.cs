/*
 * Provides the common base for rows in the package list. Derived classes report the status, the
 * timestamp and whether download or content viewing applies. This class owns the row height, the
 * two commands and the content text. Both commands are always enabled and call virtual handlers
 * that do nothing unless a derived class overrides them.
 */
using System;

using GalaSoft.MvvmLight.Command;

using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.PackageHub
{
	public abstract class PackageHierarchicalListViewItemViewModelBase : HierarchicalListViewItemViewModelBase
	{
		protected readonly PackageOverviewViewModel parentViewModel;
		private string contentText;

		public abstract bool CanDownload
		{
			get;
		}
		public abstract bool CanShowContent
		{
			get;
		}
		public abstract PackageStatus Status
		{
			get;
		}
		public abstract DateTime StatusTimeStamp
		{
			get;
		}
		/// <summary>The row's height in the list, in pixels.</summary>
		public int ItemHeight { get; set; }
		public RelayCommand DownloadCommand { get; private set; }
		public RelayCommand ShowContentCommand { get; private set; }

		public PackageHierarchicalListViewItemViewModelBase(PackageOverviewViewModel parentViewModel, string name, NodeTypeEnum nodeType, object model = null) : base(name, name, false, nodeType, model)
		{
			this.ItemHeight = 32;
			this.parentViewModel = parentViewModel;

			DownloadCommand = new RelayCommand(downloadExecute, () => true);
			ShowContentCommand = new RelayCommand(showContentHandler, () => true);
		}

		public virtual void downloadExecute() { }
		public virtual void showContentHandler() { }

		public string ContentText
		{
			get
			{
				return contentText;
			}
			set
			{
				// Raises PropertyChanged on every assignment, even when the new value equals the
				// old one.
				contentText = value;
				this.RaisePropertyChanged("ContentText");
			}
		}

		public bool IsFailedDelivery
		{
			// Derived from Status, so it follows whatever status the derived class reports.
			get => Status == PackageStatus.FailedDelivery;
		}

		/// <summary>
		/// Null unless a derived class overrides it, as delivery rows do.
		/// </summary>
		public virtual DeliveryResult? DeliveryPackageResult => null;
	}

}
