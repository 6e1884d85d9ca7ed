using System;
using System.ComponentModel;
using ProtoBuf;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	[ProtoContract]
	[Serializable]
	public partial record BeginGetDocument_REQUEST(
		[property: ProtoMember(1), Description("The GUID of the corpus used for uploading."/*tooltip for corpusGuid*/)] System.Guid corpusGuid/*tag=1, The GUID of the corpus used for uploading. */,
		[property: ProtoMember(2), Description("The GUID of the document  which should be relaunched."/*tooltip for documentGuid*/)] System.Guid documentGuid/*tag=2, The GUID of the document  which should be relaunched. */
	)
	{
		/// <summary>
		/// Parameterless constructor for the serializer. Both ids default to Guid.Empty when the
		/// message omits them, so callers must check for an empty id.
		/// </summary>
		public BeginGetDocument_REQUEST() : this(default, default)
		{
		}
	}
}
