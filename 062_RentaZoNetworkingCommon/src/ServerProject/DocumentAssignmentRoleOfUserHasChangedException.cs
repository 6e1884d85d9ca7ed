/*
 * Serializable exception that carries no message or data beyond what the base Exception holds.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DocumentAssignmentRoleOfUserHasChangedException : Exception
	{
		public DocumentAssignmentRoleOfUserHasChangedException()
		{
		}

		/// <summary>
		/// Deserialization constructor, used by the runtime to rebuild the exception from
		/// serialized data.
		/// </summary>
		protected DocumentAssignmentRoleOfUserHasChangedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Adds nothing to the base data; it only rejects a null info, and its attribute demands
		/// serialization formatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			base.GetObjectData(info, context);
		}
	}
}
