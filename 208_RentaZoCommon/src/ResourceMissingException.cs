/*
 * Defines two serializable exceptions that record which resource was missing by its Guid and,
 * optionally, its name, with the message itself built by UserException from a message source,
 * string ID and arguments. Each type writes both fields and then the base data when serialized,
 * and reads them back in its serialization constructor. The Guid entry must be present, but a
 * missing name entry is tolerated and leaves the name null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using RentaZo.Common.Model;
using RentaZo.Common.Resources;

namespace RentaZo.Common {
	[Serializable]
	public class RemoteResourceMissingException : UserException {
		public readonly Guid ResourceGuid;

		/// <summary>
		/// The name may be absent from serialized data, so the serialization constructor reads it
		/// inside a try block.
		/// </summary>
		[OptionalField]
		public readonly string ResourceName;

		public RemoteResourceMissingException(Guid resourceGuid, string resourceName, ExceptionMessageSources messageSource,
			string stringID,
			params string[] arguments)
			: base(messageSource, stringID, arguments) {
			ResourceGuid = resourceGuid;
			ResourceName = resourceName;
		}

		protected RemoteResourceMissingException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			// GetValue throws SerializationException if the entry is missing, so the Guid is
			// required.
			ResourceGuid = (Guid)info.GetValue("ResourceGuid", typeof(Guid));

			try {
				// A missing name entry is caught and leaves ResourceName null.
				ResourceName = (string)info.GetValue("ResourceName", typeof(string));
			}
			catch (SerializationException) { }
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			// These keys must match the ones read in the serialization constructor.
			info.AddValue("ResourceGuid", ResourceGuid);
			info.AddValue("ResourceName", ResourceName);
			base.GetObjectData(info, context);
		}
	}

	[Serializable]
	public class ResourceMissingException : UserException {
		public readonly Guid ResourceGuid;

		[OptionalField]
		public readonly string ResourceName;

		/// <summary>
		/// Unlike the remote variant, this passes an inner exception to the base, and the arguments
		/// are a plain array rather than params.
		/// </summary>
		public ResourceMissingException(Guid resourceGuid, string resourceName, Exception innerException, ExceptionMessageSources messageSource, string stringID,
			string[] arguments)
			: base(messageSource, stringID, arguments, innerException) {
			ResourceGuid = resourceGuid;
			ResourceName = resourceName;
		}

		protected ResourceMissingException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			ResourceGuid = (Guid)info.GetValue("ResourceGuid", typeof(Guid));

			try {
				// As above, a missing name entry leaves ResourceName null.
				ResourceName = (string)info.GetValue("ResourceName", typeof(string));
			}
			catch (SerializationException) { }
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("ResourceGuid", ResourceGuid);
			info.AddValue("ResourceName", ResourceName);
			base.GetObjectData(info, context);
		}
	}
}
