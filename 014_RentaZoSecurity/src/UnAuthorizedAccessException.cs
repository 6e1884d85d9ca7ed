/*
 * Two serializable exceptions. UnAuthorizedAccessException is a SecurityException that can carry
 * the denied object id and requested permission; InvalidSessionException carries the URL of the
 * server whose session can no longer be used.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using RentaZo.Security;

namespace RentaZo.Security
{
	[Serializable]
	public class UnAuthorizedAccessException : SecurityException
	{
		private Guid objectId;
		private int requestedPermission;

		/// <summary>
		/// Leaves objectId as Guid.Empty and requestedPermission as 0; these defaults are still
		/// written on serialization.
		/// </summary>
		public UnAuthorizedAccessException(string msg) : base(msg)
		{ }

		/// <summary>
		/// Example: objectId g and requestedPermission 5 give the message "Access denied
		/// (objectId:g, requestedPermission:5).".
		/// </summary>
		public UnAuthorizedAccessException(Guid objectId, int requestedPermission) :
			base(string.Format("Access denied (objectId:{0}, requestedPermission:{1}).", objectId, requestedPermission))
		{
			this.objectId = objectId;
			this.requestedPermission = requestedPermission;
		}

		public UnAuthorizedAccessException() : base("Access denied.")
		{ }

		protected UnAuthorizedAccessException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Reads the values back under the same keys GetObjectData writes; renaming a key on
			// one side breaks deserialization.
			objectId = (Guid)info.GetValue("objectId", typeof(Guid));
			requestedPermission = info.GetInt32("requestedPermission");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("objectId", objectId, typeof(Guid));
			info.AddValue("requestedPermission", requestedPermission);

			base.GetObjectData(info, context);
		}
	}

	/// <summary>
	/// The session represented by the session key cannot be used any more. 
	/// The current user should be logged out and will be prompted to log in again
	/// by the application.
	/// </summary>
	[Serializable]
	public class InvalidSessionException : Exception
	{
		private string serverUrl;

		public string ServerUrl
		{
			get { return serverUrl; }
		}

		/// <summary>
		/// The message is fixed; serverUrl is only kept so callers can read it through ServerUrl.
		/// </summary>
		public InvalidSessionException(string serverUrl) : base("User session is not valid or has been expired. Please retry the operation.")
		{
			this.serverUrl = serverUrl;
		}

		protected InvalidSessionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.serverUrl = info.GetString("serverUrl");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("serverUrl", serverUrl);
			base.GetObjectData(info, context);
		}
	}
}
