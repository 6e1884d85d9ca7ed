/*
 * Abstract base for deadline changes; KnownType lets the serializer accept FixedDeadline and
 * KeepCurrentDeadline in its place.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	[DataContract]
	[KnownType(typeof(FixedDeadline))]
	[KnownType(typeof(KeepCurrentDeadline))]
	public abstract class DeadlineChange
	{
		protected DeadlineChange()
		{
		}
	}
}
