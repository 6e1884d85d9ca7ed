/*
 * Declares the WCF contract for package tasks, together with data-contract enums for delivery
 * outcomes and for package and document states. GetPackageTasksInfo returns task data directly,
 * while StartDownloadPackage and StartDeliverPackage return only a Guid. DeliveryStatus and
 * ServerDeliveryDocumentResult declare the same four member names in the same order.
 */
using RentaZo.Networking.Common.MiroNex.Files;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	/// <summary>
	/// Values travel by member name, so renaming one breaks peers that still send or expect the old
	/// name.
	/// </summary>
	[DataContract]
	public enum DeliveryResult
	{
		[EnumMember]
		Success,
		[EnumMember]
		FailedInvalidPackage,
		[EnumMember]
		FailedWrongProject,
		[EnumMember]
		FailedPartialDelivery,
	}

	[DataContract]
	public enum DeliveryStatus
	{
		[EnumMember]
		Accepted,
		[EnumMember]
		InvalidContent,
		[EnumMember]
		NoLongerAssigned,
		[EnumMember]
		RejectedPartialDelivery,
	}

	[DataContract]
	public enum DeliveredPackageStatus
	{
		[EnumMember]
		Delivered,
		[EnumMember]
		PartiallyDelivered,
		[EnumMember]
		FailedDelivery,
	}

	/// <summary>
	/// Uses the same namespace string as the other contracts, which keeps their element names
	/// consistent on the wire.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IPackageTasksService
	{
		[OperationContract]
		Task<ProjectPackageTask[]> GetPackageTasksInfo();
		
		[OperationContract]
		Task<Guid> StartDownloadPackage(DownloadPackageParams downloadPackageParams);
		
		[OperationContract]
		Task<Guid> StartDeliverPackage(DeliverPackageParams deliverPackageParams);
	}

	[DataContract]
	public enum PackageDocumentType
	{
		[EnumMember]
		New,
		[EnumMember]
		Modified,
		[EnumMember]
		Removed,
		[EnumMember]
		Delivered
	}

	[DataContract]
	public enum PackageStatus
	{
		[EnumMember]
		NotDownloadedYet,
		[EnumMember]
		Created,
		[EnumMember]
		Downloaded
	}

	/// <summary>
	/// Its members match DeliveryStatus name for name, so a change to one enum that should apply to
	/// both must be made in each.
	/// </summary>
	[DataContract]
	public enum ServerDeliveryDocumentResult
	{
		[EnumMember]
		Accepted,
		[EnumMember]
		InvalidContent,
		[EnumMember]
		NoLongerAssigned,
		[EnumMember]
		RejectedPartialDelivery,
	}
}
