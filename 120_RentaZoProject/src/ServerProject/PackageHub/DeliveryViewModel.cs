/*
 * Builds the list row for one server delivery, with a title taken from its sequence number.
 * InitializeDocuments matches each delivered document against the package's current documents and
 * adds the successful ones to the shared delivered set. It then compares that set with the
 * assigned documents to derive the package status. Status and content text stay unset until
 * InitializeDocuments has run.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.PackageHub
{
	internal class DeliveryViewModel : PackageViewModelBase
	{
		readonly ServerDeliveryInfo delivery;

		/// <summary>
		/// Set by InitializeDocuments and returned by Status.
		/// </summary>
		private PackageStatus packageStatus;

		public DeliveryViewModel(PackageOverviewViewModel parentViewModel, string userName, ServerDeliveryInfo delivery) : base(parentViewModel, userName, getName(delivery), Controls.WPF.NodeTypeEnum.PackageNode)
		{
			this.delivery = delivery;
		}

		public ObservableCollection<DeliveryDocumentViewModel> Documents { get; private set; }

		public override void InitializeDocuments(CurrentDocuments currentDocuments)
		{
			this.Documents = new ObservableCollection<DeliveryDocumentViewModel>();

			foreach (ServerDeliveryContentDocument deliverableDocument in this.delivery.Content.Documents)
			{
				// A document still in the package keeps its full details. One no longer there
				// falls back to the name and target language stored with the delivery.
				ServerPackageContentDocument? packageDocument = currentDocuments.Documents.ContainsKey(deliverableDocument.DocumentGuid) ?
					currentDocuments.Documents[deliverableDocument.DocumentGuid] : null;
				if (packageDocument != null)
				{
					this.Documents.Add(new DeliveryDocumentViewModel(packageDocument, deliverableDocument.Result));
				}
				else
				{
					this.Documents.Add(new DeliveryDocumentViewModel(deliverableDocument.DocumentName, deliverableDocument.TargetLanguage));
				}

				// This method only adds to the delivered set and never clears it, so successes
				// recorded from earlier deliveries built with the same currentDocuments still
				// count here.
				if (deliverableDocument.Result == ServerDeliveryDocumentResult.Success)
				{
					currentDocuments.AlreadyDeliveredDocuments.Add(deliverableDocument.DocumentGuid);
				}
			}

			if (this.delivery.Content.Result == DeliveryResult.Success)
			{
				// Example: assigned documents are {A, B} and an earlier delivery recorded A. If B
				// succeeds here, the status is Delivered; if B fails, it is PartiallyDelivered.
				// Any overall result other than Success gives FailedDelivery, whatever the
				// documents did.
				if (currentDocuments.AlreadyDeliveredDocuments.IsSupersetOf(currentDocuments.AssignedDocuments))
				{
					this.packageStatus = PackageStatus.Delivered;
				}
				else
				{
					this.packageStatus = PackageStatus.PartiallyDelivered;
				}
			}
			else
			{
				this.packageStatus = PackageStatus.FailedDelivery;
			}

			// Only a count of exactly one picks the singular text; zero or several use the plural
			// text, and the count is the format argument.
			string builderText = Documents.Count == 1 ? RentaZoResourceManager.Instance.GetTrickyString("UserPackagesView.ContentText.Documents.Single") :
				RentaZoResourceManager.Instance.GetTrickyString("UserPackagesView.ContentText.Documents.Multiple");
			this.ContentText = string.Format(builderText, Documents.Count);
		}

		public override DeliveryResult? DeliveryPackageResult => this.delivery.Content.Result;
		public override PackageStatus Status => this.packageStatus;
		public override DateTime StatusTimeStamp => this.delivery.Delivered.AsLocalDateTime();

		private static string getName(ServerDeliveryInfo delivery)
		{
			// A negative sequence number selects the untitled text. Zero or above, for example 3,
			// becomes the format argument of the titled text.
			if (delivery.SequenceNumber < 0)
			{
				return RentaZoResourceManager.Instance.GetTrickyString("DeliveryView.Title.NoSequenceNumber");
			}
			else
			{
				return string.Format(RentaZoResourceManager.Instance.GetTrickyString("DeliveryView.Title"), delivery.SequenceNumber);
			}
		}

		public override bool CanDownload => false;
		public override bool IsDeliveryPackage => true;
		public override bool CanShowContent => this.Documents.Count > 0;
	}
}
