using System;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Common.Model;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Raised when an operation is started on a resource that another operation is already working on.
	/// Written from its caller (ClientResourceManager), in the form of RemoteResourceMissingException.
	/// </summary>
	[Serializable]
	public class ResourceBusyException : UserException
	{
		public readonly Guid ResourceGuid;

		public ResourceBusyException(Guid resourceGuid, string message, ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(message, messageSource, stringID, arguments)
		{
			ResourceGuid = resourceGuid;
		}

		protected ResourceBusyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			ResourceGuid = (Guid)info.GetValue("ResourceGuid", typeof(Guid));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ResourceGuid", ResourceGuid);
		}
	}
}
