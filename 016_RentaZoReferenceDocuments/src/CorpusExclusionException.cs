/*
 * Exception that carries the Guid of a resource along with the message source, string ID and
 * arguments passed to its base class. For .NET serialization, GetObjectData writes the Guid under
 * the key ResourceGuid and then delegates to the base.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using RentaZo.Common.Application;

namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// An exception that warns about exclusion of a line
	/// </summary>
	[Serializable]
	public class CorpusExclusionException : CorpusCompositException
	{
		public readonly Guid ResourceGuid;

		public CorpusExclusionException(Guid resourceGuid, RentaZo.Common.ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments)
		{
			ResourceGuid = resourceGuid;
		}

		protected CorpusExclusionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The key must match the one written in GetObjectData; a missing entry makes GetValue
			// throw.
			ResourceGuid = (Guid)info.GetValue("ResourceGuid", typeof(Guid));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("ResourceGuid", ResourceGuid);
			base.GetObjectData(info, context);
		}
	}
}
