/*
 * Wraps one document of a delivery for display, keeping its delivery result next to the document
 * details that the base view model supplies. ResultText reads IsFailedDeliveryDocument, so only a
 * Success result gives the delivered label, and any other result value gives the failed label.
 */
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF;
using RentaZo.Languages;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.PackageHub
{
	internal class DeliveryDocumentViewModel : PackageDocumentViewModel
	{
		public ServerDeliveryDocumentResult Result { get; private set; }

		/// <summary>
		/// The document type is fixed to Delivered here, while the name-only constructor leaves the
		/// type to the base, which marks the document as Removed.
		/// </summary>
		public DeliveryDocumentViewModel(ServerPackageContentDocument document, ServerDeliveryDocumentResult result) : base(document, PackageDocumentType.Delivered)
		{
			this.Result = result;
		}

		public DeliveryDocumentViewModel(string documentName, string targetLang) : base(documentName, targetLang)
		{
		}

		public bool IsFailedDeliveryDocument => this.Result != ServerDeliveryDocumentResult.Success;
		public string ResultText
		{
			get
			{
				if (this.IsFailedDeliveryDocument)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("DeliveryDocumentView.Failed");
				}
				else
				{
					return RentaZoResourceManager.Instance.GetTrickyString("DeliveryDocumentView.Delivered");
				}
			}
		}

	}
}
