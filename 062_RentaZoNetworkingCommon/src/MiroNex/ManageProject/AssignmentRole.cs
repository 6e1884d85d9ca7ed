using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject
{
	/// <summary>
	/// Roles and step types linked together so they're easier to handle.
	/// 
	/// Assignability is always 1000 times of the project role value.
	/// </summary>
	[ DataContract ]
	public enum AssignmentRole
	{
		/// <summary>
		/// This is the projectrole of all LWs, and also the step type id of A translation steps.
		/// </summary>
		[ EnumMember ]
		Translator = 1000,

		/// <summary>
		/// This is the projectrole of R1 LWs, and also the step type id of R1 steps.
		/// </summary>
		[ EnumMember ]
		Reviewer1 = 2000,
		
		/// <summary>
		/// This is the projectrole of R2 LWs, and also the step type id of R2 steps.
		/// </summary>
		[ EnumMember ]
		Reviewer2 = 3000
	};
}
