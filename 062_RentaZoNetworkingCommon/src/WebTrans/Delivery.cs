/*
 * Serializable data types for document delivery: a request naming a project, a document and an
 * optional division with two behaviour flags, the flags reported by pre-delivery checks, and
 * records that pair document tasks, or a delivery id, sequence number and time, with a PackageHub
 * result. The types hold fields only and run no checks of their own.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class DeliveryRequest 
	{
		public Guid ServerProjectGuid;
		public Guid DocumentGuid;
		public Guid? DivisionGuid;
		public bool ReturnDocsToPreviousActor;
		public bool CheckDocumentCanBeDelivered;
	}

	[Serializable]
	public class DeliveryChecksResult
	{
		public bool DocumentNotAssigned;
		/// <summary>
		/// Fields marked OptionalField may be absent from the serialized data; they then
		/// deserialize to false or zero.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public bool DifferentWorkflowStatus;
		public bool HasPreviousActor;
		[System.Runtime.Serialization.OptionalField]
		public bool HasFollowingActor;
		public bool AllSegmentsConfirmedProofread;
		public bool UserIsLastUserInRole;
		[System.Runtime.Serialization.OptionalField]
		public int QAErrorCount;
		[System.Runtime.Serialization.OptionalField]
		public bool PreventDeliveryOnQAError;

	}

	[Serializable]
	public class DeliveryContent
	{
		public readonly List<DeliveryDocTaskInfo> Tasks;
		public DeliveryContent(List<DeliveryDocTaskInfo> tasks)
		{
			// The list reference is kept as passed, so readonly stops reassigning the field but
			// not changes to the list's items.
			Tasks = tasks;
		}
	}

	[Serializable]
	public class DeliveryDocTaskInfo : PackageDocTaskBaseInfo
	{
		public readonly RentaZo.Networking.Common.PackageHub.ServerDeliveryDocumentResult Result;
		public DeliveryDocTaskInfo(Guid documentId, string documentName, ushort roleOfUser, string targLang, DateTime deadline, PackageHub.ServerDeliveryDocumentResult result) :
			base(documentId, documentName, roleOfUser, targLang, deadline)
		{
			Result = result;
		}
	}

	[Serializable]
	public class DeliveryInfo
	{
		public readonly int DeliveryId;
		public readonly int SequenceNumber;
		public readonly DateTime DeliveredAt;
		public readonly RentaZo.Networking.Common.PackageHub.DeliveryResult Result;
		public DeliveryInfo(int deliveryId, int sequenceNumber, DateTime deliveredAt, PackageHub.DeliveryResult result)
		{
			DeliveryId = deliveryId;
			SequenceNumber = sequenceNumber;
			DeliveredAt = deliveredAt;
			Result = result;
		}
	}

}
