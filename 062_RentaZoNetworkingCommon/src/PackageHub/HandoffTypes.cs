using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.PackageHub
{
	/// <summary>
	/// Denotes the result of the delivery action
	/// </summary>
	public enum DeliveryResult
	{
		/// <summary>
		/// Everything is fine, package is imported.
		/// </summary>
		Success,
		/// <summary>
		/// Package cannot be imported because the binary does not contain the required data.
		/// </summary>
		FailedInvalidPackage,
		/// <summary>
		/// Package cannot be imported, because it belongs to other project version.
		/// </summary>
		FailedWrongProject,
		/// <summary>
		/// Package cannot be imported, because some documents are missing; should be used only if the delivery is
		/// committed and it is not compensable
		/// </summary>
		FailedPartialDelivery,
		// 120's PackageHub controllers and converters name the results without the Failed prefix.
		NoErrors = Success,
		InvalidPackage = FailedInvalidPackage,
		WrongProject = FailedWrongProject,
		PartialError = FailedPartialDelivery,
		RejectedPartialDelivery = FailedPartialDelivery
	}

	/// <summary>
	/// The outcome for each document presented in a delivery, while DeliveryResult describes the
	/// whole package.
	/// </summary>
	public enum ServerDeliveryDocumentResult
	{
		/// <summary>
		/// The presented document is okay according to the server.
		/// </summary>
		Accepted,
		/// <summary>
		/// The presented document has some problem, or it is not properly aligned with the document project definition.
		/// </summary>
		InvalidContent,
		/// <summary>
		/// The server says the document is not currently assigned to the person who delivers it.
		/// </summary>
		NoLongerAssigned,
		/// <summary>
		/// There is a document mismatch with regards to the document project, so the package surely contains only parts of the document,
		/// and the delivery was not committable.
		/// </summary>
		RejectedPartialDelivery,
		// 120's PackageHub views and controllers: the same four outcomes by their names there.
		Success = Accepted,
		Failure = InvalidContent,
		NotAvailable = NoLongerAssigned,
		NotAssigned = NoLongerAssigned,
		NotLongerAssigned = NoLongerAssigned,
		Partial = RejectedPartialDelivery
	}

	/// <summary>
	/// Values follow a package's lifecycle order: not created, then created, then downloaded.
	/// </summary>
	public enum ServerPackageStatus
	{
		NotCreatedYet,
		Created,
		Downloaded
	}
}
