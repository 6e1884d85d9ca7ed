using System;
using System.Runtime.Serialization;  // for SerializationInfo, StreamingContext
using System.Security.Permissions;   // for SecurityPermission

namespace RentaZo.Common
{
	/// <summary>
	/// Exception class used whenever an entry that shouldn't have been deleted did get deleted.
	/// </summary>
	[Serializable()]
	public class EntryDeletedException : Exception
	{
		/// <summary>
		/// The message is fixed English text and is not looked up through the resource manager.
		/// </summary>
		public EntryDeletedException() : base("The entry has been deleted, probably by another user")
		{
		}

		protected EntryDeletedException(SerializationInfo info, StreamingContext context) : 
		    base(info, context)
		{
		}

		/// <summary>
		/// Overrides the standard GetObjectData.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			// A null info is rejected here, before the base call is reached.
			if (info == null) throw new ArgumentNullException("info");

			base.GetObjectData(info, context);
		}

	}
}
