/*
 * Defines a serializable exception for migration errors: a message constructor, a deserialization
 * constructor that restores base state, and GetObjectData, which rejects null info and delegates
 * to Exception.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows;

namespace RentaZo.Project.Migration
{
	[Serializable()]
	public class MigrationException: Exception
	{
		public MigrationException(string message) : base(message) { }

		public MigrationException(SerializationInfo info, 
			StreamingContext context) : base(info, context) {}

		[SecurityPermissionAttribute(SecurityAction.Demand, 
			 SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, 
			StreamingContext context) 
		{
			if (info==null)
				throw new ArgumentNullException("info");

			base.GetObjectData (info, context);
		}
	} 
}
