/*
 * Groups one user's packages and deliveries into a single node of the package overview and
 * summarizes them by the latest entry. initializePackages builds the child view models and counts
 * the packages and the documents assigned to the user for their current step. It then sorts
 * everything by status timestamp, numbers the items and takes the last as latest. The status and
 * download members forward to that latest item. RemoveLatestPackage drops it and picks the next
 * newest, or removes the whole node when no items remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.ExtensionMethods;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Project.ServerProject.PackageHub
{
	internal class UserPackagesViewModel : PackageHierarchicalListViewItemViewModelBase
	{
		public UserPackagesViewModel(PackageOverviewViewModel parentViewModel, IProjectHandoffInformationAccessLayer projectDocument, Guid userGuid, String userName,
			IEnumerable<ServerPackageInfo> packages, IEnumerable<ServerDeliveryInfo> deliveries)
			: base(parentViewModel, userName, NodeTypeEnum.VendorNode, null)
		{
			initializePackages(projectDocument, userGuid, userName, packages, deliveries);
		}

		// Comparer for sorting packages by timestamp
		private static readonly Comparison<PackageViewModelBase> packageCompareFunc =
			(a, b) => a.StatusTimeStamp.CompareTo(b.StatusTimeStamp);

		private void initializePackages(IProjectHandoffInformationAccessLayer projectDocument, Guid userGuid, String userName,
			IEnumerable<ServerPackageInfo> packages, IEnumerable<ServerDeliveryInfo> deliveries)
		{
			var packageViewModels = packages
				.Select<ServerPackageInfo, PackageViewModel>(package =>
				{
					if (package.Status == ServerPackageStatus.NotCreatedYet)
					{
						// Only packages that are not created yet get this node passed in.
						return new NotCreatedYetPackageViewModel(parentViewModel, userName, projectDocument, package, this);
					}
					else
					{
						return new PackageViewModel(parentViewModel, userName, projectDocument, package);
					}
				})
				.Cast<PackageViewModelBase>()
				.ToList();

			// The counts are taken before deliveries are added, so packagesCount and the content
			// text count packages only.
			packagesCount = packageViewModels.Count;
			assignedDocumentsCount = countAssignedDocuments(projectDocument, userGuid);
			ContentText = getContentText();

			packageViewModels.AddRange(
				deliveries
				.Select<ServerDeliveryInfo, DeliveryViewModel>(delivery => new DeliveryViewModel(parentViewModel, userName, delivery))
			);

			// The sort is ascending by StatusTimeStamp, so the newest item ends up last; List.Sort
			// is not stable, so items with equal timestamps may come in any order.
			packageViewModels.Sort(packageCompareFunc);

			// Enumerating existing documents
			var existingDocuments = new CurrentDocuments();

			for (var i = 0; i < packageViewModels.Count; i++)
			{
				// Each item gets the total count and its zero-based position in time order; one
				// existingDocuments instance is shared by all items, which are visited from oldest
				// to newest.
				packageViewModels[i].SetPackageNumber(packageViewModels.Count, i);
				packageViewModels[i].InitializeDocuments(existingDocuments);
			}

			// Last() throws when there are neither packages nor deliveries, so the node needs at
			// least one item.
			LatestPackage = packageViewModels.Last();

			AddItemRange(packageViewModels);
		}

		private String getContentText()
		{
			var sb = new StringBuilder();
			if (packagesCount > 1)
			{
				// With 3 packages, the multiple template gets 2 updates; with 2 packages, the
				// single template gets 1; with 1 package, no updates text is added.
				var updatesTemplateKey = packagesCount > 2 ? "UserPackagesView.ContentText.Updates.Multiple" : "UserPackagesView.ContentText.Updates.Single";
				var updatesNTemplate = RentaZoResourceManager.Instance.GetTrickyString(updatesTemplateKey);
				sb.AppendFormat(updatesNTemplate, packagesCount - 1);
			}

			// The documents text is always appended; a count of 0 uses the multiple template.
			var documentsTemplateKey = (assignedDocumentsCount == 1) ? "UserPackagesView.ContentText.Documents.Single" : "UserPackagesView.ContentText.Documents.Multiple";
			var documentsNTemplate = RentaZoResourceManager.Instance.GetTrickyString(documentsTemplateKey);
			sb.AppendFormat(documentsNTemplate, assignedDocumentsCount);

			return sb.ToString();
		}

		private int countAssignedDocuments(IProjectHandoffInformationAccessLayer projectDocument, Guid userGuid)
		{
			int temp = 0;
			foreach (var document in projectDocument.Documents)
			{
				if (document.IsDocumentAssignedToUser(userGuid))
				{
					// A document counts once, only if the user is the one for its current step:
					// the translator in a translation status, or reviewer 1 or 2 in the matching
					// review status; continue stops a second count.
					if (WorkflowStatuses.IsTr(document.WorkflowStatus) && document.TranslatorId == userGuid)
					{
						++temp;
						continue;
					}
					if (WorkflowStatuses.IsR1(document.WorkflowStatus) && document.Reviewer1Id == userGuid)
					{
						++temp;
						continue;
					}
					if (WorkflowStatuses.IsR2(document.WorkflowStatus) && document.Reviewer2Id == userGuid)
					{
						++temp;
						continue;
					}
				}
			}
			return temp;
		}

		public override PackageStatus Status
		{
			get { return latestPackage.Status; }
		}

		public override DateTime StatusTimeStamp
		{
			get { return latestPackage.StatusTimeStamp; }
		}

		public override DeliveryResult? DeliveryPackageResult
		{
			get { return latestPackage.DeliveryPackageResult; }
		}

		public override Boolean CanDownload
		{
			get { return latestPackage.CanDownload; }
		}

		public override void downloadExecute()
		{
			latestPackage.downloadExecute();
		}

		public override Boolean CanShowContent
		{
			get { return false; }
		}

		private PackageViewModelBase LatestPackage
		{
			get { return latestPackage; }
			set
			{
				latestPackage = value;
				OnLatestPackageUpdated();
			}
		}

		public void OnLatestPackageUpdated()
		{
			RaisePropertyChanged("Status");
			RaisePropertyChanged("StatusTimeStamp");
			RaisePropertyChanged("DeliveryPackageResult");
			RaisePropertyChanged("CanDownload");
		}

		public void RemoveLatestPackage()
		{
			this.Items.Remove(latestPackage);
			parentViewModel.SuspendableObservableCollection.Remove(latestPackage);
			if (this.Items.Count == 0)
			{
				// LatestPackage should always exist if Items.Count > 0
				parentViewModel.SuspendableObservableCollection.Remove(this);
			}
			else
			{
				packagesCount--;
				ContentText = getContentText();
				// Picks the remaining item that compares greatest by StatusTimeStamp; the setter
				// then raises change notifications for the forwarded properties.
				LatestPackage = this.Items.Cast<PackageViewModelBase>().Max(packageCompareFunc);
			}
		}

		public int SortableCount
		{
			// Sum of the package count and the assigned document count, for example 2 packages and
			// 3 documents give 5.
			get { return packagesCount + assignedDocumentsCount; }
		}

		private int packagesCount;
		private int assignedDocumentsCount;
		private PackageViewModelBase latestPackage;
	}
}
