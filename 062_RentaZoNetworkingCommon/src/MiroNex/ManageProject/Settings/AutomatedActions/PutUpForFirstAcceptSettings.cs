/*
 * Settings for an automated put-up-for-first-accept action, holding a list of per-role entries
 * keyed by DocumentAssignmentRole. The outer class is immutable, but each per-role entry has
 * public mutable fields, so an entry shared between lists can change after the settings are built.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class PutUpForFirstAcceptSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly List<PutUpForFirstAcceptSettingsForRole> SettingsForRoles;

		public PutUpForFirstAcceptSettings(AutomatedActionScope scope, List<PutUpForFirstAcceptSettingsForRole> settingsForRoles) : base(scope) {
			this.SettingsForRoles = settingsForRoles;
		}
	}

	[DataContract]
	public class PutUpForFirstAcceptSettingsForRole {
		[DataMember] public DocumentAssignmentRole Role;
		[DataMember] public bool ChangeAssingment;
		/// <summary>
		/// RespondInType, a PutUpForFirstAcceptSettingsDeadlineMode, is stored next to RespondIn
		/// and Deadline; both ints are stored without range checks.
		/// </summary>
		[DataMember] public PutUpForFirstAcceptSettingsDeadlineMode RespondInType;
		[DataMember] public int RespondIn;
		[DataMember] public int Deadline;
		/// <summary>
		/// The users list is stored by reference and is not checked, so it may be null or empty.
		/// </summary>
		[DataMember] public List<string> Users;
		public PutUpForFirstAcceptSettingsForRole(DocumentAssignmentRole role, bool changeAssingment, PutUpForFirstAcceptSettingsDeadlineMode respondInType, int respondIn, int deadline, List<string> users) {
			this.Role = role;
			this.ChangeAssingment = changeAssingment;
			this.RespondInType = respondInType;
			this.RespondIn = respondIn;
			this.Deadline = deadline;
			this.Users = users;
		}
	}
}
