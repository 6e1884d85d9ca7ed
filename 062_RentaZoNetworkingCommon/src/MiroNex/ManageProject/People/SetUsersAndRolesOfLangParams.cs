/*
 * Mutable request parameters naming a project, a language code and the people matrix members to
 * apply for that language.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	[DataContract]
	public class SetUsersAndRolesOfLangParams
	{
		[DataMember]
		public System.Guid ProjectId;

		[DataMember]
		public PeopleMatrixMember[] MembersOfLang;

		[DataMember]
		public string LangCode;

		public SetUsersAndRolesOfLangParams()
		{
		}
	}
}
