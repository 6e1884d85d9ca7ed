/*
 * Protobuf form of an exception, where InnerException holds another instance, so a chain of causes
 * travels as nested messages.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	[ProtoContract]
	public class ExceptionInfoDto
	{
		[ProtoMember(1)]
		public string Message;
		[ProtoMember(2)]
		public ExceptionInfoDto InnerException;
		[ProtoMember(3)]
		public string Source;
		[ProtoMember(4)]
		public string ExceptionType;
	}
}
