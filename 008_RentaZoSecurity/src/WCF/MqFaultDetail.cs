/*
 * Fault detail that carries an exception serialized to bytes, so it travels through a data
 * contract as a single byte-array member.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Security.Model.WCF;

namespace RentaZo.Security.WCF
{
	/// <remarks>
	/// Existing in the namespace RentaZo.Security.WCF is required to ensure backwards compatibility 
	/// </remarks>
	[DataContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public class MqFaultDetail
	{
		[DataMember]
		private readonly byte[] originalExceptionSerialized;

		public byte[] OriginalExceptionSerialized
		{
			get { return originalExceptionSerialized; }
		}

		public MqFaultDetail(Exception exception, SerializationBinder binder = null)
		{
			// With no binder given, the compatibility binder is used. The stored bytes are the
			// buffer of the serialized result.
			this.originalExceptionSerialized =
				SerializationHelper.SerializeToMemory(
					exception,
					binder ?? CompatibilitySerializationBinder.Instance
					).GetBuffer();
		}
		
		public MqFaultDetail(byte[] exceptionSerialized)
		{
			this.originalExceptionSerialized = exceptionSerialized;
		}
	}
}
