/*
 * Abstract base for assignment changes; KnownType lets the data contract serializer read and write
 * the five listed subclasses wherever this base is declared.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	[DataContract]
	[KnownType(typeof(NoUserAssignmentChange))]
	[KnownType(typeof(SingleUserAssignmentChange))]
	[KnownType(typeof(DistributeAssignmentChange))]
	[KnownType(typeof(ChaotsourcingAssignmentChange))]
	[KnownType(typeof(BiddingAssignmentChange))]
	public abstract class AssignmentChange
	{
		protected AssignmentChange()
		{
		}
	}
}
