using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// Raised when the resource does not exist.
	/// </summary>
	[Serializable]
	public class ResourceNotFoundException : UserException
	{
		public readonly Guid ResourceGuid;

		public ResourceNotFoundException(Guid resourceGuid, ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments)
		{
			ResourceGuid = resourceGuid;
		}

		public ResourceNotFoundException(Guid resourceGuid, ExceptionMessageSources messageSource, string stringID, string[] arguments, Exception innerException)
			: base(messageSource, stringID, arguments, innerException)
		{
			ResourceGuid = resourceGuid;
		}

		protected ResourceNotFoundException(SerializationInfo info, StreamingContext context)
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
