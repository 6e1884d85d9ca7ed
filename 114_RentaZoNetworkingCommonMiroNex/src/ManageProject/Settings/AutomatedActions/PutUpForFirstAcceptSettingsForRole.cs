/*
 * Per-role options for the put-up-for-first-accept action, several of which may sit in a
 * PutUpForFirstAcceptSettings list. Every property has a public setter, so values set by the
 * constructor can be changed afterwards, and the Users list is kept by reference.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class PutUpForFirstAcceptSettingsForRole
	{
		[DataMember]
		public DocumentAssignmentRole Role { get; set; }

		[DataMember]
		public bool ChangeAssingment { get; set; }

		[DataMember]
		public PutUpForFirstAcceptSettingsDeadlineMode RespondInType { get; set; }

		/// <summary>
		/// RespondIn and Deadline are plain ints accepted without range checks; zero and negative
		/// values are stored as given.
		/// </summary>
		[DataMember]
		public int RespondIn { get; set; }

		[DataMember]
		public int Deadline { get; set; }

		[DataMember]
		public List<string> Users { get; set; }

		public PutUpForFirstAcceptSettingsForRole(DocumentAssignmentRole role, bool changeAssingment, PutUpForFirstAcceptSettingsDeadlineMode respondInType, int respondIn, int deadline, List<string> users)
		{
			Role = role;
			ChangeAssingment = changeAssingment;
			RespondInType = respondInType;
			RespondIn = respondIn;
			Deadline = deadline;
			Users = users;
		}
	}
}
