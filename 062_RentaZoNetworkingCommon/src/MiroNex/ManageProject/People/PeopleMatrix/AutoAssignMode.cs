using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix
{
	/// <summary>
	/// Don't mess with the ordering of these enumerations unless you're an expert,
	/// because they're used in WCF endpoints. The ordering of the enumeration determines itsstring value.
	/// </summary>
	[ DataContract ]
	public enum AutoAssignMode
	{
		/// <summary>
		/// Assign each linguist until everybody's get one.
		/// </summary>
		[ EnumMember ]
		DistributeEvenly,

		/// <summary>
		/// Assign a single linguist, the first in each chosen document's list.
		/// </summary>
		[ EnumMember ]
		FirstAccept,

		/// <summary>
		/// Add everybody with a matching roll to each document.
		/// </summary>
		[ EnumMember ]
		GroupSourcing
	}
}
