using System;
using System.Security.Permissions;
using RentaZo.Common;
using RentaZo.Common.Resources;

namespace RentaZo.Common
{
	/// <summary>
	/// Exception used when a document format is not supported by the RentaZo version we are using.
	/// </summary>
	[Serializable()]
	public class DocFormatNotSupportedException : UserException
	{
		/// <summary>
		/// Reuses the converter's "converter not found" resource string and passes no arguments.
		/// </summary>
		public DocFormatNotSupportedException()
			: base(ExceptionMessageSources.DocConverter, "DocConverterFramework.ConvertController.ConverterNotFound.Text")
		{
		}

        protected DocFormatNotSupportedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
		{
		}

		/// <summary>
		/// The override adds only the permission demand; there are no extra fields, so the base
		/// writes everything.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
	}
}
