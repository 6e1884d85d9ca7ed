using System;
using System.ComponentModel;
using ProtoBuf;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	[ProtoContract]
	[Serializable]
	public partial record BeginAddDocument_REQUEST(
		[property: ProtoMember(1), Description("The corpus to which the new document should be added."/*tooltip for corpusGuid*/)] System.Guid corpusGuid/*tag=1, The corpus to which the new document should be added. */,
		[property: ProtoMember(2), Description("The ID where the data to upload, the aligned translation unit should be uploaded."/*tooltip for uploadedDataId*/)] System.Guid uploadedDataId/*tag=2, The ID where the data to upload, the aligned translation unit should be uploaded. */
	)
	{
		/// <summary>
		/// Parameterless constructor for the serializer. Both ids default to Guid.Empty, so a
		/// message missing a field yields an empty corpus or upload id rather than a failure here.
		/// </summary>
		public BeginAddDocument_REQUEST() : this(default, default)
		{
		}
	}
}
