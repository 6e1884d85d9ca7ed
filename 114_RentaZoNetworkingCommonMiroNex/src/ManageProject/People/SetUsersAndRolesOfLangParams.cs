using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Parameter base for several methods involving a project ID, a language and a collection of target language-specific people.
	/// </summary>
	[DataContract]
	public class SetUsersAndRolesOfLangParams
	{
		/// <summary>
		/// Properties are settable, so the caller fills them after construction; nothing here
		/// checks them.
		/// </summary>
		[DataMember]
		public Guid ProjectId { get; set; }
		/// <summary>
		/// Members given for the language in LangCode.
		/// </summary>
		[DataMember]
		public PeopleMatrixMember[] MembersOfLang { get; set; }
		[DataMember]
		public string LangCode { get; set; }
	}
}
