using System;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Security.WCF;
using Xunit;

namespace RentaZo.Tests
{
	public class ExceptionTransportTests
	{
		// Exceptions cross the service boundary as replacement bytes through the program's surrogate: an exception
		// comes back whole, and bytes that hold any other kind of object are refused rather than built.
		[Fact]
		public void ReplacementBytesGiveBackExceptionsOnly()
		{
			IDataContractSurrogate surrogate = TheDataContractSurrogate.Instance;
			var sent = (ExceptionReplacement)surrogate.GetObjectToSerialize(new InvalidOperationException("server failed"), typeof(Exception));
			var back = Assert.IsType<InvalidOperationException>(surrogate.GetDeserializedObject(sent, typeof(Exception)));
			Assert.Equal("server failed", back.Message);

			var other = new ExceptionReplacement(SerializationHelper.SerializeToMemory(new System.Net.Cookie("name", "value")).ToArray());
			Assert.Throws<SerializationException>(() => surrogate.GetDeserializedObject(other, typeof(Exception)));
		}
	}
}
