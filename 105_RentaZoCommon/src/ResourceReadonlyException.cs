using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace RentaZo.Common {
	[Serializable]
	public class ResourceReadonlyException : UserException {
		public readonly Guid ResourceGuid;

		public ResourceReadonlyException(Guid resourceGuid, ExceptionMessageSources messageSource, string stringID, params string[] arguments):
			base(messageSource, stringID, arguments) {
				ResourceGuid = resourceGuid;
		}

			#region Serialization
		/// <summary>
		/// This constructor is deserialization constructor necessary for the serialization feature.
		/// NOTE: To prevent potentianly insecure method calls, don't make this method public.
		/// Make this constructor protected even in a sealed class (unless you're completly sure).
		/// </summary>
		protected ResourceReadonlyException(SerializationInfo info, StreamingContext context) :
				base(info, context) {
			// Needs the "ResourceGuid" entry written by GetObjectData. The two key names must
			// match.
			ResourceGuid = (Guid)info.GetValue("ResourceGuid", typeof(Guid));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException("info");

			// Adds its own field before the base data. Renaming the key breaks deserialization of
			// existing payloads.
			info.AddValue("ResourceGuid", ResourceGuid);

			base.GetObjectData(info, context);
		}
		#endregion

	}
}
