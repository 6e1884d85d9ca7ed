/*
 * Carries a project's people-and-role data together with its source language and target languages,
 * filled through the constructor.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Common;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Properties keep public setters, so values passed to the constructor can be replaced
	/// afterwards.
	/// </summary>
	[DataContract]
	public class ProjectPeopleData
	{
		[DataMember]
		public PeopleAndAssignedRoleData PeopleAndAssignedRoleData { get; set; }
		[DataMember]
		public string[] TargetLanguages { get; set; }
		[DataMember]
		public string SourceLanguage { get; set; }
		public ProjectPeopleData(PeopleAndAssignedRoleData peopleAndAssignedRoleData, string[] targetLanguages, string sourceLanguage)
		{
			this.PeopleAndAssignedRoleData = peopleAndAssignedRoleData;
			// The array reference is stored as given, so later changes to the caller's array show
			// through TargetLanguages.
			this.TargetLanguages = targetLanguages;
			this.SourceLanguage = sourceLanguage;
		}
	}
}
