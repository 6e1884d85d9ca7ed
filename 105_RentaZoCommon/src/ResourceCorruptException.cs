using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// Raised when the resource cannot be read.
	/// </summary>
	[Serializable]
	public class ResourceCorruptException : UserException
	{
		public readonly Guid ResourceGuid;

		public ResourceCorruptException(Guid resourceGuid, Exception innerException, ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments, innerException)
		{
			ResourceGuid = resourceGuid;
		}

		protected ResourceCorruptException(SerializationInfo info, StreamingContext context)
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
