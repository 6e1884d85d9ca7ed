/*
 * An AssignmentChange with no data; the type alone says which change is meant.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class NoUserAssignmentChange : AssignmentChange {

		public NoUserAssignmentChange() { }
	}
}
