using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// A language-role combination to be assigned to a user.
	/// </summary>
	[DataContract]
	public class LangAndRole
	{
		[DataMember]
		public string Language { get; set; }
		/// <summary>
		/// The role applies only to the language in Language.
		/// </summary>
		[DataMember]
		public AssignmentRole Role { get; set; }
	}
}
