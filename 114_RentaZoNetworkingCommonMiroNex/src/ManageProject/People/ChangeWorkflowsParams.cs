/*
 * Request body for changing workflows in one project for a single language code, carrying an array
 * of WorkflowChangeInfo entries.
 */
using System;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Change workflow parameters in online projects.
	/// </summary>
	[DataContract]
	public class ChangeWorkflowsParams
	{
		[DataMember]
		public Guid ProjectId { get; set; }
		[DataMember]
		public string LangCode { get; set; }
		[DataMember]
		public WorkflowChangeInfo[] WorkflowChanges { get; set; }
	}
}
