/*
 * Defines the data contracts for batch delivery requests and for listings of delivered online
 * tasks. A batch of document or division identifiers travels in BatchDeliveryStatesParams, and a
 * batch of DeliveryRequest items travels in BatchDeliveryRequestParams. Results come back as
 * DeliveredTask entries wrapped in DeliveredTasksClientData. Every constructor here only copies
 * its arguments into fields; nothing is checked or transformed.
 */
using System;
using System.Runtime.Serialization;

using MiroNexCommon = RentaZo.Networking.Common.MiroNex.Common;
using MiroNexProject = RentaZo.Networking.Common.MiroNex.ManageProject;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
	[DataContract]
	public class BatchDeliveryRequestParams
	{
		/// <summary>
		/// Set only by the constructor, which stores the array as passed, so a null or empty batch
		/// is kept as is.
		/// </summary>
		[DataMember]
		public readonly DeliveryRequest[] Request;

		public BatchDeliveryRequestParams(DeliveryRequest[] request)
		{
			this.Request = request;
		}
	}

	[DataContract]
	public class BatchDeliveryStatesParams
	{
		[DataMember]
		public readonly DeliveryDocOrDivisionId[] DocOrDivisionIds;

		public BatchDeliveryStatesParams(DeliveryDocOrDivisionId[] docOrDivisionIds)
		{
			DocOrDivisionIds = docOrDivisionIds;
		}
	}

	[DataContract]
	public class DeliveredTask : OnlineTask
	{
		[DataMember]
		public readonly OnlineTaskStatuses TaskStatuses;

		/// <summary>
		/// Nullable, so a delivered task can be listed without a delivery time.
		/// </summary>
		[DataMember]
		public readonly DateTime? DeliveredAt;

		/// <summary>
		/// Passes every argument except taskStatuses and deliveredAt straight to the OnlineTask
		/// base constructor, which keeps those two here; isTaskInUserWorkflow comes last in both
		/// lists, after communicationDisabled.
		/// </summary>
		public DeliveredTask(Guid projectGuid, Guid documentGuid, MiroNexProject.Translations.WorkflowStatus workflowStatus, string sourceLangCode, string targetLangCode, string documentName, string projectName, DateTime workflowStatusDeadline, MiroNexCommon.UserProgressInfo userProgressInfo, MiroNexCommon.SizeInfo size, MiroNexProject.AssignmentRole userRole, string documentRelativePath, OnlineTaskDivisionInfo divisionInfo, bool hasDiscussionTopics, bool hasAnalysisReports, bool isDivision, bool allowOverlappingWorkflow, bool communicationDisabled, OnlineTaskStatuses taskStatuses, DateTime? deliveredAt, bool isTaskInUserWorkflow) : base(projectGuid, documentGuid, workflowStatus, sourceLangCode, targetLangCode, documentName, projectName, workflowStatusDeadline, userProgressInfo, size, userRole, documentRelativePath, divisionInfo, hasDiscussionTopics, hasAnalysisReports, isDivision, allowOverlappingWorkflow, communicationDisabled, isTaskInUserWorkflow)
		{
			this.TaskStatuses = taskStatuses;
			this.DeliveredAt = deliveredAt;
		}
	}

	[DataContract]
	public class DeliveredTasksClientData
	{
		/// <summary>
		/// Unlike the readonly fields around it, this property has a public setter, so the array
		/// can be replaced after construction.
		/// </summary>
		[DataMember]
		public DeliveredTask[] DeliveredTasks { get; set; }

		public DeliveredTasksClientData(DeliveredTask[] deliveredTasks)
		{
			DeliveredTasks = deliveredTasks;
		}
	}

	[DataContract]
	public class DeliveryDocOrDivisionId
	{
		[DataMember]
		public readonly Guid ProjectGuid;
		[DataMember]
		public readonly Guid DocumentGuid;
		/// <summary>
		/// Nullable, so an identifier may carry only the project and document Guids, with no
		/// division.
		/// </summary>
		[DataMember]
		public readonly Guid? DivisionGuid;

		public DeliveryDocOrDivisionId(Guid projectGuid, Guid documentGuid, Guid? divisionGuid)
		{
			ProjectGuid = projectGuid;
			DocumentGuid = documentGuid;
			DivisionGuid = divisionGuid;
		}
	}
}
