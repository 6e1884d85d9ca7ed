/*
 * Serializable base for per-role document assignments. The KnownType attributes register the five
 * subclasses, so a data-contract serializer can handle them through a DocAssignment reference.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.MTInterfaces;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	[Serializable]
	[KnownType(typeof(NoUserAssignment))]
	[KnownType(typeof(SingleUserAssignment))]
	[KnownType(typeof(ChaotsourcingAssignment))]
	[KnownType(typeof(BiddingAssignment))]
	[KnownType(typeof(SubvendorAssignment))]
	public class DocAssignment
	{
		public ushort RoleId;

		public DateTime Deadline;

		/// <summary>
		/// Marked optional, so a stream without this field deserializes with false.
		/// </summary>
		[OptionalField]
		public bool KeepCurrentDeadline;

		/// <summary>
		/// Never written out; after deserialization it holds its default, false.
		/// </summary>
		[NonSerialized]
		[OptionalField]
		public bool HasDeadlineChanged;

		[OptionalField]
		public Guid? IcrConfigId;
	}
}
