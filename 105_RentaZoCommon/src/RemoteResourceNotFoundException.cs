using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// Raised when the resource does not exist on the server.
	/// </summary>
	[Serializable]
	public class RemoteResourceNotFoundException : UserException
	{
		public readonly Guid ResourceGuid;

		public RemoteResourceNotFoundException(Guid resourceGuid, ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments)
		{
			ResourceGuid = resourceGuid;
		}

		protected RemoteResourceNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			ResourceGuid = (Guid)info.GetValue("ResourceGuid", typeof(Guid));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ResourceGuid", ResourceGuid);
			base.GetObjectData(info, context);
		}
	}
}
