using System;
using System.ComponentModel;
using ProtoBuf;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	[ProtoContract]
	[Serializable]
	public partial record BeginDocumentEditMode_REQUEST(
		[property: ProtoMember(1), Description("The guid of the corpus."/*tooltip for corpusGuid*/)] System.Guid corpusGuid/*tag=1, The guid of the corpus. */,
		[property: ProtoMember(2), Description("The guid of the document."/*tooltip for documentGuid*/)] System.Guid documentGuid/*tag=2, The guid of the document. */
	)
	{
		/// <summary>
		/// Parameterless constructor for the serializer. Corpus and document ids default to
		/// Guid.Empty until they are set.
		/// </summary>
		public BeginDocumentEditMode_REQUEST() : this(default, default)
		{
		}
	}
}
